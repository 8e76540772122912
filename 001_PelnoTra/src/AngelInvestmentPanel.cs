/*
 * Shows a grid of investment rows built from the Angel_investment table, asks the server for the
 * player's state of those rows, and repaints buttons, tips and buy-all totals whenever a
 * GS2U_AngelInvestmentList reply arrives. Awake builds the rows in InitComponent before the first
 * ResetUIData, and every later refresh finds row i as grid child i in table key order. listData is
 * the only server state: a row with no matching entry counts as not yet bought, and a row with an
 * entry counts as bought, with m_isCanGet deciding whether something is still to claim. A click
 * either opens a confirm dialog whose confirm sends a purchase message, or sends a claim message
 * at once; id 0 stands for the whole set.
 */
using UnityEngine;
using System.Collections.Generic;

public class AngelInvestmentPanel : UIScene
{
    UILabel lblBtnBuyAll;
    Transform transBtnBuyAll;
    Transform transLblAllGeted;
    UILabel lblCost1;
    UILabel lblCost2;
    Transform transGrid;

    /// <summary>
    /// Binds GS2U_AngelInvestmentList replies to OnNetMessage; kept in a field so OnPreDestroy can
    /// dispose it.
    /// </summary>
    Network.NetMessageReg m_msgReg;
    /// <summary>
    /// True when the unbought total cost is zero, meaning every row is bought; it turns the buy-all
    /// click from a purchase dialog into a claim-all request.
    /// </summary>
    private bool hasBuyAll = false;
    /// <summary>
    /// Last list from the server; it is null until the first reply, and while null every row reads
    /// as unbought.
    /// </summary>
    private List<Network.Messages.AngelInvestmentData> listData;
    /// <summary>
    /// Table id of the row last clicked; BtnBuyHandler sets it and ComfirmBuy reads it later, when
    /// the dialog is confirmed.
    /// </summary>
    private int currBuyItemId = 0;

    void Awake()
    {
        // Rows must exist before ResetUIData, which indexes grid children by key position.
        this.InitComponent();
        this.InitEvent();
        // First paint, before any reply: all rows show as unbought and buy-all shows the full
        // table cost.
        this.ResetUIData();

        m_msgReg = new Network.NetMessageReg(new System.Collections.Generic.KeyValuePair<Network.MessageType, Network.NetMessageHandler>[]{
            Network.NetMessageReg.Bind<Network.Messages.GS2U_AngelInvestmentList>(OnNetMessage),
        });

        // The reply comes back through OnNetMessage, which stores the list and repaints.
        var send = new Network.Messages.U2GS_QueryAngelInvestment();
        Network.Networker.Instance.SendMessage(send);

        //load background texture
        TextureLoader.AsyncLoadTexture("Textures/Image_npc/NpcShow_70", retObject =>
        {
            // The texture goes onto the RechargeActivityPanel's page rather than this transform;
            // if that panel or page is gone when loading ends, or nothing loaded, the texture is
            // unloaded instead.
            RechargeActivityPanel pnl = Singleton<Common.UIManager>.Instance.FindUISceneByType<RechargeActivityPanel>();
            var page = pnl != null ? pnl.GetAngelInvestmentPage() : null;
            Texture2D tex = retObject as Texture2D;
            if (page != null && tex != null)
            {
                var bg = page.transform.Find("Texture");
                if (bg != null)
                {
                    UITexture bgTex = bg.GetComponent<UITexture>();
                    if (bgTex != null)
                    {
                        bgTex.mainTexture = tex; // change the texture only,keep the size that is from preafb
                    }
                }
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
        });

		// This background is sized from the loaded object and then forced to 732x526; the result
		// is recorded in m_dynaUsedTextures whether or not it was applied.
		TextureLoader.AsyncLoadTexture("Textures/UI/QianDao_bak", retObject =>
		{
			RechargeActivityPanel pnl = Singleton<Common.UIManager>.Instance.FindUISceneByType<RechargeActivityPanel>();
			var page = pnl != null ? pnl.GetAngelInvestmentPage() : null;
			Texture2D tex = retObject as Texture2D;
			if (page != null && tex != null)
			{
				UITexture bg = page.transform.FindChild("BG_1").GetComponent<UITexture>();    
				bg.mainTexture = tex;
                TextureLoader.ResizeUIByObj(bg, retObject);
                bg.width = 732;
                bg.height = 526;
			}
            m_dynaUsedTextures.Add(tex);
		});
    }

    protected override void OnPreDestroy()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }

