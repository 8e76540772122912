/*
 * Builds an equipment tip pop-up. SetInfo clears earlier rows, fills the header, and stacks
 * attribute, tier-bonus and random-property rows into a scroll panel. It then places the buttons,
 * sizes the background and positions the pop-up next to the clicked object. Rows are made by
 * cloning hidden template objects, and each clone goes into cloneObj so the next SetInfo can
 * destroy it. Two running values carry the layout: panelY grows by each row's height as content is
 * added, and posy tracks the current bottom edge as SetPanel, SetButton and SetBackground run in
 * that order. When the item is not among the worn equipment, a second tip for the worn item of the
 * same slot is opened beside it.
 */
using Database;
using Game;
using Goods;
using Locale;
using System.Collections.Generic;
using Common.CommonHelper;
using Common;
using UICommon;
using UnityEngine;

public class EquipTips : UIScene
{
    #region 变量定义
    /// <summary>
    /// Gap in UI units, used between sections and added below the scroll content.
    /// </summary>
    [HideInInspector]private const float space = 5;

    /// <summary>
    /// Unique id of the shown equipment, set in SetMes only when the model carries equipment info.
    /// </summary>
    private ulong m_uid;
    public ulong getUid { get { return m_uid; } }

    /// <summary>
    /// Last lock state passed to SetLock; SetNormalBtn reuses it when a lock button is wired later.
    /// </summary>
    private bool isLock = false;
    /// <summary>
    /// Local position of the section-title template, captured in Awake; only its y is changed for
    /// each cloned title.
    /// </summary>
    private Vector3 m_pagePos = new Vector3();

    /// <summary>
    /// Current bottom edge of the layout: SetPanel and SetButton move it down, and SetBackground
    /// reads it.
    /// </summary>
    private float posy;
    /// <summary>
    /// Accumulated height of the scroll content; each cloned row is placed at -panelY before panelY
    /// grows by that row's height.
    /// </summary>
    private float panelY;
    /// <summary>
    /// Reciprocal of UIHelps.activeScale, so Screen.height / size converts screen pixels into UI
    /// units.
    /// </summary>
    private float size;
    /// <summary>
    /// Top of the scroll panel, space units below the divider line.
    /// </summary>
    private float topy;
    /// <summary>
    /// Width of the picture background, reused as the width of the clip region and of the drag
    /// collider.
    /// </summary>
    private int backWidth;
    /// <summary>
    /// Button sprite height plus a 10 unit margin, reserved below the content when buttons are
    /// shown.
    /// </summary>
    private float buttonHeight;
    /// <summary>
    /// Height of the row template label, used as the base unit for the footer rows.
    /// </summary>
    private float flontHeight;

    private Transform m_offset;
    private Transform topTrans;
    private GameObject m_picture;
    private UISprite m_lockSign;
    private UILabel m_name;
    private UISprite m_nameBg;
    private UILabel m_type;
    private UILabel m_level;
    private UILabel m_timeDesc;
    private Transform m_improve;
    private UILabel m_curImproLv;

    private Transform m_moneyObj;
    private UILabel m_moneyValue;
    private UISprite m_moneySign;

    private UISprite m_background;
    private UISprite m_picBackground;
    private Transform m_dragPanel;
    private Transform m_panel;
    private GameObject m_baseAttribute;


    private GameObject m_baseInfo;
    private UILabel m_baseInfoDesc;
    private UILabel m_baseInfoValue;
    private UISprite m_baseInfoSign;

    private GameObject m_pageName;
    private UILabel m_pageLabel;

    private Transform m_buttonOne;
    private UILabel m_buttonOneText;

    private Transform m_buttonTwo;
    private UILabel m_buttonTwoText;

    private Transform m_line;
    private GameObject m_closeBtn;

    private Transform m_changeInfo;
    private UILabel m_defense;
    private UILabel m_hurt;
    private UILabel m_hpRes;

