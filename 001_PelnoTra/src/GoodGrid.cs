/*
 * Builds and updates one goods slot from a shared prefab, showing the icon, quantity, quality
 * frame and bind mark for an item, an equipment, a goods info object, or nothing. Each Create
 * overload clones the prefab, adds this component, and calls the matching Set. Set records the
 * data and its type, then redraws through SetupUI. SetupUI reveals the widgets, hides them again
 * when there is nothing to draw, and sets the quality frames last. A click on the background goes
 * to a delegate the caller sets or, by default, to a tips panel for the stored data.
 */
using System;
using UnityEngine;
using Goods;
using Database;
using Game;

internal class GoodGrid : MonoBehaviour
{
#region public area
    /// <summary>
    /// Tells SetupUI and OnClickItem which of m_good, m_item or m_equip to read.
    /// </summary>
    public enum TDataType
    {
        EDType_Empty = 0,
        EDType_GoodBaseInfo,
        EDType_Item,
        EDType_Equipment,
    }

    /// <summary>
    /// Loaded once when the class is first used and shared by every Create overload.
    /// </summary>
    static UnityEngine.GameObject prefab = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.GameObject>("UI/Panel/ChatSystem/Item");

	// good -> ItemInfo or EquipInfo
    public static GoodGrid Create(GoodsInfoBase good, int param = 0)
    {
        GameObject gameObj = UnityEngine.Object.Instantiate(prefab) as GameObject;
        if (gameObj != null)
        {
            // On an active clone, Awake runs as the component is added, so the child widgets are
            // found before Set draws into them.
            GoodGrid go = gameObj.AddComponent<GoodGrid>();
            go.Set(good, param);
            return go;
        }

        return null;
    }

    /// <summary>
    /// Here num is the stack count shown on the number label.
    /// </summary>
    public static GoodGrid Create(Database.Item item, int num = 0)
    {
        GameObject gameObj = UnityEngine.Object.Instantiate(prefab) as GameObject;
        if (gameObj != null)
        {
            GoodGrid go = gameObj.AddComponent<GoodGrid>();
            go.Set(item, num);
            return go;
        }

        return null;
    }

    /// <summary>
    /// For equipment, param serves as the quality index for the frame sprites.
    /// </summary>
    public static GoodGrid Create(Database.Equipment equip, int param = 0)
    {
        GameObject gameObj = UnityEngine.Object.Instantiate(prefab) as GameObject;
        if (gameObj != null)
        {
            GoodGrid go = gameObj.AddComponent<GoodGrid>();
            go.Set(equip, param);
            return go;
        }

        return null;
    }

    public static GoodGrid CreateEmpty()
    {
        GameObject gameObj = UnityEngine.Object.Instantiate(prefab) as GameObject;
        if (gameObj != null)
        {
            GoodGrid go = gameObj.AddComponent<GoodGrid>();
            go.SetEmpty();
            return go;
        }

        return null;
    }

    public UISprite sprQualityBg
    {
        get
        {
            return m_sprQualityBg;
        }
    }

    public UISprite sprBg
    {
        get
        {
            return m_Bg;
        }
    }

    public UISprite sprBind
    {
        get
        {
            return m_sprBind;
        }
    }

    public UILabel lbNum
    {
        get
        {
            return m_lbNum;
        }
    }

    private void Awake()
    {
        // Clears any toggle selection the prefab carries.
        UIToggle toggle = transform.GetComponent<UIToggle>();
        if (toggle != null)
        {
            toggle.value = false;
        }

        m_sprIcon = transform.FindChild("Icon").GetComponent<UISprite>();
        m_lbNum = transform.FindChild("Num").GetComponent<UILabel>();
        m_sprQuality = transform.FindChild("Quality").GetComponent<UISprite>();
        m_sprQualityBg = transform.FindChild("QualityBG").GetComponent<UISprite>();
        m_sprBind = transform.FindChild("Bind").GetComponent<UISprite>();
        m_Bg = transform.FindChild("BG").GetComponent<UISprite>();
        UIEventListener l = UIEventListener.Get(m_Bg.gameObject);
        l.onClick = OnClickGood;

        // Draws the current type, which stays Empty until a Set call, then hides the bind mark.
        SetupUI();
        SetBind(false);
    }

    public void Set(GoodsInfoBase good, int num)
    {
        // Data is compared by reference, so passing the same object again after changing its
        // fields skips the redraw.
        if (m_good == good && m_param == num && m_dataType == TDataType.EDType_GoodBaseInfo)
        {
            return;
        }

        m_dataType = TDataType.EDType_GoodBaseInfo;
        m_good = good;
        m_param = num;
        // An inactive slot stores the data without redrawing it.
        if (gameObject.activeSelf)
        {
            SetupUI();
            // Only this overload sets the bind mark from the data, and good must not be null while
            // the slot is active.
            SetBind(good.isBind);
        }
    }

    public void SetBind(bool bind)
    {
        if (m_sprBind)
        {
            m_sprBind.gameObject.SetActive(bind);
        }
    }

