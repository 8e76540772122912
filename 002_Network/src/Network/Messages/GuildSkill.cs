/*
 * Defines guild skill messages: the client requests skill data or sends a config id to upgrade or
 * research a skill, and the server replies with two skill lists. A GuildSkill entry links to the
 * next config through m_next_confID. The reply reads the guild-wide list and then the personal
 * list from the same reader, one after the other. The counts returned are stream position
 * differences.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	#region (GuildSkillManager/MSG_U2GS_RequestGuildSkill) 客户端请求帮派技能数据

	public class U2GS_RequestGuildSkill : BaseMessage
	{
		public U2GS_RequestGuildSkill() {}

		public const MessageType ID = MessageType.MSG_U2GS_RequestGuildSkill;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestGuildSkill;
		}
		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			// Nothing is written; the method returns 0, and the request is identified only by its
			// id.
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
	}

	#endregion
	#region (GuildSkillManager/MSG_GS2U_GuildSkill) 服务器通知客户端帮派技能数据

	/// <summary>
	/// 帮派技能数据
	/// </summary>
	public class GuildSkill : SerializeAble
	{
		public uint m_confId                                 ; // 当前帮派技能的ConfId
		public uint m_skillID                                ; // 技能ID
		public ushort m_skillLvl                             ; // 技能等级
		public uint m_next_confID                            ; // 下一个帮派技能的ConfId

		/// <summary>
		/// The layout is confId, skillID, the 16-bit level, then the next confId; the level sits
		/// between 32-bit values, so changing its type moves the last field.
		/// </summary>
		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_confId);
			MessageSerializer.Write_UInt32(writer, m_skillID);
			MessageSerializer.Write_UInt16(writer, m_skillLvl);
			MessageSerializer.Write_UInt32(writer, m_next_confID);
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
		/// <summary>
		/// Must mirror Serialize field by field.
		/// </summary>
		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long fieldBegin = reader.BaseStream.Position;
			this.m_confId = MessageSerializer.Read_UInt32 ( reader );
			this.m_skillID = MessageSerializer.Read_UInt32 ( reader );
			this.m_skillLvl = MessageSerializer.Read_UInt16 ( reader );
			this.m_next_confID = MessageSerializer.Read_UInt32 ( reader );
			return (int)(reader.BaseStream.Position - fieldBegin);
		}
	}

	/// <summary>
	/// 服务器发送帮派技能数据
	/// </summary>
	public class GS2U_GuildSkill : BaseMessage
	{
		/// <summary>
		/// Creates the reply, runs Deserialize on the reader and returns it; the position count is
		/// discarded.
		/// </summary>
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GuildSkill baseMessage = new GS2U_GuildSkill();
			baseMessage.Deserialize(s);
			return baseMessage;
		}

		public GS2U_GuildSkill() {}

		public const Network.MessageType ID = Network.MessageType.MSG_GS2U_GuildSkill;
		public List<GuildSkill> m_skill                      ; // 帮派技能列表
		public List<GuildSkill> m_selfskill                  ; // 个人帮派技能列表

		public override Network.MessageType GetId()
		{
			return Network.MessageType.MSG_GS2U_GuildSkill;
		}
		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long fieldBegin = reader.BaseStream.Position;
			// Both lists come from the same reader back to back, so the guild list must be read
			// first; reading them in the other order would put guild skills into m_selfskill.
			this.m_skill = MessageSerializer.ReadList_GuildSkill(reader);
			this.m_selfskill = MessageSerializer.ReadList_GuildSkill(reader);
			return (int)(reader.BaseStream.Position - fieldBegin);
		}
	}

	#endregion
	#region (GuildSkillManager/MSG_U2GS_ResearchGuildSkill) 客户端请求帮派技能升级

	public class U2GS_ResearchGuildSkill : BaseMessage
	{
		public U2GS_ResearchGuildSkill() {}

		public const MessageType ID = MessageType.MSG_U2GS_ResearchGuildSkill;

		public uint m_confId                                 ; // 帮派技能的ConfId

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_ResearchGuildSkill;
		}
		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			// The upgrade and research requests carry the same single config id and differ only in
			// message id, so the server tells them apart by id alone.
			MessageSerializer.Write_UInt32(writer, m_confId);
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
	}

	#endregion
	#region (GuildSkillManager/MSG_U2GS_StudyGuildSkill) 客户端请求帮派技能研究

	public class U2GS_StudyGuildSkill : BaseMessage
	{
		public U2GS_StudyGuildSkill() {}

		public const MessageType ID = MessageType.MSG_U2GS_StudyGuildSkill;

		public uint m_confId                                 ; // 帮派技能的ConfId

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_StudyGuildSkill;
		}
		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			MessageSerializer.Write_UInt32(writer, m_confId);
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
	}

	#endregion
}
