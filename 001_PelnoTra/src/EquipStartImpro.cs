/*
 * Drives the equipment star-upgrade screen. ComponentStart finds the widgets, wires the buttons,
 * builds one selectable entry per equipment slot and fills in the bonus panels. Selecting a slot
 * fills the item box, stat rows, progress pips, bless bar and material costs from the star level
 * and progress that EquipStartManager holds for that slot. Any material shortage found during that
 * refresh is remembered, and the upgrade buttons check it before sending a request. When a result
 * arrives through EquipImproStartRes, the slot label and the bonus rows are refreshed, and the
 * detail view is redrawn when the result is for the selected slot.
 */
using System.Collections.Generic;
using System.Text;
using Common;
using Game;
using Goods;
using Network;
using Network.Messages;
using Locale;
using UnityEngine;
using PelroTo;
using UICommon;
using Database;

/***强化界面***/
public class EquipStartImpro : UIScene
{
    /// <summary>
    /// Local position for the next record row. It moves down by each row's label height plus 10, so
    /// records stack top to bottom.
    /// </summary>
    private Vector3 recordPos = Vector3.zero;

    /// <summary>
    /// Progress pip objects in child-name order "0", "1", …, gathered by InitProgressInfo.
    /// </summary>
    private List<GameObject> progressInfo = new List<GameObject>();
    /// <summary>
    /// Pool of up to 10 stat rows, created on first need and reused by SetBaseProps.
    /// </summary>
    private PropsInfo[] propsInfo = new PropsInfo[10];
    /// <summary>
    /// One entry per equipment slot, indexed by slot number, the same 0–7 range EquipStartManager
    /// stores.
    /// </summary>
    private PartsInfo[] partInfos = new PartsInfo[8];
    /// <summary>
    /// Ring of reused record rows; GetRecordInfo wraps its index after maxRecord.
    /// </summary>
    private RecordInfo[] recordInfos = new RecordInfo[maxRecord];

    private GameObject propsParent;
    private GameObject propsCloneObj;

    private GameObject itemParent;
    private GameObject itemObj;
    private UISprite itemBg;
    private UILabel itemName;
    private UILabel curLevel;
    private UILabel nextLevel;

    private UISprite blessValue;
    private UILabel successValue;
    private Transform progressVfxTrs;

    private UILabel allBonusItemIndex;
    private GameObject propertyItem;

    private GameObject recordParent;
    private GameObject recordCloneObj;
    private GameObject allBonusParent;
    private GameObject curBonusParent;
    private const int maxRecord = 15;

    /// <summary>
    /// Item id of the first cost that UILabelTool.SetMaterial flagged in the last RefreshEquipInfo;
    /// 0 means none. SendImproMsg only sends while this is 0.
    /// </summary>
    private int materialNoEnoughId = 0;
    private MaterialInfo itemMaterial;
    private MaterialInfo moneyMaterial;

    private GameObject improBtn;
    private GameObject improOneKeyBtn;
    private UIScrollView propertyView;
    private UIScrollView dropView;
    private UILabel allBonusTitleLab;
    private UILabel curBonusTitleLab;

