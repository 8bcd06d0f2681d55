using UnityEngine;

public class SingleFingerRotate : MonoBehaviour
{
    /// <summary>
    /// Degrees per pixel of horizontal drag; at 1, a 20 px drag turns the object 20 degrees.
    /// </summary>
    public int rotationSpeed = 1;

    Vector2 lastPos;//Stores position of previous frame

    // Update is called once per frame
    void Update()
    {
        //if one finger if touching
        if (Input.touchCount == 1)
        {
            //stores the first touch in a variable
            Touch touch = Input.GetTouch(0);

            //switches between the finger touches
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    // Resetting on touch start makes the first move measure from here, not from
                    // the end of the previous drag.
                    lastPos = touch.position;
                    break;


                // Dragging right turns the object the negative way about its own up axis.
                case TouchPhase.Moved:
                    //gets the diffrence of x from from touch position to the last saved position
                    float xValue = (touch.position.x - lastPos.x) * rotationSpeed;

                    //rotates the object
                    transform.Rotate(Vector3.up, -xValue, Space.Self);
                    // Stored after each move so every frame applies only its own delta.
                    lastPos = touch.position;
                    break;
            }
        }
    }
}
