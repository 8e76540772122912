/*
 * Defines messages that carry indexed variant values. VariantInfo pairs a ushort index with a uint
 * value, and SwitchVariantInfo pairs a uint bit index with a bool; each writes and reads its two
 * fields in the same order. GS2U_VariantInfo only reads a list of VariantInfo. Any_UpdateVariant
 * and Any_UpdateBitVariant both write and read their lists, so each uses one layout in either
 * direction.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using UnityEngine;
namespace Network.Messages
{
	/// <summary>
	/// The index ranges from 0 to 65535; the value is unsigned and ranges from 0 to 4294967295.
	/// </summary>
	public class VariantInfo : SerializeAble
	{
		public ushort m_index;
		public uint m_value;


		public override int Serialize(BinaryWriter writer)
		{
			long oldPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_index);
			MessageSerializer.Write_UInt32(writer, m_value);

			return (int)(writer.BaseStream.Position - oldPosition);
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_index = MessageSerializer.Read_UInt16(reader);
			m_value = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}

	/// <summary>
	/// Unlike VariantInfo, the index here is a uint and the value is a bool, so the two entry types
	/// are not interchangeable on the wire.
	/// </summary>
	public class SwitchVariantInfo : SerializeAble
	{
		public uint m_bitIndex;
		public bool m_bitValue;


		public override int Serialize(BinaryWriter writer)
		{
			long oldPosition = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_bitIndex);
			MessageSerializer.Write_Boolean(writer, m_bitValue);

			return (int)(writer.BaseStream.Position - oldPosition);
		}
		
		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_bitIndex = MessageSerializer.Read_UInt32(reader);
			m_bitValue = MessageSerializer.Read_Boolean(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}

	}

	/// <summary>
	/// Only Deserialize is defined here, so this class gets its data from incoming bytes through
	/// Create.
	/// </summary>
	public class GS2U_VariantInfo : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_VariantInfo;
		public List<VariantInfo> m_variantList = null; //array : (class:VariantInfo)

		public GS2U_VariantInfo()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_VariantInfo o = new GS2U_VariantInfo();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_VariantInfo;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_variantList = MessageSerializer.ReadList_VariantInfo(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}

	/// <summary>
	/// Uses the same VariantInfo elements as GS2U_VariantInfo; only the value returned by GetId
	/// differs between the two.
	/// </summary>
	public class Any_UpdateVariant : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_Any_UpdateVariant;
		public List<VariantInfo> m_updateVariantList = null; //array : (class:VariantInfo)

		public Any_UpdateVariant()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			Any_UpdateVariant o = new Any_UpdateVariant();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_Any_UpdateVariant;
		}

		/// <summary>
		/// Passes m_updateVariantList straight to the list writer. The list is still null after
		/// construction, and what happens with a null list is decided by that writer.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long oldPosition = writer.BaseStream.Position;
			MessageSerializer.WriteList_VariantInfo(writer, m_updateVariantList);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_updateVariantList = MessageSerializer.ReadList_VariantInfo(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}

	/// <summary>
	/// Same shape as Any_UpdateVariant, but its elements are SwitchVariantInfo bit entries.
	/// </summary>
	public class Any_UpdateBitVariant : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_Any_UpdateBitVariant;
		public List<SwitchVariantInfo> m_updateVariantList = null; //array : (class:SwitchVariantInfo)

		public Any_UpdateBitVariant()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			Any_UpdateBitVariant o = new Any_UpdateBitVariant();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_Any_UpdateBitVariant;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long oldPosition = writer.BaseStream.Position;
			MessageSerializer.WriteList_SwitchVariantInfo(writer, m_updateVariantList);

			return (int)(writer.BaseStream.Position - oldPosition);
		}

		/// <summary>
		/// Assigns the list reference, replacing any list the field held before.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_updateVariantList = MessageSerializer.ReadList_SwitchVariantInfo(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
}
