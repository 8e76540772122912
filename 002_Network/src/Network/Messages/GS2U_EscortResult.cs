/*
 * Decodes the outcome of an escort. GS2U_EscortResult reads the escort type, an end-reason byte
 * and a success flag, then a list of EscortResultReward entries and a list of EscortPlunderMoney
 * entries, in that order. Both element types can write and read themselves, and each keeps
 * Serialize and Deserialize in the same field order. The counts returned are byte lengths taken
 * from stream position.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    /// <summary>
    /// One reward line: a money-type byte followed by m_money and m_perValue, each a UInt32.
    /// </summary>
    public class EscortResultReward : SerializeAble
    {
        public byte m_moneyType;
        public UInt32 m_money;
        public UInt32 m_perValue;

        public EscortResultReward() : base()
        {
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;

            MessageSerializer.Write_Byte(writer, m_moneyType);
            MessageSerializer.Write_UInt32(writer, m_money);
            MessageSerializer.Write_UInt32(writer, m_perValue);

            return (int)(writer.BaseStream.Position - startPosition);
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;

            m_moneyType = MessageSerializer.Read_Byte(reader);
            m_money = MessageSerializer.Read_UInt32(reader);
            m_perValue = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// The wire order is name then amount, the reverse of the field declarations; Serialize and
    /// Deserialize both follow it, so edit them together.
    /// </summary>
    public class EscortPlunderMoney : SerializeAble
    {
        public Int64 m_plunderMoney;
        /// <summary>
        /// Set to String.Empty so a newly constructed entry has a non-null name before Deserialize
        /// runs.
        /// </summary>
        public String m_roleName = String.Empty;

        public EscortPlunderMoney() : base()
        {
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;

            MessageSerializer.Write_String(writer, m_roleName);
            MessageSerializer.Write_Int64(writer, m_plunderMoney);

            return (int)(writer.BaseStream.Position - startPosition);
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;

            m_roleName = MessageSerializer.Read_String(reader);
            m_plunderMoney = MessageSerializer.Read_Int64(reader);

            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    public class GS2U_EscortResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_EscortResult;

        public UInt16 m_escortType;
        public byte m_endReason;
        public Boolean m_isSuccess;

        /// <summary>
        /// Assigned only by Deserialize; null until then, because the constructor does not create
        /// it.
        /// </summary>
        public List<EscortResultReward> m_rewards;

        public List<EscortPlunderMoney> m_plunder;

        public GS2U_EscortResult() :
            base(ID)
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_EscortResult pGS2U_EscortResult = new GS2U_EscortResult();
            pGS2U_EscortResult.Deserialize(s);

            return pGS2U_EscortResult;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_EscortResult;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;

            m_escortType = MessageSerializer.Read_UInt16(reader);
            m_endReason = MessageSerializer.Read_Byte(reader);
            m_isSuccess = MessageSerializer.Read_Boolean(reader);
            // The rewards list must be read before the plunder list; the second read starts
            // exactly where the first one stops.
            m_rewards = MessageSerializer.ReadList_EscortResultReward(reader);
            m_plunder = MessageSerializer.ReadList_EscortPlunderMoney(reader);

            return (int)(reader.BaseStream.Position - startPosition);
        }
    }
}
