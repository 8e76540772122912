/*
 * Encodes a delete request whose body is a single UInt64 role ID, written by Write_UInt64.
 * Serialize returns the change in stream position as the byte count.
 */
using System.IO;

namespace Network.Messages
{
	#region ClassDefine

	public class U2GS_RequestDeletePlayer : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestDeletePlayer;

		//成员变量定义	
		public ulong	m_roleID;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestDeletePlayer;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;

			MessageSerializer.Write_UInt64(writer, m_roleID);
			return (int)(writer.BaseStream.Position - startPosition);
		}
	}
	#endregion
}
