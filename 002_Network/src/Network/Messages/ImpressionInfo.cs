/*
 * Holds one impression record made of a 16-bit id, a 64-bit friend id, a 32-bit time value and a
 * text. It writes and reads those fields in the same order, and PlayerPersonalityInfo carries a
 * list of these.
 */
using System;
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: ImpressionInfo
	/// </summary>
	public class ImpressionInfo:SerializeAble
	{
        public UInt16 m_uid = 0;
        public UInt64 m_friendID = 0;
        public UInt32 m_time = 0;
        /// <summary>
        /// Starts as an empty string rather than null, so on a fresh instance Serialize passes
        /// Write_String a non-null value.
        /// </summary>
        public string m_impression = string.Empty;

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long writeStart = writer.BaseStream.Position;

			MessageSerializer.Write_UInt16(writer, this.m_uid);
            MessageSerializer.Write_UInt64(writer, this.m_friendID);
            MessageSerializer.Write_UInt32(writer, this.m_time);
            MessageSerializer.Write_String(writer, this.m_impression);
            

			return (int)(writer.BaseStream.Position - writeStart);
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long readStart = reader.BaseStream.Position;

			this.m_uid = MessageSerializer.Read_UInt16(reader);
            this.m_friendID = MessageSerializer.Read_UInt64(reader);
            this.m_time = MessageSerializer.Read_UInt32(reader);
            this.m_impression = MessageSerializer.Read_String(reader);
            

			return (int)(reader.BaseStream.Position - readStart);
		}

	}
}
