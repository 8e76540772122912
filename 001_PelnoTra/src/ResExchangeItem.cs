/*
 * Lays out one exchange group's entries as a grid and reports the chosen entry to its
 * ResExchangePanel. SetInfo stores the group's list and runs Initialize, which caches the
 * template's widgets and then builds the grid. Each entry the player qualifies for by level and
 * career is drawn into the template targetItem, and the template is then cloned, so the clone
 * carries those values. Clicks move a selection mark between clones and show the entry's table
 * row. UpdateOne keeps one entry's list item and sold-out cover current after an exchange.
 */
using UnityEngine;
using System;
using Database;
using System.Collections.Generic;
using Network.Messages;

public class ResExchangeItem : MonoBehaviour {
    public GameObject targetItem;
    /// <summary>
    /// Currently selected clone; set to the first shown entry while the grid is built.
    /// </summary>
    public GameObject clickObj;

    private int curGroup; //当前组号
    private UISprite m_icon;
    private UISprite m_quality;
    private UISprite m_qualityBg;
    private UILabel m_name;
    private UILabel m_price1;
    private UILabel m_price2;
    private UISprite m_priceIcon1;
    private UISprite m_priceIcon2;

    private GameObject m_hideBg;

    private ResExchangePanel resExchangePanel;
    public ResExchangePanel SetNPCShopPanel {
        set { resExchangePanel = value; }
    }

    private List<ExchangeResource> props;

    public int maxColumns = 4;
    public int spacing = 100;
    public int padding = 100;

    /// <summary>
    /// Attached to each clone through UICustomDataHolder so a click can recover the table row.
    /// </summary>
    class PassData {
        public int id = 0;  //ID
        public int specialCode = 0; //0: default
        public object attachedData = null;
    }

    public void ShowCurrentItem() {
        if (props != null) {
            OnClick_Item(clickObj);
        }
    }

    /// <summary>
    /// Reselects the current entry each time the grid is shown; dragging is turned off when this
    /// object has fewer than 8 children.
    /// </summary>
    void OnEnable() {
        if (props != null) {
            if (resExchangePanel != null) {
                resExchangePanel.GetDragPanel().GetComponent<UIScrollView>().disableDragIfFits = transform.childCount < 8;
            }
            OnClick_Item(clickObj);
        }
    }

    public void Initialize() {
        GetComponent();
        if (targetItem != null) {
            targetItem.SetActive(true);
            // Hides the selection mark on the template so clones start unselected.
            ItemManagement.GetSelectObj(targetItem.transform).SetActive(false);
            UpdateAll();
        }
    }

