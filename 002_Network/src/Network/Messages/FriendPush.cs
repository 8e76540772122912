/*
 * Server pushes about friends' presence. GS2U_FriendOnline carries a friend ID and a
 * relationship-record ID, while GS2U_FriendOffline carries only the friend ID. Both are
 * receive-only and are built through their static Create factories.
 */
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// 好友上线通知
    /// </summary>
    public class GS2U_FriendOnline : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_FriendOnline;

        public ulong m_friendID;        //上线朋友id
        public ulong m_friendCode;      //上线朋友关系表id

        public GS2U_FriendOnline()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_FriendOnline msg = new GS2U_FriendOnline();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_FriendOnline;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;

            // The friend ID is read before the relationship code. Both are read with Read_UInt64,
            // so swapping these two reads would silently swap the values without any error.
            this.m_friendID = MessageSerializer.Read_UInt64(reader);
            this.m_friendCode = MessageSerializer.Read_UInt64(reader);

            return (int)(reader.BaseStream.Position - beginPos);
        }

    }

    /// <summary>
    /// 好友下线通知
    /// </summary>
    public class GS2U_FriendOffline : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_FriendOffline;

        public ulong m_friendID;        //下线朋友id

        public GS2U_FriendOffline()
        {
        }

        /// <summary>
        /// Same factory pattern as the online notice, but the body holds a single value.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_FriendOffline msg = new GS2U_FriendOffline();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_FriendOffline;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;

            this.m_friendID = MessageSerializer.Read_UInt64(reader);

            // With one field, the result equals what Read_UInt64 consumed.
            return (int)(reader.BaseStream.Position - beginPos);
        }

    }

}
