// The host's part: the commands that a user types, run against the engine stand-in and the stand-in server.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Sfs2X.StandIn;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each command that can change the screen or the server's state runs FramesPerCommand frames after
/// acting, so answers and scene loads are finished before the next command. show, sent and unknown
/// words run no frames, and wait advances time through Engine.Wait instead.
/// </summary>
public class Player
{
    // The stand-in server listens where the app's SmartFoxManager connects by default.
    public const string ServerHost = "localhost";
    public const int ServerPort = 9933;

    /// <summary>Frames run after each command, so answers are delivered and scenes load.</summary>
    public const int FramesPerCommand = 5;

    public readonly StandInServer Server;
    private readonly TextWriter output;

    /// <summary>
    /// The server is created before the first scene loads, so anything that scene does on its first
    /// frame finds it listening at ServerHost:ServerPort. QuitAction is cleared here; Program
    /// installs its own only after this constructor returns.
    /// </summary>
    public Player(TextWriter output)
    {
        this.output = output;
        Engine.Reset();
        Engine.QuitAction = null;
        Scenes.RegisterAll();
        Server = new StandInServer(ServerHost, ServerPort);
        Engine.LoadFirstScene();
        Engine.Frame();
    }

    /// <summary>Runs one command line and returns what it printed.</summary>
    public string Run(string line)
    {
        var text = new StringBuilder();
        // Words are split on spaces with empty entries removed, so "  click   ButtonEnter " gives
        // two words. A blank line returns "" and writes nothing.
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        switch (words[0])
        {
            case "show":
                text.Append(Show());
                break;
            case "click":
                text.Append(Click(Rest(line, 1)));
                Engine.RunFrames(FramesPerCommand);
                break;
            case "type":
                // The value is everything after the name with inner spaces kept, so "type
                // InputName Ana Maria" sets the text to "Ana Maria".
                text.Append(Type(words[1], Rest(line, 2)));
                Engine.RunFrames(FramesPerCommand);
                break;
            case "swipe":
                text.Append(Swipe(words[1], Number(words[2]), Number(words[3])));
                Engine.RunFrames(FramesPerCommand);
                break;
            case "wait":
                Engine.Wait(Number(words[1]));
                break;
            case "server":
                text.Append(ServerCommand(words, line));
                Engine.RunFrames(FramesPerCommand);
                break;
            case "sent":
                // Each request becomes one line: its command, a space, then its parameters as
                // JSON.
                foreach (SentRequest r in Server.TakeSent())
                    text.Append(r.Cmd).Append(' ').Append(r.Params.ToJson()).Append('\n');
                break;
            case "back":
                Input.PressKey(KeyCode.Escape);
                Engine.RunFrames(FramesPerCommand);
                break;
            default:
                text.Append("unknown command: " + words[0] + "\n");
                break;
        }
        // The text is flushed after every command so that a process reading the other end of the
        // pipe sees the answer before it sends its next line.
        output.Write(text.ToString());
        output.Flush();
        return text.ToString();
    }

    private static string Rest(string line, int skipWords)
    {
        // Each pass cuts at the first space and trims the spaces that follow, so skipping 2 words
        // of 'server  foo  a b' leaves 'a b'. With fewer words than skipWords the result is empty.
        string rest = line.Trim();
        for (int i = 0; i < skipWords; i++)
        {
            int space = rest.IndexOf(' ');
            rest = space < 0 ? "" : rest.Substring(space + 1).TrimStart();
        }
        return rest;
    }

