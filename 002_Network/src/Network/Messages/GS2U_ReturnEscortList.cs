/*
 * Decodes the list of escort teams available to rob. GS2U_ReturnEscortList reads a list of
 * EscortTeam entries, each holding a role ID, a role name, a sequence number and the current and
 * maximum rob counts. EscortTeam writes and reads these fields in the same order, so its Serialize
 * and Deserialize must change together. m_sequenceNumber has the same UInt16 type as the field
 * U2GS_RequestEscortRob sends.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    public class EscortTeam : SerializeAble
    {
        public UInt64 m_roleID;
        /// <summary>
        /// Defaults to String.Empty so a new entry has a non-null name before decoding.
        /// </summary>
        public String m_roleName = String.Empty;
        public UInt16 m_sequenceNumber;
        /// <summary>
        /// m_cur_RobNumber and m_max_RobNumber are independent reads; nothing here checks that the
        /// current count stays within the maximum.
        /// </summary>
        public UInt16 m_cur_RobNumber;
        public UInt16 m_max_RobNumber;

        public EscortTeam() : base()
        {
        }

        public override int Serialize(System.IO.BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_String(writer, m_roleName);
            MessageSerializer.Write_UInt16(writer, m_sequenceNumber);
            MessageSerializer.Write_UInt16(writer, m_cur_RobNumber);
            MessageSerializer.Write_UInt16(writer, m_max_RobNumber);

            return (int)(writer.BaseStream.Position - startPosition);
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;

            m_roleID = MessageSerializer.Read_UInt64(reader);
            // The name sits between two numeric fields, so the offset of the sequence number
            // depends on how long the encoded name is.
            m_roleName = MessageSerializer.Read_String(reader);
            m_sequenceNumber = MessageSerializer.Read_UInt16(reader);
            m_cur_RobNumber = MessageSerializer.Read_UInt16(reader);
            m_max_RobNumber = MessageSerializer.Read_UInt16(reader);

            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    public class GS2U_ReturnEscortList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ReturnEscortList;

        public List<EscortTeam> m_etlist;

        public GS2U_ReturnEscortList() :
            base(ID)
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ReturnEscortList pGS2U_ReturnEscortList = new GS2U_ReturnEscortList();
            pGS2U_ReturnEscortList.Deserialize(s);

            return pGS2U_ReturnEscortList;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ReturnEscortList;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;

            // Null until this runs, since the constructor leaves it unset.
            m_etlist = MessageSerializer.ReadList_EscortTeam(reader);

            return (int)(reader.BaseStream.Position - startPosition);
        }
    }
}
