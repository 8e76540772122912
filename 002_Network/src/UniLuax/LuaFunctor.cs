using System;
using System.Collections.Generic;
using UniLua;

namespace UniLuax
{
    /// <summary>
    /// A Lua function held from C# through a registry reference, so it can be called later from
    /// any code. It is made either from a function on the stack, or from a signature string such
    /// as "double Calc.Damage( UniLuax.LuaTable, double atkInterval )": the return type, the dotted
    /// path of the function from the globals, and the parameter types. The return type tells
    /// Invoke how to read the result; "void" reads none. The explicit bool conversion says
    /// whether a function was found.
    /// </summary>
    public class LuaFunctor : IDisposable
    {
        ILuaState m_L;
        int m_ref = Constant.LUA_NOREF;
        string m_name = string.Empty;
        Type m_returnType;
        bool m_hasReturn;
        bool m_disposed;

        /// <summary>
        /// The function at index, which stays on the stack. A value that is not a function gives
        /// a functor that is false and whose calls do nothing.
        /// </summary>
        public LuaFunctor(ILuaState L, int index, bool reportMissing)
        {
            m_L = L;
            m_hasReturn = true;
            if (L.IsFunction(index))
            {
                L.PushValue(index);
                m_ref = L.L_Ref(LuaDef.LUA_REGISTRYINDEX);
            }
            else if (reportMissing)
            {
                LuaTinker.LogError("LuaFunctor: value at {0} is not a function", index);
            }
        }

        public LuaFunctor(ILuaState L, string signature) : this(L, signature, false)
        {
        }

        public LuaFunctor(ILuaState L, string signature, bool reportMissing)
        {
            m_L = L;
            string path = ParseSignature(signature);
            m_name = path;
            int top = L.GetTop();
            try
            {
                if (PushPath(L, path))
                {
                    m_ref = L.L_Ref(LuaDef.LUA_REGISTRYINDEX);
                }
                else if (reportMissing)
                {
                    LuaTinker.LogError("LuaFunctor: function {0} not found", path);
                }
            }
            finally
            {
                L.SetTop(top);
            }
        }

        /// <summary>
        /// Reads "ret path( params )" or a bare "path"; keeps the return type and answers the path.
        /// </summary>
        string ParseSignature(string signature)
        {
            string s = (signature ?? string.Empty).Trim();
            int paren = s.IndexOf('(');
            string head = paren >= 0 ? s.Substring(0, paren).Trim() : s;
            int space = head.LastIndexOf(' ');
            if (space < 0)
            {
                m_hasReturn = true;
                return head;
            }
            string ret = head.Substring(0, space).Trim();
            m_hasReturn = ret != "void";
            m_returnType = m_hasReturn ? TypeOf(ret) : null;
            return head.Substring(space + 1).Trim();
        }

        static readonly Dictionary<string, Type> s_typeNames = new Dictionary<string, Type>
        {
            { "bool", typeof(bool) }, { "int", typeof(int) }, { "uint", typeof(uint) },
            { "long", typeof(long) }, { "ulong", typeof(ulong) }, { "float", typeof(float) },
            { "double", typeof(double) }, { "string", typeof(string) }, { "object", typeof(object) },
            { "short", typeof(short) }, { "ushort", typeof(ushort) }, { "byte", typeof(byte) },
        };

        /// <summary>
        /// The type a signature names (C# keyword or full name, nested types with '+'); null when
        /// unknown, in which case the result is read by its Lua type.
        /// </summary>
        static Type TypeOf(string name)
        {
            Type t;
            if (s_typeNames.TryGetValue(name, out t))
            {
                return t;
            }
            t = Type.GetType(name);
            if (t != null)
            {
                return t;
            }
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = asm.GetType(name);
                if (t != null)
                {
                    return t;
                }
            }
            return null;
        }

        /// <summary>
        /// Pushes the function a dotted path names, starting at the globals; false, with the
        /// stack as it was, when a step is missing or the end is not a function.
        /// </summary>
        static bool PushPath(ILuaState L, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            int top = L.GetTop();
            string[] parts = path.Split('.');
            L.GetGlobal(parts[0]);
            for (int i = 1; i < parts.Length; ++i)
            {
                if (!L.IsTable(-1))
                {
                    L.SetTop(top);
                    return false;
                }
                L.GetField(-1, parts[i]);
                L.Remove(-2);
            }
            if (!L.IsFunction(-1))
            {
                L.SetTop(top);
                return false;
            }
            return true;
        }

        public ILuaState L
        {
            get { return m_L; }
        }

        public bool valid
        {
            get { return m_L != null && m_ref != Constant.LUA_NOREF; }
        }

        public static implicit operator bool(LuaFunctor f)
        {
            return f != null && f.valid;
        }

        /// <summary>
        /// Pushes the function, or nil when there is none.
        /// </summary>
        public void PushToStack()
        {
            if (valid)
            {
                m_L.RawGetI(LuaDef.LUA_REGISTRYINDEX, m_ref);
            }
            else
            {
                m_L.PushNil();
            }
        }

