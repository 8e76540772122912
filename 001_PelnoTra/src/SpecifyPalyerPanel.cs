/*
 * Lets the player pick a target name from the friends list, the guild member list or by typing,
 * then confirm it. Open reuses or opens the panel and stores the callback. The two option toggles
 * rebuild a shared scroll list from the template row "0", and clicking a row copies its label into
 * the name field. Confirm asks a second time; accepting passes the field's text to the callback
 * and closes the panel, which clears the callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SpecifyPalyerPanel:UIScene {

    private Transform m_list = null;
    private Transform m_node = null;
    private float m_firstNodeY = 0;

    /// <summary>
    /// Receives the chosen name. It is cleared on close, so a reopened panel calls only the
    /// delegate passed to its latest Open.
    /// </summary>
    public ConfirmDelegate onConfirmDelegate = null;
    public delegate void ConfirmDelegate(string name);

    private UILabel m_inputName = null;
    private GameObject m_curSelect = null;


    /// <summary>
    /// An already loaded panel is reactivated instead of opened again; either way the delegate is
    /// replaced.
    /// </summary>
    public static SpecifyPalyerPanel Open(ConfirmDelegate del)
    {
        SpecifyPalyerPanel scene = Singleton<Common.UIManager>.Instance.FindUISceneByType<SpecifyPalyerPanel>();
        if (scene == null)
        {
            scene = Singleton<Common.UIManager>.Instance.OpenScene<SpecifyPalyerPanel>("UI/Panel/Bussiness/SpecifyPlayerPanel") as SpecifyPalyerPanel;
        }
        else
        {
            scene.gameObject.SetActive(true);
        }

        scene.onConfirmDelegate = del;

        return null;
    }

    void OnClose(GameObject go)
    {
        onConfirmDelegate = null;
        Singleton<Common.UIManager>.Instance.CloseScene(this);
    }

	void Awake () {
        // Close and cancel share one handler.
        UIEventListener.Get(transform.Find("Anchor/Offset/buttonClose").gameObject).onClick += OnClose;
        UIEventListener.Get(transform.Find("Anchor/Offset/left/confirm").gameObject).onClick += OnConfirm;
        UIEventListener.Get(transform.Find("Anchor/Offset/left/cancel").gameObject).onClick += OnClose;
        // The option toggles are named 0 and 1; OnChoiceType parses that name to choose which list
        // to show.
        for (int i = 0; i < 2; ++i)
        {
            transform.Find("Anchor/Offset/right/Option/" + i).GetComponent<UIToggle>().onChange.Add(
                new EventDelegate(new EventDelegate.Callback(OnChoiceType))
            );
        }

        m_inputName = transform.Find("Anchor/Offset/left/input/Label").GetComponent<UILabel>();

        m_list = transform.Find("Anchor/Offset/right/List");
        // Row 0 is both the template for clones and the first shown row, since lookups by the name
        // "0" return it.
        m_node = transform.Find("Anchor/Offset/right/List/0");
        // Later guild rows are placed below this y.
        m_firstNodeY = m_node.localPosition.y;
	}

    protected override void OnPreDestroy()
    {
        // Destroys every cloned row but keeps index 0, the template that belongs to the prefab.
        for (int i = m_list.childCount - 1; i > 0; i--)
        {
            GameObject.Destroy(m_list.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 展示选择列表
    /// </summary>

    void OnChoiceType()
    {
        // Toggles also fire when they turn off; only the toggle turning on rebuilds the list.
        if (UIToggle.current.value)
        {
            m_inputName.text = string.Empty;

            // Clears the highlight of the old selection before the rebuild reuses or destroys its
            // row.
            OnClickItem(null);
            int id = int.Parse(UIToggle.current.name);

            if (id == 0)
            {
                DisplayFriendsList();
            }
            else
            {
                DisplayGuildList();
            }
        }
    }

    void DisplayGuildList()
    {
        int count = 0;
        ulong guildId = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.GuildID);
        var info = Singleton<Guild.GuildManager>.Instance.GuildMemberInfo;

        BoxCollider boxCollider = m_node.GetComponent<BoxCollider>();
        // Hidden first and shown again only when at least one member is listed, because it doubles
        // as row 0.
        m_node.gameObject.SetActive(false);

        if (guildId > 0 && info!=null && info.m_memberList != null)
        {
            for (int i = 0; i < info.m_memberList.Count;i++)
            {
                var member = info.m_memberList[i];
                // The local player is skipped and takes no row index.
                if (member.m_roleCode == PelnoTra.LPersistentData.playerCode)
                    continue;
                // Rows are named by index and reused across rebuilds; missing ones are cloned from
                // the template.
                Transform node = m_list.Find(count.ToString());
                if (node == null)
                {
                    GameObject go = Instantiate(m_node.gameObject) as GameObject;
                    node = go.transform;

                    node.name = count.ToString();
                    node.parent = m_list;
                    node.localScale = Vector3.one;
                }

                // Rows stack down by the template collider's height: with height 40 and a first y
                // of 100, row 2 sits at 20.
                node.localPosition = new Vector3(m_node.localPosition.x, m_firstNodeY - boxCollider.size.y * count, 0);
                node.gameObject.SetActive(true);
                node.transform.Find("select").gameObject.SetActive(false);
                node.transform.Find("Label").GetComponent<UILabel>().text = member.m_roleName;
                // Assigning rather than using += keeps a reused row from getting a second click
                // handler.
                UIEventListener.Get(node.gameObject).onClick = OnClickItem;

                count++;
            }
        }
        m_node.gameObject.SetActive(count > 0);
        // Removes rows left over from a longer earlier list, working back from the end. The
        // template at index 0 is always kept, even when the list is empty. GameObject.Destroy
        // takes effect at the end of the frame.
        for (int i = m_list.childCount - 1, null_count = Math.Max(count, 1); i >= null_count; i--)
        {
            GameObject.Destroy(m_list.GetChild(i).gameObject);
        }

        UIScrollView scrollView = m_list.GetComponent<UIScrollView>();
        scrollView.ResetPosition();
    }

    void DisplayFriendsList()
    {
        int count = 0;

        var dict = Singleton<FriendsManager>.Instance.friendDict;

        if (dict != null)
        {
            foreach (var friend in dict.Values)
            {
                Transform node = m_list.Find(count.ToString());
                if (node == null)
                {
                    GameObject go = Instantiate(m_node.gameObject) as GameObject;
                    node = go.transform;

                    node.name = count.ToString();
                    node.parent = m_list;
                    node.localScale = Vector3.one;
                    // Only new rows are placed here, on a fixed 50-unit step from y 99, so row 2
                    // sits at -1; reused rows keep their place.
                    node.localPosition = new Vector3(0, 99 - 50 * count, 0);
                }

                node.transform.Find("select").gameObject.SetActive(false);
                node.transform.Find("Label").GetComponent<UILabel>().text = friend.m_friendName;
                UIEventListener.Get(node.gameObject).onClick = OnClickItem;

                count++;
            }
        }

        m_node.gameObject.SetActive(count > 0);
        for (int i = m_list.childCount - 1, null_count = Math.Max(count, 1); i >= null_count; i--)
        {
            GameObject.Destroy(m_list.GetChild(i).gameObject);
        }

        UIScrollView scrollView = m_list.GetComponent<UIScrollView>();
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Also called with null to clear the selection; in that case the name field is left as it is.
    /// </summary>
    void OnClickItem(GameObject go)
    {
        if (m_curSelect != null)
        {
            m_curSelect.transform.Find("select").gameObject.SetActive(false);
        }

        m_curSelect = go;

        if (m_curSelect != null)
        {
            m_curSelect.transform.Find("select").gameObject.SetActive(true);

            m_inputName.text = m_curSelect.transform.Find("Label").GetComponent<UILabel>().text;
        }
    }

    /// <summary>
    /// An empty name shows a prompt and stops. Otherwise a dialog opens whose confirm button calls
    /// SpecifySell and whose cancel button only closes the dialog.
    /// </summary>
    void OnConfirm(GameObject go)
    {
        if (m_inputName.text.Length == 0)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(
                MsgType.SystemPrompt,
                Locale.TextManager.GetText_S(Locale.TextDef.Bussiness_InputNameFirst),
                null,
                null);
            return;
        }

        ButtonInformation btnInfoL = new ButtonInformation();
        btnInfoL.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
        btnInfoL.buttonFunc = this.SpecifySell;

        ButtonInformation btnInfoR = new ButtonInformation();
        btnInfoR.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
        btnInfoR.buttonFunc = null;

        Singleton<SinglePanelMgr>.Instance.MessagePanel(
            MsgType.SystemMsg,
            Locale.TextManager.GetText_S(Locale.TextDef.Bussiness_SpecifyComfirm),
            btnInfoL,
            btnInfoR,
            setPriority:MsgPriority.Low);
    }

    /// <summary>
    /// Passes the name field's current text, then closes the panel through OnClose, which also
    /// clears the delegate.
    /// </summary>
    void SpecifySell()
    {
        if (onConfirmDelegate != null)
        {
            onConfirmDelegate(m_inputName.text);
        }

        OnClose(null);
    }
}
