/*
 * Receive-only message that carries one friend record, decoded as a whole by
 * MessageSerializer.Read_FriendInfo.
 */
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// 好友信息
    /// </summary>
    public class GS2U_FriendInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_FriendInfo;

        /// <summary>
        /// Null until Deserialize runs, so read it only on a message built through Create.
        /// </summary>
        public FriendInfo m_friendInfo;

        public GS2U_FriendInfo()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_FriendInfo msg = new GS2U_FriendInfo();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_FriendInfo;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;
            // The record's field layout is defined in the serializer helper, not in this class.
            this.m_friendInfo = MessageSerializer.Read_FriendInfo(reader);
            return (int)(reader.BaseStream.Position - beginPos);
        }

    }

}
