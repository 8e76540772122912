/*
 * Shows the items that make up one badge collection. Start loads the collection for m_badgeId and
 * lays out one cloned item per listed id in a three-column grid. It counts how many of those items
 * the player owns, then fills in the name, the point reward and the owned/total label. m_badgeId
 * has to be set before Start runs, as AchievementPanel's badge click does. Owned items are drawn
 * at full brightness and missing ones darkened; clicking an item shows its description, and the
 * first item's description shows on opening.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;

public class BadgeObjectPanel : UIScene
{
    #region magic values
    /// <summary>
    /// Grid columns; SetItems and Fillbalck both wrap on this count.
    /// </summary>
    const int countPerRow = 3;
    const int MaxRowNum = 2;
    /// <summary>
    /// Gray level out of 256 for the icon of an unowned item, about 0.35.
    /// </summary>
    const float IconColorValue = 90f;
    /// <summary>
    /// Gray level out of 256 for the name of an unowned item, about 0.47.
    /// </summary>
    const float LabColorValue = 120f;
    /// <summary>
    /// Prefix for icon sprite names and for clone names, which OnClickItem splits at the
    /// underscore.
    /// </summary>
    const string ItemStr = "item_";
    #endregion
    /// <summary>
    /// Collection id to show, read once in Start.
    /// </summary>
    public int m_badgeId;
    public GameObject m_itemsList;
    GameObject m_labs;
    UIScrollView m_itemScrolView;
    UILabel m_description;
    UILabel m_achievePoint;
    Database.Achievecollection m_badgeInfo;
    GameObject m_item;
    UISprite m_itemPic;
    UILabel m_itemLab;
    UILabel m_proportion;
    /// <summary>
    /// Collection id used to ask AchievementManager whether an item is owned.
    /// </summary>
    int m_mapId;
    int m_acquiredItemsCount;
    int m_totalItemsCount;

    void Awake()
    {
        Transform offset = transform.FindChild("Offset");
        UIEventListener.Get(offset.FindChild("Btns/Close").gameObject).onClick += (go) =>
        {
            Singleton<Common.UIManager>.Instance.CloseScene(this, true);
        };
        m_itemsList = offset.transform.FindChild("InnerPanel/InnerList").gameObject;
        m_itemScrolView = m_itemsList.GetComponent<UIScrollView>();
        m_labs = offset.transform.FindChild("Labels").gameObject;
        m_description = m_labs.transform.FindChild("Description").GetComponent<UILabel>();
        m_achievePoint = m_labs.transform.FindChild("AchievePoint").GetComponent<UILabel>();
        m_item = offset.FindChild("Item").gameObject;
        m_itemPic = m_item.transform.FindChild("ItemPic").GetComponent<UISprite>();
        m_itemLab = m_item.transform.FindChild("ItemName").GetComponent<UILabel>();
        m_proportion = m_labs.transform.FindChild("Proportion").GetComponent<UILabel>();
    }

    void Start()
    {
        m_badgeInfo = Database.Achievecollection.Get(m_badgeId);
        m_mapId = m_badgeInfo.id;
        // SetItems runs first because SetInfo prints the counts it computes.
        SetItems();
        SetInfo();
    }

    private void SetInfo()
    {
        Database.Achievement achievementObj = Database.Achievement.Get(m_badgeInfo.achieveid);
        if (achievementObj != null)
        {
            // The second value of the first reward entry is shown as the point reward; a shorter
            // or missing list leaves the label unchanged.
            List<int> basisList = achievementObj.GetReward(0);
            if (basisList != null && basisList.Count > 1)
            {
                m_achievePoint.text = basisList[1].ToString();
            }
        }
        m_labs.transform.FindChild("InstanceName").GetComponent<UILabel>().text = m_badgeInfo.describe;
        m_proportion.text = StringUtils.CombineString(m_acquiredItemsCount.ToString(), " / ", m_totalItemsCount.ToString());
    }

    /// <summary>
    /// 设置icon及其文字说明的亮度
    /// </summary>
    /// <param name="obj">物品Item</param>
    /// <param name="isBright">true物品点亮状态</param>
    void SetItemColor(GameObject obj, bool isBright)
    {
        if (obj == null)
        {
            return;
        }
        Transform iconT = obj.transform.FindChild("ItemPic");
        Transform iconLabT = obj.transform.FindChild("ItemName");
        UISprite icon = iconT.GetComponent<UISprite>();
        UILabel iconLab = iconLabT.GetComponent<UILabel>();
        if (isBright)
        {
            icon.color = new Color(1.0f, 1.0f, 1.0f);
            iconLab.color = new Color(1.0f, 1.0f, 1.0f);
        }
        else
        {
            // Dims the icon more than the name, so both stay readable but set apart from owned
            // items.
            icon.color = new Color(IconColorValue/256, IconColorValue / 256, IconColorValue / 256);
            iconLab.color = new Color(LabColorValue / 256, LabColorValue / 256, LabColorValue / 256);
        }
    }

    /// <summary>
    /// 初始化徽章物品信息
    /// </summary>
    void SetItems()
    {
        m_acquiredItemsCount = 0;
        if (m_badgeInfo != null)
        {
            List<int> itemList = m_badgeInfo.GetItems();
            int currentRow = 0;
            int currentColumn = 0;
            bool isOwnItem = false;
            m_totalItemsCount = itemList.Count;
            for (int i = 0; i < m_totalItemsCount; i++)
            {
                // Items run left to right, three per row: index 4 lands in row 1, column 1, at x =
                // 222 and y = 465.
                currentRow = i / countPerRow;
                currentColumn = i % countPerRow;
                Database.Item item = Database.Item.Get(itemList[i]);
                if (item != null)
                {
                    // The template's sprite and name are set before cloning; an id missing from
                    // the item table leaves the previous item's values in the template.
                    UIResourPath.SetAllSprite(ResourceType.Item, m_itemPic, StringUtils.CombineString(ItemStr, item.useParam1.ToString()));
                    m_itemLab.text = item.name;
                }
                GameObject go = NGUITools.AddChild(m_itemsList, m_item);
                UIEventListener.Get(go).onClick += OnClickItem;
                // The clone is named after the listed item id.
                go.name = StringUtils.CombineString(ItemStr, itemList[i].ToString());
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = new Vector3(0 + currentColumn * 222, 515 + currentRow * -50, 0);
                // Each owned item adds to m_acquiredItemsCount, which SetInfo shows against the
                // total.
                isOwnItem = Singleton<AchievementManager>.Instance.IsOwnedBadgeItem(m_mapId, itemList[i]);
                if (isOwnItem)
                {
                    m_acquiredItemsCount++;
                }
                // Selecting the first item shows its description when the panel opens.
                if (i == 0)
                {
                    OnClickItem(go);
                }
                SetItemColor(go, isOwnItem);
            }
        }
    }

    /// <summary>
    /// 用黑色的方形占位
    /// </summary>
    /// <param name="index">当前已显示的图片之后的坐标</param>
    void Fillbalck(int index)
    {
        int rowIndex = index / countPerRow;
        int columnIndex = index % countPerRow;
        for (int i = 0; i < countPerRow - columnIndex; i++)
        {
            GameObject item = ItemSet.SetItemBg(this.m_itemsList, -1, 0, 0, ItemSet.LockState.NoLock);
            item.transform.localPosition = new Vector3(-288 + (columnIndex + i) * 96, 72 + rowIndex * -89, 0);
        }
        for (int i = 0; i < MaxRowNum  - rowIndex; i++)
        {
            for (int j = 0; j < countPerRow; j++)
            {
                GameObject item = ItemSet.SetItemBg(this.m_itemsList, -1, 0, 0, ItemSet.LockState.NoLock);
                item.transform.localPosition = new Vector3(-288 + j * 96, 72 + i * -89, 0);
            }
        }
    }

    void OnClickItem(GameObject go)
    {
        // Reads the id after the underscore of item_<id>; the description changes only when
        // Item.Get finds that id.
        string[] tempStr = go.name.Split('_');
        int idTemp = 0;
        if (tempStr != null && tempStr.Length > 1)
        {
            int.TryParse(tempStr[1], out idTemp);
        }
        Database.Item item = Database.Item.Get(idTemp);
        if (item != null)
        {
            m_description.text = item.desc;
        }
    }
}
