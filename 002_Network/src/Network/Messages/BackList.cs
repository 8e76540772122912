/*
 * Blacklist messages: the client asks the server to block a player by a 64-bit ID, and the server
 * replies with a single result byte. The request only serializes and the reply only deserializes.
 */
using System.IO;

namespace Network.Messages
{
    public class U2GS_AddBlackListRequest : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_AddBlackListRequest;

        public ulong m_playerID;

        public U2GS_AddBlackListRequest()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_AddBlackListRequest;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long beginPos = writer.BaseStream.Position;

            // The player ID is the whole request body, so the reported length is exactly what
            // Write_UInt64 put on the stream.
            MessageSerializer.Write_UInt64(writer, this.m_playerID);

            return (int)(writer.BaseStream.Position - beginPos);
        }
    }

    /// <summary>
    /// 服务器回复
    /// </summary>
    public class GS2U_AddBlackListResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AddBlackListResult;

        public byte m_resultcode;

        public GS2U_AddBlackListResult()
        {
        }

        /// <summary>
        /// Builds the reply and reads it from wherever the reader currently sits, so the reader
        /// must already be at the start of the body.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AddBlackListResult msg = new GS2U_AddBlackListResult();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AddBlackListResult;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;

            this.m_resultcode = MessageSerializer.Read_Byte(reader);

            return (int)(reader.BaseStream.Position - beginPos);
        }

    }

}
