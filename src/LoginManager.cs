/*
 * Handles sign-in against remote endpoints and, on success, starts DownloadManager's data load. On
 * start, a token stored under key is checked against authServer; without one, the login panel is
 * shown. Users can log in with username and password, or request an OTP by phone and then submit
 * it. Both paths save the returned token under key. The OTP flow needs StartOTP before EnterOTP,
 * because the session token that StartOTP stores in preferences is sent back with the code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class LoginManager : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key for the auth token, used for both reading and writing; changing it loses
    /// access to a token saved under the old key.
    /// </summary>
    public string key;
    public TMP_InputField username;
    public TMP_InputField password;
    public TextMeshProUGUI errorText;
    public TMP_InputField name;
    public TMP_InputField phone;
    public TMP_InputField otp;
    public GameObject otpUI;
    public GameObject trialOver;

    public string otpServer;
    public string verifyServer;
    public GameObject loginUI;
    
    public GameObject loadingUI;

    public string loginServer;
    public string authServer;
    public string demoauthServer;


   void Start()
    {
        // if player prefs has token, then login
        if (PlayerPrefs.HasKey(key))
        {
            // A stored key only shows that a token was saved at some point; the server decides
            // whether it is still accepted.
            StartCoroutine(CheckAuth());
        }
        // if not, then login
        else
        {
            loginUI.SetActive(true);
        }
    }
    
    
    IEnumerator CheckAuth()
    {
        WWWForm form = new WWWForm();
        string token = "Token " + PlayerPrefs.GetString(key);
        using (UnityWebRequest www = UnityWebRequest.Get(authServer))
        {
            www.SetRequestHeader("Authorization", token);
            yield return www.SendWebRequest();
            // Any network or HTTP error, such as a rejected token, falls back to the login panel,
            // and the stored token is left in place.
            if (www.isNetworkError || www.isHttpError)
            {
                loginUI.SetActive(true);
            }
            else
            {
                // With no DownloadManager in the scene, loading is skipped and only the login
                // panel is hidden.
                if (FindObjectOfType<DownloadManager>())
                {
                    // The coroutine is started on this component, so it stops if this object is
                    // disabled or destroyed.
                    StartCoroutine(FindObjectOfType<DownloadManager>().LoadDataFromServer());
                }
                loginUI.SetActive(false);
            }
        }
    }

    public void StartLogin()
    {
        StartCoroutine(LoginInitiate());
    }
    
    IEnumerator LoginInitiate()
    {
        // The loading overlay is hidden again whatever the answer, so after a failure the user can retry.
        loadingUI.SetActive(true);
        WWWForm form = new WWWForm();
        form.AddField("username", username.text);
        form.AddField("password", password.text);
        using (UnityWebRequest www = UnityWebRequest.Post(loginServer, form))
        {
            yield return www.SendWebRequest();
            // Network and HTTP failures get different messages, so users can tell a connection
            // problem from rejected credentials.
            if (www.isNetworkError)
            {
                Debug.Log(www.error);
                errorText.text = "No internet connection";
                loadingUI.SetActive(false);
            }
            else if (www.isHttpError)
            {
                Debug.Log(www.error);
                errorText.text = "Wrong username or password";
                loadingUI.SetActive(false);
            }
            else
            {
                Debug.Log("Form upload complete!");
                var info = JsonUtility.FromJson<authToken>(www.downloadHandler.text);
                // The token from the JSON body is saved right away, so the next start can reuse it
                // through CheckAuth without logging in again.
                PlayerPrefs.SetString(key, info.token);
                PlayerPrefs.Save();
                if (FindObjectOfType<DownloadManager>())
                {
                    StartCoroutine(FindObjectOfType<DownloadManager>().LoadDataFromServer());
                }
                loadingUI.SetActive(false);
                loginUI.SetActive(false);
            }
        }
    }
    
    // SERVICE TWO: SENDING OTP TO PHONE
    
    public void AuthenticationCheck()
    {
        // if player prefs has token, then login
        if (PlayerPrefs.HasKey(key))
        {
            StartCoroutine(CheckAuthBack());
        }
        // if not, then login
        else
        {
            loginUI.SetActive(true);
        }
    }
    
    /// <summary>
    /// Same token check as CheckAuth, but it only shows or hides the login panel and never starts a
    /// data load.
    /// </summary>
    IEnumerator CheckAuthBack()
    {
        WWWForm form = new WWWForm();
        string token = "Token " + PlayerPrefs.GetString(key);
        using (UnityWebRequest www = UnityWebRequest.Get(authServer))
        {
            www.SetRequestHeader("Authorization", token);
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                loginUI.SetActive(true);
            }
            else
            {
                loginUI.SetActive(false);
            }
        }
    }
    
    public void StartOTP()
    {
        StartCoroutine(OTPInitiate());
    }
    
    IEnumerator OTPInitiate()
    {
        WWWForm form = new WWWForm();
        // The prefix is joined to the raw input, so the field must hold the number without it.
        form.AddField("phone_number", "+91" + phone.text);
        using (UnityWebRequest www = UnityWebRequest.Post(otpServer, form))
        {
            yield return www.SendWebRequest();
            // Failures are only logged; the OTP panel stays hidden and the user sees no message.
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
                var info = JsonUtility.FromJson<otpToken>(www.downloadHandler.text);
                // OTPSend reads this value back from preferences, and a later StartOTP overwrites
                // it.
                PlayerPrefs.SetString("session_token", info.session_token);
                PlayerPrefs.Save();
                otpUI.SetActive(true);
                
            }
        }
    }
    
    // SERVICE THREE: SENDING OTP TO VALIDATE AND GET TOKEN
    
    public void EnterOTP()
    {
        StartCoroutine(OTPSend());
    }

    IEnumerator OTPSend()
    {
        string session_token = PlayerPrefs.GetString("session_token");
        WWWForm form = new WWWForm();
        // The phone number is built the same way as in OTPInitiate, so both requests name the same
        // number along with the stored session token.
        form.AddField("phone_number", "+91" + phone.text);
        form.AddField("session_token", session_token);
        form.AddField("security_code", otp.text);
        form.AddField("name", name.text);
        using (UnityWebRequest www = UnityWebRequest.Post(verifyServer, form))
        {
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
                Debug.Log("Form upload complete!");
                var info = JsonUtility.FromJson<authTokenotp>(www.downloadHandler.text);
                PlayerPrefs.SetString(key, info.token);
                PlayerPrefs.Save();
                if (FindObjectOfType<DownloadManager>())
                {
                    StartCoroutine(FindObjectOfType<DownloadManager>().LoadDataFromServer());
                }
                // Only the OTP panel is closed here; loginUI keeps its current state.
                otpUI.SetActive(false);
                
            }
        }
    }

    /// <summary>
    /// Checks the token against demoauthServer. On failure it shows the trial-over panel rather
    /// than the login panel. On success it starts the load and closes both the login and OTP
    /// panels.
    /// </summary>
    IEnumerator CheckDemoAuth()
    {
        WWWForm form = new WWWForm();
        string token = "Token " + PlayerPrefs.GetString(key);
        
        using (UnityWebRequest www = UnityWebRequest.Get(demoauthServer))
        {
            www.SetRequestHeader("Authorization", token);
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                trialOver.SetActive(true);
            }
            else
            {
                if (FindObjectOfType<DownloadManager>())
                {
                    StartCoroutine(FindObjectOfType<DownloadManager>().LoadDataFromServer());
                }
                loginUI.SetActive(false);
                otpUI.SetActive(false);
            }
        }
        
    }

    // HELPER CLASSES
    public class authToken {
        /// <summary>
        /// JsonUtility maps by name, so the fields of these reply types must match the server's
        /// JSON keys exactly.
        /// </summary>
        public string token;
    }
    
    public class otpToken {
        /// <summary>
        /// Filled from the OTP request reply and sent back in OTPSend.
        /// </summary>
        public string session_token;
    }
    
    public class authTokenotp {
        public string message;
        public string token;
    }
    
}
