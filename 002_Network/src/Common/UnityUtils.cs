using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Helpers over engine objects: components, children by name, layers, transforms.
    /// </summary>
    public static class UnityUtils
    {
        /// <summary>
        /// The component of type T on the object, added when it has none.
        /// </summary>
        public static T RequireComponent<T>(this GameObject go) where T : Component
        {
            T comp = go.GetComponent<T>();
            if (comp == null)
            {
                comp = go.AddComponent<T>();
            }
            return comp;
        }

        /// <summary>
        /// The child of that name, made when there is none.
        /// </summary>
        public static Transform RequireChildTransform(Transform parent, string name)
        {
            Transform child = parent.Find(name);
            if (child == null)
            {
                GameObject go = new GameObject(name);
                child = go.transform;
                child.parent = parent;
                Reset(child);
            }
            return child;
        }

        /// <summary>
        /// Identity local position, rotation and scale.
        /// </summary>
        public static void Reset(Transform t)
        {
            if (t == null)
            {
                return;
            }
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
        }

        /// <summary>
        /// Local scale such that the world scale becomes one.
        /// </summary>
        public static void ResetLossyScale(Transform t)
        {
            if (t == null)
            {
                return;
            }
            Vector3 parentScale = t.parent != null ? t.parent.lossyScale : Vector3.one;
            t.localScale = new Vector3(
                parentScale.x != 0 ? 1f / parentScale.x : 1f,
                parentScale.y != 0 ? 1f / parentScale.y : 1f,
                parentScale.z != 0 ? 1f / parentScale.z : 1f);
        }

        /// <summary>
        /// World position and rotation and local scale of src onto dst.
        /// </summary>
        public static void CopyTransformSRT(Transform src, Transform dst)
        {
            if (src == null || dst == null)
            {
                return;
            }
            dst.position = src.position;
            dst.rotation = src.rotation;
            dst.localScale = src.localScale;
        }

        /// <summary>
        /// Local position, rotation and scale of src onto dst, and on down through the children
        /// of dst that have a child of the same name in src.
        /// </summary>
        public static void CopyTransform(Transform src, Transform dst)
        {
            if (src == null || dst == null)
            {
                return;
            }
            dst.localPosition = src.localPosition;
            dst.localRotation = src.localRotation;
            dst.localScale = src.localScale;
            for (int i = 0; i < dst.childCount; ++i)
            {
                Transform dstChild = dst.GetChild(i);
                Transform srcChild = src.Find(dstChild.name);
                if (srcChild != null)
                {
                    CopyTransform(srcChild, dstChild);
                }
            }
        }

        public static void SetLayerRecursively(GameObject go, int layer)
        {
            if (go != null)
            {
                SetLayer(go.transform, layer, true);
            }
        }

        public static void SetLayerRecursively(Transform t, int layer)
        {
            SetLayer(t, layer, true);
        }

        public static void SetLayer(GameObject go, int layer, bool recursive = false)
        {
            if (go != null)
            {
                SetLayer(go.transform, layer, recursive);
            }
        }

        public static void SetLayer(this Transform t, int layer, bool recursive = false)
        {
            if (t == null)
            {
                return;
            }
            t.gameObject.layer = layer;
            if (recursive)
            {
                for (int i = 0; i < t.childCount; ++i)
                {
                    SetLayer(t.GetChild(i), layer, true);
                }
            }
        }

        /// <summary>
        /// Mask of the named layers; unknown names are left out.
        /// </summary>
        public static int GetLayerMask(params string[] layerNames)
        {
            int mask = 0;
            for (int i = 0; i < layerNames.Length; ++i)
            {
                int layer = LayerMask.NameToLayer(layerNames[i]);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }

        /// <summary>
        /// Sorting order of the renderers on the object, and of those below it when recursive.
        /// </summary>
        public static void SetRenderOrder(Transform t, int order, bool recursive = false)
        {
            if (t == null)
            {
                return;
            }
            Renderer[] renderers = recursive ? t.GetComponentsInChildren<Renderer>(true) : t.GetComponents<Renderer>();
            for (int i = 0; i < renderers.Length; ++i)
            {
                renderers[i].sortingOrder = order;
            }
        }

        public static void SetGameObjectActive(Component c, bool active)
        {
            if (c != null)
            {
                SetGameObjectActive(c.gameObject, active);
            }
        }

        public static void SetGameObjectActive(GameObject go, bool active)
        {
            if (go != null && go.activeSelf != active)
            {
                go.SetActive(active);
            }
        }

        public static void DestroyObject(Object obj)
        {
            if (obj != null)
            {
                Object.Destroy(obj);
            }
        }

        /// <summary>
        /// The object at that scene path, as its transform.
        /// </summary>
        public static Transform Find(string path)
        {
            GameObject go = GameObject.Find(path);
            return go != null ? go.transform : null;
        }

        /// <summary>
        /// Components of type T on the object and below it, inactive ones included.
        /// </summary>
        public static T[] GetComponentsInChildren<T>(Transform t) where T : Component
        {
            return t.GetComponentsInChildren<T>(true);
        }

        // The one caller with a GameObject (EntitySkin) keeps the result as a list.
        public static List<T> GetComponentsInChildren<T>(GameObject go) where T : Component
        {
            return new List<T>(go.GetComponentsInChildren<T>(true));
        }

        public static T GetComponentInChildren_IgnoreActiveStatus<T>(Transform t) where T : Component
        {
            if (t == null)
            {
                return null;
            }
            return t.GetComponentInChildren<T>(true);
        }

        public static T GetComponentInChildren_IgnoreActiveStatus<T>(GameObject go) where T : Component
        {
            return go == null ? null : GetComponentInChildren_IgnoreActiveStatus<T>(go.transform);
        }

        /// <summary>
        /// The first component of type T on the object or the nearest of its parents.
        /// </summary>
        public static T GetNearestComponentFromParents<T>(GameObject go) where T : Component
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                T comp = t.GetComponent<T>();
                if (comp != null)
                {
                    return comp;
                }
            }
            return null;
        }

        /// <summary>
        /// The nearest parent of that name, or an instance of the prefab of that name ("MainPanel(Clone)").
        /// </summary>
        public static Transform GetParentTrans(Transform t, string name)
        {
            for (Transform p = t != null ? t.parent : null; p != null; p = p.parent)
            {
                if (p.name == name || p.name == name + "(Clone)")
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// parent when t lies under it (or is it), else null.
        /// </summary>
        public static Transform FindParent(Transform t, Transform parent)
        {
            for (Transform p = t; p != null; p = p.parent)
            {
                if (p == parent)
                {
                    return parent;
                }
            }
            return null;
        }

        /// <summary>
        /// The first object of that name below root, depth first; root itself counts only when
        /// includeSelf.
        /// </summary>
        public static Transform SearchHierarchy(Transform root, string name, bool includeSelf)
        {
            if (root == null)
            {
                return null;
            }
            if (includeSelf && root.name == name)
            {
                return root;
            }
            for (int i = 0; i < root.childCount; ++i)
            {
                Transform found = SearchHierarchy(root.GetChild(i), name, true);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Names from root (excluded) down to t, joined by '/'.
        /// </summary>
        public static string GetHierarchyPathFrom(Transform t, Transform root)
        {
            List<string> names = new List<string>();
            for (Transform p = t; p != null && p != root; p = p.parent)
            {
                names.Add(p.name);
            }
            names.Reverse();
            return string.Join("/", names.ToArray());
        }

        /// <summary>
        /// The first object below parent whose name contains the text, depth first.
        /// </summary>
        public static Transform FindChildContainsString(Transform parent, string text)
        {
            if (parent == null)
            {
                return null;
            }
            for (int i = 0; i < parent.childCount; ++i)
            {
                Transform child = parent.GetChild(i);
                if (child.name.Contains(text))
                {
                    return child;
                }
                Transform found = FindChildContainsString(child, text);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds every object below parent whose name contains the text.
        /// </summary>
        public static void FindAllChildContainsString(Transform parent, string text, List<Transform> result)
        {
            if (parent == null)
            {
                return;
            }
            for (int i = 0; i < parent.childCount; ++i)
            {
                Transform child = parent.GetChild(i);
                if (child.name.Contains(text))
                {
                    result.Add(child);
                }
                FindAllChildContainsString(child, text, result);
            }
        }

        /// <summary>
        /// As FindChildContainsString, but only objects that carry a box collider (buttons).
        /// </summary>
        public static Transform FindChildContainsStringWithBoxCollider(Transform parent, string text)
        {
            if (parent == null)
            {
                return null;
            }
            for (int i = 0; i < parent.childCount; ++i)
            {
                Transform child = parent.GetChild(i);
                if (child.name.Contains(text) && child.GetComponent<BoxCollider>() != null)
                {
                    return child;
                }
                Transform found = FindChildContainsStringWithBoxCollider(child, text);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static void ParentTo<T>(this IList<T> items, Transform parent) where T : Component
        {
            if (items == null)
            {
                return;
            }
            for (int i = 0; i < items.Count; ++i)
            {
                if (items[i] != null)
                {
                    items[i].transform.parent = parent;
                }
            }
        }

        /// <summary>
        /// Decimal digits of a packed number, most significant first: 132 gives 1, 3, 2.
        /// Empty for zero or less.
        /// </summary>
        public static List<int> DecimalNumDecompse(int num)
        {
            List<int> digits = new List<int>();
            while (num > 0)
            {
                digits.Add(num % 10);
                num /= 10;
            }
            digits.Reverse();
            return digits;
        }

        /// <summary>
        /// True when rectangle A lies wholly inside rectangle B on x and y. Each is given by its
        /// four corners (bottom-left, top-left, top-right, bottom-right).
        /// </summary>
        public static bool IsFieldAInFieldB2D(Vector3[] a, Vector3[] b)
        {
            return a[0].x >= b[0].x && a[0].y >= b[0].y && a[2].x <= b[2].x && a[2].y <= b[2].y;
        }
    }
}
