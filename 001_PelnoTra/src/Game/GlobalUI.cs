/*
 * Keeps one shared registry of UI scene factories and caches the scenes they create. The first
 * read of sharedInstance builds the object and calls SharedInitialize, which registers a factory
 * for each scene type; each factory asks UIManager to open that scene from a resource path. Get
 * and Get<T> first look in the UIGroup chosen by GroupId at a slot index. If nothing usable is
 * there, they run the type's factory, check the result's type, and either store it in that group
 * or hand it back to UIManager for destruction. A type must be registered before Get can create
 * it, and duplicate registrations are rejected.
 */
using System;
using System.Collections.Generic;

using Common;

namespace Game
{

public class GlobalUI
{
	/// <summary>
	/// Each value below Max indexes one UIGroup, and Max sets the array length, so a new group must
	/// be declared before Max; passing Max itself to any group method throws
	/// IndexOutOfRangeException.
	/// </summary>
	public enum GroupId
	{
		Default = 0,
		Login,
		Max
	}
	
	public enum ChainId
	{
		Default = 0,
		ControlPad,
	}
	
	/// <summary>
	/// Backing field for the lazy singleton; stays null until sharedInstance is first read.
	/// </summary>
	static GlobalUI m_sharedInstance;
	
	/// <summary>
	/// One factory per scene type, filled by RegisterUI; keys are unique because RegisterUI refuses
	/// a type that is already present.
	/// </summary>
	Dictionary<Type, Func<UIScene>> m_registeredUI = new Dictionary<Type, Func<UIScene>>();
	
	/// <summary>
	/// One UIGroup per GroupId below Max, so two slots here: Default at index 0 and Login at index
	/// 1.
	/// </summary>
	UIGroup[] m_groups = new UIGroup[(int)GroupId.Max];
	
	
	/// <summary>
	/// Fills every slot up front, so the group methods can index m_groups without null checks.
	/// </summary>
	GlobalUI()
	{
		for (int i = 0; i < m_groups.Length; ++i)
		{
			m_groups[i] = new UIGroup();
		}
	}
	
	static public GlobalUI sharedInstance
	{
		get
		{
			// SharedInitialize runs right after construction, so the registrations are in place
			// before the first caller gets the instance; later reads return the same object and
			// never register again.
			if (m_sharedInstance == null)
			{
				m_sharedInstance = new GlobalUI();
				m_sharedInstance.SharedInitialize();
			}
			return m_sharedInstance;
		}
	}
	
	/// <summary>
	/// Passes playAnime through to each group in array order, Default first and then Login.
	/// </summary>
	public void CloseAll(bool playAnime = true)
	{
		for (int i = 0; i < m_groups.Length; ++i)
		{
			m_groups[i].CloseAll(playAnime);
		}
	}

	/// <summary>
	/// Forwards to each group's DestroyAll; the registered factories are kept, so scenes can be
	/// created again afterwards.
	/// </summary>
	public void DestroyAll()
	{
		for (int i = 0; i < m_groups.Length; ++i)
		{
			m_groups[i].DestroyAll();
		}
	}
	
	/// <summary>
	/// Unlike CloseAll, this always passes true for the animation flag to the group's CloseAll.
	/// </summary>
	public void CloseGroup(GroupId group = GroupId.Default)
	{
		m_groups[(int)group].CloseAll(true);
	}
	
	public void DestroyGroup(GroupId group = GroupId.Default)
	{
		m_groups[(int)group].DestroyAll();
	}
	
	/// <summary>
	/// Resolves a scene by type name: a cached instance in the group slot wins; otherwise the name
	/// must resolve through TypeHelper.TryFindType and have a registered factory, else the result
	/// is null.
	/// </summary>
	public UIScene Get(string fullTypeName, GroupId group = GroupId.Default, int index = 0)
	{
		UIScene ret = m_groups[(int)group].Get(fullTypeName, index);
		if (ret != null)
		{
			return ret;
		}
		Type type = null;
		if (!TypeHelper.TryFindType(fullTypeName, out type))
		{
			return null;
		}
		Func<UIScene> ctor = GetCtor(type);
		if (ctor == null)
		{
			return null;
		}
		ret = ctor();
		// Only an exact runtime type match is cached, so a factory that returns a subclass or
		// another type gets its scene destroyed here; the same reference is still returned, not
		// cached, and null passes through the same branch.
		if (ret != null && type == ret.GetType())
		{
			m_groups[(int)group].Add(type, ret, index);
		}
		else
		{
			Singleton<UIManager>.Instance.DestroyScene(ret, false);
			return ret;
		}
		return ret;
	}
	
