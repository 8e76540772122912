/*
 * Drives the head-up display above game entities: name bars, titles, HP bars, marks, dark-land and
 * limited-title widgets, and floating combat text. Every setter follows the same path. It resolves
 * the entity's HUDTargetType from its runtime class. It checks the per-type show-flag masks and
 * the per-type deactivation info. It then fetches the entity's EntryGens from the HUDPlayer
 * returned by JS and calls the matching EntryGens setter. Initialize must run first: until it
 * does, the deactivation dictionary is empty and every CheckComponentCanShowInHUD call returns
 * false. Static scratch fields carry a computed target type from one call to the next call in the
 * same method.
 */
#define Use_HUDTextMonoBehaviour

using UnityEngine;
using System.Collections.Generic;
using Common.CommonHelper;
using static Common.CommonHelper.ContainerUtils;

namespace HUD
{
    public class HUDTextMonoBehaviour : Singleton<HUDTextMonoBehaviour>
    {
        /// <summary>
        /// Exposed only through the read-only showStateBar and showTargetName properties; nothing
        /// in this class assigns them after this initializer.
        /// </summary>
        private static bool ms_showStateBar = true;
        private static bool ms_showTargetName = true;

        /// <summary>
        /// Vertical world-space offset added to floating combat text. The m_uiCamera getter
        /// overwrites it with the UI root's x scale times 24 whenever it fetches the UI camera,
        /// e.g. a root scale of 0.0025 gives 0.06.
        /// </summary>
        public static float adjustHUD_UIPos = 0.0666664839f;

        /// <summary>
        /// Sprite size handed to the dark-land mark by RefreshDarkLandInfo.
        /// </summary>
        private static Vector2 ms_size_sprite = new Vector2(45f, 45f);

        /// <summary>
        /// Size handed to every EntryGens.SetLimiteTitle call.
        /// </summary>
        private static Vector2 _limiteTitleSize = new Vector2(200f, 50f);

        /// <summary>
        /// Field initializer, so the atlas is read once when the singleton instance is constructed
        /// and is not refreshed if UIResourPath.numberAtlas changes later.
        /// </summary>
        public UIAtlas numberAtlas = UIResourPath.numberAtlas;

        #region 排序相关

        /// <summary>
        /// Base NGUI panel depth for HUD entries; SetPanelDepth subtracts a screen-height term from
        /// it.
        /// </summary>
        private const int _HUD_uiPanelMinDepth = -30000;

        /// <summary>
        /// Multiplier for the projected y in SetPanelDepth; a y step of 0.1 moves the depth by
        /// 1250.
        /// </summary>
        private const int _HUD_depthCaculator = 12500;

        #endregion

        #region 延迟初始化数据相关

        private static bool ms_cameraInfoDelegated = false;

        /// <summary>
        /// Static, so one per-frame camera cache is shared by every caller; built lazily in the
        /// cameraInfo getter.
        /// </summary>
        private static CacheDataByFrame<HUDCameraInfo> ms_cacheCameraInfo = null;

        /// <summary>
        /// Static guard so OnSceneChanged is subscribed at most once, however many times Initialize
        /// runs, and unsubscribed only while subscribed.
        /// </summary>
        private static bool ms_delegated = false;

        private Camera mainCamera;

        private Camera uiCamera;

        /// <summary>
        /// Lazily fetched from the active scene. While no scene is active it stays null and the
        /// lookup is retried on every access. Unity's overloaded == also treats a destroyed camera
        /// as null, so a destroyed camera is fetched again.
        /// </summary>
        public Camera m_mainCamera
        {
            get
            {
                if (mainCamera == null)
                {
                    var scene = WorldState.activeScene;
                    if (scene != null)
                    {
                        mainCamera = scene.camera;
                    }
                }
                return mainCamera;
            }
        }

        public Camera m_uiCamera
        {
            get
            {
                if (uiCamera == null)
                {
                    // The UI camera and the text offset are refreshed together, so adjustHUD_UIPos
                    // only tracks the UI root scale when this lookup runs (first access, or after
                    // the cached camera became null or destroyed).
                    uiCamera = Singleton<Common.UIManager>.Instance.camera;
                    adjustHUD_UIPos = Singleton<Common.UIManager>.Instance.root.transform.localScale.x * 24;
                }
                return uiCamera;
            }
        }

        public static bool showStateBar
        {
            get
            {
                return ms_showStateBar;
            }
        }

        public static bool showTargetName
        {
            get
            {
                return ms_showTargetName;
            }
        }

        /// <summary>
        /// Backing field for JS; filled from the HUD panel on first read, and replaceable through
        /// the setter.
        /// </summary>
        private HUDPlayer m_JS;

        public HUDPlayer JS
        {
            get
            {
                // A null result is not cached as a miss, so every read retries the panel until it
                // yields a HUDPlayer.
                if (m_JS == null)
                {
                    m_JS = Singleton<SinglePanelMgr>.Instance.hudPanel.m_JS;
                }
                return m_JS;
            }
            set
            {
                m_JS = value;
            }
        }

        public static HUDCameraInfo cameraInfo
        {
            get
            {
                // 根据帧缓存
                if (ms_cacheCameraInfo == null)
                {
                    // The cache is built once with HUDCameraInfo's create and update callbacks
                    // and, being static, is kept for as long as the class is loaded.
                    ms_cacheCameraInfo = new CacheDataByFrame<HUDCameraInfo>(HUDCameraInfo.CreateCameraInfo, HUDCameraInfo.UpdateHUDCameraInfo);
                }
                // Every caller goes through this getter, including OnSceneChanged and
                // AddHudArrayText, so they all share the same cached instance.
                return ms_cacheCameraInfo.GetCacheData_SetMethod();
            }
        }

        #endregion

        /// <summary>
        /// Cached display form of the selected login server name; cleared by UninitializeData.
        /// </summary>
        private string ms_serverName = string.Empty;
        public string serverName
        {
            get
            {
                // Only an empty cache triggers a parse. If login info is missing, the empty string
                // is returned and the parse is retried on the next read.
                if (string.IsNullOrEmpty(ms_serverName))
                {
                    var loginInfo = Singleton<LoginLogic>.Instance.loginInfo;
                    if (loginInfo != null && loginInfo.selectedLSInfo != null)
                    {
                        ms_serverName = Database.ServerStrings.ParseNotice(loginInfo.selectedLSInfo.name);
                    }
                }
                return ms_serverName;
            }
        }

        public void UninitializeData()
        {
            // Forces the next serverName read to parse the login server name again.
            ms_serverName = string.Empty;
        }

        #region 初始化

        /// <summary>
        /// Order of setup: subscribe to scene entry once, build the flag-value arrays, then fill
        /// the name-bar and blood-bar defaults. Both of those fills only populate empty
        /// dictionaries, so custom flags survive. Last, rebuild the deactivation dictionary, which
        /// always clears and replaces its contents.
        /// </summary>
        public override void Initialize()
        {
            if (ms_delegated == false)
            {
                ms_delegated = true;
                Game.Sig.scene.slot_EnterScene += OnSceneChanged;
            }
            CheckInitShowFlags();
            ReInitNameBarTargetType(false);
            CheckInitBloodBarTargetType();
            // 重新初始化Gens激活函数列表
            ReInitHUDTargetTypeDict();
        }

        /// <summary>
        /// Only detaches the scene handler; flag dictionaries, deactivation info and cached cameras
        /// stay as they are.
        /// </summary>
        public override void Uninitialize()
        {
            if (ms_delegated)
            {
                ms_delegated = false;
                Game.Sig.scene.slot_EnterScene -= OnSceneChanged;
            }
        }

        /// <summary>
        /// The map id is ignored; any scene entry re-initializes the shared camera info. Reading
        /// cameraInfo here creates the cache if nothing has touched it yet.
        /// </summary>
        static void OnSceneChanged(int mapid)
        {
            var cacheCamInfo = cameraInfo;
            if (cacheCamInfo != null)
            {
                cacheCamInfo.Init();
            }
        }

        #endregion

        #region 数据更新

