/*
 * Decodes a server-sent ranking list for an activity map. GS2U_ActivityMapRankData reads a type
 * byte, then hands the rest of the stream to the serializer's list reader, which yields
 * ActivityMapRankData entries. Each entry holds a name string followed by a uint value. The entry
 * class reads and writes those two fields in the same order, so its Serialize and Deserialize
 * mirror each other.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using UnityEngine;
namespace Network.Messages
{
	public class ActivityMapRankData : SerializeAble
	{
		public string m_name = string.Empty;
		public uint m_value;


		/// <summary>
		/// Returns the bytes written, measured from the stream position, so the writer's stream
		/// must support Position.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long oldPosition = writer.BaseStream.Position;
			MessageSerializer.Write_String(writer, m_name);
			MessageSerializer.Write_UInt32(writer, m_value);

			return (int)(writer.BaseStream.Position - oldPosition);
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_name = MessageSerializer.Read_String(reader);
			m_value = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
	public class GS2U_ActivityMapRankData : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_ActivityMapRankData;
		public byte m_type ; //类型
		public List<ActivityMapRankData> m_data = null; //array : (class:ActivityMapRankData)

		public GS2U_ActivityMapRankData()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_ActivityMapRankData o = new GS2U_ActivityMapRankData();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_ActivityMapRankData;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_type = MessageSerializer.Read_Byte(reader);
			m_data = MessageSerializer.ReadList_ActivityMapRankData(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
}
