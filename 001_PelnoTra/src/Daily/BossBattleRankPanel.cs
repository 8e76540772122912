/*
 * Shows the boss-battle damage ranking along with the local player's rank and damage. The player's
 * values live in static fields, so they can be set while the panel is closed. The static Update
 * methods refresh the labels only if the panel is open, and Awake reads the fields when the panel
 * is created. GenList builds rows from DailyManager's rank list. The list child named 0 is the
 * template and also serves as the first row, and further rows are cloned from it and named by
 * index so they can be found again.
 */
using UnityEngine;
using Locale;
using Common;
using Game;
using Network.Messages;
using System.Collections.Generic;

namespace Daily
{
    public class BossBattleRankPanel : UIScene
    {
        /// <summary>
        /// Read by Awake and the static Update methods. A rank of zero or less is shown as the
        /// out-of-rank text.
        /// </summary>
        public static int m_myHurt;
        public static int m_myRank;

        private Transform m_list;
        private Transform m_node;
        private float m_firstNodeY;
        private UILabel m_myRankLabel;
        private UILabel m_myHurtLabel;

        /// <summary>
        /// Reuses an open instance and reactivates it; otherwise opens the scene from its resource
        /// path.
        /// </summary>
        public static BossBattleRankPanel Open()
        {
            BossBattleRankPanel panel = UIManager.Instance.FindUISceneByType<BossBattleRankPanel>();
            if (panel == null)
            {
                panel = UIManager.Instance.OpenScene<BossBattleRankPanel>("UI/Panel/Daily/BossBattleRankPanel", true, true, true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            return panel;
        }

        public static void UpdateMyHurt()
        {
            BossBattleRankPanel panel = UIManager.Instance.FindUISceneByType<BossBattleRankPanel>();
            if (panel != null)
            {
                panel.m_myHurtLabel.text = BossBattleRankPanel.m_myHurt.ToString();
            }
        }

        public static void UpdateMyRank()
        {
            BossBattleRankPanel panel = UIManager.Instance.FindUISceneByType<BossBattleRankPanel>();
            if (panel != null)
            {
                int rank = BossBattleRankPanel.m_myRank;
                panel.m_myRankLabel.text = rank <= 0 ? Locale.TextManager.GetText_S(TextDef.BossBattleRankPanel_OutRank) : rank.ToString();
            }
        }

        void Awake()
        {
            UIEventListener.Get(transform.Find("Anchor/Offset/ButtonClose").gameObject).onClick = OnClose;
            m_list = transform.Find("Anchor/Offset/List");
            m_node = transform.Find("Anchor/Offset/List/0");
            m_firstNodeY = m_node.localPosition.y;

            m_myRankLabel = transform.Find("Anchor/Offset/MyRank/Value").GetComponent<UILabel>();
            m_myHurtLabel = transform.Find("Anchor/Offset/MyRank/HurtValue").GetComponent<UILabel>();

            m_myRankLabel.text = m_myRank <= 0 ? Locale.TextManager.GetText_S(TextDef.BossBattleRankPanel_OutRank) : m_myRank.ToString();
            m_myHurtLabel.text = m_myHurt.ToString();
            GenList();
        }

        protected override void OnPreDestroy()
        {
            // Iterates from the last child and stops before index 0, so every child except the
            // first is destroyed.
            for (int i = m_list.childCount - 1; i > 0; i--)
            {
                GameObject.Destroy(m_list.GetChild(i).gameObject);
            }
        }

        private void OnClose(GameObject go)
        {
            UIManager.Instance.CloseScene(this, true);
        }

        private void GenList()
        {
            m_node.gameObject.SetActive(false);
            // With no rank data the template stays hidden and no rows are shown.
            if (Daily.DailyManager.Instance.m_bossBattleRank == null)
            {
                return;
            }

            List<BossRankInfo> rankList = Daily.DailyManager.Instance.m_bossBattleRank.m_rankList;
            if (rankList == null)
            {
                return;
            }

            m_node.gameObject.SetActive(false);
            BoxCollider nodeBox = m_node.GetComponent<BoxCollider>();
            for (int i = 0; i < rankList.Count; i++)
            {
                // For i = 0 this finds the template itself, so the template becomes the first row.
                // For later indexes it reuses a clone made on an earlier call, or else a new one
                // is made.
                Transform node = m_list.Find(i.ToString());
                if (node == null)
                {
                    GameObject nodeObj = UnityEngine.Object.Instantiate(m_node.gameObject) as GameObject;
                    node = nodeObj.transform;
                    node.name = i.ToString();
                    node.parent = m_list;
                    node.localScale = Vector3.one;
                    node.gameObject.layer = m_list.gameObject.layer;
                }

                // Rows step down by the template's collider height. With a height of 50, row 2
                // sits 100 below the first.
                node.localPosition = new Vector3(m_node.localPosition.x, m_firstNodeY - nodeBox.size.y * i, 0);
                node.gameObject.SetActive(true);
                BossRankInfo rankInfo = rankList[i];

                UILabel rank = node.Find("Rank").GetComponent<UILabel>();
                UISprite rankSprite= node.Find("Icon").GetComponent<UISprite>();
                // Medals follow list order, not a rank field. Indexes 0, 1 and 2 get the three
                // sprites, and index 3 shows 4.
                if (i < 3)
                {
                    rank.gameObject.SetActive(false);
                    rankSprite.gameObject.SetActive(true);
                    if (i == 0)
                    {
                        rankSprite.spriteName = "rank_rich";
                    }
                    else if (i == 1)
                    {
                        rankSprite.spriteName = "rank_white";
                    }
                    else
                    {
                        rankSprite.spriteName = "rank_black";
                    }
                }
                else
                {
                    rank.gameObject.SetActive(true);
                    rankSprite.gameObject.SetActive(false);
                    rank.text = (i + 1).ToString();
                }

                node.Find("Name").GetComponent<UILabel>().text = rankInfo.m_name;
                node.Find("Value").GetComponent<UILabel>().text = rankInfo.m_hurt.ToString();
            }
        }
    }
}
