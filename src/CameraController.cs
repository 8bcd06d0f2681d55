using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the device camera on this object's RawImage; SceneSwitcher stops it before a scene change.
/// </summary>
public class CameraController : MonoBehaviour
{
    private WebCamTexture webCamTexture;

    // Start is called before the first frame update
    void Start()
    {
        webCamTexture = new WebCamTexture();
        GetComponent<RawImage>().texture = webCamTexture;
        webCamTexture.Play();
    }

    public void StopCamera()
    {
        webCamTexture.Stop();
    }
}
