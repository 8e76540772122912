/*
 * Decodes the server's tower lottery state. GS2U_LotteryForTowerInfo reads a short pool id and
 * four uint values for the end time and draw prices, then two lists. The first list holds
 * lotteryForToweItem entries describing prizes; the second holds lotteryForTowerNotice entries
 * pairing a role name with an item and a count. Both entry classes read and write their fields in
 * one fixed order. Any change to a field's order or width in one class must also be made on the
 * sending side.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using UnityEngine;
namespace Network.Messages
{
	/// <summary>
	/// Serialized as a name string followed by two uints; GS2U_LotteryForTowerRandonAward reuses
	/// this same class.
	/// </summary>
	public class lotteryForTowerNotice : SerializeAble
	{
		public string m_roleName = string.Empty;
		public uint m_itemID;
		public uint m_itemNumber;


		public override int Serialize(BinaryWriter writer)
		{
			long oldPosition = writer.BaseStream.Position;
			MessageSerializer.Write_String(writer, m_roleName);
			MessageSerializer.Write_UInt32(writer, m_itemID);
			MessageSerializer.Write_UInt32(writer, m_itemNumber);

			return (int)(writer.BaseStream.Position - oldPosition);
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_roleName = MessageSerializer.Read_String(reader);
			m_itemID = MessageSerializer.Read_UInt32(reader);
			m_itemNumber = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
	/// <summary>
	/// The wire layout is five uints and then a short. m_isWin is the only field read as Int16, so
	/// changing its type shifts every field that follows it in the stream.
	/// </summary>
	public class lotteryForToweItem : SerializeAble
	{
		public uint m_pool_id ;
		public uint m_cfg_id ;
		public uint m_itemID ;
		public uint m_itemNumber ;
		public uint m_isBind ;
		public short m_isWin ;


		public override int Serialize(BinaryWriter writer)
		{
			long oldPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_pool_id);
			MessageSerializer.Write_UInt32(writer, m_cfg_id);
			MessageSerializer.Write_UInt32(writer, m_itemID);
			MessageSerializer.Write_UInt32(writer, m_itemNumber);
			MessageSerializer.Write_UInt32(writer, m_isBind);
			MessageSerializer.Write_Int16(writer, m_isWin);

			return (int)(writer.BaseStream.Position - oldPosition);
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_pool_id = MessageSerializer.Read_UInt32(reader);
			m_cfg_id = MessageSerializer.Read_UInt32(reader);
			m_itemID = MessageSerializer.Read_UInt32(reader);
			m_itemNumber = MessageSerializer.Read_UInt32(reader);
			m_isBind = MessageSerializer.Read_UInt32(reader);
			m_isWin = MessageSerializer.Read_Int16(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
	public class GS2U_LotteryForTowerInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_LotteryForTowerInfo;
		public short m_current_cfg_id ; //当前奖池类型
		public uint m_endTime ; //结束时间
		public uint m_oneTimeCost ; //1次钻石价格
		public uint m_tenTimeCost ; //10次钻石价格
		public uint m_fiftyTimeCost ; //50次钻石价格
		public List<lotteryForToweItem> m_itemList = null; //array : (class:lotteryForToweItem)
		public List<lotteryForTowerNotice> m_noticeList = null; //array : (class:lotteryForTowerNotice)

		public GS2U_LotteryForTowerInfo()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_LotteryForTowerInfo o = new GS2U_LotteryForTowerInfo();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_LotteryForTowerInfo;
		}

		/// <summary>
		/// The two lists are read back to back, so a wrong element size in either entry class
		/// misaligns everything after it, including the notice list.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_current_cfg_id = MessageSerializer.Read_Int16(reader);
			m_endTime = MessageSerializer.Read_UInt32(reader);
			m_oneTimeCost = MessageSerializer.Read_UInt32(reader);
			m_tenTimeCost = MessageSerializer.Read_UInt32(reader);
			m_fiftyTimeCost = MessageSerializer.Read_UInt32(reader);
			m_itemList = MessageSerializer.ReadList_lotteryForToweItem(reader);
			m_noticeList = MessageSerializer.ReadList_lotteryForTowerNotice(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
}