    private static float Number(string word)
    {
        // InvariantCulture makes "0.5" parse the same under any machine locale. Text that is not a
        // number throws FormatException out of Run.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>A name as GameObject.Find takes it, or a path.</summary>
    public static GameObject Find(string name)
    {
        // GameObject.Find is tried first. Failing that, the first active scene object whose full
        // path equals name, or ends with '/' plus name, is taken, so 'PantallaInfo/TextInfo' finds
        // 'Canvas/PantallaInfo/TextInfo'.
        GameObject go = GameObject.Find(name);
        if (go != null) return go;
        foreach (GameObject candidate in Engine.AllSceneObjects())
            if (candidate.activeInHierarchy && (PathOf(candidate) == name || PathOf(candidate).EndsWith("/" + name))) return candidate;
        return null;
    }

    public static string PathOf(GameObject go)
    {
        string path = go.name;
        // Parent names are prepended up to the root: TextInfo under PantallaInfo under Canvas
        // gives 'Canvas/PantallaInfo/TextInfo'.
        for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
        return path;
    }

    public static string Show()
    {
        var text = new StringBuilder("scene " + Application.loadedLevelName + "\n");
        // Only active objects that show something get a line. That means an enabled non-empty
        // Text, shown in quotes with line breaks escaped; an enabled Image with a sprite and
        // non-zero alpha, shown as its sprite name in angle brackets; and any Button, shown with
        // its state.
        foreach (GameObject go in Engine.AllSceneObjects())
        {
            if (!go.activeInHierarchy) continue;
            var parts = new StringBuilder();
            Text label = go.GetComponent<Text>();
            if (label != null && label.enabled && label.text != "") parts.Append(" \"" + label.text.Replace("\n", "\\n") + "\"");
            Image image = go.GetComponent<Image>();
            if (image != null && image.enabled && image.sprite != null && image.color.a > 0f) parts.Append(" <" + image.sprite.name + ">");
            Button button = go.GetComponent<Button>();
            if (button != null) parts.Append(button.interactable && button.enabled ? " [button]" : " [button, off]");
            // Scale is added only to a line that already has other parts, and only when x is not
            // 1, for example ' x0.5'.
            if (parts.Length > 0 && go.transform.localScale.x != 1f) parts.Append(" x" + go.transform.localScale.x.ToString(CultureInfo.InvariantCulture));
            if (parts.Length > 0) text.Append(PathOf(go)).Append(parts).Append('\n');
        }
        return text.ToString();
    }

    public static string Click(string name)
    {
        GameObject go = Find(name);
        Button button = go == null ? null : go.GetComponent<Button>();
        if (button == null) return "no button " + name + "\n";
        // An off button is reported and its listeners are not invoked.
        if (!button.interactable || !button.enabled) return "button " + name + " is off\n";
        button.onClick.Invoke();
        return "";
    }

    private static string Type(string name, string value)
    {
        GameObject go = Find(name);
        // GetComponentInChildren also checks the object itself, so naming an input object reaches
        // the Text built under it. The text is set directly.
        Text label = go == null ? null : go.GetComponentInChildren<Text>();
        if (label == null) return "no input " + name + "\n";
        label.text = value;
        return "";
    }

    // A finger put on the object, dragged by (dx, dy) and lifted, one frame each.
    public static string Swipe(string name, float dx, float dy)
    {
        GameObject go = Find(name);
        if (go == null) return "no object " + name + "\n";
        // The touch starts at the object's transform position. An object at (100, 200) swiped by
        // 50 0 goes from (100, 200) to (150, 200) with delta (50, 0), and Run then adds its usual
        // frames.
        Vector3 p = go.transform.position;
        var start = new Vector2(p.x, p.y);
        var end = new Vector2(p.x + dx, p.y + dy);
        Input.SetTouches(new Touch { fingerId = 0, position = start, phase = TouchPhase.Began, deltaTime = Engine.FrameStep });
        Engine.Frame();
        Input.SetTouches(new Touch { fingerId = 0, position = end, deltaPosition = new Vector2(dx, dy), phase = TouchPhase.Moved, deltaTime = Engine.FrameStep });
        Engine.Frame();
        Input.SetTouches(new Touch { fingerId = 0, position = end, phase = TouchPhase.Ended, deltaTime = Engine.FrameStep });
        Engine.Frame();
        return "";
    }

    private string ServerCommand(string[] words, string line)
    {
        // exit reads two more words. Any word not listed here is sent as an extension of that
        // name, with the rest of the line as its JSON or '{}' when empty, so 'server foo' sends
        // foo with '{}'.
        switch (words[1])
        {
            case "exit":
                Server.UserExitRoom(words[2], words[3]);
                return "";
            case "drop":
                Server.DropConnections();
                return "";
            case "refuse":
                Server.RefuseConnections = true;
                return "";
            case "accept":
                Server.RefuseConnections = false;
                return "";
            case "outdated":
                Server.SetOutdated(Rest(line, 2));
                return "";
            default:
                string json = Rest(line, 2);
                Server.SendExtension(words[1], json == "" ? "{}" : json);
                return "";
        }
    }
}
