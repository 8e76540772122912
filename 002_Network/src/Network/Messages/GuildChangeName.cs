/*
 * Guild renaming: the client sends the wanted name, and the server answers with a name string of
 * its own. Both messages carry one string, written or read through MessageSerializer.
 */
using System.IO;

namespace Network.Messages
{
    public class U2GS_ChangeGuildName : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ChangeGuildName;

        public string m_newGuildName = string.Empty;

        public U2GS_ChangeGuildName()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ChangeGuildName;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long beginPos = writer.BaseStream.Position;

            // The new name is the whole request body; no guild ID is sent with it.
            MessageSerializer.Write_String(writer, this.m_newGuildName);

            return (int)(writer.BaseStream.Position - beginPos);
        }
    }

    /// <summary>
    /// 回复帮派改名
    /// </summary>
    public class GS2U_ChangeGuildName : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ChangeGuildName;

        /// <summary>
        /// Empty until Deserialize replaces it with the server's string.
        /// </summary>
        public string m_newGuildName = string.Empty;

        public GS2U_ChangeGuildName()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ChangeGuildName msg = new GS2U_ChangeGuildName();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ChangeGuildName;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;

            // The string is the only field, so the returned length is what Read_String consumed.
            this.m_newGuildName = MessageSerializer.Read_String(reader);

            return (int)(reader.BaseStream.Position - beginPos);
        }

    }
}