    /// <summary>
    /// Must run before any refresh, because every other method uses the widgets found here. The
    /// order at the end matters: the progress pips are gathered before InitPartInfo auto-selects
    /// the first slot, since that selection fills those pips.
    /// </summary>
    public void ComponentStart()
    {
        gameObject.SetActive(true);

        #region 左侧属性显示
        propsParent = transform.FindChild("ImproveInfo/PropertyInfo/Panel/Grid").gameObject;
        propsCloneObj = propsParent.transform.FindChild("Clone").gameObject;
        propsCloneObj.SetActive(false);
        propertyView = transform.FindChild("ImproveInfo/PropertyInfo/Panel").GetComponent<UIScrollView>();
        #endregion

        #region 物品框信息
        Transform t_parent = transform.FindChild("ImproveInfo/Top");
        itemParent = t_parent.FindChild("Item").gameObject;
        itemBg = itemParent.GetComponent<UISprite>();
        itemName = t_parent.FindChild("Name").GetComponent<UILabel>();
        curLevel = t_parent.FindChild("CurrentLevel").GetComponent<UILabel>();
        nextLevel = t_parent.FindChild("NextLevel").GetComponent<UILabel>();
        #endregion

        #region 进度值
        blessValue = transform.FindChild("States/Bless/Bar").GetComponent<UISprite>();
        successValue = transform.FindChild("States/SuccessValue/Value").GetComponent<UILabel>();
        #endregion

        #region 记录
        dropView = transform.FindChild("Record/Panel").GetComponent<UIScrollView>();
        recordParent = transform.FindChild("Record/Panel/Grid").gameObject;
        recordCloneObj = recordParent.transform.FindChild("Clone").gameObject;
        // Only the record grid object is hidden here; the template clone under it stays active, so
        // rows cloned from it later start active.
        recordParent.SetActive(false);
        #region 属性面板
        propertyItem = transform.FindChild("Record/Panel/Template").gameObject;
        allBonusItemIndex = transform.FindChild("Record/Panel/Template/Index").GetComponent<UILabel>();
        // The bonus template is hidden by zero scale rather than by deactivation;
        // UpdateBonusProperty later activates each clone it fills.
        propertyItem.transform.localScale = Vector3.zero;
        allBonusParent = transform.FindChild("Record/Panel/GridTwo").gameObject;
        curBonusParent = transform.FindChild("Record/Panel/GridThree").gameObject;
        #endregion
        #endregion

        #region 消耗
        itemMaterial = new MaterialInfo(transform.FindChild("Cost/Item"));
        moneyMaterial = new MaterialInfo(transform.FindChild("Cost/Money"));
        #endregion

        improBtn = transform.FindChild("Buttons/ImproveBtn").gameObject;
        // Type 0 is a normal upgrade and type 1 is the one-key upgrade, as passed on in
        // U2GS_EquipUpStar.m_type.
        UIEventListener.Get(improBtn).onClick = (GameObject _go) => { SendImproMsg(0); };
        improOneKeyBtn = transform.FindChild("Buttons/ImproveOneKeyBtn").gameObject;
        UIEventListener.Get(improOneKeyBtn).onClick = (GameObject _go) => { SendImproMsg(1); };

        allBonusTitleLab = transform.FindChild("Record/Title/LabelOne").GetComponent<UILabel>();
        curBonusTitleLab = transform.FindChild("Record/Title/LabelTwo").GetComponent<UILabel>();
        // The "all" title shows the per-level list (ChangeShowBonusInfo(false)); the other title
        // shows the summed summary (true).
        UIEventListener.Get(allBonusTitleLab.gameObject).onClick = (GameObject _go) => { ChangeShowBonusInfo(false); };
        UIEventListener.Get(curBonusTitleLab.gameObject).onClick = (GameObject _go) => { ChangeShowBonusInfo(true); };
        ChangeShowBonusInfo(true);

        InitProgressInfo();
        InitPartInfo();

        // isInit true makes RefreshAllBonusInfo create one row per level. Later calls with false
        // find those rows by name, so this first call must come first.
        RefreshAllBonusInfo(true);
    }

