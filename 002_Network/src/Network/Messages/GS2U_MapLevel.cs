/*
 * Decodes one unsigned int level value from a stream. Create builds an instance, fills it through
 * Deserialize and returns it as a BaseMessage. GetId matches the ID constant.
 */
namespace Network.Messages
{
    using System.IO;

    public class GS2U_MapLevel : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_MapLevel;
        public uint m_level;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MapLevel level = new GS2U_MapLevel();
            level.Deserialize(s);
            return level;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_MapLevel;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            this.m_level = MessageSerializer.Read_UInt32(reader);
            return (int) (reader.BaseStream.Position - position);
        }
    }
}
