/*
 * Shows another player's role profile from a GS2U_LookRPInfo_Result. This covers battle value,
 * kill value, 23 attribute labels, name and level, title, VIP, guild and arena text, eight
 * equipment slots, and a rotatable 3D role model that can switch between equipment and fashion
 * looks. ComponentStart first stores the refine, star and fashion lists in fields, because
 * AddEquipment, AddRoleModel, the fashion button and OnClick_Cur read them later. InitComponent
 * must run before the labels are filled, since it resolves the transforms and fills
 * m_baseInfoLabel. AddEquipment must run before AddRoleModel, because the model is built from
 * m_equipInfo slots 0 to 2. The model starts hidden; Update shows it and loops "idle" once
 * roleSkinUi.Update() returns true.
 */
using Common;
using Goods;
using Locale;
using Network.Messages;
using System.Collections.Generic;
using System.Text;
using Fashion;
using UICommon;
using UnityEngine;

public class RPBaseInfo : UIScene
{
    private const string msr_npcBGTexturePath = "Textures/UI/playerback";

    /// <summary>
    /// Number of attribute slots; m_baseInfoLabel, infoShowType and the server's m_propValues are
    /// all read index by index up to this count.
    /// </summary>
    const int allInfoNum = 23;
    /// <summary>
    /// Horizontal step between the two equipment columns; padding is the vertical step between
    /// rows.
    /// </summary>
    int spacing = 350;
    int padding = 105;
    private const int equipNum = 8;

    bool isShowFashion = false;
    PelnoTra.RoleSkinUI roleSkinUi = null;
    Transform roleEquip;
    Vector3 m_modelPos = Vector3.zero;
    GameObject m_equipParent;
    Transform m_playerParent;
    Transform totleInfo;

    UISprite m_lifeBar;
    UISprite m_magicBar;
    Transform baseAttribute;
    Transform baseAttributeOffset;
    List<uint> fashionList = null;
    private UILabel[] m_baseInfoLabel = new UILabel[allInfoNum];
    /// <summary>
    /// Display type passed to UIData.GetAttributrInfo for each attribute index; it holds 23
    /// entries, one per label.
    /// </summary>
    int[] infoShowType = new int[] { 0, 0, 0, 0, 3, 3, 3, 3, 0, 0, 3, 3, 3, 3, 0, 1, 0, 0, 0, 0, 3, 3, 3 };
    /// <summary>
    /// Equipment indexed by the Equipment table's Type field, one per slot 0 to 7, not by the order
    /// the server sends items.
    /// </summary>
    Goods.EquipInfo[] m_equipInfo = new Goods.EquipInfo[equipNum];

    List<EquipRefineLevel> m_equipPartLv = null;
    List<EquipStarLevel> m_equipStarLevel = null;

    Animation roleAni
    {
        get
        {
            // The cast uses UnityEngine.Object's bool conversion, which is also false when root
            // has been destroyed.
            if (roleSkinUi != null && (bool)roleSkinUi.root)
            {
                return roleSkinUi.root.GetComponent<Animation>();
            }

            return null;
        }
    }

    public void ComponentStart(GS2U_LookRPInfo_Result info, string name)
    {
        if (info == null)
        {
            return;
        }

        // 战斗力
        transform.FindChild("BattleValue").GetComponent<UILabel>().text = (info.m_roleForce + (info.m_petInfo != null ? info.m_petInfo.m_petForce : 0)).ToString();
        // 崇拜值
        transform.FindChild("KillValue/Value").GetComponent<UILabel>().text = info.m_playerKillValue.ToString();
        // 装备精炼部分等级
        m_equipPartLv = info.m_equipRefines;
        // 装备星级列表
        m_equipStarLevel = info.m_equipStar;

        // 时装列表
        fashionList = info.m_fashionList;

        // init 
        {
            InitComponent();
            ChangeInfoName(info.m_career);

            for (int i = 0; i < allInfoNum; ++i)
            {
                // Both lengths are checked, so labels past the end of m_propValues keep their
                // previous text instead of throwing.
                if (i < infoShowType.Length && i < info.m_propValues.Count)
                {
                    m_baseInfoLabel[i].text = UIData.GetAttributrInfo(infoShowType[i], info.m_propValues[i]);
                }
            }

            SetNameLevel(name, info.m_level);

            SetTitle(info.m_titleList);

            SetOtherInfo(info.m_vipLevel, info.m_guildName, info.m_guileLevel, info.m_arenaVal);

            AddEquipment(info.m_equips);

            AddRoleModel((Career)info.m_career, info.m_wingLevel);

            baseAttribute.GetComponent<UIScrollView>().ResetPosition();
        }
    }

