/*
 * Shows one mysterious-shop entry inside a slot. SetData stores the server entry and the buyer's
 * level phase, then InitItem rebuilds the slot from them: the item grid, name, discount label,
 * zero-count mask and total price. Clicking the grid opens item tips and forwards the click to the
 * slot's own UIEventListener, so the owning panel's selection logic runs as well. SendBuyItemInfo
 * builds a purchase request from the stored entry, so SetData must have run first.
 */
using UnityEngine;
using Network.Messages;

/// <summary>
/// 神秘商店物品.
/// </summary>
public class SecretShopItem : MonoBehaviour 
{
    public GameObject m_item;      // 物品父级.
    public GameObject m_selectBg;  // 选择背景.
    public UISprite m_mask;        // 售罄遮罩.
    public int m_LvlPhase;         // 购买者等级区间
    public MysteriousShopItem m_MysteriousShopItem; // 商店物品信息.
    public UILabel m_Discount;     // 折扣.
    public UILabel m_itemName;     // 物品名.
    public UILabel m_price;        // 物品价格.
    public UISprite m_moneyIcon;   // 购买物品需要的货币.
    private UIEventListener m_currListener;

    private UISprite m_DiscountSprite;

    void Awake()
    {
        // Awake runs as soon as the component is added, so these lookups finish before the first
        // SetData call. Every path must exist under the slot.
        m_item = transform.Find("Atrribute/item").gameObject;
        m_selectBg = transform.Find("Atrribute/SelectBg").gameObject;
        m_mask = transform.Find("Atrribute/mask").GetComponent<UISprite>();
        m_Discount = transform.Find("Atrribute/Discount").GetComponent<UILabel>();
        m_DiscountSprite = m_Discount.transform.Find("Discounttext").GetComponent<UISprite>();
        m_itemName = transform.Find("Atrribute/itemName").GetComponent<UILabel>();
        m_price = transform.Find("Atrribute/tittle/num").GetComponent<UILabel>();
        m_moneyIcon = transform.Find("Atrribute/tittle/icon").GetComponent<UISprite>();
        m_mask.gameObject.SetActive(false);
        m_mask.color = Color.black;
        m_mask.alpha = 0.6f;
        // Cached so OnClickItem can pass clicks on to whatever onClick handler the slot already
        // has.
        m_currListener = GetComponent<UIEventListener>();
    }

    /// <summary>
    /// 设置数据.
    /// </summary>
    /// <param name="mi">服务器物品信息</param>
    public void SetData(MysteriousShopItem mi, int lvlPhase)
    {
        m_MysteriousShopItem = mi;
        m_LvlPhase = lvlPhase;
        InitItem();
    }

    public void InitItem()
    {
        if (m_MysteriousShopItem == null)
        {
            return;
        }

        // A count of zero gets the mask, and the panel's select and buy handlers also refuse
        // entries whose count is zero.
        if (m_MysteriousShopItem.m_number == 0)
        {
            m_mask.gameObject.SetActive(true);
        }
        else
        {
            m_mask.gameObject.SetActive(false);
        }

        // Clears any highlight left over from the entry this slot showed before.
        m_selectBg.SetActive(false);

        //清除商品
        int childCount = m_item.transform.childCount;
        // Unity defers Destroy until the end of the frame, so child indices stay stable through
        // this loop because the count was read beforehand.
        for (int i = 0; i < childCount; i++)
        {
            Destroy(m_item.transform.GetChild(i).gameObject);
        }

        Database.Item itemDB = null;
        GoodGrid goodGrid = null;
        // Only ids below 30000 are looked up in the item table. Any other id gets no grid and no
        // name.
        bool isItem = m_MysteriousShopItem.m_itemid < 30000;
        if (isItem)
        {
            itemDB = Database.Item.Get((int)m_MysteriousShopItem.m_itemid);
        }

        if (isItem && itemDB != null)
        {
            goodGrid = GoodGrid.Create(itemDB, m_MysteriousShopItem.m_number);
        }

        // goodGrid and itemDB stay null when the entry is not a known item.
        if (goodGrid != null)
        {
            goodGrid.gameObject.name = m_MysteriousShopItem.m_itemid.ToString();
            // Keeps the icon (11) above the quality frame (10), and both above the background (9).
            goodGrid.transform.Find("Icon").GetComponent<UISprite>().depth = 11;
            goodGrid.transform.Find("QualityBG").GetComponent<UISprite>().depth = 10;
            goodGrid.transform.Find("BG").GetComponent<UISprite>().depth = 9;

            Transform trans = goodGrid.transform;
            trans.parent = m_item.transform;
            trans.localPosition = Vector3.zero;
            trans.localRotation = Quaternion.identity;
            trans.localScale = Vector3.one;
            goodGrid.gameObject.layer = m_item.layer;
            goodGrid.OnClick = OnClickItem;
        }

       // The discount row is keyed by level phase and m_only_id, not by item id. If there is no
       // row, the label keeps its previous text.
       Database.Mysterious_shop data = Database.Mysterious_shop.GetByLevelAndId(m_LvlPhase, (int)m_MysteriousShopItem.m_only_id);
        if(data != null )
        {
            m_Discount.text = data.m_txt;
            m_DiscountSprite.spriteName = data.type == 1 ? "sale_shop1" : "sale_shop";
        }
      
        if (itemDB != null)
        {
            m_itemName.text = itemDB.name;
            m_itemName.color = Goods.GoodsValue.GetColor( itemDB.quality);
        }
        // Shows the total for the whole count. For example, 3 units at 50 each shows 150.
        m_price.text = (m_MysteriousShopItem.m_number * m_MysteriousShopItem.m_money).ToString();
        UIResourPath.SetMoneyIcon((WealthType)m_MysteriousShopItem.m_money_type, m_moneyIcon);
    }

    private void OnClickItem(GameObject go)
    {
        UICommon.BaseTips.Instance.TipsPanelShow((int)m_MysteriousShopItem.m_itemid, go);
        // Forwarding means a click on the icon also selects the row in the owning panel.
        if (m_currListener != null && m_currListener.onClick != null)
        {
            m_currListener.onClick(this.gameObject);
        }
        
    }

    /// <summary>
    /// 请求购买商品.
    /// </summary>
    public void SendBuyItemInfo()
    {
        U2GS_BuyMysteriousShopItem msg = new U2GS_BuyMysteriousShopItem();
        msg.m_lvlPhase = (uint)m_LvlPhase;
        // Requests the whole count, which matches the total price shown in InitItem.
        msg.m_buynumber = (uint)m_MysteriousShopItem.m_number;
        msg.m_itemid = m_MysteriousShopItem.m_itemid;
        msg.m_only_id = m_MysteriousShopItem.m_only_id;
        Network.Networker.Instance.SendMessage(msg);
    }

    private void Destroy()
    {
        // Drops the references to the listener and the server entry.
        m_currListener = null;
        m_MysteriousShopItem = null;
    }
}
