/*
 * Shows one container's slots as a grid, building each slot's background and contents over
 * successive frames from the BackpackInfo that Awake looks up for m_type. Open slots show item or
 * equipment visuals and get a selection click handler, which drives the tips panel and the action
 * buttons on the character or storage panel. Locked slots get a lock state and a click handler
 * that prices opening every slot up to the clicked one and, on confirmation, sends an
 * OpenNewBagSlot request. AddLable later unlocks slots in place, and UpdateOne, UpdateForceSign
 * and SetItemCD refresh single slots. Selection is held in ItemManagement.clickObj, which is
 * reached through the type name.
 */
using UnityEngine;
using System.Collections;
using Common;
using System.Collections.Generic;
using System.Text;
using Goods;
using Locale;
using Database;

public class ItemStorage : ItemManagement {

    public ContainerType m_type;
    public bool isStorage = false;
    /// <summary>
    /// Index of the next slot the build coroutine handles; UpdateAll rewinds it to 0 so slot
    /// contents are redrawn.
    /// </summary>
    byte loadNum = 0;
    /// <summary>
    /// Count of slot backgrounds already created; it is never reset, so a rerun of the coroutine
    /// refills contents without adding duplicate backgrounds to mLable.
    /// </summary>
    int loadBgNum = 0;
    /// <summary>
    /// Player level read once in Initialize; used only to choose the lock state of locked
    /// backgrounds.
    /// </summary>
    int curLevel = 0;
    BackpackInfo backpackInfo = null;
    public int maxLine = 5;
    public int spacing = 100;
    public int padding = 100;
    /// <summary>
    /// Slot objects in index order: UpdateBg appends them for index 0, 1, 2 and so on, so mLable[i]
    /// is slot i, and each slot's name holds the same index as text.
    /// </summary>
    private List<GameObject> mLable = new List<GameObject>();
    /// <summary>
    /// Slot count subtracted when mapping a slot index to an OpenBag table row (index - defaultNum
    /// + 1).
    /// </summary>
    private int defaultNum = 0;
    /// <summary>
    /// Number of slots the pending confirmation will open; set before the dialog is shown and read
    /// by SureBtn.
    /// </summary>
    private int openNum = 0;

    public GameObject ClickObj
    {
        get { return clickObj; }
    }

    void Awake()
    {
        // Without a BackpackInfo for m_type, Initialize is skipped and the build coroutine,
        // AddLable and the unlock click all do nothing, so the grid stays empty.
        backpackInfo = BackpackInfoManager.Instance.GetBackpackInfoByType(m_type);
        if (backpackInfo != null)
        {
            Initialize();
        }
    }

    void OnEnable()
    {
        // loadNum is not reset here, so the coroutine resumes from the first slot not yet handled
        // and does nothing once every slot is built.
        StartCoroutine(UpdateAllIEnumerator());
    }

    void Initialize()
    {
        defaultNum = GoodsValue.GetDefaultBox();
        curLevel = ItemCheck.GetLevel;
    }

