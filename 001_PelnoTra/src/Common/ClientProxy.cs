/*
 * Keeps one persistent driver object alive for the whole run and builds the game client on top of
 * it. On Awake, ClientProxy attaches itself under Root.root, survives scene loads and brings up
 * sound, time, power saving, background handling, config, networking and scene management in a
 * fixed order, logging memory after most steps. Its Update ticks those systems every frame and,
 * once CreateClient has built a Client, also runs that Client's MainLoop. Client owns the Lua VM
 * and the game-level managers: Create builds base modules before game modules, Destroy removes
 * them in the reverse group order, and Reset reloads config, Lua, database and panel modules in
 * place. Native platform callbacks and pause or resume events are forwarded to BackgroundRunner,
 * the heartbeat and the current game state.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Common;
using Network;
using PelnoTra;
using UniLuax;
using PelroTo;
using DayNightSwitch;
using Guide;
using NewMission;
using Goods;
using Database;
using Locale;
using PlatformHelper;

/// <summary>
/// Unity component that drives startup, the per-frame tick order and shutdown; Client.CreateClient
/// reaches it through sharedInstance.
/// </summary>
public class ClientProxy : MonoBehaviour
{
        /// <summary>
        /// Stays null until CreateClient runs, so Update and OnDestroy check it before using it.
        /// </summary>
        Client m_client = null;

        /// <summary>
        /// Assigned in Awake; until then Client.CreateClient finds it null and does nothing.
        /// </summary>
        public static ClientProxy sharedInstance;

        public static int normalMaxTargetFrame = 50;
        public static int powingSavingMaxTargetFrame = 30;

        void Awake()
        {
            // Every startup step sits in one try block, so an exception at any step is logged and
            // all later steps are skipped while the object stays alive.
            try
            {
                // Only subscribes to ScriptManager.initCmdHook; the console command is built
                // later, when that hook is invoked.
                this.ConsoleCmdRegister();

                Application.runInBackground = true;
                // The seed is the current second of the clock, so it can only take 60 values (0 to
                // 59).
                Random.seed = System.DateTime.Now.Second;

                transform.parent = Root.root;
                gameObject.name = "[ClientProxy]";
                ClientProxy.sharedInstance = this;

                // Makes sure the root object carries a UIPanel, then hides it from the inspector
                // and disables it.
                UIPanel uiPanel = UnityUtils.RequireComponent<UIPanel>(Root.root.gameObject);
                uiPanel.hideFlags |= HideFlags.HideInInspector;
                uiPanel.enabled = false;

                GameObjectPool.Create();
                // Keeps this proxy, and so its Update loop, across scene loads; OnDestroy only
                // runs when the object itself is destroyed.
                DontDestroyOnLoad(this);

                UnityThreadHelper.EnsureHelper();
                UniSound.UniSoundBufferEx.InitializeCache();
                UniSoundSystem.Initialize(null);

                ResourcesUtils.PrintMemoryCache("UniSoundSystem.Initialize");

                ResourcesUtils.PrintMemoryCache("ClientProxy-Awake");

                GameTime.Startup();

                ResourcesUtils.PrintMemoryCache("GameTime.Startup");

                ResourcesUtils.PrintMemoryCache("LogUploader.Initialize");

                Shader.WarmupAllShaders();

                ResourcesUtils.PrintMemoryCache("Shader.WarmupAllShaders");

                PowerSaver.Create();

                ResourcesUtils.PrintMemoryCache("PowerSaver.Initialize");

                MemoryInfoPlugin.Create();

                ResourcesUtils.PrintMemoryCache("MemoryInfoPlugin.Initialize");

                BackgroundRunner.Create();

                ResourcesUtils.PrintMemoryCache("BackgroundRunner.Initialize");

                ModelPathMan.Create();

                ResourcesUtils.PrintMemoryCache("PelnoTra.ModelPathMan.Initialize");

                ConfigManager.Create();
                ResourcesUtils.PrintMemoryCache("ConfigManager.Initialize");

                // Networking is initialized before the scene manager and the login resource loader
                // that follow.
                Networker.sharedInstance.Initialize();

                ResourcesUtils.PrintMemoryCache("Network.Networker.sharedInstance.Initialize");

                GameSceneManager.sharedInstance.Initialize();

                LoginResSyncLoadManager.Instance.Initialize();
            }
            catch (System.Exception ex)
            {
                ULogFile.sharedInstance.LogError(ex.ToString());
            }
        }

        /// <summary>
        /// Adds a delegate to initCmdHook that returns a command group named "unity" holding a
        /// single command, "umsg".
        /// </summary>
        void ConsoleCmdRegister()
        {
            ScriptManager.initCmdHook += delegate()
            {
                List<Common.XPL.FunctionInfo> cmds = new List<Common.XPL.FunctionInfo>();

                //umsg [GameObjectName] [FunctionName] [funcParam_Type]-[funcParam]
                cmds.Add(new Common.XPL.FunctionInfo("umsg", delegate(Common.XPL ctx)
                {
                    // umsg pops up to three strings: a target name ("this" means this proxy's
                    // GameObject, anything else goes through GameObject.Find), a method name, and
                    // an optional "type-value" parameter. A missing object or an empty method name
                    // ends the command without sending anything.
                    try
                    {
                        string gameObjectName = string.Empty;
                        ctx.PopString(out gameObjectName);
                        GameObject targetObject = null;
                        if (gameObjectName == "this")
                        {
                            targetObject = this.gameObject;
                        }
                        else
                        {
                            targetObject = GameObject.Find(gameObjectName);
                        }
                        if (targetObject != null)
                        {
                            string methodName;
                            ctx.PopString(out methodName);
                            if (!string.IsNullOrEmpty(methodName))
                            {
                                string param;
                                ctx.PopString(out param);
                                if (!string.IsNullOrEmpty(param))
                                {
                                    PelroTo.Message.Params newParam = new PelroTo.Message.Params();
                                    // The parameter is split at its first '-': for "int-5", the
                                    // type part is "int" and the value part is "5". Only the first
                                    // parsed value is sent, or null if parsing produced none.
                                    int valueIndex = param.IndexOf('-');
                                    PelroTo.Message.ParseParams(ref newParam, param.Substring(valueIndex + 1), param.Substring(0, valueIndex));
                                    // DontRequireReceiver means no error is raised when no
                                    // component on the target has the method.
                                    targetObject.SendMessage(methodName, newParam.Count <= 0 ? null : newParam[0].Value, SendMessageOptions.DontRequireReceiver);
                                }
                                else
                                {
                                    targetObject.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
                                }
                            }
                        }
                    }
                    catch (System.Exception)
                    {

                    }

                    // Any exception inside the command is discarded, and the command returns kNone
                    // either way.
                    return Common.XPL.Status.kNone;
                }));

                return new KeyValuePair<string, List<Common.XPL.FunctionInfo>>("unity", cmds);
            };
        }

        void Start()
        {
        }

        void OnGUI()
        {
            Misc.DrawDebugInfo();
        }

        /// <summary>
        /// Ticks the scene manager and effect UI first, then the Client loop, then timers, crash
        /// reporting, power, log upload, memory, GC, FPS, login loading, team and daily managers,
        /// in that order each frame.
        /// </summary>
        void Update()
        {
            GameSceneManager.sharedInstance.Update(Time.deltaTime);

            ShowEffectUIController.Instance.Update(Time.time);

            // The Client loop runs only after CreateClient has built a Client.
            if (m_client != null)
            {
                m_client.MainLoop();
            }

            GameTime.Tick();

            CrashReporter.Update(Time.deltaTime);

            PowerSaver.Tick();

            LogUploader.Tick();

            MemoryUtils.Tick(Time.deltaTime);

            GCUtils.Tick(Time.deltaTime);

            Common.FPSCounter.Update();

            LoginResSyncLoadManager.Instance.Update();

            TeamManager.Instance.Update();

            Daily.DailyManager.Instance.Update();
        }

        /// <summary>
        /// Releases the singleton managers, then the Client, then the object pool and net delay;
        /// SingletonReg.DumpLeak runs last, after every release above.
        /// </summary>
        void OnDestroy()
        {
            MemoryInfoPlugin.Destroy();
            PowerSaver.Destroy();
            LogUploader.Destroy();
            BackgroundRunner.Destroy();
            HUDManager.Destroy();
            BackpackInfoManager.Destroy();
            UIManager.Destroy();
            SinglePanelMgr.Destroy();
            LoginLogic.Destroy();
            LocalVersion.Destroy();
            PanelLogicManager.Destroy();
            BackpackInfoManager.Destroy();
            UICommon.BaseTips.Destroy();
            ItemDropEffect.Destroy();
            EquipStartManager.Destroy();
            EquipResolveManager.Destroy();
            LookInfoRPAttribute.Destroy();
            Diamond.DiamondManager.Destroy();
            Guild.GuildManager.Destroy();
            Guild.GuildBattleManager.Destroy();
            Welfare.WelfareManager.Destroy();
            Shop.ShopManager.Destroy();
            Fashion.FashionManager.Destroy();
            SkillManager.Destroy();
            GameSettingData.Destroy();
            TextManager.Destroy();
            NPCShop.Destroy();
            DayNightManager.Destroy();
            GameLauncher.Destroy();
            GameNoticeData.Destroy();
            MessageBoxManager.Destroy();
            FriendsManager.Destroy();
            TeamManager.Destroy();
            HUD.HUDTextMonoBehaviour.Destroy();
            Daily.DailyManager.Destroy();
            Common.CommonHelper.FingerGesturesInitializer.Destroy();
            MissionManager.Destroy();
            CommonTools.UIBtnEffectTool.Destroy();
            SceneViewPathInfoReader.Destroy();
            EquipRefiningManager.Destroy();
            MountAndPet.MAndPManager.Destroy();
            MountAndPet.PetActivityManager.Destroy();
            TransformManager.Destroy();

            // The login loader is uninitialized through its instance before its singleton is
            // destroyed, the reverse of the Initialize call in Awake.
            LoginResSyncLoadManager.Instance.Uninitialize();
            LoginResSyncLoadManager.Destroy();

            WorldMapInfoReader.Destroy();
            UICommon.BaseButton.Destroy();
            WeaponImproveManager.Destroy();
            PetRoundBattlePanelManager.Destroy();
            ArenaPanelManager.Destroy();
            DailyActiveManager.Destroy();
            CrossServerArenaManager.Destroy();
            ResourceMakeManager.Destroy();

            if (m_client != null)
            {
                m_client.Destroy();
                m_client = null;
            }

            GameObjectPool.Destroy();
            SimpleNetDelay.Destroy();

            SingletonReg.DumpLeak();
        }

        /// <summary>
        /// The scene manager and the networker, both initialized in Awake, are uninitialized here
        /// on quit rather than in OnDestroy.
        /// </summary>
        void OnApplicationQuit()
        {
            GameSceneManager.sharedInstance.Uninitialize();
            Networker.sharedInstance.Uninitialize();
        }

        /// <summary>
        /// Builds and creates the Client only once; later calls skip creation but still force a
        /// garbage collection.
        /// </summary>
        public void CreateClient()
        {
            if (m_client == null)
            {
                m_client = new Client();
                m_client.Create();

                ResourcesUtils.PrintMemoryCache("new Client");
            }

            System.GC.Collect();
        }

        /// <summary>
        /// This and the three handlers below take a string parameter and pass it unchanged to the
        /// matching BackgroundRunner handler.
        /// </summary>
        void OnHeartbeat(string param)
        {
            BackgroundRunner.OnHeartbeat(param);
        }

        void OnAppResignActive(string param)
        {
            BackgroundRunner.OnAppResignActive(param);
        }

        void OnAppBecomeActive(string param)
        {
            BackgroundRunner.OnAppBecomeActive(param);
        }

        void OnReceiveMemoryWarning(string param)
        {
            BackgroundRunner.OnReceiveMemoryWarning(param);
        }

        /// <summary>
        /// Static so the time measured from a pause can be read when the matching resume arrives.
        /// </summary>
        static System.Diagnostics.Stopwatch _PauseTimeWatch;
        /// <summary>
        /// On pause, starts timing and stops the login heartbeat; on resume, measures how long the
        /// app was paused, resets dynamic fonts, tells the current game state and restarts the
        /// heartbeat.
        /// </summary>
        void OnApplicationPause(bool status)
        {
            Debug.Log(string.Format("OnApplicationPause: status = {0}, Time = {1}", status, System.DateTime.Now.ToString()));

            Network.Heartbeater.ChangeApplicationPause(status);

            if (status)
            {
                _PauseTimeWatch = System.Diagnostics.Stopwatch.StartNew();

                LoginLogic.StopHeartBeater();
            }
            else
            {
                // If a resume arrives with no earlier pause, a fresh stopwatch is started so the
                // measured gap is close to zero.
                if (_PauseTimeWatch == null)
                {
                    _PauseTimeWatch = System.Diagnostics.Stopwatch.StartNew();
                }

                _PauseTimeWatch.Stop();

                Common.ULogFile.sharedInstance.Log("ResetDynamicFonts");
                UILabel.ResetDynamicFonts();

                System.TimeSpan timeSpan = _PauseTimeWatch.Elapsed;
                // Converts milliseconds to seconds, for example 2500 ms becomes 2.5.
                double delta_time = ((double)timeSpan.TotalMilliseconds) / 1000.0;

                Debug.Log(string.Format("Application resume delta time: {0}", delta_time));

                // Uses the unsafe accessor with a null check so a resume before the scene manager
                // exists is skipped; only states derived from GameStateBase receive OnAppResume.
                if (GameSceneManager.sharedInstanceUnsafe != null)
                {
                    Common.GameManager.IGameScene scene = GameSceneManager.sharedInstanceUnsafe.GetCurrentTickScene();
                    if (scene != null)
                    {
                        Common.GameManager.IGameState state = scene.GetCurrentState();
                        if (state != null)
                        {
                            GameStateBase gameState = state as GameStateBase;
                            if (gameState != null)
                            {
                                Common.ULogFile.sharedInstance.Log("OnAppResume call");
                                gameState.OnAppResume((float)delta_time);
                            }
                        }
                    }
                }

                // The heartbeat restarts only after the game state has been told how long the
                // pause lasted.
                LoginLogic.ReStartHeartBeater();
            }
        }
    }

    /// <summary>
    /// Owns the Lua VM, config reloads and game-level managers, and is created through
    /// ClientProxy.CreateClient.
    /// </summary>
    public class Client
    {
        /// <summary>
        /// True when the platform has taken over the exit; the cancel button of the quit dialog
        /// sets it back to false.
        /// </summary>
        static bool __quitGameRequest = false;

        /// <summary>
        /// Starts at -1 so the first Escape press is accepted on any frame; it then holds the frame
        /// number of the last accepted press.
        /// </summary>
        int _frameCount = -1;

        public static GameLogicEnum gameLogicEnum = GameLogicEnum.Normal;

        static Client()
        {
        }

        /// <summary>
        /// Static entry point; it does nothing when the proxy has not run Awake yet.
        /// </summary>
        public static void CreateClient()
        {
            Common.ULogFile.sharedInstance.Log("Step ClientProxy:Client:CreateClient+++++ {0}", Common.Utils.GetFormatedLocalTime());
            if (ClientProxy.sharedInstance != null)
            {
                ClientProxy.sharedInstance.CreateClient();
            }
            Common.ULogFile.sharedInstance.Log("Step ClientProxy:Client:CreateClient----- {0}", Common.Utils.GetFormatedLocalTime());
        }

        /// <summary>
        /// Base modules (config, Lua VM, singletons, VFX) must exist before the game modules, and
        /// panel logic is told to enter the game only after both groups are created.
        /// </summary>
        public void Create()
        {
            _CreateBaseModules();

            _CreateBaseGameModules();
            PanelLogicManager.Instance.EnterGameCreateMsg();
        }

        /// <summary>
        /// Removes the game modules first, then the base modules, the reverse of Create.
        /// </summary>
        public void Destroy()
        {
            _DestroyBaseGameModules();

            _DestroyBaseModules();
        }

        static void _ResetGameModules()
        {
            PanelLogicManager.Instance.QuitGameDestoryMsg();
            PanelLogicManager.Instance.EnterGameCreateMsg();
        }

        static void _ReloadDatabase()
        {
            Copy.ClearData();
            Equipment.EnsureLoaded();
        }

        /// <summary>
        /// Reloads in place without recreating the Client: sound, then config, Lua VM, database and
        /// panel modules in that order, then restarts the ScriptManager on Root.node and makes sure
        /// NotifyInteraction is attached.
        /// </summary>
        public void Reset()
        {
            WorldState.firstEnterGame = true;
            UniSoundSystem.sharedInstance.Reload();

            _LoadGlobalConfig();

            _ResetLuaVM();

            _ReloadDatabase();

            _ResetGameModules();

            ScriptManager scriptcmd = UnityUtils.RequireComponent<ScriptManager>(Root.node);
            scriptcmd.ReStart();

            NotifyInteraction notifyInteraction = UnityUtils.RequireComponent<NotifyInteraction>(Root.node);
        }


        public static void ReloadLuaDatabase()
        {
            TaskGroup.CacheAll();
            Database.Guide.CacheByTrigger();
            TaskNew.CacheAllIdByGroupId();
            TaskNew.CacheAllIdByMapId();
            ShowOne.CacheContentIdByGroup();
            ShowTwo.CacheContentIdByGroup();
            MainMenu.CacheAll();
            Achievement.CalculateTotalPointAndDiamend();
        }

        /// <summary>
        /// Does nothing when LoginLogic reports the Default state or an uninitialized game scene.
        /// Otherwise it asks the platform to exit, and shows a level-500 confirm dialog only when
        /// the platform does not take over.
        /// </summary>
        public static void OnQuitGame()
        {
            if (LoginLogic.CheckIsTargetStateOrGameSceneNotInited(GameStateId.Default))
            {
                return;
            }

            UnityEngine.Debug.Log(string.Format("Call OnQuitGame Succ, GameTime:[{0}]", UnityEngine.Time.time));

            int retFunc = PlatformInterface.ExitGame();
            // A return of 1 means the platform handles the exit; for example, 0 leaves the flag
            // false and the dialog is shown.
            __quitGameRequest = retFunc == (int)QuitGameFunc.QuitWithPlatformInterface;
            UnityEngine.Debug.Log(string.Format("ExitGame Return Value {0} = {1}", retFunc, ((QuitGameFunc)retFunc)));

            if (!__quitGameRequest)
            {
                int level = 500;

                string title = TextManager.GetText_S(TextDef.TFM_QUIT_GAME);
                string mid = TextManager.GetText_S(TextDef.TFM_QUIT_GAME_MSG);
                // Confirm closes all leveled message boxes, calls Application.Quit and then the
                // Java "killProcess" call.
                UIEventListener.VoidDelegate ok = delegate(GameObject _go)
                {
                    LeveledMessageBox.CloseAllLeveledMessageBox(false);
                    UnityEngine.Application.Quit();
                    PlatformHelper.JavaCodeAccess.StaticVoidCall("killProcess", null);
                };

                string label = TextManager.GetText_S(TextDef.TFM_ACCOUNT_CLOSE_CANCEL);
                UIEventListener.VoidDelegate cancel = delegate(GameObject _go)
                {
                    __quitGameRequest = false;
                    LeveledMessageBox.CloseAllLeveledMessageBox(false);
                };

                LeveledMessageBox.Get(level, title, mid, ok, label, cancel, false, false);
            }
        }

        private static void MPrint(string info)
        {
            ResourcesUtils.PrintMemoryCache(info);
        }


        /// <summary>
        /// Shared by _CreateBaseModules and Reset, so the first load and a reload read config and
        /// image info in the same way.
        /// </summary>
        static void _LoadGlobalConfig()
        {
            ConfigManager.Reload();

            InitHelper.InitLocalCfg();
            TextureLoader.InitNpcImageInfo();
            TextureLoader.InitImageConfigInfo();
        }

        static void _CreateBaseModules()
        {
            MPrint("Client-Create");
            _LoadGlobalConfig();
            MPrint("_LoadGlobalConfig");
            _InitLuaVM();
            MPrint("InitScriptSystemBaseModule");
            UniSingleton<UGameConfig>.Create();
            UniSingleton<USCutscene>.Create();
            MPrint("Common.UniSingleton<UGameConfig>.Create");

            VFXManager.Create();

        }

        /// <summary>
        /// Closes scripts only if a ScriptManager exists, and unregisters the network Lua hooks
        /// before LuaNetProto and LuaStartup are uninitialized.
        /// </summary>
        static void _DestroyBaseModules()
        {
            VFXManager.Destroy();
            UniSingleton<UGameConfig>.Destroy();
            UniSingleton<USCutscene>.Destroy();

            var sc = ScriptManager.TryGetSharedInstance();
            if (sc != null)
                sc.CloseAllScripts();

            Networker.sharedInstance.UnregisterLuaHooks();
            LuaNetProto.Uninitialize();
            LuaStartup.Uninitialize();
        }

        /// <summary>
        /// Creates the guide, day-night, VIP and achievement managers, resets refining and model
        /// paths, caches global setup, makes sure ScriptManager and NotifyInteraction are on
        /// Root.node, and starts building the word filter asynchronously.
        /// </summary>
        static void _CreateBaseGameModules()
        {
            MPrint("PelroTo.VFXManager.Create");

            Guide.GuideManager.Create();
            MPrint("Guide.GuideManager.Instance.Initialize");
            DayNightManager.Create();

            Daily.DailyManager.Instance.InitDailyInfo();
            EquipRefiningManager.Reset();

            VipManager.Create();

            AchievementManager.Create();

            ModelPathMan.Reset();

            GlobalSetup.CacheAll();
            MPrint("GlobalSetup.CacheAll");

            ScriptManager scriptcmd = UnityUtils.RequireComponent<ScriptManager>(Root.node);

            NotifyInteraction notifyInteraction = UnityUtils.RequireComponent<NotifyInteraction>(Root.node);


            WordFilter.BuildAsync();
            MPrint("WordFilter.BuildTreeOfBlockInGame");
        }

        /// <summary>
        /// Destroys the four managers in the reverse of their creation order in
        /// _CreateBaseGameModules.
        /// </summary>
        static void _DestroyBaseGameModules()
        {
            AchievementManager.Destroy();
            VipManager.Destroy();
            DayNightManager.Destroy();
            Guide.GuideManager.Destroy();
        }

        /// <summary>
        /// Clears the database caches and closes all scripts, re-subscribes the Lua init hook,
        /// reinitializes Lua and the role calculator, re-registers network hooks and then reloads
        /// the database.
        /// </summary>
        static void _ResetLuaVM()
        {
            DBLoadedItems.ClearCache();
            DBLoadedItems.ClearCacheEx();
            var sc = ScriptManager.TryGetSharedInstance();
            if (sc != null)
                sc.CloseAllScripts();

            LuaInitHook.onLuaInit += LuaInitHookImp.DoLuaInit;

            LuaStartup.ReInitialize();

            Game.RolePropCalculator.ReInitialize();

            Networker.sharedInstance.RegisterLuaHooks();

            DBLoadedItems.EnsureLoaded();
        }

        /// <summary>
        /// The init hook is subscribed before LuaStartup.Initialize runs, and network hooks are
        /// registered right after it.
        /// </summary>
        static void _InitLuaVM()
        {
            LuaInitHook.onLuaInit += LuaInitHookImp.DoLuaInit;

            LuaStartup.Initialize();
            Networker.sharedInstance.RegisterLuaHooks();
            Game.RolePropCalculator.Initialize();

            MPrint("LuaStartup.Initialize");
        }

        /// <summary>
        /// Called from ClientProxy.Update each frame once a Client exists; it ticks networking, VFX
        /// and resources, then handles the Escape key.
        /// </summary>
        public void MainLoop()
        {
            float deltaTime = Time.deltaTime;

            Networker.sharedInstance.Update(deltaTime);
            VFXManager.Instance.Update(deltaTime);

            ResourcesManager.sharedInstance.Update(deltaTime);
            MemoryUtils.MemoryControlTick(deltaTime);
            Misc.UpdateGC();

            // The frame check lets OnQuitGame run at most once per frame.
            if (Input.GetKeyDown(KeyCode.Escape) && (_frameCount != Time.frameCount))
            {
                _frameCount = Time.frameCount;

                UnityEngine.Debug.Log(string.Format("Call OnQuitGame In MainLoop, GameTime:[{0}]", UnityEngine.Time.time));
                OnQuitGame();
            }
        }

        /// <summary>
        /// Static selector held in gameLogicEnum; Normal is 0, LocalToCross 1, CrossToLogin 2.
        /// </summary>
        public enum GameLogicEnum
        {
            Normal = 0,
            LocalToCross,
            CrossToLogin,
        }

        /// <summary>
        /// Compared with the integer returned by PlatformInterface.ExitGame.
        /// </summary>
        private enum QuitGameFunc
        {
            QuitWithOrgin = (int)0,
            QuitWithPlatformInterface = (int)1,
        }
    }

namespace Common
{
    /// <summary>
    /// Static flags read across the game; LoadMode defaults to loading from bundles.
    /// </summary>
    public class Global
    {
        public static bool DoubleSelect = true;
        public static bool NewImp = false;
        public static bool OffLineMode = false;
        public static AresResources.GAMELOADMODE LoadMode = AresResources.GAMELOADMODE.BUNDLELOAD;

    }
}
