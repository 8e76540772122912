/*
 * Encodes a request to join an activity, holding an activity ID and a map ID; Serialize writes the
 * UInt16 and then the UInt32 and returns the bytes written.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class U2GS_RequestInActivity : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestInActivity;

        public UInt16 m_activityID;//活动ID
        public UInt32 m_mapID;//地图ID

        public U2GS_RequestInActivity() :
            base(ID)
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestInActivity;
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;

            // Same field types and order as U2GS_AttackDefenderQuotaNumber writes.
            MessageSerializer.Write_UInt16(writer, m_activityID);
            MessageSerializer.Write_UInt32(writer, m_mapID);

            return (int)(writer.BaseStream.Position - startPosition);
        }
    }
}
