// Part of the start program (the engine's part): the touch screen and the display of a headless run.
// Commands come one a line (Main reads them from standard input on a thread and enqueues them) and
// run in this behaviour's Update, one after the other:
//   tap <path>            press, release and click on the object, as NGUI's camera delivers a tap
//                         (a touch for Input in that frame); none where the object's collider is off
//   type <path> <text>    the UIInput's value set (its onChange runs), then submitted (onSubmit)
//   screen [path]         the active UI under the UI root (or under path), one object a line
//   wait <seconds>        holds the queue for that many seconds of frame time
//   quit                  Application.Quit(), as the client's own quit
// A path is the names from the UI root down, as screen prints it; the n-th of same-named siblings
// (n > 1) is "name#n". A path may also start at any active object under the UI root by its name
// ("LoadingPanel(Clone)/ProgressInfo"): the nearest one of that name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Common;
using UnityEngine;

public class StartCommands : MonoBehaviour
{
    public TextWriter output = Console.Out;

    Queue<string> m_queue = new Queue<string>();
    float m_wait;

    /// <summary>Adds a command line; any thread.</summary>
    public void Enqueue(string line)
    {
        lock (m_queue)
        {
            m_queue.Enqueue(line);
        }
    }

    /// <summary>True when no command waits and none runs.</summary>
    public bool idle
    {
        get
        {
            lock (m_queue)
            {
                return m_queue.Count == 0 && m_wait <= 0f;
            }
        }
    }

    void Update()
    {
        if (m_wait > 0f)
        {
            m_wait -= Time.deltaTime;
            return;
        }
        string line;
        lock (m_queue)
        {
            if (m_queue.Count == 0)
            {
                return;
            }
            line = m_queue.Dequeue().Trim();
        }
        if (line.Length > 0)
        {
            Run(line);
        }
    }

