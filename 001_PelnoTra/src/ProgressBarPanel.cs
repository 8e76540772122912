/*
 * A timed progress-bar panel: SetInfo sets a fill rate of 1 / time per second (4 s gives 0.25/s),
 * either filling from 0 or draining from 1. Update advances the bar and counts the remaining
 * seconds down in the label. When the bar reaches its end, it closes the panel and invokes the
 * callback once.
 */
using UnityEngine;
using System.Text;

public class ProgressBarPanel :UIScene
{
	private float m_rate;
	private UILabel m_info;
	private UISprite m_bar;
	public ulong m_code;
	private bool m_change = true;
	private OnTimeout m_fun;
	private float m_time;
	private float m_totleTime;
	private string m_wordsInfo = string.Empty;

	private void Awake()
	{
		m_bar = gameObject.transform.FindChild("Anchor/Offset/Bar").GetComponent<UISprite>();
		m_info = gameObject.transform.FindChild("Anchor/Offset/Label").GetComponent<UILabel>();
		m_bar.fillAmount = 0;
	}

	private void Update()
	{
		m_bar.fillAmount += Time.deltaTime * m_rate;
		m_time -= Time.deltaTime;
		if (m_time < 0)
		{
			m_time = 0;
		}
		StringBuilder sb = new StringBuilder();
		sb.Append(m_wordsInfo);
		sb.Append(((float)m_time).ToString("F02"));
		sb.Append("/");
		sb.Append(m_totleTime.ToString("F02"));
		m_info.text = sb.ToString();
		// Fires when fill reaches 1 (filling) or 0 (draining), and m_change makes it run once.
		if (((m_rate >= 0 && m_bar.fillAmount == 1) || (m_rate < 0 && m_bar.fillAmount == 0)) && m_change)
		{
			m_change = false;
			Close();
			if (m_fun != null)
			{
				m_fun();
			}
		}
    }

	public void SetInfo(string info,float time,bool isLeftDirction = true,OnTimeout fun = null)
	{
        if(isLeftDirction)
        {
		    m_rate = 1f / time;
        }
        else
        {
			m_bar.fillAmount = 1;
            m_rate = -(1f/time);
        }
		m_wordsInfo = info;
		m_time = time;
		m_info.text = info;
		m_info.text = info + ((float)time).ToString("F02");
		m_totleTime = time;
		m_fun = fun;
    }

    public void ChangeTime(float time,bool isLeftDirction = true)
    {
        if (isLeftDirction)
        {
            // Rescales the rate over the remaining fraction: fill 0.4 and 3 s gives (1 - 0.4) / 3
            // = 0.2 per second.
            m_rate = (1-m_bar.fillAmount) / time;
        }
        else
        {
            m_rate = -m_bar.fillAmount / time;
        }
        m_totleTime = time;
        m_time = time;
    }

	public void Close()
	{
        Singleton<Common.UIManager>.Instance.CloseScene(this, true);
		// Closing also resets m_code to 0.
		m_code = 0;
	}
}
