/*
 * Keeps the static current-context state for the scheduler and provides the entry points that load
 * Lua source into coroutines or into the main state and run it. Initialize builds a LuaContext
 * with a new main state, opens the libraries and installs the LuaThread API; MakeCurrent and
 * Uninitialize switch or tear down the context used by the static methods. RunFile and RunString
 * go through InternalRun. It loads a chunk into a new or given LuaThread, may wrap it in a private
 * environment table, runs it, and then resumes its entry function as a coroutine. Threads still
 * alive go to a bank or to the context's children, and Run steps the children each tick before
 * starting work queued through PostRun.
 */
using System;
using System.Collections.Generic;
using UniLua;
using ULDebug = UniLua.Tools.ULDebug;

namespace UniLuax {
    public static partial class LuaTasker {
        #region const field

        public const string LIB_NAME = "LuaThread";
        /// <summary>
        /// Entry function looked up after the chunk runs, when the caller passes a null or empty
        /// entry.
        /// </summary>
        public const string ENTRY_NAME = "main";

        public const string API_ATEXIT = "atexit";
        public const string API_YIELD = "yield";
        public const string API_SLEEP = "sleep";
        public const string API_EXIT = "exit";

        /// <summary>
        /// Key in each thread's local method table under which atexit functions are listed.
        /// </summary>
        public const string ATEXIT_CALL_LIST_NAME = "__atexit_call_list__";

        #endregion

        private static LuaContext _DefaultContext;
        /// <summary>
        /// Read by nearly every static method here. Several dereference it without a null check, so
        /// Initialize must run first.
        /// </summary>
        private static LuaContext _CurrentContext;

        public enum ResultCode : int
        {
            OK = 0,
            CompileError,
            Failed,
            /// <summary>
            /// Alias, so NoError and OK compare equal.
            /// </summary>
            NoError = OK,
        }

