/*
 * Writes a role ID and then a name string. m_name starts empty rather than null, so a message sent
 * without setting it still passes an empty string to Write_String.
 */
namespace Network.Messages
{
    using Network;
    using System.IO;

    public class U2GS_ChangeName : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ChangeName;
        public string m_name = string.Empty;
        public ulong m_roleID;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ChangeName;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, this.m_roleID);
            MessageSerializer.Write_String(writer, this.m_name);
            return (int) (writer.BaseStream.Position - position);
        }
    }
}