        /// <summary>
        /// Leaves [error handler][function] and answers the handler's index; 0 when invalid.
        /// </summary>
        int Begin()
        {
            if (!valid)
            {
                return 0;
            }
            m_L.PushCSharpClosure(LuaTinker.OnError, 0);
            int errFunc = m_L.GetTop();
            PushToStack();
            return errFunc;
        }

        bool Call(int argCount, int errFunc, int results)
        {
            if (m_L.PCall(argCount, results, errFunc) != ThreadStatus.LUA_OK)
            {
                LuaTinker.LogError("LuaFunctor: call {0} failed", m_name);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Calls with the arguments pushed by their own types; answers the first result read as the
        /// signature's return type, or null for void, no result or an error.
        /// </summary>
        public object Invoke(params object[] args)
        {
            int top = m_L == null ? 0 : m_L.GetTop();
            int errFunc = Begin();
            if (errFunc == 0)
            {
                return null;
            }
            try
            {
                int n = args == null ? 0 : args.Length;
                for (int i = 0; i < n; ++i)
                {
                    LuaTinker.PushObject(m_L, args[i]);
                }
                if (!Call(n, errFunc, m_hasReturn ? 1 : 0) || !m_hasReturn)
                {
                    return null;
                }
                if (m_L.IsNil(-1))
                {
                    return null;
                }
                return m_returnType != null ? LuaTinker.ReadObjectAsType(m_L, m_returnType, -1) : LuaTinker.ReadObjectAsLuaType(m_L, -1);
            }
            finally
            {
                m_L.SetTop(top);
            }
        }

        public void Invoke<T1>(T1 a1)
        {
            int top = m_L == null ? 0 : m_L.GetTop();
            int errFunc = Begin();
            if (errFunc == 0) return;
            try
            {
                LuaTinker.GPush<T1>.Invoke(m_L, a1);
                Call(1, errFunc, 0);
            }
            finally
            {
                m_L.SetTop(top);
            }
        }

        public void Invoke<T1, T2>(T1 a1, T2 a2)
        {
            int top = m_L == null ? 0 : m_L.GetTop();
            int errFunc = Begin();
            if (errFunc == 0) return;
            try
            {
                LuaTinker.GPush<T1>.Invoke(m_L, a1);
                LuaTinker.GPush<T2>.Invoke(m_L, a2);
                Call(2, errFunc, 0);
            }
            finally
            {
                m_L.SetTop(top);
            }
        }

        public R RInvoke<R>()
        {
            int top = m_L == null ? 0 : m_L.GetTop();
            int errFunc = Begin();
            if (errFunc == 0) return default(R);
            try
            {
                return Call(0, errFunc, 1) ? LuaTinker.Pop<R>(m_L, default(R)) : default(R);
            }
            finally
            {
                m_L.SetTop(top);
            }
        }

        public R RInvoke<R, T1>(T1 a1)
        {
            int top = m_L == null ? 0 : m_L.GetTop();
            int errFunc = Begin();
            if (errFunc == 0) return default(R);
            try
            {
                LuaTinker.GPush<T1>.Invoke(m_L, a1);
                return Call(1, errFunc, 1) ? LuaTinker.Pop<R>(m_L, default(R)) : default(R);
            }
            finally
            {
                m_L.SetTop(top);
            }
        }

        public R RInvoke<R, T1, T2>(T1 a1, T2 a2)
        {
            int top = m_L == null ? 0 : m_L.GetTop();
            int errFunc = Begin();
            if (errFunc == 0) return default(R);
            try
            {
                LuaTinker.GPush<T1>.Invoke(m_L, a1);
                LuaTinker.GPush<T2>.Invoke(m_L, a2);
                return Call(2, errFunc, 1) ? LuaTinker.Pop<R>(m_L, default(R)) : default(R);
            }
            finally
            {
                m_L.SetTop(top);
            }
        }

        public R RInvoke<R, T1, T2, T3>(T1 a1, T2 a2, T3 a3)
        {
            int top = m_L == null ? 0 : m_L.GetTop();
            int errFunc = Begin();
            if (errFunc == 0) return default(R);
            try
            {
                LuaTinker.GPush<T1>.Invoke(m_L, a1);
                LuaTinker.GPush<T2>.Invoke(m_L, a2);
                LuaTinker.GPush<T3>.Invoke(m_L, a3);
                return Call(3, errFunc, 1) ? LuaTinker.Pop<R>(m_L, default(R)) : default(R);
            }
            finally
            {
                m_L.SetTop(top);
            }
        }

        /// <summary>
        /// Lets the function go; later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (m_disposed)
            {
                return;
            }
            m_disposed = true;
            if (m_L != null && m_ref != Constant.LUA_NOREF)
            {
                m_L.L_Unref(LuaDef.LUA_REGISTRYINDEX, m_ref);
            }
            m_ref = Constant.LUA_NOREF;
            GC.SuppressFinalize(this);
        }
    }
}
