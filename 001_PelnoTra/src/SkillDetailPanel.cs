using Common;
using Locale;
using UnityEngine;

internal class SkillDetailPanel : UIScene
{
	/// <summary>
	/// Reuses the one live panel if found, else loads it; either way the content and position are
	/// refreshed for the new skill.
	/// </summary>
	public static SkillDetailPanel Open(int skillID, string cond, GameObject go, int lv = 0)
	{
		SkillDetailPanel skillDetailPanel = Singleton<Common.UIManager>.Instance.FindUISceneByType<SkillDetailPanel>();
		if (skillDetailPanel == null)
		{
			skillDetailPanel = Singleton<Common.UIManager>.Instance.OpenScene<SkillDetailPanel>("UI/Panel/SkillPanel/SkillDetailPanel", true, true, true);
		}
		else
		{
			skillDetailPanel.gameObject.SetActive(true);
		}
		skillDetailPanel.OnOpen(skillID, cond, go, lv);
		return skillDetailPanel;
	}

	public static void Close()
	{
		SkillDetailPanel skillDetailPanel = Singleton<Common.UIManager>.Instance.FindUISceneByType<SkillDetailPanel>();
		if (skillDetailPanel != null)
		{
			skillDetailPanel.OnClose(null);
		}
	}

	private void Awake()
	{
		this.InitEvent();
	}

	private void OnOpen(int skillID, string cond, GameObject go, int lv)
	{
		this.m_cond = cond;
		if (go != null)
		{
			// Background size is in UI units; dividing by the pixel adjustment turns it into
			// screen pixels to match the screen-space icon position.
			float pixelSizeAdjustment = UIRoot.GetPixelSizeAdjustment(base.gameObject);
			Vector3 vector = UICamera.currentCamera.WorldToScreenPoint(go.transform.position);
			float num = (float)this.m_width / pixelSizeAdjustment;
			float num2 = (float)this.m_height / pixelSizeAdjustment;
			// Icons on the right half put the popup to their left, with an extra 90-unit gap;
			// others put it to their right.
			if (vector.x > (float)(Screen.width / 2))
			{
				vector.x -= (num + 90f / pixelSizeAdjustment) * 0.5f;
			}
			else
			{
				vector.x += num * 0.5f;
			}
			vector.y -= num2 * 0.5f;
			// The four clamps keep the whole popup inside the screen, treating the position as its
			// center.
			if (vector.x - num / 2f < 0f)
			{
				vector.x = num / 2f;
			}
			if (vector.x + num / 2f > (float)Screen.width)
			{
				vector.x = (float)Screen.width - num / 2f;
			}
			if (vector.y - num2 / 2f < 0f)
			{
				vector.y = num2 / 2f;
			}
			if (vector.y + num2 / 2f > (float)Screen.height)
			{
				vector.y = (float)Screen.height - num2 / 2f;
			}
			base.transform.position = UICamera.currentCamera.ScreenToWorldPoint(vector);
		}
		else
		{
			// With no source icon the popup is centered on the viewport.
			Vector3 vector2 = new Vector3(0.5f, 0.5f, 0f);
			base.transform.position = UICamera.currentCamera.ViewportToWorldPoint(vector2);
		}
		this.m_skillID = skillID;
		Database.Skill skill = Database.Skill.Get(this.m_skillID);
		if (skill != null)
		{
			Transform transform = base.transform.FindChild("Anchor/Name/Label");
			if (transform)
			{
				UILabel component = transform.GetComponent<UILabel>();
				if (component != null)
				{
					component.text = skill.SkillName;
				}
			}
			transform = base.transform.FindChild("Anchor/Level/Label");
			if (transform)
			{
				UILabel component2 = transform.GetComponent<UILabel>();
				if (component2 != null)
				{
					// A caller-supplied condition text replaces the default base-level requirement
					// line.
					if (string.IsNullOrEmpty(this.m_cond))
					{
						component2.text = skill.BaseLevel.ToString() + TextManager.GetText_S(TextDef.PanelButton_RoleLevel) + TextManager.GetText_S(TextDef.SkillPanel_35);
					}
					else
					{
						component2.text = this.m_cond;
					}
				}
			}
			transform = base.transform.FindChild("Anchor/Desc/Label");
			if (transform)
			{
				UILabel component3 = transform.GetComponent<UILabel>();
				if (component3 != null)
				{
					// A positive level fills the description template from skill data; an info
					// string of "0" is treated as empty.
					if (lv > 0)
					{
						component3.text = SkillPanelLogic.NewReplaceString((!(skill.SkillInfo == "0")) ? skill.SkillInfo : string.Empty, skill.SkillData, lv, 0);
					}
					else
					{
						component3.text = skill.SkillInfo;
					}
				}
			}
			transform = base.transform.FindChild("Anchor/Icon/Icon");
			if (transform)
			{
				UISprite component4 = transform.GetComponent<UISprite>();
				if (component4 != null)
				{
					UIResourPath.SetAllIcon(ResourceType.Skill, component4, skill.SkillIcon.ToString());
				}
			}
		}
	}

	private void InitEvent()
	{
		Transform transform = base.transform.FindChild("Anchor/Close");
		if (transform)
		{
			UIEventListener uieventListener = UIEventListener.Get(transform.gameObject);
			uieventListener.onClick += new UIEventListener.VoidDelegate(this.OnClose);
		}
		transform = base.transform.FindChild("Anchor/Background");
		if (transform)
		{
			UIEventListener uieventListener2 = UIEventListener.Get(transform.gameObject);
			uieventListener2.onClick += new UIEventListener.VoidDelegate(this.OnClose);
			UISprite component = transform.GetComponent<UISprite>();
			if (component)
			{
				// Width and height stay 0 if the Background sprite is absent, which makes the
				// popup position fall on the icon itself.
				this.m_width = component.width;
				this.m_height = component.height;
			}
		}
	}

	private void OnClose(GameObject go)
	{
		Singleton<Common.UIManager>.Instance.CloseScene(this, true);
	}

	private int m_skillID;

	private int m_width;

	private int m_height;

	private string m_cond;
}
