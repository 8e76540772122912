/*
 * Encodes a rob request carrying one UInt16 sequence number; Serialize writes it and returns the
 * bytes written.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class U2GS_RequestEscortRob : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestEscortRob;

        public UInt16 m_sequenceNumber;

        public U2GS_RequestEscortRob() :
            base(ID)
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestEscortRob;
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;

            // Same type as EscortTeam.m_sequenceNumber in GS2U_ReturnEscortList, so a value from
            // that list can be copied here unchanged.
            MessageSerializer.Write_UInt16(writer, m_sequenceNumber);

            return (int)(writer.BaseStream.Position - startPosition);
        }
    }
}
