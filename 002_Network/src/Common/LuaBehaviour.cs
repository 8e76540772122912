using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UniLua;
using UniLuax;

namespace Common
{
    /// <summary>
    /// A component run by a Lua script. The file at m_sourcePath (relative to the Lua root) returns
    /// a table; Call runs the function of that name in the table, with the table as its first
    /// argument (self). A script that fails to load, or a missing function, makes Call do nothing.
    /// </summary>
    public class LuaBehaviour : MonoBehaviour
    {
        public string m_sourcePath = string.Empty;

        static readonly List<LuaBehaviour> s_all = new List<LuaBehaviour>();

        ILuaState m_L;
        int m_ref = Constant.LUA_NOREF;

        void Awake()
        {
            if (!s_all.Contains(this))
                s_all.Add(this);
        }

        void OnDestroy()
        {
            Close();
            s_all.Remove(this);
        }

        /// <summary>
        /// Runs the script again and keeps the table it returns, dropping the previous one.
        /// </summary>
        public void Reload()
        {
            Close();
            if (!s_all.Contains(this))
                s_all.Add(this);
            if (string.IsNullOrEmpty(m_sourcePath))
                return;

            ILuaState L = LuaTasker.GetLuaMainThread();
            int top = L.GetTop();
            try
            {
                L.PushCSharpFunction(LuaTinker.OnError);
                int errFunc = L.GetTop();
                string path = Path.Combine(LuaTinker.ROOT, m_sourcePath);
                if (L.L_LoadFile(path) != ThreadStatus.LUA_OK)
                {
                    LuaTinker.LogError("LuaBehaviour: cannot load {0}: {1}", path, L.ToString(-1));
                    return;
                }
                if (L.PCall(0, 1, errFunc) != ThreadStatus.LUA_OK || !L.IsTable(-1))
                    return;
                m_L = L;
                m_ref = L.L_Ref(LuaDef.LUA_REGISTRYINDEX);
            }
            finally
            {
                L.SetTop(top);
            }
        }

        /// <summary>
        /// Lets go of the script's table; Call does nothing until the next Reload.
        /// </summary>
        public void Close()
        {
            if (m_L != null && m_ref != Constant.LUA_NOREF)
                m_L.L_Unref(LuaDef.LUA_REGISTRYINDEX, m_ref);
            m_L = null;
            m_ref = Constant.LUA_NOREF;
        }

        public static void CloseAll()
        {
            for (int i = 0; i < s_all.Count; i++)
                s_all[i].Close();
        }

        public static void ReloadAll()
        {
            LuaBehaviour[] all = s_all.ToArray();
            for (int i = 0; i < all.Length; i++)
                all[i].Reload();
        }

        /// <summary>
        /// Leaves [error handler][function][self] on the stack and answers the handler's index;
        /// 0 (stack as it was) when there is no script or no such function.
        /// </summary>
        int Begin(string method)
        {
            if (m_L == null || m_ref == Constant.LUA_NOREF)
                return 0;
            int top = m_L.GetTop();
            m_L.PushCSharpFunction(LuaTinker.OnError);
            int errFunc = m_L.GetTop();
            m_L.RawGetI(LuaDef.LUA_REGISTRYINDEX, m_ref);
            int self = m_L.GetTop();
            m_L.GetField(self, method);
            if (!m_L.IsFunction(-1))
            {
                m_L.SetTop(top);
                return 0;
            }
            m_L.PushValue(self);
            m_L.Remove(self);
            return errFunc;
        }

        void End(int argCount, int errFunc)
        {
            if (m_L.PCall(argCount + 1, 0, errFunc) != ThreadStatus.LUA_OK)
                LuaTinker.LogError("LuaBehaviour: {0} failed", m_sourcePath);
            m_L.SetTop(errFunc - 1);
        }

        public void Call(string method)
        {
            int errFunc = Begin(method);
            if (errFunc != 0)
                End(0, errFunc);
        }

        public void Call<T1>(string method, T1 a1)
        {
            int errFunc = Begin(method);
            if (errFunc == 0)
                return;
            LuaTinker.GPush<T1>.Invoke(m_L, a1);
            End(1, errFunc);
        }

        public void Call<T1, T2>(string method, T1 a1, T2 a2)
        {
            int errFunc = Begin(method);
            if (errFunc == 0)
                return;
            LuaTinker.GPush<T1>.Invoke(m_L, a1);
            LuaTinker.GPush<T2>.Invoke(m_L, a2);
            End(2, errFunc);
        }

        public void Call<T1, T2, T3>(string method, T1 a1, T2 a2, T3 a3)
        {
            int errFunc = Begin(method);
            if (errFunc == 0)
                return;
            LuaTinker.GPush<T1>.Invoke(m_L, a1);
            LuaTinker.GPush<T2>.Invoke(m_L, a2);
            LuaTinker.GPush<T3>.Invoke(m_L, a3);
            End(3, errFunc);
        }
    }
}
