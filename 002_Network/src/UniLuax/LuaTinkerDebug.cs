/*
 * Diagnostics and file lookup for LuaTinker: printing through UDebug, Lua error handlers that
 * report the message and walk the Lua call stack, a module loader that finds a compiled (.luac) or
 * source (.lua) file under ROOT, and stack-inspection helpers. OnError is the handler that VCall
 * and RCall install under PCall. CallStack recurses one Lua stack level per call until GetStack
 * finds no more levels.
 */
using System;
using System.IO;
using System.Text;
using UniLua;
using UnityEngine;
using Common;
using UniLua.Tools;
using DebugTool = System.Diagnostics.Debug;
using Conditional = System.Diagnostics.ConditionalAttribute;

namespace UniLuax
{
    public static partial class LuaTinker
    {
        public static string ROOT
        {
            // Default base folder for GetFullPath when no root is given.
            get { return Common.FileUtils.LUAFILE_LUA_ROOT; }
        }

        [Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
        public static void Assert(bool cond, string msg = null)
        {
        }

        public static void Print(string format, params object[] obj)
        {
            UDebug.Print(format, obj);
        }

        public static void Print(string s)
        {
            UDebug.Print(s);
        }

        [Conditional("DEBUG")]
        [Conditional("UNITY_EDITOR")]
        public static void Log(object o)
        {
        }
        
        public static void LogError(object o)
        {
        }

        [Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
        public static void Log(string format, params object[] args)
        {
        }

        public static void LogError(string format, params object[] args)
        {
        }

        // error report & trace back hook, ref:http://www.lua.org/pil/24.3.3.html

        public static int ReportCompileError(ILuaState state)
        {
            // Reads the error message at the top of the stack without popping it; returning 0
            // gives Lua no results.
            string errorMsg = state.ToString(-1);
            if (!string.IsNullOrEmpty(errorMsg))
            {
                LuaTinker.LogError("Compile error: {0}\n", errorMsg);
            }

            return 0;
        }

        public static int ReportRunTimeError(ILuaState state)
        {
            string errorMsg = state.ToString(-1);
            if (errorMsg != null)
            {
                var s = string.Format("Running error: {0}\n", errorMsg);
                // The call stack is walked from level 0 before the message is logged.
                CallStack(state, 0);
                LuaTinker.LogError(s);
            }

            return 0;
        }

        /// <summary>
        /// A string first argument is returned unchanged. Otherwise debug.traceback is called with
        /// that argument and level 2, and its result is returned. If debug or debug.traceback is
        /// missing, the top value, which is the first argument again, is returned.
        /// </summary>
        private static int traceback(ILuaState L) {
            if (L.IsString(1))
            {
                return 1;
            }
            L.GetGlobal("debug");

            if (!L.IsTable(-1))
            {
                L.Pop(1);
                return 1;
            }

            L.GetField(-1,"traceback");
            if(!L.IsFunction(-1))
            {
                L.Pop(2);
                return 1;
            }
            L.PushValue(1);
            L.PushInteger(2);
            // Call(2, 1) replaces the function and its two arguments with the single traceback
            // result.
            L.Call(2,1);
            return 1;
        }

        /// <summary>
        /// Maps a module name to a file through FixSourceFileName. A load failure raises a Lua
        /// error, and success returns the loaded chunk. When neither file exists no value is
        /// returned.
        /// </summary>
        public static int loader_Luac(ILuaState L)
        {
            var name = L.L_CheckString(1);

            var fileName = FixSourceFileName(name, out var fromBin);
            if (!string.IsNullOrEmpty(fileName))
            {
                var result = L.L_LoadFile(fileName);
                if (result != ThreadStatus.LUA_OK)
                {
                    L.L_Error("error loading module {0} from file {1} :\n\t{2}", L.ToString(1), fileName, L.ToString(-1));
                }
                return 1;
            }

            return 0;
        }
        
        public static void PrintLuaStackTop(ILuaState L)
        {
            int top = L.GetTop();
            if (top > 0)
            {
                LuaType t = L.Type(-1);
                // L_ToString pushes a string, which is why the top is restored right after.
                var str = L.L_ToString(-1);
                L.SetTop(top);
            }
        }
        
        public static void SetStackTop(int top, ILuaState L = null)
        {
            // A null state means the main Lua thread from LuaTasker.
            L = L ?? UniLuax.LuaTasker.GetLuaMainThread();
            L.SetTop(top);
        }
        
        public static int GetStackTop(ILuaState L = null)
        {
            L = L ?? UniLuax.LuaTasker.GetLuaMainThread();
            return L.GetTop();
        }

        /// <summary>
        /// Message handler for PCall: it prints the error object at the top and then logs the Lua
        /// call stack.
        /// </summary>
        public static int OnError(ILuaState L)
        {
            LuaTinker.Print(L.ToString(-1));

            CallStack(L, 0);

            return 0;
        }
            

        public static void CallStack(ILuaState _L, int n)
        {
            LuaDebug ar = new LuaDebug();

            // GetStack fails past the last active level, which is where the recursion stops.
            if (_L.GetStack(n, ar))// check function at level
            {
                LuaState L = _L as LuaState;

                // "nSlu" fills the name, source, line and upvalue fields of ar; the cast to
                // LuaState is needed because GetInfo is called on the concrete class.
                L.GetInfo("nSlu", ar);// get info about it

                string prefix = string.Empty;
                if (n == 0)
                {
                    prefix = "->\t";
                    LuaTinker.LogError("\t<call stack>");
                }
                else
                {
                    prefix = "\t";
                }

                if (ar.Name != null && ar.Name.Length > 0)
                {
                    LuaTinker.LogError("{0}{1}() : line {2} [{3} : line {4}]", prefix, ar.Name, ar.CurrentLine, ar.Source, ar.LastLineDefined);
                }
                else
                {
                    LuaTinker.LogError("{0}unknown : line {1} [{2} : line {3}]", prefix, ar.CurrentLine, ar.Source, ar.LastLineDefined);
                }

                CallStack(L, n + 1);
            }
        }
        
        public static string GetCallStackInfo(ILuaState L, int n = 0)
        {
            // traceback pushes its result or leaves the top value, and ToString then reads it
            // without popping.
            traceback(L);
            return L.ToString(-1);
        }

        public static string GetFullPath(string filename, string root = null)
        {
            if (string.IsNullOrEmpty(root))
            {
                filename = Path.Combine(ROOT, filename);
            }
            else
            {
                filename = Path.Combine(root, filename);
            }

            // Backslashes become forward slashes, so "a\b.lua" under root "r" gives "r/a/b.lua".
            filename = filename.Replace('\\', '/');
            return filename;
        }

        public static bool FileReadable(string filename, string root = null)
        {
            return File.Exists(GetFullPath(filename, root));
        }

        /// <summary>
        /// A name ending in ".luac" is returned as is, without checking the file exists. Any other
        /// extension is stripped, and then name.luac is tried before name.lua under root, so a
        /// compiled file wins over source. A dotted module name such as "a.b" is treated as "a"
        /// with extension "b". Returns "" when neither file exists.
        /// </summary>
        public static string FixSourceFileName(string fileName, out bool fromBin, string root = null)
        {
            int dotIndex = fileName.LastIndexOf('.');
            if (dotIndex != -1)
            {
                string ext = fileName.Substring(dotIndex + 1);
                if (ext.Equals("luac", StringComparison.OrdinalIgnoreCase))
                {
                    fromBin = true;
                    return fileName;
                }
                else
                {
                    fileName = fileName.Substring(0, dotIndex);
                }
            }

            // Capacity covers the name plus the longer extension, ".luac", which is five
            // characters.
            var stringBuilder = new StringBuilder(fileName.Length + 5);
            stringBuilder.Append(fileName);

            // try bin first
            fromBin = true;
            stringBuilder.Append(__BinFileExt__);
            var fileNameTry = stringBuilder.ToString();
            if (!FileReadable(fileNameTry, root))
            {
                stringBuilder.Length = 0;
                stringBuilder.Append(fileName);
                fromBin = false;
                stringBuilder.Append(__SourceFileExt__);
                fileNameTry = stringBuilder.ToString();
                if (!FileReadable(fileNameTry, root))
                {
                    return string.Empty;
                }
            }

            return fileNameTry;
        }
        
        public static void DumpStack(ILuaState L)
        {
            int depth = L.GetTop();
            try
            {
                // Slots are listed from the top down; types without a case add no line.
                Print("LuaDumpStack: size = {0}", depth);
                StringBuilder sb = new StringBuilder();
                for (var i = depth; i >= 1; i--)
                {
                    var t = L.Type(i);
                    switch (t)
                    {
                        case LuaType.LUA_TBOOLEAN:
                        {
                            sb.AppendFormat("[{0}] = Boolean: {1}\n", i, L.ToBoolean(i));
                            break;
                        }
                        case LuaType.LUA_TLIGHTUSERDATA:
                        {
                            sb.AppendFormat("[{0}] = LightUserData: {1}\n", i, L.ToUserData(i));
                            break;
                        }
                        case LuaType.LUA_TNUMBER:
                        {
                            sb.AppendFormat("[{0}] = Number: {1}\n", i, L.ToNumber(i));
                            break;
                        }
                        case LuaType.LUA_TSTRING:
                        {
                            sb.AppendFormat("[{0}] = String, {1}\n", i, L.ToString(i));
                            break;
                        }
                        case LuaType.LUA_TTABLE:
                        {
                            sb.AppendFormat("[{0}] = Table: {1}\n", i, L.ToObject(i));
                            break;
                        }
                        case LuaType.LUA_TFUNCTION:
                        {
                            sb.AppendFormat("[{0}] = Function: {1}\n", i, L.ToObject(i));
                            break;
                        }
                        case LuaType.LUA_TUSERDATA:
                        {
                            sb.AppendFormat("[{0}] = UserData: {1}\n", i, L.ToObject(i));
                            break;
                        }
                        case LuaType.LUA_TTHREAD:
                        {
                            sb.AppendFormat("[{0}] = Thread: {1}\n", i, L.ToObject(i));
                            break;
                        }
                        case LuaType.LUA_TNIL:
                        {
                            sb.AppendFormat("[{0}] = nil\n", i);
                            break;
                        }
                    }
                }

                string s = sb.ToString();
                Print(s);
            }
            finally
            {
                // Restores the height read at the start, even if formatting throws.
                L.SetTop(depth);
            }
        }
    }
}
