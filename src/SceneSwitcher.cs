/*
 * Button handlers for scene changes, screen orientation and external pages. Start finds an object
 * named CameraController and caches its component, so the scene-loading handlers need that object
 * present at start; each scene load stops the camera first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneSwitcher : MonoBehaviour
{
    GameObject cameraControllerObject;
    CameraController cameraController;
    // Start is called before the first frame update
    void Start()
    {
        cameraControllerObject = GameObject.Find("CameraController");
        cameraController = cameraControllerObject.GetComponent<CameraController>();
    }


    public void customImgScene()
    {
        cameraController.StopCamera();
        SceneManager.LoadScene("CustomImageWindows");
    }

    public void homeScene()
    {
        cameraController.StopCamera();
        // Orientation is set before loading so the next scene starts in portrait; customImgScene
        // leaves the orientation unchanged.
        Screen.orientation = ScreenOrientation.Portrait;
        SceneManager.LoadScene("NonARScene");
    }

    public void devMode()
    {
        cameraController.StopCamera();
        Screen.orientation = ScreenOrientation.Portrait;
        SceneManager.LoadScene("NonARSceneDev");
    }

    /// <summary>
    /// These open external pages in the platform's browser and leave the scene and camera as they
    /// are.
    /// </summary>
    public void terms()
    {
        Application.OpenURL("https://www.vendor.example/");
    }

    public void buylicense()
    {
        Application.OpenURL("https://share.hsforms.com/YOUR_FORM_ID");
    }

    public void demoScene()
    {
        cameraController.StopCamera();
        Screen.orientation = ScreenOrientation.Portrait;
        SceneManager.LoadScene("NonARSceneDemo");
    }

    public void landscapeMode()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }

    public void portraitMode()
    {
        Screen.orientation = ScreenOrientation.Portrait;
    }
}
