/*
 * Brings up the Lua runtime once, and tears it down or rebuilds it. Startup registers an init hook
 * that opens LuaDatabase and caches a set of Unity types, starts LuaTasker, and runs Startup.lua
 * from the Lua root folder if it exists. It then dumps and clears the main thread's stack.
 * Uninitialize closes behaviours, source cache, database and tasker in that order; ReInitialize
 * does the same teardown, reruns Startup and reloads all behaviours.
 */
using UniLua;
using System;
using System.IO;
using Common;

namespace UniLuax
{
    public static class LuaStartup
    {
        private const string StartupFile = "Startup.lua";
        private static bool m_initialized = false;
        static LuaStartup()
        {

        }
        public static void Initialize()
        {
            if (m_initialized == false)
            {
                Startup();
                m_initialized = true;
            }
        }

		static void Startup()
        {
            UnityEngine.Debug.Log("UniLuax.LuaStartup");
            // Combine appends to any hook already set rather than replacing it; LuaInitHook clears
            // the whole chain after firing it once.
            LuaInitHook.onLuaInit = (LuaInitHook.LuaInit)Delegate.Combine(LuaInitHook.onLuaInit,
            (LuaInitHook.LuaInit)((_L) =>
            {
                LuaDatabase.Open();
                TypeHelper.CatchType(typeof(UnityEngine.Transform));
                TypeHelper.CatchType(typeof(UnityEngine.GameObject));
                TypeHelper.CatchType(typeof(UnityEngine.Object));
                TypeHelper.CatchType(typeof(UnityEngine.Component));
                TypeHelper.CatchType(typeof(UnityEngine.Behaviour));
                TypeHelper.CatchType(typeof(UnityEngine.MonoBehaviour));
                TypeHelper.CatchType(typeof(UnityEngine.Vector2));
                TypeHelper.CatchType(typeof(UnityEngine.Vector3));
                TypeHelper.CatchType(typeof(UnityEngine.Vector4));
                TypeHelper.CatchType(typeof(UnityEngine.Quaternion));
                TypeHelper.CatchType(typeof(UnityEngine.Object));
                TypeHelper.CatchType(typeof(UnityEngine.Camera));
            }));
            LuaTasker.Initialize();
            var L = LuaTasker.GetLuaMainThread();
            var db = LuaDatabase.sharedInstance;
            try {
                bool isResource = false;
                // The name may be rewritten here; existence is checked under the Lua root, but
                // L_DoFile receives the relative name.
                string startupFile = LuaTinker.FixSourceFileName(StartupFile, out isResource);
                string startupFilePath = Path.Combine(FileUtils.LUAFILE_LUA_ROOT, startupFile);
                if (File.Exists(startupFilePath))
                {
                    L.L_DoFile(startupFile);
                }
            }  
            catch (Exception) { }
            LuaTinker.DumpStack(L);
            // Emptying the stack keeps anything the script left behind from lingering on the main
            // thread.
            L.SetTop(0);
		}
        public static void Uninitialize()
        {
            if (m_initialized)
            {
                m_initialized = false;
                LuaBehaviour.CloseAll();
                SourceCache.Close();
                LuaDatabase.Close();
                LuaTasker.Uninitialize();
            }
        }
        public static void ReInitialize()
        {
            // The flag is set even when it was false, so a later Initialize will not run Startup a
            // second time.
            m_initialized = true;
            LuaBehaviour.CloseAll();
            SourceCache.Close();
            LuaDatabase.Close();
            LuaTasker.Uninitialize();
            Startup();
            LuaBehaviour.ReloadAll();
        }
    }
}
