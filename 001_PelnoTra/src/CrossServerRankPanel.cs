/*
 * Shows the cross-server battle ranking list in a scrollable grid. Awake caches a hidden row
 * template and its six labels. UpdateRankInfo sorts the entries by rank, sets the local player's
 * summary line, removes old rows and starts a coroutine that adds one row per frame. Each row is
 * made by filling the shared template and then cloning it. The static OpenCrossServerRankPanel
 * sends the rank request, at most once every five seconds. The static SetRankInfo passes a
 * received list to the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;

public class CrossServerRankPanel : UIScene
{
	/// <summary>
	/// Labels named "0" to "5" on the row template: rank number, name, server, career, force and
	/// exploit, in that order.
	/// </summary>
	private UILabel[] m_rankInfoLab = new UILabel[6];
	private UIScrollView m_scrollView;
	private Transform m_battleInfoTrs;
	private UILabel m_battleInfoLab;
	private GameObject m_rankListParent;
	private GameObject m_rankCloneItem;
	private UISprite m_posIcon;
	/// <summary>
	/// Vertical distance between rows; row n sits at y = -n * 60.
	/// </summary>
	private const float spaceIng = 60.0f;

	/// <summary>
	/// Static, so the five-second request limit is shared by every instance and survives the panel
	/// being closed.
	/// </summary>
	private static float requireTime = 0.00f;

	/// <summary>
	/// Icons for ranks 1 to 3, indexed by rank minus one.
	/// </summary>
	private string[] m_rankIconName = new string[] {"rank_rich", "rank_white", "rank_black"};

	private void Awake()
	{
		Transform anchor = this.transform.FindChild("Anchor");
		m_battleInfoTrs = anchor.FindChild("Info");
		m_battleInfoLab = m_battleInfoTrs.FindChild("Value").GetComponent<UILabel>();

		m_scrollView = anchor.FindChild("Rank/List").GetComponent<UIScrollView>();
		m_rankListParent = anchor.FindChild("Rank/List/Grid").gameObject;
		Transform rankCloneTrs = anchor.FindChild("Rank/RankItemClone");
		// Scaling the template to zero hides it; it stays only as the source for the cloned rows.
		rankCloneTrs.localScale = Vector3.zero;
		m_rankCloneItem = rankCloneTrs.gameObject;
		// This icon belongs to the template, so setting it before cloning gives each clone the
		// icon of its own rank.
		m_posIcon = rankCloneTrs.FindChild("Icon").GetComponent<UISprite>();

		for (int i = 0, max = m_rankInfoLab.Length; i < max; i++)
		{
			m_rankInfoLab[i] = rankCloneTrs.FindChild(i.ToString()).GetComponent<UILabel>();
		}

		UIEventListener.Get(anchor.FindChild("ButtonClose").gameObject).onClick += delegate(GameObject _go)
		{
			UIManager.Instance.CloseScene(this);
		};
	}

	/// <summary>
	/// Coroutine that writes each entry into the template's labels and icon, then clones the
	/// template under the grid, so each row carries the values set just before it. Null entries are
	/// skipped, and the row index only advances when a clone is created. It yields once per row, so
	/// a long list builds over several frames. ResetPosition runs after the last row, or at once
	/// for a null list.
	/// </summary>
	private IEnumerator UpdateRank(List<Network.Messages.CrosBattleExploit> infoList)
	{
		if (infoList != null)
		{
			int index = 0;

			for (int i = 0; i < infoList.Count; i++)
			{
				Network.Messages.CrosBattleExploit temp = infoList[i];

				if (temp != null)
				{
					// Ranks 1 to 3 show an icon with an empty number label. Any other rank,
					// including 0 or a negative value, shows its number with no icon.
					if (temp.m_rankID > 0 && temp.m_rankID <= m_rankIconName.Length)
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
					m_rankInfoLab[2].text = Database.ServerStrings.ParseNotice(temp.m_servername);
					m_rankInfoLab[3].text = Goods.GoodsValue.GetEquipCareer(temp.m_career);
					m_rankInfoLab[4].text = temp.m_force.ToString();
					m_rankInfoLab[5].text = temp.m_exploit.ToString();

					GameObject go = NGUITools.AddChild(m_rankListParent, m_rankCloneItem);
					if (go != null)
					{
						// Example: the third row created gets index 2 and is placed at y = -120.
						go.transform.localPosition = new Vector3(0.0f, -index * spaceIng, 0.0f);
						index++;
						
						yield return new WaitForEndOfFrame();
					}
				}
			}
		}

		m_scrollView.ResetPosition();
	}

	private void UpdateRankInfo(List<Network.Messages.CrosBattleExploit> info)
	{
		if (info != null)
		{
			// Sorts the caller's list in place, in ascending rank order, before the rows are
			// built.
			info.Sort((Network.Messages.CrosBattleExploit a, Network.Messages.CrosBattleExploit b) => 
			{ return a.m_rankID - b.m_rankID; });
		}

		// Removing the old rows first keeps rows from an earlier list from mixing with the new
		// ones.
		ClearItemInfo();
		SetLpRankDesc(info);
		StartCoroutine(UpdateRank(info));
	}

	private void ClearItemInfo()
	{
		Transform rankParent = m_rankListParent.transform;
		// Unity's Destroy only takes effect at the end of the frame, so childCount stays the same
		// during this loop and every child is visited.
		for (int i = 0; i < rankParent.childCount; i++)
		{
			UnityEngine.Object.Destroy(rankParent.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Looks up the local player's role id in the list. If it is missing, or the list is null, the
	/// "not ranked" format text is shown; otherwise the rank is appended to the prefix text.
	/// </summary>
	private void SetLpRankDesc(List<Network.Messages.CrosBattleExploit> info)
	{
		ulong lpId = PelnoTra.LPersistentData.lpRoleId;

		Network.Messages.CrosBattleExploit cbe = null;

		if (info != null)
		{
			cbe = info.Find(t => t.m_roleID == lpId);
		}

		if (cbe == null)
		{
			m_battleInfoLab.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.TXT_1462), 
				Locale.TextManager.GetText_S(Locale.TextDef.TXT_1461));
		}
		else
		{
			m_battleInfoLab.text = Locale.TextManager.GetText_S(Locale.TextDef.TXT_1463) + cbe.m_rankID;
		}
	}

	public static void SetRankInfo(List<Network.Messages.CrosBattleExploit> info)
	{
		CrossServerRankPanel panel = Game.GlobalUI.sharedInstance.Get<CrossServerRankPanel>(Game.GlobalUI.GroupId.Default, 0);

		if (panel != null)
		{
			panel.UpdateRankInfo(info);
		}
	}

	public static void OpenCrossServerRankPanel()
	{
		// Sends a request only if five seconds have passed since the last one; otherwise shows a
		// low-priority system prompt.
		if (Time.time > requireTime)
		{
			Network.Messages.U2GS_RequestCrosRanks msg = new Network.Messages.U2GS_RequestCrosRanks();
			Network.Networker.Instance.SendMessage(msg);
			
			requireTime = Time.time + 5.0f;
		}
		else
		{
			SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.TXT_264), 
			                                     null, null, 0, MsgPriority.Low);
		}
	}
}
