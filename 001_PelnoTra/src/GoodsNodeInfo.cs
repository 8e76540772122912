/*
 * Draws one goods cell from the GoodsInfoBase stored in its UICustomDataHolder, and shows that
 * item's tips when the cell is clicked. UpdateData must run after the data is set, and the buttons
 * it receives are kept for the tips.
 */
using UnityEngine;
using UICommon;
using Common;
using Database;
using Goods;

public class GoodsNodeInfo:MonoBehaviour
{
    private ButtonInformation m_buttonOne = null;
    private ButtonInformation m_buttonTwo = null;
    void Awake()
    {
        UIEventListener.Get(gameObject).onClick += OnTips;
    }

    // 有按钮函数传入则根据对应的Tips类型显示
    public void UpdateData(ButtonInformation buttonOne = null, ButtonInformation buttonTwo = null)
    {
        m_buttonOne = buttonOne;
        m_buttonTwo = buttonTwo;

        GoodsInfoBase info = UICustomDataHolder.Get(gameObject).data as GoodsInfoBase;
        UISprite Icon = transform.Find("Icon").GetComponent<UISprite>();
        UILabel Num = transform.Find("Num").GetComponent<UILabel>();
        UISprite Quality = transform.Find("Quality").GetComponent<UISprite>();
        Transform Selected = transform.Find("Selected");
        UISprite Bind = transform.Find("Bind").GetComponent<UISprite>();

        // Null data hides every part of the cell, so one prefab also serves as an empty slot.
        if (null == info)
        {
            Icon.gameObject.SetActive(false);
            Num.gameObject.SetActive(false);
            Quality.gameObject.SetActive(false);
            Bind.gameObject.SetActive(false);
            Selected.gameObject.SetActive(false);
            return;
        }
        Icon.gameObject.SetActive(true);
        Num.gameObject.SetActive(true);
        Quality.gameObject.SetActive(true);
        Selected.gameObject.SetActive(false);
        Bind.gameObject.SetActive(info.isBind ? true : false);

        EquipInfo equip = info as EquipInfo;
        // Equipment never shows a count. An unknown equipment id falls back to the default
        // equipment icon and the Gridbak_0 frame.
        if (null != equip)
        {
            Num.text = string.Empty;
            Equipment equipItem = Equipment.Get((int)equip.m_id);
            if (null != equipItem)
            {
                UIResourPath.SetAllIcon(ResourceType.Equip, Icon, equipItem.Icon.ToString());
                // Only qualities 0 to 5 pick a Gridbak_ frame, so quality 3 gives Gridbak_3;
                // outside that range the frame sprite is left as it was.
                if (equip.m_quality >= 0 && equip.m_quality <= 5)
                {
                    UIResourPath.SetAllSprite(ResourceType.Public, Quality, "Gridbak_" + equip.m_quality.ToString());
                }
            }
            else
            {
                UIResourPath.SetAllIcon(ResourceType.Equip, Icon, ItemSet.defaultEquipPic.ToString());
                UIResourPath.SetAllSprite(ResourceType.Public, Quality, "Gridbak_" + 0.ToString());
            }
        }
        else
        {
            ItemInfo item = info as ItemInfo;
            // Counts of 1 show no number. Data that is not an ItemInfo also shows no number.
            Num.text = (null != item && item.m_count > 1) ? UIData.GetStrNum(item.m_count, 4) : string.Empty;
            // Goods that are neither EquipInfo nor ItemInfo keep whatever icon and frame the cell
            // last showed.
            if (null != item)
            {
                Item Item = Item.Get((int)item.m_id);
                if (Item != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Item, Icon, Item.iconPath.ToString());
                    if (Item.quality >= 0 && Item.quality <= 5)
                    {
                        UIResourPath.SetAllSprite(ResourceType.Public, Quality, "Gridbak_" + Item.quality.ToString());
                    }
                }
                else
                {
                    // An unknown item id gets the default item icon and the Gridbak_0 frame.
                    UIResourPath.SetAllIcon(ResourceType.Item, Icon, ItemSet.defaultItemPic.ToString());
                    UIResourPath.SetAllSprite(ResourceType.Public, Quality, "Gridbak_" + 0.ToString());
                }
            }

        }

    }

    // 显示Tips的触发事件
    public void OnTips(GameObject go)
    {
        // Reads the data at click time, so a cell reused with new data shows the new item's tips
        // and an empty cell shows nothing. The buttons last given to UpdateData are passed along.
        GoodsInfoBase info = UICustomDataHolder.Get(gameObject).data as GoodsInfoBase;
        if (null != info)
        {
            Singleton<BaseTips>.Instance.TipsPanelShow(info.m_uid, gameObject, m_buttonOne, m_buttonTwo, true);
        }
    }
}
