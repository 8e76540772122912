/*
 * Shows a skill cooldown overlay. Once isCD is set while maxTime is positive, each frame Update
 * lowers the remaining time by the elapsed milliseconds and sets the Foreground sprite's fill to
 * remaining divided by max. It ends the cooldown when the fill hits zero. Setting the remaining
 * time to zero or below clears the label and empties the fill.
 */
using Common;
using Locale;
using UnityEngine;

public class SkillCDShow : MonoBehaviour
{
	public double skillCDRemainTime
	{
		get
		{
			return this.m_skillCDRemainTime;
		}
		set
		{
			this.m_skillCDRemainTime = value;
			if (this.m_skillCDRemainTime <= 0.0)
			{
				if (this.m_sprite == null)
				{
					this.m_sprite = base.transform.FindChild("Foreground").GetComponent<UISprite>();
				}
				if (this.cdLabel != null)
				{
					this.cdLabel.text = string.Empty;
				}
				this.m_sprite.fillAmount = 0f;
			}
		}
	}

	public double maxTime
	{
		get
		{
			return this.m_skillCDMaxTime;
		}
		set
		{
			this.m_skillCDMaxTime = value;
		}
	}

	public bool isCD
	{
		get
		{
			return this.m_isCD;
		}
		set
		{
			if (!value)
			{
				this.skillCDRemainTime = 0.0;
			}
			// Without a positive max time the flag is left unchanged, although switching it off
			// has already reset the remaining time.
			if (this.maxTime <= 0.0)
			{
				return;
			}
			this.m_isCD = value;
		}
	}

	private void Awake()
	{
		this.cdLabel = base.transform.FindChild("Label").GetComponent<UILabel>();
		this.m_sprite = base.transform.FindChild("Foreground").GetComponent<UISprite>();
	}

	private void Update()
	{
		if (this.m_skillCDMaxTime <= 0.0)
		{
			return;
		}
		if (this.isCD)
		{
			this.ShowCDTime(this.m_skillCDRemainTime);
			// Time.deltaTime is in seconds, so all cooldown times here are in milliseconds.
			this.m_skillCDRemainTime -= (double)(Time.deltaTime * 1000f);
			this.m_sprite.fillAmount = (float)(this.m_skillCDRemainTime / this.maxTime);
			if (this.m_sprite.fillAmount == 0f)
			{
				this.m_skillCDRemainTime = 0.0;
				this.isCD = false;
				this.ShowCDTime(-1.0);
			}
		}
	}

	private void ShowCDTime(double remainTime)
	{
	}

	private double m_skillCDMaxTime;

	private double m_skillCDRemainTime;

	private UISprite m_sprite;

	private bool m_isCD;

	private UILabel cdLabel;
}
