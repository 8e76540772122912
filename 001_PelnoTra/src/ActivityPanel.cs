/*
 * Builds the main UI's strip of menu buttons from the MainMenu config table and keeps their
 * visibility, layout and highlights in step with game state. Each matching entry gets a clone of a
 * template. Entries with effect 20 or 21 go into a lower group laid out in rows of nine, and
 * entries with effect 2 go into a top row that shows only on COUNTRY maps. Awake caches child
 * objects, builds the buttons, subscribes to Game.Sig signals and then calls ResetUIVisible, which
 * sets each button's visibility, then the map-dependent widgets, then the layout. Glow effects,
 * prompt markers and the recharge highlight all find their button through the cached lookup
 * GetObjByType. Destroy removes the same signal handlers that Awake adds.
 */
using System.Collections.Generic;
using UnityEngine;
using Db = Database;

public class ActivityPanel : UIScene 
{
	/// <summary>
	/// Depth limit passed to AddBtnVfx for every button glow effect created in this class.
	/// </summary>
	private const int SkillEffectDepth = 12;

	Transform				offsettrans;					//偏移量
	
	GameObject				m_miniMap;						//小地图
	
	Transform				m_upDownBtn;					//上下隐藏按钮

	GameObject				m_btnLeaveCopyMap;				//离开副本按钮

	GameObject				m_faceBookBtn;					//分享按钮

	GameObject				m_bossBattle;					//副本伤害排名按钮

	GameObject				m_KingWarWorldRank;				//国王战

	/// <summary>
	/// Sunk buttons are parked at this local position rather than deactivated, so their activeSelf
	/// still tells whether the feature is available.
	/// </summary>
	readonly Vector3		uiImpossiblePos = new Vector3( 1000f, 0.0f, 0.0f );

	/// <summary>
	/// Buttons per row in the lower group; SortActiveBtns starts a new row, 75 units lower, after
	/// this many.
	/// </summary>
	readonly int			maxCount = 9;

	// 奖励提示
	GameObject				m_dailyObjVfx;					//日常任务特效
	GameObject				m_welfareObjVfx;				//福利特效
	GameObject				m_dailyActiveVfx;				//日常活跃特效
	GameObject				m_achieveObjVfx;				//成就特效

	/// <summary>
	/// Local position of the template's NewMsg marker, captured in InitActivity before the marker
	/// is moved to zero; OnGoodsPrompt puts a clone's marker back here to show a prompt.
	/// </summary>
	private Vector3 promptSrcPos = Vector3.zero;		//提示框原始位置

	//按钮信息
	class MenuBtnInfo 
	{
		public Database.MainMenu menu;				//功能配置表
		public GameObject obj;						//克隆出来的UI
		/// <summary>
		/// True only for effect-21 entries; SortActiveBtns parks these off-screen while m_isAllDown
		/// is set.
		/// </summary>
		public bool needDown;						//是否需要下沉
		public MenuBtnInfo( Database.MainMenu menu, GameObject obj, bool needDown )
		{
			this.menu = menu;
			this.obj = obj;
			this.needDown = needDown;
		}
	}

	//上下Btn
	MenuBtnInfo[] m_topMenuInfo;					//第一档功能
	MenuBtnInfo[] m_hideMenuInfo;					//第二档功能

	GameObject m_hideParent;						//第一档克隆出来的父物体							
	GameObject m_topMenuParent;						//第二档克隆出来的父物体

	/// <summary>
	/// True means collapsed: needDown buttons are parked and the toggle arrow is rotated 180
	/// degrees. Awake applies this through UpdateUpDownBtns(true).
	/// </summary>
	bool m_isAllDown = true;						//是否全部下沉

