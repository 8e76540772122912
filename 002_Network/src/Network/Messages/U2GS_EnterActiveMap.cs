/*
 * Writes m_npcCode as an unsigned long, then m_activeID as an unsigned short. The reading side
 * must take them in that order.
 */
namespace Network.Messages
{
    using System.IO;

    public class U2GS_EnterActiveMap : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_EnterActiveMap;
        public ulong m_npcCode;
        public ushort m_activeID;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_EnterActiveMap;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, this.m_npcCode);
            MessageSerializer.Write_UInt16(writer, this.m_activeID);
            return (int) (writer.BaseStream.Position - position);
        }
    }
}
