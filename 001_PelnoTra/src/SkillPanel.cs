/*
 * Drives the skill window. It lays out the active, passive and transform skill lists and fills the
 * five slot buttons of each page from the local player's slot tables. It also shows the detail and
 * upgrade panel for the selected skill, and hosts the hang-up settings and the talent page.
 * OnStart resolves every UI node, tags each slot with its 1-based number, selects the active page
 * and precomputes list positions; Update then instantiates one skill entry per frame for each
 * enabled page. Equip, unequip, upgrade and talent requests leave through SkillPanelLogic or
 * Networker, and results come back through the public reload methods and the registered net
 * message handlers. Page fields such as m_slotButs, m_slotStates and m_skillSlotInfoTab are
 * repointed by stateChange and shared by every slot handler.
 */
using UnityEngine;
using System.Collections.Generic;
using PelnoTra;
using CommonTools;
using Network;
using Network.Messages;
using Database;
using Goods;
using Common;
using System;
using Locale;
using PelroTo.VFX;
using Game;

/// <summary>
/// Derives from UIScene, whose OnStart and OnPreDestroy overrides set up and tear down the panel;
/// Update is the plain Unity per-frame message and does the incremental entry loading.
/// </summary>
public class SkillPanel : UIScene
{
    //__________private member___//
    SkillPanelState m_panelState;
    const int m_hangUpSkillSlotMax = 5;                         //最大挂机技能槽
    const int m_hangUpSkillSlotMin = 1;                         //最小挂机技能槽
    /// <summary>
    /// Passed to AddSkillRingAsChild as the depth of the ring effect created on a hang-up slot.
    /// </summary>
    const int SkillEffectDepth = 12; //技能选中效果depth
    const uint m_maxSlotCount = 4u;
    const uint m_minSlotCount = 1u;
    /// <summary>
    /// Threshold for slot numbers in the open-level config rows. Numbers below it are 1-based slot
    /// numbers. Numbers at or above it have it subtracted first, so both 3 and 53 map to list index
    /// 2.
    /// </summary>
    const int m_passLostOpenLvConfMark = 50;

    Transform m_hangUpPanel;
    UIImageButton m_skillReleaseConfBtn;            //技能释放设置按钮
    UILabel m_skillReleaseConfLab;                  //技能释放设置按钮显示标签

    UIImageButton m_configureBtn;                   //0正常对战设置，按钮
    /// <summary>
    /// Tracks whether the battle configure popup and its mask are visible, so the configure button
    /// can toggle between the two states.
    /// </summary>
    bool m_isConfigureShow;
    Transform m_confAttackBtn;                      //1优先攻击玩家，按钮
    Transform m_confTargetBtn;                      //2锁定攻击目标，按钮
    Transform m_confDoubleSkillBtn;                 //3同时释放相同技能
    Transform m_configureOptionPanel;               //0正常对战设置面板
    /// <summary>
    /// Full-area mask shown together with the configure popup; a click on it closes the popup.
    /// </summary>
    Transform m_confMask;

    List<SkillProtoShow> m_skillProtoShow;          //服务器上获取的显示技能各级别的相关信息列表
    List<SkillProtoShow> m_skillInitiative;         //从服务器上获取的主动技能列表
    List<SkillProtoShow> m_skillPassivity;          //从服务器上获取的被动的技能列表
    List<SkillProtoShow> m_skillTransform;          //变身技能列表
    /// <summary>
    /// Indexed by the numeric value of SkillTypeMark (0 active, 1 passive, 2 transform, as the
    /// stateChange summary lists). Update and ShowSkillDetailInfo pick the page list through it.
    /// </summary>
    List<SkillProtoShow>[] m_skillProtoShowArray = new List<SkillProtoShow>[3];
    int[] m_initiativeLevellimit = new int[] { 1, 1, 5, 25, 45 };  
    int[] m_passiveLevellimit = new int[] { 15, 35, 55, 199, 199}; 
    int[] levellimit;                               //技能槽全开需要的等级限制
    int m_inLevelMark = 1;                          //主动技能等级标记
    int m_paLevelMark = 1;                          //被动技能等级标记

    bool m_upGoon = true;

    Transform m_skillPoint;                         //技能的父亲结点
    Transform m_initiativePoint;                    //主动技能的父对象
    Transform m_passivityPoint;                     //被动技能的父对象
    Transform m_transformPoint;                     //变身技能的父对象
    /// <summary>
    /// Parent nodes under which Update instantiates skill entries, in the same page order as
    /// m_skillProtoShowArray.
    /// </summary>
    Transform[] m_skillPointArray = new Transform[3];
    Transform m_maskPanel;                          // 可以允许点击区，即技能选择区域
    Transform m_actMaskPanel;                       //主动区技能选择区 
    Transform m_pasMaskPanel;                       //被动区技能选择区
    Transform m_transMaskPanel;                     //变身区技能选择区

    /// <summary>
    /// Reassigned for every entry built by the single-entry Load_Skill and in Light_Skill, so it
    /// refers to the most recently handled entry rather than to one fixed widget.
    /// </summary>
    UISprite m_skillIcon;                           //技能栏的图标
    UILabel m_skillLevel;                           //技能栏中的技能级别
    /// <summary>
    /// Like m_skillIcon, these three labels point into the latest entry built by the single-entry
    /// Load_Skill. Light_Skill requires them to be non-null before it fills the cool-down and
    /// energy text.
    /// </summary>
    UILabel m_skillName;                            //技能栏中的名字
    UILabel m_skillAttribute;                      //技能是主动还是被动的描述
    UILabel m_skillDescription;                     //技能的描述

    /// <summary>
    /// The skill entry whose Skill_Content/bg highlight is on. stateChange hides that highlight and
    /// clears this field, so a page switch never leaves a highlight behind on the old page.
    /// </summary>
    GameObject m_currentSelect;                     //目前选择的板块
    UIImageButton m_closeButton;

    UIButton m_initiativeButton, m_passiveButton, m_transButton, m_TalentButton;                      //技能分类按钮
    UIPlayTween m_playTween;
    /// <summary>
    /// Points at one of the three per-page button lists below. stateChange repoints it, so handlers
    /// such as UnSelectSkillAndSlot and Equip_Skill act on the page currently shown.
    /// </summary>
    List<UIButton> m_slotButs;                      // 技能的格子
    List<UIButton> m_activeSlotButs = new List<UIButton>();
    List<UIButton> m_passiveSlotButs = new List<UIButton>();
    List<UIButton> m_transformSlotButs = new List<UIButton>();
    /// <summary>
    /// Parallel to m_slotButs by index, with slot n stored at index n - 1. levellock means closed,
    /// empty means open and free, and equiped means open and holding a skill.
    /// </summary>
    List<SlotState> m_slotStates;    //槽的状态 开了，关了
    List<SlotState> m_activeSlotStates = new List<SlotState>();
    List<SlotState> m_passiveSlotStates = new List<SlotState>();
    List<SlotState> m_transformSlotStates = new List<SlotState>();
    /// <summary>
    /// 1-based number of the slot picked while it was empty, or -1 for none. OnClickOP equips into
    /// it, and UnSelectSkillAndSlot resets it.
    /// </summary>
    int m_skillSlotMark = -1;   //技能栏位置的标记

    bool[] m_loadSkillSwitch = new bool[3];         //切换阶段加载技能
    /// <summary>
    /// Counts the entries already instantiated per page; Update compares it with that page's layout
    /// list to know what remains to be built.
    /// </summary>
    int[] m_skillLoadIndex = new int[3];            //技能加载的阶段，如主动，被动，变身
    /// <summary>
    /// Per page, one (line, column) pair per skill in list order, filled by the list overload of
    /// Load_Skill. Update uses the x component to place entry i at y = -line * 130.
    /// </summary>
    List<Vector2>[] m_skillLineColumn = new List<Vector2>[3] { new List<Vector2>(), new List<Vector2>(), new List<Vector2>() };

    /// <summary>
    /// Repointed by stateChange to the current page's slot table. Its keys are 1-based slot numbers
    /// and its values are SkillSlotInfo rows.
    /// </summary>
    Common.DataTable m_skillSlotInfoTab;            //服务器上所传下来的技能槽中的技能
    GameObject m_selectObject;                      //点击的Gameobject
    GameObject m_uiMarkObject;                      // 技能选择框
    /// <summary>
    /// The local player's skills.baseInfo, read in OnStart and left unset when there is no scene or
    /// player. The single-entry Load_Skill lights an entry only when this table contains its ID,
    /// and OpenSkillSlotItem sets slot icons only when the table is non-empty.
    /// </summary>
    Common.DataTable skillInfoTab;
    /// <summary>
    /// ID shown in the detail panel and used by the upgrade and equip buttons, with 0 meaning none.
    /// stateChange clears it, then restores it from m_selectSkillIDPost for the active and passive
    /// pages.
    /// </summary>
    uint m_curSelectSkillID;                        //当前技能
    /// <summary>
    /// Set by stateChange for the active and passive pages; Update consumes it once to highlight
    /// m_curSelectSkillID and refresh the detail panel.
    /// </summary>
    bool m_isReflush;
    SkillTypeMark currentSkillType;                 // 被动或是主动技能
    /// <summary>
    /// The five talent entries itemGr/item0 to item4. The init handler fills them in message order,
    /// while the level-up handler draws talent n at index n - 1.
    /// </summary>
    GameObject[] m_talentItem =  new GameObject[5];
    GameObject m_Talent_Skill;
    GameObject m_btnLevelUp;
    GameObject m_txtTitle;
    GameObject m_txtName;
    GameObject m_txtContent;
    GameObject m_seletTalenItem;
    GameObject m_txtConsumptionExp;
    GameObject m_txtCurExp;

    /// <summary>
    /// Holds the level-up effect bound to a talent entry; it is stopped before each new effect and
    /// when the panel closes.
    /// </summary>
    BindVFXContainer vfxCont;

    /// <summary>
    /// Keeps the three net message bindings alive from OnStart until closePanel disposes them.
    /// </summary>
    NetMessageReg m_msgReg;
    /// <summary>
    /// Player level read in OnStart and refreshed by SeletTalenItem. The talent page and the talent
    /// init request are gated at 60.
    /// </summary>
    int m_Level;

    Transform m_detailPanel;
    UILabel m_curEffectDes;
    UILabel m_nextEffectDes;
    UILabel m_conditionGold;
    UILabel m_conditionLv;
    Transform m_stuffOffset;
    Transform m_stuffBar;
    Transform m_buttonUp;
    Transform m_buttonOp;
    /// <summary>
    /// Prefab loaded once in OnStart and cloned by ShowSkillDetailInfo for each material the next
    /// skill level needs.
    /// </summary>
    UnityEngine.Object m_itemNode;

    // 记录主动、被动页最后一次选中的技能
    uint[] m_selectSkillIDPost = new uint[2];

    /// <summary>
    /// The material node last passed to OnSelectedGift; its Selected child is set inactive before
    /// another node replaces it.
    /// </summary>
    GameObject m_curSelectedGift;

    /// <summary>
    /// Lock markers over the current and next effect text; ShowSkillDetailInfo turns one on when
    /// only the other level has data.
    /// </summary>
    Transform m_curLockFlag;
    Transform m_nextLockFlag;

    public SkillPanelState panelState
    {
        get
        {
            return m_panelState;
        }
    }

    /// <summary>
    /// 以下为挂机设置代码
    /// </summary>
    public void InitializeHangUpPanel()       
	{
        // The order matters. AddListener needs the references FindComponent sets, and
        // InitHangUpSkillSlot finds slots through FindInitiativeSlotByIndex, which reads the
        // m_activeSlotButs list filled earlier in OnStart.
        FindComponent();
        AddListener();
        InitHangUpSkillSlot();
	}
    /// <summary>
    /// Resolves the hang-up widgets under Anchor/Offset/Initiative_Skill by fixed path. If a node
    /// is renamed, Find returns null and the following GetComponent call throws, so these paths
    /// must match the prefab.
    /// </summary>
    void FindComponent()        //初始化挂机面板组件
    {
        Transform InitiativeSkill = this.transform.Find("Anchor/Offset/Initiative_Skill");
        m_hangUpPanel = InitiativeSkill.Find("HangUpPanel");
        m_skillReleaseConfBtn = InitiativeSkill.Find("Initiative_Content/Below/SkillReleaseConf").GetComponent<UIImageButton>();
        GameObject go = m_skillReleaseConfBtn.gameObject;
        Transform t = go.transform;
        Transform labelTra = t.Find("Label");
        m_skillReleaseConfLab = m_skillReleaseConfBtn.gameObject.transform.Find("Label").GetComponent<UILabel>();
        m_configureBtn = InitiativeSkill.Find("Initiative_Content/HangUp/Configure").GetComponent<UIImageButton>();
        m_configureOptionPanel = InitiativeSkill.Find("Initiative_Content/HangUp/ConfigureOption");
        m_confMask = m_configureOptionPanel.Find("ConfMaskGO");

        m_confAttackBtn = m_configureOptionPanel.Find("Attack/AttackButton");
        m_confTargetBtn = m_configureOptionPanel.Find("Target/TargetButton");
        m_confDoubleSkillBtn = m_configureOptionPanel.Find("Skill/SkillButton");

        // Fills the hang-up help text from the localized table each time the panel initializes.
        UILabel notesLab = m_hangUpPanel.Find("Notes/24_n_1").GetComponent<UILabel>();
        notesLab.text = TextManager.GetText_S(TextDef.Skill_HangUp_Notes);
    }

    /// <summary>
    /// Subscriptions are made only when the four main references resolved. The two Sig.skill
    /// subscriptions are removed again by RemoveListener during OnPreDestroy.
    /// </summary>
    void AddListener()          //事件处理
    {
        if (m_skillReleaseConfBtn != null && m_configureBtn != null && m_confAttackBtn != null && m_confTargetBtn != null)
        {
            UIEventListener.Get(m_skillReleaseConfBtn.gameObject).onClick += OnClick_SkillReleaseConfBtn;
            UIEventListener.Get(m_configureBtn.gameObject).onClick += OnClick_ConfigureBtn;
            UIEventListener.Get(m_confAttackBtn.gameObject).onPress += OnPress_ConfAttackBtn;
            UIEventListener.Get(m_confTargetBtn.gameObject).onPress += OnPress_ConfTargetBtn;
            UIEventListener.Get(m_confDoubleSkillBtn.gameObject).onPress += OnPress_ConfDoubleSkillBtn;
            UIEventListener.Get(m_confMask.gameObject).onClick += OnClick_ConfMask;

            UIEventListener.Get(m_configureOptionPanel.Find("Confirm").gameObject).onClick += OnClick_Close;

            // These signal handlers are how slot visuals follow a hang-up change. The toggle in
            // OnClick_SlotInSkillRelaseState changes only the player's skill data, and the rings
            // and markers are drawn here in response.
            Sig.skill.slot_AddHangUpSkillSlot += this.AddHangUpSkillSlot;
            Sig.skill.slot_DelHangUpSkillSlot += this.DelHangUpSkillSlot;
        }
    }

