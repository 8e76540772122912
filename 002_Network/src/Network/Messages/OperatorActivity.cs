/*
 * Defines the wire messages of operator activities and investment plans, built the same way as the
 * lottery messages. Each type writes its fields through MessageSerializer in a fixed order, reads
 * them back in that order and returns how far the stream position moved. A charge or spend
 * activity uses a request keyed by m_type and an ack that carries the activity's fields and a list
 * of ChargeOrUseRuleInfo tiers. Taking a tier's reward uses a request with m_type and m_ruleID,
 * and an ack that carries m_success with those same two fields. Investment plans travel as
 * AngelInvestmentData records in GS2U_AngelInvestmentList, plus two requests keyed by a ushort
 * m_id. Only the GS2U types have a static Create.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// A reward tier of a charge or spend activity: reached at m_diamon diamonds, the reward
    /// items as JSON, and whether it was taken.
    /// </summary>
    public class ChargeOrUseRuleInfo : SerializeAble
    {
        /// <summary>
        /// A byte, the same width as m_ruleID in U2GS_GetChargeOrUseGift and in its ack, so a
        /// tier's id read here can be sent back unchanged.
        /// </summary>
        public byte m_ruleID;
        public uint m_diamon;
        /// <summary>
        /// Carried as a plain string. Nothing here parses the JSON, so its shape is up to whatever
        /// code reads m_itemJson. Starts empty so a new tier never hands null to Write_String.
        /// </summary>
        public string m_itemJson = string.Empty;
        public bool m_hasTake;

        /// <summary>
        /// Order on the wire: byte id, uint threshold, string, then bool. Deserialize reads the
        /// same sequence.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            // Keeps the start so the return value is the bytes this tier took. For example, moving
            // from 100 to 115 returns 15.
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_ruleID);
            MessageSerializer.Write_UInt32(writer, m_diamon);
            MessageSerializer.Write_String(writer, m_itemJson);
            MessageSerializer.Write_Boolean(writer, m_hasTake);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_ruleID = MessageSerializer.Read_Byte(reader);
            m_diamon = MessageSerializer.Read_UInt32(reader);
            m_itemJson = MessageSerializer.Read_String(reader);
            m_hasTake = MessageSerializer.Read_Boolean(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Asks for the setup of the operator activity m_type.
    /// </summary>
    public class U2GS_RequestOPActivityConfList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestOPActivityConfList;

        /// <summary>
        /// A byte, the same width as m_type in the ack and in U2GS_GetChargeOrUseGift.
        /// </summary>
        public byte m_type;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestOPActivityConfList;
        }

        public override int Serialize(BinaryWriter writer)
        {
            // The body is a single byte field, so the result is just what Write_Byte advanced.
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_type);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// The setup of an operator activity: its text, its time (seconds from the server's start
    /// time), the diamonds charged or spent in it so far and its reward tiers.
    /// </summary>
    public class GS2U_RequestChargeOrUseListAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RequestChargeOrUseListAck;

        /// <summary>
        /// Sent first, so a reader has m_type before the name, the text and the times.
        /// </summary>
        public byte m_type;
        public string m_activityName = string.Empty;
        public string m_activityDesc = string.Empty;
        /// <summary>
        /// Both are unsigned 32-bit counts of seconds, so neither can hold a time before the
        /// server's start.
        /// </summary>
        public uint m_beginTime;
        public uint m_endTime;
        /// <summary>
        /// A uint, the same type as each tier's m_diamon, so the total and the thresholds can be
        /// compared without conversion.
        /// </summary>
        public uint m_amountInTime;
        /// <summary>
        /// Has no initializer, so it stays null until assigned. Deserialize replaces it with a
        /// newly read list.
        /// </summary>
        public List<ChargeOrUseRuleInfo> m_ruleInfoList;

        /// <summary>
        /// Builds an empty ack, fills it from s and returns it as a BaseMessage. The byte count
        /// from Deserialize is dropped.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_RequestChargeOrUseListAck msg = new GS2U_RequestChargeOrUseListAck();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RequestChargeOrUseListAck;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_type);
            MessageSerializer.Write_String(writer, m_activityName);
            MessageSerializer.Write_String(writer, m_activityDesc);
            MessageSerializer.Write_UInt32(writer, m_beginTime);
            MessageSerializer.Write_UInt32(writer, m_endTime);
            MessageSerializer.Write_UInt32(writer, m_amountInTime);
            // The tier list goes last. Any field added after it must also come after the ReadList
            // call in Deserialize.
            MessageSerializer.WriteList_ChargeOrUseRuleInfo(writer, m_ruleInfoList);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            // Reads in exactly the order Serialize writes. A missed or swapped read misplaces
            // every field after it.
            m_type = MessageSerializer.Read_Byte(reader);
            m_activityName = MessageSerializer.Read_String(reader);
            m_activityDesc = MessageSerializer.Read_String(reader);
            m_beginTime = MessageSerializer.Read_UInt32(reader);
            m_endTime = MessageSerializer.Read_UInt32(reader);
            m_amountInTime = MessageSerializer.Read_UInt32(reader);
            m_ruleInfoList = MessageSerializer.ReadList_ChargeOrUseRuleInfo(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Takes the reward of tier m_ruleID of activity m_type.
    /// </summary>
    public class U2GS_GetChargeOrUseGift : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_GetChargeOrUseGift;

        /// <summary>
        /// Written as two bytes, type first and then rule, matching the fields of the ack.
        /// </summary>
        public byte m_type;
        public byte m_ruleID;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_GetChargeOrUseGift;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_Byte(writer, m_type);
            MessageSerializer.Write_Byte(writer, m_ruleID);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            m_ruleID = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Whether the reward was given.
    /// </summary>
    public class GS2U_GetChargeOrUseGiftAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_GetChargeOrUseGiftAck;

        /// <summary>
        /// Comes first on the wire, before m_type and m_ruleID, while the request starts with
        /// m_type. Readers must keep this order.
        /// </summary>
        public bool m_success;
        public byte m_type;
        public byte m_ruleID;

        /// <summary>
        /// Same factory pattern as the other GS2U messages: new instance, Deserialize, return.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_GetChargeOrUseGiftAck msg = new GS2U_GetChargeOrUseGiftAck();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_GetChargeOrUseGiftAck;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_Boolean(writer, m_success);
            MessageSerializer.Write_Byte(writer, m_type);
            MessageSerializer.Write_Byte(writer, m_ruleID);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_success = MessageSerializer.Read_Boolean(reader);
            m_type = MessageSerializer.Read_Byte(reader);
            m_ruleID = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Lights or darkens the icon of activity m_id.
    /// </summary>
    public class GS2U_IconLight : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_IconLight;

        /// <summary>
        /// A signed int written with Write_Int32, unlike the byte and ushort ids elsewhere in this
        /// file.
        /// </summary>
        public int m_id;
        public bool m_light;

        /// <summary>
        /// Builds the message and fills it from s, returning it as a BaseMessage.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_IconLight msg = new GS2U_IconLight();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_IconLight;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            // The id goes before the flag, and Deserialize reads them in the same order.
            MessageSerializer.Write_Int32(writer, m_id);
            MessageSerializer.Write_Boolean(writer, m_light);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_Int32(reader);
            m_light = MessageSerializer.Read_Boolean(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// A bought investment plan: whether today's part can be taken and how many parts are left.
    /// </summary>
    public class AngelInvestmentData : SerializeAble
    {
        /// <summary>
        /// A ushort, the same width as m_id in U2GS_AngelInvestment and U2GS_AngelInvestmentGet, so
        /// a plan id read here can be sent back as is.
        /// </summary>
        public ushort m_id;
        public bool m_isCanGet;
        /// <summary>
        /// A ushort, so the count ranges over 0..65535.
        /// </summary>
        public ushort m_leftNumber;

        /// <summary>
        /// Order on the wire: ushort id, bool, ushort count.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_id);
            MessageSerializer.Write_Boolean(writer, m_isCanGet);
            MessageSerializer.Write_UInt16(writer, m_leftNumber);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt16(reader);
            m_isCanGet = MessageSerializer.Read_Boolean(reader);
            m_leftNumber = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Asks for the bought investment plans.
    /// </summary>
    public class U2GS_QueryAngelInvestment : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_QueryAngelInvestment;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_QueryAngelInvestment;
        }

        /// <summary>
        /// No fields: writes nothing and returns 0.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// The bought investment plans.
    /// </summary>
    public class GS2U_AngelInvestmentList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AngelInvestmentList;

        /// <summary>
        /// Null until assigned; Deserialize replaces it with the list read from the stream.
        /// </summary>
        public List<AngelInvestmentData> m_lists;

        /// <summary>
        /// Same factory pattern as the other GS2U messages in this file.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AngelInvestmentList msg = new GS2U_AngelInvestmentList();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AngelInvestmentList;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.WriteList_AngelInvestmentData(writer, m_lists);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_lists = MessageSerializer.ReadList_AngelInvestmentData(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Buys plan m_id (0 every plan).
    /// </summary>
    public class U2GS_AngelInvestment : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_AngelInvestment;

        /// <summary>
        /// The only field, so the body is just this ushort.
        /// </summary>
        public ushort m_id;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_AngelInvestment;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_id);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }

    /// <summary>
    /// Takes today's part of plan m_id (0 every plan).
    /// </summary>
    public class U2GS_AngelInvestmentGet : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_AngelInvestmentGet;

        /// <summary>
        /// The only field and written as a ushort, the same as in U2GS_AngelInvestment.
        /// </summary>
        public ushort m_id;

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_AngelInvestmentGet;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_id);
            return (int)(writer.BaseStream.Position - pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_id = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - pos);
        }
    }
}