        /// <summary>
        /// Static scratch state for SetHeadText; all four are reset at the start of each Character
        /// rebuild and read later in the same call.
        /// </summary>
        private static string _text = string.Empty;
        /// <summary>
        /// Also read by CheckNameBarShowFlag_HUD, which therefore depends on SetHeadText having set
        /// it beforehand.
        /// </summary>
        private static HUDTargetType _curNameBarTargetType = HUDTargetType.DEFAULT;
        private static string _guildName = string.Empty;
        private static bool _markIsBoss = false;
        /// <summary>
        /// Returns false without touching the camera info when either argument is null; otherwise
        /// the EntryGens result is returned and may update cameraInfo through the ref.
        /// </summary>
        public bool UpdateHandlePos(ref HUDCameraInfo cameraInfo, EntryGens gens, PelroTo.Entity targetEntity)
        {
            if (gens == null || targetEntity == null)
            {
                return false;
            }
            return gens.UpdateHandlePos(ref cameraInfo, targetEntity);
        }

        /// <summary>
        /// No null check: gens must not be null.
        /// </summary>
        public void UpdateCurve(EntryGens gens)
        {
            gens.UpdateCurve();
        }
        #endregion

        #region 飘血 飘字

        /// <summary>
        /// Reused output buffer for the projected position of floating text. It is reset before
        /// each projection so a value from an earlier message is never reused.
        /// </summary>
        Vector3 targetViewPos = HUDHelper.HUD_Impossible_Position;// 自飘替换UpdateHandlePos计算的3D场景坐标

        /// <summary>
        /// Adds one floating combat message above an entity and returns it, or null when the entity
        /// is null, no HUDPlayer exists, the HUD object is inactive, or no entry or message could
        /// be produced.
        /// </summary>
        public Entry_CombatMsg AddHudArrayText(PelroTo.Entity entity, string str, HUDHelper.HUDColorType colorType, float delayTime, uint attResults, CombatMsgDir combatMsgDir)
        {
            var jsObj = JS;
            if (entity == null || jsObj == null || jsObj.gameObject.activeInHierarchy == false)
            {
                return null;
            }
            // Same lookup that GetEntryGen uses with forceCheck true, but the deactivation info is
            // not copied onto the entry here.
            var entityGens = JS.TryGetValueSpecial(entity.code);
            if (entityGens != null)
            {
                targetViewPos = HUDHelper.HUD_Impossible_Position;
                var msgObj = entityGens.AddCombatMsg(str, HUDHelper.HUDColor(colorType), delayTime, attResults, combatMsgDir);
                if (msgObj != null)
                {
                    Vector3 topPosition = Vector3.zero;
                    Vector2 projectPosition = Vector2.zero;
                    // If the model top cannot be found, the message is still returned, but its
                    // transform is left where EntryGens placed it.
                    if (HUDHelper.GetModelTopPos(entity, ref topPosition))
                    {
                        var cacheCamInfo = cameraInfo;
                        HUDHelper.WorldPosToHudPos(ref cacheCamInfo, ref topPosition, ref targetViewPos, ref projectPosition);
                        if (msgObj.m_tranTarget != null)
                        {
                            // Lifts the text by the UI-scale-derived offset before placing it at
                            // the projected point.
                            targetViewPos.y += adjustHUD_UIPos;
                            msgObj.m_tranTarget.transform.position = targetViewPos;
                        }
                    }
                    return msgObj;
                }
            }
            return null;
        }
        #endregion

        #region 模型头顶显示 设置数据

        /// <summary>
        /// Applied only when the entity's target type allows PLAYER_PKMARK. The type chosen by that
        /// check is then used for the entry lookup with forceCheck true.
        /// </summary>
        public void SetPKMode(PelroTo.Entity entity, PelnoTra.PKFlag pkMode)
        {
            if (entity == null)
            {
                return;
            }
            if (CheckComponentCanShowInHUD(entity, EntryGens.SetHUDActiveType.PLAYER_PKMARK, out _tempHUDTargetType))
            {
                var gens = GetEntryGen(entity.code, _tempHUDTargetType, true);
                if (gens != null)
                {
                    gens.SetPKMode(pkMode);
                }
            }
        }

        /// <summary>
        /// Same permission and lookup path as SetPKMode, but for the PK-protected flag; defaults to
        /// false.
        /// </summary>
        public void SetPKProtected(PelroTo.Entity entity, bool isProtected = false)
        {
            if (entity == null)
            {
                return;
            }
            if (CheckComponentCanShowInHUD(entity, EntryGens.SetHUDActiveType.PLAYER_PKMARK, out _tempHUDTargetType))
            {
                var gens = GetEntryGen(entity.code, _tempHUDTargetType, true);
                if (gens != null)
                {
                    gens.SetPKProtected(isProtected);
                }
            }
        }

