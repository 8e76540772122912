/*
 * Defines the ranking entry layout used by GS2U_SendRank. RankInfo writes and reads a byte, an
 * sbyte, a ulong role id, a name string, an int and three longs, then a nested TitleData made of
 * five uints. The nested record goes through MessageSerializer's TitleData helpers rather than
 * direct calls on TitleData, so its layout depends on what those helpers do.
 */
using System.IO;
using System.Net.Sockets;
using UnityEngine;
namespace Network.Messages
{
	/// <summary>
	/// Five uints in a fixed order: three titles, a color and a background; Serialize and
	/// Deserialize mirror each other.
	/// </summary>
	public class TitleData : SerializeAble
	{
		
		public uint m_title1;
		public uint m_title2;
		public uint m_title3;
		public uint m_color;
		public uint m_background;


		public override int Serialize(BinaryWriter writer)
		{
			long oldPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_title1);
			MessageSerializer.Write_UInt32(writer, m_title2);
			MessageSerializer.Write_UInt32(writer, m_title3);
			MessageSerializer.Write_UInt32(writer, m_color);
			MessageSerializer.Write_UInt32(writer, m_background);

			return (int)(writer.BaseStream.Position - oldPosition);
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_title1 = MessageSerializer.Read_UInt32(reader);
			m_title2 = MessageSerializer.Read_UInt32(reader);
			m_title3 = MessageSerializer.Read_UInt32(reader);
			m_color = MessageSerializer.Read_UInt32(reader);
			m_background = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
	public class RankInfo : SerializeAble
	{
		public byte m_rankSort ; //等级
		/// <summary>
		/// Signed, so it carries values from -128 to 127, while m_rankSort ranges from 0 to 255.
		/// </summary>
		public sbyte m_rankSortC ; //升降情况
		public ulong m_roleID ;
		public string m_name = string.Empty;
		public int m_wingLevel ;
		public long m_rankValue1 ;
		public long m_rankValue2 ;
		public long m_rankValue3 ;
		/// <summary>
		/// Stays null until Deserialize assigns it; Serialize passes whatever the field holds to
		/// Write_TitleData.
		/// </summary>
		public TitleData m_title ;


		public override int Serialize(BinaryWriter writer)
		{
			long oldPosition = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_rankSort);
			MessageSerializer.Write_SByte(writer, m_rankSortC);
			MessageSerializer.Write_UInt64(writer, m_roleID);
			MessageSerializer.Write_String(writer, m_name);
			MessageSerializer.Write_Int32(writer, m_wingLevel);
			MessageSerializer.Write_Int64(writer, m_rankValue1);
			MessageSerializer.Write_Int64(writer, m_rankValue2);
			MessageSerializer.Write_Int64(writer, m_rankValue3);
			MessageSerializer.Write_TitleData(writer, m_title);

			return (int)(writer.BaseStream.Position - oldPosition);
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_rankSort = MessageSerializer.Read_Byte(reader);
			m_rankSortC = MessageSerializer.Read_SByte(reader);
			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_name = MessageSerializer.Read_String(reader);
			m_wingLevel = MessageSerializer.Read_Int32(reader);
			m_rankValue1 = MessageSerializer.Read_Int64(reader);
			m_rankValue2 = MessageSerializer.Read_Int64(reader);
			m_rankValue3 = MessageSerializer.Read_Int64(reader);
			// Read last, so a length error in m_name shifts every later field, including this
			// nested record.
			m_title = MessageSerializer.Read_TitleData(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
}
