/*
 * Writes a combine ID followed by a list of unsigned long UIDs.
 */
namespace Network.Messages
{
    using System.Collections.Generic;
    using System.IO;

    public class U2GS_EqupmentCombin : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_EqupmentCombin;
        public uint m_combinID;
        /// <summary>
        /// Null until assigned, so fill it before Serialize passes it to the list writer.
        /// </summary>
        public List<ulong> m_equpmentUIDList;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_EqupmentCombin;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, this.m_combinID);
            MessageSerializer.WriteList_UInt64(writer, this.m_equpmentUIDList);
            return (int) (writer.BaseStream.Position - position);
        }
    }
}
