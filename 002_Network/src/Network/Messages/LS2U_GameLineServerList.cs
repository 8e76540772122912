/*
 * Defines messages that carry a list of game server entries and the empty request for that list.
 * GameServerInfo writes and reads five fields in one fixed order. The list message only
 * deserializes, leaving the list reading to MessageSerializer.ReadList_GameServerInfo, while the
 * request message only serializes. Each method returns its byte count by measuring the stream
 * position before and after.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
	public class GameServerInfo : SerializeAble
	{
		public short m_lineid;
		public string m_name = string.Empty;
		public string m_ip = string.Empty;
		public short m_port; 
		public sbyte m_state;
	
		public GameServerInfo() : base() { }
	
		/// <summary>
		/// The bytes carry no field tags, so this write order must match Deserialize exactly or
		/// every later field will be misread.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long startPos = writer.BaseStream.Position;
			MessageSerializer.Write_Int16(writer, m_lineid);
			MessageSerializer.Write_String(writer, m_name);
			MessageSerializer.Write_String(writer, m_ip);
			MessageSerializer.Write_Int16(writer, m_port);
			MessageSerializer.Write_SByte(writer, m_state);
			// The count is measured from the stream rather than summed, because string lengths
			// depend on how Write_String encodes them.
			return (int)(writer.BaseStream.Position - startPos);
		}
	
		public override int Deserialize(BinaryReader reader)
		{
			long startPos = reader.BaseStream.Position;
			m_lineid = MessageSerializer.Read_Int16(reader);
			m_name = MessageSerializer.Read_String(reader);
			m_ip = MessageSerializer.Read_String(reader);
			m_port = MessageSerializer.Read_Int16(reader);
			m_state = MessageSerializer.Read_SByte(reader);
			return (int)(reader.BaseStream.Position - startPos);
		}
	}
	
	public class LS2U_GameLineServerList : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_LS2U_GameLineServerList;
		public List<GameServerInfo> m_gameServers;
	
		public LS2U_GameLineServerList(){}
	
		/// <summary>
		/// Constructs and fills an instance in one step and returns it as BaseMessage.
		/// </summary>
		public static BaseMessage Create(BinaryReader s)
		{
			LS2U_GameLineServerList obj = new LS2U_GameLineServerList();
			obj.Deserialize(s);
			return obj;
		}
	
		public override MessageType GetId()
		{
			return MessageType.MSG_LS2U_GameLineServerList;
		}
	
		public override int Deserialize(BinaryReader reader)
		{
			long startPos = reader.BaseStream.Position;
			// m_gameServers has no initializer, so it stays null until this runs.
			m_gameServers = MessageSerializer.ReadList_GameServerInfo(reader);
			return (int)(reader.BaseStream.Position - startPos);
		}
	}
	
	public class U2LS_RequestGSLine : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2LS_RequestGSLine;
	
		public U2LS_RequestGSLine(){}
	
		public override MessageType GetId()
		{
			return MessageType.MSG_U2LS_RequestGSLine;
		}
	
		public override int Serialize(BinaryWriter writer)
		{
			long startPos = writer.BaseStream.Position;
			// Nothing is written between the two position reads, so this always returns 0.
			return (int)(writer.BaseStream.Position - startPos);
		}
	}
}
