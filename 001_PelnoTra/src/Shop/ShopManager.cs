/*
 * Keeps the client's copy of the mall goods list, filled from server messages, and hands it to
 * callers who asked for it. Initialize binds seven server message types to the OnNetMessage
 * overloads, and Uninitialize disposes that binding. QueryMallData sends a request carrying Seed
 * and queues a callback under its mall type. When a full list or a price update arrives, each
 * item's time left is turned into a deadline, the list is sorted, any open ShopPanel is refreshed,
 * and every queued callback runs once and is cleared. BuyRequest queues a purchase callback by db
 * id; GS2U_MallBuyResult2 fires it once and removes it, while GS2U_MallBuyResult lowers the stock
 * count in the list.
 */
namespace Shop
{
    using System;
    using System.Collections.Generic;
    using Network;
    using Network.Messages;
    using UnityEngine;
    using Database;

    public class ShopManager : Singleton<ShopManager>
    {
        public delegate void OnBuyMallResponce(uint dbid, uint num);

        public delegate void OnGetMallDataCallback(List<MallInfo> data);

        private class ShopComparer : IComparer<MallInfo>
        {
            public int Compare(MallInfo x, MallInfo y)
            {
                // Sorts ascending by m_sortNumber. For example, 3 against 5 gives -2, so the item
                // with 3 comes first.
                return (x.m_sortNumber - y.m_sortNumber);
            }
        }
        private NetMessageReg m_msgReg;
        private List<MallInfo> m_goodsList = null;
        private ShopComparer m_com = new ShopComparer();
        /// <summary>
        /// Sent with every mall request and replaced by the seed in each received full list.
        /// Initialize and ResetSeed set it back to 0.
        /// </summary>
        public int Seed = 0;
        /// <summary>
        /// Callbacks for the same type are combined into one multicast delegate. Every entry fires
        /// on any list or price message, whatever type it was queued under.
        /// </summary>
        private Dictionary<TMallType, ShopManager.OnGetMallDataCallback> m_callbacks = new Dictionary<TMallType, OnGetMallDataCallback>();
        /// <summary>
        /// Purchase callbacks keyed by item db id. GS2U_MallBuyResult2 fires an entry once and then
        /// removes it.
        /// </summary>
        private Dictionary<uint, ShopManager.OnBuyMallResponce> m_buyResps = new Dictionary<uint, OnBuyMallResponce>();
        /// <summary>
        /// ShopPanel compares m_mainmenu with this value to decide whether a cell shows a point
        /// price instead of a currency price.
        /// </summary>
        public sbyte PointType = 4;

        public override void Initialize()
        {
            m_msgReg = new NetMessageReg(NetMessageReg.Bind<GS2U_MallPriceList>(OnNetMessage),
                                         NetMessageReg.Bind<GS2U_MallInfoList>(OnNetMessage),
                                         NetMessageReg.Bind<GS2U_MallBuyResult>(OnNetMessage),
                                         NetMessageReg.Bind<GS2U_MysteriousShop>(OnNetMessage),
                                         NetMessageReg.Bind<GS2U_MallPriceList2>(OnNetMessage),
                                         NetMessageReg.Bind<GS2U_MallBuyResult2>(OnNetMessage),
                                         NetMessageReg.Bind<GS2U_MallInfoList2>(OnNetMessage));
            Seed = 0;
        }
        public override void Uninitialize()
        {
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
        }

        public void ResetSeed()
        {
            Seed = 0;
        }

        public void QueryMallData(TMallType type, OnGetMallDataCallback callback)
        {
            // Growth and Push use the second request message. Every other type uses U2GS_MallInfo.
            if (type == TMallType.Growth || type == TMallType.Push)
            {
                U2GS_MallInfo2 mall2 = new U2GS_MallInfo2();
                mall2.m_seed = Seed;
                Networker.Instance.SendMessage(mall2);
            }
            else
            {
                U2GS_MallInfo mall = new U2GS_MallInfo();
                mall.m_seed = Seed;
                Networker.Instance.SendMessage(mall);
            }

            // A second query made before the reply adds its callback to the first one. Both then
            // receive the same list.
            if (m_callbacks.ContainsKey(type))
            {
                m_callbacks[type] = m_callbacks[type] + callback;
            }
            else
            {
                m_callbacks.Add(type, callback);
            }
        }

