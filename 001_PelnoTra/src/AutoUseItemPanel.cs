/*
 * Shows the player's usable backpack items in a grid, lets one be picked and a percentage be set
 * on a slider, and on teardown saves both as server settings under keys 35003 and 35002 and hands
 * the pick to roleEquip. Awake has to run its steps in order: AddItems fills and sorts itemNum,
 * AddLabel builds the grid cells and names each one by its index, and SetPercent restores the
 * saved slider value and then looks up the last shown item in itemNum. A click on a cell reads
 * that name back as an index into itemNum, and curItem holds the current pick for the click,
 * display and save code.
 */
using Common;
using Goods;
using UICommon;
using UnityEngine;

public class AutoUseItemPanel : UIScene
{
    /// <summary>
    /// SetSliderValue clamps curPercent between these bounds, so the whole percent that gets saved
    /// is at most 99.
    /// </summary>
    private const float maxPercent = 0.99f;
    private const float minPercent = 0f;
    private float curPercent = 0.5f;
    /// <summary>
    /// maxLine is the number of cells per row, and spacing and padding are the horizontal and
    /// vertical steps between cells; itemCount is the least number of cells drawn.
    /// </summary>
    private int maxLine = 5;
    private int spacing = 100;
    private int padding = 100;
    private int itemCount = 10;
    public RoleEquipmentPanel roleEquip;
    private Transform offset;
    private GameObject m_items;
    private GameObject m_curItem;
    private GameObject m_selectItem;
    private GameObject m_clickItem;
    private GameObject m_closeBtn;
    private UISlider m_slider;
    private UIScrollView m_scrollview;
    private GameSettingData gameSet = Singleton<GameSettingData>.Instance;

    /// <summary>
    /// Stays null until an item is clicked or restored, and the tips and save steps skip their work
    /// while it is null.
    /// </summary>
    private ItemNum curItem;

    private class ItemNum
    {
        public int itemId;                //物品Id
        public uint itemNum;              //物品数量
        public Database.Item itemInfo;    //物品信息
    }
    /// <summary>
    /// Holds one entry per distinct item id, with counts merged and the list sorted by id.
    /// </summary>
    private System.Collections.Generic.List<ItemNum> itemNum = new System.Collections.Generic.List<ItemNum>();
    private class ItemIdComparer : System.Collections.Generic.IComparer<ItemNum>
    {
        public int Compare(ItemNum x, ItemNum y)
        {
            return x.itemId - y.itemId;
        }
    }
    private void Awake()
    {
        offset = transform.FindChild("Anchor/Offset");
        m_items = offset.FindChild("Panel/Items").gameObject;
        m_selectItem = offset.FindChild("SelectItem").gameObject;
        m_closeBtn = offset.FindChild("CloseButton").gameObject;
        m_slider = offset.FindChild("Slider").GetComponent<UISlider>();
        m_scrollview = offset.FindChild("Panel").GetComponent<UIScrollView>();

        UIEventListener.Get(m_closeBtn).onClick = (GameObject _go) =>
        {
            Singleton<UIManager>.Instance.CloseScene(this);
        };

        UIEventListener.Get(m_selectItem).onClick = (GameObject _go) =>
        {
            if (curItem != null)
            {
                Singleton<BaseTips>.Instance.TipsPanelShow(curItem.itemInfo,_go);
            }
            
        };
        m_slider.onChange.Add(new EventDelegate(ChangeCallback));
        AddItems();
        AddLabel();
        SetPercent();
    }

    protected override void OnPreDestroy()
    {
        // Rounds to a whole percent: 0.5 gives (int)50.5 = 50, and 0.99 gives (int)99.5 = 99. Each
        // setting is written only when it differs from the stored value.
        int thisPer = (int)(curPercent * 100 + 0.5);
        uint setPer = 0;
        gameSet.TryGetServerDataFromDict((ushort)35003, out setPer);
        if (thisPer != (int)setPer)
        {
            gameSet.SwitchServerData((ushort)35003, (uint)thisPer);
        }

        uint itemId = 0;
        gameSet.TryGetServerDataFromDict((ushort)35002, out itemId);
        // Runs only when there is a pick and its id differs from the stored one, and then also
        // copies the id to BackpackInfoManager.curItemId.
        if (curItem!=null&&curItem.itemId != itemId)
        {
            gameSet.SwitchServerData((ushort)35002, (uint)curItem.itemId);
            Singleton<BackpackInfoManager>.Instance.curItemId = curItem.itemId;
        }


        if (roleEquip!=null && curItem!=null)
        {
            roleEquip.SetUseItem(curItem.itemInfo, curItem.itemNum);
        }
    }

