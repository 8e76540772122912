/*
 * Drives the refining screen for one equipment part at a time, chosen by currentType, which is
 * both a RefineryType value and the index of the worn-equipment slot. ComponentStart caches child
 * widgets by path, hooks the click handlers and builds the per-level and total bonus lists.
 * UpdatePanel reads the part's level from EquipRefiningManager, takes the material cost from the
 * next level's EquipIntensify row, fills the labels, rebuilds the stat comparison rows and
 * refreshes the bonus lists and part levels. The refine button sends U2GS_EquipRefine with the
 * part type, or opens the material source jump when material is short; the manager calls
 * UpdatePanel again once a result arrives. Rows are made by writing text into a hidden template
 * and then cloning it, so labels must be set before each clone.
 */
using System.Collections.Generic;
using Common;
using Database;
using Goods;
using Locale;
using Network;
using Network.Messages;
using UnityEngine;
using UICommon;

public class EquipRefiningPanel : UIScene
{
    private const int maxAttributeNum = 10;
    private const int nameWidth = 72;
    private const int chineseWidth = 18;

    
    private int currentLevel = 0;
    /// <summary>
    /// Selected part; starts at 0 and changes only through OnClick_Part.
    /// </summary>
    private int currentType = 0;
    private int materialId = 0;
    private int materialCost = 0;
    private int goldCost = 0;
    private bool bMaxLevel = false;

    /// <summary>
    /// Icon object that ItemSet.SetEquip attaches for the worn item; it is destroyed on each
    /// UpdatePanel before a new one is made.
    /// </summary>
    private GameObject itemObj;

    private Transform equipImprove;
    
    private Goods.EquipInfo m_equipInfo;
    private GameObject m_selectItem;
    private GameObject m_improveBtn;
    private bool improveLvMax = true;

    private UILabel m_gold;
    private UILabel m_bindGold;
    private UILabel m_goldCost;
    private bool goldEnough = true;
    private GameObject m_materialOneObj;
    private UISprite m_materialOneIcon;
    private UILabel m_materialOneNum;

    private Transform m_top;
    /// <summary>
    /// Material id to jump to when material is short, or 0 when the refine request may be sent.
    /// </summary>
    private int materialNoEnoughId = 0;
    private  UISprite m_currentIcon;
    private  UILabel m_currentName;
    private  UILabel m_currentLevel;
    private  UILabel m_nextLevel;

    private GameObject m_allBonusTemplate;
    private UILabel m_allBonusItemIndex;
    private GameObject m_allBonusGrid;
    private GameObject m_allBonusGridTotal;
    private GameObject m_partsGrid;

    private UILabel m_propertyBeforeValue;
    private UILabel m_propertyAfterValue;
    private UILabel m_propertyName;

    private UILabel m_allBonusLab;
    private UILabel m_allBonusTotalLab;

    private GameObject m_propertyItem;
    private Transform m_property;
    private UIScrollView m_scrollView;
    private UIScrollView m_propertyView;
    private UIScrollView m_allBonusGridScro;
    private UIGrid m_propertyGrid;

