using UnityEngine;

public class FollowCamera : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        Vector3 mousePos = Input.mousePosition;
        // Places the object one world unit in front of the main camera, under the cursor.
        mousePos.z = 1f;
        transform.position = Camera.main.ScreenToWorldPoint(mousePos);
    }
}
