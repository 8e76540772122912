/*
 * Holds profile data: a praise count, four text fields, a list of tag strings and a list of
 * ImpressionInfo records. Serialize and Deserialize process them in the same order: the fixed
 * value first, the strings next and the two lists last.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: PlayerPersonalityInfo
	/// </summary>
	public class PlayerPersonalityInfo:SerializeAble
	{
        public UInt32 m_praiseNum = 0;
        public string m_birthday = string.Empty;
        public string m_location = string.Empty;
        public string m_starSign = string.Empty;
        public string m_sign = string.Empty;
        /// <summary>
        /// Both lists start as null, and Deserialize replaces them with whatever the list readers
        /// return.
        /// </summary>
        public List<string> m_tags = null;
        public List<ImpressionInfo> m_impressions = null;

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long writeStart = writer.BaseStream.Position;

			MessageSerializer.Write_UInt32(writer, this.m_praiseNum);
            MessageSerializer.Write_String(writer, this.m_birthday);
            MessageSerializer.Write_String(writer, this.m_location);
            MessageSerializer.Write_String(writer, this.m_starSign);
            MessageSerializer.Write_String(writer, this.m_sign);
            // The tag list is written before the impression list. The reader expects the same
            // sequence, so the two calls cannot be swapped on one side only.
            MessageSerializer.WriteList_String(writer, this.m_tags);
            MessageSerializer.WriteList_ImpressionInfo(writer, this.m_impressions);


			return (int)(writer.BaseStream.Position - writeStart);
		}

		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long readStart = reader.BaseStream.Position;

            this.m_praiseNum = MessageSerializer.Read_UInt32(reader);
            this.m_birthday = MessageSerializer.Read_String(reader);
            this.m_location = MessageSerializer.Read_String(reader);
            this.m_starSign = MessageSerializer.Read_String(reader);
            this.m_sign = MessageSerializer.Read_String(reader);
            this.m_tags = MessageSerializer.ReadList_String(reader);
            this.m_impressions = MessageSerializer.ReadList_ImpressionInfo(reader);
            
			return (int)(reader.BaseStream.Position - readStart);
		}

	}
}
