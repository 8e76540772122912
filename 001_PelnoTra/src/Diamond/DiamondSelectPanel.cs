/*
 * Lets the player pick a gem from the gem bag to inlay into one slot. Open stores the slot index
 * and colour type, then runs CreateListData and CreateList in that order, because the grid reads
 * the filtered list. Clicks on cells go through OnSelected, which tracks the one highlighted cell
 * and shows its tips and title. OnPut and ConfirmPut then send the embed request for that cell's
 * gem. A tap outside the background, the close button or a sent request closes the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;
using Goods;
using UICommon;
using Network;
using Network.Messages;

namespace Diamond 
{
    public class DiamondSelectPanel : UIScene
    {
        public static DiamondSelectPanel Open(int index, int t)
        {
            DiamondSelectPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<DiamondSelectPanel >();

            if (panel == null)
            {
                panel = Singleton<UIManager>.Instance.OpenScene<DiamondSelectPanel>("UI/Panel/Diamond/DiamondSelectPanel", true, true, true);

            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            panel.InlayIndex = index;
            panel.ColorType = t;
            panel.CreateListData();
            panel.CreateList();
            return panel;
        }

        void Awake()
        {
            UIEventListener.Get(gameObject).onClick = OnScreenClose;
            UIEventListener.Get(transform.Find("Anchor/Offset/buttonClose").gameObject).onClick += OnClose;
            UIEventListener.Get(transform.Find("Anchor/Offset/buttonPut").gameObject).onClick += OnPut;
            // The GoodsNode prefab is loaded once here and cloned by CreateList for each missing
            // cell.
            m_node = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/Diamond/GoodsNode", null);
            m_list = transform.Find("Anchor/Offset/content/list");
        }

        /// <summary>
        /// Clears the data list, destroys every grid cell and closes all open tips, so nothing from
        /// this picker stays on screen.
        /// </summary>
        protected override void OnPreDestroy()
        {
            m_diamondList.Clear();
            for (int i = m_list.transform.childCount - 1; i >= 0; --i)
            {
                Destroy(m_list.transform.GetChild(i).gameObject);
            }

            // delete all tips
            Singleton<BaseTips>.Instance.CloseAllTips(ItemType.Count);
        }

        void OnClose(GameObject go)
        {
            Singleton<UIManager>.Instance.CloseScene(this,true);
        }

        /// <summary>
        /// Closes only when the tap lies outside the background sprite. The offset from its centre,
        /// in design units, is doubled and compared with the sprite size. With a width of 600, an x
        /// offset of 320 gives 640 &gt; 600 and closes the panel.
        /// </summary>
        private void OnScreenClose(GameObject go)
        {
            UISprite backTex = transform.Find("Anchor/Offset/back/bg").GetComponent<UISprite>();
            Vector3 touchedPosition = UICamera.currentTouch.pos;

            // 坐标相对图片中心位置偏移
            touchedPosition -= UICamera.currentTouch.pressedCam.WorldToScreenPoint(backTex.transform.position);
            // 坐标由手机像素转化为设计坐标
            touchedPosition *= UIRoot.GetPixelSizeAdjustment(gameObject);

            if (Math.Abs(touchedPosition.x) * 2 > backTex.width || Math.Abs(touchedPosition.y) * 2 > backTex.height)
            {
                Singleton<UIManager>.Instance.CloseScene(this, true);
            }
        }


        public void CreateListData()
        {
            m_diamondList.Clear();
            BackpackInfo backInfo = Singleton<BackpackInfoManager>.Instance.GetBackpackInfoByType(Goods.ContainerType.Item_Location_Gem_Bag);
            if (null == backInfo)
            {
                return;
            }
            // Walks only the opened slots and skips empty ones. A gem is kept only when its Item
            // row has useParam4 equal to ColorType.
            for(byte i = 0; i < backInfo.m_openedCount; ++i)
            {
                GoodsInfoBase info = null;
                backInfo.m_goodsOfIndex.TryGetValue(i, out info);
                if (null == info)
                {
                    continue;
                }
                Database.Item item = Database.Item.Get((int)info.m_id);
                if (item != null && item.useParam4 == ColorType)
                {
                    m_diamondList.Add(info);
                }
            }

            m_diamondList.Sort(delegate(GoodsInfoBase x, GoodsInfoBase y)
            {
                return (int)(y.m_id - x.m_id);
            });
        }

        public void CreateList()
        {
            // Builds at least MAXNUM cells so the grid is always full. Extra cells get null data
            // and draw empty, and a list longer than MAXNUM gets one cell per gem.
            int count = Math.Max(m_diamondList.Count, MAXNUM);
            for (int i = 0; i < count; ++i)
            {
                // Cells are found by their index name, so a reopened panel reuses the cells it
                // already has and creates only the missing ones.
                Transform go = m_list.Find(i.ToString());
                if (null == go)
                {
                    GameObject g = Instantiate(m_node) as GameObject;
                    go = g.transform;
                    go.name = i.ToString();
                    go.parent = m_list;
                    go.localScale = Vector3.one;
                    // Five columns 95 units apart, starting at (-190, 143). Cell 7 is column 2,
                    // row 1, giving x = -190 + 190 = 0 and y = 143 - 95 = 48.
                    go.localPosition = new Vector3(-190 + 95 * (i % 5), 143 - 95 * (i / 5), 0);
                }
                GoodsNodeInfo node = go.GetComponent<GoodsNodeInfo>();
                UICustomDataHolder.Get(node.gameObject).data = (i < m_diamondList.Count) ? m_diamondList[i] : null;
                node.UpdateData();
                UIEventListener.Get(go.gameObject).onClick = OnSelected;
            }
            OnSelected(null);
        }

        /// <summary>
        /// Moves the highlight from the previous cell to go. A cell with data shows its tips beside
        /// the panel, an empty cell closes all tips, and a null go only clears the highlight. The
        /// title always receives info, which stays null unless the chosen cell holds data.
        /// </summary>
        private void OnSelected(GameObject go)
        {
            GoodsInfoBase info = null;
            if (null != m_curSelected)
            {
                m_curSelected.transform.Find("Selected").gameObject.SetActive(false);
            }
            m_curSelected = go;
            if (null != m_curSelected)
            {
                m_curSelected.transform.Find("Selected").gameObject.SetActive(true);
                info = UICustomDataHolder.Get(m_curSelected).data as GoodsInfoBase;
                if (null != info)
                {
                    Singleton<BaseTips>.Instance.TipsPanelShow(info.m_uid, transform.Find("Anchor/Offset/back/tipsBack").gameObject, null, null, false);
                }
                else
                {
                    Singleton<BaseTips>.Instance.CloseAllTips(ItemType.Count);

                }
            }

            RollMessage rollTitle = transform.FindChild("Anchor/Offset/ShowInfo").GetComponent<RollMessage>();
            rollTitle.SetShowInfo(info);
        }

        /// <summary>
        /// Only an ItemInfo can be inlaid. No selection, an empty cell or other goods data do
        /// nothing.
        /// </summary>
        private void OnPut(GameObject go)
        {
            if (null == m_curSelected)
            {
                return;
            }
            GoodsInfoBase info = UICustomDataHolder.Get(m_curSelected).data as GoodsInfoBase;
            if (null == info)
            {
                return;
            }
            ItemInfo item = info as ItemInfo;
            if (null == item)
            {
                return;
            }
            ///> 如果是非绑定则显示是否要镶嵌绑定
            if (!item.isBind)
            {
                ButtonInformation confirm = new ButtonInformation();
                confirm.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
                confirm.buttonFunc = ConfirmPut;
                ButtonInformation cancel = new ButtonInformation();
                cancel.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
                cancel.buttonFunc = null;
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(Locale.TextDef.diamond_inlayTip), confirm, cancel, 0, MsgPriority.Low, true);
            }
            else
            {
                ConfirmPut();
            }
        }

        private void ConfirmPut()
        {
            GoodsInfoBase info = UICustomDataHolder.Get(m_curSelected).data as GoodsInfoBase;
            if (null == info)
            {
                return;
            }
            // The request carries one entry: the selected gem's uid, with InlayIndex cast to byte
            // as the slot. The panel closes right after sending, without waiting for a reply.
            U2GS_GemEmbedOn gemEmbedOn = new U2GS_GemEmbedOn();
            gemEmbedOn.m_gemEmbedInfoList = new List<GemEmbedInfo>();
            GemEmbedInfo gemInfo = new GemEmbedInfo();
            gemInfo.m_gemUID = info.m_uid;
            gemInfo.m_slot = (byte)InlayIndex;
            gemEmbedOn.m_gemEmbedInfoList.Add(gemInfo);
            Network.Networker.Instance.SendMessage(gemEmbedOn);
            OnClose(null);
        }

        // ------------------------------------数据----------------------------------------
        private const int MAXNUM = 20;

        /// <summary>
        /// Gem slot index set by Open; ConfirmPut sends it as the embed slot, truncated to a byte.
        /// </summary>
        public int InlayIndex;

        // 宝石颜色类型 
        public int ColorType = 0;

        // 宝石数据列表
        private List<GoodsInfoBase> m_diamondList = new List<GoodsInfoBase>();

        private Transform m_list = null;

        private UnityEngine.Object m_node = null;

        /// <summary>
        /// The highlighted cell, or null. Its UICustomDataHolder data is the gem that OnPut and
        /// ConfirmPut act on.
        /// </summary>
        private GameObject m_curSelected = null;
    }

}
