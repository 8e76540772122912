/*
 * Shows an upgrade preview for either a weapon's level or its skill's level, and sends the upgrade
 * request. Open finds or opens the scene and passes the data to SetPanelInfo, which picks
 * SetWeaponInfo or SetSkillInfo by type. Each of these looks up the next level, fills the labels,
 * fills the property rows or the description, and fills the cost slots through SetMaterial. When
 * no next level exists, the panel closes itself. SetMaterial stores the first short material in
 * materialNoEnoughId, and the improve button reads it: a nonzero id opens the item jump panel
 * instead of sending a request.
 */
using UnityEngine;
using System.Collections.Generic;
using Locale;
using Database;
using Common;
using UICommon;


/// <summary>
/// Description:神器技能升级面板
/// </summary>

public class WeaponUpPanel : UIScene
{
    /// <summary>
    /// None is never displayed, because Open refuses it; Skill takes the value 2.
    /// </summary>
    public enum WeaponUpType
    {
        None = 0,
        //神器升级
        Weapon = 1,
        //技能升级
        Skill,
    }

    /// <summary>
    /// Kept by SetPanelInfo so that UpdateInfo and the improve button reuse the last type and
    /// weapon.
    /// </summary>
    private WeaponUpType curType = WeaponUpType.None;
    private WeaponImproveManager.WeaponInfo curInfo = null;
    private UILabel m_titleLab;
    private UILabel m_nameLab;
    private UILabel m_beforValueLab;
    private UILabel m_afterValueLab;
    private UILabel m_descLab;
    private GameObject m_propsParent;
    private List<PropsInfo> propsList = new List<PropsInfo>();
    private Transform m_materialTrs;
    /// <summary>
    /// 0 means every cost is covered. Otherwise it holds the item id of the first material that is
    /// short. SetMaterial resets it each time the costs are redrawn.
    /// </summary>
    private int materialNoEnoughId = 0;
    /// <summary>
    /// Returns null and opens nothing when either argument is null or the type is None. An existing
    /// instance is reactivated and refilled instead of loading the prefab a second time.
    /// </summary>
    public static WeaponUpPanel Open(WeaponImproveManager.WeaponInfo info, ShenQi infoDb, WeaponUpType type)
    {
        if (info == null || infoDb == null || type == WeaponUpType.None)
            return null;
        WeaponUpPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<WeaponUpPanel>();
        if(panel == null)
            panel = Singleton<UIManager>.Instance.OpenScene<WeaponUpPanel>("UI/Panel/WeaponImprovePanel/WeaponUpPanel",true,true,true);
        else
            panel.gameObject.SetActive(true);
        panel.SetPanelInfo(info,infoDb,type);
        return panel;
    }

    /// <summary>
    /// Refreshes only an instance that already exists and never opens one. UpdateInfo ignores the
    /// data unless it is for the weapon shown.
    /// </summary>
    public static void Update(WeaponImproveManager.WeaponInfo info, ShenQi infoDb)
    {
        if (info == null || infoDb == null)
            return;
        WeaponUpPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<WeaponUpPanel>();
        if (panel != null)
            panel.UpdateInfo(info, infoDb);
    }

	private void Awake()
	{
        Transform ofsTrs = transform.FindChild("Anchor/Offset");
        //标题
        m_titleLab = ofsTrs.FindChild("Tittle").GetComponent<UILabel>();
        //等级信息
        m_nameLab = ofsTrs.FindChild("UpInfo/Name").GetComponent<UILabel>();
        m_beforValueLab = ofsTrs.FindChild("UpInfo/BeforLv").GetComponent<UILabel>();
        m_afterValueLab = ofsTrs.FindChild("UpInfo/AfterLv").GetComponent<UILabel>();
        //描述/属性列表
        Transform listTrs = ofsTrs.FindChild("List");
        m_descLab = listTrs.FindChild("Desc").GetComponent<UILabel>();
        Transform prosParentTrs = listTrs.FindChild("Props");
        m_propsParent = prosParentTrs.gameObject;
        // Collects the property rows named "0", "1", "2" and so on, stopping at the first missing
        // index. Children named "0", "1" and "3" therefore yield two rows.
        int index = 0;
        while (true)
        {
            Transform trs = prosParentTrs.FindChild(index.ToString());
            if (trs)
            {
                propsList.Add(new PropsInfo(trs));
            }
            else
            {
                break;
            }
            index++;
        }

        m_materialTrs = ofsTrs.FindChild("Material");
        //按钮
        UIEventListener.Get(ofsTrs.FindChild("ImproveBtn").gameObject).onClick = (GameObject _go) => 
        {
            if (curInfo != null)
            {
                // A recorded shortage sends the player to where the item can be obtained, and no
                // upgrade message is sent.
                if (materialNoEnoughId != 0)
                {
                    ItemJumpPanel.ItemJump(materialNoEnoughId, new UIPanelName[2] { UIPanelName.WeaponUpPanel, UIPanelName.WeaponImprovePanel});
                    return;
                }
                switch (curType)
                {
                    case WeaponUpType.Skill:  //技能升级
                        Network.Messages.U2GS_LevelUpGodWeaponSkill skillMsg = new Network.Messages.U2GS_LevelUpGodWeaponSkill();
                        skillMsg.m_weaponID = (byte)curInfo.id;
                        Network.Networker.Instance.SendMessage(skillMsg);
                        break;
                    case WeaponUpType.Weapon: //神器升级
                        Network.Messages.U2GS_LevelUpGodWeapon levelMsg = new Network.Messages.U2GS_LevelUpGodWeapon();
                        levelMsg.m_weaponID = (byte)curInfo.id;
                        Network.Networker.Instance.SendMessage(levelMsg);
                        break;
                }
            }
        };
        //关闭
        UIEventListener.Get(ofsTrs.FindChild("ButtonClose").gameObject).onClick = (GameObject _go) =>
        {
            Singleton<UIManager>.Instance.CloseScene(this);
        };
	}

