/*
 * Drives a chat insert picker with pages for faces, common phrases and backpack goods (items,
 * equipment, jewels, souls). Clicks on faces, phrases and goods cells are forwarded to delegates
 * the owner sets through the public properties. The panel itself handles tab and frame switching
 * and blocks faces whose VIP level is too high. Awake caches page roots and wires tabs, Start
 * builds the face and phrase lists once and selects the Item page, and OnEnable refills the
 * current goods page whenever the panel is shown again. m_curPage is the state shared by tab
 * clicks and those refreshes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class InsertPanel : MonoBehaviour
{
    /// <summary>
    /// Each goods page shows at least this many cells, rounded up to full grid rows.
    /// </summary>
    const int KMinGridNr = 24;
    /// <summary>
    /// Top-level tabs; their values travel as listener parameters and are read back in
    /// OnChangePage.
    /// </summary>
    enum TPageType
    {
        Face = 0,
        History,
        Item,
        Common,
    }

    /// <summary>
    /// Indexes the per-page arrays below; End is their length, and UpdateCurPage only acts on
    /// values strictly between None and End.
    /// </summary>
    enum TItemPageType
    {
        None = -1,
        Item = 0,
        Equipment,
        Soul,
        Jewel,
        End,
    }
    /// <summary>
    /// Click handler given to every goods cell of the matching page.
    /// </summary>
    UIEventListener.VoidDelegate[] m_delegate = new UIEventListener.VoidDelegate[(int)TItemPageType.End];
    /// <summary>
    /// Starts at End so the first OnEnable, which runs before Start, refreshes nothing.
    /// </summary>
    TItemPageType m_curPage = TItemPageType.End;
    /// <summary>
    /// Grid parents ("Child" objects) of each goods page, filled in Awake.
    /// </summary>
    Transform[] m_trans = new Transform[(int)TItemPageType.End];
    /// <summary>
    /// Together with m_itemsGO, lets OnToggleItemChanged show the page whose tab toggle is on.
    /// </summary>
    UIToggle[] m_toggleItems = new UIToggle[(int)TItemPageType.End];
    GameObject[] m_itemsGO = new GameObject[(int)TItemPageType.End];
    /// <summary>
    /// Called by OnFaceIconClick only after the VIP check passes.
    /// </summary>
    private UIEventListener.VoidDelegate _voidDelegateFace;

    public UIEventListener.VoidDelegate voidDelegateFace
    {
        get { return _voidDelegateFace; }
        set { _voidDelegateFace = value; }
    }

    public UIEventListener.VoidDelegate voidDelegateItem
    {
        get { return m_delegate[(int)TItemPageType.Item]; }
        set { m_delegate[(int)TItemPageType.Item] = value; }
    }

    public UIEventListener.VoidDelegate voidDelegateEqui
    {
        get { return m_delegate[(int)TItemPageType.Equipment]; }
        set { m_delegate[(int)TItemPageType.Equipment] = value; }
    }

    public UIEventListener.VoidDelegate voidDelegateJewel
    {
        get { return m_delegate[(int)TItemPageType.Jewel]; }
        set { m_delegate[(int)TItemPageType.Jewel] = value; }
    }

    public UIEventListener.VoidDelegate voidDelegateSoul
    {
        get { return m_delegate[(int)TItemPageType.Soul]; }
        set { m_delegate[(int)TItemPageType.Soul] = value; }
    }

    /// <summary>
    /// Called with the clicked common-phrase row, whose "Label" child holds the sentence.
    /// </summary>
    private UIEventListener.VoidDelegate _voidDelegateUseful;

    public UIEventListener.VoidDelegate voidDelegateUseful
    {
        get { return _voidDelegateUseful; }
        set { _voidDelegateUseful = value; }
    }

    /// <summary>
    /// Small and large background frames, looked up again on every page change.
    /// </summary>
    Transform m_frame = null;
    Transform m_frameL = null;

    void OnChangePage(GameObject go)
    {
        UIEventListener uiListener = go.GetComponent<UIEventListener>();
        if (uiListener)
        {
            TPageType page = (TPageType)(int)uiListener.parameter;

            m_frame = transform.FindChild("Anchor/BGSprite");
            m_frameL = transform.FindChild("Anchor/BGSpriteL");

            // Face and Item use the small frame; History and Common use the large one.
            bool isLarge = !(page == TPageType.Item || page == TPageType.Face);
            if (m_frame)
            {
                m_frame.gameObject.SetActive(!isLarge);
            }
            if (m_frameL)
            {
                m_frameL.gameObject.SetActive(isLarge);
            }

            UIScrollView sv = null;
            if (page == TPageType.History)
            {
                sv = transform.FindChild("Anchor/HistoryPanel").GetComponent<UIScrollView>();
            }
            else if (page == TPageType.Common)
            {
                sv = transform.FindChild("Anchor/CommonPanel").GetComponent<UIScrollView>();
            }
            if (sv)
            {
                sv.ResetPosition();
            }
        }
    }

    void Awake()
    {

        m_trans[(int)TItemPageType.Equipment] = transform.Find("Anchor/EquipmentPanel/Child");
        m_trans[(int)TItemPageType.Item] = transform.Find("Anchor/ItemsPanel/Child");
        m_trans[(int)TItemPageType.Soul] = transform.Find("Anchor/SoulPanel/Child");
        m_trans[(int)TItemPageType.Jewel] = transform.Find("Anchor/JewelPanel/Child");

        //set close event
        GameObject closeGo = transform.FindChild("Anchor/FrameSprite").gameObject;
        // Assigned with "=", so this replaces any click handler already on the frame sprite.
        UIEventListener.Get(closeGo).onClick = OnCloseInsertPanel;
        InitEvent();
    }

    // Use this for initialization
    void Start()
    {
        // Face and phrase lists are built only here, so they are not rebuilt on later enables.
        SetFaceDelegate();
        SetCommondDelegate();

        m_curPage = TItemPageType.Item;
        UpdateCurPage();
    }

    void OnDestroy()
    {
    }

    void OnEnable()
    {
        // Reruns each time the panel is reactivated, for example after OnCloseInsertPanel hides
        // it, so goods counts stay current.
        UpdateCurPage();
    }

    void InitEvent()
    {
        GameObject go = transform.FindChild("Anchor/RightItemsGrid/Equipment").gameObject;
        if (go)
        {
            UIEventListener uiListener = UIEventListener.Get(go);
            // Each goods tab carries its page as the parameter, which OnClickTab reads back.
            uiListener.onClick = OnClickTab;
            uiListener.parameter = TItemPageType.Equipment;
            UIToggle toggle = go.GetComponent<UIToggle>();
            m_toggleItems[(int)TItemPageType.Equipment] = toggle;
        }
        m_itemsGO[(int)TItemPageType.Equipment] = transform.FindChild("Anchor/EquipmentPanel").gameObject;

        go = transform.FindChild("Anchor/RightItemsGrid/Items").gameObject;
        if (go)
        {
            UIEventListener uiListener = UIEventListener.Get(go);
            uiListener.onClick = OnClickTab;
            uiListener.parameter = TItemPageType.Item;
            UIToggle toggle = go.GetComponent<UIToggle>();
            m_toggleItems[(int)TItemPageType.Item] = toggle;
        }
        m_itemsGO[(int)TItemPageType.Item] = transform.FindChild("Anchor/ItemsPanel").gameObject;

        go = transform.FindChild("Anchor/RightItemsGrid/Jewel").gameObject;
        if (go)
        {
            UIEventListener uiListener = UIEventListener.Get(go);
            uiListener.onClick = OnClickTab;
            uiListener.parameter = TItemPageType.Jewel;
            UIToggle toggle = go.GetComponent<UIToggle>();
            m_toggleItems[(int)TItemPageType.Jewel] = toggle;
        }
        m_itemsGO[(int)TItemPageType.Jewel] = transform.FindChild("Anchor/JewelPanel").gameObject;

        go = transform.FindChild("Anchor/RightItemsGrid/Soul").gameObject;
        if (go)
        {
            UIEventListener uiListener = UIEventListener.Get(go);
            uiListener.onClick = OnClickTab;
            uiListener.parameter = TItemPageType.Soul;
            UIToggle toggle = go.GetComponent<UIToggle>();
            m_toggleItems[(int)TItemPageType.Soul] = toggle;
        }
        m_itemsGO[(int)TItemPageType.Soul] = transform.FindChild("Anchor/SoulPanel").gameObject;

        go = transform.FindChild("Anchor/TypeGrid/Items").gameObject;
        if (go)
        {
            UIEventListener uiListener = UIEventListener.Get(go);
            // Must be assigned with "=" before the "+=" further down; done the other way round it
            // would wipe out OnChangePage on this same object.
            uiListener.onClick = OnToggleItemChanged;
        }

        Transform trans = transform.FindChild("Anchor/TypeGrid/Face");
        if (trans)
        {
            UIEventListener uiListener = UIEventListener.Get(trans.gameObject);
            uiListener.onClick += OnChangePage;
            uiListener.parameter = TPageType.Face;
            // Applied right away so the panel starts with the Face frame layout.
            OnChangePage(trans.gameObject);
        }

        trans = transform.FindChild("Anchor/TypeGrid/Items");
        if (trans)
        {
            UIEventListener uiListener = UIEventListener.Get(trans.gameObject);
            uiListener.onClick += OnChangePage;
            uiListener.parameter = TPageType.Item;
        }

        trans = transform.FindChild("Anchor/TypeGrid/Useful");
        if (trans)
        {
            UIEventListener uiListener = UIEventListener.Get(trans.gameObject);
            uiListener.onClick += OnChangePage;
            uiListener.parameter = TPageType.Common;
        }

        trans = transform.FindChild("Anchor/TypeGrid/History");
        if (trans)
        {
            UIEventListener uiListener = UIEventListener.Get(trans.gameObject);
            uiListener.onClick += OnChangePage;
            uiListener.parameter = TPageType.History;
        }
    }

    void SetFaceDelegate()
    {

        Transform faceTrans = transform.Find("Anchor/FacePanel/Child");
        Transform split = transform.Find("Anchor/FacePanel/Child/Split");

        UIAtlas atlas = UIResourPath.expression;

        // Faces are grouped by the VIP level this table gives their prefix; faces with no entry or
        // level 0 go under key 100.
        Dictionary<string, int> vips = HTMLUtilities.expressionVip;
        Dictionary<string, HTMLUtilities.TFace> dic = HTMLUtilities.supportedFace;
        Dictionary<int, List<HTMLUtilities.TFace>> dicSort = new Dictionary<int, List<HTMLUtilities.TFace>>();
        foreach (KeyValuePair<string, HTMLUtilities.TFace> kvp in dic)
        {
            int vipFlag = 0;
            // TryGetValue leaves vipFlag at 0 when the prefix is missing.
            vips.TryGetValue(kvp.Value.m_prefix, out vipFlag);
            if (vipFlag == 0)
            {
                vipFlag = 100;
            }
            List<HTMLUtilities.TFace> list = null;
            if (!dicSort.TryGetValue(vipFlag, out list))
            {
                list = new List<HTMLUtilities.TFace>();
                dicSort.Add(vipFlag, list);
            }
            list.Add(kvp.Value);
        }
        List<KeyValuePair<int, List<HTMLUtilities.TFace>>> ordered = new List<KeyValuePair<int, List<HTMLUtilities.TFace>>>();
        foreach (KeyValuePair<int, List<HTMLUtilities.TFace>> kvp in dicSort)
        {
            ordered.Add(kvp);
        }
        // Groups are sorted by ascending key, so key 100 comes after every smaller level.
        ordered.Sort((KeyValuePair<int, List<HTMLUtilities.TFace>> a, KeyValuePair<int, List<HTMLUtilities.TFace>> b) =>
        {
            return a.Key - b.Key;
        });

        int w = 64;
        int h = 64;
        int count = 0;
        int colume = 0;
        Vector2 pos = Vector2.zero;
        Vector2 gridSize = Vector2.zero;

        UIGrid faceGrid = faceTrans.GetComponent<UIGrid>();
        if (faceGrid != null)
        {
            gridSize = new Vector2(faceGrid.cellWidth, faceGrid.cellHeight);
            // With no grid component gridSize stays zero and colume stays 0, so every face starts
            // a new row at the same spot.
            colume = faceGrid.maxPerLine;
        }


        if (split != null)
        {
            // The split label only serves as a template; clones are shown per group.
            split.gameObject.SetActive(false);
        }

        int vip = Singleton<Common.VipManager>.Instance.VipLevel;
        for (int i = 0; i < ordered.Count; ++i)
        {
            KeyValuePair<int, List<HTMLUtilities.TFace>> kvp = ordered[i];
            // Key 100 stands for "no VIP needed", so it is compared as level 0.
            int curVip = kvp.Key == 100 ? 0 : kvp.Key;
            List<HTMLUtilities.TFace> list = kvp.Value;
            if (list.Count == 0)
            {
                continue;
            }

            // A group that ended mid-row pushes the next group down one row and back to the left.
            if (count != 0)
            {
                count = 0;
                pos.y -= gridSize.y;
                pos.x = 0;
            }

            GameObject spliteNode = split != null ? NGUITools.AddChild(faceTrans.gameObject, split.gameObject) : null;
            if (spliteNode) 
            {
                spliteNode.transform.localPosition = new Vector3(split.localPosition.x, pos.y, 0.0f);
                spliteNode.SetActive(true);
                UILabel label = spliteNode.GetComponent<UILabel>();
                if (label != null)
                {
                    // After the header the cursor moves down half a cell plus half the label; a
                    // cell 80 high and a label 30 high give 55.
                    pos.y -= (gridSize.y + label.height) / 2;
                    if (curVip > 0)
                    {
                        string txt = Locale.TextManager.GetText_S(Locale.TextDef.Vip_NeedLevel);
                        label.text = string.Format(txt, curVip);
                    }
                    else
                    {
                        label.text = Locale.TextManager.GetText_S(Locale.TextDef.ChatCommonlyUsedLanguage);
                    }
                }
            }

            for (int j = 0; j < list.Count; ++j)
            {
                HTMLUtilities.TFace face = list[j];
                int type = (int)face.m_type;
                // Faces above the player's VIP level are drawn gray; they stay clickable and
                // OnFaceIconClick blocks them.
                GameObject obj = SetupFace(faceTrans, atlas, face, w, h, (int)gridSize.x, (int)gridSize.y, curVip <= vip ? Color.white : Color.gray);
                if (obj != null)
                {
                    obj.transform.localPosition = pos;
                    // After colume faces the cursor wraps to the next row; otherwise it steps one
                    // cell right.
                    if (++count >= colume)
                    {
                        count = 0;
                        count = 0;
                        pos.x = 0;
                        pos.y -= gridSize.y;
                    }
                    else
                    {
                        pos.x += gridSize.x;
                    }
                }
            }
        }
    }


    GameObject SetupFace(Transform parent, UIAtlas atlas, HTMLUtilities.TFace face, int w, int h, int selw, int selh, Color color)
    {
        // Returns null so the caller skips placing the face and the layout cursor does not
        // advance.
        if (parent == null || face == null)
        {
            return null;
        }

        GameObject child = NGUITools.AddChild(parent.gameObject);
        child.name = face.m_prefix;

        UISprite spriteIcon = child.AddComponent<UISprite>();
        spriteIcon.atlas = atlas;
        spriteIcon.spriteName = face.m_prefix;
        spriteIcon.width = w;
        spriteIcon.height = h;
        spriteIcon.color = color;
        // Every type except Frame gets a looping animation using the sprite list stored under its
        // prefix, at 5 frames a second.
        if (face.m_type != HTMLUtilities.TFaceType.Frame)
        {
            UISpriteAnimation spriteAni = child.AddComponent<UISpriteAnimation>();
            Dictionary<string, List<string>> dicSpr = HTMLUtilities.prefixSprs;
            List<string> list = null;
            if (dicSpr.TryGetValue(face.m_prefix, out list))
            {
                spriteAni.SetSprites(list);
            }
            spriteAni.snap = false;
            spriteAni.isLoop = true;
            spriteAni.framesPerSecond = spriteAni.isLoop ? 5 : 5;
        }
        BoxCollider collider = child.AddComponent<BoxCollider>();
        // Collider and selection sprite use the grid cell size, while the icon itself uses w and
        // h.
        collider.size = new Vector3(selw, selh, 0);
        child.AddComponent<TweenColor>();
        child.AddComponent<UIDragScrollView>();

        {
            GameObject selGo = NGUITools.AddChild(child);
            selGo.name = "Select";
            UISprite selSpr = selGo.AddComponent<UISprite>();

            UIResourPath.SetAllSprite(ResourceType.Public, selSpr, "Select");

            selSpr.width = selw;
            selSpr.height = selh;

            UIToggle toggle = child.AddComponent<UIToggle>();
            // All faces share toggle group 23, so only one face shows the selection sprite at a
            // time.
            toggle.group = 23;
            toggle.activeSprite = selSpr;
        }

        UIEventListener uiListener = UIEventListener.Get(child);
        uiListener.onClick += OnFaceIconClick;
        // The face record is read back in OnFaceIconClick for the VIP check.
        uiListener.parameter = face;
        return child;
    }

    void SetCommondDelegate()
    {

        Transform commonlyTrans = transform.Find("Anchor/CommonPanel/Child");
        UIGrid grid = commonlyTrans != null ? commonlyTrans.GetComponent<UIGrid>() : null;

        List<int> keys = Database.ChatCommon.GetKeys(false, null);
        for (int i = 0; i < keys.Count; ++i)
        {
            GameObject item = NGUITools.AddChild(commonlyTrans.gameObject);
            // Zero-padded indices ("000", "001", ...) give names that sort in the same order as
            // the keys.
            item.name = i.ToString("000");
            item.AddComponent<TweenColor>();
            item.AddComponent<UIDragScrollView>();

            UISprite spr = item.AddComponent<UISprite>();
            UIResourPath.SetAllSprite(ResourceType.Public, spr, "List_panel_2");
            spr.width = (int)grid.cellWidth;
            // Two units shorter than the cell, leaving a gap between rows, while the collider
            // keeps the full cell.
            spr.height = (int)grid.cellHeight - 2;
            spr.depth = 11;
            spr.type = UIBasicSprite.Type.Sliced;

            BoxCollider collider = item.AddComponent<BoxCollider>();
            collider.size = new Vector3(grid.cellWidth, grid.cellHeight);

            UIEventListener uiListener = UIEventListener.Get(item);
            uiListener.onClick = OnSendCommond;

            GameObject label = NGUITools.AddChild(item);
            label.name = "Label";
            UILabel lab = label.AddComponent<UILabel>();

            lab.width = spr.width;
            lab.height = spr.height;
            lab.depth = 20;
            UIResourPath.SetNormalFont(lab);

            lab.text = Database.ChatCommon.Get(keys[i]).sentence;
        }
    }
    private void RefresGoods(Transform parentTrans, List<Goods.GoodsInfoBase> goods, UIEventListener.VoidDelegate eventDelegate)
    {
        if (parentTrans == null || goods == null) { return; }
        UIGrid grid = parentTrans.GetComponent<UIGrid>();
        if (grid)
        {

            // The cell count is at least 24, rounded up to a full row and never below the cells
            // already present: 25 goods with 6 per line give 30, while 0 goods with 5 per line
            // give 25.
            int count = goods.Count >= KMinGridNr ? goods.Count : KMinGridNr;
            int end = count % grid.maxPerLine;
            if (end > 0)
            {
                count += grid.maxPerLine - end;
            }
            // Existing cells are reused and never removed; any surplus is blanked below.
            count = count >= parentTrans.childCount ? count : parentTrans.childCount;

            for (int i = 0; i < count; ++i)
            {
                GoodGrid gg = null;
                // Indices past the current children get a new empty cell parented to the grid with
                // a reset transform and the grid's layer.
                Transform t = i >= parentTrans.childCount ? null : parentTrans.GetChild(i);
                if (t == null)
                {
                    gg = GoodGrid.CreateEmpty();
                    Transform curTrans = gg.transform;
                    curTrans.parent = grid.transform;
                    curTrans.localPosition = Vector3.zero;
                    curTrans.localRotation = Quaternion.identity;
                    curTrans.localScale = Vector3.one;
                    gg.gameObject.layer = grid.gameObject.layer;
                }
                else
                {
                    gg = t.GetComponent<GoodGrid>();
                }


                if (i < goods.Count)
                {
                    // Equipment cells are named by unique id, other goods by their item id.
                    if (typeof(Goods.EquipInfo) == goods[i].GetType()) {
                        gg.gameObject.name = goods[i].m_uid.ToString();
                    } else {
                        gg.gameObject.name = goods[i].m_id.ToString();
                    }
                    gg.Set(goods[i], 0);
                    gg.OnClick = eventDelegate;
                }
                else
                {
                    // Cells past the end of the goods list are cleared and renamed so old contents
                    // do not remain.
                    gg.SetEmpty();
                    gg.gameObject.name = "Empty_" + i;
                }
            }

            grid.repositionNow = true;

            UIScrollView panel = parentTrans.parent.GetComponent<UIScrollView>();
            // Only an active scroll view is reset.
            if (panel != null && panel.gameObject.activeSelf)
            {
                panel.ResetPosition();
            }
        }
    }

    void UpdateCurPage()
    {
        if (m_curPage > TItemPageType.None && m_curPage < TItemPageType.End)
        {
            List<Goods.GoodsInfoBase> goodsInfo = new List<Goods.GoodsInfoBase>();
            switch (m_curPage)
            {
                case TItemPageType.Item:
                    List<Goods.ItemInfo> items = Singleton<Goods.BackpackInfoManager>.Instance.GetItemList();
                    for (int i = 0; i < items.Count; ++i)
                    {
                        goodsInfo.Add(items[i]);
                    }
                    break;
                case TItemPageType.Equipment:
                    List<Goods.EquipInfo> equips = Singleton<Goods.BackpackInfoManager>.Instance.GetEquipList(true);
                    for (int i = 0; i < equips.Count; ++i)
                    {
                        goodsInfo.Add(equips[i]);
                    }
                    break;
                case TItemPageType.Soul:
                    // The Soul page adds nothing, so all of its cells end up empty.
                    break;
                case TItemPageType.Jewel:
                    List<Goods.GoodsInfoBase> items1 = Singleton<Goods.BackpackInfoManager>.Instance.GetBaseInfo(Goods.ContainerType.Item_Location_Gem_Bag);
                    for (int i = 0; i < items1.Count; ++i)
                    {
                        goodsInfo.Add(items1[i]);
                    }
                    break;
            }
            // The page's grid, its goods and its click delegate are chosen by the same index.
            RefresGoods(m_trans[(int)m_curPage], goodsInfo, m_delegate[(int)m_curPage]);
        }
    }

    void OnClickTab(GameObject go)
    {
        UIEventListener listener = go == null ? null : go.GetComponent<UIEventListener>();
        if (listener != null)
        {
            TItemPageType page = (TItemPageType)(int)listener.parameter;
            // Clicking the tab that is already current triggers no refresh.
            if (page != m_curPage)
            {
                m_curPage = page;
                UpdateCurPage();
            }
        }
    }

    void OnToggleItemChanged(GameObject go)
    {
        for (int i = 0; i < (int)TItemPageType.End; ++i)
        {
            if (m_toggleItems[i] != null && m_itemsGO[i])
            {
                // Shows each goods page whose tab toggle is on and hides the others; runs when the
                // Items type tab is clicked.
                m_itemsGO[i].SetActive(m_toggleItems[i].value);
            }
        }
    }


    void OnSendCommond(GameObject go)
    {
        if (_voidDelegateUseful != null) { _voidDelegateUseful(go); }
    }

    void OnFaceIconClick(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        HTMLUtilities.TFace face = listener == null ? null : (HTMLUtilities.TFace)listener.parameter;
        int vip = 0;
        Dictionary<string, int> vips = HTMLUtilities.expressionVip;
        // Only faces listed in the VIP table with a level above the player's are blocked; unlisted
        // faces always pass.
        if (face != null && vips.TryGetValue(face.m_prefix, out vip) &&
            vip > Singleton<Common.VipManager>.Instance.VipLevel)
        {
            ButtonInformation message = new ButtonInformation();
            message.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(Locale.TextDef.Vip_NotEnoughFace), message, null, 0, MsgPriority.Low, true);
            // A blocked face shows the message and never reaches the face delegate.
            return;
        }
        if (_voidDelegateFace != null) { _voidDelegateFace(go); }
    }

    void OnCloseInsertPanel(GameObject go)
    {
        // Only hides the panel; OnEnable refreshes the current goods page when it is shown again.
        gameObject.SetActive(false);
    }
}
