/*
 * Draws one gem slot from the DiamondInfo stored on its UICustomDataHolder and keeps the buttons
 * for the slot's tips.
 */
using Common;
using Database;
using PelnoTra;
using UICommon;
using UnityEngine;

namespace Diamond
{
	public class DiamondNodeInfo : MonoBehaviour
	{
		private ButtonInformation m_buttonOne;

		private ButtonInformation m_buttonTwo;

		/// <summary>
		/// The buttons are stored even when no DiamondInfo is attached, so OnTips can use them
		/// later.
		/// </summary>
		public void UpdateData(ButtonInformation buttonOne = null, ButtonInformation buttonTwo = null)
		{
			this.m_buttonOne = buttonOne;
			this.m_buttonTwo = buttonTwo;
			UISprite frame = base.transform.GetComponent<UISprite>();
			UISprite icon = base.transform.Find("Icon").GetComponent<UISprite>();
			Transform lockNode = base.transform.Find("add");
			base.transform.Find("Selected").gameObject.SetActive(false);
			DiamondInfo diamondInfo = UICustomDataHolder.Get(base.gameObject).data as DiamondInfo;
			if (diamondInfo == null)
			{
				return;
			}
			int playerLevel = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
			UIResourPath.SetAllSprite(ResourceType.Public, lockNode.GetComponent<UISprite>(), "lock1");
			// The lock sprite shows while the player's level is below the slot's OpenLevel.
			lockNode.gameObject.SetActive(playerLevel < diamondInfo.OpenLevel);
			UIResourPath.SetAllSprite(ResourceType.Public, frame, diamondInfo.IconPath);
			// A UID of 0 means the slot is empty, so the gem icon is hidden.
			if (diamondInfo.UID == 0uL)
			{
				icon.gameObject.SetActive(false);
			}
			else
			{
				icon.gameObject.SetActive(true);
				Database.Item item = Database.Item.Get((int)diamondInfo.ID);
				if (item != null)
				{
					UIResourPath.SetAllIcon(ResourceType.Item, icon, item.iconPath.ToString());
				}
			}
		}

		/// <summary>
		/// Shows tips for the slot's item ID, with the buttons stored by the last UpdateData call.
		/// </summary>
		public void OnTips(GameObject go)
		{
			DiamondInfo diamondInfo = UICustomDataHolder.Get(base.gameObject).data as DiamondInfo;
			if (diamondInfo != null)
			{
				Singleton<BaseTips>.Instance.TipsPanelShow((int)diamondInfo.ID, base.gameObject, true, this.m_buttonOne, this.m_buttonTwo, true);
			}
		}
	}
}
