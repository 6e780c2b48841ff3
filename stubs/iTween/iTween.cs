// Small working replacement for the iTween plugin: tweens an object's position, scale or rotation
// (x, y, z or a whole vector, local with "islocal") over "time" seconds with the named ease, as a
// component on that object (so nothing runs while it is inactive), then sends "oncomplete" with
// "oncompleteparams" to "oncompletetarget" (default: the tweened object). A new tween of the same
// kind on an object replaces the running one.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutBounce,
        easeOutExpo
    }

    string kind;
    bool local, stopped;
    Vector3 from, to;
    float duration, elapsed;
    EaseType ease;
    string oncomplete;
    GameObject target;
    object param;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        // An odd trailing argument is dropped here without a message, unlike iTween, whose Hash
        // logs an error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject go, Hashtable args)
    {
        Launch(go, "move", args, false);
    }

    public static void MoveFrom(GameObject go, Hashtable args)
    {
        Launch(go, "move", args, true);
    }

    public static void ScaleFrom(GameObject go, Hashtable args)
    {
        Launch(go, "scale", args, true);
    }

    public static void RotateFrom(GameObject go, Hashtable args)
    {
        Launch(go, "rotate", args, true);
    }

    static void Launch(GameObject go, string kind, Hashtable args, bool reverse)
    {
        foreach (iTween running in go.GetComponents<iTween>())
        {
            if (running.kind == kind && !running.stopped)
            {
                running.stopped = true;
                Destroy(running);
            }
        }

        bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
        Vector3 current = Read(go.transform, kind, local);
        // Every kind takes its goal from "position", x, y and z, whereas iTween's ScaleFrom and
        // RotateFrom take "scale" and "rotation".
        Vector3 goal = args["position"] is Vector3 v ? v : current;
        if (args.ContainsKey("x")) goal.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) goal.y = Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) goal.z = Convert.ToSingle(args["z"]);

        iTween tween = go.AddComponent<iTween>();
        tween.kind = kind;
        tween.local = local;
        tween.from = reverse ? goal : current;
        tween.to = reverse ? current : goal;
        tween.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
        tween.oncomplete = args["oncomplete"] as string;
        tween.target = args["oncompletetarget"] as GameObject;
        tween.param = args["oncompleteparams"];
        Write(go.transform, kind, local, tween.from);
    }

    void Update()
    {
        if (stopped) return;
        elapsed += Time.deltaTime;
        float p = duration <= 0 ? 1f : Math.Min(1f, elapsed / duration);
        float e = Ease(p);
        Write(transform, kind, local, from + (to - from) * e);
        if (p < 1f) return;
        stopped = true;
        Destroy(this);
        if (oncomplete != null) (target != null ? target : gameObject).SendMessage(oncomplete, param);
    }

    float Ease(float p)
    {
        switch (ease)
        {
            case EaseType.linear:
                return p;
            case EaseType.easeOutBounce:
                if (p < 1 / 2.75f) return 7.5625f * p * p;
                if (p < 2 / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
                if (p < 2.5 / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
                p -= 2.625f / 2.75f;
                return 7.5625f * p * p + 0.984375f;
            default:
                return p >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * p);
        }
    }

    static Vector3 Read(Transform t, string kind, bool local)
    {
        // Rotation reads and writes world euler angles even when "islocal" is set, whereas iTween
        // rotates local angles in that case.
        return kind == "scale" ? t.localScale : kind == "rotate" ? t.eulerAngles : local ? t.localPosition : t.position;
    }

    static void Write(Transform t, string kind, bool local, Vector3 value)
    {
        if (kind == "scale") t.localScale = value;
        else if (kind == "rotate") t.eulerAngles = value;
        else if (local) t.localPosition = value;
        else t.position = value;
    }
}
