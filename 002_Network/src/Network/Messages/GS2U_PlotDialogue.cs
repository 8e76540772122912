/*
 * Decodes one unsigned int ID from a stream. Create makes an instance, fills it through
 * Deserialize and returns it as a BaseMessage. The byte count is the difference between the end
 * and start positions.
 */
namespace Network.Messages
{
    using System.IO;

    public class GS2U_PlotDialogue : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PlotDialogue;
        public uint m_id;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PlotDialogue dialogue = new GS2U_PlotDialogue();
            dialogue.Deserialize(s);
            return dialogue;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PlotDialogue;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            this.m_id = MessageSerializer.Read_UInt32(reader);
            return (int) (reader.BaseStream.Position - position);
        }
    }
}
