/*
 * Shows the guild skill panel with two lists of skill rows. The research list shows guild-wide
 * upgrades paid from guild resource. The study list shows each member's own skill levels, paid
 * with wealth items. Awake seeds both lists from level-1 skill config rows, requests the real
 * state from the server, and subscribes to guild and property signals. OnNetMessage merges the
 * server reply into the lists and redraws them. Row buttons send research or study requests for
 * each skill's next config id. OnPreDestroy undoes the subscriptions and removes cloned rows.
 */
using System.Collections.Generic;
using Network;
using Network.Messages;
using UnityEngine;
using Locale;
using Common;

namespace Guild
{
	public class GuildSkillPanel : UIScene 
	{
		/// <summary>
		/// Reuses an open instance and only reactivates it, so at most one panel is opened through
		/// this path.
		/// </summary>
		public static GuildSkillPanel Open()
		{
			var panel = Singleton<UIManager>.Instance.FindUISceneByType<GuildSkillPanel>();
            if (panel == null)
            {
                panel = Singleton<UIManager>.Instance.OpenScene<GuildSkillPanel>("UI/Panel/Guild/GuildSkillPanel", true, true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
			return panel;
		}

		/// <summary>
		/// Turns a config table of pairs into item requirements: each sub-table holding exactly two
		/// integers becomes (item id, count), and other shapes are skipped. A null table gives an
		/// empty list, not null.
		/// </summary>
		public static List<GuildWarReward_item> GetConditionList(DataTable dt)
		{
			List<GuildWarReward_item> rt = new List<GuildWarReward_item>();
			if (dt != null)
			{
				for (int i = 0, count = dt.GetArrayCount(); i < count; i++)
				{
					var table = dt.GetTable(i);
					if (table != null && table.GetArrayCount() == 2)
					{
						GuildWarReward_item it = new GuildWarReward_item();
						it.m_itemID = (uint)table.GetInteger(0);
						it.m_itemNumber = (uint)table.GetInteger(1);						
						rt.Add(it);
					}
				}
			}
			return rt;
		}
		
		private NetMessageReg m_msgReg;
		
		private Transform   m_list;
		private Transform   m_node;
		private UILabel     m_res;
		private UILabel     m_level;
		private string      m_costStr;
		private string      m_conditionStr;

		/// <summary>
		/// Research and study entries are built in the same order, one pair per skill;
		/// DisplayStudyList relies on index i meaning the same skill in both lists.
		/// </summary>
		private List<GuildSkill> m_reseachList = new List<GuildSkill>();

		private Transform   m_listStudy;
		private Transform   m_nodeStudy;
		private UILabel     m_prestige;
		private UILabel     m_bindGold;
		private UILabel      m_gold;

		private List<GuildSkill> m_studyList = new List<GuildSkill>();		

		/// <summary>
		/// Row template "0" is both the clone source and row 0, so the cost and condition texts are
		/// read from it as format strings before it is hidden.
		/// </summary>
		void Awake()
		{			
			UIEventListener.Get(transform.Find("Anchor/ButtonClose").gameObject).onClick = OnClose;		
			UIEventListener.Get(transform.Find("Anchor/ButtonClose").gameObject).onClick = OnClose;
			
			m_list = transform.Find("Anchor/Reseach/List");
			m_node = m_list.Find("0");
			m_res = transform.Find("Anchor/Reseach/Res").GetComponent<UILabel>();
			m_level = transform.Find("Anchor/Reseach/Level").GetComponent<UILabel>();
			m_costStr = m_node.Find("Res").GetComponent<UILabel>().text;
			m_conditionStr = m_node.Find("Condition").GetComponent<UILabel>().text;
			m_node.gameObject.SetActive(false);

			m_listStudy = transform.Find("Anchor/Study/List");
			m_nodeStudy = m_listStudy.Find("0");
			m_prestige = transform.Find("Anchor/Study/Prestige").GetComponent<UILabel>();
			m_bindGold = transform.Find("Anchor/Study/BindGold").GetComponent<UILabel>();
			m_gold = transform.Find("Anchor/Study/Gold").GetComponent<UILabel>();
			m_nodeStudy.gameObject.SetActive(false);

			m_bindGold.text = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BindGold).ToString();
        	m_gold.text = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold).ToString();
			m_prestige.text = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Prestige).ToString();
			
			NoticeGuildAttribute();
			
			// The request goes out before the handler registration below, and the reply is handled
			// through m_msgReg.
			var msg1 = new U2GS_RequestGuildSkill();
			Networker.Instance.SendMessage(msg1);
			