    void Run(string line)
    {
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
        float seconds;
        if (command == "wait" && float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
        {
            m_wait = seconds;
        }
        else if (command == "quit" && rest.Length == 0)
        {
            Application.Quit();
        }
        else if (command == "screen")
        {
            Screen(rest);
        }
        else if (command == "tap" && rest.Length > 0)
        {
            GameObject go = Find(command, rest);
            Collider collider = go != null ? Held<Collider>(go) : null;
            if (collider != null && !collider.enabled)
            {
                output.WriteLine("tap: the collider of " + rest + " is off");
            }
            else if (go != null)
            {
                Input.Tap();
                Tap(go);
            }
        }
        else if (command == "type" && rest.Length > 0)
        {
            space = rest.IndexOf(' ');
            string path = space < 0 ? rest : rest.Substring(0, space);
            GameObject go = Find(command, path);
            UIInput input = go != null ? Held<UIInput>(go) : null;
            if (input != null)
            {
                input.value = space < 0 ? string.Empty : rest.Substring(space + 1);
                input.Submit();
            }
            else if (go != null)
            {
                output.WriteLine("type: no UIInput at " + path);
            }
        }
        else
        {
            output.WriteLine("unknown command: " + line);
        }
    }

    /// <summary>A tap as NGUI's camera delivers one: press (moving the selection to the object), release, click.</summary>
    static void Tap(GameObject go)
    {
        UICamera.currentTouchID = -1;
        UICamera.Notify(go, "OnPress", true);
        if (UICamera.selectedObject != go)
        {
            UICamera.Notify(UICamera.selectedObject, "OnSelect", false);
            UICamera.Notify(go, "OnSelect", true);
        }
        UICamera.Notify(go, "OnPress", false);
        UICamera.Notify(go, "OnClick", null);
    }

    /// <summary>The UI root's transform, null before UIManager has made it.</summary>
    static Transform uiRoot => UIManager.Instance.root != null ? UIManager.Instance.root.transform : null;

    GameObject Find(string command, string path)
    {
        Transform root = uiRoot;
        Transform node = root;
        foreach (string part in path.Split('/'))
        {
            if (node == null)
            {
                break;
            }
            int hash = part.LastIndexOf('#');
            int nth;
            string name = part;
            if (hash < 0 || !int.TryParse(part.Substring(hash + 1), out nth))
            {
                nth = 1;
            }
            else
            {
                name = part.Substring(0, hash);
            }
            Transform found = null;
            for (int i = 0; i < node.childCount && nth > 0; i++)
            {
                if (node.GetChild(i).name == name && --nth == 0)
                {
                    found = node.GetChild(i);
                }
            }
            // A path may also start at any object under the UI root by its name.
            node = found != null || node != root ? found : Search(root, name);
        }
        if (node == null || !node.gameObject.activeInHierarchy)
        {
            output.WriteLine(command + ": no active object at " + path);
            return null;
        }
        return node.gameObject;
    }

    /// <summary>The first active object of that name under the node, the nearer levels first.</summary>
    static Transform Search(Transform node, string name)
    {
        Queue<Transform> next = new Queue<Transform>();
        next.Enqueue(node);
        while (next.Count > 0)
        {
            node = next.Dequeue();
            for (int i = 0; i < node.childCount; i++)
            {
                Transform child = node.GetChild(i);
                if (child.gameObject.activeInHierarchy)
                {
                    if (child.name == name)
                    {
                        return child;
                    }
                    next.Enqueue(child);
                }
            }
        }
        return null;
    }

    void Screen(string path)
    {
        List<string> lines = new List<string>();
        if (path.Length == 0)
        {
            Transform root = uiRoot;
            for (int i = 0; root != null && i < root.childCount; i++)
            {
                Screen(root.GetChild(i), Name(root, i), 0, lines);
            }
        }
        else
        {
            GameObject go = Find("screen", path);
            if (go == null)
            {
                return;
            }
            Screen(go.transform, path, 0, lines);
        }
        foreach (string line in lines)
        {
            output.WriteLine(line);
        }
    }

    /// <summary>Adds the object's line and its children's; leaves out what shows nothing. True when anything was added.</summary>
    static bool Screen(Transform node, string path, int depth, List<string> lines)
    {
        if (!node.gameObject.activeInHierarchy)
        {
            return false;
        }
        int at = lines.Count;
        lines.Add(null);
        bool shown = false;
        for (int i = 0; i < node.childCount; i++)
        {
            shown |= Screen(node.GetChild(i), path + "/" + Name(node, i), depth + 1, lines);
        }
        string seen = Seen(node.gameObject);
        if (seen.Length == 0 && !shown)
        {
            lines.RemoveAt(at);
            return false;
        }
        lines[at] = new string(' ', depth * 2) + path + seen;
        return true;
    }

    /// <summary>The child's name in a path: "name#n" for the n-th of same-named siblings.</summary>
    static string Name(Transform parent, int index)
    {
        string name = parent.GetChild(index).name;
        int nth = 1;
        for (int i = 0; i < index; i++)
        {
            if (parent.GetChild(i).name == name)
            {
                nth++;
            }
        }
        return nth > 1 ? name + "#" + nth : name;
    }

    /// <summary>The component the object holds; a look makes none (a placeholder would make what it is asked for).</summary>
    static T Held<T>(GameObject go) where T : Component
    {
        T[] held = go.GetComponents<T>();
        return held.Length > 0 ? held[0] : null;
    }

    /// <summary>What a player sees of the object: its label's text, input's value, toggle's state, sprite, bar's value; "button" when it listens for taps.</summary>
    static string Seen(GameObject go)
    {
        string seen = string.Empty;
        UILabel label = Held<UILabel>(go);
        string text = label != null && label.enabled ? NGUIText.StripSymbols(label.text) : null;
        if (!string.IsNullOrEmpty(text))
        {
            seen += "  label \"" + text.Replace("\n", "\\n") + "\"";
        }
        UIInput input = Held<UIInput>(go);
        if (input != null && input.enabled)
        {
            seen += "  input \"" + input.value + "\"";
        }
        UIToggle toggle = Held<UIToggle>(go);
        if (toggle != null && toggle.enabled)
        {
            seen += toggle.value ? "  toggle on" : "  toggle off";
        }
        UISprite sprite = Held<UISprite>(go);
        if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName))
        {
            seen += "  sprite " + sprite.spriteName;
        }
        UIProgressBar bar = Held<UIProgressBar>(go);
        if (bar != null && bar.enabled)
        {
            seen += (bar is UISlider ? "  slider " : "  progress ") + bar.value.ToString("0.##", CultureInfo.InvariantCulture);
        }
        UIEventListener listener = Held<UIEventListener>(go);
        if (Held<UIButton>(go) != null || Held<UIImageButton>(go) != null
            || (listener != null && (listener.onClick != null || listener.onPress != null)))
        {
            seen += "  button";
        }
        return seen;
    }
}
