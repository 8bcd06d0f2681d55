/*
 * Checks the sign-in scenes end to end against the server. The areas covered are signing in and
 * out, saved-token relaunches and demo registration by SMS code. They also include curriculum
 * browsing down to placed models, model controls, notices, recording, developer mode and scene
 * switching. Each test begins from the prefs, server address and console capture reset by the base
 * class, and most start a scene through SignIn or Player.Start before driving it with player
 * commands. Results are read from object visibility, list labels, PlayerPrefs and request or log
 * lines in the captured output.
 */
using System.Text.RegularExpressions;
using NUnit.Framework;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The sign-in scenes: NonARScene, NonARSceneDemo and NonARSceneDev.
/// </summary>
public class SigninSceneTests : AppTest
{
    [Test]
    public void SignInSavesTokenAndListsGrades()
    {
        // SignIn starts NonARScene and logs in; the grade list then comes from the server, and the
        // demo watermark stays hidden.
        SignIn();
        Assert.That(PlayerPrefs.GetString("savedtoken"), Is.Not.Empty);
        Assert.That(List("MenuManager.StandardScrollView"), Is.EqualTo(new[] { "Grade 6", "Grade 7" }));
        Assert.That(Shown("SigninManager.ProLoginUI") || Shown("SigninManager.waterMark"), Is.False);
        Assert.That(Shown("SigninManager.recordButton"));
    }

    [Test]
    public void SignInErrorsHideTheLoadingPanel()
    {
        // With a wrong password, the error shows and the loading panel is hidden again.
        SignIn("wrong");
        Assert.That(Text("SigninManager.errorText"), Is.EqualTo("Wrong Username or Password"));
        Assert.That(Shown("MenuManager.LoadingPanel"), Is.False);
        // With the server unreachable, the connection error shows and no token is stored.
        ServerAt(Harness.ClosedPort);
        Do("click Sign in");
        Assert.That(Text("SigninManager.errorText"), Is.EqualTo("No Internet Connection"));
        Assert.That(Shown("MenuManager.LoadingPanel") || PlayerPrefs.HasKey("savedtoken"), Is.False);
        // A sign-in that works hides it too, even in a scene with no curriculum download.
        ServerAt(Harness.Port);
        Object.Destroy(Find("DownloadManager"));
        Do("type SigninManager.password chalk-2026", "click Sign in");
        Assert.That(Shown("MenuManager.LoadingPanel") || Shown("SigninManager.ProLoginUI"), Is.False);
    }

    [Test]
    public void RelaunchWithSavedTokenGoesToGrades()
    {
        SignIn();
        // Player.Start relaunches with prefs kept, so the saved token leads straight to the two
        // grades without the login.
        Player.Start("NonARScene");
        Assert.That(List("MenuManager.StandardScrollView"), Has.Length.EqualTo(2));
        Assert.That(Shown("SigninManager.ProLoginUI"), Is.False);
    }

    [Test]
    public void RelaunchWithUnknownTokenOrForTheFirstTime()
    {
        // A token the server refuses shows the login in its logged-out state.
        PlayerPrefs.SetString("savedtoken", "unknown");
        Player.Start("NonARScene");
        Assert.That(Shown("SigninManager.ProLoginUI") && Shown("SigninManager.ProLoggedOutUI"));
        // DeleteAll also removes the firstTime key set in Reset, so this launch counts as a first
        // one and drops the old token.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("savedtoken", "old");
        Player.Start("NonARScene");
        Assert.That(PlayerPrefs.HasKey("savedtoken") || Shown("SigninManager.ProLoggedOutUI"), Is.False);
        Assert.That(Shown("SigninManager.ProLoginUI"));
    }

    [Test]
    public void SignOutReloadsWithLoginAndClearedPrefs()
    {
        SignIn();
        Do("click Log out");
        // The server logs each request to the captured output, so this line proves the logout was
        // sent and accepted.
        Assert.That(output.ToString(), Does.Contain("POST /api/logout/ 200"));
        Assert.That(Shown("SigninManager.ProLoginUI"));
        Assert.That(PlayerPrefs.HasKey("savedtoken"), Is.False);
        // With the server out of reach the token is cleared all the same, and the login shows.
        SignIn();
        ServerAt(Harness.ClosedPort);
        Do("click Log out");
        Assert.That(Shown("SigninManager.ProLoginUI") && !PlayerPrefs.HasKey("savedtoken"));
    }

