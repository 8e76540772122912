/*
 * Builds a scrolling grid from the manager's pet list, grouped under quality headings, and tracks
 * which entry is selected. Start lays out the whole list once through OnUpdateListAll, which
 * clones the template node and heading found in Awake. Later per-pet update signals redraw only
 * the matching node, which is found by its index-based name. Selecting a node colors it red and
 * hands its pet, stored on the node through UICustomDataHolder, to the shared base info panel.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

using Network.Messages;

namespace MountAndPet
{
    public class MAndPListPanel : MonoBehaviour
    {
        private MAndPInfoBasePanel m_baseInfoPanel;
        private Transform m_list;
        private Transform m_node;
        private Transform m_quality;
        private Transform m_back;

        private GameObject m_curSelected = null;

        void Awake()
        {
            //订阅
            Game.Sig.MountAndPet.slot_OnUpdateOne += NoticeUpdateListOne;

            m_baseInfoPanel = transform.Find("MAndPInfoBasePanel").GetComponent<MAndPInfoBasePanel>();
            m_list = transform.Find("Content/List");
            m_node = transform.Find("Content/List/0");
            m_quality = m_list.Find("quality0");
            m_back = m_list.Find("back");
        }

        void Start()
        {
            OnUpdateListAll();
        }

        void OnDestroy()
        {
            Game.Sig.MountAndPet.slot_OnUpdateOne -= NoticeUpdateListOne;

            // Clones from OnUpdateListAll are parented to m_list; every child after the first
            // three is destroyed.
            for (int i = m_list.childCount - 1; i > 2; i--)
            {
                Destroy(m_list.GetChild(i).gameObject);
            }
        }
        //----------------------------------------------------------------------
        void NoticeUpdateListOne(MAPNode info)
        {
            Transform node = m_list.Find(info.Index.ToString());

            if (node != null)
            {
                DisplayOne(info, node);

                // DisplayOne resets the node's color to white or gray, so a selected node is
                // cleared and selected again to restore its red highlight and refresh the info
                // panel.
                if (node.gameObject == m_curSelected)
                {
                    m_curSelected = null;
                    OnSelected(node.gameObject);
                }
            }
        }

        /// <summary>
        /// Layout moves downward from y = 288. Each new heading uses two 90-unit steps and sits at
        /// the first one, so the first heading is at 198 and its first row at 108. A row holds at
        /// most three nodes, at x = -125, 0 and 125; a fourth node starts a new row 128 lower, at
        /// -20.
        /// </summary>
        void OnUpdateListAll()
        {
            // 常量
            float fundationHeight = 90f;
            float fundationToTop = 288f;

            // 变量
            sbyte lastQuality = -1;
            sbyte qualityID = 0;

            int allNum = 0;
            int line = 0;

            bool isTitleMax = false;
            int qualityIndex = 0;

            Transform curSelected = null;

            List<MAPNode> mapList = Singleton<MAndPManager>.Instance.MAPetList;
            for (int i = 0; i < mapList.Count; i++)
            {
                MAPNode info = mapList[i];

                if (info.IsSpecial)
                {
                    // A limited pet counts as lit only until its time has passed.
                    info.IsLight = GameTime.GetCurServeTime <= info.Time;
                }

                // 品质
                if (lastQuality != (sbyte)info.Quality || (!isTitleMax && info.IsSpecial))
                {
                    // A heading starts at each quality change and also, only once, at the first
                    // limited pet; that heading uses the last entry of MAPTypeName.
                    if (lastQuality != (sbyte)info.Quality)
                    {
                        qualityIndex = info.Quality;
                    }

                    if (info.IsSpecial)
                    {
                        isTitleMax = true;
                        qualityIndex = Singleton<MAndPManager>.Instance.MAPTypeName.Length - 1;
                    }


                    Transform quality = m_quality;
                    // The template heading serves the first group; later headings are clones named
                    // quality1, quality2 and so on.
                    if (qualityID != 0) // 第一个已经存在
                    {
                        quality = (Instantiate(m_quality.gameObject) as GameObject).transform;
                        quality.name = "quality" + qualityID;
                        quality.parent = m_list;
                        quality.localScale = Vector3.one;
                    }
                    fundationToTop -= fundationHeight;
                    quality.localPosition = new Vector3(m_quality.transform.localPosition.x, fundationToTop, 0);
                    fundationToTop -= fundationHeight;
                    quality.Find("Value").GetComponent<UILabel>().text = Singleton<MAndPManager>.Instance.MAPTypeName[qualityIndex];

                    lastQuality = (sbyte)info.Quality;
                    qualityID++;

                    line = 0; //新的一排
                }


                // node
                Transform node = m_node;
                // The first pet uses the template node, which keeps its name "0" to match index 0;
                // clones are named by list position so NoticeUpdateListOne can find them.
                if (allNum != 0) // 第一个已经存在
                {
                    node = (Instantiate(m_node.gameObject) as GameObject).transform;
                    node.name = i.ToString();
                    info.Index = i;
                    node.parent = m_list;
                    node.localScale = Vector3.one;
                }
                if (line > 2)
                {
                    line = 0;
                    fundationToTop -= 128;
                }
                // 只需要每排高于背景y的角度
                node.localPosition = new Vector3(-125 + line % 4 * 125, fundationToTop, 0);

                allNum++;
                line++;



                // show
                DisplayOne(info, node);


                // Preselects the node of the manager's current battle pet; when none matches, the
                // first node is chosen.
                if (Singleton<MAndPManager>.Instance.CurBattleInfo != null && Singleton<MAndPManager>.Instance.CurBattleInfo.ID == info.ID)
                {
                    curSelected = node;
                }
            }

            // 第一个选中
            if (curSelected == null && mapList.Count > 0)
            {
                curSelected = m_node;
            }
            OnSelected(curSelected == null ? null : curSelected.gameObject);


            // Templates are hidden when there is nothing to show under them.
            m_node.gameObject.SetActive(allNum > 0);
            m_quality.gameObject.SetActive(qualityID > 0);

            // 底部背景
            UISprite back = m_back.GetComponent<UISprite>();

            // The background height follows the lowest row: with fundationToTop at -20 it becomes
            // 311, and the collider is resized to the same height.
            back.height = (int)(230 - fundationToTop + 61);

            BoxCollider bc = m_back.GetComponent<BoxCollider>();
            bc.size = new Vector3(bc.size.x, back.height, 0);

            UIScrollView us = m_list.GetComponent<UIScrollView>();

            us.ResetPosition();
        }

        void DisplayOne(MAPNode info, Transform node)
        {
            UISprite icon = node.Find("Item/Icon").GetComponent<UISprite>();

            node.Find("Item/Quality").GetComponent<UISprite>().spriteName = "Gridbak_" + info.Quality;
            Database.Pet petInfo = Database.Pet.Get((int)info.ID);
            if (petInfo != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Item, icon, info.Icon.ToString());
            }
            // 已经失效了
            icon.color = !info.IsLight ? Color.gray : Color.white;

            // Nodes whose Status is 2 or higher show the Battle marker.
            Transform battle = node.Find("Battle");
            // 是否在出战
            battle.gameObject.SetActive((int)info.Status >= 2);


            //  是否在选择中中
            UISprite back = node.GetComponent<UISprite>();
            back.color = !info.IsLight ? Color.gray : Color.white;

            Common.UICustomDataHolder.Get(node.gameObject).data = info;
            // onClick is assigned rather than added, so redrawing a node never stacks handlers.
            UIEventListener.Get(node.gameObject).onClick = OnSelected;

            int stuffID = 0;
            int stuffNumber = 0;
            if (petInfo != null && petInfo.avatar != null)
            {
                MAndPAttributePanel.GetStuffIDAndNumber(petInfo.avatar, info.reBorn, ref stuffNumber, ref stuffID, 1);
            }

            int stuffNumberAll = Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(stuffID);

            Transform up = node.Find("Up");
            // The Up marker shows only for a lit pet below the maximum reborn level when the bag
            // holds at least the material it needs.
            up.gameObject.SetActive((info.IsLight && info.reBorn < Singleton<MAndPManager>.Instance.MaxRebornLevel) && stuffNumber <= stuffNumberAll);
        }

        //----------------------------------------------------------------------

        void OnSelected(GameObject go)
        {
            // Clicking the node that is already selected does nothing; a null go clears the
            // highlight but leaves the info panel as it was.
            if (m_curSelected != null && go == m_curSelected)
            {
                return;
            }

            MAPNode node = null;

            if (go != null)
            {
                node = Common.UICustomDataHolder.Get(go).data as MAPNode;
            }

            // 恢复选择前状态
            if (m_curSelected != null)
            {
                MAPNode preNode = Common.UICustomDataHolder.Get(m_curSelected).data as MAPNode;
                UISprite preBack = m_curSelected.GetComponent<UISprite>();
                preBack.color = preNode != null && preNode.IsLight ? Color.white : Color.gray;
            }

            // 处理选中状态
            m_curSelected = go;
            if (m_curSelected != null)
            {
                UISprite backSelected = m_curSelected.GetComponent<UISprite>();
                backSelected.color = Color.red;
            }


            if (go != null)
            {
                m_baseInfoPanel.UpdataUI(node, true);
            }
        }


    }
}
