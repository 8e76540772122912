/*
 * Fills one temporary-contact row from a TempInfo and makes its button send a friend request.
 * SetData stores the info and names the row's GameObject after the friend id, which is how
 * FriendsPanel.OnRemove finds the row. It then sets the name, the level and the career head icon.
 * The stored info is read again on each click, so a reused row sends the request for the contact
 * it last showed.
 */
using UnityEngine;
using Network.Messages;

public class TempFriendComponent : MonoBehaviour
{
    /// <summary>
    /// Last info given to SetData; while it is null a click sends nothing.
    /// </summary>
    TempInfo m_data;

    public void SetData(TempInfo info)
    {
        m_data = info;
        // Naming the row after the id lets FriendsPanel.OnRemove find it with FindChild.
        gameObject.name = info.m_friendID.ToString();
        SetupUI(m_data);
    }

    void SetupUI(TempInfo info)
    {
        if (info != null)
        {
            // Name
            UILabel label = gameObject.transform.FindChild("Name/Label").GetComponent<UILabel>();
            if (label != null)
            {
                label.text = info.m_friendName;
            }

            // Level
            label = gameObject.transform.FindChild("Level/Label").GetComponent<UILabel>();
            if (label != null)
            {
                label.text = info.m_friendLevel.ToString();
            }

            // Icon
            UISprite icon = gameObject.transform.FindChild("playerhead/Icon").GetComponent<UISprite>();
            if (icon != null)
            {
                // Resizes the icon to the sprite's own size from the atlas, so a new head keeps
                // its proportions and is not drawn at the previous sprite's size.
                icon.spriteName = PlayerCareer.GetCareerHead(info.m_friendCareer);
                if (icon.atlas != null)
                {
                    UISpriteData data = icon.atlas.GetSprite(icon.spriteName);
                    if (data != null)
                    {
                        icon.width = data.width;
                        icon.height = data.height;
                    }
                }
                // Offline contacts (m_friendOnline 0) get a gray head, and online ones a white
                // one.
                icon.color = info.m_friendOnline == 0 ? Color.gray : Color.white;
            }

            // Add
            GameObject go = gameObject.transform.FindChild("Button").gameObject;
            if (go)
            {
                UIEventListener eventListener = UIEventListener.Get(go);
                // Reused rows get SetData again, so the handler is removed before it is added
                // to keep a single subscription per button.
                eventListener.onClick -= OnAddFriendClick;
                eventListener.onClick += OnAddFriendClick;
            }
        }
    }

    private void OnAddFriendClick(GameObject go)
    {
        if (m_data != null)
        {
            // The request carries the contact's name, not its id.
            Singleton<FriendsManager>.Instance.Send_AddFriend(m_data.m_friendName);
        }
    }
}
