/*
 * Shows the current arena ranking as a scrolling list of rows. ComponentStart hands in the
 * entries. They are sorted by rank, any running build is stopped, old rows are destroyed and the
 * local player's own rank line is set. UpdateRank then builds one row per frame. Each row is made
 * by writing an entry into the hidden template's labels and cloning the template under the grid,
 * so the clone carries those values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Locale;
using Network.Messages;
using Goods;
using Database;

public class CurArenaRank : MonoBehaviour {

	/// <summary>
	/// Sprite names for ranks 1 to 3, indexed by rank minus one.
	/// </summary>
	private string[] m_rankIconName = {"rank_rich", "rank_white", "rank_black"};
	
	private UILabel[] m_rankInfoLab = new UILabel[6];
	
	private UILabel m_battleInfoLab;
	private UIScrollView m_scrollView;
	private GameObject m_rankListParent;
	private GameObject m_rankCloneItem;
	private UISprite m_posIcon;
	
	private List<CrosArenaBattleRank> infoList;
	
	private const float spaceIng = 60;
	private int loadNum = 0;
	
	void Awake()
	{
		m_battleInfoLab = transform.FindChild("Info/Value").GetComponent<UILabel>();
		m_scrollView = transform.FindChild("List").GetComponent<UIScrollView>();
		m_rankListParent = transform.FindChild("List/Grid").gameObject;
		
		Transform temp = transform.FindChild("RankItemClone");
		temp.localScale = Vector3.zero;
		m_rankCloneItem = temp.gameObject;
		
		m_posIcon = (temp.FindChild("Icon")).GetComponent<UISprite>();
		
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
			// loadNum is not reset here; a new list resets it in UpdateRankInfo before this runs.
			while(loadNum < infoList.Count)
			{
				CrosArenaBattleRank temp = infoList[loadNum];
				if(null != temp)
				{
					// Ranks 1 to 3 get a sprite and an empty number label. Rank 5, or rank 0,
					// shows its number and clears the sprite name instead.
					if(temp.m_rankID > 0 && temp.m_rankID <= m_rankIconName.Length)
					{
						UIResourPath.SetAllSprite(ResourceType.Public, m_posIcon, m_rankIconName[temp.m_rankID - 1]);
						m_rankInfoLab[0].text = string.Empty;
					}
					else
					{
						m_rankInfoLab[0].text = temp.m_rankID.ToString();
						m_posIcon.spriteName = string.Empty;
					}
					m_rankInfoLab[1].text = temp.m_name;
					m_rankInfoLab[2].text = ServerStrings.ParseNotice(temp.m_servername);
					m_rankInfoLab[3].text = GoodsValue.GetEquipCareer(temp.m_career);
					m_rankInfoLab[4].text = temp.m_force.ToString();
					m_rankInfoLab[5].text = temp.m_arenaVal.ToString();
					
					GameObject go = NGUITools.AddChild(m_rankListParent, m_rankCloneItem);
					if(null != go)
					{
						// Rows stack downward 60 units apart, so the fourth entry (loadNum 3) sits
						// at y = -180. A null entry still advances loadNum, which leaves its slot
						// empty.
						go.transform.localPosition = new Vector3(0, -loadNum * spaceIng, 0);
						yield return new WaitForEndOfFrame();
					}
				}
				loadNum++;
			}
		}
		
		m_scrollView.ResetPosition();
	}
	
	void UpdateRankInfo(List<CrosArenaBattleRank> info)
	{
		infoList = info;
		
		if(null != info)
		{
			// Sorts ascending by rank ID, so rank 1 is built first and ends up on top.
			info.Sort(delegate(CrosArenaBattleRank a, CrosArenaBattleRank b){ return a.m_rankID - b.m_rankID; });
		}
		
		// Stopping the old build before resetting loadNum keeps two coroutines from cloning rows
		// into the same grid.
		StopAllCoroutines();
		loadNum = 0;
		ClearItemInfo();
		SetLpRankDesc(info);
		StartCoroutine(UpdateRank());
	}
	
	void ClearItemInfo()
	{
		Transform child = m_rankListParent.transform;
		for(int i = 0; i < child.childCount; i++)
		{
			Destroy(child.GetChild(i).gameObject);
		}
	}
	
	void SetLpRankDesc(List<CrosArenaBattleRank> info)
	{
		ulong lpid = PelnoTra.LPersistentData.lpRoleId;
		CrosArenaBattleRank tempInfo = null;
		if(null != info)
		{
			tempInfo = info.Find(t => t.m_roleID == lpid);
		}
		if(null == tempInfo)
		{
			m_battleInfoLab.text = string.Format(TextManager.GetText_S(TextDef.Arena_CurArenaRank_Info), TextManager.GetText_S(TextDef.Arena_CurArenaRank_OutRank));
		}
		else
		{
			m_battleInfoLab.text = TextManager.GetText_S(TextDef.Arena_CurArenaRank_CurRank) + tempInfo.m_rankID;
		}
	}
	
	public void ComponentStart(List<CrosArenaBattleRank> info)
	{
		UpdateRankInfo(info);
	}
}
