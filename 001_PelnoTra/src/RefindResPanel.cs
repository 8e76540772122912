/*
 * Lists resources the player can still recover from daily activities and asks the server to
 * recover them, either one entry or all of them. Requests use type 0 from the gold buttons and
 * type 1 from the diamond buttons. Awake wires the buttons, subscribes DisplayRefindList to the
 * player's refind signal, requests fresh data and draws whatever list DailyActiveManager already
 * holds. DisplayRefindList reuses or clones the hidden template row for each entry that has a
 * FindRes record, and DisplayRefindOne fills one row and attaches its entry to the row's buttons.
 * Diamond purchases go through a confirmation dialog whose callback sends the request, while gold
 * purchases are sent directly.
 */
using Common;
using UnityEngine;
using System;
using System.Collections.Generic;
using Network;
using Locale;
using Network.Messages;
using Database;

public class RefindResPanel : UIScene
{
	private Transform          m_list; // 显示列表
	private Transform          m_node; // 默认模板
	private UILabel            m_noTip;
	private uint               m_tempID;
	
	private void Awake()
	{
		m_list = transform.FindChild("List");
		m_node = m_list.Find("0");
		m_node.gameObject.SetActive(false);
		
		UILabel label = transform.Find("ActiveDegree/Describle").GetComponent< UILabel >();
		label.text = Locale.TextManager.GetText_S(Locale.TextDef.DailyActive_5);
		
		m_noTip = transform.Find("Tip").GetComponent< UILabel >();
		m_noTip.text = Locale.TextManager.GetText_S(Locale.TextDef.DailyActive_9);

		// by gold 全部找回
		UIEventListener.Get(transform.FindChild("ActiveDegree/ButtonGold").gameObject).onClick += 
			delegate(GameObject _go)
			{
				// Here the diamond total only decides whether any entry is recoverable, and the
				// gold request is then sent without confirmation. Entries with no FindRes record
				// add nothing.
				int costDiamond = 0;
				List<RefindResInfo> tmpAry = DailyActiveManager.Instance.RefindResList;
				for(int i = 0; tmpAry != null && i < tmpAry.Count; ++i)
				{
					RefindResInfo info = tmpAry[i];
					if( info.m_number > 0 )
					{
						Database.FindRes dbResDef = Database.FindRes.Get( (int)info.m_id );
						if( dbResDef != null )
						{
							costDiamond += dbResDef.use_diamond * info.m_number;
						}
					}
				}
				
				if( costDiamond > 0 )
				{
					// 发协议
					U2GS_RefindResAll reqAll = new U2GS_RefindResAll();
					reqAll.m_type = 0;
				    Network.Networker.Instance.SendMessage(reqAll);
				}
				else
				{
					// 找回列表为空
					SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.DailyActive_9), null, null, 0, MsgPriority.Low, true);
				}
			};
		
		// by diamond 全部找回
		UIEventListener.Get(transform.FindChild("ActiveDegree/ButtonDiamond").gameObject).onClick += 
			delegate(GameObject _go)
			{
				int costDiamond = 0;
				List<RefindResInfo> tmpAry = DailyActiveManager.Instance.RefindResList;
				for(int i = 0; tmpAry != null && i < tmpAry.Count; ++i)
				{
					RefindResInfo info = tmpAry[i];
					if( info.m_number > 0 )
					{
						Database.FindRes dbResDef = Database.FindRes.Get( (int)info.m_id );
						if( dbResDef != null )
						{
							// This is the total shown in the confirmation message. For example,
							// one entry at use_diamond 10 with 2 left plus one at 5 with 3 left
							// gives 35.
							costDiamond += dbResDef.use_diamond * info.m_number;
						}
					}
				}
				
				if( costDiamond > 0 )
				{
					string msg = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.DailyActive_4), costDiamond);
					ButtonInformation buyInfo = new ButtonInformation();
					buyInfo.buttonName = Locale.TextManager.Instance.GetTextConfirm();
					buyInfo.buttonFunc = ComfirmBuyAll;
					
					ButtonInformation cancel = new ButtonInformation();
					cancel.buttonName = Locale.TextManager.Instance.GetTextCancel();
					cancel.buttonFunc = null;
					
					SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, msg, buyInfo, cancel, 0, MsgPriority.Low, true);
				}
				else
				{
					// 找回列表为空
					SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.DailyActive_9), null, null, 0, MsgPriority.Low, true);
				}
			};
		
		// The handler is subscribed before the request goes out so the server's reply redraws the
		// list. OnPreDestroy removes it.
		Game.Sig.player.slot_RefindRes += this.DisplayRefindList;
		
		// 请求数据
		RefindResList req = new RefindResList();
		req.m_resList = null;
		Network.Networker.Instance.SendMessage(req);
		
		// Draws the cached list straight away. If that list is null, only the empty tip shows.
		DisplayRefindList(DailyActiveManager.Instance.RefindResList);
	}
	
	protected override void OnPreDestroy()
	{
		// Clears the cached list, then destroys every child except index 0, which is expected to
		// be the template row.
		DailyActiveManager.Instance.RefindResList = null;
		
		for(int i = m_list.childCount - 1; i > 0; --i)
		{
			UnityEngine.Object.Destroy(m_list.GetChild(i).gameObject);
		}
		
		Game.Sig.player.slot_RefindRes -= this.DisplayRefindList;
	}
	
	void DisplayRefindList(List<RefindResInfo> ary)
	{
		// 默认是隐藏的
		m_node.gameObject.SetActive(false);
		
		m_noTip.gameObject.SetActive(true);
		
		// 计算相对位置
		Vector3 v3 = m_node.GetComponent< BoxCollider >().size;
		float width = v3.x;
		// Rows are laid out left to right, starting half the spare clip width left of centre. A
		// clip width of 800 and a row width of 200 give a space of 300, so rows sit at x = -300,
		// -100, 100 and so on.
		float space = (m_list.GetComponent< UIPanel >().baseClipRegion.z - width) / 2f;
		
		int node_index = 0;
		for(int i = 0; ary != null && i < ary.Count; ++i)
		{
			RefindResInfo info = ary[i];
			
			var findRes   = Database.FindRes.Get((int)info.m_id);
			if( findRes == null ) 
				continue;
			
			// Rows are found by their index name, so the template named "0" serves as the first
			// row and later rows are clones renamed to their index.
			Transform node_TF = m_list.Find(node_index.ToString());
			if( node_TF == null )
			{
				GameObject nodeGO = Instantiate(m_node.gameObject) as GameObject;
				node_TF = nodeGO.transform;
				node_TF.parent = m_list;
				node_TF.name = node_index.ToString();
				node_TF.localScale = Vector3.one;
			}
			
			node_TF.localPosition = new Vector3(-space + width*node_index, m_node.localPosition.y, 0f);
			node_TF.gameObject.SetActive(true);
			
			// 当显示列表时
			m_noTip.gameObject.SetActive(false);
			
			DisplayRefindOne( node_TF, info, findRes);
			
			node_index++;
		}
		
		// Destroys rows left over from a longer earlier list. At least one child, the template, is
		// always kept, even when nothing is shown.
		for (int i = m_list.childCount - 1, maxCount = Math.Max(node_index, 1) ; i >= maxCount; --i)
		{
			UnityEngine.Object.Destroy(m_list.GetChild(i).gameObject);
		}
	}
	
	void DisplayRefindOne(Transform node, RefindResInfo info, FindRes d)
	{
		UILabel nameL  = node.Find("Name").GetComponent<UILabel>();
		UILabel countL = node.Find("Count").GetComponent<UILabel>();
		UILabel expL   = node.Find("EXP").GetComponent<UILabel>();
		UILabel goldL  = node.Find("Gold").GetComponent<UILabel>();
		Transform  stateIcon = node.Find("Finish");
		Transform  buttonG   = node.FindChild("ButtonGold");
		Transform  buttonD   = node.FindChild("ButtonDiamond");
		
		// 副本名称
		nameL.text  = d.name;
		
		// 次数
		countL.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.DailyActive_3), (int)info.m_number);
		
		// 经验
		expL.text   = string.Format("EXP:{0}", d.reward_exp);
		
		// 奖励
		string reward = string.Empty;
		// The first row of type_number is read as a wealth type followed by an amount. With fewer
		// than two values, the reward label stays empty.
		if( d.type_number != null && d.type_number.GetArrayCount() > 0 )
		{
			DataTable rewardDt = d.type_number.GetTable(0);
			if( rewardDt != null && rewardDt.GetArrayCount() >= 2 )
			{
				reward = string.Format("{0}:{1}", RoleDefine.GetNameOfWealthyType(rewardDt.GetInteger(0)), rewardDt.GetInteger(1));
			}
		}
		goldL.text = reward;
		
		// 判断状态
		bool bEnable = info.m_number > 0;
		UIEventListener.Get(buttonG.gameObject).onClick = OnButtonRefind;
		UIEventListener.Get(buttonD.gameObject).onClick = OnButtonRefind;
		// Each button carries its entry so that OnButtonRefind knows which id to recover.
		UIEventListener.Get(buttonG.gameObject).parameter = info;
		UIEventListener.Get(buttonD.gameObject).parameter = info;
		
		// Entries with nothing left show the finished icon instead of the buttons.
		stateIcon.gameObject.SetActive(!bEnable);
		buttonG.gameObject.SetActive(bEnable);
		buttonD.gameObject.SetActive(bEnable);
	}
	
	#region 按钮事件
	// 副本找回
	void OnButtonRefind(GameObject go)
	{
		RefindResInfo info = UIEventListener.Get(go).parameter as RefindResInfo;
		// The id is kept in a field because ComfirmBuyOne runs later from the dialog and reads it.
		// A later click overwrites it.
		m_tempID = info.m_id;
		
		// 购买单个
		if( go.name == "ButtonGold" )
		{
			// 发协议
            U2GS_RefindResOne req = new U2GS_RefindResOne();
            req.m_id = m_tempID;
			req.m_type = 0;
            Network.Networker.Instance.SendMessage(req);
		}
		else
		{
			// 弹框确认
			ButtonInformation tempConfirm = new ButtonInformation();
			tempConfirm.buttonName      = Locale.TextManager.Instance.GetTextConfirm();
			tempConfirm.buttonFunc      = ComfirmBuyOne;
					
			ButtonInformation tempCancel = new ButtonInformation();
			tempCancel.buttonName        = Locale.TextManager.Instance.GetTextCancel();
			tempCancel.buttonFunc        = null;
			
			int useDiamond = 0;
			Database.FindRes dbResDef = Database.FindRes.Get( (int)m_tempID );
			if( dbResDef != null )
			{
				// The prompt shows the row's per-unit use_diamond, not that value multiplied by
				// the remaining count.
				useDiamond = dbResDef.use_diamond;
			}
			
			string str = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.DailyActive_4), useDiamond);
					
			// 弹出确认界面
			SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg,
				str,
				tempConfirm,
				tempCancel,
				0, MsgPriority.Low, true);
		}
	}
	
	// 购买全部二级确认
	void ComfirmBuyAll()
	{
		// 发协议
		U2GS_RefindResAll req = new U2GS_RefindResAll();
		req.m_type = 1; // by 元宝
		Network.Networker.Instance.SendMessage(req);
	}
	
	// 购买单个二级确认
	void ComfirmBuyOne()
	{
		// 发协议
		U2GS_RefindResOne req = new U2GS_RefindResOne();
		req.m_id = m_tempID;
		req.m_type = 1;
		Network.Networker.Instance.SendMessage(req);
	}
	#endregion
}
