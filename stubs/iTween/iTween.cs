// Stand-in for iTween (the tweening library): MoveTo along a path of points over a time, and the
// named path component (iTweenPath) that paths are taken from.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A tween running on its target object; MoveTo adds one.</summary>
public class iTween : MonoBehaviour
{
    private static readonly List<iTween> s_tweens = new List<iTween>();

    private Vector3[] m_path;
    private float m_time = 1f;
    private float m_elapsed;

    /// <summary>Builds the argument table from name/value pairs.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>Moves target through the points of args["path"] (a curve through every point)
    /// over args["time"] seconds, at an even pace ("easetype" "linear"); without a path, straight
    /// to args["position"] (a Vector3 or a Transform's position).</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        if (target == null || args == null)
        {
            return;
        }
        Vector3[] path = args["path"] as Vector3[];
        if (path == null)
        {
            object pos = args["position"];
            Vector3 to;
            if (pos is Vector3)
            {
                to = (Vector3)pos;
            }
            else if (pos is Transform)
            {
                to = ((Transform)pos).position;
            }
            else
            {
                return;
            }
            path = new Vector3[] { target.transform.position, to };
        }
        if (path.Length == 0)
        {
            return;
        }
        iTween tween = target.AddComponent<iTween>();
        tween.m_path = path;
        tween.m_time = args["time"] != null ? System.Convert.ToSingle(args["time"]) : 1f;
        s_tweens.Add(tween);
    }

    /// <summary>Stops every running tween.</summary>
    public static void Stop()
    {
        foreach (iTween tween in s_tweens.ToArray())
        {
            if (tween != null)
            {
                Destroy(tween);
            }
        }
        s_tweens.Clear();
    }

    /// <summary>Stops the tweens running on target.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in s_tweens.ToArray())
        {
            if (tween != null && tween.gameObject == target)
            {
                s_tweens.Remove(tween);
                Destroy(tween);
            }
        }
    }

    private void Update()
    {
        m_elapsed += Time.deltaTime;
        float t = m_time > 0f ? Mathf.Clamp01(m_elapsed / m_time) : 1f;
        transform.position = PointOnPath(m_path, t);
        if (t >= 1f)
        {
            s_tweens.Remove(this);
            Destroy(this);
        }
    }

    private void OnDestroy()
    {
        s_tweens.Remove(this);
    }

    /// <summary>The point at t (0..1) on a Catmull-Rom curve through every point of path.</summary>
    internal static Vector3 PointOnPath(Vector3[] path, float t)
    {
        if (path.Length == 1)
        {
            return path[0];
        }
        int segments = path.Length - 1;
        float f = Mathf.Clamp01(t) * segments;
        int i = Mathf.Min((int)f, segments - 1);
        float u = f - i;
        Vector3 p0 = path[Mathf.Max(i - 1, 0)];
        Vector3 p1 = path[i];
        Vector3 p2 = path[i + 1];
        Vector3 p3 = path[Mathf.Min(i + 2, segments)];
        float u2 = u * u;
        float u3 = u2 * u;
        return 0.5f * ((2f * p1) + (-p0 + p2) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (-p0 + 3f * p1 - 3f * p2 + p3) * u3);
    }
}

/// <summary>A named list of points; enabled paths are found by name (any case).</summary>
public class iTweenPath : MonoBehaviour
{
    public static Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

    public string pathName = string.Empty;
    public List<Vector3> nodes = new List<Vector3>();

    protected virtual void OnEnable()
    {
        if (!string.IsNullOrEmpty(pathName) && !paths.ContainsKey(pathName.ToLower()))
        {
            paths.Add(pathName.ToLower(), this);
        }
    }

    protected virtual void OnDisable()
    {
        iTweenPath known;
        if (!string.IsNullOrEmpty(pathName) && paths.TryGetValue(pathName.ToLower(), out known) && known == this)
        {
            paths.Remove(pathName.ToLower());
        }
    }

    /// <summary>The points of the named path, or null when no such path is known.</summary>
    public static Vector3[] GetPath(string requestedName)
    {
        iTweenPath path;
        if (requestedName != null && paths.TryGetValue(requestedName.ToLower(), out path) && path != null)
        {
            return path.nodes.ToArray();
        }
        Debug.Log("No path with that name (" + requestedName + ") exists! Are you sure you wrote it correctly?");
        return null;
    }
}
