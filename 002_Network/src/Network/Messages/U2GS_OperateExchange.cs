/*
 * Encodes an exchange request holding one UInt32 exchange ID, which Serialize writes before
 * returning the bytes written.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class U2GS_OperateExchange : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_OperateExchange;

        public UInt32 m_exchangeID;

        public U2GS_OperateExchange() :
            base(ID)
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_OperateExchange;
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            // Same UInt32 type as m_exchangeID in GS2U_OperateAct_Exchange and
            // GS2U_OperateExchangeAck.
            MessageSerializer.Write_UInt32(writer, m_exchangeID);
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }
}
