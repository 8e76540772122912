// Stand-in for the game's servers: quests, the map's NPCs and the player's moves (jobs 6, 13).
// The server keeps each player's accepted quests (with their aim counts) and the completed ids,
// sends both lists when the player has loaded a map, and accepts, hands in and drops quests as
// the client asks. Nothing here is the real servers' logic.
using System.Collections.Generic;
using System.IO;
using Network;
using Network.Messages;

namespace GameServerStandIn
{
    public partial class Servers
    {
        public partial class PlayerState
        {
            public List<acceptedBaseTask> tasks = new List<acceptedBaseTask>();
            public List<int> doneTasks = new List<int>();
            public float x;
            public float y;
        }

        /// <summary>The NPCs standing on the first map: code, NPC table id, position.</summary>
        public readonly List<LookInfoNpc> npcs = new List<LookInfoNpc>
        {
            new LookInfoNpc { m_code = 900001, m_id = 2001, m_x = 12f, m_y = 8f },
            new LookInfoNpc { m_code = 900002, m_id = 2002, m_x = -10f, m_y = 14f },
        };

        partial void RegisterMissions()
        {
            Wire.Reader(MessageType.MSG_U2GS_RequestAcceptTask, r => new U2GS_RequestAcceptTask { m_taskID = MessageSerializer.Read_Int32(r), m_code = MessageSerializer.Read_UInt64(r) });
            Wire.Reader(MessageType.MSG_U2GS_SumbitTask, r => new U2GS_SumbitTask { m_taskID = MessageSerializer.Read_Int32(r), m_code = MessageSerializer.Read_UInt64(r) });
            Wire.Reader(MessageType.MSG_U2GS_DropTask, r => new U2GS_DropTask { m_taskID = MessageSerializer.Read_Int32(r) });
            Wire.Reader(MessageType.MSG_U2GS_TalkToNpc, r => new U2GS_TalkToNpc { m_code = MessageSerializer.Read_UInt64(r) });
            Wire.Reader(MessageType.MSG_U2GS_MoveTo, r => new U2GS_MoveTo { m_code = MessageSerializer.Read_UInt64(r), m_posX = MessageSerializer.Read_Single(r), m_posY = MessageSerializer.Read_Single(r), m_posInfos = MessageSerializer.ReadList_PosInfo(r) });
            Wire.Reader(MessageType.MSG_U2GS_StopMove, r => new U2GS_StopMove { m_code = MessageSerializer.Read_UInt64(r), m_posX = MessageSerializer.Read_Single(r), m_posY = MessageSerializer.Read_Single(r) });
            Wire.Writer<GS2U_CompleteTaskList>((w, m) => WriteTaskList(w, m.m_list));
            Wire.Writer<GS2U_AcceptTaskList>((w, m) => WriteTaskList(w, m.m_list));
            Wire.Writer<GS2U_NpcList>((w, m) => WriteTaskList(w, m.m_npc_list));
            Wire.Writer<GS2U_AddNewAcceptTask>((w, m) =>
            {
                MessageSerializer.Write_Int32(w, m.m_taskID);
                MessageSerializer.Write_Int32(w, m.m_result);
            });
            Wire.Writer<GS2U_AddNewCompleteTask>((w, m) =>
            {
                MessageSerializer.Write_Int32(w, m.m_result);
                MessageSerializer.Write_Int32(w, m.m_taskID);
            });
            Wire.Writer<GS2U_DeleteAcceptTask>((w, m) =>
            {
                MessageSerializer.Write_Int32(w, m.m_taskID);
                MessageSerializer.Write_Int32(w, m.m_result);
            });
            Wire.Writer<GS2U_TalkToNpcResult>((w, m) =>
            {
                MessageSerializer.Write_Int32(w, m.m_result);
                MessageSerializer.Write_UInt64(w, m.m_code);
            });

            // On the map: the NPCs, the completed quests (64 ids a slot, bit j of slot s is id s*64+j) and the accepted ones.
            m_enterWorld.Add(c =>
            {
                PlayerState s = State(c);
                GS2U_CompleteTaskList done = new GS2U_CompleteTaskList { m_list = new List<SubmittedTaskInfo>() };
                foreach (int id in s.doneTasks)
                {
                    SubmittedTaskInfo slot = done.m_list.Find(t => t.m_slot == id / 64);
                    if (slot == null)
                    {
                        slot = new SubmittedTaskInfo { m_slot = (ushort)(id / 64) };
                        done.m_list.Add(slot);
                    }
                    slot.m_value |= 1ul << (id % 64);
                }
                c.Send(new GS2U_NpcList { m_npc_list = npcs });
                c.Send(done);
                c.Send(new GS2U_AcceptTaskList { m_list = new List<acceptedBaseTask>(s.tasks) });
                log(string.Format("game: role {0}: {1} NPC(s), {2} quest(s) done, {3} accepted", c.player.m_roleID, npcs.Count, s.doneTasks.Count, s.tasks.Count));
            });

            // Accept: a quest neither accepted nor done is added with one aim at count 0.
            Handle<U2GS_RequestAcceptTask>((c, m) =>
            {
                PlayerState s = State(c);
                bool ok = !s.doneTasks.Contains(m.m_taskID) && s.tasks.Find(t => t.m_taskID == m.m_taskID) == null;
                if (ok)
                {
                    s.tasks.Add(new acceptedBaseTask { m_taskID = m.m_taskID, m_taskProcess = new List<acceptedAimTask> { new acceptedAimTask() } });
                }
                log(string.Format("game: role {0} accepts quest {1} -> {2}", c.player.m_roleID, m.m_taskID, ok ? "accepted" : "refused"));
                c.Send(new GS2U_AddNewAcceptTask { m_taskID = m.m_taskID, m_result = ok ? 1 : 0 });
            });

            // Hand in: an accepted quest moves to the done list.
            Handle<U2GS_SumbitTask>((c, m) =>
            {
                PlayerState s = State(c);
                bool ok = s.tasks.RemoveAll(t => t.m_taskID == m.m_taskID) > 0;
                if (ok)
                {
                    s.doneTasks.Add(m.m_taskID);
                }
                log(string.Format("game: role {0} hands in quest {1} -> {2}", c.player.m_roleID, m.m_taskID, ok ? "done" : "not accepted, refused"));
                c.Send(new GS2U_AddNewCompleteTask { m_taskID = m.m_taskID, m_result = ok ? 1 : 0 });
            });

            Handle<U2GS_DropTask>((c, m) =>
            {
                bool ok = State(c).tasks.RemoveAll(t => t.m_taskID == m.m_taskID) > 0;
                log(string.Format("game: role {0} drops quest {1} -> {2}", c.player.m_roleID, m.m_taskID, ok ? "dropped" : "not accepted"));
                c.Send(new GS2U_DeleteAcceptTask { m_taskID = m.m_taskID, m_result = ok ? 1 : 0 });
            });

            // Talk: answered 1 for an NPC standing on the map, else 0.
            Handle<U2GS_TalkToNpc>((c, m) =>
            {
                LookInfoNpc npc = npcs.Find(n => n.m_code == m.m_code);
                log(string.Format("game: role {0} talks to NPC code {1} -> {2}", c.player.m_roleID, m.m_code, npc != null ? "NPC " + npc.m_id : "no such NPC"));
                c.Send(new GS2U_TalkToNpcResult { m_result = npc != null ? 1 : 0, m_code = m.m_code });
            });

            // Moves: the player's position is kept where it heads for, and where it stops.
            Handle<U2GS_MoveTo>((c, m) =>
            {
                PlayerState s = State(c);
                log(string.Format("game: role {0} moves from ({1:0.#}, {2:0.#}) to ({3:0.#}, {4:0.#}), {5} path point(s)", c.player.m_roleID, s.x, s.y, m.m_posX, m.m_posY, m.m_posInfos == null ? 0 : m.m_posInfos.Count));
                s.x = m.m_posX;
                s.y = m.m_posY;
            });
            Handle<U2GS_StopMove>((c, m) =>
            {
                PlayerState s = State(c);
                s.x = m.m_posX;
                s.y = m.m_posY;
                log(string.Format("game: role {0} stops at ({1:0.#}, {2:0.#})", c.player.m_roleID, m.m_posX, m.m_posY));
            });
        }

        static void WriteTaskList<T>(BinaryWriter w, List<T> list) where T : SerializeAble
        {
            MessageSerializer.Write_UInt16(w, (ushort)(list == null ? 0 : list.Count));
            for (int i = 0; list != null && i < list.Count; ++i)
            {
                list[i].Serialize(w);
            }
        }
    }
}
