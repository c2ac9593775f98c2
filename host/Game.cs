// The host's part of the Unity player (ENGINE.md, "The host"): the scenes, the frame loop and the
// commands that act as the mouse and keyboard. Used by Program and by the tests.
using System;
using System.Collections.Generic;
using System.Globalization;
using Host;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// All state is static: _hovered carries across commands until Start clears it, and every input
/// helper ends with at least one EngineHost.Step, so each command advances the world by whole
/// frames.
/// </summary>
public static class Game
{
    /// <summary>
    /// One frame of simulated time; Wait divides by it, so "wait 0.5" runs 0.5 / (1/60) = 30
    /// frames.
    /// </summary>
    public const float FrameTime = 1f / 60f;

    /// <summary>
    /// Execute checks argument counts only for names in this list; any other name needs just one
    /// part, so it reaches the unknown-command error instead of a missing-arguments error.
    /// </summary>
    private static readonly string[] Commands = { "wait", "click", "rclick", "drag", "key", "type", "hover", "show" };
    /// <summary>
    /// The object most recently passed to Hover, kept so that a later hover over a collider can
    /// send a UI exit to it; Start clears it because the old world's objects are gone.
    /// </summary>
    private static GameObject _hovered;

    // Registers every scene builder and prefab; call again after EngineHost.ClearWorld.
    public static void Setup()
    {
        BootScenes.Register();
        MainScreenScene.Register();
        SelectChapterScene.Register();
        InGameScenes.Register();
        CutScenes.Register();
        MiniGameScene.Register();
        Prefabs.Register();
    }

    public static void Start(string firstScene = "00SplashPub")
    {
        // Removing the handler before adding it leaves exactly one subscription however often
        // Start runs, so each scene load is printed once.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
        _hovered = null;
        EngineHost.Start(firstScene);
    }

