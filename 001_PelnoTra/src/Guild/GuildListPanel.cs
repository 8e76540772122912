/*
 * Shows one page of guilds from the server as rows cloned from a hidden template row, with paging
 * buttons and a join button on each row. Awake registers the network handlers and asks for page 1.
 * Each guild-list reply replaces the stored page, rebuilds the rows through UpdateList and updates
 * the page label. Row buttons, page buttons and the create dialog send requests through the
 * Request methods, and a successful operation result or a join failure closes the panel. Open
 * reuses an existing instance and sets m_isOverview, which greys every join button in UpdateList
 * and hides the create button in Start.
 */
using Common;
using GameLogic;
using UnityEngine;
using Network;
using Network.Messages;
using System.Collections.Generic;


namespace Guild
{
    public class GuildListPanel : UIScene
    {
        Transform m_list;
        /// <summary>
        /// Template row, the list child named "0". UpdateList reuses it as row 0 and clones it for
        /// every later row.
        /// </summary>
        Transform m_node;
        /// <summary>
        /// Rows are stacked downward from this y value, which is captured in Awake before the
        /// template is hidden.
        /// </summary>
        float m_firstNodeY;
        UILabel m_pageInfo;
        Transform m_create;

        UIScrollView m_listScroll;

        NetMessageReg m_msgReg;
        /// <summary>
        /// Last page received from the server. It is null until the first reply arrives, and the
        /// paging buttons do nothing while it is null.
        /// </summary>
        GS2U_GuildList m_guildList;

        /// <summary>
        /// When true, every join button is disabled and the create button is hidden. Open sets it
        /// on new and reused instances alike.
        /// </summary>
        public bool m_isOverview;

        #region overridden
        void Awake()
        {
            m_create = transform.Find("Anchor/Offset/ButtonCreate");
            UIEventListener.Get(transform.Find("Anchor/Offset/ButtonClose").gameObject).onClick = OnClose;
            UIEventListener.Get(m_create.gameObject).onClick = OnCreate;
            UIEventListener.Get(transform.Find("Anchor/Offset/PageBar/Previous").gameObject).onClick = OnPagePrevious;
            UIEventListener.Get(transform.Find("Anchor/Offset/PageBar/Next").gameObject).onClick = OnPageNext;

            m_list = transform.Find("Anchor/Offset/List");
            m_listScroll = Common.CommonHelper.UIHelps.GetComponentInChild<UIScrollView>(this.transform, "Anchor/Offset/List");
            m_node = transform.Find("Anchor/Offset/List/0");
            m_firstNodeY = m_node.localPosition.y;


            m_pageInfo = transform.Find("Anchor/Offset/PageBar/Label").GetComponent<UILabel>();
            m_pageInfo.text = "1/1";

            // The template stays hidden until a reply fills row 0.
            m_node.gameObject.SetActive(false);

            m_msgReg = new NetMessageReg(
                        NetMessageReg.Bind<GS2U_Error>(OnNetMessage),
                        NetMessageReg.Bind<GS2U_GuildList>(OnNetMessage),
                        NetMessageReg.Bind<GS2U_GuildOpResult>(OnNetMessage));

            // The reply comes back through OnNetMessage(GS2U_GuildList), which fills the rows.
            RequestGuildList(1);
        }

        protected override void OnPreDestroy()
        {
            CreateGuildPanel pCreateGuildPanel = Singleton<UIManager>.Instance.FindUISceneByType<CreateGuildPanel>();
            if (pCreateGuildPanel != null)
                Singleton<UIManager>.Instance.CloseScene(pCreateGuildPanel);
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }

            // Index 0 is skipped, so the template child survives while the clones are destroyed.
            // This relies on the template staying the first child.
            for (int i = m_list.childCount - 1; i > 0; --i)
                Destroy(m_list.GetChild(i).gameObject);
        }
        #endregion

