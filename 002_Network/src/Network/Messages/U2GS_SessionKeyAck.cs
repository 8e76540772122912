/*
 * Encodes a client message that carries two strings, the old key and then the new key, each
 * written by Write_String. The returned count is how far the writer's stream position moved.
 */
using System.IO;

namespace Network.Messages
{
	#region ClassDefine

	public class U2GS_SessionKeyAck : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_SessionKeyAck;

		//成员变量定义	
		public string		m_oldKey = string.Empty;
		public string		m_newKey = string.Empty;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_SessionKeyAck;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;

			MessageSerializer.Write_String(writer, m_oldKey);
			MessageSerializer.Write_String(writer, m_newKey);
			return (int)(writer.BaseStream.Position - startPosition);
		}
	}
	#endregion
}