			m_msgReg = new NetMessageReg(
			new KeyValuePair<MessageType, NetMessageHandler>[]
			{
				NetMessageReg.Bind<GS2U_GuildSkill>(OnNetMessage),
			});

			Game.Sig.guild.slot_UpdateAttribute   += NoticeGuildAttribute;
			Game.Sig.property.slot_AttributeChange_int += NoticeWealthChange;	
			Game.Sig.guild.slot_OnGuildDetailInfo += NoticeGuildDetailInfo;

			// Each skill gets one entry per list from its level-1 config row, with confId 0, level
			// 0 and next = that row's id. Until the server replies, rows show level-1
			// requirements. Separate objects keep research and study updates from overwriting each
			// other.
			List<int> list = Database.GuildSkill.GetKeys();
			for (int i = 0; i < list.Count; i++)
			{
				var db = Database.GuildSkill.Get(list[i]);
				if (db.skilllevel == 1)
				{
					var it = new GuildSkill();
					it.m_confId = 0;
					it.m_skillID = (uint)db.skillid;
					it.m_skillLvl = 0;
					it.m_next_confID = (uint)db.id;
					m_reseachList.Add(it);
					
					var it2  = new GuildSkill();
					it2.m_confId = it.m_confId;
					it2.m_skillID = it.m_skillID;
					it2.m_skillLvl = it.m_skillLvl;
					it2.m_next_confID = it.m_next_confID;
					m_studyList.Add(it2);					
				}
			}		
			
			DisplayReseachList(m_reseachList);		
		}
		
		/// <summary>
		/// Loops down to index 1, so the template child "0" is kept; it belongs to the prefab
		/// rather than being a clone.
		/// </summary>
		protected override void OnPreDestroy ()
		{
			for (int i = m_list.childCount - 1; i > 0; i--)
            {
                Destroy(m_list.GetChild(i).gameObject);
            }
			m_reseachList.Clear();
			m_reseachList = null;

			m_studyList.Clear();
			m_studyList = null;
						
			if (m_msgReg != null) { m_msgReg.Dispose(); m_msgReg = null; }
			
			Game.Sig.guild.slot_UpdateAttribute   -= NoticeGuildAttribute;
			
			Game.Sig.property.slot_AttributeChange_int -= NoticeWealthChange;

			Game.Sig.guild.slot_OnGuildDetailInfo -= NoticeGuildDetailInfo;
		}

		void Start()
		{
			base.Start();  											// vital! must call base!

			TextureLoader.AsyncLoadTexture("Textures/UI/Mount_bak",
			(retObject)=>{
				Texture2D tex = retObject as Texture2D;
                if (tex != null)
                {
					if (m_dynaUsedTextures != null && this != null && this.transform != null)//if this is already out of the stack, m_dynaUsedTextures==null
					{
						m_dynaUsedTextures.Add(tex);
						Transform t = transform.Find("Anchor/Static/Texture");
						if (t != null)
						{
							UITexture uitex = t.GetComponent<UITexture>();
							if (uitex != null)
							{
								uitex.mainTexture = tex;
							}
						}
					}
					else
					{
						//Free the texture.
						TextureLoader.UnloadTexture(ref tex);
					}
				}
			});
		}
		
		private void OnClose(GameObject go)
		{
			Singleton<UIManager>.Instance.CloseScene(this);
		}
		
		/// <summary>
		/// Matches server entries to local ones by skill id and copies the first match; ids with no
		/// local entry are ignored. Both lists are then redrawn, because study rows depend on
		/// research levels.
		/// </summary>
		private void OnNetMessage(GS2U_GuildSkill iMsg)
		{
			if (iMsg == null)
			{
				return;
			}
			for (int i = 0; iMsg.m_skill != null && i < iMsg.m_skill.Count; i++)
			{
				var it = iMsg.m_skill[i];
				for (int j = 0; j < m_reseachList.Count; j++)
				{
					var item = m_reseachList[j];
					if (item.m_skillID == it.m_skillID)
					{
						item.m_confId = it.m_confId;
						item.m_next_confID = it.m_next_confID;
						item.m_skillLvl = it.m_skillLvl;
						break;
					}
				}
			}
			
			for (int i = 0; iMsg.m_selfskill != null && i < iMsg.m_selfskill.Count; i++)
			{
				var it = iMsg.m_selfskill[i];
				for (int j = 0; j < m_studyList.Count; j++)
				{
					var item = m_studyList[j];
					if (item.m_skillID == it.m_skillID)
					{
						item.m_confId = it.m_confId;
						item.m_next_confID = it.m_next_confID;
						item.m_skillLvl = it.m_skillLvl;
						break;
					}
				}
			}
			
			DisplayReseachList(m_reseachList);
			DisplayStudyList(m_studyList);
		}		
		
