using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;
using Newtonsoft.Json;
using System.Linq;

/// <summary>
/// Singleton that drives the grade, subject, topic and model panels, and gathers model and
/// thumbnail load results before showing the model list.
/// </summary>
public class MenuManager : MonoBehaviour
{
    public static MenuManager Instance;

    public List<Sprite> ModelThumb = new List<Sprite>();
    
    //For Downloading Assets from Addressable
    public AssetRefObjectData AddressableData;

    //UI Panels
    public GameObject MainPanel;
    public GameObject StandardPanel;
    public GameObject SubjectPanel;
    public GameObject TopicsPanel;
    public GameObject ModelPanel;
    public GameObject LoadingPanel;

    //Prefabs
    public GameObject StandardButtonPrefab;
    public GameObject SubjectButtonPrefab;
    public GameObject TopicsButtonPrefab;
    public GameObject ModelButtonPrefab;

    //Scroll View Panels
    public Transform StandardScrollView;
    public Transform SubjectScrollView;
    public Transform TopicsScrollView;
    public Transform ModelScrollView;

    public SigninManager signInManager;

    //DeviceCameraForCustomImage
    public GameObject DeviceCamera;

    //Camera for AR
    public GameObject Camera;
    public GameObject ARSessionOrigin;

    //Asset Bools care of movement when model is not loaded
    private bool isModelLoaded = false;
    private bool isSpriteLoaded = false;

    public GameObject ModelUpdatePanel;

    void Start()
    {
        // Instance is set in Start, so another component's Awake or an earlier Start cannot use it
        // yet.
        Instance = this;
    }

    //when standard button is clicked, instantiate standard buttons
    public void InstantiateStandard()
    {
        for (int i = 0; i < StandardManager.Instance.SchoolData.Standard.Length; i++)
        {
            // The loop variable is copied per pass so each click listener keeps its own index
            // instead of the final value of i.
            int IdVal = i;

            //Instantiate standard button prefab
            GameObject button = Instantiate(StandardButtonPrefab);
            // Setting the parent keeps world position and scale, so the scale is set back to one
            // just after.
            button.transform.parent = StandardScrollView;

            //Set the scale after instantiation
            button.transform.localScale = new Vector3(1, 1, 1);  

            //Set the text
            button.transform.GetComponentInChildren<TMP_Text>().text = StandardManager.Instance.SchoolData.Standard[i].ID;

            //Add click event listener
            button.GetComponent<Button>().onClick.AddListener(() => StandardManager.Instance.StandardButtonClicked(IdVal));
        }

        LoadingPanel.SetActive(false);
        StandardPanel.SetActive(true);
    }

    public void StandardPanelBackButtonClicked()
    {
        //delete all buttons in standard panel
        for (int i = 0; i < StandardScrollView.transform.childCount; i++)
        {
            // Destroy only takes effect at the end of the frame, so the child count holds steady
            // through this loop.
            Destroy(StandardScrollView.transform.GetChild(i).gameObject);
        }
        StandardPanel.SetActive(false);
    }

    public void InstantiateSubjects(int selectedStandard)
    {
        // The loading panel is turned on and off in the same frame here, so it is never drawn by
        // these calls.
        LoadingPanel.SetActive(true);
        for (int i = 0; i < StandardManager.Instance.SchoolData.Standard[selectedStandard].Subject.Length; i++)
        {
            int IdVal = i;

            //Instantiate subject button prefab
            GameObject button = Instantiate(SubjectButtonPrefab);
            button.transform.parent = SubjectScrollView;

            //Set the scale after instantiation
            button.transform.localScale = new Vector3(1, 1, 1);  

            //Set the text
            button.transform.GetComponentInChildren<TMP_Text>().text = StandardManager.Instance.SchoolData.Standard[selectedStandard].Subject[i].SubName;

            //Add click event listener
            button.GetComponent<Button>().onClick.AddListener(() => StandardManager.Instance.SubjectButtonClicked(IdVal));
        }
        LoadingPanel.SetActive(false);
        StandardPanel.SetActive(false);
        SubjectPanel.SetActive(true);
    }

    public void SubjectPanelBackButtonClicked()
    {
        //delete all buttons in subject panel
        for (int i = 0; i < SubjectScrollView.transform.childCount; i++)
        {
            Destroy(SubjectScrollView.transform.GetChild(i).gameObject);
        }
        StandardPanel.SetActive(true);
        SubjectPanel.SetActive(false);
    }

    public void InstantiateTopics(int selectedSub)
    {
        LoadingPanel.SetActive(true);
        // The subject list used here comes from SelectedStandard, not from an argument, so it must
        // be set before this is called.
        for (int i = 0; i < StandardManager.Instance.SchoolData.Standard[StandardManager.Instance.SelectedStandard].Subject[selectedSub].topics.Length; i++)
        {
            int IdVal = i;

            //Instantiate topic button prefab
            GameObject button = Instantiate(TopicsButtonPrefab);
            button.transform.parent = TopicsScrollView;

            //Set the scale after instantiation
            button.transform.localScale = new Vector3(1, 1, 1);  

            //Set the text
            button.transform.GetComponentInChildren<TMP_Text>().text = StandardManager.Instance.SchoolData.Standard[StandardManager.Instance.SelectedStandard].Subject[selectedSub].topics[i].TName;

            //Add click event listener
            button.GetComponent<Button>().onClick.AddListener(() => StandardManager.Instance.TopicButtonClicked(IdVal));
        }
        LoadingPanel.SetActive(false);
        SubjectPanel.SetActive(false);
        TopicsPanel.SetActive(true);
    }

