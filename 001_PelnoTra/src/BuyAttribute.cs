/*
 * Shows a timed panel in the king war world that lists up to four purchasable cost entries and
 * offers either a buy or a revive action. Open picks the concrete panel type, sets the death flag
 * and then calls SetMode, which runs InitPanel. InitPanel chooses the entry list from the local
 * player's camp, and SetItemList fills the slots that Awake cached. Toggling slots recomputes the
 * diamond total. Buying, reviving or the countdown reaching zero sends one purchase request per
 * checked slot and then closes the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;
using Network.Messages;
using Database;
using Common;
using Goods;

public class BuyAttribute : UIScene 
{	
	/// <summary>
	/// Whole seconds left before the automatic revive; CountDown recomputes it every frame.
	/// </summary>
	protected int m_curCount;
  	/// <summary>
  	/// Deadline in whole seconds of unscaled time, so a changed Time.timeScale neither stalls nor
  	/// speeds the countdown.
  	/// </summary>
  	protected int m_endTime;
  	
	protected bool isBattleMode = false;

	// 倒计时UI
  	protected UILabel m_normalCountDown;
 	protected UILabel m_battleCountDown;
 	protected UILabel m_activeCountDown;

	protected GameObject m_sureButton;
	// 普通模式Panel
  	protected GameObject m_normalMode;
	// 战斗状态Panel
  	protected GameObject m_battleMode;

	protected GameObject m_tipsRoot;
	
	protected GameObject m_Item_0;
	protected GameObject m_Item_1;
	protected GameObject m_Item_2;
	protected GameObject m_Item_3;
	protected GameObject m_BtnBuy;
	protected GameObject m_BtnOut;
	protected UILabel m_textDiamod;
	protected UILabel m_text2;
	
	/// <summary>
	/// Slots in the order Item_0 to Item_3, filled in Awake; SetItemList indexes this list by table
	/// position, so a table must hold at most four entries.
	/// </summary>
	protected List<GameObject> m_itemList = new List<GameObject>();
    /// <summary>
    /// Maps each slot to the cost id it last displayed; ClearPanel hides slots but leaves these
    /// entries in place.
    /// </summary>
    protected Dictionary<GameObject, int> m_CostList = new Dictionary<GameObject,int>();
    
    protected int m_price = 20;
    
    protected bool m_acttckType = false;
    
    protected bool m_isDie;

    
    /// <summary>
    /// A nonzero EscortType opens an EscortBuyPanel on the same prefab; the assignment to a
    /// BuyAttribute variable requires that type to derive from this class.
    /// </summary>
    public static BuyAttribute Open(bool isDie = false, ushort EscortType = 0)
    {
		BuyAttribute instance;
		if(EscortType == 0)
        {
			instance = UIManager.Instance.FindUISceneByType<BuyAttribute>();
			if (instance == null)
			{
				instance = UIManager.Instance.OpenScene<BuyAttribute>("UI/Panel/KingWarWorld/BuyAttributePanel", false, true, true);
			}
			else
			{
				instance.gameObject.SetActive(true);
			}	
		}
        else
        {
			instance = UIManager.Instance.FindUISceneByType<EscortBuyPanel>();
			if (instance == null)
			{
				instance = UIManager.Instance.OpenScene<EscortBuyPanel>("UI/Panel/KingWarWorld/BuyAttributePanel", false, true, true);
			}
			else
			{
				instance.gameObject.SetActive(true);
			}	
		}
		instance.gameObject.SetActive(true);
		// The flag is set before SetMode because InitPanel reads it to choose between the revive
		// and buy buttons.
		instance.m_isDie = isDie;
		instance.SetMode();
        return instance;
    }

	// Update is called once per frame
    void Update () 
    {
 		CountDown();  
	}	
		
    #region SetInfo
    /// <summary>
    /// Waits 10 seconds by default; in a guild PVP map a positive GuildPVPLogic.deadWaitTime
    /// replaces it, so 15 gives 15 and 0 keeps 10.
    /// </summary>
    private void SetTime()
    {
        int endTime = 10;
        var setup = Mapsetting.Get(WorldState.activeScene.mapId);
        if (MapUtil.MapIsGuildPVP(setup))
        {
            int resurrTime = GuildPVPLogic.deadWaitTime;
            if (resurrTime > 0)
            {
                endTime = resurrTime;
            }
        }

        SetEndTime(endTime);
    }
          
    /// <summary>
    /// Truncates the current time before adding, e.g. unscaledTime 123.7 with 10 added gives a
    /// deadline of 133.
    /// </summary>
    private void SetEndTime(int addEndTime)
    { 
        m_endTime = (int)Time.unscaledTime;
        m_endTime += addEndTime;
    }  
    
    private void CountDown()
    {
    	// With a deadline of 133 and time 130.2 this gives 3; once the value reaches 0 the revive
    	// path runs, which also sends the checked purchases.
    	m_curCount = m_endTime - (int)Time.unscaledTime;
    	
    	if ( m_curCount<=0 )
        {
    		m_curCount = 0;
            OnClickRevival(m_sureButton);
    	}
        if (m_normalCountDown != null)
        {
            m_normalCountDown.text = m_curCount.ToString();
        }             	
    }
    
    #endregion
    
    /// <summary>
    /// Does nothing without an active scene; for a camp other than 2 or 3 no list is loaded, so the
    /// slots keep their previous state.
    /// </summary>
    protected virtual void InitPanel()
    {
	    var scene = WorldState.activeScene;
		if( scene != null )
		{
			var player = scene.GetLocalPlayer();
			int camp = player.props.GetBaseProp<int>(RolebaseAttribute.Camp);  

			//战斗死亡界面
			if(m_isDie)
			{
				 m_sureButton.SetActive(true);
				 m_BtnBuy.SetActive(false);
			}
			else
			{
				 m_sureButton.SetActive(false);
				 m_BtnBuy.SetActive(true);
			}
			

			if(camp == 2)
			{
				//防守方
				SetItemList("fightall_defender");
			}
			else if(camp == 3)
			{
				//进攻方
				SetItemList("fightall_attacker");
			}
		}
    }
    
    /// <summary>
    /// Unchecks every toggle so that SendNeedBuyCostId cannot send a pick from a previously shown
    /// list.
    /// </summary>
    private void ClearPanel()
    {
    	for(int i = 0; i < m_itemList.Count; i++)
		{
			UIToggle select = m_itemList[i].transform.Find ("Switch").GetComponent<UIToggle> ();
			select.value = false;
			m_itemList[i].SetActive(false);
		}
    }
    
    public void SetItemList(string type, int globalindex = 0)
    {
    	ClearPanel();
    	GlobalSetup setup = GlobalSetup.Get (type);
    	if(setup != null)
    	{
 			if(setup.setpara != null)
			{
				DataTable table;
				// A globalindex of 0 reads element 1 of setpara; any other value reads element 0.
				if(globalindex == 0)
				{
					table = setup.setpara.GetValue(1).ToTable();
				}
				else
				{
					table = setup.setpara.GetValue(0).ToTable();
				}
				
				for(int i = 0; i < table.GetArrayCount(); i++)
				{
					int costId = table.GetValue(i).ToInteger();
					// An id with no Cost record leaves its slot hidden but still uses up its
					// index, so slot i always matches table position i.
					Cost cost = Cost.Get(costId);
					if(cost != null)
					{
						m_itemList[i].SetActive(true);
						m_CostList[m_itemList[i]] = cost.id;

						m_itemList[i].SetActive(true);

						Transform grid = m_itemList[i].transform.Find ("Detail");
						UILabel countDown = m_itemList[i].transform.Find ("text").GetComponent<UILabel>();
						Item item = null;
						GoodGrid mItemGrid = null;
						// Item records are looked up only for item ids below 30000.
						if (cost.itemid < 30000)
						{
							item = Item.Get(cost.itemid);
						}
						if (cost.itemid < 30000 && item != null)
						{
							mItemGrid = GoodGrid.Create(item, 1);
						}

						mItemGrid.name = cost.itemid.ToString();
						var sp = mItemGrid.transform.Find("Icon").GetComponent<UISprite>();
						// The icon is drawn at depth 3 above the background at depth 2, and the
						// background's click handler is removed.
						sp.depth = 3;
						var bg = mItemGrid.transform.Find("BG");
						var bgSp = bg.GetComponent<UISprite>();
						bgSp.depth = 2;
						bg.GetComponent<UIEventListener>().onClick = null;
						
						countDown.text = item.txt;
						mItemGrid.transform.parent = grid;
						// The local transform is reset under the Detail node, and the layer is
						// copied so the grid renders with the slot.
						mItemGrid.transform.localPosition = Vector3.zero;
						mItemGrid.transform.localRotation = Quaternion.identity;
						mItemGrid.transform.localScale = Vector3.one;
						mItemGrid.gameObject.layer = grid.gameObject.layer;
					}
				}
			}
    	}
    }
    
    public void SetMode()
    {
        m_normalMode.SetActive(true);
        InitPanel();
    }
    
    void Awake()
    {
        // The countdown deadline is fixed here when the panel wakes.
        SetTime();
        
        m_normalMode = this.transform.Find("Anchor/Offset/NormalMode").gameObject;
        m_battleMode = this.transform.Find("Anchor/Offset/BattleMode").gameObject;
        
        // 设置初始Mode
        m_battleMode.SetActive(false);
        
        // 倒计时，复活按钮，离开按钮
        m_normalCountDown = this.transform.Find("Anchor/Offset/NormalMode/CountDown").GetComponent<UILabel>();
        m_battleCountDown = this.transform.Find("Anchor/Offset/BattleMode/CountDown").GetComponent<UILabel>();
        m_sureButton = this.transform.Find("Anchor/Offset/NormalMode/SureButton").gameObject;
		m_tipsRoot = this.transform.Find("Anchor/Offset/NormalMode/Tips").gameObject;
        
		this.m_Item_0 = m_tipsRoot.transform.Find ("Item_0").gameObject;
		// Each slot's Switch toggle recomputes the diamond total when clicked.
		UIEventListener.Get(this.m_Item_0.transform.Find("Switch").gameObject).onClick = btnSelectBuyItemHandler;
		this.m_textDiamod = this.transform.Find ("Anchor/Offset/NormalMode/textDiamod").GetComponent<UILabel>();
		this.m_text2 = this.transform.Find ("Anchor/Offset/NormalMode/text2").GetComponent<UILabel>();
		this.m_text2.gameObject.SetActive(false);
		
		this.m_Item_0.SetActive (false);
		
		this.m_Item_1 = m_tipsRoot.transform.Find ("Item_1").gameObject;	
		UIEventListener.Get(this.m_Item_1.transform.Find("Switch").gameObject).onClick = btnSelectBuyItemHandler;
		this.m_Item_1.SetActive (false);
		
		this.m_Item_2 = m_tipsRoot.transform.Find ("Item_2").gameObject;	
		UIEventListener.Get(this.m_Item_2.transform.Find("Switch").gameObject).onClick = btnSelectBuyItemHandler;
		this.m_Item_2.SetActive (false);
		
		this.m_Item_3 = m_tipsRoot.transform.Find ("Item_3").gameObject;	
		UIEventListener.Get(this.m_Item_3.transform.Find("Switch").gameObject).onClick = btnSelectBuyItemHandler;
		this.m_Item_3.SetActive (false);
		
		this.m_BtnBuy = this.transform.Find ("Anchor/Offset/NormalMode/BtnBuy").gameObject;	
		this.m_BtnBuy.SetActive(false);
		this.m_BtnOut = this.transform.Find ("Anchor/Offset/NormalMode/BtnOut").gameObject;	
		this.m_BtnOut.SetActive(false);
		
		this.m_itemList.Add(this.m_Item_0);
		this.m_itemList.Add(this.m_Item_1);
		this.m_itemList.Add(this.m_Item_2);
		this.m_itemList.Add(this.m_Item_3);
		
		this.m_textDiamod.text = "0";
		
	    UIEventListener.Get(m_BtnBuy).onClick += btnBtnBuyHandler;
	    // The revive button and the leave button both go through OnClickRevival.
	    UIEventListener.Get(m_sureButton).onClick += OnClickRevival;
	    UIEventListener.Get(m_BtnOut).onClick += OnClickRevival;
    }
    
	/// <summary>
	/// Rebuilds the total from every checked slot, so click order does not matter; for example,
	/// checked costs of 20 and 30 diamonds show 50. It only warns when free bag space is below the
	/// checked count and leaves the toggles checked.
	/// </summary>
	private void btnSelectBuyItemHandler(GameObject go)	    
	{
	    int basevalue = 0;
	    int count = 0;
		for (int i = 0; i < m_itemList.Count; i++)
		{
			UIToggle select = m_itemList[i].transform.Find ("Switch").GetComponent<UIToggle> ();
			if(select.value == true)
			{
				int id = m_CostList[m_itemList[i]];
				Cost item = Cost.Get(id);
				if(item != null)
				{
					basevalue += item.diamond;
					count++;

					if (BackpackInfoManager.Instance.GetBackpackLaveNumByType(ContainerType.Item_Location_Bag) < count)
					{
					    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt,
					        Locale.TextManager.GetText_S(Locale.TextDef.ErrorEmptyBackpack), null, null, 0, MsgPriority.Low, true);
					}

				}
			}
		}

	    m_textDiamod.text = basevalue.ToString();
	}
	    		
	private void btnBtnBuyHandler(GameObject go)	    
	{	
		SendNeedBuyCostId();
		Close();
	}

    /// <summary>
    /// Sends the revive request and flushes it, then sends the purchases, then closes both panel
    /// types.
    /// </summary>
    private void OnClickRevival(GameObject go)
    {
        U2GS_RequestRevive rev = new U2GS_RequestRevive();
        Networker.Instance.SendMessage(rev);
        Networker.Instance.Reflush();
		
		SendNeedBuyCostId();		
		Close();
    }

	/// <summary>
	/// Sends one request with quantity 1 per checked slot and stops at the first slot beyond the
	/// free bag space. For example, with 1 free space and 3 checked slots, the first request is
	/// sent and the second shows the warning.
	/// </summary>
	public void SendNeedBuyCostId()	    
	{	
	    int count = 0;
		for (int i = 0; i < m_itemList.Count; i++)
		{
			UIToggle select = m_itemList[i].transform.Find ("Switch").GetComponent<UIToggle> ();
			if(select != null && select.value == true)
			{
                count++;


                if (BackpackInfoManager.Instance.GetBackpackLaveNumByType(ContainerType.Item_Location_Bag) < count)
                {
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt,
                        Locale.TextManager.GetText_S(Locale.TextDef.ErrorEmptyBackpack), null, null, 0, MsgPriority.Low, true);
                    break;
                }

                int costID = m_CostList[m_itemList[i]];

                U2GS_Buy4System nuui = new U2GS_Buy4System();
                nuui.m_costID = (uint) costID;
                nuui.m_number = 1;
                Networker.Instance.SendMessage(nuui);
			}
		}
	}

	/// <summary>
	/// Static, so it closes whichever of the two panel types is open, or both if both are open.
	/// </summary>
	public static void Close()
	{
		BuyAttribute ba= UIManager.Instance.FindUISceneByType<BuyAttribute>();
		if (ba != null) 
		{
			UIManager.Instance.CloseScene(ba);
		}
		
		ba= UIManager.Instance.FindUISceneByType<EscortBuyPanel>();
		if (ba != null) 
		{
			UIManager.Instance.CloseScene(ba);
		}
		
	}

	#region Override
    /// <summary>
    /// Releases the slot lists when the scene is destroyed.
    /// </summary>
    protected override void OnPreDestroy()
    {
		m_itemList.Clear();
		m_itemList = null;

		m_CostList.Clear();
		m_CostList = null;	
    }
    #endregion
}
