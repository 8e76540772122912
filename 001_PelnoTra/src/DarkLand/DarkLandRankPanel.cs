/*
 * Shows the dark-land ranking in three tabs: camp 1, camp 2, and both camps merged. Open stores
 * the server's rank message, resets the merged cache, and turns on the tab for the player's own
 * camp. The toggles' shared onChange handler, OnChoiceType, picks the list for the active tab and
 * hands it to DisplayList. DisplayList lays out rows cloned from a hidden template, reusing rows
 * by their index name and hiding leftovers. DisplayOne fills the labels of one row, and also of
 * the fixed row for the local player. OnPreDestroy destroys every row that was built.
 */
using UnityEngine;
using System.Collections.Generic;
using Network.Messages;
using Common;
using Locale;
using PelnoTra;

namespace DarkLand
{
    public class DarkLandRankPanel : UIScene
    {
        /// <summary>
        /// Hidden row template cloned for each rank entry; its BoxCollider height sets the row
        /// spacing.
        /// </summary>
        private Transform m_node;
        /// <summary>
        /// Last rank message passed to Open; OnChoiceType does nothing while it is null.
        /// </summary>
        private GS2U_DarknessRank RankInfo;

        /// <summary>
        /// Row containers List0 to List2, matched by index to toggleAry; index 2 holds the merged
        /// list.
        /// </summary>
        private Transform[] m_listAry = new Transform[3];
        public UIToggle[] toggleAry = new UIToggle[3];

        public DarkLandRankPanel()
        {
        }

        public static DarkLandRankPanel Open(GS2U_DarknessRank rankInfo)
        {
            DarkLandRankPanel panel = UIManager.Instance.FindUISceneByType<DarkLandRankPanel>();
            if (null == panel)
            {
                panel = UIManager.Instance.OpenScene<DarkLandRankPanel>("UI/Panel/DarkLand/DarkLandRankPanel", true, true, true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }

            // The cache must be cleared with each new message, or the merged tab would keep
            // showing entries from the previous one.
            panel.RankInfo = rankInfo;
            panel.m_rankListAll.Clear();

            // Defaults to camp 1 when the camp record is missing; any camp other than 1 selects
            // the camp 2 tab, so the merged tab is never chosen here.
            byte curCamp = 1;
            GS2U_DarknessCamp myCamp = PanelLogicManager.Instance.darkLandLogic.MyDarkCamp;
            if (myCamp != null)
            {
                curCamp = myCamp.m_camp;
            }

            // Turning a toggle on reaches OnChoiceType through its onChange, which draws that
            // tab's list.
            panel.toggleAry[curCamp == 1 ? 0 : 1].value = true;
            return panel;
        }
        
        private void Awake()
        {
            UIEventListener.Get(transform.Find("Anchor/ButtonClose").gameObject).onClick = OnClose;
           
            m_node = transform.Find("Anchor/Content/Templet");
            m_node.gameObject.SetActive(false);

            for (int i = 0; i < 3; ++i)
            {
                m_listAry[i] = transform.Find(string.Format("Anchor/Content/List{0}", i));
                toggleAry[i] = transform.Find(string.Format("Anchor/Option/{0}", i)).GetComponent<UIToggle>();
                // All three toggles share one handler, which tells them apart through
                // UIToggle.current.
                toggleAry[i].GetComponent<UIToggle>().onChange.Add(new EventDelegate(OnChoiceType));
            }

            // Only the two camp tabs get their text here.
            transform.Find("Anchor/Option/0/Label").GetComponent<UILabel>().text = TextManager.GetText("dark_camp_1");
            transform.Find("Anchor/Option/1/Label").GetComponent<UILabel>().text = TextManager.GetText("dark_camp_2");
        }

        /// <summary>
        /// Destroys the rows built in all three lists and drops the merged cache.
        /// </summary>
        protected override void OnPreDestroy()
        {
            //清空榜单
            for(int i =0;i<m_listAry.Length;i++)
            {
                Transform list = m_listAry[i];
                for (int j = list.childCount - 1; j >= 0; --j)
                {
                    Object.Destroy(list.GetChild(j).gameObject);
                }
            }

            m_rankListAll.Clear();
            m_rankListAll = null;
        }

        private void OnClose(GameObject go)
        {
            UIManager.Instance.CloseScene(this);
        }

        void OnChoiceType()
        {
            if (this.RankInfo == null)
            {
                return;
            }

            UIToggle toggle = UIToggle.current;
            // Turning one toggle off also raises onChange; only the toggle that became active
            // redraws.
            if (toggle.value)
            {
                if (toggle == toggleAry[0])
                {
                    DisplayList(m_listAry[0], RankInfo.m_camp1);
                }
                else if (toggle == toggleAry[1])
                {
                    DisplayList(m_listAry[1], RankInfo.m_camp2);
                }
                else if (toggle == toggleAry[2])
                {
                    // The combined list is built once per call to Open and reused until new rank
                    // data is passed in.
                    if (m_rankListAll.Count==0)
                    {
                        if (RankInfo.m_camp1 != null)
                        {
                            m_rankListAll.AddRange(RankInfo.m_camp1);
                        }
                        if (RankInfo.m_camp2 != null)
                        {
                            m_rankListAll.AddRange(RankInfo.m_camp2);
                        }
                        m_rankListAll.Sort(new DarkLandRankComparer());
                    }
                    DisplayList(m_listAry[2], m_rankListAll);
                }
            }
        }

        List<DarknessPlayerRank> m_rankListAll = new List<DarknessPlayerRank>();

        /// <summary>
        /// Orders entries by m_integral from high to low, and ties by m_rank from high to low.
        /// Example: integrals 80 and 50 give Compare(50 entry, 80 entry) = 30, which is positive,
        /// so the 80 entry sorts first.
        /// </summary>
        class DarkLandRankComparer : IComparer<DarknessPlayerRank>
        {
            public int Compare(DarknessPlayerRank x, DarknessPlayerRank y)
            {
                if (x.m_integral == y.m_integral)
                {
                    return (int)(y.m_rank - x.m_rank);
                }

                return (int)(y.m_integral - x.m_integral);
            }
        }

        void DisplayList(Transform list, List<DarknessPlayerRank> ary)
        {
            // Only the merged tab numbers rows by their position in this list; the camp tabs show
            // the server's m_rank.
            bool isTotal = list == m_listAry[2];
            // Local role id, used to colour the player's own row green and to fill the My row.
            ulong playerID = LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);

            DarknessPlayerRank meInfo = null;
            int myIndex = 0;

            int index = 0;
            // Rows stack downward from the top of the clip region. Example: a clip height of 400
            // and a row height of 40 give startY 200 and startTop 180, so rows sit at y 180, 140,
            // 100 and so on.
            float height = m_node.GetComponent<BoxCollider>().size.y;
            int startY = (int)(list.GetComponent<UIPanel>().baseClipRegion.w / 2);
            float startTop = startY - height / 2;
            for (int i = 0; ary != null && i < ary.Count; ++i)
            {
                DarknessPlayerRank rank = ary[i];
                // Rows are reused by their index name. Rows left over from a longer earlier list
                // are hidden after the loop.
                Transform itemTransform = list.Find(index.ToString());
                if (itemTransform == null)
                {
                    GameObject o = Object.Instantiate(m_node.gameObject) as GameObject;
                    itemTransform = o.transform;
                    itemTransform.name = index.ToString();
                    itemTransform.parent = list;
                    itemTransform.localScale = Vector3.one;
                }

                itemTransform.localPosition = new Vector3(0, startTop - height * index, 0);
                itemTransform.gameObject.SetActive(true);

                // The last argument is -1 on camp tabs, which makes DisplayOne show m_rank; on the
                // merged tab it is the 1-based position.
                DisplayOne(itemTransform, rank, playerID != rank.m_roleID ? Color.white : Color.green,!isTotal ? -1: index + 1);
                if (playerID == rank.m_roleID)
                {
                    myIndex = index;
                    meInfo = rank;
                }
                ++index;
            }

            // Rows are named 0, 1, 2 and so on without gaps, so the first missing name ends the
            // search.
            for (int j = index; ; ++j)
            {
                Transform extra = list.Find(j.ToString());
                if (extra == null)
                {
                    break;
                }
                extra.gameObject.SetActive(false);
            }

            // If the player is not in the list, meInfo stays null and the My row shows
            // placeholders in every field.
            DisplayOne(transform.Find("Anchor/Content/My"), meInfo, Color.green, !isTotal ? -1 : myIndex + 1);
        }

