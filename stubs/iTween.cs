// Stand-in for the tween library: moves an object's x or scales it back over time on the
// engine's clock, then sends the oncomplete message.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    float duration, elapsed, fromX, toX;
    bool local, scale;
    Vector3 fromScale, toScale;
    string onComplete;
    GameObject onCompleteTarget;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        var t = target.AddComponent<iTween>();
        t.local = args["islocal"] is bool b && b;
        t.fromX = t.local ? target.transform.localPosition.x : target.transform.position.x;
        t.toX = Convert.ToSingle(args["x"]);
        t.duration = Convert.ToSingle(args["time"] ?? 1f);
        t.onComplete = args["oncomplete"] as string;
        t.onCompleteTarget = args["oncompletetarget"] as GameObject ?? target;
    }

    public static void ScaleFrom(GameObject target, Vector3 amount, float time)
    {
        var t = target.AddComponent<iTween>();
        t.scale = true;
        t.toScale = target.transform.localScale;
        t.fromScale = amount;
        t.duration = time;
        target.transform.localScale = amount;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        // Progress is linear in this stub, and MoveTo ignores every key but x, time and the
        // oncomplete pair, while iTween's default ease is easeOutExpo.
        float f = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
        if (scale)
            transform.localScale = fromScale + (toScale - fromScale) * f;
        else
        {
            Vector3 p = local ? transform.localPosition : transform.position;
            p.x = fromX + (toX - fromX) * f;
            if (local) transform.localPosition = p; else transform.position = p;
        }
        if (f < 1) return;
        Destroy(this);
        if (onComplete != null) onCompleteTarget.SendMessage(onComplete);
    }
}
