// Stand-in for Unity's UI package (Image, RawImage, Button, UnityEvent, the EventSystem's raycast)
// and for TextMeshPro's text and input field. Nothing is drawn: the player's show command prints them.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (Action call in listeners.ToList()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public bool preserveAspect;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        /// <summary>
        /// Whether the mouse pointer is over an active Image or RawImage.
        /// </summary>
        public bool IsPointerOverGameObject()
        {
            List<RaycastResult> results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = new Vector2(Input.mousePosition.x, Input.mousePosition.y) }, results);
            return results.Count > 0;
        }

        /// <summary>
        /// Hits each active Image or RawImage whose screen rect holds the position.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (GameObject hit in PlayerHost.scene.Where(g => g.GetComponent<Graphic>()?.rectTransform?.Contains(eventData.position) == true))
            {
                raycastResults.Add(new RaycastResult { gameObject = hit });
            }
        }
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