    /// <summary>
    /// Every row, title and icon instantiated for the current item; destroyed and cleared at the
    /// start of each SetInfo that has content.
    /// </summary>
    private List<GameObject> cloneObj = new List<GameObject>();

    private Transform m_equipForce;
    /// <summary>
    /// Label of a Lock-type button, set only by SetNormalBtn; while it is null, SetLock updates
    /// just the lock icon.
    /// </summary>
    private UILabel m_lockBtnLab;
    #endregion

    #region 内部函数

    /// <summary>
    /// Caches child objects by fixed paths, so renaming an object in the prefab breaks the lookup.
    /// The row, title and drag templates are hidden so that only their clones show.
    /// </summary>
    private void Awake()
    {
        m_offset = gameObject.transform.FindChild("Anchor/Offset");
        topTrans = m_offset.FindChild("Top");
        m_picture = topTrans.FindChild("ItemPic").gameObject;
        m_lockSign = topTrans.FindChild("Lock").GetComponent<UISprite>();
        m_name = topTrans.FindChild("Name").GetComponent<UILabel>();
        m_nameBg = topTrans.FindChild("Name/BG").GetComponent<UISprite>();
        m_type = topTrans.FindChild("Type").GetComponent<UILabel>();
        m_level = topTrans.FindChild("Level").GetComponent<UILabel>();
        m_timeDesc = topTrans.FindChild("Time").GetComponent<UILabel>();
        m_improve = m_offset.FindChild("ImproveLv");
        m_curImproLv = m_improve.FindChild("CurLv").GetComponent<UILabel>();

        m_background = m_offset.FindChild("Background").GetComponent<UISprite>();
        m_picBackground = m_background.transform.FindChild("PicBack").GetComponent<UISprite>();
        m_dragPanel = m_offset.FindChild("DragPanel");
        m_panel = m_offset.FindChild("Panel");

        m_baseAttribute = m_panel.FindChild("Attribute").gameObject;
        m_baseInfo = m_baseAttribute.transform.FindChild("Info").gameObject;
        m_baseInfoDesc = m_baseInfo.GetComponent<UILabel>();
        m_baseInfoValue = m_baseInfo.transform.FindChild("Value").GetComponent<UILabel>();
        m_baseInfoSign = m_baseInfo.transform.FindChild("Sign").GetComponent<UISprite>();
        m_pageName = m_baseAttribute.transform.FindChild("PageName").gameObject;

        m_pageLabel = m_pageName.GetComponent<UILabel>();
        m_pagePos = m_pageName.transform.localPosition;

        m_buttonOne = m_offset.FindChild("ButtonOne");
        m_buttonOneText = m_buttonOne.FindChild("Text").GetComponent<UILabel>();

        m_buttonTwo = m_offset.FindChild("ButtonTwo");
        m_buttonTwoText = m_buttonTwo.FindChild("Text").GetComponent<UILabel>();

        m_closeBtn = m_offset.FindChild("ButtonClose").gameObject;
        m_line = m_offset.FindChild("Line");

        m_equipForce = m_offset.FindChild("EquipForce");
        m_changeInfo = m_offset.FindChild("ChangeInfo");
        m_moneyObj = m_offset.FindChild("Money");
        m_moneyValue = m_offset.FindChild("Money/Value").GetComponent<UILabel>();
        m_moneySign = m_offset.FindChild("Money/Sign").GetComponent<UISprite>();
        m_defense = m_changeInfo.FindChild("Defense").GetComponent<UILabel>();
        m_hurt = m_changeInfo.FindChild("Hurt").GetComponent<UILabel>();
        m_hpRes = m_changeInfo.FindChild("HpRes").GetComponent<UILabel>();

        // Read before any layout so that the clip and drag widths match the background.
        backWidth = m_picBackground.width;
        m_lockSign.enabled = false;
        m_dragPanel.gameObject.SetActive(false);
        m_baseInfoSign.gameObject.SetActive(true);
        m_baseInfo.SetActive(false);
        m_pageName.SetActive(false);
        // Example: activeScale 0.5 gives size 2, so a 720-pixel screen counts as 360 UI units in
        // the height caps below.
        size = 1 / UIHelps.activeScale;
        flontHeight = m_baseInfoDesc.height;
        buttonHeight = m_buttonOne.GetComponent<UISprite>().height + 10;
    }

