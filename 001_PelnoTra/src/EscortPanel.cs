/*
 * Offers two escort modes, each with a confirm button: a single-player A level and a multiplayer S
 * level. Awake caches the labels and item slots, loads the map picture asynchronously, wires the
 * buttons and calls InitData. InitData fills the counts, reward text and required item from global
 * setup entries. Each confirm button first checks the escort map's scene asset through
 * ResourcePatch, and only then sends the solo or team request and closes the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class EscortPanel : UIScene
{
    public EscortPanel()
    {
    }

    Transform m_Offset;                //总面板
    GameObject m_EscortProperty;  //护送属性
    GameObject m_ASureButton;       //护送确定按钮
    GameObject m_SSureButton;       //护送确定按钮
    GameObject m_SItem;
    GameObject m_AItem;
    UILabel m_SDescription;
    UILabel m_Snum;
    UILabel m_SConsumptionNum;
    UILabel m_Anum;
    UILabel m_ADescription;
    UILabel m_AConsumptionNum;

    public static int m_EscortNpcId = 397;      //护送NPCId 

    private Dictionary<GameObject, int> m_PlunderBarDic = new Dictionary<GameObject, int>();        //抢劫标签字典
    private List<GameObject> m_PlunderBarList = new List<GameObject>();         //抢劫标签列表

    void Awake()
    {
        m_Offset = this.transform.Find("Offset");
        m_EscortProperty = m_Offset.Find("EscortProperty").gameObject;
        m_ASureButton = m_Offset.Find("EscortProperty/AlevelEscort/ASureButton").gameObject;
        m_SSureButton = m_Offset.Find("EscortProperty/SlevelEscort/SSureButton").gameObject;
        m_SDescription = m_Offset.Find("EscortProperty/SlevelEscort/SDescription").GetComponent<UILabel>();
        m_ADescription = m_Offset.Find("EscortProperty/AlevelEscort/ADescription").GetComponent<UILabel>();
        m_Snum = m_Offset.Find("EscortProperty/SlevelEscort/Snum").GetComponent<UILabel>();
        m_SConsumptionNum = m_Offset.Find("EscortProperty/SlevelEscort/SConsumptionNum").GetComponent<UILabel>();
        m_AConsumptionNum = m_Offset.Find("EscortProperty/AlevelEscort/AConsumptionNum").GetComponent<UILabel>();
        m_Anum = m_Offset.Find("EscortProperty/AlevelEscort/Anum").GetComponent<UILabel>();
        m_SItem = m_Offset.Find("EscortProperty/SlevelEscort/SItem").gameObject;
        m_AItem = m_Offset.Find("EscortProperty/AlevelEscort/AItem").gameObject;

        UITexture maptexture = m_Offset.FindChild("InnerPanel").GetComponent<UITexture>();
        // If maptexture is missing when the texture arrives, the texture is unloaded; otherwise it
        // is recorded in m_dynaUsedTextures.
        TextureLoader.AsyncLoadTexture("Textures/map/map208", delegate(Object retObject)
        {
            Texture2D tempTexture = retObject as Texture2D;
            if (maptexture != null)
            {
                if (tempTexture != null)
                {
                    maptexture.mainTexture = tempTexture;
                    TextureLoader.ResizeUIByObj(maptexture, retObject);
                    // The fixed size is set after ResizeUIByObj, so it overrides whatever size
                    // that call chose.
                    maptexture.width = 414;
                    maptexture.height = 455;
                }
                m_dynaUsedTextures.Add(tempTexture);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tempTexture);
            }
            return;
        });

        // The handlers are assigned with = rather than +=, which replaces any earlier click
        // handler on these buttons.
        UIEventListener.Get(m_ASureButton).onClick = btnASureEscortHandler;
        UIEventListener.Get(m_SSureButton).onClick = btnSSureEscortHandler;
        UIEventListener.Get(m_Offset.Find("Btns/CloseBtn").gameObject).onClick = btnClosePanelHandler;

        InitData();
    }

    //初始化界面
    public void InitData()
    {
        // Each setup entry keeps its value in row 1 of its first table. A missing entry leaves
        // that label unchanged. The A-level labels use the single-player keys and the S-level
        // labels use the multiplayer keys.
        Database.GlobalSetup gl = Database.GlobalSetup.Get("escort_singleplayer_num");
        if (gl != null)
        {
            Common.DataTable dt = gl.setpara.GetValue(0).ToTable();
            // Shows the count from DailyManager against the configured number. For example, a
            // count of 2 and a setup value of 5 read "2/5".
            m_Anum.text = Daily.DailyManager.Instance.m_escort_singleplayer_num + "/" + dt.GetValue(1).ToInteger();
        }
        gl = Database.GlobalSetup.Get("escort_multiplayer_num");
        if (gl != null)
        {
            Common.DataTable dt = gl.setpara.GetValue(0).ToTable();
            m_Snum.text = Daily.DailyManager.Instance.m_escort_multiplayer_num + "/" + dt.GetValue(1).ToInteger();
        }
        gl = Database.GlobalSetup.Get("escort_singleplayer_reward");
        if (gl != null)
        {
            Common.DataTable dt = gl.setpara.GetValue(0).ToTable();
            string sNum = UIData.GetStrNum((ulong)dt.GetValue(1).ToInteger(), 4);
            // The label's existing text is used as the format string, so the reward amount appears
            // only where that text holds a {0} placeholder. The amount is formatted by
            // UIData.GetStrNum with 4.
            m_ADescription.text = string.Format(m_ADescription.text, UIData.GetStrNum((ulong)dt.GetValue(1).ToInteger(), 4));
        }
        gl = Database.GlobalSetup.Get("escort_multiplayer_reward");
        if (gl != null)
        {
            Common.DataTable dt = gl.setpara.GetValue(0).ToTable();
            m_SDescription.text = string.Format(m_SDescription.text, UIData.GetStrNum((ulong)dt.GetValue(1).ToInteger(), 4));
        }
        gl = Database.GlobalSetup.Get("escort_singleplayer_item");
        if (gl != null)
        {
            SetItemData(gl, m_AItem, m_AConsumptionNum);
        }
        gl = Database.GlobalSetup.Get("escort_multiplayer_item");
        if (gl != null)
        {
            SetItemData(gl, m_SItem, m_SConsumptionNum);
        }
    }

    void SetItemData(Database.GlobalSetup gl, GameObject parent, UILabel txtNum)
    {
        // Row 0 holds the item id, and row 1 holds the count needed.
        Common.DataTable dt = gl.setpara.GetValue(0).ToTable();
        int NeedNum = dt.GetValue(1).ToInteger();
        int ItemId = dt.GetValue(0).ToInteger();

        Database.Item item = null;
        GoodGrid bar = null;
        // Only ids below 30000 are looked up. A larger id, or an id with no item record, returns
        // before anything is shown.
        bool isEquip = ItemId < 30000;
        if (isEquip)
        {
            item = Database.Item.Get(ItemId);
        }
        if (isEquip && item != null)
        {
            bar = GoodGrid.Create(item, NeedNum);
        }
        if (bar == null)
        {
            return;
        }

        bar.gameObject.gameObject.name = ItemId.ToString();
        // The icon gets depth 9, one above the BG at 8, so it draws over its background.
        bar.transform.Find("Icon").GetComponent<UISprite>().depth = 8 + 1;
        // The grid's own count is hidden because the have/need count is written to txtNum instead.
        bar.transform.Find("Num").gameObject.SetActive(false);
        Transform m_GoodsBarBg = bar.transform.Find("BG");
        m_GoodsBarBg.GetComponent<UISprite>().depth = 8;

        Transform ItemTrans = bar.transform;
        // Parenting the grid and then resetting its local position, rotation, scale and layer
        // makes it fit the slot object.
        ItemTrans.parent = parent.transform;
        ItemTrans.localPosition = Vector3.zero;
        ItemTrans.localRotation = Quaternion.identity;
        ItemTrans.localScale = Vector3.one;
        bar.gameObject.layer = parent.layer;
        int iNeedNum = Goods.BackpackInfoManager.Instance.GetItemCountInBag(ItemId);
        string iNum = string.Empty;
        // With none in the bag, the count starts with the NGUI colour tag [ff0000] so it draws
        // red; a need of 3 then gives "[ff0000]0/3". A bag count of 4 gives "4/3".
        if (iNeedNum <= 0)
        {
            iNum = "[ff0000]" + "0";
        }
        else
        {
            iNum = iNeedNum.ToString();
        }
        txtNum.text = iNum + "/" + NeedNum;
    }

    private void btnASureEscortHandler(GameObject go)
    {
        // Both confirm handlers check the scene asset of the map named by
        // EscortBuyPanel.m_EscortMapid. If the check fails, nothing is sent and the panel stays
        // open.
        Database.Mapsetting ms = Database.Mapsetting.Get(EscortBuyPanel.m_EscortMapid);
        if (ResourcePatch.CheckSceneAssetFile(ms.GetLevelName()))
        {
            Network.Messages.U2GS_RequestEscortSolo msg = new Network.Messages.U2GS_RequestEscortSolo();
            Network.Networker.Instance.SendMessage(msg);
            ClosePanel();
        }
    }

    private void btnSSureEscortHandler(GameObject go)
    {
        Database.Mapsetting ms = Database.Mapsetting.Get(EscortBuyPanel.m_EscortMapid);
        if (ResourcePatch.CheckSceneAssetFile(ms.GetLevelName()))
        {
            // The S-level button sends the team request, while the A-level button sends the solo
            // one.
            Network.Messages.U2GS_RequestEscortTeam msg = new Network.Messages.U2GS_RequestEscortTeam();
            Network.Networker.Instance.SendMessage(msg);
            ClosePanel();
        }
    }

    private void btnClosePanelHandler(GameObject go)
    {
        ClosePanel();
    }

    public void ClosePanel()
    {
        Common.UIManager.Instance.CloseScene(this);
    }
}
