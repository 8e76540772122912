/*
 * Receive-only message that carries one temporary-contact record, decoded as a whole by
 * MessageSerializer.Read_TempInfo.
 */
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// 临时联系人信息
    /// </summary>
    public class GS2U_TempInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TempInfo;

        /// <summary>
        /// Null until Deserialize runs, so read it only on a message built through Create.
        /// </summary>
        public TempInfo m_tempInfo;

        public GS2U_TempInfo()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_TempInfo msg = new GS2U_TempInfo();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TempInfo;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;
            // The record's field layout is defined in the serializer helper, not in this class.
            this.m_tempInfo = MessageSerializer.Read_TempInfo(reader);
            return (int)(reader.BaseStream.Position - beginPos);
        }

    }

}
