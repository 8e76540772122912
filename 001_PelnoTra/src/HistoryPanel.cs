/*
 * Shows a popup list of earlier chat messages taken from ChatPanel.GetHistory, one clickable row
 * per message, and hands the chosen message's node list to a caller-supplied callback. Open either
 * reuses the scene the UI manager already holds or opens the prefab, then stores the callback and
 * anchor object through OnOpen. Start, which runs once per instance, positions the panel, wires
 * the close button and a screen-covering background, and builds the rows. A reused panel repeats
 * the positioning and row rebuild itself. Any selection, close click or background click ends in
 * OnClose.
 */
using UnityEngine;
using System.Collections.Generic;

class HistoryPanel : UIScene
{
    public delegate void DelegateOnSelect(List<CNode> msg);

    /// <summary>
    /// Called with the clicked row's node list; when null, a selection only closes the panel.
    /// </summary>
    DelegateOnSelect m_callback = null;
    /// <summary>
    /// Object whose on-screen position the panel is moved to; null leaves the panel at the screen
    /// centre.
    /// </summary>
    GameObject m_refGo = null;

    public static HistoryPanel Open(DelegateOnSelect callback, GameObject refGo)
    {
        HistoryPanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<HistoryPanel>();
        if (panel == null)
        {
            // A fresh scene builds its rows and position in Start, so only OnOpen below is needed
            // on this path.
            panel = Singleton<Common.UIManager>.Instance.OpenScene<HistoryPanel>("UI/Panel/ChatSystem/HistoryPanel",
                true, true, true);
        }
        else
        {
            // Start does not run again for a reused instance, so position and rows are redone
            // here, after OnOpen so ResetPosition sees the new anchor.
            panel.gameObject.SetActive(true);
            panel.OnOpen(callback, refGo);
            panel.ResetPosition();
            panel.RefreshHistory();
        }

        panel.OnOpen(callback, refGo);

        return panel;
    }

    /// <summary>
    /// Does nothing when no HistoryPanel scene is currently held by the UI manager.
    /// </summary>
    public static void Close()
    {
        HistoryPanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<HistoryPanel>();
        if (panel != null)
        {
            panel.OnClose();
        }
    }

    void OnOpen(DelegateOnSelect callback, GameObject refGo)
    {
        m_refGo = refGo;
        m_callback = callback;
    }

    // Use this for initialization
    void Start()
    {
        base.Start();

        // Needs m_refGo from OnOpen; with no anchor object the panel goes to the screen centre.
        ResetPosition();
        GameObject go_Close = transform.FindChild("Anchor/Close").gameObject;
        EventDelegate.Add(go_Close.GetComponent<UIButton>().onClick, this.OnClose);

        RefreshHistory();


        GameObject go_bg = transform.FindChild("Anchor/Bg").gameObject;
        BoxCollider col = Common.UnityUtils.RequireComponent<BoxCollider>(go_bg);
        float adjust = UIRoot.GetPixelSizeAdjustment(gameObject);
        // The pixel adjustment converts screen pixels to UI units, and doubling the size keeps the
        // collider over the whole screen wherever the panel sits; at 1280x720 with adjustment 1 it
        // is 2560x1440.
        col.size = new Vector3(Screen.width * adjust * 2, Screen.height * adjust * 2);
        col.isTrigger = true;
        UIEventListener uiListener = UIEventListener.Get(go_bg);
        uiListener.onClick += OnClickBg;
    }

    void ResetPosition()
    {
        Vector3 pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f);
        if (m_refGo)
        {
            float adjust = UIRoot.GetPixelSizeAdjustment(gameObject);
            // The anchor's world position goes to screen space and back through the same UI
            // camera, so the panel lands on the anchor in that camera's space.
            pos = UICamera.currentCamera.WorldToScreenPoint(m_refGo.transform.position);
        }

