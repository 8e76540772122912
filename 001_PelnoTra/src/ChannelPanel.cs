/*
 * Pops up a list of chat channels beside a reference object and reports the one the player taps.
 * Open finds or opens the single panel, and OnOpen only stores the channel-to-index map, current
 * channel, callback and reference object. Start then positions the panel, builds one grid row per
 * channel except GM and SYSTEM, marks the current one, and covers the screen with a background
 * collider. Tapping a row calls the callback with that row's index and closes the panel; tapping
 * the background closes it without a callback. Each row's GameObject name holds its index, which
 * OnSelectItem parses to show or hide that row's Choose marker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;

// 聊天频道切换
internal class ChannelPanel : UIScene
{
    /// <summary>
    /// The int passed is the map's index value, not the ChatChannel, and the GameObject is this
    /// panel's own.
    /// </summary>
    public delegate void DelegateOnSelect(int channel, GameObject go);
    DelegateOnSelect m_callback = null;

    GameObject m_refGo = null;

    /// <summary>
    /// Maps each channel to the index that names its row and is passed to the callback.
    /// </summary>
    Dictionary<ChatChannel, int> m_kv = null;

    UISprite m_background = null;

    /// <summary>
    /// AddChannel indexes this by the channel's integer value, so only values 0 to 6 have a label.
    /// </summary>
    int[] KChannelsLabelTextID = new int[7]
    {
        93317, //世界
        371728, //派系
        360524, //场景
        427689, //队伍
		453014, //门派
        502165,//学会
        159233//系统
    };

    ChatChannel m_curChannel;

    string m_chooseBgSpr = "Selected_Slot";
    string m_chooseSpr = "Selected";

    public static ChannelPanel Open(Dictionary<ChatChannel, int> kv, ChatChannel curChannel, DelegateOnSelect callback, GameObject refGo)
    {
        ChannelPanel p = UIManager.Instance.FindUISceneByType<ChannelPanel>();
        if (p != null)
        {
            p.gameObject.SetActive( true );
        }else
        {
            p = UIManager.Instance.OpenScene<ChannelPanel>("UI/Panel/ChatSystem/ChannelPanel", true);
        }
        // Called in both branches, so a reused panel also takes the new arguments that Start and
        // the click handlers read.
        p.OnOpen(kv, curChannel, callback, refGo);
        return p;
    }

    public static void Close()
    {
        ChannelPanel p = UIManager.Instance.FindUISceneByType<ChannelPanel>();
        if (p != null)
        {
            p.OnClose();
        }
    }

    void OnOpen(Dictionary<ChatChannel, int> kv, ChatChannel curChannel, DelegateOnSelect callback, GameObject refGo)
    {
        m_refGo = refGo;
        m_callback = callback;
        m_kv = kv;
        m_curChannel = curChannel;
    }

    void Start()
    {
        base.Start();

        ResetPosition();
        Transform anchor = transform.FindChild("Anchor/List");
        Transform grid = anchor ? anchor.FindChild("Grid") : null;
        UIScrollView scrollView = anchor ? anchor.GetComponent<UIScrollView>() : null;
        UIGrid gd = grid ? grid.GetComponent<UIGrid>() : null;
        if(gd && m_kv != null)
        {
            // Stays 0 if the current channel is missing or filtered out, so the row named 0, if
            // any, gets the marker.
            int sel = 0;
            foreach(KeyValuePair<ChatChannel, int> kv in m_kv)
            {
                if (ChatChannel.GM == kv.Key || ChatChannel.SYSTEM == kv.Key)       // GM频道不显示
                    continue;
                AddChannel((int)kv.Key, gd, kv.Value);
                if (m_curChannel == kv.Key)
                    sel = kv.Value;
            }
            OnSelectItem(sel);
            gd.repositionNow = true;
        }
        if (scrollView)
            scrollView.ResetPosition();

        // AddChannel ran above while m_background was still unset, so on this first build the rows
        // use the fallback depth 10.
        GameObject go = transform.FindChild("Anchor/Bg").gameObject;
        m_background = go ? go.GetComponent<UISprite>() : null;
        BoxCollider bc = UnityUtils.RequireComponent<BoxCollider>(go);
        float pixelSizeAdjustment = UIRoot.GetPixelSizeAdjustment(base.gameObject);
        // The trigger is twice the screen size in UI units, so a tap that no row collider catches
        // reaches OnClickBg.
        bc.size = new Vector3(Screen.width * pixelSizeAdjustment * 2f, Screen.height * pixelSizeAdjustment * 2f);
        bc.isTrigger = true;
        UIEventListener ev = UIEventListener.Get(go);
        ev.onClick += OnClickBg;
    }

    void ResetPosition()
    {
        // With no reference object this is a screen point in pixels, half a pixel from the
        // bottom-left corner, not the screen centre.
        Vector3 position = new Vector3(0.5f, 0.5f);
        if (m_refGo)
        {
            float pixelSizeAdjustment = UIRoot.GetPixelSizeAdjustment(base.gameObject);
            // Converting to screen space and back with the same camera places the panel at the
            // reference object's position.
            position = UICamera.currentCamera.WorldToScreenPoint(m_refGo.transform.position);
        }
        transform.position = UICamera.currentCamera.ScreenToWorldPoint(position);
    }

    /// <summary>
    /// 添加一个频道
    /// </summary>
    void AddChannel(int channel, UIGrid grid, int index)
    {
        GameObject go = NGUITools.AddChild(grid.gameObject);
        // The name carries the index; OnSelectItem reads it back with Convert.ToInt32.
        go.name = index.ToString();
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        // The row background goes at this depth and the label one above. AddChoose puts the marker
        // background at depth+1 and the marker at depth+2.
        int depth = m_background ? m_background.depth + 2 : 10;

        GameObject bgGo = NGUITools.AddChild(go);
        bgGo.name = "Background";
        UISprite bgSpr = NGUITools.AddMissingComponent<UISprite>(bgGo);
        UIResourPath.SetAllSprite(ResourceType.Public, bgSpr, "FontText1");
        bgSpr.type = UIBasicSprite.Type.Sliced;
        bgSpr.depth = depth;
        bgSpr.width = (int)grid.cellWidth;
        // Two units shorter than the cell, while the collider below uses the full cell height.
        bgSpr.height = (int)grid.cellHeight - 2;

        GameObject fontGo = NGUITools.AddChild(go);
        fontGo.name = "labelName";
        UILabel label = NGUITools.AddMissingComponent<UILabel>(fontGo);
        UIResourPath.SetFontSkin(label, TBoldFontType.Button);
        label.overflowMethod = UILabel.Overflow.ResizeFreely ;
        label.text = Locale.TextManager.GetText_S(KChannelsLabelTextID[channel]);
        label.depth = bgSpr.depth + 1;
        BoxCollider bc = NGUITools.AddMissingComponent<BoxCollider>(bgGo);
        bc.size = new Vector3(grid.cellWidth, grid.cellHeight, 0.0f);
        bc.isTrigger = true;
        UIButton bt = NGUITools.AddMissingComponent<UIButton>(bgGo);
        bt.tweenTarget = bgGo.gameObject;

        UIEventListener ev = UIEventListener.Get(bgGo);
        // The index rides on the listener so OnSelectChannel can read it back.
        ev.parameter = index;
        ev.onClick += OnSelectChannel;
        // Lets a drag that starts on a row scroll the list.
        UIDragScrollView dsv = NGUITools.AddMissingComponent<UIDragScrollView>(bgGo);
        AddChoose(go.transform, null, null, depth);
    }

    /// <summary>
    /// AddChannel always passes null for both sprites, so both are set up here from the default
    /// sprite names.
    /// </summary>
    void AddChoose(Transform parent, UISprite chooseBg = null, UISprite choose = null, int parentDepth = 0)
    {
        GameObject cbGo = NGUITools.AddChild(parent.gameObject);
        cbGo.name = "ChooseBg";
        UISprite chooseBgSpr = NGUITools.AddMissingComponent<UISprite>(cbGo);

        GameObject cGo = NGUITools.AddChild(parent.gameObject);
        cGo.name = "Choose";
        UISprite chooseSpr = NGUITools.AddMissingComponent<UISprite>(cGo);

        Vector2 parentSize = NGUIMath.CalculateRelativeWidgetBounds(parent).size;

        if(chooseBg == null)
        {
            UIResourPath.SetAllSprite(ResourceType.Public, chooseBgSpr, m_chooseBgSpr);
            chooseBgSpr.type = UIBasicSprite.Type.Sliced;
            chooseBgSpr.depth = parentDepth + 1;
            UISpriteData cbspData = chooseBgSpr.atlas.GetSprite(chooseBgSpr.spriteName);
            if (cbspData != null)
            {
                chooseBgSpr.width = cbspData.width;
                chooseBgSpr.height = cbspData.height;
            }
        }

        if (choose == null)
        {
            UIResourPath.SetAllSprite(ResourceType.Public, chooseSpr, m_chooseSpr);
            chooseSpr.type = UIBasicSprite.Type.Sliced;
            chooseSpr.depth = parentDepth + 2;
            if (chooseSpr.atlas != null)
            {
                UISpriteData spData = chooseSpr.atlas.GetSprite(chooseSpr.spriteName);
                if (spData != null)
                {
                    chooseSpr.width = spData.width;
                    chooseSpr.height = spData.height;
                }
            }
        }

        // Centres both sprites on one point. For example, with a parent 200 wide, ChooseBg 40 and
        // Choose 30: offset is 3+5=8, Choose sits at -(100-15)+8 = -77, and ChooseBg at
        // -(100-20)+3 = -77.
        int offset = 3;
        if (chooseBgSpr != null)
        {
            offset = offset + (chooseBgSpr.width - chooseSpr.width) / 2;
        }

        cGo.transform.localPosition = new Vector3(-(parentSize.x / 2 - chooseSpr.width / 2) + offset, 0, 0);
        cbGo.transform.localPosition = new Vector3(-(parentSize.x / 2 - chooseBgSpr.width / 2) + 3, 0, 0);
    }

    void OnClose()
    {
        UIManager.Instance.CloseScene(this);
    }

    void OnClickBg(GameObject go)
    {
        OnClose();
    }

    void OnClick()
    {
        // A click on the panel's own object also closes it.
        OnClose();
    }

    void OnSelectChannel(GameObject go)
    {
        UIEventListener ev = go.GetComponent<UIEventListener>();
        if (ev)
        {
            // The parameter is the boxed index stored in AddChannel.
            int channel = (int)ev.parameter;
            if (m_callback != null)
                m_callback(channel, base.gameObject);
            // The marker is updated even though the panel closes right after.
            OnSelectItem(channel);
        }
        OnClose();
    }

    void OnSelectItem(int idx)
    {
        Transform anchor = transform.FindChild("Anchor/List");
        Transform grip = anchor ? anchor.FindChild("Grid") : null;
        if (grip != null)
        {
            for (int i = 0; i < grip.childCount; ++i)
            {
                GameObject go = grip.GetChild(i).gameObject;
                // Each child of Grid needs a numeric name, since Convert.ToInt32 throws
                // FormatException on any other text.
                bool isSelectItem = idx == Convert.ToInt32(go.name);
                Transform choose = go ? go.transform.FindChild("Choose") : null;
                if (choose != null)
                {
                    choose.gameObject.SetActive(isSelectItem);
                }
            }
        }
    }
}
