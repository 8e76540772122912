/*
 * Covers a request and reply about recharge gift IDs. The request has no fields, and its Serialize
 * writes nothing, so only its message ID tells it apart. The reply's Deserialize reads a UInt32
 * list and then a RechargeDoubleConf list through MessageSerializer's list helpers.
 * RechargeDoubleConf writes and reads a UInt32 followed by a Single.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
	#region ClassDefine

	public class U2GS_RequestRechargeHasGiftIDList : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestRechargeHasGiftIDList;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestRechargeHasGiftIDList;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			// Nothing is written between the two position reads, so this always returns 0 as the
			// body length.
			long startPosition = writer.BaseStream.Position;

			return (int)(writer.BaseStream.Position - startPosition);
		}
	}


	public class RechargeDoubleConf : SerializeAble
	{
		//成员变量定义	
		public uint	m_id;
		public float	m_payMoney;
		
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;
			// m_id comes before m_payMoney in both Serialize and Deserialize. The two methods must
			// keep the same order.
			MessageSerializer.Write_UInt32(writer, m_id);
			MessageSerializer.Write_Single(writer, m_payMoney);
			return (int)(writer.BaseStream.Position - startPosition);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			m_id = MessageSerializer.Read_UInt32(reader);
			m_payMoney = MessageSerializer.Read_Single(reader);
			return (int)(reader.BaseStream.Position - startPosition);
		}
	}


	public class GS2U_RequestRechargeHasGiftIDListAck : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_RequestRechargeHasGiftIDListAck;

		//成员变量定义	
		public List<uint>		m_takenIDList;
		public List<RechargeDoubleConf>		m_confIDList;

		public GS2U_RequestRechargeHasGiftIDListAck () {}

		public static BaseMessage Create(BinaryReader s)
		{	
			GS2U_RequestRechargeHasGiftIDListAck Obj = new GS2U_RequestRechargeHasGiftIDListAck();
			Obj.Deserialize(s);
			return Obj;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_RequestRechargeHasGiftIDListAck;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
 
			// m_takenIDList is read before m_confIDList, so the sender must put the UInt32 list
			// first. If the order were swapped, the bytes of one list would be decoded as the
			// other.
			m_takenIDList = MessageSerializer.ReadList_UInt32 (reader);
			m_confIDList = MessageSerializer.ReadList_RechargeDoubleConf (reader);

			return (int)(reader.BaseStream.Position - startPosition);
		}
	}
	#endregion
}
