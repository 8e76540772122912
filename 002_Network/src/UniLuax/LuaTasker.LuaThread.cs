/*
 * Wraps a Lua coroutine, made from a context's main state, as a script thread that is scheduled
 * cooperatively, and adds a bank that groups such threads and steps them. CreateThread makes the
 * coroutine, records it in LuaContext's map from state to thread, and anchors it in the registry.
 * Internal_Run is then called once per tick: it either counts down a pending frame or millisecond
 * wait, or resumes the coroutine, and it destroys the thread once the coroutine stops yielding.
 * The Lua functions exposed by OpenLib and RegisterGlobalApi find their LuaThread through
 * LuaContext.Lookup. They add to waitFrame or waitTime and yield with CoContinueFunc as the
 * continuation. Destroy runs the functions registered with atexit, newest first, before it
 * releases the registry references.
 */
using System;
using System.Collections.Generic;
using UniLua;
using ULDebug = UniLua.Tools.ULDebug;

namespace UniLuax
{
    public static partial class LuaTasker
    {
        /// <summary>
        /// Lua线程对象
        /// </summary>
        public class LuaThread
        {
            /// <summary>
            /// Counter shared by every LuaThread and by PostRunInfo; GenId pre-increments it, so
            /// the first id handed out is 1.
            /// </summary>
            static int idGen = 0;
            /// <summary>
            /// Set to zero by Destroy, so a destroyed thread no longer matches Find or GetThread
            /// lookups by id.
            /// </summary>
            int id = 0;                         // 线程ID
            int stateRef = LuaBase.NOREF;       // 自身的LuaState对象在REGISTER表的引用
            /// <summary>
            /// Registry reference to a table that FetchLocalMethodTable creates on first use; it
            /// holds RegisterCallback entries by name and the atexit list under
            /// ATEXIT_CALL_LIST_NAME.
            /// </summary>
            int localMethodsRef = LuaBase.NOREF;// 线程的局部方法的引用
            EnvType envType = EnvType.Default;

            LuaThreadBank bank;                 // 所在的脚本池
            LuaContext ctx;                     // 创建的上下文
            ILuaState self;                     // LuaState对象
            string sourceFile = string.Empty;   // 文件名
            string sourceCode = string.Empty;   // 从字符串运行时不得不保存下源代码
            string commandLine = string.Empty;  // 命令行传入的参数
            
            object bindedUserData;              // 绑定的用户参数
            /// <summary>
            /// waitFrame and waitTime are increased by WaitFrame and WaitTime. While either is
            /// positive, Internal_Run only counts down instead of resuming, and frames are used up
            /// before time.
            /// </summary>
            int waitFrame;                      // 等待帧数
            int waitTime;                       // 等待时长 ms
            /// <summary>
            /// Grows by every timeMS passed to Internal_Run while the thread is registered,
            /// including ticks spent waiting.
            /// </summary>
            int runTime;                        // 运行时长 ms
            int exitCode;                       // 退出代码
            /// <summary>
            /// Set by Terminate, by Destroy, or by Internal_Run when the coroutine is not
            /// suspended; once set, Run refuses and the next Internal_Run destroys the thread.
            /// </summary>
            bool exit;                          // 退出
            /// <summary>
            /// Keeps the atexit list from running more than once, even though Destroy and Terminate
            /// can both reach DoExitCall.
            /// </summary>
            bool exitCallDone;

            Dictionary<string, object> tls;
            /// <summary>
            /// One-shot action run by _CoContinueFunc on the next continuation and then cleared.
            /// </summary>
            Action continueAction;

            #region internal lua runtime functions
            public static CSharpFunctionDelegate CoContinueFunc_Empty = new CSharpFunctionDelegate(CoContinueFunc_Empty_);
            /// <summary>
            /// The continuation passed to every YieldK and PCallK in this class, so that the thread
            /// gets control back after a yield.
            /// </summary>
            public static CSharpFunctionDelegate CoContinueFunc = new CSharpFunctionDelegate(_CoContinueFunc);
            #endregion

