/*
 * Writes an event ID and an event time as unsigned ints, then an argument string, in that order.
 */
namespace Network.Messages
{
    using System.IO;

    public class U2GS_RecClientEvent : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RecClientEvent;
        public uint m_eventID;
        public uint m_eventTime;
        /// <summary>
        /// Starts empty rather than null, so a message sent without arguments still passes a string
        /// to Write_String.
        /// </summary>
        public string m_eventArgs = string.Empty;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RecClientEvent;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, this.m_eventID);
            MessageSerializer.Write_UInt32(writer, this.m_eventTime);
            MessageSerializer.Write_String(writer, this.m_eventArgs);
            return (int) (writer.BaseStream.Position - position);
        }
    }
}
