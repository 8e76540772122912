/*
 * ½ÇÉ«ÊôÐÔÃæ°å£¬°üÀ¨self->HP/MP/Level/Exp/name 
 */

using UnityEngine;
using System.Collections.Generic;
using PelnoTra;
using Database;
using PelroTo;
using Common;

/// <summary>
/// Head-portrait HUD for the local player. It shows HP, MP, energy, level, name, the experience
/// bar, experience bonuses, the VIP badge, up to four buff icons and a PK-mode button. The Game.Sig
/// signals it subscribes to in Awake keep these current.
/// </summary>
public class RoleAttributePanel : UIScene {
    private Transform headOffset;

    private UISprite m_bloodChange;//hp
    private HeadBloodEff m_bloodChangeEffect;
    private UISprite m_blueChange;//mp
    private UISprite m_energyChange;//energy
    private UIWidget m_blueChangeEffect;//Ö¸Ñý²Ù×÷ºÍÌØÐ§

    private UISprite m_headPicture;
    private UILabel m_level;
    private UILabel m_name;
    private GameObject m_roleButton;
    private Transform expOffset;
    private UISprite m_curExp;
    private UILabel m_expLabel;
    private UILabel m_expFactor;//exp¼Ó³É
    /// <summary>
    /// Compared against Time.unscaledTime in UpdateExpBuff, so it is an absolute unscaled
    /// timestamp, not a duration.
    /// </summary>
    public float expBuffEndTime;//°ÚÌ¯buff½áÊøÊ±¼ä
    /// <summary>
    /// Multiplier shown as a percentage. Any value other than 1 makes Update refresh the countdown
    /// label each second.
    /// </summary>
    public float expFactor;//Ôö¼Óexp
    private UILabel m_worldExp;//¿ç¼¶exp£¬¼Ó³É
    /// <summary>
    /// Minimum player level for the world-level bonus. It is read once in Awake, with 35 passed to
    /// GoodsValue as the fallback.
    /// </summary>
    int worldMinLevel;
    private UISprite m_vipIcon;
    private UILabel m_vipName;