        public void BuyRequest(MallInfo info, int num, WealthType costType, OnBuyMallResponce responce)
        {
            // A null item or a count of zero or less does nothing, and no callback is registered.
            // A request message is sent only for m_mainmenu 6 or 7, but the callback is registered
            // for any valid item.
            if ((info != null) && (num > 0))
            {
                if ((info.m_mainmenu == 6) || (info.m_mainmenu == 7))
                {
                    U2GS_ItemBuyRequest2 msg = new U2GS_ItemBuyRequest2();
                    msg.m_db_id = info.m_db_id;
                    msg.m_itemid = info.m_itemid;
                    msg.m_itemnum = num;
                    msg.m_moneytype = (sbyte)costType;
                    Networker.Instance.SendMessage(msg);
                }
                if (m_buyResps.ContainsKey(info.m_db_id))
                {
                    m_buyResps[info.m_db_id] = m_buyResps[info.m_db_id] + responce;
                }
                else
                {
                    m_buyResps.Add(info.m_db_id, responce);
                }
            }
        }

        private void OnTrigerEvent()
        {
            // Each callback is wrapped on its own, so an exception is logged and reported and the
            // remaining callbacks still run. The list passed may be null.
            foreach (KeyValuePair<TMallType, OnGetMallDataCallback> pair in m_callbacks)
            {
                try { 
                    pair.Value(m_goodsList);
                }
                catch (Exception ex)
                {
                    LogUploader.LogHandler("Exception", UnityEngine.StackTraceUtility.ExtractStringFromException(ex), UnityEngine.LogType.Exception);
                    CrashReporter.Report(UnityEngine.LogType.Exception, UnityEngine.StackTraceUtility.ExtractStringFromException(ex));
                }
                }
            // Clearing after the loop means each queued callback is called at most once per reply.
            m_callbacks.Clear();
        }

        private void OnRecvMallList(List<MallInfo> list, int seed)
        {
            // A full list replaces the stored list outright, and its seed becomes the one sent
            // with the next request.
            Seed = seed;
            this.m_goodsList = list;
            if (m_goodsList != null)
            {
                for (int i = 0; i < m_goodsList.Count; i++)
                {
                    MallInfo mi = m_goodsList[i];

                    if (mi.m_lefttime > 0)
                    {
                        // Turns remaining time into a deadline on the Time.unscaledTime clock. For
                        // example, with unscaledTime 100.7 and m_lefttime 30, the stored value
                        // becomes 100 + 30 = 130. Zero or negative values are left as they are.
                        mi.m_lefttime = (int)(UnityEngine.Time.unscaledTime) + mi.m_lefttime;
                    }
                }
                m_goodsList.Sort(m_com);
            }
            ShopPanel shopPanel = Singleton<Common.UIManager>.Instance.FindUISceneByType<ShopPanel>();
            if (shopPanel != null)
            {
                shopPanel.UpdateList();
            } 
            OnTrigerEvent();
        }

        private void OnRecvPriceList(List<MallInfo> list)
        {
            if (list == null)
            {
                return;
            }
            // With no stored list yet, the price list becomes the goods list.
            if (m_goodsList == null)
            {
                m_goodsList = list;
                for (int i = 0; i < m_goodsList.Count; i++)
                {
                    MallInfo mi = m_goodsList[i];
                    if (mi.m_lefttime > 0)
                    {
                        mi.m_lefttime = (int)(UnityEngine.Time.unscaledTime) + mi.m_lefttime;
                    }
                }
            }
            else
            {
                // Merges by m_db_id. A matching item is replaced in place; otherwise the item is
                // appended.
                for (int i = 0; i < list.Count; i++)
                {
                    MallInfo mi = list[i];
                    int j;
                    for (j = 0; j < m_goodsList.Count; j++)
                    {
                        if (mi.m_db_id == m_goodsList[j].m_db_id)
                        {
                            m_goodsList[j] = mi;
                            break;
                        }
                    }
                    if (j >= m_goodsList.Count)
                    {
                        m_goodsList.Add(mi);
                    }
                    // The deadline is set after insertion. MallInfo is a reference type, so the
                    // change also shows in the stored entry.
                    if (mi.m_lefttime > 0)
                    {
                        mi.m_lefttime = (int)(UnityEngine.Time.unscaledTime) + mi.m_lefttime;
                    }
                }
            }
            if (m_goodsList != null)
            {
                m_goodsList.Sort(m_com);
            }
            ShopPanel shopPanel = Singleton<Common.UIManager>.Instance.FindUISceneByType<ShopPanel>();
            if (shopPanel != null)
            {
                shopPanel.UpdateList();
            }
            OnTrigerEvent();
        }

