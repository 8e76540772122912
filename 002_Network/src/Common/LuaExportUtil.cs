/*
 * Plain holders that pair a C# Action or Func, with zero to three parameters, with a Lua function
 * handle; there is one class per delegate shape. Each constructor stores both values as given, and
 * none of these classes disposes the handle, unlike LuaDelegate.
 */
using System;
using UnityEngine;
using UniLuax;
using Common;

namespace Common
{
    public class LuaAction
    {
        public Action csFunc;
        /// <summary>
        /// NonSerialized makes serializers that honour the attribute skip the Lua handle.
        /// </summary>
        [NonSerialized]
        public LuaFunctor luaFunc;
        /// <summary>
        /// The argument order is C# delegate first and Lua function second, the reverse of
        /// LuaDelegate's constructor.
        /// </summary>
        public LuaAction(Action a, LuaFunctor f)
        {
            csFunc = a;
            luaFunc = f;
        }
    }

    /// <summary>
    /// Each arity needs its own class because one generic type cannot vary the number of delegate
    /// parameters.
    /// </summary>
    public class LuaAction<T>
    {
        public Action<T> csFunc;
        [NonSerialized]
        public LuaFunctor luaFunc;
        public LuaAction(Action<T> a, LuaFunctor f)
        {
            csFunc = a;
            luaFunc = f;
        }
    }

    public class LuaAction<T1, T2>
    {
        public Action<T1, T2> csFunc;
        [NonSerialized]
        public LuaFunctor luaFunc;
        public LuaAction(Action<T1, T2> a, LuaFunctor f)
        {
            csFunc = a;
            luaFunc = f;
        }
    }

    public class LuaAction<T1, T2, T3>
    {
        public Action<T1, T2, T3> csFunc;
        [NonSerialized]
        public LuaFunctor luaFunc;
        public LuaAction(Action<T1, T2, T3> a, LuaFunctor f)
        {
            csFunc = a;
            luaFunc = f;
        }
    }

    /// <summary>
    /// The Func variants mirror the Action ones, with TResult as the last type parameter.
    /// </summary>
    public class LuaFunc<TResult>
    {
        public Func<TResult> csFunc;
        [NonSerialized]
        public LuaFunctor luaFunc;
        public LuaFunc(Func<TResult> a, LuaFunctor f)
        {
            csFunc = a;
            luaFunc = f;
        }
    }

    public class LuaFunc<T, TResult>
    {
        public Func<T, TResult> csFunc;
        [NonSerialized]
        public LuaFunctor luaFunc;
        public LuaFunc(Func<T, TResult> a, LuaFunctor f)
        {
            csFunc = a;
            luaFunc = f;
        }
    }

    public class LuaFunc<T1, T2, TResult>
    {
        public Func<T1, T2, TResult> csFunc;
        [NonSerialized]
        public LuaFunctor luaFunc;
        public LuaFunc(Func<T1, T2, TResult> a, LuaFunctor f)
        {
            csFunc = a;
            luaFunc = f;
        }
    }

    public class LuaFunc<T1, T2, T3, TResult>
    {
        public Func<T1, T2, T3, TResult> csFunc;
        [NonSerialized]
        public LuaFunctor luaFunc;
        public LuaFunc(Func<T1, T2, T3, TResult> a, LuaFunctor f)
        {
            csFunc = a;
            luaFunc = f;
        }
    }
}