	void Awake()
	{
		this.offsettrans = this.transform;	// cache it to improve the performance

		// Init Mini Map
		this.m_miniMap = this.offsettrans.FindChild("MapName").gameObject;

		// These two objects are looked up under the grandparent transform, so the panel must sit
		// two levels below an object with a Left child.
		m_bossBattle = this.transform.parent.parent.Find("Left/BossBattleRank").gameObject;
		m_KingWarWorldRank = this.transform.parent.parent.Find("Left/KingWarWorldRank").gameObject;
		// 克隆出来的父物体
		m_hideParent = offsettrans.FindChild("MenuTwo").gameObject;
		m_topMenuParent = offsettrans.FindChild("MenuOne").gameObject;
		//分享fb的按钮
		m_faceBookBtn = m_hideParent.transform.FindChild( "FaceBook" ).gameObject;
		//上下隐藏按钮
		m_upDownBtn = m_hideParent.transform.FindChild( "UpDownBtn" );
		//默认关闭
		m_KingWarWorldRank.SetActive(false);

		// Must run before the glow setters, InitEvent and ResetUIVisible, because they all read
		// the button arrays and clones it creates.
		InitActivity();

		Game.Sig.scene.slot_EnterScene			+= SceneChanged;
		Game.Sig.scene.slot_ChangeMap			+= this.OnChangeMap;

		Game.Sig.mission.slot_AddNewCompleteTask	+= ResetUIVisible;
		Game.Sig.mission.slot_AddNewAcceptTask		+= ResetUIVisible;
		Game.Sig.mission.slot_SyncTaskWithServer	+= ResetUIVisible;
		Game.Sig.property.slot_AttributeChange_int	+= ResetUIVisible;
		Game.Sig.OperatorActivity.slot_OnActStateChanged += OnActStateChange;
		Game.Sig.player.slot_PlayerPrompt		+= OnGoodsPrompt;

		UIEventListener.Get( m_faceBookBtn ).onClick = delegate( GameObject _go )
		{
			PlatformInterface.FacebookShare();
		};
			
		this.SetWelfareState(Singleton<Welfare.WelfareManager>.Instance.GetAllVfxState());

		this.SetDailyActiveState( Singleton<DailyActiveManager>.Instance.haveNoGetedReward );

		InitEvent();
		ResetUIVisible();
		UpdateUpDownBtns( true );
	}

	/// <summary>
	/// 初始化活动
	/// 改为主菜单显示控制主界面的主按钮，将表格改为配置表
	/// </summary>
	void InitActivity()
	{
		//获取配置表中活动table
		List< int > idList = Db.MainMenu.GetKeys( false );
		List< Db.MainMenu > menuHideList = new List< Db.MainMenu >();
		List< Db.MainMenu > menuTopList = new List< Db.MainMenu >();
		// Config effect codes: 2 marks top-row entries, 21 copy-map entries and 20 raid entries.
		// Entries with any other effect get no button here.
		int topMenu = 2;//标签2为顶部按钮
		int copyMapType = 21;
		int raidMapType = 20;
		for( int i = 0; i < idList.Count; ++ i )
		{
			Db.MainMenu _cfg = Db.MainMenu.Get( idList[ i ] );
			// The type test also drops null results from Get.
			if( _cfg is Db.MainMenu )
			{
				if( _cfg.effect == copyMapType || _cfg.effect == raidMapType )
				{
					menuHideList.Add( _cfg );
				}
				else if( _cfg.effect == topMenu )
				{
					menuTopList.Add( _cfg );
				}
			}
		}

		GameObject cloneObj = this.m_hideParent.transform.FindChild( "Clone" ).gameObject;
		UISprite cloneSprite = cloneObj.transform.FindChild( "Icon" ).GetComponent< UISprite >();
		UILabel cloneLabel = cloneObj.transform.FindChild( "Name" ).GetComponent< UILabel >();
		// The template's prompt marker is hidden by moving it to zero and stopping its tween
		// before cloning, so every clone starts without a prompt.
		Transform prompt = cloneObj.transform.FindChild("NewMsg");
		promptSrcPos = prompt.localPosition;
		prompt.localPosition = Vector3.zero;
		prompt.GetComponent<TweenAlpha>().enabled = false;
		
		// Ascending by sort value, so lower values come first and end up nearer x = 0 in
		// SortActiveBtns.
		menuHideList.Sort( delegate( Db.MainMenu a, Db.MainMenu b ) {
			return a.sort - b.sort;
		} );

		m_hideMenuInfo = new MenuBtnInfo[menuHideList.Count];

		for( int i = 0; i < menuHideList.Count; ++ i )
		{
			m_hideMenuInfo[i] = new MenuBtnInfo(
				// 菜单数据
				menuHideList[i],
				// 克隆新建的Obj
				OnAddMenu( menuHideList[i], m_hideParent, cloneObj, cloneSprite, cloneLabel ),
				menuHideList[i].effect==copyMapType? // 副本的问题
				true:false
			);
		}

		// The clones were copied while the template was active, so they start active; only the
		// template itself is hidden.
		cloneObj.SetActive(false);

		cloneObj = this.m_topMenuParent.transform.FindChild( "Clone" ).gameObject;
		cloneSprite = cloneObj.transform.FindChild( "Icon" ).GetComponent< UISprite >();
		cloneLabel = cloneObj.transform.FindChild( "Name" ).GetComponent< UILabel >();

		menuTopList.Sort( delegate( Db.MainMenu a, Db.MainMenu b ) {
			return a.sort - b.sort;
		} );

		m_topMenuInfo = new MenuBtnInfo[menuTopList.Count];

		for( int i = 0; i < menuTopList.Count; ++ i )
		{
			GameObject obj = OnAddMenu( menuTopList[i], this.m_topMenuParent, cloneObj, cloneSprite, cloneLabel );
			m_topMenuInfo[i] = new MenuBtnInfo( menuTopList[i], obj, false );
			// Top buttons run right to left at 90-unit spacing: index 0 at x = 0, index 2 at x =
			// -180.
			obj.transform.localPosition = new Vector3( -90 * i, 0.0f, 0.0f );
		}

		cloneObj.SetActive(false);
	}

