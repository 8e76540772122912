/*
 * Groups a client request that sends a UInt64 role ID with a server message that delivers a list
 * of PlayerDailyCount records. Each record is three UInt32 values, written and read in the order
 * type, ID, value. The list message is created from a reader, and its Deserialize fills the whole
 * list in one call through ReadList_PlayerDailyCount.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
	#region ClassDefine
	public class U2GS_SelPlayerEnterGame : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_SelPlayerEnterGame;

		//成员变量定义	
		public ulong m_roleID;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_SelPlayerEnterGame;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;

			MessageSerializer.Write_UInt64(writer, m_roleID);
			return (int)(writer.BaseStream.Position - startPosition);
		}
	}


	public class PlayerDailyCount : Network.Messages.SerializeAble
	{
		//成员变量定义	
		public	uint		m_dailyType;
		public	uint		m_dailyID;
		public	uint		m_dailyValue;

		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;

			MessageSerializer.Write_UInt32(writer, m_dailyType);
			MessageSerializer.Write_UInt32(writer, m_dailyID);
			MessageSerializer.Write_UInt32(writer, m_dailyValue);
			// If Write_UInt32 writes four bytes, one record returns 12 (4 + 4 + 4).
			return (int)(writer.BaseStream.Position - startPosition);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;

			m_dailyType = MessageSerializer.Read_UInt32(reader);
			m_dailyID = MessageSerializer.Read_UInt32(reader);
			m_dailyValue = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}


	public class GS2U_SendPlayerDailyCountList : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_SendPlayerDailyCountList;

		//成员变量定义	
		public List<PlayerDailyCount>		m_playerDailyCountList;

		public GS2U_SendPlayerDailyCountList () {}

		public static BaseMessage Create(BinaryReader s)
		{	
			GS2U_SendPlayerDailyCountList Obj = new GS2U_SendPlayerDailyCountList();
			Obj.Deserialize(s);
			return Obj;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_SendPlayerDailyCountList;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
 
			// m_playerDailyCountList has no initializer and stays null until this call assigns
			// whatever the helper returns.
			m_playerDailyCountList = MessageSerializer.ReadList_PlayerDailyCount (reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
	#endregion
}
