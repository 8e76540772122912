/*
 * Hosts the equipment tabs for refining, up-star and attribute replacement, creating each tab's
 * component the first time that tab is chosen. OpenByType must run first: it stores contentTrs,
 * wires the tab buttons, hides tabs whose menus are inactive and selects the requested tab. Server
 * results and backpack updates reach the replace and up-star components only if those tabs were
 * created; otherwise they are dropped. The goods-update subscription made in Awake is removed in
 * OnPreDestroy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Common;
using UICommon;
using Goods;

public class ImprovePanel : UIScene
{
    Transform offset;
    Transform contentTrs;
    GameObject m_closeBtn;
    GameObject m_helpBtn;
    GameObject m_equipRefiningPanel;
    GameObject m_equipReplacePanel;
    public EquipRefiningPanel equipRefining = null;
    EquipReplace equipReplace = null;
    EquipStartImpro equipStartImpro = null;
    void Awake()
    {
        offset = gameObject.transform.FindChild("Anchor/Offset");
        m_equipRefiningPanel = offset.FindChild("SwitchPackage/EquipmentRefining").gameObject;
        m_equipReplacePanel = offset.FindChild("SwitchPackage/ReplaceAttribute").gameObject;
        m_closeBtn = offset.FindChild("CloseButton").gameObject;
        m_helpBtn = offset.FindChild("HelpButton").gameObject;

        UIEventListener.Get(m_closeBtn).onClick += OnClick_Close;
        GetBroadcast();
    }
    
    void GetBroadcast()
    {
        Game.Sig.goods.slot_GoodsUpdateOne += OnGoodsUpdateOne;
    }

    protected override void OnPreDestroy()
    {
        // Closes any open item tips, then removes the subscription that GetBroadcast added, so the
        // signal stops calling into this panel.
        Singleton<BaseTips>.Instance.CloseAllTips(UICommon.ItemType.Count);
        Game.Sig.goods.slot_GoodsUpdateOne -= OnGoodsUpdateOne;
    }

    void SetName()
    {
        offset.FindChild("SwitchButton/GemAttribute/Name").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.Improve_0);// 宝石属性
        offset.FindChild("SwitchButton/ImproveEquip/Name").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.Improve_1);//设备升星
        offset.FindChild("SwitchButton/JewelryMaking/Name").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.Improve_2);//饰品打造
    }

    void OnClick_Close(GameObject go)
    {
        Singleton<UIManager>.Instance.CloseScene(this);
    }

    void OnGoodsUpdateOne(byte bagType, byte sortId)
    {
        // Only the backpack and the recharge backpack are handled. A slot holding something other
        // than equipment gives a null EquipInfo, which is still passed on.
        if (bagType == (byte)Goods.ContainerType.kBackpack || bagType == (byte)Goods.ContainerType.kReChargeBackpack)
        {
            GoodsInfoBase goodsInfoBase = Singleton<BackpackInfoManager>.Instance.GetGoodsByIndex((Goods.ContainerType)bagType, sortId);
            EquipInfo equipInfo = goodsInfoBase as EquipInfo;
            if(equipReplace != null)
            {
                equipReplace.UpDateEquipInfo(equipInfo);
            }
        }
    }

    public void RecastEquip(Network.Messages.GS2U_EquipRecastProp msg)
    {
        if (equipReplace != null)
        {
            equipReplace.RecastEquip(msg);
        }
    }

    public void EquipImproStart(Network.Messages.GS2U_EquipUpStarRes info)
    {
        if (equipStartImpro != null)
        {
            equipStartImpro.EquipImproStartRes(info);
        }
    }

    /// <summary>
    /// Type 0 selects refining, 1 up-star and 2 replacement. A tab hidden by its menu check is not
    /// selected, and any other type only wires the buttons.
    /// </summary>
    public void OpenByType(int type)
    {
        Transform switBtnTrs = offset.FindChild("SwitchButton");
        contentTrs = offset.FindChild("SwitchPackage");
        //装备强化
        GameObject equipmentRefining = switBtnTrs.FindChild("EquipmentRefining").gameObject;
        UIEventListener.Get(equipmentRefining).onClick = OnClick_EquipmentRefining;
        //替换属性
        GameObject replaceAttribute = switBtnTrs.FindChild("ReplaceAttribute").gameObject;
        // The replacement and up-star tabs are shown only when their main-menu entries are active;
        // the refining tab is always shown.
        replaceAttribute.gameObject.SetActive(MainMenuPanel.IsMenuActive(TMenuType.EquipReplace));
        UIEventListener.Get(replaceAttribute).onClick = OnClick_ReplaceAttribute;
        //装备打造
        GameObject improveEquip = switBtnTrs.FindChild("ImproveEquip").gameObject;
        improveEquip.SetActive(MainMenuPanel.IsMenuActive(TMenuType.EquipUpStar));
        UIEventListener.Get(improveEquip).onClick = OnClick_ImproveEquip;
        switch (type)
        {
            case 0://装备强化
                if (equipmentRefining.activeSelf)
                {
                    equipmentRefining.GetComponent<UIToggle>().SetValue(true);
                    // The toggle is set and the handler is called directly with null, since no
                    // button was clicked.
                    OnClick_EquipmentRefining(null);
                }
                break;
            case 1://装备打造
                if (improveEquip.activeSelf)
                {
                    improveEquip.GetComponent<UIToggle>().SetValue(true);
                    OnClick_ImproveEquip(null);
                }
                break;
            case 2://替换属性
                if (replaceAttribute.activeSelf)
                {
                    replaceAttribute.GetComponent<UIToggle>().SetValue(true);
                    OnClick_ReplaceAttribute(null);
                }
                break;
        }
    }

    void OnClick_EquipmentRefining(GameObject go)
    {
        // The component is required on the content object and started only once. Later clicks find
        // the field already set and do nothing here.
        if (equipRefining == null)
        {
            equipRefining = UnityUtils.RequireComponent<EquipRefiningPanel>(contentTrs.FindChild("EquipmentRefining").gameObject);
            if (equipRefining != null)
            {
                equipRefining.ComponentStart();
            }
        }
    }

    void OnClick_ImproveEquip(GameObject go)
    {
        if (equipStartImpro == null)
        {
            equipStartImpro = UnityUtils.RequireComponent<EquipStartImpro>(contentTrs.FindChild("ImproveEquip").gameObject);
            if (equipStartImpro != null)
            {
                equipStartImpro.ComponentStart();
            }
        }
    }

    void OnClick_ReplaceAttribute(GameObject go)
    {
        if (equipReplace == null)
        {
            equipReplace = UnityUtils.RequireComponent<EquipReplace>(contentTrs.FindChild("ReplaceAttribute").gameObject);
            if (equipReplace != null)
            {
                equipReplace.ComponentStart();
            }
        }
    }
}