    [Test]
    public void DemoSignOutSendsNoRequest()
    {
        // In demo mode with a demo token, logging out only clears the token, and no logout request
        // appears in the output.
        PlayerPrefs.SetString("DemoMode", "yes");
        PlayerPrefs.SetString("savedtoken", "demo");
        Player.Start("NonARSceneDemo");
        Do("click Log out");
        Assert.That(output.ToString(), Does.Not.Contain("/api/logout/"));
        Assert.That(PlayerPrefs.HasKey("savedtoken"), Is.False);
        Assert.That(Shown("SigninManager.ProLoginUI"));
    }

    /// <summary>
    /// Registers a demo account and verifies it with the code read from the server's SMS line; if
    /// that line is missing, the match is empty and Verify gets an empty code.
    /// </summary>
    void RegisterDemo()
    {
        Player.Start("NonARSceneDemo");
        Do("click Register a demo", "type OTPManager.name Asha", "type OTPManager.phone_number 9876543210", "click Send code");
        Do("type OTPManager.security_code " + Regex.Match(output.ToString(), @"your code is (\d{6})").Groups[1].Value, "click Verify");
    }

    [Test]
    public void DemoRegistrationListsTheDemoCurriculum()
    {
        RegisterDemo();
        // The SMS line carries the typed ten-digit number with +91 in front.
        Assert.That(output.ToString(), Does.Contain("SMS to +919876543210"));
        Assert.That(PlayerPrefs.GetString("DemoMode"), Is.EqualTo("yes"));
        Assert.That(List("MenuManager.StandardScrollView"), Is.EqualTo(new[] { "Grade 5 (demo)" }));
        // Demo sign-in shows the watermark and hides both the record button and the verify panel.
        Assert.That(Shown("SigninManager.waterMark"));
        Assert.That(Shown("SigninManager.recordButton") || Shown("OTPManager.VerifyUI"), Is.False);
    }

    [Test]
    public void DemoRegistrationRefusesBadNumberAndWrongCode()
    {
        Player.Start("NonARSceneDemo");
        // A two-digit number is refused before any code is sent, so the verify panel stays hidden.
        Do("click Register a demo", "type OTPManager.phone_number 12", "click Send code");
        Assert.That(Text("OTPManager.errorText"), Is.EqualTo("Invalid Phone Number"));
        Assert.That(Shown("OTPManager.VerifyUI"), Is.False);
        Do("type OTPManager.phone_number 9876543210", "click Send code", "type OTPManager.security_code wrong", "click Verify");
        Assert.That(Text("OTPManager.errorText"), Is.EqualTo("Incorrect OTP or Wrong Info"));
        Assert.That(PlayerPrefs.HasKey("savedtoken"), Is.False);
    }

    [Test]
    public void DemoRelaunchShowsTrialOver()
    {
        // A second demo launch after registering ends the trial and sets DemoMode to no.
        RegisterDemo();
        Player.Start("NonARSceneDemo");
        Assert.That(Shown("OTPManager.TrialOverUI"));
        Assert.That(PlayerPrefs.GetString("DemoMode"), Is.EqualTo("no"));
    }

    [Test]
    public void DownloadWithRefusedTokenListsNothing()
    {
        Player.Start("NonARScene");
        // The token is set after launch and the download is started by hand; RunUntilIdle drives
        // the coroutine to its end before the checks.
        PlayerPrefs.SetString("savedtoken", "refused");
        DownloadManager download = Object.FindObjectOfType<DownloadManager>();
        download.StartCoroutine(download.LoadDataFromServer());
        PlayerHost.RunUntilIdle();
        // The server answers 401 and the grade list stays empty.
        Assert.That(output.ToString(), Does.Contain("HTTP/1.1 401 Unauthorized"));
        Assert.That(Find("MenuManager.StandardScrollView").transform.childCount, Is.Zero);
    }