    /// <summary>
    /// 初始化身上的部件信息
    /// </summary>
    private void InitPartInfo()
    {
        //居中第一个物品
        bool middle = true;
        //滚动条
        UIScrollView scrollView = transform.FindChild("Parts/ScrollView").GetComponent<UIScrollView>();
        // Each arrow shifts the list by 90 units and then clamps it, so repeated clicks stop at
        // the ends.
        UIEventListener.Get(transform.FindChild("Parts/ArrowUp").gameObject).onClick = (GameObject _go) =>
            {
                scrollView.MoveRelative(new Vector3(0, -90, 0));
                scrollView.RestrictWithinBounds(true);
            };

        UIEventListener.Get(transform.FindChild("Parts/ArrowDown").gameObject).onClick = (GameObject _go) =>
            {
                scrollView.MoveRelative(new Vector3(0, 90, 0));
                scrollView.RestrictWithinBounds(true);
            };

        GameObject templete = transform.FindChild("Parts/ScrollView/Grid").gameObject;
        GameObject cloneObj = templete.transform.FindChild("Clone").gameObject;

        UISprite cloneSprite = cloneObj.GetComponent<UISprite>();

        // The template is active only while cloning, so every copy starts active. It is hidden
        // again after the loop.
        cloneObj.SetActive(true);

        for (byte i = 0; i < partInfos.Length; i++)
        {
            // The template's sprite is changed before each clone, so clone i keeps the
            // "equipback_" + i background.
            UIResourPath.SetAllSprite(ResourceType.Public, cloneSprite, "equipback_" + i);

            GameObject go = NGUITools.AddChild(templete, cloneObj);

            if (go != null)
            {
                go.name = i.ToString();

                partInfos[i] = new PartsInfo(i, go);

                // GetInfoByType creates an empty record for any slot below 8, so in practice the
                // level comes from that record and the 0 fallback covers only a null return.
                RefreshEquipPartLv(i, EquipStartManager.Instance.GetInfoByType(i) == null ? 0 : EquipStartManager.Instance.GetInfoByType(i).m_level);

                UIEventListener listener = UIEventListener.Get(go);
                listener.parameter = partInfos[i];

                listener.onClick += OnClick_PartsInfo;

                // Only the first clone that was created is selected, which fills the detail view
                // without a click.
                if (middle)
                {
                    OnClick_PartsInfo(go);
                    middle = false;
                }
            }
        }

        cloneObj.SetActive(false);
    }

    /// <summary>
    /// Gathers the pips "0", "1", "2", … under States/Progress/Progress and stops at the first
    /// missing index. With children 0–4 and 6, only 0–4 are used. The same transform is kept as the
    /// anchor for the progress effect.
    /// </summary>
    private void InitProgressInfo()
    {
        Transform parent = transform.FindChild("States/Progress/Progress");
        progressVfxTrs = parent;

        int i = 0;
        while (true)
        {
            Transform t = parent.FindChild(i.ToString());
            if (t != null)
            {
                progressInfo.Add(t.gameObject);
            }
            else
            {
                break;
            }
            i++;
        }
    }

    /// <summary>
    /// Handles an upgrade result. The slot label and the level rows change for any slot, but the
    /// detail view changes only for the selected slot. The effect plays when the returned progress
    /// is above the progress stored on curPartInfo, which OnClick_PartsInfo sets.
    /// </summary>
    public void EquipImproStartRes(GS2U_EquipUpStarRes info)
    {
        if (info != null && info.m_equipUpStarInfo != null)
        {
            RefreshEquipPartLv(info.m_equipUpStarInfo.m_pos, (int)info.m_equipUpStarInfo.m_level);
            // false: the rows built at start are found by their level names rather than created
            // again.
            RefreshAllBonusInfo(false);

            if (curPartInfo != null && info.m_equipUpStarInfo.m_pos == curPartInfo.part)
            {
                RefreshEquipInfo(info.m_equipUpStarInfo);

                if (curPartInfo.progress < info.m_equipUpStarInfo.m_prog)
                    Singleton<VFXManager>.Instance.PlayAt("ui/g_26", progressVfxTrs.position, LayerUtils.UITop);
            }
        }
    }

    private PartsInfo curPartInfo;

    /// <summary>
    /// 部件点击事件
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_PartsInfo(GameObject go)
    {
        UIEventListener info = go.GetComponent<UIEventListener>();
        if (info != null)
        {
            PartsInfo p = info.parameter as PartsInfo;
            if (p != null)
            {
                if (curPartInfo != null)
                {
                    curPartInfo.selectObj.SetActive(false);
                }
                p.selectObj.SetActive(true);
                EquipUpStarInfo equipInfo = EquipStartManager.Instance.GetInfoByType(p.part);
                curPartInfo = p;
                curPartInfo.progress = equipInfo == null ? curPartInfo.progress : equipInfo.m_prog;
                RefreshEquipInfo(equipInfo);
            }
        }
    }

