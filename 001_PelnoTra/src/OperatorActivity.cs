// 运营活动

using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Locale;
using Database;
using Goods;
using Welfare;
using Network;
using Network.Messages;

public class OperatorActivity : MonoBehaviour
{
    enum TExType
    {
        None = -1,
        Item = 1,
        Gold,
        Custom,
    };

    /// <summary>
    /// Path of the effect prefab that PlayEffect loads once and then reuses for every successful
    /// exchange.
    /// </summary>
    const string KEffectPrefab = "VFX/ui/g_26";
    /// <summary>
    /// Maps each exchange ID to the row showing it, so an acknowledgement can refresh just that
    /// row; SetInfo clears it before every rebuild.
    /// </summary>
    Dictionary<uint, Transform> m_items = new Dictionary<uint, Transform>();
    TExType m_type = TExType.None;
    /// <summary>
    /// Exchange entries for the current m_type; OnNetMessage raises their exchanged counts in
    /// place.
    /// </summary>
    List<GS2U_OperateAct_Exchange> m_data;
    /// <summary>
    /// The single effect instance, created on first use and moved under whichever button is passed
    /// to PlayEffect.
    /// </summary>
    Transform m_effect;

    #region 消息
    private NetMessageReg m_msgReg;
    #endregion

    #region MonoBehaviour
    void Awake()
    {
        // Routes GS2U_OperateExchangeAck messages to OnNetMessage; the registration is released in
        // OnDestroy.
        m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[]
        {
            NetMessageReg.Bind<GS2U_OperateExchangeAck>(OnNetMessage)
        });
    }

    void Start()
    {
        // Once the background texture arrives, the callback goes through the welfare panel's
        // script for the current m_type rather than this instance; if none is found, the texture
        // is unloaded so it does not leak.
        TextureLoader.AsyncLoadTexture("Textures/UI/QianDao_bak", retObject =>
        {
            int nTemp = (int)m_type;
            WelfarePanel panel = UIManager.Instance.FindUISceneByType<WelfarePanel>();
            OperatorActivity script = (panel != null) ? panel.GetScript<OperatorActivity>(nTemp) : null;
            Texture2D tex = retObject as Texture2D;

            if (script != null)
            {
                UITexture utex = script.transform.FindChild("TextureBg").GetComponent<UITexture>();

                if (utex != null && tex != null)
                {
                    utex.mainTexture = tex;
                }

                // The panel keeps the texture in its dynamic list, which appears to tie its
                // release to the panel.
                panel.AddDynaUsedTextures(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
            script = null;
        });
    }

    void OnDestroy()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }
    #endregion

    #region 消息处理
    void OnNetMessage(GS2U_OperateExchangeAck msg)
    {
        // Matches the acknowledged exchange ID against the loaded entries; a null message or no
        // match leaves the UI untouched.
        GS2U_OperateAct_Exchange data = (m_data != null && msg != null) ? m_data.Find(dt => dt.m_exchangeID == msg.m_exchangeID) : null;

        if (data != null)
        {
            // The local count only rises while below the maximum, so a repeated acknowledgement
            // cannot show something like 6/5.
            if (data.m_roleExchangedNum < data.m_roleMaxExchangeNum)
            {
                data.m_roleExchangedNum++;
                // Relies on every entry in m_data having a row in m_items, which SetupUI
                // guarantees.
                SetupCur(m_items[data.m_exchangeID], data);
            }

            OnExchangeSuccess();
        }
    }
    #endregion

    #region 
    /// <summary>
    /// Shows "exchanged/max" for a row and enables its exchange button only while exchanges remain;
    /// at 5/5 the collider is switched off and the button and labels turn gray.
    /// </summary>
    void SetupCur(Transform parent, GS2U_OperateAct_Exchange data)
    {
        UILabel lab = parent.FindChild("Cur").GetComponent<UILabel>();
        lab.text = string.Format("{0}/{1}", data.m_roleExchangedNum, data.m_roleMaxExchangeNum);

        bool enable = data.m_roleMaxExchangeNum > data.m_roleExchangedNum;

        Transform trans = parent.FindChild("Exchange");
        UILabel labInfo = trans.FindChild("Cur").GetComponent<UILabel>();
        UISprite sp = trans.GetComponent<UISprite>();
        BoxCollider col = trans.GetComponent<BoxCollider>();
        col.enabled = enable;
        sp.color = enable ? Color.white : Color.gray;
        lab.color = enable ? Color.white : Color.gray;

        if(labInfo!=null)
        {
            labInfo.color = enable ? Color.white : Color.gray;
        }
    }

    /// <summary>
    /// 设置信息
    /// </summary>
    /// <param name="type"></param>   
    void SetInfo(TExType type)
    {
        // The data is reloaded from the welfare manager on each type change, so the rows reflect
        // its current counts.
        m_type = type;
        m_items.Clear();
        m_data = WelfareManager.Instance.GetOptActsInfo((int)type);

        SetupUI();
    }

    void SetupUI()
    {
        if (m_data == null) return;

        // Existing grid children serve as a pool: all are hidden first, then as many as there are
        // entries are reactivated.
        Transform list = transform.FindChild("List");
        Transform grid = transform.FindChild("List/Grid");

        for (int i = 0; i < grid.childCount; i++)
        {
            grid.GetChild(i).gameObject.SetActive(false);
        }

        for (int i = 0; i < m_data.Count; i++)
        {
            Transform child = null;

            if (i < grid.childCount)
            {
                child = grid.GetChild(i);
            }
            else
            {
                // Missing rows are cloned from the first child; with 3 rows and 5 entries, rows 0
                // to 2 are reused and 2 clones are added. An empty grid cannot supply a template.
                child = NGUITools.AddChild(grid.gameObject, grid.GetChild(0).gameObject).transform;
            }

            child.gameObject.SetActive(true);

            // Dictionary.Add throws on a duplicate key, so two entries with the same exchange ID
            // would abort the build.
            m_items.Add(m_data[i].m_exchangeID, child);

            SetupItem(child, m_data[i]);
        }

        UIGrid ugrid = grid.GetComponent<UIGrid>();

        if (ugrid)
        {
            ugrid.repositionNow = true;
        }

        UIScrollView svr = list.GetComponent<UIScrollView>();

        if (svr)
        {
            svr.ResetPosition();
        }
    }

    void SetupItem(Transform parent, GS2U_OperateAct_Exchange data)
    {
        if (data == null) return;
        if (parent == null) return;

        // Title, description and time are looked up on this panel, not on the row, so each call
        // overwrites the same labels.
        UILabel lab = transform.FindChild("Title").GetComponent<UILabel>();
        lab.text = data.m_name;

        UILabel desc = transform.FindChild("Desc").GetComponent<UILabel>();
        desc.text = TextManager.GetText_S(TextDef.OperateAct_DetailInfo) + data.m_content;

        Transform btn = parent.FindChild("Exchange");
        UIEventListener lstn = UIEventListener.Get(btn.gameObject);
        // The button carries its entry as the listener parameter; OnClickExchange reads it back to
        // build the request.
        lstn.parameter = data;
        lstn.onClick = OnClickExchange;

        UIButtonColor btnc = btn.gameObject.GetComponent<UIButtonColor>();
        // The button's colour component is disabled so it does not override the gray or white tint
        // set by SetupCur.
        btnc.enabled = false;

        SetupCur(parent, data);

        DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);   
        // The times are treated as seconds since 1970: 1000 * 10000 ticks make one second, so
        // 86400 gives 1970-01-02 00:00. No time-zone conversion is done.
        DateTime start = new DateTime(dt.Ticks + data.m_startTime * 1000L * 10000L);
        DateTime end = new DateTime(dt.Ticks + data.m_endTime * 1000L * 10000L);

        UILabel tmlab = transform.FindChild("Time").GetComponent<UILabel>();
        tmlab.text = TextManager.GetText_S(TextDef.OperateAct_ActTime) + GameTime.GetTimeYMDHM(start) + "--" + GameTime.GetTimeYMDHM(end);

        Transform grid = parent.FindChild("List/Grid");
        int k;

        if (grid != null)
        {
            // Each required item fills the slot at its index; k then continues so that the slots
            // left over from a longer earlier list are hidden.
            for (k = 0; k < data.m_requireList.Count; k++)
            {
                SetupGrid(grid, k, data.m_requireList[k].m_itemID, data.m_requireList[k].m_itemNum, false, true);
            }

            for (; k < grid.childCount; k++)
            {
                grid.GetChild(k).gameObject.SetActive(false);
            }

            UIGrid ugrid = grid.GetComponent<UIGrid>();
            UIScrollView svr = grid.parent.GetComponent<UIScrollView>();

            if (ugrid)
            {
                ugrid.repositionNow = true;
            }

            if (svr)
            {
                svr.ResetPosition();
            }
        }

        grid = parent.FindChild("Reward/Grid");
        Transform money = parent.FindChild("Money");

        // Exchange type 1 rewards an item shown in the reward grid; type 2 rewards currency shown
        // as an icon and an "x" count. Other types change neither.
        if(data.m_exchangeType==1)
        {
            if (money)
            {
                money.gameObject.SetActive(false);
            }

            if (grid != null)
            {
                grid.gameObject.SetActive(true);
                SetupGrid(grid, 0, data.m_exchangeArg, data.m_exchangeNum, false, false);

                UIGrid ugrid = grid.GetComponent<UIGrid>();
                UIScrollView svr = grid.parent.GetComponent<UIScrollView>();

                if (ugrid)
                {
                    ugrid.repositionNow = true;
                }

                if (svr)
                {
                    svr.ResetPosition();
                }
            }
        }
        else if (data.m_exchangeType == 2)
        {
            if(grid)
            {
                grid.gameObject.SetActive(false);
            }

            if (money != null)
            {
                Transform trans = money.FindChild("Item");
                // Maps the currency type held in m_exchangeArg to its item ID so the item's icon
                // and tips can be shown.
                int itemid = ItemSet.GetWealthyItemId((WealthType)data.m_exchangeArg);
                Item item = Item.Get(itemid);
                UISprite sp = trans != null ? trans.GetComponent<UISprite>() : null;                             

                if (sp)
                {
                    UIResourPath.SetAllIcon(ResourceType.Item, sp, item.iconPath.ToString());

                    UIEventListener.Get(trans.gameObject).onClick = (GameObject _go) =>
                    {
                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(itemid, _go, false, null, null, true);
                    };
                }

                trans = money.FindChild("Num");
                lab = trans != null ? trans.GetComponent<UILabel>() : null;

                if(lab)
                {
                    lab.text = "x" + data.m_exchangeNum;
                }
            }
        }
    }

    /// <summary>
    /// Reuses the slot at idx if it exists, or else creates a new GoodGrid under parent with a
    /// reset transform and the parent's layer. Returns false only when parent is null.
    /// </summary>
    bool SetupGrid(Transform parent, int idx, int id, int param, bool effect, bool isTip)
    {
        if (parent == null) return false;

        Item item = Item.Get(id);
        GoodGrid grid = null;

        if (parent.childCount > idx)
        {
            grid = parent.GetChild(idx).GetComponent<GoodGrid>();
            grid.gameObject.SetActive(true);
            grid.Set(item, param);

            grid.gameObject.name = id.ToString();
        }
        else
        {
            grid = GoodGrid.Create(item, param);

            grid.gameObject.name = id.ToString();

            Transform t = grid.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;

            grid.gameObject.layer = parent.gameObject.layer;
        }

        grid.SetNumber(param.ToString(),Color.white);

        grid.SetEffect(effect ? "UI/Skin/ItemEffect" : string.Empty);

        // For required items the count turns red when the player holds too few; with 5 required
        // and 3 in the bag it shows 5 in red.
        if (isTip)
        {
            int itemnum = BackpackInfoManager.Instance.GetItemCountInBag(id);

            // The gem bag is only checked when the normal bag has none of the item.
            if (itemnum <= 0)
            {
                itemnum = BackpackInfoManager.Instance.GetItemCountInBag(id, Goods.ContainerType.Item_Location_Gem_Bag);
            }

            if (param > itemnum)
            {
                grid.SetNumber(param.ToString(), Color.red);
            }
        }

        return true;
    }

    public int type
    {
        get { return (int)m_type; }
        // Setting the type rebuilds the whole list via SetInfo, even when the value is unchanged.
        set
        {
            SetInfo((TExType)value);
        }
    }
    #endregion

    #region 界面消息
    void OnClickExchange(GameObject go)
    {
        UIEventListener lstn = go != null ? go.GetComponent<UIEventListener>() : null;
        GS2U_OperateAct_Exchange data = (lstn != null) ? (GS2U_OperateAct_Exchange)lstn.parameter : null;

        if (data != null)
        {
            // Only the exchange ID is sent; the displayed count changes only when the server's
            // acknowledgement reaches OnNetMessage.
            U2GS_OperateExchange msg = new U2GS_OperateExchange();
            msg.m_exchangeID = data.m_exchangeID;

            Network.Networker.Instance.SendMessage(msg);
        }
    }

    void OnExchangeSuccess()
    {
        string text = TextManager.GetText_S(TextDef.Operate_ExchangeSuccess);

        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, text, null, null, 0, MsgPriority.Low, true);
               
        Transform trans = transform.FindChild("Exchange");

        PlayEffect(trans);
    }
    #endregion

    #region 特效
    void PlayEffect(Transform parent)
    {
        // The prefab is loaded and instantiated on first use only; later calls reuse the same
        // instance.
        if (m_effect == null)
        {
            ResourcesManager.sharedInstance.SyncLoadAsset(KEffectPrefab, AssetsUtils.m_extPrefab, (UnityEngine.Object go) =>
            {
                if (go)
                {
                    m_effect = (GameObject.Instantiate(go) as GameObject).transform;

                    m_effect.name = "effect";
                    
                    UnityUtils.SetLayer(m_effect, this.gameObject.layer, true);
                }
            }, AresResources.ClassesType.NONE);
        }

        // Checked again after the load request, so the effect plays in this same call if the
        // loader has already filled m_effect.
        if (m_effect != null)
        {
            // Reparenting moves the single instance under the new button, so only one effect shows
            // at a time.
            m_effect.parent = parent;
            m_effect.localPosition = Vector3.zero;
            m_effect.localScale = Vector3.one;

            m_effect.gameObject.SetActive(true);

            ParticleSystem[] parts = m_effect.GetComponentsInChildren<ParticleSystem>();

            for (int i = 0; i < parts.Length; i++)
            {
                parts[i].Play();
            }
        }
    }
    #endregion
}
