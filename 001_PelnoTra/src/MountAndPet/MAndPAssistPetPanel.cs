/*
 * Shows a pet assist panel that is driven by the "Option/Assist" toggle on the parent. When the
 * toggle turns on, the panel lists lit pets in Normal or Assist status, sorted by assist value. It
 * fills a fixed row of assist slots with the pets in Assist status and lists the nonzero combined
 * assist attributes. It subscribes to the pet update signal only while the toggle is on, and each
 * update refreshes the existing rows in place. Clicks on a pet's "Opt" or a slot's "Bg" only send
 * a battle-status message, and the screen changes only through OnUpdateOne or UpdateUI.
 */
using UnityEngine;
using System.Collections.Generic;
using Network.Messages;
using Locale;
using Common;
using Database;

namespace MountAndPet
{
public class MAndPAssistPetPanel : MonoBehaviour
{
	/// <summary>
	/// Pairs a pet with its assist value, read once per redraw, so the sort compares stored numbers
	/// instead of querying the manager.
	/// </summary>
	class TTmpNode
	{
		public MAPNode m_node = null;
		public int m_assist = 0;
	}
	
	/// <summary>
	/// Number of assist slots DisplayAssistPets draws; they are all shown, and slots without a pet
	/// are cleared.
	/// </summary>
	int m_maxAssist = 6;
	
	#region MonoBehaviour functions
	void Awake()
	{
		// Requires the parent to hold "Option/Assist" with a UIToggle, otherwise Awake throws.
		Transform tmpTF = transform.parent.Find("Option/Assist");
		UIToggle toggle= tmpTF.GetComponent<UIToggle>();
		toggle.onChange.Add(new EventDelegate(OnChoiceType));
	}
	
	void OnDestroy()
	{
		// Removing a handler that was never added is harmless in C#, so this runs whether or not
		// the toggle was ever on.
		Game.Sig.MountAndPet.slot_OnUpdateOne -= OnUpdateOne;
	}
	#endregion
	
	#region UI event
	void OnChoiceType()
	{
		// UIToggle.current is the toggle raising this change: on redraws everything and starts
		// listening, off stops listening so a hidden panel is not redrawn.
		if (UIToggle.current.value)
		{
			UpdateUI();
			Game.Sig.MountAndPet.slot_OnUpdateOne += OnUpdateOne;
		}
		else
		{
			Game.Sig.MountAndPet.slot_OnUpdateOne -= OnUpdateOne;
		}
	}
	
	/// <summary>
	/// The argument is not used: each existing row is refreshed from the pet ID stored on its "Opt"
	/// listener. Rows are neither re-sorted nor added or removed, so order and membership stay as
	/// the last DisplayPets left them.
	/// </summary>
	void OnUpdateOne(MAPNode info)
	{
		Transform list = transform.FindChild("Anchor/Pets/List");
		
		if (list)
		{
			for (int i = 0; i < list.childCount; i++)
			{
				Transform opt = list.GetChild(i).FindChild("Opt");
				
				if (opt)
				{
					UIEventListener listener = opt.GetComponent<UIEventListener>();
					
					if (listener != null)
					{
						// Reads back the pet ID that SetupPet stored as the listener parameter;
						// rows whose pet is no longer found keep their old content.
						MAPNode node = Singleton<MAndPManager>.Instance.GetInfoByID((ushort)listener.parameter);
						if (node != null)
						{
							SetupPet(list.GetChild(i), node);
						}
					}
				}
			}
		}
		
		DisplayAssistPets();
		DisplayAllAttribute();
	}
	#endregion
	
	#region private functions
	void UpdateUI()
	{
		DisplayPets();
		DisplayAssistPets();
		DisplayAllAttribute();
	}
	
