/*
 * Runs a nine-card draw panel: cards lie face down, and clicking one moves it to a fixed spot,
 * doubles its size and spins it until the server answers a draw request. Server messages come in
 * through the public Set methods, which fill the pool labels, reward slots, draw record list and
 * draw result. A result flips the chosen card, and after a short wait Update sends it back to its
 * slot. After enough ordinary draws, or a draw on the special card, InitPanel deals every card
 * again, and the boolean flags keep clicks out while a card spins, returns or is dealt.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PelroTo.VFX;
using Locale;


/// <summary>
/// 占卜
/// </summary>
public class SlaveDrawPanel : UIScene
{
    /// <summary>
    /// Card back and front textures; the second back is used only for the card at index 8, and the
    /// second front only when the drawn card is the special one.
    /// </summary>
    protected const string m_divine_rear = "Textures/UI/divine_rear";
    protected const string m_divine_rear2 = "Textures/UI/divine_rear2";
    protected const string m_divine_positive = "Textures/UI/divine_positive";
    protected const string m_divine_positive2 = "Textures/UI/divine_positive2";
    /// <summary>
    /// Prefab attached to a reward grid when its divine row has Is_flash above zero.
    /// </summary>
    public const string KItemEffect = "UI/Skin/ItemEffect";

    protected Transform m_Offset;
    protected Transform m_selectSlave;
    //物品遮罩
    protected UISprite m_ItemMask = null;
    //物品特效
    protected GameObject m_ItemEffect = null;
    //关闭按钮
    protected GameObject m_ButtonClose;
    //所有奴隶
    protected GameObject m_AllSlaveBtn;
    //我的奴隶
    protected GameObject m_MySalveBtn;
    protected GameObject m_SalveItemParent;
    protected UILabel m_txtNeedMoney;
    protected string m_strNeedMoney;
    protected UILabel m_txtProgressive_0;
    protected UILabel m_txtProgressive_1;
    protected UILabel m_txtProgressive_2;
    protected UILabel m_txtLotteryMainProcess;
    protected string m_strLotteryMainProcess;

    /// <summary>
    /// isCanReward is cleared while a draw runs; isCanRotation drives the spin in Update;
    /// isHideItem starts the wait before the card returns; isInitPanel blocks clicks during a deal;
    /// isNinePrize marks a draw on the card whose holder sits at local zero.
    /// </summary>
    protected bool isCanReward = false;
    protected bool isCanRotation = false;
    protected bool isHideItem = false;
    protected bool isInitPanel = false;
    protected bool isNinePrize = false;
    /// <summary>
    /// m_totalAngle grows by m_addAngle each frame while spinning and is reset by SetLotteryResult;
    /// m_initHideTime holds the Time.time at which the result was shown.
    /// </summary>
    protected float m_totalAngle = 0;
    protected float m_initHideTime = 0;
    /// <summary>
    /// m_lotteryCount counts ordinary draws since the last deal and is compared with
    /// m_divine_change; m_initItemCount counts finished deal tweens up to m_itemListlen.
    /// </summary>
    protected int m_lotteryCount = 0;
    protected int m_initItemCount = 0;

    private List<GameObject> m_itemList = new List<GameObject>();
    private List<GameObject> m_rewardItemList = new List<GameObject>();
    /// <summary>
    /// Number of cards, item_0 to item_8; InitFinish also waits for this many deal tweens.
    /// </summary>
    private int m_itemListlen = 9;
    /// <summary>
    /// Update rotates by the running total, so the turn per frame grows 10, 20, 30 degrees and so
    /// on; the total reaches 540 after 54 frames, when the request is sent.
    /// </summary>
    private float m_rotateAngle = 540;
    private float m_addAngle = 10;
    /// <summary>
    /// Seconds between showing the result and sending the card back.
    /// </summary>
    private float m_waitTime = 2;
    /// <summary>
    /// Where the chosen card holder moves, at double scale, while it spins.
    /// </summary>
    private Vector3 m_targetPos = new Vector3(378, 30, 0);
    private Vector3 m_initPos = new Vector3(0, 0, 0);
    /// <summary>
    /// Keyed by each card's ItemTexture, holding its holder's scene position; the deal and return
    /// tweens move holders back to these values.
    /// </summary>
    private Dictionary<GameObject, Vector3> m_ItemPos = new Dictionary<GameObject, Vector3>();

    /// <summary>
    /// Read from GlobalSetup in Awake: m_divine_thenine is the count that clears the progress mask
    /// and appears in the tip text, and m_divine_change is the number of ordinary draws before all
    /// cards are dealt again.
    /// </summary>
    private int m_divine_thenine = 0;
    private int m_divine_change = 0;

    private GameObject m_TheSelectItem = null;

    protected Network.Messages.GS2U_LotteryResult m_LotteryResult;
    protected Network.Messages.GS2U_LotteryMoney m_LotteryMoney;
    protected Network.Messages.GS2U_LotteryNote m_LotteryNote;

    /// <summary>
    /// This class only reads these statics; m_Lottery_MainProcess fills the progress label and sets
    /// the mask alpha.
    /// </summary>
    public static int m_Lottery_AllNumber;
    public static int m_Lottery_MainProcess;
    /// <summary>
    /// Record filter: 1 for the all tab, 0 for the my tab, matched against each note's
    /// m_isServerNote; m_ItemHight is the row spacing.
    /// </summary>
    private int m_isServerNote = 1;
    private int m_ItemHight = 33;

    private BindVFXContainer m_vfxCont = null;

	/// <summary>
	/// Keeps the draw request to one per spin; cleared when the return wait ends.
	/// </summary>
	bool isSendMessage;
    private void Awake()
    {
        // Clicks are allowed from the start, but btnGetRwardHandler still refuses them until
        // SetLotteryMoney has stored a message.
        isCanReward = true;
        m_Offset = this.transform.Find("Offset");
        m_txtNeedMoney = m_Offset.Find("txtNeedMoney").GetComponent<UILabel>();
        m_strNeedMoney = m_txtNeedMoney.text;
        //累积奖励
        m_txtProgressive_0 = m_Offset.Find("Progressive/txtProgressive/txtProgressive_0").GetComponent<UILabel>();
        m_txtProgressive_1 = m_Offset.Find("Progressive/txtProgressive/txtProgressive_1").GetComponent<UILabel>();
        m_txtProgressive_2 = m_Offset.Find("Progressive/txtProgressive/txtProgressive_2").GetComponent<UILabel>();
        //奴隶信息
        m_SalveItemParent = m_Offset.Find("SlaveInfolist/SlaveItemparent").gameObject;
        //物品遮罩
        m_ItemMask = m_Offset.Find("InnerPanelBg/itemList/itemBg/mask").GetComponent<UISprite>();
        //物品特效
        m_ItemEffect = m_Offset.Find("InnerPanelBg/itemList/ItemEffect").gameObject;
        m_ItemEffect.SetActive(false);
        //占卜次数
        m_txtLotteryMainProcess = m_Offset.Find("InnerPanelBg/itemList/itemBg/txtLotteryMainProcess").GetComponent<UILabel>();
        // The label's scene text is kept as the format string that UpdateLottery_MainProcess fills
        // with the progress count.
        m_strLotteryMainProcess = m_txtLotteryMainProcess.text;
        //累积物品列表
        Transform itemList = m_Offset.Find("Progressive/itemList");
        // Reward slots are looked up by name, so the children must be named item_0 up to
        // item_(childCount - 1).
        for (int i = 0; i < itemList.childCount; i++)
        {
            m_rewardItemList.Add(itemList.Find("item_" + i).gameObject);
        }
        //我的奴隶,所有奴隶
        m_AllSlaveBtn = m_Offset.FindChild("Btns/AllSlaveBtn/Bg").gameObject;
        // The all tab starts selected, matching m_isServerNote starting at 1.
        m_selectSlave = m_AllSlaveBtn.transform;
        if (m_selectSlave != null)
            m_selectSlave.FindChild("Sel").gameObject.SetActive(true);
        m_MySalveBtn = m_Offset.FindChild("Btns/MySalveBtn/Bg").gameObject;
        m_MySalveBtn.transform.FindChild("Sel").gameObject.SetActive(false);
        //关闭按钮
        m_ButtonClose = m_Offset.FindChild("Btns/CloseBtn").gameObject;

        UIEventListener.Get(m_ButtonClose).onClick = btnCloseThisHandler;
        UIEventListener.Get(m_AllSlaveBtn).onClick = btnAllSlaveHandler;
        UIEventListener.Get(m_MySalveBtn).onClick = btnMySalveHandler;

        m_divine_thenine = Database.GlobalSetup.Get("divine_thenine").setpara.Get<int>(0);
        m_divine_change = Database.GlobalSetup.Get("divine_change").setpara.Get<int>(0);

        // Shows the progress mask from the static count before any server result.
        UpdateLottery_MainProcess();
    }

    // Use this for initialization
    public void Start()
    {
        // If no panel of this type can be found when the texture arrives, the texture is unloaded;
        // otherwise it goes into the base scene's m_dynaUsedTextures.
        TextureLoader.AsyncLoadTexture("Textures/UI/diamond_BG", (retObject) =>
        {
            var scene = Common.UIManager.Instance.FindUISceneByType<SlaveDrawPanel>();
            Texture2D texture = retObject as Texture2D;
            if (scene != null)
            {
                UITexture go = scene.m_Offset.FindChild("Bgtexture").GetComponent<UITexture>();
                if (go != null && texture != null)
                {
                    go.mainTexture = texture;
                }
                m_dynaUsedTextures.Add(texture);
            }
            else TextureLoader.UnloadTexture(ref texture);
        });

        // Each card's ItemTexture is registered with its holder's scene position, a click handler
        // and a back texture.
        for (int i = 0; i < m_itemListlen; i++)
        {
            GameObject go = m_Offset.Find("InnerPanelBg/itemList/item_" + i + "/ItemTexture").gameObject;
            m_ItemPos.Add(go, go.transform.parent.localPosition);
            m_itemList.Add(go);
            UIEventListener.Get(go).onClick = btnGetRwardHandler;
            string path = i != 8 ? m_divine_rear : m_divine_rear2;
            LoadTexture(path, go.GetComponent<UITexture>());
        }
    }
    //加载底图
    private void LoadTexture(string path, UITexture go)
    {
        // A late texture for a panel that can no longer be found is unloaded instead of applied;
        // applying it also activates the texture and its holder, so a card shows only once its art
        // is loaded.
        TextureLoader.AsyncLoadTexture(path, (retObject) =>
        {
            var scene = Common.UIManager.Instance.FindUISceneByType<SlaveDrawPanel>();
            Texture2D texture = retObject as Texture2D;
            if (scene != null && texture != null)
            {
                if (go != null)
                {
                    go.mainTexture = texture;
                    go.gameObject.SetActive(true);
                    go.transform.parent.gameObject.SetActive(true);
                }
                m_dynaUsedTextures.Add(texture);
            }
            else TextureLoader.UnloadTexture(ref texture);
        });
    }
    //初始化面板
    private void InitPanel()
    {
        // Resets the draw count and blocks clicks until all nine deal tweens have finished.
        m_lotteryCount = 0;
        m_initItemCount = 0;
        isInitPanel = true;
        isNinePrize = false;

        for (int i = 0; i < m_itemList.Count; i++)
        {
            for (int j = 0; j < m_itemList[i].transform.childCount; j++)
            {
                // Unity defers Destroy to the end of the frame, so removing children by index in
                // this loop still reaches each one.
                GameObject.Destroy(m_itemList[i].transform.GetChild(j).gameObject);
            }
            string path = i != 8 ? m_divine_rear : m_divine_rear2;
            // Each holder is stacked at local zero and then tweened out to its saved position by
            // UpdateCoutine.
            m_itemList[i].transform.parent.localPosition = Vector3.zero;
            m_itemList[i].transform.parent.gameObject.SetActive(true);
            LoadTexture(path, m_itemList[i].GetComponent<UITexture>());
            // The coroutine runs on Common.Root.coro rather than on this component.
            Common.Root.coro.StartCoroutine(UpdateCoutine(m_itemList[i]));
        }
    }

    private IEnumerator UpdateCoutine(GameObject go)
    {
        // After 0.2 seconds the holder tweens over 0.3 seconds to its saved position, and each
        // finish calls InitFinish.
        yield return new WaitForSeconds(0.2f);
        if (go != null)
        {
            Vector3 pos = m_ItemPos[go];
            TweenPosition tMove = TweenPosition.Begin(go.transform.parent.gameObject, 0.3f, pos);
            tMove.onFinished.Clear();
            tMove.onFinished.Add(new EventDelegate(InitFinish));
        }
    }



    //还原
    private void Reduction(GameObject go)
    {
        if (go == null) return;
        // The ItemTexture child is the dictionary key, while the holder itself is the object moved
        // and scaled back to 1.
        GameObject childgo = go.transform.FindChild("ItemTexture").gameObject;
        if (childgo != null)
        {
            Vector3 movePos = m_ItemPos[childgo];
            TweenPosition tMove = TweenPosition.Begin(go, 0.3f, movePos);
            TweenScale.Begin(go, 0.3f, new Vector3(1, 1, 1));

            tMove.onFinished.Clear();
            // OnMoveFinish decides whether to deal again and reopens clicks.
            tMove.onFinished.Add(new EventDelegate(OnMoveFinish));
        }
    }


    private void Update()
    {
        if (isCanRotation == true)
        {
            // Spinning goes on until SetLotteryResult clears isCanRotation, so the card keeps
            // turning past 540 degrees if the answer is slow.
            m_totalAngle += m_addAngle;
            m_TheSelectItem.transform.Rotate(0, 0, m_totalAngle);
            if (m_totalAngle >= m_rotateAngle && !isSendMessage)
            {
                OnPlayEffect();
				isSendMessage=true;
                // The request carries no data; the answer comes back through SetLotteryResult.
                Network.Messages.U2GS_RequestLottery pk = new Network.Messages.U2GS_RequestLottery();
                Network.Networker.Instance.SendMessage(pk);
            }
        }

        // Two seconds after a result the card is sent back, and clearing isSendMessage lets the
        // next spin send a new request.
        if (isHideItem == true && Time.time - m_initHideTime >= m_waitTime)
        {
            isHideItem = false;
			isSendMessage=false;
            Reduction(m_TheSelectItem);
        }
    }

    /// <summary>
    /// 初始化物品
    /// </summary>
    /// <param name="itemTran"></param>
    /// <param name="lotteryItem"></param>
    /// <param name="isReward"></param>
    private void UpdateItemGroodData(Transform itemTran, Network.Messages.LotteryItem lotteryItem,bool isReward = false)
    {
        // A null item returns before the slot is cleared; ids of 30000 or more, or unknown items,
        // leave the slot empty after its old children are removed.
        if (lotteryItem == null) return;
        for (int i = 0; i < itemTran.childCount; ++i)
            GameObject.Destroy(itemTran.GetChild(i).gameObject);

        Database.Item itemInfo = null;
        GoodGrid goodGrid = null;
        bool bIsItem = lotteryItem.m_itemId < 30000u;
        if (bIsItem)
            itemInfo = Database.Item.Get((int)lotteryItem.m_itemId);

        if (bIsItem && itemInfo != null)
            goodGrid = GoodGrid.Create(itemInfo, (int)lotteryItem.m_itemNumber);

        if (goodGrid == null) return;

        goodGrid.gameObject.name = lotteryItem.m_itemId.ToString();
        goodGrid.gameObject.SetActive(true);

        //更改物品层级
        goodGrid.transform.Find("Icon").GetComponent<UISprite>().depth = 12;
        goodGrid.transform.Find("QualityBG").GetComponent<UISprite>().depth = 11;
        Transform bg = goodGrid.transform.Find("BG");
        bg.GetComponent<UISprite>().depth = 11;

        Transform go = goodGrid.transform;
        go.parent = itemTran;
        go.localPosition = Vector3.zero;
        go.localRotation = Quaternion.identity;
        go.localScale = Vector3.one;
        goodGrid.gameObject.layer = itemTran.gameObject.layer;

        // The divine row, found by pond id and unique id, decides visibility and the flash effect.
        Database.divine divineInfo = Database.divine.GetEx((int)lotteryItem.m_pondID, (int)lotteryItem.m_onlyID);

        //增加中奖人名，仅在结果界面展示
        if (lotteryItem.m_roleID > 0 && !isReward)
        {
            //中奖人名
            GameObject copyNum = GameObject.Instantiate(goodGrid.transform.Find("Num").gameObject) as GameObject;
            copyNum.name = lotteryItem.m_roleName;
            copyNum.transform.parent = goodGrid.transform;
            copyNum.transform.localRotation = Quaternion.identity;
            copyNum.transform.localPosition = new Vector3(32, 0, 0);
            copyNum.transform.localScale = Vector3.one;
            var lableNum = copyNum.transform.GetComponent<UILabel>();
            if (lableNum != null)
            {
                lableNum.text = TextManager.GetText_S(TextDef.Lottery_IsNotRole);
            }
            goodGrid.transform.Find("Icon").GetComponent<UISprite>().color = Color.gray;
        }

        // In reward mode the grid stays visible; otherwise it shows only when Need_brodcast is
        // above zero. With no divine row it keeps the visible state set above.
        if (divineInfo != null)
        {
            //是否可见
            if (isReward)
                goodGrid.gameObject.SetActive(isReward);
            else
            {
                bool isState = divineInfo.Need_brodcast > 0 ? true : false;
                goodGrid.gameObject.SetActive(isState);
            }
            //是否特效
            if (divineInfo.Is_flash > 0)
            {
                UnityEngine.Object obj = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>(KItemEffect);
                if (obj != null)
                {
                    GameObject effect = GameObject.Instantiate(obj) as GameObject;
                    effect.name = "effect";
                    effect.transform.parent = goodGrid.transform;
                    effect.transform.localPosition = Vector3.zero;
                    effect.transform.localScale = Vector3.one;
                    effect.transform.localRotation = Quaternion.identity;
                    // Effect textures go to depth 13, above the icon at 12.
                    var list = effect.transform.GetComponentsInChildren<UITexture>(true);
                    foreach (var it in list)
                    {
                        it.depth = 13;
                    }
                }
            }
        }
    }

	void btnGetRwardHandler(GameObject go)
	{
		// A click counts only when no draw or deal is running and a money message has arrived; a
		// card whose texture already has children is ignored.
		if(!isCanReward||isInitPanel || m_LotteryMoney == null)
			return ;
		if(go.transform.childCount>0)
			return;
		
		m_TheSelectItem=go.transform.parent.gameObject;
		//特殊物品不加
		isNinePrize=m_TheSelectItem.transform.localPosition != Vector3.zero ?false:true;
		
		//保存当前预知物品层级变化
		m_ItemEffect.SetActive(false);
		// The clicked texture is drawn above the others while it spins and drops to 6 when the
		// result arrives.
		go.GetComponent<UITexture>().depth=15;
		
		isCanRotation = true;
		isCanReward = false;
		// Move and scale run over 0.5 seconds while Update spins the card.
		TweenPosition.Begin(m_TheSelectItem, 0.5f, m_targetPos);
		TweenScale.Begin(m_TheSelectItem, 0.5f, new Vector3(2, 2, 1));
	}
    private void OnMoveFinish()
    {
        // With m_divine_change at 3, the third ordinary draw deals all cards again once its card
        // is back; isInitPanel, set by InitPanel, still blocks clicks until dealing ends.
        if (m_lotteryCount >= m_divine_change || isNinePrize)
            InitPanel();

        isCanReward = true;
        isHideItem = false;
    }

    private void OnPlayEffect()
    {
        // The container is created once and rebound to whichever card is spinning; OnPreDestroy
        // stops it.
        if (m_vfxCont == null)
            m_vfxCont = new BindVFXContainer();
        m_vfxCont.Bind(m_TheSelectItem.transform);
        m_vfxCont.Play("ui/g_17", true, null, null, PelroTo.LayerUtils.UITop, 1f, 1f);
    }

    private void InitFinish()
    {
        m_initItemCount++;
        // After all nine deal tweens have finished, clicks are allowed again.
        if (m_initItemCount >= m_itemListlen)
        {
            isInitPanel = false;
        }
    }
    //所有奴隶
    private void btnAllSlaveHandler(GameObject go)
    {
        m_isServerNote = 1;
        // Moves the Sel marker from the previous tab to this one and rebuilds the list with the
        // new filter.
        if (m_selectSlave != null)
            m_selectSlave.FindChild("Sel").gameObject.SetActive(false);
        m_selectSlave = go.transform;
        m_selectSlave.FindChild("Sel").gameObject.SetActive(true);
        UpdateSlaveInfo();
    }
    //我的奴隶
    private void btnMySalveHandler(GameObject go)
    {
        m_isServerNote = 0;
        if (m_selectSlave != null)
            m_selectSlave.FindChild("Sel").gameObject.SetActive(false);
        m_selectSlave = go.transform;
        m_selectSlave.FindChild("Sel").gameObject.SetActive(true);
        UpdateSlaveInfo();
    }
    //更新奴隶信息
    private void UpdateSlaveInfo()
    {
        int index = 0;
        // Old rows are removed first; only notes whose m_isServerNote matches the tab become rows.
        for (int i = 0; i < m_SalveItemParent.transform.childCount; i++)
        {
            GameObject.Destroy(m_SalveItemParent.transform.GetChild(i).gameObject);
        }

        if (m_LotteryNote != null && m_LotteryNote.m_notes != null)
        {
            for (int i = 0; i < m_LotteryNote.m_notes.Count; i++)
            {
                if (m_LotteryNote.m_notes[i].m_isServerNote == m_isServerNote)
                {
                    GameObject prefab = ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>("UI/Panel/SlaveDrawPanel/SlaveItem");
                    GameObject go = NGUITools.AddChild(m_SalveItemParent, prefab);
                    go.SetActive(true);
                    go.transform.localScale = Vector3.one;
                    // Rows stack down from y 75 in steps of m_ItemHight: index 0 at 75, 1 at 42, 2
                    // at 9.
                    go.transform.localPosition = new Vector3(4, 75 - index * m_ItemHight, 0);
                    go.transform.Find("Value/Bg").GetComponent<UISprite>().depth = 8;
                    var lable = go.transform.Find("Value/Label").GetComponent<UILabel>();
                    string format = TextManager.GetText_S(TextDef.SlaveDraw_lottery_item);
                    ulong time = m_LotteryNote.m_notes[i].m_zbTime;
                    DateTime theTime = GameTime.GetYouWantTime(m_LotteryNote.m_notes[i].m_zbTime);
                    Database.Item info = Database.Item.Get((int)m_LotteryNote.m_notes[i].m_itemID);
                    // A note with an unknown item id keeps the prefab's label text but still takes
                    // a row.
                    if (info != null)
                    {
						lable.text = string.Format(format, GameTime.GetTimeMDHM(theTime), m_LotteryNote.m_notes[i].m_roleName, info.name, m_LotteryNote.m_notes[i].m_itemNumber);
					}
                    index++;
                }
            }
        }
    }

    public void SetLotteryNote(Network.Messages.GS2U_LotteryNote msg)
    {
        // A null message or one without notes is ignored, so the previous list stays.
        if (msg != null && msg.m_notes != null)
        {
            m_LotteryNote = msg;
            UpdateSlaveInfo();
        }
    }

    public void SetLotteryMoney(Network.Messages.GS2U_LotteryMoney msg)
    {
        // The message is stored even when null; a null one leaves the labels as they were but
        // blocks card clicks.
        m_LotteryMoney = msg;

        if (m_LotteryMoney == null) return;
        string format = "{0}{1}{2}";
        // Labels show the gold pool, the diamond pool and a tip built from m_divine_thenine.
        m_txtProgressive_0.text = Locale.TextManager.GetText_S(Locale.TextDef.divine_curGold) + m_LotteryMoney.m_pondGold + Locale.TextManager.GetText_S(Locale.TextDef.role_gold);
        m_txtProgressive_1.text = Locale.TextManager.GetText_S(Locale.TextDef.divine_curDimond) + m_LotteryMoney.m_pondDiamond + Locale.TextManager.GetText_S(Locale.TextDef.role_diamond);
        m_txtProgressive_2.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.divine_tips), m_divine_thenine);
    }

    public void SetDestinyStar(Network.Messages.GS2U_DestinyStar msg)
    {
        if (msg != null && msg.m_stars != null)
        {
            // Fills reward slots in order up to the shorter of the two lists; extra stars or slots
            // are left as they were.
            for (int i = 0; i < msg.m_stars.Count && i < m_rewardItemList.Count; i++)
            {
                UpdateItemGroodData(m_rewardItemList[i].transform, msg.m_stars[i], true);
            }
        }
    }

    public void SetLotteryResult(Network.Messages.GS2U_LotteryResult msg)
    {
        m_LotteryResult = msg;
        // A draw counts toward m_divine_change only when the holder is away from local zero, so
        // the special card never counts.
        if (m_TheSelectItem.transform.localPosition != Vector3.zero)
        {
            m_lotteryCount++;
        }
        //累积占卜次数
        UpdateLottery_MainProcess();

        isCanRotation = false;
        m_totalAngle = 0;
        // Stops the spin and clears the accumulated rotation before the front is shown.
        m_TheSelectItem.transform.localRotation = Quaternion.identity;
        
        Transform texture = m_TheSelectItem.transform.Find("ItemTexture");
        string path = !isNinePrize ? m_divine_positive : m_divine_positive2;

        texture.GetComponent<UITexture>().depth = 6;
        LoadTexture(path, texture.GetComponent<UITexture>());

        // Starts the two-second wait that Update checks before sending the card back.
        m_initHideTime = UnityEngine.Time.time;
        isHideItem = true;
    }

    /// <summary>
    /// 更新进度
    /// </summary>
    private void UpdateLottery_MainProcess()
    {
        m_txtLotteryMainProcess.text = string.Format(m_strLotteryMainProcess, m_Lottery_MainProcess);
        // Mask alpha falls as the count rises: with m_divine_thenine at 9 and a count of 3 it is 1
        // - 3/9, about 0.67; a count of 0 gives 1.
        m_ItemMask.alpha = m_Lottery_MainProcess != 0 ? 1 - (float)m_Lottery_MainProcess / (float)m_divine_thenine : 1;
        // Below the target the mask is shown and the effect hidden; at or above it, for example 9
        // of 9, the mask is hidden and the effect shown.
        bool isSpeical = m_Lottery_MainProcess < m_divine_thenine ? true : false;
        m_ItemMask.transform.parent.gameObject.SetActive(isSpeical);
        m_ItemEffect.SetActive(!isSpeical);
    }

    #region 事件

    void btnCloseThisHandler(GameObject go)
    {
        Common.UIManager.Instance.CloseScene(this);
    }
    #endregion
    protected override void OnPreDestroy()
    {
        m_LotteryResult = null;

        // Stops any effect still playing on a card when the panel is torn down.
        if (m_vfxCont != null)
        {
            m_vfxCont.StopAll();
            m_vfxCont = null;
        }
    }
}
