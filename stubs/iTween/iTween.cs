// Stand-in for the iTween tweening library: MoveTo/MoveAdd/MoveBy/ScaleTo/ScaleFrom move or scale the target
// in even steps over the time given (at once for a time of 0), a ping-pong loop runs back and forth; no easing.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Holds only easeInCubic, where iTween's EaseType lists many easing curves.
    /// </summary>
    public enum EaseType
    {
        easeInCubic
    }

    /// <summary>
    /// Holds only pingPong, where iTween's LoopType also has none and loop.
    /// </summary>
    public enum LoopType
    {
        pingPong
    }

    bool scale;
    Vector3 from;
    Vector3 to;
    float time;
    float elapsed;
    bool pingPong;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        // An odd trailing argument is dropped here, while iTween's Hash logs an error and returns
        // null for an odd count.
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        Launch(target, false, target.transform.position, position, time, false);
    }

    public static void MoveAdd(GameObject target, Vector3 amount, float time)
    {
        Launch(target, false, target.transform.position, target.transform.position + amount, time, false);
    }

    /// <summary>Reads "x"/"y"/"z", "time" (default 1) and "loopType"; "easeType" is not applied.</summary>
    public static void MoveBy(GameObject target, Hashtable args)
    {
        Vector3 amount = new Vector3(Number(args, "x", 0f), Number(args, "y", 0f), Number(args, "z", 0f));
        bool pingPong = args.Contains("loopType") && (LoopType)args["loopType"] == LoopType.pingPong;
        Launch(target, false, target.transform.position, target.transform.position + amount, Number(args, "time", 1f), pingPong);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Launch(target, true, target.transform.localScale, scale, time, false);
    }

    public static void ScaleFrom(GameObject target, Vector3 scale, float time)
    {
        Vector3 end = target.transform.localScale;
        target.transform.localScale = scale;
        Launch(target, true, scale, end, time, false);
    }

    static float Number(Hashtable args, string key, float fallback)
    {
        return args.Contains(key) ? System.Convert.ToSingle(args[key]) : fallback;
    }

    static void Launch(GameObject target, bool scale, Vector3 from, Vector3 to, float time, bool pingPong)
    {
        if (time <= 0f && !pingPong)
        {
            Apply(target.transform, scale, to);
            return;
        }
        iTween tween = target.AddComponent<iTween>();
        tween.scale = scale;
        tween.from = from;
        tween.to = to;
        tween.time = time;
        tween.pingPong = pingPong;
    }

    static void Apply(Transform t, bool scale, Vector3 value)
    {
        if (scale) t.localScale = value;
        else t.position = value;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float k = time <= 0f ? 1f : System.Math.Min(elapsed / time, 1f);
        Apply(transform, scale, from * (1f - k) + to * k);
        if (k < 1f) return;
        if (!pingPong)
        {
            Destroy(this);
            return;
        }
        Vector3 back = from;
        from = to;
        to = back;
        elapsed = 0f;
    }
}
