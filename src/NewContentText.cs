/*
 * Fetches a text file from a fixed address once on start and shows its contents in the assigned
 * text field; on a network or HTTP error it only logs and leaves the text unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.Networking;

public class NewContentText : MonoBehaviour
{
    [SerializeField] public TextMeshProUGUI contentText;
    
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(GetText());
    }

    IEnumerator GetText() {
        UnityWebRequest www = UnityWebRequest.Get("https://content.example/models/newcontent.txt");
        yield return www.SendWebRequest();
 
        if(www.isNetworkError || www.isHttpError) {
            Debug.Log(www.error);
        }
        else {

            contentText.text = www.downloadHandler.text;
        }
        www.Dispose();
    }
}
