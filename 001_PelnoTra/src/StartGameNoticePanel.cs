/*
 * Shows or hides a notice board inside this window. ShowContent puts non-empty text into the
 * board's label, resizes the label's collider and activates the board; empty or null text hides
 * the board instead. hideContent clears the label and hides the board. InitPanel leaves m_inited
 * false, so each of these calls runs the child lookups again.
 */
using UnityEngine;

public class StartGameNoticePanel : UIScene
{
    private UILabel noticeLabel;
    private GameObject noticeBoard;

    private bool m_inited;

    void Awake()
    {
        if (!m_inited)
        {
            InitPanel();
        }
    }

    void Start()
    {

    }

    public void InitPanel()
    {
        noticeBoard = transform.FindChild("ToptRightAnchor/NoticeBoard").gameObject;
        if (noticeBoard != null)
        {
            GameObject obj = noticeBoard.transform.FindChild("DragPanel/NoticeLabel").gameObject;
            if (obj != null)
            {
                noticeLabel = obj.GetComponent<UILabel>();
            }
        }

        m_inited = false;
    }

    public void ShowContent(string contentStr)
    {
        if (!m_inited)
        {
            InitPanel();
        }

        if ((noticeBoard != null)&&(!string.IsNullOrEmpty(contentStr)))
        {
            noticeBoard.SetActive(true);
            if (noticeLabel != null)
            {
                noticeLabel.text = contentStr;
                // The collider is resized after the text changes so that it matches the new size
                // of the label.
                noticeLabel.ResizeCollider();
            }
        }
        else
        {
            noticeBoard.SetActive(false);
        }
    }

    public void hideContent()
    {
        if (!m_inited)
        {
            InitPanel();
        }

        if (noticeBoard != null)
        {
            // The text is cleared as well as hidden, so a later ShowContent call always sets fresh
            // text.
            noticeBoard.SetActive(false);
            if (noticeLabel != null)
            {
                noticeLabel.text = string.Empty;
            }
        }
    }

}
