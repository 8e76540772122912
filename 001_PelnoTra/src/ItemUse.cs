/*
 * A UI scene with a use-item button and a choose-target toggle. Awake reads the item id and unlock
 * levels from configuration, hooks bag, cooldown and level signals, and registers both click
 * handlers. Below their unlock levels, the controls are moved off-screen rather than deactivated.
 * The static chooseTargetValue setter reaches the live instance through the static itemUse field
 * and turns the choose-target control on or off. Destroy unhooks the signals.
 */
using UnityEngine;
using Game;

public class ItemUse : UIScene
{
    int m_itemId;
    int m_itemCdType;
    ItemCD m_itemCd;
    int m_itemNum;
    int m_useItemOpenLevel;
    int m_chooseTargetOPenLv;

    Transform itemTrs;
    Transform chooseTargetTrs;
    UILabel m_itemNumLab;

    bool isChooseTargetPanelOPen = false;
    Vector3 itemTrsLocalPos;
    Vector3 chooseTargetLocalPos = Vector3.zero;
    Vector3 improssablePos = new Vector3(0, 1000000, 0);
    /// <summary>
    /// Kept static so that a value set while no instance exists is applied by the next Awake.
    /// </summary>
    static int m_chooseTargetValue;

    public static int chooseTargetValue
    {
        set 
        {
            m_chooseTargetValue = value;
            if (itemUse != null)
            {
                itemUse.SetChooseTarget(m_chooseTargetValue);
            }
        }
    }

    static ItemUse itemUse;

