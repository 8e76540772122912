/*
 * Builds the gem slot list, model rows, skill list and value thresholds from database tables, then
 * keeps the slots in step with server messages. Initialize has to run before any gem message
 * arrives, because the handlers only update slots that already exist in m_diamondAry. They match
 * slots by Index, set UID and item ID, and raise diamond signals with the slot's list position.
 * GetPetDiamondProperty and SetDiamondProperty turn embedded gems into GemProperty totals, merging
 * entries with the same target, key and calc type. Uninitialize disposes the handler registration
 * and empties every list.
 */
using Database;
using Game;
using PelnoTra;
using Network;
using Network.Messages;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Diamond
{
	public class DiamondManager : Singleton<DiamondManager>
	{
		private NetMessageReg m_msgReg;
		/// <summary>
		/// One entry for each skill id in each gorgeous row, so one skill id can appear more than
		/// once.
		/// </summary>
		private List<DiamondSkill> m_allSkills = new List<DiamondSkill>();
		/// <summary>
		/// One slot for each gembox key, in key order. Index holds the key and is compared with the
		/// slot byte in messages.
		/// </summary>
		private List<DiamondInfo> m_diamondAry = new List<DiamondInfo>();
		/// <summary>
		/// Only gorgeous rows that have a Skill array are kept here. Initialize sorts the list
		/// ascending by m_value.
		/// </summary>
		private List<ModelInfo> m_modelInfoAry = new List<ModelInfo>();
		/// <summary>
		/// Holds gem_value1 to gem_value10 in order. Missing entries are skipped, so later values
		/// move to lower positions.
		/// </summary>
		private List<int> m_gorgeousAry = new List<int>();

		public List<DiamondSkill> AllSkills
		{
			get
			{
				return this.m_allSkills;
			}
		}

		public List<DiamondInfo> DiamondAry
		{
			get
			{
				return this.m_diamondAry;
			}
		}

		public List<ModelInfo> ModelInfoAry
		{
			get
			{
				return this.m_modelInfoAry;
			}
		}

		public List<int> GorgeousAry
		{
			get
			{
				return this.m_gorgeousAry;
			}
		}

		/// <summary>
		/// Sorts by target first, then puts non-skill entries before skill entries, then sorts by
		/// property key. For example, (target 1, stat, key 9) comes before (target 1, skill, key
		/// 2).
		/// </summary>
		public class DiamondComparer : IComparer<GemProperty>
		{
			public int Compare(GemProperty x, GemProperty y)
			{
				if (x.m_target == y.m_target)
				{
					if (x.m_isSkill == y.m_isSkill)
					{
						return x.m_property - y.m_property;
					}
					if (!x.m_isSkill)
					{
						return -1;
					}
					return 1;
				}
				else
				{
					return x.m_target - y.m_target;
				}
			}
		}

		/// <summary>
		/// Empties every slot first, so any slot the message leaves out ends up empty. No slot
		/// signal is raised here.
		/// </summary>
		private void OnNetMessage(GS2U_GemEmbedInit msg)
		{
			for (int i = 0; i < this.m_diamondAry.Count; i++)
			{
				DiamondInfo diamondInfo = this.m_diamondAry[i];
				diamondInfo.UID = 0uL;
				diamondInfo.ID = 0u;
			}
			if (msg.m_gemEmbedInfos != null)
			{
				for (int i = 0; i < msg.m_gemEmbedInfos.Count; i++)
				{
					GemEmbedInfo gemEmbedInfo = msg.m_gemEmbedInfos[i];
					DiamondInfo diamondInfo = null;
					for (int j = 0; j < this.m_diamondAry.Count; j++)
					{
						// Only the low byte of Index is compared with the message slot.
						if (gemEmbedInfo.m_slot == (byte)this.m_diamondAry[j].Index)
						{
							diamondInfo = this.m_diamondAry[j];
							break;
						}
					}
					if (diamondInfo != null)
					{
						// ID is set only when the gem is found in the worn-gem container. UID is
						// set either way, so ID can stay 0 here.
						Goods.GoodsInfoBase goodsByUID = Singleton<Goods.BackpackInfoManager>.Instance.GetGoodsByUID(Goods.ContainerType.Item_Location_Gem_Dress, gemEmbedInfo.m_gemUID);
						if (goodsByUID != null)
						{
							diamondInfo.ID = goodsByUID.m_id;
						}
						diamondInfo.UID = gemEmbedInfo.m_gemUID;
					}
				}
			}
		}

		/// <summary>
		/// i is left at the matched position in the list, not at the slot Index, and that position
		/// goes into the signal.
		/// </summary>
		private void OnNetMessage(GS2U_GemEmbedAdd msg)
		{
			DiamondInfo diamondInfo = null;
			int i;
			for (i = 0; i < this.m_diamondAry.Count; i++)
			{
				if ((byte)this.m_diamondAry[i].Index == msg.m_gemEmbedInfo.m_slot)
				{
					diamondInfo = this.m_diamondAry[i];
					break;
				}
			}
			if (diamondInfo != null)
			{
				Goods.GoodsInfoBase goodsByUID = Singleton<Goods.BackpackInfoManager>.Instance.GetGoodsByUID(Goods.ContainerType.Item_Location_Gem_Dress, msg.m_gemEmbedInfo.m_gemUID);
				// If the lookup fails, ID keeps the value of the gem that was there before, while
				// UID moves to the new gem.
				if (goodsByUID != null)
				{
					diamondInfo.ID = goodsByUID.m_id;
				}
				diamondInfo.UID = msg.m_gemEmbedInfo.m_gemUID;
				Game.Sig.diamond.emit_UpdateSlotOne.Invoke(i);
				EventSound.play(EventSound.TEvent.DiamondInlay, false);
			}
		}

		/// <summary>
		/// Only UID is reset; ID keeps its old value. Because of the break, each slot is cleared at
		/// most once per message.
		/// </summary>
		private void OnNetMessage(GS2U_GemEmbedDelete msg)
		{
			for (int i = 0; i < this.m_diamondAry.Count; i++)
			{
				DiamondInfo diamondInfo = this.m_diamondAry[i];
				for (int j = 0; j < msg.m_gemUIDs.Count; j++)
				{
					if (diamondInfo.UID == msg.m_gemUIDs[j])
					{
						diamondInfo.UID = 0uL;
						Game.Sig.diamond.emit_UpdateSlotOne.Invoke(i);
						break;
					}
				}
			}
		}

		private void OnNetMessage(GS2U_GemEmbedMakeResult msg)
		{
			// Passes on the UID of the newly made gem; DiamondMergePanel refreshes its list when
			// it receives it.
			Game.Sig.diamond.emit_MergeResult.Invoke(msg.m_gemUID);
		}

		public override void Initialize()
		{
			this.m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[]
			{
				NetMessageReg.Bind<GS2U_GemEmbedInit>(new Action<GS2U_GemEmbedInit>(this.OnNetMessage)),
				NetMessageReg.Bind<GS2U_GemEmbedAdd>(new Action<GS2U_GemEmbedAdd>(this.OnNetMessage)),
                NetMessageReg.Bind<GS2U_GemEmbedDelete>(new Action<GS2U_GemEmbedDelete>(this.OnNetMessage)),
				NetMessageReg.Bind<GS2U_GemEmbedMakeResult>(new Action<GS2U_GemEmbedMakeResult>(this.OnNetMessage))
			});
			// Each gembox key becomes one empty slot. Its colour, frame sprite and unlock level
			// come from the row.
			List<int> keys = Database.GemboxInfo.GetKeys(true, null);
			for (int i = 0; i < keys.Count; i++)
			{
				GemboxInfo gemboxInfo = Database.GemboxInfo.Get(keys[i]);
				DiamondInfo diamondInfo = new DiamondInfo();
				diamondInfo.UID = 0uL;
				diamondInfo.ID = 0u;
				diamondInfo.Color = gemboxInfo.gem_type;
				diamondInfo.IconPath = gemboxInfo.gem_black;
				diamondInfo.OpenLevel = gemboxInfo.gem_show;
				diamondInfo.Index = keys[i];
				this.m_diamondAry.Add(diamondInfo);
			}
			keys.Clear();
			keys = Database.Gorgeous.GetKeys(true, null);
			for (int i = 0; i < keys.Count; i++)
			{
				Database.Gorgeous gorgeous = Database.Gorgeous.Get(keys[i]);
				ModelInfo modelInfo = new ModelInfo();
				modelInfo.m_id = gorgeous.id;
				modelInfo.m_value = gorgeous.unmber_G;
				modelInfo.m_modelIndex = gorgeous.Model_G;
				modelInfo.m_scale = gorgeous.effects_G;
				modelInfo.m_height = gorgeous.modelY;
				// A row with no Skill array adds no skills and no ModelInfo.
				if (gorgeous.Skill != null)
				{
					for (int j = 0; j < gorgeous.Skill.GetArrayCount(); j++)
					{
						int skillId = gorgeous.Skill.Get<int>(j);
						modelInfo.m_skillList.Add(skillId);
						// The third argument, which becomes openLv, is the gorgeous row id and not
						// a level column.
						this.m_allSkills.Add(new DiamondSkill(gorgeous.unmber_G, skillId, gorgeous.id));
					}
					this.m_modelInfoAry.Add(modelInfo);
				}
			}
			this.m_modelInfoAry.Sort((ModelInfo x, ModelInfo y) => x.m_value - y.m_value);
			for (int i = 1; i <= 10; i++)
			{
				// Reads only the first parameter of each setup entry.
				GlobalSetup globalSetup = GlobalSetup.Get("gem_value" + i.ToString());
				if (globalSetup != null)
				{
					this.m_gorgeousAry.Add(globalSetup.setpara.Get<int>(0));
				}
			}
		}

		public override void Uninitialize()
		{
			if (this.m_msgReg != null)
			{
				this.m_msgReg.Dispose();
				this.m_msgReg = null;
			}
			// Clearing the lists lets Initialize run again without duplicating slots or skills.
			this.m_allSkills.Clear();
			this.m_diamondAry.Clear();
			this.m_modelInfoAry.Clear();
			this.m_gorgeousAry.Clear();
		}

		/// <summary>
		/// For each filled slot, looks up the gem item's useParam3 as its level. It then finds the
		/// Gemproperty row for (slot Index, level), skips rows whose Target is 1, and adds the
		/// career's values to props. Career stays 0 when no player props are loaded.
		/// </summary>
		public void GetPetDiamondProperty(List<GemProperty> props)
		{
			int career = 0;
			if (LPersistentData.props != null)
			{
				career = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);
			}
			for (int i = 0; i < this.m_diamondAry.Count; i++)
			{
				DiamondInfo diamondInfo = this.m_diamondAry[i];
				if (diamondInfo.UID != 0uL)
				{
					Database.Item item = Database.Item.Get((int)diamondInfo.ID);
					if (item != null)
					{
						Gemproperty exEx = Gemproperty.GetEx(diamondInfo.Index, item.useParam3);
						if (exEx != null && exEx.Target != 1)
						{
							float[] propertyValues = null;
							if (exEx.Property.TryGetValue(career, out propertyValues))
                            {
								// The values come in triples of (key, value, calcType), and
								// leftover values are ignored. For example, 7 floats give 2
								// triples.
								int tripleCount = propertyValues.Length / 3;
								for (int k = 0; propertyValues != null && k < tripleCount; k++)
                                {
                                    SetDiamondProperty(props, exEx.Target, (int)propertyValues[3 * k], propertyValues[3 * k + 1], (int)propertyValues[3 * k + 2], true, false);
                                }
                            }
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds or removes the stats of one gem level in one slot. A slot of 0 or less does
		/// nothing. The Gemproperty row's Target, not the slot, becomes the entry target.
		/// </summary>
		public static void SetDiamondProperty(List<GemProperty> props, int slot, int level, int career,bool isAdd = true)
		{
            if (props == null)
            {
				props = new List<GemProperty>();
			}

			if (slot <= 0)
			{
				return;
			}
			Gemproperty exEx = Database.Gemproperty.GetEx(slot, level);
			if (exEx != null)
			{
				float[] propertyValues = null;
				if (exEx.Property.TryGetValue(career, out propertyValues))
				{
					int tripleCount = propertyValues.Length / 3;
					for (int i = 0; propertyValues != null && i < tripleCount; i++)
					{
                        SetDiamondProperty(props, exEx.Target, (int)propertyValues[3 * i], propertyValues[3 * i + 1], (int)propertyValues[3 * i + 2], isAdd, false);
                    }
				}
			}
		}

		/// <summary>
		/// Looks for an existing non-skill entry with the same target, key and isPlus; calcType 0
		/// means isPlus. If one is found, value is added to it or subtracted from it; otherwise a
		/// new entry is appended. For example, an entry of 10 plus an add of 3 gives 13. Skill
		/// entries are always appended, and a zero key or zero value changes nothing.
		/// </summary>
		private static void SetDiamondProperty(List<GemProperty> props, int target, int key, float value, int calcType, bool isAdd, bool isSkill = false)
		{
			if (key == 0 || value == 0f)
			{
				return;
			}
			bool isPlus = calcType == 0;
			int i;
			if (!isSkill)
			{
				for (i = 0; i < props.Count; i++)
				{
					GemProperty gemProperty = props[i];
					if (gemProperty != null && gemProperty.m_target == target && gemProperty.m_property == key && gemProperty.m_isPlus == isPlus)
					{
						if (isAdd)
						{
							gemProperty.m_value += value;
						}
						else
						{
							gemProperty.m_value -= value;
						}
						return;
					}
				}
			}
			GemProperty newProperty = new GemProperty
			{
				m_target = target,
				m_isSkill = isSkill,
				m_property = key,
				m_value = (isAdd ? value : -value),
				m_isPlus = isPlus
			};
			props.Add(newProperty);
		}

		/// <summary>
		/// A linear scan of every skill taken from the gorgeous rows.
		/// </summary>
		public bool ContainSkillId(int id)
		{
			for (int i = 0; i < this.m_allSkills.Count; i++)
			{
				if (this.m_allSkills[i].skillId == id)
				{
					return true;
				}
			}
			return false;
		}
	}
}
