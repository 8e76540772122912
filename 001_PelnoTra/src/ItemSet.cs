/*
 * Builds item, equipment, fashion and currency icons as UI children by filling one shared template
 * and then cloning it. The box template and the background template are taken lazily from
 * UIResourPath.iconBox into the static m_boxPrefab and m_itemBg. Each call sets every display
 * field on the template, such as icon, count, quality, bind and new flags, and then clones it with
 * NGUITools.AddChild, so settings stay on the template and have to be set again on each call. The
 * public Set methods look up database records and pass display values to SetBaseInfo, and some add
 * a 90 by 90 collider whose click opens tips.
 */
using UnityEngine;
using Goods;
using UICommon;
using Fashion;
using PelroTo.VFX;
public class ItemSet
{
    /// <summary>
    /// Templates are taken once from UIResourPath.iconBox and stay null until InitializeBox or
    /// InitializeItemBg first succeeds.
    /// </summary>
    private static BoxForClone m_boxPrefab = null;
    private static ItemBg m_itemBg = null;
    /// <summary>
    /// Rotations that SetForceSign gives the force arrow for a gain and for a loss.
    /// </summary>
    private static Vector3 upAngles = new Vector3(0, 0, 90);
    private static Vector3 downAngles = new Vector3(0, 180, 270);

    /// <summary>
    /// Icon ids used when a record is missing and a default picture is asked for.
    /// </summary>
    public  static int defaultItemPic = 1;
    public  static int defaultEquipPic = 401;
    /// <summary>
    /// 设置时装
    /// </summary>
    public static GameObject SetFashion(GameObject parent, FashionData data, int career)
    {
        if (data != null)
        {
            // Picks the icon by using career as an index into IconAry; a count of 1 keeps the
            // number hidden, and the fashion is always drawn as usable.
            return SetBaseInfo(parent, data.IconAry[career], 1, (int)data.Quality, false, true, false, true);
        }
        return null;
    }
    /// <summary>
    /// 设置物品
    /// </summary>
    /// <param name="parent">父对象</param>
    /// <param name="item">道具信息</param>
    /// <param name="isBind">是否绑定</param>
    /// <param name="isNew">是否是道具栏新物品</param>
    /// <param name="useDefaultPic">是否使用默认物品</param>
    public static GameObject SetItem(GameObject parent, Database.Item item, uint num, bool isBind = false, bool isNew = false, bool useDefaultPic = false)
    {
        if (item != null)
        {
            // canUse comes from the item's level and class requirement, and when it is false
            // SetBaseInfo shows the CanUse marker.
            bool canUse = ItemCheck.CheckItem(item.level, item.usePlayerClass);
            return SetBaseInfo(parent, item.iconPath, num, (int)item.quality, isBind, canUse, isNew, true);
        }
        // With no record, a default picture with quality 0 and marked unusable is drawn only when
        // useDefaultPic is set; otherwise null is returned.
        if (useDefaultPic)
        {
            return SetBaseInfo(parent, defaultItemPic, num, 0, isBind, false, isNew, true);
        }
        return null;
    }

    /// <summary>
    /// 设置物品
    /// </summary>
    /// <param name="parent">父对象</param>
    /// <param name="itemId">物品ID</param>
    /// <param name="isBind">是否绑定</param>
    /// <param name="isNew">是否是道具栏新物品</param>
    public static GameObject SetItem(GameObject parent, int itemId, uint num, bool isBind = false, bool isNew = false)
    {
        // Ids of 30000 and up are not looked up as items and give null, since default pictures are
        // off here; SetEquip(int) splits the ids the other way.
        Database.Item item = (itemId >= 30000) ? null : Database.Item.Get(itemId);
        return SetItem(parent, item, num, isBind, isNew, false);
    }

    /// <summary>
    /// 设置物品
    /// </summary>
    /// <param name="parent">父对象</param>
    /// <param name="item">道具</param>
    /// <param name="isNew">是否是道具栏新物品</param>
    public static GameObject SetItem(GameObject parent, ItemInfo item, bool isNew = false)
    {
        // The count and the bind flag come from the backpack entry.
        Database.Item itemInfo = Database.Item.Get((int)item.m_id);
        return SetItem(parent, itemInfo, item.m_count, item.isBind, isNew, false);
    }

