/*
 * Holds one property entry of an equipment item and writes or reads it as five fields in a fixed
 * order: a type byte, a key byte, a 16-bit affix, a flag and a float value. EquipItemInfo carries
 * a list of these in m_equipProps.
 */
using System;
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: EquipPropInfo
	/// </summary>
	public class EquipPropInfo:SerializeAble
	{
        public byte m_propType = 0;
        public byte m_propKey = 0;
        public UInt16 m_propAffix = 0;
        public bool m_calcType = false;
        public float m_propValue = 0;

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long writeStart = writer.BaseStream.Position;

			MessageSerializer.Write_Byte(writer, this.m_propType);
            MessageSerializer.Write_Byte(writer, this.m_propKey);
            MessageSerializer.Write_UInt16(writer, this.m_propAffix);
            MessageSerializer.Write_Boolean(writer, this.m_calcType);
            MessageSerializer.Write_Single(writer, this.m_propValue);


			// Returns how far the stream position moved, which depends on the encodings
			// MessageSerializer uses rather than on the field types alone.
			return (int)(writer.BaseStream.Position - writeStart);
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long readStart = reader.BaseStream.Position;

            this.m_propType = MessageSerializer.Read_Byte(reader);
            this.m_propKey = MessageSerializer.Read_Byte(reader);
            this.m_propAffix = MessageSerializer.Read_UInt16(reader);
            this.m_calcType = MessageSerializer.Read_Boolean(reader);
            this.m_propValue = MessageSerializer.Read_Single(reader);
            
			return (int)(reader.BaseStream.Position - readStart);
		}

	}
}
