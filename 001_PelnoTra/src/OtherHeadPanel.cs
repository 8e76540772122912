/*
 * Shows the current target's head panel: name (red when CombatUtil.IsRedName says so), level, a
 * layered HP bar, head picture, boss frame and up to four buff icons. SetRole picks the character
 * and fills the panel through ChangeRole and InitBuffIcon. After that, the game signals subscribed
 * in Awake keep level, name, HP and buffs up to date, and they hide the panel on death,
 * disappearance or a scene or map change. Showing and hiding move the transform between the
 * position saved in Start and a far off-screen point, and the object stays active throughout.
 */
using Common;
using Game;
using PelnoTra;
using System;
using System.Collections.Generic;
using UnityEngine;

public class OtherHeadPanel : UIScene
{
    #region MemberVariables
    /// <summary>
    /// Sprite name that SetBossShow always loads into the boss frame.
    /// </summary>
    private const string ms_target_boss = "target_boss";
    private Transform m_offset;

    private UISprite m_bossShow;
    private UILabel m_name;
    private UILabel m_level;
    private UILabel m_bloodNum;

    private UISprite m_bloodChange;
    private UISprite m_bloodChangeBG;
    private HeadBloodEff m_bloodEffect;
    private UISprite m_headPic;
    private UISprite m_headbg;
    private UISprite m_blueChange;
    private UISprite m_blueEffect;

    /// <summary>
    /// The character now shown. Every signal handler compares the event's owner against it, so
    /// events for other characters are ignored.
    /// </summary>
    private PelnoTra.Character m_character;
    /// <summary>
    /// Code of the shown character, kept because OnDisapear receives only a code. Zero means no
    /// role has been set yet.
    /// </summary>
    private ulong m_code;

    /// <summary>
    /// Number of stacked HP bars, taken from the monster's multiblood. ChangeRole resets it to 0
    /// for every other kind of character, and 0 means one plain bar.
    /// </summary>
    private int m_bloodCount;
    /// <summary>
    /// Held as a fraction, so 55 percent is stored as 0.55. Relative updates add to it.
    /// </summary>
    private float m_bloodValue;//血条百分比

    /// <summary>
    /// Alpha is zero, so a sprite given this colour disappears whatever its RGB.
    /// </summary>
    private Color invisible = new Color(255f, 255f, 255f, 0f);
    /// <summary>
    /// One colour per bar layer, loaded from the "blood_colour" setup in Awake. It stays empty if
    /// that setup is missing.
    /// </summary>
    private Color[] bloodColor = new Color[] {};
    /// <summary>
    /// Colour of a monster-less or single-layer bar when m_bloodCount is 0.
    /// </summary>
    private Color m_bloodcolorSingle = Color.green;

#endregion
    /// <summary>
    /// Loads the bar colours first, then caches the child widgets, subscribes to signals and
    /// records the buff slot positions. The Head/BG_Boss lookup goes through InitBossShow, which
    /// needs m_offset, so m_offset must be set before that call.
    /// </summary>
    private void Awake()
    {
        //全局设置
        Database.GlobalSetup colorSingleSetting = Database.GlobalSetup.Get("blood_colourSingle");
         if (colorSingleSetting != null)
         {
            var colorSingleTable = colorSingleSetting.setpara;
            if (colorSingleTable != null)
            {
                // Config values are 0-255 and are divided by 255, so 255,128,0 gives about 1, 0.5,
                // 0. The three-argument Color leaves alpha at 1.
                m_bloodcolorSingle = new Color((float)colorSingleTable.GetValue(0).ToNumber() / 255.0f, (float)colorSingleTable.GetValue(1).ToNumber() / 255.0f, (float)colorSingleTable.GetValue(2).ToNumber() / 255.0f);
            }
        }
        Database.GlobalSetup colorSeting = Database.GlobalSetup.Get("blood_colour");

        if (colorSeting != null && colorSeting.setpara != null)
        {
            int bloodNum = colorSeting.setpara.GetArrayCount();
            // Sized from the config array. An entry that is not a table keeps the default colour,
            // transparent black.
            bloodColor =new Color[bloodNum];
            for (int i = 0; i < bloodNum; i++)
            {
                Common.DataTable tagetTable = colorSeting.setpara.GetValue(i).ToTable();
                if (tagetTable != null)
                {
                    bloodColor[i] = new Color((float)tagetTable.GetValue(0).ToNumber() / 255.0f, (float)tagetTable.GetValue(1).ToNumber() / 255.0f, (float)tagetTable.GetValue(2).ToNumber() / 255.0f);
                }
            }
        }

        m_offset = transform;   
        m_name = m_offset.FindChild("Name").GetComponent<UILabel>();
        m_level = m_offset.FindChild("Level").GetComponent<UILabel>();
        m_headPic = m_offset.FindChild("Head").GetComponent<UISprite>();
        m_headbg = m_offset.FindChild("Head/BG").GetComponent<UISprite>();
        InitBossShow();

        m_bloodChange = m_offset.FindChild("BloodChange/Change").GetComponent<UISprite>();
        m_bloodChangeBG = m_offset.FindChild("BloodChange/ChangeBG").GetComponent<UISprite>();
        m_bloodNum = m_offset.FindChild("BloodChange/Num").GetComponent<UILabel>();
        m_bloodEffect = UnityUtils.RequireComponent<HeadBloodEff>(m_offset.FindChild("BloodChange/Effect").gameObject);

        m_blueChange = m_offset.FindChild("BlueChange/Change").GetComponent<UISprite>();
        m_blueEffect = m_offset.FindChild("BlueChange/Effect").GetComponent<UISprite>();

        GetBroadcast();
        // Each slot's starting x is saved; UpdateIconPos later uses these as the layout positions
        // 0..3 in display order.
        for (int i = 0; i < MaxBuffIcon; i++)
        {
            m_buffIcon[i] = m_offset.FindChild("buff/buff" + i).gameObject;
            m_buffSrcX[i] = m_buffIcon[i].transform.localPosition.x;
        }

        // Opening the role menu works only for remote players, and nothing happens on maps that
        // MapUtil reports as cross.
        UIEventListener.Get(m_headPic.gameObject).onClick = delegate (GameObject _go)
        {
            if (null != m_character)
            {
                if (m_character is PelnoTra.RemotePlayer)
                {
                    var sce = WorldState.activeScene;
                    var map = sce != null ? Database.Mapsetting.Get(sce.mapId) : null;
                    if (Database.MapUtil.MapIsInCross(map))
                        return;

                    Singleton<SinglePanelMgr>.Instance.RoleLookInfo(_go, m_character as PelnoTra.RemotePlayer);
                }
            }
        };
    }

