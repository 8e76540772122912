/*
 * Decodes the server's reply holding an activity ID, a map ID and the attacker and defender
 * counts, read in that fixed order through MessageSerializer. Its first two fields have the same
 * types and order as those written by U2GS_AttackDefenderQuotaNumber.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class GS2U_AttackerDefenderQuotaNumberAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AttackerDefenderQuotaNumberAck;

        public UInt16 m_activityID;//活动ID
        public UInt32 m_mapID;//地图ID
        public UInt16 m_acctackerQuotaNum;//进攻方人数
        public UInt16 m_defenderQuotaNum;//防御方人数

        public GS2U_AttackerDefenderQuotaNumberAck() :
            base(ID)
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AttackerDefenderQuotaNumberAck pGS2U_AttackerDefenderQuotaNumberAck = new GS2U_AttackerDefenderQuotaNumberAck();
            pGS2U_AttackerDefenderQuotaNumberAck.Deserialize(s);

            return pGS2U_AttackerDefenderQuotaNumberAck;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AttackerDefenderQuotaNumberAck;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            // The reading order is the wire layout; swapping any two reads shifts every later
            // field, for example reading m_mapID before m_activityID would mix bytes from both.
            m_activityID = MessageSerializer.Read_UInt16(reader);
            m_mapID = MessageSerializer.Read_UInt32(reader);
            m_acctackerQuotaNum = MessageSerializer.Read_UInt16(reader);
            m_defenderQuotaNum = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }
}
