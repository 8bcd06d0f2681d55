// The four scenes, in build order, built in code: the part of the Unity scenes that the scripts
// need. An object a field points at is named <Component>.<field>; a button that calls a handler is
// named <Component>.<method>.
using System;
using System.Collections.Generic;
using System.Reflection;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Player
{
    /// <summary>
    /// Base address for every server URL the scenes hand to the managers; each endpoint is this
    /// plus a path such as "/api/login/".
    /// </summary>
    const string Server = "https://brilevio.example";
    /// <summary>
    /// Filled by Handler for buttons built with a single int argument and read by Click, which
    /// passes a typed number to them instead of the built-in one; entries are never removed.
    /// </summary>
    static readonly Dictionary<Button, Action<int>> intHandlers = new Dictionary<Button, Action<int>>();

    /// <summary>
    /// Registration order is build order, so NonARScene is index 0, the scene Start falls back to.
    /// NonARScene is wrapped in a lambda because it returns its SigninManager, which the other two
    /// NonAR builders use.
    /// </summary>
    public static void RegisterScenes()
    {
        PlayerHost.RegisterScene("NonARScene", () => NonARScene());
        PlayerHost.RegisterScene("NonARSceneDemo", NonARSceneDemo);
        PlayerHost.RegisterScene("NonARSceneDev", NonARSceneDev);
        PlayerHost.RegisterScene("CustomImageWindows", CustomImageWindows);
    }

    /// <summary>
    /// Creates a UI object with a RectTransform under parent, or at the scene root when parent is
    /// null. An object made inactive here is, with everything below it, left out of show and cannot
    /// be typed into or clicked until a script activates it.
    /// </summary>
    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Adds T to a fresh active UI object; a label always gets a non-null text, empty when none is
    /// given, so show prints it in quotes.
    /// </summary>
    static T Ui<T>(string name, Transform parent, string text = null) where T : Component, new()
    {
        T component = Ui(name, parent).AddComponent<T>();
        if (component is TMP_Text label) label.text = text ?? "";
        return component;
    }

    /// <summary>
    /// A button is an Image and a Button with a child label named "Text"; that label is what
    /// FindButton matches. A null onClick leaves the button without a listener.
    /// </summary>
    static Button Button(string name, Transform parent, string label, Action onClick)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        Ui<TextMeshProUGUI>("Text", go.transform, label);
        if (onClick != null) button.onClick.AddListener(() => onClick());
        return button;
    }

    /// <summary>
    /// A button that calls the component's public method with the arguments given, as a persistent
    /// call in a scene does.
    /// </summary>
    static Button Handler(Component target, string method, Transform parent, string label = "", params object[] args)
    {
        // The button is named <Type>.<method>, e.g. "SigninManager.startProLogin", and invokes the
        // public method with the arguments captured here. When the single argument is an int it
        // also goes into intHandlers, so "click LoadImage.PickImage 2048" calls PickImage(2048)
        // while a plain click passes 512.
        MethodInfo info = target.GetType().GetMethod(method);
        Button button = Button(target.GetType().Name + "." + method, parent, label, () => info.Invoke(target, args));
        if (args.Length == 1 && args[0] is int) intHandlers[button] = i => info.Invoke(target, new object[] { i });
        return button;
    }

    /// <summary>
    /// Each button gets an empty label and no arguments, so it can be clicked only by its
    /// &lt;Type&gt;.&lt;method&gt; name or by parent/index.
    /// </summary>
    static void Handlers(Component target, Transform parent, params string[] methods)
    {
        foreach (string method in methods) Handler(target, method, parent);
    }

    /// <summary>
    /// A label-less button with no parent and no listener, handed to PlayerHost.KeepOutOfScene
    /// before it is returned.
    /// </summary>
    static GameObject Prefab(string name)
    {
        GameObject go = Button(name, null, "", null).gameObject;
        PlayerHost.KeepOutOfScene(go);
        return go;
    }

    /// <summary>
    /// One of MenuManager's list panels: its scroll view, with a grid, and its back button.
    /// </summary>
    static GameObject ListPanel(MenuManager menu, string list, Transform parent, out Transform scrollView)
    {
        // The names follow the list: "Standard" gives MenuManager.StandardPanel,
        // MenuManager.StandardScrollView and the back button
        // MenuManager.StandardPanelBackButtonClicked. The panel starts inactive, and the scroll
        // view's transform goes back through the out parameter into MenuManager's field.
        GameObject panel = Ui("MenuManager." + list + "Panel", parent, false);
        GameObject view = Ui("MenuManager." + list + "ScrollView", panel.transform);
        ((RectTransform)view.transform).sizeDelta = new Vector2(1000, 1000);
        // The view gets a 1000 by 1000 rect centred at (540, 1000), which the grid script divides
        // into cells for the buttons placed in it.
        view.transform.position = new Vector3(540, 1000, 0);
        view.AddComponent<FlexibleGridLayout>();
        view.AddComponent<ResponsiveGrid>();
        scrollView = view.transform;
        Handler(menu, list + "PanelBackButtonClicked", panel.transform, "Back");
        return panel;
    }

    /// <summary>
    /// What every scene has: the camera, the device camera's picture, the canvas that HideCanvas
    /// hides, and SceneSwitcher's buttons.
    /// </summary>
    static Transform CameraAndCanvas()
    {
        // CustomImageWindows later finds this camera and the CameraController object by these
        // names, so they must stay as they are.
        new GameObject("Main Camera").AddComponent<Camera>();
        GameObject cameraController = Ui("CameraController", null);
        // CameraController's Start puts the device camera's texture on this RawImage.
        cameraController.AddComponent<RawImage>();
        cameraController.AddComponent<CameraController>();
        // The rest of a scene's UI goes under this canvas; the Hide UI button is created at the
        // root instead, outside it.
        Transform canvas = Ui("HideCanvas.allCanvas", null).transform;
        HideCanvas hideCanvas = new GameObject("HideCanvas").AddComponent<HideCanvas>();
        hideCanvas.allCanvas = canvas.gameObject;
        Handler(hideCanvas, "HideUI", null, "Hide UI");
        SceneSwitcher switcher = Ui<SceneSwitcher>("SceneSwitcher", canvas);
        // SceneSwitcher's buttons are children of the switcher itself, e.g.
        // SceneSwitcher.homeScene.
        Handlers(switcher, switcher.transform, "customImgScene", "homeScene", "devMode", "demoScene", "terms", "buylicense", "landscapeMode", "portraitMode");
        return canvas;
    }

    /// <summary>
    /// RecordUI and the RecordManager it drives share one object, and its two buttons are children
    /// of it, so with active false the buttons stay off screen until the object is activated.
    /// </summary>
    static GameObject RecordButton(string name, Transform parent, bool active)
    {
        GameObject go = Ui(name, parent, active);
        RecordUI recordUI = go.AddComponent<RecordUI>();
        recordUI.recordManager = go.AddComponent<Recorder.RecordManager>();
        Handlers(recordUI, go.transform, "StartRecording", "SaveRecording");
        return go;
    }

    /// <summary>
    /// Builds the menu scene and returns its SigninManager, from which NonARSceneDemo and
    /// NonARSceneDev recover the canvas and the objects they share.
    /// </summary>
    static SigninManager NonARScene()
    {
        Transform canvas = CameraAndCanvas();
        DownloadManager downloadManager = new GameObject("DownloadManager").AddComponent<DownloadManager>();
        new GameObject("StandardManager").AddComponent<StandardManager>();
        MenuManager menu = new GameObject("MenuManager").AddComponent<MenuManager>();
        menu.AddressableData = new GameObject("AssetRefObjectData").AddComponent<AssetRefObjectData>();
        NonARPlacement placement = new GameObject("NonARPlacement").AddComponent<NonARPlacement>();
        SigninManager signin = new GameObject("SigninManager").AddComponent<SigninManager>();
        menu.signInManager = signin;
        signin.ProAuthServer = Server + "/api/auth/";
        signin.ProLoginServer = Server + "/api/login/";
        signin.ProLogoutServer = Server + "/api/logout/";

        // MainPanel is the only panel that starts active; the three list panels sit under it,
        // while the Model panel and the panels below are siblings on the canvas, so they are not
        // hidden along with MainPanel.
        menu.MainPanel = Ui("MenuManager.MainPanel", canvas);
        Transform main = menu.MainPanel.transform;
        Handler(signin, "StartLogout", main, "Log out");
        menu.StandardPanel = ListPanel(menu, "Standard", main, out menu.StandardScrollView);
        menu.SubjectPanel = ListPanel(menu, "Subject", main, out menu.SubjectScrollView);
        menu.TopicsPanel = ListPanel(menu, "Topics", main, out menu.TopicsScrollView);
        menu.ModelPanel = ListPanel(menu, "Model", canvas, out menu.ModelScrollView);
        menu.ModelUpdatePanel = Ui("MenuManager.ModelUpdatePanel", canvas, false);
        // The placement buttons exist only inside ModelUpdatePanel, which starts inactive, so they
        // can be clicked only while a script shows that panel.
        Handlers(placement, menu.ModelUpdatePanel.transform, "HeightUp", "HeightDown", "ScaleUp", "ScaleDown", "rotateNow", "rotateOther", "rotateUp", "rotateDown", "LandscapeToggle");
        // The same back button, shown while a model is placed; it closes this panel too.
        Handler(menu, "ModelPanelBackButtonClicked", menu.ModelUpdatePanel.transform, "Back").onClick.AddListener(() => menu.ModelUpdatePanel.SetActive(false));
        menu.LoadingPanel = Ui("MenuManager.LoadingPanel", canvas, false);
        // Blank prefabs for the list buttons, one per list, built by Prefab.
        menu.StandardButtonPrefab = Prefab("MenuManager.StandardButtonPrefab");
        menu.SubjectButtonPrefab = Prefab("MenuManager.SubjectButtonPrefab");
        menu.TopicsButtonPrefab = Prefab("MenuManager.TopicsButtonPrefab");
        menu.ModelButtonPrefab = Prefab("MenuManager.ModelButtonPrefab");

        signin.ProLoginUI = Ui("SigninManager.ProLoginUI", canvas, false);
        Transform login = signin.ProLoginUI.transform;
        signin.username = Ui<TMP_InputField>("SigninManager.username", login);
        signin.password = Ui<TMP_InputField>("SigninManager.password", login);
        Handler(signin, "startProLogin", login, "Sign in");
        signin.errorText = Ui<TextMeshProUGUI>("SigninManager.errorText", login);
        signin.ProLoggedOutUI = Ui("SigninManager.ProLoggedOutUI", canvas, false);
        Ui<TextMeshProUGUI>("Text", signin.ProLoggedOutUI.transform, "You have been logged out");
        // Sign-in reuses MenuManager's loading panel rather than a second one.
        signin.LoadingUI = menu.LoadingPanel;
        signin.waterMark = Ui<TextMeshProUGUI>("SigninManager.waterMark", canvas, "Watermark").gameObject;
        // The record button starts inactive in this scene; CustomImageWindows builds its own
        // active one.
        signin.recordButton = RecordButton("SigninManager.recordButton", canvas, false);

        GameObject notice = Ui("NewContentText.contentText", canvas);
        // The NewContentText script and the label it writes to share one object, so show prints
        // that text.
        notice.AddComponent<NewContentText>().contentText = notice.AddComponent<TextMeshProUGUI>();
        return signin;
    }

    /// <summary>
    /// NonARScene with demo registration added; the canvas is found as the parent of ProLoginUI,
    /// which NonARScene put directly on the canvas.
    /// </summary>
    static void NonARSceneDemo()
    {
        SigninManager signin = NonARScene();
        Transform canvas = signin.ProLoginUI.transform.parent;
        OTPManager otp = new GameObject("OTPManager").AddComponent<OTPManager>();
        otp.ProLoginUI = signin.ProLoginUI;
        otp.waterMark = signin.waterMark;
        otp.recordButton = signin.recordButton;
        otp.RegisterServer = Server + "/api/otp/";
        otp.VerifyServer = Server + "/api/otp/verify/";
        otp.DemoAuthServer = Server + "/api/demo/auth/";
        otp.RegisterUI = Ui("OTPManager.RegisterUI", canvas, false);
        // This button has a plain listener rather than a handler, so its name does not follow the
        // <Component>.<method> rule; it swaps the login UI for the register UI.
        Button("OpenRegisterUI", signin.ProLoginUI.transform, "Register a demo", () =>
        {
            otp.RegisterUI.SetActive(true);
            otp.ProLoginUI.SetActive(false);
        });
        Transform register = otp.RegisterUI.transform;
        otp.name = Ui<TMP_InputField>("OTPManager.name", register);
        otp.email = Ui<TMP_InputField>("OTPManager.email", register);
        otp.phone_code = Ui<TMP_InputField>("OTPManager.phone_code", register);
        otp.phone_number = Ui<TMP_InputField>("OTPManager.phone_number", register);
        Handler(otp, "StartDemoRegister", register, "Send code");
        otp.errorText = Ui<TextMeshProUGUI>("OTPManager.errorText", register);
        // VerifyUI lies inside RegisterUI, so the code field is on screen only while both are
        // active.
        otp.VerifyUI = Ui("OTPManager.VerifyUI", register, false);
        otp.security_code = Ui<TMP_InputField>("OTPManager.security_code", otp.VerifyUI.transform);
        Handler(otp, "StartDemoVerify", otp.VerifyUI.transform, "Verify");
        otp.TrialOverUI = Ui("OTPManager.TrialOverUI", canvas, false);
        Ui<TextMeshProUGUI>("Text", otp.TrialOverUI.transform, "Your trial is over");
    }

    static void NonARSceneDev()
    {
        SigninManager signin = NonARScene();
        Transform canvas = signin.ProLoginUI.transform.parent;
        DevMode dev = new GameObject("DevMode").AddComponent<DevMode>();
        // Finds the DownloadManager that NonARScene made above.
        dev.downloadManager = UnityEngine.Object.FindObjectOfType<DownloadManager>();
        Handler(dev, "devPanelOpen", canvas, "Developer");
        dev.devPanel = Ui("DevMode.devPanel", canvas, false);
        dev.devPassword = Ui<TMP_InputField>("DevMode.devPassword", dev.devPanel.transform);
        Handler(dev, "devButtonClick", dev.devPanel.transform, "Enter");
    }

    /// <summary>
    /// Built from CameraAndCanvas alone, without any of NonARScene's managers.
    /// </summary>
    static void CustomImageWindows()
    {
        Transform canvas = CameraAndCanvas();
        // GameObject.Find relies on the names CameraAndCanvas gave; the CameraManager shares its
        // object with the Camera.
        CameraManager cameraManager = GameObject.Find("Main Camera").AddComponent<CameraManager>();
        cameraManager.camFrame = GameObject.Find("CameraController").GetComponent<RawImage>();
        cameraManager.green = new Color32(0, 177, 64, 255);
        cameraManager.black = new Color32(0, 0, 0, 255);
        Handlers(cameraManager, canvas, "flipCam", "greenBoard", "blackBoard");

        LoadImage loadImage = new GameObject("LoadImage").AddComponent<LoadImage>();
        // These fields are written through Set by name, as Set reaches non-public fields; the
        // public ones are assigned directly.
        Set(loadImage, "imgHolder", Ui<Image>("LoadImage.imgHolder", canvas));
        Set(loadImage, "windowsImg", Ui<RawImage>("LoadImage.windowsImg", canvas));
        Set(loadImage, "log", Ui<TextMeshProUGUI>("LoadImage.log", canvas));
        ChooseImageButton choose = new GameObject("ChooseImageButton").AddComponent<ChooseImageButton>();
        choose.phoneButton = Ui("ChooseImageButton.phoneButton", canvas, false);
        choose.winButton = Ui("ChooseImageButton.winButton", canvas, false);
        // PickImage's button sits inside winButton, which starts inactive, so it can be clicked
        // only after something activates winButton.
        Handler(loadImage, "PickImage", choose.winButton.transform, "Choose image", 512);
        customuiHide custom = new GameObject("customuiHide").AddComponent<customuiHide>();
        Handler(custom, "customUIshow", canvas, "Image tools");
        custom.CustomUIPanel = Ui("customuiHide.CustomUIPanel", canvas, false);
        Handlers(loadImage, custom.CustomUIPanel.transform, "imgScaleUp", "imgScaleDown", "rotateImg");
        Handler(custom, "customUIhide", custom.CustomUIPanel.transform, "Close");

        LoginManager login = new GameObject("LoginManager").AddComponent<LoginManager>();
        login.key = "savedtoken";
        login.loginServer = Server + "/api/login/";
        login.authServer = Server + "/api/auth/";
        login.demoauthServer = Server + "/api/demo/auth/";
        login.otpServer = Server + "/api/otp/";
        login.verifyServer = Server + "/api/otp/verify/";
        // The sign-in check sits on the canvas, while the login, OTP, trial-over and loading
        // panels below all start inactive.
        Handler(login, "AuthenticationCheck", canvas, "Check sign-in");
        login.loginUI = Ui("LoginManager.loginUI", canvas, false);
        Transform loginUI = login.loginUI.transform;
        login.username = Ui<TMP_InputField>("LoginManager.username", loginUI);
        login.password = Ui<TMP_InputField>("LoginManager.password", loginUI);
        Handler(login, "StartLogin", loginUI, "Sign in");
        login.errorText = Ui<TextMeshProUGUI>("LoginManager.errorText", loginUI);
        login.name = Ui<TMP_InputField>("LoginManager.name", loginUI);
        login.phone = Ui<TMP_InputField>("LoginManager.phone", loginUI);
        Handler(login, "StartOTP", loginUI, "Send code");
        login.otpUI = Ui("LoginManager.otpUI", canvas, false);
        login.otp = Ui<TMP_InputField>("LoginManager.otp", login.otpUI.transform);
        Handler(login, "EnterOTP", login.otpUI.transform, "Verify");
        login.trialOver = Ui("LoginManager.trialOver", canvas, false);
        login.loadingUI = Ui("LoginManager.loadingUI", canvas, false);

        ModelSpawn spawn = new GameObject("ModelSpawn").AddComponent<ModelSpawn>();
        // The placeholder is kept out of the scene and passed as SpawnObject's argument; not being
        // an int, it gets no intHandlers entry.
        GameObject placeholder = new GameObject("Placeholder model");
        PlayerHost.KeepOutOfScene(placeholder);
        Handler(spawn, "SpawnObject", canvas, "Spawn model", placeholder);
        Handlers(spawn, canvas, "destroySpawns", "ScaleUp", "ScaleDown", "rotateNow", "rotateOther");
        ScaleManager scale = new GameObject("ScaleManager").AddComponent<ScaleManager>();
        // An empty object fills ScaleManager's modelSpawn field; it has no components of its own.
        scale.modelSpawn = new GameObject("ScaleManager.modelSpawn");
        Handlers(scale, canvas, "ScaleUp", "ScaleDown", "rotateNow", "rotateOther");
        new GameObject("SingleFingerRotate").AddComponent<SingleFingerRotate>();
        new GameObject("FollowCamera").AddComponent<FollowCamera>();
        // Unlike NonARScene, this scene's record button is active from the start.
        RecordButton("RecordUI", canvas, true);
    }

    /// <summary>
    /// Writes a non-public instance field by name; with these flags a public field would not be
    /// found.
    /// </summary>
    static void Set(object component, string field, object value)
    {
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
    }
}
