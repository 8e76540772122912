/*
 * Decodes a role ID, a name string and an error code from a stream, in that order. Create fills a
 * new instance through Deserialize and returns it as a BaseMessage.
 */
namespace Network.Messages
{
    using System.IO;

    public class GS2U_ChangeNameResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ChangeNameResult;
        public uint m_errorCode;
        /// <summary>
        /// Starts as an empty string, so the field is not null before Deserialize replaces it.
        /// </summary>
        public string m_name = string.Empty;
        public ulong m_roleID;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ChangeNameResult result = new GS2U_ChangeNameResult();
            result.Deserialize(s);
            return result;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ChangeNameResult;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            this.m_roleID = MessageSerializer.Read_UInt64(reader);
            // The string is read between the two numbers, so the error code comes from the bytes
            // after the string ends.
            this.m_name = MessageSerializer.Read_String(reader);
            this.m_errorCode = MessageSerializer.Read_UInt32(reader);
            return (int) (reader.BaseStream.Position - position);
        }
    }
}
