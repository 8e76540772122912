/*
 * Bag and recycle messages built the same way as the other message classes: each copies its public
 * fields to or from a stream through MessageSerializer helpers, in a fixed order. Every Serialize
 * and Deserialize returns how far the stream moved. GS2U types are filled by Create through
 * Deserialize, and U2GS_UseItem is only written. OpenNewBagSlot implements both directions with
 * one shared layout.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Record pairing a slot byte with a full EquipItemInfo; the slot is written first and must be
	/// read first.
	/// </summary>
	public class RecycleEquip : SerializeAble
	{
		public byte m_slot;

		public EquipItemInfo m_equip;

		public RecycleEquip()
		{
		}

		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, this.m_slot);
			MessageSerializer.Write_EquipItemInfo(writer, this.m_equip);
			return (int)(writer.BaseStream.Position - position);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_slot = MessageSerializer.Read_Byte(reader);
			this.m_equip = MessageSerializer.Read_EquipItemInfo(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	public class GS2U_InitRecycle : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_InitRecycle;

		public List<RecycleItem> m_items;

		public List<RecycleEquip> m_equips;

		public GS2U_InitRecycle()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_InitRecycle gS2UInitRecycle = new GS2U_InitRecycle();
			gS2UInitRecycle.Deserialize(s);
			return gS2UInitRecycle;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_InitRecycle;
		}

		/// <summary>
		/// The items list is read before the equips list; the second list starts wherever the first
		/// one ends.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_items = MessageSerializer.ReadList_RecycleItem(reader);
			this.m_equips = MessageSerializer.ReadList_RecycleEquip(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Two-byte record, a maximum then a used count, both limited to 0–255 by their byte type.
	/// </summary>
	public class BagSlot : SerializeAble
	{
		public byte m_max;

		public byte m_used;

		public BagSlot()
		{
		}

		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, this.m_max);
			MessageSerializer.Write_Byte(writer, this.m_used);
			return (int)(writer.BaseStream.Position - position);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_max = MessageSerializer.Read_Byte(reader);
			this.m_used = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	public class GS2U_InitSlot : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_InitSlot;

		public List<BagSlot> m_slots;

		public GS2U_InitSlot()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_InitSlot gS2UInitSlot = new GS2U_InitSlot();
			gS2UInitSlot.Deserialize(s);
			return gS2UInitSlot;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_InitSlot;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_slots = MessageSerializer.ReadList_BagSlot(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Outgoing request carrying an item UID and a ushort use count, which is limited to 65535.
	/// </summary>
	public class U2GS_UseItem : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_UseItem;

		public ulong m_itemUID;

		public ushort m_useNum;

		public U2GS_UseItem()
		{
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_UseItem;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, this.m_itemUID);
			MessageSerializer.Write_UInt16(writer, this.m_useNum);
			return (int)(writer.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Message with both Create/Deserialize and Serialize, so it can be written and read with the
	/// same two-byte layout.
	/// </summary>
	public class OpenNewBagSlot : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_OpenNewBagSlot;

		public byte m_bagType;

		public byte m_openNum;

		public OpenNewBagSlot()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			OpenNewBagSlot openNewBagSlot = new OpenNewBagSlot();
			openNewBagSlot.Deserialize(s);
			return openNewBagSlot;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_OpenNewBagSlot;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, this.m_bagType);
			MessageSerializer.Write_Byte(writer, this.m_openNum);
			return (int)(writer.BaseStream.Position - position);
		}

		/// <summary>
		/// Must read the bag type before the open count, mirroring Serialize; both are bytes, so a
		/// swap would not change the length but would swap their values.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_bagType = MessageSerializer.Read_Byte(reader);
			this.m_openNum = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}
}
