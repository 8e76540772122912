/*
 * Shows a short text description in a popup: Awake finds the backdrop, the background and the
 * label under Offset/MiniTips and closes the scene when the backdrop is clicked, while SetText
 * fills the label and resizes the background.
 */
using System;
using UnityEngine;
using Common;

public class DescribeTips : UIScene
{
    private const int m_bgHeighter = 55;

    private UISprite m_bg;
    private UISprite m_describleBg;
    private UILabel m_Label;

    private void Awake()
    {
        m_describleBg = transform.Find("Offset/MiniTips").GetComponent<UISprite>();
        m_Label = transform.Find("Offset/MiniTips/Label").GetComponent<UILabel>();
        m_bg = transform.Find("Offset/MiniTips/Bg").GetComponent<UISprite>();
        UIEventListener.Get(m_bg.gameObject).onClick += OnClick_Close;
    }

    /// <summary> 
    /// 根据文字个数设置背景.
    /// </summary> 
    private void SetHeight()
    {
        // The background is the label height plus 55 of padding, e.g. a 40-high label gives a
        // 95-high background.
        m_describleBg.height = m_Label.height + m_bgHeighter;
    }

    /// <summary> 
    /// 显示文字.
    /// </summary> 
    public void SetText(string content)
    {
        // Null or empty text leaves the previous label and height as they were.
        if (!String.IsNullOrEmpty(content))
        {
            m_Label.text = content;
            SetHeight();
        }
    }

    private void OnClick_Close(GameObject go)
    {
        UIManager.Instance.CloseScene(this, true);
    }
}
