/*
 * Paged guild browsing: U2GS_GuildList asks for one page number. GS2U_GuildList answers with the
 * current page, the page count and a list of GuildInfo records, which ReadList_GuildInfo decodes.
 * GuildInfo both writes and reads ten fields in one fixed order. The request only writes and the
 * reply only reads.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    public class U2GS_GuildList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_GuildList;

        /// <summary>
        /// The page index the client wants; nothing here fixes whether counting starts at 0 or 1.
        /// </summary>
        public uint m_requestPageNumber;

        public U2GS_GuildList()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_GuildList;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_UInt32(writer, this.m_requestPageNumber);

            return (int)(writer.BaseStream.Position - beginPos);
        }
    }

    public class GuildInfo : SerializeAble
    {
        public ulong m_guildID;                 // 帮派ID
        public string m_guildName = string.Empty;         // 帮派名称
        public byte m_guildLevel;               // 帮派等级
        public uint m_nowExp;                   // 当前经验值
        public uint m_memberNumber;             // 现有帮派成员数目
        public uint m_maxMemberNumber;          // 帮派能力的最大成员上限
        public string m_leaderName = string.Empty;        // 帮派会长名字
        public ulong m_leaderRoleID;            // 帮主ID
        public uint m_homeLevel;                // 大本营等级
        public byte m_isRequest;                // 是否请求过加入

        public GuildInfo()
        {

        }

        /// <summary>
        /// Fields go out in declaration order, and Deserialize reads them in the same order. A new
        /// field must be added at the same position in both methods.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64(writer, this.m_guildID);
            // Strings sit between numeric fields, so where each later field starts depends on the
            // length of the encoded name.
            MessageSerializer.Write_String(writer, this.m_guildName);
            MessageSerializer.Write_Byte(writer, this.m_guildLevel);
            MessageSerializer.Write_UInt32(writer, this.m_nowExp);
            MessageSerializer.Write_UInt32(writer, this.m_memberNumber);
            MessageSerializer.Write_UInt32(writer, this.m_maxMemberNumber);
            MessageSerializer.Write_String(writer, this.m_leaderName);
            MessageSerializer.Write_UInt64(writer, this.m_leaderRoleID);
            MessageSerializer.Write_UInt32(writer, this.m_homeLevel);
            MessageSerializer.Write_Byte(writer, this.m_isRequest);

            // A writer at 100 before and 150 after returns 50.
            return (int)(writer.BaseStream.Position - beginPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;

            this.m_guildID = MessageSerializer.Read_UInt64(reader);
            this.m_guildName = MessageSerializer.Read_String(reader);
            this.m_guildLevel = MessageSerializer.Read_Byte(reader);
            this.m_nowExp = MessageSerializer.Read_UInt32(reader);
            this.m_memberNumber = MessageSerializer.Read_UInt32(reader);
            this.m_maxMemberNumber = MessageSerializer.Read_UInt32(reader);
            this.m_leaderName = MessageSerializer.Read_String(reader);
            this.m_leaderRoleID = MessageSerializer.Read_UInt64(reader);
            this.m_homeLevel = MessageSerializer.Read_UInt32(reader);
            // A byte flag rather than a bool, unlike m_opResult in GS2U_GuildOpResult, so it is
            // read with Read_Byte to match.
            this.m_isRequest = MessageSerializer.Read_Byte(reader);

            return (int)(reader.BaseStream.Position - beginPos);
        }
    }

    /// <summary>
    /// 回复帮派列表信息
    /// </summary>
    public class GS2U_GuildList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_GuildList;

        public uint m_nowPage;                  // 当前页
        public uint m_maxPage;                  // 总页数
        /// <summary>
        /// Null until Deserialize runs; holds the entries for this page only.
        /// </summary>
        public List<GuildInfo> m_guildInfoList;    // 帮派列表

        public GS2U_GuildList()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_GuildList msg = new GS2U_GuildList();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_GuildList;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;

            // Page numbers come before the list, so both are known before the list is decoded.
            this.m_nowPage = MessageSerializer.Read_UInt32(reader);
            this.m_maxPage = MessageSerializer.Read_UInt32(reader);
            this.m_guildInfoList = MessageSerializer.ReadList_GuildInfo(reader);

            return (int)(reader.BaseStream.Position - beginPos);
        }
    }

}
