/*
 * Builds a client request whose body is a single unsigned 64-bit role id, written by Serialize;
 * GetId reports MSG_U2GS_AddPraise.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class U2GS_AddPraise : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_U2GS_AddPraise;

        public UInt64 m_roleID;

        public U2GS_AddPraise()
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

            MessageSerializer.Write_UInt64(writer, m_roleID);

            // The count is the end position minus the start position, which needs a BaseStream
            // that supports Position.
            return (int)(writer.BaseStream.Position - start_position);
        }

        #endregion
    }
}
