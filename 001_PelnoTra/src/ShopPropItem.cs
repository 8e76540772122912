/*
 * Builds the store's item grid from the entries received for an NPC. For each entry it fills the
 * targetItem template's widgets and clones it under this object, one clone per frame, placed by
 * the entry's sort id. Clicking a clone moves the selection marker to it, finds the entry through
 * the clone's name, and hands that entry to the NPCShopPanel's ShowPropInfo. The panel reference
 * must be set before Initialize, because the clone with sort id 1 is clicked automatically while
 * the grid is being built.
 */
using UnityEngine;
using System.Collections;
using Network.Messages;
using System;
using System.Collections.Generic;

public class ShopPropItem : MonoBehaviour
{
    public GameObject targetItem;
    /// <summary>
    /// Static, so the selected cell is shared by every instance of this class.
    /// </summary>
    public static GameObject clickObj;
    private UISprite m_icon;            //图标
    private UISprite m_quality;         //道具上的品质标志
    private UISprite m_qualityBg;       //道具框颜色
    private UILabel m_name;             //道具名称
    private UILabel m_price;            //道具价格
    private UISprite m_priceIcon;       //道具价格
    /// <summary>
    /// Cells per row. spacing is the horizontal step and padding is the vertical step between rows.
    /// </summary>
    public int maxColumns = 4;
    public int spacing = 100;
    public int padding = 100;
    private NPCShopPanel shopPanel;
    private List<LookInfoItem> props;

    /// <summary>
    /// 设置UI
    /// </summary>
    public NPCShopPanel SetNPCShopPanel
    {
        set
        {
            shopPanel = value;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="props"></param>
    public void Initialize(List<LookInfoItem> props)
    {
        GetComponent();
        this.props = props;
        if (targetItem != null)
        {
            // The template stays active but is parked off screen, and its selection marker is
            // switched off so that every clone starts unselected.
            targetItem.transform.localPosition = HUD.HUDHelper.HUD_Impossible_Position;
            targetItem.SetActive(true);
            ItemManagement.GetSelectObj(targetItem.transform).SetActive(false);
            StartCoroutine(UpdateAllIEnumerator());
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    private IEnumerator UpdateAllIEnumerator()
    {
        for (int i = 0; i < props.Count; ++i)
        {
            // SetItem writes into the template, and AddChild then copies it. Each clone therefore
            // carries the values of its own entry.
            SetItem(targetItem, props[i]);

            GameObject go = NGUITools.AddChild(gameObject, targetItem);
            UIEventListener.Get(go).onClick += OnClick_Item;
            // The clone's name holds the sort id, which GetClickItem parses back to find the
            // entry.
            go.name = Convert.ToString(props[i].m_sortid);
            // Sort ids start at 1. With 4 columns, sort id 6 gives x = (5 % 4) * 100 = 100 and y =
            // -(5 / 4) * 100 = -100, which is the second cell of the second row.
            go.transform.localPosition = new Vector3((props[i].m_sortid - 1) % maxColumns * spacing
                , -((props[i].m_sortid - 1) / maxColumns) * padding, 0);
            if (props[i].m_sortid == 1)
            {
                OnClick_Item(go);
            }
            // Yielding spreads the cloning over frames, one cell each.
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// 点击道具格子
    /// </summary>
    private void OnClick_Item(GameObject go)
    {
        if (clickObj != null)
        {
            ItemManagement.GetSelectObj(clickObj.transform).SetActive(false);
        }
        clickObj = go;
        // The previous marker is switched off first, so only one cell shows as selected.
        ItemManagement.GetSelectObj(go.transform).SetActive(true);
        LookInfoItem info = GetClickItem();
        shopPanel.ShowPropInfo(info);
    }

    /// <summary>
    /// 设置商店内容
    /// </summary>
    private void SetItem(GameObject go, LookInfoItem info)
    {
        Database.Item itemObj = Database.Item.Get((int)info.m_itemid);
        Database.Equipment equipment = Database.Equipment.Get((int)info.m_itemid);
        string name = null;
        if (itemObj != null)
        {
            //判断颜色
            info.m_quality = (byte)itemObj.quality;
            name = itemObj.name;
            UIResourPath.SetAllIcon(ResourceType.Item, m_icon, itemObj.iconPath.ToString());
        }
        else if (equipment != null)
        {
            name = equipment.Name;
            UIResourPath.SetAllIcon(ResourceType.Equip, m_icon, equipment.Icon.ToString());
        }
        // An id found in neither table leaves a null name, and the icon stays whatever the
        // template showed for the previous entry.
        m_name.text = name;
        m_price.text = info.m_value.ToString();
        UIResourPath.SetAllSprite(ResourceType.Public, m_priceIcon, UIResourPath.GetMoneyIcon(info.m_type));
        UIResourPath.GetQualityGrid(m_quality, info.m_quality);
        UIResourPath.GetQualityBgGrid(m_qualityBg, info.m_quality);
    }

    /// <summary>
    /// 得到组件
    /// </summary>
    private void GetComponent()
    {
        Transform itemTransform = targetItem.transform;
        m_icon = itemTransform.FindChild("Pic").GetComponent<UISprite>();
        m_quality = itemTransform.FindChild("Pic/Quality").GetComponent<UISprite>();
        m_qualityBg = itemTransform.FindChild("Pic/QualityBG").GetComponent<UISprite>();
        m_name = itemTransform.FindChild("Name").GetComponent<UILabel>();
        m_price = itemTransform.FindChild("Price").GetComponent<UILabel>();
        m_priceIcon = itemTransform.FindChild("Price/BG").GetComponent<UISprite>();
    }

    /// <summary>
    /// 获取点击道具信息
    /// </summary>
    private LookInfoItem GetClickItem()
    {
        if (clickObj != null)
        {
            // Parses the clicked clone's name and returns the first entry with that sort id, or
            // null when none matches.
            uint sortId = Convert.ToUInt32(clickObj.name);
            for (int i = 0; i < props.Count; ++i)
            {
                if (props[i].m_sortid == sortId)
                {
                    return props[i];
                }
            }
        }
        return null;
    }
}