	/// <summary>
	/// Try Get an already created instance.
	/// If no such instance, will return null;
	/// </summary>
	public T TryGet<T>(GroupId group = GroupId.Default, int index = 0) where T : UIScene
	{
		// Unlike Get<T>, this does not check the cached scene's gameObject or layer, and never
		// creates anything, so it only reports what the group holds.
		T ret = m_groups[(int)group].Get<T>(index);
		return ret;
	}

	
	/// <summary>
	/// A cached scene is reused only while its gameObject exists and its layer is not
	/// LayerUtils.Destroyed; otherwise a new one is built and added under typeof(T) at the same
	/// index.
	/// </summary>
	public T Get<T>(GroupId group = GroupId.Default, int index = 0) where T : UIScene
	{
		T ret = m_groups[(int)group].Get<T>(index);
		if (ret != null && ret.gameObject != null && ret.gameObject.layer != PelroTo.LayerUtils.Destroyed)
		{
			return ret;
		}
		// Looked up by typeof(T) exactly, so a factory registered under a base type is not used
		// for T.
		Func<UIScene> ctor = GetCtor(typeof(T));
		if (ctor == null)
		{
			return null;
		}
		var instance = ctor();
		// Uses an as cast, so unlike the name-based Get, a subclass of T is accepted and cached
		// under typeof(T).
		ret = instance as T;
		if (ret != null)
		{
			m_groups[(int)group].Add(typeof(T), instance, index);
		}
		else
		{
			Singleton<UIManager>.Instance.DestroyScene(instance, false);
		}
		// Null when the factory returned null or something that is not a T; in the second case
		// that object has already been passed to DestroyScene.
		return instance as T;
	}
	
	/// <summary>
	/// Returns false for a null factory or a type already registered, so the first registration for
	/// a type wins; a null type makes the dictionary lookup throw ArgumentNullException.
	/// </summary>
	public bool RegisterUI(Type type, Func<UIScene> ctor)
	{
		if (ctor == null)
		{
			return false;
		}
		Func<UIScene> c = null;
		if (m_registeredUI.TryGetValue(type, out c))
		{
			return false;
		}
		m_registeredUI.Add(type, ctor);
		return true;
	}

	public bool RegisterUI<T>(Func<T> ctor)
		where T : UIScene
	{
		if (ctor == null)
		{
			return false;
		}
		Func<UIScene> c = null;
		if (m_registeredUI.TryGetValue(typeof(T), out c))
		{
			return false;
		}
		// The lambda adapts Func<T> to the stored Func<UIScene> shape; each call runs the caller's
		// delegate again, so every cache miss builds a new scene.
		m_registeredUI.Add(typeof(T), () => ctor());
		return true;
	}
	