	/// <summary>
	/// Child 0 is both the template and the first row. It is hidden first and reactivated by the
	/// loop if any pet qualifies, so with no pets every row ends hidden. The list must have at
	/// least one child and a UIScrollView.
	/// </summary>
	void DisplayPets()
	{
		Transform list = transform.FindChild("Anchor/Pets/List");
	    GameObject fab = (list != null && list.childCount > 0) ? list.GetChild(0).gameObject : null;
	    UIScrollView sv = list == null? null : list.GetComponent<UIScrollView>();
		fab.SetActive(false);
		
		List<MAPNode> info = Singleton<MAndPManager>.Instance.MAPetList;
		
		List<TTmpNode> showList = new List<TTmpNode>();
		// Only lit pets whose status is Normal or Assist are listed.
		for (int i = 0; i < info.Count; i++)
		{
			if (!info[i].IsLight)
			{
				continue;
			}
			if (info[i].Status != TState.Normal && info[i].Status != TState.Assist)
			{
				continue;
			}
			
			TTmpNode tmp = new TTmpNode();
			tmp.m_node = info[i];
			tmp.m_assist = Singleton<MAndPManager>.Instance.GetAssist(tmp.m_node.ID);
			showList.Add(tmp);
		}
		
		// Highest assist value first; List.Sort is unstable, so pets with equal values may swap
		// places between redraws.
		showList.Sort((TTmpNode a, TTmpNode b) =>
			{
				if (a.m_assist > b.m_assist) return -1;
				if (a.m_assist < b.m_assist) return 1;
				return 0;
			});
		
		int index = 0;
		for (int j = 0; j < showList.Count; j++)
		{
			GameObject item = null;
			if (index < list.childCount)
			{
				item = list.GetChild(index).gameObject;
			}
			else
			{
				item = NGUITools.AddChild(list.gameObject, fab);
				item.name = index.ToString();
				item.transform.parent = list;
			}
			
			// Rows are 85 apart, starting near the top of the scroll bounds; with a bounds height
			// of 400, index 0 sits at 200 + 42.5 = 242.5 and index 1 at 157.5.
			item.transform.localPosition = new Vector3(fab.transform.localPosition.x, sv.bounds.size.y / 2 - 85.0f * (index - 0.5f), 0f);
			item.SetActive(true);
			
			SetupPet(item.transform, showList[j].m_node);
			
			index++;
		}
		
		// Rows left over from a longer earlier list are hidden rather than destroyed, so later
		// redraws reuse them.
		for (int f = index; f < list.childCount; f++)
		{
			list.GetChild(f).gameObject.SetActive(false);
		}
		
		sv.ResetPosition();
	}
	
	/// <summary>
	/// Each child is optional, and a missing one is skipped. The "Opt" button carries the pet ID
	/// for OnClickOpt and OnUpdateOne, and its text depends on whether the pet is Normal or not.
	/// </summary>
	void SetupPet(Transform item, MAPNode pet)
	{
		Transform child = item.FindChild("Name");
		UILabel label = (child == null) ? null : child.GetComponent<UILabel>();
		if (label)
		{
			label.text = pet.Name;
		}
		
		child = item.FindChild("Icon");
		UISprite icon = (child == null) ? null : child.GetComponent<UISprite>();
		if (icon)
		{
			UIResourPath.SetAllIcon(ResourceType.Item, icon, pet.Icon.ToString());
		}
		
		child = item.FindChild("Star");
		if (child)
		{
			MAndPInfoPanel.SetStartUpInfo(pet.Star, child);
		}
		
		child = item.FindChild("Quality");
		icon = (child == null) ? null : child.GetComponent<UISprite>();
		if (icon)
		{
			// Quality selects the frame sprite, e.g. quality 3 gives "Gridbak_3".
			icon.spriteName = string.Format("Gridbak_{0}", pet.Quality);
		}
		
		child = item.FindChild("Opt");
		if (child)
		{
			UIEventListener listener = UIEventListener.Get(child.gameObject);
			listener.parameter = pet.ID;
			// Plain assignment replaces any earlier handler, so repeated setups of a reused row do
			// not stack clicks.
			listener.onClick = OnClickOpt;
		}
		
		child = item.FindChild("Opt/Text");
		label = (child == null) ? null : child.GetComponent<UILabel>();
		if (label)
		{
			if (pet.Status == TState.Normal)
			{
				label.text = TextManager.GetText_S(TextDef.ZongKong_chuzhan);
			}
			else
			{
				label.text = TextManager.GetText_S(TextDef.ZongKong_xiuxi);
			}
		}
	}
	
	/// <summary>
	/// Always draws exactly m_maxAssist slots, filling them in list order; Assist pets beyond that
	/// count are not shown.
	/// </summary>
	void DisplayAssistPets()
	{
		List<MAPNode> info = Singleton<MAndPManager>.Instance.MAPetList;
		
		List<MAPNode> showList = new List<MAPNode>();
		for (int i = 0; i < info.Count; i++)
		{
			if (info[i].Status == TState.Assist)
			{
				showList.Add(info[i]);
			}
		}
		
		Transform list = transform.FindChild("Anchor/Assist/List");
	    GameObject fab = (list != null && list.childCount > 0) ? list.GetChild(0).gameObject : null;
	    UIScrollView sv = list == null? null : list.GetComponent<UIScrollView>();
		// Skips drawing when the slot list has no scroll view or no template child.
		if (sv == null || fab == null || info == null)
		{
			return;
		}
		
		int index = 0;
		for (int j = 0; j < m_maxAssist; j++)
		{
			GameObject item = null;
			if (index < list.childCount)
			{
				item = list.GetChild(index).gameObject;
			}
			else
			{
				item = NGUITools.AddChild(list.gameObject, fab);
				item.name = index.ToString();
				item.transform.parent = list;
			}
			
			// Slots are 100 apart from the left edge; with a width of 600, index 0 sits at -350
			// and index 5 at 150.
			item.transform.localPosition = new Vector3(-sv.bounds.size.x / 2 + 100.0f * (index - 0.5f), 0f, 0f);
			item.SetActive(true);
			
			if (j < showList.Count)
			{
				SetupAssistPet(item.transform, showList[j]);
			}
			else
			{
				SetupAssistPet(item.transform, null);
			}

			index++;
		}
		
		for (int f = index; f < list.childCount; f++)
		{
			list.GetChild(f).gameObject.SetActive(false);
		}
		
		sv.ResetPosition();
	}
	
