using System;
using UnityEngine;
internal class MailItemComponent : MonoBehaviour
{
    /// <summary>
    /// Builds one inbox row from the prefab, parents it under the grid at local origin with unit
    /// scale, and returns null when the prefab fails to load.
    /// </summary>
    public GameObject CreatMailItem(string prefabPath, MailInfoEx mailInfoEx, int i, UIGrid parent, UIEventListener.VoidDelegate OnClick_MailItem)
    {
        UnityEngine.Object @object = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>(prefabPath, null);
        if (@object != null)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate(@object) as GameObject;
            // The row is named by its index so rows can be told apart under the grid.
            gameObject.name = i.ToString();
            gameObject.transform.parent = parent.gameObject.transform;
            gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
            gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            Transform transform = gameObject.transform.Find("Name");
            Transform transform2 = gameObject.transform.Find("Them");
            Transform transform3 = gameObject.transform.Find("IsRead");
            Transform transform4 = gameObject.transform.Find("Checkmark");
            UILabel component = transform.GetComponent<UILabel>();
            UILabel component2 = transform2.GetComponent<UILabel>();
            UIButton component3 = gameObject.GetComponent<UIButton>();
            // The click handler and title are only wired when the button and both labels exist;
            // the read-state icon below is set regardless.
            if (component3 != null && component != null && component2 != null)
            {
                this.WriteTitle(gameObject, component, component2, mailInfoEx);
                UIEventListener listener = UIEventListener.Get(component3.gameObject);
                listener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(listener.onClick, OnClick_MailItem);
            }
            // A read time of zero means unread; for read mail, the icon shows whether attachments
            // remain.
            if (mailInfoEx.m_mailInfo.m_mailReadTime == 0uL)
            {
                transform3.GetComponent<UISprite>().spriteName = "Mail_unread";
            }
            else
            {
                if (mailInfoEx.m_mailInfo.m_ishaveAttach)
                {
                    transform3.GetComponent<UISprite>().spriteName = "mail_item";
                }
                else
                {
                    transform3.GetComponent<UISprite>().spriteName = "Mail_haveRead";
                }
            }
            transform4.gameObject.SetActive(false);
            return gameObject;
        }
        return null;
    }
    /// <summary>
    /// Fills sender and title, then stores the mail on the row so click handlers can get it back.
    /// </summary>
    private void WriteTitle(GameObject go, UILabel namelabel, UILabel themelabel, MailInfoEx mailInfoEx)
    {
        // An empty sender name is shown as the unknown text in red.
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
        // The mail is stored on the row object itself, the same object the click listener is
        // attached to.
        Common.UICustomDataHolder.Get(go).data = mailInfoEx;
    }
    public void DeleteMailItem()
    {
    }
}