    /// <summary>
    /// The popup's Confirm button only hides the popup; each option toggle has already written its
    /// flag to the blackboard on press.
    /// </summary>
    void OnClick_Close(GameObject go)
    {
        HiddenConfigurePanel();
    }
    /// <summary>
    /// Must mirror the signal subscriptions in AddListener, so a destroyed panel no longer receives
    /// slot signals.
    /// </summary>
    protected void RemoveListener()
    {
        Sig.skill.slot_AddHangUpSkillSlot -= this.AddHangUpSkillSlot;
        Sig.skill.slot_DelHangUpSkillSlot -= this.DelHangUpSkillSlot;
    }
    /// <summary>
    /// Reacts only for the local player's character. Slot indices outside 1 to 5, or indices
    /// without a button, yield no object and are ignored.
    /// </summary>
    void AddHangUpSkillSlot(byte slotIndex, PelnoTra.Character owner)       //技能槽，增加挂机技能
    {
        if (null != owner && owner.IsLocalPlayer())
        {
            GameObject skillSlotGo = FindSlotByIndex(slotIndex);
            if (null != skillSlotGo)
            {
                PlayHangUpSlotVFX(slotIndex, skillSlotGo);
                ShowSkillAutoMark(skillSlotGo);
            }
        }
    }
    /// <summary>
    /// Counterpart of the add handler: removes the ring effect through the GameObject overload and
    /// hides the 24_n_1 marker on the slot.
    /// </summary>
    void DelHangUpSkillSlot(byte slotIndex, PelnoTra.Character owner)           //技能槽，删除挂机技能
    {
        if (null != owner && owner.IsLocalPlayer())
        {
            GameObject skillSlotGo = FindSlotByIndex(slotIndex);
            if (null != skillSlotGo)
            {
                // Binds to the (byte, GameObject) overload because the second argument is a
                // GameObject, so this is not a recursive call.
                DelHangUpSkillSlot(slotIndex, skillSlotGo);
                HiddenSkillAutoMark(skillSlotGo);
            }
        }
    }
    /// <summary>
    /// Restores the visuals for every slot already in the player's hang-up list, then syncs the
    /// configure check marks. For example, a list {1, 3} gives rings and markers on active slots
    /// one and three.
    /// </summary>
    public void InitHangUpSkillSlot()             //初始化挂机技能槽
    {
        if (null != WorldState.activeScene)
        {
            LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
            if (null != localPlayer && null != localPlayer.skills)
            {
                List<byte> hangUpSkillSlotIndex = localPlayer.skills.hangUpSkillSlot;
                if (null != hangUpSkillSlotIndex && hangUpSkillSlotIndex.Count > 0)
                {
                    for (int i = 0; i < hangUpSkillSlotIndex.Count; i++)
                    {
                        // FindSlotByIndex can return null for an out-of-range index; both calls
                        // below return early on null.
                        GameObject skillSlotGo = FindSlotByIndex(hangUpSkillSlotIndex[i]);
                        PlayHangUpSlotVFX(hangUpSkillSlotIndex[i], skillSlotGo);
                        ShowSkillAutoMark(skillSlotGo);
                    }
                }
            }
        }

        InitConfigureBtnCheck();
    }

    /// <summary>
    /// Only turns check marks on for flags that are set; flags that are off leave their Check
    /// sprite in whatever state the prefab has.
    /// </summary>
    void InitConfigureBtnCheck()
    {
        if(null != WorldState.activeScene)
        {
            LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
            if(null != localPlayer)
            {
                PlayerController playerController = localPlayer.actionCmdController as PlayerController;
                if(null != playerController && null != playerController.blackboard)
                {
                    if (playerController.blackboard.lockedAttackFlag)
                        ShowConfTargetSelect();
                    if (playerController.blackboard.attackPlayerPriority)
                        ShowConfAttackSelect();
                    if (playerController.blackboard.doubleSkillFlag)
                        ShowConfSkillSelect();
                }
            }
        }
    }

    /// <summary>
    /// Accepts 1-based indices from 1 to 5, and looks up hang-up slots only among the active page's
    /// slot buttons.
    /// </summary>
    GameObject FindSlotByIndex(byte slotIndex)        //寻找槽
    {
        if (m_hangUpSkillSlotMin <= slotIndex && m_hangUpSkillSlotMax >= slotIndex)
        {

                Transform skillSlot = FindInitiativeSlotByIndex(slotIndex);
                if (null != skillSlot)
                {
                    return skillSlot.gameObject;
                }

        }
        return null;
    }


    public void AddHangUpSkillSlot(byte slotIndex, GameObject go)       //技能槽，增加挂机技能
    {
        PlayHangUpSlotVFX(slotIndex, go);
    }
    public void DelHangUpSkillSlot(byte slotIndex, GameObject go)       //技能槽，删除挂机技能
    {
        StopHangUpSlotVFX(slotIndex, go);
    }
    /// <summary>
    /// Ring objects are kept in the shared slotPrefabs dictionary keyed by slot index. A slot that
    /// already has a ring is skipped, so repeated add signals do not stack rings.
    /// </summary>
    void PlayHangUpSlotVFX(byte slotIndex, GameObject go)           //播放技能
    {
        if (null == go)
        {
            return;
        }
        if(!Singleton<PanelLogicManager>.Instance.skillPanelLogic.slotPrefabs.ContainsKey(slotIndex))
        {
            GameObject instantiateObject = Singleton<UIBtnEffectTool>.Instance.AddSkillRingAsChild(go, SkillEffectDepth);

            if (null != instantiateObject)
            {
                Singleton<PanelLogicManager>.Instance.skillPanelLogic.slotPrefabs.Add(slotIndex, instantiateObject);
            }
        }
    }
    /// <summary>
    /// Destroys the stored ring and drops its key, which lets a later PlayHangUpSlotVFX for the
    /// same slot create a new one. go serves only as a guard; the ring is found by index alone.
    /// </summary>
    void StopHangUpSlotVFX(byte slotIndex, GameObject go)          //删除技能
    {
        if (null == go)
        {
            return;
        }
        GameObject skillSlotTemp = null;
        if(Singleton<PanelLogicManager>.Instance.skillPanelLogic.slotPrefabs.TryGetValue(slotIndex,out skillSlotTemp) && null != skillSlotTemp)
        {
            GameObject.Destroy(skillSlotTemp);
            Singleton<PanelLogicManager>.Instance.skillPanelLogic.slotPrefabs.Remove(slotIndex);
        }
    }