    /// <summary>
    /// Sets the state before drawing, so a later refresh or click uses this type and weapon even
    /// when drawing stops early.
    /// </summary>
    private void SetPanelInfo(WeaponImproveManager.WeaponInfo info, ShenQi infoDb, WeaponUpType type)
    {
        this.curType = type;
        this.curInfo = info;
        switch (type)
        {
            case WeaponUpType.Skill:
                SetSkillInfo(info, infoDb);
                break;
            case WeaponUpType.Weapon:
                SetWeaponInfo(info, infoDb);
                break;
        }
    }

    //更新信息
    private void UpdateInfo(WeaponImproveManager.WeaponInfo info, ShenQi infoDb)
    {
        // Only data for the weapon currently shown redraws the panel, and the type already shown
        // is kept.
        if(curInfo != null && curInfo.id == info.id)
            SetPanelInfo(info, infoDb, curType);
    }

    //设置神器属性信息
    private void SetWeaponInfo(WeaponImproveManager.WeaponInfo info,ShenQi infoDb)
    {
        if (infoDb == null)
            return;
        //读取下一级的属性
        ShenQi nextData = ShenQi.GetByIdAndLevel(infoDb.id,infoDb.Level + 1);
        //已经达到满级了,关闭面板
        if(nextData == null)
        {
            Singleton<UIManager>.Instance.CloseScene(this);
            return;
        }
        //读取Attr
        TProperty[] curAttr = WeaponImproveManager.GetAttributeByCareer(infoDb, (Career)ItemCheck.GetCareer);
        TProperty[] nextAttr = WeaponImproveManager.GetAttributeByCareer(nextData, (Career)ItemCheck.GetCareer);
        if (curAttr == null || nextAttr == null)
            return;
        m_titleLab.text = TextManager.GetText_S(TextDef.WeaponUp_UpTitle);
        m_nameLab.text = infoDb.Name;
        m_beforValueLab.text = infoDb.Level.ToString();
        m_afterValueLab.text = nextData.Level.ToString();
        //属性
        SetProps(curAttr, nextAttr);
        //消耗
        SetMaterial(nextData.NeedItem,nextData.NeedMoney);
    }

    //读取技能属性信息
    private void SetSkillInfo(WeaponImproveManager.WeaponInfo info, ShenQi infoDb)
    {
        // The skill's level comes from info.skillLv, not from infoDb.Level, and a missing next
        // level also closes the panel.
        SkillUp nextInfo = SkillUp.GetByIdAndLevel(infoDb.SkillId,info.skillLv + 1);
        //判断是否为满级
        if(nextInfo == null)
        {
            Singleton<UIManager>.Instance.CloseScene(this);
            return;
        }
        SkillUp curInfo = SkillUp.GetByIdAndLevel(infoDb.SkillId,info.skillLv);
        Skill skillInfo = Skill.Get(infoDb.SkillId);
        if (curInfo == null || skillInfo == null)
            return;
        m_titleLab.text = TextManager.GetText_S(TextDef.WeaponUp_UpSkill);
        m_nameLab.text = skillInfo.SkillName;
        m_beforValueLab.text = curInfo.Level.ToString();
        m_afterValueLab.text = nextInfo.Level.ToString();
        //描述
        SetDesc(SkillPanelLogic.NewReplaceString(skillInfo.SkillInfo, skillInfo.SkillData, info.skillLv, info.skillLv + 1));
        //消耗
        SetMaterial(nextInfo.NeedItem, nextInfo.NeedMoney);
    }

    //显示描述
    private void SetDesc(string str)
    {
        m_descLab.text = str;
        m_descLab.enabled = true;
        // The description and the property rows share one area, so only one of them is visible at
        // a time.
        m_propsParent.SetActive(false);
    }

