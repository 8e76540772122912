// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object.
// An object compares equal to null once it has been destroyed, as in the engine.
// Destroy is carried out at the end of the current frame (EngineLoop), DestroyImmediate at once.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Gives every engine object an identity from a shared counter and a destroyed flag, which the
    /// equality operators, bool conversion, destruction, cloning and finding all consult.
    /// </summary>
    public class Object
    {
        static int s_NextInstanceID;

        readonly int m_InstanceID = Interlocked.Increment(ref s_NextInstanceID);
        string m_Name = string.Empty;
        internal bool m_Destroyed;

        public string name
        {
            get { return GetNameInternal(); }
            set { SetNameInternal(value); }
        }

        public HideFlags hideFlags { get; set; }

        internal virtual string GetNameInternal() => m_Name;
        internal virtual void SetNameInternal(string value) { m_Name = value ?? string.Empty; }

        public int GetInstanceID() => m_InstanceID;

        public override int GetHashCode() => m_InstanceID;
        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return CompareBaseObjects(this, (Object)other);
        }
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsAlive(Object o) => (object)o != null && !o.m_Destroyed;

        static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lnull = (object)lhs == null, rnull = (object)rhs == null;
            if (lnull && rnull) return true;
            if (rnull) return !IsAlive(lhs);
            if (lnull) return !IsAlive(rhs);
            return ReferenceEquals(lhs, rhs);
        }

        public static implicit operator bool(Object exists) => IsAlive(exists);
        public static bool operator ==(Object x, Object y) => CompareBaseObjects(x, y);
        public static bool operator !=(Object x, Object y) => !CompareBaseObjects(x, y);

        // ---- destruction ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is ignored here; in the engine, destroying an asset without it set
        /// is refused with an error.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsAlive(obj)) return;
            EngineLoop.DestroyNow(obj);
        }
        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null)
            {
                Component c = target as Component;
                if ((object)c != null) go = c.gameObject;
            }
            // A child object marks its root as kept, so the whole tree survives loads; the engine
            // warns instead and keeps only root objects.
            if ((object)go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        // ---- cloning ----
        public static Object Instantiate(Object original) => ObjectCloner.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => ObjectCloner.Instantiate(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => ObjectCloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => ObjectCloner.Instantiate(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => ObjectCloner.Instantiate(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        internal Object ShallowClone() => (Object)MemberwiseClone();
        internal void ResetIdentity()
        {
            // MemberwiseClone copies the id; give the copy a fresh one.
            System.Reflection.FieldInfo f = typeof(Object).GetField("m_InstanceID", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            f.SetValue(this, Interlocked.Increment(ref s_NextInstanceID));
            m_Destroyed = false;
        }

        // ---- finding ----
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in EngineLoop.LiveObjectsOfType(type, false)) return o;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        /// <summary>The live objects of that type, in an array whose element type is that type (as in the engine).</summary>
        public static Object[] FindObjectsOfType(Type type) => TypedArray(EngineLoop.LiveObjectsOfType(type, false), type);
        internal static Object[] TypedArray(List<Object> list, Type type)
        {
            Array a = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), list.Count);
            for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
            return (Object[])a;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => EngineLoop.LiveObjectsOfType(typeof(T), false).ConvertAll(o => (T)o).ToArray();
    }
}
