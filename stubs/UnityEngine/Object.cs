// Stand-in for Unity's scene objects: Object, GameObject, Component, MonoBehaviour, Transform and
// RectTransform. Only what the scripts and the player call; StandIn.PlayerHost runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object other && this == other;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// No Awake or OnEnable runs on the copy, unlike Unity, which calls Awake during
        /// Instantiate; PlayerHost only calls Start on a later frame.
        /// </summary>
        public static GameObject Instantiate(GameObject original) => original.Clone(null);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = original.Clone(null);
            copy.transform.position = position;
            copy.transform.eulerAngles = rotation.eulerAngles;
            return copy;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Anything that is not a GameObject is ignored here, so destroying a component does
            // nothing, while Unity removes it.
            if (obj is GameObject go) PlayerHost.toDestroy.Add(go);
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            return PlayerHost.scene.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool started;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        internal Component CloneFor(GameObject owner)
        {
            // The copy is shallow: fields pointing at the original's lists, components or children
            // still point at those, whereas Unity's Instantiate repoints references inside the
            // copied hierarchy to the copies.
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            copy.started = false;
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.FieldType == typeof(Events.UnityEvent)) field.SetValue(copy, new Events.UnityEvent());
            }
            return copy;
        }
    }

    public class Behaviour : Component
    {
    }

    public class Coroutine
    {
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal MonoBehaviour owner;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine up to its first yield at once; PlayerHost moves it on each frame after.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this };
            coroutine.stack.Push(routine);
            if (PlayerHost.Step(coroutine)) PlayerHost.coroutines.Add(coroutine);
            return coroutine;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            PlayerHost.scene.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only the flag changes: no OnEnable or OnDisable runs, unlike Unity.
            activeSelf = value;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            // Inactive children are searched too, while Unity's default skips inactive objects.
            for (int i = 0; found == null && i < transform.childCount; i++)
            {
                found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        /// <summary>
        /// A Transform added here (a RectTransform) takes the place of the one the object has.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            if (component is Transform t)
            {
                components.Remove(transform);
                components.Insert(0, t);
                transform = t;
            }
            else
            {
                components.Add(component);
            }
            return component;
        }

        public static GameObject Find(string name)
        {
            return PlayerHost.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name) { activeSelf = activeSelf };
            copy.components = components.Select(c => c.CloneFor(copy)).ToList();
            copy.transform = (Transform)copy.components[0];
            copy.transform.children = new List<Transform>();
            copy.transform.parentTransform = null;
            copy.transform.parent = parent;
            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone(copy.transform);
            }
            return copy;
        }
    }

    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        /// <summary>
        /// A plain field: moving a parent does not move its children, and there is no
        /// localPosition, unlike Unity's world position derived through the hierarchy.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        private Vector3 angles;

        /// <summary>
        /// Setting it makes this the parent's last child.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        /// <summary>
        /// Each angle stays in [0, 360).
        /// </summary>
        public Vector3 eulerAngles
        {
            get => angles;
            set => angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
        }

        private static float Wrap(float a) => (float)((a % 360 + 360) % 360);

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Adds the turn to the euler angles, about whichever axis it is given.
        /// </summary>
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            // The Space argument is ignored, while in Unity Self and World give different turns
            // once the object is rotated.
            eulerAngles += axis * angle;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        /// <summary>
        /// The rect on the screen, in pixels from the bottom left: centred on position, scaled by
        /// localScale.
        /// </summary>
        internal bool Contains(Vector2 point)
        {
            return gameObject.activeInHierarchy
                && Math.Abs(point.x - position.x) * 2 <= sizeDelta.x * Math.Abs(localScale.x)
                && Math.Abs(point.y - position.y) * 2 <= sizeDelta.y * Math.Abs(localScale.y);
        }
    }
}
