/*
 * Lists a battle's kill ranking as rows under a UIGrid and shows a position and kill count in its
 * info area. SetRankInfo builds the rows. Each entry is first written into the template row by
 * FillRankItem, then the template is cloned under the grid, so the clone starts with that entry's
 * values. Clicking the background closes the scene.
 */
using UnityEngine;
using Locale;
using System.Collections.Generic;
using Network.Messages;
using Network;
using Common;

namespace Daily
{
    public class BattleRankPanel : UIScene
    {
        string lpName;
        private UILabel m_name;
        private UILabel m_killCount;
        private GameObject m_rankItemClone;
        private UILabel m_itemPosLabel;
        private UISprite m_itemPosIcon;
        private UILabel m_itemName;
        private UILabel m_itemNum;
        private UIGrid m_rank;

        /// <summary>
        /// The position goes into the Info/Name label and the count into Info/KillCount.
        /// </summary>
        public void UpdateBattleInfo(int pos, int num)
        {
            m_killCount.text = num.ToString();
            m_name.text = pos.ToString();
        }
        public void SetRankInfo(List<BattleInfo> list)
        {
            // Once rows exist, they are refilled in place by index. Missing rows are cloned and
            // rows beyond list.Count are hidden.
            Transform grid = m_rank.transform;
            if (grid.childCount > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (i < grid.childCount)
                    {
                        FillRankItem(grid.GetChild(i), list[i]);
                        grid.GetChild(i).gameObject.SetActive(true);
                    }
                    else
                    {
                        // Adding a child raises childCount. For a list of 4 over 2 existing rows,
                        // entries 2 and 3 each take this branch and are appended at the end.
                        FillRankItem(m_rankItemClone.transform, list[i]);
                        GameObject row = NGUITools.AddChild(m_rank.gameObject, m_rankItemClone);
                        row.name = list[i].m_rankPos.ToString();
                        row.SetActive(true);
                    }
                }
                // Surplus rows are kept but hidden, so a later, longer list can refill them.
                for (int i = list.Count; i < grid.childCount; i++)
                {
                    grid.GetChild(i).gameObject.SetActive(false);
                }
                // Reposition lays the grid out again after rows were shown, hidden or added.
                m_rank.Reposition();
            }
            else
            {
                // On the first fill every entry is cloned, and each row is named after its rank
                // position.
                for (int i = 0; i < list.Count; i++)
                {
                    FillRankItem(m_rankItemClone.transform, list[i]);
                    GameObject go = NGUITools.AddChild(m_rank.gameObject, m_rankItemClone);
                    go.name = list[i].m_rankPos.ToString();
                    go.SetActive(true);
                }
            }
        }

        private void FillRankItem(Transform go, BattleInfo bi)
        {
            UILabel posLabel = go.FindChild("Pos/Label").GetComponent<UILabel>();
            UILabel name = go.FindChild("Name").GetComponent<UILabel>();
            UILabel value = go.FindChild("Value").GetComponent<UILabel>();
            UISprite icon = go.FindChild("Pos/Icon").GetComponent<UISprite>();
            int pos = bi.m_rankPos;
            // Positions 1 to 3 show a sprite and hide the number. Position 7 hides the sprite and
            // shows 7. A hidden number label keeps whatever text it had before.
            if (pos == 1)
            {
                icon.spriteName = "rank_rich";
            }
            else if (pos == 2)
            {
                icon.spriteName = "rank_white";
            }
            else if (pos == 3)
            {
                icon.spriteName = "rank_black";
            }
            else
            {
                posLabel.text = pos.ToString();
            }
            icon.gameObject.SetActive(pos <= 3);
            posLabel.gameObject.SetActive(pos > 3);
            name.text = bi.m_name;
            value.text = bi.m_killCount.ToString();
        }

        void Awake()
        {
            m_rankItemClone = gameObject.transform.FindChild("Anchor/Rank/RankItemClone").gameObject;
            m_itemPosLabel = gameObject.transform.FindChild("Anchor/Rank/RankItemClone/Pos/Label").GetComponent<UILabel>();
            m_itemPosIcon = gameObject.transform.FindChild("Anchor/Rank/RankItemClone/Pos/Icon").GetComponent<UISprite>();
            m_itemName = gameObject.transform.FindChild("Anchor/Rank/RankItemClone/Name").GetComponent<UILabel>();
            m_itemNum = gameObject.transform.FindChild("Anchor/Rank/RankItemClone/Value").GetComponent<UILabel>();
            m_rank = gameObject.transform.FindChild("Anchor/Rank/List/Grid").GetComponent<UIGrid>();
            m_name = gameObject.transform.FindChild("Anchor/Info/Name").GetComponent<UILabel>();
            m_killCount = gameObject.transform.FindChild("Anchor/Info/KillCount").GetComponent<UILabel>();
            lpName = PelnoTra.LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.Name);
            UIEventListener listerner = UIEventListener.Get(gameObject.transform.FindChild("Anchor/Bg").gameObject);
            listerner.onClick += OnClick;
        }

        private void OnClick(GameObject go)
        {
            // Any click on the background closes this scene through the UI manager.
            UIManager.Instance.CloseScene(this, true);
        }

    }
}
