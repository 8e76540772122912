/*
 * Encodes a client login request in a fixed order: the account ID as UInt64, then the key string,
 * then the protocol version as Int32. Serialize measures its output from BaseStream.Position, so
 * the writer's stream must support Position.
 */
using System.IO;

namespace Network.Messages
{
	#region ClassDefine

	public class U2GS_RequestLogin : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestLogin;

		//成员变量定义	
		public ulong	m_accountID;
		public string	m_key = string.Empty;
		public int		m_protocolVer;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestLogin;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;

			MessageSerializer.Write_UInt64(writer, m_accountID);
			MessageSerializer.Write_String(writer, m_key);
			MessageSerializer.Write_Int32(writer, m_protocolVer);
			return (int)(writer.BaseStream.Position - startPosition);
		}
	}

	#endregion
}
