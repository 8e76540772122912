/*
 * Keeps the mission marks above NPCs in step with the MissionManager's accepted missions. An NPC
 * is found in the active scene by id or entity code, GetNpcMissionSymbol picks a symbol from the
 * missions, and AddMissSymbol applies it to the NPC.
 */
using System.Collections.Generic;
using UnityEngine;
using PelnoTra;

namespace NewMission
{
    public class NPCSymbol
    {
		private MissionManager m_missManager;
		private Vector3 m_SymbolOffset = new Vector3(0f, 2.5f, 0f);
		public NPCSymbol(MissionManager missmanager)
		{
			m_missManager = missmanager;
		}

		public Npc GetNpcFromRoleList(int npcId)
		{
			if (WorldState.activeScene != null)
			{
				List<Npc> elements = WorldState.activeScene.FindAll<Npc>();
				// Returns the first NPC in the active scene with this id, or null when there is no
				// scene or no match.
				Npc npc = elements.Find(t => t.id == npcId);
				if (npc != null)
					return npc;
			}
			return null;
		}

		/// <summary>
		/// 根据Npc的code设置该Npc的状态，如果存在的可接或者可交付任务则会显示相应的图标
		/// </summary>
		/// <param name="npcCode"></param>
		public void UpdateNpcSymbol(ulong npcCode)
		{
			// Requires an active scene; codes that resolve to no entity, or to an entity that is
			// not an Npc, are ignored.
			Npc npc = WorldState.activeScene.FindEntity(npcCode) as Npc;
			if (npc != null)
			{
				if (npc.transform != null)
				{
					NpcSymbolEnum symbol = GetNpcMissionSymbol(npc.id);
					AddMissSymbol(symbol, npc, npc.id);
				}
			}
		}

		public void UpdateAllNpcSymbolInView()
		{
			List<Npc> eles = WorldState.activeScene.FindAll<Npc>();
			for (int i = 0; i < eles.Count; i++)
			{
				UpdateNpcSymbol(eles[i].code);
			}
		}

		public void UpdateNpcSymbolByNpcId(int npcId)
		{
			Npc npc = GetNpcFromRoleList(npcId);
			if (npc != null)
			{
				UpdateNpcSymbol(npc.code);
			}
		}


		public void AddMissSymbol(NpcSymbolEnum npcSymbol, Npc npc, int npcId)
		{
			switch (npcSymbol)
			{
				case NpcSymbolEnum.None:
					npc.CloseMissionSymbol();
					break;
				case NpcSymbolEnum.Question:
					npc.AddQuestionSymbol();
					break;
				case NpcSymbolEnum.Excalmatory:
					npc.AddExcalmatorySymbol();
					break;
			}
		}

		public void DelMissSymbol(Npc npc)
		{
			npc.CloseMissionSymbol();
		}

		/// <summary>
		/// An NPC gets the exclamation symbol when any accepted mission targets it with a talk or
		/// planes-instance target type, and None otherwise. The loop stops at the first such
		/// mission. Question is never returned here.
		/// </summary>
		public NpcSymbolEnum GetNpcMissionSymbol(int npcId)
		{
			Mission resultMiss = null;
			List<Mission> lstMission = m_missManager.LstAcceptedMiss;
			for (int i = 0; i < lstMission.Count; i++)
			{
				Mission miss = lstMission[i];
                if (miss.GetTargetId() == npcId)
				{ 
                    if(miss.MissTargetType is BaseTalkToNpcType || miss.MissTargetType is BasePlanesInstanceType)
					{
                        resultMiss = miss;
						break;
					}
				}
			}
			return resultMiss == null ? NpcSymbolEnum.None : NpcSymbolEnum.Excalmatory;
		}

    }
}