    /// <summary>
    /// Must run before any other method here, since every widget field is assigned in this method.
    /// </summary>
    public void ComponentStart()
    {
        equipImprove = gameObject.transform;
        m_improveBtn = equipImprove.FindChild("ImproveBtn").gameObject;
        equipImprove.Find("ImproveBtn/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.Refining_Refin);

        m_gold = equipImprove.FindChild("Money/Gold/Label").GetComponent<UILabel>();
        m_bindGold = equipImprove.FindChild("Money/BindGold/Label").GetComponent<UILabel>();
        m_scrollView = equipImprove.FindChild("Parts/ScrollView").GetComponent<UIScrollView>();
        Transform cost = equipImprove.FindChild("Cost");
        m_goldCost = cost.FindChild("Money/Num").GetComponent<UILabel>();
        m_materialOneObj = cost.FindChild("MaterialOne").gameObject;
        m_materialOneIcon = cost.FindChild("MaterialOne/Icon").GetComponent<UISprite>();
        m_materialOneNum = cost.FindChild("MaterialOne/Num").GetComponent<UILabel>();

        Transform improveInfo = equipImprove.FindChild("ImproveInfo");
        m_currentIcon = improveInfo.FindChild("Top/Icon").GetComponent<UISprite>();
        m_currentName = improveInfo.FindChild("Top/Name").GetComponent<UILabel>();
        m_currentLevel = improveInfo.FindChild("Top/CurrentLevel").GetComponent<UILabel>();
        m_nextLevel = improveInfo.FindChild("Top/NextLevel").GetComponent<UILabel>();

        m_propertyView = improveInfo.FindChild("PropertyInfo/Panel").GetComponent<UIScrollView>();
        m_propertyItem = improveInfo.FindChild("PropertyInfo/Panel/Template").gameObject;
        m_propertyBeforeValue = improveInfo.FindChild("PropertyInfo/Panel/Template/BeforeValue").GetComponent<UILabel>();
        m_propertyAfterValue = improveInfo.FindChild("PropertyInfo/Panel/Template/AfterValue").GetComponent<UILabel>();
        m_propertyName = improveInfo.FindChild("PropertyInfo/Panel/Template/Name").GetComponent<UILabel>();
        m_property = improveInfo.FindChild("PropertyInfo/Panel/Grid");
        m_propertyGrid = m_property.GetComponent<UIGrid>();
        m_allBonusLab = equipImprove.FindChild("AllBonus/Title/Label").GetComponent<UILabel>();
        m_allBonusTotalLab = equipImprove.FindChild("AllBonus/Title/AllLabel").GetComponent<UILabel>();
        m_allBonusGrid = equipImprove.FindChild("AllBonus/Panel/Grid").gameObject;
        m_allBonusGridTotal = equipImprove.FindChild("AllBonus/Panel/GridTwo").gameObject;
        m_allBonusTemplate = equipImprove.FindChild("AllBonus/Panel/Template").gameObject;
        m_allBonusItemIndex = equipImprove.FindChild("AllBonus/Panel/Template/Index").GetComponent<UILabel>();

        m_partsGrid = equipImprove.FindChild("Parts/ScrollView/Grid").gameObject;
        
        UIEventListener.Get(m_currentIcon.gameObject).onClick += OnClick_Icon;
        UIEventListener.Get(m_improveBtn).onClick += OnClick_Improve;
        UIEventListener.Get(m_materialOneObj).onClick += OnClick_Material;

        for(int i = 0; i < (int)RefineryType.Max ; ++i)
        {
            // Part buttons are children named 0 to RefineryType.Max - 1, and OnClick_Part parses
            // that name back into the part type.
            UIEventListener.Get(equipImprove.FindChild(string.Format("Parts/ScrollView/Grid/{0}", i)).gameObject).onClick += OnClick_Part;
        }

        UIEventListener.Get(equipImprove.FindChild("Parts/ArrowUp").gameObject).onClick += OnClick_Up;
        UIEventListener.Get(equipImprove.FindChild("Parts/ArrowDown").gameObject).onClick += OnClick_Down;

        UIEventListener.Get(m_allBonusLab.gameObject).onClick = (_go) =>
        {
            ChangeShowBonusInfo(false);
        };
        UIEventListener.Get(m_allBonusTotalLab.gameObject).onClick = (_go) =>
        {
            ChangeShowBonusInfo(true);
        };


        // The first call fills the empty bonus grid with one row per level; UpdatePanel calls it
        // again through UpdateProperty, and that call updates the existing rows found by name.
        UpdateAllBonusInfo();
        UpdatePanel();

        // The templates are hidden by zero scale rather than deactivation; clones are activated
        // explicitly when they are added.
        m_propertyItem.transform.localScale = Vector3.zero;
        m_allBonusTemplate.transform.localScale = Vector3.zero;
        // Assigned here, after the first updates, because ChangeShowBonusInfo and the tab click
        // handlers use it to reset the scroll position.
        m_allBonusGridScro = equipImprove.FindChild("AllBonus/Panel").GetComponent<UIScrollView>();
        m_allBonusGridScro.ResetPosition();

        // The total bonus tab is shown first.
        ChangeShowBonusInfo(true);
    }

    #region 按钮回调
    private void OnClick_Up(GameObject go)
    {
        // Moves the parts list by 90 units, then clamps it so it cannot scroll past its content.
        m_scrollView.MoveRelative(new Vector3(0, -90, 0));
        m_scrollView.RestrictWithinBounds(true);
    }

    private void OnClick_Down(GameObject go)
    {
        m_scrollView.MoveRelative(new Vector3(0, 90, 0));
        m_scrollView.RestrictWithinBounds(true);
    }

    private void OnClick_Icon(GameObject go)
    {
        // The part type doubles as the worn-equipment slot index, so the tip shows the item worn
        // in the selected part's slot.
        GoodsInfoBase infoBase = Singleton<BackpackInfoManager>.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, (byte)currentType);
        Singleton<BaseTips>.Instance.TipsPanelShow(infoBase as EquipInfo, gameObject);
    }

