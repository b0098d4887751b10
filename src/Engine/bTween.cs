/*
 * Tweening for the game: Equations gives eased values, and bTween keeps a list of running tweens,
 * each holding a closure that turns a progress factor into a scale, position or colour. The public
 * tween methods capture start and end values and hand such a closure to Add. Add drops any tween
 * of the same kind on the same target, hands out a rising id, and either applies the end state at
 * once (time 0 or less) or queues the tween. Update, on the lazily created singleton object,
 * advances every tween, eases its phase and calls its closure, removing finished ones with their
 * registrations. Stop removes tweens owned by a game object or registered to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum Ease
{
    Linear,
    EaseOutBack,
    EaseOutBounce,
    EaseInOutBounce
}

/// <summary>
/// Easing equations: the value at time t of a change from start by change over duration.
/// </summary>
public static class Equations
{
    /// <summary>
    /// t runs from 0 to duration, and Linear is the fallback for any other value. bTween always
    /// passes start 0, change 1 and duration 1, so the result is the eased fraction itself.
    /// </summary>
    public static float ChangeFloat(float t, float start, float change, float duration, Ease ease)
    {
        switch (ease)
        {
            case Ease.EaseOutBack:
                // s sets the EaseOutBack overshoot. Example: halfway, t becomes -0.5, and 0.25 *
                // (2.70158 * -0.5 + 1.70158) + 1 is about 1.088, so the value is already past the
                // target before it settles on change + start at t = duration.
                float s = 1.70158f;
                t = t / duration - 1;
                return change * (t * t * ((s + 1) * t + s) + 1) + start;
            case Ease.EaseOutBounce:
                return OutBounce(t, start, change, duration);
            case Ease.EaseInOutBounce:
                // The first half runs a bounce backwards at double speed through the lower half of
                // change, and the second half runs a forward bounce through the upper half. At t =
                // duration / 2 both branches give start + change / 2.
                if (t < duration / 2)
                {
                    return (change - OutBounce(duration - t * 2, 0, change, duration)) * 0.5f + start;
                }
                return OutBounce(t * 2 - duration, 0, change, duration) * 0.5f + change * 0.5f + start;
            default:
                return change * t / duration + start;
        }
    }

    /// <summary>
    /// Four parabolic arcs split at 1/2.75, 2/2.75 and 2.5/2.75 of the duration. Since 2.75 squared
    /// is 7.5625, the first arc reaches full change at about 0.364. The later arcs dip to 0.75,
    /// 0.9375 and 0.984375 of change. Example: t = 0.5 lies in the second band, and 7.5625 * (0.5 -
    /// 0.545)^2 + 0.75 is about 0.766.
    /// </summary>
    private static float OutBounce(float t, float start, float change, float duration)
    {
        t /= duration;
        if (t < 1 / 2.75f)
        {
            return change * (7.5625f * t * t) + start;
        }
        if (t < 2 / 2.75f)
        {
            t -= 1.5f / 2.75f;
            return change * (7.5625f * t * t + 0.75f) + start;
        }
        if (t < 2.5f / 2.75f)
        {
            t -= 2.25f / 2.75f;
            return change * (7.5625f * t * t + 0.9375f) + start;
        }
        t -= 2.625f / 2.75f;
        return change * (7.5625f * t * t + 0.984375f) + start;
    }
}

/// <summary>
/// The game's tween engine: moves scales, positions, colours and alphas over time and returns
/// an id per tween. PingPong tweens go back and forth until stopped. Stop(go) stops the tweens
/// on go and those registered to it with RegisterID. A new tween of the same kind on the same
/// target replaces the running one.
/// </summary>
public class bTween : MonoBehaviour
{
    public enum eLoopType
    {
        None,
        PingPong
    }

    /// <summary>
    /// Add uses Kind and Target to decide replacement, and Stop matches on Owner. Elapsed grows
    /// each frame toward Duration. Apply receives the eased factor, which can leave 0..1 with
    /// EaseOutBack or pingpong.
    /// </summary>
    private class Tween
    {
        public int Id;
        public string Kind;
        public UnityEngine.Object Target;
        public GameObject Owner;
        public float Duration;
        public float Elapsed;
        public eLoopType Loop;
        public Ease Ease;
        public bool IgnoreTimeScale;
        public Action<float> Apply;
    }

    /// <summary>
    /// Only the instance getter assigns this, so a bTween placed in a scene by hand is never used
    /// as the singleton.
    /// </summary>
    private static bTween me;
    private int lastId;
    private List<Tween> tweens = new List<Tween>();
    /// <summary>
    /// Maps a tween id to extra game objects that Stop(go) also matches. Entries are removed when
    /// that tween finishes or is stopped.
    /// </summary>
    private Dictionary<int, List<GameObject>> registered = new Dictionary<int, List<GameObject>>();

    /// <summary>
    /// Builds a new bTween object on first access, or after the old one was destroyed, and keeps it
    /// across scene loads.
    /// </summary>
    public static bTween instance
    {
        get
        {
            if (me == null)
            {
                GameObject go = new GameObject("bTween");
                DontDestroyOnLoad(go);
                me = go.AddComponent<bTween>();
            }
            return me;
        }
    }

    public int ScaleTo(Transform target, Vector3 to, float time, eLoopType loop = eLoopType.None, Ease ease = Ease.Linear, bool ignoreTimeScale = true)
    {
        // The start is read at the call, not at the first Update, so a scale change made in
        // between is overwritten on the next frame.
        Vector3 from = target.localScale;
        return Add("scale", target, target.gameObject, time, loop, ease, ignoreTimeScale, v => target.localScale = from + (to - from) * v);
    }

    /// <summary>
    /// Sets the scale to from immediately, then tweens back to the scale the transform had on
    /// entry.
    /// </summary>
    public int ScaleFrom(Transform target, Vector3 from, float time, eLoopType loop = eLoopType.None, Ease ease = Ease.Linear, bool ignoreTimeScale = true)
    {
        Vector3 to = target.localScale;
        target.localScale = from;
        return Add("scale", target, target.gameObject, time, loop, ease, ignoreTimeScale, v => target.localScale = from + (to - from) * v);
    }

    public int MoveTo(Transform target, Vector3 to, float time, bool isLocal, eLoopType loop = eLoopType.None, Ease ease = Ease.Linear, bool ignoreTimeScale = true)
    {
        // isLocal picks both the start read here and which position SetPosition writes each frame.
        Vector3 from = isLocal ? target.localPosition : target.position;
        return Add("move", target, target.gameObject, time, loop, ease, ignoreTimeScale, v => SetPosition(target, from + (to - from) * v, isLocal));
    }

    public int MoveFrom(Transform target, Vector3 from, float time, bool isLocal, eLoopType loop = eLoopType.None, Ease ease = Ease.Linear, bool ignoreTimeScale = true)
    {
        Vector3 to = isLocal ? target.localPosition : target.position;
        SetPosition(target, from, isLocal);
        return Add("move", target, target.gameObject, time, loop, ease, ignoreTimeScale, v => SetPosition(target, from + (to - from) * v, isLocal));
    }

    public int ColorTo(SpriteRenderer target, Color to, float time, eLoopType loop = eLoopType.None, Ease ease = Ease.Linear, bool ignoreTimeScale = true)
    {
        // Colour arithmetic is per channel, alpha included, so with EaseOutBack the channels can
        // pass their targets for a while.
        Color from = target.color;
        return Add("color", target, target.gameObject, time, loop, ease, ignoreTimeScale, v => target.color = from + (to - from) * v);
    }

    public int ColorTo(TextMesh target, Color to, float time, eLoopType loop = eLoopType.None, Ease ease = Ease.Linear, bool ignoreTimeScale = true)
    {
        Color from = target.color;
        return Add("color", target, target.gameObject, time, loop, ease, ignoreTimeScale, v => target.color = from + (to - from) * v);
    }

    /// <summary>
    /// Uses the "color" kind, like ColorTo, so an AlphaTo on a sprite replaces a running ColorTo on
    /// it and the other way round. Only alpha is written, and the RGB is read fresh each frame.
    /// </summary>
    public int AlphaTo(SpriteRenderer target, float alpha, float time, eLoopType loop = eLoopType.None, Ease ease = Ease.Linear, bool ignoreTimeScale = true)
    {
        float from = target.color.a;
        return Add("color", target, target.gameObject, time, loop, ease, ignoreTimeScale, v =>
        {
            Color c = target.color;
            c.a = from + (alpha - from) * v;
            target.color = c;
        });
    }

    public int AlphaTo(TextMesh target, float alpha, float time, eLoopType loop = eLoopType.None, Ease ease = Ease.Linear, bool ignoreTimeScale = true)
    {
        float from = target.color.a;
        return Add("color", target, target.gameObject, time, loop, ease, ignoreTimeScale, v =>
        {
            Color c = target.color;
            c.a = from + (alpha - from) * v;
            target.color = c;
        });
    }

    /// <summary>
    /// Links go to tweenId so that Stop(go) also stops that tween. Duplicates are kept, and the id
    /// is not checked against running tweens.
    /// </summary>
    public void RegisterID(GameObject go, int tweenId)
    {
        List<GameObject> owners;
        if (!registered.TryGetValue(tweenId, out owners))
        {
            owners = new List<GameObject>();
            registered[tweenId] = owners;
        }
        owners.Add(go);
    }

    /// <summary>
    /// FindAll collects the matches first, so the list is not changed while it is being scanned.
    /// Stopped tweens get no final Apply, so targets stay wherever the tween left them.
    /// </summary>
    public void Stop(GameObject go)
    {
        foreach (Tween tween in tweens.FindAll(t => t.Owner == go || (registered.ContainsKey(t.Id) && registered[t.Id].Contains(go))))
        {
            tweens.Remove(tween);
            registered.Remove(tween.Id);
        }
    }

    private static void SetPosition(Transform target, Vector3 position, bool isLocal)
    {
        if (isLocal)
        {
            target.localPosition = position;
        }
        else
        {
            target.position = position;
        }
    }

    private int Add(string kind, UnityEngine.Object target, GameObject owner, float time, eLoopType loop, Ease ease, bool ignoreTimeScale, Action<float> apply)
    {
        // Removing the same kind on the same target first means a second MoveTo on a transform
        // replaces the first, and the new one starts from wherever the old one had reached.
        tweens.RemoveAll(t => t.Kind == kind && t.Target == target);
        Tween tween = new Tween
        {
            Id = ++lastId,
            Kind = kind,
            Target = target,
            Owner = owner,
            Duration = time,
            Loop = loop,
            Ease = ease,
            IgnoreTimeScale = ignoreTimeScale,
            Apply = apply
        };
        // A zero or negative time applies the end value at once and never queues the tween, but it
        // still uses up an id and returns it.
        if (time <= 0)
        {
            apply(1);
            return tween.Id;
        }
        tweens.Add(tween);
        return tween.Id;
    }

    void Update()
    {
        // Iterates over a copy so that tweens can be removed inside the loop. The Contains check
        // skips tweens taken out of the list after the copy was made.
        foreach (Tween tween in tweens.ToArray())
        {
            // A destroyed target compares equal to null through Unity's object equality, so its
            // tween is dropped without a final Apply.
            if (tween.Target == null)
            {
                tweens.Remove(tween);
                continue;
            }
            if (!tweens.Contains(tween))
            {
                continue;
            }
            tween.Elapsed += tween.IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            // Example: Duration 0.2 and Elapsed 0.26 give phase 1.3. PingPong folds that to 0.7,
            // so the value runs 0 to 1 to 0 every two durations and never ends on its own.
            float phase = tween.Elapsed / tween.Duration;
            if (tween.Loop == eLoopType.PingPong)
            {
                phase = Mathf.PingPong(phase, 1f);
            }
            else if (phase >= 1)
            {
                // The tween is removed and then given exactly 1, not the eased value, so bounce
                // and back eases always end precisely on the target.
                tweens.Remove(tween);
                registered.Remove(tween.Id);
                tween.Apply(1);
                continue;
            }
            // Start 0, change 1 and duration 1 reduce the curve to a factor that each Apply scales
            // between its own from and to.
            tween.Apply(Equations.ChangeFloat(phase, 0, 1, 1, tween.Ease));
        }
    }
}