    /// <summary>
    /// 刷新物品信息显示
    /// </summary>
    /// <param name="info"></param>
    private void RefreshEquipInfo(EquipUpStarInfo info)
    {
        // Cleared before the null check, so a slot with no data never blocks upgrading because of
        // an earlier slot's shortage.
        materialNoEnoughId = 0;
        if (info == null)
        {
            return;
        }
        if (itemObj != null)
        {
            // The previous item icon is destroyed at once, before ItemSet.SetEquip builds the new
            // one under the same parent.
            DestroyImmediate(itemObj);
        }
        Database.Equipstar curInfo = Database.Equipstar.Get(info.m_level);
        // With no table row for level + 1 the next label shows "MAX". The same lookup gives "MAX"
        // for the current level when its row is missing.
        Database.Equipstar nextInfo = Database.Equipstar.Get(info.m_level + 1);//下一等级信息

        itemName.text = Goods.GoodsValue.GetEquiptype(info.m_pos) + TextManager.GetText_S(TextDef.ID_NULL_EQUIP);

        curLevel.text = curInfo != null ? curInfo.desc : "MAX";
        nextLevel.text = nextInfo != null ? nextInfo.desc : "MAX";

        // The shown equipment is whatever the worn-equipment container holds at the same slot
        // index as the star record.
        EquipInfo equipInfo = Singleton<BackpackInfoManager>.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, info.m_pos) as EquipInfo;

        itemObj = ItemSet.SetEquip(itemParent, equipInfo, false, false);
        UIResourPath.SetAllSprite(ResourceType.Public, itemBg, "equipback_" + info.m_pos);

        #region set prosp
        SetBaseProps(equipInfo, curInfo, nextInfo);
        #endregion

