/*
 * Pending join requests: the client sends a request with an empty body, and the server answers
 * with a list of GuildMemberInfo records.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// 请求申请加入帮派列表
    /// </summary>
    public class U2GS_RequestJoinGuildList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestJoinGuildList;

        public U2GS_RequestJoinGuildList()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestJoinGuildList;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long beginPos = writer.BaseStream.Position;
            // Nothing is written between the two position reads, so this always returns 0.
            return (int)(writer.BaseStream.Position - beginPos);
        }
    }

    /// <summary>
    /// 回复申请加入帮派列表
    /// </summary>
    public class GS2U_RequestJoinGuildList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RequestJoinGuildList;

        /// <summary>
        /// Reuses the guild member record type; null until Deserialize runs.
        /// </summary>
        public List<GuildMemberInfo> m_requestList;

        public GS2U_RequestJoinGuildList()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_RequestJoinGuildList msg = new GS2U_RequestJoinGuildList();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RequestJoinGuildList;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;
            // The list is the entire body.
            this.m_requestList = MessageSerializer.ReadList_GuildMemberInfo(reader);
            return (int)(reader.BaseStream.Position - beginPos);
        }

    }
}
