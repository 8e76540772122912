/*
 * Describes one stackable item: item id, unique id, a 16-bit count, bind and lock flags, and an
 * expiry value, written and read in that order. Its fields mirror the head of EquipItemInfo,
 * except that the 16-bit slot holds m_itemSum. No quality byte or property list follows.
 */
using System;
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: NormalItemInfo
	/// </summary>
	public class NormalItemInfo:SerializeAble
	{
        public UInt32 m_itemID = 0;
        public UInt64 m_itemUID = 0;
        /// <summary>
        /// m_itemSum is 16 bits, so one record cannot carry a count above 65535.
        /// </summary>
        public UInt16 m_itemSum = 0;
        public bool m_isBind = false;
        public bool m_isLocked = false;
        public UInt32 m_expiredTime = 0;

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long writeStart = writer.BaseStream.Position;

			MessageSerializer.Write_UInt32(writer, this.m_itemID);
            MessageSerializer.Write_UInt64(writer, this.m_itemUID);
            MessageSerializer.Write_UInt16(writer, this.m_itemSum);
            MessageSerializer.Write_Boolean(writer, this.m_isBind);
            MessageSerializer.Write_Boolean(writer, this.m_isLocked);
            MessageSerializer.Write_UInt32(writer, this.m_expiredTime);


			return (int)(writer.BaseStream.Position - writeStart);
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long readStart = reader.BaseStream.Position;

            this.m_itemID = MessageSerializer.Read_UInt32(reader);
            this.m_itemUID = MessageSerializer.Read_UInt64(reader);
            this.m_itemSum = MessageSerializer.Read_UInt16(reader);
            this.m_isBind = MessageSerializer.Read_Boolean(reader);
            this.m_isLocked = MessageSerializer.Read_Boolean(reader);
            this.m_expiredTime = MessageSerializer.Read_UInt32(reader);
            
			return (int)(reader.BaseStream.Position - readStart);
		}

	}
}
