/*
 * Loads a topic's models and thumbnails through Addressables, one asset at a time in coroutines,
 * and reports to MenuManager.Instance when each set is done: id 0 after the models, and the sprite
 * list followed by id 1 after the thumbnails. GenerateListandDownload rebuilds references, and
 * LoadModels fills the model handles in that same order, which InstantiateAssets relies on to find
 * a reference's loaded prefab. Each placed copy is remembered, and ReleaseAllInstances destroys
 * those copies and releases every load handle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

/// <summary>
/// Loads a topic's models and thumbnails through Addressables and tells MenuManager when each set
/// has loaded; keeps the placed instances so they can be released together.
/// </summary>
public class AssetRefObjectData : MonoBehaviour
{
    public List<AssetReference> references = new List<AssetReference>();

    private List<AsyncOperationHandle<GameObject>> modelHandles = new List<AsyncOperationHandle<GameObject>>();
    private List<AsyncOperationHandle<Sprite>> spriteHandles = new List<AsyncOperationHandle<Sprite>>();
    private List<GameObject> instances = new List<GameObject>();

    public void GenerateListandDownload(List<string> names)
    {
        references = new List<AssetReference>();
        foreach (string name in names)
        {
            references.Add(new AssetReference(name));
        }
        StartCoroutine(LoadModels());
    }

    IEnumerator LoadModels()
    {
        modelHandles.Clear();
        foreach (AssetReference reference in references)
        {
            AsyncOperationHandle<GameObject> handle = Addressables.LoadAssetAsync<GameObject>(reference.RuntimeKey);
            modelHandles.Add(handle);
            // Each load is awaited before the next starts, so handles keep the order of
            // references.
            yield return handle;
            // A failed model is only logged; it keeps its slot and the ready report is still sent.
            if (handle.Status == AsyncOperationStatus.Failed)
            {
                Debug.LogError("Couldn't load model " + reference.RuntimeKey);
            }
        }
        // Id 0 tells MenuManager the models are ready.
        MenuManager.Instance.ModelLoadedFromAddressableSucceed(0);
    }

    public void GenerateListandDownloadSprite(List<string> names)
    {
        StartCoroutine(LoadSprites(names));
    }

    IEnumerator LoadSprites(List<string> names)
    {
        List<Sprite> sprites = new List<Sprite>();
        spriteHandles.Clear();
        foreach (string name in names)
        {
            AsyncOperationHandle<Sprite> handle = Addressables.LoadAssetAsync<Sprite>(name);
            spriteHandles.Add(handle);
            yield return handle;
            if (handle.Status == AsyncOperationStatus.Failed)
            {
                Debug.LogError("Couldn't load thumbnail " + name);
            }
            // A failed thumbnail keeps its place, so the sprites still line up with the buttons.
            sprites.Add(handle.Result);
        }
        MenuManager.Instance.ModelThumbLoaded(sprites);
        MenuManager.Instance.ModelLoadedFromAddressableSucceed(1);
    }

    public GameObject InstantiateAssets(AssetReference reference, Vector3 position, Quaternion rotation)
    {
        // The reference's index in references picks its handle, since both lists were filled in
        // the same order; a reference not in the list gives -1, which the list indexer rejects
        // with an exception.
        GameObject instance = Instantiate(modelHandles[references.IndexOf(reference)].Result, position, rotation);
        instances.Add(instance);
        return instance;
    }

    public void ReleaseAllInstances()
    {
        foreach (GameObject instance in instances)
        {
            Destroy(instance);
        }
        instances.Clear();
        // The loads are released only after their copies are destroyed; clearing the lists
        // afterwards means a second call destroys and releases nothing.
        foreach (AsyncOperationHandle<GameObject> handle in modelHandles)
        {
            Addressables.Release(handle);
        }
        foreach (AsyncOperationHandle<Sprite> handle in spriteHandles)
        {
            Addressables.Release(handle);
        }
        modelHandles.Clear();
        spriteHandles.Clear();
    }
}
