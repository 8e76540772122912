/*
 * Lists players who have asked to join the guild and lets the user accept or reject them one at a
 * time or all at once. Awake binds the network handler and sends the list request. The reply is
 * kept in m_data and drawn by DisplayList, which reuses rows or clones the hidden template row
 * "0". Each accept or reject sends U2GS_DealRequestJoin with flag 1 or 0, removes the entries from
 * m_data locally, redraws the list, lowers the guild's pending-request count and emits an update
 * signal. On destroy it releases the message registration, removes cloned rows and asks
 * GuildManager to refresh the current member page.
 */
using Common;
using Network;
using Network.Messages;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Guild
{
    public class GuildApplyPanel : UIScene
    {
        Dictionary<byte, string> m_careerNameDic = new Dictionary<byte, string>();

        Transform m_list;
        Transform m_node;

        NetMessageReg m_msgReg;
        GS2U_RequestJoinGuildList m_data;

        public static GuildApplyPanel Open()
        {
            GuildApplyPanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<GuildApplyPanel>();
            if (panel == null)
            {
                panel = Singleton<Common.UIManager>.Instance.OpenScene<GuildApplyPanel>("UI/Panel/Guild/GuildApplyPanel");
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            return panel;
        }

        /// <summary>
        /// Rows are named by index ("0", "1", …) and looked up by name, so existing rows are reused
        /// and only missing ones are cloned. The template is hidden first and becomes visible again
        /// as row 0 when there is at least one entry.
        /// </summary>
        public void DisplayList(GS2U_RequestJoinGuildList info)
        {
            m_node.gameObject.SetActive(false);
            if (info == null || info.m_requestList == null) return;

            int rank = 0;
            float clipHeight = m_list.GetComponent<UIPanel>().finalClipRegion.w;
            BoxCollider view = m_node.GetComponent<BoxCollider>();
            for (int i = 0; i < info.m_requestList.Count; i++)
            {
                Transform item = m_list.Find(rank.ToString());
                if (item == null)
                {
                    GameObject go = GameObject.Instantiate(m_node.gameObject) as GameObject;
                    item = go.transform;
                    item.name = rank.ToString();
                    item.parent = m_list;
                    item.localScale = Vector3.one;
                    item.gameObject.layer = m_list.gameObject.layer;
                }
                // Rows stack downward from the top of the clip region, with the first row half a
                // row below the top; for example, a clip height of 400 and a row height of 80 put
                // rows at y = 160, 80 and 0.
                item.localPosition = new Vector3(m_node.localPosition.x, (clipHeight - view.size.y) / 2f - view.size.y * rank, 0f);
                item.gameObject.SetActive(true);

                GuildMemberInfo data = info.m_requestList[i];
                // The entry is attached to the row so that the row's buttons can read it back
                // through their parent.
                UICustomDataHolder.Get(item.gameObject).data = data;

                //status
                UISprite status = item.GetComponent<UISprite>();
                // A non-zero m_roleCode draws the row white and zero draws it gray.
                status.color = data.m_roleCode != 0 ? Color.white : Color.gray;

                //name
                UILabel name = item.Find("Name").GetComponent<UILabel>();
                name.text = data.m_roleName;

                //level
                UILabel level = item.Find("Level").GetComponent<UILabel>();
                level.text = data.m_level.ToString();

                //career
                item.Find("Career").GetComponent<UILabel>().text = m_careerNameDic[data.m_career];

                //icon-level
                UISprite levelIcon = item.Find("LevelIcon").GetComponent<UISprite>();
                //set icon
                levelIcon.transform.localPosition = new Vector3(name.transform.localPosition.x + name.width + 5f, 0f, 0f);
                // The level icon sits 5 units after the end of the name and the level label 5
                // units after the icon, so both follow a name of any length.
                level.transform.localPosition = new Vector3(levelIcon.transform.localPosition.x + levelIcon.width + 5f, 0f, 0f);

                //button register
                UIEventListener.Get(item.Find("ButtonYes").gameObject).onClick = OnAgreeOne;
                // The handlers are assigned with "=" rather than added, so reused rows don't pile
                // up listeners.
                UIEventListener.Get(item.Find("ButtonNo").gameObject).onClick = OnDisagreeOne;

                rank++;
            }

            //destroy useless node
            for (int i = m_list.childCount - 1; i >= Math.Max(rank, 1); i--)
            {
                // Children from index rank upward are left over from a longer previous list. The
                // lower bound of 1 means child 0 is never destroyed, so an empty list still keeps
                // the hidden template.
                GameObject.Destroy(m_list.GetChild(i).gameObject);
            }

            //reset position
            UIScrollView scView = m_list.GetComponent<UIScrollView>();
            // Once the rows change, the scroll position is reset so the view doesn't stay beyond
            // the new content.
            scView.ResetPosition();
        }

        void OnNetMessage(GS2U_RequestJoinGuildList iMsg)
        {
            // The reply is kept so that the accept-all and reject-all actions and the local
            // deletions work on the same list that is displayed.
            m_data = iMsg;
            DisplayList(iMsg);
        }

        void Awake()
        {
            UIEventListener.Get(transform.Find("Anchor/ButtonClose").gameObject).onClick += OnClose;
            UIEventListener.Get(transform.Find("Anchor/ButtonYes").gameObject).onClick += OnAgreeAll;
            UIEventListener.Get(transform.Find("Anchor/ButtonNo").gameObject).onClick += OnDisagreeAll;

            m_list = transform.Find("Anchor/Apply/List");
            // The template row is named "0" and also serves as the first displayed row.
            m_node = m_list.Find("0");
            m_node.gameObject.SetActive(false);

            //career define
            m_careerNameDic.Add((byte)1, Locale.TextManager.GetText_S(Locale.TextDef.Base_Warrior));
            m_careerNameDic.Add((byte)2, Locale.TextManager.GetText_S(Locale.TextDef.Base_Magic));
            m_careerNameDic.Add((byte)3, Locale.TextManager.GetText_S(Locale.TextDef.Base_Magician));
            m_careerNameDic.Add((byte)4, Locale.TextManager.GetText_S(Locale.TextDef.Base_Archer));
            m_careerNameDic.Add((byte)5, Locale.TextManager.GetText_S(Locale.TextDef.Base_Thief));

            //network reg
            var messageHandlers = new[] {
                NetMessageReg.Bind<GS2U_RequestJoinGuildList>(OnNetMessage),
            };
            // This registration stays alive until OnPreDestroy disposes it.
            m_msgReg = new NetMessageReg(messageHandlers);

            //send list message
            U2GS_RequestJoinGuildList msg = new U2GS_RequestJoinGuildList();
            // The request is sent after binding, so the handler is already in place when the reply
            // arrives.
            Networker.Instance.SendMessage(msg);
        }

        protected override void OnPreDestroy()
        {
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
            m_careerNameDic.Clear();
            //destroy useless node
            for (int i = m_list.childCount - 1; i > 0; i--)
            {
                // The loop stops at index 1, so the first child stays with the prefab.
                GameObject.Destroy(m_list.GetChild(i).gameObject);
            }

            //update applyCount, so we need refresh some infomation 
            GS2U_RequestLookMemberList memberInfo = Singleton<GuildManager>.Instance.GuildMemberInfo;
            if (memberInfo != null)
            {
                // The page currently being viewed is requested again, because handling
                // applications changes the member data.
                Singleton<GuildManager>.Instance.RequestMemberInfo((byte)memberInfo.m_nowPage);
            }
        }

        void OnClose(GameObject go)
        {
            Singleton<Common.UIManager>.Instance.CloseScene(this);
        }

        void OnAgreeAll(GameObject go)
        {
            // With no list received, or an empty one, no confirmation dialog is shown.
            if (m_data == null || m_data.m_requestList == null || m_data.m_requestList.Count == 0) return;

            ButtonInformation btnInfoLeft = new ButtonInformation();
            btnInfoLeft.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            btnInfoLeft.buttonFunc = AgreeAllHandle;

            ButtonInformation btnInfoRight = new ButtonInformation();
            btnInfoRight.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
            btnInfoRight.buttonFunc = null;

            // AgreeAllHandle runs only if the left (confirm) button is pressed; the right button
            // has no action.
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(Locale.TextDef.RelativeSystem_Apply_AllAgree_Confirm), btnInfoLeft, btnInfoRight);
        }

        void OnDisagreeAll(GameObject go)
        {
            if (m_data == null || m_data.m_requestList == null || m_data.m_requestList.Count == 0) return;

            ButtonInformation btnInfoLeft = new ButtonInformation();
            btnInfoLeft.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            btnInfoLeft.buttonFunc = DisagreeAllHandle;

            ButtonInformation btnInfoRight = new ButtonInformation();
            btnInfoRight.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
            btnInfoRight.buttonFunc = null;

            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(Locale.TextDef.RelativeSystem_Apply_AllDisagree_Confirm), btnInfoLeft, btnInfoRight);
        }

        void AgreeAllHandle()
        {
            List<ulong> ids = new List<ulong>();
            // Every pending role ID goes into a single request.
            for (int i = 0; i < m_data.m_requestList.Count; i++)
            {
                ids.Add(m_data.m_requestList[i].m_roleID);
            }

            // Flag 1 means accept. GuildDetailInfo is read without a null check, so it has to be
            // loaded before this runs.
            RequestJoin(Singleton<GuildManager>.Instance.GuildDetailInfo.m_guildID, ids, 1);
            // The list is cleared locally straight after sending, without waiting for a server
            // reply.
            DeleteApplyAll();
        }

        void DisagreeAllHandle()
        {
            List<ulong> ids = new List<ulong>();
            for (int i = 0; i < m_data.m_requestList.Count; i++)
            {
                ids.Add(m_data.m_requestList[i].m_roleID);
            }

            // Flag 0 means reject, for the same set of IDs.
            RequestJoin(Singleton<GuildManager>.Instance.GuildDetailInfo.m_guildID, ids, 0);
            DeleteApplyAll();
        }

        void OnAgreeOne(GameObject go)
        {
            // The button is a child of the row, and DisplayList attached the entry to that row.
            GuildMemberInfo data = UICustomDataHolder.Get(go.transform.parent.gameObject).data as GuildMemberInfo;
            if (data == null) return;
            List<ulong> ids = new List<ulong>();
            ids.Add(data.m_roleID);

            RequestJoin(Singleton<GuildManager>.Instance.GuildDetailInfo.m_guildID, ids, 1);
            DeleteApplyOne(data.m_roleID);
        }

        void OnDisagreeOne(GameObject go)
        {
            GuildMemberInfo data = UICustomDataHolder.Get(go.transform.parent.gameObject).data as GuildMemberInfo;
            if (data == null) return;
            List<ulong> ids = new List<ulong>();
            ids.Add(data.m_roleID);

            RequestJoin(Singleton<GuildManager>.Instance.GuildDetailInfo.m_guildID, ids, 0);
            DeleteApplyOne(data.m_roleID);
        }

        void DeleteApplyAll()
        {
            if (m_data == null || m_data.m_requestList == null) return;

            // The list is cleared in place so m_data stays non-null; on redraw, rank stays 0, so
            // every row is hidden or destroyed.
            m_data.m_requestList.Clear();
            DisplayList(m_data);

            GS2U_OpenGuildForm info = Singleton<GuildManager>.Instance.GuildDetailInfo;
            if (info == null) return;
            // The count is zeroed and the signal emitted so that other views of the apply count
            // can update.
            info.m_requestJoinNum = 0;
            Game.Sig.guild.emit_UpdateApplyCount();
        }

        void DeleteApplyOne(ulong id)
        {
            if (m_data == null || m_data.m_requestList == null) return;

            for (int i = 0; i < m_data.m_requestList.Count; i++)
            {
                if (m_data.m_requestList[i].m_roleID == id)
                {
                    // Only the first entry with the matching ID is removed.
                    m_data.m_requestList.RemoveAt(i);
                    break;
                }
            }
            DisplayList(m_data);

            GS2U_OpenGuildForm info = Singleton<GuildManager>.Instance.GuildDetailInfo;
            if (info == null) return;
            // The pending count drops by one before the same update signal is emitted.
            info.m_requestJoinNum--;
            Game.Sig.guild.emit_UpdateApplyCount();
        }

        void RequestJoin(ulong id, List<ulong> ary, byte flag)
        {
            U2GS_DealRequestJoin msg = new U2GS_DealRequestJoin();
            msg.m_guildID = id;
            msg.m_roleIDs = ary;
            // Callers pass 1 to accept and 0 to reject.
            msg.m_agree = flag;
            Networker.Instance.SendMessage(msg);
        }
    }
}
