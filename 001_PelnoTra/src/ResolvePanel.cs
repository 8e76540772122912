/*
 * Hosts the equipment resolve window. Awake adds an EquipResolvePanel to the Contain/Resolve
 * child, starts it and seeds it with the local player's golden and purple essence. It also
 * subscribes to attribute changes, so later essence updates reach the child. OnPreDestroy stops
 * the child, closes tips and removes the subscription.
 */
using Network.Messages;
using UnityEngine;
using UICommon;
using Common;
using Locale;

public class ResolvePanel : UIScene
{
	Transform offset						= null;
	GameObject m_closeBtn					= null;
	GameObject m_equipResolvePanel			= null;

	public EquipResolvePanel equipResolvePanel = null;

	void Awake()
	{
		offset					= this.gameObject.transform.FindChild("Anchor/Offset");
		m_closeBtn				= offset.FindChild("Close_Button").gameObject;
		m_equipResolvePanel		= offset.FindChild("Contain/Resolve").gameObject;

		UIEventListener.Get(m_closeBtn).onClick += OnClick_Close;

		if (m_equipResolvePanel != null)
		{
			// The component is added at runtime and started at once, so it is ready before
			// WealthInitialize pushes values into it.
			equipResolvePanel = m_equipResolvePanel.AddComponent<EquipResolvePanel>();
			if (equipResolvePanel != null)
			{
				equipResolvePanel.ComponentStart();
			}
		}

		WealthInitialize();
		Game.Sig.property.slot_AttributeChange_int += OnWealthChange;
	}

	void WealthInitialize()
	{
		// Seeds nothing when there is no active scene, local player or property set.
		var scene = WorldState.activeScene;
		if (scene != null)
		{
			var player = scene.GetLocalPlayer();
			if (player != null && player.props != null)
			{
				uint goldenEssence = (uint)player.props.GetBaseProp<int>(RolebaseAttribute.GoldenEssence);
				uint purpleEssence = (uint)player.props.GetBaseProp<int>(RolebaseAttribute.PurpleEssence);
				equipResolvePanel.WealthInitialize(goldenEssence, purpleEssence);
			}
		}
	}

	void OnWealthChange(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
	{
		// Forwards only the local player's purple and golden essence changes; other attributes are
		// ignored.
		if (character != null && character.IsLocalPlayer())
		{
			switch (type)
			{
			case RolebaseAttribute.PurpleEssence:
				PurpleChange((uint)value);
				break;
			case RolebaseAttribute.GoldenEssence:
				GoldChange((uint)value);
				break;
			}
		}
	}

	void SetName()
	{
		offset.FindChild("ChangeButton/Exchange/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.EquipTransform_ExchangeName);
		offset.FindChild("ChangeButton/Resolve/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.ZhuanShenPanel_2);
	}

	void GoldChange(uint value)
	{
		equipResolvePanel.SetGoldEssence(value);
	}

	void PurpleChange(uint value)
	{
		equipResolvePanel.SetPurpleEssence(value);
	}

	void OnClick_Close( GameObject go )
	{
		Singleton<UIManager>.Instance.CloseScene( this);
	}

	protected override void OnPreDestroy()
	{
		equipResolvePanel.DestroyBroadcast();
        Singleton<BaseTips>.Instance.CloseAllTips(ItemType.Count);
		// The signal stays alive after this panel is destroyed, so the handler has to be removed
		// here.
		Game.Sig.property.slot_AttributeChange_int -= OnWealthChange;
	}
}
