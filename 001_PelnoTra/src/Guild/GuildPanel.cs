/*
 * Hosts the guild screen as a UIScene. Open reuses an instance that is already loaded or loads it
 * from resources. Awake wires the close button and asks GuildManager for guild data. OnPreDestroy
 * closes the guild sub-panels so none outlive the screen.
 */
using UnityEngine;
using Locale;
using Guild;
using Common;

namespace Guild
{
	public class GuildPanel : UIScene
	{
		public GuildPanel()
		{
		}

		public static GuildPanel Open()
		{
			// An existing instance is only reactivated; Awake does not run again, so no new
			// open-guild request is sent in that case.
			GuildPanel ui = Singleton<UIManager>.Instance.FindUISceneByType<GuildPanel>();
			if(ui == null)
			{
				ui = Singleton<UIManager>.Instance.OpenScene<GuildPanel>("UI/Panel/Guild/GuildPanel", true, true, true);
			}
			else
			{
				ui.gameObject.SetActive(true);
			}
			return ui;
		}
		
		void Awake()
		{
			UIEventListener.Get(transform.Find("Anchor/ButtonClose").gameObject).onClick = OnClose;

			// Sent once for each newly created instance, as soon as the scene object wakes.
			Singleton<GuildManager>.Instance.RequestOpenGuild();
		}

		protected override void OnPreDestroy()
		{
			// The UIManager instance is checked first; if it is null, no sub-panels are closed.
			if(Singleton<UIManager>.Instance != null)
			{
				Singleton<UIManager>.Instance.CloseScene((Singleton<UIManager>.Instance.FindUISceneByType<MenuMemberPanel>()), true);
				Singleton<UIManager>.Instance.CloseScene((Singleton<UIManager>.Instance.FindUISceneByType<MenuGivePowerPanel>()), true);
				Singleton<UIManager>.Instance.CloseScene((Singleton<UIManager>.Instance.FindUISceneByType<GuildApplyPanel>()), true);
				Singleton<UIManager>.Instance.CloseScene((Singleton<UIManager>.Instance.FindUISceneByType<GuildShopPanel>()), true);
				Singleton<UIManager>.Instance.CloseScene((Singleton<UIManager>.Instance.FindUISceneByType<GuildDonate>()), true);
				Singleton<UIManager>.Instance.CloseScene((Singleton<UIManager>.Instance.FindUISceneByType<GuildCopyPanel>()), true);
				Singleton<UIManager>.Instance.CloseScene((Singleton<UIManager>.Instance.FindUISceneByType<GuildSkillPanel>()), true);
				Singleton<UIManager>.Instance.CloseScene((Singleton<UIManager>.Instance.FindUISceneByType<GuildBenefitsPanel>()), true);
				Singleton<UIManager>.Instance.CloseScene((Singleton<UIManager>.Instance.FindUISceneByType<GuildImpeack>()), true);
			}
		}

		private void OnClose(GameObject go)
		{
			Singleton<UIManager>.Instance.CloseScene(this, true);
		}
	}
}
