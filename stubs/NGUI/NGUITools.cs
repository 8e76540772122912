// Stand-in for NGUI: NGUITools, helpers that work on the object tree (adding children and
// components, finding children and parents, activation, layers).
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    /// <summary>Adds an empty child object under parent, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>Adds a copy of prefab under parent, keeping the prefab's local placement.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        return comp;
    }

    /// <summary>
    /// The child at the given path below t ("A/B/C"); when the path does not lead from t, the first
    /// descendant with that name.
    /// </summary>
    public static Transform FindChild(Transform t, string path)
    {
        if (t == null || path == null) return null;
        Transform found = t.Find(path);
        if (found != null) return found;
        for (int i = 0; i < t.childCount; ++i)
        {
            found = FindChild(t.GetChild(i), path);
            if (found != null) return found;
        }
        return null;
    }

    public static Transform FindChild(GameObject go, string path)
    {
        return go != null ? FindChild(go.transform, path) : null;
    }

    public static T FindChildComponent<T>(this Transform t, string path) where T : Component
    {
        Transform child = FindChild(t, path);
        return child != null ? child.GetComponent<T>() : null;
    }

    public static T FindChildComponent<T>(GameObject go, string path) where T : Component
    {
        return go != null ? FindChildComponent<T>(go.transform, path) : null;
    }

    /// <summary>The first component of type T on the object or one of its parents (a placeholder tree's root supplies it).</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go != null ? go.InParents(typeof(T), false) as T : null;
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        return trans != null ? FindInParents<T>(trans.gameObject) : null;
    }

    public static bool GetActive(Behaviour mb)
    {
        return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    public static void SetActive(GameObject go, bool state)
    {
        SetActive(go, state, true);
    }

    public static void SetActive(GameObject go, bool state, bool compatibilityMode)
    {
        if (go == null) return;
        go.SetActive(state);
    }

    /// <summary>Puts the object and all objects below it on the layer.</summary>
    public static void SetLayer(GameObject go, int layer)
    {
        if (go == null) return;
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0, imax = t.childCount; i < imax; ++i) SetLayer(t.GetChild(i).gameObject, layer);
    }

    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }
}
