/*
 * Draws the guild battle bracket from the server's group list and decorates the panel with two
 * background images. Awake collects nine name slots, children "1" to "9" of Anchor/Group, into a
 * zero-based list. NotifyGroupList puts stage 1 groups 1 and 2 into slots 0–3 and 4–7, the fourth
 * slot of each holding the group winner. Stage 2 rewrites slots 3 and 7 with its two guilds and
 * slot 8 with its winner. Start loads both textures asynchronously; each callback checks that the
 * panel still exists before using its texture and unloads it otherwise.
 */
using System;
using System.Collections.Generic;
using Common;
using Network.Messages;
using PelnoTra;
using Database;

namespace Guild
{
	public class GuildGroupPanel : UIScene
	{
		List<UnityEngine.Transform> m_list = new List<UnityEngine.Transform>();

		////////////////////////////////////////////////////////////////////////
		public GuildGroupPanel()
		{

		}

		////////////////////////////////////////////////////////////////////////
		// 打开 
		public static GuildGroupPanel Open()
		{
			// Finds a live instance by type and reactivates it, so repeated group messages refresh
			// one panel.
			var scene = UIManager.Instance.FindUISceneByType<GuildGroupPanel>();
			if (scene == null)
			{
                scene = UIManager.Instance.OpenScene<GuildGroupPanel>(
                    "UI/Panel/GuildBattle/GuildGroupPanel", true, true, true);		
			}
			else
			{
				scene.gameObject.SetActive(true);
			}

			return scene;
		}

		////////////////////////////////////////////////////////////////////////
		public void NotifyGroupList(List<GuildWar> list)
		{
			// Entry order matters: a stage 2 entry after stage 1 overwrites slots 3 and 7, and a
			// later stage 1 entry would write them back.
			for (int i = 0; list != null && i < list.Count; ++i)
			{
				GuildWar data = list[i];
				// Stages other than 1 and 2, and stage 1 groups other than 1 and 2, are ignored.
				if (data.m_stage == 1)
				{
					switch (data.m_group)
					{
						case 1:
							// ref only passes the field along; DisplayOne reads it and never
							// writes it.
							DisplayOne(m_list[0], ref data.m_guildName1);
							DisplayOne(m_list[1], ref data.m_guildName2);
							DisplayOne(m_list[2], ref data.m_guildName3);
							DisplayOne(m_list[3], ref data.m_winguildName);
							break;

						case 2:
							DisplayOne(m_list[4], ref data.m_guildName1);
							DisplayOne(m_list[5], ref data.m_guildName2);
							DisplayOne(m_list[6], ref data.m_guildName3);
							DisplayOne(m_list[7], ref data.m_winguildName);
							break;
					}
				}
				else if (data.m_stage == 2)
				{
					DisplayOne(m_list[3], ref data.m_guildName1);
					DisplayOne(m_list[7], ref data.m_guildName2);
					DisplayOne(m_list[8], ref data.m_winguildName);
				}
			}
		}

		////////////////////////////////////////////////////////////////////////
		void Awake()
		{
			UIEventListener.Get(transform.Find("Anchor/ButtonClose").gameObject).onClick += OnClose;

			UnityEngine.Transform group = transform.Find("Anchor/Group");
			// Slot name i lands at list index i-1, so names "4", "8" and "9" are indexes 3, 7 and
			// 8.
			for (int i = 1; i <= 9; ++i)
			{
				m_list.Add(group.Find(i.ToString()));
			}
		}

		////////////////////////////////////////////////////////////////////////
		void Start()
		{
			base.Start();

			// The two loads finish in either order, and each writes its own texture node.
			TextureLoader.AsyncLoadTexture("Textures/loading/Image_loading_6", (UnityEngine.Object retObject) =>
             {
             	var texture = retObject as UnityEngine.Texture2D;
             	if (texture != null)
             	{
             		// this != null uses Unity's destroyed-object test, so a late result for a
             		// closed panel is unloaded rather than attached.
             		if (m_dynaUsedTextures != null && this != null && transform != null)
             		{
             			m_dynaUsedTextures.Add(texture);

                        UnityEngine.Transform transTexture = transform.Find("Anchor/Static/Texture");
                        if (transTexture != null)
                        {
                            var uiTexture = transTexture.GetComponent<UITexture>();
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

        	TextureLoader.AsyncLoadTexture("Textures/Image_npc/NpcShow_17", (UnityEngine.Object retObject) =>
             {
             	var texture = retObject as UnityEngine.Texture2D;
             	if (texture != null)
             	{
             		// Same guard as the first load, for the second texture node.
             		if (m_dynaUsedTextures != null && this != null && transform != null)
             		{
             			m_dynaUsedTextures.Add(texture);

                        UnityEngine.Transform transTexture = transform.Find("Anchor/Static/Texture1");
                        if (transTexture != null)
                        {
                            var uiTexture = transTexture.GetComponent<UITexture>();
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

		////////////////////////////////////////////////////////////////////////
		void OnClose(UnityEngine.GameObject go)
		{
			UIManager.Instance.CloseScene(this);
		}

		////////////////////////////////////////////////////////////////////////
		void DisplayOne(UnityEngine.Transform node, ref string name)
		{
			// Expects every slot to have a Name child with a UILabel.
			node.Find("Name").GetComponent<UILabel>().text = name;
		}
	}
}