    [Test]
    public void GradeSubjectTopicAndBack()
    {
        SignIn();
        Do("click Grade 7");
        Assert.That(List("MenuManager.SubjectScrollView"), Is.EqualTo(new[] { "Science" }));
        Do("click Science");
        Assert.That(List("MenuManager.TopicsScrollView"), Is.EqualTo(new[] { "Plants" }));
        // Each back button empties the list it leaves, so both counts add to zero and the grade
        // panel shows again.
        Do("click MenuManager.TopicsPanelBackButtonClicked", "click MenuManager.SubjectPanelBackButtonClicked");
        Assert.That(List("MenuManager.TopicsScrollView").Length + List("MenuManager.SubjectScrollView").Length, Is.Zero);
        Assert.That(Shown("MenuManager.StandardPanel"));
        Do("click Grade 6", "click Maths");
        Assert.That(List("MenuManager.TopicsScrollView"), Is.EqualTo(new[] { "Shapes" }));
        // The last back leaves the grade panel too, with its list emptied.
        Do("click MenuManager.TopicsPanelBackButtonClicked", "click MenuManager.SubjectPanelBackButtonClicked", "click MenuManager.StandardPanelBackButtonClicked");
        Assert.That(Shown("MenuManager.StandardPanel") || List("MenuManager.StandardScrollView").Length > 0, Is.False);
    }

    [Test]
    public void TopicModelsArePlacedAndRemoved()
    {
        SignIn();
        Do("click Grade 6", "click Science", "click Animals");
        Transform models = Find("MenuManager.ModelScrollView").transform;
        Assert.That(Shown("MenuManager.ModelPanel") && Screen.orientation == ScreenOrientation.LandscapeLeft);
        // The child at index 1 holds the butterfly sprite, and the /1 suffix in the next click
        // picks that child.
        Assert.That(models.GetChild(1).GetComponent<Image>().sprite.name, Is.EqualTo("butterfly"));
        Do("click MenuManager.ModelScrollView/1");
        // Picking a model spawns its clone, opens the update panel and closes the model list.
        Assert.That(Shown("butterfly(Clone)") && Shown("MenuManager.ModelUpdatePanel") && !Shown("MenuManager.ModelPanel"));
        Do("click Back");
        // Back destroys the clone, empties the model list and returns to the topics in portrait.
        Assert.That(Shown("butterfly(Clone)") || models.childCount > 0, Is.False);
        Assert.That(Shown("MenuManager.TopicsPanel") && Screen.orientation == ScreenOrientation.Portrait);
        // The auth check request must also have reached the server.
        Assert.That(output.ToString(), Does.Contain("GET /api/auth/ 200"));
    }

    [Test]
    public void PlacedModelMovesTurnsAndScales()
    {
        SignIn();
        Do("click Grade 6", "click Science", "click Animals", "click MenuManager.ModelScrollView/0");
        Do("click NonARPlacement.HeightUp", "click NonARPlacement.HeightUp", "click NonARPlacement.HeightDown",
            "click NonARPlacement.ScaleUp", "click NonARPlacement.ScaleDown",
            "click NonARPlacement.rotateNow", "click NonARPlacement.rotateNow", "click NonARPlacement.rotateOther",
            "click NonARPlacement.rotateUp", "click NonARPlacement.rotateDown", "click NonARPlacement.rotateDown",
            "click NonARPlacement.LandscapeToggle");
        Transform model = Find("frog(Clone)").transform;
        // The asserted y is a net single height step up. The scale 0.96 equals 1.2 × 0.8, so an up
        // followed by a down does not return the scale to where it began.
        Assert.That(model.position == new Vector3(0, 0.1f, 0.1f) && model.localScale == new Vector3(0.96f, 0.96f, 0.96f));
        // Two rotateNow and one rotateOther net y = 10, and one rotateUp and two rotateDown net x
        // = −10, which is reported as 350.
        Assert.That(model.eulerAngles == new Vector3(350, 10, 0));
        // The model panel opens in LandscapeLeft, so the toggle goes to LandscapeRight and the
        // next click goes back.
        Assert.That(Screen.orientation, Is.EqualTo(ScreenOrientation.LandscapeRight));
        Do("click NonARPlacement.LandscapeToggle");
        Assert.That(Screen.orientation, Is.EqualTo(ScreenOrientation.LandscapeLeft));
    }

