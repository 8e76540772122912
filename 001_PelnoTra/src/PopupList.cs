/*
 * Builds an NGUI drop-down list under the GameObject that holds this component. Clicking that
 * object toggles a clipped, scrollable column of options; clicking an option stores its index,
 * marks it, reports it through the changed callback and closes the list. Either SetOptions
 * overload rebuilds the list: Clear, then SetupPopupList, SetupBackgound, SetupGrid, SetupList and
 * SetupOptios, in that order, because each step reads fields the previous one fills (m_itemSize,
 * m_itemCount, m_background, m_options, m_grid). Each option is renamed to its index string, and
 * OnSelectItem parses that name back to find it. Opening and closing toggle the list's active
 * state and a collider on the list background that is twice the screen's size.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;


public class PopupList : MonoBehaviour
{
    /// <summary>
    /// Gets the selected index and the matching option GameObject; the GameObject is null if no
    /// grid child is named after that index.
    /// </summary>
    public delegate void OnChangedOptionDelegate(int index, GameObject option);

    public enum Expanding
    {
        Up,
        Down,
        Left,
        Right
    };

    /// <summary>
    /// Read only in Awake, where it goes to the string overload of SetOptions; a null or empty list
    /// builds nothing.
    /// </summary>
    public List<string> items;
    public Expanding expanding;
    /// <summary>
    /// Extra pixels added to each option's height and to the grid cell height, and the left inset
    /// of the choose markers inside an option.
    /// </summary>
    public int offset = 3;

    private OnChangedOptionDelegate m_onChanged;
    private UIPanel m_panel;
    private UIGrid m_grid;
    private UIScrollView m_scroll;  //panel上的Scrollview
    private BoxCollider m_boxCollider;
    private UISprite m_background;  //框体背景
    private UISprite m_buttonSpr;   //按键图标
    private Transform m_popupList;
    private Transform m_options;
    /// <summary>
    /// Bounds of the first option only; every grid cell, clip width and item collider uses this
    /// size.
    /// </summary>
    private Vector3 m_itemSize;
    private string m_defaultItemBg = "FontText1";
    private int m_itemCount;
    
    /// <summary>
    /// Stores whatever index OnSelectItem receives, so SetSelect can leave it out of range.
    /// </summary>
    private int m_select = 0;       //当前选定的item

    private string m_defaultBg = "BasePanel_2";
    private string m_chooseBgSpr = "Selected_Slot";
    private string m_chooseSpr   = "Selected";    

    /// <summary>
    /// Padding between the list background and the options: x is added on both sides of the width,
    /// and y on both ends of the height and subtracted from the clip height.
    /// </summary>
    private Vector2 m_offset = new Vector2(12f, 18f);
    private bool m_bOpened = false;
    /// <summary>
    /// When false, clicking the button does nothing, but an open list still closes on an option or
    /// background click.
    /// </summary>
    private bool m_enable = true;
    private float m_tweenTime = 0.12f;
    /// <summary>
    /// Open and closed positions and scales are filled by InitTweenPosition from the list position
    /// and background size.
    /// </summary>
    private Vector3 m_opendEndPosition;
    private Vector3 m_closeEndPosition;
    private Vector3 m_opendEndScale;
    private Vector3 m_closeEndScale;
    private TweenPosition m_tp = null;




    void Awake()
    {
        // Builds from the inspector fields; if the list is empty nothing is built and the method
        // returns false.
        SetOptions(items, expanding);
    }


    /// <summary>
    /// 设置回调，每当一个item被点击的时候触发，这个回调将会拿到点击的item的index和item对应的gameobject 
    /// </summary>
    public OnChangedOptionDelegate changed
    {
        get
        {
            return m_onChanged;
        }
        set
        {
            m_onChanged = value;
        }
    }

    /// <summary>
    /// 当前选定对应的索引，若超出Items数量则默认为0
    /// </summary>
    public int value
    {
        get
        {
            return m_select;
        }
        set
        {
            // Out-of-range values fall back to index 0. With 3 items, setting 5 selects 0 and
            // notifies with 0.
            if(value >= m_itemCount || value < 0)
            {
                OnSelectItem(0, true);
            }
            else
            {
                OnSelectItem(value, true);
            }
        }
    }

    public bool enable
    {
        get
        {
            return m_enable;
        }
        set
        {
            m_enable = value;
        }
    }




    /// <summary>
    /// 设置选项列表
    /// items 列表显示选项
    /// ex菜单延伸方向
    /// background 背景精灵
    /// 不会调用回调,warning: 菜单收缩方向与Button不能重叠，不然遮挡Button
    /// </summary>
    public bool SetOptions(List<string> items, Expanding ex, UISprite background = null, int defaultSel = 0, bool showChoose = true)
    {
        //设置按键图标
        m_buttonSpr = GetComponent<UISprite>();
        // The UISprite on this object is the button graphic, and its size sets each generated
        // option's size.
        if(m_buttonSpr == null)
        {
            ULogFile.sharedInstance.LogError("Need uisprite");
            return false;
        }
        if (items == null || items.Count == 0)
        {
            return false;
        }
        Vector2 size ;
        // Example: a 100x40 button with offset 3 gives 110x43 options when no background is
        // passed; a passed background sets the width instead.
        size.x = background == null ? m_buttonSpr.width * 1.1f : background.width;   //一个选项item 比按键要宽10%
        size.y = m_buttonSpr.height + offset ;          //一个选项item 比按键要高 offset 像素
        List <GameObject> templest= new List<GameObject>();//菜单模版
        for (int i=0; i<items.Count; ++i)
        {
            // The template starts with no parent; SetupOptios moves it under the grid and resets
            // its position and scale there.
            GameObject option    = new GameObject();     // item
            option.name          = items[i];
            option.transform.localPosition = Vector3.zero;
            option.transform.localScale = Vector3.one;
            GameObject bg        = NGUITools.AddChild(option);  //背景
            // Named "Background" so that SetupOptios finds this sprite and reuses it instead of
            // adding another.
            bg.name              = "Background";
            UISprite opBg        = NGUITools.AddMissingComponent<UISprite>(bg);
            UIResourPath.SetAllSprite(ResourceType.Public, opBg, m_defaultItemBg);
            opBg.type            = UIBasicSprite.Type.Sliced;
            opBg.depth           = m_buttonSpr.depth + 1;
            opBg.width           = (int)size.x;
            opBg.height          = (int)size.y;

            GameObject opLabel   = NGUITools.AddChild(option);     //文本
            opLabel.name         = "Label";
            UILabel opText       = NGUITools.AddMissingComponent<UILabel>(opLabel);
            UIResourPath.SetNormalFont(opText);
            opText.overflowMethod = UILabel.Overflow.ClampContent; 
            opText.text          = items[i];
            opText.depth         = opBg.depth + 10;
            templest.Add(option);
        }

        //设置列表
		SetOptions(templest, ex, background, defaultSel, showChoose);

        return true;
    }

    /// <summary>
    /// 不会调用回调,warning:菜单收缩方向不能与Button重叠，不然遮挡Button
    /// </summary>
    public bool SetOptions(List<GameObject> items, Expanding ex, UISprite backgound = null, int defaultSel = 0, bool showChoose = true)
    {
        if (items == null || items.Count == 0)
        {
            return false;
        }

        // Destroys the previous PopupList subtree so a second call does not keep old options under
        // it.
        Clear();
        SetupPopupList(items); // 设置popuplist的个数，创建，itemSize等
        SetupBackgound(backgound, ex); //设置popuplist背景
        SetupGrid(); //设置Grid
        SetupList(); // 设置list
		SetupOptios(items, showChoose); // 挂载点击功能

        // Runs after SetupBackgound, so it uses the background size after it has been shrunk to
        // fit a short list.
        InitTweenPosition(m_background.localSize, ex );
        // The grid lays its children out on its next update; ResetPosition moves the scroll view
        // back to its start.
        m_grid.repositionNow = true;
        m_scroll.ResetPosition();
        // Uses the default notify flag, so the callback runs if it is already set and defaultSel
        // is in range.
        OnSelectItem(defaultSel);
        // A UIButton on this object gets the toggle in its onClick list; if there is none, a
        // UIEventListener onClick is assigned instead.
        UIButton btn = GetComponent<UIButton>();
        if (btn != null)
        {
            EventDelegate.Add(btn.onClick, OnOptionDelegate);
        }
        else
        {
            UIEventListener listener = UIEventListener.Get(gameObject);
            listener.onClick = OnOption;
        }
        
        // The list starts hidden, and OnClose also clears the open flag and disables the
        // background collider.
        m_popupList.gameObject.SetActive(false);
        OnClose();
		return true;
    }

    /// <summary>
    /// 设置选定的index，按键信息为items[index]
    /// </summary>
    public void SetSelect(int idx, bool isNotify = true)
    {
        OnSelectItem(idx,isNotify);
    }


    /// <summary>
    /// Adds two sprites to an option, "ChooseBg" (always shown) and "Choose" (shown only on the
    /// selected option by OnSelectItem). With no source sprites, default sprites are sized from
    /// their atlas entries and placed at parentDepth+1 and +2.
    /// </summary>
    private void AddChoose(Transform parent, UISprite chooseBg = null, UISprite choose = null , int parentDepth = 0)
    {
        GameObject chooseTemp = NGUITools.AddChild(parent.gameObject);
        chooseTemp.name = "ChooseBg";
        UISprite chooseBgSpr = NGUITools.AddMissingComponent<UISprite>(chooseTemp);

        GameObject chooseSel = NGUITools.AddChild(parent.gameObject);
        chooseSel.name = "Choose";
        UISprite select = NGUITools.AddMissingComponent<UISprite>(chooseSel);

        Vector2 parentSize = NGUIMath.CalculateRelativeWidgetBounds(parent).size;

        if (chooseBg == null)
        {
            UIResourPath.SetAllSprite(ResourceType.Public, chooseBgSpr, m_chooseBgSpr);
            chooseBgSpr.type = UIBasicSprite.Type.Sliced;
            chooseBgSpr.depth = parentDepth + 1;
            if (chooseBgSpr.atlas != null)
            {
                UISpriteData temp = chooseBgSpr.atlas.GetSprite(chooseBgSpr.spriteName);
                if (temp != null)
                {
                    chooseBgSpr.width = temp.width;
                    chooseBgSpr.height = temp.height;
                }
            }
        }
        else
        {
            chooseBgSpr.atlas = chooseBg.atlas;
            chooseBgSpr.spriteName = chooseBg.spriteName;
            chooseBgSpr.width = chooseBg.width;
            chooseBgSpr.height = chooseBg.height;
            chooseBgSpr.type = chooseBg.type;
            chooseBgSpr.depth = chooseBg.depth;
        }

        if (choose == null)
        {
            UIResourPath.SetAllSprite(ResourceType.Public, select, m_chooseSpr);
            select.type = UIBasicSprite.Type.Sliced;
            select.depth = parentDepth + 2;
            if (select.atlas != null)
            {
                UISpriteData temp = select.atlas.GetSprite(select.spriteName);
                if (temp != null)
                {
                    select.width = temp.width;
                    select.height = temp.height;
                }
            }
        }
        else
        {
            select.atlas = choose.atlas;
            select.spriteName = choose.spriteName;
            select.width = choose.width;
            select.height = choose.height;
            select.type = choose.type;
            select.depth = choose.depth;
        }

        //子item到父窗口左边的间距
        int chooseOffset = offset;
        if(chooseBgSpr != null)
        {
            // Centers the smaller mark on the slot. Example: option 110 wide, ChooseBg 30, Choose
            // 20, offset 3: chooseOffset = 3 + 5 = 8, Choose x = -(55 - 10) + 8 = -37, ChooseBg x
            // = -(55 - 15) + 3 = -37. Both sit 3 px inside the option's left edge.
            chooseOffset = chooseOffset + (chooseBgSpr.width - select.width) / 2;
        }
        chooseSel.transform.localPosition = new Vector3(-(parentSize.x / 2 - select.width / 2) + chooseOffset, 0);
        chooseTemp.transform.localPosition = new Vector3(-(parentSize.x / 2 - chooseBgSpr.width / 2) + offset, 0);
    }

   
    /// <summary>
    /// Creates the hierarchy this → "List" → "PopupList" → ("Options", "background"). The item size
    /// is taken here, before the options are reparented.
    /// </summary>
    private void SetupPopupList(List<GameObject> items)
    {
        m_itemSize = NGUIMath.CalculateRelativeWidgetBounds(items[0].transform).size;
        m_itemCount = items.Count;

        GameObject list = NGUITools.AddChild(gameObject);
        // SetupList later adds a UIPanel to this "List" object, one depth below the options panel.
        list.name = "List";
        m_popupList = NGUITools.AddChild(list).transform;
        m_popupList.name = "PopupList";
        m_options = NGUITools.AddChild(m_popupList.gameObject).transform;
        m_options.name = "Options";

        Transform background = NGUITools.AddChild(m_popupList.gameObject).transform;
        background.name = "background";
        m_background = NGUITools.AddMissingComponent<UISprite>(background.gameObject);
    }

    /// <summary>
    /// Sizes the list background, fits it to the options, adds the close-on-click collider and
    /// places the list next to the button in the expanding direction.
    /// </summary>
    private void SetupBackgound(UISprite background, Expanding ex)
    {
        //获取按键大小
        Vector2 itemSize = m_buttonSpr.localSize;
        
        //创建菜单背景
        if (background == null)
        {
            // Default background: option width plus 24 px, and eight button heights tall.
            m_background.width = (int)(m_itemSize.x + m_offset.x * 2);
            m_background.height = (int)(itemSize.y * 8);
            UIResourPath.SetAllSprite(ResourceType.Public, m_background, m_defaultBg);
            m_background.spriteName = m_defaultBg;
            m_background.type = UIBasicSprite.Type.Sliced;
            m_background.depth = m_buttonSpr.depth;
        }
        else
        {
            m_background.width = background.width;
            m_background.height = background.height;
            m_background.atlas = background.atlas;
            m_background.spriteName = background.spriteName;
            m_background.type = background.type;
            m_background.depth = background.depth;
        }

        float diff = 0;
        Vector2 GridViewSize = m_background.localSize;
        //菜单总长
        float areaY = m_itemCount * (m_itemSize.y + offset) + m_offset.y * 2;
        if(areaY < GridViewSize.y)
        {
            diff = GridViewSize.y - areaY - m_buttonSpr.height / 2;
            GridViewSize.y = areaY;
        }
        m_background.width = (int)GridViewSize.x;
        m_background.height = (int)GridViewSize.y;

        //background 碰撞体
        m_boxCollider = NGUITools.AddMissingComponent<BoxCollider>(m_background.gameObject);
        // Converts screen pixels to UIRoot units, so the collider covers the screen at any
        // resolution. It stays disabled until OnOpen, so a click outside the options hits the
        // background and closes the list.
        float pa = UIRoot.GetPixelSizeAdjustment(gameObject); // 自适应大小
        m_boxCollider.size = new Vector3(Screen.width * pa * 2, Screen.height * pa * 2);
        m_boxCollider.enabled = false;
        m_boxCollider.isTrigger = false;

        //background 添加点击触发事件
        UIEventListener eventListener = UIEventListener.Get(m_background.gameObject);
        eventListener.onClick += OnClose;

        //指定背景的展开收起的位置
        switch (ex)
        {
            case Expanding.Up:
                // Places the list edge on the button edge. Example for Down: background 174 high,
                // button 40: y = -(87 + 20) = -107, so the list's top meets the button's bottom.
                m_popupList.localPosition = new Vector3(0, GridViewSize.y / 2 + itemSize.y / 2 );
                break;
            case Expanding.Down:
                m_popupList.localPosition = new Vector3(0,  -(GridViewSize.y / 2 + itemSize.y / 2));
                break;
            case Expanding.Left:
                m_popupList.localPosition = new Vector3( -(GridViewSize.x / 2 + itemSize.x / 2), 0 );
                break;
            case Expanding.Right:
                m_popupList.localPosition = new Vector3( (GridViewSize.x / 2 + itemSize.x / 2) , 0);
                break;
        }
    }

    //设置item列表
    private void SetupGrid()
    {
        GameObject grid = NGUITools.AddChild(m_options.gameObject);
        grid.name = "Grid";
        m_grid = NGUITools.AddMissingComponent<UIGrid>(grid);

        m_grid.sorted = true;
        m_grid.cellWidth = m_itemSize.x;
        m_grid.cellHeight = m_itemSize.y + offset;
        m_grid.maxPerLine = 1;
    }

    //设置背景列表显示区域
    private void SetupList()
    {
        // Clip region: the option width by the background height minus the vertical padding. For a
        // 174 px background that is 174 - 36 = 138 px of visible options.
        Vector2 GridViewSize = m_background.localSize;
        //设置显示区域
        m_panel = NGUITools.AddMissingComponent<UIPanel>(m_options.gameObject);
        m_scroll = NGUITools.AddMissingComponent<UIScrollView>(m_options.gameObject);
        m_panel.clipping = UIDrawCall.Clipping.SoftClip;
        m_panel.baseClipRegion = new Vector4(0, 0, m_itemSize.x, GridViewSize.y - m_offset.y * 2);
        // Puts the options panel above the background sprite so the options draw over it.
        m_panel.depth = m_background.depth + 10;
        UIPanel panel = NGUITools.AddMissingComponent<UIPanel>(m_popupList.parent.gameObject);
        panel.depth = m_panel.depth - 1;

        // A list that fits in the clip region cannot be dragged.
        m_scroll.disableDragIfFits = true;
        m_scroll.movement = UIScrollView.Movement.Vertical;
    }

    /// <summary>
    /// Moves each option into the grid and renames it to its index. It makes sure the option has a
    /// "Background" sprite with a collider, button and drag-scroll, and that clicking it calls
    /// OnSelectOption with that index.
    /// </summary>
    private void SetupOptios(List<GameObject> items, bool showChoose = true)
    {
        for (int i = 0; i < items.Count; ++i)
        {
            items[i].transform.parent = m_grid.transform;
            items[i].transform.localPosition = Vector3.zero;
            items[i].transform.localScale = Vector3.one;
            items[i].transform.name = i.ToString();

            Transform bgTemp = items[i].transform.FindChild("Background");
            UISprite bg = bgTemp != null ? bgTemp.GetComponent<UISprite>() : null;  // item里的的背景sprite
            // A reused background goes one above its own depth; a new one goes two above the list
            // background, so it draws over that background.
            int bgDepth = bg != null ? bg.depth + 1 : m_background.depth + 2;// 这里一定要为popuplist的背景sprite深度加2得到item上的背景sprite
            if (bgTemp == null)
            {
                bgTemp = NGUITools.AddChild(items[i]).transform;
            }
            if (bg == null)
            {
                //if not, set up a background, and set that background size as the same of itemsize
                bg = NGUITools.AddMissingComponent<UISprite>(bgTemp.gameObject);
                bg.width = (int)m_itemSize.x;
                bg.height = (int)m_itemSize.y;
                UIResourPath.SetAllSprite(ResourceType.Public, bg, m_defaultItemBg);
                bg.type = UIBasicSprite.Type.Sliced;
            }
            bg.depth = bgDepth;
            // The collider is the option's item size; clicks on it raise OnSelectOption, and drags
            // on it scroll the list through UIDragScrollView.
            BoxCollider c = NGUITools.AddMissingComponent<BoxCollider>(bgTemp.gameObject);
            c.size = new Vector3(m_itemSize.x, m_itemSize.y, 0);
            c.isTrigger = true;

            UIButton button = NGUITools.AddMissingComponent<UIButton>(bgTemp.gameObject);
            button.tweenTarget = bgTemp.gameObject;
            UIEventListener eventListener = UIEventListener.Get(bgTemp.gameObject);
            // The index carried by the click; OnSelectOption reads it back as an int.
            eventListener.parameter = i;
            eventListener.onClick += OnSelectOption;
            UIDragScrollView dragScorll = NGUITools.AddMissingComponent<UIDragScrollView>(bgTemp.gameObject);

            if (showChoose)
            {
                AddChoose(items[i].transform, null, null, bgDepth);
            }
        }
    }

    /// <summary>
    /// Open state is the current list position at full scale. Closed state moves the list half the
    /// area back toward the button and scales it to zero along the expanding axis. Example: Down
    /// with area height 174 raises y by 87.
    /// </summary>
    private void InitTweenPosition(Vector2 area, Expanding ex )
    {
        if (m_popupList != null)
        {

            // main popuplist's position
            m_opendEndPosition = m_popupList.localPosition;
            m_opendEndScale = new Vector3(1,1,1);
            m_closeEndPosition = m_opendEndPosition;
            switch (ex)
            {
                case Expanding.Up:
                    m_closeEndPosition.y -= area.y / 2;
                    m_closeEndScale = new Vector3(1, 0, 1);
                    break;
                case Expanding.Down:
                    m_closeEndPosition.y += area.y / 2;
                    m_closeEndScale = new Vector3(1, 0, 1);
                    break;
                case Expanding.Left:
                    m_closeEndPosition.x -= area.x / 2;
                    m_closeEndScale = new Vector3(0, 1, 1);
                    break;
                case Expanding.Right:
                    m_closeEndPosition.x += area.x / 2;
                    m_closeEndScale = new Vector3(0, 1, 1);
                    break;
            }
        }
        
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame; the references are cleared now so the
    /// Setup steps create new objects.
    /// </summary>
    private void Clear()
    {
        if (m_popupList != null)
        {
            Destroy(m_popupList.gameObject);
            m_popupList = null;
        }
        m_grid = null;
        m_scroll = null;
    }

    //选择第x个选项
    private void OnSelectItem(int idx, bool isNotify = true)
    {
        m_select = idx;
        GameObject opt = null;
        if (m_options != null)
        {
            Transform grid = m_options.FindChild("Grid");
            if (grid != null)
            {
                for (int i = 0; i < grid.childCount; ++i)
                {
                    GameObject go = grid.GetChild(i).gameObject;
                    // Works only because SetupOptios names every grid child with its index; a
                    // non-numeric name would make Convert.ToInt32 throw.
                    bool isSelect = ((idx == Convert.ToInt32(go.name)));
                    Transform chooseBg = go != null ? go.transform.FindChild("Choose") : null;
                    if(chooseBg != null)
                    {
                        chooseBg.gameObject.SetActive(isSelect);
                    }
                    if(isSelect)
                    {
                        opt = go;
                    }
                }
            }
        }

        if (isNotify && m_onChanged != null && idx >= 0 && idx < m_itemCount)
        {
            m_onChanged(idx, opt);
        }
    }

    //点击option选项
    private void OnSelectOption(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener != null)
        {
            int i = (int)listener.parameter;
            OnSelectItem(i);
        }

        OnClose();
    }

    /// <summary>
    /// 点击按键
    /// </summary>
    private void OnOption(GameObject go)
    {
        OnOptionDelegate();
    }

    private void OnOptionDelegate()
    {
        // Toggles between open and closed, based on m_bOpened.
        if (m_enable)
        {
            if (m_bOpened)
            {
                OnClose();
            }
            else
            {
                OnOpen();
            }
        }
    }

    /// <summary>
    /// Unhooks itself from m_tp's onFinished before laying out the grid again and resetting the
    /// scroll position.
    /// </summary>
    private void ResetPosition()
    {
        if (m_tp != null)
        {
            EventDelegate.Remove(m_tp.onFinished, ResetPosition);
        }

        if (m_options != null)
        {
            UIScrollView scroll = m_options.GetComponent<UIScrollView>();
            UIGrid grid = m_options.GetComponentInChildren<UIGrid>();
            if(grid != null)
            {
                grid.repositionNow = true;
            }
            if (scroll != null)
            {
                scroll.ResetPosition();
            }
        }
    }

    /// <summary>
    /// 打开菜单
    /// </summary>
    private void OnOpen()
    {
        m_bOpened = true;

        //激活collider区.点击触发
        if (m_boxCollider != null)
        {
            // The screen-sized collider now catches clicks outside the options and routes them to
            // OnClose.
            m_boxCollider.enabled = true;
        }

        //激活列表滑动
        if (m_scroll != null)
        {
            m_scroll.movement = UIScrollView.Movement.Vertical;
        }

        //打开菜单
        if (m_popupList != null)
        {
            m_popupList.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 关闭菜单
    /// </summary>
    private void OnClose(GameObject go = null)
    {
        m_bOpened = false;
        if (m_boxCollider != null)
        {
            m_boxCollider.enabled = false;
        }

        if (m_popupList != null)
        {
            m_popupList.gameObject.SetActive(false);
        }
    }

}
