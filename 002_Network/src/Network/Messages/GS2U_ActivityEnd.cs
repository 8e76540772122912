/*
 * Decodes an end-of-activity notice that has no body: Create builds the message and runs
 * Deserialize, which reads nothing and returns 0 because the stream position does not change.
 */
using System.IO;

namespace Network.Messages
{
    public class GS2U_ActivityEnd : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ActivityEnd;

        public GS2U_ActivityEnd() :
            base(ID)
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ActivityEnd pGS2U_ActivityEnd = new GS2U_ActivityEnd();
            pGS2U_ActivityEnd.Deserialize(s);

            return pGS2U_ActivityEnd;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ActivityEnd;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            // Position is only sampled here, so the stream must support Position, and the
            // difference is always zero.
            long startPosition = reader.BaseStream.Position;
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }
}
