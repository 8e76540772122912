/*
 * Shows the guild buffs the player can buy or claim, and a log of buff purchases. Awake requests
 * the buff state, binds handlers for the buff list and the log, and seeds m_buffList with one
 * entry per configured GuildBuff, each marked Buy. A GS2U_GuildBuff reply overwrites the buff ID
 * and flag of entries with a matching config ID before DisplayBuffList redraws. A
 * GS2U_GuildBuffRole reply goes straight to DisplayLogList. Each row button reads its entry back
 * and sends a buy or claim request according to its flag, and Start loads a background texture
 * asynchronously.
 */
using Common;
using Network;
using Network.Messages;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Guild
{
    public class GuildBenefitsPanel : UIScene
    {
        /// <summary>
        /// These are the values of GuildBuff.m_getFlag. Clicking sends a purchase for Buy (3) and a
        /// claim for NoGet (0), and sends nothing for Geted (1).
        /// </summary>
        enum OpType
        {
            NoGet = 0,
            Geted = 1,
            Buy = 3,
        }

        List<GuildBuff> m_buffList = new List<GuildBuff>();
        NetMessageReg m_msgReg;

        Transform m_list;
        Transform m_node;
        /// <summary>
        /// Buff rows are placed downward from this y at a fixed step equal to the template
        /// collider's height.
        /// </summary>
        float m_firstNodeY;
        /// <summary>
        /// The template's LevelNeed text is kept as a format string and later filled with the
        /// required guild level.
        /// </summary>
        string m_conditionStr;
        Transform m_listLog;
        Transform m_nodeLog;
        /// <summary>
        /// Log rows start here and are placed by their own heights, which vary.
        /// </summary>
        float m_firstNodeYLog;

        public static GuildBenefitsPanel Open()
        {
            GuildBenefitsPanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<GuildBenefitsPanel>();
            if (panel == null)
            {
                panel = Singleton<Common.UIManager>.Instance.OpenScene<GuildBenefitsPanel>("UI/Panel/Guild/GuildBenefitsPanel");
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            return panel;
        }

        void Awake()
        {
            UIEventListener.Get(transform.Find("Anchor/ButtonClose").gameObject).onClick = OnClose;

            m_list = transform.Find("Anchor/Benefits/List");
            m_node = m_list.Find("0");
            m_firstNodeY = m_node.localPosition.y;
            m_conditionStr = m_node.Find("LevelNeed").GetComponent<UILabel>().text;
            m_node.gameObject.SetActive(false);

            m_listLog = transform.Find("Anchor/Log/List");
            m_nodeLog = m_listLog.Find("0");
            m_firstNodeYLog = m_nodeLog.localPosition.y;
            m_nodeLog.gameObject.SetActive(false);

            U2GS_RequestGuildBuff requestMsg = new U2GS_RequestGuildBuff();
            Networker.Instance.SendMessage(requestMsg);

            //network reg
            var messageHandlers = new[] {
                NetMessageReg.Bind<GS2U_GuildBuffRole>(OnNetMessage),
                NetMessageReg.Bind<GS2U_GuildBuff>(OnNetMessage),
            };
            m_msgReg = new NetMessageReg(messageHandlers);

            //create default buffData
            m_buffList.Clear();
            // Every configured buff is shown as Buy until the server reports otherwise; a reply
            // only updates entries whose config IDs match.
            var confIDlist = Database.GuildBuff.GetKeys(false);
            for (int i = 0; i < confIDlist.Count; i++)
            {
                Database.GuildBuff buffData = Database.GuildBuff.Get(confIDlist[i]);
                GuildBuff bufferInfo = new GuildBuff();
                bufferInfo.m_buffID = (uint)buffData.buff;
                bufferInfo.m_confId = (uint)buffData.id;
                bufferInfo.m_getFlag = (byte)OpType.Buy;
                m_buffList.Add(bufferInfo);
            }
        }

        protected override void OnPreDestroy()
        {
            //destroy useless node
            for (int i = m_list.childCount - 1; i > 0; i--)
            {
                // The loop stops at index 1, so the first buff row stays with the prefab.
                GameObject.Destroy(m_list.GetChild(i).gameObject);
            }

            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
        }

        void Start()
        {
            // UIScene's own Start runs before the texture load begins.
            base.Start();
            TextureLoader.AsyncLoadTexture("Textures/UI/Mount_bak", (retObject) =>
            {
                Texture2D texture = retObject as Texture2D;
                if (texture != null)
                {
                    // The panel may be gone when the load completes; in that case the texture is
                    // unloaded instead of being recorded in m_dynaUsedTextures.
                    if (m_dynaUsedTextures != null && this != null && transform != null)
                    {
                        m_dynaUsedTextures.Add(texture);
                        Transform staticCtrl = transform.Find("Anchor/Static/Texture");
                        if (staticCtrl != null)
                        {
                            UITexture x = staticCtrl.GetComponent<UITexture>();
                            if (x != null)
                            {
                                x.mainTexture = texture;
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref texture);
                    }
                }
            });
        }

        void OnClose(GameObject go)
        {
            Singleton<Common.UIManager>.Instance.CloseScene(this);
        }

        void OnNetMessage(GS2U_GuildBuff iMsg)
        {
            // A null message or null buff list skips the merge, but the redraw still happens with
            // the current entries.
            for (int i = 0; iMsg != null && iMsg.m_buff != null && i < iMsg.m_buff.Count; i++)
            {
                GuildBuff item = iMsg.m_buff[i];
                for (int j = 0; j < m_buffList.Count; j++)
                {
                    GuildBuff data = m_buffList[j];
                    // Entries are matched by config ID, and only the first match is updated;
                    // server entries with no local match are ignored.
                    if (data.m_confId == item.m_confId)
                    {
                        data.m_buffID = item.m_buffID;
                        data.m_getFlag = item.m_getFlag;
                        break;
                    }
                }
            }
            DisplayBuffList(m_buffList);
        }

        void OnNetMessage(GS2U_GuildBuffRole iMsg)
        {
            // DisplayLogList accepts a null list and then shows no rows.
            DisplayLogList(iMsg.m_bgrs);
        }

        void DisplayBuffList(List<GuildBuff> ary)
        {
            m_node.gameObject.SetActive(false);

            // Without guild details the level counts as 0, so every buff that needs a higher level
            // shows its requirement and hides its button.
            int guildLevel = 0;
            if (Singleton<GuildManager>.Instance.GuildDetailInfo != null)
            {
                guildLevel = Singleton<GuildManager>.Instance.GuildDetailInfo.m_guildLevel;
            }

            int rank = 0;
            BoxCollider view = m_node.GetComponent<BoxCollider>();
            for (int i = 0; ary != null && i < ary.Count; i++)
            {
                GuildBuff data = ary[i];
                Database.GuildBuff buffData = Database.GuildBuff.Get((int)data.m_confId);
                // Entries without a config row are skipped and don't take up a row index, so
                // displayed rows stay contiguous.
                if (buffData == null) continue;

                Transform item = m_list.Find(rank.ToString());
                if (item == null)
                {
                    GameObject go = GameObject.Instantiate(m_node.gameObject) as GameObject;
                    item = go.transform;
                    item.name = rank.ToString();
                    item.parent = m_list;
                    item.localScale = Vector3.one;
                }
                // For example, a first row at y = 100 with a collider height of 60 gives rows at
                // 100, 40 and -20.
                item.localPosition = new Vector3(m_node.localPosition.x, m_firstNodeY - view.size.y * rank, 0f);
                item.gameObject.SetActive(true);

                //icon
                Database.Buff icon = Database.Buff.Get(buffData.buff);
                // If there is no Buff row, the icon name is empty.
                UIResourPath.SetAllIcon(ResourceType.Skill, item.Find("Icon").GetComponent<UISprite>(), icon == null ? string.Empty : icon.BuffICON.ToString());

                //name
                item.Find("Name").GetComponent<UILabel>().text = buffData.showname;

                //desc
                item.Find("Des").GetComponent<UILabel>().text = buffData.description;

                //cost
                string condition = string.Empty;
                List<GuildWarReward_item> costs = GuildSkillPanel.GetConditionList(buffData.cost);
                for (int j = 0; j < costs.Count; j++)
                {
                    GuildWarReward_item cost = costs[j];
                    // Each cost appends its amount, a space and the wealth type's name; a single
                    // cost of 500 gives "500 " followed by that name.
                    condition = string.Format("{0}{1} {2}", condition, cost.m_itemNumber, RoleDefine.GetNameOfWealthyType((int)cost.m_itemID));
                }
                item.Find("Condition").GetComponent<UILabel>().text = condition;

                //level
                bool isLvSuffice = buffData.guildlevel <= guildLevel;
                UILabel levelNeed = item.Find("LevelNeed").GetComponent<UILabel>();
                levelNeed.gameObject.SetActive(!isLvSuffice);
                levelNeed.text = string.Format(m_conditionStr, buffData.guildlevel);

                //button
                Transform button = item.Find("Button");
                // Exactly one label is shown for flags 0, 1 and 3; any other flag shows none.
                button.Find("Label1").gameObject.SetActive(data.m_getFlag == (int)OpType.Buy);
                button.Find("Label2").gameObject.SetActive(data.m_getFlag == (int)OpType.NoGet);
                button.Find("Label3").gameObject.SetActive(data.m_getFlag == (int)OpType.Geted);
                // The entry object from m_buffList itself is attached, so later merges into that
                // entry are visible to OnButton.
                UICustomDataHolder.Get(button.gameObject).data = data;
                UIEventListener.Get(button.gameObject).onClick = OnButton;
                button.gameObject.SetActive(isLvSuffice);

                rank++;
            }

            //destroy useless node
            for (int i = m_list.childCount - 1; i >= Math.Max(rank, 1); i--)
            {
                // The loop stops at index rank, with a minimum of 1, so surplus rows are destroyed
                // but the first child never is.
                GameObject.Destroy(m_list.GetChild(i).gameObject);
            }
        }

        void OnButton(GameObject go)
        {
            GuildBuff data = UICustomDataHolder.Get(go).data as GuildBuff;
            if (data == null) return;

            // For Geted, and for any other value, nothing is sent; the flag isn't changed here in
            // any case.
            switch (data.m_getFlag)
            {
                case (int)OpType.Buy:
                    {
                        U2GS_BuyGuildBuff msg = new U2GS_BuyGuildBuff();
                        msg.m_confId = data.m_confId;
                        Networker.Instance.SendMessage(msg);
                        break;
                    }
                case (int)OpType.NoGet:
                    {
                        U2GS_getGuildBuff msg = new U2GS_getGuildBuff();
                        msg.m_confId = data.m_confId;
                        Networker.Instance.SendMessage(msg);
                        break;
                    }
            }
        }

        void DisplayLogList(List<GuildBuffRole> ary)
        {
            m_nodeLog.gameObject.SetActive(false);

            // posY builds up downward from the first log row's y, one label height at a time.
            float posY = m_firstNodeYLog;
            int rank = 0;
            for (int i = 0; ary != null && i < ary.Count; i++)
            {
                GuildBuffRole data = ary[i];
                Database.Buff buffData = Database.Buff.Get((int)data.m_buffID);
                if (buffData == null) continue;

                Transform item = m_listLog.Find(rank.ToString());
                if (item == null)
                {
                    GameObject go = GameObject.Instantiate(m_nodeLog.gameObject) as GameObject;
                    item = go.transform;
                    item.name = rank.ToString();
                    item.parent = m_listLog;
                    item.localScale = Vector3.one;
                }
                item.localPosition = new Vector3(m_nodeLog.localPosition.x, posY, 0f);
                item.gameObject.SetActive(true);

                DateTime want = GameTime.GetYouWantTime(data.m_buyTime);
                // The format receives the purchase time, three empty strings, the role name and
                // the buff name, in that order.
                string text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.RelativeSystem_BenefitLog), GameTime.GetTimeMDHM(want), string.Empty, string.Empty, string.Empty, data.m_roleName, buffData.BuffName);
                UILabel value = item.GetComponent<UILabel>();
                value.text = text;
                value.height += 10;
                // The label gets 10 extra units before its height is subtracted; for example, a
                // 30-unit label moves the next row down by 40.
                posY -= value.height;

                rank++;
            }

            //destroy useless node
            for (int i = m_listLog.childCount - 1; i >= Math.Max(rank, 1); i--)
            {
                // Surplus log rows from a longer previous list are removed, keeping the first
                // child.
                GameObject.Destroy(m_listLog.GetChild(i).gameObject);
            }

            UIScrollView scView = m_listLog.GetComponent<UIScrollView>();
            // The log view is scrolled back to its start after the rows change.
            scView.ResetPosition();
        }
    }
}
