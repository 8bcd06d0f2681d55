// Stand-in for the rest of the engine's API that the scripts call: Debug, PlayerPrefs, JsonUtility,
// Application, Screen, Input, SystemInfo, Camera, textures and sprites, the device camera, and the
// attributes. The device's parts print what they do instead.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using StandIn;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>
    /// Kept in a JSON file (UNITY_PLAYERPREFS, else one under the home folder), read at first use and
    /// written by Save.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath => Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "playerprefs.json");

        private static Dictionary<string, string> Values => values ??= File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key) => Values.TryGetValue(key, out string value) ? value : "";
        public static void SetString(string key, string value) => Values[key] = value;
        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }

    public static class Application
    {
        /// <summary>
        /// There is no browser here: the URL is printed.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        LandscapeLeft = 3,
        LandscapeRight = 4
    }

    public static class Screen
    {
        internal const int width = 1080, height = 1920;
        private static ScreenOrientation current = ScreenOrientation.Portrait;

        /// <summary>
        /// Each change is printed.
        /// </summary>
        public static ScreenOrientation orientation
        {
            get => current;
            set
            {
                if (value != current) Console.WriteLine("Screen orientation: " + value);
                current = value;
            }
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>
    /// Set by the player through PlayerHost.
    /// </summary>
    public static class Input
    {
        internal static List<Touch> touches = new List<Touch>();
        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;

        public static Camera main => Object.FindObjectOfType<Camera>();

        /// <summary>
        /// The camera looks along +z with a 60-degree vertical field of view; z is the distance from
        /// it.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            float halfHeight = point.z * (float)Math.Tan(Math.PI / 6);
            float halfWidth = halfHeight * Screen.width / Screen.height;
            return transform.position + new Vector3((point.x / Screen.width * 2 - 1) * halfWidth, (point.y / Screen.height * 2 - 1) * halfHeight, point.z);
        }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// The size from a PNG's header, named after the file; null for a file that is not a PNG.
        /// </summary>
        internal static Texture2D ReadPng(string path)
        {
            byte[] head = new byte[24];
            if (!File.Exists(path)) return null;
            using (FileStream file = File.OpenRead(path)) file.ReadExactly(head, 0, Math.Min(24, (int)file.Length));
            if (head[1] != 'P' || head[2] != 'N' || head[3] != 'G') return null;
            return new Texture2D(BigEndian(head, 16), BigEndian(head, 20)) { name = Path.GetFileNameWithoutExtension(path) };
        }

        private static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { name = texture.name };
        }
    }

    /// <summary>
    /// The device camera: there is none here, so Play and Stop print what they do.
    /// </summary>
    public class WebCamTexture : Texture
    {
        public void Play()
        {
            Console.WriteLine("Device camera: playing");
        }

        public void Stop()
        {
            Console.WriteLine("Device camera: stopped");
        }
    }

    /// <summary>
    /// Finished when isDone; a coroutine that yields it goes on in the frame after.
    /// </summary>
    public class AsyncOperation
    {
        internal bool finished;
        public virtual bool isDone => finished;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
