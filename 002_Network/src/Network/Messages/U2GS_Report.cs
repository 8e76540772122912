/*
 * Builds a client request carrying one 64-bit role id, written by Serialize; the GS2U_Report reply
 * has an empty body.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class U2GS_Report : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_U2GS_Report;

        public UInt64 m_roleID;

        public U2GS_Report()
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

            // The body holds only this value, so the returned count is whatever Write_UInt64
            // produced.
            MessageSerializer.Write_UInt64(writer, m_roleID);

            return (int)(writer.BaseStream.Position - start_position);
        }

        #endregion
    }
}
