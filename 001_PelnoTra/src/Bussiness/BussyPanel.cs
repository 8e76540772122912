/*
 * Shows a single business panel that is reused when it is already present and closes through its
 * close button. When destroyed, it also closes the item-selection, number-input and player panels
 * if any are open, so none of them outlives it.
 */
using Common;
using Network;
using UnityEngine;

namespace Bussiness
{
	public class BussyPanel : UIScene
	{
		private void Awake()
		{
			GameObject closeButton = base.transform.Find("Anchor/Offset/ButtonClose").gameObject;
			UIEventListener.Get(closeButton).onClick = OnClose;
		}

		private void OnEnable()
		{
		}

		private void OnDisable()
		{
		}

		/// <summary>
		/// Reactivates an existing instance instead of loading the prefab again, so this method
		/// never opens a second copy.
		/// </summary>
		public static BussyPanel Open()
		{
			BussyPanel bussyPanel = Singleton<UIManager>.Instance.FindUISceneByType<BussyPanel>();
			if (bussyPanel == null)
			{
				bussyPanel = Singleton<UIManager>.Instance.OpenScene<BussyPanel>("UI/Panel/Bussiness/BussyPanel");
			}
			else
			{
				bussyPanel.gameObject.SetActive(true);
			}
			return bussyPanel;
		}

		private void OnClose(GameObject go)
		{
			Singleton<UIManager>.Instance.CloseScene(this);
		}

		/// <summary>
		/// Each child panel is looked up separately, and any that is not open is skipped.
		/// </summary>
		protected override void OnPreDestroy()
		{
			BussySelectItemPanel bussySelectItemPanel = Singleton<UIManager>.Instance.FindUISceneByType<BussySelectItemPanel>();
			if (bussySelectItemPanel != null)
			{
				Singleton<UIManager>.Instance.CloseScene(bussySelectItemPanel);
			}
			NumberInputPanel numberInputPanel = Singleton<UIManager>.Instance.FindUISceneByType<NumberInputPanel>();
			if (numberInputPanel != null)
			{
				Singleton<UIManager>.Instance.CloseScene(numberInputPanel);
			}
			SpecifyPalyerPanel specifyPalyerPanel = Singleton<UIManager>.Instance.FindUISceneByType<SpecifyPalyerPanel>();
			if (specifyPalyerPanel != null)
			{
				Singleton<UIManager>.Instance.CloseScene(specifyPalyerPanel);
			}
		}
	}
}