    private void OnClick_Part(GameObject go)
    {
        int newType = -1;
        // A name that does not parse is ignored, and picking the already selected part does not
        // redraw.
        if (int.TryParse(go.name, out newType) )
        {
            if (currentType != newType)
            {
                currentType = newType;
                UpdatePanel();
            }
        }
    }

    private void OnClick_Improve(GameObject go)
    {
        if (materialNoEnoughId == 0)
        {
            // The request carries only the part type; the new level arrives later through
            // EquipRefiningManager.OnRefiningResult.
            U2GS_EquipRefine msg = new U2GS_EquipRefine();
            msg.m_type = (byte)currentType;
            Networker.Instance.SendMessage(msg);
        }
        else
        {
            //材料不够
            ItemJumpPanel.ItemJump(materialNoEnoughId, new UIPanelName[] { UIPanelName.ImprovePanel});
        }
    }

    private void OnClick_Material(GameObject go)
    {
        Singleton<BaseTips>.Instance.TipsPanelShow(materialId, go, false);
    }
    #endregion

    #region 功能代码

    /// <summary>
    /// Called from ComponentStart, from OnClick_Part and by EquipRefiningManager after each
    /// refining result.
    /// </summary>
    public void UpdatePanel()
    {

        if(itemObj != null)
        {
            UnityEngine.Object.DestroyImmediate(itemObj);
        }

        currentLevel = Singleton<EquipRefiningManager>.Instance.GetLevelByType(currentType);
        // The part is at maximum when its level equals the count of EquipIntensify keys; example:
        // 20 keys and level 20 gives MAX labels and no cost.
        bMaxLevel = Singleton<EquipRefiningManager>.Instance.maxLevel == currentLevel;
        int nextLevel = currentLevel + 1;

        if (!bMaxLevel)
        {
            // The cost of reaching the next level is stored on that level's row; if the row is
            // missing, materialId and materialCost keep their previous values.
            EquipIntensify nextLevelEntity = EquipIntensify.Get(nextLevel);
            if (nextLevelEntity != null)
            {
                int career =  PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);

                if (nextLevelEntity.materialcost != null)
                {
                    // Only the first material in the row is shown and checked.
                    materialId = nextLevelEntity.materialcost[0].id;
                    materialCost = nextLevelEntity.materialcost[0].needNum;
                }
                goldCost = 0;
            }
        }
        else
        {
            materialId = 0;
            materialCost = 0;
            goldCost = 0; //阶数最高的时候， 是0
        }

        // 0 when UILabelTool.SetMaterial returns false, otherwise materialId; OnClick_Improve
        // sends the request only when this is 0.
        materialNoEnoughId = !UILabelTool.SetMaterial(m_materialOneNum, materialId, materialCost) ?0:materialId;