    private const float waitTime = 1f;
    /// <summary>
    /// Sent as the argument of the RequestRevive message when the local player dies.
    /// </summary>
    const int deadTime = 3;
    /// <summary>
    /// Time.time of the last periodic check. It starts at 0, so the first check runs once the game
    /// clock passes one second.
    /// </summary>
    private float curTime;
    /// <summary>
    /// Cached maxima. A value of zero makes InitMaxHpMp read them again.
    /// </summary>
    private int m_maxHP;
    private int m_maxMP;
    private int m_maxEnergy;
    private int m_career;
    private int m_curLevel;
    private int m_maxExp;
    /// <summary>
    /// Auto-heal threshold as a fraction of max HP. TryGetServerDataFromDict fills hp, and the
    /// result is divided by 100, so a stored 60 gives 0.6.
    /// </summary>
    private float useHp
    {
        get {
            uint hp = 0;
            Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)GameSettingData.GameSettingType.ClientVar_AutoHeal_HP_PerSystemMsg, ref hp, 60);
            return hp / 100f; }
    }
    /// <summary>
    /// Lets other code read the current experience multiplier without holding this panel. It falls
    /// back to 1 when no MainPanel or role attribute panel is found.
    /// </summary>
    public static float getExpFactor
    {
        get {
            MainPanel mainPanel = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
            RoleAttributePanel roleAP = (mainPanel != null) ? mainPanel.m_roleAttribute : null;
            if (roleAP != null)
                return roleAP.expFactor;
            return 1f;
        }
    }
    /// <summary>
    /// Uses one consumable when HP drops below the useHp fraction of max HP. For example, max 1000
    /// and fraction 0.6 request an item only while HP is under 600. It does nothing without
    /// property data, without a local player, or when the player is dead.
    /// </summary>
    private void AddHpPc()
    {
        var character = localPlayer;
        RolePropertyComponent prop = getProps;
        if (prop == null)
            return;
        int curHp = prop.GetBaseProp<int>(RolebaseAttribute.Hp);
        if (curHp >= m_maxHP * useHp || character == null || character.IsDead())
            return;
        // When GetUseItemInfo returns null, no use request is sent.
        Goods.GoodsInfoBase goodsInfo = Singleton<Goods.BackpackInfoManager>.Instance.GetUseItemInfo();
        if (goodsInfo != null)
        {
            Goods.BackpackInfoManager.SendPlayerUseItem(goodsInfo.m_uid, (int)goodsInfo.m_id, 1, false);
        }

    }
    /// <summary>
    /// Runs the checks once per waitTime rather than every frame. The strict greater-than means
    /// slightly more than one second passes between runs.
    /// </summary>
    void Update()
    {
        if (Time.time - curTime > waitTime)
        {
            AddHpPc();
            curTime = Time.time;
            // The bonus label only needs a countdown while a bonus is active. UpdateExpBuff resets
            // expFactor to 1 when time runs out, and that ends these calls.
            if (expFactor != 1f)
                UpdateExpBuff();
        }
    }
    private Character localPlayer
    {
        get {
            Scene scene = WorldState.activeScene;
            if (scene != null)
                return scene.GetLocalPlayer();
            return null;
        }
    }
    /// <summary>
    /// Property data comes from LPersistentData, so reading it does not depend on
    /// WorldState.activeScene.
    /// </summary>
    private RolePropertyComponent getProps
    {
        get {
            return LPersistentData.props;
        }
    }
    /// <summary>
    /// Order matters here. Every widget reference is looked up first, and worldMinLevel is read
    /// before UpdateWorldExp uses it. Signals are hooked before Initialize draws the first values,
    /// and the buff slots are filled before InitBuffIcon positions them.
    /// </summary>
    void Awake()
    {
        worldMinLevel = Goods.GoodsValue.GetValue<int>("worldlevel_exp",35);
        headOffset = transform;
        m_roleButton = headOffset.FindChild("Head").gameObject;
        m_headPicture = m_roleButton.transform.GetComponent<UISprite>();
        m_bloodChange = headOffset.FindChild("BloodChange/Change").GetComponent<UISprite>();
        m_bloodChangeEffect = Common.UnityUtils.RequireComponent<HeadBloodEff>(headOffset.FindChild("BloodChange/Effect").gameObject);

        m_blueChange = headOffset.FindChild("BlueChange/Change").GetComponent<UISprite>();
        m_energyChange = headOffset.FindChild("Energy").GetComponent<UISprite>();
        m_blueChangeEffect = headOffset.FindChild("BlueChange/Effect").GetComponent<UIWidget>();
        m_level = headOffset.FindChild("Level").GetComponent<UILabel>();
        m_name = headOffset.FindChild("Name").GetComponent<UILabel>();

        // The experience bar sits under the ancestor named MainPanel rather than under this panel,
        // so this panel must be inside that hierarchy.
        expOffset = Common.UnityUtils.GetParentTrans(this.transform, "MainPanel").FindChild("Bottom/ExpOffset");
        m_curExp = expOffset.FindChild("CurExp").GetComponent<UISprite>();
        m_expLabel = expOffset.FindChild("ExpLabel").GetComponent<UILabel>();
        m_expFactor = expOffset.FindChild("ExpFactor").GetComponent<UILabel>();
        m_worldExp = expOffset.FindChild("WorldExpFactor").GetComponent<UILabel>();
        if (m_roleButton != null)
            UIEventListener.Get(m_roleButton).onClick += OnClick_Role;
        m_vipName = transform.FindChild("VIPName").GetComponent<UILabel>();
        m_vipIcon = transform.FindChild("VIPIcon").GetComponent<UISprite>();
        UIEventListener.Get(m_vipIcon.gameObject).onClick += OnClick_Vip;
        UpdateVipIcon();
       UpdateWorldExp();
        
        GetBroadcast();
        Initialize();

        // Four fixed buff slots. Each slot's starting x is saved so UpdateIconPos can later pack
        // the visible icons into these positions.
        for (int i = 0; i < 4; i++)
        {
            m_buffIcon[i] = headOffset.FindChild("buff/buff" + i).gameObject;
            m_buffSrcX[i] = m_buffIcon[i].transform.localPosition.x;
        }
        InitBuffIcon();
        InitPKModeUI();
    }
    /// <summary>
    /// Reads every displayed value from the property data and redraws all bars. It does nothing
    /// until property data exists, and it runs again on the AllBattlePropInit signal.
    /// </summary>
    private void Initialize()
    {
        RolePropertyComponent prop = getProps;
        if (prop == null)
            return;
        // Must come before the bar updates so that m_maxHP and m_maxMP are set before they are
        // used as denominators.
        InitMaxHpMp();
        m_curLevel = prop.GetBaseProp<int>(RolebaseAttribute.Level);
        int curHp = prop.GetBaseProp<int>(RolebaseAttribute.Hp);
        int curMp = prop.GetBaseProp<int>(RolebaseAttribute.Sp);
        int curExp = prop.GetBaseProp<int>(RolebaseAttribute.Exp);
        int curEnergy = prop.GetBaseProp<int>(RolebaseAttribute.CurCourage);
        m_career = prop.GetBaseProp<int>(RolebaseAttribute.Career);
        m_maxExp = prop.GetBaseProp<int>(RolebaseAttribute.MaxExp);
        m_maxEnergy = prop.GetBaseProp<int>(RolebaseAttribute.MaxCourage);

        // The portrait sprite is chosen by career and resized to its native pixel size.
        UIResourPath.GetHeadByCareer(m_headPicture, m_career);
        m_headPicture.MakePixelPerfect();
        m_level.text = m_curLevel.ToString();
        m_name.text = prop.GetBaseProp<string>(RolebaseAttribute.Name);
        ChangeBlood(curHp, m_maxHP, false);
        ChangeBlue(curMp, m_maxMP);
        ChangeExp(curExp, m_maxExp);
        ChangeEnergy(curEnergy, m_maxEnergy);
    }
    /// <summary>
    /// Each handler added here must be removed in Destroy with the same method, or the signal keeps
    /// calling into this panel.
    /// </summary>
    private void GetBroadcast()
    {
        Game.Sig.scene.slot_RoleDead += OnRoleDead;
        Game.Sig.property.slot_AttributeChange_int += OnAttributeChangeInt;
        Game.Sig.property.slot_BattleProp += OnBattlePropChange;
        Game.Sig.property.slot_AllBattlePropInit += InitBattleInfo;
        Game.Sig.skill.slot_AddBuff += OnAddBuff;
        Game.Sig.skill.slot_DeleteBuff += OnDeleteBuff;
        Game.Sig.skill.slot_UpdateBuff += OnUpdateBuff;
    }
    /// <summary>
    /// A plain public method, not Unity's OnDestroy message, so the handlers stay attached until
    /// something calls it.
    /// </summary>
    public void Destroy()
    {
        Game.Sig.scene.slot_RoleDead -= OnRoleDead;
        Game.Sig.property.slot_AttributeChange_int -= OnAttributeChangeInt;
        Game.Sig.property.slot_BattleProp -= OnBattlePropChange;
        Game.Sig.property.slot_AllBattlePropInit -= InitBattleInfo;
        Game.Sig.skill.slot_AddBuff -= OnAddBuff;
        Game.Sig.skill.slot_DeleteBuff -= OnDeleteBuff;
        Game.Sig.skill.slot_UpdateBuff -= OnUpdateBuff;
    }
    /// <summary>
    /// Formats the exp bonus and its remaining time; min holds remaining hours. With expFactor 1.5,
    /// 1800 s left gives 0.5, so the minute branch shows "150%(31m)" (1800/60+1). 7200 s gives 2
    /// and shows "150%(2h)". Zero or less shows "100%" and resets expFactor to 1.
    /// </summary>
    public void UpdateExpBuff()
    {
        string str = "100%";
        float expBuffLeftTime = expBuffEndTime - Time.unscaledTime;//Ê£ÓàÊ±¼ä
        float min = expBuffLeftTime / 3600;
        if (min > 0f && min < 1f)
            str = string.Format("{0}%({1}m)", (int)(expFactor * 100f), (int)(expBuffLeftTime / 60f + 1f));
        else if (min >= 1)
            str = string.Format("{0}%({1}h)", (int)(expFactor * 100f), (int)min);
        else
            expFactor = 1;
        m_expFactor.text = str;
    }
    /// <summary>
    /// Shows the world-level exp bonus. For example, world level 60, player level 50 and minimum 35
    /// give a gap of 10, and WorldLevelExp.Get(10) with exp 0.2 yields 20. A gap of zero or less
    /// shows 0, and players below the minimum get an empty label.
    /// </summary>
    public void UpdateWorldExp()
    {
        int curLevel = ItemCheck.GetLevel;
        int delLevel = LPersistentData.worldLevel - curLevel;
        int percent = 0;
        if (delLevel > 0 && curLevel >= worldMinLevel )
        {
            WorldLevelExp levelExp = WorldLevelExp.Get(delLevel);
            if (levelExp != null)
                percent = (int)(levelExp.exp * 100);
        }
        m_worldExp.text = curLevel < worldMinLevel ? string.Empty : string.Format(Locale.TextManager.GetText_S(Locale.TextDef.edit_uiconfigbrowser_formratdir_116), percent, LPersistentData.worldLevel);
    }
    /// <summary>
    /// Ignores clicks on maps that MapUtil reports as arena or cross maps.
    /// </summary>
    private void OnClick_Role(GameObject go)
    {
        Scene scene = WorldState.activeScene;
        Mapsetting mapsetting = (scene != null) ? Mapsetting.Get(scene.mapId) : null;
        if (MapUtil.MapIsArena(mapsetting) || MapUtil.MapIsInCross(mapsetting))
            return;
        MainMenuPanel mainMenuPanel = Singleton<SinglePanelMgr>.Instance.MainMenuPanel;
    }
    /// <summary>
    /// Opens the VIP panel except on arena or cross maps. With no active scene, mapsetting is null
    /// and is passed to MapUtil as is.
    /// </summary>
    private void OnClick_Vip(GameObject go)
    {
        Scene scene = WorldState.activeScene;
        Mapsetting mapsetting = (scene != null) ? Mapsetting.Get(scene.mapId) : null;
        if (MapUtil.MapIsArena(mapsetting) || MapUtil.MapIsInCross(mapsetting))
            return;
        VipPanel.Open();
    }
    /// <summary>
    /// The fill is the stored PerformanceHp property divided by full. A full of 0 or missing
    /// property data leaves the bar unchanged. The ratio is clamped to -1..1 before HeadBloodEff
    /// receives it together with the relative flag.
    /// </summary>
    private void ChangeBlood(int cur, int full, bool relativeValue)
    {
        if (getProps == null || full == 0)
            return;

        m_bloodChange.fillAmount = Mathf.Clamp((float)getProps.GetBaseProp<int>(RolebaseAttribute.PerformanceHp) / full, -1f, 1f);
        m_bloodChangeEffect.SetCurValueEffect(m_bloodChange.fillAmount, relativeValue);
    }
    /// <summary>
    /// MathLib.CalculateRatio supplies the fill for the MP, experience and energy bars alike.
    /// </summary>
    private void ChangeBlue(int currentNum, int fullNum)
    {
        float lerp = MathLib.CalculateRatio(currentNum, fullNum);
        m_blueChange.fillAmount = lerp;
    }
    private void ChangeExp(int currentNum, int fullNum)
    {
        float lerp = MathLib.CalculateRatio(currentNum, fullNum);
        // The label shows the raw numbers, e.g. "350/1000", next to a bar filled by their ratio.
        m_expLabel.text = string.Format("{0}/{1}", currentNum, fullNum);
        m_curExp.fillAmount = lerp;
    }

    private void ChangeLevel(int currentLevel)
    {
        m_level.text = currentLevel.ToString();
    }

    private void ChangeEnergy(int currentNum, int fullNum)
    {
        // Energy updates are skipped when the panel has no energy sprite.
        if (m_energyChange == null)
            return;
        float lerp = MathLib.CalculateRatio(currentNum, fullNum);
        m_energyChange.fillAmount = lerp;
    }
    /// <summary>
    /// ¸üÐÂvipÐÎÏóÐÅÏ¢
    /// </summary>
    private void UpdateVipIcon()
    {
        int curLevel = Singleton<VipManager>.Instance.VipLevel;
        // A VIP level of 0 looks up entry -1 instead of entry 0.
        KnightedLevel vipLevel = KnightedLevel.Get(curLevel != 0 ? curLevel : -1);
        if (vipLevel != null)
        {
            // The sprite is replaced and resized only when its name changes, so repeated
            // reputation signals skip the resize.
            if (m_vipIcon.spriteName != vipLevel.show)
            {
                m_vipIcon.spriteName = vipLevel.show;
                m_vipIcon.MakePixelPerfect();
            }
            // The name label is written only for levels above 0, so at level 0 it keeps its
            // previous text.
            if (curLevel > 0)
                m_vipName.text = vipLevel.txt;
        }
    }
    /// <summary>
    /// Reacts to max-value changes for the local player only. The MP bar follows the resource of
    /// the player's career: holy power for Knight, magic for Magician, rage for SoulReaper, shadow
    /// for Bravo, mechanic power for Mechanic. A max change for another career's resource is
    /// ignored. This mapping must match InitMaxHpMp.
    /// </summary>
    private void OnBattlePropChange(Character character, AllBattleProp type, float value)
    {
        if (character == null || character.IsLocalPlayer() == false)
            return;

        RolePropertyComponent prop = getProps;
        switch (type)
        {
            case AllBattleProp.Maxhp:
                // m_maxHP is updated even when prop is null, so the next redraw uses the new max.
                m_maxHP = (int)value;
                if (prop != null)
                {
                    int curHp = prop.GetBaseProp<int>(RolebaseAttribute.PerformanceHp);
                    ChangeBlood(curHp,m_maxHP, false);
                }
                break;
            case AllBattleProp.Maxholypower:
                if (prop != null)
                {
                    Career career = (Career)prop.GetBaseProp<int>(RolebaseAttribute.Career);
                    if (career == Career.Knight)
                    {
                        m_maxMP = (int)value;
                        int curHp = prop.GetBaseProp<int>(RolebaseAttribute.Sp);
                        ChangeBlue(curHp, (int)value);
                    }
                }
                break;
            case AllBattleProp.Maxmagicpower:
                if (prop != null)
                {
                    Career career = (Career)prop.GetBaseProp<int>(RolebaseAttribute.Career);
                    if (career == Career.Magician)
                    {
                        m_maxMP = (int)value;
                        int curHp = prop.GetBaseProp<int>(RolebaseAttribute.Sp);
                        ChangeBlue(curHp, (int)value);
                    }
                }
                break;
            case AllBattleProp.Maxragepower:
                if (prop != null)
                {
                    Career career = (Career)prop.GetBaseProp<int>(RolebaseAttribute.Career);
                    if (career == Career.SoulReaper)
                    {
                        m_maxMP = (int)value;
                        int curHp = prop.GetBaseProp<int>(RolebaseAttribute.Sp);
                        ChangeBlue(curHp, (int)value);
                    }
                }
                break;
            case AllBattleProp.Maxshadowpower:
                if (prop != null)
                {
                    Career career = (Career)prop.GetBaseProp<int>(RolebaseAttribute.Career);
                    if (career == Career.Bravo)
                    {
                        m_maxMP = (int)value;
                        int curHp = prop.GetBaseProp<int>(RolebaseAttribute.Sp);
                        ChangeBlue(curHp, (int)value);
                    }
                }
                break;
            case AllBattleProp.MaxMechanicPower:
                if (prop != null)
                {
                    Career career = (Career)prop.GetBaseProp<int>(RolebaseAttribute.Career);
                    if (career == Career.Mechanic)
                    {
                        m_maxMP = (int)value;
                        int curHp = prop.GetBaseProp<int>(RolebaseAttribute.Sp);
                        ChangeBlue(curHp, (int)value);
                    }
                }
                break;

            default:
                break;
        }

    }

    /// <summary>
    /// Routes attribute changes for the local player to the matching bar or label. value is the new
    /// attribute value as the signal delivers it.
    /// </summary>
    private void OnAttributeChangeInt(Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (character == null || character.IsLocalPlayer() == false)
            return;

        switch (type)
        {
            case RolebaseAttribute.PerformanceHp:
                // InitMaxHpMp reloads only while a max is still zero, which covers HP or SP
                // arriving before the battle properties.
                InitMaxHpMp();
                ChangeBlood(value, m_maxHP, relativeValue);
                break;
            case RolebaseAttribute.Level:
                // On a level change, MaxExp is read again so the bar uses the new cap.
                // ItemCheck.UnInitialize runs before UpdateWorldExp, which reads
                // ItemCheck.GetLevel.
                m_maxExp = character.props.GetBaseProp<int>(RolebaseAttribute.MaxExp);
                ItemCheck.UnInitialize();
                ChangeExp(character.props.GetBaseProp<int>(RolebaseAttribute.Exp), m_maxExp);
                ChangeLevel(value);
                UpdateWorldExp();
                break;
            case RolebaseAttribute.Exp:
                ChangeExp(value, m_maxExp);
                break;
            case RolebaseAttribute.Sp:
                InitMaxHpMp();
                ChangeBlue(value, m_maxMP);
                break;
            case RolebaseAttribute.CurCourage:
                ChangeEnergy(value, m_maxEnergy);
                break;
            case RolebaseAttribute.PriProp_Reputation:
                // Reputation changes refresh the VIP badge.
                UpdateVipIcon();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Battle-property init signal. The character argument is not checked, and everything is
    /// redrawn from the local property data.
    /// </summary>
    private void InitBattleInfo(Character character)
    {
        Initialize();
    }

    /// <summary>
    /// Reloads both maxima from battle properties, but only while either is 0. A career outside the
    /// five handled leaves m_maxMP at 0, so the reload repeats on every call.
    /// </summary>
    private void InitMaxHpMp()
    {
        RolePropertyComponent prop = getProps;
        if (prop == null)
        {
            return;
        }
        if (m_maxHP == 0 || m_maxMP == 0)
        {
            m_maxHP = (int)prop.GetBattleProp(AllBattleProp.Maxhp);
            Career career = (Career)prop.GetBaseProp<int>(RolebaseAttribute.Career);
            switch (career)
            {
                case Career.Knight:
                    m_maxMP = (int)prop.GetBattleProp(AllBattleProp.Maxholypower);
                    break;
                case Career.Magician:
                    m_maxMP = (int)prop.GetBattleProp(AllBattleProp.Maxmagicpower);
                    break;
                case Career.Bravo:
                    m_maxMP = (int)prop.GetBattleProp(AllBattleProp.Maxshadowpower);
                    break;
                case Career.SoulReaper:
                    m_maxMP = (int)prop.GetBattleProp(AllBattleProp.Maxragepower);
                    break;
                case Career.Mechanic:
                    m_maxMP = (int)prop.GetBattleProp(AllBattleProp.MaxMechanicPower);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// On the local player's death, both bars are emptied. Outside arenas a RequestRevive message
    /// carrying deadTime is posted. When death details exist, they are saved in GameSettingData,
    /// and the killer name and then the killer code are written into the message in that order.
    /// </summary>
    private void OnRoleDead(PelnoTra.Character character, PelnoTra.Character.DeadInfo deadMsg)
    {
        if (character != null && character.IsLocalPlayer())
        { 
            ChangeBlood(0, m_maxHP, false);
            ChangeBlue(0, m_maxMP);
            Scene curScene = WorldState.activeScene;
            if (curScene != null && ArenaData.isInArena == false)
            {
                Message msg = curScene.msger.PostMessage(MessageId.RequestRevive, deadTime);
                if (msg != null)
                {
                    if (deadMsg != null)
                    {
                        Singleton<GameSettingData>.Instance.deadInfo = deadMsg;
                        msg.Write(deadMsg.m_killerName);
                        msg.Write(deadMsg.m_killerCode);
                    }
                }
            }
        }
    }

    //°ÚÌ¯buff
    #region buff
    class BuffIconNode
    {
        /// <summary>
        /// Slot object for this buff, taken from m_buffIcon by m_index.
        /// </summary>
        public GameObject m_iconObj;
        public int m_index;
        /// <summary>
        /// Buff id used to find this node on delete and update.
        /// </summary>
        public ulong m_uid;
        public int m_icon;
        /// <summary>
        /// Duration in seconds for the fill tween.
        /// </summary>
        public float m_during;
    }
    /// <summary>
    /// The four slot objects; the array index is a node's m_index.
    /// </summary>
    GameObject[] m_buffIcon = new GameObject[4];
    /// <summary>
    /// Original x of each slot, indexed by display position.
    /// </summary>
    float[] m_buffSrcX = new float[4];
    /// <summary>
    /// Active buffs in display order, oldest first, at most four, because GetEmptyPlace evicts
    /// index 0 when the list is full.
    /// </summary>
    List<BuffIconNode> m_userInfoAry = new List<BuffIconNode>();
    /// <summary>
    /// Scratch occupancy table rebuilt on each GetEmptyPlace call.
    /// </summary>
    bool[] m_userState = new bool[4];
    private void OnAddBuff(Character owner, ulong uid, int icon, float during, bool isRotate)
    {
        // Only buffs whose owner code matches the stored local player code are shown.
        if (owner.code == PelnoTra.LPersistentData.playerCode)
        {
            AddBuff(uid, icon, during, isRotate);
        }
    }
    private void OnDeleteBuff(Character owner, ulong uid)
    {
        if (owner.code == PelnoTra.LPersistentData.playerCode)
        {
            for (int i = 0; i < m_userInfoAry.Count; i++)
            {
                var stateNode = m_userInfoAry[i];
                if (stateNode != null && stateNode.m_uid == uid)
                {
                    // Breaking right after Remove keeps the loop valid; only the first node with
                    // this uid is dropped.
                    m_userInfoAry.Remove(stateNode);
                    UpdateIconPos();
                    break;
                }
            }
        }

    }
    /// <summary>
    /// An update replaces the node: the old one is removed and AddBuff appends a fresh one. The
    /// buff therefore moves to the last display position and restarts its fill.
    /// </summary>
    private void OnUpdateBuff(Character owner, ulong uid, int icon, float during, bool isRotate)
    {
        if (owner.code == PelnoTra.LPersistentData.playerCode)
        {
            for (int i = 0; i < m_userInfoAry.Count; i++)
            {
                var stateNode = m_userInfoAry[i];
                if (stateNode != null && stateNode.m_uid == uid)
                {
                    m_userInfoAry.Remove(stateNode);
                    break;
                }
            }
            AddBuff(uid, icon, during, isRotate);
        }
    }
    /// <summary>
    /// Icons of 0 or less are not shown. A new node may evict the oldest buff through
    /// GetEmptyPlace. With a positive duration and rotation enabled, the front sprite fills from 0
    /// to 1 over that many seconds; otherwise it stays empty.
    /// </summary>
    private void AddBuff(ulong uid, int icon, float during, bool isRotate)
    {
        if (icon > 0)
        {
            BuffIconNode bufNode = new BuffIconNode();
            bufNode.m_uid = uid;
            bufNode.m_icon = icon;
            bufNode.m_during = during;
            bufNode.m_index = GetEmptyPlace();
            bufNode.m_iconObj = m_buffIcon[bufNode.m_index];
            m_userInfoAry.Add(bufNode);
            UISprite buffFront = bufNode.m_iconObj.transform.FindChild("buffFront").GetComponent<UISprite>();
            UISprite buffIcon = bufNode.m_iconObj.transform.FindChild("buffIcon").GetComponent<UISprite>();
            UIResourPath.SetAllIcon(ResourceType.Skill, buffIcon, bufNode.m_icon.ToString());
            UIResourPath.SetAllIcon(ResourceType.Skill, buffFront, bufNode.m_icon.ToString());
            if (bufNode.m_during > 0 && isRotate != false)
            {
                TweenSpriteFillAmount.Begin(buffFront, bufNode.m_during, 0, 1);
            }
            else
            {
                buffFront.fillAmount = 0;
            }
            UpdateIconPos();        
        }
    }
    /// <summary>
    /// Returns a free slot index. For example, if the list holds nodes in slots 2,0,1,3, the node
    /// in slot 2 is evicted as the oldest and 2 is returned. With fewer than four nodes, the lowest
    /// unused index is returned.
    /// </summary>
    private int GetEmptyPlace()
    {
        if (m_userInfoAry.Count >= 4)
            m_userInfoAry.RemoveAt(0);
        for (int i = 0; i < 4; i++)
            m_userState[i] = false;
        for (int i = 0; i < m_userInfoAry.Count; i++)
            m_userState[m_userInfoAry[i].m_index] = true;
        for (int i = 0; i < 4; i++)
        {
            if (m_userState[i] == false)
                return i;
        }
        return 0;
    }
    /// <summary>
    /// Moves all four slots to x 10000 to hide them. It then places the i-th listed buff's slot at
    /// the i-th original x, so visible icons fill the first positions in list order whatever their
    /// slot. y and z come from slot 0.
    /// </summary>
    private void UpdateIconPos()
    {
        Vector3 vec = m_buffIcon[0].transform.localPosition;
        for (int i = 3; i >= 0; i--)
        {                
            vec.x = 10000;
            m_buffIcon[i].transform.localPosition = vec;
        }
        for (int i = 0; i < m_userInfoAry.Count; i++)
        {          
            vec.x = m_buffSrcX[i];
            m_buffIcon[m_userInfoAry[i].m_index].transform.localPosition = vec;           
        }
    }
    /// <summary>
    /// Rebuilds the icons from the player's buff cache. Walking backwards with eviction keeps the
    /// first four cache entries. Six buffs at indices 0–5 are added as 5,4,3,2,1,0; adding 1 and 0
    /// evicts 5 and 4, leaving 3,2,1,0 in that order. Cached buffs get no rotation, so their fill
    /// stays 0.
    /// </summary>
    private void InitBuffIcon()
    {
        m_userInfoAry.Clear();
        UpdateIconPos();
        Scene scene = WorldState.activeScene;
        if (scene != null)
        {
            LocalPlayer lp = scene.GetLocalPlayer();
            if (lp != null && lp.buffCache != null && lp.buffCache.BuffAry != null)
            {
                List<PelnoTra.Buff> buffary = lp.buffCache.BuffAry;
                for (int i = buffary.Count-1; i >=0; i--)
                {
                    PelnoTra.Buff buff = buffary[i];
                    if (buff.m_icon > 0)
                    {
                        AddBuff(buff.m_uid, buff.m_icon, 10000000,false);
                    }
                }
            }
        }
    }
    #endregion
    /// <summary>
    /// Setting onClick to null drops every handler. Then func is added, or OnClick_Role when func
    /// is null.
    /// </summary>
    public void ReSetOnClickFunc(UIEventListener.VoidDelegate func = null)
    {
        UIEventListener.Get(m_roleButton).onClick = null;
        if (func != null)
            UIEventListener.Get(m_roleButton).onClick += func;
        else
            UIEventListener.Get(m_roleButton).onClick += OnClick_Role;
    }

    #region InitPKModeAboutUI

    PKFlag lpPKFlag { get { return Common.CommonHelper.EntityHelps.GetLocalPlayerPKMode(); } }

    void InitPKModeUI()
    {
        // The timer is static, so only the first panel creates it and later panels share it.
        if(m_playermode_button_timer==null)
        {
            m_playermode_button_timer = new Common.CommonHelper.Clocks(1f, false);
            m_playermode_button_timer.SetAlarm();
        }
        playermode_button = transform.FindChild("playermode_button");
        playermodeLabel = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(transform, "playermode_button/mode_label");
        if (playermode_button != null)
        {
            UIEventListener event_listener = UIEventListener.Get(playermode_button.gameObject);
            // Plain assignment replaces any handler already on the button.
            event_listener.onClick = OnClick_ChangePKMode;
        }
        AdjustPKModeUIByFlag(Common.CommonHelper.EntityHelps.GetLocalPlayerPKMode());
    }

    /// <summary>
    /// Flags other than the three named ones show the freedom-mode text. Nothing happens when there
    /// is no label.
    /// </summary>
    public void AdjustPKModeUIByFlag(PKFlag flag)
    {
        if(playermodeLabel)
        {
            string text_str = Locale.TextManager.GetText_S(Locale.TextDef.Pkmode_freedom);
            switch(flag)
            {
                case PKFlag.PeaceMode:
                    text_str = Locale.TextManager.GetText_S(Locale.TextDef.Pkmode_peace);
                    break;
                case PKFlag.BeastMode:
                    text_str = Locale.TextManager.GetText_S(Locale.TextDef.Pkmode_beast);
                    break;
                case PKFlag.SoleMode:
                    text_str = Locale.TextManager.GetText_S(Locale.TextDef.Pkmode_sole);
                    break;
            }
            playermodeLabel.text = text_str;
        }
    }

    /// <summary>
    /// Cycles PK modes as bit flags. Error and EOF count as PeaceMode, a value of 0 jumps to
    /// SoleMode, and any other value moves one bit left (2 becomes 4). Reaching EOF wraps back to
    /// PeaceMode.
    /// </summary>
    void TryChangeNextPKMode()
    {
        PKFlag nowFlag = lpPKFlag;
        if (nowFlag == PKFlag.Error || nowFlag == PKFlag.EOF) nowFlag = PKFlag.PeaceMode;
        if ((int)nowFlag == 0) RequestTargetPKMode(PKFlag.SoleMode);
        else
        {
            PKFlag targetflag = (PKFlag)((int)nowFlag << 1);
            if (targetflag == PKFlag.EOF) targetflag = PKFlag.PeaceMode;
            RequestTargetPKMode(targetflag);
        }
    }

    void RequestTargetPKMode(PKFlag tagFlag)
    {
        Singleton<PanelLogicManager>.Instance.characterAttributePLogic.RequestChangePKMode(tagFlag);
    }

    /// <summary>
    /// Acts only when the shared timer reports OverTime, then re-arms it, so rapid clicks are
    /// dropped. Battlefield and guild PVP maps refuse the change with a system prompt. With no
    /// active scene, the change is allowed.
    /// </summary>
    void OnClick_ChangePKMode(GameObject go)
    {
        if (m_playermode_button_timer != null && m_playermode_button_timer.OverTime())
        {
            m_playermode_button_timer.SetAlarm();
            bool can_change_mode = true;
            Scene curScene = WorldState.activeScene;
            if(curScene!=null)
            {
                Database.Mapsetting mapsetting = Database.Mapsetting.Get(curScene.mapId);
                can_change_mode = !Singleton<Daily.DailyManager>.Instance.IsBattleField(mapsetting) && !Database.MapUtil.MapIsGuildPVP(mapsetting);
            }
            if (can_change_mode)   
                  TryChangeNextPKMode();
            else
            {
                string str = Locale.TextManager.GetText_S(Locale.TextDef.GuildAssault_OnBattlefieldCannotTradePKMode);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, str);
            }
        }
    }

    #endregion

    #region ÊôÐÔÇÐ»»ºÏ²¢µÄÌØÐ§

    private Transform playermode_button;
    private UILabel playermodeLabel;        //<! ButtonµÄlabel
    /// <summary>
    /// Static, so it outlives this panel and is shared by every instance.
    /// </summary>
    private static Common.CommonHelper.Clocks m_playermode_button_timer;         //<! ButtonµÄ¼ÆÊ±Æ÷
    #endregion ÊôÐÔÇÐ»»ºÏ²¢µÄÌØÐ§
}