        /// <summary>
        /// Rebuilds the name-bar text for any Character from its props and database rows. It then
        /// decides visibility and pushes text, title, boss mark and monster mark to the entity's
        /// entry. Non-Character entities, null props and unsupported Character kinds return without
        /// changing the HUD.
        /// </summary>
        public void SetHeadText(
            PelroTo.Entity entity,
            HUDSubComponentShowMethod showMethod = HUDSubComponentShowMethod.ControlBySystemSetting
            )
        {
            if (entity == null)
            {
                return;
            }
            var ch = entity as PelnoTra.Character;
            if (ch != null)
            {
                var prop = ch.props;
                if (prop == null)
                {
                    return;
                }
                // Clears the static scratch values left by the previous call before this entity's
                // text is assembled.
                _text = string.Empty;
                _curNameBarTargetType = HUDTargetType.DEFAULT;
                _guildName = string.Empty;
                _markIsBoss = false;
                // Character 类型
                if (ch is PelnoTra.Monster)
                {
                    _curNameBarTargetType = HUDTargetType.MonsterBar;
                    var md = Database.Monster.Get((int)prop.id);
                    if (md != null)
                    {
                        // A database MonsterType of 1 turns on the boss mark. The name is only
                        // read when the database row exists, so a missing row leaves the text
                        // empty.
                        if (md.MonsterType == 1)
                        {
                            _markIsBoss = true;
                        }
                        _text = prop.GetBaseProp<string>(RolebaseAttribute.Name);
                    }
                }
                else if (ch is PelnoTra.Player)
                {
                    // Only in cross-server battle mode does _text get a server name here; in other
                    // modes it stays empty and the plain name is chosen below.
                    if (ch is PelnoTra.RemotePlayer)
                    {
                        _curNameBarTargetType = HUDTargetType.RemotePlayerBar;
                        // A remote player's server name comes from its own props, while the local
                        // player's comes from the login info through serverName.
                        if (HUDPlayer.ms_hudShowType == HUDShowType.CrossServerBattle)
                        {
                            _text = prop.GetBaseProp<string>(RolebaseAttribute.ServerName);
                            if (string.IsNullOrEmpty(_text))
                            {
                                // 新增服名为空提示
                                _text = Locale.TextManager.GetText_S(Locale.TextDef.UI_CROSS_SERVER_BATTLE_NO_SELF_SERVER_NAME);
                            }
                        }
                    }
                    else if (ch is PelnoTra.LocalPlayer)
                    {
                        _curNameBarTargetType = HUDTargetType.LocalPlayerBar;
                        if (HUDPlayer.ms_hudShowType == HUDShowType.CrossServerBattle)
                        {
                            _text = serverName;
                            if (string.IsNullOrEmpty(_text))
                            {
                                // 新增服名为空提示
                                _text = Locale.TextManager.GetText_S(Locale.TextDef.UI_CROSS_SERVER_BATTLE_NO_SELF_SERVER_NAME);
                            }
                        }
                    }
                    // A non-empty _text here means a server name was set. It becomes camp text,
                    // bracketed server, then name, e.g. server S1 and name Bob with a non-battle
                    // camp give "[S1]Bob".
                    if (string.IsNullOrEmpty(_text))
                    {
                        _text = prop.GetBaseProp<string>(RolebaseAttribute.Name);
                    }
                    else
                    {
                        _text = string.Format("{0}[{1}]{2}", GetCampDesc(prop.GetBaseProp<int>(RolebaseAttribute.Camp)), _text, prop.GetBaseProp<string>(RolebaseAttribute.Name));
                    }
                    // The guild name is only collected for players; it is coloured and prefixed
                    // after the type-specific branches.
                    _guildName = ch.props.GetBaseProp<string>(RolebaseAttribute.GuildName);

                    // Every player head-text rebuild also refreshes the dark-land mark, which
                    // shows only in dark-land mode.
                    RefreshDarkLandInfo(ch);
                }
                else if (ch is PelnoTra.Pet)
                {
                    _curNameBarTargetType = HUDTargetType.PetBar;
                    // 设置宠物名字
                    var pet = ch as PelnoTra.Pet;
                    if (pet != null)
                    {
                        // A mounted or sleeping pet returns before any HUD call, so its current
                        // bar stays as it was.
                        if (pet.mounted || pet.isSleep)
                        {
                            return;
                        }
                        var md = Database.Pet.Get((int)prop.id);
                        // The database name is the fallback. When the host is known, it is
                        // replaced by the host name in angle brackets over the pet name, e.g.
                        // "<Ann>" on one line and "Rex" on the next.
                        _text = (md != null ? md.PetName : "XXX");
                        if (pet.petType == PelnoTra.Pet.PetType.SystemPet)
                        {
                            // The PetBar value set above is always replaced here by one of four
                            // local/remote, system/summoned types, matching CheckTagTypeByEntity.
                            _curNameBarTargetType = pet.IsLocal() ? HUDTargetType.SystemPetBar_Local : HUDTargetType.SystemPetBar_Remote;
                        }
                        else
                        {
                            _curNameBarTargetType = pet.IsLocal() ? HUDTargetType.SummPetBar_Local : HUDTargetType.SummPetBar_Remote;
                        }
                        var host = pet.hostEntity;
                        if (host != null && pet.props != null)
                        {
                            _text = string.Format("<{0}>\n{1}", host.props.GetBaseProp<string>(RolebaseAttribute.Name), pet.props.GetBaseProp<string>(RolebaseAttribute.Name));
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else if (ch is PelnoTra.Npc)
                {
                    _curNameBarTargetType = HUDTargetType.NPCBar;
                    string name = prop.GetBaseProp<string>(RolebaseAttribute.Name);
                    string title = prop.GetBaseProp<string>(RolebaseAttribute.GuildName);
                    var npc = Database.Npc.Get((int)prop.id);
                    if (npc != null)
                    {
                        // Name props win over the database name. The guild-name prop acts as the
                        // NPC title, with the database title as fallback; a non-empty title goes
                        // on a second line.
                        _text = !string.IsNullOrEmpty(name) ? name : npc.name;
                        title = !string.IsNullOrEmpty(title) ? title : npc.title;
                    }
                    if (!string.IsNullOrEmpty(title))
                    {
                        _text = string.Format("{0}\n{1}", _text, title);
                    }
                    // NPC text is wrapped in a yellow NGUI colour tag here and then wrapped again
                    // by the attack colour below.
                    _text = Common.CommonHelper.UIHelps.GetUILabelColorStr(_text, HUDHelper.HUDColor(HUDHelper.HUDColorType.COLOR_YELLOW));
                }
                else
                {
                    // Any other Character kind leaves the HUD untouched, although the scratch
                    // fields were already reset.
                    return;
                }
                // Every supported type gets its text wrapped in the colour returned by
                // CombatCanAttackColor, closed with [-].
                _text = GetColoredStr(_text, HUDHelper.CombatCanAttackColor(ch), null, null);
                // 公会
                if (!string.IsNullOrEmpty(_guildName))
                {
                    // Red when the entity is on the opposing side in guild PVP, otherwise green.
                    // The result is bracketed and ends with a newline so it sits on its own line
                    // above the name.
                    _guildName = GetColoredStr(_guildName, GuildPVPLogic.IsInGuildPVPAgainstCamp(ch.code) ? Color.red : Color.green, "<", ">") + '\n';
                }
                // Visibility needs both the name-bar show flags and the deactivation info to allow
                // PLAYER_NAME for the type computed above.
                bool bShow = CheckNameBarShowFlag_HUD(showMethod, ch.code, _curNameBarTargetType) && CheckComponentCanShowInHUD(_curNameBarTargetType, EntryGens.SetHUDActiveType.PLAYER_NAME);
                // When the bar is to be hidden, the lookup passes forceCheck false and uses
                // TryGetEntryGens instead of TryGetValueSpecial.
                var gens = GetEntryGen(ch.code, _curNameBarTargetType, bShow);
                if (gens != null)
                {
                    gens.SetHeadText(_guildName + _text, bShow);
                    // Title, boss mark and monster mark are refreshed only when the bar is shown;
                    // hiding only updates the text and its visibility.
                    if (bShow)
                    {
                        SetHeadTitle(ch, gens);
                        gens.SetBossMark(_markIsBoss);
                        gens.UpdateMarkMonster();
                    }
                }
            }
        }

        /// <summary>
        /// Red battle camp maps to the south goal text and blue to the north; any other camp value
        /// yields an empty string.
        /// </summary>
        public string GetCampDesc(int camp)
        {
            string campDesc = string.Empty;
            switch ((Camp)camp)
            {
                case Camp.CampRedBattle:
                    campDesc = Locale.TextManager.GetText_S(Locale.TextDef.BattleGoal_South);
                    break;
                case Camp.CampBlueBattle:

                    campDesc = Locale.TextManager.GetText_S(Locale.TextDef.BattleGoal_North);
                    break;
            }
            return campDesc;
        }

        /// <summary>
        /// Only PelroTo.Object entities are handled; they always use the CollectionObject type and
        /// are shown without consulting show flags or the deactivation info.
        /// </summary>
        public void SetObjectHeadText(PelroTo.Entity entity, string info)
        {
            if (entity != null)
            {
                var obj = entity as PelroTo.Object;
                if (obj != null)
                {
                    var gens = GetEntryGen(entity.code, HUDTargetType.CollectionObject, true);
                    if (gens != null)
                    {
                        gens.SetHeadText(info, true);
                    }
                }
            }
        }

        public void SetHeadTextColor(PelroTo.Entity e)
        {
            // There is no separate colour path: the whole head text is rebuilt with the default
            // show method, which recomputes the colours.
            SetHeadText(e);
        }

        public void SetHeadTextColor(ulong code)
        {
            // Unknown codes are ignored.
            var entity = HUDHelper.GetEntityFromWorldState<PelroTo.Entity>(code);
            if (entity != null)
            {
                SetHeadTextColor(entity);
            }
        }
        #region SetHeadTitle

        // PVP称号
        private void SetHeadTitle(PelnoTra.Character player, EntryGens gens)
        {
            // Builds the normal title from the five title slots. A dark-land camp title takes
            // precedence and is handed to SetSpecialHeadTitle. A null player or null props clears
            // the title and hides it.
            if (gens == null)
            {
                return;
            }
            if (player == null || player.props == null)
            {
                gens.SetHeadTitle(string.Empty, string.Empty, 0, false);
                return;
            }

            string darkLandStr = string.Empty;
            if (IsDarkLandAndDarkLandTitle(player as PelnoTra.Player, ref darkLandStr))
            {
                SetSpecialHeadTitle(player as PelnoTra.Player, darkLandStr);
                return;
            }
            // Text titles, colour prefixes and one edge image are gathered over all slots before a
            // single SetHeadTitle call.
            System.Text.StringBuilder titleStr = Common.StringUtils.newStringBuilder;
            string image = null;
            int pos = 0;
            bool bShow = false;

            // Walks the enum range TitleSlot1..TitleSlot5 inclusive by incrementing the enum,
            // which relies on the five slots having consecutive values.
            for (var titleAttribute = RolebaseAttribute.TitleSlot1; titleAttribute <= RolebaseAttribute.TitleSlot5; titleAttribute++)
            {
                int titleID = player.props.GetBaseProp<int>(titleAttribute);

                // A title id of 0 marks an empty slot; ids with no TitleSystem row are skipped as
                // well.
                if (titleID == 0)
                {
                    continue;
                }

                var data = Database.TitleSystem.Get(titleID);

                if (data == null)
                {
                    continue;
                }

                // Text titles are appended without a separator, so two text titles run together in
                // one string.
                if (data.type1 == (int)TitleSystemPanel.TType.Text)
                {
                    titleStr.Append(data.title);
                    bShow = true;
                }
                else if (data.type1 == (int)TitleSystemPanel.TType.Graphic)
                {
                    switch ((TitleSystemPanel.TSubType)data.type2)
                    {
                        case TitleSystemPanel.TSubType.Color:
                            // Colour entries insert an NGUI colour tag at index 0, so the tag
                            // colours every text title, earlier or later. E.g. "Hero" followed by
                            // a colour entry whose param is P gives "[P]Hero".
                            titleStr = titleStr.Insert(0, string.Format("[{0}]", data.param));
                            break;
                        case TitleSystemPanel.TSubType.Edge:
                            // Edge entries supply the image and position; with several edge
                            // entries the last slot wins.
                            bShow = true;
                            image = data.param;
                            pos = data.position;
                            break;
                        case TitleSystemPanel.TSubType.Effect:
                            break;
                    }
                }
            }

            bool bActive = CheckComponentCanShowInHUD(
                player, EntryGens.SetHUDActiveType.PLAYER_TITLE, out _tempHUDTargetType);
            // A colour entry alone does not show the title: bShow needs a text or edge entry, and
            // PLAYER_TITLE must also be allowed for the entity's type.
            bActive = bActive && bShow;
            gens.SetHeadTitle(titleStr.ToString(), image, pos, bActive);
        }

        public void SetHeadTitle(PelnoTra.Character player)
        {
            if (player != null)
            {
                bool bActive = CheckComponentCanShowInHUD(
                    player, EntryGens.SetHUDActiveType.PLAYER_TITLE, out _tempHUDTargetType);
                // The entry lookup uses forceCheck only when the title component is allowed for
                // this type.
                var gens = GetEntryGen(player.code, _tempHUDTargetType, bActive);
                string darkLandStr = string.Empty;
                if (gens != null)
                {
                    // Dark-land titles go through SetSpecialHeadTitle, which fetches its own
                    // entry; other titles use the entry fetched here.
                    if (!IsDarkLandAndDarkLandTitle(player as PelnoTra.Player, ref darkLandStr))
                    {
                        SetHeadTitle(player, gens);
                    }
                    else
                    {
                        SetSpecialHeadTitle(player as PelnoTra.Player, darkLandStr);
                    }
                }
            }
        }

        /// <summary>
        /// Shows a given text as the player's title. It returns true only when the text was
        /// non-empty and applied. With an empty text it falls back to the slot-based title and
        /// returns false.
        /// </summary>
        public bool SetSpecialHeadTitle(PelnoTra.Player player, string titleStr)
        {
            HUDPlayer.CheckCamp();
            bool ret = false;
            if (player != null && CheckComponentCanShowInHUD(
                player, EntryGens.SetHUDActiveType.PLAYER_TITLE, out _tempHUDTargetType))
            {
                var gens = GetEntryGen(player.code, _tempHUDTargetType, true);
                if (gens != null)
                {
                    if (!string.IsNullOrEmpty(titleStr))
                    {
                        // Another player's title is white when their dark-land camp matches the
                        // one recorded for the local player in HUDPlayer.lpDarknessCamp, and red
                        // otherwise. The local player's own title is always white.
                        int DarkLandCamp = player.props.GetBaseProp<int>(RolebaseAttribute.DarknessCamp);

                        if(!player.IsLocalPlayer())
                            titleStr = GetColoredStr(titleStr, HUDPlayer.lpDarknessCamp == DarkLandCamp ? Color.white : Color.red);
                        else
                            titleStr = GetColoredStr(titleStr, Color.white);
                        gens.SetHeadTitle(titleStr, string.Empty, 0, true);
                        ret = true;
                    }
                    else
                    {
                        SetHeadTitle(player, gens);
                    }
                }
            }
            return ret;
        }
        #endregion

        #region SetMark

        public void SetMonsterMark(PelroTo.Entity entity, ModMarkType markType = ModMarkType.MARK_DEFAULT, bool showMark = false)
        {
            if (entity == null)
            {
                return;
            }
            // The mark type is mapped to a HUD component first; mark types with no mapping check
            // the DEFAULT component.
            if (CheckComponentCanShowInHUD(entity, ModMarkTypeToHUDCompType(markType), out _tempHUDTargetType))
            {
                var gens = GetEntryGen(entity.code, _tempHUDTargetType, true);
                if (gens != null)
                {
                    gens.SetMonsterMark(markType, showMark);
                }
            }
        }

        public void SetPlayerMark(PelroTo.Entity entity, ModMarkType markType = ModMarkType.MARK_DEFAULT, bool showMark = false)
        {
            if (entity == null)
            {
                return;
            }
            if (CheckComponentCanShowInHUD(entity, ModMarkTypeToHUDCompType(markType), out _tempHUDTargetType))
            {
                // Unlike SetMonsterMark, the lookup uses forceCheck only when the mark is being
                // shown.
                var gens = GetEntryGen(entity.code, _tempHUDTargetType, showMark);
                if (gens != null)
                {
                    // Showing a mark uses the current-progress sprite method; hiding uses the
                    // special method.
                    gens.SetPlayerMark(markType, showMark ? UIArrayTexture.SpriteSetMethod.SetCurProgresser : UIArrayTexture.SpriteSetMethod.SetSpecial);
                }
            }
        }
        #endregion

        #region SetHP

        /// <summary>
        /// Sets the HP fraction on an entity's bar and decides its visibility. The target type for
        /// the flags comes from a world-state lookup by code. The deactivation check uses the
        /// entity passed in.
        /// </summary>
        public void SetHeadHp(
            PelroTo.Entity entity,
            float hpPerecnt,
            HUDSubComponentShowMethod showMethod = HUDSubComponentShowMethod.ControlBySystemSetting,
            bool isRelativeHp = false
            )
        {
            if (entity != null)
            {
                bool bShow = false;
                HUDTargetType tagType = CheckTagTypeByCode(entity.code);
                switch (showMethod)
                {
                    case HUDSubComponentShowMethod.ControlBySystemSetting:
                        // Under system settings, an entity with no recognised type (DEFAULT) gets
                        // a hidden bar.
                        if (tagType != HUDTargetType.DEFAULT)
                        {
                            bShow = CheckBloodBarShowFlag(entity.code, tagType, true);
                        }
                        break;
                    case HUDSubComponentShowMethod.ForceToShow:
                        bShow = true;
                        break;
                    case HUDSubComponentShowMethod.ForceToHide:
                        bShow = false;
                        break;
                }

                // Even ForceToShow is cancelled when PLAYER_HP is deactivated for the entity's
                // type.
                bShow &= CheckComponentCanShowInHUD(entity, EntryGens.SetHUDActiveType.PLAYER_HP, out _tempHUDTargetType);
                var gens = GetEntryGen(entity.code, _tempHUDTargetType, bShow);
                if (gens != null)
                {
                    gens.SetHeadHp(hpPerecnt, bShow, isRelativeHp);
                    // Monsters also refresh their monster mark after each HP update.
                    if (entity is PelnoTra.Monster)
                        gens.UpdateMarkMonster();
                }
            }
        }
        #endregion

        #region
        /// <summary>
        /// Turns the player's MagicCrystal count into a coloured string via HUDHelper and shows it
        /// only in dark-land mode and only for Player entities. Null props leave the text empty but
        /// still update visibility.
        /// </summary>
        public void RefreshDarkLandInfo(PelnoTra.Character player)
        {
            string darkLandInfoStr = string.Empty;
            if (player.props != null)
            {
                int MagicCrystal = player.props.GetBaseProp<int>(RolebaseAttribute.MagicCrystal);
                darkLandInfoStr = HUDHelper.ColorStrForDarkLand(MagicCrystal);
            }
            SetDarkLandMarkShow(
                player,
                HUDPlayer.ms_hudShowType == HUDShowType.DarkLand && player is PelnoTra.Player,
                ResourceType.Item,
                HUDPlayer.ms_darkLaneResShow,
                ms_size_sprite,
                darkLandInfoStr,
                HUDSubComponentShowMethod.ControlBySystemSetting
                );
        }
        private void SetDarkLandMarkShow(
            PelroTo.Entity entity,
            bool toShow,
            ResourceType type,
            string spriteName,
            Vector2 spriteSize,
            string textStr,
            HUDSubComponentShowMethod showMethod = HUDSubComponentShowMethod.ControlBySystemSetting
            )
        {
            if (entity != null)
            {
                // The caller's show request is ANDed with PLAYER_DARKLAND permission; the lookup
                // uses forceCheck only when the result is to show.
                toShow &= CheckComponentCanShowInHUD(entity, EntryGens.SetHUDActiveType.PLAYER_DARKLAND, out _tempHUDTargetType);
                var gens = GetEntryGen(entity.code, _tempHUDTargetType, toShow);
                if (gens != null)
                {
                    gens.SetDarkLandMarkShow(toShow, type, spriteName, spriteSize, textStr);
                }
            }
        }
        #endregion

        #region 
        public void InitLimiteTitle(PelnoTra.Player player)
        {
            if (player != null && player.props != null)
            {
                // A limited-title id of 0 means no title, so the widget is hidden.
                int limiteTitle = player.props.GetBaseProp<int>(RolebaseAttribute.LimiteTitle);
                SetLimiteTitle(player, limiteTitle, limiteTitle != 0);
            }
        }
        public void SetLimiteTitle(
            PelroTo.Entity entity,
            int titleID,
            bool toShow,
            HUDSubComponentShowMethod showMethod = HUDSubComponentShowMethod.ControlBySystemSetting
            )
        {
            if (entity != null)
            {
                // Same pattern as the dark-land mark: requested visibility ANDed with
                // PLAYER_LIMITETITLE permission, then the entry lookup with forceCheck set to that
                // result.
                toShow &= CheckComponentCanShowInHUD(entity, EntryGens.SetHUDActiveType.PLAYER_LIMITETITLE, out _tempHUDTargetType);
                var gens = GetEntryGen(entity.code, _tempHUDTargetType, toShow);
                if (gens != null)
                {
                    gens.SetLimiteTitle(titleID, toShow, _limiteTitleSize);
                }
            }
        }
        #endregion
        #endregion

        #region 关闭Entry的各个显示面板
        public void CloseHeadText(ulong entityCode, HUDSubComponentShowMethod closeMethod = HUDSubComponentShowMethod.ControlBySystemSetting)
        {
            // Can only hide the name text, never show it. The entry comes straight from
            // TryGetEntryGens, so its deactivation info is not refreshed here.
            if (JS != null)
            {
                var gens = JS.TryGetEntryGens(entityCode);
                if (gens != null)
                {
                    bool bClose = true;
                    HUDTargetType tagType = CheckTagTypeByCode(entityCode);
                    switch (closeMethod)
                    {
                        case HUDSubComponentShowMethod.ControlBySystemSetting:
                            if (tagType != HUDTargetType.DEFAULT)
                            {
                                // Calling with isShowMethod false asks whether the bar should be
                                // hidden, so true here means close it. Entities with no recognised
                                // type keep bClose true and are closed.
                                bClose = CheckNameBarShowFlag(entityCode, tagType, false);
                            }
                            break;
                        case HUDSubComponentShowMethod.ForceToShow:
                            bClose = false;
                            break;
                        case HUDSubComponentShowMethod.ForceToHide:
                            bClose = true;
                            break;
                    }
                    if (bClose)
                    {
                        gens.DisableHeadText();
                    }
                }
            }
        }

        public void CloseHeadBlood(ulong entityCode, HUDSubComponentShowMethod showMethod = HUDSubComponentShowMethod.ControlBySystemSetting)
        {
            // Mirrors CloseHeadText for the HP bar. It uses the blood-bar flags, and the same
            // inverted question gives a true result meaning the bar should be turned off.
            bool bUnableBlood = true;
            HUDTargetType tagType = CheckTagTypeByCode(entityCode);
            switch (showMethod)
            {
                case HUDSubComponentShowMethod.ControlBySystemSetting:
                    if (tagType != HUDTargetType.DEFAULT)
                    {
                        bUnableBlood = CheckBloodBarShowFlag(entityCode, tagType, false);
                    }
                    break;
                case HUDSubComponentShowMethod.ForceToShow:
                    bUnableBlood = false;
                    break;
                case HUDSubComponentShowMethod.ForceToHide:
                    bUnableBlood = true;
                    break;
            }
            if (bUnableBlood)
            {
                // Lookup with forceCheck false, which also copies the type's deactivation info
                // onto the entry.
                var gens = GetEntryGen(entityCode, tagType);
                if (gens != null)
                {
                    gens.UnableHeadBlood();
                }
            }
        }

        #endregion

        #region 刷新名称显示相关

        public void RefreshPlayersColor()
        {
            var jsObj = JS;
            if (jsObj != null)
            {
                // Both refresh methods delegate to the HUDPlayer and do nothing while it is
                // unavailable.
                jsObj.RefreshRemotePlayers();
            }
        }

        public void RefreshPetsColor()
        {
            var jsObj = JS;
            if (jsObj != null)
            {
                jsObj.RefreshPets();
            }
        }
        #endregion

        #region 丰富接口

        public static string GetColoredStr(string str, Color color, string appendFirst = null, string appendEnd = null)
        {
            // Null prefix and suffix become empty. E.g. ("Bob", red, "<", ">") gives the colour's
            // NGUI hex code in brackets, then "<Bob>", then the [-] end tag.
            string strAppend = string.Format("{0}{1}{2}", appendFirst ?? string.Empty, str, appendEnd ?? string.Empty);
            string strRet = string.Format("[{0}]{1}[-]", NGUIText.EncodeColor(color), strAppend);
            return strRet;
        }
        #endregion

        #region 排序接口

        public static bool SetPanelDepth(UIPanel panel, ref Vector2 projPos)
        {
            // Depth is (int)(-30000 - y * 12500): y 0.2 gives -32500 and y 0.8 gives -40000, so a
            // lower projected y gets the higher depth. A null panel returns false.
            return panel != null && panel.SetDepth((int)(_HUD_uiPanelMinDepth - projPos.y * _HUD_depthCaculator), false);
        }
        #endregion

        #region 名称栏处理

        bool CheckNameBarShowFlag_HUD(
            HUDSubComponentShowMethod showMethod,
            ulong code,
            HUDTargetType tagType,
            bool isShowMethod = true
            )
        {
            bool bShow = false;
            switch (showMethod)
            {
                case HUDSubComponentShowMethod.ControlBySystemSetting:
                    // This tests the static _curNameBarTargetType rather than the tagType
                    // argument, so under system settings the answer depends on SetHeadText having
                    // run first.
                    if (_curNameBarTargetType != HUDTargetType.DEFAULT)
                    {
                        bShow = CheckNameBarShowFlag(code, tagType, isShowMethod);
                    }
                    break;
                case HUDSubComponentShowMethod.ForceToShow:
                    bShow = true;
                    break;
                case HUDSubComponentShowMethod.ForceToHide:
                    bShow = false;
                    break;
            }
            return bShow;
        }

        EntryGens GetEntryGen(ulong code, HUDTargetType genHUDTargetType, bool forceCheck = false)
        {
            if (JS != null)
            {
                // forceCheck picks TryGetValueSpecial, otherwise TryGetEntryGens.
                var gens = !forceCheck ? JS.TryGetEntryGens(code) : JS.TryGetValueSpecial(code);
                if (gens != null && m_hudTagType != null)
                {
                    // Dictionary.TryGetValue sets the out argument to null when the type has no
                    // entry. The info object is shared by reference among all entries of the same
                    // type, so later flag edits reach them all.
                    m_hudTagType.TryGetValue(genHUDTargetType, out gens.genHUDDeActiveComponentInfo);
                }
                return gens;
            }
            return null;
        }

        EntryGens.SetHUDActiveType ModMarkTypeToHUDCompType(ModMarkType modType)
        {
            // The three PK mark kinds share PLAYER_PKMARK and the two quest-monster kinds share
            // MONSTER_TASK; unlisted kinds fall back to DEFAULT.
            EntryGens.SetHUDActiveType compType = EntryGens.SetHUDActiveType.DEFAULT;
            switch (modType)
            {
                case ModMarkType.MARK_PLAYER_PKASSAULT:
                    compType = EntryGens.SetHUDActiveType.PLAYER_PKMARK;
                    break;
                case ModMarkType.MARK_PLAYER_PKASSAULTALL:
                    compType = EntryGens.SetHUDActiveType.PLAYER_PKMARK;
                    break;
                case ModMarkType.MARK_PLAYER_PKPROTECTED:
                    compType = EntryGens.SetHUDActiveType.PLAYER_PKMARK;
                    break;
                case ModMarkType.MARK_PLAYER_TITLE:
                    compType = EntryGens.SetHUDActiveType.PLAYER_TITLE;
                    break;
                case ModMarkType.MARK_QUESTMONSTER_NOSELECTED:
                    compType = EntryGens.SetHUDActiveType.MONSTER_TASK;
                    break;
                case ModMarkType.MARK_QUESTMONSTER_SELECTED:
                    compType = EntryGens.SetHUDActiveType.MONSTER_TASK;
                    break;
            }
            return compType;
        }

        public static bool IsDarkLandAndDarkLandTitle(PelnoTra.Player p, ref string darkLandTitle)
        {
            bool ret = false;
            darkLandTitle = string.Empty;
            // Only in dark-land mode and with props present; otherwise the out string is emptied
            // and false is returned.
            if (HUDPlayer.ms_hudShowType == HUDShowType.DarkLand && p != null && p.props != null)
            {
                int darkLandCamp = p.props.GetBaseProp<int>(RolebaseAttribute.DarknessCamp);
                if (p.IsLocalPlayer())
                {
                    // Side effect: checking the local player records its dark-land camp, which
                    // SetSpecialHeadTitle then compares against other players' camps.
                    HUDPlayer.lpDarknessCamp = darkLandCamp;
                }
                // Camp values 1 and 2 get their localized titles; any other camp returns false
                // with an empty title.
                if (darkLandCamp == 1)
                {
                    darkLandTitle = Locale.TextManager.GetText_S(Locale.TextDef.DarkLand_Camp1_Title);
                    ret = true;
                }
                else if (darkLandCamp == 2)
                {
                    darkLandTitle = Locale.TextManager.GetText_S(Locale.TextDef.DarkLand_Camp2_Title);
                    ret = true;
                }
            }
            return ret;
        }

        private bool CheckShowNameMethod_PlayerLogic(
            PelroTo.Entity entity,
            HUDSubComponentShowMethod showMethod
            )
        {
            bool ret = false;
            switch (showMethod)
            {
                case HUDSubComponentShowMethod.ControlBySystemSetting:
                    // Under system settings the local or remote player bar flags are chosen from
                    // entity.IsLocal(), and the question is asked in the show sense.
                    ret = CheckNameBarShowFlag(entity.code, entity.IsLocal() ? (HUDTargetType.LocalPlayerBar) : HUDTargetType.RemotePlayerBar, true);
                    break;
                case HUDSubComponentShowMethod.ForceToShow:
                    ret = true;
                    break;
                case HUDSubComponentShowMethod.ForceToHide:
                    ret = false;
                    break;
            }
            return ret;
        }

        #region id = 0, 玩家显示名称
        /// <summary>
        /// Every HUDSubComponentShowFlag value as an int, in Enum.GetValues order (ascending by
        /// value); it runs parallel to m_currentShowArray.
        /// </summary>
        private int[] nameBarShowFlagArray;

        /// <summary>
        /// Scratch array reused by every GetNameBarShowFlag call; callers get this same array back,
        /// so a result is valid only until the next call.
        /// </summary>
        private HUDSubComponentShowFlag[] m_currentShowArray;

        /// <summary>
        /// Maps each target type to a bitmask of OR-ed HUDSubComponentShowFlag values that controls
        /// its name bar.
        /// </summary>
        private DictionaryOptimised_NormalType<HUDTargetType, int> m_nameBarShowFlagsDict = new DictionaryOptimised_NormalType<HUDTargetType, int>();

        public DictionaryOptimised_NormalType<HUDTargetType, int> nameBarShowFlagsDict
        {
            // Each read refills the defaults if the dictionary was left empty.
            get { return ReInitNameBarTargetType(false); }
        }

        /// <summary>
        /// Built only once; later calls return the same array.
        /// </summary>
        int[] CheckInitShowFlags()
        {
            if (nameBarShowFlagArray == null)
            {
                var flagTypes = System.Enum.GetValues(typeof(HUDSubComponentShowFlag));
                if (flagTypes != null)
                {
                    nameBarShowFlagArray = new int[flagTypes.Length];
                    m_currentShowArray = new HUDSubComponentShowFlag[flagTypes.Length];
                    for (int i = 0, count = flagTypes.Length; i < count; i++)
                    {
                        nameBarShowFlagArray[i] = (int)flagTypes.GetValue(i);
                        m_currentShowArray[i] = HUDSubComponentShowFlag.DEFAULT;
                    }
                }
            }
            return nameBarShowFlagArray;
        }

        /// <summary>
        /// setToDefault discards all custom masks. Otherwise defaults are written only when the
        /// dictionary is empty, so masks set through the setters survive Initialize. Types without
        /// a case get defaultNameBarShowFlags.
        /// </summary>
        public DictionaryOptimised_NormalType<HUDTargetType, int> ReInitNameBarTargetType(bool setToDefault = false)
        {
            if (setToDefault)
            {
                m_nameBarShowFlagsDict = new DictionaryOptimised_NormalType<HUDTargetType, int>();
            }
            if (m_nameBarShowFlagsDict != null && m_nameBarShowFlagsDict.Count == 0)
            {
                var types = HUDTargetTypes;
                for (int i = 0, count = types.Length; i < count; i++)
                {
                    var type = types[i];
                    int curFlag = 1;
                    switch (type)
                    {
                        case HUDTargetType.DEFAULT:
                            curFlag = 1;
                            break;
                        case HUDTargetType.LocalPlayerBar:
                            curFlag = 64;
                            break;
                        case HUDTargetType.SystemPetBar_Local:
                            curFlag = 64;
                            break;
                        case HUDTargetType.SummPetBar_Remote:
                            curFlag = 16;
                            break;
                        case HUDTargetType.NPCBar:
                            curFlag = 64;
                            break;
                        case HUDTargetType.RemotePlayerBar:
                            curFlag = 50;
                            break;
                        case HUDTargetType.SystemPetBar_Remote:
                            curFlag = 50;
                            break;
                        case HUDTargetType.MonsterBar:
                            curFlag = 48;
                            break;
                        default:
                            curFlag = defaultNameBarShowFlags;
                            break;
                    }
                    m_nameBarShowFlagsDict.Add(type, curFlag);
                }
            }
            return m_nameBarShowFlagsDict;
        }

        public void SetNameBarShowMethod(HUDTargetType tagType, int flag)
        {
            if (m_nameBarShowFlagsDict != null)
            {
                // Uses the indexer on the field directly, replacing any existing mask with the raw
                // value passed in.
                m_nameBarShowFlagsDict[tagType] = flag;
            }
        }

        /// <summary>
        /// Applies the same flag list to each type in turn; a null or empty type array does
        /// nothing.
        /// </summary>
        public void SetNameBarShowFlags(HUDTargetType[] tagTypes, params HUDSubComponentShowFlag[] flags)
        {
            if (tagTypes != null && tagTypes.Length > 0)
            {
                for (int i = 0; i < tagTypes.Length; i++)
                {
                    var tagType = tagTypes[i];
                    SetNameBarShowFlags(tagType, flags);
                }
            }
        }

        public void SetNameBarShowFlags(HUDTargetType tagType, params HUDSubComponentShowFlag[] flags)
        {
            if (flags != null && flags.Length > 0)
            {
                // The flags are OR-ed into one mask, e.g. flags worth 16 and 32 give 48. An empty
                // or null list writes nothing.
                int flagValue = 0;
                for (int i = 0, count = flags.Length; i < count; i++)
                {
                    flagValue |= (int)flags[i];
                }
                var dict = nameBarShowFlagsDict;
                if (dict != null)
                {
                    dict.Add(tagType, flagValue);
                }
            }
        }

        HUDSubComponentShowFlag[] GetNameBarShowFlag(HUDTargetType tagType)
        {
            int flagValue = 0;
            var dict = nameBarShowFlagsDict;
            if (dict != null)
            {
                // A type with no entry gets defaultNameBarShowFlags stored and used, so later
                // reads see the same mask.
                if (!dict.TryGetValue(tagType, out flagValue))
                {
                    dict.Add(tagType, defaultNameBarShowFlags);
                    flagValue = defaultNameBarShowFlags;
                }
                // A zero mask yields null, which CheckNameBarShowFlag treats as no flags at all.
                if (flagValue != 0)
                {
                    var flags = CheckInitShowFlags();
                    var arr = m_currentShowArray;
                    if (flags != null)
                    {
                        for (int i = 0, count1 = flags.Length, count2 = arr.Length; i < count1 && i < count2; i++)
                        {
                            // Position i keeps the flag whose bit is in the mask, otherwise
                            // DEFAULT. E.g. mask 48 keeps exactly the members worth 16 and 32.
                            if ((flagValue & flags[i]) != 0)
                            {
                                arr[i] = (HUDSubComponentShowFlag)flags[i];
                            }
                            else
                            {
                                arr[i] = HUDSubComponentShowFlag.DEFAULT;
                            }
                        }

                        return arr;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// With isShowMethod true it answers "show?"; with false it answers "hide?". The flags are
        /// scanned from the highest-valued member down, and the first flag that applies decides.
        /// </summary>
        public bool CheckNameBarShowFlag(ulong code, HUDTargetType tagType, bool isShowMethod = true)
        {
            var flags = GetNameBarShowFlag(tagType);
            if (flags != null)
            {
                for (int i = flags.Length - 1; i >= 0; i--)
                {
                    var flag = flags[i];
                    switch (flag)
                    {
                        // AllwaysHide wins over any lower-valued flag. It gives false when asked
                        // to show and true when asked to hide.
                        case HUDSubComponentShowFlag.AllwaysHide:
                            return !isShowMethod;
                        case HUDSubComponentShowFlag.AllwaysShow:
                            return isShowMethod;
                        case HUDSubComponentShowFlag.ShowCtrlByRedName:
                            // The conditional flags only decide when their condition holds;
                            // otherwise the scan moves on to lower-valued flags.
                            if (HUDHelper.IsCanBeAttackMainTarget(code))
                            {
                                return isShowMethod;
                            }
                            break;
                        case HUDSubComponentShowFlag.ShowCtrlBySelected:
                            if (HUDManager.IsSelect(code))
                            {
                                return isShowMethod;
                            }
                            break;
                        case HUDSubComponentShowFlag.ShowCtrlByHateList:
                            if (HUDManager.IsInHateList(code))
                            {
                                return isShowMethod;
                            }
                            break;
                        case HUDSubComponentShowFlag.ShowRemotePlayerByGameSetting:
                            if (HUDManager.showRpName)
                            {
                                return isShowMethod;
                            }
                            break;
                    }
                }
            }
            // No flag applied: asked to show gives false, asked to hide gives true.
            return isShowMethod ? false : true;
        }
        #endregion
        #endregion

        #region 血条处理
        /// <summary>
        /// Blood-bar counterpart of nameBarShowFlagArray, built separately by
        /// CheckInitBloodShowFlags.
        /// </summary>
        private int[] bloodBarShowFlagArray;

        /// <summary>
        /// Scratch array reused by GetBloodBarShowFlag; overwritten on every call.
        /// </summary>
        private HUDSubComponentShowFlag[] m_currentBloodShowArray;

        /// <summary>
        /// Maps target types to blood-bar flag masks; filled with defaults when empty.
        /// </summary>
        private DictionaryOptimised_NormalType<HUDTargetType, int> m_bloodBarShowFlagsDict = new DictionaryOptimised_NormalType<HUDTargetType, int>();

        public DictionaryOptimised_NormalType<HUDTargetType, int> bloodBarShowFlagsDict
        {
            get { return CheckInitBloodBarTargetType(); }
        }

        int[] CheckInitBloodShowFlags()
        {
            if (bloodBarShowFlagArray == null)
            {
                var flagTypes = System.Enum.GetValues(typeof(HUDSubComponentShowFlag));
                if (flagTypes != null)
                {
                    bloodBarShowFlagArray = new int[flagTypes.Length];
                    m_currentBloodShowArray = new HUDSubComponentShowFlag[flagTypes.Length];
                    for (int i = 0, count = flagTypes.Length; i < count; i++)
                    {
                        bloodBarShowFlagArray[i] = (int)flagTypes.GetValue(i);
                        m_currentBloodShowArray[i] = HUDSubComponentShowFlag.DEFAULT;
                    }
                }
            }
            return bloodBarShowFlagArray;
        }

        DictionaryOptimised_NormalType<HUDTargetType, int> CheckInitBloodBarTargetType()
        {
            // Only MonsterBar has its own default; DEFAULT gets 1 and every other type gets
            // defaultBloodBarShowFlags. Entries are written only while the dictionary is empty.
            if (m_bloodBarShowFlagsDict != null && m_bloodBarShowFlagsDict.Count == 0)
            {
                var types = HUDTargetTypes;
                if (types != null)
                {
                    for (int i = 0; i < types.Length; i++)
                    {
                        var type = types[i];
                        int curFlag = 1;
                        switch (type)
                        {
                            case HUDTargetType.DEFAULT:
                                curFlag = 1;
                                break;
                            case HUDTargetType.MonsterBar:
                                curFlag = 28;
                                break;
                            default:
                                curFlag = defaultBloodBarShowFlags;
                                break;
                        }
                        m_bloodBarShowFlagsDict.Add(type, curFlag);
                    }
                }
            }
            return m_bloodBarShowFlagsDict;
        }

        /// <summary>
        /// Blood-bar version of SetNameBarShowFlags for several types at once.
        /// </summary>
        public void SetBloodBarShowFlags(HUDTargetType[] tagTypes, params HUDSubComponentShowFlag[] flags)
        {
            if (tagTypes != null && tagTypes.Length > 0)
            {
                for (int i = 0; i < tagTypes.Length; i++)
                {
                    var tagType = tagTypes[i];
                    SetBloodBarShowFlags(tagType, flags);
                }
            }
        }

        public void SetBloodBarShowFlags(HUDTargetType tagType, params HUDSubComponentShowFlag[] flags)
        {
            if (flags != null && flags.Length > 0)
            {
                // Flags are OR-ed into one mask before it is written.
                int flagValue = 0;
                for (int i = 0, count = flags.Length; i < count; i++)
                {
                    flagValue |= (int)flags[i];
                }
                var dict = bloodBarShowFlagsDict;
                if (dict != null)
                {
                    dict.Add(tagType, flagValue);
                }
            }
        }

        HUDSubComponentShowFlag[] GetBloodBarShowFlag(HUDTargetType tagType)
        {
            int flagValue = 0;
            var dict = bloodBarShowFlagsDict;
            if (dict != null)
            {
                // A missing type gets defaultBloodBarShowFlags stored and used.
                if (!dict.TryGetValue(tagType, out flagValue))
                {
                    dict.Add(tagType, defaultBloodBarShowFlags);
                    flagValue = defaultBloodBarShowFlags;
                }
                if (flagValue != 0)
                {
                    var flags = CheckInitBloodShowFlags();
                    var arr = m_currentBloodShowArray;
                    if (flags != null)
                    {
                        // Same mask expansion as the name-bar version, using the blood-bar arrays.
                        for (int i = 0, count1 = flags.Length, count2 = arr.Length; i < count1 && i < count2; i++)
                        {
                            if ((flagValue & flags[i]) != 0)
                            {
                                arr[i] = (HUDSubComponentShowFlag)flags[i];
                            }
                            else
                            {
                                arr[i] = HUDSubComponentShowFlag.DEFAULT;
                            }
                        }

                        return arr;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the name-bar check, there is no early return: every listed flag is applied from
        /// the highest value down, and later steps can overwrite earlier ones. The starting answer
        /// is "hidden", i.e. false for show and true for hide.
        /// </summary>
        public bool CheckBloodBarShowFlag(ulong code, HUDTargetType tagType, bool isShowMethod = true)
        {
            bool bRet = isShowMethod ? false : true;
            var flags = GetBloodBarShowFlag(tagType);
            if (flags != null)
            {
                bool bShowTop = bRet;
                for (int i = flags.Length - 1; i >= 0; i--)
                {
                    var flag = flags[i];
                    switch (flag)
                    {
                        // Being in the hate list or selected sets the answer to "shown".
                        case HUDSubComponentShowFlag.ShowCtrlByHateList:
                            if (HUDManager.IsInHateList(code))
                            {
                                bShowTop = isShowMethod;
                            }
                            break;
                        case HUDSubComponentShowFlag.ShowCtrlBySelected:
                            if (HUDManager.IsSelect(code))
                            {
                                bShowTop = isShowMethod;
                            }
                            break;
                        // When asked to show, the game blood setting can only veto flags processed
                        // before it (higher-valued ones). E.g. if ShowCtrlBySelected sorts above
                        // it and blood is off, a selected entity ends false. When asked to hide,
                        // blood off forces true.
                        case HUDSubComponentShowFlag.ShowBloodByGameSetting:
                            if (isShowMethod)
                            {
                                bShowTop = bShowTop && HUDManager.showBlood;
                            }
                            else
                            {
                                if (!HUDManager.showBlood)
                                {
                                    bShowTop = true;
                                }
                            }
                            break;
                    }
                }
                bRet = bShowTop;
            }
            return bRet;
        }
        #endregion

        #region 新增血条和名称栏共用条件
        /// <summary>
        /// Deactivation info per target type, copied onto each entry by GetEntryGen and read by
        /// CheckComponentCanShowInHUD.
        /// </summary>
        private Dictionary<HUDTargetType, EntryGens.HUDDeActiveComponentInfo> m_hudTagType = new Dictionary<HUDTargetType, EntryGens.HUDDeActiveComponentInfo>();

        /// <summary>
        /// One shared instance is used for every type without its own case, so flag edits made on
        /// any of those types affect all of them.
        /// </summary>
        private static EntryGens.HUDDeActiveComponentInfo _defaultHUDDeActiveComponentInfo = new EntryGens.HUDDeActiveComponentInfo(8);

        public void ReInitHUDTargetTypeDict()
        {
            var types = HUDTargetTypes;
            if (m_hudTagType == null)
            {
                m_hudTagType = new Dictionary<HUDTargetType, EntryGens.HUDDeActiveComponentInfo>();
            }
            // The dictionary is cleared and refilled with fresh objects for the listed types, so
            // deactivation flags added or removed earlier are lost. Entries keep their old object
            // until GetEntryGen copies the new one.
            m_hudTagType.Clear();
            for (int i = 0, count = types.Length; i < count; i++)
            {
                var type = types[i];
                var objInfo = _defaultHUDDeActiveComponentInfo;
                switch (type)
                {
                    case HUDTargetType.PlayerBar:
                        objInfo = new EntryGens.HUDDeActiveComponentInfo(776);
                        break;
                    case HUDTargetType.LocalPlayerBar:
                        objInfo = new EntryGens.HUDDeActiveComponentInfo(776);
                        break;
                    case HUDTargetType.SummPetBar_Local:
                        objInfo = new EntryGens.HUDDeActiveComponentInfo(1016);
                        break;
                    case HUDTargetType.SystemPetBar_Local:
                        objInfo = new EntryGens.HUDDeActiveComponentInfo(1016);
                        break;
                    case HUDTargetType.RemotePlayerBar:
                        objInfo = new EntryGens.HUDDeActiveComponentInfo(776);
                        break;
                    case HUDTargetType.SummPetBar_Remote:
                        objInfo = new EntryGens.HUDDeActiveComponentInfo(1016);
                        break;
                    case HUDTargetType.SystemPetBar_Remote:
                        objInfo = new EntryGens.HUDDeActiveComponentInfo(1016);
                        break;
                    case HUDTargetType.NPCBar:
                        objInfo = new EntryGens.HUDDeActiveComponentInfo(1020);
                        break;
                    case HUDTargetType.MonsterBar:
                        objInfo = new EntryGens.HUDDeActiveComponentInfo(248);
                        break;
                    case HUDTargetType.CollectionObject:
                        objInfo = new EntryGens.HUDDeActiveComponentInfo(1020);
                        break;
                    case HUDTargetType.PetBar:
                        objInfo = new EntryGens.HUDDeActiveComponentInfo(1016);
                        break;
                    default:
                        break;
                }
                m_hudTagType[type] = objInfo;
            }
        }

        public bool CheckComponentCanShowInHUD(HUDTargetType type, EntryGens.SetHUDActiveType componentType)
        {
            EntryGens.HUDDeActiveComponentInfo val = null;
            // False when the type has no info, when the info is null, or when the component is in
            // that type's deactivation list.
            bool bCan =
                m_hudTagType.TryGetValue(type, out val)
                && val != null
                && !val.CheckIsInDeActiveList(componentType)
                ;
            return bCan;
        }

        /// <summary>
        /// The uint code widens to ulong for the world-state lookup.
        /// </summary>
        public bool CheckComponentCanShowInHUD(uint entityCode, EntryGens.SetHUDActiveType componentType, out HUDTargetType hudType)
        {
            hudType = CheckTagTypeByCode(entityCode);
            return CheckComponentCanShowInHUD(hudType, componentType);
        }

        public bool CheckComponentCanShowInHUD(PelroTo.Entity entity, EntryGens.SetHUDActiveType componentType, out HUDTargetType hudType)
        {
            hudType = CheckTagTypeByEntity(entity);
            return CheckComponentCanShowInHUD(hudType, componentType);
        }

        /// <summary>
        /// ORs the components into one mask and adds it to, or removes it from, the type's shared
        /// deactivation info. Nothing happens when flags is null or the type is not registered.
        /// </summary>
        public void AddOrDelDeActiveFlagToComponent(HUDTargetType targetType, bool addDeActiv, params EntryGens.SetHUDActiveType[] flags)
        {
            int flagsVal = 0;
            EntryGens.HUDDeActiveComponentInfo objInfo = null;
            if (flags != null)
            {
                if (m_hudTagType != null && m_hudTagType.TryGetValue(targetType, out objInfo))
                {
                    if (objInfo != null)
                    {
                        for (int i = 0; i < flags.Length; i++)
                        {
                            flagsVal |= (int)flags[i];
                        }
                        if (addDeActiv)
                        {
                            objInfo.AddFlags((int)flagsVal);
                        }
                        else
                        {
                            objInfo.DelFlags((int)flagsVal);
                        }
                    }
                }
            }
        }

        public HUDTargetType CheckTagTypeByCode(ulong code)
        {
            // An unknown code resolves to no entity and so to DEFAULT.
            return CheckTagTypeByEntity(HUDHelper.GetEntityFromWorldState<PelroTo.Entity>(code));
        }

        public HUDTargetType CheckTagTypeByEntity(PelroTo.Entity entity)
        {
            // Checks run in this order and the first match wins; entities matching none of the
            // classes stay DEFAULT.
            HUDTargetType tagType = HUDTargetType.DEFAULT;
            if (entity != null)
            {
                if (entity is PelnoTra.Monster)
                {
                    tagType = HUDTargetType.MonsterBar;
                }
                else if (entity is PelnoTra.Npc)
                {
                    tagType = HUDTargetType.NPCBar;
                }
                else if (entity is PelnoTra.RemotePlayer)
                {
                    tagType = HUDTargetType.RemotePlayerBar;
                }
                else if (entity is PelnoTra.LocalPlayer)
                {
                    tagType = HUDTargetType.LocalPlayerBar;
                }
                else if (entity is PelnoTra.Pet)
                {
                    // PetBar is always overwritten on the next line, so pets resolve to one of the
                    // four local/remote, system/summoned types.
                    tagType = HUDTargetType.PetBar;
                    var pet = entity as PelnoTra.Pet;
                    tagType = (pet.petType == PelnoTra.Pet.PetType.SystemPet)
                        ? (pet.IsLocal() ? HUDTargetType.SystemPetBar_Local : HUDTargetType.SystemPetBar_Remote) 
                        : (pet.IsLocal() ? HUDTargetType.SummPetBar_Local : HUDTargetType.SummPetBar_Remote)
                        ;
                }
                else if (entity is PelroTo.Object)
                {
                    tagType = HUDTargetType.CollectionObject;
                }
            }
            return tagType;
        }
        #endregion

        /// <summary>
        /// ControlBySystemSetting defers to the flag masks; the other two override them, though the
        /// deactivation check still applies in the setters.
        /// </summary>
        public enum HUDSubComponentShowMethod
        {
            ControlBySystemSetting,
            ForceToShow,
            ForceToHide,
        }

        /// <summary>
        /// Name-bar mask used for types without their own default and for types first seen in
        /// GetNameBarShowFlag.
        /// </summary>
        public const int defaultNameBarShowFlags = 56;

        /// <summary>
        /// Blood-bar mask used in the same two cases for the blood bar.
        /// </summary>
        public const int defaultBloodBarShowFlags = 20;

        /// <summary>
        /// Static out-target for CheckComponentCanShowInHUD, read by the GetEntryGen call that
        /// follows in the same method; its value is overwritten by each check.
        /// </summary>
        private static HUDTargetType _tempHUDTargetType = HUDTargetType.DEFAULT;

        private static HUDTargetType[] _HUDTargetTypes = null;

        /// <summary>
        /// Enum values are fetched once and the same array is handed to every caller, so it must
        /// not be modified.
        /// </summary>
        public static HUDTargetType[] HUDTargetTypes
        {
            get
            {
                if (_HUDTargetTypes == null)
                {
                    _HUDTargetTypes = ContainerUtils.GetEnumTypeToArray<HUDTargetType>();
                }
                return _HUDTargetTypes;
            }
        }
    }
}