        transform.position = UICamera.currentCamera.ScreenToWorldPoint(pos);
    }

    void RefreshHistory()
    {
        Transform list = transform.FindChild("Anchor/List");
        Transform gridTrans = (list != null) ? list.FindChild("Grid") : null;
        UIScrollView sv = (list != null) ? list.GetComponent<UIScrollView>() : null;
        UIGrid grid = (gridTrans != null) ? gridTrans.GetComponent<UIGrid>() : null;

        List<List<CNode>> msg = ChatPanel.GetHistory();
        if (grid && msg != null)
        {
            // Old rows are destroyed before the rebuild so repeated opens do not stack duplicates.
            for (int i = gridTrans.childCount - 1; i >= 0; --i)
            {
                NGUITools.Destroy(gridTrans.GetChild(i).gameObject);
            }
            // Rows are added from the last history entry to the first, but each keeps its list
            // index in its name.
            for (int i = msg.Count - 1; i >= 0; --i)
            {
                AddHistory(msg[i], grid, i);
            }
            // The grid lays its children out on its next update rather than immediately.
            grid.repositionNow = true;
        }
        if (sv)
        {
            sv.ResetPosition();
        }
    }

    void AddHistory(List<CNode> msg, UIGrid grid, int index)
    {
        GameObject go = NGUITools.AddChild(grid.gameObject);
        go.name = "history_" + index;
        go.AddComponent<UIDragScrollView>();

        UISprite bg = go.AddComponent<UISprite>();
        UIResourPath.SetAllSprite(ResourceType.Public, bg, "List_panel_2");

        bg.type = UIBasicSprite.Type.Sliced;
        bg.width = (int)grid.cellWidth;
        bg.height = (int)grid.cellHeight;
        bg.autoResizeBoxCollider = true;

        BoxCollider bc = go.AddComponent<BoxCollider>();
        bc.size = new Vector3(bg.width, bg.height);

        UIEventListener uiListener = UIEventListener.Get(go);
        uiListener.onClick += OnSelectHistory;
        // The row's own message list travels as the listener parameter and is read back in
        // OnSelectHistory.
        uiListener.parameter = msg;

        GameObject txt = NGUITools.AddChild(go);
        txt.name = "text";
        UIAnchor anchor = txt.AddComponent<UIAnchor>();
        anchor.container = go;
        anchor.side = UIAnchor.Side.Left;
        anchor.pixelOffset.x = 10.0f;

        UILabel label = txt.AddComponent<UILabel>();
        UIResourPath.SetNormalFont(label);
        label.pivot = UIWidget.Pivot.Left;
        label.overflowMethod = UILabel.Overflow.ResizeFreely;
        // One above the background so the text draws over it.
        label.depth = bg.depth + 1;

        string str = string.Empty;
        for (int i = 0; i < msg.Count; ++i)
        {
            str += msg[i].GetDisplayText();
        }

        // Both newline kinds become "<br>" so the row text stays on one line.
        str = str.Replace("\n", "<br>").Replace("\r", "<br>");

        // Characters are appended one by one while the freely resizing label plus a 50-unit margin
        // is narrower than the cell; with a cell 400 wide, copying stops once the label reaches
        // 350 and "..." is added.
        for (int i = 0; i < str.Length; )
        {
            if (label.width + 50 < grid.cellWidth)
            {
                label.text += str[i++];
            } else
            {
                label.text += "...";
                break;
            }
        }
    }

    void OnClose()
    {
        Singleton<Common.UIManager>.Instance.CloseScene(this, true);
    }

    void OnClickBg(GameObject go)
    {
        OnClose();
    }

    /// <summary>
    /// Runs when NGUI delivers a click to the panel object itself.
    /// </summary>
    void OnClick()
    {
        OnClose();
    }

    void OnSelectHistory(GameObject go)
    {
        UIEventListener uiListener = go.GetComponent<UIEventListener>();
        if (uiListener)
        {
            List<CNode> info = (List<CNode>)uiListener.parameter;
            if (m_callback != null)
            {
                // The callback runs before the panel closes; the panel closes even if the row has
                // no listener.
                m_callback(info);
            }
        }
        OnClose();
    }
}
