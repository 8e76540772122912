/*
 * Fills one list row from a BlackOrNearbyinfo record and turns its button into an add-friend
 * request. SetData stores the record, renames the GameObject to the friend ID, then calls SetupUI,
 * which writes name, level and career head into child widgets and hooks the button. The click
 * handler reads the stored record, so SetData must run before any click.
 */
using Common;
using UnityEngine;
using Locale;
using Network.Messages;

public class AddFriendComponent : MonoBehaviour
{
	private BlackOrNearbyinfo m_data = null;

	/// <summary>
	/// Naming the row after the friend ID gives each row object a name taken from its own record.
	/// </summary>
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
                // The sprite is resized to the atlas entry's own width and height, so a head of
                // different size is not drawn in the previous sprite's box.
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
			}

			GameObject addFriend = gameObject.transform.FindChild("Button").gameObject;
			if (addFriend)
			{
				UIEventListener listener = UIEventListener.Get(addFriend);
				// Reused rows get SetData again, so the handler is removed before it is added
				// to keep a single subscription per button.
				listener.onClick -= OnAddFriendClick;
				listener.onClick += OnAddFriendClick;
			}
		}
	}

	void OnAddFriendClick(GameObject go)
	{
		if (m_data != null)
		{
			// The request carries the friend's name, not the ID.
			Singleton<FriendsManager>.Instance.Send_AddFriend(m_data.m_friendName);
		}
	}
}
