/*
 * Builds a two-part reward table for the dark land activity. Each part reads rows from a
 * GlobalSetup entry, resolves each row's item to a drop id, and collects that drop's items through
 * GetDropItemInfo. Awake caches the two list containers and their row templates, loads the shared
 * goods node prefab, then fills both lists. Rows are found by their index name, so the first row
 * is the template node "0" itself and later rows are clones of it. DisplayGift fills each row's
 * Items child the same way, and OnPreDestroy destroys the cloned rows and their item nodes.
 */
using Common;
using Goods;
using Locale;
using Network;
using Network.Messages;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkLand
{
    public class DarkLandRewardPanel : UIScene
    {
        /// <summary>
        /// One reward row. Start and End bound the score range shown in its label, and End is only
        /// set for the first list. RewardItemPackID ends up holding the drop id that was looked up,
        /// and ItemInfo holds the items found for it.
        /// </summary>
        public class RewardNode
        {
            public int Start;
            public int End;
            public int RewardItemPackID;
            public List<PveItem> ItemInfo = new List<PveItem>();
        }
        /// <summary>
        /// Rows from the darkness_gift setup, rebuilt by DisplayReward1List.
        /// </summary>
        private List<RewardNode> RewardList = new List<RewardNode>();
        /// <summary>
        /// Rows from the darkness_basicgift setup, rebuilt by DisplayReward2List.
        /// </summary>
        private List<RewardNode> RewardListOther = new List<RewardNode>();
        /// <summary>
        /// Goods node prefab loaded in Awake. DisplayGift clones it for every item cell, so it must
        /// be loaded before either list is displayed.
        /// </summary>
        private UnityEngine.Object m_itemNode = null;


        /// <summary>
        /// Returns the panel the UIManager already has and re-activates it, or opens a new one from
        /// the prefab path when none exists.
        /// </summary>
        public static DarkLandRewardPanel Open()
        {
            DarkLandRewardPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<DarkLandRewardPanel>();
            if (panel == null)
                panel = Singleton<UIManager>.Instance.OpenScene<DarkLandRewardPanel>("UI/Panel/DarkLand/DarkLandRewardPanel", true, true, true);
            else
                panel.gameObject.SetActive(true);

            return panel;
        }

        /// <summary>
        /// Appends to itemInfo without clearing it. Each non-package drop row whose dropId equals
        /// itemID adds an item, with dataId as the id and min as the count, both narrowed to short.
        /// The scan follows Drop key order and stops at the first non-matching row after a match,
        /// so only matches that sit together are found. For example, keys 10, 11, 12 with dropIds
        /// 5, 5, 7 and itemID 5 yield two items and stop at key 12.
        /// </summary>
        public static void GetDropItemInfo(ref List<PveItem> itemInfo, int itemID)
        {
            List<int> keys = Database.Drop.GetKeys();
            bool OnSuccess = false;
            for (int i = 0; i < keys.Count; ++i)
            {
                Database.Drop currentDrop = Database.Drop.Get(keys[i]);
                if (currentDrop.dropId == itemID)
                {
                    // Package-type rows are not listed as items, and they do not count as a match
                    // for the early stop.
                    if (currentDrop.dropType == (int)Database.TDropType.DropPackage)
                    {
                        continue;
                    }

                    OnSuccess = true;
                    PveItem pveItem = new PveItem();
                    pveItem.m_id = (short)currentDrop.dataId;
                    pveItem.m_num = (short)currentDrop.min;
                    itemInfo.Add(pveItem);
                }
                else if( OnSuccess == true)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// The list containers, templates and goods prefab must all be assigned before the two
        /// Display calls, which use every one of them.
        /// </summary>
        private void Awake()
        {
            UIEventListener.Get(transform.Find("Anchor/ButtonClose").gameObject).onClick = OnClose;

            m_list = transform.Find("Anchor/Reward1/List");
            m_node = m_list.Find("0");

            m_listOther = transform.Find("Anchor/Reward2/List");
            m_nodeOther = m_listOther.Find("0");

            m_itemNode = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/Diamond/GoodsNode");

            DisplayReward1List();
            DisplayReward2List();
        }

        /// <summary>
        /// Walks children from last to first and stops before child 0, so the first child of each
        /// list is kept. Every other row is destroyed, together with all item nodes under its Items
        /// child.
        /// </summary>
        protected override void OnPreDestroy()
        {
            for (int i = m_list.childCount - 1; i > 0; i--)
            {
                Transform oTrans = m_list.GetChild(i);
                Transform oItems = oTrans.Find("Items");
                for (int j = oItems.childCount - 1; j >= 0; j--)
                {
                    UnityEngine.Object.Destroy(oItems.GetChild(j).gameObject);
                }

                UnityEngine.Object.Destroy(oTrans.gameObject);
            }

            for (int i = m_listOther.childCount - 1; i > 0; i--)
            {
                Transform oTrans = m_listOther.GetChild(i);
                Transform oItems = oTrans.Find("Items");
                for (int j = oItems.childCount - 1; j >= 0; j--)
                {
                    UnityEngine.Object.Destroy(oItems.GetChild(j).gameObject);
                }

                UnityEngine.Object.Destroy(oTrans.gameObject);
            }
        }

        private void Start()
        {
            base.Start();

            // The texture arrives asynchronously. The callback checks that the panel and its
            // texture list still exist, then adds the texture to that list. Otherwise it unloads
            // the texture at once so it is not left loaded with no owner.
            TextureLoader.AsyncLoadTexture("Textures/UI/Mount_bak", delegate(UnityEngine.Object retObject)
            {
                if (retObject is Texture2D)
                {
                    Texture2D _texture = retObject as Texture2D;
                    if (_texture != null)
                    {
                        if (m_dynaUsedTextures != null && this != null && transform != null)
                        {
                            m_dynaUsedTextures.Add(_texture);

                            Transform textureTrans = transform.FindChild("Anchor/Static/Texture");
                            if (textureTrans != null)
                            {
                                UITexture icon = textureTrans.GetComponent<UITexture>();
                                if (icon != null)
                                {
                                    icon.mainTexture = _texture;
                                }
                            }
                        }
                        else
                        {
                            TextureLoader.UnloadTexture(ref _texture);
                        }
                    }
                }
            });
        }

        void OnClose(GameObject go)
        {
            Singleton<UIManager>.Instance.CloseScene(this);
        }

        /// <summary>
        /// Fills one Items container with a cell for each item that has a Database.Item entry.
        /// Items without one are skipped and use up no index, so the cells stay packed. Each cell
        /// is found or cloned by index name, scaled to 0.8 on x and y, and placed 70 units right of
        /// the previous one: the third shown item sits at x 140.
        /// </summary>
        void DisplayGift(List<PveItem> items, Transform list)
        {
            int index = 0;
            for (int i = 0; i < items.Count; ++i)
            {
                PveItem pveitem = items[i];
                Database.Item dbItem = Database.Item.Get(pveitem.m_id);
                if (dbItem == null)
                    continue;

                Transform node = list.Find(index.ToString());
                if (node == null)
                {
                    GameObject itemObj = UnityEngine.Object.Instantiate(m_itemNode) as GameObject;
                    node = itemObj.transform;
                    node.name = index.ToString();
                    node.parent = list;
                    Vector3 scale = Vector3.one;
                    scale.x = scale.x*0.8f;
                    scale.y = scale.y*0.8f;
                    node.localScale = scale;
                }
                node.localPosition = new Vector3(index * 70, 0);

                ItemInfo info = new ItemInfo();
                info.isBind = false;
                info.m_id = (uint)pveitem.m_id;
                info.m_count = (uint)pveitem.m_num;
                // The cell reads its display data from this holder, so the data must be set before
                // UpdateData runs.
                UICustomDataHolder.Get(node.gameObject).data = info;
                node.GetComponent<GoodsNodeInfo>().UpdateData();
                UIEventListener.Get(node.gameObject).onClick = OnSelectedGift;

                ++index;
            }

            // Removes cells beyond the shown count. With 3 shown items and 5 children, children 4
            // and 3 are destroyed.
            for (int i = list.childCount - 1, imax = Math.Max(index, 0); i >= imax; --i)
            {
                UnityEngine.Object.Destroy(list.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Shows the tips panel for the clicked item's id and remembers the clicked cell as the
        /// current selection. A click on a cell without GoodsInfoBase data still updates the
        /// selection.
        /// </summary>
        void OnSelectedGift(GameObject go)
        {
            GoodsInfoBase info = UICustomDataHolder.Get(go).data as GoodsInfoBase;
            if (info != null)
            {
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)info.m_id, go);
            }
            if (m_curSelectedGift != null)
            {
                m_curSelectedGift.transform.Find("Selected").gameObject.SetActive(false);
            }

            m_curSelectedGift = go;
            if (m_curSelectedGift != null)
            {
                m_curSelectedGift.transform.Find("Selected").gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// Each darkness_gift row needs at least three entries: start, end and item id. Shorter or
        /// null rows are skipped. When the item id names a Database.Item, its useParam1 replaces it
        /// as the drop id; otherwise the raw id is passed to GetDropItemInfo.
        /// </summary>
        void DisplayReward1List()
        {
            RewardList.Clear();
            Database.GlobalSetup infoDB = Database.GlobalSetup.Get("darkness_gift");
            if (infoDB != null)
            {
                if (null != infoDB.setpara)
                {
                    for (int i = 0, imax = infoDB.setpara.GetArrayCount(); i < imax; ++i)
                    {
                        var row = infoDB.setpara.GetTable(i);
                        if (row == null || row.GetArrayCount() < 3)
                            continue;

                        RewardNode node = new RewardNode();
                        node.Start = row.GetInteger(0);
                        node.End = row.GetInteger(1);
                        node.RewardItemPackID = row.GetInteger(2);
                        Database.Item dbItem = Database.Item.Get(node.RewardItemPackID);
                        if (dbItem != null)
                        {
                            node.RewardItemPackID = dbItem.useParam1;
                        }

                        GetDropItemInfo(ref node.ItemInfo, node.RewardItemPackID);
                        RewardList.Add(node);
                    }
                }
            }

            int index = 0;
            float dis;
            //nodeHeight
            Vector3 size = m_node.GetComponent<BoxCollider>().size;
            dis = size.y;
            // Rows are laid out downward from the top of the clip area. With a 400-high clip and
            // 80-high rows, the first row sits at 200 - 8 - 40 = 152, the next at 72, then -8. The
            // clip height is cast to int before halving, so 401 also gives 200.
            float height = (int)m_list.GetComponent<UIPanel>().baseClipRegion.w / 2 - 8;
            height -= dis / 2;
            // The template is hidden first. If there are rows, index 0 finds this same template by
            // name and shows it again as the first row.
            m_node.gameObject.SetActive(false);
            for (int i = 0; i < RewardList.Count; ++i)
            {
                RewardNode node = RewardList[i];
                Transform trans = m_list.Find(index.ToString());
                if (trans == null)
                {
                    GameObject obj = UnityEngine.Object.Instantiate(m_node.gameObject) as GameObject;
                    trans = obj.transform;
                    trans.name = index.ToString();
                    trans.parent = m_list;
                    trans.localScale = Vector3.one;
                }

                trans.localPosition = new Vector3(m_node.localPosition.x, height - dis * index);
                trans.gameObject.SetActive(true);
                // The label format takes the row's Start and End as its two arguments.
                trans.Find("Name").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.DarkLandIntegralLabel), node.Start, node.End);
                DisplayGift(node.ItemInfo, trans.Find("Items"));
                ++index;
            }
        }
        /// <summary>
        /// Works like DisplayReward1List but reads darkness_basicgift, whose rows need only two
        /// entries: start and item id. End therefore stays 0, and the label format takes Start
        /// alone.
        /// </summary>
        void DisplayReward2List()
        {
            RewardListOther.Clear();
            Database.GlobalSetup infoDB = Database.GlobalSetup.Get("darkness_basicgift");
            if (infoDB != null)
            {
                if (null != infoDB.setpara)
                {
                    if (null != infoDB)
                    {
                        if (null != infoDB.setpara)
                        {
                            for (int i = 0, imax = infoDB.setpara.GetArrayCount(); i < imax; ++i)
                            {
                                var row = infoDB.setpara.GetTable(i);
                                if (row == null || row.GetArrayCount() < 2)
                                    continue;

                                RewardNode node = new RewardNode();
                                node.Start = row.GetInteger(0);
                                node.RewardItemPackID = row.GetInteger(1);
                                Database.Item dbItem = Database.Item.Get(node.RewardItemPackID);
                                if (dbItem != null)
                                {
                                    node.RewardItemPackID = dbItem.useParam1;
                                }

                                GetDropItemInfo(ref node.ItemInfo, node.RewardItemPackID);
                                RewardListOther.Add(node);
                            }
                        }
                    }
                }
            }

            int index = 0;
            float dis;
            //nodeHeight
            Vector3 size = m_nodeOther.GetComponent<BoxCollider>().size;
            dis = size.y;
            float height = (int)m_listOther.GetComponent<UIPanel>().baseClipRegion.w / 2 - 8;
            height -= dis / 2;
            m_nodeOther.gameObject.SetActive(false);
            for (int i = 0; i < RewardListOther.Count; ++i)
            {
                RewardNode node = RewardListOther[i];
                Transform trans = m_listOther.Find(index.ToString());
                if (trans == null)
                {
                    GameObject obj = UnityEngine.Object.Instantiate(m_nodeOther.gameObject) as GameObject;
                    trans = obj.transform;
                    trans.name = index.ToString();
                    trans.parent = m_listOther;
                    trans.localScale = Vector3.one;
                }

                trans.localPosition = new Vector3(m_nodeOther.localPosition.x, height - dis * index);
                trans.gameObject.SetActive(true);
                trans.Find("Name").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.DarkLandRewardText), node.Start);
                DisplayGift(node.ItemInfo, trans.Find("Items"));
                ++index;
            }

        }

        /// <summary>
        /// Cell last clicked in either list, replaced on every click.
        /// </summary>
        GameObject m_curSelectedGift = null;

        /// <summary>
        /// Row container and row template of the darkness_gift list, looked up in Awake.
        /// </summary>
        Transform m_list = null;
        Transform m_node = null;

        /// <summary>
        /// Row container and row template of the darkness_basicgift list, looked up in Awake.
        /// </summary>
        Transform m_listOther = null;
        Transform m_nodeOther = null;
    }
}
