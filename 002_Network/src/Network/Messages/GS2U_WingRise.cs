/*
 * Decodes an item ID and then a signed experience change. Create fills a new instance from the
 * reader and returns it as a BaseMessage.
 */
namespace Network.Messages
{
    using System.IO;

    public class GS2U_WingRise : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_WingRise;
        /// <summary>
        /// Signed, unlike the ID, so this field can hold a negative change.
        /// </summary>
        public int m_expChange;
        public uint m_itemID;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_WingRise rise = new GS2U_WingRise();
            rise.Deserialize(s);
            return rise;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_WingRise;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            this.m_itemID = MessageSerializer.Read_UInt32(reader);
            this.m_expChange = MessageSerializer.Read_Int32(reader);
            return (int) (reader.BaseStream.Position - position);
        }
    }
}