    /// <summary>
    /// Static, so shared by every instance. Start overwrites originPosition with the panel's own
    /// position, and offsetPosition is the off-screen point used to hide.
    /// </summary>
    private static Vector3 originPosition = Vector3.zero;
    private static Vector3 offsetPosition = new Vector3(10000f, 10000f, 0f);
    void Start()
    {
        // Save position.
        originPosition = transform.localPosition;

    }



    #region 广播
    private void GetBroadcast()
    {
        Game.Sig.property.slot_AttributeChange_int +=OnAttributeChangeInt;
        Game.Sig.property.slot_AttributeChange_str +=OnAttributeChangeStr;
        Game.Sig.scene.slot_RoleDead += OnRoleDead;
        Game.Sig.scene.slot_EnterScene += SceneChanged;
        Game.Sig.scene.slot_ChangeMap += OnChangeMap;
        Game.Sig.scene.slot_Disapear += OnDisapear;
        Game.Sig.skill.slot_AddBuff += OnAddBuff;
        Game.Sig.skill.slot_DeleteBuff += OnDeleteBuff;
        Game.Sig.skill.slot_UpdateBuff += OnUpdateBuff;   
    }

    

    /// <summary>
    /// Removes every handler added in GetBroadcast. Until the owner calls this, the signals keep
    /// references to the panel.
    /// </summary>
    public void Destroy()
    {
        Game.Sig.property.slot_AttributeChange_int -= OnAttributeChangeInt;
        Game.Sig.property.slot_AttributeChange_str -= OnAttributeChangeStr;
        Game.Sig.scene.slot_RoleDead -= OnRoleDead;
        Game.Sig.scene.slot_EnterScene -= SceneChanged;
        Game.Sig.scene.slot_ChangeMap -= OnChangeMap;
        Game.Sig.scene.slot_Disapear -= OnDisapear;
        Game.Sig.skill.slot_AddBuff -= OnAddBuff;
        Game.Sig.skill.slot_DeleteBuff -= OnDeleteBuff;
        Game.Sig.skill.slot_UpdateBuff -= OnUpdateBuff;
    }
    #endregion

