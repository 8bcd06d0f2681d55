// Not Unity's API: the engine's own loop, which only the player (and its tests) drive. It registers
// the scenes in build order, loads them, runs frames and sets the input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace StandIn
{
    public static class PlayerHost
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal static List<GameObject> toDestroy = new List<GameObject>();
        internal static List<UnityEngine.Coroutine> coroutines = new List<UnityEngine.Coroutine>();
        internal static List<AsyncOperation> pending = new List<AsyncOperation>();
        private static List<Action> later = new List<Action>();
        internal static List<string> sceneNames = new List<string>();
        private static List<Action> builders = new List<Action>();
        internal static int activeScene = -1, requestedScene = -1;

        /// <summary>
        /// The objects of the loaded scene, in the order they were made.
        /// </summary>
        public static IReadOnlyList<GameObject> Objects => scene;
        public static IReadOnlyList<string> SceneNames => sceneNames;

        public static void RegisterScene(string name, Action build)
        {
            sceneNames.Add(name);
            builders.Add(build);
        }

        /// <summary>
        /// Replaces every object of the scene with those the scene's builder makes.
        /// </summary>
        public static void LoadScene(int index)
        {
            foreach (GameObject go in scene.ToList()) MarkDestroyed(go);
            scene.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            activeScene = index;
            builders[index]();
        }

        /// <summary>
        /// For prefabs and loaded assets: Find and the frames don't see them, Instantiate copies them
        /// into the scene.
        /// </summary>
        public static void KeepOutOfScene(GameObject go)
        {
            scene.Remove(go);
            foreach (Transform child in go.transform.children) KeepOutOfScene(child.gameObject);
        }

        internal static void Later(Action action) => later.Add(action);

        public static void SetMouse(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);

        public static void SetTouch(TouchPhase phase, float x, float y)
        {
            Input.touches.Clear();
            Input.touches.Add(new Touch { phase = phase, position = new Vector2(x, y) });
        }

        public static void ReleaseTouch() => Input.touches.Clear();

        /// <summary>
        /// Runs frames until no web request, asset load, scene change or first Start is pending.
        /// </summary>
        public static void RunUntilIdle()
        {
            DateTime until = DateTime.Now.AddSeconds(60);
            do
            {
                Frame();
                if (pending.Count > 0 && !pending.Any(o => o.isDone)) Thread.Sleep(2);
            }
            while ((pending.Count > 0 || later.Count > 0 || requestedScene >= 0 || scene.Any(g => g.activeInHierarchy && g.components.OfType<MonoBehaviour>().Any(m => !m.started))) && DateTime.Now < until);
        }

        /// <summary>
        /// Start once, then Update, then coroutines; at the end destroyed objects go, then a requested
        /// scene loads.
        /// </summary>
        private static void Frame()
        {
            List<Action> now = later.ToList();
            later.Clear();
            now.ForEach(action => action());
            List<AsyncOperation> finished = pending.Where(o => o.isDone).ToList();
            List<MonoBehaviour> behaviours = scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.destroyed)) Call(behaviour, "Update");
            foreach (UnityEngine.Coroutine coroutine in coroutines.ToList())
            {
                if (coroutine.owner.destroyed || !Run(() => Step(coroutine))) coroutines.Remove(coroutine);
            }
            foreach (GameObject go in toDestroy.ToList()) MarkDestroyed(go);
            toDestroy.Clear();
            coroutines.RemoveAll(c => c.owner.destroyed);
            if (requestedScene >= 0)
            {
                int index = requestedScene;
                requestedScene = -1;
                LoadScene(index);
            }
            pending.RemoveAll(finished.Contains);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            scene.Remove(go);
            foreach (Transform child in go.transform.children.ToList()) MarkDestroyed(child.gameObject);
            go.transform.parent = null;
        }

        private static void Call(MonoBehaviour behaviour, string method)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (info != null) Run(() => info.Invoke(behaviour, null) == null);
        }

        /// <summary>
        /// As in the engine, an exception in a script is logged and the frame goes on.
        /// </summary>
        private static bool Run(Func<bool> script)
        {
            try
            {
                return script();
            }
            catch (Exception e)
            {
                Debug.LogError((e is TargetInvocationException ? e.InnerException : e).ToString());
                return false;
            }
        }

        /// <summary>
        /// Moves a coroutine on to its next yield: null waits a frame, an operation waits until it is
        /// done, an IEnumerator runs through. False once it has ended.
        /// </summary>
        internal static bool Step(UnityEngine.Coroutine coroutine)
        {
            while (true)
            {
                if (coroutine.waitFor is AsyncOperation operation && !operation.isDone) return true;
                coroutine.waitFor = null;
                IEnumerator top = coroutine.stack.Peek();
                if (!top.MoveNext())
                {
                    coroutine.stack.Pop();
                    if (coroutine.stack.Count == 0) return false;
                    continue;
                }
                if (top.Current is IEnumerator inner)
                {
                    coroutine.stack.Push(inner);
                    continue;
                }
                coroutine.waitFor = top.Current;
                return true;
            }
        }
    }
}