        void Start()
        {
            // Reads m_isOverview once, when Unity calls Start. Later changes to the flag affect
            // only the join buttons that UpdateList sets.
            m_create.gameObject.SetActive(!m_isOverview);
        }

        public static GuildListPanel Open(bool isOverview)
        {
            GuildListPanel pScene = Singleton<UIManager>.Instance.FindUISceneByType<GuildListPanel>();
            if (pScene == null)
            {
                pScene = Singleton<UIManager>.Instance.OpenScene<GuildListPanel>("UI/Panel/Guild/GuildListPanel", true, true, true);
            }
            else
            {
                pScene.gameObject.SetActive(true);
            }

            pScene.m_isOverview = isOverview;
            return pScene;
        }

        public GS2U_GuildList GuildListInfo { get { return m_guildList; } }

        #region Operation
        void OnClose(GameObject go)
        {
            Singleton<UIManager>.Instance.CloseScene(this);
        }

        void OnCreate(GameObject go)
        {
            CreateGuildPanel.Open(RequestCreateGuild);
        }
        #endregion

        void OnApply(GameObject go)
        {
            // The row root, which is the button's parent, carries the GuildInfo stored by
            // UpdateList. A row without it is ignored.
            GuildInfo info = Common.UICustomDataHolder.Get(go.transform.parent.gameObject).data as GuildInfo;
            if (info != null)
            {
                UISprite sprite = go.transform.GetComponent<UISprite>();
                Collider collider = go.transform.GetComponent<Collider>();

                // Greys and disables the button at once so the same guild cannot be requested
                // twice while the reply is pending. UpdateList sets the button state again on the
                // next page.
                sprite.color = Color.gray;
                collider.enabled = false;

                RequestAddGuild(info.m_guildID);
            }
        }

        void UpdateList()
        {
            if (m_guildList == null || m_guildList.m_guildInfoList == null)
                return;

            m_node.gameObject.SetActive(false);
            BoxCollider collider = m_node.GetComponent<BoxCollider>();

            int i;
            for (i = 0; i < m_guildList.m_guildInfoList.Count; ++i)
            {
                // Rows are looked up by a name equal to their index. Row 0 is therefore the
                // template itself, and rows 1 and up are clones created on demand and reused
                // across pages.
                Transform item = m_list.Find(i.ToString());

                if (item == null)
                {
                    item = (Instantiate(m_node.gameObject) as GameObject).transform;
                    item.name = i.ToString();
                    item.parent = m_list;
                    item.localScale = Vector3.one;
                    item.gameObject.layer = m_list.gameObject.layer;
                }

                // Rows are spaced by the template's collider height. For example, with firstY 200
                // and height 80, row 2 lands at y 40.
                item.localPosition = new Vector3(m_node.localPosition.x, m_firstNodeY - collider.size.y * i, 0);
                item.gameObject.SetActive(true);

                GuildInfo info = m_guildList.m_guildInfoList[i];
                Common.UICustomDataHolder.Get(item.gameObject).data = info;

                item.Find("Name").GetComponent<UILabel>().text = info.m_guildName;
                item.Find("Level").GetComponent<UILabel>().text = info.m_guildLevel.ToString();
                item.Find("Member").GetComponent<UILabel>().text = info.m_memberNumber.ToString() + "/" + info.m_maxMemberNumber.ToString();
                item.Find("Miracle").GetComponent<UILabel>().text = info.m_homeLevel.ToString() + Locale.TextManager.GetText_S(Locale.TextDef.TextMiracle);
                item.Find("Captan").GetComponent<UILabel>().text = info.m_leaderName;

                UISprite op = item.Find("Op").GetComponent<UISprite>();
                Collider cc = item.Find("Op").GetComponent<Collider>();

                UIEventListener.Get(op.gameObject).onClick = OnApply;
                // The button is disabled if a request was already sent (m_isRequest == 1) or in
                // overview mode. Otherwise it is re-enabled, because a reused row may keep its
                // state from a previous page.
                if (info.m_isRequest == 1 || m_isOverview)
                {
                    op.color = Color.gray;
                    cc.enabled = false;
                }
                else
                {
                    op.color = Color.white;
                    cc.enabled = true;
                }
            }

            // Destroys clones beyond the new count, from the last child down. The lower bound is
            // at least 1, so the template is never destroyed. Example: with 5 children and 3
            // guilds, indices 4 and 3 go; with 0 guilds, indices 1 to 4 go and the template stays
            // hidden.
            for (int j = m_list.childCount - 1, k = System.Math.Max(m_guildList.m_guildInfoList.Count, 1); j >= k; --j)
                Destroy(m_list.GetChild(j).gameObject);

            ResetListViewPos(m_listScroll);
        }

