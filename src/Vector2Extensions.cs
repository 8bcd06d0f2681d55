using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public static class Vector2Extensions
{
    /// <summary>
    /// Returns false if the pointer is over UI objects
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public static bool IsPointOverUIObject(this Vector2 pos)
    {
        //UI should block pointer first
        if (EventSystem.current.IsPointerOverGameObject())
            return false;

        //Init event
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(pos.x, pos.y);
        //Raycast
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        // True only when the current pointer is not over a GameObject but some raycaster hits
        // something at pos.
        return results.Count > 0;
    }
}
