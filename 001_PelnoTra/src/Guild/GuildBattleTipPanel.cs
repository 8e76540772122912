/*
 * Shows a guild battle rules tip over the current map's minimap image. Awake fills five info
 * labels from the "integral" setup row, using one text template for index 2 and another for the
 * rest. Start then runs a coroutine on a shared host that waits for an active scene, looks up its
 * map setting and loads the minimap texture asynchronously. The load callback may arrive after the
 * panel is gone, so it checks the panel and its texture list before using the texture and
 * otherwise unloads it.
 */
using System;
using System.Collections.Generic;
using Common;
using Database;
using Locale;
using PelnoTra;

namespace Guild
{
	public class GuildBattleTipPanel : UIScene
	{
		////////////////////////////////////////////////////////////////////////
		public GuildBattleTipPanel()
		{

		}

		////////////////////////////////////////////////////////////////////////
		// 打开 
		public static GuildBattleTipPanel Open()
		{
			var scene = UIManager.Instance.FindUISceneByType<GuildBattleTipPanel>();
			if (scene == null)
			{
				scene = UIManager.Instance.OpenScene<GuildBattleTipPanel>("UI/Panel/GuildBattle/GuildBattleTipPanel", true, true, true);		
			}
			else
			{
				scene.gameObject.SetActive(true);
			}

			return scene;
		}

		////////////////////////////////////////////////////////////////////////
		void Awake()
		{
			UIEventListener.Get(transform.Find("Anchor/ButtonClose").gameObject).onClick += OnClose;

			GlobalSetup setup = GlobalSetup.Get("integral");

			UnityEngine.Transform infoTrans = transform.Find("Anchor/Info");
			for (int i = 0; i < 5; ++i)
			{
				// number starts at 0 and is only read from the setup when the row and its
				// parameters exist, so missing config shows 0.
				int number = 0;
				if (setup != null && setup.setpara != null)
				{
					setup.setpara.TryGet<int>(i, out number);
				}

				UILabel label = infoTrans.Find(i.ToString()).GetComponent<UILabel>();
				// Index 2 uses the move-battery template and every other index the kill-player
				// one; each is formatted with the parameter at the same index.
				label.text = string.Format(TextManager.GetText_S(i == 2 ? TextDef.GuildGroup_MoveBatteryTip : TextDef.GuildGroup_KillPlayerTip), number);
			}
		}
        
		////////////////////////////////////////////////////////////////////////
		void Start()
		{
			base.Start();

			// The coroutine runs on a shared host rather than on this panel, so closing the panel
			// does not stop it.
			Common.Root.coro.StartCoroutine(LoadBack());
		}

		private System.Collections.IEnumerator LoadBack()
		{
			Scene s = WorldState.activeScene;
			// Polls every 0.1 s until a scene is active; with no scene it keeps waiting.
			while (s == null)
			{
				yield return new UnityEngine.WaitForSeconds(0.1f);
				s = WorldState.activeScene;
			}

			Mapsetting mapSetting = Mapsetting.Get(s.mapId);
			if (mapSetting != null)
			{
				string path = string.Format("Textures/map/{0}", mapSetting.useminimap);
				TextureLoader.AsyncLoadTexture(path, (UnityEngine.Object retObject) =>
	             {
	             	UnityEngine.Texture2D texture = retObject as UnityEngine.Texture2D;
	             	if (texture != null)
	             	{
	             		// this != null uses Unity's destroyed-object test. If the panel or its
	             		// texture list is gone, the texture is unloaded at once instead of being
	             		// attached.
	             		if (m_dynaUsedTextures != null && this != null && transform != null)
	             		{
	             			m_dynaUsedTextures.Add(texture);

	             			UnityEngine.Transform transTexture = transform.Find("Anchor/Static/Bg/Texture");
	             			if (transTexture != null)
	             			{
			             		UITexture uiTexture = transTexture.GetComponent<UITexture>();
			             		if (uiTexture != null)
			             		{
			             			uiTexture.mainTexture = texture;
			             		}
	             			}
	             		}
	             		else
	             		{
	             			TextureLoader.UnloadTexture(ref texture);
	             		}
	             	}
	             });
			}
		}

		////////////////////////////////////////////////////////////////////////
		void OnClose(UnityEngine.GameObject go)
		{
			UIManager.Instance.CloseScene(this);
		}
	}
}
