// Stand-in for the Unity engine: what Object.Instantiate does.
// A GameObject is copied with its whole tree: names, active flags, tags, layers, transforms and every
// component. Script fields are copied the way the engine serializes them (public or [SerializeField],
// not [NonSerialized]/readonly/static; values, strings, engine structs, arrays, List<T> and [Serializable]
// classes deep-copied); references to objects inside the copied tree point at their copies.
// Components of the stand-ins (engine, NGUI, ...: this assembly) copy all their own fields. Awake/OnEnable run on the copy once it is whole.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Clones a GameObject in two passes. CloneTree builds the copy hierarchy and records each
    /// original-to-copy pair in a map keyed by reference. CopyFields then fills every non-Transform
    /// component, using that map to point references at the copies. Only after the copy has been
    /// placed is the tree registered and activated. When the original is a component, its copy is
    /// looked up in the map and returned.
    /// </summary>
    internal static class ObjectCloner
    {
        sealed class RefComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original.m_Destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            Component sourceComponent = original as Component;
            if ((object)sourceComponent != null) source = sourceComponent.gameObject;
            if ((object)source == null)
            {
                // Objects that are neither GameObjects nor components are copied member by member,
                // so their reference fields, lists and arrays stay shared with the original; the
                // engine makes a deep serialized copy instead.
                Object copy = original.ShallowClone();
                copy.ResetIdentity();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>(new RefComparer());
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            }

            Transform t = clone.transform;
            if ((object)parent != null) t.SetParent(parent, false);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            if ((object)parent != null && worldSpace && !position.HasValue)
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            Register(clone);
            EngineLoop.RefreshActivation(clone);

            if ((object)sourceComponent != null) return (Object)map[sourceComponent];
            return clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name, true);
            map[source] = go;
            map[source.transform] = go.transform;
            go.SetActiveQuiet(source.activeSelf);
            go.m_Placeholder = source.m_Placeholder;
            if (source.m_Made != null) go.m_Made = new HashSet<string>(source.m_Made);
            go.layer = source.layer;
            go.tag = source.tag;
            go.isStatic = source.isStatic;
            go.hideFlags = source.hideFlags;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = Component.Create(c.GetType(), go);
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                if (child.m_Destroyed) continue;
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(childCopy.transform);
            }
            return go;
        }

        static void Register(GameObject go)
        {
            go.m_IsAsset = false;
            EngineLoop.Register(go);
            foreach (Component c in go.m_Components)
                if (c is MonoBehaviour mb) EngineLoop.AddBehaviour(mb);
            foreach (Transform child in go.transform.m_Children)
                Register(child.gameObject);
        }

        static bool IsCoreType(Type t)
            => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(GameObject);

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).m_Enabled = fb.m_Enabled;
            to.hideFlags = from.hideFlags;
            for (Type t = from.GetType(); t != null && !IsCoreType(t); t = t.BaseType)
            {
                // Types of the stand-ins (this engine and the other outside libraries beside it) copy all their fields.
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engineType)
                    {
                        if (f.IsStatic || f.IsLiteral || !IsCopiedInStandIn(f.FieldType)) continue;
                        f.SetValue(to, CopyValue(f.GetValue(from), map, 0, true));
                    }
                    else if (IsSerializedField(f))
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), map, 0, false));
                    }
                }
            }
        }

        /// <summary>Stand-in fields keep their initial value when they hold delegates or collections other than arrays and List&lt;T&gt;.</summary>
        static bool IsCopiedInStandIn(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>);
            return !typeof(IEnumerable).IsAssignableFrom(t);
        }

        /// <summary>The engine deserializes a component's arrays, lists, strings and [Serializable] objects as empty, never null.</summary>
        internal static void FillSerializedFields(Component c)
        {
            for (Type t = c.GetType(); t != null && !IsCoreType(t) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (!IsSerializedField(f) || ft.IsValueType || typeof(Object).IsAssignableFrom(ft) || f.GetValue(c) != null) continue;
                    if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft == typeof(string)) f.SetValue(c, string.Empty);
                    else if (ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(ft));
                }
            }
        }

        static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializableType(f.FieldType, 0);
        }

        static bool IsSerializableType(Type t, int depth)
        {
            if (depth > 4) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), depth + 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0], depth + 1);
            if (t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal) && t.IsValueType) return true;
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPointer;
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth, bool shallow)
        {
            if (v == null) return null;
            if (v is Object uo)
            {
                object m;
                return map.TryGetValue(uo, out m) ? m : uo;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (depth > 8) return v;
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                Array a = (Array)v;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1, shallow), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) list.Add(CopyValue(item, map, depth + 1, shallow));
                return list;
            }
            if (shallow || !IsSerializableType(t, 0)) return v;
            object obj;
            try
            {
                obj = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true)
                    : RuntimeHelpers.GetUninitializedObject(t);
            }
            catch (Exception)
            {
                return v;
            }
            for (Type ct = t; ct != null && ct != typeof(object); ct = ct.BaseType)
                foreach (FieldInfo f in ct.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerializedField(f)) f.SetValue(obj, CopyValue(f.GetValue(v), map, depth + 1, false));
            return obj;
        }
    }
}
