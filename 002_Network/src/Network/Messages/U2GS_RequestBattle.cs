/*
 * Encodes a client request whose body is one Int32 m_id, a wider field than the ushort used by
 * U2GS_PetPveSweep. Serialize returns the change in stream position as the bytes written.
 */
using System.IO;

namespace Network.Messages
{
	#region ClassDefine

	public class U2GS_RequestBattle : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestBattle;

		//成员变量定义	
		public int m_id;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_RequestBattle;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;

			MessageSerializer.Write_Int32(writer, m_id);
			return (int)(writer.BaseStream.Position - startPosition);
		}
	}
	#endregion
}