	/// <summary>
	/// 添加到活动面板中
	/// </summary>
	GameObject OnAddMenu( Database.MainMenu cfg, GameObject parent, GameObject clone, UISprite spr, UILabel lab )
	{
		// The template's label and sprite are written just before each AddChild, so the clone
		// copies them; the same template is reused for every entry.
		lab.text = cfg.Name;
		// Entry 26 takes its label from localized text instead of the table name.
		if (cfg.id == 26)
		{
			lab.text = Locale.TextManager.GetText_S(Locale.TextDef.MainMenu26);
		}
		UIResourPath.SetAllSprite( ResourceType.MainMenu, spr, "MenuIcon_" + cfg.icon );

		GameObject go = NGUITools.AddChild( parent, clone );
		// The click handler parses this name back into the TMenuType id, so the object name must
		// stay the numeric id.
		go.name = cfg.id.ToString();	//变更名字
		UIEventListener.Get(go).onClick = delegate( GameObject _go ){
			int _id = int.Parse( _go.name );
			MainMenuPanel.MainMenuFunc( (TMenuType)_id );
		};

		// These three types get a glow as soon as their button is created.
		switch( (TMenuType)cfg.id )
		{
		case TMenuType.RechargeActivity:
		case TMenuType.SecretShop:
		case TMenuType.LotteryForm:
			{
				AddBtnVfx(go, SkillEffectDepth);
				break;
			}
		}
		return go;
	}

	// 排列可见的按钮
	void SortActiveBtns()
	{
		// Worked example: with 11 visible, unsunk buttons, curPos 0–8 fill the first row from x =
		// 0 to x = -600; curPos 9 goes to (0, -75) and curPos 10 to (-75, -75).
		int curPos = 0;
		bool needDown = false;
		for( int i = 0; i < m_hideMenuInfo.Length; ++ i )
		{
			if( m_hideMenuInfo[i].obj.activeSelf )
			{
				// Sinking applies only while collapsed; when expanded, needDown buttons are laid
				// out like the rest.
				if( m_hideMenuInfo[i].needDown && m_isAllDown == true )
				{
					needDown = true;
					m_hideMenuInfo[i].obj.transform.localPosition = uiImpossiblePos;
				}
				else
				{
					m_hideMenuInfo[i].obj.transform.localPosition = new Vector3( -75 * ( curPos % maxCount ), -75 * ( curPos / maxCount ), 0.0f );
					++ curPos;
				}
			}
		}
		// The slot just past the last button on the first row, capped at nine buttons. In the
		// 11-button example, x = -675 and not -825, because the first row is full.
		Vector3 lastPos = new Vector3( -75 * ( curPos <= maxCount ? curPos : maxCount ), 0.0f, 0.0f );

		// The toggle appears when something is sunk, or while expanded so the player can collapse
		// again; if it is shown, the share button moves 50 units further left.
		if( needDown || !m_isAllDown )
		{
			this.m_upDownBtn.gameObject.SetActive( true );
			this.m_upDownBtn.localPosition = lastPos;
			lastPos.x -= 50.0f;
		}
		else
		{
			this.m_upDownBtn.gameObject.SetActive( false );
		}

		// The share button shows only while collapsed and only if its menu is active.
		this.m_faceBookBtn.SetActive( m_isAllDown && MainMenuPanel.IsMenuActive( TMenuType.FaceBook ) );
		if( m_isAllDown )
		{
			this.m_faceBookBtn.transform.localPosition = lastPos;
		}
	}