	/// <summary>
	/// Returns null for a type with no registration, and callers treat that as "cannot create";
	/// RegisterUI refuses null factories, so a stored value is normally non-null.
	/// </summary>
	public Func<UIScene> GetCtor(Type type)
	{
		Func<UIScene> ctor = null;
		if (m_registeredUI.TryGetValue(type, out ctor))
		{
			if (ctor != null)
			{
				return ctor;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Removes only the factory; scenes already cached in the groups stay there and Get&lt;T&gt;
	/// still returns them while they pass its checks.
	/// </summary>
	public bool UnregisterUI<T>()
	{
		return m_registeredUI.Remove(typeof(T));
	}

	/// <summary>
	/// Clears every factory but leaves the groups untouched; sharedInstance does not call
	/// SharedInitialize again, so after this Get returns null for any uncached type until it is
	/// registered again.
	/// </summary>
	public void UnregisterAll()
	{
		m_registeredUI.Clear();
	}
	
	/// <summary>
	/// Each lambda only records how to open its scene; nothing is loaded until Get runs the factory
	/// on a cache miss. OpenScene gets the resource path and three flags whose meaning is defined
	/// in UIManager. If this is called a second time, every RegisterUI returns false and nothing
	/// changes.
	/// </summary>
	public void SharedInitialize()
	{
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<MainPanel>("UI/Panel/MainPanel/MainPanel", false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<NewBadgeItemPanel>("UI/Panel/AchievementPanel/NewBadgeItemPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<AchievementPanel>("UI/Panel/AchievementPanel/AchievementPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<NewAchievementPanel>("UI/Panel/AchievementPanel/NewAchievementPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<BadgeObjectPanel>("UI/Panel/AchievementPanel/BadgeObjectPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<CharacterPanel>("UI/Panel/CharacterAttributePanel/CharacterAttribute", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<NewMission.TraceMissionPanel>("UI/Panel/MissionPanel/TraceMissionPanel", false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<NewMission.EpicTracePanel>("UI/Panel/MissionPanel/EpicTracePanel", false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<NewMission.CycleTracePanel>("UI/Panel/MissionPanel/CycleTracePanel", false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<NewMission.NewYearMissionTracePanel>("UI/Panel/MissionPanel/NewYearMissionTracePanel", false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<NewMission.NewNpcDialoguePanel>("UI/Panel/MissionPanel/NewNpcDialoguePanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<NewMission.MissionLogPanel>("UI/Panel/MissionPanel/MissionLogPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<NewMission.NpcShowOnePanel>("UI/Panel/MissionPanel/NpcShowOnePanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<NewMission.NpcShowTwoPanel>("UI/Panel/MissionPanel/NpcShowTwoPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<PelnoTra.Cutscene.Cutscenepanel>("UI/Panel/MissionPanel/Cutscenepanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<NewMission.EpicMissPanel>("UI/Panel/MissionPanel/EpicMissPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<NewMission.SkipBtnPanel>("UI/Panel/MissionPanel/SkipBtnPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<WaitingPanel>("UI/Panel/WaitingPanel/WaitingPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<SkillPanel>("UI/Panel/SkillPanel/SkillPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<NPCShopPanel>("UI/Panel/NPCShopPanel/NPCShopPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<ResExchangePanel>("UI/Panel/ResExchangePanel/ResExchangePanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<ProgressBarPanel>("UI/Panel/UIToos/ProgressBarPanel", false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<RecoverPanel>("UI/Panel/RolePackagePanel/RecoverPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<MainMenuPanel>("UI/Panel/MainMenuPanel/MainMenuPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<WorldMap>("UI/Panel/WorldMapPanle/WorldMapPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<StoragePanel>("UI/Panel/StoragePanel/StoragePanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<ImprovePanel>("UI/Panel/ImproveEquipPanel/ImproveEquipPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<MarqueePanel>("UI/Panel/UIToos/MarqueePanel", false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<CameraSetting>("UI/Panel/CameraSettingPanel/CameraSettingPanel", false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<MailPanel>("UI/Panel/MailPanel/MailPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<FixedEquipExchangePanel>("UI/Panel/FixedEquipExchange/FixedEquipExchangePanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<PartnerPanel>("UI/Panel/PartnerPanel/PartnerPanel", true, true, true));
		// CountDownPanel and GuardSkyCityPanel on the next line are opened from the same prefab
		// path but are registered and cached as separate types, so each gets its own instance.
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<CountDownPanel>("UI/Panel/DuelPanel/DuelPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<GuardSkyCityPanel>("UI/Panel/DuelPanel/DuelPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<LuckyCoinPanel>("UI/Panel/LuckyCoinPanel/LuckyCoinPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<PersonalityPanel>("UI/Panel/PersonalityPanel/PersonalityPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<DarkLandSideTipPanel>("UI/Panel/DarkLand/DarkLandSideTip", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<PetRoundBattleResultPanel>("UI/Panel/PetRoundBattleResult/PetRoundBattleResultPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<Daily.DailyPanel>("UI/Panel/CheckInPanel/CheckInPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<ResolvePanel>("UI/Panel/EquipExchange/EquipResolve", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<LogoTexAnimation>("UI/Skin/LogoTexAnimation", false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<GameSetting>("UI/Panel/GameSettingPanel/GameSettingPanel", false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<HUD.TextFollowPanel>("UI/Panel/TextFollowPanel/TextFollowPanel", false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<AutoUseItemPanel>("UI/Panel/RolePackagePanel/AutoUseItemPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<RPAttribute>("UI/Panel/CharacterAttributePanel/RemotePlayerAttribute", true, true, true));
		// The path comes from EquipTool.MakeLoginPanelPath rather than a literal, as with
		// StartGamePanel and LoginPanel below.
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<LoadingPanel>(PelnoTra.EquipTool.MakeLoginPanelPath("LoadingPanel"), false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<CopyResultPanel>("UI/Panel/Copy/CopyResultPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<CopyClearPanel>("UI/Panel/Copy/CopyClearPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<Guide.BlockedGuidePanel>("UI/Panel/Guide/BlockedGuidePanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<Guide.GuideShowPanel>("UI/Panel/Guide/GuideShowPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<Guide.NewSystemGuidePanel>("UI/Panel/Guide/NewSystemGuidePanel", true, true, true));
		// This is the only registration that passes false as the last OpenScene flag, and its path
		// starts with Default/ rather than UI/.
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<UpdatingPanel>("Default/UI/LoadingPage/UpdatingPanel", false, true, false));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<Guide.EquipmentGuidePanel>("UI/Panel/Guide/EquipmentGuidePanel", false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<StartGamePanel>(PelnoTra.EquipTool.MakeLoginPanelPath("StartGamePanel"), false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<StartGameNoticePanel>("Default/UI/LoginProccessPanel/StartGameNoticePanel", false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<NoticePanel>("UI/Panel/NoticePanel/NoticePanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<ActivationCodeInputPanel>("UI/Panel/NoticePanel/ActivationCodeInputPanel", false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<LoginPanel>(PelnoTra.EquipTool.MakeLoginPanelPath("LoginPanel"), false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<SceneViewPanel>("UI/Panel/SceneViewPanel/SceneViewPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<ItemTips>("UI/Panel/UIToos/ItemTipsPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<DescribeTips>("UI/Panel/UIToos/MiniTips", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<EquipTips>("UI/Panel/UIToos/EquipTipsPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<FashionTips>("UI/Panel/UIToos/FashionTipsPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<HelpPanel>("UI/Panel/UIToos/HelpPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<RoleLookInfo>("UI/Panel/HeadPanel/RoleLookInfo", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<EquipSelectPanel>("UI/Panel/ImproveEquipPanel/EquipSelectPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<Welfare.WelfarePanel>("UI/Panel/WelfarePanel/WelfarePanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<ManualSelectionPanel>("UI/Panel/ManualSelectionPanel/ManualSelectionPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<Treasure.TreasurePanel>("UI/Panel/Treasure/TreasurePanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<Daily.BattlePanel>("UI/Panel/Daily/BattlePanel", false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<RiftPromptPanel>("UI/Panel/Daily/RiftPromptPanel", false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<Daily.BattleRankPanel>("UI/Panel/Daily/BattleRankPanel", false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<TransformNewPanel>("UI/Panel/Transform/TransformNewPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<TransformCardPanel>("UI/Panel/Transform/TransformCardPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<GuildPVPPanel>("UI/Panel/GuildPVP/GuildPVPPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<GuildPVPShowPanel>("UI/Panel/GuildPVP/GuildPVP_BattleShow_Panel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<GuildPVPResultPanel>("UI/Panel/GuildPVP/GuildPVPResultPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<NewMission.CycleMissionPanel>("UI/Panel/MissionPanel/CycleMissionPanel", false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<ArenaChallengingPanel>("UI/Panel/ArenaPanel/ArenaChallengingPanel", false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<WeaponImprovePanel>("UI/Panel/WeaponImprovePanel/WeaponImprovePanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<ImproveFoece.ImproveForcePanel>("UI/Panel/ImprovForcePanel/ImprovForcePanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<KingAttributePanel>("UI/Panel/KingWarWorld/TheKingAttributePanel", false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<PetRoundBattlePanel>("UI/Panel/PetRoundBattlePanel/PetRoundBattlePanel", false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<EscortPanel>("UI/Panel/EscortPanel/EscortPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<ReconnectTipsPanel>("UI/Panel/ReconnectTipsPanel/ReconnectTipsPanel", false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<PlunderPanel>("UI/Panel/EscortPanel/PlunderPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<SlaveDrawPanel>("UI/Panel/SlaveDrawPanel/SlaveDrawPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<ForServantsPanel>("UI/Panel/ForServantsPanel/ForServantsPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<SelectBtnPanel>("UI/Panel/SelectBtnPanel/SelectBtnPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<DailyActivePanel>("UI/Panel/Daily/DailyActivePanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<WingPanel>("UI/Panel/wing/wing", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<CrossServerStagePanel>("UI/Panel/Daily/CrossServerStagePanel", false, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<CrossServerRankPanel>("UI/Panel/Daily/CrossServerRankPanel", true, true, true));
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<CrossServerExploitPanel>("UI/Panel/Daily/CrossServerExploitPanel", true, true, true));
		// RegisterUI return values are ignored throughout, so a type registered earlier from
		// elsewhere keeps its earlier factory without any notice.
		RegisterUI(() => Singleton<UIManager>.Instance.OpenScene<CrossServerBattleTipsPanel>("UI/Panel/Daily/CrossServerBattleTipsPanel", true, true, true));
	}
}

} // namespace Game
