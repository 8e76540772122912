/*
 * Runs the in-world phase of the game state machine and holds a few unrelated helpers. On Enter,
 * WorldState does one-time startup work the first time, takes the scene from the transition
 * argument, switches the UI to game mode and starts managers, then waits a few frames before
 * signalling scene entry. OnUpdate ticks the panels and the scene with a smoothed frame time.
 * Leave unloads the scene and trims the pools, and it does extra teardown depending on whether the
 * next state means a scene change or a logout. UGameConfig keeps editable shake, blink and
 * dying-effect curves, caching each camera curve's duration, and LuaInitHookImp starts two Lua
 * binding modules.
 */
using UnityEngine;
using PelnoTra;
using Common;
using Common.GameManager;
using Database;
using System.Collections;
using System.Collections.Generic;
using Network;
using Network.Messages;
using NewMission;

//状态机 游戏中状态
public class WorldState : GameStateBase
{
    /// <summary>
    /// Registers this state under GameStateId.World.
    /// </summary>
    public WorldState(IGameScene mgr)
        :
        base(mgr, GameStateId.World)
    {
        
    }

    /// <summary>
    /// Gates the one-time startup in Enter. It is static, so it outlives each WorldState instance,
    /// and Enter clears it before doing the work.
    /// </summary>
    public static bool firstEnterGame = true;

    PelnoTra.Scene m_scene = null;
    ControlPadPanel m_controlPad = null;
    /// <summary>
    /// Each frame's raw delta goes in and a smoothed value comes out. Enter clears it so frame
    /// times from an earlier session do not carry over.
    /// </summary>
    Common.FrameTimeSmoother m_smoother = new Common.FrameTimeSmoother();
    /// <summary>
    /// Fixed number of seconds WaitForEnterScene sleeps when lightmaps are not ready. It is reset
    /// to 2 on each wait.
    /// </summary>
    float m_maxWaitLoadingLength = 2.0f;

    public PelnoTra.Scene scene { get { return m_scene; } }