    #region 对外接口
    /// <summary>
    /// A null character hides the panel. Passing the character already shown only re-shows it,
    /// without rereading its data or buffs.
    /// </summary>
    public void SetRole(PelnoTra.Character character)
    {
        if (null != character)
        {
            SetHeadActive(true);

            if (m_character != character)
            {
                m_character = character;
                m_code = character.code;

                ChangeRole(m_character);
                InitBuffIcon(m_character); 
            }
        }
        else
            SetHeadActive(false);
    }

    /// <summary>
    /// Builds the name, level, HP percent and head type for each kind of character. Fields a kind
    /// does not set keep their defaults: empty name, level 1 and HP 100.
    /// </summary>
    private void ChangeRole(PelnoTra.Character character)
    {
        if (null == character)
            return;

        string name = string.Empty;
        int level = 1;
        int maxHpValue = 100;
        // Reset here, so only a monster with a multiblood record gets stacked bars.
        m_bloodCount = 0;
        TragetDefine tragetDefine = TragetDefine.Undefine;

        if (character is PelnoTra.Monster&&null!=character)
        {
            tragetDefine = TragetDefine.Monster;
            var monster = Database.Monster.Get((int)character.props.id);
            if (monster != null)
            {
                m_bloodCount = monster.multiblood;

                // MonsterType 1 marks a boss, which later turns on the boss frame.
                if (monster.MonsterType == 1)
                {
                    tragetDefine = TragetDefine.Boss;
                }
            }

            if (character.props != null)
            {               
                maxHpValue = character.props.GetBaseProp<int>(RolebaseAttribute.PerformanceHpPer);
                level = character.props.GetBaseProp<int>(RolebaseAttribute.Level);
                name = character.props.GetBaseProp<string>(RolebaseAttribute.Name);
            }

        }
        else if (character is PelnoTra.Npc)
        {
            // NPCs take name and level from the database and keep the default full HP.
            var npc = Database.Npc.Get((int)character.props.id);
            if (npc != null)
            {
                name = npc.name;
                level = npc.npc_level;
            }
            tragetDefine = TragetDefine.Npc;
        }
        else if (character is PelnoTra.Player && null != character && character.props != null)
        {
            maxHpValue = character.props.GetBaseProp<int>(RolebaseAttribute.PerformanceHpPer);
            name = character.props.GetBaseProp<string>(RolebaseAttribute.Name);
            int career = character.props.GetBaseProp<int>(RolebaseAttribute.Career);
            level = character.props.GetBaseProp<int>(RolebaseAttribute.Level);
            // The career value is cast straight to TragetDefine and picks the head picture.
            tragetDefine = (TragetDefine)career;
        }
        else if (character is PelnoTra.Pet && null != character && character.props != null)
        {
            maxHpValue = character.props.GetBaseProp<int>(RolebaseAttribute.PerformanceHpPer);
            Database.Pet Petrecord = Database.Pet.Get((int)character.props.id);
            // "XXX" is shown when no pet record exists.
            name =Petrecord!=null?Petrecord.PetName:"XXX";
            PelnoTra.Pet pet = character as PelnoTra.Pet;

            if (null != pet)
            {

                PelnoTra.Character host = pet.hostEntity;
                if (null != host && host.props != null)
                {
                    // A pet shows its host's level, and shows level 1 when there is no host.
                    level = host.props.GetBaseProp<int>(RolebaseAttribute.Level);
                }
            }
            tragetDefine = TragetDefine.Pet;
        }
        else if ((object)character is PelnoTra.Collection)
        {
            PelnoTra.Collection co = (object)character as PelnoTra.Collection;
            // Collections are matched through an object cast and named from the object table, with
            // level fixed at 1.
            name = Database.Object.Get(co.id).name;
            level = 1;
            tragetDefine = TragetDefine.Atcion;
        }
        SetHeadMes(name, level, maxHpValue, tragetDefine, character);

    }
    #endregion

    #region 响应信号事件

    private void SceneChanged(int mapid)
    {
        SetHeadActive(false);
    }
    private void OnChangeMap(Database.Mapsetting map)
    {
        SetHeadActive(false);
    }
    /// <summary>
    /// Only Level and HP are handled. HP may be a delta, which ChangeBlood adds to the stored
    /// fraction.
    /// </summary>
    private void OnAttributeChangeInt(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (null != m_character && m_character == character)
        {
            switch (type)
            {             
                case RolebaseAttribute.Level:
                    m_level.text = value.ToString();
                    break;
                case RolebaseAttribute.PerformanceHpPer:
                    ChangeBlood(value, relativeValue);
                    break;
            }
        }
    }
    private void OnAttributeChangeStr(PelnoTra.Character character, RolebaseAttribute type, string value)
    {
        if (null != m_character && m_character == character)
        {
            switch (type)
            {             
                case RolebaseAttribute.Name:
                    m_name.text = value;
                    break;
            }
        }
    }
    private void OnRoleDead(PelnoTra.Character character, PelnoTra.Character.DeadInfo deadMsg)
    {
        if (null != character && character == m_character)
        {
            SetHeadActive(false);
        }
    }

