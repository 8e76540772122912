/*
 * Writes an item ID as an unsigned int followed by a boolean m_useAll flag. The returned byte
 * count comes from the position change.
 */
namespace Network.Messages
{
    using System.IO;

    public class U2GS_WingRise : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_WingRise;
        public uint m_itemID;
        public bool m_useAll;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_WingRise;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, this.m_itemID);
            MessageSerializer.Write_Boolean(writer, this.m_useAll);
            return (int) (writer.BaseStream.Position - position);
        }
    }
}
