// The start: does the engine's part of a phone running the app. Loads the first scene of the build
// order, or the one named, then reads commands from standard input, one a line, and runs frames
// after each until nothing is pending.
using System;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Player
{
    /// <summary>
    /// Without an argument Start gets null, which matches no scene name, so the first scene in
    /// build order loads.
    /// </summary>
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : null);
        string line;
        // The loop stops at end of input, when ReadLine gives null, or when Execute returns false
        // for quit; the && keeps Execute from running on the null line.
        while ((line = Console.In.ReadLine()) != null && Execute(line))
        {
        }
    }

    /// <summary>
    /// IndexOf gives -1 for a null or unknown name, and Math.Max turns that into 0; with the order
    /// RegisterScenes uses, "NonARSceneDev" gives 2. Scenes are registered only while none are, so
    /// a second Start reuses them.
    /// </summary>
    public static void Start(string sceneName)
    {
        if (PlayerHost.SceneNames.Count == 0) RegisterScenes();
        PlayerHost.LoadScene(Math.Max(0, PlayerHost.SceneNames.ToList().IndexOf(sceneName)));
        PlayerHost.RunUntilIdle();
    }

    /// <summary>
    /// Runs one command; false for quit.
    /// </summary>
    public static bool Execute(string line)
    {
        // Splitting into at most two parts keeps the text after the command whole: "type
        // SigninManager.username Ann Lee" gives the command "type" and rest
        // "SigninManager.username Ann Lee", and args then holds its three words. An empty line
        // leaves words[0] empty, which the "" case ignores.
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        string[] args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "quit":
                return false;
            case "show":
                foreach (GameObject root in PlayerHost.Objects.Where(g => g.transform.parent == null)) Show(root, 0);
                break;
            case "type":
                TMP_InputField field = Active(args.FirstOrDefault())?.GetComponent<TMP_InputField>();
                // With no arguments the name is null, nothing matches, and the message shows empty
                // quotes. Otherwise the text is everything after the object name and one space, so
                // "type X" alone sets it empty.
                if (field == null) NotOnScreen(args.FirstOrDefault());
                else field.text = rest.Length > args[0].Length ? rest.Substring(args[0].Length + 1) : "";
                break;
            case "click":
                Click(rest);
                break;
            case "touch":
            case "move":
                // Touch and move set their phase and run frames so scripts see Began or Moved; the
                // touch is then left Stationary at the same point for the frames that Execute runs
                // at its end.
                PlayerHost.SetTouch(words[0] == "touch" ? TouchPhase.Began : TouchPhase.Moved, float.Parse(args[0]), float.Parse(args[1]));
                PlayerHost.RunUntilIdle();
                PlayerHost.SetTouch(TouchPhase.Stationary, float.Parse(args[0]), float.Parse(args[1]));
                break;
            case "release":
                // Release ends the touch where it last was, or at the origin when no touch is
                // down, runs the frames that see Ended, and only then removes the touch.
                Vector2 at = Input.touchCount > 0 ? Input.GetTouch(0).position : new Vector2();
                PlayerHost.SetTouch(TouchPhase.Ended, at.x, at.y);
                PlayerHost.RunUntilIdle();
                PlayerHost.ReleaseTouch();
                break;
            case "mouse":
                PlayerHost.SetMouse(float.Parse(args[0]), float.Parse(args[1]));
                break;
            case "":
                break;
            default:
                Console.WriteLine("Commands: show, type <object> <text>, click <button> [int], touch <x> <y>, move <x> <y>, release, mouse <x> <y>, quit");
                break;
        }
        // Every command but quit, unknown ones included, ends by running frames until nothing is
        // pending, so output from handlers and coroutines appears before the next line is read.
        PlayerHost.RunUntilIdle();
        return true;
    }

    /// <summary>
    /// Prints a depth-first outline with two spaces of indent per level; an inactive object is
    /// skipped with its whole subtree, matching what Active and FindButton can reach.
    /// </summary>
    private static void Show(GameObject go, int depth)
    {
        if (!go.activeInHierarchy) return;
        Console.WriteLine(new string(' ', 2 * depth) + go.name + " " + Describe(go));
        for (int i = 0; i < go.transform.childCount; i++) Show(go.transform.GetChild(i).gameObject, depth + 1);
    }

    private static string Describe(GameObject go)
    {
        // A TMP_Text's text wins over an input field's text, then comes an Image's sprite name,
        // then a RawImage's texture name (or the texture's type name when the name is null); only
        // objects with none of these show their transform.
        string text = go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<TMP_InputField>()?.text;
        Texture texture = go.GetComponent<RawImage>()?.texture;
        if (text != null) return "\"" + text + "\"";
        if (go.GetComponent<Image>() is Image image) return "[" + (image.sprite ? image.sprite.name : "none") + "]";
        if (go.GetComponent<RawImage>() != null) return "[" + (texture ? texture.name ?? texture.GetType().Name : "none") + "]";
        return "position " + go.transform.position + " eulerAngles " + go.transform.eulerAngles + " localScale " + go.transform.localScale;
    }

    /// <summary>
    /// Only an exact name on an active object matches; of several, the first in PlayerHost.Objects
    /// wins.
    /// </summary>
    private static GameObject Active(string name) => PlayerHost.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

    private static void NotOnScreen(string name) => Console.WriteLine("'" + name + "' is not on the screen");

    /// <summary>
    /// Finds the button by its object name, by its label, or as parent/index; a trailing int goes to
    /// a handler that takes one.
    /// </summary>
    private static void Click(string target)
    {
        // The whole target is tried first, so a button whose name or label ends in a number is
        // still found; only then is a last word that parses as an int split off, e.g.
        // "LoadImage.PickImage 1024" finds that button with 1024.
        Button button = FindButton(target);
        int? number = null;
        int space = target.LastIndexOf(' ');
        if (button == null && space > 0 && int.TryParse(target.Substring(space + 1), out int value))
        {
            button = FindButton(target.Substring(0, space));
            number = value;
        }
        if (button == null)
        {
            NotOnScreen(target);
            return;
        }
        try
        {
            // A number reaches only buttons registered in intHandlers; for any other button it is
            // dropped and onClick runs as usual.
            if (number.HasValue && intHandlers.TryGetValue(button, out Action<int> handler)) handler(number.Value);
            else button.onClick.Invoke();
        }
        catch (Exception e)
        {
            // Handler invokes methods through reflection, which wraps their exceptions, so the
            // inner one is logged when present; a throwing handler does not end the command loop.
            Debug.LogError((e.InnerException ?? e).ToString());
        }
    }

    private static Button FindButton(string target)
    {
        // A button matches by its object name or by the text of the first TMP_Text under it, since
        // Button in Scenes.cs puts its label on a child.
        Button button = PlayerHost.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Button>())
            .FirstOrDefault(b => b != null && (b.gameObject.name == target || b.GetComponentInChildren<TMP_Text>()?.text == target));
        // The parent/index form, such as "MenuManager.StandardScrollView/0", picks the child at
        // that index of an active object; the last slash splits, so the parent's name may contain
        // one, and an inactive child or one without a Button gives null.
        int slash = target.LastIndexOf('/');
        if (button == null && slash > 0 && Active(target.Substring(0, slash)) is GameObject parent
            && int.TryParse(target.Substring(slash + 1), out int index) && index >= 0 && index < parent.transform.childCount)
        {
            GameObject child = parent.transform.GetChild(index).gameObject;
            button = child.activeInHierarchy ? child.GetComponent<Button>() : null;
        }
        return button;
    }
}
