/*
 * Decodes darkness details. GS2U_DarknessInfo reads a nested DarknessState through
 * MessageSerializer.Read_DarknessState, then a money-type byte and a signed price. DarknessState
 * holds one remaining-time counter and can both write and read it, and GS2U_DarknessState reuses
 * the same nested type. Each method returns how far it moved the stream.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class DarknessState : SerializeAble
    {
        public UInt32 m_remainTime;

        public DarknessState() : base()
        {
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;

            MessageSerializer.Write_UInt32(writer, m_remainTime);

            return (int)(writer.BaseStream.Position - startPosition);
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;

            m_remainTime = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    public class GS2U_DarknessInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DarknessInfo;

        public DarknessState m_state;
        public byte m_buyMoneyType;
        public Int32 m_buyMoney;

        public GS2U_DarknessInfo() :
            base(ID)
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DarknessInfo pGS2U_DarknessInfo = new GS2U_DarknessInfo();
            pGS2U_DarknessInfo.Deserialize(s);

            return pGS2U_DarknessInfo;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_DarknessInfo;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;

            // The nested state comes first on the wire, so the price fields start after whatever
            // Read_DarknessState consumes.
            m_state = MessageSerializer.Read_DarknessState(reader);
            m_buyMoneyType = MessageSerializer.Read_Byte(reader);
            // m_buyMoney is a signed Int32, unlike the unsigned money fields in
            // EscortResultReward.
            m_buyMoney = MessageSerializer.Read_Int32(reader);

            return (int)(reader.BaseStream.Position - startPosition);
        }
    }
}
