// Stands in for the iTween plugin: each tween is an iTween component on its target that moves the
// value over (simulated) time, then calls its "oncomplete" handler by name and removes itself.
// Only the calls the game makes are here: ScaleTo, MoveTo, MoveFrom, ColorTo/FadeTo (alpha),
// ValueTo (with "onupdate"), ShakePosition, Stop, Hash.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only four ease types exist in this stub; iTween itself offers many more.
    /// </summary>
    public enum EaseType
    {
        linear,
        easeOutBack,
        easeOutBounce,
        easeOutExpo
    }

    public string type;

    private Hashtable args;
    private float time;
    private float delay;
    private float elapsed;
    private bool pingPong;
    private bool useRealTime;
    private EaseType easeType;
    private bool started;
    private bool stopped;
    private Action<float> apply;
    private Func<Action<float>> prepare;
    private Func<float, object> updateValue;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        // An odd trailing argument is silently dropped in this stub, while iTween itself logs an
        // error and returns null for an odd count.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTo(target, Hash("scale", scale, "time", time));
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        Launch(target, "scale", args, () =>
        {
            Vector3 from = t.localScale;
            Vector3 to = Axes(args, "scale", from);
            return v => t.localScale = from * (1 - v) + to * v;
        });
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        bool isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        if (args.ContainsKey("path"))
        {
            Vector3[] path = (Vector3[])args["path"];
            if (args.ContainsKey("speed"))
            {
                args["time"] = PathLength(path) / Convert.ToSingle(args["speed"]);
            }
            // In this stub the path is followed in straight segments at even speed, whereas iTween
            // moves along a curved spline through the points.
            Launch(target, "move", args, () => v => SetPosition(t, PointOnPath(path, v), isLocal));
            return;
        }
        if (args.ContainsKey("speed"))
        {
            Vector3 now = isLocal ? t.localPosition : t.position;
            args["time"] = Vector3.Distance(now, Axes(args, "position", now)) / Convert.ToSingle(args["speed"]);
        }
        Launch(target, "move", args, () =>
        {
            Vector3 from = isLocal ? t.localPosition : t.position;
            Vector3 to = Axes(args, "position", from);
            return v => SetPosition(t, from * (1 - v) + to * v, isLocal);
        });
    }

    public static void MoveFrom(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        bool isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        Vector3 to = isLocal ? t.localPosition : t.position;
        Vector3 from = Axes(args, "position", to);
        SetPosition(t, from, isLocal);
        Launch(target, "move", args, () => v => SetPosition(t, from * (1 - v) + to * v, isLocal));
    }

    public static void FadeTo(GameObject target, float alpha, float time)
    {
        ColorTo(target, Hash("a", alpha, "time", time));
    }

    /// <summary>
    /// Tweens the alpha ("a") of the sprites and texts on target, and on its children unless
    /// "includechildren" is false.
    /// </summary>
    public static void ColorTo(GameObject target, Hashtable args)
    {
        bool children = !args.ContainsKey("includechildren") || (bool)args["includechildren"];
        float alpha = Convert.ToSingle(args["a"]);
        Launch(target, "color", args, () =>
        {
            Component[] sprites = children ? (Component[])target.GetComponentsInChildren<SpriteRenderer>() : target.GetComponents<SpriteRenderer>();
            Component[] texts = children ? (Component[])target.GetComponentsInChildren<TextMesh>() : target.GetComponents<TextMesh>();
            Component[] fonts = children ? (Component[])target.GetComponentsInChildren<exSpriteFont>() : target.GetComponents<exSpriteFont>();
            Action<float> all = null;
            foreach (SpriteRenderer sr in sprites)
            {
                float from = sr.color.a;
                all += v => { Color c = sr.color; c.a = from + (alpha - from) * v; sr.color = c; };
            }
            foreach (TextMesh tm in texts)
            {
                float from = tm.color.a;
                all += v => { Color c = tm.color; c.a = from + (alpha - from) * v; tm.color = c; };
            }
            foreach (exSpriteFont font in fonts)
            {
                float from = font.color.a;
                all += v => { Color c = font.color; c.a = from + (alpha - from) * v; font.color = c; };
            }
            return all ?? (v => { });
        });
    }

    /// <summary>
    /// Sends "onupdate" the value going from "from" to "to" on every frame.
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        // In this stub from and to must be numbers, while iTween's ValueTo also takes vectors,
        // colours and rects.
        float from = Convert.ToSingle(args["from"]);
        float to = Convert.ToSingle(args["to"]);
        iTween tween = Launch(target, "value", args, () => v => { });
        tween.updateValue = v => from + (to - from) * v;
    }

    /// <summary>
    /// Shakes the position by a random offset within amount that shrinks to nothing over time,
    /// then puts it back.
    /// </summary>
    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Transform t = target.transform;
        Launch(target, "shake", Hash("time", time, "easetype", EaseType.linear), () =>
        {
            Vector3 rest = t.position;
            return v =>
            {
                float left = 1 - v;
                t.position = v >= 1 ? rest : rest + new Vector3(UnityEngine.Random.Range(-amount.x, amount.x) * left,
                    UnityEngine.Random.Range(-amount.y, amount.y) * left, UnityEngine.Random.Range(-amount.z, amount.z) * left);
            };
        });
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.stopped = true;
            Destroy(tween);
        }
    }

    private static iTween Launch(GameObject target, string type, Hashtable args, Func<Action<float>> prepare)
    {
        // A running tween of the same kind on the object gives way to the new one (value tweens
        // run side by side).
        if (type != "value")
        {
            foreach (iTween other in target.GetComponents<iTween>())
            {
                if (other.type == type && !other.stopped)
                {
                    other.stopped = true;
                    Destroy(other);
                }
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.type = type;
        tween.args = args;
        tween.prepare = prepare;
        tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        tween.useRealTime = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
        tween.easeType = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
        // Only pingpong is read in this stub, so a "loop" looptype, which iTween repeats from the
        // start, plays once here.
        tween.pingPong = args.ContainsKey("looptype") && args["looptype"].ToString().ToLower() == "pingpong";
        return tween;
    }

    void Update()
    {
        if (stopped)
        {
            return;
        }
        elapsed += useRealTime ? Time.unscaledDeltaTime : Time.deltaTime;
        if (elapsed < delay)
        {
            return;
        }
        // No "onstart" callback is sent here when the tween begins, unlike iTween, which sends it.
        if (!started)
        {
            started = true;
            apply = prepare();
        }
        float percentage = time > 0 ? (elapsed - delay) / time : 1f;
        if (pingPong)
        {
            percentage = Mathf.PingPong(percentage, 1f);
        }
        else if (percentage >= 1)
        {
            stopped = true;
            apply(1);
            SendUpdate(1);
            Callback("oncomplete", null);
            Destroy(this);
            return;
        }
        float eased = Ease(percentage);
        apply(eased);
        SendUpdate(eased);
    }

    private float Ease(float p)
    {
        switch (easeType)
        {
            case EaseType.linear:
                return p;
            case EaseType.easeOutBack:
                p -= 1;
                return p * p * ((1.70158f + 1) * p + 1.70158f) + 1;
            case EaseType.easeOutBounce:
                if (p < 1 / 2.75f) return 7.5625f * p * p;
                if (p < 2 / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + .75f; }
                if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + .9375f; }
                p -= 2.625f / 2.75f;
                return 7.5625f * p * p + .984375f;
            default:
                return p >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * p);
        }
    }

    private void SendUpdate(float eased)
    {
        // Only ValueTo sets updateValue, so other tweens in this stub never send "onupdate", which
        // iTween sends every frame for any tween.
        if (updateValue != null)
        {
            Callback("onupdate", updateValue(eased));
        }
    }

    /// <summary>
    /// Sends the handler named by args[key] to the key's target object (args[key + "target"], else
    /// this one) as SendMessage does.
    /// </summary>
    private void Callback(string key, object value)
    {
        if (!args.ContainsKey(key))
        {
            return;
        }
        GameObject target = args.ContainsKey(key + "target") ? (GameObject)args[key + "target"] : gameObject;
        if (target != null)
        {
            target.SendMessage((string)args[key], value, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// args["key"] as a Vector3 with args "x", "y", "z" overriding its axes; axes not given keep
    /// current.
    /// </summary>
    private static Vector3 Axes(Hashtable args, string key, Vector3 current)
    {
        Vector3 v = args.ContainsKey(key) ? (Vector3)args[key] : current;
        if (args.ContainsKey("x")) v.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) v.y = Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) v.z = Convert.ToSingle(args["z"]);
        return v;
    }

    private static void SetPosition(Transform t, Vector3 position, bool isLocal)
    {
        if (isLocal)
        {
            t.localPosition = position;
        }
        else
        {
            t.position = position;
        }
    }

    private static float PathLength(Vector3[] path)
    {
        float length = 0;
        for (int i = 1; i < path.Length; i++)
        {
            length += Vector3.Distance(path[i - 1], path[i]);
        }
        return length;
    }

    /// <summary>
    /// The point at fraction v of the path's length.
    /// </summary>
    private static Vector3 PointOnPath(Vector3[] path, float v)
    {
        float goal = PathLength(path) * v;
        for (int i = 1; i < path.Length; i++)
        {
            float step = Vector3.Distance(path[i - 1], path[i]);
            if (goal <= step && step > 0)
            {
                return path[i - 1] + (path[i] - path[i - 1]) * (goal / step);
            }
            goal -= step;
        }
        return path[path.Length - 1];
    }
}
