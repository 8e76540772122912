// Stand-in for NGUI: EventDelegate, a callback kept in the lists of buttons, toggles, inputs and
// tweens; either a C# delegate or a method found by name on a target, with bound parameters.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A callback is kept either as a raw delegate or as a target and method name found by reflection
/// on the first call; unlike NGUI, a callback whose target is a MonoBehaviour stays raw here, so
/// target and methodName remain null for it.
/// </summary>
public class EventDelegate
{
    public delegate void Callback();

    /// <summary>
    /// A value handed to the method: either a fixed object, or a field/property read from an object
    /// at the time of the call.
    /// </summary>
    public class Parameter
    {
        public UnityEngine.Object obj;
        public string field;
        object mValue;

        public Parameter() { }

        public Parameter(UnityEngine.Object obj, string field)
        {
            this.obj = obj;
            this.field = field;
        }

        public Parameter(object val)
        {
            mValue = val;
        }

        public object value
        {
            get
            {
                if (mValue != null) return mValue;
                if ((object)obj == null) return null;
                if (string.IsNullOrEmpty(this.field)) return obj;
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                for (Type t = obj.GetType(); t != null; t = t.BaseType)
                {
                    FieldInfo fi = t.GetField(this.field, flags | BindingFlags.DeclaredOnly);
                    if (fi != null) return fi.GetValue(obj);
                    PropertyInfo pi = t.GetProperty(this.field, flags | BindingFlags.DeclaredOnly);
                    if (pi != null) return pi.GetValue(obj, null);
                }
                return null;
            }
            set { mValue = value; }
        }
    }

    MonoBehaviour mTarget;
    string mMethodName;
    Parameter[] mParameters;
    Callback mCachedCallback;
    MethodInfo mMethod;

    public bool oneShot = false;

    public EventDelegate() { }

    public EventDelegate(Callback call) { Set(call); }

    public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

    public MonoBehaviour target { get { return mTarget; } }

    public string methodName { get { return mMethodName; } }

    /// <summary>Arguments for a method found by name; one slot per parameter of the method.</summary>
    public Parameter[] parameters
    {
        get
        {
            if (mParameters == null)
            {
                MethodInfo mi = FindMethod();
                int count = mi != null ? mi.GetParameters().Length : 0;
                mParameters = new Parameter[count];
            }
            return mParameters;
        }
    }

    public bool isValid
    {
        get { return mCachedCallback != null || ((object)mTarget != null && mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
    }

    public void Set(Callback call)
    {
        Clear();
        mCachedCallback = call;
    }

    public void Set(MonoBehaviour target, string methodName)
    {
        Clear();
        mTarget = target;
        mMethodName = methodName;
    }

    public void Clear()
    {
        mTarget = null;
        mMethodName = null;
        mParameters = null;
        mCachedCallback = null;
        mMethod = null;
    }

    MethodInfo FindMethod()
    {
        if (mMethod != null) return mMethod;
        if ((object)mTarget == null || string.IsNullOrEmpty(mMethodName)) return null;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
        {
            foreach (MethodInfo mi in t.GetMethods(flags))
            {
                if (mi.Name == mMethodName) { mMethod = mi; break; }
            }
        }
        return mMethod;
    }

    /// <summary>Calls the delegate; false when there is nothing valid to call.</summary>
    public bool Execute()
    {
        if (mCachedCallback != null)
        {
            mCachedCallback();
            return true;
        }
        if (!isValid) return false;
        MethodInfo mi = FindMethod();
        if (mi == null) return false;
        ParameterInfo[] pis = mi.GetParameters();
        object[] args = null;
        if (pis.Length > 0)
        {
            args = new object[pis.Length];
            Parameter[] ps = parameters;
            for (int i = 0; i < pis.Length; ++i)
            {
                object v = (i < ps.Length && ps[i] != null) ? ps[i].value : null;
                if (v == null && pis[i].ParameterType.IsValueType) v = Activator.CreateInstance(pis[i].ParameterType);
                args[i] = v;
            }
        }
        mi.Invoke(mTarget, args);
        return true;
    }

    public override bool Equals(object obj)
    {
        if (obj == null) return !isValid;
        if (obj is Callback)
        {
            Callback cb = (Callback)obj;
            return cb.Equals(mCachedCallback);
        }
        EventDelegate del = obj as EventDelegate;
        if (del == null) return false;
        if (ReferenceEquals(del, this)) return true;
        if (mCachedCallback != null || del.mCachedCallback != null) return Equals(mCachedCallback, del.mCachedCallback);
        return mTarget == del.mTarget && string.Equals(mMethodName, del.mMethodName);
    }

    public override int GetHashCode() { return 0; }

    /// <summary>Runs every delegate of the list; one-shot ones are taken out after their call.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                // Exceptions are not caught, so one failing delegate stops the loop and reaches
                // the caller; NGUI catches and logs each exception and goes on to the next
                // delegate.
                del.Execute();
                if (i >= list.Count) break;
                if (list[i] != del) continue;
                if (del.oneShot)
                {
                    list.RemoveAt(i);
                    continue;
                }
            }
            ++i;
        }
    }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return;
        list.Clear();
        list.Add(new EventDelegate(callback));
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate del = list[i];
            if (del != null && del.Equals(callback)) return del;
        }
        EventDelegate ed = new EventDelegate(callback);
        ed.oneShot = oneShot;
        list.Add(ed);
        return ed;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (list == null || ev == null) return;
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate del = list[i];
            if (del != null && del.Equals(ev)) return;
        }
        // This puts ev itself in the list and overwrites its oneShot, so the caller's instance
        // changes; NGUI adds a new copy with the same target, method and parameters instead.
        ev.oneShot = oneShot;
        list.Add(ev);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate del = list[i];
            if (del != null && del.Equals(callback))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate del = list[i];
            if (del != null && del.Equals(ev))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
}
