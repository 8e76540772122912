/*
 * A keypad popup that builds a string of digits and reports it through a callback after each
 * change. Open reuses an existing instance or loads the prefab, then sets the callback and the
 * length limit. OnEnable clears the text each time the panel is shown. Buttons 0 to 9 append their
 * own name, 10 clears, 11 closes, and a click on the panel outside the background also closes it.
 */
using System;
using UnityEngine;

/// <summary>
/// 数字输入弹出面板
/// </summary>
public class NumberInputPanel : UIScene
{
    public delegate void InputNumberDelegate(string text);

    private int m_limit = 0;
    private string m_str = string.Empty;
    public InputNumberDelegate onInputShow;

    /// <summary>
    /// The callback and limit are set after opening, so a reused panel takes the new values.
    /// </summary>
    public static NumberInputPanel Open(int limit = 8, InputNumberDelegate del = null)
    {
        NumberInputPanel panel = Common.UIManager.Instance.FindUISceneByType<NumberInputPanel>();
        if (panel == null)
        {
            panel = Common.UIManager.Instance.OpenScene<NumberInputPanel>(
                "UI/Panel/Bussiness/NumberInputPanel", true, true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        panel.onInputShow = del;
        panel.m_limit = limit;

        return panel;
    }

    /// <summary>
    /// 获取当前输入栏中的数字文本
    /// </summary>
    /// <returns></returns>
    public string GetCurInputString()
    {
        return m_str;
    }

    private void Awake()
    {
        // Children named 0 to 11 under Anchor/Offset are required; if one is missing, Find returns
        // null and .gameObject throws.
        for (int idx = 0; idx <= 11; ++idx)
        {
            var obj = transform.Find("Anchor/Offset/" + idx).gameObject;
            if (idx == 11)
            {
                UIEventListener.Get(obj).onClick = OnClose;
            }
            else
            {
                UIEventListener.Get(obj).onClick = OnInput;
            }
        }

        UIEventListener.Get(gameObject).onClick = OnScreenClose;
    }

    private void OnEnable()
    {
        m_str = string.Empty;
    }

    #region member method

    private void OnClose(GameObject go)
    {
        Common.UIManager.Instance.CloseScene(this, true);
    }

    private void OnScreenClose(GameObject go)
    {
        var back = transform.Find("Anchor/Offset/bg").GetComponent<UISprite>();

        // Takes the touch offset from the background centre in UI units. A touch farther out than
        // half the width or height closes the panel. Example: with a background 400 wide, an x
        // offset of 250 gives 500 > 400.
        Vector3 vect = UICamera.currentTouch.pos;
        vect -= UICamera.currentTouch.pressedCam.WorldToScreenPoint(back.transform.position);
        vect *= UIRoot.GetPixelSizeAdjustment(gameObject);
        if (Math.Abs(vect.x) * 2 > back.width || Math.Abs(vect.y) * 2 > back.height)
        {
            OnClose(null);
        }
    }

    private void OnInput(GameObject go)
    {
        // 清空
        if (go.name == "10")
        {
            m_str = string.Empty;
            if (onInputShow != null)
            {
                onInputShow(m_str);
            }
            return;
        }

        // 首位不接受0输入
        if (m_str.Length == 0 && go.name == "0")
        {
            return;
        }

        // 输入字符数已到达上限
        if (m_limit <= m_str.Length)
        {
            return;
        }

        m_str += go.name;

        if (onInputShow != null)
        {
            onInputShow(m_str);
        }
    }

    #endregion
}
