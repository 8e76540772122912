/*
 * Keeps the player's title list and drives the title screen built from it. Static handlers take
 * server messages (full list, added title, removed title) and keep them in two shared caches:
 * s_info for word and effect titles, and s_limiyeInfo for timed ones. They reach the open panel
 * only through two static delegates, which Awake sets and OnDestroy clears. The panel fills two
 * grids (word titles and effect titles) with owned and unowned entries sorted by rank. Clicking an
 * entry equips it by writing the local player's title props, and the resulting attribute signals
 * refresh the equipped preview, sometimes after a fly animation. When the panel is destroyed it
 * sends the slot ids to the server.
 */
using UnityEngine;
using System.Collections.Generic;
using Network.Messages;
using Database;
using PelnoTra;
using Locale;

public class TitleSystemPanel : MonoBehaviour
{
	/// <summary>
	/// Cast from a table entry's position field in SetupEffect to decide where a border sprite sits
	/// relative to the title text.
	/// </summary>
	public enum TShowType
	{
		Slide, 	// 头部流光区域
		Left,	// 头部左对齐
		Center,	// 头部无对齐
		Right,	// 头部右对齐
	};
	/// <summary>
	/// Compared with a table entry's type1. Text and Graphic alias Word and Effect. Limite titles
	/// are kept in s_limiyeInfo and are never put in the grids.
	/// </summary>
	public enum TType	
	{
		None,
		Word,	// 称号
		Effect, // 效果
		Limite, // 限时称号
		End,
		Text = Word,
		Graphic = Effect,
	};
	/// <summary>
	/// Compared with type2 of effect titles and also used as the index into m_effectSetting, so End
	/// sizes that array. Only values strictly between None and End are equipped.
	/// </summary>
	public enum TSubType
	{
		None,
		Color,	// 头部颜色
		Effect, // 头部特效
		Edge,	// 头部边框
		End,
	};
	// 装备的称号
	private const int KMaxSlot = 3;
	private UIGrid m_wordGrid;
	private UIGrid m_effectGrid;
	private UILabel m_titleView;
	private Database.TitleSystem m_selectTitle = null;
	/// <summary>
	/// 0 means no slot is selected; 1 to KMaxSlot names a word slot, taken from the boxed parameter
	/// in OnClickSlot.
	/// </summary>
	private int m_selectSlot = 0;		// 选中的装备栏位置
	private UILabel[] m_titleLabel = new UILabel[3];
	/// <summary>
	/// Title ids held in word slots 1 to 3, copied from the local player's TitleSlot props; 0 marks
	/// an empty slot.
	/// </summary>
	private int[] m_slotSetting = new int[3];	// 装备栏称号 
	/// <summary>
	/// Title ids per effect subtype, indexed by TSubType. Only Color and Edge are read from player
	/// props and sent on destroy.
	/// </summary>
	private int[] m_effectSetting = new int[(int)TSubType.End];	// 特效栏称号
	/// <summary>
	/// Labels currently flying to a slot. OnStateChanged checks this list by text so the same title
	/// never starts a second flight.
	/// </summary>
	private List<UILabel> m_flyLabel = new List<UILabel>();
	// 当前所有称号
	private static GS2U_OwnTitleList s_info = null;
	// 当前限时称号
	public static Dictionary<int, TitleInfo> s_limiyeInfo = new Dictionary<int, TitleInfo>();
	/// <summary>
	/// Static so the static network handlers can reach the open panel. While these are null (no
	/// panel), the handlers only update the caches.
	/// </summary>
	private delegate void OnTitleStateChanged(int id, int state);
	private static OnTitleStateChanged _OnTitleStateChanged = null;
	private delegate void OnGetTitle(int id, int state);
	private static OnGetTitle _OnGetTitle = null;
	// 所有称号
	public static void OnRecvTitleInfoList(GS2U_OwnTitleList info)
	{
		// Incoming entries are appended to what the cache already holds, and only ClearTitleData
		// empties it. Null entries and ids missing from the table are skipped.
		if(null == s_info)
		{
			s_info = new GS2U_OwnTitleList();
		}
		if(null == s_info.m_titleInfoList)
		{
			s_info.m_titleInfoList = new List<TitleInfo>(); 
		}
		if(null != info && null != info.m_titleInfoList )
		{
			int type = (int)TitleSystemPanel.TType.Limite;
			for(int i = 0, cnt = info.m_titleInfoList.Count; i < cnt; ++i)
			{
				// 添加到服务器信息
				TitleInfo ti = info.m_titleInfoList[i];
				if(null == ti)
				{
					continue;
				}
				Database.TitleSystem effect = Database.TitleSystem.Get(ti.m_titleID);
				if(null == effect)
				{
					continue;
				}
				if(effect.type1 == type)
				{
					// 限时称号
					s_limiyeInfo[ti.m_titleID] = ti;
				}
				else
				{
					s_info.m_titleInfoList.Add(ti);
				}
			}
		}
		// Both callbacks get id 0, so the panel reloads its slots and rebuilds both grids instead
		// of one.
		if(null != _OnTitleStateChanged)
		{
			_OnTitleStateChanged(0, 0);
		}
		if(null != _OnGetTitle)
		{
			_OnGetTitle(0, 0);
		}
	}
	// 添加称号
	public static void OnRecvAddTitleInfo(Network.Messages.GS2U_AddTitle info)
	{
		if(null == s_info)
		{
			s_info = new GS2U_OwnTitleList();
		}
		
		if(null != info)
		{
			if(null == s_info.m_titleInfoList)
			{
				s_info.m_titleInfoList = new List<TitleInfo>(); 
			}
			// clientinfo
			Database.TitleSystem titleEffect = Database.TitleSystem.Get(info.m_titleID);
			// An id unknown to the table is dropped with no prompt and no cache change.
			if(null != titleEffect)
			{
				// serverinfo
				TitleInfo td = new TitleInfo();
				td.m_titleID = info.m_titleID;
				td.m_endTime = info.m_endTime;
				
				// output prompt
				string prompt = string.Empty;
				// Timed titles go only to the timed dictionary and the timed panel; no grid
				// refresh is triggered for them.
				if(titleEffect.type1 == (int)TType.Limite)
				{
					prompt = TextManager.GetText_S(TextDef.title_get_effect);
					// 限时称号
					s_limiyeInfo[info.m_titleID] = td;
					TitleLimitePanel.ChangeLimiteTitle(info.m_titleID, td);
				}
				else
				{
					if(titleEffect.type1 == (int)TType.Word)
					{
						prompt = TextManager.GetText_S(TextDef.title_get_word);
					}
					else
					{
						prompt = TextManager.GetText_S(TextDef.title_get_effect);
					}
					// The owned list gets no duplicate ids. Passing the real id lets OnGetNewTitle
					// rebuild only the grid of this title's type.
					TitleInfo tid = s_info.m_titleInfoList.Find((TitleInfo a) => a.m_titleID == info.m_titleID);
					if(null == tid)
					{
						s_info.m_titleInfoList.Add(td);
					}
					if(null != _OnGetTitle)
					{
						_OnGetTitle(info.m_titleID, 0);
					}
				}
				// 称号获得
				prompt += ": " + titleEffect.title;
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, prompt, null, null, 0, MsgPriority.Low, true);
			}
		}
	}
	public static void OnRecvDelTitleInfo(GS2U_DelTitle info)
	{
		if(null != info)
		{
			// 清除限时称号
			TitleInfo td = null;
			// Only timed titles are removed. A delete for an id not in s_limiyeInfo does nothing,
			// and the owned list is never touched here.
			bool contain = s_limiyeInfo.TryGetValue(info.m_titleID, out td);
			if(contain)
			{
				s_limiyeInfo.Remove(info.m_titleID);
				TitleLimitePanel.ChangeLimiteTitle(info.m_titleID, null);
			}
		}
	}
	// 获取当前称号
	public static string GetTitle(out List<Database.TitleSystem> effects)
	{
		// Reads the equipped state directly from the local player props, not from a panel. With no
		// scene or local player it returns an empty string and an empty list. Empty slots leave
		// null entries, which concatenate as nothing, so slots holding A, nothing, B give "AB".
		effects = new List<Database.TitleSystem>();

		int[] slotSetting = new int[KMaxSlot];//装备栏称号 title id
		string[] title = new string[KMaxSlot];		
		
		PelnoTra.Scene scene = WorldState.activeScene;
		PelnoTra.LocalPlayer lp = (null != scene ? scene.GetLocalPlayer() : null);
		if(null != lp)
		{
			// word
			Database.TitleSystem ti = Database.TitleSystem.Get(lp.props.GetBaseProp<int>(RolebaseAttribute.TitleSlot1));
			if(null != ti)
			{
				title[0] = ti.title;
			}
			ti = Database.TitleSystem.Get(lp.props.GetBaseProp<int>(RolebaseAttribute.TitleSlot2));
			if(null != ti)
			{
				title[1] = ti.title;
			}
			ti = Database.TitleSystem.Get(lp.props.GetBaseProp<int>(RolebaseAttribute.TitleSlot3));
			if(null != ti)
			{
				title[2] = ti.title;
			}
			
			// effect
			ti = Database.TitleSystem.Get(lp.props.GetBaseProp<int>(RolebaseAttribute.TitleColorSlot));
			if(null != ti)
			{
				effects.Add(ti);
			}

			ti = Database.TitleSystem.Get(lp.props.GetBaseProp<int>(RolebaseAttribute.TitleFloorSlot));
			if(null != ti)
			{
				effects.Add(ti);
			}
		}

		string str = string.Empty;
		for(int i = 0; i < KMaxSlot; ++i)
		{
			str += title[i];
		}

		return str;
	}
	// 清除数据
	public static void ClearTitleData()
	{
		if(null != s_limiyeInfo)
		{
			s_limiyeInfo.Clear();
		}
		if(null != s_info && null != s_info.m_titleInfoList)
		{
			s_info.m_titleInfoList.Clear();
		}
	}
	/// <summary>
	/// s_info must exist before SetupUI, which reads s_info.m_titleInfoList without a null check.
	/// SetupEquiped needs the labels found here.
	/// </summary>
	void Awake()
	{
		// 称号
		Transform wordP = transform.FindChild("Word/List/Grid");
		m_wordGrid = (null != wordP ? wordP.GetComponent<UIGrid>() : null);
		// 效果
		Transform effectP = transform.FindChild("Effect/List/Grid");
		m_effectGrid = (null != effectP ? effectP.GetComponent<UIGrid>() : null);
		// 显示
		Transform valP = transform.FindChild("Title/Val");
		m_titleView = (null != valP ? valP.GetComponent<UILabel>() : null);
		
		// 称号
		Transform slots = transform.FindChild("Slot");
		if(null != slots)
		{
			for(int i = 0; i < KMaxSlot; ++i)
			{
				Transform slotP = slots.FindChild("Slot" + (i+1));
				if(null != slotP)
				{
					UIEventListener lis = UIEventListener.Get(slotP.gameObject);
					// The 1-based slot number is boxed as an int; OnClickSlot unboxes it with
					// (int).
					lis.parameter = (System.Object)(i + 1);
					lis.onClick = OnClickSlot;
				}
				Transform valueP = (null != slotP ? slotP.FindChild("Val") : null);
				m_titleLabel[i] = (null != valueP ? valueP.GetComponent<UILabel>() : null);
			}
		}
		// 加载称号列表
		if(null == s_info)
		{
			s_info = new GS2U_OwnTitleList();
		}
		if(null == s_info.m_titleInfoList)
		{
			s_info.m_titleInfoList = new List<TitleInfo>(); 
		}
		
		SetupUI();
		// 装备栏称号
		SetupEquiped();
		// 称号状态改变
		_OnTitleStateChanged = OnStateChanged;
		// 获得称号
		_OnGetTitle = OnGetNewTitle;
		// 属性飞行
		Game.Sig.property.slot_AttributeChange_int += OnLpAttrChanged_int;
	}
	void OnDestroy()
	{
		Game.Sig.property.slot_AttributeChange_int -= OnLpAttrChanged_int;
		_OnTitleStateChanged = null;
		_OnGetTitle = null;
		if(null != s_info && null != s_info.m_titleInfoList)
		{

			// m_slotSetting and the Color and Edge entries hold what SetupEquiped last read from
			// props, plus effect choices made locally in OnClickTitle. Each id is cast to ushort,
			// so anything above 65535 wraps.
			U2GS_ChangeTitleState state = new U2GS_ChangeTitleState();

			state.m_titleSlot1 = (ushort)m_slotSetting[0];
			state.m_titleSlot2 = (ushort)m_slotSetting[1];
			state.m_titleSlot3 = (ushort)m_slotSetting[2];

			state.m_colorSlot = (ushort)m_effectSetting[(int)TitleSystemPanel.TSubType.Color];
			state.m_floorSlot = (ushort)m_effectSetting[(int)TitleSystemPanel.TSubType.Edge];

			Network.Networker.Instance.SendMessage(state);
		}
	}
	private void OnLpAttrChanged_int(PelnoTra.Character owner, RolebaseAttribute attr, int value, bool relativeValue)
	{
		if(null != owner && owner.IsLocal())
		{
			if(attr == RolebaseAttribute.TitleSlot1
			   || attr == RolebaseAttribute.TitleSlot2
			   || attr == RolebaseAttribute.TitleSlot3
			   || attr == RolebaseAttribute.TitleColorSlot
			   || attr == RolebaseAttribute.TitleFloorSlot
			   )
			{
				// The attribute becomes a position counted from TitleSlot1, so TitleSlot2 gives 2
				// if the slot attributes are consecutive. value is the new title id, or 0 when a
				// slot is cleared. Positions outside 1..KMaxSlot get no fly target in
				// OnStateChanged.
				OnStateChanged(value, (int)attr - (int)RolebaseAttribute.TitleSlot1 + 1);
			}
		}
	}
	// 称号状态改变
	private void OnStateChanged(int id, int state)
	{
		// Only word titles animate. The grid cell is found by name, because SetupGrid names each
		// cell with the title id. Its Val child is cloned as the flying label.
		Database.TitleSystem title = Database.TitleSystem.Get(id);
		if(null != title && title.type1 == (int)TType.Word
			&& null != m_wordGrid)
		{
			Transform ti = m_wordGrid.transform.FindChild(title.id.ToString());
			Transform slot = (state > 0 && state <= KMaxSlot && null != m_titleLabel[state - 1]
												  ? m_titleLabel[state - 1].transform : null);
			// 播放飞行动画
			UILabel ul = m_flyLabel.Find( (UILabel o) => o.text == title.title);
			if(null != ti && null != slot && null == ul)
			{
				GameObject flyLabel = Instantiate(ti.FindChild("Val").gameObject) as GameObject;
				flyLabel.transform.parent = transform;
				flyLabel.transform.localRotation = Quaternion.identity;
				flyLabel.transform.localScale = Vector3.one;
				flyLabel.transform.position = ti.position;
				UILabel label = NGUITools.AddMissingComponent<UILabel>(flyLabel);
				label.text = title.title;
				m_flyLabel.Add(label);
				float distance = Vector3.Distance(ti.position, slot.position);
				// The duration is half the world distance, so a cell 2 units from its slot flies
				// for 1 second.
				TweenPosition tp = TweenPosition.Begin(flyLabel, 0.5f * distance, slot.position, true);
				tp.onFinished.Add(new EventDelegate(delegate 
				{
					// 装备栏称号
					if(null != s_info)
					{
						// The slot labels refresh when the flight lands, not when it starts.
						SetupEquiped();
					}
					if(null != flyLabel)
					{
						DestroyImmediate(flyLabel);
					}
					
					m_flyLabel.Remove(label);
				}));
				// Returning here skips the immediate refresh below, so the slot text does not
				// change before the label arrives.
				return;
			}
		}
		{
			// 装备栏称号
			if(null != s_info)
			{
				// Effects, cleared slots, missing cells, invalid positions and titles already in
				// flight all refresh at once.
				SetupEquiped();
			}
		}
	}
	// 成就获取到新称号
	private void OnGetNewTitle(int id, int state)
	{
		Database.TitleSystem title = Database.TitleSystem.Get(id);
		if(null != s_info)
		{
			// An id not in the table passes End, which rebuilds both grids.
			SetupUI(null != title ? (TType)title.type1 : TType.End);
		}
	}
	/// <summary>
	/// Orders by rank from low to high for List.Sort, so lower ranks come first within each owned
	/// and unowned group.
	/// </summary>
	int CompareRank(Database.TitleSystem a, Database.TitleSystem b)
	{
		if(a.rank > b.rank)
		{
			return 1;
		}
		else if(a.rank == b.rank)
		{
			return 0;
		}
		return -1;
	}
	private void SetupEquiped()
	{
		PelnoTra.Scene scene = WorldState.activeScene;
		PelnoTra.LocalPlayer lp = (null != scene ? scene.GetLocalPlayer() : null);
		if(null != lp)
		{
			// With no local player the previous settings are kept and only the labels are redrawn.
			m_slotSetting[0] = lp.props.GetBaseProp<int>(RolebaseAttribute.TitleSlot1);
			m_slotSetting[1] = lp.props.GetBaseProp<int>(RolebaseAttribute.TitleSlot2);
			m_slotSetting[2] = lp.props.GetBaseProp<int>(RolebaseAttribute.TitleSlot3);
			m_effectSetting[(int)TSubType.Color] = lp.props.GetBaseProp<int>(RolebaseAttribute.TitleColorSlot);
			m_effectSetting[(int)TSubType.Edge] = lp.props.GetBaseProp<int>(RolebaseAttribute.TitleFloorSlot);
		}
		
		for(int i = 0; i < m_slotSetting.Length; ++i)
		{
			if(null != m_titleLabel[i])
			{
				if(m_slotSetting[i] == 0)
				{
					m_titleLabel[i].text = TextManager.GetText_S(TextDef.title_empty);
				}
				else
				{
					// A non-zero id missing from the table leaves the label's previous text.
					Database.TitleSystem title = Database.TitleSystem.Get(m_slotSetting[i]);
					if(null != title)
					{
						m_titleLabel[i].text = title.title;
					}
				}
			}
		}
		// prev joins the texts of the non-empty slots in slot order and becomes the preview text.
		string prev = string.Empty;
		for(int i = 0; i < KMaxSlot; ++i)
		{
			if(m_slotSetting[i] == 0)
			{
				m_titleLabel[i].text = TextManager.GetText_S(TextDef.title_empty);
			}
			else if(null != m_titleLabel[i])
			{
				prev += m_titleLabel[i].text;
			}
		}

		if(null != m_titleView)
		{
			// 隐藏
			for(int i = 0; i < m_titleView.transform.parent.childCount; ++i)
			{
				// Every child under the preview's parent is hidden. This includes the Val, edge
				// and effect children that SetupEffect created earlier, so old effects disappear
				// before the current ones are applied again.
				m_titleView.transform.parent.GetChild(i).gameObject.SetActive(false);
			}
			// 本体
			m_titleView.overflowMethod = UILabel.Overflow.ShrinkContent;
			m_titleView.text = prev;
			m_titleView.color = Color.white;
			m_titleView.transform.gameObject.SetActive(true);
			
			// 特效
			for(int i = 0; i < m_effectSetting.Length; ++i)
			{
				Database.TitleSystem effect = Database.TitleSystem.Get(m_effectSetting[i]);
				if(null != effect)
				{
					// Each effect is sized from the preview label plus 20 width and 10 height of
					// padding, on base depth 5.
					SetupEffect(effect, m_titleView.transform.parent.gameObject, prev, 5, m_titleView.width + 20, m_titleView.height + 10, Color.white);
				}
			}
		}
	}
	private void SetupUI(TType type = TType.End)
	{
		// Lists are keyed by ownership (true for owned), one pair for words and one for effects.
		// Titles of any other type1 are not listed.
		Dictionary<bool, List<Database.TitleSystem>> ts = new Dictionary<bool, List<Database.TitleSystem>>();
		Dictionary<bool, List<Database.TitleSystem>> effs = new Dictionary<bool, List<Database.TitleSystem>>();
		ts[true] = new List<Database.TitleSystem>();
		ts[false] = new List<Database.TitleSystem>();
		effs[true] = new List<Database.TitleSystem>();
		effs[false] = new List<Database.TitleSystem>();
		// 查找数据
		List<int> ids = Database.TitleSystem.GetKeys(false);
		{
			for(int i = 0; i < ids.Count; ++i)
			{
				// Ownership is found by scanning the cached list for each table id.
				bool has = s_info.m_titleInfoList.Exists((TitleInfo info) => (info.m_titleID == ids[i]));
				Database.TitleSystem title = Database.TitleSystem.Get(ids[i]);
				if(title.type1 == (int)TType.Word)
				{
					ts[has].Add(title);
				}
				else if(title.type1 == (int)TType.Effect)
				{
					effs[has].Add(title);
				}
			}
		}
		// The default End rebuilds both grids; OnGetNewTitle narrows this to the grid of the new
		// title's type.
		if(type == TType.Word || type == TType.End)
		{
			// 称号显示
			SetupList(ts, m_wordGrid);
		}
		if(type == TType.Effect || type == TType.End)
		{
			// 效果显示
			SetupList(effs, m_effectGrid);
		}
	}
	
	private void SetupList(Dictionary<bool, List<Database.TitleSystem>> titles, UIGrid grid)
	{
		if(null != grid && null != titles)
		{
			int idx = 0;
			float offy = 0.0f;
			Transform gt = grid.transform;
			// The grid's first child is the template, and SetupGrid also reuses it as cell 0.
			Transform prefab = (null != gt ? gt.GetChild(0) : null);
			UIScrollView scrollView = (null != gt ? gt.parent.GetComponent<UIScrollView>() : null); 
			UIPanel pan = (null != gt ? gt.parent.GetComponent<UIPanel>() : null); 
			Vector2 gridSize = new Vector2(grid.cellWidth, grid.cellHeight);
			// The width and height of the panel's final clip region put the first row at the top
			// edge. The value is zero when there is no scroll view.
			Vector2 clipSize = (null != scrollView ? new Vector2(pan.finalClipRegion.z, pan.finalClipRegion.w) : Vector2.zero);	// 裁剪大小
			
			foreach(KeyValuePair<bool, List<Database.TitleSystem>> kvp in titles)
			{
				kvp.Value.Sort(CompareRank);
				// idx is passed by reference, so the second group's cells continue after the
				// first's in one run of positions. offy stays 0.
				SetupTitle(gt, prefab.gameObject, ref idx, kvp.Value, kvp.Key, offy, ref clipSize, ref gridSize, grid.maxPerLine);
			}
			if(scrollView)
			{
				scrollView.ResetPosition();
			}
		}
	}
	private void SetupTitle(Transform parent, GameObject prefab, ref int i, List<Database.TitleSystem> titles, bool isGeted,
	                        float offy, ref Vector2 scrollSize, ref Vector2 gridSize, int maxPerLine)
	{
		if(null != titles)
		{
			for(int idx = 0; idx< titles.Count; ++idx)
			{
				SetupGrid(parent, prefab, i++, titles[idx], isGeted, offy, ref scrollSize, ref gridSize, maxPerLine);
			}
		}
	}
	private void SetupGrid(Transform parent, GameObject prefab, int i, Database.TitleSystem title, bool isGeted,
	                       float offy, ref Vector2 scrollSize, ref Vector2 gridSize, int maxPerline)
	{
		GameObject go = null;
		// Existing children are reused by index, and cells past them are created from the
		// template.
		if(i < parent.childCount)
		{
			go = parent.GetChild(i).gameObject;
		}
		else
		{
			go = NGUITools.AddChild(parent.gameObject, prefab);
		}
		go.SetActive(true);
		// Naming the cell with the title id lets OnStateChanged find it with FindChild.
		go.name = title.id.ToString();
		// 位置
		if(maxPerline > 1)
		{
			// Cells are centred in rows, with integer division picking the row. With maxPerline 2,
			// cell 200x60, clip height 400: i=0 gives (-100, 170), and i=3 gives
			// x=(1-1+0.5)*200=100, y=200+(-1-0.5)*60=110.
			go.transform.localPosition = new Vector3((i % maxPerline - maxPerline / 2.0f  + 0.5f) * gridSize.x, scrollSize.y / 2.0f + (- i / maxPerline - 0.5f) * gridSize.y - offy, 0.0f);
		}
		else
		{
			go.transform.localPosition = new Vector3(0.0f, scrollSize.y / 2.0f + (- i / maxPerline - 0.5f) * gridSize.y - offy, 0.0f);
		}
		// 拖拽
		NGUITools.AddMissingComponent<UIDragScrollView>(go);
		// 添加按钮
		NGUITools.AddMissingComponent<BoxCollider>(go).size = gridSize;
		Title tie = NGUITools.AddMissingComponent<Title>(go);
		tie.Setup(title, isGeted);
		// 详细信息
		UIEventListener lis = NGUITools.AddMissingComponent<UIEventListener>(go);
		lis.onClick = OnClickTitle;
		// The table entry is stored as the parameter and read back in OnClickTitle.
		lis.parameter = title;
	}
	// 称号详情
	private void SetupDetail(Database.TitleSystem title, bool isGeted)
	{
		if(null != title)
		{
			// 名称
			Transform t = transform.FindChild("ItemDetail/Name");
			UILabel lbl = (null != t ? t.GetComponent<UILabel>() : null);
			if(lbl)
			{
				// A hidden title (hide not 0) shows "????" until it is owned.
				lbl.text = (isGeted || title.hide == 0 ? title.title : "????");
			}
			
			// 描述
			t = transform.FindChild("ItemDetail/From");
			lbl = (null != t ? t.GetComponent<UILabel>() : null);
			if(lbl)
			{
				lbl.text = title.describe;
			}
			// 时限
			t = transform.FindChild("ItemDetail/Time");
			lbl = (null != t ? t.GetComponent<UILabel>() : null);
			if(lbl)
			{
				string str = string.Empty;
				str = TextManager.GetText_S(TextDef.title_time_line);
				// A time of 0 or less means no limit; any other value is shown in hours.
				if(title.time <= 0)
				{
					str += ": " + TextManager.GetText_S(TextDef.title_time_no_limit);
				}
				else
				{
					str += ": " + title.time + TextManager.GetText_S(TextDef.hour);
				}
				lbl.text = str;
			}
		}
	}
	private void OnClickTitle(GameObject go)
	{
		UIEventListener lis = go.GetComponent<UIEventListener>();
		Title tt = go.GetComponent<Title>();
		Database.TitleSystem title = (null != lis ? (Database.TitleSystem)lis.parameter : null);
		if(null != title)
		{
			OnSelectTitle(title, tt.enable);
			// 可选择的称号或效果
			Transform parent = (title.type1 == (int)TType.Word ? m_wordGrid.transform : m_effectGrid.transform);
			for(int i = 0; i < parent.childCount; ++i)
			{
				// 选中图标
				Title ti = parent.GetChild(i).GetComponent<Title>();
				if(ti)
				{
					ti.Select(tt);
				}
			}
			if(tt.enable)
			{
				PelnoTra.Scene scene = WorldState.activeScene;
				PelnoTra.LocalPlayer lp = (null != scene ? scene.GetLocalPlayer() : null);
				// Example: slots [5,0,0], slot 2 selected, click title 5. oriSlot becomes 1 and
				// desSlot becomes TitleSlot1+1. TitleSlot1 is cleared, then TitleSlot2 is set to
				// 5.
				int oriSlot = 0;	// 保存上次位置
				int desSlot = m_selectSlot;	// 可用的装备位置
				// 查找可用装备栏
				for(int i = 0; i < m_slotSetting.Length; ++i)
				{
					if(m_slotSetting[i] == title.id)
					{
						oriSlot = i+1;
					}
				}
				if(title.type1 == (int)TType.Word)
				{
					// With no slot selected, a word title goes to the first empty slot. If none is
					// empty, desSlot stays 0.
					if(desSlot == 0)
					{
						// 查找可用栏位
						for(int i = 0; i < m_slotSetting.Length; ++i)
						{
							if(m_slotSetting[i] == 0)
							{
								desSlot = i+1;
								break;
							}
						}
					}
					if(desSlot > 0)
					{
						// Converts the 1-based slot to its attribute, which assumes TitleSlot1 to
						// TitleSlot3 are consecutive.
						desSlot += (int)RolebaseAttribute.TitleSlot1 - 1;
					}
				}
				else if(title.type1 == (int)TType.Effect && title.type2 > (int)TSubType.None && title.type2 < (int)TSubType.End)
				{
					switch((TSubType)title.type2)
					{
					case TSubType.Color:
						desSlot = (int)RolebaseAttribute.TitleColorSlot;
						break;
					case TSubType.Edge:
						desSlot = (int)RolebaseAttribute.TitleFloorSlot;
						break;
					case TSubType.Effect:
						desSlot = 0;
						break;
					}
					// Clicking the equipped effect again unequips it and clears its prop. The
					// Effect subtype has no prop, so it is tracked only in m_effectSetting.
					if(m_effectSetting[title.type2] != title.id)
					{
						m_effectSetting[title.type2] = title.id;
					}
					else
					{
						m_effectSetting[title.type2] = 0;
						if(desSlot > 0 && null != lp)
						{
							lp.props.SetBaseProp((RolebaseAttribute)desSlot, 0);
						}
						desSlot = 0;
					}
				}
				
				// A title already in a slot, with no slot selected, only shows the equipped
				// prompt; nothing is written.
				if(oriSlot > 0 && m_selectSlot == 0)
				{
					// 提示选中装备
					Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, 
					                                            TextManager.GetText_S(TextDef.title_equiped), 
					                                            null, 
					                                            null, 
					                                            0, 
					                                            MsgPriority.Low, 
					                                            true);
				}
				else
				{
					// Moving a title to another slot clears its old slot first, so one title never
					// fills two slots.
					if(oriSlot > 0 && m_selectSlot != oriSlot)
					{
						if(null != lp)
						{
							lp.props.SetBaseProp((RolebaseAttribute)(oriSlot + (int)RolebaseAttribute.TitleSlot1 - 1), 0);
						}
					}
					// 设置称号
					if(desSlot > 0)
					{
						if(null != lp)
						{
							lp.props.SetBaseProp((RolebaseAttribute)desSlot, title.id);
						}
					}
					else if(title.type1 == (int)TType.Word)
					{
						// Only word titles prompt for a slot; effects that resolved to 0 end
						// quietly.
						Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, 
						                                            TextManager.GetText_S(TextDef.title_select_slot), 
						                                            null, 
						                                            null, 
						                                            0, 
						                                            MsgPriority.Low, 
						                                            true);
					}
				}
			}
			else
			{
				// 获取方法
				string acquire = title.type1 == (int)TType.Word ? TextManager.GetText_S(TextDef.title_tips_ungeted_word) : TextManager.GetText_S(TextDef.title_tips_ungeted_effect);
				// 提示称号
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, 
				                                            acquire, 
				                                            null, 
				                                            null, 
				                                            0, 
				                                            MsgPriority.Low, 
				                                            true);
			}
		}
	}
	private void OnSelectTitle(Database.TitleSystem title, bool isGeted)
	{
		m_selectTitle = title;
		SetupDetail(title, isGeted);
	}
	private void OnClickSlot(GameObject go)
	{
		UIEventListener lis = go.GetComponent<UIEventListener>();
		if(lis)
		{
			int slot = (int)lis.parameter;
			// Clicking the selected slot again unequips its title, if any, and deselects it.
			// Clicking another slot only selects it.
			if(m_selectSlot == slot)
			{
				if(m_selectSlot > 0 && m_selectSlot <= KMaxSlot)
				{
					if(m_slotSetting[m_selectSlot - 1] > 0)
					{
						PelnoTra.Scene scene = WorldState.activeScene;
						PelnoTra.LocalPlayer lp = (null != scene ? scene.GetLocalPlayer() : null);
						if(null != lp)
						{
							lp.props.SetBaseProp((RolebaseAttribute)(m_selectSlot + (int)RolebaseAttribute.TitleSlot1 - 1), 0);
						}
					}
				}
				m_selectSlot = 0;
			}
			else
			{
				m_selectSlot = slot;
			}
			// 显示选中效果
			for(int i = 0; i < KMaxSlot; ++i)
			{
				Transform sel = (null != m_titleLabel[i] ? m_titleLabel[i].transform.parent.FindChild("Sel") : null);
				if(sel)
				{
					// Only the selected slot shows its Sel marker; m_selectSlot 0 hides all
					// markers.
					sel.gameObject.SetActive(i == m_selectSlot - 1);
				}
			}
		}
	}
	// 设置称号特效
	public static void SetupEffect(Database.TitleSystem effect, GameObject go, string text, int depth, int w, int h, Color clr)
	{
		// Works on any object. It creates children named Val, edge and effect and reuses them on
		// later calls, which SetupEquiped relies on when it hides them.
		if(null == effect || null == go)
		{
			return;
		}

		switch((TitleSystemPanel.TSubType)effect.type2)
		{
		case TitleSystemPanel.TSubType.Color:
		{
			// 替换颜色
			Transform t = go.transform.FindChild("Val");
			if(null == t)
			{
				GameObject effectd = NGUITools.AddChild(go);
				effectd.name = "Val";
				t = effectd.transform;
			}
			t.gameObject.SetActive(true);
			UILabel colorLabel = NGUITools.AddMissingComponent<UILabel>(t.gameObject);
			UIResourPath.SetNormalFont(colorLabel, FontStyle.Normal);
			colorLabel.depth = depth+ 20;

			// Wraps the text in NGUI colour markup. The table's param supplies the colour, and [-]
			// ends it.
			colorLabel.text = "[" + effect.param + "]" + text + "[-]";

			break;
		}
		case TitleSystemPanel.TSubType.Edge:
		{
			// 替换边框
			string edgeName = effect.param;
			// Strips everything up to the first backslash, or, if there is none, the first slash.
			// "frame/gold" gives "gold", but "a/b/c" gives "b/c".
			int rpos = edgeName.IndexOf('\\');
			if(rpos < 0)
			{
				rpos = edgeName.IndexOf('/');
			}
			if(rpos >= 0)
			{
				edgeName = edgeName.Substring(rpos + 1);
			}
			Transform t = go.transform.FindChild("edge");
			if(null == t)
			{
				GameObject edge = NGUITools.AddChild(go);
				edge.name = "edge";
				t = edge.transform;
			}
			t.gameObject.SetActive(true);
			UISprite ueff = NGUITools.AddMissingComponent<UISprite>(t.gameObject);
			UIResourPath.SetAllSprite(ResourceType.Tittle, ueff, edgeName);
			ueff.depth = depth + 1;
			ueff.color = clr;
			UISpriteData uisf = (null != ueff.atlas ? ueff.atlas.GetSprite(edgeName) : null);

			// 显示地点
			switch((TitleSystemPanel.TShowType)effect.position)
			{
			case TitleSystemPanel.TShowType.Slide:
				// 流光特殊处理
				ueff.type = UIBasicSprite.Type.Sliced;
				ueff.width = w + 50;
				ueff.height = uisf.height;
				t.localPosition = new Vector3(0 , 0, 0);
				break;
			case TitleSystemPanel.TShowType.Left:
				ueff.type = UIBasicSprite.Type.Simple;
				if(null != uisf)
				{
					ueff.width = uisf.width;
					ueff.height = uisf.height;
				}
				// Places the sprite just left of the text. For w=120 and sprite width 40, the
				// centre is at -80, spanning -100 to -60, which touches a label spanning -60 to
				// 60.
				t.localPosition = new Vector3(-(w + ueff.width) / 2, 0, 0);
				break;
			case TitleSystemPanel.TShowType.Center:
				ueff.type = UIBasicSprite.Type.Simple;
				if(null != uisf)
				{
					ueff.width = uisf.width;
					ueff.height = uisf.height;
				}
				t.localPosition = new Vector3(0 , 0, 0);
				break;
			case TitleSystemPanel.TShowType.Right:
				ueff.type = UIBasicSprite.Type.Simple;
				if(null != uisf)
				{
					ueff.width = uisf.width;
					ueff.height = uisf.height;
				}
				// Mirrors the left case onto the right side of the text.
				t.localPosition = new Vector3((w + ueff.width) / 2, 0, 0);
				break;
			}
			break;
		}
		case TitleSystemPanel.TSubType.Effect:
		{
			// 替换特效
			Transform t = go.transform.FindChild("effect");
			if(null == t)
			{
				GameObject effectd = NGUITools.AddChild(go);
				effectd.name = "effect";
				t = effectd.transform;
			}
			t.gameObject.SetActive(true);
			// 清空
			while(t.childCount > 0)
			{
				// DestroyImmediate is needed so childCount drops on each pass. A deferred destroy
				// would leave the loop condition true.
				DestroyImmediate(t.GetChild(0).gameObject);
			}
			// The loaded prefab is added under the effect child; a failed load adds nothing.
			ResourcesManager.sharedInstance.SyncLoadAsset(effect.param, AssetsUtils.m_extPrefab, (UnityEngine.Object prefab) => 
			{
				if(prefab)
				{
					NGUITools.AddChild(t.gameObject, (GameObject)prefab);
				}
			});
			break;
		}
		}
	}
}
