/*
 * Popup that lets the player pick another guild as a cannon target. Open refuses to show unless at
 * least two guilds are known, then stores the selection code and fills up to two buttons with
 * guilds other than the player's own. Clicking a button sends U2GS_UseCannon with that guild's ID
 * and the stored code, then closes the popup. A tap elsewhere closes it only when it lands outside
 * the background sprite.
 */
using System;
using System.Collections.Generic;
using Common;
using Network;
using Network.Messages;
using PelnoTra;
using Database;

namespace Guild
{
	public class GuildSelectTarget : UIScene
	{
		UISprite m_back = null;
		public ulong Code = 0;
		UnityEngine.Transform[] m_node = new UnityEngine.Transform[2];

		////////////////////////////////////////////////////////////////////////
		public GuildSelectTarget()
		{

		}

		////////////////////////////////////////////////////////////////////////
		// 打开 
		public static GuildSelectTarget Open(List<GuildIDList> ary, ulong code)
		{
			// Returns null for a null list or one with fewer than two entries, so callers must
			// handle null.
			if (ary == null || ary.Count <= 1)
			{
				return null;
			}

			var scene = UIManager.Instance.FindUISceneByType<GuildSelectTarget>();
			if (scene == null)
			{
				scene = UIManager.Instance.OpenScene<GuildSelectTarget>("UI/Panel/GuildBattle/GuildSelectTarget", true, true, true);		
			}
			else
			{
				scene.gameObject.SetActive(true);
			}

			// Code is stored before any button can be clicked, because OnButton reads it.
			scene.Code = code;
			scene.DisplayName(ary);

			return scene;
		}

		public void DisplayName(List<GuildIDList> ary)
		{
			ulong guildID = LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.GuildID);

			// Both buttons are hidden first, so any slot not filled this time stays hidden.
			for (int i = 0; i < m_node.Length; ++i)
			{
				m_node[i].gameObject.SetActive(false);
			}

			int idx = 0;
			for (int i = 0; i < ary.Count; ++i)
			{
				GuildIDList data = ary[i];
				if (data.m_guildID == guildID)
				{
					continue;
				}

				// Only two buttons exist, so further guilds are dropped.
				if (idx >= m_node.Length)
				{
					break;
				}

				UnityEngine.Transform node = m_node[idx];
				node.gameObject.SetActive(true);
				node.Find("Label").GetComponent<UILabel>().text = data.m_guildName;
				UICustomDataHolder.Get(node.gameObject).data = ary[i];
				UIEventListener.Get(node.gameObject).onClick = OnButton;

				++idx;
			}
		}

		////////////////////////////////////////////////////////////////////////
		void Awake()
		{
			// The handler sits on the root object and so gets taps anywhere; OnClose filters out
			// those inside the background.
			UIEventListener.Get(gameObject).onClick += OnClose;

			m_node[0] = transform.Find("Anchor/Offset/0");
			m_node[1] = transform.Find("Anchor/Offset/1");
			m_back = transform.Find("Anchor/Offset/BackGround").GetComponent<UISprite>();
		}

		////////////////////////////////////////////////////////////////////////
		void OnClose(UnityEngine.GameObject go)
		{
			UnityEngine.Vector3 delta = UICamera.currentTouch.pos;
			// Turns the tap into an offset from the background's screen position, scaled to UI
			// pixels. The popup closes when the offset is more than half the width or height: with
			// width 400, |dx| 250 gives 500 > 400 and closes, while |dx| 150 does not.
			delta -= UICamera.currentTouch.pressedCam.WorldToScreenPoint(m_back.transform.position);
			delta *= UIRoot.GetPixelSizeAdjustment(gameObject);

			if (Math.Abs(delta.x) * 2 > m_back.width
			    || Math.Abs(delta.y) * 2 > m_back.height)
			{
				UIManager.Instance.CloseScene(this);
			}
		}

		void OnButton(UnityEngine.GameObject go)
		{
			GuildIDList data = UICustomDataHolder.Get(go).data as GuildIDList;
			if (data != null)
			{
				U2GS_UseCannon req = new U2GS_UseCannon();
				req.m_targetGuildID = data.m_guildID;
				req.m_selectCode = Code;
				Networker.Instance.SendMessage(req);
			}

			UIManager.Instance.CloseScene(this);
		}
	}
}