    /// <summary>
    /// A null message or list is ignored and the previous list kept; otherwise the list is replaced
    /// as a whole and every row repainted.
    /// </summary>
    void OnNetMessage(Network.Messages.GS2U_AngelInvestmentList msg)
    {
        if (msg == null || msg.m_lists == null)
        {
            return;
        }

        this.listData = msg.m_lists;
        this.ResetUIData();
    }

    /// <summary>
    /// Turns the grid's single template row into one row per table key, wires each row's buy button
    /// and item icon, and fills name and price. Row i is bound to keys[i], which is the order
    /// ResetUIData relies on.
    /// </summary>
    void InitComponent(){
        Transform trans = transform;
        lblBtnBuyAll = trans.FindChild("BtnBuyAll/Name").GetComponent<UILabel>();
        transBtnBuyAll = trans.FindChild("BtnBuyAll");
        transLblAllGeted = trans.FindChild("LblAllGeted");
        lblCost1 = trans.FindChild("LblCost1").GetComponent<UILabel>();
        lblCost2 = trans.FindChild("LblCost2").GetComponent<UILabel>();
        trans.FindChild("LblCostInfo").GetComponent<UILabel>().text = Locale.TextManager.GetText_S((Locale.TextDef)427749);
        transGrid = trans.FindChild("Grid").transform;

        //btn all
        UIEventListener.Get(trans.FindChild("BtnBuyAll").gameObject).onClick += BtnBuyAllHandler;

        var keys = Database.Angel_investment.GetKeys();
        int iCount = keys.Count;

        //addChild
        GameObject prefab = transGrid.GetChild(0).gameObject;
        // The template stays as row 0; copy i is placed at y = -115 * i, so with 4 keys the three
        // copies sit at -115, -230 and -345.
        for (int i = 1; i < iCount; i++){
            GameObject o = Instantiate(prefab) as GameObject;
            o.transform.parent = transGrid;
            o.transform.localScale = Vector3.one;
            o.transform.localPosition = new Vector3(0f, -115f * i, 0f);
        }

        for (int i = 0; i < iCount; i++){
            var data = Database.Angel_investment.Get(keys[i]);

            //init
            Transform ts = transGrid.GetChild(i);
            var btnEvent = UIEventListener.Get(ts.FindChild("BtnBuy").gameObject);
            btnEvent.onClick += BtnBuyHandler;
            // BtnBuyHandler reads this id back to know which row was clicked.
            btnEvent.parameter = data.id;
            // The row's icon shows the table item with quantity num1.
            InitItem(ts.gameObject, data.item, (uint)data.num1);
            
            var lblName = ts.FindChild("LblName").GetComponent<UILabel>();
            var lblCost = ts.FindChild("LblCost").GetComponent<UILabel>();
            
            var itemData = Database.Item.Get(data.item);
            lblName.text = itemData.name;
            // The buy price shown per row; ResetUIData sums the same field for unbought rows.
            lblCost.text = data.buy.ToString();
        }
    }

    void InitEvent(){
    }