    /// <summary>
    /// Returns the scene of the current state when that state is a WorldState, or the scene still
    /// loading when it is a SceneLoadingState. Any other state, or a missing scene manager or tick
    /// scene, gives null.
    /// </summary>
    public static PelnoTra.Scene activeScene
    {
        get
        {
            
            if (GameSceneManager.sharedInstanceUnsafe != null)
            {
                var curTickScne = GameSceneManager.sharedInstanceUnsafe.GetCurrentTickScene();
                if (curTickScne != null)
                {
                    var curState = curTickScne.GetCurrentState();
                    WorldState gameWorldState = curState as WorldState;
                    if (gameWorldState != null)
                    {
                        return gameWorldState.scene;
                    }
                    else
                    {
                        SceneLoadingState loadingState = curState as SceneLoadingState;
                        if (loadingState != null)
                            return loadingState.scene;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// The state enter argument is expected to be a PelnoTra.Scene; any other type leaves m_scene
    /// null, and then OnUpdate returns false every frame and LoadTracePanel does nothing.
    /// </summary>
    public override void Enter( StateCue cue )
    {
        ResourcesUtils.PrintMemoryCache("Enter WorldState", string.Empty, null);
        // The startup runs in this order: Lua database reload, mission manager creation, loading
        // of three tables, then action pool preload. Memory snapshots are logged between the
        // steps.
        if (firstEnterGame)
        {
            firstEnterGame = false;
            Client.ReloadLuaDatabase();

            ResourcesUtils.PrintMemoryCache("InitScriptSystemExternalModule", string.Empty, null);

            MissionManager.Create();

            ResourcesUtils.PrintMemoryCache("NewMission.MissionManager.Instance.Initialize", string.Empty, null);

            //pre load
            Database.Guide.EnsureLoaded();
            Database.TaskNew.EnsureLoaded();
            Database.CopyReward.EnsureLoaded();

            PelroTo.ActionCmdController.PreloadPools();
        }
		
		object obj = cue.stateEnterArg;
        m_scene =  obj as PelnoTra.Scene;
        m_smoother.Clear();

        // UIGameMode calls LoadTracePanel, which reads m_scene, so the scene has to be assigned
        // before this call.
        UIGameMode();
        // Particle density is put back to full on each entry and again on logout.
        PelroTo.ModelInfoCache.particleDensity = 1.0f;

		TeamManager.Instance.Initialize();
        FriendsManager.Instance.Initialize();

        PanelLogicManager.Instance.Initialize();
        LoginResSyncLoadManager.Instance.ClearAllLoginAssets();

        // play fade-in-effect can only start rendering scene
        Common.Root.coro.StartCoroutine(WaitForEnterScene());
    }

    /// <summary>
    /// Sleeps the full 2 seconds when lightmaps are still loading, then waits three more ends of
    /// frame. After that it plays any loaded cutscene to the end and emits EnterScene with the map
    /// id if there is a scene.
    /// </summary>
    IEnumerator WaitForEnterScene()
    {
        m_maxWaitLoadingLength = 2.0f;
        if (false == SceneLoadingState.CheckLightMapLoadingDone())
        {
            yield return new WaitForSeconds(m_maxWaitLoadingLength);
        }

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
            
        if (USCutscene.Instance.isLoaded)
            USCutscene.Instance.PlayToEnd();

        if (m_scene != null)
            Game.Sig.scene.emit_EnterScene(m_scene.mapId);
    }

    public void UIMenuMode()
    {
        // Solid-colour clearing hides whatever earlier cameras drew while menus are shown.
        UIManager.Instance.SetCameraClearFlags(CameraClearFlags.SolidColor);
    }

    public void UIGameMode()
    {
		// Depth-only clearing keeps earlier camera output, so the 3D world shows behind the UI.
		UIManager.Instance.SetCameraClearFlags(CameraClearFlags.Depth);
        MainPanel mainPanel = SinglePanelMgr.Instance.mainPanel;
        if (mainPanel != null)
        {
            mainPanel.Touch();
        }
        HUD.TextFollowPanel hudPanel = SinglePanelMgr.Instance.hudPanel;
        hudPanel.Touch();

        LoadTracePanel();

        MissionManager.Instance.MissUI.DelayShowMissEffect();

        //_3dCamera remove Bloom Component
        Camera _3dCamera = UIManager.Instance.Camera3D;
        if (_3dCamera != null)
        {
            Bloom bloom = _3dCamera.transform.GetComponent<Bloom>();
            if (bloom != null)
            {
                GameObject.Destroy(bloom);
            }
        }
    }

    /// <summary>
    /// Three-way result: false when the next state is SceneLoading (a map change), and true when it
    /// is Login or id 0. It is null when there is no next state, when cue.state is null, when the
    /// next state is not a GameStateBase, or for any other id.
    /// </summary>
    bool? IsLogout(StateCue cue)
    {
        if (cue.nextState != null)
        {
            var thisGameState = cue.nextState as GameStateBase;
            if (thisGameState != null && cue.state != null)
            {
                if (thisGameState.GetStateId() == GameStateId.SceneLoading)
                {
                    return false;
                }
                else if (thisGameState.GetStateId() == GameStateId.Login || thisGameState.GetStateId() == 0)
                {
                    return true;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// A single delegate is cached statically and reused by every UnLocalEntity call. For local
    /// entities it only acts on pets, cancelling their local flag.
    /// </summary>
    static System.Action<ulong, PelroTo.Entity> bpu = null;
    /// <summary>
    /// Leave calls this only on logout, before the scene is unloaded, so it still sees every
    /// entity.
    /// </summary>
    void UnLocalEntity()
    {
        if (m_scene.entities != null)
        {
            bpu = bpu ?? new System.Action<ulong, PelroTo.Entity>((ulong code, PelroTo.Entity o) =>
            {
                if (o.IsLocal())
                {
                    PelnoTra.Pet pet = o as PelnoTra.Pet;
                    if (pet != null)
                        pet.CancelLocal();
                }
            });
            m_scene.entities.ForEach(bpu);
        }
    }

    public override void Leave(StateCue cue)
    {
        PanelLogicManager.Instance.Uninitialize();
        LoginLogic.StopHandleNetMsg();

        // The logout kind is worked out before any teardown and steers the scene step, the branch
        // below and the final login flag.
        bool? logout = IsLogout(cue);

        // The signal goes out before unloading, so listeners get the scene while it is intact. It
        // may be null if Enter received no scene.
        Game.Sig.scene.emit_LeaveWorldState(m_scene);

        if (m_scene != null)
        {
            if (logout == true)
            {
                UnLocalEntity();
            }
            m_scene.Unload();

            m_scene = null;
        }

        // Changing the game server line destroys the local player root here, whatever kind of
        // transition this is.
        if (Singleton<LoginLogic>.Instance.loginInfo.isChangeGSLine)
        {
            LocalPlayerRoot.Destroy();
        }

        // Pool cleanup runs before Resources.UnloadUnusedAssets, which only unloads assets that
        // nothing references any more.
        UIMenuMode();
        ModelPathMan.ResetPoolCullSettings(PelroTo.VFXManager.Instance.pool);
        ModelPathMan.ResetPoolCullSettings(PelroTo.GameAssetsLoader.pool);
        PelnoTra.Monster.materialPool.Clear();

        PelroTo.VFXManager.Instance.Sweep(false);
        PelroTo.GameAssetsLoader.Sweep(false);

        PelroTo.VFXManager.Instance.TrimUnusedPrefabPools();
        PelroTo.GameAssetsLoader.TrimUnusedPrefabPools();
        DBLoadedItems.Sweep(false);

        Resources.UnloadUnusedAssets();

        if (m_controlPad != null)
            UIManager.Instance.DestroyScene(m_controlPad, false);

        ResourcesManager.StopAllLoadingCoroutines();
        PelroTo.Path2dPool.sharedInstance.Sweep();

        ResourcesUtils.PrintMemoryCache("Leave WorldState", string.Empty, null);

        // This loop always runs once and only serves as a block that can be left early. A map
        // change breaks before the music fade, and a logout does its teardown and also skips the
        // fade. The fade only runs when the next state is something other than a map change or a
        // logout.
        while (true)
        {
            if (cue.nextState != null)
            {
                if (logout == false)
                {
                    break;
                }
                else if (logout == true)
                {
                    // Logout teardown resets rendering and panel data, destroys the player and
                    // closes every scene except the login mask. It then shuts down the feature
                    // managers and emits ExitGame last, once all of them are down.
                    PelroTo.ModelInfoCache.particleDensity = 1.0f;
                    PanelLogicManager.Instance.BackToLoginClearData();
                    LocalPlayerRoot.Destroy();
                    UIManager.Instance.CloseAllSceneButTypeOf(LoginLogic.SelectMaskPanel());
                    NewMission.MissionManager.Instance.Uninitialize();
                    AchievementManager.Instance.Uninitialize();
                    Diamond.DiamondManager.Instance.Uninitialize();
                    Guild.GuildManager.Instance.Uninitialize();
                    Guild.GuildBattleManager.Instance.Uninitialize();
                    Shop.ShopManager.Instance.Uninitialize();
                    Fashion.FashionManager.Instance.Uninitialize();
                    MountAndPet.MAndPManager.Instance.Uninitialize();
                    MountAndPet.PetActivityManager.Instance.Uninitialize();
                    Game.Sig.scene.emit_ExitGame();
                    break;
                }
            }

            UniSoundSystem.sharedInstance.FadeMusicTo(0f, 1.0f, true, true);

            break;
        }

        if (logout == true)
        {
            // Turns login asset loading back on after a logout. Enter cleared those assets when
            // the world was entered.
            LoginResSyncLoadManager.Instance.enable = true;
        }
    }

    /// <summary>
    /// Panels are ticked even without a scene. Returning false then tells the caller this state has
    /// no scene to update.
    /// </summary>
    public override bool OnUpdate( float deltaTime )
    {
        m_smoother.Add(deltaTime);
        deltaTime = m_smoother.Get();
		
        PanelLogicManager.Instance.Tick(deltaTime);

        if (m_scene != null)
            m_scene.Update(deltaTime);
        else
            return false;

        return true;
    }

    public override void OnAppResume( float dt )
    {
        Common.ULogFile.sharedInstance.Log("OnAppResume");
        // On resume with a scene, the networker is pumped twice with zero time. The scene is then
        // told how long the app was in the background and its music and ambient sound are
        // reloaded.
        if (m_scene != null)
        {
            Network.Networker.sharedInstance.Update(0.0f);
            Network.Networker.sharedInstance.Update(0.0f);  // messages should be sent here

            Common.ULogFile.sharedInstance.Log("MarkActiveFromBackground");
            m_scene.MarkActiveFromBackground(dt);
            m_scene.LoadMusicAndAmbient(true);
        }
    }

	/// <summary>
	/// Hides the mission panel on raid maps, on maps of subtype 3 or 7, and on guild PvP and
	/// dark-land maps, and shows it elsewhere or when the map id is not in the table. The escort
	/// check below runs last and can hide it again. For example, a normal map with subtype 7 ends
	/// up hidden.
	/// </summary>
	void LoadTracePanel()
	{
        if (scene == null)
        {
            return;
        }


        Database.Mapsetting map = Database.Mapsetting.Get(m_scene.mapId);
		if (map != null)
		{
			if (map.GetMapType() == Database.TMapType.MT_RAID || map.subtype == 3 || map.subtype == 7 || Database.MapUtil.MapIsGuildPVP(map) || Database.MapUtil.MapIsDarkLand(map))
			{
				MissionManager.Instance.MissUI.SetMissionPanelVisible(false);
			}
			else
			{
				MissionManager.Instance.MissUI.SetMissionPanelVisible(true);
			}
		}
		else
		{
			MissionManager.Instance.MissUI.SetMissionPanelVisible(true);
		}

        //护送皇后地图 隐藏任务 避免显示有问题
        if (map != null && map.id == EscortBuyPanel.m_EscortMapid)
        {
            MissionManager.Instance.MissUI.SetMissionPanelVisible(false);
        }
    }
}

/// <summary>
/// Unity serialises these public fields, so the initialisers are only defaults and can be
/// overridden by the values stored on the component. The 0.2 time and 1.0 power constants seed
/// several different effects.
/// </summary>
public class UGameConfig : MonoBehaviour
{
    const float Camera_DefaultShakeTime = 0.2f;
    const float Camera_DefaultShakePower = 1.0f;

    /// <summary>
    /// Default blink: starts at 1, peaks at 5 at 0.2, back to 1 by 0.5 and stays there until 1.
    /// </summary>
    public AnimationCurve m_monsterBlinkCurve = new AnimationCurve( new Keyframe(0, 1), new Keyframe(0.2f, 5), new Keyframe(0.5f, 1), new Keyframe(1, 1) );
    public float m_monsterBlinkTime = Camera_DefaultShakeTime;
    public float m_monsterBlinkPower = Camera_DefaultShakePower;
    public AnimationCurve m_monserShakeCurve = new AnimationCurve( new Keyframe(0, 0), new Keyframe(0.1f, 0.1f), new Keyframe(0.2f, 0) );
    public float m_monsterShakeTime = Camera_DefaultShakeTime;
    public float m_monsterShakePower = Camera_DefaultShakePower;
    public float m_monsterFadeInTime = 2.0f;
    public AnimationCurve m_dyingEffectCurve = new AnimationCurve( new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0) );
    public float m_dyingEffectTime = 1;
    public float m_dyingEffectPower = Camera_DefaultShakePower;
    /// <summary>
    /// All three camera curves default to one full swing: 0, up to 1, back to 0, down to -1 and
    /// back to 0 over one time unit.
    /// </summary>
    public AnimationCurve m_cameraShakeCurve0 = new AnimationCurve( new Keyframe(0f, 0f), new Keyframe(0.25f, 1f), new Keyframe(0.5f, 0f), new Keyframe(0.75f, -1f), new Keyframe(1f, 0f) );
    public AnimationCurve m_cameraShakeCurve1 = new AnimationCurve( new Keyframe(0f, 0f), new Keyframe(0.25f, 1f), new Keyframe(0.5f, 0f), new Keyframe(0.75f, -1f), new Keyframe(1f, 0f) );
    public AnimationCurve m_cameraShakeCurve2 = new AnimationCurve( new Keyframe(0  , 0f), new Keyframe(0.25f, 1f), new Keyframe(0.5f, 0f), new Keyframe(0.75f, -1f), new Keyframe(1f, 0f) );
    /// <summary>
    /// Always returns curve 0, which GetCurve also uses for unknown ids.
    /// </summary>
    public AnimationCurve m_cameraShakeCurve {get { return m_cameraShakeCurve0; } }
	public float          m_cameraShakePower = Camera_DefaultShakePower;
	public float          m_cameraShakeTime  = Camera_DefaultShakeTime;

    /// <summary>
    /// -1 means the duration has not been computed yet. On first read the getter stores the time of
    /// the curve's last key, or 0 if the curve has no keys, and later edits to the curve do not
    /// change it. For example, the default curve gives 1.
    /// </summary>
    private float         m_cameraShakeCurve0_Time = -1; 
    public  float         m_cameraShakeCurveTime{ get {
        if(m_cameraShakeCurve0_Time < 0) {
            var curve = m_cameraShakeCurve0;
            m_cameraShakeCurve0_Time = curve.length <= 0 ? 0 : curve.keys[curve.length - 1].time; 
        }
        return m_cameraShakeCurve0_Time;
    } }

    private float m_cameraShakeCurve1_Time = -1;
    private float m_cameraShakeCurve1Time
    {
        get
        {
            if (m_cameraShakeCurve1_Time < 0)
            {
                var curve = m_cameraShakeCurve1;
                m_cameraShakeCurve1_Time = curve.length <= 0 ? 0 : curve.keys[curve.length - 1].time;
            }
            return m_cameraShakeCurve1_Time;
        }
    }

    private float m_cameraShakeCurve2_Time = -1;
    private float m_cameraShakeCurve2Time
    {
        get
        {
            if (m_cameraShakeCurve2_Time < 0)
            {
                var curve = m_cameraShakeCurve2;
                m_cameraShakeCurve2_Time = curve.length <= 0 ? 0 : curve.keys[curve.length - 1].time;
            }
            return m_cameraShakeCurve2_Time;
        }
    }

    /// <summary>
    /// Ids 0 to 2 pick the matching camera curve, and any other id, negative ones included, falls
    /// back to curve 0.
    /// </summary>
    public AnimationCurve GetCurve(int id)
    {
        switch(id)
        {
            case 0:
                return m_cameraShakeCurve0;
            case 1:
                return m_cameraShakeCurve1;
            case 2:
                return m_cameraShakeCurve2;
            default:
                return m_cameraShakeCurve;
        }
    }

    /// <summary>
    /// Uses the same id mapping as GetCurve, so a curve and its duration always come from the same
    /// id.
    /// </summary>
    public float GetCurveTime(int id)
    {
        switch(id)
        {
            case 0:
                return m_cameraShakeCurveTime;
            case 1:
                return m_cameraShakeCurve1Time;
            case 2:
                return m_cameraShakeCurve2Time;
            default:
                return m_cameraShakeCurveTime;
        }
    }
}

public class LuaInitHookImp
{
    /// <summary>
    /// NGUI bindings are initialised first, then the network protocol module.
    /// </summary>
    static public void DoLuaInit(UniLua.ILuaState L)
    {
        NGUIExt.NGUIForLua.Initialize();
        Network.LuaNetProto.Initialize();
    }
}