        /// <summary>
        /// 通过源代码名查找正在运行的lua脚本
        /// </summary>
        /// <param name="sourceName"></param>
        /// <returns></returns>
        public static LuaThread FindWithSourceName(LuaThreadBank bank, string sourceName)
        {
            if (bank != null)
            {
                // Returns the first live thread whose recorded name equals sourceName exactly;
                // recorded names are the ones returned by FixSourceFileName.
                for (int i = 0; i < bank.scripts.Count; ++i)
                {
                    var v = bank.scripts[i];
                    if (v.handle != null && v.GetSourceFileName().Equals(sourceName))
                        return v;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null rather than an empty dictionary when nothing matches. Threads that are
        /// exiting or have no file name, such as those run from a string, are skipped.
        /// </summary>
        public static Dictionary<LuaThread,string> EnumerateSource(LuaThreadBank bank)
        {
            Dictionary<LuaThread, string> r = null;
            if (bank != null)
            {
                for (int i = 0; i < bank.scripts.Count; ++i)
                {
                    var v = bank.scripts[i];
                    if (v.handle != null && !v.wantExit && v.GetSourceFileName().Length > 0)
                    {
                        if (r == null)
                            r = new Dictionary<LuaThread, string>();
                        r.Add(v, v.GetSourceFileName());
                    }
                }
            }
            return r;
        }

        /// <summary>
        /// 运行所有脚本一个时间单位
        /// </summary>
        public static ResultCode Run(int timeMS)
        {
            List<LuaThread> children = _CurrentContext.children;
            int scriptCount = children.Count;
            // The index advances only when nothing was removed. With three children where the
            // second is destroyed, i stays at 1 and the third child is stepped there next.
            for (int i = 0; i < scriptCount; )
            {
                var script = children[i];
                script.Internal_Run(timeMS);

                // A cleared registry reference means Destroy ran during this step.
                if (script.luaStateRef == LuaBase.NOREF)
                {
                    children.RemoveAt(i);
                    --scriptCount;
                    continue;
                }

                ++i;
            }

            // The count is taken once, and only those entries are removed afterwards. Any entries
            // posted while this loop runs are kept and started on the next call.
            int postRunCount = _CurrentContext.postRunInfo.Count;
            if (postRunCount > 0)
            {
                for (int i = 0; i < postRunCount; i++)
                {
                    var r = _CurrentContext.postRunInfo[i];
                    if (!string.IsNullOrEmpty(r.fileName))
                    {
                        // Passing r.threadId by ref gives the new thread the id reserved at
                        // posting time, the same id PostRunFile returned.
                        if (ResultCode.OK != RunFile(r.fileName, ref r.threadId, null, null, r.bank, r.envType, null, null,
                                new CSharpFunctionDelegate(LuaTinker.ReportCompileError),
                                new CSharpFunctionDelegate(LuaTinker.ReportRunTimeError)))
                            ULDebug.Log(string.Format("RunFile failed: {0}\n", r.fileName));
                    }
                    else if (!string.IsNullOrEmpty(r.sourceCode))
                    {
                        if (ResultCode.OK != RunString(r.sourceCode, ref r.threadId, null, null, r.bank, r.envType, null, null,
                                new CSharpFunctionDelegate(LuaTinker.ReportCompileError),
                                new CSharpFunctionDelegate(LuaTinker.ReportRunTimeError)))
                            ULDebug.Log(string.Format("RunSource failed: {0}\n", r.fileName));
                    }
                }
                _CurrentContext.postRunInfo.RemoveRange(0, postRunCount);
            }

            return ResultCode.OK;
        }

        /// <summary>
        /// 获取当前正在运行的LuaThread，不经过回调函数时统统为空值
        /// </summary>
        /// <returns></returns>
        public static LuaThread GetCurrentRunningScript()
        {
            // Null outside a LuaThread step, since Internal_Run sets and clears it.
            return _CurrentContext.currentThread;
        }

        public static void RegisterCSharpFunction(string methodName, CSharpFunctionDelegate method)
        {
            // Sets a global on the main state, visible to the threads created from it.
            _CurrentContext.mainThread.PushCSharpFunction(method);
            _CurrentContext.mainThread.SetGlobal(methodName);
        }

        private static bool _LoadFromFile(LuaThread thread, string filePath)
        {
            bool found = false;
            // found is not consulted; only an empty resolved name counts as not found.
            string r = LuaTinker.FixSourceFileName(filePath, out found);
            if (!string.IsNullOrEmpty(r))
            {
                // On success the compiled chunk is left on the thread's stack for InternalRun to
                // call, and the resolved name is recorded.
                var ecode = thread.handle.L_LoadFile(r);
                if (ecode != ThreadStatus.LUA_OK)
                {
                    LuaTinker.LogError("Load lua failed: {0}", r);
                    return false;
                }

                thread.SetSourceFileName(r);
                return true;
            }

            LuaTinker.LogError("Load lua failed: {0}", r);

            return false;
        }

        private static bool _LoadFromString(LuaThread thread, string source)
        {
            // On success the chunk is left on top, marked [-1] below.
            var ecode = thread.handle.L_LoadString(source);
            if (ecode == ThreadStatus.LUA_OK)
            {
                // [-1] lua function
                thread.StoreSourceCode(source);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads straight into a state with no LuaThread bookkeeping; _InternalRunOnMainThread uses
        /// it.
        /// </summary>
        private static bool _RawLoadFromFile(ILuaState L, string filePath)
        {
            bool found = false;
            string r = LuaTinker.FixSourceFileName(filePath, out found);
            if (!string.IsNullOrEmpty(r))
            {
                var ecode = L.L_LoadFile(r);
                if (ecode != ThreadStatus.LUA_OK)
                {
                    LuaTinker.LogError("Load lua failed: {0}", r);
                    return false;
                }

                return true;
            }

            LuaTinker.LogError("Load lua failed: {0}", r);

            return false;
        }

        private static bool _RawLoadFromString(ILuaState L, string source)
        {
            var ecode = L.L_LoadString(source);
            if (ecode == ThreadStatus.LUA_OK)
                return true;
            return false;
        }

        private static int EnvMetaGet_ReadSelfAndG(ILuaState L)
        {
            // args at stack: script_env_table, name
            string varName = L.ToString(2);
            // As __index this runs only for keys missing from the environment table. RawGet pops
            // the key and pushes that table's raw value; a nil result is replaced by the global of
            // the same name.
            L.RawGet(1);    // retrive from SELF table
            if (L.IsNil(-1))
            {
                L.Pop(1);   // pop first automatic pushed value
                L.GetGlobal(varName);   // retrive from _G
            }
            return 1;   // return 1 value
        }

        private static int EnvMetaGet_ReadSelf(ILuaState L)
        {
            // args at stack: script_env_table, name
            string varName = L.ToString(2);
            // Returns the environment table's raw value with no fallback to globals.
            L.RawGet(1);    // retrive from SELF table
            return 1;   // return 1 value
        }

        private static int EnvMetaGet_ReadDisable(ILuaState L)
        {
            // args at stack: script_env_table, name
            string varName = L.ToString(1);
            string varName2 = L.ToString(2);
            // Returns no values, so a read of a missing key evaluates to nil.
            return 0;   // return no value
        }

        private static int EnvMetaSet_Write(ILuaState L)
        {
            // args at stack: script_env_table, name, value
            string varName = L.ToString(2);
            string varName2 = L.ToString(3);
            // With table, key and value on the stack, RawSet(-3) stores into the environment table
            // directly, without calling __newindex again.
            L.RawSet(-3);   // set into SELF table
            return 0;
        }

        private static int EnvMetaSet_WriteDisable(ILuaState L)
        {
            // args at stack: script_env_table, name, value
            string varName = L.ToString(1);
            string varName2 = L.ToString(2);
            string varName3 = L.ToString(3);
            // Drops the assignment. Keys already in the environment table are still assigned by
            // Lua without calling this handler.
            return 0;
        }

        /// <summary>
        /// 添加一个类全局环境表
        /// </summary>
        /// <remarks>
        /// SELF: | separate_table |<br/>
        /// UPVALUE[1]: | envTable | separate_table |<br/>
        /// closure: only read separate table
        /// </remarks>
        private static string PushEnvTable(ILuaState L, EnvType type, int envTable = 0)
        {
            // Expects the loaded chunk on top. For EnvType.Global nothing is pushed and the chunk
            // keeps the shared globals. Otherwise a non-zero envTable index holding a table reuses
            // that table, and a fresh one is made if not.
            int localTable = L.GetTop();
            string hasGlobalIndex = string.Empty;   // has super global table?(_ENV)

            if (L.IsFunction(localTable)
                && type != EnvType.Global)
            {
                if (envTable != 0 && L.Type(envTable) == LuaType.LUA_TTABLE)
                    L.PushValue(envTable);
                else
                    L.NewTable();
                L.NewTable();

                CSharpFunctionDelegate getFunSt = new CSharpFunctionDelegate(EnvMetaGet_ReadSelfAndG);
                CSharpFunctionDelegate setFunSt = new CSharpFunctionDelegate(EnvMetaSet_Write);

                // Later checks override earlier ones, so DisableRead takes precedence over Read.
                if ((type & EnvType.Read) != 0)
                    getFunSt = new CSharpFunctionDelegate(EnvMetaGet_ReadSelf);
                if ((type & EnvType.DisableRead) != 0)
                    getFunSt = new CSharpFunctionDelegate(EnvMetaGet_ReadDisable);
                if ((type & EnvType.DisableWrite) != 0)
                    setFunSt = new CSharpFunctionDelegate(EnvMetaSet_WriteDisable);

                L.PushCSharpClosure(getFunSt, 0);
                L.SetField(-2, "__index");
                L.PushCSharpClosure(setFunSt, 0);
                L.SetField(-2, "__newindex");
                // The metatable goes onto the environment table and is popped, leaving the
                // function and the environment table.
                L.SetMetaTable(-2);

                // SetUpvalue pops the environment table into the function's first upvalue and
                // returns that upvalue's name, which is "_ENV" for a loaded main chunk.
                hasGlobalIndex = L.SetUpvalue(-2/* func */, 1/* upvalue index */);
            }

            return hasGlobalIndex;
        }

        public delegate bool SourceLoaderFunc(LuaThread thread, string loaderArg);
        public delegate bool RawSourceLoaderFunc(ILuaState L, string loaderArg);

        private static ResultCode _InternalRunOnMainThread(RawSourceLoaderFunc loader, string loaderArg, EnvType envType, int envIndex,
            CSharpFunctionDelegate compileErrorCallback, CSharpFunctionDelegate runtimeErrorCallback)
        {
            ResultCode r = ResultCode.OK;

            ILuaState L = _CurrentContext == null ? null : _CurrentContext.mainThread;

            // Refuses when there is no context or the main state is suspended.
            if (L == null || L.Status == ThreadStatus.LUA_YIELD)
                return ResultCode.Failed;

            if (compileErrorCallback == null)
                compileErrorCallback = new CSharpFunctionDelegate(LuaTinker.ReportCompileError);

            if (runtimeErrorCallback == null)
                runtimeErrorCallback = new CSharpFunctionDelegate(LuaTinker.ReportRunTimeError);

            // record top index, error handle
            int top = L.GetTop();
            // The handler's stack index is passed to PCall so that runtime errors go through the
            // callback.
            L.PushCSharpClosure(runtimeErrorCallback, 0);

            // retrieve runtime error handle index
            int hdIndex = L.GetTop();

            // processing command params
            string hasGlobal = string.Empty;
            int realenvType = -2;
            bool needDestroy = false;

            if (loader(L, loaderArg))
            {
                try
                {
                    hasGlobal = PushEnvTable(L, envType, envIndex);
                    if (!string.IsNullOrEmpty(hasGlobal) && hasGlobal == "_ENV")
                    {
                        // GetUpvalue pushes the function's environment, and L_Ref pops it into the
                        // registry so it stays reachable while the chunk runs; the finally
                        // releases it.
                        string upValue = L.GetUpvalue(-1, 1);
                        if (upValue == hasGlobal)
                        {
                            realenvType = L.L_Ref(LuaRegistry.Index);
                            // hook enter
                        }
                    }

                    // -1 keeps every result the chunk returns.
                    var ecode = L.PCall(0, -1, hdIndex);
                    if (ecode == ThreadStatus.LUA_OK)
                    {
                        var pStatus = L.Status;
                        if (pStatus == ThreadStatus.LUA_YIELD || pStatus == ThreadStatus.LUA_OK)
                        {
                            r = LuaTasker.ResultCode.OK;
                        }
                    }                    
                }
                catch (Exception e)
                {
                    // Runtime Error.
                    ULDebug.LogError(e.ToString());
                }
                finally
                {
                    if (realenvType != LuaBase.NOREF)
                    {
                        // hook leave
                        L.L_Unref(LuaRegistry.Index, realenvType);
                        realenvType = LuaBase.NOREF;
                    }
                }
            }
            else
            {
                // The callback sees the load error on top, and then the stack, handler included,
                // is cut back to its height on entry.
                if (compileErrorCallback != null)
                    compileErrorCallback(L);

                L.SetTop(top);
                r = ResultCode.CompileError;
            }

            return r;
        }

        /// <summary>
        /// 创建并运行一个Lua脚本
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="entry"></param>
        /// <param name="script"></param>
        /// <param name="preCall"></param>
        /// <param name="userData"></param>
        /// <returns></returns>
        private static ResultCode InternalRun(SourceLoaderFunc loader, string loaderArg, string entry, LuaThread script, LuaThreadBank bank, EnvType envType,
            Func<ILuaState, object, int> preCall, object userData,
            CSharpFunctionDelegate compileErrorCallback, CSharpFunctionDelegate runtimeErrorCallback, ref int threadId)
        {
            LuaThread newScript = script;
            ResultCode r = ResultCode.OK;

            ILuaState L = _CurrentContext == null ? null : _CurrentContext.mainThread;
            // Fails when there is no context, or when the given script is suspended.
            if (L == null || newScript != null && newScript.handle.Status == ThreadStatus.LUA_YIELD)
                return ResultCode.Failed;

            if (compileErrorCallback == null)
                compileErrorCallback = new CSharpFunctionDelegate(LuaTinker.ReportCompileError);

            if (runtimeErrorCallback == null)
                runtimeErrorCallback = new CSharpFunctionDelegate(LuaTinker.ReportRunTimeError);

            if (newScript == null)
            {
                newScript = LuaThread.CreateThread(_CurrentContext, threadId);
                if (newScript == null)
                    return ResultCode.Failed;

                // A new thread goes straight into the context's children only when no bank is
                // given; otherwise it joins the bank at the end, if it survives.
                if (bank == null)
                    _CurrentContext.children.Add(newScript);

                script = newScript;
            }

            newScript.SetEnvType(envType);

            // record top index
            int top = newScript.handle.GetTop();

            // run
            var T = newScript.handle;

            // push runtime error handle
            T.PushCSharpClosure(runtimeErrorCallback, 0);

            // retrieve runtime error handle index
            int hdIndex = T.GetTop();

            // processing command params
            string hasGlobal = string.Empty;
            int realenvType = -2;
            bool needDestroy = false;

            // threadId in is the requested id (zero or less for a new one); out is the thread's
            // actual id, set even if the load then fails.
            threadId = newScript.threadId;

            if (loader(newScript, loaderArg))
            {
                try
                {
                    hasGlobal = PushEnvTable(T, envType);
                    if (!string.IsNullOrEmpty(hasGlobal) && hasGlobal == "_ENV")
                    {
                        string upValue = T.GetUpvalue(-1, 1);
                        if (upValue == hasGlobal)
                        {
                            realenvType = T.L_Ref(LuaRegistry.Index);
                            // hook enter
                        }
                    }

                    // Runs the chunk body, which usually defines the entry function; its results
                    // stay on the thread's stack.
                    var ecode = newScript.handle.PCall(0, -1, hdIndex);
                    if (ecode == ThreadStatus.LUA_OK)
                    {
                        var pStatus = newScript.handle.Status;
                        if (pStatus == ThreadStatus.LUA_YIELD || pStatus == ThreadStatus.LUA_OK)
                        {
                            r = LuaTasker.ResultCode.OK;
                        }
                    }

                    // The entry is looked up only after the chunk has finished. A returned table
                    // is used first; otherwise the globals are used when no private environment
                    // was referenced, and the private environment table through its registry slot
                    // when one was. For example, a chunk ending in return { main = function() end
                    // } uses that table's main.
                    if (newScript.handle.Status == ThreadStatus.LUA_OK)
                    {
                        string entryName = (entry != null && entry.Length > 0) ? entry : LuaTasker.ENTRY_NAME;
                        bool isGlobal = false;
                        if (newScript.handle.IsTable(-1))
                        {
                            // return from chunk
                            newScript.handle.GetField(-1, entryName);
                        }
                        else
                        {
                            if (realenvType == LuaBase.NOREF)
                            {
                                // default global
                                newScript.handle.GetGlobal(entryName);
                                isGlobal = true;
                            }
                            else
                            {
                                // fetch from the private table
                                T.RawGetI(LuaRegistry.Index, realenvType);
                                if (T.IsTable(-1))
                                {
                                    T.GetField(-1, entryName);
                                }
                            }
                        }
                        if (newScript.handle.IsFunction(-1))
                        {
                            // With a private environment, a global of the same name is also
                            // cleared.
                            if (realenvType != LuaBase.NOREF)
                            {
                                // clear local functions from global environment.
                                newScript.handle.PushNil();
                                newScript.handle.SetGlobal(entryName);
                            }

                            int pushArgNum = 0;
                            // Used to roll the stack back if the resume fails.
                            int localTop = newScript.handle.GetTop();

                            ThreadStatus result = ThreadStatus.LUA_OK;
                            try
                            {
                                if (preCall != null)
                                    pushArgNum = preCall(T, userData);

                                // preCall pushes the arguments and returns their count; Resume
                                // starts the entry function below them as the body of the
                                // coroutine.
                                result = T.Resume(L, pushArgNum);
                            }
                            catch (Exception e)
                            {
                                ULDebug.LogError(e.ToString());
                            }

                            if (result == ThreadStatus.LUA_YIELD || result == ThreadStatus.LUA_OK)
                            {
                                // An entry that returns without yielding has nothing left to run,
                                // so the thread is destroyed below.
                                needDestroy = result == ThreadStatus.LUA_OK;
                                r = LuaTasker.ResultCode.OK;
                            }
                            else
                            {
                                // An error occured.
                                T.SetTop(localTop);
                                r = ResultCode.Failed;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Runtime Error.
                    ULDebug.LogError(e.ToString());
                }
                finally
                {
                    if (realenvType != LuaBase.NOREF)
                    {
                        // hook leave
                        T.L_Unref(LuaRegistry.Index, realenvType);
                        realenvType = LuaBase.NOREF;
                    }
                }
            }
            else
            {
                if (compileErrorCallback != null)
                    compileErrorCallback(newScript.handle);

                // restore all
                newScript.handle.SetTop(top);
                r = ResultCode.CompileError;
            }

            // Destroy also removes the state from the static map; a thread already in ctx.children
            // is dropped from there by the next Run.
            if (needDestroy || r != ResultCode.OK)
            {
                // destroy new script
                newScript.Destroy();
            }

            // attach to certain bank
            if (bank != null && newScript.luaStateRef != LuaBase.NOREF)
                bank.AddThread(script);

            return r;
        }

        /// <summary>
        /// 在指定的LuaThread里运行指定的字符串
        /// </summary>
        /// <remarks>
        /// 会创建新的与传入的script对象的运行环境(_ENV)一致的_ENV<br/>
        /// 传入的对象的全局环境不影响从此字符串内定义的变量<br/>
        /// 从此字符串内定义的变量与传入的对象的全局环境是隔离的，但可以访问传入对象的全局变量(EnvType.Default)
        /// </remarks>
        public static ResultCode RunString(string source, ref int threadId, string entry = null, LuaThread script = null, LuaThreadBank bank = null, EnvType envType = EnvType.Default,
            Func<ILuaState, object, int> preCall = null, object userData = null,
              CSharpFunctionDelegate compileErrorCallback = null, CSharpFunctionDelegate runtimeErrorCallback = null)
        {
            // Loads with _LoadFromString, so the thread keeps the source text and has no file
            // name.
            return InternalRun(_LoadFromString, source, entry, script, bank, envType, preCall, userData, compileErrorCallback, runtimeErrorCallback, ref threadId);
        }

        public static ResultCode RunFile(string filePath, ref int threadId, string entry = null, LuaThread script = null, LuaThreadBank bank = null, EnvType envType = EnvType.Default,
            Func<ILuaState, object, int> preCall = null, object userData = null,
            CSharpFunctionDelegate compileErrorCallback = null, CSharpFunctionDelegate runtimeErrorCallback = null)
        {
            // Loads with _LoadFromFile, which records the resolved file name used by
            // FindWithSourceName and GetSourceFile.
            return InternalRun(_LoadFromFile, filePath, entry, script, bank, envType, preCall, userData, compileErrorCallback, runtimeErrorCallback, ref threadId);
        }

        /// <summary>
        /// 在Initialize()里强制运行lua
        /// </summary>
        public static ResultCode RunFileOnMainThread(string filePath, EnvType envType = EnvType.Default, int envIndex = 0,
            CSharpFunctionDelegate compileErrorCallback = null, CSharpFunctionDelegate runtimeErrorCallback = null)
        {
            // Runs on the main state with no coroutine, so there is no LuaThread, no entry call
            // and no waits.
            return _InternalRunOnMainThread(_RawLoadFromFile, filePath, envType, envIndex, compileErrorCallback, runtimeErrorCallback);
        }

        public static ResultCode RunFileOnMainThreadEx(string filePath, RawSourceLoaderFunc loader = null, EnvType envType = EnvType.Default, int envIndex = 0,
            CSharpFunctionDelegate compileErrorCallback = null, CSharpFunctionDelegate runtimeErrorCallback = null)
        {
            // A null loader falls back to the file loader.
            return _InternalRunOnMainThread(loader ?? new RawSourceLoaderFunc(_RawLoadFromFile), filePath, envType, envIndex, compileErrorCallback, runtimeErrorCallback);
        }

        public static ResultCode RunStringOnMainThread(string source, EnvType envType = EnvType.Default, int envIndex = 0,
            CSharpFunctionDelegate compileErrorCallback = null, CSharpFunctionDelegate runtimeErrorCallback = null)
        {
            return _InternalRunOnMainThread(_RawLoadFromString, source, envType, envIndex, compileErrorCallback, runtimeErrorCallback);
        }

        /// <summary>
        /// 是否已经初始化过
        /// </summary>
        /// <returns></returns>
        public static bool hasInitialized
        {
            // True only when a context is current and its main state exists.
            get { return _CurrentContext != null && _CurrentContext.mainThread != null; }
        }

        /// <summary>
        /// 获取LuaTinker的上下文
        /// </summary>
        /// <returns></returns>
        public static LuaTinker.Context GetTinkerContext()
        {
            // Initializes the tinker context on first access if it is not yet initialized.
            if (!_CurrentContext.tinker.isInitialized)
                _CurrentContext.tinker.Initialize(_CurrentContext.mainThread);
            return _CurrentContext.tinker;
        }

        public static LuaContext GetContext()
        {
            return _CurrentContext;
        }

        /// <summary>
        /// 获取主线程
        /// </summary>
        /// <returns></returns>
        public static ILuaState GetLuaMainThread()
        {
            return _CurrentContext.mainThread;
        }

        /// <summary>
        /// 获取指定ID的对象
        /// </summary>
        /// <returns></returns>
        public static LuaThread GetThread(int threadId, LuaThreadBank bank = null)
        {
            // Threads placed in a bank are not in children, so they are found only when that bank
            // is passed.
            if (bank != null)
            {
                return bank.Find(threadId);
            }

            for (int i = 0; i < _CurrentContext.children.Count; ++i)
            {
                var v = _CurrentContext.children[i];
                if (v.threadId == threadId)
                    return v;
            }

            return null;
        }

        /// <summary>
        /// 切换上下文，传入null转到默认的上下文
        /// </summary>
        /// <remarks>
        /// 由于历史原因，LuaTasker.GetMainThread()造成传播目前运行的上下文的错觉，实际上不是
        /// LuaTasker.GetLuaMainThread()是安全的
        /// </remarks>
        /// <param name="ctx">由LuaContext.Initialize()创建的上下文</param>
        public static bool MakeCurrent(LuaContext ctx = null)
        {
            // Returns false when nothing changes, which includes passing null while no context is
            // current. Null otherwise selects the default context.
            if (ctx == _CurrentContext) return false;
            _CurrentContext = ctx;
            if (_CurrentContext == null)
                _CurrentContext = _DefaultContext;
            return true;
        }

        /// <summary>
        /// 卸载由Initailize()装载的运行环境，传入null卸载的是默认的上下文
        /// </summary>
        /// <param name="ctx">由LuaContext.Initialize()创建的上下文</param>
        public static void Uninitialize(LuaContext ctx = null)
        {
            // Afterwards no context is current, even if a different one was current before.
            // Closing a non-default context leaves the default one recorded.
            _CurrentContext = ctx;
            if (_CurrentContext == null)
            {
                _CurrentContext = _DefaultContext;
                _DefaultContext = null;
            }

            if (_CurrentContext != null)
            {
                _CurrentContext.Close();
                _CurrentContext = null;
            }
        }

        /// <summary>
        /// 初始化一个新的Lua的运行环境，如果为null，初始化的是默认的上下文
        /// </summary>
        /// <param name="ctx">由LuaContext.Initialize()创建的上下文</param>
        /// <returns></returns>
        public static bool Initialize(LuaContext ctx = null)
        {
            // Only one default context may exist; a context that already has a main state is also
            // refused, though it still becomes current.
            if (ctx == null && _DefaultContext != null)
                return false;

            if (ctx == null)
            {
                // default
                _DefaultContext = new LuaContext();
                _CurrentContext = _DefaultContext;
            }
            else
                _CurrentContext = ctx;

            if (_CurrentContext.mainThread != null)
                return false;

            ILuaState mainState = LuaAPI.NewState();
            // Every context initialized here gets the name "<default>".
            _CurrentContext.name = "<default>";
            _CurrentContext.mainThread = mainState;
            _CurrentContext.tinker = new LuaTinker.Context();
            _CurrentContext.tinker.Initialize(mainState);
            // Open libraries
            mainState.L_OpenLibs();
            LuaTinker.AddLoader(mainState, LuaTinker.loader_Luac);
            // Registers the LuaThread library; the global API set next replaces the yield, sleep,
            // atexit and exit globals.
            mainState.L_RequireF("LuaThread", LuaThread.OpenLib, true);

            LuaThread.RegisterGlobalApi(mainState);
            LuaInitHook.DoInitialize(mainState);

            // stack top return to zero.
            mainState.SetTop(0);
            return true;
        }

        /// <summary>
        /// LuaTasker上下文
        /// </summary>
        public class LuaContext
        {
            internal ILuaState mainThread;
            internal LuaThread currentThread;
            internal string name = string.Empty;
            internal LuaTinker.Context tinker;
            /// <summary>
            /// Threads run without a bank, stepped by LuaTasker.Run.
            /// </summary>
            internal List<LuaThread> children = new List<LuaThread>();
            /// <summary>
            /// Queue of deferred runs, started and removed by LuaTasker.Run.
            /// </summary>
            internal List<PostRunInfo> postRunInfo = new List<PostRunInfo>();

            #region for LuaThread to link ILuaState object
            /// <summary>
            /// Static, so the map from coroutine state to LuaThread is shared by every context.
            /// </summary>
            static Dictionary<ILuaState, LuaThread> allocated = new Dictionary<ILuaState, LuaThread>();

            internal static void RegisterThread(ILuaState L, LuaThread thread)
            {
                LuaThread v;
                // An existing entry is logged and then overwritten.
                if (allocated.TryGetValue(L, out v) && v != null)
                {
                    // 不应该出现这个情况
                    ULDebug.LogError("RegisterThread:There is ready a LuaThread");
                }
                allocated[L] = thread;
            }

            internal static bool UnregisterThread(ref ILuaState L)
            {
                LuaThread v;
                // L is set to null only when the state was not registered; Destroy nulls its own
                // handle afterwards anyway.
                if (allocated.TryGetValue(L, out v))
                {
                    return allocated.Remove(L);
                }

                L = null;
                return false;
            }

            public static LuaThread Lookup(ILuaState L)
            {
                LuaThread v;
                // Null for states that no LuaThread registered, including the main state.
                if (allocated.TryGetValue(L, out v))
                    return v;
                return null;
            }
            #endregion
            
            public ILuaState GetMainThread()
            {
                return mainThread;
            }

            public void PostRunSource(string source, LuaThreadBank bank, EnvType envType)
            {
                postRunInfo.Add(PostRunInfo.CreateRunSourceInfo(source, bank, envType));
            }

            public int PostRunFile(string filePath, LuaThreadBank bank, EnvType envType)
            {
                PostRunInfo api = PostRunInfo.CreateRunFileInfo(filePath, bank, envType);
                postRunInfo.Add(api);
                // The id is reserved now, so the caller can find the thread with GetThread once
                // Run has started it.
                return api.threadId;
            }

            public void Close()
            {
                // Only the children are closed; threads held only in banks are not touched here.
                if (children.Count > 0)
                {
                    for (int i = 0; i < children.Count; ++i)
                    {
                        LuaThread t = children[i];
                        if (t.Close() != ResultCode.OK)
                        { }
                    }
                    children.Clear();
                }

                postRunInfo.Clear();

                if (mainThread != null)
                {
                    // The tinker context is closed on the main state before the references are
                    // dropped.
                    tinker.Close(mainThread);
                }
                mainThread = null;
                currentThread = null;
                tinker = null;
            }
        }

        /// <summary>
        /// Exactly one of fileName or sourceCode is set by the factories below, and Run checks
        /// fileName first.
        /// </summary>
        internal class PostRunInfo
        {
            internal LuaThreadBank bank;
            internal int threadId;
            internal string fileName = string.Empty;
            internal string sourceCode = string.Empty;
            internal EnvType envType = EnvType.Default;

            public static PostRunInfo CreateRunFileInfo(string fileName, LuaThreadBank bank, EnvType envType)
            {
                PostRunInfo t = new PostRunInfo();
                t.fileName = fileName;
                t.bank = bank;
                t.envType = envType;
                // The id is reserved at queue time and passed through RunFile, so the started
                // thread carries this id.
                t.threadId = LuaThread.GenId();
                return t;
            }

            public static PostRunInfo CreateRunSourceInfo(string source, LuaThreadBank bank, EnvType envType)
            {
                PostRunInfo t = new PostRunInfo();
                t.sourceCode = source;
                t.bank = bank;
                t.envType = envType;
                // Same id reservation as CreateRunFileInfo, used when Run passes the entry to
                // RunString.
                t.threadId = LuaThread.GenId();
                return t;
            }
        }
    }
}