    /// <summary>
    /// Two passes over the table keys: the first sets each row's button label, visibility and tip
    /// from its server entry, and the second sums the prices of unbought rows and chooses the
    /// buy-all state. Called from Awake and after every server list.
    /// </summary>
    public void ResetUIData()
    {
        var keys = Database.Angel_investment.GetKeys();
        UILabel tLbl;
        Transform ts;
        UILabel tTipLbl;
        for (int i = 0; i < keys.Count; i++)
        {
            var data = Database.Angel_investment.Get(keys[i]);
            var serverData = GetAngelInvestmentData(data.id);

            Transform tsParent = transGrid.GetChild(i);

            tLbl = tsParent.FindChild("BtnBuy/Lbl").GetComponent<UILabel>();
            // Bought rows get the claim wording; unbought rows get the purchase wording.
            tLbl.text = serverData != null ? Locale.TextManager.GetText_S(Locale.TextDef.recharge_reward_get) : Locale.TextManager.GetText_S((Locale.TextDef)208258);
            ts = tsParent.FindChild("BtnBuy");
            // The button stays for unbought rows and for bought rows with something still to
            // claim; a bought row with nothing to claim hides it and shows the m_leftNumber tip
            // instead.
            ts.gameObject.SetActive(serverData == null || serverData.m_isCanGet);
            tTipLbl = tsParent.FindChild("LblGeted").GetComponent<UILabel>();
            if (serverData != null && !serverData.m_isCanGet)
            {
                tTipLbl.gameObject.SetActive(true);
                tTipLbl.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.can_get_count),serverData.m_leftNumber.ToString());
            }
            else
            {
                tTipLbl.gameObject.SetActive(false);
            }
        }
        int iCount, iCurrCost, iCurrCost2;
        bool bIsCanNotBuyAll;
        iCount = keys.Count;
        iCurrCost = 0;
        iCurrCost2 = 0;
        bIsCanNotBuyAll = true;
        for (int i = 0; i < iCount; i++)
        {
            var data = Database.Angel_investment.Get(keys[i]);
            var serverData = GetAngelInvestmentData(data.id);

            // Only unbought rows add to the totals; with prices 100 and 200 and the first row
            // bought, iCurrCost ends at 200.
            iCurrCost += serverData != null ? 0 : data.buy;
            iCurrCost2 += serverData != null ? 0 : data.sale;
            // Stays true only while every row so far is bought with nothing to claim; one unbought
            // or claimable row sets it false for the rest of the loop.
            bIsCanNotBuyAll = bIsCanNotBuyAll ? serverData != null && !serverData.m_isCanGet : false;
        }

        // A zero total hides its label, which happens once every row is bought.
        lblCost1.gameObject.SetActive(iCurrCost > 0);
        lblCost2.gameObject.SetActive(iCurrCost2 > 0);


        lblCost1.text = "[s]" + iCurrCost + "[-]";
        lblCost2.text = iCurrCost2.ToString();
        // Zero cost means everything is bought, so the button offers claim-all and moves up to y
        // -200 instead of -245.
        lblBtnBuyAll.text = iCurrCost <= 0 ? Locale.TextManager.GetText_S(Locale.TextDef.get_all) : Locale.TextManager.GetText_S(Locale.TextDef.buy_all);

        transBtnBuyAll.localPosition = iCurrCost <= 0 ? new Vector2(365f, -200f) : new Vector2(365f, -245f);

        (transBtnBuyAll).gameObject.SetActive(!bIsCanNotBuyAll);
        transLblAllGeted.gameObject.SetActive(bIsCanNotBuyAll);

        this.hasBuyAll = iCurrCost == 0;
    }

    /// <summary>
    /// Linear scan of listData returning the first entry whose m_id matches; null when no list has
    /// arrived or no entry matches.
    /// </summary>
    private Network.Messages.AngelInvestmentData GetAngelInvestmentData(int itemId)
    {
        if (this.listData == null)
        {
            return null;
        }

        for (int i = 0; i < this.listData.Count; ++i)
        {
            if (this.listData[i].m_id == itemId)
            {
                return this.listData[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Places the item icon from ItemSet.SetItem in the row, gives it a 100x100 collider for
    /// clicks, and names it with the item id. The click handler parses that name back into an id to
    /// open the tips panel, so a non-numeric name means no tips.
    /// </summary>
    void InitItem(GameObject goParent, int itemId, uint itemNum){
        GameObject ItemGo = ItemSet.SetItem(goParent.gameObject, itemId, itemNum, true);
        if (ItemGo != null){
            ItemGo.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 0);
            ItemGo.transform.localPosition = new Vector3(-130f, 2, 0);
            ItemGo.name = itemId.ToString();
            UIEventListener.Get(ItemGo).onClick = delegate(GameObject _go){
                if (_go != null){
                    int clickedItemId = -1;
                    if (int.TryParse(_go.name, out clickedItemId))
                    {
                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(clickedItemId, _go, true, null, null, true);
                    }
                }
            };
        }
    }

    /// <summary>
    /// Unbought rows ask for confirmation, showing the item name and num1, and the purchase is sent
    /// by ComfirmBuy; bought rows send a claim for that id at once.
    /// </summary>
    void BtnBuyHandler(GameObject go){
        UIEventListener listener = UIEventListener.Get(go);
        this.currBuyItemId = (int)listener.parameter;

        var serverData = GetAngelInvestmentData(this.currBuyItemId);

        if (serverData == null)
        {
            //show tips
            var itemData = Database.Angel_investment.Get(this.currBuyItemId);
            var item = Database.Item.Get(itemData.item);

            ButtonInformation confirmButton = new ButtonInformation();
            confirmButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            confirmButton.buttonFunc = ComfirmBuy;
            ButtonInformation cancelButton = new ButtonInformation();
            cancelButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
            cancelButton.buttonFunc = null;

            string text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.shop_buyConfirm), item.name, itemData.num1);

            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, confirmButton, cancelButton, 0, MsgPriority.Low);
            return;
        }
        else
        {
            Network.Messages.U2GS_AngelInvestmentGet msg = new Network.Messages.U2GS_AngelInvestmentGet();
            // The id goes through its string form into UInt16; Parse throws OverflowException for
            // ids outside 0..65535.
            msg.m_id = System.UInt16.Parse(this.currBuyItemId.ToString());
            Network.Networker.Instance.SendMessage(msg);
            return;
        }
    }

    /// <summary>
    /// Sends the purchase for the id stored when the row was clicked.
    /// </summary>
    void ComfirmBuy()
    {
        Network.Messages.U2GS_AngelInvestment msg = new Network.Messages.U2GS_AngelInvestment();
        msg.m_id = System.UInt16.Parse(this.currBuyItemId.ToString());
        Network.Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Before everything is bought this opens a confirm dialog whose confirm sends ComfirmBuyAll;
    /// afterwards it sends one claim for all rows.
    /// </summary>
    void BtnBuyAllHandler(GameObject go)
    {

        if (!this.hasBuyAll)
        {//show tips
            ButtonInformation confirmButton = new ButtonInformation();
            confirmButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            confirmButton.buttonFunc = ComfirmBuyAll;
            ButtonInformation cancelButton = new ButtonInformation();
            cancelButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
            cancelButton.buttonFunc = null;

            string text = Locale.TextManager.GetText_S(Locale.TextDef.trade_buyTip);

            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, confirmButton, cancelButton, 0, MsgPriority.Low);
            return;
        }
        else
        {//get all
            Network.Messages.U2GS_AngelInvestmentGet msg = new Network.Messages.U2GS_AngelInvestmentGet();
            // Id 0 asks for every row rather than a single one.
            msg.m_id = 0;
            Network.Networker.Instance.SendMessage(msg);
            return;
        }
    }

    /// <summary>
    /// Purchase for the whole set, marked by id 0.
    /// </summary>
    void ComfirmBuyAll()
    {
        Network.Messages.U2GS_AngelInvestment msg = new Network.Messages.U2GS_AngelInvestment();
        msg.m_id = 0;
        Network.Networker.Instance.SendMessage(msg);
    }
}
