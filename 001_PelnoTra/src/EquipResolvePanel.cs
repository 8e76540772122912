/*
 * Drives the equipment breakdown screen: shows essence totals and the cost of the current
 * selection, and turns button clicks into requests. ComponentStart caches labels, links itself to
 * the EquipResolveItem grid and subscribes to goods deletion, so it has to run before the setter
 * methods. DestroyBroadcast undoes the subscription. Resolving sends the selected uids to the
 * server, asking for confirmation first when the selection holds high-quality pieces. Deleted
 * goods are then removed from the grid through OnGoodsUpdateOne.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Locale;
using Goods;
using UICommon;

public class EquipResolvePanel : UIScene {
    private UILabel m_purpleEssence; //紫色精华
    private UILabel m_goldenEssence; //金色精华
    
    private GameObject m_resolveBtn; //分解
    private GameObject m_infoBtn;    //信息
    private UILabel m_needMoney;

    private EquipResolveItem equipResolveItem;

    /// <summary>
    /// Value the next SelectAll click applies; starts true, so the first click selects everything
    /// and the next clears it.
    /// </summary>
    private bool isSelectAll = true;

    public void ComponentStart() {
        m_purpleEssence = transform.FindChild("Material/Purple").GetComponent<UILabel>();
        m_goldenEssence = transform.FindChild("Material/Gold").GetComponent<UILabel>();
        m_resolveBtn = transform.FindChild("ResolveBtn").gameObject;
        m_infoBtn = transform.FindChild("InfoBtn").gameObject;
        m_needMoney = transform.FindChild("NeedMoney").GetComponent<UILabel>();

        equipResolveItem = transform.FindChild("EquipPanel/Item").GetComponent<EquipResolveItem>();
        if (equipResolveItem != null) {
            // Gives the grid the panel it reports cost changes to.
            equipResolveItem.equipResolvePanel = this;
        }

        if (m_infoBtn != null && m_resolveBtn != null) {
            UIEventListener.Get(m_resolveBtn).onClick += OnClick_Resolve;
            UIEventListener.Get(m_infoBtn).onClick += OnClick_Info;
        }
        
        // Assignment rather than += replaces any handler set earlier on that button.
        UIEventListener.Get(transform.FindChild("SelectAll").gameObject).onClick = (_go) => {
            if (equipResolveItem != null) {
                equipResolveItem.SelectAll(isSelectAll);
                isSelectAll = !isSelectAll;
            }
        };
        Game.Sig.goods.slot_GoodsDelete += OnGoodsUpdateOne;
        // Starts the cost label at 0 until something is selected.
        ChangeNeedMoney(0);
    }

    private void SetName() {
        transform.FindChild("Title").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.UpgradePanel_Txt6);
        transform.FindChild("ResolveBtn/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.PetModePanel_Txt19);
        transform.FindChild("InfoBtn/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.EquipResolvePanel_Txt2);
        transform.FindChild("NeedMoney/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.EquipResolvePanel_Txt3);
    }

    public void ChangeNeedMoney(int value) {
        m_needMoney.text = value.ToString();
    }

    public void SetPurpleEssence(uint value) {
        m_purpleEssence.text = value.ToString();
    }

    public void SetGoldEssence(uint value) {
        m_goldenEssence.text = value.ToString();
    }

    public void WealthInitialize(uint gold, uint purple) {
        m_goldenEssence.text = gold.ToString();
        m_purpleEssence.text = purple.ToString();
    }

    public void DestroyBroadcast() {
        Game.Sig.goods.slot_GoodsDelete -= OnGoodsUpdateOne;
    }

    private void OnClick_Resolve(GameObject go) {
        var equipList = equipResolveItem.mresolveEquip;
        if (equipList == null || equipList.Count == 0) {
            return;
        }
        // The highest quality among the selected pieces decides whether a confirmation is shown.
        int qaulity =0;
        List<ulong> resolveUid = new List<ulong>();
        for (int i = 0; i < equipList.Count; i++) {
            resolveUid.Add(equipList[i].m_uid);
            if (equipList[i].m_quality > qaulity) {
                qaulity = equipList[i].m_quality;
            }
        }

        // Captures the uid list built at click time, so later selection changes do not alter a
        // request waiting on the dialog.
        System.Action sendMsg = () => {
            var msg = new Network.Messages.U2GS_EquipResolve();
            msg.m_equipUIDs = resolveUid;
            Network.Networker.Instance.SendMessage(msg);
        };

        // Quality 4 and above asks first, with one text for 4 and another for anything higher. For
        // qualities 2, 4 and 5 the maximum is 5, so the second text is shown, formatted with that
        // quality's colour. Lower selections are sent at once.
        if (qaulity >= 4) {
            string text = TextManager.GetText_S(qaulity == 4 ? TextDef.PowerUp_Txt5 : TextDef.PowerUp_Txt10);
            ButtonInformation confirmBtn = new ButtonInformation();
            ButtonInformation cancelBtn = new ButtonInformation();
            confirmBtn.buttonName = TextManager.GetText_S(TextDef.GroupManage_txt3);
            confirmBtn.buttonFunc = delegate {
                sendMsg();
            };
            cancelBtn.buttonName = TextManager.Instance.GetTextCancel();
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, string.Format(text, GoodsValue.GetRGBColor(qaulity)),
                confirmBtn, cancelBtn);
        } else 
        sendMsg();
    }

    /// <summary>
    /// Deleted goods are removed from the grid and from the selection by uid.
    /// </summary>
    void OnGoodsUpdateOne(UInt64 uid) {
        equipResolveItem.UpdateOne(uid);
    }

    private void OnClick_Info(GameObject go) {
        // ClickEquip is null when nothing or an empty slot was clicked; that value is passed on as
        // is.
        Singleton<BaseTips>.Instance.TipsPanelShow(equipResolveItem.ClickEquip as GoodsInfoBase, equipResolveItem.ClickObj);
    }
}