    /// <summary>
    /// j counts only entries that pass the filters, so hidden ones leave no gaps: the sixth shown
    /// entry (j = 5) with 4 columns lands at x = 100, y = -100. Rows with no table entry are
    /// skipped.
    /// </summary>
    private void UpdateAll() {
        int j = 0;
        int career = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);
        for (int i = 0; i < props.Count; i++) {
            var itemInfo = sourceshop.Get((int)props[i].m_id);
            if (itemInfo != null) {
                if (ItemCheck.GetLevel >= itemInfo.openlv) {
                    if (itemInfo.Occupation == 0 || itemInfo.Occupation == career) {
                        ResExchangeItem.PassData passData = new ResExchangeItem.PassData();
                        passData.id = itemInfo.id;
                        passData.attachedData = itemInfo;

                        // The widgets cached by GetComponent belong to the template, so the
                        // template must be filled before AddChild copies it.
                        SetItem(targetItem, itemInfo);

                        GameObject go = NGUITools.AddChild(gameObject, targetItem);
                        Common.UICustomDataHolder.Get(go).data = passData;
                        UIEventListener.Get(go).onClick += OnClick_item_ShowPetHandler;
                        // Named by item id, which UpdateOne compares against to find the selected
                        // clone.
                        go.name = Convert.ToString(itemInfo.itemid);
                        go.transform.localPosition = new Vector3(j % maxColumns * spacing, -j / maxColumns * padding, 0);
                        if (j == 0) {
                            clickObj = go;
                        }
                        j++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Click handler on clones, with the same selection flow as OnClick_Item. It also opens
    /// RechargeShowPetPanel for items whose useType is 14. Details are shown only while this object
    /// is active.
    /// </summary>
    private void OnClick_item_ShowPetHandler(GameObject go) {
        if (go == null) return;
        if (clickObj != null) {
            ItemManagement.GetSelectObj(clickObj.transform).SetActive(false);
        }
        clickObj = go;
        ItemManagement.GetSelectObj(go.transform).SetActive(true);
        if (gameObject.activeSelf) {
            var info = GetClickItem(go);
            if (info != null) {
                resExchangePanel.ShowPropInfo(info);
                int itemId = info.itemid;
                Item itemInfo = Item.Get(itemId);

                if (itemInfo == null)
                    return;
                if (itemInfo.useType == 14) {
                    RechargeShowPetPanel.Open(itemInfo);
                }
            }
        }
    }

    /// <summary>
    /// Used to restore the current selection on enable; does nothing for a null object.
    /// </summary>
    private void OnClick_Item(GameObject go) {
        if (go == null) return;
        if (clickObj != null) {
            ItemManagement.GetSelectObj(clickObj.transform).SetActive(false);
        }
        clickObj = go;
        ItemManagement.GetSelectObj(go.transform).SetActive(true);
        if (gameObject.activeSelf) {
            var info = GetClickItem(go);
            resExchangePanel.ShowPropInfo(info);
        }
    }

    /// <summary>
    /// Looks the id up in the Item table first and falls back to Equipment; for equipment the
    /// quality comes from the shop row rather than the item.
    /// </summary>
    private void SetItem(GameObject go, sourceshop info) {
        Item item = Item.Get(info.itemid);
        if (item != null) {
            m_name.text = item.name;
            UIResourPath.GetQualityBgGrid(m_quality, item.quality);
            UIResourPath.SetAllIcon(ResourceType.Item, m_icon, item.iconPath.ToString());
        }
        else {
            Equipment key = Equipment.Get(info.itemid);
            if (key != null) {
                m_name.text = key.Name;
                UIResourPath.GetQualityBgGrid(m_quality, info.Quality);
                UIResourPath.SetAllIcon(ResourceType.Equip, m_icon, key.Icon.ToString());
            }
        }

        var priceCount = info.payItem.GetArrayCount();
        // The second price stays hidden unless a second payItem row with a positive amount exists.
        m_price2.gameObject.SetActive(false);

        // Covers the entry when its cached remaining count is 0 or below, including when no count
        // is cached yet.
        m_hideBg.SetActive(EquipResolveManager.Instance.GetRemainCount(info) <= 0);

        for (int j = 0; j < priceCount; j++) {
            var priceIcon = m_priceIcon1;
            var price = m_price1;
            // Each payItem row holds a key in column 0 and an amount in column 1.
            var key = info.payItem.GetTable(j).Get<int>(0);
            if (j == 1) {
                priceIcon = m_priceIcon2;
                price = m_price2;
                var count = info.payItem.GetTable(j).Get<int>(1);
                m_price2.gameObject.SetActive(count > 0);
            }
            // A positive key is an item id; otherwise its negation is cast to WealthType and
            // mapped to that wealth's item id.
            Item priceItem = Item.Get(key > 0 ? key : ItemSet.GetWealthyItemId((WealthType)(-key)));
            if (priceItem != null) {
                Common.UICustomDataHolder.Get(priceIcon.gameObject).data = priceItem;
                UIResourPath.SetAllIcon(ResourceType.Item, priceIcon, priceItem.iconPath.ToString());
            }
            price.text = info.payItem.GetTable(j).Get<int>(1).ToString();
        }
    }

    //===================获取控件============================
    private void GetComponent() {
        // Requires targetItem; every lookup is on the template, not on clones.
        Transform item = targetItem.transform;
        m_icon = item.FindChild("Pic").GetComponent<UISprite>();
        m_quality = item.FindChild("Pic/Quality").GetComponent<UISprite>();
        m_qualityBg = item.FindChild("Pic/QualityBG").GetComponent<UISprite>();
        m_name = item.FindChild("Name").GetComponent<UILabel>();
        m_price1 = item.FindChild("Price1").GetComponent<UILabel>();
        m_price2 = item.FindChild("Price2").GetComponent<UILabel>();
        m_priceIcon1 = item.FindChild("Price1/BG").GetComponent<UISprite>();
        m_priceIcon2 = item.FindChild("Price2/BG").GetComponent<UISprite>();
        m_hideBg = item.FindChild("HideBG").gameObject;
    }
    //==================================================
    private sourceshop GetClickItem(GameObject sender) {
        // Null when the object carries no PassData or its attached data is not a sourceshop row.
        var args = Common.UICustomDataHolder.Get(sender).data as ResExchangeItem.PassData;
        if (args != null) {
            var data = args.attachedData as sourceshop;
            if (data != null) {
                return data;
            }
        } 
        return null;
    }

    public void SetInfo(List<ExchangeResource> item, int group) {
        curGroup = group;
        props = item;
        Initialize();
    }

    /// <summary>
    /// Replaces the matching list entry and shows the updated row. The cover is refreshed only when
    /// the selected clone is the one for this item; other clones keep their old cover. Requires
    /// clickObj to be set.
    /// </summary>
    public void UpdateOne(ExchangeResource info) {
        for(int i = 0; i < props.Count; i++) {
            if (props[i].m_id == info.m_id) {
                props[i] = info;
                break;
            }
        }
        var shop = sourceshop.Get((int)info.m_id);
        resExchangePanel.ShowPropInfo(shop);
        if (info.m_itemID.ToString() == clickObj.name ) {
            clickObj.transform.FindChild("HideBG").gameObject.SetActive(EquipResolveManager.Instance.GetRemainCount(shop) <= 0);
        }
    }
}
