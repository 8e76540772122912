/*
 * Provides a lazily created, once-initialized generic singleton base. It also keeps a registry
 * that records where each singleton type was first created. Instance creates the object, Create
 * also runs Initialize, and Destroy runs Uninitialize and drops the object. Every closed
 * Singleton<T> has its own static flags, so each T is tracked separately.
 */
using System;
using System.Collections.Generic;
using Common;

public static class SingletonReg
{
    internal static int m_guard = 0;
    static Dictionary<Type, string> m_regs = new Dictionary<Type, string>();

    /// <summary>
    /// Stores the creator's call stack, taken three frames up, keyed by type. Dictionary.Add throws
    /// if the same type is registered twice without an Unreg in between.
    /// </summary>
    internal static void Reg(Type o)
    {
        string cs = UDebug.GetCallStack(3);
        m_regs.Add(o, cs);
    }

    internal static void Unreg(Type o)
    {
        m_regs.Remove(o);
    }

    /// <summary>
    /// Any entries left here belong to singletons created but not destroyed. The registry is
    /// emptied after the check.
    /// </summary>
    public static void DumpLeak()
    {
        if (m_regs.Count > 0)
        {
            foreach (var i in m_regs)
            {

            }
            m_regs.Clear();
        }
    }
} // End of SingletonReg

/// <summary>
/// 主数据模型要求实现的泛型单体设计模式
/// </summary>
/// <typeparam name="T"></typeparam>
public abstract class Singleton<T> where T : Singleton<T>, new()
{
    // 私有静态成员变量，由程序自动初始化一个实例并保存在其中
	private static T _instance;
    private static bool _intialized;
    private static bool _created;
    private static bool _destroied;

    protected Singleton() { }
    static Singleton() { }

	public static T Instance
	{
        get
        {
            // Once Destroy has run, _destroied stays true and Instance returns null from then on.
            // Callers after teardown must check valid.
            if (!_destroied && (_instance == null) && !_created)
            {
                _instance = new T();
                SingletonReg.Reg(typeof(T));
                _created = true;
            }
            return _instance;
        }
	}

    static public bool valid
    {
        get { return _instance != null; }
    }

    static public void ResetForEditor()
    {
    }

    /// <summary>
    /// Instance followed by DoInitialize. After Destroy, Instance is null, so this call would
    /// dereference null.
    /// </summary>
    static public T Create()
    {
        T ret = Instance;
        ret.DoInitialize();
        return ret;
    }

    static public void Destroy()
    {
        if (_instance != null)
        {
            SingletonReg.Unreg(typeof(T));
            _instance.DoUninitialize();
            _instance = null;
        }
        // These flags are reset even when no instance existed, so a Destroy before any access also
        // blocks later creation.
        _created = false;
        _destroied = true;
    }

    static public void Reset()
    {
        if (_instance != null)
        {
            _instance.OnReset();
        }
    }

    /// <summary>
    /// Initialize runs at most once until DoUninitialize clears the flag. m_guard counts
    /// initializations in progress across all singleton types. The finally block decrements it even
    /// if Initialize throws, but in that case _intialized stays false, so the next call tries
    /// again.
    /// </summary>
    public void DoInitialize()
    {
        if (_intialized == false)
        {
            try
            {
                SingletonReg.m_guard++;
                if (SingletonReg.m_guard > 1)
                {

                }
                Initialize();
            }
            finally
            {
                SingletonReg.m_guard--;
            }
            _intialized = true;
        }
    }

    public void DoUninitialize()
    {
        if (_intialized)
        {
            Uninitialize();
            _intialized = false;
        }
    }

    protected virtual void OnReset() { }

    public virtual void Initialize() { }
    public virtual void Uninitialize() { }
}
