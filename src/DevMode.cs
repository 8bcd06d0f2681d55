/*
 * Opens a developer panel and, when the typed password matches a fixed string, asks
 * DownloadManager to switch to the developer curriculum, which reloads the scene.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class DevMode : MonoBehaviour
{
    public GameObject devPanel;
    public TMP_InputField devPassword;
    private GameObject cameraControllerObject;
    private CameraController cameraController;
    public DownloadManager downloadManager;

    // Start is called before the first frame update
    void Start()
    {
        // Requires an active object named CameraController in the scene at start, or the
        // GetComponent call below has nothing to act on.
        cameraControllerObject = GameObject.Find("CameraController");
        cameraController = cameraControllerObject.GetComponent<CameraController>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void devPanelOpen(){
        devPanel.SetActive(true);
    }

    public void devButtonClick(){
        // Exact, case-sensitive match; any other text does nothing and shows no message.
        if(devPassword.text == "DEV_PASSWORD_PLACEHOLDER"){
            downloadManager.SetDev();
        }
    }
}