    void Awake()
    {
        // Lets the static chooseTargetValue setter reach this instance.
        itemUse = this;

        m_useItemOpenLevel      = Goods.GoodsValue.GetValue<int>("percentage_agent_openlevel", 30);
        m_chooseTargetOPenLv    = Goods.GoodsValue.GetValue<int>("openTabLevel", 30);

        itemTrs             = transform.FindChild("Item");
        // Original positions, restored by SetItemUseActive when the player's level reaches the
        // unlock level.
        itemTrsLocalPos     = itemTrs.localPosition;
        m_itemNumLab        = itemTrs.FindChild("Num").GetComponent<UILabel>();
        m_itemCd = Common.UnityUtils.RequireComponent<ItemCD>(itemTrs.FindChild("Foreground").gameObject);
        chooseTargetTrs = transform.FindChild("ChooseTarget");
        chooseTargetLocalPos = chooseTargetTrs.localPosition;

        Sig.goods.slot_ItemCD += ItemCd;
        Sig.goods.slot_GoodsUpdateOne += GoodsUpdateOne;
        Sig.goods.slot_GoodsUpdateAll += GoodsUpdateAll;
        Sig.property.slot_AttributeChange_int += AttributeChangeInt;
        InitItemUse();
        SetChooseTarget(m_chooseTargetValue);

        // Uses one copy of the configured item from the bag, unless none are held or its cooldown
        // group is active.
        UIEventListener.Get(itemTrs.gameObject).onClick += (gameObj) =>
        {
            if (m_itemNum > 0)
            {
                if (m_itemCd.IsInCd)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.ItemUse_ItemInCd));
                    return;
                }
                Goods.BackpackInfo bag = Singleton<Goods.BackpackInfoManager>.Instance.GetBackpackInfoByType(Goods.ContainerType.Item_Location_Bag);
                if (bag != null && bag.m_goodsOfUid != null)
                {
                    Goods.GoodsInfoBase item = null;
                    // A bound copy ends the search at once; otherwise the last unbound match found
                    // is used.
                    foreach (Goods.GoodsInfoBase info in bag.m_goodsOfUid.Values)
                    {
                        if (info != null && info.m_id == m_itemId)
                        {
                            if (info.isBind)
                            {
                                item = info;
                                break;
                            }
                            item = info;
                        }
                    }
                    if (item != null)
                    {
                        Goods.BackpackInfoManager.SendPlayerUseItem(item.m_uid, m_itemId, 1, true);
                    }
                }
            }
            else 
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.ItemUse_NoItem));
            }
        };

        // Assigned with = so it replaces any earlier handler. The open/closed state is tracked
        // only by this local flag.
        UIEventListener.Get(chooseTargetTrs.gameObject).onClick = (gameObj) =>
        {
            if (isChooseTargetPanelOPen)
            {
                ChooseTargetPanel.Close();
            }
            else
            {
                ChooseTargetPanel.Open();
            }
            isChooseTargetPanelOPen = !isChooseTargetPanelOPen;
        };
    }
    //<summery>
    //析构函数
    //<summery>
    public void Destroy()
    {
        itemUse = null;
        Sig.goods.slot_ItemCD -= ItemCd;
        Sig.goods.slot_GoodsUpdateOne -= GoodsUpdateOne;
        Sig.goods.slot_GoodsUpdateAll -= GoodsUpdateAll;
        Sig.property.slot_AttributeChange_int -= AttributeChangeInt;
    }
    /// <summary>
    /// 初始化里面的数值
    /// </summary>
    private void InitItemUse() 
    {
            // If the configured item does not exist, the icons, cooldown, count and unlock
            // positions are left as they are.
            m_itemId = Goods.GoodsValue.GetValue<int>("percentage_agent", 0);

            Database.Item item = Database.Item.Get(m_itemId);
            if (item == null)
            {
                return;
            }
            UIResourPath.SetAllIcon(ResourceType.Item, itemTrs.FindChild("Background").GetComponent<UISprite>(), item.iconPath.ToString());
            UIResourPath.SetAllIcon(ResourceType.Item, itemTrs.FindChild("Foreground").GetComponent<UISprite>(), item.iconPath.ToString());
            m_itemCdType = item.cdGroup;
            // The cooldown widget follows the item's cooldown group, which ItemCd below matches
            // against.
            m_itemCd.SetCD((ushort)m_itemCdType);

            UpdateItemNum();
            SetItemUseActive(ItemCheck.GetLevel);
    }

    private void SetChooseTarget(int value)
    {
        chooseTargetTrs.gameObject.SetActive(value != 0);
    }

    /// <summary>
    /// Refreshes the cooldown only for this item's group in the item bag.
    /// </summary>
    void ItemCd(byte bagType, ushort itemType)
    {
        if (itemType == m_itemCdType && bagType == (int)Goods.ContainerType.Item_Location_Bag)
        {
            if (m_itemCd != null)
            {
                m_itemCd.SetCD(itemType);
            }
        }
    }

    private void UpdateItemNum()
    {
        m_itemNum = Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(m_itemId);
        m_itemNumLab.text = m_itemNum.ToString();
    }

    #region 监听消息

    private void GoodsUpdateOne(byte bagType, byte index)
    {
        if (bagType == (byte)Goods.ContainerType.Item_Location_Bag)
        {
            Goods.GoodsInfoBase goodsBase = Singleton<Goods.BackpackInfoManager>.Instance.GetGoodsByIndex((Goods.ContainerType)bagType, index);
            // A slot that is now empty may have held this item, so it also triggers a recount.
            if ((goodsBase == null) || (goodsBase.m_id == m_itemId))
            {
                UpdateItemNum();
            }
        }
    }
    private void GoodsUpdateAll(byte bagType)
    {
        if (bagType == (byte)Goods.ContainerType.Item_Location_Bag)
        {            
            UpdateItemNum();
        }
    }
    private void AttributeChangeInt(PelnoTra.Character owner, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (type == RolebaseAttribute.Level)
        {
            // Only the local player's level changes move the controls.
            if (owner != null && owner.IsLocalPlayer()) 
            {
                SetItemUseActive(value);
            }
        }
    }
#endregion

    private void SetItemUseActive(int itemActiveLevle) 
    {
        // With an unlock level of 30, level 29 parks the button at improssablePos and level 30
        // restores it.
        itemTrs.localPosition = itemActiveLevle >= m_useItemOpenLevel ? itemTrsLocalPos : improssablePos;
        chooseTargetTrs.localPosition = itemActiveLevle >= m_chooseTargetOPenLv ? chooseTargetLocalPos : improssablePos;
    }
}