    private void OnDisapear(ulong code)
    {
        // Zero means nothing has been set, so the disappearance of another entity is ignored.
        if (m_code == (ulong)0)
        {
            return;
        }
        if (code == m_code)
        {
            SetHeadActive(false);
        }
    }
    #endregion

    #region 内部逻辑方法

    /// <summary>
    /// Hides by moving the panel off-screen, not by deactivating it, so Awake state and signal
    /// handlers stay live.
    /// </summary>
    private void SetHeadActive(bool active)
    {
        if (WorldState.activeScene != null)
        {
            Database.Mapsetting map = Database.Mapsetting.Get(WorldState.activeScene.mapId);
            if (map != null && Singleton<Daily.DailyManager>.Instance.IsDarkLand(map))
            {
                // In a dark-land map, a local player with a darkness camp above 0 never sees this
                // panel, even when the caller asks to show it.
                int camp = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.DarknessCamp);
                if (camp > 0)
                {
                    active = false;
                }
            }
        }
        if (active)
        {            
            gameObject.transform.localPosition = originPosition;
        }
        else
        {
            gameObject.transform.localPosition = offsetPosition;
            //////关闭角色点击菜单
            RoleLookInfo roleTouchMenu = GlobalUI.sharedInstance.TryGet<RoleLookInfo>( GlobalUI.GroupId.Default, 0);
            if (roleTouchMenu != null)
                roleTouchMenu.Close();
        }
    }

    /// <summary>
    /// Applies the values from ChangeRole. The HP is set absolutely and without the bar effect, so
    /// switching targets does not animate.
    /// </summary>
    private void SetHeadMes(string name, int level, int hpPerecent, TragetDefine role, PelnoTra.Character character)
    {
        m_name.text = name;
        if (CombatUtil.IsRedName(character))
        {
            this.m_name.color = Color.red;
        }
        else
        {
            this.m_name.color = Color.white;
        }
        this.m_level.text =Convert.ToString(level);
        ChangeBlood(hpPerecent, false, false);
        UIResourPath.GetTragetHead(this.m_headPic, role);

        if (role == TragetDefine.Boss)
        {
            SetBossShow(true, ms_target_boss);
        }
        else
        {
            SetBossShow(false, ms_target_boss);
        }
    }

   
    
    /// <summary>
    /// Turns a 0-100 percent into the top-layer fill. Example with 3 bars and 40: the fraction 0.4
    /// gives a temp value of 1.2, so bar 2 is shown with 0.2 fill. At 0 the temp value is 0, which
    /// goes through the else branch and gives bar 1 with empty fill.
    /// </summary>
    private void ChangeBlood(float hpPerecent, bool relativeValue, bool playEffect = true)
    {
        // Dividing by 100 turns 55 into 0.55. The clamp to -1..1 allows negative relative deltas.
        var hpValue = Mathf.Clamp(hpPerecent / 100, -1, 1);

        if (relativeValue)
        {
            m_bloodValue += hpValue;
        }
        else
        {
            m_bloodValue = hpValue;
        }

        var hpPercev = m_bloodValue;

        //血条总数为1
        var bloodNum = 1;

        //计算当前血条数
        if (m_bloodCount > 0)
        {
            // Example: 3 bars at 0.55 gives temp 1.65, so bar 2 is shown full to 0.65 on the
            // second layer. At exactly 2.0, bar 2 is shown and hpPercev is set to 1, a full
            // bar.
            var tempValue = hpPercev * m_bloodCount;
            // The cast truncates, so the integer part counts the full bars below the top one.
            bloodNum = (int)tempValue;
            //确定血条数
            if (tempValue == bloodNum && tempValue > 0)
            {
                // In the whole-number case, the top bar is shown full.
                hpPercev = 1;
            }
            else
            {
                hpPercev = tempValue - bloodNum;
                bloodNum = bloodNum + 1;
            }
        }

        // Colours must be set before the fill, because SetBlood picks the top and background
        // colours from the bar count.
        SetBlood(bloodNum);

        m_bloodChange.fillAmount = (float)hpPercev;
        m_bloodEffect.SetCurValueEffect((float)hpPercev, playEffect);
    }

    /// <summary>
    /// The top bar takes colour (count-1) mod length, and the background takes the colour one
    /// below. With 3 colours and count 2, the top is colour 1 over colour 0. With count 4, the top
    /// is colour 0, and its background wraps to colour 2.
    /// </summary>
    private void SetBlood(int count)
    {
        if (count > 1)
        {
            int index = (count - 1) % bloodColor.Length;
            m_bloodChange.color = bloodColor[index];
            m_bloodNum.text = "x" + count;
            index--;
            //颜色切换
            if (index < 0)
            {
                // The wrap is used only once the colours have cycled; at count equal to the length
                // or more, the bar beneath uses the last colour, and otherwise there is no bar
                // beneath to show.
                this.m_bloodChangeBG.color = count >= bloodColor.Length ? bloodColor[bloodColor.Length - 1] : invisible;
            }
            else
            {
                this.m_bloodChangeBG.color = bloodColor[index];
            }

        }
        else
        {
            this.m_bloodChangeBG.color = invisible;
            // One bar left: no background layer and no "xN" label.
            this.m_bloodChange.color = m_bloodCount <= 0 ? m_bloodcolorSingle : bloodColor[0];
            m_bloodNum.text = string.Empty;
        }

    }


    #endregion

    #region buff icon管理
    /// <summary>
    /// One shown buff. m_index is the fixed icon slot it occupies, and its place in m_userInfoAry
    /// is its display position.
    /// </summary>
    private class BuffIconNode
    {
        public GameObject m_iconObj;
        public int m_index;

        public ulong m_uid;
        public int m_icon;
        public float m_during;
    }

    private const int MaxBuffIcon = 4;
    /// <summary>
    /// The four slot objects, found in Awake as buff0..buff3.
    /// </summary>
    private GameObject[] m_buffIcon = new GameObject[MaxBuffIcon];
    private float[] m_buffSrcX = new float[MaxBuffIcon];
    /// <summary>
    /// Active buffs in the order they were added, oldest first. GetEmptyPlace evicts from the
    /// front.
    /// </summary>
    private List<BuffIconNode> m_userInfoAry = new List<BuffIconNode>();
    /// <summary>
    /// Scratch flags rebuilt on each GetEmptyPlace call to mark which slots are taken.
    /// </summary>
    private bool[] m_userState= new bool[MaxBuffIcon];
    private void OnAddBuff(PelnoTra.Character owner, ulong uid, int icon, float during, bool isRotate)
    {
        if (null != m_character && owner == m_character)
        {
            AddBuff(uid, icon, during, 0, 1, isRotate);
        }      
    }
    private void OnDeleteBuff(PelnoTra.Character owner, ulong uid)
    {
        if (null != m_character && owner == m_character)
        {
            for (int i = 0; i < m_userInfoAry.Count; i++)
            {
                BuffIconNode userInfo = m_userInfoAry[i];

                if (userInfo != null && userInfo.m_uid == uid)
                {
                    m_userInfoAry.Remove(userInfo);
                    UpdateIconPos();
                    return;
                }
            }
        }       
    }
    /// <summary>
    /// Replaces the entry with the same uid, which moves the buff to the end of the display. An
    /// unknown uid is simply added.
    /// </summary>
    private void OnUpdateBuff(PelnoTra.Character owner, ulong uid, int icon, float during, bool isRotate)
    {
        if (null != m_character && owner == m_character)
        {
            for (int i = 0; i < m_userInfoAry.Count; i++)
            {
                BuffIconNode userInfo = m_userInfoAry[i];

                if (userInfo != null && userInfo.m_uid == uid)
                {
                    m_userInfoAry.Remove(userInfo);
                    break;
                }
            }
            AddBuff(uid, icon, during, 0, 1, isRotate);
        }    
    }

    /// <summary>
    /// Buffs with no icon (0 or less) are not shown at all.
    /// </summary>
    private void AddBuff(ulong uid, int icon, float during, float start = 0, float end = 1, bool isRotate = true)
    {
        if (icon > 0)
        {

            BuffIconNode temp = new BuffIconNode();
            temp.m_uid = uid;
            temp.m_icon = icon;
            temp.m_during = during;
            // This can remove the oldest entry when all four slots are full, so it must run before
            // the new node is added to the list.
            temp.m_index = GetEmptyPlace();
            temp.m_iconObj = m_buffIcon[temp.m_index];
            m_userInfoAry.Add(temp);

            UISprite buffFront = temp.m_iconObj.transform.FindChild("buffFront").GetComponent<UISprite>();
            UISprite buffIcon = temp.m_iconObj.transform.FindChild("buffIcon").GetComponent<UISprite>();

            UIResourPath.SetAllIcon(ResourceType.Skill, buffIcon, temp.m_icon.ToString());
            UIResourPath.SetAllIcon(ResourceType.Skill, buffFront, temp.m_icon.ToString());
            // The overlay sprite starts with nothing filled.
            buffFront.fillAmount = 0;     
            UpdateIconPos();
        }
    }

    /// <summary>
    /// Returns the lowest slot that no listed buff uses. With slots 0 and 2 taken, it returns 1.
    /// </summary>
    private int GetEmptyPlace()
    {
        if (m_userInfoAry.Count >= MaxBuffIcon)
        {
            m_userInfoAry.RemoveAt(0);
        }

        for (int i = 0; i < MaxBuffIcon; i++)
        {
            m_userState[i] = false;
        }
        for (int i = 0; i < m_userInfoAry.Count; i++)
        {
            m_userState[m_userInfoAry[i].m_index] = true;
        }

        for (int i = 0; i < MaxBuffIcon; i++)
        {
            if (m_userState[i] == false)
            {
                return i;
            }
        }
        // Not reached once the eviction above has freed a slot; it only guards the loop.
        return 0;
    }

    /// <summary>
    /// Parks all four slots at x 10000, then places the slot of the i-th listed buff at saved
    /// position i. With buffs in slots 2 and 0, slot 2 is drawn first and slot 0 second. The y and
    /// z of slot 0 are used for every slot.
    /// </summary>
    private void UpdateIconPos()
    {
        Vector3 oriPos = m_buffIcon[0].transform.localPosition;

        for (int i = MaxBuffIcon - 1; i >= 0; i--)
        {
            oriPos.x = 10000;
            m_buffIcon[i].transform.localPosition = oriPos;
        }

        for (int i = 0; i < m_userInfoAry.Count; i++)
        {
            oriPos.x = m_buffSrcX[i];
            m_buffIcon[m_userInfoAry[i].m_index].transform.localPosition = oriPos;
        }
    }

    /// <summary>
    /// Rebuilds the icons from the character's buff cache when the target changes.
    /// </summary>
    private void InitBuffIcon(PelnoTra.Character entity)
    {
        m_userInfoAry.Clear();
        UpdateIconPos();

        if (entity != null && entity.buffCache != null)
        {
            List<PelnoTra.Buff> buffAry = entity.buffCache.BuffAry;
            float curTime = Time.time;

            // Walks only the newest MaxBuffIcon buffs, from oldest to newest.
            for (int j = Math.Max(0, buffAry.Count - MaxBuffIcon); j < buffAry.Count; j++)
            {
                PelnoTra.Buff node = buffAry[j];
                // Remaining time, floored at 0. A 10 s buff started 4 s ago gives 6 here and a
                // start of 0.4 below.
                float pastTime =node.m_during- (curTime - node.m_startTime);

                if (pastTime < 0)
                {
                    pastTime = 0;
                }

                float start = (curTime - node.m_startTime) / node.m_during;

                if (start < 0)
                {
                    start = 0;
                }

                if (node.m_icon > 0)
                {
                    // The buff's m_durationDisplay is passed in the isRotate position.
                    AddBuff(node.m_uid, node.m_icon, pastTime, start, 1, node.m_durationDisplay);
                }
            }
        }
    }

    #endregion
    #region BOSS
    /// <summary>
    /// The boss frame is optional; without a Head/BG_Boss child, m_bossShow stays null and
    /// SetBossShow does nothing.
    /// </summary>
    private void InitBossShow()
    {
        if (null != m_offset)
        {
            var bossShow = m_offset.FindChild("Head/BG_Boss");
            if (null != bossShow)
            {
                m_bossShow = bossShow.GetComponent<UISprite>();
                SetBossShow();
            }
        }
    }

    /// <summary>
    /// Toggles only the sprite's enabled flag. The sprite loaded is always ms_target_boss.
    /// </summary>
    private void SetBossShow(bool setShow = false, string picName = null)
    {
        if (null != m_bossShow)
        {

            m_bossShow.enabled = setShow;
            UIResourPath.SetAllSprite(ResourceType.Public, m_bossShow, ms_target_boss);

           
        }
    }

    #endregion

 }
