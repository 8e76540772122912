/*
 * Decodes another player's equipment as sent by the server. GS2U_SendPropList reads two ulong ids
 * and an sbyte career value, then two lists. The first holds PlayerEquip entries, each a uint id
 * plus a byte quality. The second holds PlayerEquipLevel entries of two bytes each. Each entry
 * class writes and reads the same field order.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using UnityEngine;
namespace Network.Messages
{
	/// <summary>
	/// The layout is a uint followed by one byte; because the widths differ, field order matters
	/// for alignment.
	/// </summary>
	public class PlayerEquip : SerializeAble
	{
		public uint m_equipID;
		public byte m_quality;


		public override int Serialize(BinaryWriter writer)
		{
			long oldPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_equipID);
			MessageSerializer.Write_Byte(writer, m_quality);

			return (int)(writer.BaseStream.Position - oldPosition);
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_equipID = MessageSerializer.Read_UInt32(reader);
			m_quality = MessageSerializer.Read_Byte(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
	/// <summary>
	/// Two single bytes, m_type then m_level; each ranges from 0 to 255.
	/// </summary>
	public class PlayerEquipLevel : SerializeAble
	{
		public byte m_type ;
		public byte m_level ;


		public override int Serialize(BinaryWriter writer)
		{
			long oldPosition = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_type);
			MessageSerializer.Write_Byte(writer, m_level);

			return (int)(writer.BaseStream.Position - oldPosition);
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_type = MessageSerializer.Read_Byte(reader);
			m_level = MessageSerializer.Read_Byte(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
	public class GS2U_SendPropList : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_SendPropList;
		public ulong m_roleID;
		public ulong m_playerCode;
		/// <summary>
		/// This field is signed, so it is read with Read_SByte and its values range from -128 to
		/// 127.
		/// </summary>
		public sbyte m_career;
		public List<PlayerEquip> m_equipIDList = null; //array : (class:PlayerEquip)
		public List<PlayerEquipLevel> m_equipLevelList = null; //array : (class:PlayerEquipLevel)

		public GS2U_SendPropList()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_SendPropList o = new GS2U_SendPropList();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_SendPropList;
		}

		/// <summary>
		/// The order is roleID, playerCode, career, equip list, level list; each read starts where
		/// the previous one stopped.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_roleID = MessageSerializer.Read_UInt64(reader);
			m_playerCode = MessageSerializer.Read_UInt64(reader);
			m_career = MessageSerializer.Read_SByte(reader);
			m_equipIDList = MessageSerializer.ReadList_PlayerEquip(reader);
			m_equipLevelList = MessageSerializer.ReadList_PlayerEquipLevel(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
}