        /// <summary>
        /// Fills the Rank, Name, Level, Value and Pos labels of one row in colour c, and a null
        /// info writes the placeholder into all of them. An index of -1 selects info.m_rank for the
        /// Rank label.
        /// </summary>
        void DisplayOne(Transform node, DarknessPlayerRank info, Color c, int index)
        {
            string emptyText = "---";

			UILabel rankLabel = node.Find("Rank").GetComponent<UILabel>();
            if (info == null)
            {
                rankLabel.text = emptyText;
            }
            else
            {
                rankLabel.text = index != -1 ? index.ToString() : info.m_rank.ToString();
            }
            rankLabel.color = c;

            //role name
            UILabel nameLabel = node.Find("Name").GetComponent<UILabel>();
            nameLabel.text = info == null ? emptyText : info.m_roleName;
            nameLabel.color = c;

            // role level
            UILabel levelLabel = node.Find("Level").GetComponent<UILabel>();
            levelLabel.text = info == null ? emptyText : info.m_roleLevel.ToString();
            levelLabel.color = c;

            //get value
            UILabel valueLabel = node.Find("Value").GetComponent<UILabel>();
            valueLabel.text = info == null ? emptyText : info.m_integral.ToString();
            valueLabel.color = c;

            //Pos
            UILabel posLabel = node.Find("Pos").GetComponent<UILabel>();
            posLabel.color = c;
            // A map position of 255 shows the placeholder, 0 shows the Dark_PlayerPosEmpty text,
            // and any other value is formatted into Dark_PlayerPos.
            if (info == null || info.m_mapPos==255)
            {
                posLabel.text = emptyText;
            }
            else 
            {
                posLabel.text = info.m_mapPos != 0 ? string.Format(TextManager.GetText("Dark_PlayerPos"), info.m_mapPos) : TextManager.GetText("Dark_PlayerPosEmpty");
            }
        }
    }
}
