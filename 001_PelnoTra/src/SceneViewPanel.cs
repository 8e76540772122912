/*
 * Scene panel that blocks the whole screen with a collider, holds a close button, and shows an
 * optional message strip at the top whose background widens with the text.
 */
using UnityEngine;
using Common;
using Locale;
using Common.CommonHelper;
using Database;
using Goods;

public class SceneViewPanel : UIScene 
{
	private GameObject      m_appendAnchor;
	private GameObject      m_appendText;
	private GameObject      m_appendSprite;
    public GameObject       m_ButtonClose;

	void Awake()
	{
		m_appendAnchor = gameObject.transform.FindChild("TopAnchor").gameObject;
		m_appendText = gameObject.transform.FindChild("TopAnchor/Append_Label").gameObject;
		m_appendSprite = gameObject.transform.FindChild("TopAnchor/Append_Sprite").gameObject; 
        m_ButtonClose = gameObject.transform.FindChild("RightAnchor/ButtonClose").gameObject;
        if (m_ButtonClose != null)
        {
            m_ButtonClose.SetActive(true);
        }
		if (m_appendAnchor != null)
		{
			NGUITools.SetActive(m_appendAnchor, false);
		}
        // The collider is sized in UIRoot units: activeHeight 640 on a 1280x720 screen gives a
        // ratio of about 0.889 and a size of about 1138 by 640, so it covers the full screen.
        BoxCollider bc = this.gameObject.GetComponent<BoxCollider>();
        if (bc == null)
        {
            bc = this.gameObject.AddComponent<BoxCollider>();
        }
        if (bc != null)
        {
            bc.enabled = true;
            float ratio = (UIManager.Instance.root.GetComponent<UIRoot>().activeHeight) / (float)Screen.height;
            bc.center = Vector3.zero;
            bc.size = new Vector3(Screen.width*ratio, Screen.height*ratio, 0);
        }
    }
    void Start()
    {
        base.Start();
    }

    /// <summary>
    /// 任务栏
    /// </summary>
    public void SetMsgs(string msg)
    {
        // A null message is ignored and the strip stays as it was; otherwise the strip is shown
        // and its background is made 500 units wider than the written label.
        if (m_appendText != null && msg!=null)
        {
            NGUITools.SetActive(m_appendAnchor, true);
            int width = Common.CommonHelper.UIHelps.WriteLabel(m_appendText, msg);
            if (m_appendSprite != null)
            {
                UISprite item = m_appendSprite.GetComponent<UISprite>();
                if (item != null)
                {
                    item.width = width + (500);
                }
            }
        }
    }

    public void ClosePanel()
    {
        UIManager.Instance.CloseScene(this, true);
    }
    
}
