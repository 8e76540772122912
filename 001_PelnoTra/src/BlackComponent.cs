/*
 * Fills one blacklist row and lets the user remove that player from the blacklist after a
 * confirmation. SetData stores the record and calls SetupUI, which draws name, level and a grayed
 * career head and relabels the button. A click opens a system message panel whose confirm button
 * calls UserAcceptDelBlackFriend, and that method sends a U2GS_DelSomeoneRequest for the stored
 * friend ID.
 */
using Common;
using UnityEngine;
using Locale;
using Network.Messages;

public class BlackComponent : MonoBehaviour
{
	private BlackOrNearbyinfo m_data = null;

	public void SetData(BlackOrNearbyinfo info)
	{
		m_data = info;
		this.gameObject.name = info.m_friendID.ToString();
		SetupUI(m_data);
	}

	void SetupUI(BlackOrNearbyinfo info)
	{
		if (info != null)
		{
			UILabel name = gameObject.transform.FindChild("Name/Label").GetComponent<UILabel>();
			if (name != null)
			{
				name.text = info.m_friendName;
			}
			
			UILabel level = gameObject.transform.FindChild("Level/Label").GetComponent<UILabel>();
			if (level != null)
			{
				level.text = info.m_friendLevel.ToString();
			}
			
			UISprite career = gameObject.transform.FindChild("playerhead/Icon").GetComponent<UISprite>();
			if (career != null)
			{
                career.spriteName = PlayerCareer.GetCareerHead(info.m_friendCareer);
				if (career.atlas != null)
				{
					UISpriteData spriteData = career.atlas.GetSprite(career.spriteName);
					if (spriteData != null)
					{
						career.width = spriteData.width;
						career.height = spriteData.height;
					}
				}

				// The gray tint marks the entry as blacklisted and is applied whether or not the
				// atlas lookup found the sprite.
				career.color = Color.gray;
			}

			GameObject button = gameObject.transform.FindChild("Button").gameObject;
			if (button)
			{
				UILabel label = button.transform.FindChild("Label").GetComponent<UILabel>();
				if (label) {
					label.text = Singleton<TextManager>.Instance.GetText(TextDef.FriendsPanel_RemoveBlack);
				}
				UIEventListener listener = UIEventListener.Get(button);
				// Reused rows get SetData again, so the handler is removed before it is added
				// to keep a single subscription per button.
				listener.onClick -= OnDelFromBlackClick;
				listener.onClick += OnDelFromBlackClick;
			}
		}
	}

	/// <summary>
	/// Runs only from the confirm button of the message panel, after OnDelFromBlackClick has
	/// checked m_data; it sends friend type 4 with the stored friend ID.
	/// </summary>
	void UserAcceptDelBlackFriend(GameObject go)
	{
		U2GS_DelSomeoneRequest msg = new U2GS_DelSomeoneRequest();
		msg.m_friendType = 4;
		msg.m_playerID = m_data.m_friendID;
		Network.Networker.Instance.SendMessage(msg);
	}

	void OnDelFromBlackClick(GameObject go)
	{
		if (m_data != null)
		{
			ButtonInformation btnToConfirm = new ButtonInformation();
			ButtonInformation btnToCancle = new ButtonInformation();
			btnToConfirm.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
			btnToConfirm.buttonDelegate = UserAcceptDelBlackFriend;
			btnToCancle.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
			
			string message = Singleton<TextManager>.Instance.GetText(TextDef.FriendsPanel_RemoveFromBlackMessage);
			// The localized text is a format string whose {0} receives the name wrapped in an NGUI
			// color tag.
			message = string.Format(message, "[00ff00]" + m_data.m_friendName + "[-]");
			
			//request panel
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, 
			                                                message, btnToConfirm, btnToCancle);
		}
	}
}
