/*
 * Shows a skill tooltip popup. The static Open either reuses an existing panel or opens a new
 * scene, then calls OnOpen. OnOpen places the popup beside the tapped object, or at the viewport
 * centre when there is none, and keeps it inside the screen. It then fills in the name, level,
 * description and icon from the skill's database row. Awake wires the close button and the
 * background to close the scene, and reads the background sprite's size, which OnOpen uses as the
 * popup size.
 */
using Common;
using Locale;
using UnityEngine;

internal class SkillDetailPanel : UIScene
{
	/// <summary>
	/// A non-empty cond replaces the level text; an lv above zero runs the description through
	/// SkillPanelLogic.NewReplaceString with that level.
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
			// The background size is divided by the root's pixel size adjustment so it can be
			// compared with screen pixel coordinates.
			float pixelSizeAdjustment = UIRoot.GetPixelSizeAdjustment(base.gameObject);
			Vector3 screenPos = UICamera.currentCamera.WorldToScreenPoint(go.transform.position);
			float popupWidth = (float)this.m_width / pixelSizeAdjustment;
			float popupHeight = (float)this.m_height / pixelSizeAdjustment;
			// On the right half of the screen the popup shifts left, with an extra 90-unit margin;
			// otherwise it shifts right, so it sits beside the target. For example, width 400 at
			// adjustment 1 moves x left by 245 or right by 200.
			if (screenPos.x > (float)(Screen.width / 2))
			{
				screenPos.x -= (popupWidth + 90f / pixelSizeAdjustment) * 0.5f;
			}
			else
			{
				screenPos.x += popupWidth * 0.5f;
			}
			screenPos.y -= popupHeight * 0.5f;
			// Clamp the centre so the whole popup stays on screen; the right and top checks run
			// after the left and bottom ones, so they win when the popup is larger than the
			// screen.
			if (screenPos.x - popupWidth / 2f < 0f)
			{
				screenPos.x = popupWidth / 2f;
			}
			if (screenPos.x + popupWidth / 2f > (float)Screen.width)
			{
				screenPos.x = (float)Screen.width - popupWidth / 2f;
			}
			if (screenPos.y - popupHeight / 2f < 0f)
			{
				screenPos.y = popupHeight / 2f;
			}
			if (screenPos.y + popupHeight / 2f > (float)Screen.height)
			{
				screenPos.y = (float)Screen.height - popupHeight / 2f;
			}
			base.transform.position = UICamera.currentCamera.ScreenToWorldPoint(screenPos);
		}
		else
		{
			Vector3 viewportCenter = new Vector3(0.5f, 0.5f, 0f);
			base.transform.position = UICamera.currentCamera.ViewportToWorldPoint(viewportCenter);
		}
		this.m_skillID = skillID;
		Database.Skill skill = Database.Skill.Get(this.m_skillID);
		if (skill != null)
		{
			Transform transform = base.transform.FindChild("Anchor/Name/Label");
			if (transform)
			{
				UILabel nameLabel = transform.GetComponent<UILabel>();
				if (nameLabel != null)
				{
					nameLabel.text = skill.SkillName;
				}
			}
			transform = base.transform.FindChild("Anchor/Level/Label");
			if (transform)
			{
				UILabel levelLabel = transform.GetComponent<UILabel>();
				if (levelLabel != null)
				{
					if (string.IsNullOrEmpty(this.m_cond))
					{
						levelLabel.text = skill.BaseLevel.ToString() + TextManager.GetText_S(TextDef.PanelButton_RoleLevel) + TextManager.GetText_S(TextDef.SkillPanel_35);
					}
					else
					{
						levelLabel.text = this.m_cond;
					}
				}
			}
			transform = base.transform.FindChild("Anchor/Desc/Label");
			if (transform)
			{
				UILabel descLabel = transform.GetComponent<UILabel>();
				if (descLabel != null)
				{
					if (lv > 0)
					{
						// A SkillInfo of "0" is treated as an empty description before level
						// substitution.
						descLabel.text = SkillPanelLogic.NewReplaceString((!(skill.SkillInfo == "0")) ? skill.SkillInfo : string.Empty, skill.SkillData, lv, 0);
					}
					else
					{
						descLabel.text = skill.SkillInfo;
					}
				}
			}
			transform = base.transform.FindChild("Anchor/Icon/Icon");
			if (transform)
			{
				UISprite iconSprite = transform.GetComponent<UISprite>();
				if (iconSprite != null)
				{
					UIResourPath.SetAllIcon(ResourceType.Skill, iconSprite, skill.SkillIcon.ToString());
				}
			}
		}
	}

	private void InitEvent()
	{
		Transform transform = base.transform.FindChild("Anchor/Close");
		if (transform)
		{
			UIEventListener closeListener = UIEventListener.Get(transform.gameObject);
			closeListener.onClick += new UIEventListener.VoidDelegate(this.OnClose);
		}
		transform = base.transform.FindChild("Anchor/Background");
		if (transform)
		{
			UIEventListener backgroundListener = UIEventListener.Get(transform.gameObject);
			backgroundListener.onClick += new UIEventListener.VoidDelegate(this.OnClose);
			UISprite background = transform.GetComponent<UISprite>();
			if (background)
			{
				// m_width and m_height stay zero when the background sprite is missing, so
				// positioning then ignores the popup size.
				this.m_width = background.width;
				this.m_height = background.height;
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
