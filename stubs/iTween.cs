// A small replacement for the iTween library, written from this project's calls: MoveTo along a
// path or to x/z at a speed, FadeTo of the renderers' alpha over a time, and the oncomplete
// message of each. A new tween of the same kind on an object replaces the one running there.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }

    private bool fade;
    private bool running;
    private Hashtable args;
    private float elapsed, duration, length;
    private Vector3[] path;
    private List<Renderer> renderers = new List<Renderer>();
    private List<float> startAlpha = new List<float>();

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    // The number of tweens running in the scene.
    public static int Count()
    {
        int count = 0;
        foreach (GameObject o in Host.objects)
            foreach (Component c in o.components)
                if (c is iTween t && t.running && o.activeInHierarchy) count++;
        return count;
    }

    // "path" (Vector3[]) or "x"/"z", at "speed" units a second.
    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween t = Begin(target, false, args);
        Vector3 p = target.transform.position;
        t.path = args.Contains("path") ? (Vector3[])args["path"] : new[] { p, new Vector3(args.Contains("x") ? Convert.ToSingle(args["x"]) : p.x, p.y, args.Contains("z") ? Convert.ToSingle(args["z"]) : p.z) };
        t.length = Length(t.path);
        t.duration = t.length / Convert.ToSingle(args["speed"]);
    }

    // The alpha of the target's renderers (and its children's) goes linearly to "a" over "time".
    public static void FadeTo(GameObject target, Hashtable args)
    {
        iTween t = Begin(target, true, args);
        t.renderers.Clear();
        t.startAlpha.Clear();
        Renderers(target, t.renderers);
        foreach (Renderer r in t.renderers) t.startAlpha.Add(r.material.color.a);
        t.duration = Convert.ToSingle(args["time"]);
    }

    static iTween Begin(GameObject target, bool fade, Hashtable args)
    {
        iTween t = null;
        foreach (Component c in target.components)
            if (c is iTween old && old.fade == fade) t = old;
        if (t == null)
        {
            t = target.AddComponent<iTween>();
            t.fade = fade;
        }
        t.args = args;
        t.elapsed = 0;
        t.running = true;
        return t;
    }

    static void Renderers(GameObject o, List<Renderer> list)
    {
        if (o.GetComponent<Renderer>() != null) list.Add(o.GetComponent<Renderer>());
        foreach (GameObject child in Host.objects)
            if (child.transform.parent == o.transform) Renderers(child, list);
    }

    static float Length(Vector3[] points)
    {
        float length = 0;
        for (int i = 1; i < points.Length; i++) length += (points[i] - points[i - 1]).magnitude;
        return length;
    }

    void Update()
    {
        if (!running) return;
        elapsed += Time.deltaTime;
        float k = duration > 0 ? Math.Min(elapsed / duration, 1f) : 1f;
        if (fade)
        {
            float a = Convert.ToSingle(args["a"]);
            for (int i = 0; i < renderers.Count; i++)
            {
                Color c = renderers[i].material.color;
                renderers[i].material.color = new Color(c.r, c.g, c.b, startAlpha[i] + (a - startAlpha[i]) * k);
            }
        }
        else
        {
            transform.position = k < 1 ? PointAt(k * length) : path[path.Length - 1];
        }
        if (k < 1) return;
        running = false;
        if (args.Contains("oncomplete"))
        {
            GameObject target = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
            target.SendMessage((string)args["oncomplete"], args["oncompleteparams"]);
        }
    }

    // The point at that distance along the path's straight segments.
    Vector3 PointAt(float distance)
    {
        for (int i = 1; i < path.Length; i++)
        {
            float segment = (path[i] - path[i - 1]).magnitude;
            if (distance < segment) return path[i - 1] + (path[i] - path[i - 1]) * (distance / segment);
            distance -= segment;
        }
        return path[path.Length - 1];
    }
}
