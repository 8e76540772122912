/*
 * Builds a client request whose body is a single type byte. GS2U_RequestForeverLimitIDAck also
 * begins its body with a type byte, followed by an id list.
 */
using System.IO;

namespace Network.Messages
{
    public class U2GS_RequesForeverLimitID : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_U2GS_RequesForeverLimitID;

        public byte m_type;

        public U2GS_RequesForeverLimitID()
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

            // The whole body is this one byte.
            MessageSerializer.Write_Byte(writer, m_type);

            return (int)(writer.BaseStream.Position - start_position);
        }

        #endregion
    }
}