    //显示属性
    private void SetProps(TProperty[] curProps, TProperty[] nextProps)
    {
        if (curProps == null || nextProps == null)
            return;
        m_descLab.enabled = false;
        m_propsParent.SetActive(true);
        // Rows follow the order of nextProps, and the before value is looked up by id in curProps.
        // Example: if next has id 5 = 120 and current has id 5 = 100, the row shows 100 then 120.
        // A property that is new at the next level shows 0 before. Entries beyond the number of
        // rows are not shown.
        for (int index = 0; index < nextProps.Length; index++)
        {
            if (index < propsList.Count && propsList[index] != null)
            {
                float curValue = 0;
                for (int i = 0; i < curProps.Length; i++)
                {
                    if (curProps[i].id == nextProps[index].id)
                    {
                        curValue = curProps[i].value; 
                        break;
                    }    
                }
                propsList[index].SetInfo(nextProps[index],curValue);
            }

        }

        //去掉多余的部分
        for (int index = nextProps.Length; index < propsList.Count; index++)
        {
            if (propsList[index] != null)
                propsList[index].parent.SetActive(false);
        }
    }

    //消耗材料
    private void SetMaterial(Materialcost[] item, Materialcost[] money)
    {
        // count is shared by both passes, so money slots follow the item slots. For example, one
        // item and one money cost fill slots "0" and "1".
        int count = 0;
        materialNoEnoughId = 0;
        SetMaterial(m_materialTrs,item,ref count, false);
        SetMaterial(m_materialTrs, money, ref count, true);
        NeedHideMaterial(m_materialTrs, count);
    }

    private void SetMaterial(Transform trs, Materialcost[] materials, ref int count,bool isMoney)
    {
        if (materials == null)
            return;

        for (int index = 0; index < materials.Length; index++)
        {
            // The slot is chosen by count, not by index. count only advances when a slot is
            // filled, so a material without an item record leaves its slot free for the next one.
            Transform proTrs = trs.FindChild(count.ToString());
            if (proTrs != null)
            {
                Item itemDb = null;
                UILabel numLab = proTrs.FindChild("Num").GetComponent<UILabel>();
                if(isMoney)
                {
                    // A money cost's id is read as a WealthType and mapped to its item record for
                    // the icon. The label call gets the id negated, and a true return is treated
                    // as not enough.
                    itemDb = Item.Get(ItemSet.GetWealthyItemId((WealthType)materials[index].id));
                    if (UILabelTool.SetMaterial(numLab, -materials[index].id, materials[index].needNum))
                    {
                        // Only the first shortage is kept, so the jump targets the first short
                        // cost in item-then-money order.
                        if (materialNoEnoughId == 0 && itemDb != null)
                            materialNoEnoughId = itemDb.id;
                    }
                }
                else
                {
                    itemDb = Item.Get(materials[index].id);
                    if (UILabelTool.SetMaterial(numLab, materials[index].id, materials[index].needNum))
                    {
                        if (materialNoEnoughId == 0)
                            materialNoEnoughId = materials[index].id;
                    }
                }

                // A missing item record hides nothing and fills nothing. The shortage from the
                // item branch is still recorded in that case.
                if (itemDb != null)
                {
                    proTrs.gameObject.SetActive(true);
                    UISprite icon = proTrs.FindChild("Icon").GetComponent<UISprite>();
                    UIResourPath.SetAllIcon(ResourceType.Item, icon, itemDb.iconPath.ToString());
                    // The click handler captures this slot's item record, so each slot's tip shows
                    // its own item.
                    UIEventListener.Get(proTrs.gameObject).onClick = (GameObject _go) =>
                    {
                        Singleton<BaseTips>.Instance.TipsPanelShow(itemDb, _go);
                    };
                    count++;
                }
            }
        }
    }

    //去掉多余的部分
    private void NeedHideMaterial(Transform trs, int count)
    {
        // Only slots "0" and "1" are handled here. With count 1, slot "1" is hidden; with count 2
        // or more, nothing is hidden.
        for (int index = count; index < 2; index++)
        {
            Transform proTrs = trs.FindChild(index.ToString());
            if (proTrs != null)
                proTrs.gameObject.SetActive(false);
        }
    }
    //取额属性信息
    class PropsInfo
    {
        public GameObject parent;
        public UILabel nameLab;
        public UILabel beforValueLab;
        public UILabel afterValueLab;
        public PropsInfo(Transform trs)
        {
            parent = trs.gameObject;
            nameLab = trs.FindChild("Name").GetComponent<UILabel>();
            beforValueLab = trs.FindChild("BeforeValue").GetComponent<UILabel>();
            afterValueLab = trs.FindChild("AfterValue").GetComponent<UILabel>();
        }
        /// <summary>
        /// The row becomes visible even when no BattlePropInfo is found, and its labels then keep
        /// their old text. Both values are formatted by the same display rule and calcType.
        /// </summary>
        public void SetInfo(TProperty info,float beforValue)
        {
            if (info == null)
                return;
            parent.SetActive(true);
            BattlePropInfo attrInfo = BattlePropInfo.Get(info.id);
            if (attrInfo != null)
            {
                nameLab.text = attrInfo.desc;
                beforValueLab.text = UIData.GetAttributrInfo(attrInfo.display, beforValue, info.calcType);
                afterValueLab.text = UIData.GetAttributrInfo(attrInfo.display, info.value, info.calcType);
            }
        }
    }
}
