/*
 * Shows the arena hall of record as a list of rows, one per entry, with each entry's date, name,
 * server, career, force and arena value. It works like the current-rank list. ComponentStart sorts
 * the entries newest first, stops any running build, destroys old rows and counts how often the
 * local player appears. UpdateRank then fills the hidden template and clones it, one row per
 * frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Locale;
using Network.Messages;
using Goods;
using Database;

public class HistoryArenaRank : MonoBehaviour {

	private string[] m_rankIconName = {"rank_rich", "rank_white", "rank_black"};
	
	private UILabel[] m_rankInfoLab = new UILabel[6];
	
	private UILabel m_battleInfoLab;
	private UIScrollView m_scrollView;
	private GameObject m_rankListParent;
	private GameObject m_rankCloneItem;

	private List<CrosArenaBattleHighRank> infoList;
	
	private const float spaceIng = 60;
	/// <summary>
	/// Index of the next entry to build. It is kept across disables, so OnEnable continues where a
	/// stopped build left off.
	/// </summary>
	private int loadNum = 0;
	
	void Awake()
	{
		m_battleInfoLab = transform.FindChild("Info/Value").GetComponent<UILabel>();
		m_scrollView = transform.FindChild("List").GetComponent<UIScrollView>();
		m_rankListParent = transform.FindChild("List/Grid").gameObject;
		
		Transform temp = transform.FindChild("RankItemClone");
		temp.localScale = Vector3.zero;
		m_rankCloneItem = temp.gameObject;

		for(int i = 0, max = m_rankInfoLab.Length; i < max; i++)
		{
			m_rankInfoLab[i] = (temp.FindChild(i.ToString())).GetComponent<UILabel>();
		}
	}
	
	void OnEnable()
	{
		StartCoroutine(UpdateRank());
	}
	
	IEnumerator UpdateRank()
	{
		if(null != infoList)
		{
			while(loadNum < infoList.Count)
			{
				CrosArenaBattleHighRank temp = infoList[loadNum];
				if(null != temp)
				{
					m_rankInfoLab[0].text = GameTime.GetTimeYMD(GameTime.GetDataTimeBySerTime(temp.m_time));
					m_rankInfoLab[1].text = temp.m_name;
					m_rankInfoLab[2].text = ServerStrings.ParseNotice(temp.m_servername);
					m_rankInfoLab[3].text = GoodsValue.GetEquipCareer(temp.m_career);
					m_rankInfoLab[4].text = temp.m_force.ToString();
					m_rankInfoLab[5].text = temp.m_arenaVal.ToString();
					
					GameObject go = NGUITools.AddChild(m_rankListParent, m_rankCloneItem);
					if(null != go)
					{
						go.transform.localPosition = new Vector3(0, -loadNum * spaceIng, 0);
						// Yielding after each clone spreads a long list over many frames instead
						// of cloning it all at once.
						yield return new WaitForEndOfFrame();
					}
				}
				loadNum++;
			}
		}
		
		m_scrollView.ResetPosition();
	}
	
	void UpdateRankInfo(List<CrosArenaBattleHighRank> info)
	{
		infoList = info;
		
		if(null != info)
		{
			// Returns 1 when a is not later than b, so larger m_time values sort first.
			info.Sort(
				delegate(CrosArenaBattleHighRank a, CrosArenaBattleHighRank b){ return a.m_time <= b.m_time ? 1 : -1; }
			);
		}
		StopAllCoroutines();
		loadNum = 0;
		ClearItemInfo();
		SetLpRankDesc(info);
		StartCoroutine(UpdateRank());
	}
	
	void ClearItemInfo()
	{
		Transform child = m_rankListParent.transform;
		// Destroy is deferred until later in the frame, so childCount stays the same while this
		// loop runs.
		for(int i = 0; i < child.childCount; i++)
		{
			Destroy(child.GetChild(i).gameObject);
		}
	}
	
	void SetLpRankDesc(List<CrosArenaBattleHighRank> info)
	{
		ulong lpid = PelnoTra.LPersistentData.lpRoleId;
		int roleCount = 0;
		if(null != info)
		{
			// Counts every entry with the local role ID and skips nulls; two such entries give a
			// count of 2.
			for(int i = 0; i < info.Count; i++)
			{
				if(null != info[i] && info[i].m_roleID == lpid)
				{
					roleCount++;
				}
			}
		}
		
		if(roleCount > 0)
		{
			m_battleInfoLab.text = string.Format("上榜次数{0}", roleCount);
		}
		else
		{
			m_battleInfoLab.text = string.Format(TextManager.GetText_S(TextDef.Arena_CurArenaRank_Info), TextManager.GetText_S(TextDef.Arena_CurArenaRank_OutRank));
		}
	}
	
	public void ComponentStart(List<CrosArenaBattleHighRank> info)
	{
		UpdateRankInfo(info);
	}
}