		/// <summary>
		/// Null guild info shows "0" for both level and resource.
		/// </summary>
		private void NoticeGuildAttribute()
		{
			var info = Singleton<GuildManager>.Instance.GuildDetailInfo;
			m_level.text = info == null ? "0" : info.m_guildLevel.ToString();
			m_res.text = info == null ? "0" : info.m_resource.ToString();
		}
		
		/// <summary>
		/// Only the local character's changes update the wallet labels; other characters' changes
		/// are dropped.
		/// </summary>
		private void NoticeWealthChange(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
        {
			if (character != null && character.IsLocal())
            {
                if (type == RolebaseAttribute.BindGold) m_bindGold.text = value.ToString();
                if (type == RolebaseAttribute.Gold) m_gold.text = value.ToString();
                if (type == RolebaseAttribute.Prestige) m_prestige.text = value.ToString();
            }
        }

		private void NoticeGuildDetailInfo(Network.Messages.GS2U_OpenGuildForm info)
		{
			if (info == null)
			{
				return;
			}
			m_res.text = info == null ? "0" : info.m_resource.ToString();
		}
		
		/// <summary>
		/// Reuses children named "0", "1", … by position and clones the template only when a row is
		/// missing. A row is shown for each entry whose config row exists.
		/// </summary>
		private void DisplayReseachList(List<GuildSkill> ary)
		{
			m_node.gameObject.SetActive(false);
			
			int count = 0;
			int guildLevel = 0;
			int myResource = 0;
			
			var info = Singleton<GuildManager>.Instance.GuildDetailInfo;
			if (info != null)
			{
				guildLevel = info.m_guildLevel;
				myResource = (int)info.m_resource;
			}
			
			// Rows stack downward from the top of the clip region. With clip height 400 and row
			// height 80, topY is 160 and rows sit at 160, 80, 0 and so on.
			float tempH = m_node.GetComponent<BoxCollider>().size.y;
			float topY = (m_list.GetComponent<UIPanel>().baseClipRegion.w - tempH) / 2;
			for (int i = 0; ary != null && i < ary.Count; i++)
			{
				var item = ary[i];
				
				// Shows the next level's config; next id 0 means max level, so the current config
				// is shown instead.
				Database.GuildSkill db = Database.GuildSkill.Get((int)(item.m_next_confID == 0 ? item.m_confId : item.m_next_confID));
				if (db == null)
				{
					continue;
				}
				
				Transform skillNode = m_list.Find(count.ToString());
				if (skillNode == null)
				{
					GameObject temp = Instantiate(m_node.gameObject) as GameObject;
					skillNode = temp.transform;
					skillNode.name = count.ToString();
					skillNode.parent = m_list;
					skillNode.localScale = Vector3.one;
				}
				
				skillNode.localPosition = new Vector3(m_node.localPosition.x, topY - tempH * count, 0);
				skillNode.gameObject.SetActive(true);
				
				UIResourPath.SetAllIcon(ResourceType.Skill, skillNode.Find("Icon").GetComponent<UISprite>(), db.skillicon.ToString());
				skillNode.Find("Name").GetComponent<UILabel>().text = db.skillname;
				skillNode.Find("Des").GetComponent<UILabel>().text = db.skilldes;
				skillNode.Find("Level").GetComponent<UILabel>().text = db.skilllevel.ToString();;

				// Cost is drawn red when the guild resource is below the research cost and green
				// otherwise.
				string str = myResource < db.skillresearch ? "[ff0000]{0}[-] {1}" : "[00ff00]{0}[-] {1}";
				skillNode.Find("Res").GetComponent<UILabel>().text = string.Format(str, db.skillresearch, m_costStr);

				// When the guild level is high enough, the condition label is hidden and the
				// button is shown. Otherwise the label shows the required level and the button is
				// hidden.
				bool needLevel = db.guildlevel <= guildLevel;
				UILabel labelCondition = skillNode.Find("Condition").GetComponent<UILabel>();
				labelCondition.gameObject.SetActive(!needLevel);
				labelCondition.text = string.Format(m_conditionStr, db.guildlevel);
				
				// At max level the button stays visible but greyed and unclickable, with the
				// alternate label shown.
				bool max = item.m_next_confID == 0;
				Transform button = skillNode.Find("Button");
				button.GetComponent<UISprite>().color = max ? Color.gray : Color.white;
				button.GetComponent<BoxCollider>().enabled = !max;
				button.Find("Label").gameObject.SetActive(!max);
				button.Find("Label1").gameObject.SetActive(max);
				button.gameObject.SetActive(needLevel);
				UICustomDataHolder.Get(button.gameObject).data = item;
				
				UIEventListener.Get(button.gameObject).onClick = OnButtonReseach;						
				
				count++;
			}
			//整理剩余，不要向后扩展
			for (int i = m_list.childCount - 1, max = System.Math.Max(count, 1); i >= max; i--)
            {
                Destroy(m_list.GetChild(i).gameObject);
            }
		}
		
		private void OnButtonReseach(GameObject go)
		{
			// The row's GuildSkill was attached to the button when the row was drawn; the request
			// asks for its next config id.
			var item = UICustomDataHolder.Get(go).data as GuildSkill;
			if (item != null)
			{
				var req = new U2GS_ResearchGuildSkill();
				req.m_confId = item.m_next_confID;
				Networker.Instance.SendMessage(req);
			}
		}
		
		private void DisplayStudyList(List<GuildSkill> ary)
		{
			m_nodeStudy.gameObject.SetActive(false);
			
			int count = 0;
			float tempH = m_nodeStudy.GetComponent<BoxCollider>().size.y;
			float topY = (m_listStudy.GetComponent<UIPanel>().baseClipRegion.w - tempH) / 2 - 0.1f;
			for (int i = 0; ary != null && i < ary.Count; i++)
			{
				var item = ary[i];
				
				// Study rows are shown only for skills the guild has researched, where the
				// research entry's confId is non-zero.
				if (m_reseachList[i].m_confId == 0)
				{
					continue;
				}
				
				Database.GuildSkill db = Database.GuildSkill.Get((int)(item.m_next_confID == 0 ? item.m_confId : item.m_next_confID));
				if (db == null)
				{
					continue;
				}
				
				Transform skillNode = m_listStudy.Find(count.ToString());
				if (skillNode == null)
				{
					GameObject temp = Instantiate(m_nodeStudy.gameObject) as GameObject;
					skillNode = temp.transform;
					skillNode.name = count.ToString();
					skillNode.parent = m_listStudy;
					skillNode.localScale = Vector3.one;
				}
				
				skillNode.localPosition = new Vector3(m_nodeStudy.localPosition.x, topY - tempH * count, 0);
				skillNode.gameObject.SetActive(true);
				
				UIResourPath.SetAllIcon(ResourceType.Skill, skillNode.Find("Icon").GetComponent<UISprite>(), db.skillicon.ToString());
				skillNode.Find("Name").GetComponent<UILabel>().text = db.skillname;
				skillNode.Find("Des").GetComponent<UILabel>().text = db.skilldes;
				skillNode.Find("Level").GetComponent<UILabel>().text = db.skilllevel.ToString();
				
				string str = "";
				// Builds the cost text by appending each requirement as a coloured count followed
				// by its wealth name. The count is red when the backpack holds fewer than
				// required.
				var condition = GetConditionList(db.skilllearn);
				for (int j = 0; j < condition.Count; j++)
				{
					var it = condition[j];
					int myValue = Goods.BackpackInfoManager.GetItemNum(1, (int)it.m_itemID, true);
					string myStr = myValue < (int)it.m_itemNumber ? "{0}[ff0000]{1}[-]{2}" : "{0}[00ff00]{1}[-]{2}";
					str = string.Format(myStr, str, it.m_itemNumber, RoleDefine.GetNameOfWealthyType((int)it.m_itemID));
				}
				skillNode.Find("Res").GetComponent<UILabel>().text = str;
				
				// Study is possible only when guild research is above the member's level and a
				// next level exists. For example, guild level 3 and own level 2 enable the button;
				// equal levels grey it out.
				bool show = m_reseachList[i].m_skillLvl > item.m_skillLvl && item.m_next_confID != 0;
				Transform button = skillNode.Find("Button");
				button.Find("Label").gameObject.SetActive(show);
				button.Find("Label1").gameObject.SetActive(!show);
				button.GetComponent<UISprite>().color = !show ? Color.gray : Color.white;
				button.GetComponent<BoxCollider>().enabled = show;
				UICustomDataHolder.Get(button.gameObject).data = item;
				
				UIEventListener.Get(button.gameObject).onClick = OnButtonStudy;
				
				count++;
			}
			//整理剩余，不要向后扩展
			for (int i = m_listStudy.childCount - 1, max = System.Math.Max(count, 1); i >= max; i--)
            {
                Destroy(m_listStudy.GetChild(i).gameObject);
            }
		}
		
		private void OnButtonStudy(GameObject go)
		{
			var item = UICustomDataHolder.Get(go).data as GuildSkill;
			if (item != null)
			{
				var req = new U2GS_StudyGuildSkill();
				req.m_confId = item.m_next_confID;
				Networker.Instance.SendMessage(req);
			}
		}
	}
}
