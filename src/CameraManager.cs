/*
 * Mirrors a UI image horizontally and switches the attached camera's background between two
 * inspector colors; Start must run before the board methods, which use cam.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraManager : MonoBehaviour
{
    private Vector3 unflipped=new Vector3(1, 1, 1);
    private Vector3 flipped=new Vector3(-1,1,1);
    public RawImage camFrame;
    public Color32 green;
    public Color32 black;
    private Camera cam;
    // Start is called before the first frame update
    void Start()
    {
        cam = GetComponent<Camera>();
    }
    public void flipCam()
    {
        // Only an exact (1,1,1) scale flips; any other scale resets to unflipped.
        if (camFrame.rectTransform.localScale == unflipped)
        {
            camFrame.rectTransform.localScale = flipped;
        }
        else
        {
            camFrame.rectTransform.localScale = unflipped;
        }
    }
    public void greenBoard()
    {
        cam.backgroundColor = green;
    }
    public void blackBoard()
    {
        cam.backgroundColor = black;
    }
}
