/*
 * Drives one map load as a game state. Enter stops network message handling and the heartbeat,
 * sweeps caches, shows the loading panel and requests the level's asset bundle. The bundle
 * callback starts the LoadWorldAsync coroutine, which loads the Unity level, starts light-map
 * loading, builds the PelnoTra.Scene, then plays a camera preview or runs the bar to full, and
 * sends U2GS_LoadedMap. A later call to ChangeStateFromLoadingToWorld hands the scene to the World
 * state. Static fields (m_loadingCtrl, m_loadingState, the light-map flags and the first-visit
 * info) are shared with static callers such as StopStep and SetfirstTimeToMap. Leave runs the
 * logout release path when the next state is Login or has id 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DayNightSwitch;
using Database;
using Common;
using PelnoTra;
using Network;
using Network.Messages;
using NewMission;
using UnityEngine;
using UniSound;
using PelroTo;

public partial class SceneLoadingState : GameStateBase
{
    /// <summary>
    /// Phase of the current load, kept in the static m_loadingState so StopStep can tell whether
    /// the level load is under way; Enter sets PreLoading, LoadWorldAsync moves it to Loading then
    /// EndLoading, and Leave and StopStep return it to DEFAULT.
    /// </summary>
    private enum LoadingState
    {
        DEFAULT = -1,

        /// <summary> 加载主场景前期（播CutScene前） </summary>
        PreLoading = 0,

        /// <summary> 加载主场景期间 </summary>
        Loading = 1,

        /// <summary> 加载主场景结束，即将进入。（如果播CutScene，用于表示CutScene之后的状态） </summary>
        EndLoading = 2
    }

    /// <summary>
    /// Enter expects this type as cue.stateEnterArg; any other argument makes the state pop itself.
    /// </summary>
    public class LoadingArgs
    {
        /// <summary>
        /// Must not be null: Enter and LoadScene read its id and level names without a check.
        /// </summary>
        public Mapsetting mapSetting = null;

        public float x;
        public float z;
        public string wayPointName = string.Empty;
    }
    
    /// <summary>
    /// Null after ChangeToWorld hands the scene to World, or after ReleaseData unloads it.
    /// </summary>
    public PelnoTra.Scene scene { get { return m_scene; } }
    private LoadingPanel m_loadingPanel;
    private LoadingArgs m_loadingArgs = null;

    public SceneLoadingState(Common.GameManager.IGameScene mgr) : base(mgr, GameStateId.SceneLoading)
    {
    }

    public override void Enter(Common.GameManager.StateCue cue)
    {
        LogToFile("Start SceneLoadingState +++");

        object stateEnterArg = cue.stateEnterArg;
        m_loadingArgs = stateEnterArg as LoadingArgs;
        // A null or wrong-typed argument pops the state before anything is stopped or swept, so
        // nothing needs undoing.
        if (m_loadingArgs == null)
        {
            gameScene.PopState(this);
            return;
        }

        // Network message handling stays stopped until LoadWorldAsync sends U2GS_LoadedMap (Leave
        // turns it on too, for a load cut short); the heartbeat stays stopped for the whole load.
        LoginLogic.StopHandleNetMsg();
        LoginLogic.StopHeartBeater();

        // Raised for the load and set back to Low in Leave.
        Application.backgroundLoadingPriority = ThreadPriority.High;   //解決資源加載等待的問題，如果資源沒有加載完成的話不會出現等待。

        // Re-arms the static stop flag; a StopStep from an earlier load leaves it false, which
        // would keep LoadScene's callback from starting the world load.
        m_loadingCtrl = true;
        m_loadingState = LoadingState.PreLoading;
        ResourcesUtils.PrintMemoryCache("Enter SceneLoadingState");

        // Caches are swept before the new level's assets are requested, so the old map's effects,
        // sounds and textures can be freed; TextureLoader is given the incoming map id.
        Singleton<VFXManager>.Instance.Sweep(false);
        GameAssetsLoader.Sweep(false);
        UniSoundBufferEx.SetGCEnabled(true);
        UniSoundBuffer.Sweep(true);
        TextureLoader.Sweep(m_loadingArgs.mapSetting.id);

        // LoadUI runs first so m_loadingPanel is set before OnUpdate and the load's callbacks use
        // it.
        LoadUI();
        LoadScene();

    }

    public override void Leave(Common.GameManager.StateCue cue)
    {
        LogToFile("Leave SceneLoadingState ---");

        m_loadingArgs = null;
        m_loadingState = LoadingState.DEFAULT;

        Application.backgroundLoadingPriority = ThreadPriority.Low;

        // A null next state or a null cue.state skips the logout check, so the loaded data stays
        // in place for the next state.
        GameStateBase nextStateBase = cue.nextState as GameStateBase;
        if (nextStateBase != null && cue.state != null)
        {
            //去主界面变返回登陆状态，需要调用退出GS接口以清除数据
            if (nextStateBase.GetStateId() == GameStateId.Login)
                OnLogout();
            else if((int)nextStateBase.GetStateId() == 0)//返回桌面时
                OnLogout();
        }

        //如果是通过选人界面进入战场，通过ReConnectGS进来的，就不会走这里了
        LoginLogic.ReHandleNetMsg();
    }

    /// <summary>
    /// Called every frame while this state is current; it only advances the loading bar and always
    /// returns true.
    /// </summary>
    public override bool OnUpdate(float deltaTime)
    {
        if (m_loadingPanel != null)
        {
            m_loadingPanel.UpdateProgressBar(deltaTime);
        }

        return true;
    }

    /// <summary>
    /// Tears down the session when loading is left for login or id 0: fades the music out, closes
    /// every scene but the mask panel, signals exit and frees the scene and cached data.
    /// </summary>
    void OnLogout()
    {
        UniSoundSystem.sharedInstance.FadeMusicTo(0, 1, true);

        Singleton<UIManager>.Instance.CloseAllSceneButTypeOf(LoginLogic.SelectMaskPanel());

        Game.Sig.scene.emit_ExitGame();
        ReleaseData();
    }

    /// <summary>
    /// Requests the level's bundle; the callback starts LoadWorldAsync on Root.coro only if no
    /// StopStep has cleared m_loadingCtrl in the meantime. Null args do nothing.
    /// </summary>
    void LoadScene()
    {
        if(m_loadingArgs != null)
        {
            ResourcesManager.sharedInstance.LoadSceneAssets(m_loadingArgs.mapSetting.GetLevelName(), AssetsUtils.m_extUnity, () =>
            {
                if (m_loadingCtrl)
                {
                    // Reset here and set again by FinishPreloadModel once the scene data has
                    // loaded.
                    m_preloadFinish = false;
                    Root.coro.StartCoroutine(LoadWorldAsync(m_loadingArgs.mapSetting.id, m_loadingArgs.mapSetting.name, m_loadingArgs.mapSetting.GetLevelName(), m_loadingArgs.mapSetting.GetPathGridSuffix(), m_loadingArgs.mapSetting.GetMapInfoSuffix()));
                }
            });
        }
    }

    /// <summary>
    /// Loads the level, its lightmaps and the scene data, plays the map preview on a first visit
    /// to a map that has one (else fills the loading bar), and tells the server the map is loaded; the server's player info
    /// then hands over to World (ChangeStateFromLoadingToWorld). A StopStep during the level load
    /// ends it there.
    /// </summary>
    IEnumerator LoadWorldAsync(int mapId, string mapName, string levelName, string pathSuffix, string mapInfoSuffix)
    {
        m_loadingState = LoadingState.Loading;
        LogToFile(string.Format("LoadWorldAsync [{0}] level {1}", mapId, levelName));

        // A null operation skips the wait, and loading goes on with the scene data.
        AsyncOperation levelLoad = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(levelName);
        if (levelLoad != null)
        {
            yield return levelLoad;
        }
        if (!m_loadingCtrl)
        {
            yield break;
        }

        // Light maps load in the background and WaitForLightAndProbs applies them later, so the
        // scene is built without waiting for them.
        LoadLightMap(levelName);

        m_scene = new PelnoTra.Scene();
        m_scene.Load(mapId, mapName, levelName, pathSuffix, mapInfoSuffix);
        // Marks preload done and lowers the bar's waiting point to 0.8; the phase then becomes
        // EndLoading, after which StopStep no longer quits to the start screen.
        FinishPreloadModel();
        m_loadingState = LoadingState.EndLoading;

        int pathCount;
        // The preview runs only when the static first-visit info marks a first visit and the map's
        // need_view is above zero; e.g. need_view 3 plays three pairs of camera paths.
        if (m_firstTimeToMapInfo != null && m_firstTimeToMapInfo.firstTimeToMap && PreSceneViewSucc(mapId, out pathCount))
        {
            // SceneView starts the preview and returns at once; the coroutine does not wait for
            // it, so U2GS_LoadedMap goes out while the preview plays.
            SceneView(Mapsetting.Get(mapId), pathCount);
        }
        else if (m_loadingPanel != null)
        {
            // No preview: the bar runs to its end, and the panel closes on entering the world.
            float needTime;
            // needTime, filled by the panel, is how long the bar takes to reach its end at high
            // speed; waiting that long lets the bar finish before the server is told.
            m_loadingPanel.SetProgressStepToPercentage(LoadingPanel.StepSpeed.HighSpeed, out needTime);
            m_loadingPanel.SetClosePanelByEnterWorld();
            yield return new WaitForSeconds(needTime);
        }

        // The load is over: messages are handled again, so the server's answer (the player) arrives.
        LoginLogic.ReHandleNetMsg();
        Networker.Instance.SendMessage(new U2GS_LoadedMap());
        LogToFile("LoadWorldAsync done, U2GS_LoadedMap sent");
    }

    void LoadUI()
    {
        // The panel is a shared singleton; when it is null the load goes on without any progress
        // UI.
        m_loadingPanel = Singleton<SinglePanelMgr>.Instance.loadingPanel;

        if(m_loadingPanel != null)
        {
            m_loadingPanel.SetProgressStepSpeed(LoadingPanel.StepSpeed.NormalSpeed);
            m_loadingPanel.SetPanelDepth(100);
            m_loadingPanel.ShowProgressBar();
            // The waiting point starts at 1.0, and FinishPreloadModel lowers it to 0.8 once the
            // scene data is loaded.
            m_loadingPanel.SetProgressWaitingPoint(1.0f);
            m_loadingPanel.SetProgressInfoAutoMatically();
            if(m_firstTimeToMapInfo != null)
            {
                // The background is chosen from the static first-visit info, which
                // SetfirstTimeToMap fills before this state is entered.
                m_loadingPanel.ChangBGByLogic(m_firstTimeToMapInfo.lastMapID, m_firstTimeToMapInfo.nextMapID, m_firstTimeToMapInfo.playerCurrentLevel);
            }
        }
    }

    /// <summary>
    /// Frees session data in a fixed order: panel and player data, then the mission and panel
    /// managers, the scene, pools and cached database items, and finally unused assets and pending
    /// loads. All steps share one try, so an exception logs a warning and skips every step after
    /// it.
    /// </summary>
    void ReleaseData()
    {
        try
        {
            Singleton<PanelLogicManager>.Instance.BackToLoginClearData();
            PelnoTra.LocalPlayerRoot.Destroy();

            MissionManager.Instance.Uninitialize();
            Singleton<PanelLogicManager>.Instance.Uninitialize();
            if (m_scene != null)
            {
                // Clearing m_scene after Unload stops a second call from unloading it again.
                m_scene.Unload();
                m_scene = null;
            }

            //清除Monster.materialPool
            PelnoTra.Monster.materialPool.Clear();

            //避免地图中有一个需要很长时间创建的特效始终占用VFXRecord造成地图之前相同的特效不会初次在场景空时早创建
            Singleton<VFXManager>.Instance.Sweep(false);
            GameAssetsLoader.Sweep(false);

            Singleton<VFXManager>.Instance.TrimUnusedPrefabPools();
            GameAssetsLoader.TrimUnusedPrefabPools();

            // 清楚技能数据
            DBLoadedItems.Sweep(false);
            Debug.LogError("Resources.UnloadUnusedAssets();");
            // Runs after the sweeps and trims above have dropped their references, so those assets
            // can count as unused.
            Resources.UnloadUnusedAssets();

            ResourcesManager.StopAllLoadingCoroutines();
            SceneViewCameraController.Destroy();

            NGUIMonoBehaviour.ClearCache();
        }
        catch (System.Exception e)
        {
            ULogFile.sharedInstance.LogWarningEx("RunningLog", "ReleaseData FAILED : " + e.ToString());
        }
    }

    /// <summary>
    /// Called once the PelnoTra.Scene has loaded.
    /// </summary>
    void FinishPreloadModel()
    {
        m_preloadFinish = true;
        if (m_loadingPanel != null)
        {
            m_loadingPanel.SetProgressWaitingPoint(0.8f);
        }
    }

    /// <summary>
    /// Static so the asset callbacks and WaitForLightAndProbs can set and read them without an
    /// instance; LoadLightMap clears both at the start of each load.
    /// </summary>
    private static bool m_lightLoadDone = false;
    private static bool m_probsLoadDone = false;
    /// <summary>
    /// True only once both flags are set, so other code can poll it to learn the light maps are in.
    /// </summary>
    public static bool CheckLightMapLoadingDone()
    {
        return m_lightLoadDone && m_probsLoadDone;
    }
    /// <summary>
    /// Polls once per frame, at end of frame, until both flags are set. It then applies the
    /// textures with the first probe set, or with null probes when the list is empty.
    /// </summary>
    IEnumerator WaitForLightAndProbs(List<Texture2D> tex, List<LightProbes> c)
    {
        while (!CheckLightMapLoadingDone())
        {
            yield return new WaitForEndOfFrame();
        }

        LightProbes lProbes = null;
        if (c != null && c.Count > 0)
        {
            lProbes = c[0];
        }
        PelnoTra.Scene.ApplyLightMap(tex, lProbes);
    }

    /// <summary>
    /// Builds paths for up to three lightmap EXRs for the current day or night period, keeps only
    /// those with an asset, and starts an async load for each. If the period has none, the other
    /// period is tried once; two empty tries set both flags and return without applying anything.
    /// </summary>
    void LoadLightMap(string name)
    {
        m_lightLoadDone = false;
        m_probsLoadDone = false;

        {
            bool isDay = Singleton<DayNightManager>.Instance.IsDay();
            // Both values come from the first IsDay answer; a switch to the other period in the
            // loop below leaves them unchanged.
            Singleton<DayNightManager>.Instance.IsDuringDay = isDay;
            // Records the opposite period as the last loaded one: Dusk for day and Night for
            // night.
            Singleton<DayNightManager>.Instance.lastLoadingType = isDay ? DayNightSwitch.TimeType.Dusk : TimeType.Night;
            List<Texture2D> lightmaps;
            List<LightProbes> lightProbes;
            int time = 0;
            // At most two passes: time counts them and isDay flips between them. E.g. a night load
            // with no nightmapFar assets but a LightmapFar-0 asset loads the day map and day sky
            // on the second pass.
            while (true)
            {
                ++time;
                ULogFile.sharedInstance.Log("find SceneRoot/sky");
                // The sky box follows the period of the current pass.
                Singleton<DayNightManager>.Instance.SetSkyBox(isDay);
                List<string> pathes = null;
                pathes = new List<string>(3);
                string dir = string.Empty;
                if (isDay)
                {
                    // Indices 0 to 2, so at most three lightmaps per period.
                    for (int i = 0; i < 3; ++i)
                    {
                        string path = string.Format("Assets/LightMaps/{0}/LightmapFar-{1}", name, i);
                        if (ResourcesUtils.ExistAsset(path, AssetsUtils.m_extExr))
                        {
                            pathes.Add(path);
                        }
                    }
                    dir = "Assets/LightMaps/" + name + "/LightProbes";
                }
                else
                {
                    for (int i = 0; i < 3; ++i)
                    {
                        string path = string.Format("Assets/LightMaps/{0}/nightmapFar-{1}", name, i);
                        if (ResourcesUtils.ExistAsset(path, AssetsUtils.m_extExr))
                        {
                            pathes.Add(path);
                        }
                    }
                    dir = "Assets/LightMaps/" + name + "/nightProbes";
                }

                int total = pathes.Count;
                lightmaps = new List<Texture2D>(total);
                lightProbes = new List<LightProbes>();
                // Probes are marked done at once and nothing here loads into lightProbes, so only
                // the lightmap loads are waited on.
                m_probsLoadDone = true;
                if (pathes.Count != 0)
                {
                    int count = 0;
                    for (int i = 0; i < total; ++i)
                    {
                        // Slots are reserved in path order so each callback writes its own index,
                        // whatever order the loads finish in.
                        lightmaps.Add(null);
                        uint loaderId = 0;
                        if (ResourcesUtils.ExistAsset(pathes[i], AssetsUtils.m_extExr))
                        {
                            // Copy of i for the callback; the closure would otherwise see the
                            // shared loop variable's final value.
                            int curIndex = i;
                            ResourcesManager.sharedInstance.AsyncLoadAsset(pathes[i], AssetsUtils.m_extExr, out loaderId,
                                (obj, bundle) =>
                                {
                                    var tex = obj as Texture2D;
                                    lightmaps[curIndex] = tex;
                                    // count is shared by all callbacks, and the load that brings
                                    // it to total sets the done flag. E.g. with two paths, the
                                    // first callback makes count 1 and the second makes it 2 and
                                    // sets the flag.
                                    if (++count == total)
                                        m_lightLoadDone = true;
                                }, null, true,
                                AresResources.ClassesType.LIGHTMAP);
                        }
                        else
                        {
                            // A path whose asset no longer exists counts as done and its slot
                            // stays null, so the flag is still set.
                            count += 1;
                            if (count == total)
                                m_lightLoadDone = true;
                        }
                    }
                    // Any found path ends the loop, whether or not its load has finished.
                    break;
                }
                // A second empty pass leaves nothing to wait for, so both flags are set and no
                // coroutine starts.
                if (time >= 2)
                {
                    m_lightLoadDone = true;
                    m_probsLoadDone = true;
                    return;
                }
                isDay = !isDay;
            }

            // Runs on the shared Root.coro runner, so StopStep's StopAllCoroutines also cancels
            // it.
            Root.coro.StartCoroutine(WaitForLightAndProbs(lightmaps, lightProbes));
        }
    }

    /// <summary>
    /// First-visit data, read by LoadUI to pick the background and by LoadWorldAsync to choose the
    /// preview.
    /// </summary>
    class FirstTimeToMap
    {
        public bool firstTimeToMap = false;
        public int lastMapID = 0;
        public int nextMapID = 0;
        public int playerCurrentLevel = 0;
    }

    /// <summary>
    /// Static, so SetfirstTimeToMap can fill it before this state is entered; its values carry into
    /// every later load until set again.
    /// </summary>
    static private FirstTimeToMap m_firstTimeToMapInfo = new FirstTimeToMap();
    private bool m_preloadFinish;
    private static LoadingState m_loadingState = LoadingState.DEFAULT;
    /// <summary>
    /// Static and cleared by StopStep; Enter sets it back to true.
    /// </summary>
    private static bool m_loadingCtrl = true;
    /// <summary>
    /// True from the preview's start callback until its finish callback.
    /// </summary>
    private bool m_stopStepForSceneView = false;  //试播场景中途终止标志

    private const float m_changeDeltaTime = 15f;
    private const float m_lightMapLoadingLimitTime = 3f;

    private PelnoTra.Scene m_scene = null; 
    /// <summary>
    /// Takes the last map id from mainScene and the level from the local player's Level property (0
    /// when the player or its props are null), and asks GameSettingData whether nextID is a first
    /// visit. A null mainScene leaves the old info untouched.
    /// </summary>
    public static void SetfirstTimeToMap(PelnoTra.Scene mainScene, int nextID)
    {
        if (mainScene != null)
        {
            int playerLevel = 0;
            LocalPlayer localPlayer = mainScene.GetLocalPlayer();
            if(localPlayer != null && localPlayer.props != null)
            {
                playerLevel = localPlayer.props.GetBaseProp<int>(RolebaseAttribute.Level);
            }
            SetfirstTimeToMap(Singleton<GameSettingData>.Instance.IsFirstEnterMapInfo(nextID), mainScene.mapId, nextID, playerLevel);
        }
    } 
    

    /// <summary>
    /// Overwrites all four fields together; omitted ids and level become 0.
    /// </summary>
    public static void SetfirstTimeToMap(bool isFirstToMap, int lastID = 0, int nextID = 0, int playerLevel = 0)
    {
        if(m_firstTimeToMapInfo == null)
        {
            m_firstTimeToMapInfo = new FirstTimeToMap();
        }

        if(m_firstTimeToMapInfo != null)
        {
            m_firstTimeToMapInfo.firstTimeToMap = isFirstToMap;
            m_firstTimeToMapInfo.lastMapID = lastID;
            m_firstTimeToMapInfo.nextMapID = nextID;
            m_firstTimeToMapInfo.playerCurrentLevel = playerLevel;
        }
    }

    /// <summary>
    /// Returns true with pathCount = need_view when the map exists and need_view is above zero;
    /// otherwise it returns false with pathCount 0.
    /// </summary>
    private bool PreSceneViewSucc(int id, out int pathCount)
    {
        Mapsetting map = Mapsetting.Get(id);
        if(map != null && map.need_view > 0)
        {
            pathCount = map.need_view;
            return true;
        }

        pathCount = 0;
        return false;
    }

    /// <summary>
    /// Looks up the map and plays the preview only when need_view is above zero.
    /// </summary>
    private void SceneView(int id)
    {
        Mapsetting map = Mapsetting.Get(id);
        if (map != null && map.need_view > 0)
        {
            SceneView(map, map.need_view);
        }
    }

    /// <summary>
    /// Builds move and view path names from the map name, the controller's path-name parts and a
    /// 1-based index; e.g. pathCount 2 gives two of each, ending in 1 and 2. Swaps the normal
    /// camera control for the preview controller and gives it four callbacks: start, finish,
    /// arrival at the spawn point and leaving it.
    /// </summary>
    private void SceneView(Mapsetting map, int pathCount)
    {
        if(map == null)
        {
            return;
        }
        List<string> movePath = new List<string>();
        List<string> viewPath = new List<string>();
        for (int j = 1; j <= pathCount; ++j)
        {
            movePath.Add(map.name + SceneViewCameraController.cameraMovePathName + j.ToString());
            viewPath.Add(map.name + SceneViewCameraController.cameraViewPathName + j.ToString());
        }

        CameraControl cameraControl = PelnoTra.Scene.GetCameraControl();
        if (cameraControl != null)
        {
            Camera mainCamera = cameraControl.GetComponentInChildren<Camera>();
            SceneViewCameraController sceneViewCameraController = Common.UnityUtils.RequireComponent<SceneViewCameraController>(cameraControl.gameObject);
            if (sceneViewCameraController != null)
            {
                // Only one of the two camera controllers is active at a time; the finish callback
                // swaps them back.
                cameraControl.enabled = false;
                sceneViewCameraController.enabled = true;
                sceneViewCameraController.InitSceneViewCameraControllerPrefab(movePath, viewPath, () =>
                {
                    m_stopStepForSceneView = true;

                    /// 试播场景第一次渐黑
                    if (mainCamera != null)
                    {
                        Blink blink = Blink.Get(mainCamera, Blink.BlinkType.Once);
                        if (blink != null)
                        {
                            blink.StartBlink(0.5f, 0.0f, Blink.BlinkTransType.Hide_To_Show);
                        }
                    }

                    // The UI cameras stay off during the preview and are turned back on in the
                    // finish callback.
                    Singleton<UIManager>.Instance.camera.enabled = false;
                    Singleton<UIManager>.Instance.Camera3D.enabled = false;

                    Singleton<UIManager>.Instance.HideAllExclude(new string[]
                    {
                    "SceneViewPanel"
                    });

                    PanelTool.ShowSceneViewPanel((go) =>
                    {
                        // The panel's callback lets the player cut the preview short.
                        sceneViewCameraController.StopViewCamera();
                    }, map.desc);
                }, () =>
                {
                    /// 试播场景完毕
                    m_stopStepForSceneView = false;

                    // ShowUIAfterEnterWorld undoes the HideAllExclude above once the world is
                    // entered, then unsubscribes itself.
                    Game.Sig.scene.slot_EnterScene += ShowUIAfterEnterWorld;
                    PanelTool.CloseSceneViewPanel();

                    if(m_loadingPanel != null)
                    {
                        m_loadingPanel.SetClosePanelByEnterWorld();
                        // Sets the bar to full, as the no-preview path in LoadWorldAsync does with
                        // its own step.
                        m_loadingPanel.SetProgressCurrentPoint(1);
                    }

                    /// 试播场景第二次渐亮
                    Blink blink;
                    if (mainCamera != null)
                    {
                        blink = Blink.Get(mainCamera, Blink.BlinkType.Once);
                        if (blink != null)
                        {
                            blink.StartBlink(1.0f, 0.0f, Blink.BlinkTransType.Hide_To_Show);
                            // The UI cameras come back when the blink switches, not at once;
                            // without a camera they are turned on directly in the branch below.
                            blink.switchedFunc += delegate ()
                            {
                                Singleton<UIManager>.Instance.camera.enabled = true;
                                Singleton<UIManager>.Instance.SetCameraClearFlags(CameraClearFlags.Depth);
                                Singleton<UIManager>.Instance.Camera3D.enabled = true;
                            };
                        }
                    }
                    else
                    {
                        Singleton<UIManager>.Instance.camera.enabled = true;
                        Singleton<UIManager>.Instance.SetCameraClearFlags(CameraClearFlags.Depth);
                        Singleton<UIManager>.Instance.Camera3D.enabled = true;
                    }

                    sceneViewCameraController.enabled = false;
                    cameraControl.enabled = true;
                    float yaw = 0.0f;
                    float pitch = 0.0f;
                    Mapsetting ms = map;
                    if (ms != null)
                    {
                        yaw = ms.cam_yaw;
                        pitch = ms.cam_pitch;
                    }
                    // Restores the map's configured pitch and yaw, or 0 and 0 when map is null.
                    cameraControl.InitialFromConfig(pitch, yaw);
                }, (deltaTime) =>
                {
                    /// 到达出生点渐黑
                    if (mainCamera != null)
                    {
                        Blink blink = Blink.Get(mainCamera, Blink.BlinkType.Once);
                        if (blink != null)
                        {
                            blink.StartBlink(0.5f, 0.0f, Blink.BlinkTransType.Hide_To_Show);
                            blink.switchedFunc += delegate ()
                            {
                                Blink keepSwitch = Blink.Get(mainCamera, Blink.BlinkType.Keep);
                                if (keepSwitch != null)
                                {
                                    // Timing scales with the controller's deltaTime: e.g. 5 gives
                                    // 5 × 0.3 = 1.5 and 5 × 0.7 − 0.5 = 3.0.
                                    keepSwitch.StartBlink(deltaTime * 0.3f, deltaTime * 0.7f - 0.5f, Blink.BlinkTransType.Show_To_hide);
                                }
                            };
                        }
                    }
                }, (deltaTime) =>
                {
                    /// 从出生点渐亮
                    if (mainCamera != null)
                    {
                        Blink blink = Blink.Get(mainCamera, Blink.BlinkType.Once);
                        if (blink != null)
                        {
                            blink.StartBlink(0.5f, 0.0f, Blink.BlinkTransType.Hide_To_Show);
                        }
                    }
                });

                // Started only after all four callbacks are set.
                sceneViewCameraController.StartPlay();
            }
        }
    }



    /// <summary>
    /// One-shot handler: it removes itself first so later scene entries don't show all UI again.
    /// </summary>
    private static void ShowUIAfterEnterWorld(int mapid)
    {
        Game.Sig.scene.slot_EnterScene -= ShowUIAfterEnterWorld;
        Singleton<UIManager>.Instance.ShowAll();
    }

    /// <summary>
    /// World receives the scene and takes this state's place (PushSelf). Clearing m_scene keeps
    /// ReleaseData on this state from unloading a scene it no longer owns.
    /// </summary>
    public void ChangeToWorld()
    {
        LogToFile("ChangeToState [GameStateId.World]");
        gameScene.ChangeToState(GameStateId.World, m_scene, Common.GameManager.ReservedAction.PushSelf);
        m_scene = null;   //移交主角数据对象的所有权到下一个状态，这一帧不再操作m_scene了
    }

    /// <summary>
    /// Hands off only when the current state of the ticking scene is a SceneLoadingState; otherwise
    /// it does nothing.
    /// </summary>
    static public void ChangeStateFromLoadingToWorld()
    {
        Common.GameManager.IGameScene gameScene = GameSceneManager.sharedInstance.GetCurrentTickScene();
        if (gameScene != null)
        {
            GameStateBase stateBase = gameScene.GetCurrentState() as GameStateBase;
            if (stateBase != null && stateBase.GetStateId() == GameStateId.SceneLoading && stateBase is SceneLoadingState)
            {
                SceneLoadingState broadcastPanel = stateBase as SceneLoadingState;
                if (broadcastPanel != null)
                {
                    broadcastPanel.ChangeToWorld();
                }
            }
        }
    }

    /// <summary>
    /// Clears m_loadingCtrl in every phase, so a pending bundle callback will not start the world
    /// load. Only in the Loading phase does it also stop every Root.coro coroutine and quit to the
    /// start screen, passing needUpdate on.
    /// </summary>
    static public void StopStep(object needUpdate = null)
    {
        m_loadingCtrl = false;
        if (m_loadingState == LoadingState.Loading)
        {
            m_loadingState = LoadingState.DEFAULT;
            Root.coro.StopAllCoroutines();
            LoginLogic.QuitToStartGame(needUpdate);
        }
    }

    /// <summary>
    /// One-shot slot_EnterScene handler: resets film quality for the map, unsubscribes itself and
    /// runs the daily online check.
    /// </summary>
    public static void SetFirstEnterScene(int mapid)
    {
        GameSetting.ResetFilmQuality(mapid);

        Game.Sig.scene.slot_EnterScene -= SetFirstEnterScene;
        Singleton<GameSettingData>.Instance.CheckDailyOnline(mapid);
    }

    #region LogToFile

    /// <summary>
    /// Writes to the RunningLog channel with a "SceneLoading." prefix.
    /// </summary>
    static void LogToFile(string msg)
    {
        ULogFile.sharedInstance.LogEx("RunningLog", string.Format("SceneLoading. {0} ", msg));
    }

    #endregion
}
