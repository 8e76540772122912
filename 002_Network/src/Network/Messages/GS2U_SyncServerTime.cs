/*
 * Decodes one unsigned int time value from a stream. Create builds an instance, fills it through
 * Deserialize and returns it as a BaseMessage. The reported byte count is the position change.
 */
namespace Network.Messages
{
    using System.IO;

    public class GS2U_SyncServerTime : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SyncServerTime;
        public uint m_time;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_SyncServerTime time = new GS2U_SyncServerTime();
            time.Deserialize(s);
            return time;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SyncServerTime;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            this.m_time = MessageSerializer.Read_UInt32(reader);
            return (int) (reader.BaseStream.Position - position);
        }
    }
}