    [Test]
    public void NoticeShowsAndStaysWhenServerIsDown()
    {
        Player.Start("NonARScene");
        // A launch with the server up fills the notice text, and a relaunch against ClosedPort
        // leaves it empty.
        Assert.That(Text("NewContentText.contentText"), Does.StartWith("New: "));
        ServerAt(Harness.ClosedPort);
        Player.Start("NonARScene");
        Assert.That(Text("NewContentText.contentText"), Is.Empty);
    }

    [Test]
    public void RecordButtonReachesTheRecorder()
    {
        SignIn();
        // The recorder reports start and stop as console lines.
        Do("click RecordUI.StartRecording", "click RecordUI.SaveRecording");
        Assert.That(output.ToString(), Does.Contain("Screen recording: started").And.Contain("Screen recording: stopped"));
    }

    [Test]
    public void EveryScrollViewHasFourColumns()
    {
        SignIn();
        // Opening a topic fills all four scroll views before the column check.
        Do("click Grade 6", "click Science", "click Animals");
        foreach (string view in new[] { "Standard", "Subject", "Topics", "Model" })
        {
            Assert.That(Get<FlexibleGridLayout>("MenuManager." + view + "ScrollView").columns, Is.EqualTo(4));
        }
    }

    [Test]
    public void DevModeOpensAndReloadsOnlyForThePassword()
    {
        Player.Start("NonARSceneDev");
        // A wrong password keeps the panel open, and the right one closes it while leaving the
        // open button shown.
        Do("click DevMode.devPanelOpen", "type DevMode.devPassword wrong", "click DevMode.devButtonClick");
        Assert.That(Shown("DevMode.devPanel"));
        Do("type DevMode.devPassword DEV_PASSWORD_PLACEHOLDER", "click DevMode.devButtonClick");
        Assert.That(Shown("DevMode.devPanel"), Is.False);
        Assert.That(Shown("DevMode.devPanelOpen"));
        // After dev mode, the same sign-in lists only the dev grade instead of the usual two.
        Do("type SigninManager.username teacher", "type SigninManager.password chalk-2026", "click Sign in");
        Assert.That(List("MenuManager.StandardScrollView"), Is.EqualTo(new[] { "Grade 8 (dev)" }));
    }

    [Test]
    public void SceneSwitcherLoadsScenesAndOpensUrls()
    {
        Player.Start("NonARScene");
        // Choosing landscapeMode before the switch opens the custom image scene in LandscapeLeft,
        // and the camera stop line must also appear in the output.
        Do("click SceneSwitcher.landscapeMode", "click SceneSwitcher.customImgScene");
        Assert.That(Shown("LoadImage") && Screen.orientation == ScreenOrientation.LandscapeLeft);
        Assert.That(output.ToString(), Does.Contain("Device camera: stopped"));
        Do("click SceneSwitcher.demoScene");
        Assert.That(Shown("OTPManager") && Screen.orientation == ScreenOrientation.Portrait);
        Do("click SceneSwitcher.devMode");
        Assert.That(Shown("DevMode"));
        // Going home from dev mode returns to sign-in in portrait, even after landscapeMode.
        Do("click SceneSwitcher.landscapeMode", "click SceneSwitcher.homeScene");
        Assert.That(Shown("SigninManager") && !Shown("DevMode") && Screen.orientation == ScreenOrientation.Portrait);
        Do("click SceneSwitcher.terms", "click SceneSwitcher.buylicense");
        // Opened URLs appear in the captured output as Open URL lines.
        Assert.That(output.ToString(), Does.Contain("Open URL: https://www.vendor.example/").And.Contain("Open URL: https://share.hsforms.com/"));
    }

    [Test]
    public void PointOverUiObjectOnlyWhileThePointerIsElsewhere()
    {
        SignIn();
        // The mouse is parked off screen first, so only the given point is tested.
        PlayerHost.SetMouse(-10, -10);
        // A point over a UI element counts and a point over none does not; the same point reports
        // false while the mouse itself sits there.
        Assert.That(new Vector2(165, 1375).IsPointOverUIObject());
        Assert.That(new Vector2(165, 100).IsPointOverUIObject(), Is.False);
        PlayerHost.SetMouse(165, 1375);
        Assert.That(new Vector2(165, 1375).IsPointOverUIObject(), Is.False);
    }
}
