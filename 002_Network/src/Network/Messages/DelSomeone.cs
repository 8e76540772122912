/*
 * Removal of a player from one of the client's lists: the request names a list type and a player
 * ID. The server's reply echoes both along with a result code, so the answer identifies which
 * entry it concerns.
 */
using System.IO;

namespace Network.Messages
{
    public class U2GS_DelSomeoneRequest : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_DelSomeoneRequest;

        public byte m_friendType;        // 1 是好友 2 是黑名单 3 是附近人 
        public ulong m_playerID;

        public U2GS_DelSomeoneRequest()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_DelSomeoneRequest;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long beginPos = writer.BaseStream.Position;

            // The type goes before the ID, and the receiving side must read them in this same
            // order.
            MessageSerializer.Write_Byte(writer, this.m_friendType);
            MessageSerializer.Write_UInt64(writer, this.m_playerID);

            return (int)(writer.BaseStream.Position - beginPos);
        }
    }

    /// <summary>
    /// 服务器回复
    /// </summary>
    public class GS2U_DelSomeoneResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DelSomeoneResult;

        /// <summary>
        /// This is the first thing read, before the echoed type and ID.
        /// </summary>
        public byte m_resultcode;
        public byte m_friendType;
        public ulong m_playerID;

        public GS2U_DelSomeoneResult()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DelSomeoneResult msg = new GS2U_DelSomeoneResult();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_DelSomeoneResult;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;
            // Result, type, ID: the same type-then-ID order as the request, with the result code
            // placed in front.
            this.m_resultcode = MessageSerializer.Read_Byte(reader);
            this.m_friendType = MessageSerializer.Read_Byte(reader);
            this.m_playerID = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - beginPos);
        }

    }

}
