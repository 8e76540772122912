/*
 * Defines the store messages used by the guild exchange shop. The client asks a store for its
 * goods list, or buys by item id and count either through an NPC or at the guild shop. The server
 * replies with the store type and item list, or with a single item's remaining quota. Each
 * LookInfoItem is a fixed sequence of seven fields read and written in the same order, and every
 * method reports the bytes it consumed from the stream position before and after.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	#region (NpcStoreManager/MSG_U2GS_LookInfoItemListAtNpcStore 帮派兑换商店使用这个消息) 获得商店出售的物品列表

	/// <summary>
	/// One goods entry with mixed widths: itemid (16-bit), sortid (32-bit), type (byte), value
	/// (32-bit), quality (byte), useLevel (16-bit), then a signed quota.
	/// </summary>
	public class LookInfoItem : SerializeAble
	{
		public ushort m_itemid								; // 商品ID
		public uint m_sortid								; // 商品排序ID
		public byte m_type									; // 购买条件类型， MsgNpcStoreLookInfo::eStoreType
		public uint m_value									; // 交换价格（金钱和绑金的计量单位是银元）
		public byte m_quality								; // 卡牌质量，0表示非卡牌
		public ushort m_useLevel							; // 装备的使用等级，0表示非装备
		/// <summary>
		/// The signed type is needed for the unlimited marker, so this field goes through
		/// Write_Int32 and Read_Int32 rather than the unsigned helpers used for the other fields.
		/// </summary>
		public int m_quotaNumber							; // >=0 表示限量售卖物品额度，-1为无限

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_itemid);
			MessageSerializer.Write_UInt32(writer, m_sortid);
			MessageSerializer.Write_Byte(writer, m_type);
			MessageSerializer.Write_UInt32(writer, m_value);
			MessageSerializer.Write_Byte(writer, m_quality);
			MessageSerializer.Write_UInt16(writer, m_useLevel);
			MessageSerializer.Write_Int32(writer, m_quotaNumber);
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
		/// <summary>
		/// Reads back the seven fields in Serialize's order; the returned count tells a caller how
		/// far one entry moved the stream.
		/// </summary>
		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long fieldBegin = reader.BaseStream.Position;
			this.m_itemid = MessageSerializer.Read_UInt16 ( reader );
			this.m_sortid = MessageSerializer.Read_UInt32 ( reader );
			this.m_type = MessageSerializer.Read_Byte ( reader );
			this.m_value = MessageSerializer.Read_UInt32 ( reader );
			this.m_quality = MessageSerializer.Read_Byte ( reader );
			this.m_useLevel = MessageSerializer.Read_UInt16 ( reader );
			this.m_quotaNumber = MessageSerializer.Read_Int32 ( reader );
			return (int)(reader.BaseStream.Position - fieldBegin);
		}
	}

	public class U2GS_LookInfoItemListAtNpcStore : BaseMessage
	{
		public U2GS_LookInfoItemListAtNpcStore() {}

		public const MessageType ID = MessageType.MSG_U2GS_LookInfoItemListAtNpcStore;

		public ulong m_npccode								; // NPC代码，0表示服务器自动查找NPC

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_LookInfoItemListAtNpcStore;
		}
		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			// The NPC code is the only field, so the request body is a single 64-bit value.
			MessageSerializer.Write_UInt64(writer, m_npccode);
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
	}

	public class GS2U_LookInfoItemListAtNpcStore : BaseMessage
	{
		/// <summary>
		/// Builds and fills a reply from the reader; the caller receives it typed as BaseMessage
		/// and must cast it to reach the store type and list.
		/// </summary>
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_LookInfoItemListAtNpcStore baseMessage = new GS2U_LookInfoItemListAtNpcStore();
			baseMessage.Deserialize(s);
			return baseMessage;
		}

		public GS2U_LookInfoItemListAtNpcStore() {}

		public const Network.MessageType ID = Network.MessageType.MSG_GS2U_LookInfoItemListAtNpcStore;
		public ushort m_storeType							; // 1.NPC外部交易（外部交易金）2.帮派交易（绑金）3.讨伐（战功）4.荣耀（勋章）5 材料
		public List<LookInfoItem> m_item_list				; // 为0时表示服务器现在没有这种物品出售，客户端要以此条消息为准

		public override Network.MessageType GetId()
		{
			return Network.MessageType.MSG_GS2U_LookInfoItemListAtNpcStore;
		}
		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long fieldBegin = reader.BaseStream.Position;
			// The store type is read before the list; a reader that skipped it would parse the
			// type bytes as the start of the list.
			this.m_storeType = MessageSerializer.Read_UInt16 ( reader );
			this.m_item_list = MessageSerializer.ReadList_LookInfoItem(reader);
			return (int)(reader.BaseStream.Position - fieldBegin);
		}
	}

	public class U2GS_BuyItemAtNpcStoreRequest : BaseMessage
	{
		public U2GS_BuyItemAtNpcStoreRequest() {}

		public const MessageType ID = MessageType.MSG_U2GS_BuyItemAtNpcStoreRequest;

		public ulong m_npccode								; // NPC代码，0表示服务器自动查找NPC
		public ushort m_itemid								; // 商品ID
		public ushort m_number								; // 购买数量

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_BuyItemAtNpcStoreRequest;
		}
		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			// The order is npccode, then itemid, then number; the guild-shop request below drops
			// npccode and sends only itemid and number.
			MessageSerializer.Write_UInt64(writer, m_npccode);
			MessageSerializer.Write_UInt16(writer, m_itemid);
			MessageSerializer.Write_UInt16(writer, m_number);
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
	}

	/// <summary>
	/// Same payload as the NPC purchase, without the NPC code.
	/// </summary>
	public class U2GS_BuyItemAtGuildShopRequest : BaseMessage
	{
		public U2GS_BuyItemAtGuildShopRequest() {}

		public const MessageType ID = MessageType.MSG_U2GS_BuyItemAtGuildShopRequest;

		public ushort m_itemid								; // 商品ID
		public ushort m_number								; // 购买数量

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_BuyItemAtGuildShopRequest;
		}
		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			MessageSerializer.Write_UInt16(writer, m_itemid);
			MessageSerializer.Write_UInt16(writer, m_number);
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
	}

	/// <summary>
	/// Sent for a single item: the item id and then its signed quota, read in that order.
	/// </summary>
	public class GS2U_BuyItemQuotaNumber : BaseMessage
	{
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_BuyItemQuotaNumber baseMessage = new GS2U_BuyItemQuotaNumber();
			baseMessage.Deserialize(s);
			return baseMessage;
		}

		public GS2U_BuyItemQuotaNumber() {}

		public const Network.MessageType ID = Network.MessageType.MSG_GS2U_BuyItemQuotaNumber;
		public ushort m_itemid								; // 物品Id
		public int m_quotaNumber							; // 额度（限购） -1为无限 int

		public override Network.MessageType GetId()
		{
			return Network.MessageType.MSG_GS2U_BuyItemQuotaNumber;
		}
		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long fieldBegin = reader.BaseStream.Position;
			this.m_itemid = MessageSerializer.Read_UInt16 ( reader );
			this.m_quotaNumber = MessageSerializer.Read_Int32 ( reader );
			return (int)(reader.BaseStream.Position - fieldBegin);
		}
	}
	#endregion

}
