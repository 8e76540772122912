/*
 * Builds a client request whose body is one 64-bit role id. GS2U_LookRPInfo_Result also begins
 * with a 64-bit role id.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class U2GS_LookRPInfo_Request : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_U2GS_LookRPInfo_Request;

        public UInt64 m_roleID;

        public U2GS_LookRPInfo_Request()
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

            // The returned length is the position change across this single write.
            MessageSerializer.Write_UInt64(writer, m_roleID);

            return (int)(writer.BaseStream.Position - start_position);
        }

        #endregion
    }
}