    void InitComponent()
    {
        roleEquip = transform.FindChild("RoleEquipment");
        m_equipParent = roleEquip.FindChild("Equipment").gameObject;
        m_playerParent = roleEquip.FindChild("Role");
        totleInfo = transform.FindChild("TotleInfo");
        m_lifeBar = totleInfo.FindChild("Life/Bar").GetComponent<UISprite>();
        m_magicBar = totleInfo.FindChild("Magic/Bar").GetComponent<UISprite>();
        baseAttribute = transform.FindChild("BaseAttribute");
        baseAttributeOffset = baseAttribute.FindChild("Offset");

        var rolePosTrans = roleEquip.FindChild("RolePos");
        // The role parent is scaled to 360 on every axis so a model sized in world units shows at
        // a usable size under the UI.
        m_playerParent.localScale = new Vector3(360, 360, 360);
        // Computes m_modelPos from RolePos using the UI camera and Camera3D; AddRoleModel later
        // places the model there.
        Common.CommonHelper.UIHelps.GetGameObjectPositionFromUICameraToTagCamera(rolePosTrans.gameObject, Singleton<UIManager>.Instance.camera, Singleton<UIManager>.Instance.Camera3D, ref m_modelPos, rolePosTrans.localPosition.z);

        GameObject wheel = roleEquip.FindChild("Whirl").gameObject;
        UIEventListener.Get(wheel).onDrag = (GameObject go, Vector2 m) =>
        {
            if (roleSkinUi != null && roleSkinUi.root != null)
            {
                // Dragging turns the model about its vertical axis by the negative of the
                // horizontal drag delta.
                roleSkinUi.root.transform.Rotate(0, -m.x, 0);
            }
        };


        GameObject changeBtn = roleEquip.FindChild("ChangeModel").gameObject;
        UIEventListener.Get(changeBtn).onClick = (GameObject _go) =>
        {
            // Toggles between the fashion look and the plain equipment look. Turning fashion on
            // applies every fashion id that exists in the Fashion table. The flag flips only if at
            // least one id was applied; if none was, a prompt is shown and the look is left
            // unchanged.
            if (!isShowFashion)
            {
                if (roleSkinUi != null)
                {
                    bool temp = false;
                    if (fashionList != null)
                    {
                        for (int i = 0; i < fashionList.Count; i++)
                        {
                            var info = Database.Fashion.Get((int)fashionList[i]);
                            if (info != null)
                            {
                                roleSkinUi.SetFashionId(FashionManager.GetFashionType(info.SubType), (int)fashionList[i]);
                                temp = true;
                            }
                        }
                    }
                   
                    if (temp)
                    {
                        isShowFashion = !isShowFashion;
                    }
                    else
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.common_RPBaseInfo_Message1));
                    }                  
                }
            }
            else
            {
                if (roleSkinUi != null)
                {
                    // Turning fashion off clears the Body, Weapon and Offhand fashion slots back
                    // to 0.
                    roleSkinUi.SetFashionId(PelnoTra.RoleSkin.EquipType.Body, 0);
                    roleSkinUi.SetFashionId(PelnoTra.RoleSkin.EquipType.Weapon, 0);
                    roleSkinUi.SetFashionId(PelnoTra.RoleSkin.EquipType.Offhand, 0);

                    isShowFashion = !isShowFashion;
                }

            }
        };

        InitBgPic();

        LoadUIlabel();
    }

    void Update()
    {
        // The model is revealed only once the skin reports true from Update. While that holds, the
        // idle clip is restarted in loop mode whenever it is not playing.
        if (roleSkinUi != null && roleSkinUi.Update())
        {
            roleSkinUi.UpdateAnimation();
            roleSkinUi.root.gameObject.SetActive(true);
            Animation curRoleAni = roleAni;
            if (curRoleAni != null && !curRoleAni.IsPlaying("idle"))
            {
                curRoleAni.Play("idle");
                curRoleAni["idle"].wrapMode = WrapMode.Loop;
            }
        }
    }

    private void InitBgPic()
    {
        RPBaseInfo t = this;
        // Loads the background texture asynchronously. When the callback runs with the panel
        // reference present, the texture is set on RoleEquipment/BG and recorded in
        // m_dynaUsedTextures; otherwise it is unloaded.
        TextureLoader.AsyncLoadTexture(msr_npcBGTexturePath, delegate(UnityEngine.Object retObject)
        {
            Texture2D t2d = retObject as Texture2D;
            if (t != null)
            {
                UITexture uiTexture = roleEquip.FindChild("BG").GetComponent<UITexture>();
                if (uiTexture != null && t2d != null)
                {
                    uiTexture.mainTexture = t2d;
                }
                m_dynaUsedTextures.Add(t2d);
            }
            else
            {
                TextureLoader.UnloadTexture(ref t2d);
            }
            t = null;
        });
    }

    /// <summary>
    /// Binds label slots by index. Most are named children of BaseAttribute/Offset, but slots 14,
    /// 16, 17 and 18 are life value, magic value, Hurt and Defense under TotleInfo. Slot 15 is the
    /// entry whose Name child ChangeInfoName rewrites.
    /// </summary>
    void LoadUIlabel()
    {
        SetLabel(0, "Strength");
        SetLabel(1, "Agility");
        SetLabel(2, "Intelligence");
        SetLabel(3, "Constitution");
        SetLabel(4, "Attackspeed");
        SetLabel(5, "Coolspeed");
        SetLabel(6, "Critical");
        SetLabel(7, "Criticalfactor");
        SetLabel(8, "Thorn");
        SetLabel(9, "Medicinefactor");
        SetLabel(10, "EnergySave");
        SetLabel(11, "Block");
        SetLabel(12, "Dodge");
        SetLabel(13, "Parry");
        m_baseInfoLabel[14] = totleInfo.FindChild("Life/Value").GetComponent<UILabel>();
        SetLabel(15, "PowerSec");
        m_baseInfoLabel[16] = totleInfo.FindChild("Magic/Value").GetComponent<UILabel>();
        m_baseInfoLabel[17] = totleInfo.FindChild("Hurt").GetComponent<UILabel>();
        m_baseInfoLabel[18] = totleInfo.FindChild("Defense").GetComponent<UILabel>();
        SetLabel(19, "Hpsec");
        SetLabel(20, "HurtMaster");
        SetLabel(21, "LifeMaster");
        SetLabel(22, "RecoverMaster");
    }

    void SetLabel(int index, string name) 
    {
        m_baseInfoLabel[index] = baseAttributeOffset.FindChild(name).GetComponent<UILabel>();
        return;
    }

    /// <summary>
    /// Places each received item into m_equipInfo by its table Type; items missing from the
    /// Equipment table are skipped, and a later item of the same Type replaces an earlier one.
    /// </summary>
    void AddEquipment(List<EquipItemInfo> info) 
    {
        if (info != null)
        {
            for (int i = 0; i < info.Count; ++i)
            {
                var db = Database.Equipment.Get((int)info[i].m_itemID);
                if (db != null)
                {
                    m_equipInfo[db.Type] = new Goods.EquipInfo(info[i]);
                }
            }
        }

        // Builds all eight slot backgrounds even when empty; each slot takes the refine level and
        // star count of the first list entry whose m_type equals the slot index, or 0 if none
        // matches.
        for (int i = 0; i < equipNum; ++i)
        {
            GameObject go = null;
          
            int partLv = 0;
            if (m_equipPartLv != null)
            {
                for (int j = 0; j < m_equipPartLv.Count; ++j)
                {
                    if (m_equipPartLv[j].m_type == i)
                    {
                        partLv = m_equipPartLv[j].m_level;
                        break;
                    }
                }
            }
            // 装备星数
            int equipStarNum = 0;
            if (m_equipStarLevel != null)
            {
                for (int j = 0; j < m_equipStarLevel.Count; j++)
                {
                    if (m_equipStarLevel[j].m_type == i)
                    {
                        equipStarNum = m_equipStarLevel[j].m_level;
                        break;
                    }
                }
            }

            go = ItemSet.SetItemBg(m_equipParent, i, partLv, equipStarNum, ItemSet.LockState.NoLock);


            UIEventListener.Get(go).onClick += OnClick_Cur;
            // The slot index is kept in the object's name so OnClick_Cur can recover it.
            go.name = i.ToString();
            // Two columns: slot 3 sits at x = 350, y = -105 and slot 4 at x = 0, y = -210.
            go.transform.localPosition = new Vector3(i % 2 * spacing, - i / 2 * padding, 0);

            if (m_equipInfo[i] != null)
            {
                ItemSet.SetEquip(go, m_equipInfo[i]);
            }
        }
    }
    
    void AddRoleModel(Career career, int wingLevel) 
    {
        // Item ids for slots 0 to 2 feed the model; an empty slot passes 0.
        int[] info = new int[3];
        for (byte i = 0; i <= 2; ++i)
        {
            if (m_equipInfo[i] != null)
            {
                info[i] = (int)m_equipInfo[i].m_id;
            }
        }

        // 装备强化等级
        int partLv = 0;
        // The enhance level shown on the model is the lowest refine level across all entries, and
        // only when at least eight entries exist; otherwise it is 0. With levels 5, 3 and 7 among
        // them, 3 is used.
        if (m_equipPartLv != null && m_equipPartLv.Count >= 8)
        {
            partLv = int.MaxValue;
            for (int i = 0; i < m_equipPartLv.Count; ++i)
            {
                if (m_equipPartLv[i].m_level < partLv)
                {
                    partLv = m_equipPartLv[i].m_level;
                }
            }
        }

        roleSkinUi = new PelnoTra.RoleSkinUI(career, info[0], info[1], info[2]);
        roleSkinUi.SetServerWingData(wingLevel);
        roleSkinUi.SetEnhanceLevel(partLv);
        if (roleSkinUi.root != null)
        {
            roleSkinUi.root.parent = m_playerParent;
            UnityUtils.Reset(roleSkinUi.root);
            roleSkinUi.root.position = m_modelPos;
            // Created hidden; Update activates it once the skin has loaded.
            roleSkinUi.root.gameObject.SetActive(false);
        }
    }
    
    void SetNameLevel(string name, int level) 
    {
        transform.FindChild("RoleName/Name").GetComponent<UILabel>().text = name;
        transform.FindChild("RoleName/Level").GetComponent<UILabel>().text = level.ToString();
        return;
    }

    void SetTitle(List<uint> titleList)
    {
        if (titleList == null) { return; }

        // Builds the title text from every non-zero title id. Type 1 appends title text. Type 2
        // with the Color subtype inserts "[param]" at the front of everything built so far. The
        // Edge subtype records its colour and position, and a later Edge entry overwrites an
        // earlier one. Effect entries add nothing.
        StringBuilder info = StringUtils.newStringBuilder;
        string edgeColor = null;
        int position = 0;
        for (int i = 0; i < titleList.Count; ++i)
        {
            int id = (int)titleList[i];
            if (id == 0)
            {
                continue;
            }
            var temp = Database.TitleSystem.Get(id);
            if (temp != null)
            {
                if (temp.type1 == 1)
                {
                    info.Append(temp.title);
                }
                else if (temp.type1 == 2)
                {
                    switch ((TitleSystemPanel.TSubType)temp.type2)
                    {
                        case TitleSystemPanel.TSubType.Color:
                            info = info.Insert(0, "[" + temp.param + "]");
                            break;
                        case TitleSystemPanel.TSubType.Effect:
                            break;
                        case TitleSystemPanel.TSubType.Edge:
                            edgeColor = temp.param;
                            position = temp.position;
                            break;
                    }
                }
            }
            
        }

        UILabel nameLab = transform.FindChild("Title").GetComponent<UILabel>();
        UISprite bgSprite = transform.FindChild("Title/BG").GetComponent<UISprite>();
        // The assembled text, edge colour and position go to HUDHelper along with the Title label
        // and its BG sprite.
        HUD.HUDHelper.SetHeadTitlePos(info.ToString(), nameLab, edgeColor, bgSprite, position, true);
    }

    void SetOtherInfo(int vipLv, string guildName, int guildLv, int arenaValue)
    {
        var stars = transform.FindChild("BaseInfo/Content");
        // VIP level 0 is looked up as -1. When no entry is found, the VIP icon and text are left
        // unchanged.
        var level = Database.KnightedLevel.Get((vipLv != 0) ? vipLv : -1);
        if (level != null)
        {
            UISprite icon = stars.FindChild("Vip/Icon").GetComponent<UISprite>();
            icon.spriteName = level.show;
            icon.MakePixelPerfect();
            stars.FindChild("Vip/Desc").GetComponent<UILabel>().text = level.txt;
        }

        // The default guild text is shown when guildName is null or empty; otherwise it reads as
        // "name(level name)".
        string guildDesc = TextManager.GetText_S((TextDef)45295);
        if (!string.IsNullOrEmpty(guildName))
        {
            guildDesc = string.Format("{0}({1})", guildName, Guild.GuildManager.GetGuildLvName(guildLv));
        }
        stars.FindChild("Guild/Desc").GetComponent<UILabel>().text = guildDesc;

        stars.FindChild("Arena/Desc").GetComponent<UILabel>().text = CrossServerArenaManager.GetArenaDesc(arenaValue);
    }

    /// <summary>
    /// Does nothing below level 2. The icon is set only if an Honor entry exists, but the click
    /// handler is attached either way. The handler passes the model's career, or 0 when there is no
    /// model.
    /// </summary>
    void SetHonorDress(int level)
    {
        if (level < 2)
        {
            return;
        }
        GameObject honorDress = transform.FindChild("RoleEquipment/HonorDres").gameObject;
        var honor = Database.Honor.Get(level);
        if (honor != null)
        {
            UIResourPath.SetAllSprite(ResourceType.Item, honorDress.GetComponent<UISprite>(), honor.icon);
        }
        UIEventListener.Get(honorDress).onClick = (GameObject _go) =>
        {
            HonorDresPanel.Open((int?)level, (Career)(roleSkinUi != null ? roleSkinUi.career : 0));
        };
    }

    /// <summary>
    /// Renames attribute slot 15 by career; a career not listed leaves the name null.
    /// </summary>
    void ChangeInfoName(byte type)
    {
        string name = null;
        switch (type)
        {
            case (byte)Career.Warlock:
                name = TextManager.GetText_S(TextDef.attribute_knightEnergySave_show);
                break;
            case (byte)Career.Assassin:
                name = TextManager.GetText_S(TextDef.attribute_magicianEnergySave_show);
                break;
            case (byte)Career.Mage:
                name = TextManager.GetText_S(TextDef.attribute_bravoEnergySave_show);
                break;
            case (byte)Career.Priest:
                name = TextManager.GetText_S(TextDef.attribute_soulReaperEnergySave_show);
                break;
            case (byte)Career.Fighter:
                name = TextManager.GetText_S(TextDef.attribute_MechanicEnergySave_show);
                break;
        }

        m_baseInfoLabel[15].transform.FindChild("Name").GetComponent<UILabel>().text = name;
    }

    void OnClick_Cur(GameObject go)
    {
        // Recovers the slot index from the name set in AddEquipment; Convert.ToInt32 throws if the
        // name is not numeric.
        int index = System.Convert.ToInt32(go.name);
        if (index < m_equipInfo.Length)
        {
            Goods.EquipInfo info = m_equipInfo[index];
            if (info != null)
            {
                // Despite its name, this holds the slot's star level from m_equipStarLevel, not
                // its refine level; it is 0 when none matches.
                int partLv = 0;
                if (m_equipStarLevel != null)
                {
                    for (int i = 0; i < m_equipStarLevel.Count; ++i)
                    {
                        if (m_equipStarLevel[i].m_type == index)
                        {
                            partLv = m_equipStarLevel[i].m_level;
                            break;
                        }
                    }
                }
               
                BaseTips.EquipOtherInfo otherInfo = new BaseTips.EquipOtherInfo(roleSkinUi != null ? (int)roleSkinUi.career : 0,partLv);
                Singleton<BaseTips>.Instance.EquipTipsPanelShow(info, go, null, null, true, otherInfo);
            }
        }
    }
    
    /// <summary>
    /// Shows or hides the whole Role parent; the model's own active state, controlled by Update, is
    /// left as is.
    /// </summary>
    public void SetModelActive(bool isActive)
    {
        m_playerParent.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Releases the role skin model if one was created.
    /// </summary>
    public void Destroy()
    {
        if (roleSkinUi != null)
        {
            roleSkinUi.Destroy();
        }
    }
}
