/*
 * Drives the equipment attribute recast screen: the player picks a piece of equipment and one of
 * its attributes in the left list, pays materials and gold to roll a new value, then may confirm
 * the rolled value. ComponentStart must run first; it caches the widgets, wires the buttons and
 * builds fixed pools of 20 left rows and 50 right labels, which later calls only fill, show or
 * hide. Picking equipment flows through SetselectEquipInfo, SetLeftInfo and
 * SelectReplaceAttribute, which also refreshes costs via NeedMaterial. The wash button sends a
 * roll request, and the reply passed to RecastEquip is held in recastProp until the replace button
 * confirms it.
 */
using System.Collections.Generic;
using Goods;
using UnityEngine;
using Locale;
using Common;
using Network;
using Network.Messages;
using Database;
using UICommon;
using PelroTo;

public class EquipReplace : UIScene
{
    /// <summary>
    /// One left-hand attribute row: its cloned GameObject, highlight sprite and labels, plus the
    /// affix id and property key last written by SetLeftAttribute; the affix id is what SendMsg
    /// sends for the selected row.
    /// </summary>
    private class LeftAtrInfo
    {
        public int type;
        public ushort affiexID;
        public GameObject obj;
        public UISprite select;
        public UILabel name;
        public UILabel value;
    }

    /// <summary>
    /// Sizes of the row and label pools built once in ComponentStart; attributes beyond 20 on the
    /// left, or candidate affixes beyond 50 on the right, are not shown.
    /// </summary>
    private const int maxAttributeCount = 20;
    private const int maxReplaceAttributeCount = 50;

    private Transform   m_vfxPos;

    private List<LeftAtrInfo> leftInfo = new List<LeftAtrInfo>(maxAttributeCount);
    private List<UILabel> rightInfo = new List<UILabel>(maxReplaceAttributeCount);

    /// <summary>
    /// Latest rolled but unconfirmed result; null means nothing awaits confirmation, which the
    /// replace button checks before sending.
    /// </summary>
    private GS2U_EquipRecastProp m_recastProp = null;
    private GS2U_EquipRecastProp recastProp
    {
        get
        {
            return m_recastProp;
        }
        // Assigning null resets the result text to the empty hint. A non-null value also updates
        // the recast count, shows the new property with its value and plays an effect at m_vfxPos;
        // if the affix or its BattlePropInfo is missing, the count still updates but the old
        // result text stays.
        set
        {
            m_recastProp = value;
            if (value == null)
            {
                m_replaceAttribute.text = TextManager.GetText_S(TextDef.EquipReplace_IAtrNull);
            }
            else
            {
                m_replaceTimes.text = string.Format(TextManager.GetText_S(TextDef.EquipReplace_Info), value.m_recastCount.ToString());
                EquipAffixes affixInfo = EquipAffixes.GetByIdAndLevel(value.m_affiexID, int.MaxValue);
                if (affixInfo != null)
                {
                    BattlePropInfo propInfo = BattlePropInfo.Get(affixInfo.PropType);
                    if (propInfo != null)
                    {
                        // MulityOrPlus != 0 is passed as the formatting flag, the same way
                        // SetRightInfo does it.
                        m_replaceAttribute.text = string.Format(TextManager.GetText_S(TextDef.EquipReplace_IAtrNull) + "{0}      {1}", propInfo.desc, UIData.GetAttributrInfo(propInfo.display, value.m_propValue, affixInfo.MulityOrPlus != 0));
                        Singleton<VFXManager>.Instance.PlayAt("ui/g_26", m_vfxPos.position, PelroTo.LayerUtils.UITop);
                    }
                }
            }
        }
    }
    private EquipInfo m_equipInfo;

    private LeftAtrInfo m_selectInfo = null;
    private GameObject m_itemParent;
    private GameObject m_selectItem;

    private UILabel m_itemName;
    private UILabel m_replaceSign;

    private UIScrollView m_leftPanelSV;
    private UIScrollView m_rightPanelSV;

    private UILabel     m_replaceAttribute;
    private UILabel     m_replaceTimes;
    private UILabel     m_needGold;
    private UILabel m_materialOneNum;
    private UILabel m_materialTwoNum;
    private UISprite m_materialOneIcon;
    private UISprite m_materialTwoIcon;
    private GameObject m_materialOneObj;
    private GameObject m_materialTwoObj;
    /// <summary>
    /// Item id of the first cost the player cannot cover, or 0 when every cost is covered;
    /// NeedMaterial recomputes it and the wash button stops on any nonzero value.
    /// </summary>
    private int materialNoEnoughId;

