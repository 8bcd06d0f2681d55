/*
 * Nudges a scene object already assigned in spawnedObject with fixed 0.1-unit height steps, 20%
 * scale steps and 10-degree turns around y or x, plus a toggle between the two landscape
 * orientations.
 */
using UnityEngine;

public class NonARPlacement: MonoBehaviour
{
    public GameObject spawnedObject;

    public bool landscapeShift = false;

    public void HeightUp()
    {
        Vector3 spawnPos = spawnedObject.transform.position;
        spawnPos.y += 0.1f;
        spawnedObject.transform.position = spawnPos;
    }

    public void HeightDown()
    {
        Vector3 spawnPos = spawnedObject.transform.position;
        spawnPos.y -= 0.1f;
        spawnedObject.transform.position = spawnPos;
    }
    public void ScaleUp()
    {
        // Scaling multiplies, so an up step then a down step does not restore the size: 1.2 × 0.8
        // = 0.96.
        spawnedObject.transform.localScale *= 1.2f;
    }

    public void ScaleDown()
    {
        spawnedObject.transform.localScale *= 0.8f;
    }

    public void rotateNow()
    {
        Vector3 x = new Vector3(0, 10, 0);
        spawnedObject.transform.eulerAngles += x;
    }

    public void rotateOther()
    {
        Vector3 x = new Vector3(0, -10, 0);
        spawnedObject.transform.eulerAngles += x;
    }

    public void rotateUp()
    {
        Vector3 x = new Vector3(10, 0, 0);
        spawnedObject.transform.eulerAngles += x;
    }

    public void rotateDown()
    {
        Vector3 x = new Vector3(-10, 0, 0);
        spawnedObject.transform.eulerAngles += x;
    }

    public void LandscapeToggle()
    {
        // landscapeShift starts false, so the first toggle goes to LandscapeRight and the second
        // back to LandscapeLeft.
        landscapeShift = !landscapeShift;
        if (landscapeShift)
        {
            Screen.orientation = ScreenOrientation.LandscapeRight;
        }
        else
        {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
    }
}
