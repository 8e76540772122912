/*
 * Encodes a client request with an activity ID and a map ID; Serialize writes them in that order
 * and returns the bytes written, taken from the stream position.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class U2GS_AttackDefenderQuotaNumber : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_AttackDefenderQuotaNumber;

        public UInt16 m_activityID;//活动ID
        public UInt32 m_mapID;//地图ID

        public U2GS_AttackDefenderQuotaNumber() :
            base(ID)
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_AttackDefenderQuotaNumber;
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;

            // The UInt16 activity ID goes first, matching the field order in
            // GS2U_AttackerDefenderQuotaNumberAck.
            MessageSerializer.Write_UInt16(writer, m_activityID);
            MessageSerializer.Write_UInt32(writer, m_mapID);

            return (int)(writer.BaseStream.Position - startPosition);
        }
    }
}