    /// <summary>
    /// 设置奖励道具
    /// </summary>
    public static GameObject SetTipsItem(GameObject parent, int itemId, uint num, bool isBind = false, bool needTips = true)
    {
        Database.Item item = (itemId >= 30000) ? null : Database.Item.Get(itemId);
        GameObject obj = SetItem(parent, item, num, isBind, false, false);
        // The collider gives the clone a 90 by 90 click area, and the click opens tips for the
        // item id captured by the lambda.
        if (needTips && obj != null)
        {
            obj.AddComponent<BoxCollider>().size = new Vector3(90, 90, 0);
            UIEventListener.Get(obj).onClick = (GameObject _go) =>
            {
                Singleton<BaseTips>.Instance.TipsPanelShow(itemId, _go, true);
            };
        }
        return obj;
    }
    /// <summary>
    /// 设置装备
    /// </summary>
    /// <param name="parent">父对象</param>
    /// <param name="equip">装备</param>
    /// <param name="isNew">是否是道具栏新物品</param>
    /// <param name="useDefaultPic">是否使用默认物品</param>
    public static GameObject SetEquip(GameObject parent, EquipInfo equip, bool isNew = false, bool useDefaultPic = false)
    {
        if (equip != null)
        {
            // Uses the equipment's own quality and bind flag, with a count of 0 so no number is
            // shown.
            Database.Equipment equipInfo = Database.Equipment.Get((int)equip.m_id);
            if (equipInfo != null)
            {
                bool canUse = ItemCheck.CheckEquip(equipInfo.EquipLevel, equipInfo.Class);
                // The arrow shows this piece's force minus the force of the equipped piece of the
                // same type, so 1200 against 1000 gives +200, a green up arrow.
                return SetBaseInfo(parent, equipInfo.Icon, 0, equip.m_quality, equip.isBind, canUse, isNew, false,
                    equip.equipForce - BackpackInfoManager.equipForce[equipInfo.Type]);
            }
            else if (useDefaultPic)
            {
                return SetBaseInfo(parent, defaultEquipPic, 0, (int)equip.m_quality, equip.isBind, false, isNew, false);
            }
        }
        return null;
    }

    /// <summary>
    /// 设置装备
    /// </summary>
    /// <param name="equip">装备信息</param>
    public static GameObject SetEquip(GameObject parent, int id, bool needTips,bool isBind = false, int quality = 0, bool isEquip = false)
    {
        // Only ids of 30000 and up are looked up as equipment, and lower ids return null. The
        // result is drawn as usable with the quality passed in.
        Database.Equipment equipInfo = (id < 30000) ? null : Database.Equipment.Get(id);
        if (equipInfo != null)
        {
            GameObject obj = SetBaseInfo(parent, equipInfo.Icon, 0, quality, isBind, true, false, false);
            if (needTips && obj != null)
            {
                obj.AddComponent<BoxCollider>().size = new Vector3(90, 90, 0);
                UIEventListener.Get(obj).onClick = (GameObject _go) =>
                {
                    // isEquip picks the tips overload that also takes the quality.
                    if (isEquip)
                    {
                        Singleton<BaseTips>.Instance.TipsPanelShow(id, quality, true, _go);
                    }
                    else
                    {
                        Singleton<BaseTips>.Instance.TipsPanelShow(id, _go, true);
                    }
                };
            }
            return obj;
        }
        return null;
    }

    #region Item和其背景

    /// <summary>
    /// 上锁状态
    /// </summary>
    public enum LockState
    {
        NoLock = 0, //未上锁

        CanOpenLock = 1, //已上锁(可开启)

        CanNotOpenLock = 2, //已上锁(不可开启)
        /// <summary>
        /// These aliases share values with the states above, so the switch in SetItemBg treats
        /// LockOpen as CanOpenLock and LockClose as CanNotOpenLock.
        /// </summary>
        LockOpen = CanOpenLock,
        LockClose = CanNotOpenLock,
    }

    private class ItemBg
    {
        public GameObject itemBg;
        public UISprite lockBg;
        public UISprite dressBg;
        public UILabel dressLv;
        public UISprite[] starts;
    }

