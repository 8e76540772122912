/*
 * Shows up to six escort targets that can be robbed and the item cost of a robbery, and sends the
 * rob request for the chosen target. Awake finds the fixed bar nodes, hides them and starts
 * loading the map texture; SetData then fills bars from a GS2U_ReturnEscortList, maps each bar to
 * its sequence number and selects the first. Clicking a bar moves the highlight and records that
 * sequence number, which the rob button sends in U2GS_RequestEscortRob before closing. The cost
 * row reads an item id and count from the robbery_item global setup and compares the count with
 * what the bag holds.
 */
using System.Collections.Generic;
using Database;
using Goods;
using UnityEngine;
using Network;
using Network.Messages;
using Locale;
using System;
using Common;

public class PlunderPanel : UIScene
{
    Transform m_Offset;
    GameObject m_PlunderProperty;
    GameObject m_PlunderButton;
    GameObject m_PItem;
    UILabel m_Pnum;
    UILabel m_NoPepole;
    GS2U_ReturnEscortList m_ReturnEscortList;
    GameObject m_SelectBg;
    /// <summary>
    /// Maps each bar to the sequence number of the escort it shows; filled by SetData and read on
    /// click.
    /// </summary>
    Dictionary<GameObject, int> m_PlunderBarDic = new Dictionary<GameObject, int>();
    List<GameObject> m_PlunderBarList = new List<GameObject>();
    Dictionary<UILabel, string> m_NameTemplates = new Dictionary<UILabel, string>();
    /// <summary>
    /// Number of bar nodes, PlunderBar_0 to PlunderBar_5; also caps how many escorts SetData shows.
    /// </summary>
    int len = 6;
    /// <summary>
    /// -1 means nothing is selected; the rob button refuses to send in that state.
    /// </summary>
    int m_SequenceNumber = -1;
    public static int m_PlunderNpcId = 403;

    void Awake()
    {
        m_Offset = this.transform.Find("Offset");
        m_PlunderProperty = m_Offset.Find("PlunderProperty").gameObject;
        m_PlunderButton = m_Offset.Find("PlunderProperty/SlevelPlunder/PlunderButton").gameObject;
        m_Pnum = m_Offset.Find("PlunderProperty/SlevelPlunder/PlunderNum").gameObject.GetComponent<UILabel>();
        m_PItem = m_Offset.Find("PlunderProperty/SlevelPlunder/PItem").gameObject;
        m_NoPepole = m_Offset.Find("PlunderProperty/AlevelPlunder/NoPepole").GetComponent<UILabel>();
        m_NoPepole.gameObject.SetActive(false);

        UITexture maptexture = m_Offset.FindChild("InnerPanel").GetComponent<UITexture>();
        TextureLoader.AsyncLoadTexture("Textures/map/map208" , (UnityEngine.Object retObject) =>
        {
            Texture2D tempt = retObject as Texture2D;
            // If the panel's texture is gone by the time loading finishes, the loaded texture is
            // unloaded rather than kept.
            if (null != maptexture)
            {
                if (null != tempt)
                {
                    maptexture.mainTexture = tempt;
                    TextureLoader.ResizeUIByObj(maptexture, retObject);
                    // Set after ResizeUIByObj, so these fixed values override whatever size it
                    // chose.
                    maptexture.width = 414;
                    maptexture.height = 455;
                }
                m_dynaUsedTextures.Add(tempt);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tempt);
            }
        }
            );

        for (int i = 0; i < len; i++)
        {
            GameObject temObj = m_Offset.Find("PlunderProperty/AlevelPlunder/PlunderBar_" + i).gameObject;
            UIEventListener.Get(temObj).onClick = btnChoosePlunderHanlder;
            temObj.SetActive(false);
            m_PlunderBarList.Add(temObj);
        }

