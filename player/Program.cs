// The start: runs the game headless. Reads typed commands from standard input (click, drag, wait, pause, resume,
// quit, show) as a player's hand on the screen, and runs the frame loop of the Unity stand-in between them.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Internal;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = "./data";
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "--data")
            {
                data = args[i + 1];
            }
        }
        Runtime.Reset(data);
        Runtime.LoadScene("Splash");
        string line;
        while (!Runtime.QuitRequested && (line = Console.In.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            // At least one frame: a game that moves on from Update (nothing pending) is not stalled by idle.
            Runtime.Frame();
            Runtime.RunUntilIdle(1f);
            if (Runtime.QuitRequested)
            {
                break;
            }
            Console.WriteLine("> " + line);
            string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            if (words[0] == "quit")
            {
                break;
            }
            if (!Run(words[0], rest))
            {
                Console.WriteLine("error: unknown command '" + line + "'");
            }
        }
        Runtime.Quit();
        return 0;
    }

    private static bool Run(string command, string rest)
    {
        switch (command)
        {
            case "click":
                {
                    GameObject go = Target(rest);
                    if (go != null)
                    {
                        Runtime.Click(go);
                    }
                    return true;
                }
            case "drag":
                return Drag(rest);
            case "wait":
                {
                    float s;
                    if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out s))
                    {
                        return false;
                    }
                    Runtime.Run(s);
                    return true;
                }
            case "pause":
                Runtime.Pause(true);
                return true;
            case "resume":
                Runtime.Pause(false);
                return true;
            case "show":
                Show(rest);
                return true;
        }
        return false;
    }

    private static GameObject Target(string name)
    {
        GameObject go = name.Length > 0 ? GameObject.Find(name) : null;
        if (go == null)
        {
            Console.WriteLine("error: no active object '" + name + "'");
        }
        return go;
    }

    /// <summary>drag NAME X Y: press on NAME, move in steps to world point (X, Y), hold there 0.5 s, release.</summary>
    private static bool Drag(string rest)
    {
        int a = rest.LastIndexOf(' ');
        int b = a > 0 ? rest.LastIndexOf(' ', a - 1) : -1;
        float x, y;
        if (b <= 0 || !float.TryParse(rest.Substring(b + 1, a - b - 1), NumberStyles.Float, CultureInfo.InvariantCulture, out x)
            || !float.TryParse(rest.Substring(a + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out y))
        {
            return false;
        }
        GameObject go = Target(rest.Substring(0, b).Trim());
        if (go == null)
        {
            return true;
        }
        Camera cam = Camera.For(go);
        Vector3 from = Camera.ScreenPointOf(go);
        Vector3 to = cam != null ? cam.WorldToScreenPoint(new Vector3(x, y, 0f)) : from;
        to.z = 0f;
        Runtime.Press(go, from);
        Runtime.Frame();
        const int steps = 10;
        for (int i = 1; i <= steps; i++)
        {
            Runtime.MovePointer(Vector3.Lerp(from, to, (float)i / steps));
            Runtime.Frame();
        }
        Runtime.Run(0.5f);
        Runtime.Release(null, to);
        Runtime.Frame();
        return true;
    }

    /// <summary>show [TEXT]: the input layer, then every active object on the screen that shows something, filtered by
    /// TEXT.</summary>
    private static void Show(string filter)
    {
        Console.WriteLine("layer: " + IxlaVel.Gaming.Engine.GameEngine.CurrentLayer);
        foreach (GameObject root in Runtime.Roots())
        {
            ShowTree(root, filter);
        }
    }

    private static void ShowTree(GameObject go, string filter)
    {
        // A zero scale collapses the object and its children: nothing of them is drawn.
        if (!go.activeInHierarchy || go.transform.localScale.x == 0f || go.transform.localScale.y == 0f)
        {
            return;
        }
        // Shown only inside the view of the camera that draws it: what is slid off the screen is not seen.
        if (go.layer != LayerMask.NameToLayer("NoRender") && Camera.InView(go))
        {
            string path = Runtime.PathOf(go);
            foreach (Component c in go.GetComponents<Component>())
            {
                string shown = Shown(c);
                if (shown != null)
                {
                    string text = path + shown;
                    if (filter.Length == 0 || text.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        Console.WriteLine(text);
                    }
                }
            }
        }
        for (int i = 0; i < go.transform.childCount; i++)
        {
            ShowTree(go.transform.GetChild(i).gameObject, filter);
        }
    }

    /// <summary>": text" for a TextMesh or an ex2D sprite font, " [sprite]" for a visible SpriteRenderer, else null.</summary>
    private static string Shown(Component c)
    {
        if (c is SpriteRenderer sr)
        {
            return sr.enabled && sr.sprite != null && sr.color.a > 0f ? " [" + sr.sprite.name + "]" : null;
        }
        if (c is TextMesh tm)
        {
            Renderer r = tm.GetComponent<Renderer>();
            return (r == null || r.enabled) && tm.color.a > 0f && !string.IsNullOrEmpty(tm.text) ? ": " + Flat(tm.text) : null;
        }
        if (c is exSpriteFont font)
        {
            return font.enabled && !string.IsNullOrEmpty(font.text) ? ": " + Flat(font.text) : null;
        }
        return null;
    }

    private static string Flat(string text) { return text.Replace("\r", "").Replace("\n", "\\n"); }
}
