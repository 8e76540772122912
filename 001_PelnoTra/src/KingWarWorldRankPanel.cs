/*
 * Shows a ranking panel that opens the scene or reactivates an existing one, then lists the
 * message's entries sorted by value, highest first. Rows are child nodes named "0", "1", …;
 * missing rows are cloned from the "0" template, and leftover rows from a longer earlier list are
 * hidden. The player's own rank and damage come from two static fields read in Awake, and two
 * setters reuse the same labels for a ranking-and-damage view or a kill-count view.
 */
using UnityEngine;
using Network;
using Network.Messages;
using System.Collections.Generic;
using System;
using Common;
using Locale;

public class KingWarWorldRankPanel : UIScene {
	private Transform m_list;
	private Transform m_node;
	private UILabel m_myRankLabel;
	private UILabel m_myHurtLabel;
	private UILabel m_RankLabel;
	private UILabel m_HurtLabel;
	/// <summary>
	/// These statics are shared by every instance and read in Awake, so they must be set before the
	/// panel object is created.
	/// </summary>
	public static int m_myHurt = 0;
	public static int m_myRank = 0;

	public static KingWarWorldRankPanel Open(GS2U_ActivityMapRankData msg){
		KingWarWorldRankPanel logicObj = Singleton<UIManager>.Instance.FindUISceneByType<KingWarWorldRankPanel> ();
		if (logicObj == null) {
			logicObj = Singleton<UIManager>.Instance.OpenScene<KingWarWorldRankPanel> ("UI/Panel/Daily/BossBattleRankPanel");
		}else {
			logicObj.gameObject.SetActive (true);
		}
		logicObj.GenList (msg);
		return logicObj;
	}

	private void Awake () {
		UIEventListener.Get(transform.Find("Anchor/Offset/ButtonClose").gameObject).onClick = OnClose;
		m_list = transform.Find("Anchor/Offset/List");
		m_node = transform.Find("Anchor/Offset/List/0");
		m_myRankLabel = transform.Find("Anchor/Offset/MyRank/Value").GetComponent<UILabel>();
		m_myHurtLabel = transform.Find("Anchor/Offset/MyRank/HurtValue").GetComponent<UILabel>();
		m_RankLabel = transform.Find("Anchor/Offset/MyRank/RankLabel").GetComponent<UILabel>();
		m_HurtLabel = transform.Find("Anchor/Offset/MyRank/HurtLabel").GetComponent<UILabel>();
		// A rank of zero or less shows a placeholder text instead of a number.
		m_myRankLabel.text = m_myRank <= 0 ? TextManager.GetText_S (TextDef.EliteScene_aName) : m_myRank.ToString();
		m_myHurtLabel.text = m_myHurt.ToString();
	}

	/// <summary>
	/// Sorts the message's list in place, descending by m_value.
	/// </summary>
	private void GenList(GS2U_ActivityMapRankData msg){
		// The template is row "0", so it is hidden first and shown again only when there is at
		// least one entry.
		m_node.gameObject.SetActive(false);
		if(msg == null){return;}
		List<ActivityMapRankData> list = msg.m_data;
		if(list == null){return;}
		list.Sort(delegate(ActivityMapRankData a, ActivityMapRankData b) {
			return b.m_value.CompareTo(a.m_value);
		});
		m_node.gameObject.SetActive(list.Count > 0);
		int count = 0;
		for(int i = 0; i < list.Count; i ++){
			Transform node = m_list.Find(count.ToString());
			if(node == null){
				GameObject go = GameObject.Instantiate(m_node.gameObject) as GameObject;
				node = go.transform;
				node.name = count.ToString();
				node.parent = m_list;
				node.localScale = Vector3.one;
				node.gameObject.layer = m_list.gameObject.layer;
				// New rows are spaced 60 units apart from y = 175; for example, row 3 sits at y =
				// -5.
				node.localPosition = new Vector3(0, 175 - 60 * count, 0);
			}
			node.gameObject.SetActive(true);
			ActivityMapRankData data = list[i];
			UILabel rank = node.Find ("Rank").GetComponent<UILabel> ();
			UISprite icon = node.Find ("Icon").GetComponent<UISprite> ();
			// The first three rows show medal sprites instead of numbers; later rows show count +
			// 1, so the fourth row shows 4.
			if (i < 3) {
				rank.gameObject.SetActive (false);
				icon.gameObject.SetActive (true);
				if (count == 0) {
					icon.spriteName = "rank_rich";
				} else if (count == 1) {
					icon.spriteName = "rank_white";
				} else {
					icon.spriteName = "rank_black";
				}
			} else {
				rank.gameObject.SetActive (true);
				icon.gameObject.SetActive (false);
				rank.text = (count + 1).ToString ();
			}
			node.Find("Name").GetComponent<UILabel>().text = data.m_name;
			node.Find("Value").GetComponent<UILabel>().text = data.m_value.ToString();
			count ++;
		}
		// Hides rows left over from an earlier, longer list, stopping at the first missing name.
		Transform extra = m_list.Find(count.ToString());
		while(extra != null){
			extra.gameObject.SetActive(false);
			count ++;
			extra = m_list.Find(count.ToString());
		}
	}

	public void SetMyRankingAndDamage( GS2U_MyRankingAndDamage msg ){
		if(msg == null)
			return;
		// Switches the rank caption and fills both values from the message.
		m_RankLabel.text = TextManager.GetText_S(TextDef.W_I_ROB_2);
		m_myRankLabel.text = msg.m_ranking.ToString();
		m_myHurtLabel.text = msg.m_damage.ToString();
	}

	public void SetMyKillNumber( GS2U_MyKillNumber msg ){
		if(msg == null) return;
		// Hides the damage row and reuses the rank label for the kill count.
		m_myHurtLabel.gameObject.SetActive( false );
		m_HurtLabel.gameObject.SetActive( false );
		m_RankLabel.text = TextManager.GetText_S(TextDef.M_CampBattle_KillNumber);
		m_myRankLabel.text = msg.m_killNumber.ToString();
	}

	protected override void OnPreDestroy () {
		// Walks backwards so that removing children never shifts the indices still to visit; the
		// child at index 0 is kept.
		for(int i = m_list.childCount - 1; i > 0; i --){
			Destroy(m_list.GetChild(i).gameObject);
		}
	}

	private void OnClose(GameObject go){
		// Closing goes through UIManager rather than deactivating the object here.
		Singleton<UIManager>.Instance.CloseScene (this);
	}
}
