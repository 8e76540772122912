/*
 * Defines guild war messages read from the server. One is a war state with rankings, pebble and
 * cannon states and a time value. The other is an end-of-war result with per-guild scores, reward
 * items and coins. The end result nests lists: each GuildWarInfo carries its own list of
 * GuildWarInfoIntegral rows, so one reader pass walks the guilds and, inside each guild, its score
 * rows. All methods report bytes moved by comparing stream positions.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	#region (GuildWarManager/MSG_GS2U_GuildWarData) 服务器通知客户端帮战数据

	public class GS2U_GuildWarData : BaseMessage
	{
		/// <summary>
		/// Builds the state message and fills it from the reader in one step.
		/// </summary>
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GuildWarData baseMessage = new GS2U_GuildWarData();
			baseMessage.Deserialize(s);
			return baseMessage;
		}

		public GS2U_GuildWarData() {}

		public const Network.MessageType ID = Network.MessageType.MSG_GS2U_GuildWarData;
		public List<GuildWarRank> m_ranks;
		public List<PebbleState> m_pebbles;
		public List<CannonState> m_cannons;
		public uint m_syTime;

		public override Network.MessageType GetId()
		{
			return Network.MessageType.MSG_GS2U_GuildWarData;
		}
		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long fieldBegin = reader.BaseStream.Position;
			// Three lists are read back to back and the uint after them, so the time value is
			// reached only once all three lists have been consumed.
			this.m_ranks = MessageSerializer.ReadList_GuildWarRank(reader);
			this.m_pebbles = MessageSerializer.ReadList_PebbleState(reader);
			this.m_cannons = MessageSerializer.ReadList_CannonState(reader);
			this.m_syTime = MessageSerializer.Read_UInt32(reader);
			return (int)(reader.BaseStream.Position - fieldBegin);
		}
	}

	#endregion
	#region (GuildWarStateManager/MSG_GS2U_GuildWarEnd) 服务器通知客户端帮战结束

	public class GuildWarInfoIntegral : SerializeAble
	{
		public byte m_type									; // 分类： 0 击杀，1 推塔，2 助攻，3 守塔，4 占领（神炎雕像），5 占领（两条路），6 占领（一条路）
		public ushort m_number								; // 数量
		public uint m_integral								; // 积分

		/// <summary>
		/// Writes category, count and score in that order.
		/// </summary>
		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_type);
			MessageSerializer.Write_UInt16(writer, m_number);
			MessageSerializer.Write_UInt32(writer, m_integral);
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
		/// <summary>
		/// Mirrors Serialize, so the three reads must stay in the same order.
		/// </summary>
		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long fieldBegin = reader.BaseStream.Position;
			this.m_type = MessageSerializer.Read_Byte ( reader );
			this.m_number = MessageSerializer.Read_UInt16 ( reader );
			this.m_integral = MessageSerializer.Read_UInt32 ( reader );
			return (int)(reader.BaseStream.Position - fieldBegin);
		}
	}

	public class GuildWarInfo : SerializeAble
	{
		public ulong m_guildID								; // 帮派ID
		public string m_guildName = string.Empty			; // 帮派名字
		/// <summary>
		/// Starts at 0 and is sent as its own field; the code never computes it from m_integrals.
		/// </summary>
		public uint m_all_integral = (0)					; // 总积分
		/// <summary>
		/// Null until Deserialize assigns it; set it before Serialize, which passes it to
		/// WriteList_GuildWarInfoIntegral.
		/// </summary>
		public List<GuildWarInfoIntegral> m_integrals		; 

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_guildID);
			MessageSerializer.Write_String(writer, m_guildName);
			MessageSerializer.Write_UInt32(writer, m_all_integral);
			// The score rows are written last, after the fixed fields, so a reader must take the
			// id, name and total before the nested list.
			MessageSerializer.WriteList_GuildWarInfoIntegral(writer, m_integrals);
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long fieldBegin = reader.BaseStream.Position;
			this.m_guildID = MessageSerializer.Read_UInt64 ( reader );
			this.m_guildName = MessageSerializer.Read_String ( reader );
			this.m_all_integral = MessageSerializer.Read_UInt32 ( reader );
			this.m_integrals = MessageSerializer.ReadList_GuildWarInfoIntegral ( reader );
			return (int)(reader.BaseStream.Position - fieldBegin);
		}
	}

	/// <summary>
	/// One reward item: a bind flag byte, then a 32-bit item id and a 32-bit count.
	/// </summary>
	public class GuildWarReward_item : SerializeAble
	{
		/// <summary>
		/// Raw byte flag; the code does not restrict it to 0 or 1.
		/// </summary>
		public byte m_isBind								;
		public uint m_itemID								; // 物品ID
		public uint m_itemNumber							; //物品数量

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_isBind);
			MessageSerializer.Write_UInt32(writer, m_itemID);
			MessageSerializer.Write_UInt32(writer, m_itemNumber);
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long fieldBegin = reader.BaseStream.Position;
			this.m_isBind = MessageSerializer.Read_Byte ( reader );
			this.m_itemID = MessageSerializer.Read_UInt32 ( reader );
			this.m_itemNumber = MessageSerializer.Read_UInt32 ( reader );
			return (int)(reader.BaseStream.Position - fieldBegin);
		}
	}

	/// <summary>
	/// One currency reward: a type byte, then a 32-bit amount.
	/// </summary>
	public class GuildWarReward_coin : SerializeAble
	{
		public byte m_cointype								;
		public uint m_number								; //数量

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_cointype);
			MessageSerializer.Write_UInt32(writer, m_number);
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long fieldBegin = reader.BaseStream.Position;
			this.m_cointype = MessageSerializer.Read_Byte ( reader );
			this.m_number = MessageSerializer.Read_UInt32 ( reader );
			return (int)(reader.BaseStream.Position - fieldBegin);
		}
	}

	public class GS2U_GuildWarEnd : BaseMessage
	{
		/// <summary>
		/// Creates the end message and reads it; the caller gets a BaseMessage and casts it.
		/// </summary>
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GuildWarEnd baseMessage = new GS2U_GuildWarEnd();
			baseMessage.Deserialize(s);
			return baseMessage;
		}

		public GS2U_GuildWarEnd() {}

		public const Network.MessageType ID = Network.MessageType.MSG_GS2U_GuildWarEnd;
		public List<GuildWarInfo> m_infos					; // 所有帮派和积分信息
		public List<GuildWarReward_item> m_items			; // 奖励物品
		public List<GuildWarReward_coin> m_coins			; // 奖励金币

		public override Network.MessageType GetId()
		{
			return Network.MessageType.MSG_GS2U_GuildWarEnd;
		}
		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long fieldBegin = reader.BaseStream.Position;
			// Guild infos, then reward items, then coins: each list starts where the previous one
			// ends, and each info consumes its nested rows before the next info begins.
			this.m_infos = MessageSerializer.ReadList_GuildWarInfo(reader);
			this.m_items = MessageSerializer.ReadList_GuildWarReward_item(reader);
			this.m_coins = MessageSerializer.ReadList_GuildWarReward_coin(reader);
			return (int)(reader.BaseStream.Position - fieldBegin);
		}
	}

	#endregion
}