        itemObj = ItemSet.SetEquip(m_currentIcon.gameObject, Singleton<BackpackInfoManager>.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, (byte)currentType) as EquipInfo, false, false);
        UIResourPath.SetAllIcon(ResourceType.Public, m_currentIcon, "equipback_" + currentType);
        m_goldCost.text = goldCost.ToString();
        // Both balances are cast to ulong and summed before being compared with goldCost.
        ulong curGold = (ulong)PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold);
        ulong curBindGold = (ulong)PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BindGold);

        goldEnough = (curGold + curBindGold) >= (ulong)goldCost;

        m_goldCost.color = !goldEnough ? Color.red : Color.white;
     

        m_currentLevel.text = !bMaxLevel ?string.Format(TextManager.GetText_S(TextDef.Refining_Level), currentLevel) : "MAX";
        m_nextLevel.text = !bMaxLevel ? string.Format(TextManager.GetText_S(TextDef.Refining_Level), nextLevel) : "MAX";
        m_currentName.text = Singleton<EquipRefiningManager>.Instance.GetImproveNamebyType(currentType);
        Database.EquipIntensify eqinten;
        // At maximum level materialId is 0, so the icon falls back to the current level's first
        // material; this runs after materialNoEnoughId is set, so it affects only the icon and the
        // material tip.
        if (materialId == 0)
        {
            eqinten = Database.EquipIntensify.Get(currentLevel);
            if (eqinten != null)
            {
                materialId = eqinten.materialcost[0].id;
            }
        }

        Database.Item imteminfo = Database.Item.Get(materialId);
        if (imteminfo != null)
        {
            UIResourPath.SetAllIcon(ResourceType.Item, m_materialOneIcon, imteminfo.iconPath.ToString());
        }
        UpdateProperty();

        RefreshPartsLevel();
    }

    private void UpdateProperty()
    {
        // Old rows must be removed before AddExtraPropertyItems clones new ones into the same
        // grid.
        RemoveAllChildren(m_property);
        AddExtraPropertyItems();
        m_propertyGrid.Reposition();
        m_propertyView.ResetPosition();
        UpdateAllBonusInfo();
    }
    private void RemoveAllChildren(Transform trans)
    {
        // Destroy takes effect at the end of the frame, so each child is also deactivated to hide
        // it at once; iterating from the end keeps the indexes of children not yet reached
        // unchanged.
        for (int i = trans.childCount - 1; i >= 0; --i)
        {
            trans.GetChild(i).gameObject.SetActive(false);
            UnityEngine.Object.Destroy(trans.GetChild(i).gameObject);
        }
    }

    private void AddExtraPropertyItems()
    {
        int career = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);
        TProperty[] extraPropsBefore = Singleton<EquipRefiningManager>.Instance.GetBonusInfoByType(currentLevel, career, currentType);
        TProperty[] extraPropsAfter = Singleton<EquipRefiningManager>.Instance.GetBonusInfoByType(currentLevel + 1, career, currentType);

        // At maximum level each current stat gets one row whose after value reads MAX.
        if(bMaxLevel)
        { 
            if(extraPropsBefore != null)
            {
                for (int i = 0; i < extraPropsBefore.Length; i++)
                {
                    BattlePropInfo ifobase = BattlePropInfo.Get(extraPropsBefore[i].id);
                    SetLabel(m_propertyBeforeValue, extraPropsBefore[i].value, ifobase.display);

                    m_propertyAfterValue.text = "MAX";
                    if (ifobase != null)
                    {
                        m_propertyName.text = ifobase.desc + "+";
                    }
                    // The clone copies the template's labels as just set, so each row keeps the
                    // text written in this pass.
                    GameObject go = NGUITools.AddChild(m_property.gameObject, m_propertyItem);
                    go.SetActive(true);
                }
            }
        }
        else
        {
            if (extraPropsAfter == null)
            {
                return;
            }
          
            // Stats missing from the current level show as 0 before.
            for (int i = 0; i < extraPropsAfter.Length; i++)
            {
                BattlePropInfo infoBase = BattlePropInfo.Get(extraPropsAfter[i].id);
                float vaule = 0f;
                if(extraPropsBefore != null)
                {
                    // Written first as 0 and overwritten only if the current level has the same
                    // stat id.
                    SetLabel(m_propertyBeforeValue, 0, infoBase.display);
                    for(int j = 0; j < extraPropsBefore.Length; j++)
                    {
                        if(extraPropsBefore[j].id == extraPropsAfter[i].id)
                        {
                            vaule = extraPropsBefore[j].value;
                             SetLabel(m_propertyBeforeValue, vaule, infoBase.display);
                            break;
                        }
                    }
                }
                else
                {
                    SetLabel(m_propertyBeforeValue, 0, infoBase.display);
                }
                vaule = extraPropsAfter[i].value;
                SetLabel(m_propertyAfterValue, vaule, infoBase.display);
                if (infoBase != null)
                {
                    m_propertyName.text = infoBase.desc + "+";
                }

                GameObject go = NGUITools.AddChild(m_property.gameObject, m_propertyItem);
                go.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Formats the value by the stat's display type; passing a null label only returns the text,
    /// which the bonus builders use.
    /// </summary>
    private string SetLabel(UILabel label, float value, int type)
    {
        string str = UIData.GetAttributrInfo(type, value);
        if(label != null)
        {
            label.text = str;
        }

        return str;
    }

    private void RefreshPartsLevel()
    {
        for (int i = 0; i < (int)RefineryType.Max; i++)
        {
            // Each part child is found by its index name, as in ComponentStart.
            GameObject obj = m_partsGrid.transform.FindChild(string.Format("{0}", i)).gameObject;
            UILabel levelLabel = obj.transform.FindChild("Level").gameObject.GetComponent<UILabel>();
            int lvMax = Singleton<EquipRefiningManager>.Instance.maxLevel;
            int lvCurEquip = Singleton<EquipRefiningManager>.Instance.GetLevelByType(i);
            bool maxShow = (lvMax == lvCurEquip);
            levelLabel.text = !maxShow ?string.Format(TextManager.GetText_S(TextDef.Refining_Level),
                Singleton<EquipRefiningManager>.Instance.GetLevelByType(i)):"MAX";
                
            // Only the selected part shows its selection flag.
            obj.transform.FindChild("SelectFlag").gameObject.SetActive(i == currentType);
        }
    }

    private void UpdateAllBonusInfo()
    {
        // An empty grid means the rows have not been made yet; later calls find each row by the
        // level name UpdateBonusProperty gave it.
        bool init = m_allBonusGrid.transform.childCount == 0;       
        
        PelnoTra.RolePropertyComponent c = PelnoTra.LPersistentData.props;

        // Career falls back to 0 when role properties are absent.
        int career = c != null ? c.GetBaseProp<int>(RolebaseAttribute.Career) :0;
        int lowestLevel = Singleton<EquipRefiningManager>.Instance.GetLowestLevel();
        float posy = 0f;
        List<TProperty> bonusLevelInfo = new List<TProperty>();

        List<int> keyList  = EquipIntensify.GetKeys();
        if(keyList != null)
        {
            for(int i = 0; i < keyList.Count; ++i)
            {
                int level = keyList[i];
                string str = GetBonusProperty(level, career, bonusLevelInfo, lowestLevel);

                // Levels with no displayable All bonus get no row.
                if(string.IsNullOrEmpty(str))
                {
                    continue;
                }

                if(init)
                {
                    // Reached levels, those at or below the lowest level of all parts, are green
                    // and the rest grey.
                    UpdateBonusProperty(AddBonusProperty(), level, str, level <= lowestLevel ? Color.green : Color.grey, false, ref posy);
                }
                else
                {
                    Transform trans = m_allBonusGrid.transform.FindChild(level.ToString()); 
                    UpdateBonusProperty(trans.gameObject, level, str, level <= lowestLevel ? Color.green : Color.grey, false, ref posy);
                }
            }
        }

        // The total panel is laid out from the top again, separate from the per-level rows.
        posy = 0f;
        System.Text.StringBuilder sb = Common.StringUtils.newStringBuilder;
        // Holds the sum of every All bonus stat over the reached levels, filled by
        // GetBonusProperty.
        for (int i = 0; i < bonusLevelInfo.Count; ++i)
        {
            BattlePropInfo propinfo = BattlePropInfo.Get(bonusLevelInfo[i].id);
            if(propinfo != null)
            {
                sb.Append(propinfo.desc);
                sb.AppendLine(SetLabel(null, bonusLevelInfo[i].value, propinfo.display));
            }
        }

        GameObject goTotal = null;
        if(m_allBonusGridTotal.transform.childCount > 0)
        {
            goTotal = m_allBonusGridTotal.transform.GetChild(0).gameObject;
        }
        else
        {
            m_allBonusItemIndex.text = string.Empty;
            // The index label is cleared before cloning so the total row shows no number.
            goTotal = NGUITools.AddChild(m_allBonusGridTotal, m_allBonusTemplate); 
        }
        UpdateBonusProperty(goTotal, lowestLevel, sb.ToString(), Color.green, true, ref posy);
    }

    /// <summary>
    /// Lists every All bonus stat for this level as text, and adds its values into the running
    /// totals only when this level is reached; example: attack 10 at level 1 and 15 at level 2 with
    /// lowest level 2 gives a total of attack 25.
    /// </summary>
    private string GetBonusProperty( int level, int career, List<TProperty> property, int lowesLevel)
    {
        System.Text.StringBuilder sb = Common.StringUtils.newStringBuilder;
        
        TProperty[] allExtra = Singleton<EquipRefiningManager>.Instance.GetBonusInfoByType(level, career, (int)RefineryType.All);
        if(allExtra != null)
        {            
            for(int i = 0; i < allExtra.Length; ++i)
            {
                BattlePropInfo ifobase = BattlePropInfo.Get(allExtra[i].id);
                 
                if(ifobase != null)
                {
                    sb.Append(ifobase.desc);
                    sb.AppendLine(SetLabel(null, allExtra[i].value, ifobase.display));
                }
                // Text is built for every level, but totals include only reached levels.
                if(level > lowesLevel)
                {
                    continue;
                }
                TProperty p = property.Find((TProperty t) => { return t.id == allExtra[i].id; });
                // The first reached level with a stat adds a new total entry; later levels add to
                // its value.
                if(p == null)
                {
                    p = new TProperty();
                    p.id = allExtra[i].id;
                    p.value = allExtra[i].value;
                    property.Add(p);
                }
                else
                {                    
                    p.value += allExtra[i].value;
                }
            }
        }

        return sb.ToString();
    }

    private void UpdateBonusProperty(GameObject go, int level, string text, Color color, bool isAll, ref float posy)
    {
        // Each row is placed at the running height, then the height grows by its header and text
        // labels so the next row sits below.
        go.transform.localPosition = new Vector3(0, -posy, 0);
        UILabel lb = go.transform.FindChild("Level").GetComponent<UILabel>();
        if(isAll)
        {
            // The total row's header is moved 20 units left.
            lb.transform.localPosition = new Vector3(-20, 0, 0);
        }
        lb.text = !isAll ? string.Format(TextManager.GetText_S(TextDef.Refining_BonusLevel), level) : string.Format(TextManager.GetText_S(TextDef.Refining_TotalBonusLevel), level);
        posy +=  lb.height;
              
        Transform trans = go.transform.FindChild("Property");
        // The text label sits 3 units under its header.
        trans.localPosition = new Vector3(trans.localPosition.x, -lb.height-3, 0);
        lb = trans.GetComponent<UILabel>();
        lb.text = text;
        posy += lb.height;
        lb.color = color;
        // The row is named by level so UpdateAllBonusInfo can find it again with FindChild.
        go.name = level.ToString();
        go.SetActive(true);        
  

    }

    private GameObject AddBonusProperty()
    {
        // The index label on the template is set before cloning, so rows are numbered 1., 2., … in
        // creation order.
        int index = m_allBonusGrid.transform.childCount;
        m_allBonusItemIndex.text = string.Format("{0}.", index + 1);
        GameObject go = NGUITools.AddChild(m_allBonusGrid, m_allBonusTemplate);
        return go;
    }

    private void ChangeShowBonusInfo(bool isAll)
    {
        // Only one of the per-level grid and the total grid is visible, and the tab of the visible
        // one is coloured green.
        m_allBonusGrid.SetActive(!isAll);
        m_allBonusGridTotal.SetActive(isAll);
        m_allBonusLab.color = !isAll ? Color.green : Color.white;
        m_allBonusTotalLab.color = !isAll ? Color.white : Color.green;
        
        m_allBonusGridScro.ResetPosition();
    }

    /// <summary>
    /// Shows the gold balance as passed in by the caller.
    /// </summary>
    public void SetGold(uint gold)
    {
        m_gold.text = gold.ToString();
    }

    /// <summary>
    /// Shows the bound gold balance as passed in by the caller.
    /// </summary>
    public void SetBindGold(uint bindGold)
    {
        m_bindGold.text = bindGold.ToString();
    }

    #endregion
}
