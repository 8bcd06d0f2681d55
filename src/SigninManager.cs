/*
 * Handles sign-in against three configured server URLs and keeps the returned token in PlayerPrefs
 * under "savedtoken". Start wipes all prefs on a launch where "firstTime" is missing. It then
 * either checks a saved token with a GET to ProAuthServer or shows the login panel. A successful
 * login or token check hides the login panel and watermark, shows the record button and starts
 * DownloadManager.LoadDataFromServer when one is in the scene. Auth checks, back-press and logout
 * send the token in an Authorization header of the form "Token <value>", and they send no request
 * when the "DemoMode" pref is "yes".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class SigninManager : MonoBehaviour
{
    public TMP_InputField username, password;
    public TextMeshProUGUI errorText;
    public GameObject ProLoginUI, ProLoggedOutUI, LoadingUI;
    public GameObject waterMark; //AR watermark
    public GameObject recordButton;
    /// <summary>
    /// Queried with GET plus the token header; any network or HTTP error from it is treated as
    /// logged out.
    /// </summary>
    public string ProAuthServer;
    public string ProLoginServer;
    public string ProLogoutServer;
 

    /// <summary>
    /// Filled in Start from SystemInfo.deviceUniqueIdentifier; in this class it is only logged.
    /// </summary>
    public string ID;
   
    private void Start()
    {
        //read unique device ID
        ID = SystemInfo.deviceUniqueIdentifier;
        //clear playprefs if the user is logging in for the first time
        if (!PlayerPrefs.HasKey("firstTime"))
        {
            // Setting "firstTime" right after the wipe means it runs only on a launch where the
            // key is absent, so later launches keep savedtoken and DemoMode.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("firstTime", "yes");
            PlayerPrefs.Save();
        }

        Debug.Log(ID);
        //auth check
        if (PlayerPrefs.HasKey("savedtoken"))
        {
            // A stored token is not taken as valid on its own; the login panel stays hidden only
            // if the server accepts it.
            StartCoroutine(ProAuthCheck());
        }
        //log in if token not saved
        else
        {
            ProLoginUI.SetActive(true);
        }
    }
    //Auth check if the user is already logged in
    IEnumerator ProAuthCheck()
    {
        //if user not is demo mode
        if (PlayerPrefs.GetString("DemoMode") != "yes")
        {
            // In demo mode no request is sent and this method changes no UI.
            string token = @"Token " + PlayerPrefs.GetString("savedtoken");
        
        using (UnityWebRequest www = UnityWebRequest.Get(ProAuthServer))
        {
            www.SetRequestHeader("Authorization", token);

            yield return www.SendWebRequest();

            // Both failure kinds show the login and logged-out panels, but the saved token is left
            // in prefs.
            if (www.isNetworkError || www.isHttpError)
            {
                ProLoginUI.SetActive(true);
                ProLoggedOutUI.SetActive(true);
            }
            else
            {   //if token is valid automatically start downloading sensor data
                // DownloadManager is optional; when present its LoadDataFromServer runs as a
                // coroutine owned by this object.
                if (FindObjectOfType<DownloadManager>())
                {
                    StartCoroutine(FindObjectOfType<DownloadManager>().LoadDataFromServer());
                }
                ProLoginUI.SetActive(false);
                waterMark.SetActive(false);
                recordButton.SetActive(true);
            }
         }
        }
    }
    //log out
    public void StartLogout()
    {
        StartCoroutine(ProLogout());
    }
    IEnumerator ProLogout()
    {
        if (PlayerPrefs.GetString("DemoMode") != "yes")
        {
            string token = @"Token " + PlayerPrefs.GetString("savedtoken");
        
        // The posted form is empty; the Authorization header is the only data sent.
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(ProLogoutServer, form))
        {
            www.SetRequestHeader("Authorization", token);

            yield return www.SendWebRequest();

            // Even when the logout request fails, the prefs are still cleared at the end of the
            // method.
            if (www.isNetworkError || www.isHttpError)
            {
                ProLoginUI.SetActive(true);
                ProLoggedOutUI.SetActive(true);
            }
            else
            {
                //load start scene and update login status
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                ProLoggedOutUI.SetActive(true);
            }
        }
        }
        // Demo mode skips the server entirely: prefs are wiped and the current scene is reloaded
        // by its build index.
        if (PlayerPrefs.GetString("DemoMode") == "yes")
        {
            PlayerPrefs.DeleteAll();
            //reload scene
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);

        }
      //clear playerprefs
        PlayerPrefs.DeleteAll();
        
    }

    public void startProLogin()
    {
        StartCoroutine(LoginInitiate());

    }
    //login initiate
    IEnumerator LoginInitiate()
    {
        // Every branch below hides the loading panel again once the request finishes.
        LoadingUI.SetActive(true);
        WWWForm form = new WWWForm();
        form.AddField("username", username.text);
        form.AddField("password", password.text);
        using (UnityWebRequest www = UnityWebRequest.Post(ProLoginServer,form))
        {
            yield return www.SendWebRequest();

            // Network and HTTP failures get different messages, so a status of 400 or above, such
            // as 401, is reported as wrong credentials.
            if (www.isNetworkError)
            {
                Debug.Log(www.error);
                errorText.text = "No Internet Connection";
                LoadingUI.SetActive(false);
            }
            else if (www.isHttpError)
            {
                Debug.Log(www.error);
                errorText.text = "Wrong Username or Password";
                LoadingUI.SetActive(false);
            }
            else
            {
                //if login success get token and saved to playerprefs
                tokenClass jsonResponse = JsonUtility.FromJson<tokenClass>(www.downloadHandler.text);
                Debug.Log(@"Login Successful!");
                // JsonUtility maps the response onto tokenClass, so only a top-level "token"
                // string is read; it is saved under the key that Start and backPressed check.
                PlayerPrefs.SetString("savedtoken", jsonResponse.token);
                PlayerPrefs.Save();

                if (FindObjectOfType<DownloadManager>())
                {
                    StartCoroutine(FindObjectOfType<DownloadManager>().LoadDataFromServer());
                }
                LoadingUI.SetActive(false);
                 ProLoginUI.SetActive(false);
                waterMark.SetActive(false);
                recordButton.SetActive(true);
            }
        }
    }
    //back button handler
    public void backPressed()
    {
        // Without a saved token the login panel is shown directly; otherwise the token is checked
        // with the server again.
        if (PlayerPrefs.HasKey("savedtoken"))
        {
            StartCoroutine(BackPressedAuth());
        }
        else
        {
            ProLoginUI.SetActive(true);
        }
    }
    IEnumerator BackPressedAuth()
    {
        if (PlayerPrefs.GetString("DemoMode") != "yes")
        {
            string token = @"Token " + PlayerPrefs.GetString("savedtoken");
        
            using (UnityWebRequest www = UnityWebRequest.Get(ProAuthServer))
            {
                www.SetRequestHeader("Authorization", token);

                yield return www.SendWebRequest();

                if (www.isNetworkError || www.isHttpError)
                {
                    ProLoginUI.SetActive(true);
                    ProLoggedOutUI.SetActive(true);

                }
                else
                {
                    // A valid token here only hides the login panel; unlike ProAuthCheck it starts
                    // no download and leaves the watermark and record button alone.
                    ProLoginUI.SetActive(false);

                }
            }
        }
    }

    /// <summary>
    /// JsonUtility fills public fields by name, so the field must match the JSON key exactly.
    /// </summary>
    public class tokenClass
    {
        public string token;
    }
}