    /// <summary>
    /// Shows the lock icon and, when a Lock-type button is wired, gives that button the unlock text
    /// while locked and the lock text while unlocked.
    /// </summary>
    public void SetLock(bool isLock)
    {
        this.isLock = isLock;
        m_lockSign.enabled = isLock;

        if (m_lockBtnLab != null)
        {
            m_lockBtnLab.text = (!isLock ? TextManager.GetText_S(TextDef.EquipTipsScene_Button_Lock) : TextManager.GetText_S(TextDef.EquipTipsScene_Button_UnLock));
        }
    }

    public void SetInfo(EquipTipsModel m, ButtonInformation buttonOne, ButtonInformation buttonTwo, bool closeAll)
    {
        // Close handlers are set before the null check, so even an empty model yields a pop-up
        // that closes on click.
        UIEventListener.Get(gameObject).onClick = (_go) => OnClick_Close(closeAll);
        UIEventListener.Get(m_closeBtn).onClick = (_go) => OnClick_Close(closeAll);

        if (m == null || m.equipInfo == null)
        {
            return;
        }
        m_panel.GetComponent<UIScrollView>().ResetPosition();

        // Rows from the previous item are destroyed immediately so they don't count toward the new
        // layout in this frame.
        for (int i = 0; i < cloneObj.Count; i++)
        {
            DestroyImmediate(cloneObj[i]);
        }
        cloneObj.Clear();
        // Layout restarts at the divider line; panelY counts from zero at the panel top.
        panelY = 0;
        posy = m_line.localPosition.y;
        topy = posy - space;

        // A lone second button is moved into the first slot, so a single button always uses
        // ButtonOne.
        if (buttonOne == null && buttonTwo != null)
        {
            ButtonInformation temp = buttonOne;
            buttonOne = buttonTwo;
            buttonTwo = temp;
        }

        // Order matters: SetMes fills panelY, SetPanel caps it and sets posy, SetButton lowers
        // posy, and SetBackground turns posy into the background height. TipsSet then positions
        // the pop-up using the final background size.
        SetMes(m);
        SetPanel(buttonOne, buttonTwo, m.equipInfo, m.itemPrice);
        SetButton(buttonOne, buttonTwo);
        SetBackground();

        TipsSet.SetPos(m.clickObj, m_offset, m_background);

        bool isDress = false;
        if (m.equipInfo != null)
        {
            // isDress becomes true when the item is not found among worn equipment. In that case
            // the worn item at the slot index given by the equipment's Type is shown in a second
            // tip anchored at TopLeft.
            if (isDress = Singleton<BackpackInfoManager>.Instance.GetGoodsByUID(ContainerType.Item_Location_Dress, m.equipInfo.m_uid) == null)
            {
                Database.Equipment tempEquip = Equipment.Get((int)m.equipInfo.m_id);
                if (tempEquip != null)
                {
                    EquipInfo dressInfo = Singleton<BackpackInfoManager>.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, (byte)tempEquip.Type) as EquipInfo;
                    Singleton<BaseTips>.Instance.EquipTipsPanelShow(dressInfo, m_offset.FindChild("TopLeft").gameObject, null, null, true);
                }
            }
        }
        // The IsDress marker is shown only when the item itself is being worn.
        topTrans.FindChild("IsDress").gameObject.SetActive(!isDress);
    }
    #endregion

    #region 内部函数
    void SetName()
    {
        topTrans.FindChild("Type/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.EquipTipsScene_Level);
        topTrans.FindChild("Level/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.EquipTipsScene_Quality);
        m_panel.FindChild("Money/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.EquipTipsScene_Price);
        m_improve.FindChild("CurLv/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.EquipTipsScene_ImproveLv);
    }



    /// <summary>
    /// Fills the header and description, then adds the attribute rows. Failed level or career
    /// checks turn the level or type text red.
    /// </summary>
    void SetMes(EquipTipsModel m)
    {
        bool career = true;
        bool level = ItemCheck.CheckLevel(m.itemLevel);
        Color color = GoodsValue.GetColor(m.itemQuality);

        if (m.equipInfo != null)
        {
            // The icon clone is tracked in cloneObj so it is removed together with the rows.
            cloneObj.Add(ItemSet.SetEquip(m_picture, m.equipInfo));
            career = ItemCheck.CheckEquipCareer(m.itemClasee);
            SetLock(m.equipInfo.isLock);

            m_uid = m.equipInfo.m_uid;
        }
        if (!string.IsNullOrEmpty(m.itemName))
        {
            m_name.text = m.itemName;
        }
        m_name.color = color;
        m_nameBg.color = color;
        if (!string.IsNullOrEmpty(m.itemType))
        {
            m_type.text = m.itemType;
        }
        if (!career)
        {
            m_type.color = Color.red;
        }

        m_level.text = m.itemLevel.ToString();
        m_timeDesc.text = m.timeDesc;
        if (!level)
        {
            m_level.color = Color.red;
        }

        Transform desc = m_panel.FindChild("Desc");
        // The description appears only when it is non-empty and not "0". It is quoted, wrapped in
        // an NGUI colour tag, placed at the panel top, and its height starts panelY. Otherwise
        // zero scale hides it while it stays in the hierarchy.
        if (!string.IsNullOrEmpty(m.itemDesc) && m.itemDesc != "0")
        {
            desc.localScale = Vector3.one;
            desc.localPosition = new Vector3(desc.localPosition.x, 0.0f, 0.0f);

            UILabel descLabel = desc.GetComponent<UILabel>();
            descLabel.text = string.Format("[00ff00]\"{0}\"[-]", m.itemDesc);
            panelY += descLabel.height;
        }
        else
        {
            desc.localScale = Vector3.zero;
        }

        SetAttribute(m);
    }

    /// <summary>
    /// Adds one row per itemInfo entry, then tier-bonus rows, random-property rows and a trailing
    /// gap.
    /// </summary>
    void SetAttribute(EquipTipsModel m)
    {
        List<Info> itemInfo = m.itemInfo;
        if (itemInfo != null)
        {
            byte propType = 0;
            int classId = 0;
            
            string title = null;
            for (int i = 0; i < itemInfo.Count; i++)
            {
                // A section title is added when the property type changes and its title text
                // differs from the last one, so adjacent additional, non-recast, recast and skill
                // entries share one title. Example: types Base, Base, Add, Recast get a base title
                // before the first entry and one additional title before the third. Because
                // propType starts at 0, a leading entry of type 0 gets no title.
                if (propType != itemInfo[i].m_propType)
                {
                    propType = itemInfo[i].m_propType;

                    string currTitle = null;
                    switch ((EquipmentDefine.EquipAttribute)itemInfo[i].m_propType)
                    {
                        case EquipmentDefine.EquipAttribute.BaseAttribute:
                            currTitle = TextManager.GetText_S(TextDef.EquipTipsScene_BaseAttribute);
                            break;
                        case EquipmentDefine.EquipAttribute.AddAttribute:
                        case EquipmentDefine.EquipAttribute.NoRecastAttribute:
                        case EquipmentDefine.EquipAttribute.RecastAttribute:
                        case EquipmentDefine.EquipAttribute.EquipSkill:
                            currTitle = TextManager.GetText_S(TextDef.EquipTipsScene_AdditionalAttribute);
                            break;
                    }

                    if (currTitle != title)
                    {
                        SetPageName(currTitle);
                        title = currTitle;
                    }
                }

                // Skill entries show the skill text; other entries show the stat, in yellow for
                // non-recast entries and white otherwise.
                if (itemInfo[i].m_propType == (byte)EquipmentDefine.EquipAttribute.EquipSkill)
                {
                    SetSkillInfo(itemInfo[i].m_propKey, Color.yellow);
                }
                else
                {
                    float partValue = -1;
                    if (classId > 0 && itemInfo[i].m_propType == (byte)EquipmentDefine.EquipAttribute.BaseAttribute)
                    {
                        Equipstar model = Equipstar.Get(classId);
                        if (model != null)
                        {
                            partValue = itemInfo[i].m_propValue * model.ratio;
                        }
                    }

                    SetBattleInfo(itemInfo[i].m_propKey
                        , itemInfo[i].m_propType
                        , itemInfo[i].m_propValue
                        , itemInfo[i].m_calcType
                        , itemInfo[i].m_propType != (byte)EquipmentDefine.EquipAttribute.NoRecastAttribute ? Color.white : Color.yellow
                        , partValue);
                }
            }
        }

        SetTierBonus(m.classId, m.classCount);
        SetRandomProperty(m.equipInfo != null ? m.equipInfo.m_randomPropsCount : null);
        panelY += space;
    }

    /// <summary>
    /// Skill id 0 means no skill and adds nothing; an id with no skill record is skipped too. The
    /// row carries no value text.
    /// </summary>
    void SetSkillInfo(int skillId, Color color)
    {
        if (skillId == 0)
        {
            return;
        }

        Skill skill = Skill.Get(skillId);
        if (skill != null)
        {
            string desc = SkillPanelLogic.ReplaceString(skill.SkillInfo);
            string value = null;
            SetInfoValue(desc, value, color, false);
        }
    }

    /// <summary>
    /// Formats the value according to the property's display mode; a positive partValue appends a
    /// second, coloured amount. A property tied to another career (Propclass nonzero and different
    /// from the player's) is greyed out. Recast entries get a different sign sprite.
    /// </summary>
    void SetBattleInfo(int key, byte type, float value, bool calc, Color color, float partValue = -1)
    {
        if (key == 0)
        {
            return;
        }

        BattlePropInfo BattlePropinfo = BattlePropInfo.Get(key);
        if (BattlePropinfo != null)
        {
            string desc = BattlePropinfo.desc;
            string valueStr = UIData.GetAttributrInfo(BattlePropinfo.display, value, calc);
            if (partValue > 0)
            {
                valueStr = string.Format("{0} [45b97c]+ {1}[-]", valueStr, UIData.GetAttributrInfo(BattlePropinfo.display, partValue, calc));
            }

            if (BattlePropinfo.Propclass != 0 && BattlePropinfo.Propclass != (int)ItemCheck.GetCareer)
            {
                color = Color.gray;
            }

            SetInfoValue(desc, valueStr, color, type == (byte)EquipmentDefine.EquipAttribute.RecastAttribute);
        }
    }

    /// <summary>
    /// Adds the set-bonus section: a title, a summary row showing the owned count over the last
    /// tier's count, then each tier's heading, stats and skills. Tiers reached by classCount are
    /// green and the rest grey. Example: tier counts 2, 4 and 6 with classCount 3 give "(3/6)",
    /// tier 2 green, and tiers 4 and 6 grey.
    /// </summary>
    void SetTierBonus(int classId, int classCount)
    {
        if (classId == 0)
        {
            return;
        }

        List<TierBonus> BonusList = TierBonus.GetTierBonusList(classId);
        if (BonusList == null || BonusList.Count == 0)
            return;

        string pageName = TextManager.GetText_S(TextDef.EquipTipsScene_TierBouns);
        SetPageName(pageName);

        string tempName = string.Format("{0}({1}/{2})", BonusList[0].TierName, classCount, BonusList[BonusList.Count - 1].Count);
        SetInfoValue(tempName, null, Color.green, false);

        for (int i = 0; i < BonusList.Count; i++)
        {
            Color color = new Color(0.5f, 0.5f, 0.5f);
            if (classCount >= BonusList[i].Count)
                color = Color.green;

            SetBonusName(BonusList[i].Count, color);

            // A MulityOrPlus value of 0 becomes the calc flag for SetBattleInfo's formatting;
            // slots with id 0 add no row.
            bool calcType1 = (BonusList[i].MulityOrPlus1 == 0);
            bool calcType2 = (BonusList[i].MulityOrPlus2 == 0);
            bool calcType3 = (BonusList[i].MulityOrPlus3 == 0);
            bool calcType4 = (BonusList[i].MulityOrPlus4 == 0);

            SetBattleInfo(BonusList[i].PropType1, 0, BonusList[i].Value1, calcType1, color);
            SetBattleInfo(BonusList[i].PropType2, 0, BonusList[i].Value2, calcType2, color);
            SetBattleInfo(BonusList[i].PropType3, 0, BonusList[i].Value3, calcType3, color);
            SetBattleInfo(BonusList[i].PropType4, 0, BonusList[i].Value4, calcType4, color);
            SetSkillInfo(BonusList[i].Skill1, color);
            SetSkillInfo(BonusList[i].Skill2, color);
            SetSkillInfo(BonusList[i].Skill3, color);
            SetSkillInfo(BonusList[i].Skill4, color);
        }
    }

    //随机属性
    void SetRandomProperty(int[] propertyCount)
    {
        // Only the first element is read, as the number of placeholder rows. Each row formats the
        // localized text with a 1-based index, so 3 gives rows 1, 2 and 3. A null or empty array
        // adds nothing.
        if(propertyCount == null || propertyCount.Length <= 0)
        {
            return;
        }

        for (int i=0; i<propertyCount[0]; ++i)
        {
            string randomProperty = TextManager.GetText_S(TextDef.EquipRandomProperty);
            SetInfoValue(string.Format(randomProperty, (i+1)), string.Empty, Color.green, false);
        }
    }

    void SetBonusName(int count, Color color)
    {
        // Tier heading row, with the required piece count inserted into the localized text.
        string name = string.Format(TextManager.GetText_S(TextDef.EquipTipsScene_Bonus), count);
        string value = null;
        SetInfoValue(name, value, color, false);
    }

    void SetPageName(string name)
    {
        // The text is set on the hidden template before cloning so the clone copies it. The clone
        // is placed at -panelY, and panelY then grows by the font size.
        m_pageLabel.text = name;
        GameObject tempObj = NGUITools.AddChild(m_baseAttribute, m_pageName);
        cloneObj.Add(tempObj);

        tempObj.SetActive(true);
        m_pagePos.y = -panelY;
        tempObj.transform.localPosition = m_pagePos;

        panelY += m_pageLabel.fontSize;
    }

    void SetInfoValue(string desc, string value, Color color, bool isRecast)
    {
        // Uses the same template-and-clone step as SetPageName for a description/value row. panelY
        // grows by the template label's height after the new text is set.
        m_baseInfoDesc.text = desc;
        m_baseInfoDesc.color = color;
        m_baseInfoValue.text = value;
        m_baseInfoValue.color = color;

        UIResourPath.SetAllSprite(ResourceType.Public, m_baseInfoSign, (isRecast ? "Tg" : "abi_point"));
        GameObject tempObj = NGUITools.AddChild(m_baseAttribute, m_baseInfo);
        cloneObj.Add(tempObj);

        tempObj.SetActive(true);
        tempObj.transform.localPosition = new Vector3(0, -panelY, 0);
        panelY += m_baseInfoDesc.height;
    }

    /// <summary>
    /// Caps the scroll content at the screen height, then lays out the footer (equipment force and
    /// price) beneath it.
    /// </summary>
    void SetPanel(ButtonInformation btnOne, ButtonInformation btnTwo, EquipInfo equip, int price)
    {
        UIResourPath.SetMoneyIcon(WealthType.BindGold, m_moneySign);

        m_moneyValue.text = price.ToString();

        // Footer space: 15 plus one row height, plus the force box and a gap added by
        // SetEquipForce.
        float height = 15 + flontHeight;
        SetEquipForce(equip.equipForce, ref height);
        m_panel.localPosition = new Vector3(0, topy, 0);
        UIPanel panel = m_panel.GetComponent<UIPanel>();

        // Example: with 720 UI units of screen, topy -105 and height 80, and no buttons, panelY is
        // capped at 720 - 105 - 80 = 535. Anything larger is cut to that value and enables the
        // drag panel for scrolling. With buttons, buttonHeight is also reserved.
        if (btnOne == null && btnTwo == null)
        {
            if (panelY > Screen.height / size + topy - height)
            {
                panelY = Screen.height / size - height + topy;
                m_dragPanel.gameObject.SetActive(true);
            }
        }
        else
        {
            if (panelY > Screen.height / size + topy - height - buttonHeight)
            {
                panelY = Screen.height / size - height - buttonHeight + topy;
                m_dragPanel.gameObject.SetActive(true);
            }
        }
        // The clip region spans from 0 down to -panelY, and the drag collider covers the same
        // area.
        panel.clipOffset = Vector2.zero;
        panel.baseClipRegion = new Vector4(0, -panelY / 2, backWidth, panelY);
        BoxCollider drag = m_dragPanel.GetComponent<BoxCollider>();
        drag.size = new Vector3(backWidth, panelY, 0);
        drag.center = new Vector3(0, -panelY / 2, 0);

        // Footer rows are placed below the clip region; posy ends under the force box, ready for
        // SetButton.
        m_moneyObj.localPosition = new Vector3(0, -(panelY - topy - 15 + height - flontHeight / 2), 0);
        Vector3 temp = m_equipForce.localPosition;
        temp.y = -(panelY - topy - 10 + (height - flontHeight) / 2);
        m_equipForce.localPosition = temp;
        posy = temp.y - (height - flontHeight) / 2 - flontHeight;
    }

    void SetAllHurt(EquipInfo equip, ref float height)
    {
        float dam = 0.0f, sur = 0.0f, hpRes = 0.0f;
        if (equip != null && Singleton<BackpackInfoManager>.Instance.GetGoodsByUID(ContainerType.Item_Location_Dress, equip.m_uid) == null)
        {
            RolePropCalculator.GetCompareDamSur(equip, out dam, out sur, out hpRes);

            m_changeInfo.gameObject.SetActive(true);
            height += (m_changeInfo.FindChild("Bg").GetComponent<UISprite>().height + space);
        }
        else
        {
            m_changeInfo.gameObject.SetActive(false);
        }

        SetColor(m_hurt, dam);
        SetColor(m_defense, sur);
        SetColor(m_hpRes, hpRes);
    }

    /// <summary>
    /// Writes the force value and adds the force box height plus a gap to the caller's footer
    /// height.
    /// </summary>
    void SetEquipForce(int value, ref float height)
    {
        m_equipForce.FindChild("Force").GetComponent<UILabel>().text = value.ToString();
        height += (m_equipForce.FindChild("Bg").GetComponent<UISprite>().height + space);
    }

    /// <summary>
    /// Values within ±0.0001 count as zero and show a white "0%". Positive values are green with a
    /// leading "+", and negative ones are red.
    /// </summary>
    public static void SetColor(UILabel label, float value)
    {
        Color color = Color.green;
        if (value >= 0.0001)
        {
            if (value > float.MaxValue)
            {
                label.text = "100%";
            }
            else
            {
                label.text = "+" + UIData.GetAttributrInfo(2, value, false);
            }
        }
        else if (value <= -0.0001)
        {
            color = Color.red;
            if (value < float.MinValue)
            {
                label.text = "-100%";
            }
            else
            {
                label.text = UIData.GetAttributrInfo(2, value, false);
            }
        }
        else
        {
            color = Color.white;
            label.text = "0%";
        }

        label.color = color;
    }

    /// <summary>
    /// Moves posy down past the buttons. Example: with buttonHeight 60 and posy -300, buttons are
    /// centred at -300 - (30 - 5) = -325, and posy ends at -325 - 10 - 30 = -365. With no buttons,
    /// posy only drops by space.
    /// </summary>
    void SetButton(ButtonInformation buttonOne, ButtonInformation buttonTwo)
    {
        if (buttonOne == null && buttonTwo == null)
        {
            m_buttonOne.gameObject.SetActive(false);
            m_buttonTwo.gameObject.SetActive(false);

            posy = posy - space;
            return;
        }

        posy = posy - (buttonHeight / 2 - space);
        if (buttonOne != null)
        {
            m_buttonOne.gameObject.SetActive(true);
            Vector3 pos = m_buttonOne.transform.localPosition;
            pos.y = posy;
            m_buttonOne.transform.localPosition = pos;
            SetNormalBtn(buttonOne, m_buttonOne, m_buttonOneText);
        }
        else
        {
            m_buttonOne.gameObject.SetActive(false);
        }

        if (buttonTwo != null)
        {
            m_buttonTwo.gameObject.SetActive(true);
            Vector3 pos = m_buttonTwo.transform.localPosition;
            pos.y = posy;
            m_buttonTwo.transform.localPosition = pos;
            SetNormalBtn(buttonTwo, m_buttonTwo, m_buttonTwoText);
        }
        else
        {
            m_buttonTwo.gameObject.SetActive(false);
        }
        posy = posy - 10 - buttonHeight / 2;
    }

    void SetNormalBtn(ButtonInformation btnInfo, Transform btnTrs, UILabel name)
    {
        // The click delegate is assigned, not added, so a reused pop-up keeps only the latest one;
        // EventDelegate.Add is used for the button function.
        UIEventListener.Get(btnTrs.gameObject).onClick = btnInfo.buttonDelegate;
        EventDelegate.Add(btnTrs.GetComponent<UIButton>().onClick, btnInfo.buttonFunc);
        // A Lock-type button keeps its delegate, and its label is stored for SetLock. Any other
        // button shows its name and, on click, closes all tips in place of buttonDelegate, while
        // buttonFunc still runs through UIButton.
        if (btnInfo.type == UIButtonType.Lock)
        {
            m_lockBtnLab = name;
            SetLock(isLock);
        }
        else
        {
            name.text = btnInfo.buttonName;
            UIEventListener.Get(btnTrs.gameObject).onClick = (_go) => OnClick_Close(true);
        }
    }

    void SetBackground()
    {
        // Background height is the distance down to posy, capped at the screen height in UI units,
        // so posy -365 gives 365. The collider is centred half that height below the top.
        int height = (int)(-posy);
        if (height > (Screen.height / size))
        {
            height = (int)(Screen.height / size);
        }

        m_background.height = height;
        m_picBackground.height = height;
        BoxCollider box = m_picBackground.GetComponent<BoxCollider>();
        box.center = new Vector3(0, -height / 2f, 0);
        box.size = new Vector3(m_picBackground.width, m_picBackground.height, 0);
    }



    /// <summary>
    /// With isAll, every tip is closed through BaseTips, including a comparison tip; otherwise only
    /// this scene closes.
    /// </summary>
    void OnClick_Close(bool isAll)
    {
        if (isAll)
        {
            Singleton<BaseTips>.Instance.CloseAllTips();
        }
        else
        {
            Singleton<UIManager>.Instance.CloseScene(this);
        }
    }
    #endregion
}