    void Onclick_OpenLable(GameObject go)
    {
        if (backpackInfo == null) return;

        // The slot name was set from its index in UpdateBg.
        int index = System.Convert.ToInt16(go.name);

        // The level check shows its own prompt when the level is too low, and returns false
        // without a prompt when no OpenBag row exists.
        if (CanOpenBag(index, ItemCheck.GetLevel, true))
        {
            int baseBagIndex = backpackInfo.m_openedCount;

            // All locked slots from the first locked one through the clicked one are opened
            // together: with 20 opened and slot 22 clicked, openNum is 3.
            openNum = index - baseBagIndex + 1;

            // Passing baseBagIndex - 1 makes GetOpenBagMoney start at baseBagIndex, so in that
            // example slots 20, 21 and 22 are priced.
            List<OpenBagMoney> needMoney = GetOpenBagMoney(baseBagIndex - 1, index);

            ButtonInformation SureButton = new ButtonInformation();
            SureButton.buttonName = TextManager.Instance.GetTextConfirm();
            // Only confirm sends the request; cancel has no handler.
            SureButton.buttonFunc = SureBtn;

            ButtonInformation CancelButton = new ButtonInformation();
            CancelButton.buttonName = TextManager.Instance.GetTextCancel();

            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, string.Format(TextManager.GetText_S(TextDef._100003), GetMoneyDesc(needMoney), openNum), SureButton, CancelButton, 0, MsgPriority.Low);
        }
    }

    void SureBtn()
    {
        Network.Messages.OpenNewBagSlot msg = new Network.Messages.OpenNewBagSlot();
        // Both values are narrowed to bytes for the message.
        msg.m_bagType = (byte)m_type;
        msg.m_openNum = (byte)openNum;
        Network.Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Sums the open cost of slots startBagIndex + 1 through endBagIndex inclusive, merged by
    /// currency type; slots with no OpenBag row add nothing.
    /// </summary>
    private List<OpenBagMoney> GetOpenBagMoney(int startBagIndex, int endBagIndex)
    {
        List<OpenBagMoney> money = new List<OpenBagMoney>();

        for (int i = startBagIndex + 1; i <= endBagIndex; i++)
        {
            // With defaultNum 20, slot 20 maps to row 1 and slot 21 to row 2.
            Database.OpenBag data = Database.OpenBag.Get(i - defaultNum + 1);

            if (data != null)
                AddMoney(money, data.needType, data.needNum);
        }

        return money;
    }

    /// <summary>
    /// Writes each entry as its amount followed by the currency name, with a comma before every
    /// entry after the first.
    /// </summary>
    private string GetMoneyDesc(List<OpenBagMoney> money)
    {
        StringBuilder sb = Common.StringUtils.newStringBuilder;

        for (int i = 0; i < money.Count; i++)
        {
            if (i > 0 && i < money.Count)
            {
                sb.Append(",");
            }

            sb.Append(money[i].num);
            sb.Append(RoleDefine.GetNameOfWealthyType(money[i].type));
        }

        return sb.ToString();
    }

    /// <summary>
    /// Adds num to an existing entry of the same type or appends a new one, so each currency type
    /// appears once in the list.
    /// </summary>
    private void AddMoney(List<OpenBagMoney> money, int type, int num)
    {
        for (int i = 0; i < money.Count; i++)
        {
            if (money[i].type == type)
            {
                money[i].num += num;
                return;
            }
        }

        OpenBagMoney newMoney = new OpenBagMoney(type, num);
        money.Add(newMoney);
    }

    /// <summary>
    /// Unlocks num slots starting at index m_openedCount, so it must run while m_openedCount still
    /// counts only the slots opened before; each of them has its LockBg child hidden and its click
    /// handler switched from Onclick_OpenLable to OnClick_Cur.
    /// </summary>
    public void AddLable(int num)
    {
        if (num > 0 && backpackInfo != null)
        {
            int baseBagIndex = backpackInfo.m_openedCount;

            for (int i = baseBagIndex, end = baseBagIndex + num; i < end; i++)
            {
                if (mLable[i] != null && mLable[i].transform.FindChild("LockBg") != null)
                {
                    mLable[i].transform.FindChild("LockBg").gameObject.SetActive(false);
                    // Removing the old handler first keeps a slot from holding both handlers.
                    UIEventListener.Get(mLable[i]).onClick -= Onclick_OpenLable;
                    UIEventListener.Get(mLable[i]).onClick += OnClick_Cur;
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when an OpenBag row exists for the slot and level reaches its needlevel;
    /// when prompt is set and the level is too low, a message with the required level is shown.
    /// </summary>
    private bool CanOpenBag(int index, int level, bool prompt)
    {
        Database.OpenBag data = Database.OpenBag.Get(index - defaultNum + 1);

        if (data != null)
        {
            if (level >= data.needlevel)
            {
                return true;
            }
            else
            {
                if (prompt)
                {
                    ButtonInformation one = new ButtonInformation();
                    one.buttonName = TextManager.Instance.GetTextConfirm();

                    string text = string.Format(TextManager.GetText_S(TextDef._17100), data.needlevel);

                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, text, one, null, 0, MsgPriority.Low);
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Refreshes the force mark on this grid's slots for each equipment in the equip bag whose
    /// Equipment Type equals sortId, showing its equipForce minus equipForce[sortId]. The local
    /// backpackInfo is always the equip bag's, not this grid's field, and the equipment's m_index
    /// picks the slot here.
    /// </summary>
    public void UpdateForceSign(byte sortId)
    {
        int sortIndex = BackpackInfoManager.equipForce[sortId];
        BackpackInfo backpackInfo = BackpackInfoManager.Instance.GetBackpackInfoByType(ContainerType.Item_Location_Equip_Bag);
        if (backpackInfo == null || backpackInfo.m_goodsOfUid == null)
            return;

        foreach (GoodsInfoBase good in backpackInfo.m_goodsOfUid.Values)
        {
            EquipInfo item = good as EquipInfo;

            if (item != null)
            {
                Database.Equipment itemData = Database.Equipment.Get((int)good.m_id);
                if (itemData != null && itemData.Type == sortId)
                {
                    // Skips equipment whose index has no slot built yet.
                    if (item.m_index < mLable.Count && mLable[item.m_index] != null)
                        ItemSet.SetForceSign(GetForceSignSpr(mLable[item.m_index].transform), item.equipForce - sortIndex);
                }
            }
        }
    }

    /// <summary>
    /// Rewinds loadNum so every opened slot's contents are redrawn while backgrounds are kept; when
    /// the object is inactive, OnEnable later starts the coroutine from slot 0.
    /// </summary>
    public void UpdateAll()
    {
        loadNum = 0;

        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(UpdateAllIEnumerator());
        }
    }

    /// <summary>
    /// Handles one slot per frame up to m_allCount, building its background once and filling
    /// contents for slots below m_openedCount.
    /// </summary>
    IEnumerator UpdateAllIEnumerator()
    {
        if (backpackInfo != null)
        {
            while (loadNum < backpackInfo.m_allCount)
            {
                if (loadNum >= loadBgNum)
                {
                    // Marks this background as built so later passes skip it.
                    loadBgNum = loadNum + 1;
                    UpdateBg(loadNum);
                }

                if (loadNum < backpackInfo.m_openedCount)
                {
                    UpdateOne((byte)loadNum);
                }

                yield return new WaitForEndOfFrame();

                loadNum++;
            }
        }
    }

    /// <summary>
    /// Opened slots get a background, which for the Dress container shows the refining and star
    /// level of the equip position with the same index, plus the selection handler. Locked slots
    /// get LockOpen when curLevel already meets the OpenBag need level, otherwise LockClose, plus
    /// the unlock handler.
    /// </summary>
    void UpdateBg(byte index)
    {
        GameObject item = null;

        if (index < backpackInfo.m_openedCount)
        {
            int recoverLevel = -1;
            int refiningLevel = 0;
            int strongLevel = 0;

            if (m_type == ContainerType.Item_Location_Dress)
            {
                recoverLevel = index;
                refiningLevel = EquipRefiningManager.Instance.GetLevelByType(recoverLevel);
                strongLevel = EquipStartManager.Instance.GetStarLvByType((byte)recoverLevel);
            }

            item = ItemSet.SetItemBg(this.gameObject, recoverLevel, refiningLevel, strongLevel, ItemSet.LockState.NoLock);
            UIEventListener.Get(item).onClick += OnClick_Cur;
        }
        else
        {
            ItemSet.LockState lockState = ItemSet.LockState.NoLock;

            lockState = CanOpenBag(index, curLevel, false) ? ItemSet.LockState.LockOpen : ItemSet.LockState.LockClose;

            item = ItemSet.SetItemBg(this.gameObject, -1, 0, 0, lockState);
            UIEventListener.Get(item).onClick += Onclick_OpenLable;
        }

        item.name = System.Convert.ToString(index);

        mLable.Add(item);

        // Lays slots out row by row: with maxLine 5, spacing 100 and padding 100, slot 7 sits in
        // column 2, row 1, at (200, -100).
        item.transform.localPosition = new Vector3(index % maxLine * spacing, -index / maxLine * padding, 0f);
    }

    /// <summary>
    /// Clears the slot's old item visual, then draws the goods at that index as equipment or as a
    /// counted item, and refreshes the action buttons if this slot is the selected one.
    /// </summary>
    public void UpdateOne(byte sortId)
    {
        // Runs before the bounds check; RemoveItem does its own check.
        RemoveItem(sortId);

        if (backpackInfo == null || sortId >= mLable.Count)
            return;

        GoodsInfoBase item = null;
        backpackInfo.m_goodsOfIndex.TryGetValue(sortId, out item);

        if (item != null)
        {
            bool isNew = BackpackInfoManager.Instance.GoodsIsNew(m_type, item.m_uid, false);

            EquipInfo equip = item as EquipInfo;
            ItemInfo good = item as ItemInfo;

            if (equip != null)
            {
                ItemSet.SetEquip(mLable[sortId], equip, isNew);
            }
            else if (good != null)
            {
                uint count = ((ItemInfo)item).m_count;
                Database.Item goodData = Database.Item.Get((int)item.m_id);

                ItemSet.SetItem(mLable[sortId], goodData, count, item.isBind, isNew);

                // Only the Item_Location_Bag container shows item cooldowns.
                if (goodData != null && m_type == ContainerType.Item_Location_Bag)
                    SetItemCD((ushort)goodData.cdGroup, sortId);
            }
        }

        // Also checked when the slot is now empty, so a selected slot whose goods were removed
        // gets its buttons refreshed.
        if (mLable[sortId] == clickObj)
        {
            SetBackpackButton(sortId);
        }
    }

    void RemoveItem(byte sortId)
    {
        if (sortId < mLable.Count && mLable[sortId] != null)
        {
            GameObject item = ItemManagement.GetItem(mLable[sortId].transform);

            if (item != null)
                DestroyImmediate(item);
        }
    }

    /// <summary>
    /// itemType 0 is treated as no cooldown group and leaves the overlay untouched.
    /// </summary>
    public void SetItemCD(ushort itemType, byte sortId)
    {
        if (itemType > 0 && mLable != null && sortId < mLable.Count && mLable[sortId] != null)
        {
            GameObject itemCd = ItemManagement.GetItemCDObj(mLable[sortId].transform);

            if (itemCd != null)
            {
                itemCd.SetActive(true);
                ItemCD cd = UnityUtils.RequireComponent<ItemCD>(itemCd);
                cd.SetCD(itemType);
            }
        }
    }

    /// <summary>
    /// In bagStyle mode and in the recycle grid, clicking a filled slot shows its tips at once.
    /// Otherwise the first click selects the slot and sets its action buttons, and a second click
    /// on the selected slot shows tips. In both cases a filled slot's new-goods marker is cleared
    /// and the highlight moves here.
    /// </summary>
    void OnClick_Cur(GameObject go)
    {
        if (go == null)
            return;

        EventSound.play(EventSound.TEvent.ItemSelect, false);

        Transform trans = go.transform;

        byte sortId = System.Convert.ToByte(go.name);

        if (BackpackInfoManager.bagStyle || m_type == ContainerType.Item_Location_Recycle)
        {
            if (ItemManagement.GetItemTrs(trans) != null)
            {
                ShowMessage(sortId, go);
                BackpackInfoManager.Instance.DelGoodsPrompt(m_type, sortId, false);
                ItemManagement.GetNewObj(trans).SetActive(false);
            }

            // A repeat click on the selected slot leaves the highlight as it is.
            if (ItemManagement.clickObj == go)
                return;
        }
        else
        {
            if (ItemManagement.GetItemTrs(trans) != null)
            {
                BackpackInfoManager.Instance.DelGoodsPrompt(m_type, sortId, false);
                ItemManagement.GetNewObj(trans).SetActive(false);
            }

            if (ItemManagement.clickObj == go)
            {
                ShowMessage(sortId, go);
                return;
            }
            else
            {
                SetBackpackButton(sortId);
            }
        }

        // The selection is shared through ItemManagement, so the slot being unhighlighted may
        // belong to another grid.
        if (ItemManagement.clickObj != null)
            ItemManagement.GetSelectObj(ItemManagement.clickObj.transform).SetActive(false);

        ItemManagement.GetSelectObj(trans).SetActive(true);
        ItemManagement.clickObj = go;
    }

    /// <summary>
    /// Bag-side grids get Use, Dress or MoveIn plus Remove depending on isStorage, storage grids
    /// get MoveOut, the dressed grid gets Discharge and the recycle grid gets none.
    /// </summary>
    void SetBackpackButton(byte sortId)
    {
        switch (m_type)
        {
            case ContainerType.Item_Location_Dress:
                SetBagButton(sortId, UICommon.UIButtonType.Discharge);
                break;
            case ContainerType.Item_Location_Bag:
                if (isStorage)
                {
                    SetStorageButton(sortId, UICommon.UIButtonType.MoveIn, UICommon.UIButtonType.Remove);
                }
                else
                {
                    SetBagButton(sortId, UICommon.UIButtonType.Use, UICommon.UIButtonType.Remove);
                }
                break;
            case ContainerType.Item_Location_Storage:
                SetStorageButton(sortId, UICommon.UIButtonType.MoveOut);
                break;
            case ContainerType.Item_Location_Equip_Bag:
                if (isStorage)
                {
                    SetStorageButton(sortId, UICommon.UIButtonType.MoveIn, UICommon.UIButtonType.Remove);
                }
                else
                {
                    SetBagButton(sortId, UICommon.UIButtonType.Dress, UICommon.UIButtonType.Remove);
                }
                break;
            case ContainerType.Item_Location_Equip_Storage:
                SetStorageButton(sortId, UICommon.UIButtonType.MoveOut);
                break;
            case ContainerType.Item_Location_Recycle:
                break;
	            case ContainerType.Item_Location_Gem_Bag:
	                if (isStorage)
	                {
	                    SetStorageButton(sortId, UICommon.UIButtonType.MoveIn, UICommon.UIButtonType.Remove);
	                }
	                else
	                {
	                    SetBagButton(sortId, UICommon.UIButtonType.Use, UICommon.UIButtonType.Remove);
	                }
	                break;
            	case ContainerType.Item_Location_Gem_Storage:
                SetStorageButton(sortId, UICommon.UIButtonType.MoveOut);
                break;
        }
    }

    /// <summary>
    /// A None button type is passed as null.
    /// </summary>
    void SetBagButton(byte sortId, UICommon.UIButtonType one = UICommon.UIButtonType.None, UICommon.UIButtonType two = UICommon.UIButtonType.None)
    {
        GoodsInfoBase item = BackpackInfoManager.Instance.GetGoodsByIndex(m_type, sortId);

        CharacterPanel panel = SinglePanelMgr.Instance.GetCharacter();
        if (panel != null && panel.roleEquipPanel != null)
        {
            panel.roleEquipPanel.SetButtonInfo(item, one == UICommon.UIButtonType.None ? null : UICommon.BaseButton.Instance.GetUIButton(one, m_type, item),
                two == UICommon.UIButtonType.None ? null : UICommon.BaseButton.Instance.GetUIButton(two, m_type, item));
        }
    }

    /// <summary>
    /// Same as SetBagButton, but fills the storage panel.
    /// </summary>
    void SetStorageButton(byte sortId, UICommon.UIButtonType one = UICommon.UIButtonType.None, UICommon.UIButtonType two = UICommon.UIButtonType.None)
    {
        GoodsInfoBase item = BackpackInfoManager.Instance.GetGoodsByIndex(m_type, sortId);

        StoragePanel panel = SinglePanelMgr.Instance.GetStoragePanel();

        if (panel != null)
        {
            panel.SetButtonInfo(item, one == UICommon.UIButtonType.None ? null : UICommon.BaseButton.Instance.GetUIButton(one, m_type, item),
                two == UICommon.UIButtonType.None ? null : UICommon.BaseButton.Instance.GetUIButton(two, m_type, item));
        }
    }

    /// <summary>
    /// Tips show the same main action as SetBackpackButton; equip-bag tips add a Lock button and
    /// recycle tips offer Recover.
    /// </summary>
    void ShowMessage(byte sortId, GameObject go)
    {
        switch (m_type)
        {
            case ContainerType.Item_Location_Dress:
                UICommon.BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Dress, sortId, go, UICommon.UIButtonType.Discharge);
                break;
            case ContainerType.Item_Location_Bag:
                if (isStorage)
                {
                    UICommon.BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Bag, sortId, go, UICommon.UIButtonType.MoveIn);
                }
                else
                {
                    UICommon.BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Bag, sortId, go, UICommon.UIButtonType.Use);
                }
                break;
            case ContainerType.Item_Location_Storage:
                UICommon.BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Storage, sortId, go, UICommon.UIButtonType.MoveOut);
                break;
            case ContainerType.Item_Location_Equip_Bag:
                if (isStorage)
                {
                    UICommon.BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Equip_Bag, sortId, go, UICommon.UIButtonType.MoveIn, UICommon.UIButtonType.Lock);
                }
                else
                {
                    UICommon.BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Equip_Bag, sortId, go, UICommon.UIButtonType.Dress, UICommon.UIButtonType.Lock);
                }
                break;
            case ContainerType.Item_Location_Equip_Storage:
                UICommon.BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Equip_Storage, sortId, go, UICommon.UIButtonType.MoveOut);
                break;
            case ContainerType.Item_Location_Recycle:
                UICommon.BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Recycle, sortId, go, UICommon.UIButtonType.Recover);
                break;
	            case ContainerType.Item_Location_Gem_Bag:
	                if (isStorage)
	                {
	                    UICommon.BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Gem_Bag, sortId, go, UICommon.UIButtonType.MoveIn);
	                }
	                else
	                {
	                    UICommon.BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Gem_Bag, sortId, go, UICommon.UIButtonType.Use);
	                }
	                break;
            	case ContainerType.Item_Location_Gem_Storage:
                UICommon.BaseTips.Instance.TipsPanelShow(ContainerType.Item_Location_Gem_Storage, sortId, go, UICommon.UIButtonType.MoveOut);
                break;
        }
    }

    /// <summary>
    /// Returns null for an index whose slot is not built yet.
    /// </summary>
    public GameObject FindObjByIndex(byte index)
    {
        if (mLable != null && index < mLable.Count)
            return mLable[index];

        return null;
    }

    /// <summary>
    /// A class, so AddMoney can change num of an entry while it stays in the list.
    /// </summary>
    class OpenBagMoney
    {
        public int type;
        public int num;

        public OpenBagMoney(int type, int num)
        {
            this.type = type;
            this.num = num;
        }
    }
}