            public int threadId { get { return id; } }

            private LuaThread(int _id)
            {
                // A non-positive id asks for a fresh one; ids reserved earlier through GenId, as
                // PostRunInfo does, pass through unchanged.
                if (_id <= 0)
                    _id = GenId();

                id = _id;
            }

            #region public static function
            // generate a non-repeated id
            public static int GenId()
            {
                return ++idGen;
            }
            #endregion

            #region public method
            /// <summary>
            /// 获取线程的退出代码
            /// </summary>
            /// <returns></returns>
            public int GetExitCode()
            {
                return exitCode;
            }

            /// <summary>
            /// 重置等待计数器
            /// </summary>
            public void Reset()
            {
                waitFrame = waitTime = 0;
            }

            /// <summary>
            /// 在线程内设置一个key-value
            /// </summary>
            /// <returns></returns>
            public bool TlsSetValue(string name, object value)
            {
                // The dictionary is created on the first set; setting an existing key overwrites
                // its value, and the method returns true in every case.
                if (tls == null)
                    tls = new Dictionary<string, object>();

                tls[name] = value;
                return true;
            }

            /// <summary>
            /// 通过key检索value
            /// </summary>
            /// <param name="name"></param>
            /// <returns></returns>
            public object TlsGetValue(string name)
            {
                // Returns null both when nothing was ever stored and when the key is missing, so a
                // stored null cannot be told apart from an absent key.
                if (tls == null)
                    return null;

                object r = null;
                tls.TryGetValue(name, out r);

                return r;
            }

            public string GetSourceFileName()
            {
                return sourceFile;
            }

            public void SetEnvType(EnvType envType)
            {
                this.envType = envType;
            }

            public EnvType GetEnvType()
            {
                return envType;
            }

            public void SetSourceFileName(string fileName)
            {
                sourceFile = fileName;
            }

            public void StoreSourceCode(string source)
            {
                // Keeps only the first source, and only when no file name is recorded, so threads
                // loaded from a file keep an empty source string.
                if (string.IsNullOrEmpty(sourceFile) && string.IsNullOrEmpty(sourceCode))
                    sourceCode = source;
            }

            public void SetContinueAction(Action action)
            {
                continueAction = action;
            }

            public string GetSourceCode()
            {
                return sourceCode;
            }

            public string GetCommandLine()
            {
                return commandLine;
            }

            public bool wantExit
            {
                get { return exit; }
            }

            public object userData
            {
                get { return bindedUserData; }
                set { bindedUserData = value; }
            }

            public int luaStateRef
            {
                get { return stateRef; }
                set { stateRef = value; }
            }

            public int GetRunTime()
            {
                return runTime;
            }

            /// <summary>
            /// 获取本对象所对应的线程对象
            /// </summary>
            /// <returns></returns>
            public ILuaState handle
            {
                get { return self; }
            }

            public LuaThreadBank ownerBank
            {
                get { return bank; }
            }

            /// <summary>
            /// 获取当前线程的上下文
            /// </summary>
            /// <returns></returns>
            public LuaContext GetContext()
            {
                return ctx;
            }

            /// <summary>
            /// 由脚本返回的lthread创建一个线程
            /// </summary>
            /// <returns></returns>
            public static LuaThread CreateThread(LuaContext ctx, int threadId)
            {
                // NewThread pushes the new coroutine onto the main state's stack; a null result
                // aborts before any registration.
                ILuaState thread = ctx.mainThread.NewThread();
                if (thread == null)
                    return null;

                LuaThread r = new LuaThread(threadId);
                // The thread is registered in the static map before the reference is taken, so
                // Lookup on the coroutine resolves to this object from the start.
                LuaContext.RegisterThread(thread, r);
                r.self = thread;
                r.ctx = ctx;
                // L_Ref pops the coroutine value pushed by NewThread into the registry; this keeps
                // the main stack balanced and keeps the coroutine from being collected.
                r.stateRef = ctx.mainThread.L_Ref(LuaRegistry.Index);

                return r;
            }