    /// <summary>
    /// 设置Item的背景
    /// </summary>
    /// <param name="parent">物品的父节点</param>
    /// <param name="index">物品背景的序列号</param>
    /// <param name="level">物品要求的装备等级</param>
    /// <param name="starLv">装备的星等级</param>
    /// <param name="lockState">道具上锁状态</param>
    public static GameObject SetItemBg(GameObject parent, int index = -1, int level = 0, int starLv = 0, LockState lockState = LockState.NoLock)
    {
        if (m_itemBg == null)
        {
            // Builds the template on first use; if it still cannot be built, null is returned.
            InitializeItemBg();
        }

        if (m_itemBg != null && parent != null)
        {
            //穿上装备预防特效
            if (index >= 0)
            {
                // A non-negative index shows the worn-equipment back sprite for that index, and
                // the level label is shown only when level is above 0.
                UIResourPath.SetAllSprite(ResourceType.Public, m_itemBg.dressBg, "equipback_" + index);
                m_itemBg.dressLv.text = level + Locale.TextManager.GetText_S(Locale.TextDef.InBackpackEquip);
                m_itemBg.dressBg.enabled = true;
                m_itemBg.dressLv.enabled = level > 0;

            }
            else
            {
                m_itemBg.dressBg.enabled = false;
                m_itemBg.dressLv.enabled = false;
            }

            //静态装备的5颗星
            UISprite[] sprites = m_itemBg.starts;
            //设置星星颜色和显示数量
            if (starLv > 0)
            {
                // Stars come in tiers of five: the colour index is (starLv-1)/5, and the count
                // shown is starLv mod 5 with 0 read as 5. starLv 7 gives colour 1 and 2 stars, 10
                // gives colour 1 and 5 stars, and 5 gives colour 0 and 5 stars.
                Color colColor = GoodsValue.GetColor((starLv - 1) / 5);
                int spriteVal = starLv % 5;
                spriteVal = spriteVal == 0 ? 5 : spriteVal;
                for (int i = 0; i < m_itemBg.starts.Length; i++)
                {
                    m_itemBg.starts[i].enabled = spriteVal > i;
                    m_itemBg.starts[i].color = colColor;
                }
            }
            else
            {
                for (int i = 0; i < sprites.Length; i++)
                {
                    sprites[i].enabled = false;
                }
            }

            //锁定状态
            switch (lockState)
            {
                // An openable lock is drawn white and a closed one gray; any other state hides the
                // lock.
                case LockState.CanOpenLock:
                    m_itemBg.lockBg.color = Color.white;
                    m_itemBg.lockBg.enabled = true;
                    break;
                case LockState.CanNotOpenLock:
                    m_itemBg.lockBg.color = Color.gray;
                    m_itemBg.lockBg.enabled = true;
                    break;
                default:
                    m_itemBg.lockBg.enabled = false;
                    break;
            }
            // The clone is taken after the template is set, so it carries these settings.
            return NGUITools.AddChild(parent, m_itemBg.itemBg);
        }
        return null;
    }
    #endregion

    #region 财富道具
    /// <summary>
    /// 获取财富道具Id
    /// </summary>
    public static int GetWealthyItemId(WealthType type)
    {
        // Any type not listed maps to 0.
        int id = 0;
        switch (type)
        {
            case WealthType.Gold:
                id = 50;
                break;
            case WealthType.BindGold:
                id = 69;
                break;
            case WealthType.Diamond:
                id = 51;
                break;
            case WealthType.Prestige:
                id = 60;
                break;
            case WealthType.Honor:
                id = 61;
                break;
            case WealthType.BindDiamond:
                id = 70;
                break;
            case WealthType.PurpleEssence:
                id = 63;
                break;
            case WealthType.GoldenEssence:
                id = 64;
                break;
            case WealthType.Exploit:
                id = 73;
                break;
            case WealthType.MagicCrystal:
                id = 81;
                break;
        }
        return id;
    }

    /// <summary>
    /// 设置财富道具
    /// </summary>
    /// <param name="type">财富类型</param>
    /// <param name="num">财富数量,注:银卡传进的是银卡的数值,实际值需*100</param>
    public static GameObject SetWealthyItem(GameObject parent, WealthType type, uint num)
    {
        int itemId = GetWealthyItemId(type);
        // Drawn with the bind flag on, and the count is shown as given.
        GameObject obj = SetItem(parent, itemId, num, true);
        if (obj != null)
        {
            obj.AddComponent<BoxCollider>().size = new Vector3(90, 90, 0);
            UIEventListener.Get(obj).onClick = (GameObject _go) =>
            {
                Singleton<BaseTips>.Instance.TipsPanelShow(itemId, _go, true);
            };
        }
        return obj;
    }
    #endregion

    #region 初始化静态变量
    /// <summary>
    /// 初始化FixedIndex需求
    /// </summary>
    private class BoxForClone
    {
        public GameObject m_cloneBox;
        public UISprite m_icon;
        public GameObject m_new;
        public UILabel m_num;
        public UISprite m_qualityBg;
        public GameObject m_bind;
        public GameObject m_canUse;
        public UISprite m_forceSign;
    }