        #region Network
        void OnNetMessage(GS2U_Error msg)
        {
            ErrorCode code = (ErrorCode)msg.m_errorCode;
            switch (code)
            {
                // 加入工会失敗
                case ErrorCode.GUILD_ADD_FAIL:
                    {
                        // A failed join request closes the whole panel.
                        OnClose(null);
                    }
                    break;

                // 已提交加入申請
                case ErrorCode.GUILD_REQUEST_SEND:
                    {
                    }
                    break;
            }
        }

        void OnNetMessage(GS2U_GuildList msg)
        {
            m_guildList = msg;
            UpdateList();

            // Label shows the current and the last page, e.g. "2/7".
            m_pageInfo.text = msg.m_nowPage.ToString() + "/" + msg.m_maxPage.ToString();
        }

        void OnNetMessage(GS2U_GuildOpResult msg)
        {
            if (msg != null)
            {
                // Any successful operation result plays the create sound and closes the panel.
                if (msg.m_opResult)
                {
                    EventSound.play(EventSound.TEvent.GuildCreate, false);
                    OnClose(null);
                }
            }
        }
        #endregion

        #region Request
        public void RequestGuildList(uint pageNumber)
		{
            U2GS_GuildList request = new U2GS_GuildList();
            request.m_requestPageNumber = pageNumber;
            Networker.Instance.SendMessage(request);
		}
		    
        public void RequestCreateGuild(string name)
		{		
            U2GS_CreateGuild pak = new U2GS_CreateGuild();
            pak.m_guildName = name;
			Networker.Instance.SendMessage(pak);
		}

        public void RequestAddGuild(ulong id)
        {
            U2GS_RequestJoinGuild pak = new U2GS_RequestJoinGuild();
            pak.m_guildID = id;
            Networker.Instance.SendMessage(pak);
        }
        #endregion

        void OnPagePrevious(GameObject go)
        {
            if (m_guildList == null)
                return;

            // Uses uint arithmetic, so from page 1 the result is 0, which page > 0 rejects. From
            // page 3, page 2 is requested only when OperateCD.OpCdHandle returns true.
            uint page = m_guildList.m_nowPage - 1;
            if (page > 0 && OperateCD.OpCdHandle((byte)OperateCD.OperateCode.OpGuildPage, true))
                RequestGuildList(page);                           
        }

        void OnPageNext(GameObject go)
        {
            if (m_guildList == null)
                return;
            
            uint page = m_guildList.m_nowPage + 1;
            // Stops at m_maxPage. For example, on 7/7 the value 8 is rejected.
            if (page <= m_guildList.m_maxPage && OperateCD.OpCdHandle((byte)OperateCD.OperateCode.OpGuildPage, true))
                RequestGuildList(page);        
        }

        void ResetListViewPos(UIScrollView tagScrllView)
        {
            if (tagScrllView != null)
            {
                // Resets to the (0.5, 0.5) relative position so each new page starts from the same
                // scroll placement, whatever the previous page's scroll state.
                tagScrllView.relativePositionOnReset = Vector2.one * 0.5f;
                tagScrllView.ResetPosition();
            }
        }
    };
};
