/*
 * Builds one row of the mail list from a UI prefab. CreatMailItem loads the prefab, instantiates
 * it under the given grid and passes the row's labels to WriteTitle, which fills in the sender and
 * subject and attaches the mail data to the row. It then chains the caller's click handler onto
 * the row's button and picks an icon for the mail's read and attachment state.
 */
using System;
using UnityEngine;
internal class MailItemComponent : MonoBehaviour
{
    public GameObject CreatMailItem(string prefabPath, MailInfoEx mailInfoEx, int i, UIGrid parent, UIEventListener.VoidDelegate OnClick_MailItem)
    {
        UnityEngine.Object prefab = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>(prefabPath, null);
        // When the synchronous load fails the method returns null, so callers get no row.
        if (prefab != null)
        {
            GameObject mailItem = UnityEngine.Object.Instantiate(prefab) as GameObject;
            mailItem.name = i.ToString();
            // After reparenting, local position and scale are reset so the row starts at the
            // grid's origin at unit size.
            mailItem.transform.parent = parent.gameObject.transform;
            mailItem.transform.localPosition = new Vector3(0f, 0f, 0f);
            mailItem.transform.localScale = new Vector3(1f, 1f, 1f);
            Transform nameTransform = mailItem.transform.Find("Name");
            Transform themeTransform = mailItem.transform.Find("Them");
            Transform readIcon = mailItem.transform.Find("IsRead");
            Transform checkmark = mailItem.transform.Find("Checkmark");
            UILabel nameLabel = nameTransform.GetComponent<UILabel>();
            UILabel themeLabel = themeTransform.GetComponent<UILabel>();
            UIButton button = mailItem.GetComponent<UIButton>();
            // If the button or either label is missing, the row gets no title and no click
            // handler, but it still gets its icon and is returned.
            if (button != null && nameLabel != null && themeLabel != null)
            {
                this.WriteTitle(mailItem, nameLabel, themeLabel, mailInfoEx);
                UIEventListener listener = UIEventListener.Get(button.gameObject);
                listener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(listener.onClick, OnClick_MailItem);
            }
            // A read time of zero marks unread mail. For read mail, the sprite depends on whether
            // the mail has an attachment.
            if (mailInfoEx.m_mailInfo.m_mailReadTime == 0uL)
            {
                readIcon.GetComponent<UISprite>().spriteName = "Mail_unread";
            }
            else
            {
                if (mailInfoEx.m_mailInfo.m_ishaveAttach)
                {
                    readIcon.GetComponent<UISprite>().spriteName = "mail_item";
                }
                else
                {
                    readIcon.GetComponent<UISprite>().spriteName = "Mail_haveRead";
                }
            }
            checkmark.gameObject.SetActive(false);
            return mailItem;
        }
        return null;
    }
    private void WriteTitle(GameObject go, UILabel namelabel, UILabel themelabel, MailInfoEx mailInfoEx)
    {
        if (mailInfoEx.m_mailInfo.m_senderName == string.Empty)
        {
            namelabel.text = Locale.TextManager.GetText_S(Locale.TextDef.GuildInforPanel_UnKnow);
            namelabel.color = Color.red;
        }
        else
        {
            namelabel.text = mailInfoEx.m_mailInfo.m_senderName;
        }
        themelabel.text = null;
        themelabel.text = mailInfoEx.m_mailInfo.m_mailTitle;
        // The MailInfoEx is stored as the row object's holder data, which links the GameObject
        // back to its mail.
        Common.UICustomDataHolder.Get(go).data = mailInfoEx;
    }
    public void DeleteMailItem()
    {
    }
}