    public void Set(Equipment equip, int param)
    {
        if (m_equip == equip && m_param == param && m_dataType == TDataType.EDType_Equipment)
        {
            return;
        }

        m_dataType = TDataType.EDType_Equipment;
        m_equip = equip;
        m_param = param;
        if (gameObject.activeSelf)
        {
            SetupUI();
        }
    }

    public void Set(Database.Item item, int num)
    {
        if (m_item == item && m_param == num && m_dataType == TDataType.EDType_Item)
        {
            return;
        }

        m_dataType = TDataType.EDType_Item;
        m_item = item;
        m_param = num;
        // Unlike the other overloads, this one redraws whether or not the object is active.
        SetupUI();
    }

    public void SetNumber(int num)
    {
        // Only item slots take a count; the call does nothing for other types.
        if (m_dataType == TDataType.EDType_Item)
        {
            m_param = num;
            if (m_lbNum)
            {
                m_lbNum.text = num.ToString();
                m_lbNum.gameObject.SetActive(true);
            }
        }
    }

    public void SetNumber(string param, Color color)
    {
        if (m_dataType == TDataType.EDType_Item)
        {
            // m_param becomes 0, so a later SetupUI would hide this custom text, because SetupItem
            // shows the number only for counts above 0.
            m_param = 0;
            if (m_lbNum)
            {
                m_lbNum.text = param;
                m_lbNum.color = color;
                m_lbNum.gameObject.SetActive(true);
            }
        }
    }

    public void SetEmpty()
    {
        m_dataType = TDataType.EDType_Empty;
        if (gameObject.activeSelf)
        {
            SetupUI();
        }
    }

    public void DisableEffect()
    {
        // An empty name only removes the current effect.
        SetEffect(string.Empty);
    }

