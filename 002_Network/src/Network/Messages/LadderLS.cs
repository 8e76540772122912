/*
 * Holds one ladder entry that pairs a role with a target: role id and name, a terminator flag, a
 * 16-bit times count, then target id and name. Serialize and Deserialize share that order, and
 * GS2U_BattleNotes decodes a list of these.
 */
using System;
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: LadderLS
	/// </summary>
	public class LadderLS:SerializeAble
	{
        public UInt64 m_roleID = 0;
        public string m_roleName = string.Empty;
        public bool m_isTerminator = false;
        public UInt16 m_ls_times = 0;
        public UInt64 m_targetID = 0;
        public string m_targetName = string.Empty;

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long writeStart = writer.BaseStream.Position;

			MessageSerializer.Write_UInt64(writer, this.m_roleID);
            // The names are variable-length strings placed between fixed-width fields, so every
            // field after m_roleName is found from where the string read ends. Changing the string
            // encoding shifts the flag, the count and the target fields.
            MessageSerializer.Write_String(writer, this.m_roleName);
            MessageSerializer.Write_Boolean(writer, this.m_isTerminator);
            MessageSerializer.Write_UInt16(writer, this.m_ls_times);
            MessageSerializer.Write_UInt64(writer, this.m_targetID);
            MessageSerializer.Write_String(writer, this.m_targetName);
            

			return (int)(writer.BaseStream.Position - writeStart);
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long readStart = reader.BaseStream.Position;

			this.m_roleID = MessageSerializer.Read_UInt64(reader);
            this.m_roleName = MessageSerializer.Read_String(reader);
            this.m_isTerminator = MessageSerializer.Read_Boolean(reader);
            this.m_ls_times = MessageSerializer.Read_UInt16(reader);
            this.m_targetID = MessageSerializer.Read_UInt64(reader);
            this.m_targetName = MessageSerializer.Read_String(reader);
            

			return (int)(reader.BaseStream.Position - readStart);
		}

	}
}
