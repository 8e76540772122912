/*
 * Defines guild leader impeachment messages. The client starts an impeachment, supports one, or
 * asks for its status, all with empty bodies identified only by message id. The server answers
 * with the impeachment status. That reply is read as two byte fields, the initiator id and name,
 * then a 64-bit remaining time.
 */
using System.IO;

namespace Network.Messages
{
	#region (GuildManager/MSG_U2GS_ImpeachCreater) 客户端请求弹劾帮主

	public class U2GS_ImpeachCreater : BaseMessage
	{
		public U2GS_ImpeachCreater() {}

		public const MessageType ID = MessageType.MSG_U2GS_ImpeachCreater;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_ImpeachCreater;
		}
		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			// Writes nothing and returns 0; the server gets only the message id.
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
	}

	#endregion
	#region (GuildManager/MSG_U2GS_SupportImpeachCreater) 客户端请求赞成弹劾帮主

	public class U2GS_SupportImpeachCreater : BaseMessage
	{
		public U2GS_SupportImpeachCreater() {}

		public const MessageType ID = MessageType.MSG_U2GS_SupportImpeachCreater;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_SupportImpeachCreater;
		}
		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			// Also empty; the message carries no id for the support.
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
	}

	#endregion
	#region (GuildManager/MSG_GS2U_QueryImpeachInfo) 客户端请求帮主弹劾情况

	/// <summary>
	/// Although prefixed GS2U, it is built and sent with Serialize rather than read by Create, and
	/// it has no payload.
	/// </summary>
	public class GS2U_QueryImpeachInfo : BaseMessage
	{
		public GS2U_QueryImpeachInfo() {}

		public const MessageType ID = MessageType.MSG_GS2U_QueryImpeachInfo;

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_QueryImpeachInfo;
		}
		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long fieldBegin = writer.BaseStream.Position;
			return (int)(writer.BaseStream.Position - fieldBegin);
		}
	}

	public class GS2U_ImpeachInfo : BaseMessage
	{
		/// <summary>
		/// Builds the status reply and fills it from the reader.
		/// </summary>
		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_ImpeachInfo baseMessage = new GS2U_ImpeachInfo();
			baseMessage.Deserialize(s);
			return baseMessage;
		}

		public GS2U_ImpeachInfo() {}

		public const Network.MessageType ID = Network.MessageType.MSG_GS2U_ImpeachInfo;
		public byte m_canImpeach                             ; // 是否可以弹劾，0表示可以，为0时代表消息不用继续
		public byte m_supportNumber                          ; // 已经支持人数
		public ulong m_impeacherID                           ; // 弹劾发起者ID
		/// <summary>
		/// Defaults to empty rather than null until Deserialize replaces it.
		/// </summary>
		public string m_impeacherName = string.Empty         ; // 弹劾发起者名称
		public ulong m_impeacheLeftTime                      ; // 弹劾剩余时间

		public override Network.MessageType GetId()
		{
			return Network.MessageType.MSG_GS2U_ImpeachInfo;
		}
		public override int Deserialize(System.IO.BinaryReader reader)
		{
			long fieldBegin = reader.BaseStream.Position;
			// The two byte fields come first; the initiator's name follows the 64-bit id, and its
			// length decides where the remaining time starts.
			this.m_canImpeach = MessageSerializer.Read_Byte ( reader );
			this.m_supportNumber = MessageSerializer.Read_Byte ( reader );
			this.m_impeacherID = MessageSerializer.Read_UInt64 ( reader );
			this.m_impeacherName = MessageSerializer.Read_String ( reader );
			this.m_impeacheLeftTime = MessageSerializer.Read_UInt64 ( reader );
			return (int)(reader.BaseStream.Position - fieldBegin);
		}
	}

	#endregion
}
