/*
 * Shows the arena's weekly rank rewards as a scrolling list with one row per ladder rank key, and
 * each row holds that rank's reward icons. Awake finds the widgets by path, wires the close
 * button, fills the shared rank icon and name table, and then hides the panel, so Start builds the
 * rows only on the first show. Each time the panel is shown, it writes the player's rank and the
 * countdown to the next Monday 04:00 refresh, and it restarts a layout sequence. Update carries
 * that sequence across frames, first repositioning the grids and then resetting the scroll views,
 * and it refreshes the countdown whenever the ticker fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common.CommonHelper;
using Locale;

/// <summary>
/// 竞技场奖励子面板
/// </summary>
public class ArenaRewardSubPanel : MonoBehaviour {
	#region Const

	/// <summary>
	/// Rank keys up to this value use the first row template and the sprite and name table. Higher
	/// keys use the second template with a formatted rank label.
	/// </summary>
	private const int msr_rewardTopCount = 3;

	/// <summary>
	/// 奖励刷新日
	/// </summary>
	private const System.DayOfWeek m_rewardRefreshDay = System.DayOfWeek.Monday;

	/// <summary>
	/// 奖励刷新小时
	/// </summary>
	private const int m_rewardRefreshHour = 4;

	#endregion

	#region Struct & Enum

	private enum RewardType
	{
		Top = 0,
		Other
	}

	/// <summary>
	/// 奖励资源数据
	/// </summary>
	private class RewardResData
	{
		public string	m_spriteName;
		public string	m_rankName;


		public RewardResData(string spriteName, string rankName)
		{
			this.m_spriteName	= spriteName;
			this.m_rankName		= rankName;
		}
	}

	#endregion

	#region private members

	private ArenaPanel.RePositionTransition m_markReposition;

	/// <summary>
	/// The table is static, so every instance shares it. InitFont builds it once with keys 1 to 3,
	/// and the localized names read at that moment are reused afterwards.
	/// </summary>
	private static Dictionary<int, RewardResData>	ms_arenaRankShow;

	private static string							ms_arenaDefaultRankName;

	#endregion

	#region UI Widgets & Vars 

	// 按钮
	private GameObject	m_closeButton;

	// 滚动区域
	private UIScrollView m_rewardContentUIScrollView;

	// 容器
	private UIGrid m_rewardContentUIGrid;

	// 标题
	private UILabel			m_titleLable;
	// 倒计时
	private UILabel			m_countDownLabel;
	// 我的排名
	private UILabel			m_myRankLabel;

	// 模板
	private GameObject m_rewardSample1;
	private GameObject m_rewardSample2;

	/// <summary>
	/// 所有接收拖动滚动
	/// </summary>
	private List<UIScrollView>	m_contentUIScrollViews = new List<UIScrollView>();
	/// <summary>
	/// 所有列表网格组件
	/// </summary>
	private List<UIGrid>		m_contentUIGrids = new List<UIGrid>();

	/// <summary>
	/// 倒计时Ticker
	/// </summary>
	private Common.CommonHelper.Clocks	m_ticker = new Common.CommonHelper.Clocks(1.0f);

	#endregion

	#region MonoBehaviour methods

	// Use this for initialization
	void Awake ()
	{
		// The widgets must be found before the close button is wired and the title is written.
		// Calling the close handler last deactivates the object, which holds back Start and the
		// row build until the panel is first shown.
		InitPanelObjs();
		InitPanelObjFuncs();
		InitFont();

		OnClick_CloseArenaRewardSubPanel(null);
	}

	void OnEnable()
	{
		// Every enable restarts the layout sequence that Update carries out, so a panel shown
		// again is laid out afresh.
		m_markReposition = ArenaPanel.RePositionTransition.REPOSITION;

		// The rank and the countdown are rewritten on every show, because the panel may have been
		// hidden while they changed.
		WriteCommonLabel(m_myRankLabel, TextManager.GetText_S(TextDef.ArenaMyRank), ArenaData.myRank.ToString(), Color.white);
		RefreshRewardCountDownLabel();
	}
	
	void Start ()
	{
		ReadRewardDatas();
	}

	void Update()
	{
		// The steps run one per frame, REPOSITION then WAITING then RECENTER then DEFAULT. The
		// grids are laid out first, and the scroll views are reset a frame later, after those
		// positions are in place.
		if (m_markReposition == ArenaPanel.RePositionTransition.REPOSITION)
		{
			m_markReposition = ArenaPanel.RePositionTransition.WAITING;
			RepositionAllGrid();
		}
		else if (m_markReposition == ArenaPanel.RePositionTransition.WAITING)
		{
			m_markReposition = ArenaPanel.RePositionTransition.RECENTER;
		}
		else if (m_markReposition == ArenaPanel.RePositionTransition.RECENTER)
		{
			m_markReposition = ArenaPanel.RePositionTransition.DEFAULT;
			ReCenterAllScrollView();
		}

		//计时器到了
		if (m_ticker != null && m_ticker.TimesUp(Time.deltaTime))
		{
			// Between shows, the label is redrawn each time the ticker, built with an interval of
			// 1.0, reports that its time is up.
			RefreshRewardCountDownLabel();
		}
	}

	#endregion

	#region private methods

	private void InitPanelObjs()
	{
		Transform panelTransform = this.transform;
		this.m_closeButton = UIHelps.GetGameObject(panelTransform, "Anchor/CenterOffset/CloseButton");
		
		this.m_rewardContentUIScrollView = UIHelps.GetComponentInChild<UIScrollView>(panelTransform, "Anchor/CenterOffset/RewardContent");
		this.m_rewardContentUIGrid = UIHelps.GetComponentInChild<UIGrid>(panelTransform, "Anchor/CenterOffset/RewardContent/VerticalGrid");

		this.m_rewardSample1 = UIHelps.GetGameObject(panelTransform, "Prefabs/RewardSample1");
		this.m_rewardSample2 = UIHelps.GetGameObject(panelTransform, "Prefabs/RewardSample2");

		this.m_titleLable =		UIHelps.GetComponentInChild<UILabel>(panelTransform, "Anchor/CenterOffset/BG/TitleBG/Title");
		this.m_countDownLabel = UIHelps.GetComponentInChild<UILabel>(panelTransform, "Anchor/CenterOffset/RewardTipsLabelBG/CountDown_Label");
		this.m_myRankLabel = UIHelps.GetComponentInChild<UILabel>(panelTransform, "Anchor/CenterOffset/RewardTipsLabelBG/MyRank_Label");

		//遮蔽部分
		UIHelps.CreateMaskCollider(UIHelps.GetGameObject(panelTransform, "Anchor/CenterOffset/BG"));
	}

	private void InitPanelObjFuncs()
	{
		UIHelps.SetUIEventVoidDelegate(this.m_closeButton, OnClick_CloseArenaRewardSubPanel);
	}

	private void InitFont()
	{
		// The table is built only when it is still null, so a later instance reuses the first
		// instance's entries.
		if (ms_arenaRankShow == null)
		{
			ms_arenaRankShow = new Dictionary<int,RewardResData>(msr_rewardTopCount);
			
			ms_arenaRankShow.Add(1, new RewardResData("rank_rich",		TextManager.GetText_S(TextDef.ArenaRewardRankDesc1)));
			ms_arenaRankShow.Add(2, new RewardResData("rank_white",		TextManager.GetText_S(TextDef.ArenaRewardRankDesc2)));
			ms_arenaRankShow.Add(3, new RewardResData("rank_black",		TextManager.GetText_S(TextDef.ArenaRewardRankDesc3)));
		}

		if (string.IsNullOrEmpty(ms_arenaDefaultRankName))
		{
			ms_arenaDefaultRankName = TextManager.GetText_S(TextDef.ArenaRewardRankDescFormat);
		}

		if(this.m_titleLable != null)
		{
			this.m_titleLable.text = TextManager.GetText_S(TextDef.ArenaRewardPanelTitle);
		}
	}

	#endregion

	#region UI message methods

	public void OnClick_ShowArenaRewardSubPanel(GameObject go)
	{
		this.SetShowPanelStep(true);
	}

	private void OnClick_CloseArenaRewardSubPanel(GameObject go)
	{
		this.SetShowPanelStep(false);
	}

	/// <summary>
	/// GoodGrid响应输出（显示单个Item tips）
	/// </summary>
	/// <param name="go"></param>
	private void OnClick_RewardItem(GameObject go)
	{
		// Clicks are routed by the GoodGrid's data type. A missing GoodGrid component, or a type
		// not listed here, does nothing.
		if (go != null)
		{
			GoodGrid goodGrid = go.transform.GetComponent<GoodGrid>();

			if(goodGrid == null)
			{
				return;
			}

			switch (goodGrid.type)
			{
				case GoodGrid.TDataType.EDType_Item:
				{
					if (goodGrid.item != null)
					{
						// A pet egg opens the pet display panel instead of a tips panel.
						if (goodGrid.item.useType == (int)ItemUseType.ItemUse_PetEgg)
						{
							RechargeShowPetPanel.Open(goodGrid.item);

						}
						else
						{
							// 野外tips
							Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(goodGrid.item.id, go, false, null, null, true);
						}
					}
					break;
				}

				case GoodGrid.TDataType.EDType_Equipment:
				{
					if (goodGrid.equip != null)
					{
						// Equipment tips also pass the grid's param value.
						Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(goodGrid.equip.id, goodGrid.param, false, go);
					}
					break;
				}
				case GoodGrid.TDataType.EDType_GoodBaseInfo:
				{
					Goods.GoodsInfoBase goodInfoBase = goodGrid.good;
					// Only one of the two casts can succeed. If the good is neither an ItemInfo
					// nor an EquipInfo, no tips are shown.
					Goods.ItemInfo itemInfo = goodInfoBase as Goods.ItemInfo;
					Goods.EquipInfo equipInfo = goodInfoBase as Goods.EquipInfo;

					if (itemInfo != null)
					{
						Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(itemInfo.m_uid, go, null, null, true);
					}
					else if (equipInfo != null)
					{
						Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(equipInfo.m_uid, go, null, null, true);
					}
					break;
				}
			}
		}
	}

	#endregion

	/// <summary>
	/// 读取奖励数据并重排
	/// </summary>
	private void ReadRewardDatas()
	{
		// 是否包含其他排名
		bool IsContainsLadderOther = true;

		// 排序
		Comparison<int> sortComparison = (_lKey, _rKey) =>
		{
			if (_lKey > _rKey)
				return 1;
			else if (_lKey < _rKey)
				return -1;
			else
				return 0;
		};

		// 按升序排序
		List<int> itemRankReward = Database.Ladder_item.GetKeys(IsContainsLadderOther, sortComparison);

		// When the key list is null, no rows are made and no layout is requested.
		if (itemRankReward != null)
		{
			for (int i = 0; i < itemRankReward.Count; i++)
			{
				int itemKey = itemRankReward[i];
				Database.Ladder_item ladder_item = Database.Ladder_item.Get(itemKey);

				if (ladder_item != null)
				{
					GameObject itemRank = null;

					// 先生成1~3作为前三列表显示
					if (itemKey <= msr_rewardTopCount)
					{
						// For example, key 2 gets a Top row with the table's sprite and name, and
						// key 5 gets an Other row.
						itemRank = CreateRewardComponent(RewardType.Top, itemKey);
					}
					else
					{
						itemRank = CreateRewardComponent(RewardType.Other, itemKey);
					}

					if (itemRank != null)
					{
						// The row is named after its rank key.
						itemRank.name = itemKey.ToString();

						// Each reward entry for this rank adds one icon into the row's
						// RewardContainer.
						for (int ladderItemIndex = 0; ladderItemIndex < ladder_item.m_ladderItemInfo.Count; ladderItemIndex++)
						{
							Database.Ladder_item.ItemInfo ladderItemInfo = ladder_item.m_ladderItemInfo[ladderItemIndex];

							if (ladderItemInfo != null)
							{
								// 生成奖励图标组件
								Transform parent = itemRank.transform.FindChild("RewardListPanel/RewardContainer");
								SetRewardComponentItems(parent, ladderItemInfo.m_itemID, ladderItemInfo.m_itemCount, ladderItemInfo.m_showEffect);
							}
						}
					}
				}
			}

			// This requests the grid and scroll-view layout sequence after all rows exist.
			m_markReposition = ArenaPanel.RePositionTransition.REPOSITION;
		}
	}

	/// <summary>
	/// 设置界面显示步骤
	/// </summary>
	private void SetShowPanelStep(bool toShow)
	{
		// The arena's cards are shown whenever this panel is hidden, and hidden whenever it is
		// shown.
		this.gameObject.SetActive(toShow);

		ArenaPanel.setCardShow = !toShow;
	}

	/// <summary>
	/// 生成奖励组件
	/// </summary>
	/// <returns></returns>
	private GameObject CreateRewardComponent(RewardType rewardType, int arenaRankIndex)
	{
		GameObject createdItem = null;

		if (this.m_rewardContentUIGrid != null && this.m_rewardSample1)
		{
			if (rewardType == RewardType.Top && this.m_rewardSample1 != null)
			{
				createdItem = CreateRewardObj(this.m_rewardSample1);
			}
			else if(rewardType == RewardType.Other && this.m_rewardSample2 != null)
			{
				createdItem = CreateRewardObj(this.m_rewardSample2);
			}
		}

		if (createdItem != null)
		{
			Transform child = createdItem.transform;

			// The row's inner scroll view and grid are recorded so that RepositionAllGrid and
			// ReCenterAllScrollView also reach them.
			UIScrollView UIScrollView = UIHelps.GetComponentInChild<UIScrollView>(child, "RewardListPanel");

			if(UIScrollView != null)
			{
				this.m_contentUIScrollViews.Add(UIScrollView);
			}

			UIGrid gridView = UIHelps.GetComponentInChild<UIGrid>(child, "RewardListPanel/RewardContainer");

			if (this.m_contentUIGrids != null)
			{
				// gridView is added even when it is null; SetRepositionUIGrid ignores null
				// entries.
				this.m_contentUIGrids.Add(gridView);
			}

			UISprite iconSprite = UIHelps.GetComponentInChild<UISprite>(child, "Icon");
			UILabel iconDecorateLabel = UIHelps.GetComponentInChild<UILabel>(child, "Icon/Rank_Label");

			RewardResData rewardResData = null;

			// Ranks 1 to 3 take their sprite and name from the static table. Any other rank hides
			// the icon and shows a label built from the rank format.
			if (ms_arenaRankShow != null && ms_arenaRankShow.TryGetValue(arenaRankIndex, out rewardResData) && rewardResData != null)
			{
				UIResourPath.SetAllSprite(ResourceType.Public, iconSprite, rewardResData.m_spriteName);
				WriteLabel(iconDecorateLabel, rewardResData.m_rankName, Color.white);
			}
			else
			{
				iconSprite.enabled = false;

				Database.Ladder_item ladder_item = Database.Ladder_item.Get(arenaRankIndex);
				
				if (ladder_item != null)
				{
					// For example, key 5 formats ms_arenaDefaultRankName with that ladder entry's
					// rank field, not with the key itself.
					WriteLabel(iconDecorateLabel, string.Format(ms_arenaDefaultRankName, ladder_item.rank), Color.white);
				}
			}
		}

		return createdItem;
	}

	/// <summary>
	/// 设置奖励图标
	/// </summary>
	/// <param name="parent"></param>
	/// <param name="id"></param>
	/// <param name="count"></param>
	/// <param name="effect"></param>
	private void SetRewardComponentItems(Transform parent, int id, int count, bool effect = false)
	{
		// With no container, no icon is created for this reward.
		if (parent == null)
		{
			return;
		}

		Database.Item dbdata = null;
		Database.Equipment dbequip = null;

		// id < 30000是道具，>=30000是装备
		bool isItem = (id < 30000 ? true : false);

		// The id range chooses which database table is read and which GoodGrid.Create overload is
		// used.
		if (isItem)
		{
			dbdata = Database.Item.Get(id);
		}
		else
		{
			dbequip = Database.Equipment.Get(id);
		}

		GoodGrid goodGrid = null;
		
		if (isItem)
		{
			goodGrid = GoodGrid.Create(dbdata, count);	
		}
		else
		{
			goodGrid = GoodGrid.Create(dbequip, count);
		}

		// 物品名称设置为id
		goodGrid.gameObject.name = id.ToString();

		if (goodGrid != null)
		{
			// 设置位置
			Transform gridTransform = goodGrid.transform;
			// The icon is placed at the container's origin with no rotation and unit scale. The
			// later grid reposition spreads the icons out.
			gridTransform.parent = parent.transform;
			gridTransform.localPosition = Vector3.zero;
			gridTransform.localRotation = Quaternion.identity;
			gridTransform.localScale = Vector3.one;
			// The icon is given the container's layer, so it is drawn by the same UI camera as its
			// row.
			goodGrid.gameObject.layer = parent.gameObject.layer;

			// 设置拖动滚动
			SetGoodGridTargetScrollView(goodGrid, this.m_rewardContentUIScrollView);
		}

		// Clicking an icon opens its tips through OnClick_RewardItem. The glow effect is attached
		// only when the ladder entry asks for it.
		goodGrid.OnClick = new UIEventListener.VoidDelegate(OnClick_RewardItem);
		goodGrid.SetEffect(effect ? "UI/Skin/ItemEffect" : string.Empty);
	}

	/// <summary>
	/// 重排所有UIGrid
	/// </summary>
	private void RepositionAllGrid()
	{
		// The outer list grid is repositioned first, then the inner grid of each row.
		SetRepositionUIGrid(this.m_rewardContentUIGrid);

		if (this.m_contentUIGrids != null)
		{
			this.m_contentUIGrids.ForEach((_grid) =>
			{
				SetRepositionUIGrid(_grid);
			});
		}
	}

	/// <summary>
	/// 重定位所有ScrollView
	/// </summary>
	private void ReCenterAllScrollView()
	{
		SetReCenterScrollView(this.m_rewardContentUIScrollView);

		if (this.m_contentUIScrollViews != null)
		{
			this.m_contentUIScrollViews.ForEach((_scrollView) =>
			{
				SetReCenterScrollView(_scrollView);
			});
		}
	}

	/// <summary>
	/// 重排Grid
	/// </summary>
	/// <param name="grid"></param>
	private void SetRepositionUIGrid(UIGrid grid)
	{
		if (grid != null)
		{
			// Reposition lays the grid out right away, and the flag asks NGUI to lay it out again
			// on the grid's own update.
			grid.repositionNow = true;
			grid.Reposition();
		}
	}

	/// <summary>
	/// 设置重新定位ScrollView
	/// </summary>
	/// <param name="scrollView"></param>
	private void SetReCenterScrollView(UIScrollView scrollView)
	{
		if (scrollView != null)
		{
			// ResetPosition puts the scroll view back at the start of its content.
			scrollView.ResetPosition();
		}
	}

	/// <summary>
	/// 填文本
	/// </summary>
	private void WriteLabel(UILabel label, string mas, Color color)
	{
		if (label != null)
		{
			// The text is wrapped in a color markup string from UIHelps before it is assigned.
			label.text = UIHelps.GetUILabelColorStr(mas, color);
		}
	}

	/// <summary>
	/// 输出常用格式文本（Ahead : Append）
	/// </summary>
	/// <param name="label"></param>
	/// <param name="ahead"></param>
	/// <param name="append"></param>
	private void WriteCommonLabel(UILabel label, string ahead, string append, Color color)
	{
		if (label != null)
		{
			label.text = UIHelps.GetUILabelColorStr(string.Format("{0} : {1}", ahead, append), color);
		}
	}

	/// <summary>
	/// 刷新奖励倒计时文本
	/// </summary>
	private void RefreshRewardCountDownLabel()
	{
		string countDown = string.Empty;

		DateTime curTime		= GameTime.GetCurDateTime;							// 当前时间
		// The target is the next Monday 04:00:00 as computed by UIHelps relative to the current
		// game time.
		DateTime refreshTime	= UIHelps.GetNextRefreshTime_Weekly(m_rewardRefreshDay, m_rewardRefreshHour, 0, 0, curTime);

		TimeSpan time = refreshTime - curTime;

		string formatUITimeCountDown = "{0}{1}{2}{3}{4}{5}{6}{7}";	// 格式
		// This spaced template is the one actually used to format the countdown.
		formatUITimeCountDown = "{0} {1} {2} {3} {4} {5} {6} {7}"; //模板

		// For example, 1 day 2 h 5 min 9 s becomes "1 <day> 02 <hour> 05 <min> 09 <sec>", because
		// "#00" pads hours, minutes and seconds to two digits.
		countDown = string.Format(formatUITimeCountDown, time.Days, TextManager.GetText_S(TextDef.DatetimeDayDesc)
												, time.Hours.ToString("#00"), TextManager.GetText_S(TextDef.DatetimeHourDesc)
												, time.Minutes.ToString("#00"), TextManager.GetText_S(TextDef.DatetimeMinuteDesc)
												, time.Seconds.ToString("#00"), TextManager.GetText_S(TextDef.DatetimeSecondDesc));

		WriteCommonLabel(this.m_countDownLabel, TextManager.GetText_S(TextDef.NextRewardCountDown), countDown, Color.white);
	}

	/// <summary>
	/// 生成奖励组件
	/// </summary>
	/// <param name="prefab"></param>
	/// <returns></returns>
	private GameObject CreateRewardObj(GameObject prefab)
	{
		if (prefab != null && this.m_rewardContentUIGrid != null)
		{
			// NGUITools.AddChild instantiates the template as a child of the list grid, so the new
			// row joins the grid's next reposition.
			GameObject newRewardObj = NGUITools.AddChild(this.m_rewardContentUIGrid.gameObject, prefab);
			return newRewardObj;
		}

		return null;
	}

	/// <summary>
	/// 设置GoodGrid的僚属UIScrollView（用于拖动GoodGrid传递到UIScrollView一同拖动）
	/// </summary>
	/// <param name="goodGrid"></param>
	/// <param name="tagUIScrollView"></param>
	private void SetGoodGridTargetScrollView(GoodGrid goodGrid, UIScrollView tagUIScrollView)
	{
		if (goodGrid != null && tagUIScrollView != null)
		{
			// The drag component is looked up on the icon's BG child, so an icon without that
			// child does not forward drags.
			UIDragScrollView UIDragScrollView = UIHelps.GetComponentInChild<UIDragScrollView>(goodGrid.transform, "BG");

			if (UIDragScrollView != null)
			{
				UIDragScrollView.scrollView = tagUIScrollView;
			}
		}
	}
}
