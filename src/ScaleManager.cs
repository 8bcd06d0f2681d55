/*
 * Scales a preassigned object in 20% steps and turns it 10 degrees about the vertical axis per
 * call; an up step then a down step leaves 96% of the size.
 */
using UnityEngine;

public class ScaleManager : MonoBehaviour
{
    public GameObject modelSpawn;

    public void ScaleUp()
    {
        modelSpawn.transform.localScale *= 1.2f;
    }

    public void ScaleDown()
    {
        modelSpawn.transform.localScale *= 0.8f;
    }

    public void rotateNow()
    {
        Vector3 x = new Vector3(0, 10, 0);
        modelSpawn.transform.eulerAngles += x;
    }

    public void rotateOther()
    {
        Vector3 x = new Vector3(0, -10, 0);
        modelSpawn.transform.eulerAngles += x;
    }
}
