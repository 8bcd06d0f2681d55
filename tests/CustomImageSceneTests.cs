/*
 * Drives the CustomImageWindows scene through player command strings and checks these features:
 * the picture gallery, the device camera, the panel toggles, the login manager, the model spawner,
 * drag rotation and the pointer follower. Every test starts from a fresh launch of that scene,
 * after the base class has reset prefs, the server address and console capture. Several tests read
 * the server's or player's log lines from that captured output. Image paths reach the gallery
 * through standard input, one line per Choose image click.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using NUnit.Framework;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The custom image scene: CustomImageWindows.
/// </summary>
public class CustomImageSceneTests : AppTest
{
    [SetUp]
    public void StartScene() => Player.Start("CustomImageWindows");

    static string Frog => Path.Combine(Environment.GetEnvironmentVariable("UNITY_ADDRESSABLES"), "frog.png");

    [Test]
    public void GalleryPictureShowsAndScalesAndTurns()
    {
        // Each Choose image click reads one line from standard input as the picked path, and the
        // trailing newline ends that line.
        Console.SetIn(new StringReader(Frog + "\n"));
        Do("click Choose image");
        Image holder = Get<Image>("LoadImage.imgHolder");
        Assert.That(holder.sprite.name == "frog" && holder.preserveAspect);
        // Two ups and a down net one scale step. With the 0.2 step that the ScaleManager check
        // also asserts, the scale ends at 1 + 0.2 + 0.2 − 0.2 = 1.2, and the single rotate gives z
        // = 90.
        Do("click Image tools", "click LoadImage.imgScaleUp", "click LoadImage.imgScaleUp", "click LoadImage.imgScaleDown", "click LoadImage.rotateImg");
        // The holder and the windows image must carry the same scale and rotation.
        foreach (Transform image in new[] { holder.transform, Find("LoadImage.windowsImg").transform })
        {
            Assert.That(image.localScale == new Vector3(1.2f, 1.2f, 1.2f) && image.eulerAngles == new Vector3(0, 0, 90));
        }
    }

    [Test]
    public void GalleryCancelAndNonImage()
    {
        // GetTempFileName creates an empty file, so the path exists but holds no image data.
        string notImage = Path.GetTempFileName();
        // The first line is empty, which is a cancelled pick, and the second line is the empty
        // file's path.
        Console.SetIn(new StringReader("\n" + notImage + "\n"));
        Do("click Choose image");
        Assert.That(Text("LoadImage.log"), Is.EqualTo("Image path: "));
        Do("click Choose image");
        Assert.That(Text("LoadImage.log"), Is.EqualTo(" \nCouldn't load texture from " + notImage));
    }

    [Test]
    public void CameraPlaysFlipsAndChangesBackground()
    {
        RawImage frame = Get<RawImage>("CameraController");
        // The camera starts with the scene, so its log line is already in the captured output.
        Assert.That(output.ToString(), Does.Contain("Device camera: playing"));
        // Flipping mirrors the frame by negating its x scale, and a second flip restores it to 1.
        Do("click CameraManager.flipCam");
        Assert.That(frame.rectTransform.localScale == new Vector3(-1, 1, 1));
        Do("click CameraManager.flipCam", "click CameraManager.greenBoard");
        Assert.That(frame.rectTransform.localScale == new Vector3(1, 1, 1) && Camera.main.backgroundColor.g > 0.6f);
        Do("click CameraManager.blackBoard");
        Assert.That(Camera.main.backgroundColor.g, Is.Zero);
        // Leaving the scene must stop the camera.
        Do("click SceneSwitcher.homeScene");
        Assert.That(output.ToString(), Does.Contain("Device camera: stopped"));
    }

    [Test]
    public void WindowButtonShownAtStart()
    {
        Assert.That(Shown("ChooseImageButton.winButton"));
    }

    [Test]
    public void CanvasAndCustomPanelToggle()
    {
        Do("click Image tools");
        Assert.That(Shown("customuiHide.CustomUIPanel"));
        Do("click Close", "click Hide UI");
        // Close hides the custom panel and Hide UI then hides the whole canvas; a second Hide UI
        // shows the canvas again.
        Assert.That(Shown("customuiHide.CustomUIPanel") || Shown("HideCanvas.allCanvas"), Is.False);
        Do("click Hide UI");
        Assert.That(Shown("HideCanvas.allCanvas"));
    }

    [Test]
    public void LoginManagerSignsInAndRelaunchSkipsLogin()
    {
        Do("type LoginManager.username teacher", "type LoginManager.password wrong", "click LoginManager.StartLogin");
        Assert.That(Text("LoginManager.errorText"), Is.EqualTo("Wrong username or password"));
        // Nothing listens on ClosedPort, so the request fails, and the connection error must show
        // with the loading panel hidden.
        ServerAt(Harness.ClosedPort);
        Do("click LoginManager.StartLogin");
        Assert.That(Text("LoginManager.errorText"), Is.EqualTo("No internet connection"));
        Assert.That(Shown("LoginManager.loadingUI"), Is.False);
        ServerAt(Harness.Port);
        Do("type LoginManager.password chalk-2026", "click LoginManager.StartLogin");
        // A good login hides both the login and loading panels and stores a non-empty token.
        Assert.That(Shown("LoginManager.loginUI") || Shown("LoginManager.loadingUI") || PlayerPrefs.GetString("savedtoken") == "", Is.False);
        // Relaunching keeps PlayerPrefs, so the saved token lets AuthenticationCheck skip the
        // login, while a token the server does not know brings the login back.
        Player.Start("CustomImageWindows");
        Do("click LoginManager.AuthenticationCheck");
        Assert.That(Shown("LoginManager.loginUI"), Is.False);
        PlayerPrefs.SetString("savedtoken", "unknown");
        Do("click LoginManager.AuthenticationCheck");
        Assert.That(Shown("LoginManager.loginUI"));
    }

    [Test]
    public void LoginManagerOtpSavesTheToken()
    {
        Do("type LoginManager.phone 9876543210", "click LoginManager.StartOTP");
        Assert.That(Shown("LoginManager.otpUI"));
        // The server's SMS text lands in the captured output, so the six-digit code is read from
        // there; with no match, the typed code would be empty.
        Do("type LoginManager.otp " + Regex.Match(output.ToString(), @"your code is (\d{6})").Groups[1].Value, "click LoginManager.EnterOTP");
        Assert.That(Shown("LoginManager.otpUI") || PlayerPrefs.GetString("savedtoken") == "", Is.False);
    }

    [Test]
    public void SpawnReplacesTheLastModelAtItsPlace()
    {
        Do("click Spawn model");
        // Moving the first clone lets the test check that the second spawn takes over this exact
        // position.
        Find("Placeholder model(Clone)").transform.position = new Vector3(1, 2, 3);
        Do("click ModelSpawn.ScaleUp", "click Spawn model", "click ModelSpawn.ScaleDown", "click ModelSpawn.rotateOther");
        // Single throws if two clones exist, so it also proves the old model was replaced rather
        // than joined.
        Transform model = PlayerHost.Objects.Single(g => g.name == "Placeholder model(Clone)").transform;
        // The asserted 0.8 means the ScaleUp before the respawn did not carry over: 1 − 0.2 = 0.8.
        // rotateOther turns y by −10, which Unity reports as 350.
        Assert.That(model.position == new Vector3(1, 2, 3) && model.localScale == new Vector3(0.8f, 0.8f, 0.8f) && model.eulerAngles.y == 350);
        Do("click ModelSpawn.destroySpawns", "click ScaleManager.ScaleUp", "click ScaleManager.rotateNow");
        Assert.That(Shown("Placeholder model(Clone)"), Is.False);
        Transform scaled = Find("ScaleManager.modelSpawn").transform;
        // ScaleManager works on its own object: one ScaleUp gives 1.2 and one rotateNow gives y =
        // 10.
        Assert.That(scaled.localScale == new Vector3(1.2f, 1.2f, 1.2f) && scaled.eulerAngles.y == 10);
    }

    [Test]
    public void DragTurnsTheObjectAndThePointerIsFollowed()
    {
        // The two moves drag +30 and then −5 pixels, and y turns opposite to the drag, so −25
        // degrees shows as 335.
        Do("touch 100 500", "move 130 500", "move 125 500", "release", "mouse 1080 1920");
        Assert.That(Find("SingleFingerRotate").transform.eulerAngles.y, Is.EqualTo(335).Within(0.01));
        // tan(π/6) is half the view height at distance 1 for a 60° vertical field of view. Scaled
        // by the 1080/1920 aspect, it gives the x of the pointer's corner, so the follower is
        // expected one unit in front, under the pointer.
        float up = (float)Math.Tan(Math.PI / 6);
        Assert.That(Find("FollowCamera").transform.position == new Vector3(up * 1080 / 1920, up, 1));
    }
}