    /// <summary>
    /// The other methods rely on the widgets and pools cached or built here, so this has to run
    /// before them.
    /// </summary>
    public void ComponentStart()
    {
        m_replaceAttribute = transform.FindChild("ReplaceAttribute/Info").GetComponent<UILabel>();
        m_vfxPos = transform.FindChild("ReplaceAttribute/VfxPos");

        m_replaceTimes = transform.FindChild("Times").GetComponent<UILabel>();

        Transform top = transform.FindChild("LeftInfo/Top");
        m_itemParent = top.FindChild("ItemPic").gameObject;

        m_itemName = top.FindChild("ItemName").GetComponent<UILabel>();
        m_replaceSign = top.FindChild("ReplaceSign").GetComponent<UILabel>();

        Transform bottom = transform.FindChild("NeedMaterial");
        m_needGold = bottom.FindChild("Money/Num").GetComponent<UILabel>();
        m_materialOneObj = bottom.FindChild("MaterialOne").gameObject;
        m_materialTwoObj = bottom.FindChild("MaterialTwo").gameObject;
        m_materialOneNum = bottom.FindChild("MaterialOne/Num").GetComponent<UILabel>();
        m_materialTwoNum = bottom.FindChild("MaterialTwo/Num").GetComponent<UILabel>();
        m_materialOneIcon = bottom.FindChild("MaterialOne/Icon").GetComponent<UISprite>();
        m_materialTwoIcon = bottom.FindChild("MaterialTwo/Icon").GetComponent<UISprite>();
        GameObject moneyObj = bottom.FindChild("Money").gameObject;
        // Tapping the gold cost shows the tips panel for the bound-gold item.
        UIEventListener.Get(moneyObj).onClick = _go =>
        {
            Singleton<BaseTips>.Instance.TipsPanelShow(ItemSet.GetWealthyItemId(WealthType.BindGold), moneyObj);
        };

        // Tapping the item frame opens the selection panel limited to equipment with added
        // attributes; the chosen item is loaded as a fresh selection, not an update, so the
        // right-hand list is rebuilt.
        UIEventListener.Get(top.FindChild("BG").gameObject).onClick = _go =>
        {
            EquipInfoDel func = (info) =>
            {
                SetselectEquipInfo(info, false);
            };

            Singleton<SinglePanelMgr>.Instance.EquipSelectpanel(func, SelectType.ContainAddAttribute, null);
        };

        // Checks run in order: an item must be chosen, then every cost must be covered (otherwise
        // ItemJump gets the missing item id), then unbound equipment at or above the prompt
        // quality needs confirmation before the roll request goes out.
        UIEventListener.Get(transform.FindChild("Button/WashBtn").gameObject).onClick = _go =>
        {
            if (m_equipInfo == null)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.CommonHint_PlsSelect));
                return;
            }

            if (materialNoEnoughId != 0)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.CommonHint_MaterialNotEnough));
                ItemJumpPanel.ItemJump(materialNoEnoughId, new UIPanelName[] { UIPanelName.ImprovePanel });
                return;
            }

            if (!m_equipInfo.isBind && m_equipInfo.m_quality >= GoodsValue.GetEquipPromptQuality)
            {
                ButtonInformation bi1 = new ButtonInformation();
                ButtonInformation bi2 = new ButtonInformation();
                bi1.buttonName = TextManager.GetText_S(TextDef.Button_OK);
                bi1.buttonFunc += () =>
                {
                    SendMsg((int)EquipRecastType.GetNewProp);
                };
                bi2.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                Equipment equipData = Equipment.Get((int)m_equipInfo.m_id);
                // The confirmation text receives the quality colour and the item name, or "XXX"
                // when no Equipment record exists.
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, string.Format(TextManager.GetText_S(TextDef.Replace_MessageHint), GoodsValue.GetRGBColor(m_equipInfo.m_quality), (equipData != null ? equipData.Name : "XXX")), bi1, bi2);
            }
            else
            {
                // SendMsg still sends nothing here if no attribute row is selected.
                SendMsg((int)EquipRecastType.GetNewProp);
            }
        };

        UIEventListener.Get(transform.FindChild("Button/ReplaceBtn").gameObject).onClick = _go =>
        {
            // The && keeps SendMsg from running when nothing was rolled; recastProp is cleared
            // only when the confirm request was actually sent, otherwise the hint appears.
            if (recastProp != null && SendMsg((int)EquipRecastType.Confirm))
            {
                recastProp = null;
            }
            else
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Replace_MessageHint_No));
            }

        };

        InitializeLeftInfo();
        InitializeRightInfo();
    }
    /// <summary>
    /// Builds one recast request from the current equipment's uid and the selected row's affix id;
    /// returns false without sending when either is missing, so callers can tell whether anything
    /// went out.
    /// </summary>
    private bool SendMsg(byte type)
    {
        bool sent = false;
        if (m_equipInfo != null && m_selectInfo != null)
        {
            U2GS_EquipRecast msg = new U2GS_EquipRecast();
            msg.m_type = type;
            msg.m_equipUID = m_equipInfo.m_uid;
            msg.m_affiexID = m_selectInfo.affiexID;
            Networker.Instance.SendMessage(msg);
            sent = true;
        }

        return sent;
    }

    /// <summary>
    /// The template row is hidden and cloned 20 times at 45-unit steps downward, e.g. row 3 at y =
    /// -135. Each clone is named after its list index, which SelectReplaceAttribute parses back to
    /// find the row.
    /// </summary>
    private void InitializeLeftInfo()
    {
        m_leftPanelSV = transform.FindChild("LeftInfo/AddAttribute/Panel").GetComponent<UIScrollView>();
        GameObject parent = transform.FindChild("LeftInfo/AddAttribute/Panel/InfoParent").gameObject;
        GameObject labelInfo = parent.transform.FindChild("Info").gameObject;
        labelInfo.SetActive(false);

        int index = 0;
        for (int i = 0; i < maxAttributeCount; i++)
        {
            GameObject obj = NGUITools.AddChild(parent, labelInfo);
            if (obj != null)
            {
                LeftAtrInfo info = new LeftAtrInfo();
                Transform trs = obj.transform;
                info.obj = obj;

                obj.name = index.ToString();
                info.name = trs.FindChild("Name").GetComponent<UILabel>();
                info.value = trs.FindChild("Value").GetComponent<UILabel>();
                info.select = trs.FindChild("Select").GetComponent<UISprite>();

                trs.localPosition = new Vector3(0.0f, -i * 45, 0.0f);
                leftInfo.Add(info);
                index++;

                UIEventListener.Get(obj).onClick += SelectReplaceAttribute;
            }
        }
    }
    /// <summary>
    /// Unlike the left template, this one stays active with its label disabled; the 50 clones sit
    /// 35 units apart and stay invisible until SetRightInfo enables their labels.
    /// </summary>
    private void InitializeRightInfo()
    {
        m_rightPanelSV = transform.FindChild("ReplaceAttribute/Panel").GetComponent<UIScrollView>();
        GameObject parent = transform.FindChild("ReplaceAttribute/Panel/InfoParent").gameObject;
        GameObject labelInfo = parent.transform.FindChild("Info").gameObject;
        labelInfo.SetActive(true);
        labelInfo.GetComponent<UILabel>().enabled = false;

        int index = 0;
        for (int i = 0; i < maxReplaceAttributeCount; i++)
        {
            GameObject obj = NGUITools.AddChild(parent, labelInfo);
            if (obj != null)
            {
                UILabel info = obj.GetComponent<UILabel>();
                obj.transform.localPosition = new Vector3(0.0f, -i * 35, 0.0f);

                rightInfo.Add(info);
                index++;
            }
        }
    }
    /// <summary>
    /// Clears the old highlight first, then highlights the row whose name parses to a valid index.
    /// With isUpdate true the right-hand list is left as it is, so refreshes keep the candidate
    /// list. Costs are recomputed even when the name fails to parse.
    /// </summary>
    private void SelectReplaceAttribute(GameObject go, bool isUpdate)
    {
        if (m_selectInfo != null)
        {
            m_selectInfo.select.enabled = false;
        }

        int index = 0;
        if (int.TryParse(go.name, out index) && index < leftInfo.Count &&
            leftInfo[index] != null)
        {
            m_selectInfo = leftInfo[index];
            m_selectInfo.select.enabled = true;
            if (!isUpdate)
            {
                ShowCanGetAttribute(m_selectInfo.affiexID);
            }
        }

        NeedMaterial();
    }


    /// <summary>
    /// Click handler used by the left rows; a click always counts as a new selection.
    /// </summary>
    private void SelectReplaceAttribute(GameObject go)
    {
        SelectReplaceAttribute(go, false);
    }

    /// <summary>
    /// Resets the shortfall id, then checks material one, material two and bound gold in that
    /// order, keeping only the first shortfall. Example: if both materials are short,
    /// materialNoEnoughId holds enchantitem1's item id. With no equipment or no Equipment record it
    /// stays 0.
    /// </summary>
    private void NeedMaterial()        
    {
        materialNoEnoughId = 0;
        if (m_equipInfo != null)
        {
            Database.Equipment itemDB = Equipment.Get((int)m_equipInfo.m_id);
            if (itemDB != null)
            {
                SetMaterial(itemDB.enchantitem1, m_materialOneIcon, m_materialOneNum, m_materialOneObj);
                SetMaterial(itemDB.enchantitem2, m_materialTwoIcon, m_materialTwoNum, m_materialTwoObj);

                // The gold cost depends on item level, quality and how often the item was already
                // recast; a true result from UILabelTool.SetMaterial is treated as not enough.
                if (UILabelTool.SetMaterial(m_needGold, WealthType.BindGold, PriceMath.GetReplaceMoney(itemDB.ItemLevel, m_equipInfo.m_quality, m_equipInfo.replacetimes))
                    && materialNoEnoughId == 0)
                {
                    materialNoEnoughId = ItemSet.GetWealthyItemId(WealthType.BindGold);
                }
            }
        }
    }
    /// <summary>
    /// Column 1 of the table is the required count and column 0 the item id. A count of 0 or less
    /// hides the slot and skips the check; a null table leaves the slot as it was.
    /// </summary>
    private void SetMaterial(DataTable table, UISprite icon, UILabel num, GameObject obj)
    {
        if (table == null)
        {
            return;
        }

        int count = 0, itemID = 0;
        count = table.Get<int>(1);
        if (count <= 0)
        {
            obj.SetActive(false);
            return;
        }
        else
        {
            obj.SetActive(true);
        }

        itemID = table.Get<int>(0);
        Item itemDB = Item.Get(itemID);
        if (itemDB != null)
        {
            UIResourPath.SetAllIcon(ResourceType.Item, icon, itemDB.iconPath.ToString());
            UIEventListener.Get(obj).onClick = _go =>
            {
                Singleton<BaseTips>.Instance.TipsPanelShow(itemDB, obj);
            };
        }

        // Same rule as for gold: a true result records this item as the shortfall unless an
        // earlier cost already did.
        if (UILabelTool.SetMaterial(num, itemID, count) && materialNoEnoughId == 0)
        {
            materialNoEnoughId = itemID;
        }
    }

    /// <summary>
    /// Fills right labels in order with the candidate affixes for the given affix id; affixes
    /// without property info use no label, and the leftover labels are hidden. Example: 8
    /// candidates with 1 lacking info fill labels 0 to 6 and hide 7 onward.
    /// </summary>
    private void ShowCanGetAttribute(int type)
    {
        int index = 0;
        List<EquipAffixes> affix = AttributrReplace.GetAllReplaceAffix(m_equipInfo, type);
        if (affix != null)
        {
            for (int i = 0; i < affix.Count; i++)
            {
                if (index < rightInfo.Count &&
                    SetRightInfo(affix[i], rightInfo[index]))
                {
                    index++;
                }
            }
        }

        HideRightInfo(index);
        m_rightPanelSV.ResetPosition();
    }

    /// <summary>
    /// Shows the description with the Min to Max2 range, both wrapped in NGUI colour tags; returns
    /// false and leaves the label untouched when an argument or the BattlePropInfo is null.
    /// </summary>
    private bool SetRightInfo(EquipAffixes affixs, UILabel label)
    {
        if (affixs != null && label != null)
        {
            BattlePropInfo affix = BattlePropInfo.Get(affixs.PropType);
            if (affix != null)
            {
                label.enabled = true;
                label.text = string.Format("{0}([00ff00]{1}[-]---[00ff00]{2}[-])", affix.desc, UIData.GetAttributrInfo(affix.display, affixs.Min, affixs.MulityOrPlus != 0), UIData.GetAttributrInfo(affix.display, affixs.Max2, affixs.MulityOrPlus != 0));
                return true;
            }
        }
        return false;
    }

    private void HideRightInfo(int startIndex)
    {
        for (int i = startIndex; i < rightInfo.Count; i++)
        {
            if (rightInfo[i] != null)
            {
                rightInfo[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Refreshes only when the given item has the same uid as the one on screen, and does so as an
    /// update so the candidate list is kept.
    /// </summary>
    public void UpDateEquipInfo(EquipInfo info)
    {
        if (info == null || m_equipInfo == null || m_equipInfo.m_uid != info.m_uid)
        {
            return;
        }

        SetselectEquipInfo(info, true);
    }
    /// <summary>
    /// The old item icon is destroyed before the new one is made, and any pending rolled result is
    /// dropped. Passing null shows the empty text and clears the sign, but the left rows stay as
    /// they were.
    /// </summary>
    private void SetselectEquipInfo(EquipInfo info, bool isUpdate)
    {
        if (m_selectItem != null)
        {
            DestroyImmediate(m_selectItem);
        }

        recastProp = null;
        m_equipInfo = info;
        if (m_equipInfo != null)
        {
            m_replaceTimes.text = string.Format(TextManager.GetText_S(TextDef.EquipReplace_Info), info.replacetimes.ToString());
            m_selectItem = ItemSet.SetEquip(m_itemParent, m_equipInfo);

            Equipment equip = Equipment.Get((int)m_equipInfo.m_id);
            if (equip != null)
            {
                m_itemName.text = equip.Name;
            }

            SetLeftInfo(m_equipInfo, isUpdate);
        }
        else
        {
            m_itemName.text = TextManager.GetText_S(TextDef.EquipReplace_NothingText);
            m_replaceSign.text = null;
        }
    }

    /// <summary>
    /// Special attributes take precedence: if SetReplaceSign finds one, random attributes are not
    /// listed. Otherwise RandomAttr entries fill rows from 0 and the rest are hidden. Row 0 is then
    /// selected whenever info is present.
    /// </summary>
    private void SetLeftInfo(EquipInfo info, bool isUpdate)
    {
        if (info != null)
        {
            if (!SetReplaceSign(m_equipInfo))
            {
                int index = 0;
                for (int i = 0; i < info.info.Count; i++)
                {
                    if (info.info[i].m_propType == (int)PropType.RandomAttr &&
                        index < leftInfo.Count &&
                        SetLeftAttribute(leftInfo[index], info.info[i]))
                    {
                        index++;
                    }
                }
                HideLeftAttribute(index);
            }
            if (leftInfo[0] != null)
            {
                SelectReplaceAttribute(leftInfo[0].obj, isUpdate);
            }
        }

        // The scroll reset runs even when info is null.
        m_leftPanelSV.ResetPosition();
    }
    /// <summary>
    /// The first SpecAttr entry alone goes into row 0, every other row is hidden and the sign shows
    /// the tips text. With no such entry the sign shows the empty text and false is returned.
    /// </summary>
    private bool SetReplaceSign(EquipInfo info)
    {
        if (info != null)
        {
            for (int i = 0; i < info.info.Count; i++)
            {
                if (info.info[i].m_propType == (int)PropType.SpecAttr)
                {
                    m_replaceSign.text = TextManager.GetText_S(TextDef.Replace_Tips);
                    if (SetLeftAttribute(leftInfo[0], info.info[i]))
                    {
                        HideLeftAttribute(1);
                    }
                    else
                    {
                        HideLeftAttribute(0);
                    }

                    return true;
                }
            }

            m_replaceSign.text = TextManager.GetText_S(TextDef.Replace_TextNull);
        }
        return false;
    }
    /// <summary>
    /// Shows the row and returns true whenever both arguments exist; if no BattlePropInfo matches
    /// the key, the row keeps the affix id and texts from its last use.
    /// </summary>
    private bool SetLeftAttribute(LeftAtrInfo leftInfo, Goods.Info info)
    {
        if (leftInfo != null && info != null)
        {
            leftInfo.obj.SetActive(true);
            BattlePropInfo curInfo = BattlePropInfo.Get(info.m_propKey);
            if (curInfo != null)
            {
                leftInfo.affiexID = info.m_affixId;
                leftInfo.type = info.m_propKey;
                leftInfo.name.text = curInfo.desc;
                leftInfo.value.text = UIData.GetAttributrInfo(curInfo.display, info.m_propValue, info.m_calcType);
            }

            return true;
        }

        return false;
    }
    /// <summary>
    /// Hides rows from startIndex to the end; startIndex 0 hides all of them.
    /// </summary>
    private void HideLeftAttribute(int startIndex)
    {
        for (int i = startIndex; i < leftInfo.Count; i++)
        {
            if (leftInfo[i] != null)
            {
                leftInfo[i].obj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Redraws as an update first, because SetselectEquipInfo clears recastProp; assigning msg
    /// afterwards keeps it for the replace button and shows the rolled value.
    /// </summary>
    public void RecastEquip(GS2U_EquipRecastProp msg)
    {
        SetselectEquipInfo(m_equipInfo, true);
        recastProp = msg;
    }
}
