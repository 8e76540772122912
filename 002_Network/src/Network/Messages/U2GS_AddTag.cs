/*
 * Builds a client request whose body is one tag string, written by Serialize through
 * MessageSerializer.Write_String.
 */
using System.IO;

namespace Network.Messages
{
    public class U2GS_AddTag : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_U2GS_AddTag;

        /// <summary>
        /// Starts as string.Empty, so an unset tag still gives Write_String a non-null value.
        /// </summary>
        public string m_tag = string.Empty;

        public U2GS_AddTag()
        {

        }


               


        public override MessageType GetId()
        {
            return (MessageType)ID;
        }


        #region ISerializeAble 成员

        public override int Serialize(BinaryWriter writer)
        {
            long start_position = writer.BaseStream.Position;

            MessageSerializer.Write_String(writer, m_tag);

            return (int)(writer.BaseStream.Position - start_position);
        }

        #endregion
    }
}
