/*
 * Decodes the server's sign-in state as a nested structure. GS2U_SignIn reads a list of SignInInfo
 * records followed by a ulong m_time. Each SignInInfo reads a sign type byte, a list of SignItem
 * rewards and a state byte, and each SignItem reads two ushorts. Because a list sits between the
 * two bytes of SignInInfo, the state byte is found correctly only if every SignItem is read with
 * the same width it was written with.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using UnityEngine;
namespace Network.Messages
{
	/// <summary>
	/// The item id and count are both ushorts, so each ranges from 0 to 65535.
	/// </summary>
	public class SignItem : SerializeAble
	{
		public ushort m_itemID ;
		public ushort m_itemNumber ;


		public override int Serialize(BinaryWriter writer)
		{
			long oldPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_itemID);
			MessageSerializer.Write_UInt16(writer, m_itemNumber);

			return (int)(writer.BaseStream.Position - oldPosition);
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_itemID = MessageSerializer.Read_UInt16(reader);
			m_itemNumber = MessageSerializer.Read_UInt16(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
	public class SignInInfo : SerializeAble
	{
		public byte m_signType ; //签到类型
		public List<SignItem> m_itemList = null; //array : (class:SignItem)
		public byte m_signState ; //签到状态


		/// <summary>
		/// Writes the list between the two bytes, mirroring Deserialize; moving the list would
		/// break agreement with Deserialize unless both methods change together.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long oldPosition = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_signType);
			MessageSerializer.WriteList_SignItem(writer, m_itemList);
			MessageSerializer.Write_Byte(writer, m_signState);

			return (int)(writer.BaseStream.Position - oldPosition);
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_signType = MessageSerializer.Read_Byte(reader);
			m_itemList = MessageSerializer.ReadList_SignItem(reader);
			m_signState = MessageSerializer.Read_Byte(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
	public class GS2U_SignIn : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_SignIn;
		public List<SignInInfo> m_info_list = null; //array : (class:SignInInfo)
		public ulong m_time ;

		public GS2U_SignIn()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_SignIn o = new GS2U_SignIn();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_SignIn;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			// m_time is read only after the whole list, so its value depends on every nested item
			// being consumed exactly.
			m_info_list = MessageSerializer.ReadList_SignInInfo(reader);
			m_time = MessageSerializer.Read_UInt64(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
}
