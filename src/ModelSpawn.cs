/*
 * Keeps one spawned model at a time: each SpawnObject call replaces the current instance, and the
 * other methods scale or turn whichever instance is current.
 */
using UnityEngine;

public class ModelSpawn : MonoBehaviour
{
    public GameObject placableObject;
    private GameObject spawnedObject;
    private Vector3 spawnPosition = new Vector3(0f, 0f, 4f); 

    public void SpawnObject(GameObject spawnableObject)
    {
        if (spawnedObject != null)
        {
            // Carry the old model's position over so the replacement appears where the user left
            // it; before any spawn, the position is 4 units along z.
            spawnPosition = spawnedObject.transform.position;
            Destroy(spawnedObject);
        }
        placableObject = spawnableObject;
        spawnedObject = Instantiate(placableObject, spawnPosition, Quaternion.identity);
    }

    public void destroySpawns()
    {
        Destroy(spawnedObject);
    }

    public void ScaleUp()
    {
        spawnedObject.transform.localScale *= 1.2f;
    }

    public void ScaleDown()
    {
        spawnedObject.transform.localScale *= 0.8f;
    }

    public void rotateNow()
    {
        Vector3 x = new Vector3(0, 10, 0);
        spawnedObject.transform.eulerAngles += x;
    }

    public void rotateOther()
    {
        Vector3 x = new Vector3(0, -10, 0);
        spawnedObject.transform.eulerAngles += x;
    }
}