        private void OnNetMessage(GS2U_MallInfoList msg)
        {
            OnRecvMallList(msg.m_mallinfolist, msg.m_seed);
        }
        private void OnNetMessage(GS2U_MallPriceList msg)
        {
            OnRecvPriceList(msg.m_mallinfolist);
        }

        private void OnNetMessage(GS2U_MallInfoList2 msg)
        {
            OnRecvMallList(msg.m_mallinfolist, msg.m_seed);
        }

        private void OnNetMessage(GS2U_MallPriceList2 msg)
        {
            OnRecvPriceList(msg.m_mallinfolist);
        }

        private void OnNetMessage(GS2U_MysteriousShop msg)
        {
            SecretShop shop = Singleton<Common.UIManager>.Instance.FindUISceneByType<SecretShop>();
            if (shop != null)
            {
                shop.UpdatePanel(msg);
            }
        }

        private void OnNetMessage(GS2U_MallBuyResult msg)
        {
            // A buy count of 0, or no list, is ignored.
            if ((this.m_goodsList != null) && (msg.m_buyCount != 0))
            {
                for (int i = 0; i < m_goodsList.Count; i++)
                {
                    MallInfo item = m_goodsList[i]; 
                    if (item.m_db_id == msg.m_db_id)
                    {
                        // Only items with positive m_leftcount are decremented. For example, a
                        // count of 2 with m_buyCount 3 becomes -1, and the item is removed.
                        // Removing inside the loop works because the loop breaks right after.
                        if (item.m_leftcount > 0)
                        {
                            item.m_leftcount -= (int)msg.m_buyCount;
                            if (item.m_leftcount <= 0)
                            {
                                m_goodsList.Remove(item);
                            }
                            ShopPanel shopPanel = Singleton<Common.UIManager>.Instance.FindUISceneByType<ShopPanel>();
                            if (shopPanel != null)
                            {
                                shopPanel.UpdateList();
                            }
                        }
                        break;
                    }
                }
            }
        }

        private void OnNetMessage(Network.Messages.GS2U_MallBuyResult2 msg)
        {
            if (msg != null)
            {
                // Removing the entry and then breaking at once is required. Changing the
                // dictionary and continuing the foreach would throw on the next step.
                foreach (KeyValuePair<uint, OnBuyMallResponce> pair in m_buyResps)
                {
                    if (pair.Key == msg.m_db_id)
                    {
                        try {
                            pair.Value(msg.m_db_id, msg.m_buyCount);
                        }
                        catch (Exception ex)
                        {
                            LogUploader.LogHandler("Exception", UnityEngine.StackTraceUtility.ExtractStringFromException(ex), UnityEngine.LogType.Exception);
                            CrashReporter.Report(UnityEngine.LogType.Exception, UnityEngine.StackTraceUtility.ExtractStringFromException(ex));
                        }
                        m_buyResps.Remove(msg.m_db_id);
                        break;
                    }
                }
            }
        }

        public Network.Messages.MallInfo GetMallByItemID(int id)
        {
            if (m_goodsList != null)
            {
                // Returns the first item with the given item id, or null if none matches.
                return m_goodsList.Find(a => (long)(a.m_itemid) == (long)id);
            }
            return null;
        }

        /// <summary>
        /// Returns the live stored list, not a copy, and is null until the first list or price
        /// message arrives.
        /// </summary>
        public List<Network.Messages.MallInfo> ShopList
        {
            get
            {
                return this.m_goodsList;
            }
        }
    }
}
