/*
 * Defines visibleEquip, a record of a UInt32 equipment ID followed by a one-byte quality.
 * Serialize and Deserialize handle the two fields in that order and return the bytes moved, which
 * is 5 (4 + 1) with fixed-width helpers.
 */
using System.IO;

namespace Network.Messages
{
	#region ClassDefine
	public class visibleEquip : Network.Messages.SerializeAble
	{
		//成员变量定义	
		public uint		m_equipID;
		public byte		m_quality;

		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;

			MessageSerializer.Write_UInt32(writer, m_equipID);
			MessageSerializer.Write_Byte(writer, m_quality);

			return (int)(writer.BaseStream.Position - startPosition);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;

			m_equipID = MessageSerializer.Read_UInt32(reader);
			m_quality = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
	#endregion
}