	// 设置上下Btn
	void UpdateUpDownBtns( bool isAllDown )
	{
		this.m_isAllDown = isAllDown;
		// Rotating the arrow 180 degrees marks the collapsed state.
		this.m_upDownBtn.localEulerAngles = isAllDown ? new Vector3( 0.0f, 0.0f, 180.0f ) : Vector3.zero;
		SortActiveBtns();
	}
	GameObject GetObjByType( TMenuType type )
	{
		GameObject obj = null;
		// Only hits are cached, so a type with no button scans both arrays on every call.
		if ( allCloneObjext.TryGetValue(type, out obj) )
		{
			return obj;
		}
		int id = (int)type;
		for( int i = 0; i < m_hideMenuInfo.Length; i++ )
		{
			if( m_hideMenuInfo[i].menu.id == id )
			{
				obj = m_hideMenuInfo[i].obj;
				allCloneObjext[type] = obj;
				return obj;
			}
		}
		for( int i = 0; i < m_topMenuInfo.Length; i++ )
		{
			if( m_topMenuInfo[i].menu.id == id )
			{
				obj = m_topMenuInfo[i].obj;
				allCloneObjext[type] = obj;
				return obj;
			}
		}
		return null;
	}
	public bool GetDailyOpen()
	{
		// Uses Unity's implicit bool on the object: true when a Daily button was built and has not
		// been destroyed.
		return (bool)GetObjByType( TMenuType.Daily );
	}

	/// <summary>
	/// Filled lazily by GetObjByType with the TMenuType-to-button mapping.
	/// </summary>
	Dictionary< TMenuType, GameObject > allCloneObjext = new Dictionary< TMenuType, GameObject >();
	

	void InitEvent()
	{
		// Map click
		if (this.m_miniMap != null)
		{
			UIEventListener.Get(this.m_miniMap).onClick += (go) =>
			{
				var panel = Singleton<SinglePanelMgr>.Instance.worldMapPanel;
			};
			
			
			// Set Maps Name
			GameObject goMapName = this.m_miniMap.transform.FindChild( "BackPanel/Name" ).gameObject;
			if( goMapName != null )
			{
				UILabel mapNameText = goMapName.GetComponent< UILabel >();
				if( mapNameText != null )
				{
					mapNameText.supportEncoding = true;
					// Starts with the name for map id 0; SceneChanged writes the real map's name.
					mapNameText.text = WorldMap.GetMapNameByID( 0 );
				}
			}
		}

		// 离开副本按钮
		Transform btnLeaveCopyMapTransform = this.offsettrans.FindChild("LeaveCopyMap");
		if( null != btnLeaveCopyMapTransform )
		{
			this.m_btnLeaveCopyMap = btnLeaveCopyMapTransform.gameObject;
			UIEventListener.Get( btnLeaveCopyMapTransform.gameObject ).onClick += OnClickLeaveCopyMap;
		}

		// BossBattle
		if (this.m_bossBattle != null)
		{
			UIEventListener.Get(this.m_bossBattle).onClick = (GameObject _go)=>{
				Daily.BossBattleRankPanel.Open();
			};
		}
		//国王战世界排名
		if (this.m_KingWarWorldRank != null)
		{
			UIEventListener.Get(this.m_KingWarWorldRank).onClick = (GameObject _go)=>{
				Network.Messages.U2GS_RequestActivityMapRank msg = new Network.Messages.U2GS_RequestActivityMapRank();
				msg.m_type = 5;
				Network.Networker.Instance.SendMessage(msg);
			};
		}

		// Applies the state of the map already active when the panel is created, in addition to
		// later slot_ChangeMap signals.
		PelnoTra.Scene scene = WorldState.activeScene;
		if (null!=scene)
		{
			Database.Mapsetting map = Database.Mapsetting.Get(scene.mapId);
			OnChangeMap(map);
		}

		// Each click flips between collapsed and expanded and re-lays out the lower group.
		UIEventListener.Get(m_upDownBtn.gameObject).onClick += delegate( GameObject go ) {
			UpdateUpDownBtns( !m_isAllDown );
		};
	}

