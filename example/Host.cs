using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's keyboard, mouse and screen: the typed commands of the start, one a line.
/// </summary>
public static class Host
{
    public static void Command(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return;
        int space = line.IndexOf(' ');
        string verb = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (verb)
        {
            case "click": Click(rest); break;
            case "type": Type(rest); break;
            case "key": Key(rest); break;
            case "scroll": Scroll(Number(rest)); break;
            case "mouse":
                string[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                Mouse(Number(xy[0]), Number(xy[1]));
                break;
            case "wait": Engine.Run(Number(rest)); break;
            case "join": Join(rest); break;
            case "slide":
                int at = rest.LastIndexOf(' ');
                Slide(rest.Substring(0, at), Number(rest.Substring(at + 1)));
                break;
            case "screen": Console.Write(Screen()); break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("unknown command: " + verb); break;
        }
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static GameObject Named(string name) =>
        Engine.SceneObjects.FirstOrDefault(go => go.name == name && go.activeInHierarchy)
        ?? throw new ArgumentException("nothing on screen is named " + name);

    /// <summary>Clicks a button, or puts the typing focus in an input field.</summary>
    public static void Click(string name)
    {
        GameObject go = Named(name);
        if (go.GetComponent<Button>() is Button button) button.onClick.Invoke();
        else go.GetComponent<InputField>().Select();
        Engine.Frame();
    }

    public static void Type(string text)
    {
        InputField field = Engine.SceneObjects.Select(go => go.GetComponent<InputField>()).FirstOrDefault(f => f != null && f.isFocused)
            ?? throw new InvalidOperationException("no input field has the focus");
        field.text += text;
        Engine.Frame();
    }

    /// <summary>"w", "left shift+w 2", "mouse0 0.5": the keys are held for the seconds given (one
    /// frame if none), then let go.</summary>
    public static void Key(string spec)
    {
        string[] words = spec.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float seconds = 0;
        if (words.Length > 1 && float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s))
        {
            seconds = s;
            words = words[..^1];
        }
        string[] keys = string.Join(" ", words).Split('+').Select(k => k == "mouse0" ? "mouse 0" : k).ToArray();
        foreach (string k in keys) Engine.SetKey(k, true);
        Engine.Frame();
        Engine.Run(seconds - Engine.FrameTime);
        foreach (string k in keys) Engine.SetKey(k, false);
        Engine.Frame();
    }

    public static void Scroll(float amount)
    {
        Engine.Scroll(amount);
        Engine.Frame();
    }

    public static void Mouse(float x, float y)
    {
        Engine.SetMouse(x, y);
        Engine.Frame();
    }

    /// <summary>A remote client joins the host, after a scene load already asked for; its client gives
    /// the player's name.</summary>
    public static GameObject Join(string name)
    {
        Engine.Frame();
        GameObject player = NetworkManager.singleton.ConnectRemoteClient();
        if (player == null) return null;
        player.GetComponent<PlayerController>().Cmd_GiveName(name);
        player.AddComponent<RemoteClient>();
        Engine.Frame();
        return player;
    }

    public static void Slide(string name, float value)
    {
        Named(name).GetComponent<Slider>().value = value;
        Engine.Frame();
    }

    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    static string Pos(Vector3 p) => string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", p.x, p.y);

    /// <summary>What would be on screen: the UI, the texts over players and each sprite shown.</summary>
    public static string Screen()
    {
        var text = new StringBuilder();
        text.AppendLine(string.Format(CultureInfo.InvariantCulture, "scene {0} at {1:0.00} s", SceneManager.GetActiveScene().name, Time.time));
        var sprites = new SortedDictionary<string, List<string>>();
        foreach (GameObject go in Engine.SceneObjects.Where(go => go.activeInHierarchy))
        {
            if (go.GetComponent<Text>() is Text t && !string.IsNullOrEmpty(t.text)) text.AppendLine("text   " + Path(go.transform) + ": " + t.text.Replace("\n", " | "));
            if (go.GetComponent<InputField>() is InputField f) text.AppendLine("field  " + Path(go.transform) + ": \"" + f.text + "\"" + (f.isFocused ? " (typing here)" : ""));
            if (go.GetComponent<Button>() != null) text.AppendLine("button " + Path(go.transform));
            if (go.GetComponent<Slider>() is Slider s) text.AppendLine("slider " + Path(go.transform) + ": " + s.value.ToString("0.00", CultureInfo.InvariantCulture));
            if (go.GetComponent<TextMesh>() is TextMesh m && !string.IsNullOrEmpty(m.text)) text.AppendLine("over   " + Path(go.transform) + " at " + Pos(go.transform.position) + ": " + m.text.Replace("\n", " | "));
            if (go.GetComponent<SpriteRenderer>() is SpriteRenderer r && r.enabled && r.sprite != null)
            {
                if (!sprites.TryGetValue(r.sprite.name, out List<string> at)) sprites[r.sprite.name] = at = new List<string>();
                at.Add(Pos(go.transform.position));
            }
        }
        foreach (var pair in sprites)
            text.AppendLine("sprite " + pair.Key + (pair.Value.Count > 1 ? " x" + pair.Value.Count : "") + ": " + string.Join(" ", pair.Value.Take(12)) + (pair.Value.Count > 12 ? " ..." : ""));
        return text.ToString();
    }
}

/// <summary>
/// The side of a client added with join, which has no scenes of its own: when the server sends its dead
/// player to the death screen (PlayerWeapons.RpcMenuSpawn), that client stops, and the server removes
/// its player as on a disconnect.
/// </summary>
public class RemoteClient : MonoBehaviour
{
    void Update()
    {
        if (GetComponent<PlayerController>().isDead) NetworkServer.Destroy(gameObject);
    }
}