    private void SetPercent()
    {
        uint setPre = 0;
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)35003, out setPre);
        // Turns the stored whole percent back into a fraction, so 50 gives 0.5; any stored value
        // above 99 is clamped to 0.99 by SetSliderValue.
        curPercent = (float)setPre / 100;
        SetSliderValue();
        SetShowItem();
    }
    
    /// <summary>
    /// 根据上次保存的上次显示道具
    /// </summary>
    private void SetShowItem()
    {
        GoodsInfoBase itemInfo = Singleton<BackpackInfoManager>.Instance.GetUseItemInfo();
        if (itemInfo==null)
        {
            return;
        }
        int itemId = (int)itemInfo.m_id;
        // Matches the backpack's current use item by id; if nothing matches, curItem keeps its old
        // value and no preview is made.
        for (int i = 0; i < itemNum.Count; i++)
        {
            if (itemNum[i].itemId==itemId)
            {
                curItem = itemNum[i];
                ShowItem();
            }
        }
    }
    private void ChangeCallback()
    {
        // Takes the dragged value, then clamps it and writes it back so the handle cannot rest
        // above 0.99.
        curPercent = m_slider.value;
        SetSliderValue();
    }
    private void SetSliderValue()
    {
        if (curPercent > maxPercent)
        {
            curPercent = maxPercent;
        }
        else if (curPercent < minPercent)
        {
            curPercent = minPercent;
        }
        m_slider.value = curPercent;
    }

    private void AddItems()
    {
        var items = Singleton<BackpackInfoManager>.Instance.GetItemList(
            type: (int)BackpackType.TYPE_USE,
            subType: 1,
            level: ItemCheck.GetLevel
            );
        if (items == null || itemNum == null)
        {
            return;
        }
        for (int i = 0; i < items.Count; i++)
        {
            //相同道具合并数量
            bool found = false;
            // Merges stacks of one id, so a stack of 3 on top of a stack of 5 gives a single entry
            // of 8.
            for (int j = 0; j < itemNum.Count; j++)
            {
                if (itemNum[j].itemId == items[i].m_id)
                {
                    found = true;
                    itemNum[j].itemNum += items[i].m_count;
                    break;
                }
            }
            if (found)
            {
                continue;
            }
            // Ids that have no Database.Item record are left out.
            var dbinfo = Database.Item.Get((int)items[i].m_id);
            if (dbinfo == null)
            {
                continue;
            }
            ItemNum item = new ItemNum();
            item.itemId = (int)items[i].m_id;
            item.itemNum = items[i].m_count;
            item.itemInfo = dbinfo;
            itemNum.Add(item);
        }
        //排序-按itemId从小到大排序
        itemNum.Sort(new ItemIdComparer());
    }

    private void AddLabel()
    {
        int nLoop = 0;
        // Scrolling is on only when the items outnumber the default 10. For 12 items this gives
        // ceil(12/5) = 3 rows and 15 cells, with the last 3 empty; for 3 items it gives 2 rows of
        // 5 with scrolling off.
        if (itemCount < itemNum.Count)
        {
            itemCount = itemNum.Count;
            m_scrollview.enabled = true;
        }
        else
        {
            m_scrollview.enabled = false;
        }

        for (int i = 0; i < System.Math.Ceiling((double)itemCount / maxLine); i++)
        {
            for (int j = 0; j < maxLine; j++)
            {
                //道具数量不够显示格子
                GameObject item = ItemSet.SetItemBg(m_items, -1, lockState: ItemSet.LockState.NoLock);
                // Only cells that hold an item get content and a click handler, and the rest stay
                // as bare backgrounds.
                if (nLoop < itemNum.Count && itemNum[nLoop] != null && item != null)
                {
                    ItemSet.SetItem(item, itemNum[nLoop].itemInfo, itemNum[nLoop].itemNum
                       , false, false, false);
                    UIEventListener.Get(item).onClick += Onclick_Item;
                }
                
                item.name = nLoop.ToString();
                // Row i, column j sits at (j*100, -i*100), so cell 7 (row 1, column 2) lands at
                // (200, -100).
                item.transform.localPosition = new Vector3(j * spacing, -i * padding, 0.0f);
                nLoop++;
            }
        }
        
    }



    private void Onclick_Item(GameObject go)
    {
        int index = System.Convert.ToInt32(go.name);
        ItemNum item = itemNum[index];
        if (item != null)
        {
            // Clicking the item that is already picked opens its tips instead of picking it again.
            if (curItem!=null && curItem == item)
            {
                Singleton<BaseTips>.Instance.TipsPanelShow(item.itemInfo,go);
                return;
            }
            //选中特效
            if (m_clickItem != null)
            {
                m_clickItem.SetActive(false);
            }
            // Moves the highlight by hiding the previous cell's SelectBg child and showing this
            // cell's.
            m_clickItem = ItemManagement.GetSelectObj(go.transform);
            m_clickItem.SetActive(true);

            curItem = item;
            ShowItem();
        }

       
    }

    private void ShowItem()
    {
        // Destroys the old preview under m_selectItem before building a new one from curItem.
        if (m_curItem != null)
        {
            Destroy(m_curItem);
        }
        if (curItem!=null)
        {
            m_curItem = ItemSet.SetItem(m_selectItem, curItem.itemInfo, curItem.itemNum
               , false, false, false);
        }
        
    }
}
