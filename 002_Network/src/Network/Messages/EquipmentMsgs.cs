/*
 * Binary message types and small nested records that move their public fields to and from a stream
 * through MessageSerializer helpers, one field after another in a fixed order. Classes prefixed
 * U2GS only implement Serialize, so they are built and written by this side. Classes prefixed GS2U
 * implement Deserialize plus a static Create that builds an instance and fills it from a reader.
 * The SerializeAble records implement both directions so they can sit inside messages and lists.
 * Every Serialize and Deserialize returns how far the stream position moved, and each GetId
 * returns the same MessageType as its class's ID constant.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Two-field record, a byte key followed by a float value, read in bulk by
	/// ReadList_EquipEnhancedProp for GS2U_EquipEnhancedProp.
	/// </summary>
	public class EquipEnhancedProp : SerializeAble
	{
		public byte m_propKey;

		public float m_propValue;

		public EquipEnhancedProp()
		{
		}

		/// <summary>
		/// The result counts only bytes this call wrote, even when the writer already holds earlier
		/// data: starting at position 10 and ending at 15 returns 5.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, this.m_propKey);
			MessageSerializer.Write_Single(writer, this.m_propValue);
			return (int)(writer.BaseStream.Position - position);
		}

		/// <summary>
		/// Reads the key before the value, mirroring Serialize; swapping either side would make the
		/// float absorb the key byte and misalign everything after it.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_propKey = MessageSerializer.Read_Byte(reader);
			this.m_propValue = MessageSerializer.Read_Single(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Incoming message holding an equipment UID, a list of key/value records and a price, read in
	/// that order.
	/// </summary>
	public class GS2U_EquipEnhancedProp : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_EquipEnhancedProp;

		public ulong m_equipUID;

		public List<EquipEnhancedProp> m_enProps;

		public uint m_price;

		public GS2U_EquipEnhancedProp()
		{
		}

		/// <summary>
		/// The byte count from Deserialize is discarded here; the reader is simply left positioned
		/// just past this message's last field.
		/// </summary>
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_EquipEnhancedProp gS2UEquipEnhancedProp = new GS2U_EquipEnhancedProp();
			gS2UEquipEnhancedProp.Deserialize(s);
			return gS2UEquipEnhancedProp;
		}

		/// <summary>
		/// Returns the same value as the ID constant; the two must be changed together or lookups
		/// by constant and by instance will disagree.
		/// </summary>
		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_EquipEnhancedProp;
		}

		/// <summary>
		/// The price sits after a variable-length list, so its offset depends on how many records
		/// ReadList_EquipEnhancedProp consumes; a short or wrong list misplaces the price.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_equipUID = MessageSerializer.Read_UInt64(reader);
			this.m_enProps = MessageSerializer.ReadList_EquipEnhancedProp(reader);
			this.m_price = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Outgoing request carrying a type byte and an equipment UID; it has no Deserialize, so only
	/// Serialize defines its layout.
	/// </summary>
	public class U2GS_EquipEnhanced : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_EquipEnhanced;

		public byte m_type;

		public ulong m_equipUID;

		public U2GS_EquipEnhanced()
		{
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_EquipEnhanced;
		}

		/// <summary>
		/// The type byte goes first and the UID second; the receiver must read them in this order.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, this.m_type);
			MessageSerializer.Write_UInt64(writer, this.m_equipUID);
			return (int)(writer.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Outgoing request with three fields: a type byte, a ushort affix ID and an equipment UID.
	/// </summary>
	public class U2GS_EquipRecast : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_EquipRecast;

		public byte m_type;

		public ushort m_affiexID;

		public ulong m_equipUID;

		public U2GS_EquipRecast()
		{
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_EquipRecast;
		}

		/// <summary>
		/// Field order is byte, ushort, then ulong; changing the order or any width changes the
		/// bytes the receiver sees.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, this.m_type);
			MessageSerializer.Write_UInt16(writer, this.m_affiexID);
			MessageSerializer.Write_UInt64(writer, this.m_equipUID);
			return (int)(writer.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Incoming result with two ushort affix IDs, a ushort count, a float value and the equipment
	/// UID, read in that order.
	/// </summary>
	public class GS2U_EquipRecastProp : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_EquipRecastProp;

		public ushort m_affiexID;

		public ushort m_beforeAffiexID;

		public ushort m_recastCount;

		public float m_propValue;

		public ulong m_equipUID;

		public GS2U_EquipRecastProp()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_EquipRecastProp gS2UEquipRecastProp = new GS2U_EquipRecastProp();
			gS2UEquipRecastProp.Deserialize(s);
			return gS2UEquipRecastProp;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_EquipRecastProp;
		}

		/// <summary>
		/// The UID comes last here, after the float, so a change to any earlier field's width
		/// shifts where the UID is read from.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_affiexID = MessageSerializer.Read_UInt16(reader);
			this.m_beforeAffiexID = MessageSerializer.Read_UInt16(reader);
			this.m_recastCount = MessageSerializer.Read_UInt16(reader);
			this.m_propValue = MessageSerializer.Read_Single(reader);
			this.m_equipUID = MessageSerializer.Read_UInt64(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Pair of bytes, a type then a level; its layout matches EquipStarLevel, but the two are
	/// separate types with their own list helpers.
	/// </summary>
	public class EquipRefineLevel : SerializeAble
	{
		public byte m_type;

		public byte m_level;

		public EquipRefineLevel()
		{
		}

		/// <summary>
		/// Writes exactly two byte fields; with the stream at position 0 the returned count is the
		/// position reached after the second write.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, this.m_type);
			MessageSerializer.Write_Byte(writer, this.m_level);
			return (int)(writer.BaseStream.Position - position);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_type = MessageSerializer.Read_Byte(reader);
			this.m_level = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Same type-then-level byte layout as EquipRefineLevel, kept as its own class.
	/// </summary>
	public class EquipStarLevel : SerializeAble
	{
		public byte m_type;

		public byte m_level;

		public EquipStarLevel()
		{
		}

		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, this.m_type);
			MessageSerializer.Write_Byte(writer, this.m_level);
			return (int)(writer.BaseStream.Position - position);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_type = MessageSerializer.Read_Byte(reader);
			this.m_level = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Incoming message whose whole payload is one list of type/level records.
	/// </summary>
	public class GS2U_EquipRefineLevel : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_EquipRefineLevel;

		public List<EquipRefineLevel> m_equipRefines;

		public GS2U_EquipRefineLevel()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_EquipRefineLevel gS2UEquipRefineLevel = new GS2U_EquipRefineLevel();
			gS2UEquipRefineLevel.Deserialize(s);
			return gS2UEquipRefineLevel;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_EquipRefineLevel;
		}

		/// <summary>
		/// With a single field, the returned count equals whatever ReadList_EquipRefineLevel
		/// consumed.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_equipRefines = MessageSerializer.ReadList_EquipRefineLevel(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Outgoing request that carries only a single type byte.
	/// </summary>
	public class U2GS_EquipRefine : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_EquipRefine;

		public byte m_type;

		public U2GS_EquipRefine()
		{
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_EquipRefine;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, this.m_type);
			return (int)(writer.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Incoming result holding a ulong code followed by a type byte and a level byte.
	/// </summary>
	public class GS2U_EquipRefineResult : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_EquipRefineResult;

		public ulong m_code;

		public byte m_type;

		public byte m_level;

		public GS2U_EquipRefineResult()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_EquipRefineResult gS2UEquipRefineResult = new GS2U_EquipRefineResult();
			gS2UEquipRefineResult.Deserialize(s);
			return gS2UEquipRefineResult;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_EquipRefineResult;
		}

		/// <summary>
		/// The code is read first; reading the two bytes earlier would split the ulong and misread
		/// all three fields.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_code = MessageSerializer.Read_UInt64(reader);
			this.m_type = MessageSerializer.Read_Byte(reader);
			this.m_level = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Four-field record: three bytes (position, level, progress) followed by a ushort, used both
	/// alone and in lists.
	/// </summary>
	public class EquipUpStarInfo : SerializeAble
	{
		public byte m_pos;

		public byte m_level;

		public byte m_prog;

		public ushort m_bless;

		public EquipUpStarInfo()
		{
		}

		/// <summary>
		/// The ushort is written last, after the three bytes, and Deserialize reads the fields in
		/// the same order.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, this.m_pos);
			MessageSerializer.Write_Byte(writer, this.m_level);
			MessageSerializer.Write_Byte(writer, this.m_prog);
			MessageSerializer.Write_UInt16(writer, this.m_bless);
			return (int)(writer.BaseStream.Position - position);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_pos = MessageSerializer.Read_Byte(reader);
			this.m_level = MessageSerializer.Read_Byte(reader);
			this.m_prog = MessageSerializer.Read_Byte(reader);
			this.m_bless = MessageSerializer.Read_UInt16(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Incoming message whose payload is one list of EquipUpStarInfo records.
	/// </summary>
	public class GS2U_EquipUpStarInfoList : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_EquipUpStarInfoList;

		public List<EquipUpStarInfo> m_equipUpStars;

		public GS2U_EquipUpStarInfoList()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_EquipUpStarInfoList gS2UEquipUpStarInfoList = new GS2U_EquipUpStarInfoList();
			gS2UEquipUpStarInfoList.Deserialize(s);
			return gS2UEquipUpStarInfoList;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_EquipUpStarInfoList;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_equipUpStars = MessageSerializer.ReadList_EquipUpStarInfo(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Outgoing request with a position byte and a type byte, in that order.
	/// </summary>
	public class U2GS_EquipUpStar : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_EquipUpStar;

		public byte m_pos;

		public byte m_type;

		public U2GS_EquipUpStar()
		{
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_EquipUpStar;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, this.m_pos);
			MessageSerializer.Write_Byte(writer, this.m_type);
			return (int)(writer.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Incoming result that starts with a whole EquipUpStarInfo record and then adds six further
	/// fields.
	/// </summary>
	public class GS2U_EquipUpStarRes : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_EquipUpStarRes;

		public EquipUpStarInfo m_equipUpStarInfo;

		public byte m_type;

		public ushort m_index;

		public ushort m_itemID;

		public ushort m_itemNum;

		public uint m_coin;

		public byte m_res;

		public GS2U_EquipUpStarRes()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_EquipUpStarRes gS2UEquipUpStarRes = new GS2U_EquipUpStarRes();
			gS2UEquipUpStarRes.Deserialize(s);
			return gS2UEquipUpStarRes;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_EquipUpStarRes;
		}

		/// <summary>
		/// The nested record is read first through Read_EquipUpStarInfo; the type, index, item ID,
		/// item count, coin and result fields follow it, so their offsets depend on that record's
		/// layout.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_equipUpStarInfo = MessageSerializer.Read_EquipUpStarInfo(reader);
			this.m_type = MessageSerializer.Read_Byte(reader);
			this.m_index = MessageSerializer.Read_UInt16(reader);
			this.m_itemID = MessageSerializer.Read_UInt16(reader);
			this.m_itemNum = MessageSerializer.Read_UInt16(reader);
			this.m_coin = MessageSerializer.Read_UInt32(reader);
			this.m_res = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Outgoing request with no payload fields.
	/// </summary>
	public class U2GS_HonorLevel : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_HonorLevel;

		public U2GS_HonorLevel()
		{
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_HonorLevel;
		}

		/// <summary>
		/// Nothing is written, so the position does not move and the method returns 0.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Record pairing a gem UID with a slot byte, sent in lists by U2GS_GemEmbedOn and received
	/// alone or in lists by GS2U messages.
	/// </summary>
	public class GemEmbedInfo : SerializeAble
	{
		public ulong m_gemUID;

		public byte m_slot;

		public GemEmbedInfo()
		{
		}

		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, this.m_gemUID);
			MessageSerializer.Write_Byte(writer, this.m_slot);
			return (int)(writer.BaseStream.Position - position);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_gemUID = MessageSerializer.Read_UInt64(reader);
			this.m_slot = MessageSerializer.Read_Byte(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Outgoing request whose payload is only a list of gem UIDs written through WriteList_UInt64.
	/// </summary>
	public class U2GS_GemEmbedOff : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_GemEmbedOff;

		public List<ulong> m_gemUIDs;

		public U2GS_GemEmbedOff()
		{
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_GemEmbedOff;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			MessageSerializer.WriteList_UInt64(writer, this.m_gemUIDs);
			return (int)(writer.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Outgoing request whose payload is only a list of GemEmbedInfo records.
	/// </summary>
	public class U2GS_GemEmbedOn : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_GemEmbedOn;

		public List<GemEmbedInfo> m_gemEmbedInfoList;

		public U2GS_GemEmbedOn()
		{
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_GemEmbedOn;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			MessageSerializer.WriteList_GemEmbedInfo(writer, this.m_gemEmbedInfoList);
			return (int)(writer.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Incoming message carrying a single GemEmbedInfo, read through Read_GemEmbedInfo rather than
	/// by calling the record's own Deserialize here.
	/// </summary>
	public class GS2U_GemEmbedAdd : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_GemEmbedAdd;

		public GemEmbedInfo m_gemEmbedInfo;

		public GS2U_GemEmbedAdd()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GemEmbedAdd gS2UGemEmbedAdd = new GS2U_GemEmbedAdd();
			gS2UGemEmbedAdd.Deserialize(s);
			return gS2UGemEmbedAdd;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_GemEmbedAdd;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_gemEmbedInfo = MessageSerializer.Read_GemEmbedInfo(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Incoming message whose payload is a list of gem UIDs, using the same list helper family as
	/// U2GS_GemEmbedOff.
	/// </summary>
	public class GS2U_GemEmbedDelete : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_GemEmbedDelete;

		public List<ulong> m_gemUIDs;

		public GS2U_GemEmbedDelete()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GemEmbedDelete gS2UGemEmbedDelete = new GS2U_GemEmbedDelete();
			gS2UGemEmbedDelete.Deserialize(s);
			return gS2UGemEmbedDelete;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_GemEmbedDelete;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_gemUIDs = MessageSerializer.ReadList_UInt64(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Incoming message whose payload is a list of GemEmbedInfo records.
	/// </summary>
	public class GS2U_GemEmbedInit : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_GemEmbedInit;

		public List<GemEmbedInfo> m_gemEmbedInfos;

		public GS2U_GemEmbedInit()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GemEmbedInit gS2UGemEmbedInit = new GS2U_GemEmbedInit();
			gS2UGemEmbedInit.Deserialize(s);
			return gS2UGemEmbedInit;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_GemEmbedInit;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_gemEmbedInfos = MessageSerializer.ReadList_GemEmbedInfo(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Outgoing request with two uint fields, an ID and a count, followed by a flag byte.
	/// </summary>
	public class U2GS_GemEmbedMake : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_GemEmbedMake;

		public uint m_id;

		public uint m_count;

		public byte m_flag;

		public U2GS_GemEmbedMake()
		{
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_GemEmbedMake;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, this.m_id);
			MessageSerializer.Write_UInt32(writer, this.m_count);
			MessageSerializer.Write_Byte(writer, this.m_flag);
			return (int)(writer.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Incoming result whose only field is a gem UID.
	/// </summary>
	public class GS2U_GemEmbedMakeResult : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_GemEmbedMakeResult;

		public ulong m_gemUID;

		public GS2U_GemEmbedMakeResult()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GemEmbedMakeResult gS2UGemEmbedMakeResult = new GS2U_GemEmbedMakeResult();
			gS2UGemEmbedMakeResult.Deserialize(s);
			return gS2UGemEmbedMakeResult;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_GemEmbedMakeResult;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_gemUID = MessageSerializer.Read_UInt64(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Outgoing request whose payload is a list of equipment UIDs.
	/// </summary>
	public class U2GS_SharedEquip : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_SharedEquip;

		public List<ulong> m_equipUIDs;

		public U2GS_SharedEquip()
		{
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_SharedEquip;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			MessageSerializer.WriteList_UInt64(writer, this.m_equipUIDs);
			return (int)(writer.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Outgoing query carrying a role ID and an equipment UID, both ulong.
	/// </summary>
	public class U2GS_QueryEquipByUID : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_QueryEquipByUID;

		public ulong m_roleID;

		public ulong m_equipUID;

		public U2GS_QueryEquipByUID()
		{
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_QueryEquipByUID;
		}

		/// <summary>
		/// Writes the role ID before the equipment UID; both are the same width, so swapping them
		/// would not change the length but would swap their meaning on the receiving side.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, this.m_roleID);
			MessageSerializer.Write_UInt64(writer, this.m_equipUID);
			return (int)(writer.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Incoming result holding one EquipItemInfo, whose layout is fixed by Read_EquipItemInfo.
	/// </summary>
	public class GS2U_QueryEquipResult : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_QueryEquipResult;

		public EquipItemInfo m_equipInfo;

		public GS2U_QueryEquipResult()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_QueryEquipResult gS2UQueryEquipResult = new GS2U_QueryEquipResult();
			gS2UQueryEquipResult.Deserialize(s);
			return gS2UQueryEquipResult;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_QueryEquipResult;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_equipInfo = MessageSerializer.Read_EquipItemInfo(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Incoming result holding one NormalItemInfo, whose layout is fixed by Read_NormalItemInfo.
	/// </summary>
	public class GS2U_QueryItemResult : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_QueryItemResult;

		public NormalItemInfo m_itemInfo;

		public GS2U_QueryItemResult()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_QueryItemResult gS2UQueryItemResult = new GS2U_QueryItemResult();
			gS2UQueryItemResult.Deserialize(s);
			return gS2UQueryItemResult;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_QueryItemResult;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_itemInfo = MessageSerializer.Read_NormalItemInfo(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Outgoing request whose payload is a list of equipment UIDs.
	/// </summary>
	public class U2GS_EquipResolve : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_EquipResolve;

		public List<ulong> m_equipUIDs;

		public U2GS_EquipResolve()
		{
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_EquipResolve;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			MessageSerializer.WriteList_UInt64(writer, this.m_equipUIDs);
			return (int)(writer.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Outgoing request carrying a uint ID and a ushort item count.
	/// </summary>
	public class U2GS_ResourceExchange : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_ResourceExchange;

		public uint m_id;

		public ushort m_itemCount;

		public U2GS_ResourceExchange()
		{
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_ResourceExchange;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, this.m_id);
			MessageSerializer.Write_UInt16(writer, this.m_itemCount);
			return (int)(writer.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Incoming result with the same uint-then-ushort layout as U2GS_ResourceExchange.
	/// </summary>
	public class GS2U_ExchangeResult : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_ExchangeResult;

		public uint m_id;

		public ushort m_itemCount;

		public GS2U_ExchangeResult()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_ExchangeResult gS2UExchangeResult = new GS2U_ExchangeResult();
			gS2UExchangeResult.Deserialize(s);
			return gS2UExchangeResult;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_ExchangeResult;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_id = MessageSerializer.Read_UInt32(reader);
			this.m_itemCount = MessageSerializer.Read_UInt16(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Record with a signed Int32 item field followed by a ushort number; the item is signed here,
	/// while most IDs in these messages are unsigned.
	/// </summary>
	public class PayItemOfExchange : SerializeAble
	{
		public int m_item;

		public ushort m_number;

		public PayItemOfExchange()
		{
		}

		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			MessageSerializer.Write_Int32(writer, this.m_item);
			MessageSerializer.Write_UInt16(writer, this.m_number);
			return (int)(writer.BaseStream.Position - position);
		}

		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_item = MessageSerializer.Read_Int32(reader);
			this.m_number = MessageSerializer.Read_UInt16(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Record with a list nested in the middle: ID, group byte and item ID come first, then the
	/// pay-item list, then the level byte and the ushort limit.
	/// </summary>
	public class ExchangeResource : SerializeAble
	{
		public uint m_id;

		public byte m_groupID;

		public uint m_itemID;

		public List<PayItemOfExchange> m_payItem;

		public byte m_playerLevel;

		public ushort m_limit;

		public ExchangeResource()
		{
		}

		/// <summary>
		/// The level and limit are written after the list, so their offsets depend on how many
		/// PayItemOfExchange entries precede them.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, this.m_id);
			MessageSerializer.Write_Byte(writer, this.m_groupID);
			MessageSerializer.Write_UInt32(writer, this.m_itemID);
			MessageSerializer.WriteList_PayItemOfExchange(writer, this.m_payItem);
			MessageSerializer.Write_Byte(writer, this.m_playerLevel);
			MessageSerializer.Write_UInt16(writer, this.m_limit);
			return (int)(writer.BaseStream.Position - position);
		}

		/// <summary>
		/// Reads in exactly the order Serialize writes; a list that is read with the wrong length
		/// shifts the level and limit.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_id = MessageSerializer.Read_UInt32(reader);
			this.m_groupID = MessageSerializer.Read_Byte(reader);
			this.m_itemID = MessageSerializer.Read_UInt32(reader);
			this.m_payItem = MessageSerializer.ReadList_PayItemOfExchange(reader);
			this.m_playerLevel = MessageSerializer.Read_Byte(reader);
			this.m_limit = MessageSerializer.Read_UInt16(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Incoming message whose payload is one list of ExchangeResource records, each of which
	/// contains its own nested list.
	/// </summary>
	public class GS2U_ResourceExchangeList : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_ResourceExchangeList;

		public List<ExchangeResource> m_resources;

		public GS2U_ResourceExchangeList()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_ResourceExchangeList gS2UResourceExchangeList = new GS2U_ResourceExchangeList();
			gS2UResourceExchangeList.Deserialize(s);
			return gS2UResourceExchangeList;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_ResourceExchangeList;
		}

		public override int Deserialize(BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			this.m_resources = MessageSerializer.ReadList_ExchangeResource(reader);
			return (int)(reader.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Outgoing request with no payload; Serialize returns 0.
	/// </summary>
	public class U2GS_RequestExchangeResource : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestExchangeResource;

		public U2GS_RequestExchangeResource()
		{
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestExchangeResource;
		}

		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - position);
		}
	}

	/// <summary>
	/// Outgoing request with no payload fields, like U2GS_RequestExchangeResource.
	/// </summary>
	public class U2GS_RequestExchangeResourceForeverLimitID : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestExchangeResourceForeverLimitID;

		public U2GS_RequestExchangeResourceForeverLimitID()
		{
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestExchangeResourceForeverLimitID;
		}

		/// <summary>
		/// Nothing is written between the two position reads, so the returned count is 0.
		/// </summary>
		public override int Serialize(BinaryWriter writer)
		{
			long position = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - position);
		}
	}
}
