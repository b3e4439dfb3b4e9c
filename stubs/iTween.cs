// Small working replacement for the iTween tweening script, written from the game's calls: MoveTo
// along a path, MoveBy, ShakePosition, ScaleFrom and ColorTo (alpha), over game time, then the
// oncomplete message. Keys are matched without regard to case; every ease runs linear.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }

    enum Kind { MoveTo, MoveBy, Shake, ScaleFrom, ColorTo }

    internal static readonly List<iTween> running = new List<iTween>();

    [NonSerialized] Kind kind;
    [NonSerialized] Hashtable args;
    [NonSerialized] float duration, delay, elapsed, applied, pathLength;
    [NonSerialized] Vector3[] path;
    [NonSerialized] Vector3 amount, origin, scaleFrom, scaleTo;
    [NonSerialized] float alphaFrom, alphaTo;
    [NonSerialized] bool begun;

    /// <summary>True while a tween waits or runs on a live object.</summary>
    public static bool Running
    {
        get
        {
            running.RemoveAll(t => !t || !t.gameObject.activeInHierarchy);
            return running.Count > 0;
        }
    }

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2) { table[(string)args[i]] = args[i + 1]; }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveTo); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake); }
    public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleFrom); }
    public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, Kind.ColorTo); }

    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.duration = Number(args, "time", 1f);
        tween.delay = Number(args, "delay", 0f);
        running.Add(tween);
    }

    static float Number(Hashtable args, string key, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    Vector3 Axes(Vector3 v)
    {
        return new Vector3(Number(args, "x", v.x), Number(args, "y", v.y), Number(args, "z", v.z));
    }

    // Reads the starting values once the delay has passed.
    void Begin()
    {
        begun = true;
        Transform tr = transform;
        switch (kind) {
        case Kind.MoveTo:
            path = (Vector3[])args["path"];
            for (int i = 1; i < path.Length; i++) { pathLength += Vector3.Distance(path[i - 1], path[i]); }
            if (args.ContainsKey("speed")) { duration = pathLength / Number(args, "speed", 1f); }
            break;
        case Kind.MoveBy:
            amount = Axes(Vector3.zero);
            break;
        case Kind.Shake:
            origin = tr.position;
            amount = Axes(args.ContainsKey("amount") ? (Vector3)args["amount"] : Vector3.zero);
            break;
        case Kind.ScaleFrom:
            scaleTo = tr.localScale;
            scaleFrom = Axes(scaleTo);
            tr.localScale = scaleFrom;
            break;
        case Kind.ColorTo:
            alphaFrom = Alpha;
            alphaTo = Number(args, "a", alphaFrom);
            break;
        }
    }

    float Alpha
    {
        get
        {
            SpriteRenderer sprite = GetComponent<SpriteRenderer>();
            return sprite ? sprite.color.a : GetComponent<Renderer>().material.color.a;
        }
        set
        {
            SpriteRenderer sprite = GetComponent<SpriteRenderer>();
            if (sprite) {
                sprite.color.a = value;
            } else {
                GetComponent<Renderer>().material.color.a = value;
            }
        }
    }

    void Update()
    {
        // Always advances by Time.deltaTime; an ignoretimescale key is not read, unlike iTween,
        // which can run on real time.
        elapsed += Time.deltaTime;
        if (elapsed < delay) { return; }
        if (!begun) { Begin(); }
        float f = duration <= 0f ? 1f : Mathf.Clamp01((elapsed - delay) / duration);
        Apply(f);
        if (f >= 1f) { Complete(); }
    }

    void Apply(float f)
    {
        Transform tr = transform;
        switch (kind) {
        case Kind.MoveTo:
            tr.position = PointOnPath(f);
            break;
        case Kind.MoveBy:
            tr.position = tr.position + amount * (f - applied);
            applied = f;
            break;
        case Kind.Shake:
            // The full random offset applies every frame until the end, unlike iTween, whose shake
            // dies away as the tween nears its end.
            tr.position = f >= 1f ? origin : origin + new Vector3(
                UnityEngine.Random.Range(-amount.x, amount.x), UnityEngine.Random.Range(-amount.y, amount.y), UnityEngine.Random.Range(-amount.z, amount.z));
            break;
        case Kind.ScaleFrom:
            tr.localScale = Vector3.Lerp(scaleFrom, scaleTo, f);
            break;
        case Kind.ColorTo:
            Alpha = Mathf.Lerp(alphaFrom, alphaTo, f);
            break;
        }
    }

    Vector3 PointOnPath(float f)
    {
        float left = pathLength * f;
        for (int i = 1; i < path.Length; i++) {
            float step = Vector3.Distance(path[i - 1], path[i]);
            // Walks straight segments at even speed, unlike iTween, which moves a MoveTo path
            // along a curve through the points.
            if (left <= step && step > 0f) { return Vector3.Lerp(path[i - 1], path[i], left / step); }
            left -= step;
        }
        return path[path.Length - 1];
    }

    void Complete()
    {
        running.Remove(this);
        Destroy(this);
        string message = args["oncomplete"] as string;
        if (message == null) { return; }
        GameObject target = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
        target.SendMessage(message, args["oncompleteparams"]);
    }
}
