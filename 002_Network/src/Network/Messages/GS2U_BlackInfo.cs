/*
 * Receive-only message that carries one blacklist entry, decoded as a whole by
 * MessageSerializer.Read_BlackOrNearbyinfo.
 */
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// 黑名单信息
    /// </summary>
    public class GS2U_BlackInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BlackInfo;

        /// <summary>
        /// Null until Deserialize runs, so read it only on a message built through Create.
        /// </summary>
        public BlackOrNearbyinfo m_blackInfo;

        public GS2U_BlackInfo()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BlackInfo msg = new GS2U_BlackInfo();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BlackInfo;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;
            // The entry's internal layout lives in the serializer helper, not in this class.
            this.m_blackInfo = MessageSerializer.Read_BlackOrNearbyinfo(reader);
            return (int)(reader.BaseStream.Position - beginPos);
        }

    }

}
