/*
 * Sets up the environment once for the whole run and gives every scene test a common base. The
 * one-time setup picks two free loopback ports, starts the server on one and leaves the other
 * unused. It then points the player's prefs file and addressables folder at paths through
 * environment variables. The base class resets the server address, dev URL, prefs and console
 * capture before each test and restores the console afterwards. It also offers helpers that run
 * player commands and look up objects by name.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using NUnit.Framework;
using StandIn;
using TMPro;
using UnityEngine;

/// <summary>
/// Starts the stand-in server on a free port and keeps prefs in a temporary file; each test drives
/// the player's own scenes with its commands.
/// </summary>
[SetUpFixture]
public class Harness
{
    /// <summary>
    /// Port has the server. Nothing in this code listens on ClosedPort, so requests sent there
    /// fail, and tests use it for the no-connection paths.
    /// </summary>
    public static int Port, ClosedPort;

    [OneTimeSetUp]
    public void StartServer()
    {
        Port = FreePort();
        ClosedPort = FreePort();
        Server.Start(Port);
        // A fresh GUID file name keeps each run's prefs apart from any earlier run.
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"));
        // Walks up from the test output directory until a stubs/Addressables folder appears. At
        // the root, GetDirectoryName returns null and Path.Combine throws, which fails setup.
        string dir = TestContext.CurrentContext.TestDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs", "Addressables"))) dir = Path.GetDirectoryName(dir);
        Environment.SetEnvironmentVariable("UNITY_ADDRESSABLES", Path.Combine(dir, "stubs", "Addressables"));
    }

    static int FreePort()
    {
        // Port 0 asks the operating system for any free port; the listener is stopped at once so
        // only the number is kept.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}

public abstract class AppTest
{
    protected StringWriter output;
    TextWriter console;

    [SetUp]
    public void Reset()
    {
        // Points back at the live server in case the previous test switched to ClosedPort.
        ServerAt(Harness.Port);
        // Each test is a fresh launch of the app, which starts with no dev URL.
        typeof(DownloadManager).GetField("devUrl", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        PlayerPrefs.DeleteAll();
        // With this key present, a launch keeps a saved token;
        // RelaunchWithUnknownTokenOrForTheFirstTime shows a launch without it clearing one. Save
        // writes the file before any scene starts.
        PlayerPrefs.SetString("firstTime", "yes");
        PlayerPrefs.Save();
        console = Console.Out;
        // Captures all console writes, including server request and SMS lines, for tests to
        // search.
        Console.SetOut(output = new StringWriter());
    }

    [TearDown]
    public void RestoreConsole()
    {
        Console.SetOut(console);
        // The captured text is copied to the test's own output so it appears with the result.
        TestContext.Out.Write(output);
    }

    protected static void ServerAt(int port)
    {
        Environment.SetEnvironmentVariable("UNITY_WEB_HOSTS", $"brilevio.example=http://127.0.0.1:{port},content.example=http://127.0.0.1:{port}");
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands) Player.Execute(command);
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so Shown means active in the scene, whereas
    /// Find below searches PlayerHost.Objects.
    /// </summary>
    protected static bool Shown(string name) => GameObject.Find(name) != null;
    /// <summary>
    /// First throws when no object has the name, which fails the test at the lookup.
    /// </summary>
    protected static GameObject Find(string name) => PlayerHost.Objects.First(g => g.name == name);
    protected static string Text(string name) => Find(name).GetComponent<TMP_Text>().text;
    protected static T Get<T>(string name) => Find(name).GetComponent<T>();

    /// <summary>
    /// The labels of a scroll view's buttons.
    /// </summary>
    protected static string[] List(string scrollView)
    {
        Transform view = Find(scrollView).transform;
        // Reads the first TMP_Text under each child, in sibling order.
        return Enumerable.Range(0, view.childCount).Select(i => view.GetChild(i).GetComponentInChildren<TMP_Text>().text).ToArray();
    }

    /// <summary>
    /// The default password is the one the server accepts in these tests; any other password gives
    /// the wrong-password error.
    /// </summary>
    protected static void SignIn(string password = "chalk-2026")
    {
        Player.Start("NonARScene");
        Do("type SigninManager.username teacher", "type SigninManager.password " + password, "click Sign in");
    }
}