	/// <summary>
	/// 更新可见性
	/// </summary>
	public static void ResetUI()
	{
		// Static entry point: reaches this panel through the open MainPanel and does nothing if
		// either is missing.
		MainPanel panel = Singleton< Common.UIManager >.Instance.FindUISceneByType< MainPanel >();
		ActivityPanel scene = ( panel != null ) ? panel.activityPanel : null;
		if( scene != null )
		{
			scene.ResetUIVisible();
		}
	}

	/// <summary>
	/// Adapter so int-carrying task signals can trigger a full refresh.
	/// </summary>
	void ResetUIVisible(int param)
	{
		ResetUIVisible();
	}

	void ResetUIVisible(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
	{
		bool flag = false;
		// Only the local player's PreRecharge or Level changes trigger a refresh. PreRecharge also
		// shows the RechargeReturn button when the value is nonzero.
		if (null != character && character.IsLocalPlayer())
		{
			switch( type )
			{
			case RolebaseAttribute.PriProp_PreRecharge:
				{
					flag = true;
					// 活动
					GameObject obj = GetObjByType( TMenuType.RechargeReturn );
					if( obj!=null )
					{
						obj.SetActive(value != 0);
					}
					
					break;
				}
			case RolebaseAttribute.Level:
				{
					flag = true;
					break;
				}
			}
		}

		if( flag )
		{
			ResetUIVisible();
		}
	}


	/// <summary>
	/// 根据登录时开启时间段设置活动可见/不可见
	/// </summary>
	void ResetUIVisible()
	{
		// Order matters: visibility first, then map widgets, then layout, because SortActiveBtns
		// reads activeSelf. The recharge glow is refreshed last.
		for(int i = 0; i < m_hideMenuInfo.Length; i++)
		{
			SetMenuInfoActice(m_hideMenuInfo[i]);
		}
		for(int i = 0; i < m_topMenuInfo.Length; i++)
		{
			SetMenuInfoActice(m_topMenuInfo[i]);
		}

		var map = WorldState.activeScene != null? Database.Mapsetting.Get(WorldState.activeScene.mapId): null;
		ResetFunctionState(map);

		SortActiveBtns();

		OnActStateChange(0, false);
	}

	void SetMenuInfoActice(MenuBtnInfo info)
	{
		if (info==null || info.menu==null)
		{
			return;
		}

		if (info.obj==null)
		{
			return;
		}

		// Rank shows when its menu is active and the server flag is false. LotteryForm and
		// RechargeActivity need their flag to be true. TreasureTower ignores IsMenuActive and
		// follows the welfare manager.
		bool isActive = true;
		TMenuType sType = (TMenuType)info.menu.id;
		switch(sType)
		{
			case TMenuType.Rank:	
			{
				isActive = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673605u);
				info.obj.SetActive(MainMenuPanel.IsMenuActive(TMenuType.Rank) && !isActive);
				break;
			}

			case TMenuType.LotteryForm:
			{
				isActive = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673613u);
				info.obj.SetActive(MainMenuPanel.IsMenuActive(TMenuType.LotteryForm) && isActive);
				break;
			}

			case TMenuType.RechargeActivity:
			{
				isActive = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673614u);
				info.obj.SetActive(MainMenuPanel.IsMenuActive(TMenuType.RechargeActivity) && isActive);
				break;
			}
			case TMenuType.TreasureTower:
			{
				info.obj.SetActive(Singleton<Welfare.WelfareManager>.Instance.isActivityStart);
				break;
			}