    public void SetEffect(string effect)
    {
        Transform t = transform.FindChild("effect");
        if (t)
        {
            // The old effect is destroyed at once, so it is gone before the new child takes the
            // same name.
            UnityEngine.Object.DestroyImmediate(t.gameObject);
        }

        if (!string.IsNullOrEmpty(effect))
        {
            UnityEngine.Object obj = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>(effect);
            if (obj != null)
            {
                GameObject go = UnityEngine.Object.Instantiate(obj) as GameObject;
                // The clone and every child under it take this slot's layer.
                ModifyModelLayer(go.transform, gameObject.layer);
                // This name is what the next SetEffect call looks for when removing the old
                // effect.
                go.name = "effect";
                go.transform.parent = transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.transform.localRotation = Quaternion.identity;
                if (go != null)
                {
                    go.SetActive(true);
                    // Particle systems on inactive children are included, and each one is started.
                    foreach (ParticleSystem p in go.transform.GetComponentsInChildren<ParticleSystem>(true))
                    {
                        p.Play();
                    }
                    foreach (UITexture widget in go.transform.GetComponentsInChildren<UITexture>(true))
                    {
                        // Every texture widget in the effect is drawn at depth 10.
                        widget.depth = 10;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Walks the hierarchy depth first, setting the layer on this node and on each descendant.
    /// </summary>
    private void ModifyModelLayer(Transform trans, int layer)
    {
        if (trans != null)
        {
            trans.gameObject.layer = layer;
            for (int i = 0; i < trans.childCount; i++)
            {
                ModifyModelLayer(trans.GetChild(i), layer);
            }
        }
    }
#endregion

#region get attr region
    public TDataType type
    {
        get
        {
            return m_dataType;
        }
    }

    public GoodsInfoBase good
    {
        get
        {
            return m_good;
        }
    }

    public Database.Equipment equip
    {
        get
        {
            return m_equip;
        }
    }

    public Database.Item item
    {
        get
        {
            return m_item;
        }
    }

    /// <summary>
    /// Holds the stack count for items and for goods info items, and the quality index for
    /// equipment.
    /// </summary>
    public int param
    {
        get
        {
            return m_param;
        }
    }

    /// <summary>
    /// When set, clicks go to this delegate instead of the default tips panel.
    /// </summary>
    public UIEventListener.VoidDelegate OnClick
    {
        get
        {
            return m_goodDelegate;
        }
        set
        {
            m_goodDelegate = value;
        }
    }
#endregion

#region private
    private UIEventListener.VoidDelegate m_goodDelegate = null;

    private UISprite m_sprIcon = null;
    private UISprite m_sprQuality = null;
    private UISprite m_sprQualityBg = null;        
    private UISprite m_sprBind = null;
    private UISprite m_Bg = null;
    private UILabel m_lbNum = null;

    private GoodsInfoBase m_good = null;
    private Database.Equipment m_equip = null;
    private Database.Item m_item = null;
    private int m_param = 0;
    private TDataType m_dataType = TDataType.EDType_Empty;

    private void SetupUI()
    {
        // A value of -1 hides the quality frame and its background in SetupQuality.
        int quality = -1;
        // Shows the icon, number and quality background first; the cases below hide them again
        // when there is no data.
        SetupEmpty(false);
        switch (m_dataType)
        {
            case TDataType.EDType_Empty:
                SetupEmpty(true);
                break;
            case TDataType.EDType_Item:
                {
                    SetupItem(m_item);
                    quality = (m_item != null) ? m_item.quality : 0;
                }
                break;
            case TDataType.EDType_Equipment:
                {
                    SetupEquip(m_equip);
                    // Equipment quality comes from the caller's param, not from the equipment
                    // record.
                    quality = m_param;
                }
                break;
            case TDataType.EDType_GoodBaseInfo:
                {
                    ItemInfo item = m_good as ItemInfo;
                    EquipInfo equip = m_good as EquipInfo;
                    if (item != null)
                    {
                        // Goods info supplies only an id, so the icon comes from the Database
                        // tables, and a missing record draws as empty.
                        Database.Item i = (item != null) ? Database.Item.Get((int)item.m_id) : null;
                        SetupItem(i);
                        quality = (i != null) ? i.quality : 0;
                    }
                    else if (equip != null)
                    {
                        Database.Equipment e = (equip != null) ? Database.Equipment.Get((int)equip.m_id) : null;
                        SetupEquip(e);
                        // Quality here comes from the goods info, not from the table record.
                        quality = equip.m_quality;
                    }
                    else
                    {
                        SetupEmpty(true);
                    }
                }
                break;
            default:
                break;
        }
        // Runs last, so a missing item record still shows the quality 0 frames after SetupEmpty
        // hid the background.
        SetupQuality(quality);
    }

    private void SetupQuality(int q)
    {
        if (m_sprQuality)
        {
            m_sprQuality.gameObject.SetActive(q >= 0);
            if (q >= 0)
            {
                // Sprite names are built from the quality; for example, 3 gives Grid_3 here and
                // Gridbak_3 for the background.
                UIResourPath.SetAllSprite(ResourceType.Public, m_sprQuality, "Grid_" + q);
            }
        }

        if (m_sprQualityBg)
        {
            m_sprQualityBg.gameObject.SetActive(q >= 0);
            if (q >= 0)
            {
                UIResourPath.SetAllSprite(ResourceType.Public, m_sprQualityBg, "Gridbak_" + q);
            }
        }   
    }

    private void SetupEquip(Equipment equip)
    {
        if (equip != null)
        {
            if (m_sprIcon != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Equip, m_sprIcon, equip.Icon.ToString());
            }

            if (m_lbNum != null)
            {
                // Equipment slots hide the count label.
                m_lbNum.gameObject.SetActive(false);
            }
        }
        else
        {
            SetupEmpty(true);
        }
    }

    private void SetupItem(Database.Item item)
    {
        if (item != null)
        {
            if (m_sprIcon != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Item, m_sprIcon, item.iconPath.ToString());
            }

            if (m_lbNum != null)
            {
                m_lbNum.text = m_param.ToString();
                // The label is hidden for a count of 0 or below.
                m_lbNum.gameObject.SetActive(m_param > 0);
            }
        }
        else
        {
            SetupEmpty(true);
        }
    }

    private void SetupEmpty(bool isEmpty)
    {
        if (m_sprIcon != null)
        {
            m_sprIcon.gameObject.SetActive(!isEmpty);
        }

        if (m_lbNum != null)
        {
            m_lbNum.gameObject.SetActive(!isEmpty);
        }

        if (m_sprQualityBg != null)
        {
            m_sprQualityBg.gameObject.SetActive(!isEmpty);
        }
    }

    private void OnClickGood(GameObject go)
    {
        if (m_goodDelegate != null)
        {
            // The delegate receives the slot's own object, not the clicked background.
            m_goodDelegate(gameObject);
        }
        else
        {
            OnClickItem(gameObject);
        }
    }

    private void OnClickItem(GameObject go)
    {
        if (go != null)
        {
            // go is always this slot's own object here, passed from OnClickGood, so the GoodGrid
            // is found on it.
            GoodGrid gg = go.transform.GetComponent<GoodGrid>();
            switch (gg.type)
            {
                case TDataType.EDType_Item:
                    {
                        if (gg.item != null)
                        {
                            if(gg.item.useType == 14)//召唤灵兽使用后展示模型
                            {
                                RechargeShowPetPanel.Open(gg.item); 
                            }
                            else
                            {
                                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(gg.item.id, go, false);
                            }
                        }
                    }
                    break;
                case TDataType.EDType_Equipment:
                    {
                        if (gg.equip != null)
                        {
                            // Equipment tips use the table id plus param, while the goods info
                            // tips below use the instance m_uid instead.
                            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(gg.equip.id, gg.param, false, go);
                        }
                    }
                    break;
                case TDataType.EDType_GoodBaseInfo:
                    {
                        GoodsInfoBase base_info = gg.good;
                        ItemInfo item = base_info as ItemInfo;
                        EquipInfo equip = base_info as EquipInfo;
                        if (item != null)
                        {
                            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(item.m_uid, go, null, null, true);
                        }
                        else if (equip != null)
                        {
                            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(equip.m_uid, go, null, null, true);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
#endregion
}
