/*
 * A reward preview panel for the trial. Awake collects six slots named Item_0 to Item_5 and fills
 * them from the "shilianjiangli" global setup, one table row per slot. Each row's column 2 gives
 * an item ID; IDs below 30000 become a GoodGrid attached to the slot, and any other ID leaves the
 * slot empty. The close button closes the scene.
 */
using UnityEngine;
using System.Collections.Generic;
using Locale;
using Common;
using Database;

/// <summary>
/// 勇者试炼奖励面板
/// </summary>
public class WarriorTrialRewardPanel : UIScene
{
    /// <summary>
    /// 关闭按钮
    /// </summary>
    private GameObject m_ButtonClose;

    /// <summary>
    /// 奖励物品列表
    /// </summary>
    private List<GameObject> m_itemList = new List<GameObject>();

    /// <summary>
    /// Number of slot objects Awake looks up, so it also caps how many rewards can be shown.
    /// </summary>
    private int itemLen = 6;

    /// <summary>
    /// Reuses an existing instance when there is one and only reactivates it.
    /// </summary>
    public static WarriorTrialRewardPanel Open()
    {
        WarriorTrialRewardPanel dialog = Singleton<UIManager>.Instance.FindUISceneByType<WarriorTrialRewardPanel>();
        if (null == dialog)
        {
            dialog = Singleton<UIManager>.Instance.OpenScene<WarriorTrialRewardPanel>("UI/Panel/BraveTrialsPanel/WarriorTrialRewardPanel", true, true, true);
        }
        else
        {
            dialog.gameObject.SetActive(true);
        }
        return dialog;
    }

    private void Awake()
    {
        m_ButtonClose = transform.FindChild("Anchor/Offset/ButtonClose").gameObject;
        UIEventListener.Get(m_ButtonClose).onClick = btnCloseThisHandler;

        string strTemp;

        for (int i = 0; i < itemLen; i++)
        {
            strTemp = "Anchor/Offset/NormalMode/Tips/Item_" + i;
            m_itemList.Add(transform.FindChild(strTemp).gameObject);
        }

        SetItemList();
    }

    /// <summary>
    /// 设置奖励物品
    /// </summary>
    private void SetItemList()
    {
        GlobalSetup setting = GlobalSetup.Get("shilianjiangli");
        if (null != setting)
        {
            for (int i = 0; i < setting.setpara.GetArrayCount() && i < m_itemList.Count; i++)
            {
                DataTable row = setting.setpara.GetValue(i).ToTable();
                if (null == row) continue;

                int itemID = row.GetValue(2).ToInteger();

                Transform parentTrans = m_itemList[i].transform;
                Item item = null;
                GoodGrid grid = null;

                // Only IDs below 30000 are looked up in the Item table; for example 25000 is
                // looked up, while 30000 gets no grid and its slot stays empty.
                bool isItem = itemID < 30000;
                if (isItem) item = Database.Item.Get(itemID);

                if (isItem && item != null) grid = GoodGrid.Create(item, 1);
                if (null == grid) continue;
                //设置名字
                grid.gameObject.name = itemID.ToString();

                UISprite iconUI = grid.transform.Find("Icon").GetComponent<UISprite>();
                // The icon depth of 3 over the background's 2 keeps the icon drawn above it.
                iconUI.depth = 3;
                Transform itemBg = grid.transform.Find("BG");
                UISprite itemBgUI = itemBg.GetComponent<UISprite>();
                itemBgUI.depth = 2;

                Transform itemTrans = grid.transform;
                // Reparenting and resetting the local transform centres the grid in its slot;
                // copying the layer puts it under the same camera as the slot.
                itemTrans.parent = parentTrans;
                itemTrans.localPosition = Vector3.zero;
                itemTrans.localRotation = Quaternion.identity;
                itemTrans.localScale = Vector3.one;
                grid.gameObject.layer = parentTrans.gameObject.layer;
            }
        }
    }

    private void btnCloseThisHandler(GameObject go)
    {
        Singleton<UIManager>.Instance.CloseScene(this, true);
    }

    /// <summary>
    /// Clears only the list of references; the slot objects themselves belong to the panel's
    /// hierarchy.
    /// </summary>
    protected override void OnPreDestroy()
    {
        m_itemList.Clear();
        m_itemList = null;
    }
}
