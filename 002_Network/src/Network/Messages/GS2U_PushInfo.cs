/*
 * Decodes a list of pushItem entries followed by a start time and an end time. Create fills a new
 * instance and returns it as a BaseMessage.
 */
namespace Network.Messages
{
    using System.Collections.Generic;
    using System.IO;

    public class GS2U_PushInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PushInfo;
        public uint m_endTime;
        public List<pushItem> m_items;
        public uint m_startTime;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PushInfo info = new GS2U_PushInfo();
            info.Deserialize(s);
            return info;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PushInfo;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            // The list is read first, so the two times come from the bytes after its last item.
            // Reading them before the list would misalign every field.
            this.m_items = MessageSerializer.ReadList_pushItem(reader);
            this.m_startTime = MessageSerializer.Read_UInt32(reader);
            this.m_endTime = MessageSerializer.Read_UInt32(reader);
            return (int) (reader.BaseStream.Position - position);
        }
    }
}