    /// <summary>
    /// 初始化Box
    /// </summary>
    /// <returns>成功返回true,失败返回false</returns>
    public static bool InitializeBox()
    {
        // Returns true only when it builds the template on this call; an already built template
        // also gives false, so callers test m_boxPrefab rather than the result.
        if (m_boxPrefab == null)
        {
            Transform tran = UIResourPath.iconBox.transform;
            if (tran == null)
            {
                return false;
            }
            //预制
            GameObject go = ItemManagement.GetItem(tran);
            if (go != null)
            {
                Transform pre = go.transform;
                m_boxPrefab = new BoxForClone();
                m_boxPrefab.m_cloneBox = go;
                m_boxPrefab.m_new = ItemManagement.GetNewObj(pre);
                m_boxPrefab.m_num = ItemManagement.GetItemNum(pre);
                m_boxPrefab.m_bind = ItemManagement.GetBindObj(pre);
                m_boxPrefab.m_canUse = ItemManagement.GetUseObj(pre);
                m_boxPrefab.m_icon = ItemManagement.GetIconUisprite(pre);
                m_boxPrefab.m_qualityBg = ItemManagement.GetQualityBgUisprite(pre);
                m_boxPrefab.m_forceSign = ItemManagement.GetForceSignSpr(pre);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 初始化ItemBg
    /// </summary>
    /// <returns>成功返回true,失败返回false</returns>
    public static bool InitializeItemBg()
    {
        if (m_itemBg == null)
        {
            Transform tran = UIResourPath.iconBox.transform;
            if (tran == null)
            {
                return false;
            }
            //预制
            GameObject go = tran.FindChild("ItemBG").gameObject;
            if (go != null)
            {
                Transform pre = go.transform;
                m_itemBg = new ItemBg();
                m_itemBg.itemBg = go;
                m_itemBg.lockBg = ItemManagement.GetLockBg(pre);
                m_itemBg.dressBg = ItemManagement.GetDressBg(pre);
                m_itemBg.dressLv = ItemManagement.GetDressLv(pre);
                m_itemBg.starts = new UISprite[5];
                Transform tmp = pre.FindChild("Starts");
                for (int i = 0; i < m_itemBg.starts.Length; i++)
                {
                    m_itemBg.starts[i] = tmp.FindChild(i.ToString()).GetComponent<UISprite>();
                }
                return true;
            }
        }
        return false;
    }
    #endregion

    #region 属性变化箭头
    public static void SetForceSign(UISprite spr, int value)
    {
        if (spr != null)
        {
            // Zero hides the arrow; a gain turns it green and pointing up, a loss red and pointing
            // down.
            if (value == 0)
            {
                spr.enabled = false;
            }
            else
            {
                spr.enabled = true;
                spr.color = (value > 0) ? Color.green : Color.red;
                spr.transform.localEulerAngles = (value > 0) ? upAngles : downAngles;
            }
        }
    }
    #endregion


    /// <summary>
    /// 添加品质特效
    /// </summary>
    private static void AddVfx(Transform trs, int quality)
    {
        // Only orange, blue and violet qualities get an effect, named by appending 1, 2 or 3; any
        // other quality returns without playing one.
        string vfxName = "ui/gg";
        switch (quality)
        {
            case (int)Constants.eItemQuality.ORANGE:
                {
                    vfxName += 1;
                    break;
                }
            case (int)Constants.eItemQuality.BLUE:
                {
                    vfxName += 2;
                    break;
                }
            case (int)Constants.eItemQuality.VIOLET:
                {
                    vfxName += 3;
                    break;
                }
            default:
                {
                    return;
                }
        }

        BindVFXContainer vfx = new BindVFXContainer();
        vfx.Bind(trs);
        if (vfx != null)
        {
            vfx.Play(vfxName, true, trs, layer: trs.gameObject.layer);
        }
    }
    /// <summary>
    /// 设置基本属性
    /// </summary>
    private static GameObject SetBaseInfo(GameObject parent, int icon, uint num, int quality, bool isBind, bool canUse, bool isNew, bool isItem, int forceSign = 0)
    {
        if (m_boxPrefab == null)
        {
            InitializeBox();
        }
        if (m_boxPrefab != null && parent != null)
        {
            // Items take their icon from the Pic resources and other goods from Icon.
            int resType = isItem ? (int)ResourceType.Pic : (int)ResourceType.Icon;
            //设置显示
            UIResourPath.SetAllIcon((ResourceType)resType, m_boxPrefab.m_icon, icon.ToString());
            // Items show a count only above 1 and other goods above 0, so an item stack of 1 hides
            // the label and a stack of 3 shows "3".
            if (num > 1 || (!isItem && num > 0))
            {
                m_boxPrefab.m_num.enabled = true;
                m_boxPrefab.m_num.text = num.ToString();
            }
            else
            {
                m_boxPrefab.m_num.enabled = false;
            }
            m_boxPrefab.m_new.SetActive(isNew);
            m_boxPrefab.m_bind.SetActive(isBind);
            // The CanUse object marks goods that can't be used, so it is shown when canUse is
            // false.
            m_boxPrefab.m_canUse.SetActive(!canUse);
            SetForceSign(m_boxPrefab.m_forceSign, forceSign);
            //设置品质,对应品质填入0-4(下标),装备(有品质道具)专属
            UIResourPath.GetQualityBgGrid(m_boxPrefab.m_qualityBg, quality);
            return NGUITools.AddChild(parent, m_boxPrefab.m_cloneBox);
        }
        return null;
    }
}