	/// <summary>
	/// A null pet blanks the icon and frame and stores ID 0 on "Bg". A click on that slot reaches
	/// OnClickOpt, which sends nothing unless the manager finds a pet with ID 0.
	/// </summary>
	void SetupAssistPet(Transform item, MAPNode pet)
	{
		Transform child = item.FindChild("Icon");
		UISprite icon = (child == null) ? null : child.GetComponent<UISprite>();
		if (icon)
		{
			if (pet != null)
			{
				UIResourPath.SetAllIcon(ResourceType.Item, icon, pet.Icon.ToString());
			}
			else
			{
				icon.spriteName = string.Empty;
			}
		}
		
		child = item.FindChild("Quality");
		icon = (child == null) ? null : child.GetComponent<UISprite>();
		if (icon)
		{
			if (pet != null)
			{
				icon.spriteName = string.Format("Gridbak_{0}", pet.Quality);
			}
			else
			{
				icon.spriteName = string.Empty;
			}
		}
		
		child = item.FindChild("Bg");
		UIEventListener listener = (child == null) ? null : child.gameObject.AddMissingComponent<UIEventListener>();
		if (listener)
		{
			listener.parameter = (pet != null) ? pet.ID : (ushort)0;
			listener.onClick = OnClickOpt;
		}
	}
	
	/// <summary>
	/// The manager fills the combined assist properties. Zero values and keys without a
	/// BattlePropInfo are skipped, so index counts only shown rows, which are 40 apart.
	/// </summary>
	void DisplayAllAttribute()
	{
		Transform list = transform.FindChild("Anchor/AllProps/List");
	    GameObject fab = (list != null && list.childCount > 0) ? list.GetChild(0).gameObject : null;
	    UIScrollView sv = list == null? null : list.GetComponent<UIScrollView>();
		if (sv == null || fab == null)
		{
			return;
		}
		
		List<PropsDefine> info = new List<PropsDefine>();
		Singleton<MAndPManager>.Instance.GetAllAssistPros(info);
		
		int index = 0;
		for (int j = 0; j < info.Count; j++)
		{
			PropsDefine pro = info[j];
			if (pro.value == 0)
			{
				continue;
			}
			BattlePropInfo node = BattlePropInfo.Get(pro.key);
			if (node == null)
			{
				continue;
			}
			
			GameObject item = null;
			if (index < list.childCount)
			{
				item = list.GetChild(index).gameObject;
			}
			else
			{
				item = NGUITools.AddChild(list.gameObject, fab);
				item.name = index.ToString();
				item.transform.parent = list;
			}
			
			item.SetActive(true);
			item.transform.localPosition = new Vector3(0f, sv.bounds.size.y / 2 - 40.0f * (index - 0.5f), 0f);
			Transform cur = item.transform;

			// Key 18 uses a fixed text instead of the property's own description; each row must
			// have "Label" and "Value" children.
			cur.Find("Label").GetComponent<UILabel>().text = pro.key == 18
				? TextManager.GetText_S(TextDef.MAndP_attribute1) : node.desc;	
			cur.Find("Value").GetComponent<UILabel>().text = UIData.GetAttributrInfo(node.display, pro.value, false);
			
			index++;
		}
		
		for (int f = index; f < list.childCount; f++)
		{
			list.GetChild(f).gameObject.SetActive(false);
		}
		
		sv.ResetPosition();
	}
	
	/// <summary>
	/// Requests status 1 when the pet is Normal and 0 otherwise (e.g. an Assist pet), so each click
	/// asks to flip the pet's current state.
	/// </summary>
	void OnClickOpt(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener)
		{
			ushort id = (ushort)listener.parameter;
			
			MAPNode item = Singleton<MAndPManager>.Instance.GetInfoByID(id);
			if (item != null)
			{
				U2GS_PetBattle msg = new U2GS_PetBattle();
				msg.m_petID = id;
				msg.m_status = (item.Status == TState.Normal) ? (byte)1 : (byte)0;
				Network.Networker.Instance.SendMessage(msg);
			}
		}
	}
	#endregion
}
}
