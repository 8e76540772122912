/*
 * Builds a client request of a type byte followed by an info string. GS2U_PlayerExtenInfo reads
 * back only a type byte.
 */
using System.IO;

namespace Network.Messages
{
    public class U2GS_PlayerExtenInfo : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_U2GS_PlayerExtenInfo;

        public byte m_type;

        /// <summary>
        /// Defaults to string.Empty, so Write_String receives a non-null value when the caller
        /// leaves it unset.
        /// </summary>
        public string m_info = string.Empty;

        public U2GS_PlayerExtenInfo()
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

            MessageSerializer.Write_Byte(writer, m_type);
            MessageSerializer.Write_String(writer, m_info);

            return (int)(writer.BaseStream.Position - start_position);
        }

        #endregion
    }
}
