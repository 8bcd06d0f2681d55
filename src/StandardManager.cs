/*
 * Tracks the user's path through the standard, subject, topic and model menus and passes each
 * choice to MenuManager, which builds the next list. Each click handler stores its id and then
 * calls the matching MenuManager method. Choosing a model spawns the addressable asset at that
 * index and hands it to NonARPlacement.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class StandardManager : MonoBehaviour
{
    public static StandardManager Instance;

    public School SchoolData;

    [HideInInspector]
    public int SelectedStandard, SelectedSubject, SelectedTopic, SelectedModel;

    void Start()
    {
        // Instance is assigned in Start, not Awake, so scripts that read it before this Start runs
        // get null.
        Instance = this;
    }

    public void APILoadCompleted()
    {
        MenuManager.Instance.InstantiateStandard();
    }

    public void StandardButtonClicked(int Id)
    {
        Debug.Log("SelectedStandard Id:: " + Id);
        SelectedStandard = Id;
        MenuManager.Instance.InstantiateSubjects(SelectedStandard);
    }

    public void SubjectButtonClicked(int Id)
    {
        Debug.Log("SelectedSubject Id:: " + Id);
        SelectedSubject = Id;
        MenuManager.Instance.InstantiateTopics(SelectedSubject);
    }

    public void TopicButtonClicked(int Id)
    {
        Debug.Log("SelectedTopic Id:: " + Id);
        SelectedTopic = Id;
        MenuManager.Instance.InstantiateModelList(SelectedTopic);
    }

    public void ModelButtonClicked(int Id)
    {
        Debug.Log("SelectedModel Id:: " + Id);
        SelectedModel = Id;
        // SelectedModel is used directly as an index into AddressableData.references; the model
        // spawns at (0, 0, 0.1) with no rotation.
        FindObjectOfType<NonARPlacement>().spawnedObject = MenuManager.Instance.AddressableData.InstantiateAssets(MenuManager.Instance.AddressableData.references[SelectedModel], new Vector3(0, 0, 0.1f), Quaternion.identity);
        // After spawning, the model list panel is replaced by the update panel.
        MenuManager.Instance.ModelUpdatePanel.SetActive(true);
        MenuManager.Instance.ModelPanel.SetActive(false);
    }

}
