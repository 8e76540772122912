/*
 * Decodes a single result byte from a binary stream. Create builds an empty instance, fills it
 * through Deserialize and returns it typed as BaseMessage. GetId returns the same value as the ID
 * constant.
 */
namespace Network.Messages
{
    using System.IO;

    public class GS2U_AcceptHolidayTaskSucc : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AcceptHolidayTaskSucc;
        public byte m_result;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AcceptHolidayTaskSucc succ = new GS2U_AcceptHolidayTaskSucc();
            succ.Deserialize(s);
            return succ;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AcceptHolidayTaskSucc;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            this.m_result = MessageSerializer.Read_Byte(reader);
            return (int) (reader.BaseStream.Position - position);
        }
    }
}