        #region set progress
        if (curInfo != null)//强化
        {
            for (int i = 0; i < progressInfo.Count; i++)
            {
                // The level's progress count sets how many pips are visible, and m_prog sets how
                // many are lit. With progress 5 and m_prog 2, pips 0–4 are shown and pips 0 and 1
                // are lit.
                progressInfo[i].SetActive(curInfo.progress > i);
                progressInfo[i].GetComponent<UISprite>().enabled = info.m_prog > i;
            }
            // Bless fill is current bless over the level's maximum, so 30 of 120 gives 0.25.
            blessValue.fillAmount = (float)info.m_bless / curInfo.bless_max;
            // A chance stored as a fraction is shown as a percent, so 0.5 shows "50%".
            successValue.text = curInfo.odd * 100 + "%";

            int modeyId = ItemSet.GetWealthyItemId(WealthType.BindGold);

            moneyMaterial.SetMaterialInfo(modeyId);
            this.itemMaterial.SetMaterialInfo(curInfo.cost_item);

            if (nextInfo != null)
            {
                // Coins are checked before the item, so when both are flagged the coin id is the
                // one that SendImproMsg jumps to.
                if (UILabelTool.SetMaterial(moneyMaterial.value, WealthType.BindGold, curInfo.cost_coin) && materialNoEnoughId == 0)
                {
                    materialNoEnoughId = modeyId;
                }
                if (UILabelTool.SetMaterial(itemMaterial.value, curInfo.cost_item, curInfo.cost_num) && materialNoEnoughId == 0)
                {
                    materialNoEnoughId = curInfo.cost_item;
                }
            }
            else
            {
                // At the top level there is no next step to pay for, so both costs are set with
                // zero amounts.
                if (UILabelTool.SetMaterial(moneyMaterial.value, 0, 0) && materialNoEnoughId == 0)
                {
                    materialNoEnoughId = modeyId;
                }
                if (UILabelTool.SetMaterial(itemMaterial.value, 0, 0) && materialNoEnoughId == 0)
                {
                    materialNoEnoughId = curInfo.cost_item;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// 设置基础的属性
    /// </summary>
    /// <param name="equipInfo"></param>
    /// <param name="curInfo"></param>
    /// <param name="nextInfo"></param>
    private void SetBaseProps(EquipInfo equipInfo, Database.Equipstar curInfo, Database.Equipstar nextInfo)
    {
        // Only stats with type 1 and a nonzero key and value get a row, and only when the key is
        // in BattlePropInfo. Each row shows the raw stat, then the current level ratio → the next
        // level ratio, with "MAX" at the top level.
        int index = 0;
        if (equipInfo != null && curInfo != null)
        {
            for (int i = 0; i < equipInfo.info.Count; i++)
            {
                Info p = equipInfo.info[i];
                if (p != null && p.m_propKey != 0 && p.m_propValue != 0 && p.m_propType == 1)//默认为基础属性
                {
                    BattlePropInfo battleProp = BattlePropInfo.Get(p.m_propKey);
                    if (battleProp != null)
                    {
                        PropsInfo absInfo = index >= propsInfo.Length ? null : propsInfo[index];
                        if (absInfo == null)
                        {
                            // A new row's height is set only when it is created, as -50 times the
                            // source stat index i, not the row index. Reused rows keep their first
                            // position.
                            propsInfo[index] = absInfo = new PropsInfo(NGUITools.AddChild(propsParent, propsCloneObj));
                            absInfo.obj.transform.localPosition = new Vector3(0, -50 * i, 0);
                        }
                        absInfo.obj.SetActive(true);
                        absInfo.nameLab.text = battleProp.desc;
                        absInfo.befValueLab.text = UIData.GetAttributrInfo(battleProp.display, (float)p.m_propValue, p.m_calcType);
                        absInfo.afterValueLab.text = string.Format("+( {0} → {1} )", UIData.GetAttributrInfo(battleProp.display, curInfo.ratio, true), nextInfo != null ? UIData.GetAttributrInfo(battleProp.display, nextInfo.ratio, true) : "MAX");
                        index++;
                    }
                }
            }
        }
        // Pooled rows that were not used this time are hidden, so a slot with fewer stats does not
        // show old rows.
        for (int i = index; i < propsInfo.Length; i++)
        {
            if (propsInfo[i] != null)
            {
                propsInfo[i].obj.SetActive(false);
            }
        }
        propertyView.ResetPosition();
    }

    /// <summary>
    /// 刷新装备强化部位等级
    /// </summary>
    /// <param name="type"></param>
    /// <param name="lv"></param>
    private void RefreshEquipPartLv(int type, int lv)
    {
        Database.Equipstar equipStar = Database.Equipstar.Get(lv);
        if (equipStar != null)
        {
            if (type < partInfos.Length)
            {
                if (partInfos[type] != null)
                {
                    partInfos[type].levelLab.text = equipStar.desc;
                }
            }
        }
    }

    #region 总加成情况
    /// <summary>
    /// Builds one row per configured level. Rows at or below the lowest star level across all slots
    /// are green and their stats are added into allBonusValue; the others are grey. The summed
    /// stats then go into a single summary row. posy stacks each row below the one before it.
    /// </summary>
    private void RefreshAllBonusInfo(bool isInit)
    {
        // A slot with no record counts as level 0 in GetStarMinLv, so the lowest level is 0 until
        // every slot has been received.
        int lowestLevel = EquipStartManager.Instance.GetStarMinLv();
        float posy = 0f;
        List<TProperty> allBonusValue = new List<TProperty>();
        List<int> lvKeys = Database.Equipstar.GetKeys(true, null);
        if (lvKeys != null)
        {
            for (int i = 0; i < lvKeys.Count; i++)
            {
                int d = lvKeys[i];
                string str = GetBonusProperty(d, allBonusValue, lowestLevel);
                if (!string.IsNullOrEmpty(str))
                {
                    if (isInit)
                    {
                        // Rows are named by level in UpdateBonusProperty, and the non-init branch
                        // below looks them up by that name.
                        UpdateBonusProperty(AddBonusProperty(), d, str, d <= lowestLevel ? Color.green : Color.grey, false, ref posy);
                    }
                    else
                    {
                        Transform trs = allBonusParent.transform.FindChild(d.ToString());
                        // This relies on a row of that name made by the init call; a level that
                        // gains text only later has no row to find.
                        UpdateBonusProperty(trs.gameObject, d, str, d <= lowestLevel ? Color.green : Color.grey, false, ref posy);
                    }
                }
            }
        }

        posy = 0;
        StringBuilder sb = StringUtils.newStringBuilder;
        for (int i = 0; i < allBonusValue.Count; i++)
        {
            Database.BattlePropInfo b = Database.BattlePropInfo.Get(allBonusValue[i].id);
            if (b != null)
            {
                sb.Append(b.desc);
                sb.AppendLine(SetLabel(null, allBonusValue[i].value, b.display));
            }
        }
        GameObject go = null;
        // The summary row is created once and reused. The shared index label is cleared before
        // cloning, so the summary carries no number.
        if (curBonusParent.transform.childCount > 0)
        {
            go = curBonusParent.transform.GetChild(0).gameObject;
        }
        else
        {
            allBonusItemIndex.text = string.Empty;
            go = NGUITools.AddChild(curBonusParent, propertyItem);
        }
        UpdateBonusProperty(go, lowestLevel, sb.ToString(), Color.green, true, ref posy);
    }

    /// <summary>
    /// The number is written on the template before cloning, so each copy keeps it. With 2 rows
    /// already present, the new row shows "3.".
    /// </summary>
    private GameObject AddBonusProperty()
    {
        int bonusCount = allBonusParent.transform.childCount;
        allBonusItemIndex.text = string.Format("{0}.", bonusCount + 1);
        GameObject go = NGUITools.AddChild(allBonusParent, propertyItem);

        return go;
    }

    /// <summary>
    /// Returns one text line per stat of the level. Every level gets text, but only levels at or
    /// below lowesLevel add into the running totals. Totals merge by stat id: 10 attack at level 1
    /// plus 15 at level 2 gives 25 when lowesLevel is 2. The calc type comes from the first level
    /// that adds the stat.
    /// </summary>
    private string GetBonusProperty(int level, List<TProperty> property, int lowesLevel)
    {
        StringBuilder sb = StringUtils.newStringBuilder;

        Database.Equipstar data = Database.Equipstar.Get(level);
        Database.TProperty[] gp = data != null ? data.improInfo : null;
        if (gp != null)
        {
            for (int i = 0; i < gp.Length; i += 1)
            {
                Database.BattlePropInfo info = Database.BattlePropInfo.Get(gp[i].id);
                if (info != null)
                {
                    sb.Append(info.desc);
                    sb.AppendLine(SetLabel(null, gp[i].value, info.display));
                }
                if (level > lowesLevel) continue;
                TProperty t = property.Find(t1 => t1.id == gp[i].id);
                if (t == null)
                {
                    t = new TProperty();
                    t.id = gp[i].id;
                    t.value = gp[i].value;
                    t.calcType = gp[i].calcType;
                    property.Add(t);
                }
                else
                {
                    t.value += gp[i].value;
                }
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Formats a value through UIData.GetAttributrInfo with its flag false. A null label only gets
    /// the string, which is how the bonus text builders use it.
    /// </summary>
    private string SetLabel(UILabel label, float value, int type)
    {
        string m = UIData.GetAttributrInfo(type, value, false);

        if (label != null)
        {
            label.text = m;
        }

        return m;
    }

    /// <summary>
    /// Places the row at -posy and moves posy down by the header height plus the property height.
    /// The property label sits 3 units below the header. The summary (isAll) shifts its header 20
    /// left and uses the sum caption; the level rows use the per-level caption.
    /// </summary>
    private void UpdateBonusProperty(GameObject go, int level, string text, Color color, bool isAll, ref float posy)
    {
        go.transform.localPosition = new Vector3(0f, -posy, 0f);
        UILabel label = go.transform.FindChild("Level").GetComponent<UILabel>();

        if (isAll)
        {
            label.transform.localPosition = new Vector3(-20, 0, 0);
        }

        label.text = !isAll ? string.Format(TextManager.GetText_S(TextDef.ID_NULL_LEVEL_DD), level) : string.Format(TextManager.GetText_S(TextDef.ID_NULL_LEBEL_SUM), level);
        posy += label.height;

        Transform trs = go.transform.FindChild("Property");
        trs.localPosition = new Vector3(trs.localPosition.x, -label.height - 3, 0);
        label = trs.GetComponent<UILabel>();
        label.text = text;
        posy += label.height;
        label.color = color;

        // The name is the level number, which is what RefreshAllBonusInfo's non-init lookup finds.
        go.name = level.ToString();
        go.SetActive(true);
    }

    /// <summary>
    /// Only one bonus grid is visible at a time. The title of the visible grid turns green, and the
    /// scroll view is reset so the newly shown content starts at its origin.
    /// </summary>
    private void ChangeShowBonusInfo(bool isAll)
    {
        allBonusParent.SetActive(!isAll);
        curBonusParent.SetActive(isAll);
        allBonusTitleLab.color = !isAll ? Color.green : Color.white;
        curBonusTitleLab.color = !isAll ? Color.white : Color.green;
        dropView.ResetPosition();
    }
    #endregion
    #region 记录
    private int recordIndex = 0;

    /// <summary>
    /// m_type 0 is a single upgrade and 1 a one-key run. For type 0, each m_res has its own
    /// message. For one-key runs, every result other than success shows the materials spent and
    /// m_index, and success adds the new level name.
    /// </summary>
    private void AddRecord(GS2U_EquipUpStarRes info)
    {
        switch (info.m_type)
        {
            case 0:

                switch (info.m_res)
                {
                    case 0://失败
                        AddRecord(TextManager.GetText_S(TextDef.ID_NULL_UNSUCCESS));
                        break;
                    case 1://材料不足
                        AddRecord(TextManager.GetText_S(TextDef.ID_NULL_UNSUCCESS));
                        break;
                    case 2://强化失败，减等级
                        AddRecord(TextManager.GetText_S(TextDef.ID_NULL_LEVEL_RESET));
                        break;
                    case 3://强化成功
                        Database.Equipstar equipstar = Database.Equipstar.Get((int)info.m_equipUpStarInfo.m_level);
                        if (equipstar != null)
                        {
                            AddRecord(string.Format(TextManager.GetText_S(TextDef.ID_NULL_MAX_LEVEL), equipstar.desc));
                        }
                        break;
                    case 4:
                        AddRecord(TextManager.GetText_S(TextDef.ID_NULL_MAX));
                        break;
                }
                break;
            case 1:
                switch (info.m_res)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 4:
                        AddRecord(string.Format(TextManager.GetText_S(TextDef.ID_NULL_RESLUT), GetMaterialStr(info.m_coin, info.m_itemID, info.m_itemNum), info.m_index));
                        break;
                    case 3://强化成功
                        Database.Equipstar equipstar = Database.Equipstar.Get((int)info.m_equipUpStarInfo.m_level);
                        if (equipstar != null)
                        {
                            AddRecord(string.Format(TextManager.GetText_S(TextDef.ID_NULL_RESLUT_OK), equipstar.desc, GetMaterialStr(info.m_coin, info.m_itemID, info.m_itemNum)));
                        }
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Builds "coin label:amount," followed by "item name:count", with the item part only when the
    /// id is in the item table.
    /// </summary>
    private string GetMaterialStr(uint coinNum, int itemId, int itemNum)
    {
        StringBuilder sb = StringUtils.newStringBuilder;
        if (coinNum >= 0)
        {
            sb.Append(TextManager.GetText_S(TextDef.ID_COIN));
            sb.Append(":");
            sb.Append(coinNum);
            sb.Append(",");
        }
        if (itemNum >= 0)
        {
            Database.Item m = Database.Item.Get(itemId);
            if (m != null)
            {
                sb.Append(m.name);
                sb.Append(":");
                sb.Append(itemNum);
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Empty text is ignored. After each added row, a list that can scroll is pinned to the
    /// bottom-left so the newest row shows; otherwise the drag is reset to the start.
    /// </summary>
    private void AddRecord(string str)
    {
        if (!string.IsNullOrEmpty(str))
        {
            RecordInfo info = GetRecordInfo();
            info.lab.text = str;
            info.trs.localPosition = recordPos;
            recordPos.y -= info.lab.height + 10;
            if (dropView.shouldMoveVertically)
            {
                dropView.contentPivot = UIWidget.Pivot.BottomLeft;
                dropView.ResetPosition();
            }
            else
            {
                dropView.SetDragAmount(0f, 0f, false);
            }
        }
    }

    /// <summary>
    /// The index wraps to 0 after 15 rows, so the 16th record reuses the first row object.
    /// AddRecord then gives that row new text at the current recordPos.
    /// </summary>
    private RecordInfo GetRecordInfo()
    {
        recordIndex = recordIndex < maxRecord ? recordIndex : 0;
        RecordInfo info = recordInfos[recordIndex];
        if (info == null)
        {
            info = new RecordInfo(NGUITools.AddChild(recordParent, recordCloneObj));
            recordInfos[recordIndex] = info;
        }
        recordIndex++;

        return info;
    }

    #endregion

    /// <summary>
    /// 发送强化消息
    /// </summary>
    /// <param name="type">0:正常;1:一键强化</param>
    private void SendImproMsg(byte type)
    {
        // A request goes out only when no shortage is recorded and a slot is selected. Otherwise a
        // prompt is shown and ItemJumpPanel is opened for the short material.
        if (materialNoEnoughId == 0 && curPartInfo != null)
        {
            U2GS_EquipUpStar info = new U2GS_EquipUpStar();
            info.m_pos = curPartInfo.part;
            info.m_type = type;
            Networker.Instance.SendMessage(info);
        }
        else
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.ID_NULL_UNSUCCESS), null, null, 0, MsgPriority.Low, true);
            ItemJumpPanel.ItemJump(materialNoEnoughId, new UIPanelName[] { UIPanelName.ImprovePanel });
        }
    }

    /// <summary>
    /// 部件信息
    /// </summary>
    private class PartsInfo
    {
        /// <summary>
        /// 部件类型
        /// </summary>
        public byte part;

        /// <summary>
        /// Last known progress of the slot, set on selection and compared with new results to
        /// decide whether the progress effect plays.
        /// </summary>
        public int progress = 0;

        /// <summary>
        /// 选中图标
        /// </summary>
        public GameObject selectObj;

        /// <summary>
        /// 部件等级
        /// </summary>
        public UILabel levelLab;

        public PartsInfo(byte part, GameObject go)
        {
            this.part = part;

            selectObj = go.transform.FindChild("SelectFlag").gameObject;
            levelLab = go.transform.FindChild("Level").GetComponent<UILabel>();
        }
    }

    /// <summary>
    /// 属性信息
    /// </summary>
    private class PropsInfo
    {
        public GameObject obj;
        public UILabel nameLab;
        public UILabel befValueLab;
        public UILabel afterValueLab;

        public PropsInfo(GameObject go)
        {
            this.obj = go;
            Transform T = go.transform;
            nameLab = T.FindChild("Name").GetComponent<UILabel>();
            befValueLab = T.FindChild("BeforeValue").GetComponent<UILabel>();
            afterValueLab = T.FindChild("AfterValue").GetComponent<UILabel>();
        }
    }

    /// <summary>
    /// One cost widget (count label and icon). SetMaterialInfo hides the whole widget when the id
    /// has no item row. Otherwise it sets the icon and replaces the click handler, so a click shows
    /// the tips for that item.
    /// </summary>
    private class MaterialInfo
    {
        private GameObject obj;
        public UILabel value;
        private UISprite icon;

        public MaterialInfo(Transform trs)
        {
            obj = trs.gameObject;
            value = trs.FindChild("Num").GetComponent<UILabel>();
            icon = trs.FindChild("Icon").GetComponent<UISprite>();

        }

        public void SetMaterialInfo(int itemId)
        {
            Database.Item item = Database.Item.Get(itemId);
            obj.SetActive(item != null);
            if (item != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Item, icon, item.iconPath.ToString());

                UIEventListener.Get(obj).onClick = (GameObject _go) => { Singleton<BaseTips>.Instance.TipsPanelShow(item, obj, true, null, null, true); };
            }
        }
    }

    /// <summary>
    /// 记录
    /// </summary>
    private class RecordInfo
    {
        public Transform trs;
        public UILabel lab;

        /// <summary>
        /// The clone is activated here because the record template may be inactive when it is
        /// copied.
        /// </summary>
        public RecordInfo(GameObject obj)
        {
            obj.SetActive(true);
            trs = obj.transform;
            lab = trs.FindChild("Label").GetComponent<UILabel>();
        }
    }
}