    /// <summary>
    /// Toggles between normal and hang-up mode; the button label and the bottom hang-up panel
    /// switch with it.
    /// </summary>
    void OnClick_SkillReleaseConfBtn(GameObject go)     //技能释放设置按钮
    {
        if (panelState == SkillPanelState.HangUpState)
        {
            GoNomalState();
        }
        else
        {
            GoHangUpState();
        }
    }
    /// <summary>
    /// Runs on every unlocked slot click, because UnlockSlot adds it next to OnClick_SkillSlot, but
    /// it acts only in hang-up mode. The slot's 1-based number comes from the custom data tagged in
    /// OnStart; data that does not parse leaves index at 0.
    /// </summary>
    public void OnClick_SlotInSkillRelaseState(GameObject go)            //当在技能释放状模式下，选中一个槽 响应事件 不能选中特殊槽
    {
        if (panelState == SkillPanelState.HangUpState)
        {
            int index = 0;
            string indexData = UICustomDataHolder.Get(go).data as string;
            int.TryParse(indexData, out index); 

            if (index > m_hangUpSkillSlotMax)
                return;
            // Recording the slot here lets a later switch back to normal mode clear its check mark
            // through UnSelectSkillAndSlot.
            m_skillSlotMark = index;
            if (null != WorldState.activeScene)
            {
                LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
                if (null != localPlayer)
                {
                    // 以此来设置 有些特殊的技能 如果该槽位由特殊的技能存在就不能设置
                    if (localPlayer.skills.IsHangUpSkillSlot((byte)index))
                    {
                        localPlayer.skills.DelHangUpSkillSlot((byte)index);
                    }
                    else
                    {
                        localPlayer.skills.AddHangUpSkillSlot((byte)index);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Toggles the popup. The mask and the popup are always shown and hidden together, so a click
    /// outside the popup can close it.
    /// </summary>
    void OnClick_ConfigureBtn(GameObject go)            //挂机面板对战设置按钮
    {
        if (m_isConfigureShow)
            HiddenConfigurePanel();
        else
        {
            m_isConfigureShow = true;

            m_confMask.gameObject.SetActive(true);
            m_configureOptionPanel.gameObject.SetActive(true);
        }
    }
    void HiddenConfigurePanel()                         //隐藏选择面板
    {
        m_isConfigureShow = false;
        m_confMask.gameObject.SetActive(false);
        m_configureOptionPanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// Acts on press-down only (isPress true), so one tap toggles once. The check sprite and the
    /// blackboard flag flip together, which keeps the display equal to the stored setting.
    /// </summary>
    void OnPress_ConfAttackBtn(GameObject go, bool isPress)         //开启或关闭优先攻击玩家按钮
    {
        if (false == isPress)
            return;

        if (null != WorldState.activeScene)
        {
            LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
            if (null != localPlayer)
            {
                PlayerController playerController = localPlayer.actionCmdController as PlayerController;
                if (null != playerController && null != playerController.blackboard)
                {
                    if (playerController.blackboard.attackPlayerPriority)
                    {
                        HiddenConfAttackSelect();
                        playerController.blackboard.Write_AttackPlayerPriority(false);
                    }
                    else
                    {
                        ShowConfAttackSelect();
                        playerController.blackboard.Write_AttackPlayerPriority(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same press-down toggle as the attack option, applied to the blackboard's lockedAttackFlag.
    /// </summary>
    void OnPress_ConfTargetBtn(GameObject go, bool isPress)        //开启或关闭优先攻击锁定目标按钮
    {
        if (false == isPress)
            return;

        if (null != WorldState.activeScene)
        {
            LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
            if (null != localPlayer)
            {
                PlayerController playerController = localPlayer.actionCmdController as PlayerController;
                if (null != playerController && null != playerController.blackboard)
                {
                    if (playerController.blackboard.lockedAttackFlag)
                    {
                        HiddenConfTargetSelect();
                        playerController.blackboard.Write_LockedAttackFlag(false);
                    }
                    else
                    {
                        ShowConfTargetSelect();
                        playerController.blackboard.Write_LockedAttackFlag(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same press-down toggle, applied to the blackboard's doubleSkillFlag.
    /// </summary>
    void OnPress_ConfDoubleSkillBtn(GameObject go, bool isPress)
    {
        if (false == isPress)
            return;

        if (null != WorldState.activeScene)
        {
            LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
            if (null != localPlayer)
            {
                PlayerController playerController = localPlayer.actionCmdController as PlayerController;
                if (null != playerController && null != playerController.blackboard)
                {
                    if (playerController.blackboard.doubleSkillFlag)
                    {
                        HiddenConfSkillSelect();
                        playerController.blackboard.Write_DoubleSkillFlag(false);
                    }
                    else
                    {
                        ShowConfSkillSelect();
                        playerController.blackboard.Write_DoubleSkillFlag(true);
                    }
                }
            }
        }
    }

    void OnClick_ConfMask(GameObject go)
    {
        HiddenConfigurePanel();
    }
    /// <summary>
    /// This and the five helpers after it each look up the Check child under one option button and
    /// set it active or inactive.
    /// </summary>
    void ShowConfAttackSelect()           //显示优先攻击玩家勾选
    {
        UISprite sprite = m_confAttackBtn.Find("Check").GetComponent<UISprite>();
        if (null != sprite)
        {
            sprite.gameObject.SetActive(true);
        }
    }
    void HiddenConfAttackSelect()         //隐藏优先攻击玩家勾选
    {
        UISprite sprite = m_confAttackBtn.Find("Check").GetComponent<UISprite>();
        if (null != sprite)
        {
            sprite.gameObject.SetActive(false);
        }
    }

    void ShowConfTargetSelect()
    {
        UISprite sprite = m_confTargetBtn.Find("Check").GetComponent<UISprite>();
        if(null != sprite)
        {
            sprite.gameObject.SetActive(true);
        }
    }

    void HiddenConfTargetSelect()
    {
        UISprite sprite = m_confTargetBtn.Find("Check").GetComponent<UISprite>();
        if (null != sprite)
        {
            sprite.gameObject.SetActive(false);
        }
    }

    void ShowConfSkillSelect()
    {
        UISprite sprite = m_confDoubleSkillBtn.Find("Check").GetComponent<UISprite>();
        if (null != sprite)
        {
            sprite.gameObject.SetActive(true);
        }
    }
    void HiddenConfSkillSelect()
    {
        UISprite sprite = m_confDoubleSkillBtn.Find("Check").GetComponent<UISprite>();
        if (null != sprite)
        {
            sprite.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 以下为技能槽设置代码
    /// </summary>
    void GoHangUpState()                //进入挂机状态
	{
        m_panelState = SkillPanelState.HangUpState;                                     //标记为挂机状态
        m_skillReleaseConfLab.text = TextManager.GetText_S(TextDef.Skill_Relase_Conf2); //显示释放模式
        if (null != m_hangUpPanel)
        {
            m_hangUpPanel.gameObject.SetActive(true);                               //底部显示挂机面板
        }
        // Hides every slot check mark of the current page, since in hang-up mode a slot click
        // toggles auto-cast instead of marking a target slot.
        UnableAllSelectMark();
	}
	void GoNomalState()                 //进入一般状态
    {
        m_panelState = SkillPanelState.NomalState;                                  //标记为一般状态
        m_skillReleaseConfLab.text = TextManager.GetText_S(TextDef.Skill_Relase_Conf1);     //显示设置模式

        if (null != m_hangUpPanel)      //隐藏底部挂机面板
        {
            m_hangUpPanel.gameObject.SetActive(false);
        }
        // Shows check marks on every open, empty slot as equip targets, then clears any single
        // slot mark left from before.
        EnableAllOpenSlotSelectMark();
	}

    /// <summary>
    /// 24_n_1 is the child under a slot button used as the auto-cast marker.
    /// </summary>
    void ShowSkillAutoMark(GameObject hangSlot)     //显示自动标记
    {
        if(null != hangSlot)
        {
            hangSlot.transform.Find("24_n_1").gameObject.SetActive(true);
        }
    }

    void HiddenSkillAutoMark(GameObject hangSlot)       //隐藏自动标记
    {
        if(null != hangSlot)
        {
            hangSlot.transform.Find("24_n_1").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Builds the whole panel. The sequence at its end (stateChange, Load_Skill, OpenSkillSlotItem,
    /// hang-up init, message registration, talent request) depends on all references above having
    /// been resolved, and it reads the skill lists SkillPanelLogic currently holds.
    /// </summary>
    protected override void OnStart()
    {
        // Labels are filled first; FillArtFontLabel finds its own nodes and needs none of the
        // fields set below.
        FillArtFontLabel();

        LocalPlayer localPlayer = null;
        m_playTween = Common.UnityUtils.RequireComponent<UIPlayTween>(this.gameObject);
        m_currentSelect = null;
        currentSkillType = SkillTypeMark.Active;                // 初始的状态 默认为主动技能

        if (null != WorldState.activeScene)
        {
            localPlayer = WorldState.activeScene.GetLocalPlayer();
            if (null != localPlayer && null != localPlayer.skills)
            {
                skillInfoTab = localPlayer.skills.baseInfo;
            }
        }

        vfxCont = new BindVFXContainer();

        // 解析数据
        SkillPanelLogic skillInfo = Singleton<PanelLogicManager>.Instance.skillPanelLogic;

        // These fields hold references to SkillPanelLogic's lists, not copies;
        // ReLoadTransformSkill later fetches the transform list from it again.
        m_skillInitiative = skillInfo.skillActive;
        m_skillPassivity = skillInfo.skillPassive;
        m_skillTransform = skillInfo.skillTransform;

        m_skillProtoShowArray[0] = m_skillInitiative;
        m_skillProtoShowArray[1] = m_skillPassivity;
        m_skillProtoShowArray[2] = m_skillTransform;

        // 查看主UI是否有可显示区
        Transform offSetTrans = NGUITools.FindChild(this.transform, "Anchor/Offset");
        Transform initiativeContent = NGUITools.FindChild(offSetTrans, "Initiative_Skill/Initiative_Content");
        Transform passiveContent = NGUITools.FindChild(offSetTrans, "Passive_Skill/Passive_Content");
        Transform transformContent = NGUITools.FindChild(offSetTrans, "Subtitude_Skill/Subtitude_Content");
        m_initiativePoint = NGUITools.FindChild(initiativeContent, "Panel/Point");
        m_passivityPoint = NGUITools.FindChild(passiveContent, "Panel/Point");
        m_transformPoint = NGUITools.FindChild(transformContent, "Panel/Point");

        m_Talent_Skill = NGUITools.FindChild(offSetTrans, "Talent_Skill").gameObject;



        // Loaded synchronously once; each material slot in the detail panel is an instance of it.
        m_itemNode = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>(ResourceIDDefine.GoodsNode, null);

            m_detailPanel = NGUITools.FindChild(offSetTrans, "DetailInfo");
            m_curEffectDes = NGUITools.FindChild(m_detailPanel, "Cur/Content").GetComponent<UILabel>();
            m_nextEffectDes = NGUITools.FindChild(m_detailPanel, "Next/Content").GetComponent<UILabel>();
            m_stuffBar = NGUITools.FindChild(m_detailPanel, "Stuff");
            m_conditionGold = NGUITools.FindChild(m_stuffBar, "Gold").GetComponent<UILabel>();
            m_conditionLv = NGUITools.FindChild(m_stuffBar, "Lv").GetComponent<UILabel>();
            m_stuffOffset = NGUITools.FindChild(m_stuffBar, "Point");
            m_buttonUp = NGUITools.FindChild(m_detailPanel, "ButtonUp");
            m_buttonOp = NGUITools.FindChild(m_detailPanel, "ButtonOp");
            m_curLockFlag = NGUITools.FindChild(m_detailPanel, "Cur/Flag");
            m_nextLockFlag = NGUITools.FindChild(m_detailPanel, "Next/Flag");

            // Up sends a skill upgrade. Op fills a marked slot, unequips, or equips, depending on
            // state; see OnClickOP.
            UIEventListener.Get(m_buttonUp.gameObject).onClick += this.OnClickButtonUp;
            UIEventListener.Get(m_buttonOp.gameObject).onClick += this.OnClickOP;

            // Both lock markers start hidden; ShowSkillDetailInfo decides them for each skill.
            m_curLockFlag.gameObject.SetActive(false);
            m_nextLockFlag.gameObject.SetActive(false);

            Scene scene = WorldState.activeScene;
            if (null != scene)
            {
                localPlayer = scene.GetLocalPlayer();
                if (null != localPlayer && null != localPlayer.props)
                {
                    m_Level = localPlayer.props.GetBaseProp<int>(RolebaseAttribute.Level);

                    // The talent page is shown only from level 60; the talent message handlers use
                    // the same threshold.
                    if (m_Level < 60)
                    {
                        m_Talent_Skill.SetActive(false);
                    }
                    else
                    {
                        m_Talent_Skill.SetActive(true);
                    }
                }
            }

            Transform TalentContent = NGUITools.FindChild(m_Talent_Skill.transform, "Talent_Content/Panel/Point");

            m_btnLevelUp = NGUITools.FindChild(TalentContent.transform, "skillAttribute/btnLevelUp").gameObject;

            // Each talent entry gets a TalentItem component if it lacks one, because the handlers
            // below read and write talent data through it. onClick is assigned, not added, so any
            // earlier click handler on that object is replaced.
            for (int i = 0; i < m_talentItem.Length; ++i)
            {
                m_talentItem[i] = NGUITools.FindChild(TalentContent, "itemGr/item" + i).gameObject;
                UIEventListener.Get(m_talentItem[i]).onClick = btnSelectTalentUpHandler;

                TalentItem talentItem = NGUIMonoBehaviour.GetComponent<TalentItem>(m_talentItem[i]);
                if (null == talentItem)
                {
                    talentItem = m_talentItem[i].AddComponent<TalentItem>();
                }
            }

            Transform skillAttribute = NGUITools.FindChild(TalentContent, "skillAttribute");

            m_txtTitle = NGUITools.FindChild(skillAttribute, "txtTitle").gameObject;

            m_txtName = NGUITools.FindChild(skillAttribute, "itemValue/txtName").gameObject;

            m_txtContent = NGUITools.FindChild(skillAttribute, "itemValue/txtContent").gameObject;

            m_seletTalenItem = NGUITools.FindChild(skillAttribute, "item").gameObject;

            // The detail copy of the selected talent also needs a TalentItem; OnClick_TalenLevelUp
            // reads the talent ID from it.
            TalentItem seletItem = NGUIMonoBehaviour.GetComponent<TalentItem>(m_seletTalenItem);
            if (null == seletItem)
            {
                seletItem = m_seletTalenItem.AddComponent<TalentItem>();
            }

            m_txtConsumptionExp = NGUITools.FindChild(skillAttribute, "txtConsumptionExp").gameObject;

            m_txtCurExp = NGUITools.FindChild(skillAttribute, "txtCurExpGr/txtCurExp").gameObject;



            m_skillPointArray[0] = m_initiativePoint;
            m_skillPointArray[1] = m_passivityPoint;
            m_skillPointArray[2] = m_transformPoint;

            m_closeButton = NGUITools.FindChildComponent<UIImageButton>(offSetTrans, "Background/Close_Button");

            m_actMaskPanel = NGUITools.FindChild(initiativeContent, "Panel/ActMask_Panel");

            m_pasMaskPanel = NGUITools.FindChild(passiveContent, "Panel/PasMask_Panel");

            m_transMaskPanel = NGUITools.FindChild(transformContent, "Panel/TransMask_Panel");

            m_initiativeButton = NGUITools.FindChildComponent<UIButton>(offSetTrans, "Initiative_Skill/Button");

            m_passiveButton = NGUITools.FindChildComponent<UIButton>(offSetTrans, "Passive_Skill/Button");

            m_transButton = NGUITools.FindChildComponent<UIButton>(offSetTrans, "Subtitude_Skill/Button");
            m_TalentButton = NGUITools.FindChildComponent<UIButton>(offSetTrans, "Talent_Skill/Button");
            // Everything from slot wiring to the final open-level labels runs only when these
            // references exist; without them the panel gets no slots and no slot listeners.
            if (null != transform && null != m_passivityPoint && null != m_closeButton)
            {
                UIEventListener.Get(m_closeButton.gameObject).onClick += OnClick_CloseButton;

                

                Transform SkillSlots = NGUITools.FindChild(passiveContent, "Below");

                UIButton pasS1 = NGUITools.FindChildComponent<UIButton>(SkillSlots, "Skill_Slots_One");
                UIButton pasS2 = NGUITools.FindChildComponent<UIButton>(SkillSlots, "Skill_Slots_Two");
                UIButton pasS3 = NGUITools.FindChildComponent<UIButton>(SkillSlots, "Skill_Slots_Three");
                UIButton pasS4 = NGUITools.FindChildComponent<UIButton>(SkillSlots, "Skill_Slots_Four");
                UIButton pasS5 = NGUITools.FindChildComponent<UIButton>(SkillSlots, "Skill_Slots_Five");

                Transform activeSkillSlots = NGUITools.FindChild(initiativeContent, "Below");
                UIButton actS1 = NGUITools.FindChildComponent<UIButton>(activeSkillSlots, "Skill_Slots_One");
                UIButton actS2 = NGUITools.FindChildComponent<UIButton>(activeSkillSlots, "Skill_Slots_Two");
                UIButton actS3 = NGUITools.FindChildComponent<UIButton>(activeSkillSlots, "Skill_Slots_Three");
                UIButton actS4 = NGUITools.FindChildComponent<UIButton>(activeSkillSlots, "Skill_Slots_Four");
                UIButton actS5 = NGUITools.FindChildComponent<UIButton>(activeSkillSlots, "Skill_Slots_Five");


                Transform transformSkillSlots = NGUITools.FindChild(transformContent, "Below");
                UIButton tfS1 = NGUITools.FindChildComponent<UIButton>(transformSkillSlots, "Skill_Slots_1");
                UIButton tfS2 = NGUITools.FindChildComponent<UIButton>(transformSkillSlots, "Skill_Slots_2");
                UIButton tfS3 = NGUITools.FindChildComponent<UIButton>(transformSkillSlots, "Skill_Slots_3");
                UIButton tfS4 = NGUITools.FindChildComponent<UIButton>(transformSkillSlots, "Skill_Slots_4");
                UIButton tfS5 = NGUITools.FindChildComponent<UIButton>(transformSkillSlots, "Skill_Slots_5");

                // 添加技能栏到List中

                
                m_passiveSlotButs.Add(pasS1);
                m_passiveSlotButs.Add(pasS2);
                m_passiveSlotButs.Add(pasS3);
                m_passiveSlotButs.Add(pasS4);
                m_passiveSlotButs.Add(pasS5);

                m_activeSlotButs.Add(actS1);
                m_activeSlotButs.Add(actS2);
                m_activeSlotButs.Add(actS3);
                m_activeSlotButs.Add(actS4);
                m_activeSlotButs.Add(actS5);

                m_transformSlotButs.Add(tfS1);
                m_transformSlotButs.Add(tfS2);
                m_transformSlotButs.Add(tfS3);
                m_transformSlotButs.Add(tfS4);
                m_transformSlotButs.Add(tfS5);

                // Each button is tagged with its 1-based slot number as a string, "1" to "5", and
                // the click handlers parse it back. All slots start as levellock until
                // OpenSkillSlotItem unlocks the open ones.
                for (int i = 0; i < m_activeSlotButs.Count; ++i)
                {
                    addSlotData(m_activeSlotButs[i].gameObject, (i + 1).ToString());
                    m_activeSlotStates.Add(SlotState.levellock);

                }
                for (int i = 0; i < m_passiveSlotButs.Count; ++i)
                {
                    addSlotData(m_passiveSlotButs[i].gameObject, (i+1).ToString());
                    m_passiveSlotStates.Add(SlotState.levellock);
                }
                for (int i = 0; i < m_transformSlotButs.Count; ++i)
                {
                    addSlotData(m_transformSlotButs[i].gameObject, (i+1).ToString());
                    m_transformSlotStates.Add(SlotState.levellock);
                }
                UIEventListener.Get(m_passiveButton.gameObject).onClick += OnClick_PassiveButton;
                UIEventListener.Get(m_initiativeButton.gameObject).onClick += OnClick_InitiativeButton;
                UIEventListener.Get(m_transButton.gameObject).onClick += OnClick_TransButton;
                UIEventListener.Get(m_TalentButton.gameObject).onClick += OnClick_TalentButton;
                UIEventListener.Get(m_btnLevelUp).onClick += OnClick_TalenLevelUp;

                // 标记默认的技能为主动技能
                stateChange(SkillTypeMark.Active);

                // 设置已获得的技能
                Load_Skill(localPlayer);

                // Rebuilds slot states and icons of all three pages from the player's slot tables;
                // passing 0 requests a full refresh.
                OpenSkillSlotItem(SkillTypeMark.Active, 0);
                OpenSkillSlotItem(SkillTypeMark.Passive, 0);
                OpenSkillSlotItem(SkillTypeMark.TransformSkill, 0);

                // Hang-up initialization needs the active slot buttons filled above.
                InitializeHangUpPanel();

                // Binds the handlers for talent init, talent level-up and skill info messages;
                // closePanel disposes them.
                m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[]
                {
                    NetMessageReg.Bind<GS2U_TalentInitAck>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_TalentLevelUpSuccess>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_SkillInfo>(OnNetMessage),
                });

                // Requests talent data only at level 60 or above; the reply is handled by
                // OnNetMessage(GS2U_TalentInitAck).
                InitTalenPanel();

                // Writes the unlock level onto the Lock label of each active and passive slot,
                // taken from the global setup tables.
                SetActiveAndPassiveSkillSlotOpenLv();
            }
        }


    /// <summary>
    /// Fills the talent entries in the order the server lists them, stopping at the shorter of the
    /// message list and the five entries. The first entry becomes the selected talent: its
    /// Checkmark is shown and kept in preCheckmark, so btnSelectTalentUpHandler can hide it later.
    /// </summary>
    void OnNetMessage(GS2U_TalentInitAck iMsg)
    {
        if (PelnoTra.LPersistentData.props == null || PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) < 60)
            return;

        for (int iter = 0; iter < iMsg.m_talentInfos.Count && iter < m_talentItem.Length; ++iter)
        {
            TalentExp te = TalentExp.Get((int)iMsg.m_talentInfos[iter].m_id);
            TalentProp tp = TalentProp.Get((int)iMsg.m_talentInfos[iter].m_id);


            if (null != m_talentItem[iter])
            {
				
                TalentItem talentItem = NGUIMonoBehaviour.GetComponent<TalentItem>(m_talentItem[iter]);
                talentItem.SetData(te, tp, iMsg.m_talentInfos[iter]);

                if (iter == 0)
                {
                    UISprite sprite = NGUITools.FindChildComponent<UISprite>(m_talentItem[0].transform, "Checkmark");
                    (sprite as UISprite).gameObject.SetActive(true);
                    preCheckmark = sprite;

                    SeletTalenItem(tp, te, iMsg.m_talentInfos[iter]);
                }
            }
        }
    }

    /// <summary>
    /// Refreshes the entry of the upgraded talent, found at index m_id - 1 (talent 1 is item0). It
    /// then re-enables the level-up button's collider and plays the level-up effect on that entry.
    /// </summary>
    void OnNetMessage(GS2U_TalentLevelUpSuccess iMsg)
    {
        if (PelnoTra.LPersistentData.props == null || PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) < 60)
            return;

        TalentExp te = TalentExp.Get((int)iMsg.m_talentInfo.m_level);
        TalentProp tp = TalentProp.Get((int)iMsg.m_talentInfo.m_id);

        NGUIMonoBehaviour.GetComponent<TalentItem>(m_talentItem[iMsg.m_talentInfo.m_id-1]).SetData(te, tp, iMsg.m_talentInfo);

        SeletTalenItem(tp, te, iMsg.m_talentInfo);

        NGUIMonoBehaviour.GetComponent<BoxCollider>(m_btnLevelUp).enabled = true;

        // StopAll runs first, so repeated level-ups do not leave several effects running.
        vfxCont.StopAll();

        // 升级成功效果
        vfxCont.Bind(m_talentItem[iMsg.m_talentInfo.m_id-1].transform);
        vfxCont.Play("ui/g_27", true, m_talentItem[iMsg.m_talentInfo.m_id-1].transform, default(Vector3?), PelroTo.LayerUtils.UITop);
    }

    /// <summary>
    /// Applies a new skill level. The cached proto's level is updated, then the entry named by the
    /// skill ID is looked for under the active list first and the passive list second.
    /// UpdateSkillLevel works only on the current page, so the explicit label writes below also
    /// cover an entry on the other page.
    /// </summary>
    void OnNetMessage(GS2U_SkillInfo msg)
    {

        if (msg != null)
        {
            SkillProtoClient proto = Singleton<SkillManager>.Instance.GetSkillProto(msg.m_id);
            if (null != proto)
            {
                if (null != m_initiativePoint)
                {
                    proto.m_level = msg.m_level;

                    Transform target = m_initiativePoint.Find(Convert.ToString(msg.m_id));
                    if (null == target)
                    {
                        target = m_passivityPoint.Find(Convert.ToString(msg.m_id));
                    }

                    if (null != target)
                    {
                        UpdateSkillLevel(msg.m_id, msg.m_level);
                        target.Find("Skill_Content/Level/Label").GetComponent<UILabel>().text = msg.m_level.ToString();
                        PlayerSkillsUpgrading temp = null;
                        // The return value is used as the description row for msg.m_level; the ref
                        // output is not read here.
                        PlayerSkillsUpgrading nextlevelData = PlayerSkillsUpgrading.GetByIdAndLevel((int)msg.m_id, (int)msg.m_level, ref temp);
                        if (null != nextlevelData)
                            target.Find("Skill_Content/Describel/Label").GetComponent<UILabel>().text = nextlevelData.describe;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends the init request only at level 60 or above, matching the guard in the reply handler.
    /// </summary>
    void InitTalenPanel()
    {
        if (m_Level < 60)
            return;

        U2GS_TalentInit tMsg = new U2GS_TalentInit();
        Network.Networker.Instance.SendMessage(tMsg);
    }


    /// <summary>
    /// Shows one talent in the detail area: the selected-item copy, the title and name, then the
    /// effect text. With level data the effect text is tp.txt followed by level times the first
    /// property value, truncated; level 3 with value 2.5 gives 7. The cost label shows the
    /// experience the next level needs.
    /// </summary>
    void SeletTalenItem(TalentProp tp, TalentExp te, TalentInfo talentInfo)
    {
        if (tp == null)
        {
            return;
        }

        NGUIMonoBehaviour.GetComponent<TalentItem>(m_seletTalenItem).SetData(te, tp, talentInfo);

  
		NGUIMonoBehaviour.GetComponent<UILabel>(m_txtTitle).text = tp.Name;

        NGUIMonoBehaviour.GetComponent<UILabel>(m_txtName).text = tp.Name + ":";


        // The effect and cost text are written only when the first paladin entry names a known
        // battle property.
        Database.BattlePropInfo bp = Database.BattlePropInfo.Get(tp.paladin[0].m_battlePropID);
        if (null != bp)
        {

            NGUIMonoBehaviour.GetComponent<UILabel>(m_txtContent).text = tp.txt;

            PelnoTra.Scene scene = WorldState.activeScene;
            if (null != scene)
            {
                LocalPlayer localPlayer = scene.GetLocalPlayer();
                int curExp = 0;
                int consumptionExp = 0;
                string strColor = "[ff0000]";
                if (null != localPlayer && null != localPlayer.props)
                {
                    m_Level = localPlayer.props.GetBaseProp<int>(RolebaseAttribute.Level);
                    curExp = localPlayer.props.GetBaseProp<int>(RolebaseAttribute.Exp);
                }
                //每级增加的天赋值
                if (null == te)
                {
                    NGUIMonoBehaviour.GetComponent<UILabel>(m_txtConsumptionExp).text = Database.TalentExp.Get(1).Exp.ToString();
                }
                else
                {
                    // GetCurProp is keyed by the player's career; only the first returned property
                    // feeds the shown number.
                    TalentProp.Prop[] temp = tp.GetCurProp(ItemCheck.GetCareer);
                    float val = (float)temp[0].m_val;
                    NGUIMonoBehaviour.GetComponent<UILabel>(m_txtContent).text += ((int)(talentInfo.m_level * val)).ToString();
                }
                //天赋升级 消耗的经验的经验
                consumptionExp = (int)talentInfo.m_nextlevelexp;
                NGUIMonoBehaviour.GetComponent<UILabel>(m_txtConsumptionExp).text = talentInfo.m_nextlevelexp.ToString();
                UILabel lblCurExp = NGUIMonoBehaviour.GetComponent<UILabel>(m_txtCurExp);

                lblCurExp.text = curExp.ToString();
                // Equal values count as affordable: 500 needed with 500 held shows green, and
                // anything less shows red.
                lblCurExp.color = (consumptionExp <= curExp) ? Color.green : Color.red;

            }
        }
    }

    /// <summary>
    /// Check mark of the talent entry last selected; closePanel clears it.
    /// </summary>
    UISprite preCheckmark;

    /// <summary>
    /// Moves the check mark to the clicked talent entry and shows its data, read back from the
    /// TalentItem that the message handlers filled.
    /// </summary>
    void btnSelectTalentUpHandler(GameObject go)
    {
        if (preCheckmark != null)
        {
            preCheckmark.gameObject.SetActive(false);
        }
        UISprite sprite = NGUITools.FindChildComponent<UISprite>(go.transform, "Checkmark");
        (sprite as UISprite).gameObject.SetActive(true);

        TalentItem talentItem = NGUIMonoBehaviour.GetComponent<TalentItem>(go);

        SeletTalenItem(talentItem.m_tp, talentItem.m_Te, talentItem.m_talentInfo);

        preCheckmark = sprite;
    }

    /// <summary>
    /// 状态切换  0--主动技能显示区
    ///          1--被动技能显示区
    ///          2--变身技能显示区
    /// </summary>
    bool stateChange(SkillTypeMark changToState)
    {
        // Returns false and changes nothing when there is no scene or local player.
        bool ret = false;
        // 切换前先判别是否已经被切换过，即要不要重新加载数据
        if (null != WorldState.activeScene)
        {
            LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
            if (null != localPlayer)
            {
                // The old page's highlight is removed before the page fields are repointed,
                // because m_currentSelect refers to an entry of the old page.
                if (null != m_currentSelect)
                {
                    m_currentSelect.transform.Find("Skill_Content/bg").gameObject.SetActive(false);
                }
                m_currentSelect = null;
                m_curSelectSkillID = 0;

                currentSkillType = changToState;
                if (changToState == SkillTypeMark.Active)
                {
                    m_skillPoint = m_initiativePoint;

                    m_maskPanel = m_actMaskPanel;
                    m_slotButs = m_activeSlotButs;
                    m_slotStates = m_activeSlotStates;
                    m_skillSlotInfoTab = localPlayer.skills.initiative;
                    m_skillProtoShow = m_skillInitiative;

                    m_isReflush = true;

                    // Restores the last skill picked on this page. If none was picked, the first
                    // skill of the list is chosen, or 0 when the list is empty.
                    m_curSelectSkillID = m_selectSkillIDPost[0];
                    if (m_curSelectSkillID == 0)
                        m_curSelectSkillID = m_skillProtoShowArray[0].Count > 0 ? m_skillProtoShowArray[0][0].m_skillID : 0;
                }
                else if (changToState == SkillTypeMark.Passive)
                {
                    m_skillPoint = m_passivityPoint;

                    m_maskPanel = m_pasMaskPanel;
                    m_slotButs = m_passiveSlotButs;
                    m_slotStates = m_passiveSlotStates;
                    m_skillSlotInfoTab = localPlayer.skills.passive;
                    m_skillProtoShow = m_skillPassivity;

                    m_isReflush = true;

                    m_curSelectSkillID = m_selectSkillIDPost[1];
                    if (m_curSelectSkillID == 0)
                        m_curSelectSkillID = m_skillProtoShowArray[1].Count > 0 ? m_skillProtoShowArray[1][0].m_skillID : 0;
                }
                else if (changToState == SkillTypeMark.TransformSkill)
                {
                    // The transform page neither sets m_isReflush nor picks a selection, so Update
                    // builds its entries without highlighting one.
                    m_skillPoint = m_transformPoint;

                    m_maskPanel = m_transMaskPanel;
                    m_slotButs = m_transformSlotButs;
                    m_slotStates = m_transformSlotStates;
                    m_skillSlotInfoTab = localPlayer.skills.tranformSkill;
                    m_skillProtoShow = m_skillTransform;
                }
                // A type not matched above, such as Talent, keeps the previous page's fields.
                // ChangeLoadSkill then enables only the load switch whose index equals the type's
                // numeric value, if such an index exists.
                ChangeLoadSkill(changToState);
                ret = true;
            }
        }
        return ret;
    }

    /// <summary>
    /// Turns incremental loading on for exactly one page index and off for the others, so Update
    /// builds entries only for the page being shown. For example, Passive enables index 1 and
    /// disables 0 and 2.
    /// </summary>
    void ChangeLoadSkill(SkillTypeMark type)
    {
        for (int i = 0; i < m_loadSkillSwitch.Length; ++i)
        {
            if ((int)type == i)
                m_loadSkillSwitch[i] = true;
            else
                m_loadSkillSwitch[i] = false;
        }
    }

    /// <summary>
    /// Writes localized text into the fixed labels of the three page buttons and the hang-up
    /// controls; OnStart calls it first.
    /// </summary>
    void FillArtFontLabel()
    {
        Transform offSetTrans = NGUITools.FindChild(this.transform, "Anchor/Offset");

        Transform InitiativeSkill = NGUITools.FindChild(offSetTrans, "Initiative_Skill");
        Transform configureOption = NGUITools.FindChild(InitiativeSkill, "Initiative_Content/HangUp/ConfigureOption");
        UILabel indicativeLabel = NGUITools.FindChildComponent<UILabel>(InitiativeSkill, "Button/Label");
        indicativeLabel.text = TextManager.GetText_S(TextDef.SkillPanel_SkillDetailInfo_Type_Initiative);
        
        UILabel passitiveLabel = NGUITools.FindChildComponent<UILabel>(offSetTrans, "Passive_Skill/Button/Label");
        passitiveLabel.text = TextManager.GetText_S(TextDef.SkillPanel_SkillDetailInfo_Type_Passive);

        UILabel forceLabel = NGUITools.FindChildComponent<UILabel>(offSetTrans, "Subtitude_Skill/Button/Label");
        forceLabel.text = TextManager.GetText_S(TextDef.SkillPanel_Button_TransSkill);

        // 挂机
        UILabel hangUpSkillReleaseConfLabel = NGUITools.FindChildComponent<UILabel>(InitiativeSkill, "Initiative_Content/Below/SkillReleaseConf/Label");
        hangUpSkillReleaseConfLabel.text = TextManager.GetText_S(TextDef.Skill_Relase_Conf1);
        UILabel hangUpConfigurelabel = NGUITools.FindChildComponent<UILabel>(InitiativeSkill, "Initiative_Content/HangUp/Configure/24_n_1");
        hangUpConfigurelabel.text = TextManager.GetText_S(TextDef.Skill_HangUp_Configure);
        UILabel hangUpConfAttacklabel = NGUITools.FindChildComponent<UILabel>(configureOption, "Attack/AttackButton/24_n_1");
        hangUpConfAttacklabel.text = TextManager.GetText_S(TextDef.Skill_HangUp_OpenAttack);
        UILabel hangUpConfTargetlabel = NGUITools.FindChildComponent<UILabel>(configureOption, "Target/TargetButton/24_n_1");
        hangUpConfTargetlabel.text = TextManager.GetText_S(TextDef.Skill_HangUp_OpenTarget);
        UILabel hangUpDoubleSkillLabel = NGUITools.FindChildComponent<UILabel>(configureOption, "Skill/SkillButton/24_n_1");
        hangUpDoubleSkillLabel.text = TextManager.GetText_S(TextDef.Skill_HangUp_CastSameSkill);

        // confirm label
        var confirmLabel = NGUITools.FindChildComponent<UILabel>(configureOption, "Confirm/24_n_1").GetComponent<UILabel>();
        confirmLabel.text = TextManager.GetText_S(TextDef.Prop_Confirm);
    }

    /// <summary>
    /// Maps a 1-based slot number to the active slot button at index slotIndex - 1; slot 2 returns
    /// the second button.
    /// </summary>
    public Transform FindInitiativeSlotByIndex(byte slotIndex)
    {
        if (slotIndex - 1 < m_activeSlotButs.Count)
        {
            return m_activeSlotButs[slotIndex - 1].transform;
        }
        return null;
    }

    /// <summary>
    /// Clears the skill data cached in SkillPanelLogic and detaches from the slot signals, so no
    /// handler runs on the destroyed panel.
    /// </summary>
    protected override void OnPreDestroy()
    {
        // 清除缓存的技能数据
        Singleton<PanelLogicManager>.Instance.skillPanelLogic.ClearData();
        RemoveListener();
    }


    /// <summary>
    /// Page buttons first drop any pending slot mark on the page being left, then switch pages. The
    /// active and passive pages show the detail panel again.
    /// </summary>
    void OnClick_PassiveButton(GameObject go)
    {
        // UnSelectSkillAndSlot must run before stateChange, because it indexes m_slotButs, which
        // stateChange repoints to the new page.
        UnSelectSkillAndSlot(-1);
        stateChange(SkillTypeMark.Passive);
        m_detailPanel.gameObject.SetActive(true);
    }


    void OnClick_InitiativeButton(GameObject go)
    {
        UnSelectSkillAndSlot(-1);
        stateChange(SkillTypeMark.Active);
        m_detailPanel.gameObject.SetActive(true);
    }

    void OnClick_TransButton(GameObject go)
    {
        UnSelectSkillAndSlot(-1);
        stateChange(SkillTypeMark.TransformSkill);
    }


    /// <summary>
    /// The talent page hides the skill detail panel; the transform button leaves the panel as it
    /// was.
    /// </summary>
    void OnClick_TalentButton(GameObject go)
    {
        UnSelectSkillAndSlot(-1);
        stateChange(SkillTypeMark.Talent);
        
        m_detailPanel.gameObject.SetActive(false);
    }


    /// <summary>
    /// Sends a level-up for the talent shown in the selected-item copy, with the talent ID narrowed
    /// to a byte for the message. Success comes back through
    /// OnNetMessage(GS2U_TalentLevelUpSuccess).
    /// </summary>
    void OnClick_TalenLevelUp(GameObject go)
    {
        TalentItem talentItem = NGUIMonoBehaviour.GetComponent<TalentItem>(m_seletTalenItem);
        if (talentItem == null)
        {
            return;
        }

        U2GS_TalentLevelUp tMsg =  new U2GS_TalentLevelUp();
        tMsg.m_id = (byte)talentItem.m_tp.id;
        Networker.Instance.SendMessage(tMsg);

    }


    /// <summary>
    /// Added by UnlockSlot, so only unlocked slots react to clicks.
    /// </summary>
    void addSlotListener(GameObject go)
    {
        UIEventListener.Get(go).onClick += OnClick_SkillSlot;
    }

    /// <summary>
    /// Stores the slot's 1-based number as a string on the button; OnClick_SkillSlot and
    /// OnClick_SlotInSkillRelaseState parse it back.
    /// </summary>
    void addSlotData(GameObject go, string data)
    {
        UICustomDataHolder.Get(go).data = data;
    }

    /// <summary>
    /// Drops the selected entry reference and the slot mark. With -1 it uses m_skillSlotMark; with
    /// a slot number it clears that slot's check mark even when no mark is pending. For example,
    /// mark 3 hides the Checkmark of the current page's third button and resets the mark to -1.
    /// </summary>
    void UnSelectSkillAndSlot(int skillSlot = -1)
    {
       // 进行技能与槽的撤换选中状态
            // 撤换原先的选中技能和槽
            if (null != m_selectObject)
            {
                m_selectObject = null;
            }

            int slot = skillSlot == -1 ? m_skillSlotMark : skillSlot;
            if (slot != -1)
            {
                UISprite sprite = NGUITools.FindChildComponent<UISprite>(m_slotButs[slot - 1].transform, "Checkmark");
                sprite.gameObject.SetActive(false);

                m_skillSlotMark = -1;
            }
    }

    bool isNomalPanelState()
    {
        return this.panelState == SkillPanelState.NomalState;
    }

    /// <summary>
    /// Added by UnlockSlot next to the normal click handler; both handlers run on every click, and
    /// each one checks the panel state.
    /// </summary>
    void AddHangUpStateListener(GameObject go)
    {
        UIEventListener.Get(go).onClick += OnClick_SlotInSkillRelaseState;
    }


    /// <summary>
    /// In normal mode, a click on a slot that holds a skill requests its removal, and a click on an
    /// empty slot marks it as the target OnClickOP will fill; the slot's check mark lights either
    /// way. In hang-up mode nothing happens here; OnClick_SlotInSkillRelaseState on the same button
    /// handles it.
    /// </summary>
    void OnClick_SkillSlot(GameObject go)
    {
        int skillSlotMark = -1;          // 技能栏中的Mark

        string skillSlotMarkData = UICustomDataHolder.Get(go).data as string;
        int.TryParse(skillSlotMarkData, out skillSlotMark);

        // 如果选择了技能栏槽
        if (isNomalPanelState())
        {
            // 将被选中板块，变为有背景图片的板块
            UISprite sprite = NGUITools.FindChildComponent<UISprite>(go.transform, "Checkmark");
            sprite.gameObject.SetActive(true);

            // 先查看是否之前有相同的
            // 1、先卸载原先上面的
            if (null != m_skillSlotInfoTab)
            {
                Network.Messages.SkillSlotInfo skillInfo = null;
                if (-1 != skillSlotMark)
                {
                    if (m_skillSlotInfoTab.TryGet(skillSlotMark, out skillInfo))
                    {
                        // ChangeSlotContent only sends the request and masks input. The slot icon
                        // and state are changed by reLoadSkillSlotItem, not here.
                        ChangeSlotContent(skillSlotMark, skillInfo.m_skillID, ChangeType.delete);
                        UnSelectSkillAndSlot(skillSlotMark);
                    }
                    else
                    {
                        // 如果该栏位没有，则标记一下
                        m_skillSlotMark = skillSlotMark;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Hides every check mark on the current page's slots; GoHangUpState uses it when entering
    /// hang-up mode.
    /// </summary>
    public void  UnableAllSelectMark()
	{
		for (int i = 0; i < m_slotButs.Count; ++i) 
		{
			// 关闭所有激活技能选中框
			UISprite sprite = NGUITools.FindChildComponent<UISprite>(m_slotButs[i].transform, "Checkmark");
			sprite.gameObject.SetActive(false);
		}	
	}
	/// <summary>
	/// Skips closed and equipped slots, so only free, open slots show as equip targets.
	/// </summary>
	public void EnableAllOpenSlotSelectMark()
	{
		if(null != m_slotButs)
        {
		    for (int i = 0; i < m_slotButs.Count; ++i)
		    {
                if(null != m_slotStates && m_slotStates.Count > i && m_slotStates[i] != SlotState.levellock && m_slotStates[i] != SlotState.equiped)
                {
			        Transform target = m_slotButs[i].transform.Find("Checkmark");
			        if(target)
			        {
			    	    UISprite sprite = target.GetComponent<UISprite>();
                        if(null != sprite)
                        {
				            sprite.gameObject.SetActive(true);
                        }
			        }
                }
		    }
            UnSelectSkillAndSlot(-1);
        }
	}
	
    /// <summary>
    /// Sends an add or remove request for one slot through SkillPanelLogic; a zero or unknown skill
    /// ID sends nothing. Once a request is sent, the three list masks and PanelTool.Mask_Panel(10,
    /// true) cover input until a slot tween ends in TweenFinish or ReleaseMaskPanel runs, and any
    /// slot mark is cleared.
    /// </summary>
    void ChangeSlotContent(int skillSlotMark, uint skillId, ChangeType changType)
    {
        SkillProtoClient skillProto = null;
        if (0 != skillId)
        {
            skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
        }

        if (null != skillProto)              // 要增加的技能是否存在，防止函数空调用
        {
            bool isOpt = false;
            SkillPanelLogic instance = Singleton<PanelLogicManager>.Instance.skillPanelLogic;
            if (ChangeType.delete == changType)
            {
                if (instance.SendReomveSkillFromSlot(skillId, (uint)skillSlotMark))
                {
                    isOpt = true;
                }
            }
            else if (ChangeType.add == changType)
            {
                if (instance.SendAddSkillToSlot(skillId, (uint)skillSlotMark))
                {
                    isOpt = true;
                }
            }
            if (isOpt)
            {
                ActiveMaskPanels();
                PanelTool.Mask_Panel(10, true);
                UnSelectSkillAndSlot(-1);           // 撤换原本选中的板块
            }
        }
    }

    /// <summary>
    /// Turns the SelectMark of a skill entry on or off; entries that sit in a slot carry it.
    /// </summary>
    void ReMarkSKill(Transform skill, bool isActive)            // 标记选中的技能
    {
        if (null != skill)
        {
            Transform mark = skill.Find("Skill_Content/SelectMark");
            mark.gameObject.SetActive(isActive);
        }
    }
    // 标记替换栏信息
    public void reLoadSkillSlotItem(SkillTypeMark type,uint newIndex, uint skillId, uint oldIndex, uint oldSkillId, uint mark)
    {
        if (mark == 0)
        {
            if (oldIndex >= 1 && oldIndex <= 4)
            {
                GameObject oldGo = null;
                // Any type other than Active or Passive falls to the transform lists, here and in
                // the switches below.
                switch (type)
                {
                    case SkillTypeMark.Active:
                        oldGo = m_activeSlotButs[(int)oldIndex - 1].gameObject;
                        break;
                    case SkillTypeMark.Passive:
                        oldGo = m_passiveSlotButs[(int)oldIndex - 1].gameObject;
                        break;
                    default:
                        oldGo = m_transformSlotButs[(int)oldIndex - 1].gameObject;
                        break;
                }
                
                // The type is passed so ChangeSlotIcon can skip the animation for a page that is
                // not shown.
                ChangeSlotIcon(oldGo, oldSkillId,skillicon.Disappear,type);

                List<SlotState> tempSlotState = null;
                switch (type)
                {
                    case SkillTypeMark.Active:
                        tempSlotState = m_activeSlotStates;
                        break;
                    case SkillTypeMark.Passive:
                        tempSlotState = m_passiveSlotStates;
                        break;
                    default:
                        tempSlotState = m_transformSlotStates;
                        break;
                }
                tempSlotState[(int)oldIndex - 1] = SlotState.empty;
            }

            if (newIndex >= 1 && newIndex <= 4)
            {
                GameObject newGo = null;
                switch (type)
                {
                    case SkillTypeMark.Active:
                        newGo = m_activeSlotButs[(int)newIndex - 1].gameObject;
                        break;
                    case SkillTypeMark.Passive:
                        newGo = m_passiveSlotButs[(int)newIndex - 1].gameObject;
                        break;
                    default:
                        newGo = m_transformSlotButs[(int)newIndex - 1].gameObject;
                        break;
                }
                ChangeSlotIcon(newGo, skillId,skillicon.Appear,type);

                List<SlotState> tempSlotState = null;
                switch (type)
                {
                    case SkillTypeMark.Active:
                        tempSlotState = m_activeSlotStates;
                        break;
                    case SkillTypeMark.Passive:
                        tempSlotState = m_passiveSlotStates;
                        break;
                    default:
                        tempSlotState = m_transformSlotStates;
                        break;
                }
                tempSlotState[(int)newIndex - 1] = SlotState.equiped;

            }
        }
        else if (mark == 1)
        {
            // 如果是从栏位卸载技能，只存在newIndex
            if (newIndex >= 1 && newIndex <= 4)
            {
                GameObject newGo = null;
                switch (type)
                {
                    case SkillTypeMark.Active:
                        newGo = m_activeSlotButs[(int)newIndex - 1].gameObject;
                        break;
                    case SkillTypeMark.Passive:
                        newGo = m_passiveSlotButs[(int)newIndex - 1].gameObject;
                        break;
                    default:
                        newGo = m_transformSlotButs[(int)newIndex - 1].gameObject;
                        break;
                }
                ChangeSlotIcon(newGo, skillId,skillicon.Disappear,type);

                List<SlotState> tempSlotState = null;
                switch (type)
                {
                    case SkillTypeMark.Active:
                        tempSlotState = m_activeSlotStates;
                        break;
                    case SkillTypeMark.Passive:
                        tempSlotState = m_passiveSlotStates;
                        break;
                    default:
                        tempSlotState = m_transformSlotStates;
                        break;
                }
                tempSlotState[(int)newIndex - 1] = SlotState.empty;
            }
        }

        // Only the active and passive pages use the detail panel, so transform changes do not
        // refresh it.
        if (type == SkillTypeMark.Passive || type == SkillTypeMark.Active)
        {
            if (skillId == m_curSelectSkillID)
            {
                ShowSkillDetailInfo(skillId);
            }
        }

    }


    /// <summary>
    /// With slotIndex 0 it rebuilds a page's slots. Every slot is reset to levellock with a hidden
    /// icon, each slot the player has opened is unlocked, and each opened slot found in the slot
    /// table becomes equiped and gets its icon without animation. A nonzero slotIndex unlocks only
    /// that 1-based slot.
    /// </summary>
    public void OpenSkillSlotItem(SkillTypeMark type, byte slotIndex = 0)
    {
        DataTable skillInfo = null;
        List<UIButton> slot = null;
        List<SlotState> skillState = null;
        if (null != WorldState.activeScene)
        {
            LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
            if (null != localPlayer)
            {
                if (type == SkillTypeMark.Passive)
                {
                    skillInfo = localPlayer.skills.passive;
                    slot = m_passiveSlotButs;
                    skillState = m_passiveSlotStates;
                }
                else if (type == SkillTypeMark.Active)
                {
                    skillInfo = localPlayer.skills.initiative;
                    slot = m_activeSlotButs;
                    skillState = m_activeSlotStates;
                }
                else if (type == SkillTypeMark.TransformSkill)
                {
                    skillInfo = localPlayer.skills.tranformSkill;
                    slot = m_transformSlotButs;
                    skillState = m_transformSlotStates;

                }
                if (slotIndex == 0)
                {
                    ClearSkillSlot(slot, skillState);
                    SkillSlotInfo skillSlotInfo = null;

                    for (int i = 0; i < slot.Count; ++i)
                    {
                        if ((type == SkillTypeMark.Passive && localPlayer.skills.IsPassvieSlotOpen((byte)(i+1))) ||
                            (type == SkillTypeMark.Active && localPlayer.skills.IsActiveSlotOpen((byte)(i+1))) ||
                            (type == SkillTypeMark.TransformSkill && localPlayer.skills.IsTransformSlotOpen((byte)(i+1))))
                        {
                            UnlockSlot(slot, skillState, i + 1);

                            // Icons are set only when the player's base skill table is non-empty.
                            if (null != skillInfo && 0 != skillInfoTab.GetArrayCount())
                            {
                                if (skillInfo.TryGet(i + 1, out skillSlotInfo))
                                {
                                    skillState[i] = SlotState.equiped;
                                    ChangeSlotIcon(slot[i].gameObject, skillSlotInfo.m_skillID, skillicon.undefine);
                                }
                            }
                        }

                    }

                }
                else
                {
                    UnlockSlot(slot, skillState, slotIndex);
                }
            }
        }
    }

    /// <summary>
    /// Hides the Lock cover, wires both slot click handlers and marks the slot empty. It does not
    /// look at the slot table, so a caller must set equiped afterwards when the slot holds a skill,
    /// as the full refresh above does.
    /// </summary>
    void UnlockSlot(List<UIButton> slotButtons,List<SlotState> slotStates,int slotIndex)
    {
        Transform lockMask = slotButtons[slotIndex - 1].gameObject.transform.Find("Lock");
        lockMask.gameObject.SetActive(false);
        addSlotListener(slotButtons[slotIndex - 1].gameObject);
        AddHangUpStateListener(slotButtons[slotIndex - 1].gameObject);
        slotStates[slotIndex - 1] = SlotState.empty;
    }


    /// <summary>
    /// Resets every slot to levellock and makes each slot icon transparent rather than removing the
    /// sprite.
    /// </summary>
    void ClearSkillSlot(List<UIButton> slotButs, List<SlotState> slotStates)             //清空加载的技能栏
    {
        for (int i = 0; i < slotButs.Count; ++i)
        {
            slotStates[i] = SlotState.levellock;
        }

        if (null != slotButs && 0 != slotButs.Count)
        {
            for (int i = 0; i < slotButs.Count; ++i)
            {
                UISprite sprite = NGUITools.FindChildComponent<UISprite>(slotButs[i].transform, "Sprite");
                sprite.alpha = 0.0f;
            }
        }
    }

    /// <summary>
    /// Sets the slot icon to the skill's icon and animates it according to iconType. On the visible
    /// page, Appear marks the skill entry and flies the icon from the entry into the slot in 0.2 s.
    /// Disappear clears the mark and fades the icon from 1 to 0 while moving it 60 units up in 0.3
    /// s. undefine marks the entry and shows the icon at once.
    /// </summary>
    void ChangeSlotIcon(GameObject o, uint skillID, skillicon iconType,SkillTypeMark type = SkillTypeMark.Undefine)
    {
        uint id = skillID;
        // The proto is used directly here, so callers must pass an ID that SkillManager knows.
        string icon = Singleton<SkillManager>.Instance.GetSkillProto(id).m_skillIcon;
        Transform iconTrans = NGUITools.FindChild(o.transform, "Sprite");
        UISprite sprite = NGUIMonoBehaviour.GetComponent<UISprite>(iconTrans);
        TweenAlpha tweenAlpha = NGUIMonoBehaviour.GetComponent<TweenAlpha>(iconTrans);
        TweenPosition tweenPos = NGUIMonoBehaviour.GetComponent<TweenPosition>(iconTrans);

        UIResourPath.SetAllIcon(ResourceType.Skill, sprite, icon);
        m_playTween.tweenTarget = sprite.gameObject;
        m_playTween.tweenGroup = 2;
        SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(id);
        Transform skillMask = null;
        if (null != skillProto)
        {
            // Transform is tested first, then active; every other skill is looked up on the
            // passive list.
            if (Singleton<SkillManager>.Instance.IsTransformSkill((int)skillProto.m_skillID))
            {
                skillMask = m_transformPoint.Find(Convert.ToString(skillID));
            }
            else if (Singleton<SkillManager>.Instance.IsActiveSkill(skillProto.m_skillType))
            {
                skillMask = m_initiativePoint.Find(Convert.ToString(skillID));
            }
            else
            {
                skillMask = m_passivityPoint.Find(Convert.ToString(skillID));
            }


            if (iconType == skillicon.Appear)
            {
                EventDelegate.Add(m_playTween.onFinished, new EventDelegate.Callback(TweenFinish));
                if (null != skillMask)
                {
                    ReMarkSKill(skillMask, true);

                    Transform skContentTrans = skillMask.Find("Skill_Content/Skill_Pic/Skill_Icon");
                    if (null != skContentTrans)
                    {
                        // With type Undefine or the shown page the icon flies in; for another page
                        // it is only made visible.
                        if (type != SkillTypeMark.Undefine && type != currentSkillType)
                        {
                            sprite.alpha = 1.0f;
                        }
                        else
                        {
                            sprite.alpha = 1.0f;
                            // Placing the sprite at the entry icon's world position and then
                            // tweening localPosition to zero makes the icon travel from the list
                            // into the slot.
                            sprite.gameObject.transform.position = skContentTrans.position;
                            tweenPos.from = sprite.transform.localPosition;
                            tweenPos.to = new Vector3(0, 0, 0);
                            tweenPos.duration = 0.2f;
                            EventDelegate.Add(tweenPos.onFinished, new EventDelegate.Callback(TweenFinish));
                            tweenPos.ResetToBeginning();
                            tweenPos.PlayForward();
                        }
                    }
                }
            }
            else if (iconType == skillicon.Disappear)
            {
                // On a hidden page the icon is simply made transparent, with no tween and no
                // change to the entry mark.
                if (type != SkillTypeMark.Undefine && type != currentSkillType)
                {
                    sprite.alpha = 0.0f;
                }
                else
                {
                    if (null != skillMask)
                    {
                        ReMarkSKill(skillMask, false);
                    }
                    sprite.alpha = 1.0f;
                    sprite.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                    tweenAlpha.ResetToBeginning();
                    tweenAlpha.from = 1.0f;
                    tweenAlpha.to = 0.0f;
                    tweenAlpha.duration = 0.3f;
                    TweenPosition.Begin(sprite.gameObject, 0.3f, new Vector3(0, 0, 0));
                    tweenPos.from = new Vector3(0, 0, 0);
                    tweenPos.to = new Vector3(0, 60, 0);
                    tweenPos.duration = 0.3f;
                    tweenPos.ResetToBeginning();
                    tweenAlpha.PlayForward();
                    EventDelegate.Add(tweenPos.onFinished, new EventDelegate.Callback(TweenFinish));
                    m_playTween.resetOnPlay = true;
                    tweenPos.PlayForward();
                }
            }
            else
            {
                if (null != skillMask)
                {
                    ReMarkSKill(skillMask, true);
                }
                sprite.alpha = 1.0f;
            }
            // tweenTarget points at the slot sprite only for the duration of this call.
            m_playTween.tweenTarget = null;
        }
    }


    /// <summary>
    /// The three list masks cover the skill lists while a slot request is pending; TweenFinish and
    /// ReleaseMaskPanel hide them again.
    /// </summary>
    void ActiveMaskPanels()
    {
        m_actMaskPanel.gameObject.SetActive(true);
        m_pasMaskPanel.gameObject.SetActive(true);
        m_transMaskPanel.gameObject.SetActive(true);
    }

    void UnActiveMaskPanels()
    {
        m_actMaskPanel.gameObject.SetActive(false);
        m_pasMaskPanel.gameObject.SetActive(false);
        m_transMaskPanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// Unregisters itself from m_playTween.onFinished and then hides the list masks, so the
    /// callback does not stay attached for a later tween.
    /// </summary>
    void TweenFinish()
    {
        EventDelegate.Remove(m_playTween.onFinished, new EventDelegate.Callback(TweenFinish));
        UnActiveMaskPanels();
    }
    /// <summary>
    /// Lets other code hide the list masks without waiting for a slot tween to finish.
    /// </summary>
    public void ReleaseMaskPanel()
    {

        UnActiveMaskPanels();
    }

    /// <summary>
    /// Closes through the panel instance held by SinglePanelMgr, so the registered instance is the
    /// one whose messages and effects are torn down.
    /// </summary>
    void OnClick_CloseButton(GameObject go)
    {

        SkillPanel skillPanel = Singleton<SinglePanelMgr>.Instance.skillPanel;
        skillPanel.closePanel();
    }

    /// <summary>
    /// Closes the scene, then disposes the message bindings and stops the talent effects. m_msgReg
    /// is nulled, so a second close does not dispose it again.
    /// </summary>
    void closePanel()
    {
        Singleton<Common.UIManager>.Instance.CloseScene(this, true);

        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
        }

        m_msgReg = null;

        preCheckmark = null;

        vfxCont.StopAll();
    }

    /// <summary>
    /// 加载技能
    /// </summary>
    /// <param name="lp"></param>
    public void Load_Skill(PelnoTra.LocalPlayer lp)
    {
        // Enables incremental loading of the active page; stateChange has already done the same
        // earlier in OnStart.
        m_loadSkillSwitch[0] = true;

        // The list overload only records layout positions; Update instantiates the entries later,
        // one per frame.
        if (null != m_skillInitiative && m_skillInitiative.Count != 0)
        {
            Load_Skill(m_skillInitiative, m_initiativePoint, 1, lp, SkillTypeMark.Active);
            UISprite sprite = NGUIMonoBehaviour.GetComponent<UISprite>(m_actMaskPanel);
            BoxCollider boxColider = NGUIMonoBehaviour.GetComponent<BoxCollider>(m_actMaskPanel);
            if (null != sprite && null != boxColider)
            {
                // The mask covers all entries: its height is (count / 2 + 1) * 130 with integer
                // division, and its centre moves to -height / 2 + 200. For 7 skills this gives (3
                // + 1) * 130 = 520 and y = -260 + 200 = -60.
                int height = (m_skillInitiative.Count / 2 + 1) * 130;
                sprite.height = height;
                boxColider.size = new Vector3(boxColider.size.x, height, boxColider.size.z);
                Vector3 oldValue = m_actMaskPanel.transform.localPosition;
                m_actMaskPanel.transform.localPosition = new Vector3(oldValue.x, -height / 2 + 200, oldValue.z);
            }
        }


        if (null != m_skillPassivity && m_skillPassivity.Count != 0)
        {
            Load_Skill(m_skillPassivity, m_passivityPoint, 1, lp, SkillTypeMark.Passive);
            UISprite sprite = NGUIMonoBehaviour.GetComponent<UISprite>(m_pasMaskPanel);
            BoxCollider boxColider = NGUIMonoBehaviour.GetComponent<BoxCollider>(m_pasMaskPanel);
            if (null != sprite && null != boxColider)
            {
                int height = (m_skillPassivity.Count / 2 + 1) * 130;
                sprite.height = height;
                boxColider.size = new Vector3(boxColider.size.x, height, boxColider.size.z);
                Vector3 oldValue = m_pasMaskPanel.transform.localPosition;
                m_pasMaskPanel.transform.localPosition = new Vector3(oldValue.x, -height / 2 + 200, oldValue.z);
            }
        }
        LoadTransformSkill(lp);


        // Saves the skill marks held by SkillPanelLogic.
        Singleton<PanelLogicManager>.Instance.skillPanelLogic.SetPrefsSave();
    }

    /// <summary>
    /// 重新加载变身技能
    /// </summary>
    public void ReLoadTransformSkill()
    {
        // Fetched again because the field holds the list reference taken in OnStart.
        m_skillTransform = Singleton<PanelLogicManager>.Instance.skillPanelLogic.skillTransform;

        // 删除变身栏下的子孩子
        if(null != m_transformPoint)
        {
            // Children are detached before Destroy because Unity destroys objects at the end of
            // the frame. Detaching empties childCount at once, so name lookups under
            // m_transformPoint stop finding the old entries.
            for(int i = m_transformPoint.childCount; i > 0; --i)
            {
                Transform child = m_transformPoint.GetChild(i-1);
                child.parent = null;
                GameObject.Destroy(child.gameObject);
            }
        }
        //加载相关的变身栏
        PelnoTra.LocalPlayer lp = null;
        Scene activeScene = WorldState.activeScene;
		if(activeScene != null)
		{
        	lp = activeScene.GetLocalPlayer();
		}
        m_skillProtoShowArray[2] = m_skillTransform;
        // Resetting the layout list and the load counter makes Update rebuild the transform
        // entries, but only while the transform page's load switch is on.
        m_skillLineColumn[2].Clear();
        m_skillLoadIndex[2] = 0;
        LoadTransformSkill(lp);
        // Full refresh of the transform slots, so their states and icons match the new list.
        OpenSkillSlotItem(SkillTypeMark.TransformSkill);
        Singleton<PanelLogicManager>.Instance.skillPanelLogic.SetPrefsSave();
    }

    void LoadTransformSkill(PelnoTra.LocalPlayer lp)
    {
        if (null != m_skillTransform && m_skillTransform.Count != 0)
        {
            Load_Skill(m_skillTransform, m_transformPoint, 1, lp, SkillTypeMark.TransformSkill);
            UISprite sprite = NGUIMonoBehaviour.GetComponent<UISprite>(m_transMaskPanel);
            BoxCollider boxColider = NGUIMonoBehaviour.GetComponent<BoxCollider>(m_transMaskPanel);
            if (null != sprite && null != boxColider)
            {
                int height = (m_skillTransform.Count / 2 + 1) * 130;
                sprite.height = height;
                boxColider.size = new Vector3(boxColider.size.x, height, boxColider.size.z);
                Vector3 oldValue = m_transMaskPanel.transform.localPosition;
                m_transMaskPanel.transform.localPosition = new Vector3(oldValue.x, -height / 2 + 200, oldValue.z);
            }
        }
    }


    /// <summary>
    /// Gives a skill entry its learned look. It hides the open-level Tip and shows the Info row;
    /// active and transform skills also get cool-down and energy text, while passive skills hide
    /// both. The New flag shows the first time a skill is lit, and that is recorded in the skill
    /// marks.
    /// </summary>
    public void Light_Skill(GameObject o, int id,PelnoTra.LocalPlayer lp)
    {
        int index = 0;

        int.TryParse(o.name, out index);

        Transform objectTrans = NGUITools.FindChild(o.transform, "Skill_Content");
        // 挂接相应的图片上去
        m_skillIcon = NGUITools.FindChildComponent<UISprite>(objectTrans, "Skill_Pic/Skill_Icon");
        m_skillLevel = NGUITools.FindChildComponent<UILabel>(objectTrans, "Level/Label");
        GameObject flagLevel = NGUITools.FindChild(objectTrans, "Level").gameObject;
        GameObject flagNew = NGUITools.FindChild(objectTrans, "New").gameObject;
        GameObject flagTip = NGUITools.FindChild(objectTrans, "Tip").gameObject;
        UILabel labelCd = NGUITools.FindChildComponent<UILabel>(objectTrans, "Info/CD");
        UILabel labelEnergy = NGUITools.FindChildComponent<UILabel>(objectTrans, "Info/Energy");

        NGUITools.FindChild(objectTrans, "Info").gameObject.SetActive(true);
        if (null != m_skillIcon && null != m_skillLevel && null != m_skillName && null != m_skillAttribute && null != m_skillDescription && null != flagLevel && null != flagNew)
        {
            m_skillIcon.color = new Color(255, 255, 255);
            flagTip.SetActive(false);

            SkillProtoClient proto = Singleton<SkillManager>.Instance.GetSkillProto((uint)id);
            if (Singleton<SkillManager>.Instance.IsActiveSkill(proto.m_skillType) || Singleton<SkillManager>.Instance.IsTransformSkill((int)proto.m_skillID))
            {
                if (proto.m_cd > 0f)
                {
                    // m_cd is in milliseconds, shown in seconds with one decimal: 2500 displays as
                    // 2.5.
                    labelCd.text = string.Format(TextManager.GetText_S(TextDef.SkillPanel_SkillDetailInfo_Cool_Time), (proto.m_cd / 1000f).ToString("0.0"));
                    labelCd.color = new Color(0.94f, 1f, 0f, 1f);
                }
                else
                {
                    labelCd.text = TextManager.GetText_S(TextDef.SkillPanel_SkillDetailInfo_Cool_NOTIME);
                    labelCd.color = Color.white;
                }
                // A positive cost shows the energy needed, zero shows the no-cost text, and a
                // negative cost shows the energy gained, computed with CostActualEnergy.
                if (proto.m_energyCost > 0f)
                {
                    labelEnergy.text = string.Format(TextManager.GetText_S(TextDef.SkillPanel_SkillDetailInfo_Energy_Need), (int)CombatUtil.GetEnergy(lp, proto));
                }
                else if (proto.m_energyCost == 0f)
                {
                    labelEnergy.text = TextManager.GetText_S(TextDef.SkillPanel_SkillDetailInfo_Energy_NOTIME);
                    labelEnergy.color = Color.white;
                }
                else
                {
                    labelEnergy.text = string.Format(TextManager.GetText_S(TextDef.SkillPanel_SkillDetailInfo_Energy_Add), (int)CombatUtil.CostActualEnergy(lp, proto));
                    labelEnergy.color = new Color(0.94f, 1f, 0f, 1f);
                }
            }
            else
            {
                labelEnergy.gameObject.SetActive(false);
                labelCd.gameObject.SetActive(false);
            }
        }
        SkillMark mark = Singleton<PanelLogicManager>.Instance.skillPanelLogic.GetSkillMask(id);
        if (null != mark)
        {
            // newMark -1 is the unseen state: the New flag shows once, and the mark is set to 1
            // and saved, so later lightings leave the flag off. A skill without any mark is
            // treated the same way and gets a new mark.
            if (mark.newMark == -1)
            {
                flagNew.SetActive(true);
                mark.newMark = 1;

                Singleton<PanelLogicManager>.Instance.skillPanelLogic.SetSkillPrefs(lp, mark);
            }
        }
        else
        {
            mark = new SkillMark();
            flagNew.SetActive(true);
            mark.newMark = 1;
            mark.skillID = id;
            Singleton<PanelLogicManager>.Instance.skillPanelLogic.AddSkillMask(mark);
            Singleton<PanelLogicManager>.Instance.skillPanelLogic.SetSkillPrefs(lp, mark);
        }
    }
    /// <summary>
    /// Computes, without instantiating, a (line, column) pair for each skill and appends it to
    /// m_skillLineColumn for the type, with countLine skills per line. The panel calls it with
    /// countLine 1, so skill i gets line i and column 0, and Update later places it at y = -i *
    /// 130.
    /// </summary>
    public void Load_Skill(List<SkillProtoShow> skill, Transform transf, int countLine, PelnoTra.LocalPlayer lp, SkillTypeMark type)
    {
        int skillLoadIndex = 0;
        int skillLineColumnTotal = 0;
        int skillIndex = 0;
        for (int i = 0; i < skill.Count / countLine; i++)
        {

            bool isCarry = true;
            for (int j = 0; j < countLine; j++)
            {
                List<SkillProtoShow> list = new List<SkillProtoShow>();
                list.Add(skill[skillLoadIndex]);
                
                m_skillLineColumn[(int)type].Add(new Vector2(skillLineColumnTotal, skillIndex));
                list.Clear();
                skillIndex++;
                skillLoadIndex++;
            }
            if (isCarry)
            {
                skillLineColumnTotal++;
            }
            skillIndex = 0;
        }
        if (skill.Count % countLine == 1)
        {
            List<SkillProtoShow> list = new List<SkillProtoShow>();
            list.Add(skill[skillLoadIndex]);
            m_skillLineColumn[(int)type].Add(new Vector2(skillLineColumnTotal, 0));
            list.Clear();  
        }
    }

    /// <summary>
    /// Instantiates one skill entry under transf and wires its Background to OnClick_Select with
    /// the ID as string data. It fills icon, name, type text, level and description. Below the
    /// skill's base level the description uses the level-1 row in gray; otherwise it uses the
    /// current level's row in white. Learned skills are lit, and entries in a slot of their page
    /// get SelectMark.
    /// </summary>
    public GameObject Load_Skill(SkillProtoShow skillProtoShow, Transform transf, PelnoTra.LocalPlayer lp, SkillTypeMark type)
    {
        GameObject skillItem = null;
        if (skillProtoShow != null)
        {
            UnityEngine.Object obj = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>(ResourceIDDefine.SkillContent, null);
            if (obj != null)
            {
                skillItem = UnityEngine.Object.Instantiate(obj) as GameObject;
                // The name is the skill ID; other methods find entries with Find on the ID string
                // and parse names back into IDs.
                skillItem.name = Convert.ToString(skillProtoShow.m_skillID);
                skillItem.transform.parent = transf;
                skillItem.transform.localScale = new Vector3(1, 1, 1);
                skillItem.layer = transf.gameObject.layer;
                UISprite background = NGUITools.FindChildComponent<UISprite>(skillItem.transform, "Background");
                if (null != background)
                {
                    UIEventListener.Get(background.gameObject).onClick += OnClick_Select;
                    UICustomDataHolder.Get(background.gameObject).data = Convert.ToString(skillProtoShow.m_skillID);
                }

                // Skill栏
                Transform objectTrans = NGUITools.FindChild(skillItem.transform, "Skill_Content");
                // 挂接相应的图片上去
                m_skillIcon = NGUITools.FindChildComponent<UISprite>(objectTrans, "Skill_Pic/Skill_Icon");
                m_skillName = NGUITools.FindChildComponent<UILabel>(objectTrans, "Name/Label");
                m_skillAttribute = NGUITools.FindChildComponent<UILabel>(objectTrans, "Attribute/Label");
                m_skillDescription = NGUITools.FindChildComponent<UILabel>(objectTrans, "Describel/Label");
              
                GameObject flagNew = NGUITools.FindChild(objectTrans, "New").gameObject;
                GameObject flagTip = NGUITools.FindChild(objectTrans, "Tip").gameObject;
                UILabel flagTipLabel = NGUITools.FindChildComponent<UILabel>(flagTip.transform, "Value");
                UILabel flagLevel = NGUITools.FindChildComponent<UILabel>(objectTrans, "Level/Label");

                if (null != m_skillIcon && null != m_skillName && null != m_skillAttribute && null != m_skillDescription && null != flagTipLabel && null != flagLevel)
                {
                    UIResourPath.SetAllIcon(ResourceType.Skill, m_skillIcon, skillProtoShow.m_skillIcon);
                    m_skillIcon.transform.parent.gameObject.SetActive(true);
                    // The Tip shows the open level; Light_Skill hides it again for learned skills.
                    flagTipLabel.text = string.Format(TextManager.GetText_S(TextDef.SkillPanel_Skill_OpenLv), skillProtoShow.m_baseLevel.ToString());
                    flagTip.SetActive(true);
                    m_skillName.text = skillProtoShow.m_skillName;

                    SkillProtoClient tempSkill = Singleton<SkillManager>.Instance.GetSkillProto(skillProtoShow.m_skillID);
                    flagLevel.text = tempSkill == null ? string.Empty : tempSkill.m_level.ToString();
                
                    // Only ActiveSkill gets the active label; any other type is labeled passive.
                    if ((int)skillProtoShow.m_skillType == (int)ActionCommandType.ActiveSkill)
                    {
                        m_skillAttribute.text = TextManager.GetText_S(TextDef.SkillPanel_Skill_Active);
                    }
                    else
                    {
                        m_skillAttribute.text = TextManager.GetText_S(TextDef.SkillPanel_Skill_Passive);
                    }
                
                    int level = 0;
                    if (null != LPersistentData.props)
                    {
                        level = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
                    }
                
                    string desc = string.Empty;
    
                    if (null != tempSkill)
                    {
						PlayerSkillsUpgrading temp = null;
                        // 显示当前等级文字描述
                        PlayerSkillsUpgrading next = PlayerSkillsUpgrading.GetByIdAndLevel((int)tempSkill.m_skillID, (int)((level < tempSkill.m_baseLevel) ? 1 : tempSkill.m_level), ref temp);
                        if (null != next)
                        {
                            desc = next.describe;
                    	}
                	}
                    m_skillDescription.text = desc;
                    m_skillDescription.color = (tempSkill == null || level < tempSkill.m_baseLevel) ? Color.gray : Color.white;
                }

                // 设置成选中状态
                if (skillInfoTab.Contains((int)skillProtoShow.m_skillID))
                {
                    Light_Skill(skillItem, (int)skillProtoShow.m_skillID,lp);
                }

                if (null != lp && null != lp.skills)
                {
                    if (type == SkillTypeMark.Active && lp.skills.IsActiveSlotContain(skillProtoShow.m_skillID))
                    {
                        ReMarkSKill(skillItem.transform, true);
                    }
                    else if (type == SkillTypeMark.Passive && lp.skills.IsPassiveSlotContain(skillProtoShow.m_skillID))
                    {
                        ReMarkSKill(skillItem.transform, true);
                    }
                    else if(type == SkillTypeMark.TransformSkill && lp.skills.IsTransformSlotContain(skillProtoShow.m_skillID))
                    {
                        ReMarkSKill(skillItem.transform, true);
                    }
                }
            }
        }

        return skillItem;
    }




    // 根据升级重新加载技能
    public void reLoadChangedSKill(uint skillId)
    {
        // Lights the entry of a changed skill again. The list to search is chosen by skill kind,
        // and the first child whose name parses to skillId goes to Light_Skill. A child name that
        // does not parse counts as 0.
        PelnoTra.LocalPlayer lp = null;

        Scene scene = WorldState.activeScene;
        if (null != scene)
        {
            lp = scene.GetLocalPlayer();
        }

        SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
        if (null != skillProto)
        {                
            if (Singleton<SkillManager>.Instance.IsTransformSkill((int)skillProto.m_skillID))
            {
                for (int i = 0; i < m_transformPoint.childCount; ++i)
                {
                    int index;
                    Transform tf = m_transformPoint.GetChild(i);
                    if(null != tf)
                    {
                        int.TryParse(tf.name, out index);                        
                        if (skillId == index)
                        {
                            Light_Skill(m_transformPoint.GetChild(i).gameObject, index, lp);
                            break;
                        }
                    }
                }
            }
            else if(Singleton<SkillManager>.Instance.IsActiveSkill(skillProto.m_skillType))
            {
                for (int i = 0; i < m_initiativePoint.childCount; ++i)
                {
                    int index;
                    Transform tf = m_initiativePoint.GetChild(i);
                    if(null != tf)
                    {
                        int.TryParse(tf.name, out index);                        
                        if (skillId == index)
                        {
                            Light_Skill(m_initiativePoint.GetChild(i).gameObject, index, lp);
                            break;
                        }
                    }                    
                }
            }
            else
            {

                for (int i = 0; i < m_passivityPoint.childCount; ++i)
                {
                    int index;
                    Transform tf = m_passivityPoint.GetChild(i);
                    if(null != tf)
                    {
                        int.TryParse(tf.name, out index);                        
                        if (skillId == index)
                        {
                            Light_Skill(m_passivityPoint.GetChild(i).gameObject, index, lp);
                            break;
                        }
                    }
                }
            }
        }
        Singleton<PanelLogicManager>.Instance.skillPanelLogic.SetPrefsSave();
    }

    /// <summary>
    /// Scans indexes 0 to count - 1. The table keeps each slot at its own index, so the count is
    /// the highest slot plus one and every slot is checked.
    /// </summary>
    bool slotTableContainsValue(int skillId)
    {
        SkillSlotInfo skillInfo = null;
        for (int i = 0; i < m_skillSlotInfoTab.GetArrayCount(); ++i)
        {
            if (m_skillSlotInfoTab.TryGet(i, out skillInfo))
            {
                if (skillId == skillInfo.m_skillID)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Selects a skill entry from a click on its Background. The data string set in Load_Skill is
    /// parsed to the ID and remembered per page, and the detail panel is redrawn only when a
    /// different entry is clicked. The bg highlight then moves from the old entry to the new one;
    /// entries without a Skill_Content/bg sprite are ignored.
    /// </summary>
    void OnClick_Select(GameObject go)
    {
        string data = UICustomDataHolder.Get(go).data as string;

        Transform parentTrans = go.transform.parent;
        UISprite sprite = null;
        uint id = 0;

        if (null != parentTrans)
        {
            sprite = NGUITools.FindChildComponent<UISprite>((parentTrans as Transform).transform, "Skill_Content/bg");
        }

        if (null != sprite)
        {
            m_selectObject = go.transform.parent.gameObject;       //被选为选中Skill Content
            m_uiMarkObject = m_selectObject;
            id = uint.Parse(data);
            m_curSelectSkillID = id;

            // 自动记录技能的索引ID
            if (this.currentSkillType == SkillTypeMark.Active)
            {
                m_selectSkillIDPost[0] = m_curSelectSkillID;
            }

            if (this.currentSkillType == SkillTypeMark.Passive)
            {
                m_selectSkillIDPost[1] = m_curSelectSkillID;
            }

            // 这里进行相应的技能模式选中
            if (m_currentSelect == null || m_currentSelect != go.transform.parent)
            {
                ShowSkillDetailInfo(id);
            }
            if (null != m_currentSelect)
            {
                m_currentSelect.transform.Find("Skill_Content/bg").gameObject.SetActive(false);
            }


            m_currentSelect = go.transform.parent.gameObject;
            if (null != m_currentSelect)
            {
                m_currentSelect.transform.Find("Skill_Content/bg").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Puts the skill in the first slot whose state is empty, scanning in slot order; with slots
    /// [equiped, empty, empty] it uses slot 2. When no slot is empty, a low-priority system prompt
    /// is shown instead.
    /// </summary>
    void Equip_Skill(uint skillId)
    {
        if (0 != skillId)
        {
            // 寻找第一个技能栏为空的地方穿上该技能，如果都没有，给出提示
            bool isNotEmpty = true;
            for (int i = 0; i < m_slotStates.Count; ++i)
            {
                if (m_slotStates[i] == SlotState.empty)
                {
                    isNotEmpty = false;
                    ChangeSlotContent(i + 1, skillId, ChangeType.add);
                    break;
                }
            }
            if(isNotEmpty)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.SkillPanel_Null_SKillSLot), null, null, 0, MsgPriority.Low);
            }
        }
    }

    /// <summary>
    /// Applies open-level labels from the activeSkill and passiveSkill setup rows; transform slots
    /// get no label here.
    /// </summary>
    void SetActiveAndPassiveSkillSlotOpenLv()
    {
        GlobalSetup gSetup = GlobalSetup.Get("activeSkill");
        SetSkillSlotOpenLv(gSetup,m_activeSlotButs);
        gSetup = GlobalSetup.Get("passiveSkill");
        SetSkillSlotOpenLv(gSetup,m_passiveSlotButs);
        return;
    }

    /// <summary>
    /// Each row of setpara holds a slot number and its open level. Numbers below
    /// m_passLostOpenLvConfMark are 1-based; larger ones are offset by it. Rows (2, 20) and (52,
    /// 20) therefore both put 20 on the second button. Rows that land outside the list are skipped.
    /// </summary>
    void SetSkillSlotOpenLv(GlobalSetup gSetup, List<UIButton> slotButList)
    {
        if(null != gSetup && null != slotButList && null != gSetup && null != gSetup.setpara)
        {
            DataTable table = gSetup.setpara;
            for(int i = 0;i < table.GetArrayCount(); ++i)
            {
                DataTable childTable = null;
                if(table.TryGet(i,out childTable))
                {
                    int skillIndex = childTable.Get<int>(0);
                    int openLv = childTable.Get<int>(1);
                    skillIndex = skillIndex < m_passLostOpenLvConfMark ? skillIndex - 1 : skillIndex - m_passLostOpenLvConfMark - 1;
                    if(skillIndex >= 0 && skillIndex < slotButList.Count)
                    {
                        NGUITools.FindChildComponent<UILabel>(slotButList[skillIndex].transform, "Lock/24_n_2").text = openLv.ToString();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each frame, every enabled page instantiates at most one more entry, placed by its
    /// precomputed line at y = -line * 130, so a long list appears over several frames. When
    /// m_isReflush is set, the remembered selection is highlighted and shown in the detail panel.
    /// </summary>
    void Update()
    {
        for (int i = 0; i < m_loadSkillSwitch.Length; ++i)
        {
            if (m_loadSkillSwitch[i])
            {
                if (m_skillLoadIndex[i] < m_skillLineColumn[i].Count)
                {
                    Scene scene = WorldState.activeScene;
                    if (null != scene)
                    {
                        LocalPlayer localPlayer = scene.GetLocalPlayer();
                        if (null != localPlayer)
                        {
                            GameObject skillItem = Load_Skill(m_skillProtoShowArray[i][m_skillLoadIndex[i]], m_skillPointArray[i], localPlayer, (SkillTypeMark)i);
                            List<Vector2> line = m_skillLineColumn[i];
                            Vector2 skillLine = line[m_skillLoadIndex[i]];
                            skillItem.transform.localPosition = new Vector3(0, -skillLine.x * 130, 0);
                            m_skillLoadIndex[i]++;
                        }
                    }
                }
                // The flag is cleared before the lookup, so the highlight is tried once. On a
                // first visit the default choice is the page's first skill, whose entry this same
                // frame has just built; a remembered ID belongs to a page whose entries were built
                // on an earlier visit.
                if (m_isReflush)
                {
                    m_isReflush = false;
                    Transform skillTf = m_skillPointArray[i].Find(m_curSelectSkillID.ToString());
                    if (null != skillTf)
                    {
                        if (null != m_currentSelect)
                        {
                            m_currentSelect.transform.Find("Skill_Content/bg").gameObject.SetActive(false);
                        }
                        skillTf.Find("Skill_Content/bg").gameObject.SetActive(true);
                        m_currentSelect = skillTf.gameObject;


                        ShowSkillDetailInfo(m_curSelectSkillID);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Redraws the detail panel for skillID. Data comes from the current page list, so on other
    /// pages skillData stays null and the skill counts as inaccessible. A skill is accessible when
    /// SkillManager knows it, it is on the page, and the player has reached its base level. Only
    /// then does the Op button show, and the materials and Up button also need both level rows.
    /// </summary>
    void ShowSkillDetailInfo(uint skillID)
    {
        int curPlayerLv = 0;
        if (null != LPersistentData.props)
        {
            curPlayerLv = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
        }

        SkillProtoShow skillData = null;
        List<SkillProtoShow> currentPageData = null;

        // Relies on Active and Passive being the two lowest SkillTypeMark values, 0 and 1,
        // matching the page order of the arrays.
        if (currentSkillType <= SkillTypeMark.Passive)
            currentPageData = m_skillProtoShowArray[(int)currentSkillType];

        if (null != currentPageData)
        {
            for (int i = 0; i < currentPageData.Count; ++i)
            {
                SkillProtoShow data = currentPageData[i];
                if (data.m_skillID == skillID)
                {
                    skillData = data;
                    break;
                }
            }
        }

        PlayerSkillsUpgrading curlevelData = null;
        PlayerSkillsUpgrading nextlevelData = null;
        SkillProtoClient skill = Singleton<SkillManager>.Instance.GetSkillProto(skillID);
        if (null != skill)
        {
            curlevelData = PlayerSkillsUpgrading.GetByIdAndLevel((int)(skillData == null ? 0 : skillData.m_skillID), (int)skill.m_level, ref nextlevelData);
        }

        m_curEffectDes.text = curlevelData == null ? string.Empty : curlevelData.describe;
        m_nextEffectDes.text = nextlevelData == null ? string.Empty : nextlevelData.describe;

        // At most one lock flag shows: the current one when only a next-level row exists, and the
        // next one when only a current-level row exists.
        m_curLockFlag.gameObject.SetActive((nextlevelData != null) && (curlevelData == null));
        m_nextLockFlag.gameObject.SetActive((curlevelData != null) && (nextlevelData == null));

        bool skillAccessible = skill != null && skillData != null && skillData.m_baseLevel <= curPlayerLv;

        m_stuffBar.gameObject.SetActive(skillAccessible && curlevelData != null && nextlevelData != null);
        if (skillAccessible && curlevelData != null && nextlevelData != null)
        {
            // The level line uses the Lv1 text when the player meets the next level's required
            // player level, and the Lv2 text otherwise; both are formatted with that level.
            string tmp = string.Format(TextManager.GetText_S(curPlayerLv >= nextlevelData.player_level ? TextDef.SkillPanel_SkillDetailInfo_Up_Cond_Lv1 : TextDef.SkillPanel_SkillDetailInfo_Up_Cond_Lv2), nextlevelData.player_level);
            m_conditionLv.text = nextlevelData == null ? string.Empty : tmp;

            m_conditionGold.text = string.Empty;
            if (nextlevelData != null && nextlevelData.currency != null && nextlevelData.currency.Count > 0)
            {
                // Only the first currency node is shown as the gold cost.
                Database.PlayerSkillsUpgrading.Node curr = nextlevelData.currency[0];
                if (curr != null)
                {
                    m_conditionGold.text = string.Format(TextManager.GetText_S(TextDef.SkillPanel_SkillDetailInfo_Up_Cond_Gold), RoleDefine.GetNameOfWealthyType(curr.ID), curr.count);
                }
            }

            // 当前物品需求数量
            int itemId = 0;
            // Clears the previous material selection before the nodes are rebuilt.
            OnSelectedGift(null);
            if (nextlevelData != null && nextlevelData.item != null)
            {
                for (int i = 0; i < nextlevelData.item.Count; ++i)
                {
					Database.PlayerSkillsUpgrading.Node itemNode = nextlevelData.item[i];
                    Database.Item itemInfoShowed = Database.Item.Get(itemNode.ID);
                    if (itemInfoShowed == null)
                    {
                        continue;
                    }

                    // Material nodes are reused by their name ("0", "1", and so on) and placed 80
                    // units apart, so the third shown item sits at x = 160. Items unknown to
                    // Database.Item are skipped without taking a position.
                    Transform t = m_stuffOffset.Find(itemId.ToString());
                    if (t == null)
                    {
                        GameObject go = UnityEngine.Object.Instantiate(m_itemNode) as GameObject;
                        t = go.transform;
                        t.name = itemId.ToString();
                        go.transform.parent = m_stuffOffset;
                        t.localScale = 0.9f * Vector3.one;
                    }

                    t.localPosition = new Vector3(itemId * 80, 0, 0);
                    Goods.ItemInfo info = new Goods.ItemInfo();
                    info.isBind = false;
                    info.m_id = (uint)itemInfoShowed.id;
                    info.m_count = (uint)itemNode.count;

                    // The ItemInfo is stored on the node, so OnClickButtonUp can check bag counts
                    // and OnSelectedGift can show its tips.
                    UICustomDataHolder.Get(t.gameObject).data = info;
                    UIEventListener.Get(t.gameObject).onClick = OnSelectedGift;

                    t.GetComponent<GoodsNodeInfo>().UpdateData(null, null);
                    ++itemId;
                }
            }

            // Destroys surplus nodes from the end: with 4 old nodes and 2 items now, children 3
            // and 2 are destroyed. Math.Max keeps the start index at 0 or more.
            for (int i = m_stuffOffset.childCount - 1, start = Math.Max(itemId, 0); i >= start; --i)
            {
                GameObject.Destroy(m_stuffOffset.GetChild(i).gameObject);
            }
        }
        m_buttonOp.gameObject.SetActive(skillAccessible);
        if (skillAccessible)
        {
            // Op shows Label when the skill is not in a slot of this page and Label1 when it is,
            // matching the equip and unequip branches of OnClickOP.
            bool isEquipCur = m_skillSlotInfoTab != null && slotTableContainsValue((int)m_curSelectSkillID);
            m_buttonOp.Find("Label").gameObject.SetActive(!isEquipCur);
            m_buttonOp.Find("Label1").gameObject.SetActive(isEquipCur);
        }
        m_buttonUp.gameObject.SetActive(skillAccessible && curlevelData != null && nextlevelData != null);
    }

    /// <summary>
    /// With a node, shows the item tips for its stored id; with null, as ShowSkillDetailInfo
    /// passes, it only forgets the previous node. Either way the previous node's Selected child is
    /// set inactive before m_curSelectedGift is replaced.
    /// </summary>
    void OnSelectedGift(GameObject go)
    {
        if (go != null)
        {
            Goods.GoodsInfoBase benefit = UICustomDataHolder.Get(go).data as Goods.GoodsInfoBase;
            if (benefit != null)
            {
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)benefit.m_id, go, true);
            }
        }

        if (m_curSelectedGift != null)
        {
            m_curSelectedGift.transform.Find("Selected").gameObject.SetActive(false);
        }
        m_curSelectedGift = go;
        if (m_curSelectedGift != null)
        {
            m_curSelectedGift.transform.Find("Selected").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Throttled by OperateCD with 0.2 passed, and a call it rejects does nothing. Every material
    /// node is checked against the bag; the first shortage opens the item jump panel for that item
    /// and sends nothing. Otherwise an upgrade request for the selected skill is sent.
    /// </summary>
    void OnClickButtonUp(GameObject go)
    {
        if (OperateCD.OpCdHandle((int)OperateCD.Index.SkillOpCd, false, 0.2f) == false)
        {
            return;
        }
        for (int i = 0; i < m_stuffOffset.childCount; ++i)
        {
            Goods.ItemInfo info = UICustomDataHolder.Get(m_stuffOffset.GetChild(i).gameObject).data as Goods.ItemInfo;
            if (info != null)
            {
                if (Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag((int)info.m_id) < info.m_count)
                {
                    // 材料物品不足
                    ItemJumpPanel.ItemJump((int)info.m_id, UIPanelName.SkillPanel);
                    return;
                }
            }
        }
        U2GS_UpSkill iMsg = new U2GS_UpSkill();
        iMsg.m_id = m_curSelectSkillID;
        Networker.Instance.SendMessage(iMsg);
    }

    /// <summary>
    /// Throttled the same way as the upgrade button, then handles three cases in order. A marked
    /// empty slot is filled with the selected skill. Otherwise a selected skill already in a slot
    /// of this page is removed from the first slot holding it. Otherwise the skill goes to the
    /// first empty slot through Equip_Skill.
    /// </summary>
    void OnClickOP(GameObject go)
    {
        if (OperateCD.OpCdHandle((int)OperateCD.Index.SkillOpCd, false, 0.2f) == false)
        {
            return;
        }
        if (m_skillSlotMark != -1)
        {
            // 添加
            ChangeSlotContent(m_skillSlotMark, m_curSelectSkillID, ChangeType.add);
        }
        else if (m_curSelectSkillID != 0 && m_skillSlotInfoTab != null && slotTableContainsValue((int)m_curSelectSkillID))
        {
            // 卸载
            SkillSlotInfo skillSlotTable = null;
            // Scans slots 1 up to the number of buttons, because the slot table is keyed by
            // 1-based slot numbers.
            for (int i = 0; i < m_slotButs.Count; ++i)
            {
                if (m_skillSlotInfoTab.TryGet(i + 1, out skillSlotTable))
                {
                    if (skillSlotTable.m_skillID == m_curSelectSkillID)
                    {
                        ChangeSlotContent(i + 1, m_curSelectSkillID, ChangeType.delete);
                        UnSelectSkillAndSlot(-1);
                        break;
                    }
                }
            }
        }
        else
        {
            // 装备
            Equip_Skill(m_curSelectSkillID);
        }
    }

    void UpUpdateButtonUp()
	{
	}

    /// <summary>
    /// Writes the new level and that level's description into the entry on the current active or
    /// passive page; an entry on another page is not found here. The detail panel is redrawn when
    /// this skill is the selected one.
    /// </summary>
    void UpdateSkillLevel(uint skillID, uint lv)
    {
        Transform parentTrans = null;
        if(currentSkillType <= SkillTypeMark.Passive)
        {
            parentTrans = m_skillPointArray[(int)currentSkillType];
        }

        if(null != parentTrans)
        {
            Transform item = parentTrans.Find(skillID.ToString());
            if(null != item)
            {
                UILabel level = NGUITools.FindChildComponent<UILabel>(item, "Level/Label");
                if(null != level)
                {
                    level.text = lv.ToString();
                }

                UILabel describel = NGUITools.FindChildComponent<UILabel>(item, "Describel/Label");
                if(null != describel)
                {
                    PlayerSkillsUpgrading curlevelData = null;
                    PlayerSkillsUpgrading nextlevelData = null;


                    
                    curlevelData = PlayerSkillsUpgrading.GetByIdAndLevel((int)skillID, (int)lv, ref nextlevelData);
                    if (null != curlevelData)
                    {
                        describel.text = curlevelData.describe;
                    }
                }
            }
        }

        if(m_curSelectSkillID == skillID)
        {
            ShowSkillDetailInfo(skillID);
        }
    }
}
