/*
 * Encodes a create request: the name string, then two signed bytes, camp and career. Serialize
 * returns how far the stream advanced. m_name defaults to string.Empty, and the sbyte fields
 * default to 0.
 */
using System.IO;

namespace Network.Messages
{
	#region ClassDefine

	public class U2GS_RequestCreatePlayer : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestCreatePlayer;

		//成员变量定义	
		public string	m_name = string.Empty;
		public sbyte	m_camp;
		public sbyte	m_career;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestCreatePlayer;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;

			MessageSerializer.Write_String(writer, m_name);
			MessageSerializer.Write_SByte(writer, m_camp);
			MessageSerializer.Write_SByte(writer, m_career);
			return (int)(writer.BaseStream.Position - startPosition);
		}
	}
	#endregion
}
