/*
 * Caches the server's resource exchange list and keeps the exchange panels in step with it.
 * Initialize registers handlers for the full list and for single exchange results; Uninitialize
 * disposes them and clears the cache. A full list is bucketed by group index, each bucket is
 * ordered by the table's ordernum, and both open exchange panels are rebuilt. A single result only
 * rewrites one entry's remaining count. Group names come from the sourceshop table and are loaded
 * on the first list message.
 */
using System.Collections.Generic;
using System;
using Database;
using Network;
using Network.Messages;

public class EquipResolveManager : Singleton<EquipResolveManager> {
    /// <summary>
    /// Group index to that group's entries in display order, replaced wholesale on each full list.
    /// </summary>
    private Dictionary<int, List<ExchangeResource>> m_exchangeResource = new Dictionary<int, List<ExchangeResource>>();
    /// <summary>
    /// Null until the first list message arrives, so the group count reads 0 and names read empty
    /// before then.
    /// </summary>
    private Dictionary<int, string> groups; //组别与组名

    public Dictionary<int, List<ExchangeResource>> GetExchangeResource {
        get { return m_exchangeResource; }
    }

    //分组的总数
    public int GetMaxGroup {
        get {
            if (groups != null)
                return groups.Count;
            return 0;
        }
    }

    private ResolvePanel resolvePanel {
        get {
            return SinglePanelMgr.Instance.GetResolvePanel();
        }
    }

    /// <summary>
    /// 获取组名
    /// </summary>
    public string GetGroupName(int id) {
        // Returns empty when groups is not loaded yet. Once loaded, an unknown id yields null,
        // because TryGetValue writes the default into name.
        string name = string.Empty;
        if (groups != null)
            groups.TryGetValue(id, out name);
        return name;
    }

    #region NetMessageHandle
    private NetMessageReg m_msgReg;

    public override void Initialize() {
        m_msgReg = new NetMessageReg(
          NetMessageReg.Bind<GS2U_ResourceExchangeList>(OnNetMessage),
          NetMessageReg.Bind<GS2U_ExchangeResult>(OnNetMessage));
    }

    public override void Uninitialize() {
        if (m_msgReg != null) {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
        m_exchangeResource.Clear();
    }

    /// <summary>
    /// Clears cached entries but keeps the handlers and the group names.
    /// </summary>
    public void UninitializeData() {
        m_exchangeResource.Clear();
    }

    /// <summary>
    /// 获取剩余数量
    /// </summary>
    public int GetRemainCount(sourceshop info) {
        // Returns the cached m_limit for the row's id within its group. It returns 0 for a null
        // row, an uncached group or an absent id, which ResExchangeItem treats as sold out.
        int value = 0;
        if (info != null && m_exchangeResource.ContainsKey(info.groupid)) {
            List<ExchangeResource> _resource = m_exchangeResource[info.groupid];
            for (int i = 0; i < _resource.Count; i++) {
                if (_resource[i].m_id == info.id) {
                    value = _resource[i].m_limit;
                    break;
                }
            }
        }
        return value;
    }

    /// <summary>
    /// True only when the table row for id exists and its type equals the enum value.
    /// </summary>
    public bool IsGroupBelongType(uint id, ResExchangeType type) {
        bool isBelong = false;
        sourceshop _shop = sourceshop.Get((int)id);
        if (_shop != null) {
            if (_shop.type == (int)type) {
                isBelong = true;
            }
        }
        return isBelong;
    }

    private void OnNetMessage(GS2U_ResourceExchangeList msg) {
        // Built once; when several rows share a groupid, the first row's name is kept.
        if (groups == null) {
            groups = new Dictionary<int, string>();
            List<int> keys = sourceshop.GetKeys(false, null);
            for (int i = 0; i < keys.Count; i++) {
                sourceshop shop = sourceshop.Get(keys[i]);
                if (shop != null && !groups.ContainsKey(shop.groupid)) {
                    groups.Add(shop.groupid, shop.groupname);
                }
            }
        }
        if (msg != null) {
            m_exchangeResource.Clear();
            List<ExchangeResource> _resource = msg.m_resources; //所有物品信息
            //按分组和优先级整理好数据
            List<ExchangeResource>[] _resourceArray = new List<ExchangeResource>[GetMaxGroup];
            for (int i = 0; i < GetMaxGroup; i++) {
                _resourceArray[i] = new List<ExchangeResource>();
            }
            for (int i = 0; i < _resource.Count; i++) {
                _resourceArray[_resource[i].m_groupID].Add(_resource[i]);
            }
            for (int i = 0; i < GetMaxGroup; i++) {
                // Sorting happens after all entries are bucketed, so the server's order within a
                // group does not matter.
                _resourceArray[i].Sort(new ItemComparer());
                m_exchangeResource[i] = _resourceArray[i];
            }
            // Each panel is refreshed only if it already exists.
            ResExchangePanel normalPanel = SinglePanelMgr.Instance.TryGetResExchangePanel(ResExchangeType.Normal);
            if (normalPanel != null) {
                normalPanel.UpdateAll();
                normalPanel.Touch();
            }
            ResExchangePanel magicCrystalPanel = SinglePanelMgr.Instance.TryGetResExchangePanel(ResExchangeType.MagicCrystal);
            if (magicCrystalPanel != null) {
                magicCrystalPanel.UpdateAll();
                magicCrystalPanel.Touch();
            }
        }
    }

    private void OnNetMessage(GS2U_ExchangeResult msg) {
        if (msg != null) {
            List<ExchangeResource> _resource = null;
            // Scans every cached group because the result carries only the entry id; the group
            // index where it is found is passed to the panels so they can locate the entry.
            for (byte i = 0; i < GetMaxGroup; i++) {
                // TryGetValue resets _resource to null on a miss, so a list from an earlier group
                // is not scanned again.
                m_exchangeResource.TryGetValue(i, out _resource);
                if (_resource != null) {
                    for (int j = 0; j < _resource.Count; j++) {
                        if (_resource[j].m_id == msg.m_id) {
                            _resource[j].m_limit = msg.m_itemCount;
                            //更新面板
                            ResExchangePanel normalPanel = SinglePanelMgr.Instance.TryGetResExchangePanel(ResExchangeType.Normal);
                            if (normalPanel != null) {
                                normalPanel.UpdateOne(i, _resource[j]);
                            }
                            ResExchangePanel magicCrystalPanel = SinglePanelMgr.Instance.TryGetResExchangePanel(ResExchangeType.MagicCrystal);
                            if(magicCrystalPanel != null) {
                                magicCrystalPanel.UpdateOne(i, _resource[j]);
                            }
                        }
                    }
                }             
            }
            // Forwarded even when no cached entry matched.
            PanelLogicManager.Instance.fixedEquipExchangeLogic.OnRecv_ExchangeResult(msg);
        }
    }

   #endregion

    /// <summary>
    /// Orders ascending by ordernum: ordernum 3 against 5 gives -2, so the first sorts earlier.
    /// Entries whose table row is missing compare equal to anything.
    /// </summary>
    private class ItemComparer : IComparer<ExchangeResource> {
        public int Compare(ExchangeResource x, ExchangeResource y) {
            var xItem = sourceshop.Get((int)x.m_id);
            var yItem = sourceshop.Get((int)y.m_id);
            if (xItem != null && yItem != null)
                return xItem.ordernum - yItem.ordernum;
            return 0;
        }
    }
}
