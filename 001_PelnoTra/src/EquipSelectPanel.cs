/*
 * Shows a grid of equipment, lets the player choose one and hands the choice to a callback.
 * SetCallBack is called after Awake: it stores the callback, builds the empty slot grid and starts
 * a coroutine that places one item per frame. Clicking a filled slot shows its tips and records it
 * in static fields shared by all instances; the select button passes that record to the callback
 * and closes the panel.
 */
using System.Collections;
using System.Collections.Generic;
using Goods;
using UnityEngine;
using Common;


public class EquipSelectPanel : UIScene
{
    private const int maxLine = 5;
    private const int spacing = 95;
    private const int padding = 95;

    private EquipInfoDel   func;
    private Transform      offsetTrs;
    private GameObject     tipsObj;
    private List<EquipInfo> equipList = new List<EquipInfo>();
    private List<GameObject> objList = new List<GameObject>();
    /// <summary>
    /// Uids of items in the worn container, used to switch on the "Wear" child of worn items.
    /// </summary>
    private Dictionary<ulong, GoodsInfoBase> m_dressDic;

    /// <summary>
    /// Static, so the last click outlives the panel; OnPreDestroy clears equipInfo but not
    /// clickObj.
    /// </summary>
    private static GameObject clickObj;
    private static EquipInfo equipInfo;

    public void SetCallBack(EquipInfoDel func, SelectType type, List<EquipInfo> equips)
    {
        this.func = func;
        Initialize(type, equips);
        StartCoroutine(UpdateAllIEnumerator(0));
    }

    void Awake()
    {
        offsetTrs = transform.FindChild("Anchor/Offset");
        tipsObj = offsetTrs.FindChild("Tips").gameObject;
        UIEventListener.Get(offsetTrs.FindChild("SelectBtn").gameObject).onClick = _go =>
        {
            if (func != null && equipInfo != null)
            {
                func(equipInfo);
            }
            Singleton<UIManager>.Instance.CloseScene(this);
        };

        UIEventListener.Get(offsetTrs.FindChild("CloseButton").gameObject).onClick = _go =>
        {
            Singleton<UIManager>.Instance.CloseScene(this);
        };
    }

    protected override void OnPreDestroy()
    {
        equipInfo = null;
        Singleton<UICommon.BaseTips>.Instance.CloseAllTips(UICommon.ItemType.Count);
    }
    private void Initialize(SelectType type, List<EquipInfo> equips)
    {
        GameObject itemPos = offsetTrs.FindChild("Panel/Item").gameObject;
        bool state = true;
        m_dressDic = Singleton<BackpackInfoManager>.Instance.GetBackpackInfoByType(ContainerType.Item_Location_Dress).m_goodsOfUid;
        switch (type)
        {
            case SelectType.All: equipList = Singleton<BackpackInfoManager>.Instance.GetEquipList(state); break;
            // Keeps only equipment that has an info entry with m_propType 4 or 2.
            case SelectType.ContainAddAttribute: equipList = Singleton<BackpackInfoManager>.Instance.GetEquipList(state); RemoveNoAddAtr(); break;
            case SelectType.OtherEquips: equipList = equips != null ? equips : new List<EquipInfo>(); break;
        }

        // The grid has at least 15 slots; rows = maxCount / 5, and the <= adds one more row.
        // Example: 15 items give 4 rows of 5, so 20 slots; 20 items give 5 rows, 25 slots.
        int maxCount = equipList.Count <= 15 ? 15 : equipList.Count;

        int index = 0;
        for (int i = 0, row = maxCount/ maxLine; i <= row; i++)
        {
            for (int j = 0; j < maxLine; j++)
            {
                GameObject pos = null;
                pos = ItemSet.SetItemBg(itemPos, -1, 0, 0);
                UIEventListener.Get(pos).onClick += OnClick_Cur;
                pos.name = index.ToString();
                pos.transform.localPosition = new Vector3(j * spacing, -i * spacing, 0);
                objList.Add(pos);
                index++;
            }
        }
    }

    private void RemoveNoAddAtr()
    {
        // Walks backwards so RemoveAt does not shift entries that are still unchecked.
        for (int i = equipList.Count - 1; i >= 0; i--)
        {
            if (!IsContainAddAtr(equipList[i].info))
            {
                equipList.RemoveAt(i);
            }
        }
    }

    private bool IsContainAddAtr(List<Goods.Info> info)
    {
        for (int i = 0; i < info.Count; i++)
        {
            if (info[i].m_propType == 4 || info[i].m_propType == 2)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Fills one slot per frame, waiting for the end of the frame between items.
    /// </summary>
    IEnumerator UpdateAllIEnumerator(int index)
    {
        for (int i = index; i < equipList.Count; i++)
        {
            AddItem(i);
            yield return new WaitForEndOfFrame();
        }
    }

    private void AddItem(int sortId)
    {
        EquipInfo equip = equipList[sortId];
        if (equip != null && objList[sortId] != null)
        {
            GameObject newObj = ItemSet.SetEquip(objList[sortId], equip);
            if (m_dressDic.ContainsKey(equip.m_uid) && newObj != null)
            {
                newObj.transform.FindChild("Wear").gameObject.SetActive(true);
            }
        }
    }

    private void OnClick_Cur(GameObject go)
    {
        // Only slots holding an item update equipInfo; clicking an empty slot moves the highlight
        // but keeps the previous choice for the select button.
        if (ItemManagement.GetItemTrs(go.transform) != null)
        {
            // The slot name is its index.
            int index = System.Convert.ToInt32(go.name);
            if (index < equipList.Count && equipList[index] != null)
            {
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(equipList[index], tipsObj);
                equipInfo = equipList[index];
            }
        }

        if (clickObj != null)
        {
            ItemManagement.GetSelectObj(clickObj.transform).SetActive(false);
        }

        ItemManagement.GetSelectObj(go.transform).SetActive(true);
        clickObj = go;
    }


}