			default:
				info.obj.SetActive(MainMenuPanel.IsMenuActive(sType));
				break;
		}
	}

	void ResetFunctionState(Db.Mapsetting map)
	{
		UpdateBossBattleState();

		if (map!=null)
		{
			// With a null map, neither the top row nor the king-war button is changed. Otherwise
			// this overrides any earlier SetKingWarWorldRankState call.
			this.m_topMenuParent.SetActive( map.GetMapType() == Db.TMapType.COUNTRY );////左上角的菜单，只有在城镇才显示
			if (this.m_KingWarWorldRank!=null)
			{
				// 如果是世界地图id, 那么就显示国王充值信息
				m_KingWarWorldRank.SetActive (map.id == Singleton<Daily.DailyManager>.Instance.m_KingWarWorldMapId);
			}
		}
	}


	/// <summary>
	/// 切场景时，改变UI的可见性
	/// </summary>
	/// <param name="map"></param>
	void OnChangeMap( Db.Mapsetting map )
	{
		// Runs 0.5 seconds later through PostCall, using the map captured by the closure.
		Common.Root.PostCall(() => {
			if (map!=null)
			{
				// 离开副本按钮
				if (this.m_btnLeaveCopyMap != null)
				{
					// 显示离开按钮
					Db.TMapType mapTypeId = map.GetMapType();
					// Shown for COPY, LABOUR and RAID maps. When it is shown, any open message box
					// is closed.
					this.m_btnLeaveCopyMap.SetActive((mapTypeId == Db.TMapType.COPY) || (Db.TMapType.LABOUR == mapTypeId) || (Db.TMapType.RAID == mapTypeId));
					
					if (this.m_btnLeaveCopyMap.activeSelf)
					{
						Singleton<MessageBoxManager>.Instance.ClosePanel();
					}
					UILabel lab = m_btnLeaveCopyMap.transform.FindChild("Label").GetComponent<UILabel>();
					
					if (lab)
					{
						lab.text = GetLeaveBtnName(mapTypeId);
					}
				}

				ResetFunctionState(map);
			}
		}, 0.5f);
	}

	string GetLeaveBtnName(Db.TMapType type)
	{
		// For other map types, -1 is passed to GetText_S.
		int dic = -1;
		switch (type)
		{
		case Db.TMapType.COPY:
			dic = (int)Locale.TextDef.ExitCopyMap;
			break;
		case Db.TMapType.LABOUR:
			dic = (int)Locale.TextDef.ExitRiftMap;
			break;
		case Db.TMapType.RAID:
			dic = (int)Locale.TextDef.ExitLabourMap;
			break;
		}
		return Locale.TextManager.GetText_S(dic);
	}

	public void Destroy()
	{
		Game.Sig.scene.slot_EnterScene			-= SceneChanged;
		Game.Sig.scene.slot_ChangeMap			-= this.OnChangeMap;
		
		Game.Sig.mission.slot_AddNewCompleteTask	-= ResetUIVisible;
		Game.Sig.mission.slot_AddNewAcceptTask		-= ResetUIVisible;
		Game.Sig.mission.slot_SyncTaskWithServer	-= ResetUIVisible;
		Game.Sig.property.slot_AttributeChange_int	-= ResetUIVisible;
		Game.Sig.OperatorActivity.slot_OnActStateChanged -= OnActStateChange;
		Game.Sig.player.slot_PlayerPrompt		-= OnGoodsPrompt;
	}

	/// <summary>
	/// Passing false destroys the effect. Unity's == null check on the destroyed object lets a
	/// later call with true create a new one. SetAchieveState instead hides and reuses its effect.
	/// </summary>
	public void SetDailyState( bool state )
	{
		if( state )
		{
			if( m_dailyObjVfx == null )
			{
				m_dailyObjVfx = AddBtnVfx( GetObjByType( TMenuType.Daily ), SkillEffectDepth );
			}
		}
		else
		{
			if( m_dailyObjVfx != null )
			{
				Destroy( m_dailyObjVfx );
			}
		}
	}
	public void SetAchieveState( bool state )
	{
		if( state )
		{
			if( m_achieveObjVfx == null )
			{
				m_achieveObjVfx = AddBtnVfx( GetObjByType( TMenuType.Achievement ), SkillEffectDepth );
			}
			else
			{
				m_achieveObjVfx.SetActive(true);
			}
		}
		else
		{
			if( m_achieveObjVfx != null )
			{
				m_achieveObjVfx.SetActive(false);
			}
		}
	}
	public void SetWelfareState( bool state )
	{
		if( state )
		{
			if( m_welfareObjVfx == null )
			{
				m_welfareObjVfx = AddBtnVfx( GetObjByType( TMenuType.Welfare ), SkillEffectDepth );
			}
		}
		else
		{
			if( m_welfareObjVfx != null )
			{
				Destroy( m_welfareObjVfx );
			}
		}
	}
	public void SetDailyActiveState( bool state )
	{
		if( state )
		{
			if( m_dailyActiveVfx == null )
			{
				m_dailyActiveVfx = AddBtnVfx( GetObjByType( TMenuType.DailyActive ), SkillEffectDepth );
			}
		}
		else
		{
			if( m_dailyActiveVfx != null )
			{
				Destroy( m_dailyActiveVfx );
			}
		}
	}

	/// <summary>
	/// 增加按钮光效, 光效尺寸按按钮大小计算
	/// </summary>
	/// <returns>The btn vfx.</returns>
	/// <param name="parentObj">Object.</param>
	/// <param name="effectDepth">最大层级限定.</param>
	GameObject AddBtnVfx(GameObject parentObj, int effectDepth = 0)
	{
		Vector2? size = null;
		if (parentObj != null)
		{
			UIWidget widget = parentObj.transform.GetComponent< UIWidget >();
			if (widget != null)
			{
				// Glow size is the widget size plus 25 in each dimension, so a 60×60 button gets
				// an 85×85 ring. Size stays null when there is no parent or widget.
				size = new Vector2( widget.width + 25, widget.height + 25 );
			}
		}
		return Singleton<CommonTools.UIBtnEffectTool>.Instance.AddSkillRingAsChild (parentObj, effectDepth, size);
	}

	// 切换场景
	private void SceneChanged(int mapid)
	{
		// Set Maps Name
		GameObject goMapName = this.m_miniMap.transform.FindChild( "BackPanel/Name" ).gameObject;
		if( goMapName != null )
		{
			UILabel mapNameText = goMapName.GetComponent< UILabel >();
			if( mapNameText != null )
			{
				mapNameText.supportEncoding = true;
				mapNameText.text = WorldMap.GetMapNameByID( mapid );
			}
		}
	}


	/// <summary>
	/// 点击离开副本按钮
	/// </summary>
	/// <param name="go">Go.</param>
	static void OnClickLeaveCopyMap(GameObject go)
	{
		// The player's action is stopped and its state machine reset before the confirmation
		// dialog opens. Only the left button carries an action: it clears the controller's
		// blackboard and sends U2GS_LeaveCopyMap.
		PelnoTra.Scene scene = WorldState.activeScene;
		if (null == scene)
		{
			return;
		}
		PelnoTra.LocalPlayer lp = scene.GetLocalPlayer();
		if (null == lp)
		{
			return;	
		}
		lp.actionCmdController.StopAction();
		lp.fsm.TryTransTo(PelroTo.EntityState._Begin, null);

		Db.Mapsetting map = Db.Mapsetting.Get(scene.mapId);
		
		ButtonInformation buttonLeft = new ButtonInformation();
		ButtonInformation buttonRight = new ButtonInformation();
		buttonLeft.buttonName = Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.RecruitCancel);
		buttonLeft.buttonDelegate = delegate
		{
			PelnoTra.PlayerController ctreller = lp.actionCmdController as PelnoTra.PlayerController;
			PelnoTra.PlayerBT.Blackboard bb = null != ctreller ? ctreller.blackboard : null;
			if (null != bb)
			{
				bb.EraseAll();
			}

			Network.Messages.U2GS_LeaveCopyMap cmd = new Network.Messages.U2GS_LeaveCopyMap();
			Network.Networker.Instance.SendMessage(cmd);
		};

		buttonRight.buttonName = Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.RecruitOk);
		string tip = string.Empty;
		// Map type 2 with subtype 2 uses the raid tip, formatted with the rift_cd cooldown as {0}
		// and a newline as {1}. Other type-2 maps use the copy tip, type 3 uses the labour tip,
		// and anything else uses the generic tip.
		if ((null != map) && (2 == map.type))
		{
			if (2 == map.subtype)
			{
				tip = Locale.TextManager.GetText_S(Locale.TextDef.DungeonRaidExitMapTip);
				// Cooldown defaults to 30 unless GlobalSetup has rift_cd, in which case its first
				// parameter is read as a float.
				var defaultCd = 30f;
				var defaultGs = Db.GlobalSetup.Get("rift_cd");
				if (null != defaultGs)
				{
					defaultCd = defaultGs.setpara.Get<float>(0);
				}
				tip = string.Format(tip, defaultCd, '\n');
			}
			else
			{
				tip = Locale.TextManager.GetText_S(Locale.TextDef.DungeonCopyExitMapTip);
			}
		}
		else if ((null != map) && (3 == map.type))
		{
				tip = Locale.TextManager.GetText_S(Locale.TextDef.DungeonLabourExitMapTip);
		}
		else
		{
			tip = Locale.TextManager.GetText_S(Locale.TextDef.TextLiveYuMoveCopyMapTip);
		}

		Singleton<SinglePanelMgr>.Instance.MessagePanel( MsgType.SystemMsg, 
		                                             tip, 
		                                             buttonLeft, buttonRight, 0,
		                                             MsgPriority.Low, true);
	}

	public GameObject buttonLeaveCopyMap { get { return this.m_btnLeaveCopyMap; } }

	public void UpdateBossBattleState()
	{
		if (this.m_bossBattle==null)
		{
			return;
		}

		bool isShow = false;
		// 是否在副本
		if (WorldState.activeScene != null && Singleton<Daily.DailyManager>.Instance.m_bossBattleInfo != null && Singleton<Daily.DailyManager>.Instance.m_bossBattleInfo.m_flag == 0 )
		{
			Db.Mapsetting map = Db.Mapsetting.Get(WorldState.activeScene.mapId);
			if (null != map && map.Belongto > 0)
			{
				map = Db.Mapsetting.Get(map.Belongto);
			}

			if (map != null && map.type==3 && map.subtype == 8)
			{
				isShow = true;
			}
		}

		if (this.m_bossBattle!=null)
		{
			this.m_bossBattle.SetActive(isShow);
		}
	}

	public void SetKingWarWorldRankState(bool state)
	{
		m_KingWarWorldRank.SetActive(state);
	}

	public UILabel GetTimeLabel()
	{
		// Looked up on every call; nothing is cached.
		return this.m_miniMap.transform.FindChild( "BackPanel/Time" ).GetComponent< UILabel >();
	}

	void OnActStateChange(int id, bool isOpen)
	{
		// The recharge glow is found by the name Light, so it is created once and later only
		// toggled. Both parameters are ignored.
		GameObject recharge = GetObjByType(TMenuType.RechargeActivity);
		if (recharge)
		{
			bool flag = RechargeActivityPanel.HasActivty();
			Transform vfx = recharge.transform.FindChild("Light");
			if (vfx == null)
			{
				if (flag)
				{
					GameObject newVfx = AddBtnVfx(recharge.gameObject, SkillEffectDepth);
					if (newVfx)
					{
						newVfx.name = "Light";
						vfx = newVfx.transform;
					}
				}
			}

			if (vfx != null)
				vfx.gameObject.SetActive(flag);
		}
	}

	void OnGoodsPrompt(TMenuType type, bool isPrompt)
	{
		GameObject obj = GetObjByType(type);
		if (obj != null)
		{
			// A prompt is shown by restoring the marker's saved position and running its alpha
			// tween, and hidden by moving it to zero with the tween stopped.
			Transform prompt = NGUITools.FindChildComponent< Transform >( obj.transform , "NewMsg");
			if (prompt != null)
			{
				prompt.localPosition = isPrompt ? promptSrcPos : Vector3.zero;
				prompt.GetComponent<TweenAlpha>().enabled = isPrompt;
			}
		}
	}
}
