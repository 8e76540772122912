/*
 * Guild panel messages. U2GS_OpenGuildForm has an empty body and is answered by
 * GS2U_OpenGuildForm, a snapshot of the guild and of the caller's own standing in it.
 * U2GS_RequestLookMemberList asks for one page of members and is answered by
 * GS2U_RequestLookMemberList with page numbers and GuildMemberInfo records. GS2U_RefreshGuildProp
 * updates just the resource value and the personal contribution for one guild ID, without
 * resending the full panel. GuildMemberInfo both writes and reads its fields in one order and is
 * also used by GS2U_RequestJoinGuildList.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// 请求打开帮派面板
    /// </summary>
    public class U2GS_OpenGuildForm : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_OpenGuildForm;

        public U2GS_OpenGuildForm()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_OpenGuildForm;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long beginPos = writer.BaseStream.Position;
            // Nothing is written, so this returns 0; the message type alone makes up the request.
            return (int)(writer.BaseStream.Position - beginPos);
        }
    }

    /// <summary>
    /// 请求帮战成员信息面板
    /// </summary>
    public class U2GS_RequestLookMemberList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestLookMemberList;

        /// <summary>
        /// The page of the member list to fetch; the reply reports the page it served in m_nowPage.
        /// </summary>
        public uint m_requestPageNumber;

        public U2GS_RequestLookMemberList()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestLookMemberList;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_UInt32(writer, this.m_requestPageNumber);

            return (int)(writer.BaseStream.Position - beginPos);
        }
    }



    /// <summary>
    /// One member row: IDs, name, level, career, guild rank, contribution, VIP level, combat value
    /// and offline time. Serialize and Deserialize list the same eleven fields in the same order,
    /// and that order is the wire layout.
    /// </summary>
    public class GuildMemberInfo : SerializeAble
    {
        public ulong m_guildID;
        public ulong m_roleID;
        /// <summary>
        /// Same name and type as m_roleCode in GS2U_GuildOpResult.
        /// </summary>
        public ulong m_roleCode;
        public string m_roleName = string.Empty;
        public ushort m_level;
        public byte m_career;
        public byte m_roleGuildLevel;
        public uint m_contribute;
        public ushort m_vipLevel;
        public ulong m_combatNum;
        /// <summary>
        /// Kept as a raw 64-bit value; its unit and starting point are not defined here.
        /// </summary>
        public ulong m_offlineTime;

        public GuildMemberInfo()
        {

        }

        public override int Serialize(BinaryWriter writer)
        {
            long beginPos = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64(writer, this.m_guildID);
            MessageSerializer.Write_UInt64(writer, this.m_roleID);
            MessageSerializer.Write_UInt64(writer, this.m_roleCode);
            // The only variable-length field, so the offset of every field after it shifts with
            // the length of the name.
            MessageSerializer.Write_String(writer, this.m_roleName);
            MessageSerializer.Write_UInt16(writer, this.m_level);
            MessageSerializer.Write_Byte(writer, this.m_career);
            MessageSerializer.Write_Byte(writer, this.m_roleGuildLevel);
            MessageSerializer.Write_UInt32(writer, this.m_contribute);
            MessageSerializer.Write_UInt16(writer, this.m_vipLevel);
            MessageSerializer.Write_UInt64(writer, this.m_combatNum);
            MessageSerializer.Write_UInt64(writer, this.m_offlineTime);

            // A writer at 200 before and 260 after returns 60.
            return (int)(writer.BaseStream.Position - beginPos);
        }

        /// <summary>
        /// Mirror of Serialize. A mismatch at any position corrupts this member and every record
        /// read after it from the same stream.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;
            this.m_guildID = MessageSerializer.Read_UInt64(reader);
            this.m_roleID = MessageSerializer.Read_UInt64(reader);
            this.m_roleCode = MessageSerializer.Read_UInt64(reader);
            this.m_roleName = MessageSerializer.Read_String(reader);
            this.m_level = MessageSerializer.Read_UInt16(reader);
            this.m_career = MessageSerializer.Read_Byte(reader);
            this.m_roleGuildLevel = MessageSerializer.Read_Byte(reader);
            this.m_contribute = MessageSerializer.Read_UInt32(reader);
            this.m_vipLevel = MessageSerializer.Read_UInt16(reader);
            this.m_combatNum = MessageSerializer.Read_UInt64(reader);
            this.m_offlineTime = MessageSerializer.Read_UInt64(reader);

            return (int)(reader.BaseStream.Position - beginPos);
        }
    }

    /// <summary>
    /// 回复成员列表信息
    /// </summary>
    /// 权限为查看成员列表时,返回一个GuildMemberInfo List
    public class GS2U_RequestLookMemberList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RequestLookMemberList;

        public uint m_nowPage;                 // 当前页
        public uint m_maxPage;                 // 总页数
        /// <summary>
        /// Null until Deserialize runs; decoded by the same ReadList_GuildMemberInfo that
        /// GS2U_RequestJoinGuildList uses.
        /// </summary>
        public List<GuildMemberInfo> m_memberList;     // 成员数组

        public GS2U_RequestLookMemberList()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_RequestLookMemberList msg = new GS2U_RequestLookMemberList();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RequestLookMemberList;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;

            // Page numbers precede the list, as in GS2U_GuildList.
            this.m_nowPage = MessageSerializer.Read_UInt32(reader);
            this.m_maxPage = MessageSerializer.Read_UInt32(reader);
            this.m_memberList = MessageSerializer.ReadList_GuildMemberInfo(reader);

            return (int)(reader.BaseStream.Position - beginPos);
        }

    }

    /// <summary>
    /// 回复打开帮派面板请求
    /// </summary>
    public class GS2U_OpenGuildForm : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_OpenGuildForm;

        public ulong m_guildID;                 // 帮派ID
        public string m_guildName = string.Empty;         // 帮派名称
        public byte m_guildLevel;               // 帮派等级
        public uint m_memberNumber;             // 现有帮派成员数目
        public uint m_maxMemberNumber;          // 帮派能力的最大成员上限
        public uint m_resource;                 // 帮派财力,功德值
        public string m_notice = string.Empty;            // 帮派公告
        public uint m_nowExp;                   // 当前经验值
        public uint m_maxExp;                   // 升下一级需要的经验
        public uint m_requestJoinNum;           // 有待处理加入请求的数目
        public uint m_onlineMemberNum;          // 在线的帮派成员数目
        public uint m_homeid;                   // 大本营ID
        public uint m_homeLevel;                // 大本营等级
        public uint m_selfContribute;           // 角色个人对帮派贡献值
        /// <summary>
        /// Read last, after all the guild-wide values.
        /// </summary>
        public byte m_selfGuildLevel;           // 角色权限 

        public GS2U_OpenGuildForm()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_OpenGuildForm msg = new GS2U_OpenGuildForm();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_OpenGuildForm;
        }

        /// <summary>
        /// Fifteen reads in declaration order. The name and the notice are the only strings, so an
        /// error in the order before either of them shifts everything that follows.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;

            this.m_guildID = MessageSerializer.Read_UInt64(reader);
            this.m_guildName = MessageSerializer.Read_String(reader);
            this.m_guildLevel = MessageSerializer.Read_Byte(reader);
            this.m_memberNumber = MessageSerializer.Read_UInt32(reader);
            this.m_maxMemberNumber = MessageSerializer.Read_UInt32(reader);
            this.m_resource = MessageSerializer.Read_UInt32(reader);
            this.m_notice = MessageSerializer.Read_String(reader);
            this.m_nowExp = MessageSerializer.Read_UInt32(reader);
            this.m_maxExp = MessageSerializer.Read_UInt32(reader);
            this.m_requestJoinNum = MessageSerializer.Read_UInt32(reader);
            this.m_onlineMemberNum = MessageSerializer.Read_UInt32(reader);
            this.m_homeid = MessageSerializer.Read_UInt32(reader);
            this.m_homeLevel = MessageSerializer.Read_UInt32(reader);
            this.m_selfContribute = MessageSerializer.Read_UInt32(reader);
            this.m_selfGuildLevel = MessageSerializer.Read_Byte(reader);

            // Returns the whole body length, including both strings.
            return (int)(reader.BaseStream.Position - beginPos);
        }
    }

    /// <summary>
    /// 刷新帮派属性
    /// </summary>
    public class GS2U_RefreshGuildProp : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RefreshGuildProp;

        /// <summary>
        /// Names the guild that the two values below belong to.
        /// </summary>
        public ulong m_guildID;                 // 帮派ID
        public uint m_resource;                 // 帮派财力,功德值
        public uint m_selfContribute;           // 角色个人对帮派贡献值

        public GS2U_RefreshGuildProp()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_RefreshGuildProp msg = new GS2U_RefreshGuildProp();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RefreshGuildProp;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;

            // These three fields are a subset of GS2U_OpenGuildForm and have the same types there.
            this.m_guildID = MessageSerializer.Read_UInt64(reader);
            this.m_resource = MessageSerializer.Read_UInt32(reader);
            this.m_selfContribute = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - beginPos);
        }
    }
}
