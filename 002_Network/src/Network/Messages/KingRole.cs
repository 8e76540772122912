/*
 * Describes one entry of a king list: role id, a rank sort value, a signed career byte, a name and
 * a worship count. Serialize and Deserialize walk the fields in the same order, and
 * GS2U_ReturnKingList receives a list of these.
 */
using System;
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: KingRole
	/// </summary>
	public class KingRole:SerializeAble
	{
        public UInt64 m_roleID = 0;
        public UInt32 m_ranksort = 0;
        public sbyte m_career = 0;
        public string m_roleName = string.Empty;
        public UInt32 m_worshipTimes = 0;

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long writeStart = writer.BaseStream.Position;

			MessageSerializer.Write_UInt64(writer, this.m_roleID);
            MessageSerializer.Write_UInt32(writer, this.m_ranksort);
            // Career is written as a signed byte, so its range is -128 to 127. The read side uses
            // Read_SByte at the same position, and a mismatch would make the name that follows
            // start at the wrong offset.
            MessageSerializer.Write_SByte(writer, this.m_career);
            MessageSerializer.Write_String(writer, this.m_roleName);
            MessageSerializer.Write_UInt32(writer, this.m_worshipTimes);
            

			return (int)(writer.BaseStream.Position - writeStart);
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long readStart = reader.BaseStream.Position;

			this.m_roleID = MessageSerializer.Read_UInt64(reader);
            this.m_ranksort = MessageSerializer.Read_UInt32(reader);
            this.m_career = MessageSerializer.Read_SByte(reader);
            this.m_roleName = MessageSerializer.Read_String(reader);
            this.m_worshipTimes = MessageSerializer.Read_UInt32(reader);
            

			return (int)(reader.BaseStream.Position - readStart);
		}

	}
}
