/*
 * Defines the guild buff exchange: the client asks for buff data, buys a buff or claims one by its
 * config id, and the server answers with a list of buff entries or a list of buyer records.
 * Outgoing request types only have Serialize, and incoming ones only have Deserialize plus a
 * static Create that builds and fills an instance from a reader. Each method returns the bytes it
 * moved by taking the stream position before and after. Each Deserialize must read fields in
 * exactly the order the matching writer emits them.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	#region (GuildBuffManager/MSG_U2GS_RequestGuildBuff) 客户端请求帮派BUFF数据

	public class U2GS_RequestGuildBuff : BaseMessage
	{
		public U2GS_RequestGuildBuff() {}

		/// <summary>
		/// GetId returns this same value, so the constant and the override must be changed
		/// together.
		/// </summary>
		public const MessageType ID = MessageType.MSG_U2GS_RequestGuildBuff;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestGuildBuff;
		}
		public override int Serialize(System.IO.BinaryWriter writer)
		{
			// No fields are written, so Position is unchanged and the method returns 0; the
			// request is carried by its message id alone.
			long fieldBegin = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
	}

	#endregion
	#region (GuildBuffManager/MSG_GS2U_GuildBuff) 服务器通知客户端帮派BUFF数据

	/// <summary>
	/// Element type read by ReadList_GuildBuff; its layout is confId, then buffID, then the
	/// one-byte getFlag.
	/// </summary>
	public class GuildBuff : SerializeAble
	{
		public uint m_confId                                 ; // 当前帮派技能的ConfId
		public uint m_buffID                                 ; // 技能ID
		public byte m_getFlag                                ; // 获取标志，0 表示可以领取，1 表示已经领取

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_confId);
			MessageSerializer.Write_UInt32(writer, m_buffID);
			MessageSerializer.Write_Byte(writer, m_getFlag);
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
		/// <summary>
		/// Reads in the same order Serialize writes; swapping any two reads would shift every later
		/// field.
		/// </summary>
		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long fieldBegin = reader.BaseStream.Position;
			this.m_confId = MessageSerializer.Read_UInt32 ( reader );
			this.m_buffID = MessageSerializer.Read_UInt32 ( reader );
			this.m_getFlag = MessageSerializer.Read_Byte ( reader );
			return (int)(reader.BaseStream.Position - fieldBegin);
		}
	}

	public class GS2U_GuildBuff : BaseMessage
	{
		/// <summary>
		/// Builds an empty message and fills it from the reader's current position; the byte count
		/// from Deserialize is dropped, and the reader is left just past the list.
		/// </summary>
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GuildBuff baseMessage = new GS2U_GuildBuff();
			baseMessage.Deserialize(s);
			return baseMessage;
		}

		public GS2U_GuildBuff() {}

		public const Network.MessageType ID = Network.MessageType.MSG_GS2U_GuildBuff;
		public List<GuildBuff> m_buff                        ; // 技能列表

		public override Network.MessageType GetId()
		{
			return Network.MessageType.MSG_GS2U_GuildBuff;
		}
		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long fieldBegin = reader.BaseStream.Position;
			// The whole body is one list, so the bytes counted here are exactly what
			// ReadList_GuildBuff consumed.
			this.m_buff = MessageSerializer.ReadList_GuildBuff(reader);
			return (int)(reader.BaseStream.Position - fieldBegin);
		}
	}

	#endregion
	#region (GuildBuffManager/MSG_U2GS_BuyGuildBuff) 客户端请求购买帮派BUFF

	public class U2GS_BuyGuildBuff : BaseMessage
	{
		public U2GS_BuyGuildBuff() {}

		public const MessageType ID = MessageType.MSG_U2GS_BuyGuildBuff;

		public uint m_confId                                 ; // 当前帮派技能的ConfId

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_BuyGuildBuff;
		}
		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			// The config id is the only payload; the buy and claim requests share this layout and
			// differ only in message id.
			MessageSerializer.Write_UInt32(writer, m_confId);
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
	}

	#endregion
	#region (GuildBuffManager/U2GS_getGuildBuff) 客户端请求领取BUFF

	public class U2GS_getGuildBuff : BaseMessage
	{
		public U2GS_getGuildBuff() {}

		public const MessageType ID = MessageType.MSG_U2GS_getGuildBuff;

		public uint m_confId                                 ; // 帮派技能的ConfId

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_getGuildBuff;
		}
		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_confId);
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
	}

	#endregion
	#region (GuildBuffManager/MSG_GS2U_GuildBuffRole) 服务器发送购买帮派技能的角色数据

	public class GuildBuffRole : SerializeAble
	{
		public ulong m_roleID								; // 购买者的ID
		/// <summary>
		/// Starts as an empty string rather than null, so a freshly built record has a non-null
		/// name to write.
		/// </summary>
		public string m_roleName = string.Empty				; // 购买者的名字
		public ulong m_buyTime								; // 购买时间
		public uint m_confId								; // 帮派BUFF的ConfId
		public uint m_buffID								; // BUFF的ID

		/// <summary>
		/// The name sits between two 64-bit values, and its variable length decides where buyTime
		/// and the later ids begin in the stream.
		/// </summary>
		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			MessageSerializer.Write_UInt64(writer, m_roleID);
			MessageSerializer.Write_String(writer, m_roleName);
			MessageSerializer.Write_UInt64(writer, m_buyTime);
			MessageSerializer.Write_UInt32(writer, m_confId);
			MessageSerializer.Write_UInt32(writer, m_buffID);
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long fieldBegin = reader.BaseStream.Position;
			this.m_roleID = MessageSerializer.Read_UInt64 ( reader );
			this.m_roleName = MessageSerializer.Read_String ( reader );
			this.m_buyTime = MessageSerializer.Read_UInt64 ( reader );
			this.m_confId = MessageSerializer.Read_UInt32 ( reader );
			this.m_buffID = MessageSerializer.Read_UInt32 ( reader );
			return (int)(reader.BaseStream.Position - fieldBegin);
		}
	}

	/// <summary>
	/// 服务器发送购买帮派技能的角色数据
	/// </summary>
	public class GS2U_GuildBuffRole : BaseMessage
	{
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GuildBuffRole baseMessage = new GS2U_GuildBuffRole();
			baseMessage.Deserialize(s);
			return baseMessage;
		}

		public GS2U_GuildBuffRole() {}

		public const Network.MessageType ID = Network.MessageType.MSG_GS2U_GuildBuffRole;
		public List<GuildBuffRole> m_bgrs					; // 购买帮派技能的数据

		public override Network.MessageType GetId()
		{
			return Network.MessageType.MSG_GS2U_GuildBuffRole;
		}
		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long fieldBegin = reader.BaseStream.Position;
			// Reads the buyer records as one list; the reader ends just past the last record.
			this.m_bgrs = MessageSerializer.ReadList_GuildBuffRole(reader);
			return (int)(reader.BaseStream.Position - fieldBegin);
		}
	}

	#endregion
}