    public void TopicsPanelBackButtonClicked()
    {
        //delete all buttons in topics panel
        for (int i = 0; i < TopicsScrollView.transform.childCount; i++)
        {
            Destroy(TopicsScrollView.transform.GetChild(i).gameObject);
        }
        SubjectPanel.SetActive(true);
        TopicsPanel.SetActive(false);
    }

    /// <summary>
    /// Two downloads run, one for models and one for thumbnails, and the list opens only after both
    /// report back through ModelLoadedFromAddressableSucceed.
    /// </summary>
    public void InstantiateModelList(int selectedTopic)
    {
        //Reset bools
        isModelLoaded = false;
        // Both flags are cleared first so a result from an earlier topic cannot open this list too
        // soon.
        isSpriteLoaded = false;

        //Loading panel until it's done
        LoadingPanel.SetActive(true);

        //Download assets from addressables from names of topic
        AddressableData.GenerateListandDownload(StandardManager.Instance.SchoolData.Standard[StandardManager.Instance.SelectedStandard].Subject[StandardManager.Instance.SelectedSubject].topics[selectedTopic].Model.ToList());
        // The same model names are passed to both downloads, so each thumbnail lines up by index
        // with its button.
        AddressableData.GenerateListandDownloadSprite(StandardManager.Instance.SchoolData.Standard[StandardManager.Instance.SelectedStandard].Subject[StandardManager.Instance.SelectedSubject].topics[selectedTopic].Model.ToList());

        //Instantiate buttons from json
        for (int i = 0; i < StandardManager.Instance.SchoolData.Standard[StandardManager.Instance.SelectedStandard].Subject[StandardManager.Instance.SelectedSubject].topics[selectedTopic].Model.Length; i++)
        {
            // The buttons are created before any thumbnail arrives; their images are filled in
            // later by the completion handler.
            int IdVal = i;
            //Instantiate model list button prefab
            GameObject button = Instantiate(ModelButtonPrefab);
            button.transform.parent = ModelScrollView;
            
            //Set the scale after instantiation
            button.transform.localScale = new Vector3(1, 1, 1);
            
            //Add click event listener
            button.GetComponent<Button>().onClick.AddListener(() => StandardManager.Instance.ModelButtonClicked(IdVal));
        }
        
        TopicsPanel.SetActive(false);

        //Change orientation when opening custom 3d models
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }

    //Load sprite thumbnails
    public void ModelThumbLoaded(List<Sprite> Thumb)
    {

        // ModelThumb then points to the caller's list rather than to a copy, so later changes to
        // that list show up here.
        ModelThumb.Clear();
        for (int i = 0; i < Thumb.Count; i++)
        {
            Debug.Log(Thumb[i].name ?? "");
        }
        ModelThumb = Thumb;
    }

    //When model is Loaded from addressable and ready to go
    public void ModelLoadedFromAddressableSucceed(int Id = -1)
    {
        // Id 0 marks the model download and Id 1 the thumbnail download; any other value,
        // including the default -1, sets no flag.
        if (Id == 0)
            isModelLoaded = true;
        else if (Id == 1)
        {
            isSpriteLoaded = true;
        }
        Debug.Log("isModelLoaded:: " + isModelLoaded + "isSpriteLoaded:: " + isSpriteLoaded);

        //Instantiate model list buttons from json
        if (isModelLoaded && isSpriteLoaded)
        {
            // Each button takes the thumbnail at the same index, so ModelThumb needs at least as
            // many items as there are buttons.
            for (int i = 0; i < ModelScrollView.transform.childCount; i++)
            {
                ModelScrollView.GetChild(i).transform.GetComponent<Image>().sprite = ModelThumb[i];
            }
            LoadingPanel.SetActive(false);
            MainPanel.SetActive(false);
            ModelPanel.SetActive(true);
        }
    }

    public void ModelPanelBackButtonClicked()
    {

        //Change orientation when erasing custom 3d model
        Screen.orientation = ScreenOrientation.Portrait;

        // Loaded instances are released only after the buttons are cleared and the flags reset, so
        // no button stays linked to a freed asset.
        signInManager.backPressed();
        //delete all buttons
        for (int i = 0; i < ModelScrollView.transform.childCount; i++)
        {
            Destroy(ModelScrollView.transform.GetChild(i).gameObject);
        }
        //Reload all bools
        isModelLoaded = false;
        isSpriteLoaded = false;

        TopicsPanel.SetActive(true);
        AddressableData.ReleaseAllInstances();
        MainPanel.SetActive(true);
        ModelPanel.SetActive(false);
    }

}