    private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Console.WriteLine("[scene] " + scene.name);
    }

    // Runs one command line; a bad command or an unknown path prints an error line.
    public static void Execute(string commandLine)
    {
        // A null separator splits on any whitespace, and empty entries are dropped, so repeated
        // spaces between arguments are harmless.
        string[] parts = commandLine.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with '#' are skipped without output, so scripts can hold
        // comments.
        if (parts.Length == 0 || parts[0].StartsWith("#"))
        {
            return;
        }
        string command = parts[0];
        // The count includes the command word: drag needs a button and two paths (4), type needs a
        // path and at least one word of text (3), the other known commands one argument (2). For
        // example, "drag left A" has 3 parts, fewer than 4, and prints "missing arguments".
        int needed = Array.IndexOf(Commands, command) < 0 ? 1 : command == "drag" ? 4 : command == "type" ? 3 : 2;
        if (parts.Length < needed)
        {
            Error("missing arguments: " + commandLine);
            return;
        }
        switch (command)
        {
            case "wait":
                // The invariant culture makes "0.5" parse the same whatever the machine's locale.
                if (float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                {
                    Wait(seconds);
                }
                else
                {
                    Error("bad number: " + parts[1]);
                }
                break;
            case "click":
            case "rclick":
                // Find prints the error and returns null for an unknown path, and Click returns at
                // once on null, so a bad path costs no frame.
                Click(Find(parts[1]), command == "click" ? 0 : 1);
                break;
            case "drag":
                if (parts[1] != "left" && parts[1] != "right")
                {
                    Error("drag left|right PATH PATH");
                    break;
                }
                // Both paths are looked up before Drag runs, so two unknown paths print two error
                // lines.
                Drag(parts[1] == "left" ? 0 : 1, Find(parts[2]), Find(parts[3]));
                break;
            case "key":
                // The lookup ignores case, so "escape" and "Escape" name the same KeyCode.
                if (Enum.TryParse(parts[1], true, out KeyCode key))
                {
                    Key(key);
                }
                else
                {
                    Error("unknown key: " + parts[1]);
                }
                break;
            case "type":
                // The text is cut from the whole line rather than rebuilt from parts, so spacing
                // inside it survives: "type Form/Name  a  b" drops the first four characters
                // ("type"), then the path, then trims the ends, leaving "a  b".
                string rest = commandLine.Trim().Substring(4).TrimStart();
                Type(Find(parts[1]), rest.Substring(parts[1].Length).Trim());
                break;
            case "hover":
                Hover(Find(parts[1]));
                break;
            case "show":
                // Unlike Show, this prints each text's object name beside its value; an unknown
                // path prints only Find's error.
                GameObject shown = Find(parts[1]);
                if (shown != null)
                {
                    foreach (KeyValuePair<string, string> text in Texts(shown))
                    {
                        Console.WriteLine("[show] " + text.Key + ": " + text.Value);
                    }
                }
                break;
            default:
                Error("unknown command: " + commandLine);
                break;
        }
    }

    public static void Wait(float seconds)
    {
        // Rounds to the nearest frame: 0.1 s gives 6 frames, while 0.005 s or a negative time
        // gives none. The loop also stops early once a quit has been requested.
        int frames = (int)Math.Round(seconds / FrameTime);
        for (int i = 0; i < frames && !EngineHost.QuitRequested; i++)
        {
            EngineHost.Step();
        }
    }

    // Left (0) or right (1) click: a press and release at the collider's centre, or a UI pointer click.
    public static void Click(GameObject go, int button)
    {
        if (go == null)
        {
            return;
        }
        // Objects with a 2D collider get the simulated mouse: it moves to the centre and the
        // button is pressed for one frame. Every other object gets a UI pointer click. Both paths
        // then take a further frame, so a collider click spans two frames and a UI click one.
        if (go.GetComponent<Collider2D>() != null)
        {
            EngineHost.SetMousePosition(Centre(go));
            EngineHost.SetMouseButton(button, true);
            EngineHost.Step();
            EngineHost.SetMouseButton(button, false);
        }
        else
        {
            PointerHost.Click(go, button == 0 ? PointerEventData.InputButton.Left : PointerEventData.InputButton.Right);
        }
        EngineHost.Step();
    }

    // Presses over the first object, moves one frame at a time (at most a tile a frame) to the second, releases.
    public static void Drag(int button, GameObject from, GameObject to)
    {
        if (from == null || to == null)
        {
            return;
        }
        Vector3 start = Centre(from);
        Vector3 end = Centre(to);
        // The step count is ceil(distance / tile size) and at least 1. For example, 100 units with
        // 32-unit tiles gives ceil(3.125) = 4 moves of 25 units, so no move skips more than a
        // tile, and a zero-length drag still takes one move.
        int steps = Math.Max(1, (int)Math.Ceiling(Vector3.Distance(start, end) / TileSize(from)));
        EngineHost.SetMousePosition(start);
        EngineHost.SetMouseButton(button, true);
        EngineHost.Step();
        // i starts at 1 so the press frame stays at the start and the last move lands exactly on
        // the end (t = 1). The drag lasts steps + 2 frames: one press frame, the moves and one
        // release frame.
        for (int i = 1; i <= steps; i++)
        {
            float t = (float)i / steps;
            EngineHost.SetMousePosition(start + (end - start) * t);
            EngineHost.Step();
        }
        EngineHost.SetMouseButton(button, false);
        EngineHost.Step();
    }

    public static void Key(KeyCode key)
    {
        EngineHost.PressKey(key);
        EngineHost.Step();
    }

    public static void Type(GameObject go, string text)
    {
        if (go == null)
        {
            return;
        }
        // The text is assigned to the field in one go, not typed key by key, and one frame follows
        // so scripts can react to it.
        TMP_InputField field = go.GetComponent<TMP_InputField>();
        if (field == null)
        {
            Error("no input field: " + go.name);
            return;
        }
        field.text = text;
        EngineHost.Step();
    }

    public static void Hover(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        if (go.GetComponent<Collider2D>() != null)
        {
            // PointerHost.Enter sends the exits itself; a collider target only leaves the UI.
            if (_hovered != null && _hovered != go)
            {
                PointerHost.Exit(_hovered);
            }
            EngineHost.SetMousePosition(Centre(go));
        }
        else
        {
            PointerHost.Enter(go);
        }
        // Recorded for collider and UI targets alike, so the next collider hover can send an exit
        // to whichever was last.
        _hovered = go;
        EngineHost.Step();
    }

    // The texts (Text, TMP_Text) of the active objects under PATH, in hierarchy order.
    public static List<string> Show(string path)
    {
        // Returns only the values; an unknown path prints an error and yields an empty list.
        var texts = new List<string>();
        GameObject go = Find(path);
        if (go != null)
        {
            foreach (KeyValuePair<string, string> text in Texts(go))
            {
                texts.Add(text.Value);
            }
        }
        return texts;
    }

    private static List<KeyValuePair<string, string>> Texts(GameObject go)
    {
        var texts = new List<KeyValuePair<string, string>>();
        // GetComponentsInChildren without includeInactive returns components of active objects
        // only, walking the hierarchy depth-first. component.name is the owning GameObject's name.
        foreach (Component component in go.GetComponentsInChildren<Component>())
        {
            if (component is TMP_Text tmp)
            {
                texts.Add(new KeyValuePair<string, string>(component.name, tmp.text));
            }
            else if (component is Text text)
            {
                texts.Add(new KeyValuePair<string, string>(component.name, text.text));
            }
        }
        return texts;
    }

    private static GameObject Find(string path)
    {
        // GameObject.Find finds only active objects, so an object that exists but is hidden also
        // reports "no object". A path with '/' is matched against the hierarchy.
        GameObject go = GameObject.Find(path);
        if (go == null)
        {
            Error("no object: " + path);
        }
        return go;
    }

    // The centre of the object's box collider (world position + offset), else its position.
    private static Vector3 Centre(GameObject go)
    {
        BoxCollider2D box = go.GetComponent<BoxCollider2D>();
        Vector3 position = go.transform.position;
        // Only a BoxCollider2D moves the point. Any other collider, or none, gives the transform
        // position, and z always stays the transform's own.
        return box != null ? position + new Vector3(box.offset.x, box.offset.y, 0) : position;
    }

    private static float TileSize(GameObject go)
    {
        BoxCollider2D box = go.GetComponent<BoxCollider2D>();
        // Uses the box's smaller side times the x scale. A 32 x 48 box at scale 2 gives 64, while
        // a missing box or a non-positive result falls back to 1, so Drag never divides by zero.
        float size = box != null ? Math.Min(box.size.x, box.size.y) * go.transform.lossyScale.x : 0f;
        return size > 0f ? size : 1f;
    }

    private static void Error(string message)
    {
        Console.WriteLine("[error] " + message);
    }
}
