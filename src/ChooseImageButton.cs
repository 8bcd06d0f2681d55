/*
 * Turns on the winButton object once when the component starts; phoneButton is held but not
 * changed here.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ChooseImageButton : MonoBehaviour
{
    
    public GameObject phoneButton;
    public GameObject winButton;

    void Start()
    {
        winButton.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
