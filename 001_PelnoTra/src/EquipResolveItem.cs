/*
 * Shows the player's equipment bag as a grid of slots and tracks which pieces are picked for
 * breakdown. Awake builds one empty slot per opened bag cell. Each OnEnable then fills the slots
 * with equipment, one per frame, through a coroutine. The slot index is also the slot object's
 * name and the key of mDic, which is how clicks are mapped back to equipment. Selection changes
 * update mresolveEquip and push a new total cost to the linked EquipResolvePanel, so that panel
 * must be set before any selection happens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Goods;
using Locale;
using System;

public class EquipResolveItem : ItemManagement {
    private BackpackInfo backpackInfo;
    private List<EquipInfo> mequip;
    private EquipResolvePanel mequipResolvePanel;
    /// <summary>
    /// Count of equipment entries already placed; lets a later OnEnable resume loading instead of
    /// restarting at zero.
    /// </summary>
    private int loadNum;
    private List<GameObject> objList = new List<GameObject>(); //用于装备栏
    /// <summary>
    /// Slot index to slot object and equipment; holds only slots that currently show an item.
    /// </summary>
    private Dictionary<int, ResourceInfo> mDic = new Dictionary<int, ResourceInfo>();
    private class ResourceInfo {
        public GameObject obj;
        public EquipInfo equipInfo;
    }

    /// <summary>
    /// Grid layout: slots per row, horizontal step and vertical step, read once in Initialize.
    /// </summary>
    public int maxLine = 5;
    public int spacing = 100;
    public int padding = 100;
    
    /// <summary>
    /// Equipment currently chosen for breakdown. UpdateResolveEquip keeps it free of duplicates,
    /// and the panel reads it when sending the request.
    /// </summary>
    public List<EquipInfo> mresolveEquip = new List<EquipInfo>();

    public EquipResolvePanel equipResolvePanel {
        set { mequipResolvePanel = value; }
    }

    public GameObject ClickObj {
        get {
            return clickObj;
        }
    }
    /// <summary>
    /// Maps the shared clicked object back to its equipment by parsing its name as the slot index;
    /// null when nothing is clicked or the slot is empty.
    /// </summary>
    public EquipInfo ClickEquip {
        get {
            if (clickObj != null) {
                var id = Convert.ToInt32(clickObj.name);
                ResourceInfo resourceInfo = null;
                if (mDic.TryGetValue(id, out resourceInfo)) {
                    return resourceInfo.equipInfo;
                }
            }
            return null;
        }
    }

    void Awake() {
        Initialize();
    }

    void OnEnable() {
        StartCoroutine(UpdateAllIEnumerator(loadNum));
    }

    private void Initialize() {
        backpackInfo = BackpackInfoManager.Instance.GetBackpackInfoByType(ContainerType.Item_Location_Equip_Bag);
        mequip = BackpackInfoManager.Instance.GetEquipList(2);
        if (backpackInfo != null) {
            for (int i = 0; i < backpackInfo.m_openedCount; i++) {
                GameObject go = null;
                go = ItemSet.SetItemBg(gameObject, -1, 0, 0, ItemSet.LockState.NoLock);
                UIEventListener.Get(go).onClick += OnClick_Cur;
                go.name = Convert.ToString(i);
                objList.Add(go);
                // Row-major placement: for i = 7 with the defaults, x = 7 % 5 * 100 = 200 and y =
                // -7 / 5 * 100 = -100, the third cell of the second row.
                go.transform.localPosition = new Vector3(i % maxLine * spacing , - i / maxLine * padding, 0);
            }
        }
    }

    /// <summary>
    /// Each step places one entry and records progress before yielding, so a deactivation mid-load
    /// leaves loadNum at the next entry to place.
    /// </summary>
    IEnumerator UpdateAllIEnumerator(int index) {
        for (int i = index; i < mequip.Count; i++) {
            AddItem(i);
            loadNum = i + 1;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Called when goods are deleted. Drops the matching equipment from the selection, recomputes
    /// cost, destroys its item visual and forgets the slot. Returning right after the removal keeps
    /// the loop from enumerating the dictionary after it changed.
    /// </summary>
    public void UpdateOne(UInt64 uid) {
        foreach (var id in mDic.Keys) {
            if (mDic[id].equipInfo.m_uid == uid) {
                if (mresolveEquip.Contains(mDic[id].equipInfo)) {
                    mresolveEquip.Remove(mDic[id].equipInfo);
                    SetNeedMoney();
                }
                RemoveItem(id);
                mDic.Remove(id);
                return;
            }
        }
    }

    /// <summary>
    /// 全选
    /// </summary>
    public void SelectAll(bool isSelect) {
        // Slots without an item transform are skipped, so empty cells never gain a selection mark;
        // cost is recomputed once after the loop.
        for (int i = 0; i < objList.Count; i++) {
            if (objList[i] != null) {
                Transform itemTrs = GetItemTrs(objList[i].transform);
                if (itemTrs != null) {
                    GameObject clickObj = itemTrs.FindChild("Click").gameObject;
                    clickObj.SetActive(isSelect);
                    UpdateResolveEquip(Convert.ToInt32(objList[i].name), isSelect);
                }
            }
        }
        SetNeedMoney();
    }

    /// <summary>
    /// 添加物品
    /// </summary>
    private void AddItem(int sortId) { //id排序的位置sortId
        // sortId indexes both mequip and objList, so it must be below the opened slot count; an
        // index that is already loaded is left as is.
        if (!mDic.ContainsKey(sortId)) {
            ResourceInfo info = new ResourceInfo();
            info.equipInfo = mequip[sortId] as EquipInfo;
            info.obj = objList[sortId];
            mDic.Add(sortId, info);
            ItemSet.SetEquip(mDic[sortId].obj, info.equipInfo, false, false);
        }
    }

    /// <summary>
    /// 移除物品
    /// </summary>
    private void RemoveItem(int sortId) {
        // Only the item visual is destroyed; the empty slot stays in objList for layout.
        GameObject item = GetItem(mDic[sortId].obj.transform);
        if (item != null) {
            DestroyImmediate(item);
        }
    }

    /// <summary>
    /// Toggles the slot's "Click" mark and syncs the selection. It then moves the highlight from
    /// the previous shared clickObj to this slot and records this slot as the new one.
    /// </summary>
    private void OnClick_Cur(GameObject go) {
        Transform trs = go.transform;
        GameObject clickObj = null;
        if (trs != null) {
            Transform itemTrs = GetItemTrs(trs);
            clickObj = itemTrs == null ? null : itemTrs.FindChild("Click").gameObject;
            if (clickObj != null) {
                clickObj.SetActive(!clickObj.activeSelf);
                UpdateResolveEquip(Convert.ToInt32(go.name), clickObj.activeSelf);
                SetNeedMoney();
            }
        }
        if (ClickObj != null) {
            GetSelectObj(ClickObj.transform).SetActive(false);
        }
        GetSelectObj(trs).SetActive(true);
        ItemManagement.clickObj = go;
    }

    /// <summary>
    /// Idempotent: adding a present entry or removing an absent one changes nothing, and an index
    /// with no loaded equipment is ignored.
    /// </summary>
    private void UpdateResolveEquip(int index, bool isAdd) {
        ResourceInfo resourceInfo = null;
        if (mDic.TryGetValue(index, out resourceInfo)) {
            bool isContain = mresolveEquip.Contains(resourceInfo.equipInfo);
            if (isAdd) {
                if (!isContain) {
                    mresolveEquip.Add(resourceInfo.equipInfo);
                }
            }
            else {
                if (isContain) {
                    mresolveEquip.Remove(resourceInfo.equipInfo);
                }
            }
        }
    }

    /// <summary>
    /// Sums the breakdown price of every selected piece as a float and truncates once at the end;
    /// an empty selection shows 0.
    /// </summary>
    private void SetNeedMoney() {
        var value = 0f;
        for (int i = 0; i < mresolveEquip.Count; i++) {
            value += PriceMath.CalculateResolvePrice(mresolveEquip[i].m_quality, (int)mresolveEquip[i].m_id);
        }
        mequipResolvePanel.ChangeNeedMoney((int)value);
    }
}
