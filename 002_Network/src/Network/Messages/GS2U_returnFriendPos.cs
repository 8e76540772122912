/*
 * Decodes an unsigned int map ID followed by two float coordinates, x before y. Create fills a new
 * instance through Deserialize and returns it as a BaseMessage.
 */
namespace Network.Messages
{
    using System.IO;

    public class GS2U_returnFriendPos : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_returnFriendPos;
        public uint m_mapID;
        public float m_x;
        public float m_y;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_returnFriendPos pos = new GS2U_returnFriendPos();
            pos.Deserialize(s);
            return pos;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_returnFriendPos;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            this.m_mapID = MessageSerializer.Read_UInt32(reader);
            // x is read before y. Swapping these two reads would swap the coordinates without
            // changing the byte count.
            this.m_x = MessageSerializer.Read_Single(reader);
            this.m_y = MessageSerializer.Read_Single(reader);
            return (int) (reader.BaseStream.Position - position);
        }
    }
}
