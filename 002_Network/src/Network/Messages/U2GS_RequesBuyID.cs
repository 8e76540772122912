/*
 * Builds a client request of a type byte followed by a 32-bit id. GS2U_RequesBuyIDAck reads the
 * same two fields followed by a success flag.
 */
using System.IO;

namespace Network.Messages
{
    public class U2GS_RequesBuyID : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_U2GS_RequesBuyID;

        public byte m_type;

        public uint m_id;

        public U2GS_RequesBuyID()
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

            // The type byte goes first, matching the read order in GS2U_RequesBuyIDAck.
            MessageSerializer.Write_Byte(writer, m_type);
            MessageSerializer.Write_UInt32(writer, m_id);

            return (int)(writer.BaseStream.Position - start_position);
        }

        #endregion
    }
}
