/*
 * Describes one piece of equipment as a fixed run of fields followed by a list of EquipPropInfo
 * entries, and converts it to and from a binary stream through MessageSerializer. Serialize and
 * Deserialize walk the fields in the same order, so the pair round-trips only while both sequences
 * stay in step. Adding, removing or reordering a field on one side without the other shifts every
 * later read.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: EquipItemInfo
	/// </summary>
	public class EquipItemInfo:SerializeAble
	{
        public UInt32 m_itemID = 0;
        public UInt64 m_itemUID = 0;
        public UInt16 m_recastNum = 0;
        public byte m_quality = 0;
        public bool m_isBind = false;
        public bool m_isLocked = false;
        public UInt32 m_expiredTime = 0;
        /// <summary>
        /// Stays null until Deserialize assigns whatever ReadList_EquipPropInfo returns. It is
        /// written and read last, so the list forms the variable-length tail of the record.
        /// </summary>
        public List<EquipPropInfo> m_equipProps = null;

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			// The size reported is the difference in stream position, so it covers every byte the
			// MessageSerializer calls consumed, the nested property list included.
			long writeStart = writer.BaseStream.Position;

			MessageSerializer.Write_UInt32(writer, this.m_itemID);
            MessageSerializer.Write_UInt64(writer, this.m_itemUID);
            MessageSerializer.Write_UInt16(writer, this.m_recastNum);
            MessageSerializer.Write_Byte(writer, this.m_quality);
            MessageSerializer.Write_Boolean(writer, this.m_isBind);
            MessageSerializer.Write_Boolean(writer, this.m_isLocked);
            MessageSerializer.Write_UInt32(writer, this.m_expiredTime);
            MessageSerializer.WriteList_EquipPropInfo(writer, this.m_equipProps);


			return (int)(writer.BaseStream.Position - writeStart);
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long readStart = reader.BaseStream.Position;

            this.m_itemID = MessageSerializer.Read_UInt32(reader);
            this.m_itemUID = MessageSerializer.Read_UInt64(reader);
            this.m_recastNum = MessageSerializer.Read_UInt16(reader);
            this.m_quality = MessageSerializer.Read_Byte(reader);
            this.m_isBind = MessageSerializer.Read_Boolean(reader);
            this.m_isLocked = MessageSerializer.Read_Boolean(reader);
            this.m_expiredTime = MessageSerializer.Read_UInt32(reader);
            this.m_equipProps = MessageSerializer.ReadList_EquipPropInfo(reader);
            
			return (int)(reader.BaseStream.Position - readStart);
		}

	}
}
