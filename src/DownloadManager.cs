/*
 * Chooses a curriculum endpoint, fetches it with the saved token, and hands the parsed JSON to the
 * StandardManager singleton. SetDev stores a developer URL in a static field and reloads the
 * current scene. The next LoadDataFromServer call, started by LoginManager after authentication,
 * then picks that URL up. Failures are only logged.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class DownloadManager : MonoBehaviour
{
    private string url;
    // Static, so the dev URL outlives the scene reload that SetDev starts.
    private static string devUrl;

    public void SetDev(){
        devUrl = "https://brilevio.example/api/models-config/curriculum/DEV";
        // Reloading by build index restarts the same scene; instance fields such as url are
        // rebuilt, while the static devUrl keeps its value.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }    

    public IEnumerator LoadDataFromServer()
    {
        // Once SetDev has run, the dev curriculum is loaded; otherwise any stored value other than
        // exactly "yes" selects the full models config endpoint.
        if (devUrl != null)
        {
            url = devUrl;
        }
        else if (PlayerPrefs.GetString("DemoMode") != "yes")
        {
            url = "https://brilevio.example/api/models-config";
        }
        else
        {
            url = "https://brilevio.example/demo/models";
        }
        Debug.Log("URL:" + url);
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            // The token is read from the savedtoken preference key and sent with the Token prefix.
            www.SetRequestHeader("Authorization", "Token " + PlayerPrefs.GetString("savedtoken"));
            yield return www.SendWebRequest();
            if (www.isNetworkError)
            {
                Debug.Log(www.error);
            }
            else if (www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
               Debug.Log("Response:: " +www.downloadHandler.text);

                var info = JsonUtility.FromJson<trialinfo>(www.downloadHandler.text);

                // The same response body is parsed as a School and stored before APILoadCompleted
                // is called, so anything reacting to that call sees filled data.
                StandardManager.Instance.SchoolData = JsonUtility.FromJson<School>(www.downloadHandler.text);
                StandardManager.Instance.APILoadCompleted();
                // Reads the first standard and its first subject, so an empty array in the
                // response throws here after completion has already been signaled.
                Debug.Log("Data:: " + StandardManager.Instance.SchoolData.Standard[0].Subject[0].SubName);
            }
        }
    }

    /// <summary>
    /// JsonUtility fills public fields whose names match JSON keys; unmatched fields keep their
    /// defaults.
    /// </summary>
    public class trialinfo{
        public string message;
        public bool trialExpired;
    }


}
