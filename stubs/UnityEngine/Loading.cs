// Stand-in for Unity's SceneManager and for the Addressables package. The scenes are the player's,
// registered in build order with PlayerHost. Addressables load a key from a folder (UNITY_ADDRESSABLES,
// default stubs/Addressables): a GameObject from <key>.prefab, a Sprite from <key>.png.
using System;
using System.IO;
using StandIn;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = PlayerHost.activeScene };

        /// <summary>
        /// The scene loads at the end of the frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => PlayerHost.requestedScene = sceneBuildIndex;

        public static void LoadScene(string sceneName)
        {
            int index = PlayerHost.sceneNames.IndexOf(sceneName);
            if (index < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            else LoadScene(index);
        }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None,
        Succeeded,
        Failed
    }

    public class AsyncOperationHandle<TObject> : AsyncOperation
    {
        public TObject Result;
        public AsyncOperationStatus Status;
    }
}

namespace UnityEngine.AddressableAssets
{
    public class AssetReference
    {
        public object RuntimeKey { get; }

        public AssetReference(string key)
        {
            RuntimeKey = key;
        }
    }

    public static class Addressables
    {
        /// <summary>
        /// Finishes on a later frame; a key with no file fails.
        /// </summary>
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key) where TObject : Object
        {
            AsyncOperationHandle<TObject> handle = new AsyncOperationHandle<TObject>();
            PlayerHost.Later(() =>
            {
                string folder = Environment.GetEnvironmentVariable("UNITY_ADDRESSABLES") ?? Path.Combine("stubs", "Addressables");
                string path = Path.Combine(folder, key + (typeof(TObject) == typeof(Sprite) ? ".png" : ".prefab"));
                Object asset = null;
                if (File.Exists(path) && typeof(TObject) == typeof(GameObject))
                {
                    GameObject model = new GameObject(key.ToString());
                    PlayerHost.KeepOutOfScene(model);
                    asset = model;
                }
                else if (Texture2D.ReadPng(path) is Texture2D texture)
                {
                    asset = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
                }
                handle.Result = asset as TObject;
                handle.Status = handle.Result != null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
                handle.finished = true;
            });
            return handle;
        }

        public static void Release<TObject>(AsyncOperationHandle<TObject> handle)
        {
            handle.Result = default;
        }
    }
}
