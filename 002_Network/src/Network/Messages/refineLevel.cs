/*
 * Defines refineLevel, a record of two bytes that writes m_type and then m_level and reads them
 * back in the same order. Both methods return the bytes moved, which is 2 if each helper handles
 * one byte.
 */
using System.IO;

namespace Network.Messages
{
	#region ClassDefine
	public class refineLevel : Network.Messages.SerializeAble
	{
		//成员变量定义	
		public byte		m_type;
		public byte		m_level;

		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;

			MessageSerializer.Write_Byte(writer, m_type);
			MessageSerializer.Write_Byte(writer, m_level);

			return (int)(writer.BaseStream.Position - startPosition);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;

			m_type = MessageSerializer.Read_Byte(reader);
			m_level = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
	#endregion
}
