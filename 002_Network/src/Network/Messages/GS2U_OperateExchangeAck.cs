/*
 * Decodes an exchange reply carrying one UInt32, read into m_exchangeID; U2GS_OperateExchange
 * sends a field of the same type.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class GS2U_OperateExchangeAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_OperateExchangeAck;

        public UInt32 m_exchangeID;//兑换结果

        public GS2U_OperateExchangeAck() :
            base(ID)
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_OperateExchangeAck pGS2U_OperateExchangeAck = new GS2U_OperateExchangeAck();
            pGS2U_OperateExchangeAck.Deserialize(s);

            return pGS2U_OperateExchangeAck;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_OperateExchangeAck;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            // Returns the bytes consumed, taken as the stream position after the read minus the
            // position before it, so the stream must support Position.
            m_exchangeID = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }
}
