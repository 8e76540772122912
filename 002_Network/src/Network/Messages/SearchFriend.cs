/*
 * Friend search: the client sends a name, and the server answers with one record of the
 * BlackOrNearbyinfo type, the same type used for blacklist entries.
 */
using System.IO;

namespace Network.Messages
{
    public class U2GS_SearchFriend : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_SearchFriend;

        public string m_friendName = string.Empty;

        public U2GS_SearchFriend()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_SearchFriend;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long beginPos = writer.BaseStream.Position;

            // The name is the only field in the request.
            MessageSerializer.Write_String(writer, this.m_friendName);

            return (int)(writer.BaseStream.Position - beginPos);
        }
    }

    /// <summary>
    /// 服务器回复
    /// </summary>
    public class GS2U_SearchFriendAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SearchFriendAck;

        /// <summary>
        /// Null until Deserialize runs; it has the same type as GS2U_BlackInfo.m_blackInfo.
        /// </summary>
        public BlackOrNearbyinfo m_friendInfo;

        public GS2U_SearchFriendAck()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_SearchFriendAck msg = new GS2U_SearchFriendAck();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SearchFriendAck;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;

            // The record's layout is handled entirely by Read_BlackOrNearbyinfo.
            this.m_friendInfo = MessageSerializer.Read_BlackOrNearbyinfo(reader);

            return (int)(reader.BaseStream.Position - beginPos);
        }

    }

}
