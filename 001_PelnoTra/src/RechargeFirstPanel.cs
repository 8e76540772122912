/*
 * Shows a first-recharge reward page: a reward grid, a preview of the player's character wearing
 * equipment chosen by career, a pet preview, a countdown label and either a Buy or a Get All
 * button. Awake wires the buttons and drag areas, opens the 3D camera and starts SetupUI on the
 * parent activity panel. SetupUI waits for the scene and local player, fills the grid, collects
 * equipment IDs and then builds both models. CanGetSomeReward and SetButtonGet share m_total,
 * m_needDiamond and m_7dayLevel, which the Get All request sends. OnPreDestroy closes the camera
 * and destroys both models.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class RechargeFirstPanel : UIScene
{
    private PelnoTra.RoleSkinUI m_roleSkinUi;

    private Transform m_loadModel;
    private Transform m_previewModel;

    /// <summary>
    /// Local position of the role preview container; OnRoleModelLoaded also sets its scale to 360
    /// and its Y rotation to 170 degrees.
    /// </summary>
    private Vector3 m_modelPos = new Vector3(-300f, -400f, 4000f);
    private PetSkinUI m_petSkinUi;
    private Transform m_previewPetModel;

    UILabel m_txtDescription;
	Transform m_Buy;
	
	UILabel					m_time;
	/// <summary>
	/// Seconds since the countdown label was last refreshed; Update resets it to zero every second.
	/// </summary>
	float					m_timer;

	/// <summary>
	/// Equipment IDs from RechargeFirstAD rewards that match the player's career and have
	/// showequipment set to 1. OnRoleModelLoaded reads indexes 0 to 2, so at least three must be
	/// collected.
	/// </summary>
	List<int> m_EquipId = new List<int>();
	Career m_career;
	/// <summary>
	/// Highest eligible RechargeFirst id found by CanGetSomeReward; the Get All request sends it as
	/// its grade, and only when it is above zero.
	/// </summary>
	int m_7dayLevel;
	/// <summary>
	/// Last total read by CanGetSomeReward, and the diamond cost of the config row it checked;
	/// SetButtonGet compares the two.
	/// </summary>
	uint m_total;
	int m_needDiamond;
   
    private PelnoTra.RolePropertyComponent localPlayerProps
    {
        get
        {
            return PelnoTra.LPersistentData.props;
        }
    }
   
    void Awake()
    {
        m_txtDescription = transform.Find("txtDescription").GetComponent<UILabel>();
        m_txtDescription.text = Locale.TextManager.GetText_S((Locale.TextDef)18668);
        m_Buy = transform.Find("Buy");
		m_previewModel = transform.Find("Preview/Model");
		m_previewPetModel = transform.Find("PreviewPet/Model");

		// The Get All button is optional, so its handler is wired and its state set only when the
		// child exists.
		Transform tmpGet = transform.FindChild ("GetAll");
		if(tmpGet)
		{
			UIEventListener.Get(tmpGet.gameObject).onClick = OnClickGetAll;
			RefreshButtonGetAll();
		}

		tmpGet = transform.FindChild ("Time");
		m_time = tmpGet == null ? null : tmpGet.GetComponent<UILabel>();
		
		UIEventListener.Get(m_Buy.gameObject).onClick = btnRechargeHandler;
		UIEventListener.Get(transform.Find("Preview/Drag").gameObject).onDrag = OnDragRole;
		UIEventListener.Get(transform.Find("PreviewPet/Drag").gameObject).onDrag = OnDragPet;
		
		// OnPreDestroy force-closes this camera again.
		Singleton<Common.UIManager>.Instance.OpenCamera(Common.CameraType.ThreeD);
		
		Transform tran = transform.FindChild("Preview/RolePos");
		// The coroutine runs on the activity panel's MonoBehaviour, not on this page.
		RechargeActivityPanel.panel.StartCoroutine(SetupUI());
	}
	
	void Start()
	{
		base.Start();
		// The callback finds the page again through the activity panel instead of using this
		// instance, since the load may finish after the page is gone. With no page, the texture is
		// unloaded at once; otherwise it goes into m_dynaUsedTextures, even when the UITexture
		// lookup failed.
		TextureLoader.AsyncLoadTexture("Textures/Image_npc/NpcShow_23", retObject =>
		                               {
			RechargeActivityPanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<RechargeActivityPanel>();
			RechargeFirstPanel page = panel != null ? panel.GetRechargeFirstPage() : null;
			Texture2D tex = retObject as Texture2D;
			if (page != null)
			{
				UITexture uiTexture = page.transform.FindChild("Texture").GetComponent<UITexture>();
				if (uiTexture != null && tex != null)
				{
					uiTexture.mainTexture = tex;
				}
				
				m_dynaUsedTextures.Add(tex);
			}
            else
                TextureLoader.UnloadTexture(ref tex);
            
		});
		
		TextureLoader.AsyncLoadTexture("Textures/UI/QianDao_bak", retObject =>
		                               {
			RechargeActivityPanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<RechargeActivityPanel>();
			RechargeFirstPanel page = panel != null ? panel.GetRechargeFirstPage() : null;
			Texture2D tex = retObject as Texture2D;
			
			if (page != null)
			{
				UITexture background = page.transform.FindChild("BG_1").GetComponent<UITexture>();
				if (background != null && tex != null)
				{
					background.mainTexture = tex;
				}
				
				m_dynaUsedTextures.Add(tex);
			}
            else
                TextureLoader.UnloadTexture(ref tex);
		});
	}

	void OnClickGetAll(GameObject go)
	{
		// The Get All button is hidden before the request is checked, so it stays hidden even when
		// m_7dayLevel is zero and nothing is sent.
		SetButtonGet (false);
		Network.Messages.U2GS_RechargeGettingEvent msg = new Network.Messages.U2GS_RechargeGettingEvent ();
		msg.m_type = 1;
		if (m_7dayLevel > 0) 
		{
			msg.m_grade = (uint)m_7dayLevel;
            Network.Networker.Instance.SendMessage (msg);
		}
	}

	public void RefreshButtonGetAll()
	{
		bool canGetReward = CanGetSomeReward ();
		SetButtonGet (canGetReward);
	}

	private bool CanGetSomeReward()
	{
		bool canget = false;

		uint total = 0;
		uint curday = 0;
		m_7dayLevel = 0;
		// Missing keys leave total and curday at zero, so no row with a positive diamond cost
		// qualifies.
		Singleton<GameSettingData>.Instance.TryGetServerDataFromDict(25008, out total);
		Singleton<GameSettingData>.Instance.TryGetServerDataFromDict(25009, out curday);
		// The claimed level is the high 16 bits of curday: for curday 0x00030005, dayLevel is 3.
		int dayLevel = (int)(curday >> 16) & 0xffff;
		
		m_total = total;
		List<int> ids = Database.RechargeFirst.GetKeys (false);
		bool findOut = false;
		// findOut becomes true at the end of the first pass, so only the first key is checked.
		// That row qualifies when its id is above the claimed level and its diamond cost is at
		// most the total, e.g. id 1, cost 60, total 100, dayLevel 0.
		for (int i = 0; i < ids.Count; ++i) 
		{
			if(findOut)
			{
				break;
			}
			Database.RechargeFirst config = Database.RechargeFirst.Get(ids[i]);
			m_needDiamond = config.diamond;
			canget = (config.id > dayLevel && config.diamond <= total);

			if(canget)
			{
				if(m_7dayLevel < config.id)
				{
					m_7dayLevel = config.id;
				}
			}

			findOut = true;
		}
		return canget;
	}

	void SetButtonGet(bool enable)
	{
		Transform tran = transform.FindChild ("GetAll");
		// When nothing can be claimed but the total already reaches the cost, the reward was
		// taken. Buy then shows its claimed child, loses its collider and turns gray.
		if(!enable
		   && m_total >= m_needDiamond)
		{
			m_Buy.FindChild ("Geted").gameObject.SetActive(true);
			m_Buy.FindChild ("Text").gameObject.SetActive(false);
			BoxCollider coll = m_Buy.GetComponent<BoxCollider> ();
			if(coll)
			{
				coll.enabled = enable;
			}
			
			UISprite spr = m_Buy.GetComponent<UISprite>();
			if(spr)
			{
				spr.color = Color.gray;
			}
		}
		
		// Exactly one of Buy and Get All is visible: Get All while a reward can be claimed, Buy
		// otherwise.
		m_Buy.gameObject.SetActive (!enable);
		tran.gameObject.SetActive (enable);
	}
	
	void Update()
	{
		m_timer += Time.deltaTime;
		if(m_timer >= 1f)
		{
			m_timer = 0f;
			if(m_time)
			{
				// The label shows the activity panel's remainSec value.
				m_time.text = RechargeActivityPanel.remainSec;
			}
		}

		// The role model is hidden when created and shown once m_roleSkinUi.Update() returns true.
		// This block then runs every frame, restarting the looping idle clip whenever it stops.
		if(m_roleSkinUi != null && m_roleSkinUi.Update() && m_roleSkinUi.root != null)
		{
			m_roleSkinUi.UpdateAnimation();
			m_roleSkinUi.root.gameObject.SetActive(true);
			
			Animation ani = m_roleSkinUi.root.GetComponent<Animation>();
			if(ani != null && !ani.IsPlaying("idle"))
			{
				ani.Play ("idle");
				ani.animation["idle"].wrapMode = WrapMode.Loop;
			}
		}
	}

	private IEnumerator SetupUI()
	{
		PelnoTra.Scene worldscene = WorldState.activeScene;
		// Polls once a second for the active scene, then every two seconds for the local player,
		// before building anything.
		while(worldscene == null)
		{
			yield return new WaitForSeconds(1f);
			worldscene = WorldState.activeScene;
		}
		
		PelnoTra.LocalPlayer pProp = worldscene.GetLocalPlayer();
		while(pProp == null)
		{
			yield return new WaitForSeconds(2f);
			pProp = worldscene.GetLocalPlayer();
		}
		int carrer = (int)pProp.GetProp_Career ();
		
		int idx = 0;
		// The reward grid always shows the rewards of RechargeFirst row 1.
		Database.RechargeFirst config = Database.RechargeFirst.Get (1);
		
		Database.RechargeFirst.Reward[] rewards = config.reward;
		Transform tran = transform.FindChild("Reward/List/Grid");
		if(tran && rewards != null)
		{
			for(int j = 0; j < rewards.Length; ++j)
			{
				Database.Item item = null;
				Database.Equipment equip = null;
				// IDs below 30000 are looked up as items, all others as equipment.
				bool isItem = rewards[j].id < 30000;
				
				if(isItem)
				{
					item = Database.Item.Get(rewards[j].id);
				}
				else
				{
					equip = Database.Equipment.Get(rewards[j].id);
				}
				
				GoodGrid cbg = null;
				// Existing grid children are reused by index and only updated. New cells get a
				// click handler that parses the cell's name as an id for the tips panel, which is
				// why every cell is named after its reward id.
				if(tran.childCount > idx)
				{
					cbg = tran.GetChild(idx).GetComponent<GoodGrid>();
					if(isItem)
					{
						cbg.Set(item, rewards[j].param);
					}
					else
					{
						cbg.Set(equip, rewards[j].param);
					}
					cbg.gameObject.name = rewards[j].id.ToString();
				}
				else
				{
					if(isItem)
					{
						cbg = GoodGrid.Create(item, rewards[j].param);
					}
					else
					{
						cbg = GoodGrid.Create(equip, rewards[j].param);
					}
					
					cbg.OnClick = delegate(GameObject _go)
					{
						if(_go != null)
						{
							int id = -1;
							if(int.TryParse(_go.name, out id))
							{
								Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(id, _go, true);
							}
						}
					};
					cbg.gameObject.name = rewards[j].id.ToString();
					Transform trans = cbg.transform;
					trans.parent = tran.transform;
					trans.localPosition = Vector3.zero;
					trans.localRotation = Quaternion.identity;
					trans.localScale = Vector3.one;
					cbg.gameObject.layer = tran.gameObject.layer;
				}
				
				cbg.SetEffect(rewards[j].effect ? "UI/Skin/ItemEffect" : string.Empty);
				
				idx ++;
				// After each cell the coroutine waits a frame, then repositions the grid and
				// resets the parent scroll view.
				yield return new WaitForEndOfFrame();
				
				UIGrid grid = tran.GetComponent<UIGrid>();
				UIScrollView scroll = tran.parent.GetComponent<UIScrollView>();
				
				if(grid)
				{
					grid.repositionNow = true;
				}
				if(scroll)
				{
					scroll.ResetPosition();
				}
			}
		}
		List<int> ids = Database.RechargeFirstAD.GetKeys (false);
		for(int i = 0; i < ids.Count; ++i)
		{
			Database.RechargeFirstAD adConfig = Database.RechargeFirstAD.Get(ids[i]);
			
			Database.RechargeFirstAD.Reward[] rewardsAd = adConfig.reward;
			Database.RechargeFirstAD.Reward rewardAd = null;
			// Takes the first reward whose carrer equals the player's career or is 0; rows with no
			// match are skipped.
			for(int j = 0; rewardsAd != null && j < rewardsAd.Length; ++j)
			{
				if(rewardsAd[j].carrer == carrer
				   || rewardsAd[j].carrer == 0)
				{
					rewardAd = rewardsAd[j];
					break;
				}
			}
			if(rewardAd == null)
			{
				continue;
			}
			
			if(rewardAd.carrer != 0 && rewardAd.carrer != carrer)
			{
				continue;
			}
			if(adConfig.showequipment == 1)
			{
				m_EquipId.Add(rewardAd.id);
			}
		}
		
		// The role model is built only after m_EquipId is filled, because its constructor reads
		// the collected IDs.
		OnRoleModelLoaded();
		OnPetModeLoaded();
	}

	void btnRechargeHandler( GameObject go )
	{
		RechargePanel.Open();
	}

	void OnDragPet(GameObject go, Vector2 m)
	{
		if(m_petSkinUi != null && m_petSkinUi.root != null )
		{
			// Dragging spins the model about its Y axis by the horizontal drag amount with the
			// sign flipped: a drag of +10 turns it -10 degrees.
			m_petSkinUi.root.transform.Rotate(0,-m.x , 0);
		}
	}
	
	void OnDragRole(GameObject go, Vector2 m)
	{
		if(m_roleSkinUi != null && m_roleSkinUi.root != null )
		{
			m_roleSkinUi.root.transform.Rotate(0,-m.x , 0);
		}
	}

	void UpdateReward()
	{
	}

	void OnRoleModelLoaded()
    {
        PelnoTra.RolePropertyComponent props = localPlayerProps;

        if (props == null)
            return;

        int[] equ_ids = new int[3];
        m_career = (Career)props.GetBaseProp<System.Int32>(RolebaseAttribute.Career);
        Dictionary<byte, Goods.GoodsInfoBase> dictByIndex = Singleton<Goods.BackpackInfoManager>.Instance.GetBackpackInfoByType(Goods.ContainerType.Item_Location_Dress).m_goodsOfIndex;

        if (dictByIndex != null)
        {
            for (byte i = 0; i <= 2; ++i)
            {
                Goods.GoodsInfoBase goodInfo = Singleton<Goods.BackpackInfoManager>.Instance.GetGoodsByIndex(Goods.ContainerType.Item_Location_Dress,i);
                if (goodInfo != null)
                    equ_ids[i] = (int)goodInfo.m_id;
            }
        }
        // The collected IDs are passed in reverse order, index 2 first. The root is parented to
        // the preview container, reset and hidden until Update finds the model ready.
        m_roleSkinUi = new PelnoTra.RoleSkinUI(m_career,m_EquipId[2],m_EquipId[1],m_EquipId[0]);
        m_roleSkinUi.SetWingModelId(PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.EquipWingModelID));
        m_roleSkinUi.SetEnhanceLevel(props.minEnhanceLevel);
		
		m_previewModel.localScale = 360f * Vector3.one;
        m_previewModel.localPosition = m_modelPos;
		m_previewModel.localRotation = Quaternion.Euler(0,170f,0);
        
		if (m_roleSkinUi.root != null)
		{
			m_roleSkinUi.root.parent = m_previewModel;
		    Common.UnityUtils.Reset(m_roleSkinUi.root);
		    m_roleSkinUi.root.gameObject.SetActive(false);
		}
    }


	void OnPetModeLoaded()
	{
		// The first value of the first_buy_pet setting is the pet id; 0 means no pet preview.
		Database.GlobalSetup config = Database.GlobalSetup.Get ("first_buy_pet");
        if (config != null)
        {
            int configpetId = config.setpara.Get<int>(0);
            if (configpetId != 0)
            {
                m_petSkinUi = new PetSkinUI(configpetId);

                if (m_petSkinUi != null && m_petSkinUi.root != null)
                {
                    m_previewPetModel.localScale = 360f * Vector3.one;
                    m_previewPetModel.localRotation = Quaternion.Euler(0, 170f, 0);
                    // The pet container uses a different position from the role container (-60,
                    // -800, 6000) with the same scale and rotation.
                    m_previewPetModel.localPosition = new Vector3(-60f, -800f, 6000f);
                    m_petSkinUi.root.parent = m_previewPetModel;

                    Common.UnityUtils.Reset(m_petSkinUi.root);
                    m_petSkinUi.Play("idle", WrapMode.Loop, true, 0.1F);

                }
                m_petSkinUi.SetEnhanceLevel(PelnoTra.LPersistentData.props.minEnhanceLevel);
            }
        }
	}

    protected override void OnPreDestroy()
    {
        if (Singleton<Common.UIManager>.Instance != null)
        {
            // Closes the 3D camera opened in Awake, then destroys whichever of the two preview
            // models exists.
            Singleton<Common.UIManager>.Instance.ForceCloseCamera(Common.CameraType.ThreeD);
        }
        
        if (m_petSkinUi != null)
            m_petSkinUi.Destroy();
        if (m_roleSkinUi != null)
            m_roleSkinUi.Destroy();
    }
}