        UIEventListener.Get(m_PlunderButton).onClick = btnPlunderButtonHandler;
        UIEventListener.Get(m_Offset.Find("Btns/CloseBtn").gameObject).onClick = btnClosePanelHandler;
    }

    void btnChoosePlunderHanlder(GameObject go)
    {
        if (m_SelectBg != null)
        {
            m_SelectBg.SetActive(false);
        }
        // Uses the indexer, so the bar must already have been mapped by SetData; bars stay hidden
        // until then.
        m_SequenceNumber = m_PlunderBarDic[go];
        m_SelectBg = go.transform.Find("SelectBg").gameObject;
        m_SelectBg.SetActive(true);

    }

    public void SetData(GS2U_ReturnEscortList msg)
    {
        m_ReturnEscortList = msg;
        // Hides every bar and resets the selection before refilling.
        clearData();

        if ((m_ReturnEscortList != null) && (m_ReturnEscortList.m_etlist != null))
        {
            m_NoPepole.gameObject.SetActive(false);
            // Escorts beyond the six bars are not shown.
            for (int i = 0; (i < m_ReturnEscortList.m_etlist.Count) && (i < len); i++)
            {
                m_PlunderBarList[i].SetActive(true);
                m_PlunderBarDic[m_PlunderBarList[i]] = m_ReturnEscortList.m_etlist[i].m_sequenceNumber;
                UILabel text = m_PlunderBarList[i].transform.Find("Consumption_0").GetComponent<UILabel>();
                // The label's original text is kept as the template the first time it is seen, so
                // a second SetData on the same panel still formats from the placeholder.
                if (!m_NameTemplates.ContainsKey(text))
                {
                    m_NameTemplates[text] = text.text;
                }
                text.text = string.Format(m_NameTemplates[text], m_ReturnEscortList.m_etlist[i].m_roleName);
                text = m_PlunderBarList[i].transform.Find("txtPlundernum_0").GetComponent<UILabel>();
                text.text = m_ReturnEscortList.m_etlist[i].m_cur_RobNumber + "/" + m_ReturnEscortList.m_etlist[i].m_max_RobNumber;
                // The first filled bar is selected automatically so the rob button has a target.
                if (i == 0)
                {
                    btnChoosePlunderHanlder(m_PlunderBarList[i]);
                }
            }
        }
        else
        {
            // Shown only when the message or its list is null.
            m_NoPepole.gameObject.SetActive(true);
        }

        GlobalSetup GL = GlobalSetup.Get("robbery_item");
        if (GL != null)
        {
            SetItemData(GL, m_PItem, m_Pnum);
        }
    }

    void SetItemData(GlobalSetup gl, GameObject parent, UILabel txtNum)
    {
        // The first parameter is a table whose entry 0 is the item id and entry 1 the required
        // count.
        DataTable dt = gl.setpara.GetValue(0).ToTable();
        int count = dt.GetValue(1).ToInteger();
        int id = dt.GetValue(0).ToInteger();

        Item item = null;
        GoodGrid grid = null;
        // Only ids below 30000 are looked up as items; any other id, or one with no Item row,
        // creates no grid and leaves the count label as it was.
        bool isHonor = id < 30000;
        if (isHonor)
        {
            item = Item.Get(id);
        }

        if (isHonor && item != null)
        {
            grid = GoodGrid.Create(item, count);
        }

        if (grid == null)
        {
            return;
        }

        grid.name = id.ToString();
        // The icon at depth 9 draws above the background at 8; the grid's own number is hidden
        // because the label shows the count.
        grid.transform.Find("Icon").GetComponent<UISprite>().depth = 9;
        grid.transform.Find("Num").gameObject.SetActive(false);
        Transform bg = grid.transform.Find("BG");
        bg.GetComponent<UISprite>().depth = 8;

        Transform trans = grid.transform;
        // Reparented with an identity local transform and the parent's layer so it renders in
        // place within the panel.
        trans.parent = parent.transform;
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one;
        grid.gameObject.layer = parent.layer;

        int noUseNum = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(id);
        string cstr = string.Empty;
        // Example: none in the bag and a count of 2 shows 0 with a color tag, then /2.
        if (noUseNum <= 0)
        {
            cstr = "[ff0000]0";
        }
        else
        {
            cstr = noUseNum.ToString();
        }
        txtNum.text = cstr + "/" + count;

    }

    void btnPlunderButtonHandler(GameObject go)
    {
        Mapsetting mapSetting = Mapsetting.Get(EscortBuyPanel.m_EscortMapid);
        // Proceeds only when ResourcePatch.CheckSceneAssetFile accepts the escort map's level
        // name; otherwise the click does nothing.
        if (ResourcePatch.CheckSceneAssetFile(mapSetting.GetLevelName()))
        {
            if (m_SequenceNumber < 0)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.PlunderPanel_noTarget));
                return;
            }
            U2GS_RequestEscortRob msg = new U2GS_RequestEscortRob();
            // The sequence number is narrowed to ushort for the message.
            msg.m_sequenceNumber = (ushort)m_SequenceNumber;
            Networker.Instance.SendMessage(msg);
            ClosePanel();
        }

    }

    void btnClosePanelHandler(GameObject go)
    {
        ClosePanel();
    }

    public void ClosePanel()
    {
        Singleton<UIManager>.Instance.CloseScene(this);
    }

    void clearData()
    {
        m_SequenceNumber = -1;
        for (int i = 0; i < m_PlunderBarList.Count; i++)
        {
            m_PlunderBarList[i].SetActive(false);
        }
    }

    /// <summary>
    /// Drops the message and highlight references and clears the selection when the panel is
    /// destroyed.
    /// </summary>
    protected override void OnPreDestroy()
    {
        m_ReturnEscortList = null;
        m_SelectBg = null;
        m_SequenceNumber = -1;
    }

}
