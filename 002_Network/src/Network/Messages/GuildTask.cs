/*
 * Defines guild task messages: requests to fetch tasks, claim the guild reward, summon, accept or
 * give up a task by type, enter a guild home by guild id and claim its reward, plus the server's
 * task list reply. Several requests carry no fields and rely only on their message id. GuildTask
 * has the only complex layout here. In the stream its target guild id comes before the target
 * guild name, unlike the field declarations, and Serialize and Deserialize agree on that order.
 */
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
	#region (GuildTaskManager/MSG_U2GS_RequestGuildTask) 客户端请求帮派任务数据

	public class U2GS_RequestGuildTask : BaseMessage
	{
		public U2GS_RequestGuildTask() {}

		public const MessageType ID = MessageType.MSG_U2GS_RequestGuildTask;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestGuildTask;
		}
		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			// Empty body: Position does not move, so this returns 0.
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
	}

	#endregion
	#region (GuildTaskManager/) 客户端请求帮派奖励

	public class U2GS_GuildReward : BaseMessage
	{
		public U2GS_GuildReward() {}

		public const MessageType ID = MessageType.MSG_U2GS_GuildReward;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_GuildReward;
		}
		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			// Also empty; the reward request names no task type.
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
	}

	#endregion
	#region (GuildTaskManager/MSG_U2GS_SummonMonster) 

	public class U2GS_SummonMonster : BaseMessage
	{
		public U2GS_SummonMonster() {}

		public const MessageType ID = MessageType.MSG_U2GS_SummonMonster;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_SummonMonster;
		}
		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			// Empty body; it returns 0 like the other id-only requests.
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
	}

	#endregion

	#region (GuildTaskManager/MSG_U2GS_AcceptGuildTask) 客户端接受帮派任务

	/// <summary>
	/// Set m_taskType before sending; a default instance sends task type 0.
	/// </summary>
	public class U2GS_AcceptGuildTask : BaseMessage
	{
		public U2GS_AcceptGuildTask() {}

		public const MessageType ID = MessageType.MSG_U2GS_AcceptGuildTask;

		public byte m_taskType                               ; // 任务类型

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_AcceptGuildTask;
		}
		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			// The task type is one byte; the accept and give-up requests share this layout and
			// differ only in message id.
			MessageSerializer.Write_Byte(writer, m_taskType);
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
	}

	#endregion
	#region (GuildTaskManager/MSG_U2GS_GiveUpGuildTask) 客户端放弃帮派任务

	public class U2GS_GiveUpGuildTask : BaseMessage
	{
		public U2GS_GiveUpGuildTask() {}

		public const MessageType ID = MessageType.MSG_U2GS_GiveUpGuildTask;

		public byte m_taskType                               ; // 任务类型

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_GiveUpGuildTask;
		}
		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_taskType);
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
	}

	#endregion

	#region (GuildTaskManager/MSG_GS2U_GuildTask) 服务器发送帮派任务数据

	/// <summary>
	/// 帮派任务数据
	/// </summary>
	public class GuildTask : SerializeAble
	{
		public byte m_taskType                               ; // 任务类型
		public byte m_taskState                              ; // 1表示可以接，2表示已接，3表示完成
		public ushort m_curTimes                             ; // 已完成次数
		public ushort m_maxTimes                             ; // 总共可以完成次数
		public uint m_accCDTime                              ; // 当前加速cd毫秒数，1表示已经加速
		public ushort m_taskID                               ; // 共通任务表的taskid列
		/// <summary>
		/// Declared before the guild id but sent after it; when adding fields, keep to the
		/// Serialize and Deserialize order, not this declaration order.
		/// </summary>
		public string m_targetGuildName = string.Empty       ; // 目标帮派的名字
		public ulong m_targetGuildID                         ; // 目标帮派的ID
		public ulong m_targetPlayerRoleID                    ; // 目标玩家的roleid
		/// <summary>
		/// Both target names default to empty rather than null, so a record built in code has names
		/// before Serialize runs.
		/// </summary>
		public string m_targetPLayerName = string.Empty      ; // 目标玩家的名字
		public uint m_number1                                ; // 数据1 神兽等级 实时数据
		public uint m_number2                                ; // 数据2 玩家次数 实时数据
		public uint m_number3                                ; // 数据3 玩家积分 实时数据

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			// The order in the stream is type, state, current and max times, CD, task id, target
			// guild id then name, target role id then name, then the three counters.
			long fieldBegin = writer.BaseStream.Position;
			MessageSerializer.Write_Byte(writer, m_taskType);
			MessageSerializer.Write_Byte(writer, m_taskState);
			MessageSerializer.Write_UInt16(writer, m_curTimes);
			MessageSerializer.Write_UInt16(writer, m_maxTimes);
			MessageSerializer.Write_UInt32(writer, m_accCDTime);
			MessageSerializer.Write_UInt16(writer, m_taskID);
			// The guild id is written before the guild name; Deserialize reads them in the same
			// swapped order, and changing only one side would misalign every later field.
			MessageSerializer.Write_UInt64(writer, m_targetGuildID);
			MessageSerializer.Write_String(writer, m_targetGuildName);
			MessageSerializer.Write_UInt64(writer, m_targetPlayerRoleID);
			MessageSerializer.Write_String(writer, m_targetPLayerName);
			MessageSerializer.Write_UInt32(writer, m_number1);
			MessageSerializer.Write_UInt32(writer, m_number2);
			MessageSerializer.Write_UInt32(writer, m_number3);
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
		/// <summary>
		/// Reads all thirteen fields in the writer's order, including the id-before-name pairs for
		/// the target guild and the target player.
		/// </summary>
		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long fieldBegin = reader.BaseStream.Position;
			this.m_taskType = MessageSerializer.Read_Byte ( reader );
			this.m_taskState = MessageSerializer.Read_Byte ( reader );
			this.m_curTimes = MessageSerializer.Read_UInt16 ( reader );
			this.m_maxTimes = MessageSerializer.Read_UInt16 ( reader );
			this.m_accCDTime = MessageSerializer.Read_UInt32 ( reader );
			this.m_taskID = MessageSerializer.Read_UInt16 ( reader );
			this.m_targetGuildID = MessageSerializer.Read_UInt64 ( reader );
			this.m_targetGuildName = MessageSerializer.Read_String ( reader );
			this.m_targetPlayerRoleID = MessageSerializer.Read_UInt64 ( reader );
			this.m_targetPLayerName = MessageSerializer.Read_String ( reader );
			this.m_number1 = MessageSerializer.Read_UInt32 ( reader );
			this.m_number2 = MessageSerializer.Read_UInt32 ( reader );
			this.m_number3 = MessageSerializer.Read_UInt32 ( reader );
			return (int)(reader.BaseStream.Position - fieldBegin);
		}
	}

	/// <summary>
	/// Incoming reply only: it has Create and Deserialize but no Serialize override.
	/// </summary>
	public class GS2U_GuildTask : BaseMessage
	{
		/// <summary>
		/// Builds the reply and fills it from the reader; callers get a BaseMessage and cast it to
		/// reach m_tasks.
		/// </summary>
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_GuildTask baseMessage = new GS2U_GuildTask();
			baseMessage.Deserialize(s);
			return baseMessage;
		}

		public GS2U_GuildTask() {}

		public const Network.MessageType ID = Network.MessageType.MSG_GS2U_GuildTask;
		/// <summary>
		/// Null until Deserialize assigns it, so read it only after Create or Deserialize has run.
		/// </summary>
		public List<GuildTask> m_tasks                       ; // 帮派任务列表

		public override Network.MessageType GetId()
		{
			return Network.MessageType.MSG_GS2U_GuildTask;
		}
		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long fieldBegin = reader.BaseStream.Position;
			// The body is just the task list, so the count returned equals the bytes the list
			// reader consumed.
			this.m_tasks = MessageSerializer.ReadList_GuildTask(reader);
			return (int)(reader.BaseStream.Position - fieldBegin);
		}
	}

	#endregion

	#region (GuildTaskManager/MSG_U2GS_EnterGuildHome) 客户端进入帮派福利副本

	public class U2GS_EnterGuildHome : BaseMessage
	{
		public U2GS_EnterGuildHome() {}

		/// <summary>
		/// GetId returns this same value; both must change together.
		/// </summary>
		public const MessageType ID = MessageType.MSG_U2GS_EnterGuildHome;

		public ulong m_targetGuildID			; // 帮派ID

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_EnterGuildHome;
		}
		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			// The guild id is the only field, a 64-bit value.
			MessageSerializer.Write_UInt64(writer, m_targetGuildID);
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
	}

	#endregion

	#region (GuildTaskManager/MSG_U2GS_GetGuildHomeReward) 客户端请求领取精英福利

	public class U2GS_GetGuildHomeReward : BaseMessage
	{
		public U2GS_GetGuildHomeReward() {}

		public const MessageType ID = MessageType.MSG_U2GS_GetGuildHomeReward;

		public byte m_taskType                               ; // 任务类型

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_GetGuildHomeReward;
		}
		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			// Sends only the one-byte task type.
			MessageSerializer.Write_Byte(writer, m_taskType);
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
	}

	#endregion

	#region (GuildTaskManager/MSG_U2GS_SummonHX) 幻兽召唤+双任务召唤与副本内的召唤都可用

	public class U2GS_SummonHX : BaseMessage
	{
		public U2GS_SummonHX() {}

		public const MessageType ID = MessageType.MSG_U2GS_SummonHX;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_SummonHX;
		}
		public override int Serialize(System.IO.BinaryWriter writer)
		{
			// No payload; the server acts on the message id alone.
			long fieldBegin = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
	}
	#endregion

}
