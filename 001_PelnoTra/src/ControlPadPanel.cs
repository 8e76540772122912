/*
 * Runs the on-screen combat pad: an attack button, six skill slot buttons, a transform button and
 * a weapon skill button fed by courage, all kept in step with the local player's skill data
 * through global signals. Awake subscribes to the signals and Destroy removes them. A press
 * inserts a UseSkill input into the player blackboard, records the pressed skill for repeating,
 * and asks the player's skill component to use it; Update then fires the held skill again every
 * half second. Each slot button stores its skill id as a string in UICustomDataHolder, which
 * FindSlotBySkillId and SetCD parse back, so icons must be bound before cooldown, count or state
 * updates can find a slot. Two per-skill flag maps decide whether a button is white or dimmed, and
 * hang-up slots get ring objects tracked by slot index.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awake, OnEnable, OnDisable and Update are Unity callbacks, but Destroy is an ordinary public
/// method that Unity does not call by itself, so the owner must call it to drop the signal
/// subscriptions.
/// </summary>
public class ControlPadPanel : UIScene {
    /// <summary>
    /// Same path as the literal that UpdateTransformVfx plays on both the transform button and the
    /// weapon button.
    /// </summary>
    private const string transformBtnVfxPath = "ui/g_25";

    /// <summary>
    /// Zero means "no skill" throughout: SetContinueUseSkillId(0) stops repeating, and SetSpShow,
    /// SetBtnState and SetSkillBtnData ignore id 0.
    /// </summary>
    private const uint m_inValidSkillId = 0u;

    /// <summary>
    /// Equals uint.MaxValue and is stored in m_continueUseSkillId while the attack button is held.
    /// On each repeat, Update swaps it for a fresh randomGeneralSkillId and skips the slot lookup.
    /// FindSlotBySkillId can never match it, because an int parsed from a button cannot reach that
    /// value.
    /// </summary>
    private const uint m_commonAttack = 4294967295u;

    /// <summary>
    /// Local position that SetMainStyle gives the attack button, together with a scale reset to 1.
    /// </summary>
    private Vector3 attackPosOne = new Vector3(85f, -35f, 0f);

    private Vector3 attackPosTwo = new Vector3(110f, -55f, 0f);

    /// <summary>
    /// Base layout that is never written. ChangeSkillBtnPos copies from it, so repeated calls with
    /// four open slots give the same result instead of rotating an already rotated array.
    /// </summary>
    private readonly Vector3[] skillPosOneReadOnly = new Vector3[]
    {
        new Vector3(-40f, 0f, 0f),
        new Vector3(-15f, 95f, 0f),
        new Vector3(85f, 120f, 0f),
        new Vector3(-130f, 0f, 0f),
        new Vector3(-115f, 95f, 0f)
    };

    /// <summary>
    /// Positions that SetMainStyle applies to m_skillTrans[0..4]. With four open slots
    /// ChangeSkillBtnPos rewrites it to (-130,0), (-40,0), (-15,95), (85,120), (-115,95), moving
    /// the fourth base position to the front; any other count leaves it unchanged.
    /// </summary>
    private Vector3[] skillPosOne = new Vector3[]
    {
        new Vector3(-40f, 0f, 0f),
        new Vector3(-15f, 95f, 0f),
        new Vector3(85f, 120f, 0f),
        new Vector3(-130f, 0f, 0f),
        new Vector3(-115f, 95f, 0f)
    };

    /// <summary>
    /// Row positions spaced 85 apart and ending at x 0, filled by ChangeSkillBtnPos for indices
    /// below the open-slot count. For example, a count of 3 gives (-170,0), (-85,0), (0,0). The
    /// count must not exceed the array length of 5.
    /// </summary>
    private Vector3[] skillPosTwo = new Vector3[5];

    private bool isOpen = true;

    /// <summary>
    /// Backing field for controlInput, filled on first access.
    /// </summary>
    private ControlPadInput m_controlInput;

    /// <summary>
    /// The panel's own transform, the root for every child lookup in Awake.
    /// </summary>
    private Transform offset;

    /// <summary>
    /// Indicator found under the MainPanel ancestor; ChangeHangUpShowState shows it while the
    /// blackboard's autoAttack is set.
    /// </summary>
    private GameObject m_hangUpShow;

    private Transform m_attackTrs;

    /// <summary>
    /// Button under the "Transform" node. It carries the transform skill's SkillCDShow and the
    /// looping effect that UpdateTransformVfx plays while that skill is ready.
    /// </summary>
    private GameObject m_changeModel;

    private UISprite m_changePic;

    /// <summary>
    /// Set in OnDisable and cleared in OnEnable; PlayHangUpSlotVFX creates no rings while it is
    /// true.
    /// </summary>
    private bool isHidden;

    /// <summary>
    /// When set, SkillSlotChange also runs TransformSlotLoad after reloading the initiative slots.
    /// </summary>
    private bool m_subtitude;

    /// <summary>
    /// Skill that Update fires again while a button is held: 0 for none, m_commonAttack for the
    /// attack button, otherwise the slot's skill id.
    /// </summary>
    private uint m_continueUseSkillId;

    /// <summary>
    /// Seconds gathered since the last repeat. Update fires when it passes
    /// m_continueUseSkillIntervalTime and then resets it to 0.
    /// </summary>
    private float m_durationTime;

    /// <summary>
    /// Repeat period in seconds. At 60 frames per second, deltaTime is about 0.0167, so the first
    /// time past 0.5 comes after about 31 frames of holding.
    /// </summary>
    private float m_continueUseSkillIntervalTime = 0.5f;

    /// <summary>
    /// Seven nodes: indices 0-5 are AllSkill/Skill_i and index 6 is the Transform node. Index 4 is
    /// the weapon skill slot holding the Courage sprite.
    /// </summary>
    private Transform[] m_skillTrans = new Transform[7];

    /// <summary>
    /// Button children of Skill_0..Skill_5. A slot index n, counted from 1, maps to element n-1.
    /// Element 4 is the weapon skill, and element 5 receives the first transform-table entry in
    /// TransformSlotLoad.
    /// </summary>
    private GameObject[] m_skillButtons = new GameObject[6];

    /// <summary>
    /// Per skill, whether the player has enough energy, written by SetSpShow. In SetBtnState a
    /// missing entry counts as allowed.
    /// </summary>
    private Dictionary<uint, bool> m_spFactor = new Dictionary<uint, bool>();

    /// <summary>
    /// Per count-limited skill, whether its stored use count is above zero, written by
    /// SetSaveNumberShow. A missing entry counts as allowed.
    /// </summary>
    private Dictionary<uint, bool> m_numFactor = new Dictionary<uint, bool>();

    /// <summary>
    /// Local positions of the six buttons as laid out in the scene, recorded in Awake.
    /// </summary>
    private Vector3[] m_pos = new Vector3[6];

    /// <summary>
    /// Cached MaxCourage. A value of 0 means it has not been read yet, so courage updates read it
    /// from props first.
    /// </summary>
    private int m_maxCourage;

    /// <summary>
    /// The Courage fill, the cooldown background fill and the percent label on m_skillTrans[4] are
    /// all written together by SetGodWeaponSkillCd. A Courage fill of 1 or more is what starts the
    /// weapon button effect in UpdateTransformVfx.
    /// </summary>
    private UISprite m_godWeaponSpr;

    private UISprite m_godWeaponCdBg;

    private UILabel m_godWeaponValue;

    /// <summary>
    /// Label under ShowShareCD, emptied in Awake.
    /// </summary>
    private UILabel showShareCDLabel;

    /// <summary>
    /// One-shot guard, so InitTransformSkillCd seeds the transform button's cooldown at most once
    /// even though InitTranformSkill runs on many signals.
    /// </summary>
    private bool isInitTransSkill;

    /// <summary>
    /// Prototype of TransformManager's transform skill. ChangeSkillIcon keeps the existing sprites
    /// when binding this skill, and OnClick_ChangeModel fires it.
    /// </summary>
    private SkillProtoClient m_transformSkill;

    /// <summary>
    /// Effect container bound to the panel transform. It is created on demand in OnEnable or
    /// PlayHangUpSlotVFX, emptied by StopAllVfx and set to null by Destroy. UpdateTransformVfx uses
    /// it every frame without a null check, so it must exist before Update runs.
    /// </summary>
    private PelroTo.VFX.BindVFXContainer m_vfxCont;

    /// <summary>
    /// Id of the looping transform-button effect returned by m_vfxCont.Play; 0 means none is
    /// playing.
    /// </summary>
    private uint m_transformSkillId;

    /// <summary>
    /// Id of the looping weapon-button effect; 0 means none is playing.
    /// </summary>
    private uint m_godWeaponVfxId;

    /// <summary>
    /// Released and set to null by StopAllVfx_Ver2 whenever it is set.
    /// </summary>
    private Common.CommonHelper.ContainerUtils.CacheDataByCommand<GameObject> m_cacheSkillRingVFXPrefab;

    /// <summary>
    /// The setter also adjusts render order. A nonzero value puts the new effect at order -2, while
    /// zero looks up the effect being cleared and returns it to order 0 before the id is dropped.
    /// </summary>
    private uint transformSkillId {
        get {
            return this.m_transformSkillId;
        }
        set {
            if (Singleton<PelroTo.VFXManager>.Instance != null) {
                // The effect is looked up under the incoming id when setting and under the stored
                // id when clearing. For example, clearing with stored id 17 looks up 17 and resets
                // its order.
                VFXBase vFXBase = Singleton<PelroTo.VFXManager>.Instance.Get((value != 0u) ? value : this.m_transformSkillId);
                if (vFXBase != null) {
                    Common.UnityUtils.SetRenderOrder(vFXBase.transform, (value != 0u) ? (-2) : 0, true);
                }
                this.m_transformSkillId = value;
            }
        }
    }

    /// <summary>
    /// Same pattern as transformSkillId, applied to the effect on the weapon button.
    /// </summary>
    private uint godWeaponVfxId {
        get {
            return this.m_godWeaponVfxId;
        }
        set {
            if (Singleton<PelroTo.VFXManager>.Instance != null) {
                VFXBase vFXBase = Singleton<PelroTo.VFXManager>.Instance.Get((value != 0u) ? value : this.m_godWeaponVfxId);
                if (vFXBase != null) {
                    Common.UnityUtils.SetRenderOrder(vFXBase.transform, (value != 0u) ? (-2) : 0, true);
                }
                this.m_godWeaponVfxId = value;
            }
        }
    }

    /// <summary>
    /// Looks up the ControlPadInput panel in the default group on first use. If TryGet returns
    /// null, the lookup runs again on the next access.
    /// </summary>
    private ControlPadInput controlInput {
        get {
            if (this.m_controlInput == null) {
                this.m_controlInput = Game.GlobalUI.sharedInstance.TryGet<ControlPadInput>(Game.GlobalUI.GroupId.Default, 0);
            }
            return this.m_controlInput;
        }
    }

    /// <summary>
    /// Reads the shared blackboard on every access. It can be null, so each caller checks it before
    /// inserting or cancelling input.
    /// </summary>
    private PelnoTra.PlayerBT.Blackboard blackBoard {
        get {
            return PelnoTra.LPersistentData.backboard;
        }
    }

    /// <summary>
    /// Subscribes 19 signal handlers, resolves the child nodes, wires press handlers and seeds the
    /// courage display, then loads the slot state. InitTranformSkill must run before SkillSlotLoad,
    /// because UpdateSkillIcon binds the transform button only when m_transformSkill is already
    /// set.
    /// </summary>
    private void Awake() {
        // Both this signal and the transform-slot signal on the next line go to the same
        // SkillSlotChange handler.
        Game.Sig.skill.slot_ChangeSInkillSlotInfo += new Game.SigDef.ChangeSInkillSlotInfo(this.SkillSlotChange);
        Game.Sig.skill.slot_ChangeTransformSkillSlotInfo += new Game.SigDef.ChangeTransformSkillSlotInfo(this.SkillSlotChange);
        Game.Sig.skill.slot_InitInitiativeSkillSlotInfo += new Game.SigDef.InitInitiativeSkillSlotInfo(this.SkillSlotInfo);
        Game.Sig.skill.slot_SetCD += new Game.SigDef.SetCD(this.SetCD);
        Game.Sig.skill.slot_ExchangeSkill += new Game.SigDef.ExchangeSkill(this.ExchangeSkill);
        Game.Sig.scene.slot_HangUpModelChange += new Game.SigDef.HangUpModelChange(this.HangUpModelChange);
        Game.Sig.skill.slot_AddHangUpSkillSlot += new Game.SigDef.AddHangUpSkillSlot(this.AddHangUpSkillSlot);
        Game.Sig.skill.slot_DelHangUpSkillSlot += new Game.SigDef.DelHangUpSkillSlot(this.DelHangUpSkillSlot);
        Game.Sig.skill.slot_SetSkillWaitCD += new Game.SigDef.SetSkillWaitCD(this.ResponseSetSkillWaitCD);
        Game.Sig.skill.slot_CancelSkillWaitCD += new Game.SigDef.CancelSkillWaitCD(this.ResponseCancelSkillWaitCD);
        Game.Sig.skill.slot_SkillSaveNumberChange += new Game.SigDef.SkillSaveNumberChange(this.SetSaveNumberShowAck);
        Game.Sig.skill.slot_OpenSkillSlot += new Game.SigDef.OpenSkillSlot(this.OpenSkillSlot);
        Game.Sig.property.slot_AttributeChange_int += new Game.SigDef.AttributeChange_int(this.OnAttributeChangeInt);
        Game.Sig.player.slot_TransformInfoChanged += new Game.SigDef.TransformInfoChanged(this.InitTranformSkill);
        Game.Sig.mission.slot_AddNewCompleteTask += new Game.SigDef.AddNewCompleteTask(this.OnUpdateTask);
        Game.Sig.mission.slot_AddNewAcceptTask += new Game.SigDef.AddNewAcceptTask(this.OnUpdateTask);
        Game.Sig.mission.slot_SyncTaskWithServer += new Game.SigDef.SyncTaskWithServer(this.InitTranformSkill);
        Game.Sig.scene.slot_ChangeMap += new Game.SigDef.ChangeMap(this.ChangeMap);
        Game.Sig.scene.slot_EnterScene += new Game.SigDef.EnterScene(this.EnterScene);

        this.offset = base.transform;
        this.m_attackTrs = this.offset.FindChild("AttackButton");
        this.m_skillTrans[5] = this.offset.FindChild("AllSkill/Skill_5");
        this.m_skillTrans[6] = this.offset.FindChild("Transform");
        this.m_changeModel = this.m_skillTrans[6].FindChild("Button").gameObject;
        // Walks up to the ancestor named MainPanel, because the hang-up indicator sits outside
        // this panel's hierarchy.
        this.m_hangUpShow = Common.UnityUtils.GetParentTrans(base.transform, "MainPanel").FindChild("Top/HangUpShow").gameObject;
        this.showShareCDLabel = this.offset.Find("ShowShareCD/Label").GetComponent<UILabel>();
        this.showShareCDLabel.text = string.Empty;
        // Needs m_hangUpShow from the lookup above, and an active scene, because
        // ChangeHangUpShowState dereferences it directly.
        ChangeHangUpShowState();
        Transform allSkill = this.offset.FindChild("AllSkill");
        // For each of the six slots, records the Skill_i node and its Button, hides the button
        // until a skill is bound, stores its position and hooks up press handling.
        for (int i = 0; i < 6; i++) {
            this.m_skillTrans[i] = allSkill.FindChild("Skill_" + i);
            this.m_skillButtons[i] = this.m_skillTrans[i].FindChild("Button").gameObject;
            this.m_skillButtons[i].SetActive(false);
            this.m_pos[i] = this.m_skillButtons[i].transform.localPosition;
            UIEventListener.Get(this.m_skillButtons[i]).onPress += new UIEventListener.BoolDelegate(this.OnClick_Skill);
        }
        // Slot 4 is the weapon skill, so its fill sprites and label are cached for
        // SetGodWeaponSkillCd.
        this.m_godWeaponSpr = this.m_skillTrans[4].FindChild("Courage").GetComponent<UISprite>();
        this.m_godWeaponCdBg = this.m_skillTrans[4].FindChild("Button/Foreground").GetComponent<UISprite>();
        this.m_godWeaponValue = this.m_skillTrans[4].FindChild("Button/Label").GetComponent<UILabel>();
        UIEventListener.Get(this.m_attackTrs.gameObject).onPress += new UIEventListener.BoolDelegate(this.OnClick_Attack);
        UIEventListener.Get(this.m_changeModel).onPress += new UIEventListener.BoolDelegate(this.OnClick_ChangeModel);
        PelnoTra.RolePropertyComponent props = PelnoTra.LPersistentData.props;
        if (props != null) {
            // Keeps a maximum already cached by an earlier attribute signal instead of reading it
            // again.
            if (this.m_maxCourage == 0) {
                this.m_maxCourage = props.GetBaseProp<int>(RolebaseAttribute.MaxCourage);
            }
            this.SetGodWeaponSkillCd(props.GetBaseProp<int>(RolebaseAttribute.CurCourage), this.m_maxCourage);
        }
        // Order matters: the transform prototype first, then open slots and layout, then icon
        // binding, then hang-up rings for slots that are already bound.
        this.InitTranformSkill();
        this.InitOpenSlot();
        this.SkillSlotLoad();
        this.InitHangUpSkillSlot();
    }

    /// <summary>
    /// Stops container effects and destroys every hang-up ring while the panel is disabled.
    /// OnEnable rebuilds the rings through InitHangUpSkillSlot.
    /// </summary>
    private void OnDisable() {
        this.isHidden = true;
        this.StopAllVfx();
        this.StopAllVfx_Ver2();
    }

    /// <summary>
    /// Runs after Awake on first activation, and creates the effect container if nothing else has.
    /// </summary>
    private void OnEnable() {
        this.isHidden = false;
        if (this.m_vfxCont == null) {
            this.m_vfxCont = new PelroTo.VFX.BindVFXContainer();
            this.m_vfxCont.Bind(base.transform);
        }
        this.InitHangUpSkillSlot();
    }

    /// <summary>
    /// Gives each of the local player's hang-up slot indices a ring, but only when no ring is
    /// tracked yet. This way the calls from both Awake and OnEnable do not stack rings. Slot
    /// indices are counted from 1 and mapped through FindSlotByIndex.
    /// </summary>
    private void InitHangUpSkillSlot() {
        PelnoTra.Scene activeScene = WorldState.activeScene;
        if (activeScene != null) {
            PelnoTra.LocalPlayer localPlayer = activeScene.GetLocalPlayer();
            if (localPlayer != null && localPlayer.skills != null && this.m_controlPadSlotPrefabs.Count == 0) {
                List<byte> hangUpSkillSlot = localPlayer.skills.hangUpSkillSlot;
                if (hangUpSkillSlot != null && hangUpSkillSlot.Count > 0) {
                    for (int i = 0; i < hangUpSkillSlot.Count; i++) {
                        this.PlayHangUpSlotVFX(hangUpSkillSlot[i], this.FindSlotByIndex(hangUpSkillSlot[i]));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Accepting or completing any task re-reads the transform skill and re-evaluates whether the
    /// transform button's menu is active.
    /// </summary>
    private void OnUpdateTask(int id) {
        this.InitTranformSkill();
    }

    /// <summary>
    /// On a map change, drops every pending UseSkill input and stops repeating, so a button held
    /// across the switch does not keep firing.
    /// </summary>
    private void ChangeMap(Database.Mapsetting mapInfo) {
        PelnoTra.PlayerBT.Blackboard bt = this.blackBoard;
        if (bt != null) {
            bt.CancelInputTypeAll(PelnoTra.PlayerBT.Blackboard.InputPriorityType.UseSkill);
        }
        this.SetContinueUseSkillId(0u);
    }

    /// <summary>
    /// Same reset as ChangeMap, run when a scene is entered.
    /// </summary>
    public void EnterScene(int mapid) {
        PelnoTra.PlayerBT.Blackboard bt = this.blackBoard;
        if (bt != null) {
            bt.CancelInputTypeAll(PelnoTra.PlayerBT.Blackboard.InputPriorityType.UseSkill);
        }
        this.SetContinueUseSkillId(0u);
    }

    /// <summary>
    /// Re-reads the transform skill prototype, tries the one-time cooldown seed, and shows the
    /// transform button only while the TransformP menu is active.
    /// </summary>
    private void InitTranformSkill() {
        this.m_transformSkill = Singleton<SkillManager>.Instance.GetSkillProto((uint)Singleton<TransformManager>.Instance.transFormSkillId);
        this.InitTransformSkillCd();
        if (this.m_changeModel) {
            this.m_changeModel.gameObject.SetActive(MainMenuPanel.IsMenuActive(TMenuType.TransformP));
        }
    }

    /// <summary>
    /// Copies a running transform cooldown into the button's SkillCDShow, with the remaining time
    /// cut to whole seconds; for example, 12.7 becomes 12. The guard is set before the lookup, so a
    /// skill that is not cooling at that moment is not checked here again, and later cooldowns
    /// arrive through SetCD.
    /// </summary>
    private void InitTransformSkillCd() {
        if (this.isInitTransSkill || this.m_transformSkill == null) {
            return;
        }
        this.isInitTransSkill = true;
        int skillID = (int)this.m_transformSkill.m_skillID;
        PelnoTra.SkillComponent skillStatus = PelnoTra.LPersistentData.skillStatus;
        if (skillStatus != null && skillStatus.skillCD != null && skillStatus.skillCD.Contains(skillID)) {
            double skillCD = skillStatus.GetSkillCD(skillID);
            if (skillCD >= 0.0) {
                SkillCDShow skillCDShow = Common.UnityUtils.RequireComponent<SkillCDShow>(this.m_changeModel);
                if (skillCDShow != null) {
                    skillCDShow.maxTime = this.m_transformSkill.m_cd;
                    skillCDShow.isCD = true;
                    skillCDShow.skillCDRemainTime = (int)skillCD;
                }
            }
        }
    }

    /// <summary>
    /// Ignores other characters; adds a ring to the local player's slot, counted from 1.
    /// </summary>
    private void AddHangUpSkillSlot(byte slotIndex, PelnoTra.Character owner) {
        if (owner != null && owner.IsLocalPlayer()) {
            GameObject slotButton = this.FindSlotByIndex(slotIndex);
            if (slotButton != null) {
                this.PlayHangUpSlotVFX(slotIndex, slotButton);
            }
        }
    }

    /// <summary>
    /// Maps a slot index counted from 1 to a button: 1 gives element 0, 6 gives element 5, and 7 or
    /// more gives null. The byte is widened to int, so index 0 gives -1, which passes the check;
    /// callers must pass 1 or more.
    /// </summary>
    private GameObject FindSlotByIndex(byte slotIndex) {
        if ((slotIndex - 1) < this.m_skillButtons.Length) {
            return this.m_skillButtons[slotIndex - 1];
        }
        return null;
    }

    /// <summary>
    /// Ignores other characters; removes the ring from the local player's slot.
    /// </summary>
    private void DelHangUpSkillSlot(byte slotIndex, PelnoTra.Character owner) {
        if (owner != null && owner.IsLocalPlayer()) {
            GameObject slotButton = this.FindSlotByIndex(slotIndex);
            if (slotButton != null) {
                this.StopHangUpSlotVFX(slotIndex, slotButton);
            }
        }
    }

    /// <summary>
    /// Skips null buttons and a hidden panel, and makes sure the container exists before
    /// PlayBtnEffect runs.
    /// </summary>
    private void PlayHangUpSlotVFX(byte slotIndex, GameObject go) {
        if (go == null || this.isHidden) {
            return;
        }
        if (this.m_vfxCont == null) {
            this.m_vfxCont = new PelroTo.VFX.BindVFXContainer();
            this.m_vfxCont.Bind(base.transform);
        }
        this.PlayBtnEffect(slotIndex, go);
    }

    /// <summary>
    /// Removes the slot's ring by index; the button itself is only checked for null.
    /// </summary>
    private void StopHangUpSlotVFX(byte slotIndex, GameObject go) {
        if (go == null) {
            return;
        }
        this.StopSkillSlotBtnEffect(slotIndex);
    }

    /// <summary>
    /// Removes the same handlers that Awake added, then stops every effect and drops the container.
    /// After this, Update must not run, because UpdateTransformVfx uses the container.
    /// </summary>
    public void Destroy() {
        Game.Sig.skill.slot_ChangeSInkillSlotInfo -= new Game.SigDef.ChangeSInkillSlotInfo(this.SkillSlotChange);
        Game.Sig.skill.slot_InitInitiativeSkillSlotInfo -= new Game.SigDef.InitInitiativeSkillSlotInfo(this.SkillSlotInfo);
        Game.Sig.skill.slot_SetCD -= new Game.SigDef.SetCD(this.SetCD);
        Game.Sig.skill.slot_ExchangeSkill -= new Game.SigDef.ExchangeSkill(this.ExchangeSkill);
        Game.Sig.scene.slot_HangUpModelChange -= new Game.SigDef.HangUpModelChange(this.HangUpModelChange);
        Game.Sig.skill.slot_AddHangUpSkillSlot -= new Game.SigDef.AddHangUpSkillSlot(this.AddHangUpSkillSlot);
        Game.Sig.skill.slot_DelHangUpSkillSlot -= new Game.SigDef.DelHangUpSkillSlot(this.DelHangUpSkillSlot);
        Game.Sig.skill.slot_SetSkillWaitCD -= new Game.SigDef.SetSkillWaitCD(this.ResponseSetSkillWaitCD);
        Game.Sig.skill.slot_CancelSkillWaitCD -= new Game.SigDef.CancelSkillWaitCD(this.ResponseCancelSkillWaitCD);
        Game.Sig.skill.slot_SkillSaveNumberChange -= new Game.SigDef.SkillSaveNumberChange(this.SetSaveNumberShowAck);
        Game.Sig.skill.slot_OpenSkillSlot -= new Game.SigDef.OpenSkillSlot(this.OpenSkillSlot);
        Game.Sig.property.slot_AttributeChange_int -= new Game.SigDef.AttributeChange_int(this.OnAttributeChangeInt);
        Game.Sig.player.slot_TransformInfoChanged -= new Game.SigDef.TransformInfoChanged(this.InitTranformSkill);
        Game.Sig.skill.slot_ChangeTransformSkillSlotInfo -= new Game.SigDef.ChangeTransformSkillSlotInfo(this.SkillSlotChange);
        Game.Sig.mission.slot_AddNewCompleteTask -= new Game.SigDef.AddNewCompleteTask(this.OnUpdateTask);
        Game.Sig.mission.slot_AddNewAcceptTask -= new Game.SigDef.AddNewAcceptTask(this.OnUpdateTask);
        Game.Sig.mission.slot_SyncTaskWithServer -= new Game.SigDef.SyncTaskWithServer(this.InitTranformSkill);
        Game.Sig.scene.slot_ChangeMap -= new Game.SigDef.ChangeMap(this.ChangeMap);
        Game.Sig.scene.slot_EnterScene -= new Game.SigDef.EnterScene(this.EnterScene);
        this.StopAllVfx();
        this.StopAllVfx_Ver2();
        this.m_vfxCont = null;
    }

    /// <summary>
    /// Stops everything in the container. Zeroing both ids through their property setters then
    /// returns their effects to render order 0, if they can still be found.
    /// </summary>
    private void StopAllVfx() {
        if (this.m_vfxCont != null) {
            this.m_vfxCont.StopAll();
        }
        this.transformSkillId = 0u;
        this.godWeaponVfxId = 0u;
    }

    public void SetBasicsSkillIcon() {
        uint skillId = 0u;
        PelnoTra.LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
        if (localPlayer != null) {
            skillId = localPlayer.skills.generalSkill1.m_id;
        }
    }

    /// <summary>
    /// For an initiative slot opened on the local player, shows the slot's Skill_i node and lays
    /// the row out again from the player's open-slot count. For a weapon slot, it binds the weapon
    /// skill instead.
    /// </summary>
    private void OpenSkillSlot(SkillTypeMark type, byte slotIndex, PelnoTra.Character owner) {
        PelnoTra.LocalPlayer localPlayer = owner as PelnoTra.LocalPlayer;
        if (type == SkillTypeMark.InitiativeSkill && localPlayer != null) {
            GameObject slotButton = null;
            if (this.m_subtitude && type == SkillTypeMark.TransformSkill) {
                slotButton = this.m_skillButtons[5];
            } else if (type == SkillTypeMark.InitiativeSkill) {
                slotButton = this.FindSlotByIndex(slotIndex);
            }
            if (slotButton != null) {
                // The parent is the Skill_i node that SetMainStyle positions, so showing it
                // reveals the whole slot.
                slotButton.transform.parent.gameObject.SetActive(true);
            }
            this.ChangeSkillBtnPos((int)localPlayer.skills.skillOpenSlot);
        } else if (type == SkillTypeMark.GodWeapon) {
            this.SetGodWeaponSkill();
        }
    }

    /// <summary>
    /// Recomputes the row positions in skillPosTwo and, for exactly four open slots, the rotated
    /// positions in skillPosOne, then applies the layout through SetMainStyle.
    /// </summary>
    private void ChangeSkillBtnPos(int btnCount) {
        for (int i = 0; i < btnCount; i++) {
            this.skillPosTwo[i] = new Vector3(-(float)(btnCount - i - 1) * 85, 0f, 0f);
        }
        if (btnCount == 4) {
            Vector3 fourthPos = this.skillPosOneReadOnly[3];
            for (int j = 3; j > 0; j--) {
                this.skillPosOne[j] = this.skillPosOneReadOnly[j - 1];
            }
            this.skillPosOne[0] = fourthPos;
        }
        this.SetMainStyle(this.isOpen);
    }

    /// <summary>
    /// Writes skillPosOne onto the first five slot nodes and resets the attack button's position
    /// and scale. The sixth slot and the Transform node are not moved.
    /// </summary>
    public void SetMainStyle(bool isOne) {
        for (int i = 0; i < 5; i++) {
            this.m_skillTrans[i].localPosition = this.skillPosOne[i];
        }
        this.m_attackTrs.localPosition = this.attackPosOne;
        this.m_attackTrs.localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Handles only the local player. A change in Sp refreshes every button's energy flag. A change
    /// in CurCourage redraws the weapon fill against the cached maximum. A change in MaxCourage
    /// caches the new maximum and redraws using the current courage read from props.
    /// </summary>
    public void OnAttributeChangeInt(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue) {
        if (!character.IsLocalPlayer()) {
            return;
        }
        if (type == RolebaseAttribute.Sp) {
            for (int i = 0; i < this.m_skillButtons.Length; i++) {
                this.SetSpShow(this.m_skillButtons[i]);
            }
            PelnoTra.LocalPlayer localPlayer = character as PelnoTra.LocalPlayer;
            if (localPlayer == null || localPlayer.skills == null) {
                return;
            }
            Common.DataTable initiative = localPlayer.skills.initiative;
            if (initiative != null) {
                for (int k = 0; k < initiative.GetArrayCount(); k++) {
                    Network.Messages.SkillSlotInfo skillSlotInfo = null;
                    if (initiative.TryGet<Network.Messages.SkillSlotInfo>(k, out skillSlotInfo)) {
                    }
                }
            }
        } else if (type == RolebaseAttribute.CurCourage) {
            // A maximum of 0 means it has not been cached yet, so it is read from props before the
            // ratio is computed.
            if (this.m_maxCourage == 0) {
                this.m_maxCourage = character.props.GetBaseProp<int>(RolebaseAttribute.MaxCourage);
            }
            this.SetGodWeaponSkillCd(value, this.m_maxCourage);
        } else if (type == RolebaseAttribute.MaxCourage) {
            this.m_maxCourage = value;
            this.SetGodWeaponSkillCd(character.props.GetBaseProp<int>(RolebaseAttribute.CurCourage), value);
        }
    }

    /// <summary>
    /// Parses the skill id stored on the button; a non-numeric value or 0 is skipped. The entry is
    /// created as allowed, then set from CombatUtil.CheckEnergyValid once the prototype resolves,
    /// and finally the button colour is redrawn.
    /// </summary>
    private void SetSpShow(GameObject skillButton) {
        if (WorldState.activeScene != null) {
            PelnoTra.LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
            if (localPlayer != null) {
                string text = Common.UICustomDataHolder.Get(skillButton).data as string;
                uint skillId = 0u;
                if (uint.TryParse(text, out skillId) && skillId != 0u) {
                    SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
                    if (!this.m_spFactor.ContainsKey(skillId)) {
                        this.m_spFactor.Add(skillId, true);
                    }
                    if (skillProto != null) {
                        if (PelnoTra.CombatUtil.CheckEnergyValid(localPlayer, skillProto)) {
                            this.m_spFactor[skillId] = true;
                        } else {
                            this.m_spFactor[skillId] = false;
                        }
                        this.SetBtnState(skillId, skillButton.transform);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A button is white only when neither flag map holds false for the skill; a missing entry
    /// counts as allowed. For example, energy true with count false gives a dimmed button, and
    /// energy false dims it whatever the count.
    /// </summary>
    private void SetBtnState(uint skillId, Transform btnTrans) {
        if (skillId == 0u || btnTrans == null) {
            return;
        }
        bool spValid;
        if (this.m_spFactor.TryGetValue(skillId, out spValid)) {
            if (spValid) {
                bool numValid;
                if (this.m_numFactor.TryGetValue(skillId, out numValid)) {
                    if (numValid) {
                        this.EnableBtn(btnTrans);
                    } else {
                        this.UnableBtn(btnTrans, skillId);
                    }
                } else {
                    this.EnableBtn(btnTrans);
                }
            } else {
                this.UnableBtn(btnTrans, skillId);
            }
        } else {
            bool numValid;
            if (this.m_numFactor.TryGetValue(skillId, out numValid)) {
                if (numValid) {
                    this.EnableBtn(btnTrans);
                } else {
                    this.UnableBtn(btnTrans, skillId);
                }
            } else {
                this.EnableBtn(btnTrans);
            }
        }
    }

    /// <summary>
    /// On press: queues a UseSkill input, marks the attack sentinel for repeating, dismounts, and
    /// fires a random general skill right away. On release: cancels one queued input and stops
    /// repeating.
    /// </summary>
    private void OnClick_Attack(GameObject go, bool isPress) {
        PelnoTra.Scene activeScene = WorldState.activeScene;
        if (activeScene == null) {
            return;
        }
        PelnoTra.PlayerBT.Blackboard bt = this.blackBoard;
        if (isPress) {
            if (bt != null) {
                bt.InsertInput(PelnoTra.PlayerBT.Blackboard.InputPriorityType.UseSkill);
            }
            this.SetContinueUseSkillId(m_commonAttack);
            PelnoTra.LocalPlayer localPlayer = activeScene.GetLocalPlayer();
            if (localPlayer != null && localPlayer.skills != null) {
                localPlayer.RequestMountDownImediately();
                this.UseSkill(localPlayer.skills.randomGeneralSkillId, null);
            }
        } else {
            if (bt != null) {
                bt.CancelInput(PelnoTra.PlayerBT.Blackboard.InputPriorityType.UseSkill);
            }
            this.SetContinueUseSkillId(0u);
        }
    }

    /// <summary>
    /// Cancels every queued UseSkill input and stops any repeat, whichever button started it.
    /// </summary>
    public void CoverSkillButton() {
        PelnoTra.PlayerBT.Blackboard bt = this.blackBoard;
        if (bt != null) {
            bt.CancelInputTypeAll(PelnoTra.PlayerBT.Blackboard.InputPriorityType.UseSkill);
        }
        this.SetContinueUseSkillId(0u);
    }

    public void ShowShareCD(uint skillId) {
    }

    private void HangUpModelChange(PelnoTra.Character owner) {
        if (owner != null && owner.IsLocalPlayer()) {
            this.ChangeHangUpShowState();
        }
    }

    /// <summary>
    /// Shows the hang-up indicator and dismounts the player while the blackboard's autoAttack is
    /// set, and hides the indicator otherwise. It needs a non-null active scene.
    /// </summary>
    private void ChangeHangUpShowState() {
        PelnoTra.Scene activeScene = WorldState.activeScene;
        PelnoTra.LocalPlayer localPlayer = activeScene.GetLocalPlayer();
        if (localPlayer != null && localPlayer.actionCmdController != null) {
            PelnoTra.PlayerController playerController = localPlayer.actionCmdController as PelnoTra.PlayerController;
            if (playerController != null && playerController.blackboard != null) {
                PelnoTra.PlayerBT.Blackboard blackboard = playerController.blackboard;
                if (blackboard.autoAttack) {
                    localPlayer.RequestMountDownImediately();
                    this.m_hangUpShow.SetActive(true);
                } else {
                    this.m_hangUpShow.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Toggles auto attack through the same path as the hang-up click, which does not use its
    /// GameObject argument.
    /// </summary>
    public void BeginAutoAttack() {
        this.OnClick_HangUP(null);
    }

    /// <summary>
    /// For a living local player, clears the auto-miss flags, stops and clears the current action,
    /// then flips autoAttack on the blackboard.
    /// </summary>
    private void OnClick_HangUP(GameObject go) {
        if (WorldState.activeScene != null) {
            PelnoTra.LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
            if (localPlayer != null && !localPlayer.IsDead() && localPlayer.actionCmdController != null) {
                PelnoTra.PlayerController playerController = localPlayer.actionCmdController as PelnoTra.PlayerController;
                if (playerController != null && playerController.blackboard != null) {
                    PelnoTra.PlayerBT.Blackboard blackboard = playerController.blackboard;
                    blackboard.Clean_AllAutoMissFlag();
                    playerController.StopAction();
                    playerController.Clear();
                    if (blackboard.autoAttack) {
                        blackboard.Erase_AutoAttack();
                    } else {
                        blackboard.Write_AutoAttack();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Dims the slot of a local skill that is entering a wait cooldown, except for the skill a held
    /// button is currently repeating.
    /// </summary>
    private void ResponseSetSkillWaitCD(uint skillId, PelnoTra.Character owner) {
        if (this.m_continueUseSkillId != skillId && owner != null && owner.IsLocalPlayer()) {
            Transform slotBtn = this.FindSlotBySkillId(skillId);
            this.UnableBtn(slotBtn, skillId);
        }
    }

    /// <summary>
    /// Dims the slot by tinting its Background sprite to 0.3 grey; EnableBtn restores white.
    /// </summary>
    private void UnableBtn(Transform slotBtn, uint skillId) {
        if (slotBtn != null) {
            UISprite background = slotBtn.Find("Background").GetComponent<UISprite>();
            if (background != null) {
                background.color = new Color(0.3f, 0.3f, 0.3f);
            }
        }
    }

    /// <summary>
    /// For the local player, ends the wait dimming by working the colour out again from the flags,
    /// not by forcing white.
    /// </summary>
    private void ResponseCancelSkillWaitCD(uint skillId, PelnoTra.Character owner) {
        if (owner != null && owner.IsLocalPlayer()) {
            this.CancelSlotWaitCDBySkillId(skillId);
        }
    }

    /// <summary>
    /// Goes through SetBtnState so that an energy or count limit still dims the button after the
    /// wait ends.
    /// </summary>
    private void CancelSlotWaitCDBySkillId(uint skillId) {
        Transform btnTrans = this.FindSlotBySkillId(skillId);
        this.SetBtnState(skillId, btnTrans);
    }

    /// <summary>
    /// Restores the Background sprite to white.
    /// </summary>
    private void EnableBtn(Transform slotBtn) {
        if (slotBtn != null) {
            UISprite background = slotBtn.Find("Background").GetComponent<UISprite>();
            if (background != null) {
                background.color = Color.white;
            }
        }
    }

    /// <summary>
    /// Scans the six buttons for one whose stored id parses to skillId. Both sides are widened to
    /// long, so a uint above int.MaxValue, such as m_commonAttack, never matches.
    /// </summary>
    private Transform FindSlotBySkillId(uint skillId) {
        for (int i = 0; i < this.m_skillButtons.Length; i++) {
            object data = Common.UICustomDataHolder.Get(this.m_skillButtons[i]).data;
            if (data != null) {
                string text = data as string;
                int slotSkillId = -1;
                int.TryParse(text, out slotSkillId);
                if ((long)((ulong)skillId) == (long)slotSkillId) {
                    return this.m_skillButtons[i].transform;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Every frame: refreshes the transform and weapon effects, then fires the held skill again
    /// once the interval has passed.
    /// </summary>
    private void Update() {
        this.UpdateTransformVfx();
        if (this.m_continueUseSkillId != 0u && this.m_durationTime > this.m_continueUseSkillIntervalTime) {
            if (WorldState.activeScene != null) {
                PelnoTra.LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
                if (localPlayer != null && localPlayer.skills != null) {
                    uint skillId = this.m_continueUseSkillId;
                    Transform slotBtn = null;
                    // The attack sentinel becomes a new random general skill id on each repeat and
                    // has no slot button.
                    if (this.m_continueUseSkillId == m_commonAttack) {
                        skillId = localPlayer.skills.randomGeneralSkillId;
                    } else {
                        slotBtn = this.FindSlotBySkillId(this.m_continueUseSkillId);
                    }
                    SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
                    // A Guide or Spell skill is requested again only when the skill cache reports
                    // it is not playing, so a running one is not requested again partway through;
                    // other types fire on every interval.
                    if (skillProto != null && (skillProto.m_skillType == SkillType.Guide || skillProto.m_skillType == SkillType.Spell)) {
                        if (localPlayer.skillCache != null && !localPlayer.skillCache.IsSkillPlay(skillId)) {
                            this.UseSkill(skillId, slotBtn);
                        }
                    } else {
                        this.UseSkill(skillId, slotBtn);
                    }
                }
            }
            // The timer resets after every attempt, even when there is no scene or player.
            this.m_durationTime = 0f;
        } else if (this.m_continueUseSkillId != 0u && this.m_durationTime <= this.m_continueUseSkillIntervalTime + 1f) {
            this.m_durationTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Ignores presses while the button's UIButtonScale is disabled, and does nothing at all
    /// without a blackboard. A press parses the stored id (a non-numeric value gives 0), starts
    /// repeating, dismounts and fires once right away. A release cancels the input and stops the
    /// repeat.
    /// </summary>
    private void OnClick_Skill(GameObject go, bool isPress) {
        uint skillId = 0u;
        if (!go.GetComponent<UIButtonScale>().enabled) {
            return;
        }
        PelnoTra.PlayerBT.Blackboard bt = this.blackBoard;
        if (bt != null) {
            if (isPress) {
                bt.InsertInput(PelnoTra.PlayerBT.Blackboard.InputPriorityType.UseSkill);
                SkillCDShow skillCDShow = Common.UnityUtils.RequireComponent<SkillCDShow>(go);
                string text = Common.UICustomDataHolder.Get(go).data as string;
                uint.TryParse(text, out skillId);
                this.SetContinueUseSkillId(skillId);
                PelnoTra.Scene activeScene = WorldState.activeScene;
                if (activeScene != null) {
                    PelnoTra.LocalPlayer localPlayer = activeScene.GetLocalPlayer();
                    if (localPlayer != null) {
                        localPlayer.RequestMountDownImediately();
                    }
                }
                this.UseSkill(skillId, go.transform);
            } else {
                bt.CancelInput(PelnoTra.PlayerBT.Blackboard.InputPriorityType.UseSkill);
                this.SetContinueUseSkillId(0u);
                this.m_durationTime = 0f;
            }
            // Passes the press state on to ControlPadInput. On release skillId is never parsed, so
            // the listener receives 0.
            if (this.controlInput != null && this.controlInput.onActionButton != null) {
                this.controlInput.onActionButton((int)skillId, isPress);
            }
        }
    }

    private void SetContinueUseSkillId(uint value) {
        this.m_continueUseSkillId = value;
    }

    /// <summary>
    /// Before requesting the skill, clears the blackboard's wait-time begin flag if the wait is not
    /// over, and sets the move-break flag.
    /// </summary>
    private void UseSkill(uint skillId, Transform slotBtn = null) {
        PelnoTra.Scene activeScene = WorldState.activeScene;
        if (activeScene != null) {
            PelnoTra.LocalPlayer localPlayer = activeScene.GetLocalPlayer();
            if (localPlayer != null && localPlayer.skills != null) {
                PelnoTra.PlayerBT.Blackboard backboard = PelnoTra.LPersistentData.backboard;
                if (backboard != null) {
                    if (!backboard.IsWaitTimeHangOver) {
                        backboard.Write_WaitTimeHangOverBeginFlag(false);
                    }
                    backboard.Write_MoveToBreakFlag(true);
                }
                localPlayer.skills.UseSkill(skillId, true);
            }
        }
    }

    /// <summary>
    /// A release only cancels the queued input. A press queues input, then checks in turn for a
    /// missing transform skill, being mounted, mounting up, and the transform skill's cooldown,
    /// showing a prompt for each failure.
    /// </summary>
    private void OnClick_ChangeModel(GameObject go, bool isPress) {
        PelnoTra.PlayerBT.Blackboard bt = this.blackBoard;
        if (!isPress) {
            if (bt != null) {
                bt.CancelInput(PelnoTra.PlayerBT.Blackboard.InputPriorityType.UseSkill);
            }
            return;
        }
        if (bt != null) {
            bt.InsertInput(PelnoTra.PlayerBT.Blackboard.InputPriorityType.UseSkill);
        }
        if (Singleton<TransformManager>.Instance.transformSkill == null) {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.common_awake_failed), null, null, 0, MsgPriority.Low, true);
            return;
        }
        PelnoTra.Scene activeScene = WorldState.activeScene;
        if (activeScene != null) {
            PelnoTra.LocalPlayer localPlayer = activeScene.GetLocalPlayer();
            if (localPlayer != null) {
                if (localPlayer.mounted) {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.TransformModelFaild_LPMounted), null, null, 0, MsgPriority.Low, true);
                } else if (localPlayer.mountState == PelnoTra.TMountState.Upping) {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.transform_error_in_mounting), null, null, 0, MsgPriority.Low, true);
                } else if (this.m_transformSkill != null) {
                    if (localPlayer.skills != null && !localPlayer.skills.IsSkillInCD((int)this.m_transformSkill.m_skillID)) {
                        this.UseSkill(this.m_transformSkill.m_skillID, null);
                    } else {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.skill_inCoolDown), null, null, 0, MsgPriority.Low, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// For the local player, finds the SkillCDShow for skill id: the transform button for
    /// Transform-class skills, otherwise the slot whose stored id matches. A remaining time of 0 or
    /// more in the CD table is copied as is. Otherwise a prototype cooldown above 0 starts in full;
    /// for example, m_cd 8 gives a remaining time of 8.
    /// </summary>
    private void SetCD(ulong code, int id) {
        this.ShowShareCD((uint)((ulong)id));
        if (WorldState.activeScene != null) {
            PelnoTra.LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
            if (localPlayer != null && localPlayer.code == code) {
                SkillCDShow skillCDShow = null;
                SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto((uint)id);
                if (skillProto != null) {
                    if (skillProto.m_skillClass == SkillClass.Transform && this.m_changeModel != null) {
                        skillCDShow = Common.UnityUtils.RequireComponent<SkillCDShow>(this.m_changeModel);
                    } else {
                        for (int i = 0; i < this.m_skillButtons.Length; i++) {
                            object data = Common.UICustomDataHolder.Get(this.m_skillButtons[i]).data;
                            if (data != null) {
                                string text = data as string;
                                int slotSkillId = -1;
                                int.TryParse(text, out slotSkillId);
                                if (slotSkillId == id) {
                                    skillCDShow = Common.UnityUtils.RequireComponent<SkillCDShow>(this.m_skillButtons[i]);
                                    break;
                                }
                            }
                        }
                    }
                    if (skillCDShow != null) {
                        skillCDShow.maxTime = skillProto.m_cd;
                        double skillCD = 0.0;
                        if (localPlayer.skills.skillCD.Contains(id)) {
                            skillCD = localPlayer.skills.GetSkillCD(id);
                            if (skillCD >= 0.0) {
                                skillCDShow.isCD = true;
                                skillCDShow.skillCDRemainTime = skillCD;
                                return;
                            }
                        }
                        if (skillProto.m_cd > 0f) {
                            skillCDShow.skillCDRemainTime = (double)skillProto.m_cd;
                            skillCDShow.isCD = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays a looping effect on the transform button while its SkillCDShow is not cooling, and on
    /// the weapon button while the courage fill is full. Each effect is stopped and its id cleared
    /// as soon as its condition fails.
    /// </summary>
    private void UpdateTransformVfx() {
        SkillCDShow component = Common.UnityUtils.RequireComponent<SkillCDShow>(this.m_changeModel);
        if (component != null && !component.isCD) {
            if (this.transformSkillId == 0u) {
                this.transformSkillId = this.m_vfxCont.Play("ui/g_25", true, this.m_changeModel.transform, null, PelroTo.LayerUtils.UI, 1f, 1f, null, true, false);
            }
        } else if (this.transformSkillId != 0u) {
            this.m_vfxCont.Stop(this.transformSkillId);
            this.transformSkillId = 0u;
        }
        if (this.m_godWeaponSpr.fillAmount >= 1f) {
            if (this.godWeaponVfxId == 0u) {
                this.godWeaponVfxId = this.m_vfxCont.Play("ui/g_25", true, this.m_skillButtons[4].transform, null, PelroTo.LayerUtils.UI, 1f, 1f, null, true, false);
            }
        } else if (this.godWeaponVfxId != 0u) {
            this.m_vfxCont.Stop(this.godWeaponVfxId);
            this.godWeaponVfxId = 0u;
        }
    }

    /// <summary>
    /// Resets only the first four buttons: hides them, sets their stored id to "0" and hides their
    /// count label. Elements 4 and 5 keep their weapon and transform bindings through a reload.
    /// </summary>
    private void ClearSlot() {
        for (int i = 0; i < 4; i++) {
            this.m_skillButtons[i].SetActive(false);
            Common.UICustomDataHolder.Get(this.m_skillButtons[i]).data = "0";
            (this.m_skillButtons[i].transform.Find("24_n_5")).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reloads every slot when the initiative slot info arrives for the local player's code.
    /// </summary>
    private void SkillSlotInfo(ulong code) {
        if (WorldState.activeScene != null) {
            PelnoTra.LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
            if (localPlayer != null && localPlayer.code == code) {
                this.SkillSlotLoad();
            }
        }
    }

    /// <summary>
    /// For the local player's code, mark 1 resets the colour state of skillID, and mark 0 with a
    /// nonzero oldIndex resets oldID. This runs before the reload, while the old binding can still
    /// be found by id.
    /// </summary>
    private void SkillSlotChange(ulong code, uint index, uint mark, uint oldIndex, uint oldID, uint skillID) {
        if (WorldState.activeScene != null) {
            PelnoTra.LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
            if (localPlayer != null && localPlayer.code == code) {
                if (mark == 1u) {
                    this.CancelSkillBtnData(skillID);
                } else if (mark == 0u && oldIndex != 0u) {
                    this.CancelSkillBtnData(oldID);
                }
                this.SkillSlotLoad();
                if (this.m_subtitude) {
                    this.TransformSlotLoad();
                }
            }
        }
    }

    /// <summary>
    /// Transform-table keys start at 1; the entry at key i+1 goes to button i+5. With six buttons,
    /// only key 1 (button 5) fits, and the length check skips the rest.
    /// </summary>
    private void TransformSlotLoad() {
        if (WorldState.activeScene != null) {
            PelnoTra.LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
            if (localPlayer != null && localPlayer.skills != null) {
                Common.DataTable tranformSkill = localPlayer.skills.tranformSkill;
                if (tranformSkill != null && this.m_skillButtons != null) {
                    for (int i = 0; i < tranformSkill.GetArrayCount(); i++) {
                        if (tranformSkill.Contains(i + 1, Common.DataTable.DataType.Integer) && localPlayer.skills.IsActiveSlotOpen((byte)(i + 1))) {
                            uint skillID = tranformSkill.Get<Network.Messages.SkillSlotInfo>(i + 1).m_skillID;
                            if (localPlayer.skills.Contains(skillID) && this.m_skillButtons.Length > i + 5) {
                                this.ChangeSkillIcon(skillID, this.m_skillButtons[i + 5], true);
                                this.SetSaveNumberShow(skillID);
                                this.SetBtnState(skillID, this.m_skillButtons[i + 5].transform);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clearing first means slots that lost their skill stay hidden, while UpdateSkillIcon shows
    /// only those that are still bound.
    /// </summary>
    private void SkillSlotLoad() {
        this.ClearSlot();
        this.UpdateSkillIcon();
    }

    /// <summary>
    /// Binds the weapon skill, shows the Skill_i node of each open slot 1..6, then lays out the row
    /// from the open-slot count.
    /// </summary>
    private void InitOpenSlot() {
        this.SetGodWeaponSkill();
        if (WorldState.activeScene != null) {
            PelnoTra.LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
            if (localPlayer != null) {
                for (int i = 0; i < this.m_skillButtons.Length; i++) {
                    if (localPlayer.skills.IsActiveSlotOpen((byte)(i + 1))) {
                        this.m_skillButtons[i].transform.parent.gameObject.SetActive(true);
                    }
                }
                this.ChangeSkillBtnPos((int)localPlayer.skills.skillOpenSlot);
            }
        }
    }

    /// <summary>
    /// Swaps in the transform slot when transform slot 1 is open and the TransformP menu is active.
    /// </summary>
    private void InitTransformOpenSlot() {
        if (WorldState.activeScene != null) {
            PelnoTra.LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
            if (localPlayer != null && localPlayer.skills != null) {
                if (localPlayer.skills.IsTransformSlotOpen(1) && MainMenuPanel.IsMenuActive(TMenuType.TransformP)) {
                    this.SetTransBtn(true);
                }
            }
        }
    }

    /// <summary>
    /// Only when switching to the substitute: fires the first transform-table skill whose slot is
    /// open, then stops.
    /// </summary>
    private void ExchangeSkill(bool toSubtitude) {
        PelnoTra.Scene activeScene;
        if (toSubtitude && (activeScene = WorldState.activeScene) != null) {
            PelnoTra.LocalPlayer localPlayer = activeScene.GetLocalPlayer();
            if (localPlayer != null && localPlayer.skills != null) {
                Common.DataTable tranformSkill = localPlayer.skills.tranformSkill;
                if (tranformSkill != null && this.m_skillButtons != null) {
                    for (int i = 0; i < tranformSkill.GetArrayCount(); i++) {
                        if (tranformSkill.Contains(i + 1, Common.DataTable.DataType.Integer) && localPlayer.skills.IsActiveSlotOpen((byte)(i + 1))) {
                            uint take = tranformSkill.Get<Network.Messages.SkillSlotInfo>(i + 1).m_skillID;
                            this.UseSkill(take, null);
                            return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows Skill_5 and, when active, scales the Transform node to zero. Scaling instead of
    /// deactivating keeps its components running.
    /// </summary>
    private void SetTransBtn(bool isActive) {
        this.m_skillTrans[5].gameObject.SetActive(isActive);
        this.m_skillTrans[6].localScale = (isActive ? Vector3.zero : Vector3.one);
    }

    /// <summary>
    /// A skill level above 0 shows and binds the weapon button without a cooldown read; the slot
    /// node's visibility follows the same test.
    /// </summary>
    private void SetGodWeaponSkill() {
        WeaponImproveManager.WeaponInfo activeSkill = Singleton<WeaponImproveManager>.Instance.GetActiveSkill();
        bool hasSkill = activeSkill.skillLv > 0;
        if (hasSkill) {
            this.m_skillButtons[4].SetActive(true);
            this.SetSkillBtnData(this.m_skillButtons[4], activeSkill.skillId, false);
        }
        this.m_skillTrans[4].gameObject.SetActive(hasSkill);
    }

    /// <summary>
    /// Redraws the weapon fill, its complement and a whole-number percent. For example, a ratio of
    /// 0.375 gives fills of 0.375 and 0.625 and the label "37%".
    /// </summary>
    private void SetGodWeaponSkillCd(int curValue, int maxValue) {
        float ratio = MathLib.CalculateRatio(curValue, maxValue);
        this.m_godWeaponSpr.fillAmount = ratio;
        this.m_godWeaponCdBg.fillAmount = 1f - ratio;
        this.m_godWeaponValue.text = (int)(ratio * 100f) + "%";
    }

    /// <summary>
    /// Stores the id on the button, which is what FindSlotBySkillId and SetCD read. It sets sprites
    /// for every skill except the transform skill, then shows the button (the transform button only
    /// while its menu is active). Any id passed in must resolve to a prototype.
    /// </summary>
    private void ChangeSkillIcon(uint id, GameObject skillButton, bool needCd = true) {
        List<UISprite> list = new List<UISprite>();
        UISprite background = skillButton.transform.Find("Background").GetComponent<UISprite>();
        UISprite foreground = skillButton.transform.Find("Foreground").GetComponent<UISprite>();
        if (background != null) {
            list.Add(background);
        }
        if (foreground != null) {
            list.Add(foreground);
        }
        SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(id);
        Common.UICustomDataHolder.Get(skillButton).data = id.ToString();
        if (this.m_transformSkill == null || this.m_transformSkill.m_skillID != id) {
            for (int i = 0; i < list.Count; i++) {
                UIResourPath.SetAllIcon(ResourceType.Skill, list[i], skillProto.m_skillIcon);
            }
        }
        if (skillButton == this.m_changeModel) {
            skillButton.SetActive(MainMenuPanel.IsMenuActive(TMenuType.TransformP));
        } else {
            skillButton.SetActive(true);
        }
        if (!needCd) {
            return;
        }
        // A table entry of 0 or more becomes the remaining time cut to whole seconds, and a
        // negative entry clears the cooldown. A skill missing from the table leaves isCD as it
        // was.
        SkillCDShow skillCDShow = Common.UnityUtils.RequireComponent<SkillCDShow>(skillButton);
        skillCDShow.maxTime = skillProto.m_cd;
        PelnoTra.LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
        if (localPlayer != null) {
            if (localPlayer.skills.skillCD.Contains((int)id)) {
                double skillCD = localPlayer.skills.GetSkillCD((int)id);
                if (skillCD >= 0.0) {
                    SkillCDShow skillCDShow2 = Common.UnityUtils.RequireComponent<SkillCDShow>(skillButton);
                    if (skillCDShow2 != null) {
                        skillCDShow2.isCD = true;
                        skillCDShow2.skillCDRemainTime = (int)skillCD;
                    }
                } else {
                    SkillCDShow skillCDShow3 = Common.UnityUtils.RequireComponent<SkillCDShow>(skillButton);
                    if (skillCDShow3 != null) {
                        skillCDShow3.isCD = false;
                        skillCDShow3.skillCDRemainTime = 0.0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Binds the transform button first, then each initiative-table key i+1 that is stored and has
    /// an open slot to button i, but only for skills the player owns. The table must not have more
    /// than six entries.
    /// </summary>
    private void UpdateSkillIcon() {
        if (WorldState.activeScene != null) {
            PelnoTra.LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
            if (localPlayer != null) {
                if (this.m_changeModel != null && this.m_transformSkill != null) {
                    Common.UICustomDataHolder.Get(this.m_changeModel).data = this.m_transformSkill.m_skillID.ToString();
                    SkillCDShow skillCDShow = Common.UnityUtils.RequireComponent<SkillCDShow>(this.m_changeModel);
                    skillCDShow.maxTime = this.m_transformSkill.m_cd;
                    this.ChangeSkillIcon(this.m_transformSkill.m_skillID, this.m_changeModel, true);
                }
                Common.DataTable initiative = localPlayer.skills.initiative;
                if (initiative != null && this.m_skillButtons != null) {
                    for (int i = 0; i < initiative.GetArrayCount(); i++) {
                        if (initiative.Contains(i + 1, Common.DataTable.DataType.UserData) && localPlayer.skills.IsActiveSlotOpen((byte)(i + 1))) {
                            uint skillID = initiative.Get<Network.Messages.SkillSlotInfo>(i + 1).m_skillID;
                            if (localPlayer.skills.Contains(skillID)) {
                                this.SetSkillBtnData(this.m_skillButtons[i], skillID, true);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// ChangeSkillIcon runs first because it stores the id that SetSaveNumberShow and SetSpShow
    /// then look the button up by; SetBtnState then applies both flags.
    /// </summary>
    private void SetSkillBtnData(GameObject btn, uint skillId, bool needCd = true) {
        if (btn != null && skillId != 0u) {
            PelnoTra.Scene activeScene = WorldState.activeScene;
            if (activeScene != null) {
                PelnoTra.LocalPlayer localPlayer = activeScene.GetLocalPlayer();
                if (localPlayer != null && localPlayer.skills.Contains(skillId)) {
                    this.ChangeSkillIcon(skillId, btn, needCd);
                    this.SetSaveNumberShow(skillId);
                    this.SetSpShow(btn);
                    this.SetBtnState(skillId, btn.transform);
                }
            }
        }
    }

    /// <summary>
    /// Recomputes the skill's button colour from the current flags.
    /// </summary>
    private void CancelSkillBtnData(uint skillID) {
        this.CancelSlotWaitCDBySkillId(skillID);
    }

    /// <summary>
    /// Updates the count display only for the local player's skills.
    /// </summary>
    private void SetSaveNumberShowAck(uint skillId, PelnoTra.Character owner) {
        if (owner != null && owner.IsLocalPlayer()) {
            this.SetSaveNumberShow(skillId);
        }
    }

    /// <summary>
    /// For count-limited skills with a bound slot, shows the stored count and records whether it is
    /// above zero. For example, a stored count of 0 sets the flag false and SetBtnState dims the
    /// button.
    /// </summary>
    private void SetSaveNumberShow(uint skillId) {
        Transform slotBtn = this.FindSlotBySkillId(skillId);
        if (Singleton<SkillManager>.Instance.IsSkillNumberLimit(skillId) && slotBtn != null) {
            UILabel countLabel = slotBtn.Find("24_n_5").GetComponent<UILabel>();
            PelnoTra.Scene activeScene = WorldState.activeScene;
            if (activeScene != null) {
                PelnoTra.LocalPlayer localPlayer = activeScene.GetLocalPlayer();
                if (countLabel != null && localPlayer != null && localPlayer.skills != null) {
                    int skillSaveNumber = localPlayer.skills.GetSkillSaveNumber(skillId);
                    countLabel.text = skillSaveNumber.ToString();
                    countLabel.gameObject.SetActive(true);
                    if (!this.m_numFactor.ContainsKey(skillId)) {
                        this.m_numFactor.Add(skillId, true);
                    }
                    if (skillSaveNumber > 0) {
                        this.m_numFactor[skillId] = true;
                    } else {
                        this.m_numFactor[skillId] = false;
                    }
                    this.SetBtnState(skillId, slotBtn);
                }
            }
        }
    }

    /// <summary>
    /// Hides the count label of a count-limited skill's bound slot.
    /// </summary>
    private void SetSaveNumberHidden(uint skillId) {
        Transform slotBtn = this.FindSlotBySkillId(skillId);
        if (Singleton<SkillManager>.Instance.IsSkillNumberLimit(skillId) && slotBtn != null) {
            Transform countNode = slotBtn.Find("24_n_5");
            countNode.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the joystick background's sphere collider to radius 150 or 0; at 0 touches no longer
    /// land on it.
    /// </summary>
    public void SetJoyCanTouch(bool isCanTouch) {
        float radius;
        if (isCanTouch) {
            radius = 150f;
        } else {
            radius = 0f;
        }
        GameObject panelObject = base.transform.gameObject;
        if (panelObject != null) {
            GameObject directionBackground = panelObject.transform.FindChild("ControlPad_LB_Anchor/Offset/DirectionBackground").gameObject;
            if (directionBackground != null) {
                SphereCollider component = directionBackground.GetComponent<SphereCollider>();
                if (component != null) {
                    component.radius = radius;
                }
            }
        }
    }

    /// <summary>
    /// Depth passed to AddSkillRingAsChild for each hang-up ring.
    /// </summary>
    private const int SkillEffectDepth = 12;

    /// <summary>
    /// Ring object per slot index counted from 1. InitHangUpSkillSlot adds rings only while it is
    /// empty.
    /// </summary>
    private Dictionary<byte, GameObject> m_controlPadSlotPrefabs = new Dictionary<byte, GameObject>();

    /// <summary>
    /// The same keys in insertion order, used by StopAllVfx_Ver2. PlayBtnEffect and
    /// StopSkillSlotBtnEffect keep it in step with the dictionary.
    /// </summary>
    private List<byte> m_controlPadSlotIndex = new List<byte>();

    /// <summary>
    /// Gives a slot at most one ring: it returns at once if the index is already tracked. Otherwise
    /// it adds a ring as a child of the button's Skill_i parent and records it only when creation
    /// returned an object.
    /// </summary>
    private void PlayBtnEffect(byte slotIndex, GameObject go) {
        if (this.m_controlPadSlotPrefabs != null && this.m_controlPadSlotPrefabs.ContainsKey(slotIndex)) {
            return;
        }
        if (go != null) {
            Transform parent = go.transform.parent;
            if (parent != null) {
                if (this.m_controlPadSlotPrefabs != null) {
                    if (this.m_controlPadSlotIndex != null) {
                        GameObject existingRing = null;
                        if (!this.m_controlPadSlotPrefabs.TryGetValue(slotIndex, out existingRing)) {
                            GameObject ring = Singleton<CommonTools.UIBtnEffectTool>.Instance.AddSkillRingAsChild(parent.gameObject, SkillEffectDepth, null);
                            if (ring != null) {
                                this.m_controlPadSlotPrefabs.Add(slotIndex, ring);
                                this.m_controlPadSlotIndex.Add(slotIndex);
                            }
                        } else if (existingRing != null) {
                            existingRing.SetActive(true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Releases the cached prefab, destroys every tracked ring and empties both collections, so the
    /// rings can be rebuilt from scratch.
    /// </summary>
    private void StopAllVfx_Ver2() {
        if (this.m_cacheSkillRingVFXPrefab != null) {
            this.m_cacheSkillRingVFXPrefab.Release();
            this.m_cacheSkillRingVFXPrefab = null;
        }
        if (this.m_controlPadSlotPrefabs != null) {
            if (this.m_controlPadSlotIndex != null) {
                GameObject tempGO = null;
                this.m_controlPadSlotIndex.ForEach(delegate(byte _index) {
                    if (this.m_controlPadSlotPrefabs.TryGetValue(_index, out tempGO) && tempGO != null) {
                        UnityEngine.Object.Destroy(tempGO);
                    }
                });
                this.m_controlPadSlotPrefabs.Clear();
                this.m_controlPadSlotIndex.Clear();
            }
        }
    }

    /// <summary>
    /// Destroys the slot's ring and removes its index from both collections, so a later
    /// PlayBtnEffect can create a new one; an untracked index changes nothing.
    /// </summary>
    private void StopSkillSlotBtnEffect(byte index) {
        if (this.m_controlPadSlotPrefabs != null) {
            if (this.m_controlPadSlotIndex != null) {
                GameObject ring = null;
                if (this.m_controlPadSlotPrefabs.TryGetValue(index, out ring) && ring != null) {
                    UnityEngine.Object.Destroy(ring);
                }
                this.m_controlPadSlotPrefabs.Remove(index);
                this.m_controlPadSlotIndex.Remove(index);
            }
        }
    }
}