            /// <summary>
            /// 关闭线程
            /// </summary>
            /// <returns></returns>
            public ResultCode Close()
            {
                if (self != null)
                {
                    var ctx = this.ctx;
                    ILuaState mainThread = ctx.mainThread;
                    if (ctx == null || mainThread == null)
                        return ResultCode.OK;

                    // If self is still set after Destroy, Destroy stopped early because DoExitCall
                    // resumed a pending wait. One Internal_Run(0) then follows with exit already
                    // set, and that calls Destroy again.
                    Destroy();

                    if (self != null)
                        Internal_Run(0);
                }

                return ResultCode.OK;
            }

            /// <summary>
            /// 执行一个时间片
            /// </summary>
            /// <param name="timeMS"></param>
            /// <returns></returns>
            public ResultCode Run(int timeMS)
            {
                // Returns Failed only once exit is set; otherwise it returns OK whatever the slice
                // did.
                if (exit)
                    return ResultCode.Failed;

                Internal_Run(timeMS);

                return ResultCode.OK;
            }

            /// <summary>
            /// 恢复挂起的线程
            /// </summary>
            /// <param name="resetWaitCounter">是否重置等待计数器</param>
            /// <returns></returns>
            public ResultCode Resume(bool resetWaitCounter = true)
            {
                if (self == null)
                    return ResultCode.Failed;

                // Only a suspended coroutine is resumed. Finishing (LUA_OK) destroys the thread
                // and returns OK, while yielding again or raising an error returns Failed.
                if (self.Status == ThreadStatus.LUA_YIELD)
                {
                    if (resetWaitCounter)
                    {
                        waitFrame = 0;
                        waitTime = 0;
                    }

                    self.Resume(self, 0);
                    if (self.Status == ThreadStatus.LUA_OK)
                        Destroy();
                    else
                        return ResultCode.Failed;

                    return ResultCode.OK;
                }

                return ResultCode.Failed;
            }

            public bool IsValid()
            {
                // LUA_OK covers both a coroutine that has not started yet and one that has
                // finished.
                return self != null && self.Status == ThreadStatus.LUA_OK;
            }

            public bool IsDead()
            {
                return self == null || exit || self.Status == ThreadStatus.LUA_OK;
            }

            public bool IsYield()
            {
                return self != null && self.Status == ThreadStatus.LUA_YIELD;
            }

            internal void Destroy()
            {
                // Returns at once after the first full Destroy, because both the handle and the
                // reference are cleared below.
                if (self == null || luaStateRef == LuaBase.NOREF)
                    return;

                // exit is set before the atexit calls, so a continuation that runs during them
                // sees the thread as exiting and comes back here.
                exit = true;

                // ATEXIT
                if (self != null && localMethodsRef != LuaBase.NOREF)
                {
                    // call local cleanup function registry
                    if (!DoExitCall()) return;
                    // The local table is released only after DoExitCall has read its atexit list.
                    // If DoExitCall returns false (it resumed a pending yield), Destroy leaves
                    // everything in place and a later call finishes the job.
                    self.L_Unref(LuaRegistry.Index, localMethodsRef);
                    localMethodsRef = LuaBase.NOREF;
                }

                // The registry slot taken in CreateThread is freed before the state is removed
                // from the static map, so Lookup stops resolving it.
                self.L_Unref(LuaRegistry.Index, luaStateRef);
                luaStateRef = LuaBase.NOREF;
                LuaContext.UnregisterThread(ref self);
                self = null;
                tls = null;
                waitTime = 0;
                waitFrame = 0;
                id = 0;
            }

            internal void AttachToBank(LuaThreadBank bank)
            {
                this.bank = bank;
            }

