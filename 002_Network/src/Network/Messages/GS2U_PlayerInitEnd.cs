/*
 * Carries no fields, so the message is identified only by its type, and Deserialize reads nothing
 * from the stream.
 */
namespace Network.Messages
{
    using System.IO;

    public class GS2U_PlayerInitEnd : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PlayerInitEnd;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PlayerInitEnd end = new GS2U_PlayerInitEnd();
            end.Deserialize(s);
            return end;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PlayerInitEnd;
        }

        /// <summary>
        /// Returns 0, because the position is read twice with no read in between.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            return (int) (reader.BaseStream.Position - position);
        }
    }
}
