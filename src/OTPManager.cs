/*
 * Handles phone-based demo registration and a startup check of a saved demo token. Start either
 * asks the demo-auth server whether a stored token's trial has expired or shows the login UI.
 * StartDemoRegister posts the phone number and stores the returned session token, and
 * StartDemoVerify posts that token with the code and user details to get a saved token and turn
 * demo mode on. State passes between these calls through the PlayerPrefs keys savedtoken, DemoMode
 * and session_token, so registering must succeed before verifying.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Text;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class OTPManager : MonoBehaviour
{
    [SerializeField] public TMP_InputField name;
    [SerializeField] public TMP_InputField email;
    [SerializeField] public TMP_InputField phone_number;
    [SerializeField] public TMP_InputField phone_code;
    [SerializeField] public TMP_InputField security_code;

    [SerializeField] public TextMeshProUGUI errorText;

    [SerializeField] public GameObject ProLoginUI;
    [SerializeField] public GameObject RegisterUI;
    [SerializeField] public GameObject VerifyUI;

    [SerializeField] public GameObject waterMark;
    [SerializeField] public GameObject recordButton;

    [SerializeField] public GameObject TrialOverUI;

    [SerializeField] public string RegisterServer, VerifyServer, DemoAuthServer;

    /// <summary>
    /// Shapes for JsonUtility.FromJson, which maps public fields by name, so field names must match
    /// the JSON keys exactly.
    /// </summary>
    public class sessiontokenClass {
		public string session_token;
	}

    public class trialinfo {
        public string name;
        public bool trialExpired;
    }

    public class demotokenClass {
		public string message;
        public string token;
	}

    // Start is called before the first frame update
    void Start()
    {
        // Only the presence of savedtoken is checked here; DemoAuthCheck also requires DemoMode to
        // be "yes" and otherwise returns without activating any panel.
        if(PlayerPrefs.HasKey("savedtoken")) {
            StartCoroutine(DemoAuthCheck());
        } else {
            ProLoginUI.SetActive(true);
        }
    }

    IEnumerator DemoAuthCheck() {
        if (PlayerPrefs.GetString("DemoMode") == "yes") {
            string savedtoken = "Token " + PlayerPrefs.GetString("savedtoken");
            using(UnityWebRequest www = UnityWebRequest.Get(DemoAuthServer)) {
                www.SetRequestHeader("Authorization", savedtoken);

                yield return www.SendWebRequest();

                // Any network or HTTP failure, including a rejected token, falls back to the login
                // panel instead of the demo.
                if (www.isNetworkError || www.isHttpError) {
                    ProLoginUI.SetActive(true);
                } else {
                    // Then we have to check if it's time out.
                    string jsonData = www.downloadHandler.text;
                    trialinfo filedata = new trialinfo();
                    filedata = JsonUtility.FromJson<trialinfo>(jsonData);

                    // An expired trial switches DemoMode to "no", so later launches that still
                    // find savedtoken return from DemoAuthCheck without sending the request.
                    if (filedata.trialExpired) { // Trial Expired
                        TrialOverUI.SetActive(true);
                        PlayerPrefs.SetString("DemoMode", "no");
                        PlayerPrefs.Save();
                    } else {
                        // DownloadManager is optional in the scene; when present, its content load
                        // runs as a coroutine started on this object.
                        if (FindObjectOfType<DownloadManager>()) {
                            StartCoroutine(FindObjectOfType<DownloadManager>().LoadDataFromServer());
                        }
                        ProLoginUI.SetActive(false);

                        // Demo mode shows the watermark and hides the record button.
                        waterMark.SetActive(true);
                        recordButton.SetActive(false);
                    }
                }
            }
        }
    }

    public void StartDemoRegister() {
        StartCoroutine(GetPhoneNumber());
    }

    IEnumerator GetPhoneNumber() {
        WWWForm form = new WWWForm();
        // An empty country code is filled with a default prefix and written back to the field, so
        // VerifyOTP, which reads the same fields, sends the same full number.
        if (phone_code.text == "") {
            phone_code.text = "+91";
        }
        form.AddField("phone_number", phone_code.text + phone_number.text);

        using (UnityWebRequest www = UnityWebRequest.Post(RegisterServer, form))
        {
            yield return www.SendWebRequest();

            // Network errors are checked first so connectivity problems and server rejections get
            // distinct messages.
            if (www.isNetworkError)
            {
                Debug.Log(www.error);
                errorText.text = "No Internet Connection";
            }
            else if (www.isHttpError)
            {
                Debug.Log(www.error);
                errorText.text = "Invalid Phone Number";
            }
            else
            {
                sessiontokenClass sessionTokenData = new sessiontokenClass();

                sessionTokenData = JsonUtility.FromJson<sessiontokenClass>(www.downloadHandler.text);

                // The session token is persisted because VerifyOTP reads it back from PlayerPrefs
                // rather than from a field.
                PlayerPrefs.SetString("session_token", sessionTokenData.session_token);
                PlayerPrefs.Save();
                VerifyUI.SetActive(true);
            }
        }
    }

    public void StartDemoVerify() {
        StartCoroutine(VerifyOTP());
    }

    IEnumerator VerifyOTP()
    {
        string sessiontoken = PlayerPrefs.GetString("session_token");

        WWWForm form = new WWWForm();

        form.AddField("phone_number", phone_code.text + phone_number.text);
        form.AddField("session_token", sessiontoken);
        form.AddField("security_code", security_code.text);
        form.AddField("name", name.text);
        form.AddField("email", email.text);
        form.AddField("purpose", "Teacher");

        using (UnityWebRequest www = UnityWebRequest.Post(VerifyServer, form))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError)
            {
                Debug.Log(www.error);
                errorText.text = "No Internet Connection";
            }
            else if (www.isHttpError)
            {
                Debug.Log(www.error);
                errorText.text = "Incorrect OTP or Wrong Info";
            }
            else
            {

                string jsonData = www.downloadHandler.text;
                demotokenClass TokenData = new demotokenClass();

                TokenData = JsonUtility.FromJson<demotokenClass>(jsonData);

                Debug.Log("OTP Correct! Registration Complete.");
                // Saving savedtoken together with DemoMode "yes" is what lets Start run the demo
                // check on later launches.
                PlayerPrefs.SetString("savedtoken", TokenData.token);
                PlayerPrefs.Save();
                 PlayerPrefs.SetString("DemoMode", "yes");
                PlayerPrefs.Save();
                if (FindObjectOfType<DownloadManager>()) {
                    StartCoroutine(FindObjectOfType<DownloadManager>().LoadDataFromServer());
                }
                VerifyUI.SetActive(false);
                waterMark.SetActive(true);
                recordButton.SetActive(false);
            }
        }
    }
}