            public static bool IsThreadRunable(ILuaState L)
            {
                // GetStack(0) succeeds only while a function is running on L, so this is true when
                // called from inside running Lua code with something on the stack.
                if (L.Status == ThreadStatus.LUA_OK && L.GetTop() > 0)
                {
                    LuaDebug debug = new LuaDebug();
                    if (L.GetStack(0, debug))
                    {
                        return true;
                    }
                }
                return false;
            }
            #endregion

            #region internal function

            /// <summary>
            /// 设置一个脚本阻塞函数调用，用于线程退出之前做一些事情
            /// </summary>
            /// <returns></returns>
            internal bool DoExitCall()
            {
                if (!exitCallDone)
                {
                    // A wait still pending on a thread that has local methods is resumed first,
                    // and false tells Destroy to stop and retry later.
                    if (localMethodsRef != LuaBase.NOREF
                        && self != null
                        && self.Status == ThreadStatus.LUA_YIELD)
                    {
                        // 有wait操作未完成，继续wait行为
                        self.Resume(self, 0);
                        return false;
                    }

                    // Marked done before the calls run, so an atexit function that exits again
                    // does not run the list a second time.
                    exitCallDone = true;

                    if (localMethodsRef != LuaBase.NOREF)
                    {
                        int top = self.GetTop();
                        ILuaState L = self;
                        try
                        {
                            L.RawGetI(LuaRegistry.Index, localMethodsRef);
                            if (L.IsTable(-1))
                            {
                                L.GetField(-1, LuaTasker.ATEXIT_CALL_LIST_NAME);
                                if (L.IsTable(-1))
                                {
                                    // With the error handler pushed, the list sits at -2. Each
                                    // function is fetched there and PCall pops it, so the list
                                    // stays at -2; a non-function is popped. The loop runs from
                                    // the end, so atexit(a) followed by atexit(b) runs b, then a.
                                    int count = L.RawLen(-1);
                                    L.PushCSharpClosure(new CSharpFunctionDelegate(LuaTinker.ReportRunTimeError), 0);   // error handler
                                    int rs = L.GetTop();
                                    for (int i = count; i >= 1; i--)
                                    {
                                        L.RawGetI(-2, i);
                                        if (L.IsFunction(-1))
                                        {
                                            L.PCall(0, 0, rs);
                                        }
                                        else
                                        {
                                            L.Pop(1);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception e) { }
                        finally
                        {
                            // Restores the stack to its height before the registry lookup,
                            // whatever failed or was thrown inside.
                            L.SetTop(top);
                        }
                    }

                    // any function can call exit. make a wait operation like sleep be blocked.
                    if (self != null && IsThreadRunable(self))
                    {
                        // Yielding from running Lua code hands control to CoContinueFunc, which
                        // sees exit set and destroys the thread.
                        self.YieldK(0, 0, CoContinueFunc);
                    }
                }
                return true;
            }

            internal void Internal_Run(int timeMS)
            {
                // Does nothing once Destroy has cleared the registry reference.
                if (stateRef != LuaBase.NOREF)
                {
                    try
                    {
                        // Set only for the length of this step and cleared in finally, so
                        // GetCurrentRunningScript returns this thread only from callbacks made
                        // during the resume.
                        ctx.currentThread = this;

                        // Reads as exit || (waitTime <= 0 && waitFrame <= 0). A status other than
                        // suspended means the coroutine finished or failed, so it is marked to
                        // exit, and any result other than another yield destroys it.
                        if (exit || waitTime <= 0 && waitFrame <= 0)
                        {
                            ThreadStatus ss = self.Status;
                            if (ss != ThreadStatus.LUA_YIELD)
                                exit = true;
                            if (exit || self.Resume(self, 0) != ThreadStatus.LUA_YIELD)
                            {
                                Destroy();
                            }
                        }
                        else if (waitFrame > 0)
                        {
                            --waitFrame;
                        }
                        else if (waitTime > 0)
                        {
                            // Overshoot is not carried over. With waitTime 50 and 16 ms ticks the
                            // value goes 34, 18, 2, -14, and the coroutine is resumed on the fifth
                            // call.
                            waitTime -= timeMS;
                        }

                        runTime += timeMS;
                    }
                    finally
                    {
                        ctx.currentThread = null;
                    }
                }
            }

            /// <summary>
            /// 申请一个指定范围的table用于保持该线程新定义的全局函数
            /// </summary>
            internal void FetchLocalMethodTable()
            {
                // Created at most once per thread; L_Ref pops the new table into the registry.
                if (self != null && localMethodsRef == LuaBase.NOREF)
                {
                    self.NewTable();
                    localMethodsRef = self.L_Ref(LuaRegistry.Index);
                }
            }
            #endregion

            #region exported apis
            internal static int CoContinueFunc_Empty_(ILuaState L)
            {
                return 0;
            }

            /// <summary>
            /// Runs when a coroutine that yielded with CoContinueFunc is resumed. An exiting thread
            /// is destroyed; otherwise the pending action is cleared before it is invoked, so an
            /// action it sets again is kept for the next continuation.
            /// </summary>
            internal static int _CoContinueFunc(ILuaState L)
            {
                int ctx;
                L.GetContext(out ctx);
                LuaThread lt = LuaContext.Lookup(L);
                if (lt == null)
                    return 0;
                if (lt.exit)
                {
                    lt.Destroy();
                }
                else if (lt.continueAction != null)
                {
                    Action act = lt.continueAction;
                    lt.continueAction = null;
                    act();
                }

                return 0;
            }

            /// <summary>
            /// Acts only when called on the thread's own coroutine with a numeric argument.
            /// Repeated calls add up, and the number is truncated by the int cast (2.7 gives 2). In
            /// any other case it returns no values and does not yield.
            /// </summary>
            internal static int LuaWaitFrame(ILuaState L)
            {
                LuaThread lt = LuaContext.Lookup(L);
                if (lt != null && lt.self == L && L.Type(1) == LuaType.LUA_TNUMBER)
                {
                    int frames = (int)L.ToNumber(1);
                    lt.waitFrame += frames;
                    return L.YieldK(0, 0, CoContinueFunc);
                }
                return 0;
            }

            /// <summary>
            /// Sets no wait, so the next Internal_Run resumes the coroutine straight away unless a
            /// wait is already pending.
            /// </summary>
            internal static int LuaYield(ILuaState L)
            {
                return L.YieldK(0, 0, CoContinueFunc);
            }

            /// <summary>
            /// Milliseconds, counted down by the timeMS of each Internal_Run; otherwise works as
            /// LuaWaitFrame does.
            /// </summary>
            internal static int LuaWaitTime(ILuaState L)
            {
                LuaThread lt = LuaContext.Lookup(L);
                if (lt != null && lt.self == L && L.Type(1) == LuaType.LUA_TNUMBER)
                {
                    int time = (int)L.ToNumber(1);
                    lt.waitTime += time;
                    return L.YieldK(0, 0, CoContinueFunc);
                }
                return 0;
            }

            internal static int LuaGetRunTime(ILuaState L)
            {
                LuaThread lt = LuaContext.Lookup(L);
                if (lt != null)
                {
                    L.PushInteger(lt.runTime);
                    return 1;
                }

                return 0;
            }

            internal static int LuaGetElapsedTime(ILuaState L)
            {
                // Frame delta in milliseconds, truncated: 0.0166 s becomes 16.
                L.PushInteger((int)(UnityEngine.Time.deltaTime * 1000.0f));
                return 1;
            }

            internal static int LuaGetTime(ILuaState L)
            {
                // Real time since startup in milliseconds, truncated to int.
                L.PushInteger((int)(UnityEngine.Time.realtimeSinceStartup * 1000.0f));
                return 1;
            }

            internal static int LuaTlsGetValue(ILuaState L)
            {
                LuaThread lt = LuaContext.Lookup(L);
                // Needs a string key. A missing value gives nil; a call from an unregistered state
                // or with a non-string key returns nothing.
                if (lt != null && L.IsString(1))
                {
                    string varName = L.ToString(1);
                    object val = lt.TlsGetValue(varName);
                    if (val != null)
                    {
                        LuaTinker.PushObject(L, val);
                    }
                    else
                    {
                        L.PushNil();
                    }

                    return 1;
                }

                return 0;
            }

            internal static int LuaTlsSetValue(ILuaState L)
            {
                LuaThread lt = LuaContext.Lookup(L);
                if (lt != null && L.IsString(1))
                {
                    string varName = L.ToString(1);
                    object val = LuaTinker.ReadObjectAsLuaType(L, 2);
                    // When the value read is null nothing is stored, and any earlier value under
                    // the name remains.
                    if (val != null)
                        lt.TlsSetValue(varName, val);
                }
                return 0;
            }

            internal static int LuaRegisterCallback(ILuaState L)
            {
                LuaThread lt = LuaContext.Lookup(L);
                if (lt != null)
                {
                    // fetch local method table
                    lt.FetchLocalMethodTable();
                    // Stack after this call: key, value, local table. The two pushes copy the
                    // arguments, RawSet(-3) stores value under key and pops them both, and Pop(1)
                    // removes the table. Neither argument is type-checked.
                    L.RawGetI(LuaRegistry.Index, lt.localMethodsRef);
                    if (L.IsTable(-1))
                    {
                        L.PushValue(1);
                        L.PushValue(2);
                        L.RawSet(-3);
                        L.Pop(1);
                    }
                }
                return 0;
            }

            internal static int LuaAtExit(ILuaState L)
            {
                LuaThread lt = LuaContext.Lookup(L);
                if (lt != null)
                {
                    // fetch local method table
                    lt.FetchLocalMethodTable();
                    L.RawGetI(LuaRegistry.Index, lt.localMethodsRef);
                    if (L.IsTable(-1))
                    {
                        // L_GetSubTable creates the list on first use. The argument is appended at
                        // count + 1 without a type check, and DoExitCall later skips any entry
                        // that is not a function. Pop(2) removes the list and the local table.
                        L.L_GetSubTable(-1, ATEXIT_CALL_LIST_NAME);
                        int count = L.RawLen(-1);
                        L.PushValue(1);
                        L.RawSetI(-2, count + 1);
                        L.Pop(2);
                    }
                }

                return 0;
            }

            internal static int LuaInvokeCallback(ILuaState L)
            {
                LuaThread lt = LuaContext.Lookup(L);
                if (lt != null && lt.localMethodsRef != LuaBase.NOREF && L.IsString(1))
                {
                    // Example: InvokeCallback("f", a, b) gives valueCount 2. The handler lands at
                    // 4 (rs), the table at 5 and f at 6, then a and b are copied from slots 2 and
                    // 3 before PCallK(2, ...).
                    int valueCount = L.GetTop() - 1;
                    string methodName = L.ToString(1);
                    lt.self.PushCSharpClosure(new CSharpFunctionDelegate(LuaTinker.ReportRunTimeError), 0);   // error handler
                    int rs = lt.self.GetTop();
                    L.RawGetI(LuaRegistry.Index, lt.localMethodsRef);
                    if (L.IsTable(-1))
                    {
                        L.GetField(-1, methodName);
                        if (L.IsFunction(-1))
                        {
                            int pad = 2;
                            for (int i = pad, to = pad + valueCount; i < to; i++)
                            {
                                L.PushValue(i);
                            }

                            // Calls only when the thread is not suspended, and reports true when
                            // the call returned OK with the thread finished or yielded; every
                            // other path pushes false.
                            if (lt.self.Status == ThreadStatus.LUA_OK)
                            {
                                if (lt.self.PCallK(valueCount, 0, rs, 0, CoContinueFunc) == ThreadStatus.LUA_OK)
                                {
                                    var pStatus = lt.self.Status;
                                    if (pStatus == ThreadStatus.LUA_YIELD ||
                                        pStatus == ThreadStatus.LUA_OK)
                                    {
                                        L.PushBoolean(true);
                                        return 1;
                                    }
                                }
                            }
                        }
                    }
                }
                L.PushBoolean(false);
                return 1;
            }

            internal static int LuaTerminate(ILuaState L)
            {
                LuaThread lt = LuaContext.Lookup(L);
                if (lt != null)
                {
                    // A non-numeric argument leaves exitCode as it was.
                    lt.exit = true;
                    if (L.Type(1) == LuaType.LUA_TNUMBER)
                        lt.exitCode = L.ToInteger(1);
                    lt.DoExitCall();
                    // 对Terminate的调用产生一个阻塞调用，让线程Destroy掉
                    return L.YieldK(0, 0, CoContinueFunc);
                }
                return 0;
            }

            internal static int LuaPostRunFile(ILuaState L)
            {
                LuaThread lt = LuaContext.Lookup(L);
                if (lt != null && L.IsString(1))
                {
                    string fileName = L.ToString(1);
                    // Queues the file rather than running it; LuaTasker.Run starts it after its
                    // children have stepped, with the caller's bank and environment type.
                    if (fileName != null)
                        lt.ctx.postRunInfo.Add(PostRunInfo.CreateRunFileInfo(fileName, lt.bank, lt.envType));
                }
                return 0;
            }

            internal static int LuaPostRunSource(ILuaState L)
            {
                LuaThread lt = LuaContext.Lookup(L);
                if (lt != null && L.IsString(1))
                {
                    string srcCode = L.ToString(1);
                    if (srcCode != null)
                        lt.ctx.postRunInfo.Add(PostRunInfo.CreateRunSourceInfo(srcCode, lt.bank, lt.envType));
                }
                return 0;
            }

            internal static int LuaGetSourceFile(ILuaState L)
            {
                LuaThread lt = LuaContext.Lookup(L);
                if (lt != null)
                {
                    // Pushes the file name recorded by the loader, or an empty string for threads
                    // run from a string.
                    L.PushString(lt.GetSourceFileName());
                    return 1;
                }
                return 0;
            }

            /// <summary>
            /// 将API绑定到Lua中
            /// </summary>
            /// <param name="L"></param>
            internal static void RegisterGlobalApi(ILuaState L)
            {
                // misc functions
                // override lua api
                L.PushCSharpFunction(new CSharpFunctionDelegate(LuaYield));
                // Binds the C# versions of yield, sleep, atexit and exit as plain globals of the
                // main state; sleep maps to LuaWaitTime, so its argument is in milliseconds.
                L.SetGlobal(API_YIELD);
                L.PushCSharpFunction(new CSharpFunctionDelegate(LuaWaitTime));
                L.SetGlobal(API_SLEEP);
                L.PushCSharpFunction(new CSharpFunctionDelegate(LuaAtExit));
                L.SetGlobal(API_ATEXIT);
                L.PushCSharpFunction(new CSharpFunctionDelegate(LuaTerminate));
                L.SetGlobal(API_EXIT);
            }

            /// <summary>
            /// 打开LuaThread库
            /// </summary>
            /// <param name="L"></param>
            /// <returns></returns>
            internal static int OpenLib(ILuaState L)
            {
                // Called through L_RequireF in Initialize with the global flag set, so the table
                // is also reachable as the global LuaThread.
                NameFuncPair[] lib_flua = new NameFuncPair[] {
                    new NameFuncPair("GetElapsedTime", LuaGetElapsedTime),
                    new NameFuncPair("TlsGetValue", LuaTlsGetValue),
                    new NameFuncPair("TlsSetValue", LuaTlsSetValue),
                    new NameFuncPair("GetRunTime", LuaGetRunTime),
                    new NameFuncPair("GetSourceFile", LuaGetSourceFile),
                    new NameFuncPair("GetTime", LuaGetTime),
                    new NameFuncPair("InvokeCallback", LuaInvokeCallback),
                    new NameFuncPair("RegisterCallback", LuaRegisterCallback),
                    new NameFuncPair("PostRunFile", LuaPostRunFile),
                    new NameFuncPair("PostRunSource", LuaPostRunSource),
                    new NameFuncPair("Terminate", LuaTerminate),
                    new NameFuncPair("WaitFrame", LuaWaitFrame),
                    new NameFuncPair("WaitTime", LuaWaitTime),
                    new NameFuncPair("AtExit", LuaAtExit),
                };

                // Leaves the new library table on the stack, which is the one value returned.
                L.L_NewLib(lib_flua);
                return 1;
            }
            #endregion
        }

        /// <summary>
        /// Holds threads that InternalRun was given a bank for; those threads go into the bank
        /// instead of the context's children, so only RunScript steps them.
        /// </summary>
        public class LuaThreadBank
        {
            public object userData;
            /// <summary>
            /// Null until the first AddThread and again after Close.
            /// </summary>
            internal List<LuaThread> scripts;

            public ResultCode Close()
            {
                if (scripts != null)
                {
                    int count = scripts.Count;
                    for (int i = 0; i < count; ++i)
                    {
                        var s = scripts[i];
                        // A failed close is only logged; the list is cleared and dropped anyway.
                        if (s.Close() != ResultCode.OK)
                            ULDebug.Log(string.Format("CloseAll : Close failed!\n"));
                    }
                    scripts.Clear();
                    scripts = null;
                }
                return ResultCode.OK;
            }

            public void AddThread(LuaThread thread)
            {
                if (scripts == null)
                    scripts = new List<LuaThread>();

                for (int i = 0; i < scripts.Count; i++)
                {
                    if (scripts[i].threadId == thread.threadId)
                    {
                    }
                }

                // Appends the thread and points its back-reference at this bank.
                scripts.Add(thread);
                thread.AttachToBank(this);
            }

            /// <summary>
            /// 运行一个时间单位
            /// </summary>
            public ResultCode RunScript(int timeMS)
            {
                ResultCode r = ResultCode.OK;

                if (scripts != null)
                {
                    // Each thread gets one step. Destroyed ones (handle null) are removed after
                    // the loop, so indices stay fixed while it runs; the result is always OK.
                    for (int i = 0; i < scripts.Count; ++i)
                    {
                        LuaThread ls = scripts[i];
                        ls.Internal_Run(timeMS);

                        if (ls.handle == null)
                        {
                        }
                    }
                    scripts.RemoveAll((LuaThread t) => { return t.handle == null; });
                }

                return r;
            }

            /// <summary>
            /// return number of running threads
            /// </summary>
            public int Count
            {
                get
                {
                    if (scripts != null)
                        return scripts.Count;
                    return 0;
                }
            }

            /// <summary>
            /// 通过index索引线程
            /// </summary>
            /// <param name="index"></param>
            /// <returns></returns>
            public LuaThread Get(int index)
            {
                // Out-of-range indices and an empty bank give null rather than throwing.
                if (scripts != null && index >= 0 && index < scripts.Count)
                    return scripts[index];

                return null;
            }

            /// <summary>
            /// 查找指定ID的线程
            /// </summary>
            /// <param name="id"></param>
            /// <returns></returns>
            public LuaThread Find(int id)
            {
                if (scripts == null)
                    return null;

                // Linear scan that returns the first thread with the id.
                for(int i=0; i<scripts.Count; ++i)
                {
                    if (scripts[i].threadId == id)
                        return scripts[i];
                }

                return null;
            }
        }
    }
}
