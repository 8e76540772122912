/*
 * Guild creation: U2GS_CreateGuild sends a guild name. GS2U_GuildOpResult brings back the role
 * code, the kind of guild operation and whether it succeeded. The request only writes and the
 * result only reads.
 */
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// 创建帮派请求
    /// </summary>
    public class U2GS_CreateGuild : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_CreateGuild;

        public string m_guildName = string.Empty;

        public U2GS_CreateGuild()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_CreateGuild;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long beginPos = writer.BaseStream.Position;

            // The name is the only field; the server receives nothing else about the new guild.
            MessageSerializer.Write_String(writer, this.m_guildName);

            return (int)(writer.BaseStream.Position - beginPos);
        }
    }

    /// <summary>
    /// 帮派操作结果
    /// </summary>
    public class GS2U_GuildOpResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_GuildOpResult;

        public ulong m_roleCode;         // 角色桩ID
        public byte m_opType;            // 对帮派的操作类型 
        public bool m_opResult;          // 操作结果是不是成功的，目前只有创建帮派和申请加入帮派 

        public GS2U_GuildOpResult()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_GuildOpResult msg = new GS2U_GuildOpResult();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_GuildOpResult;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;

            // The order is fixed: role code, then operation type, then result flag. Each read
            // starts where the previous one stopped, so reading in any other order would misread
            // every later field.
            this.m_roleCode = MessageSerializer.Read_UInt64(reader);
            this.m_opType = MessageSerializer.Read_Byte(reader);
            this.m_opResult = MessageSerializer.Read_Boolean(reader);

            // Returns the span of all three reads together.
            return (int)(reader.BaseStream.Position - beginPos);
        }

    }

}
