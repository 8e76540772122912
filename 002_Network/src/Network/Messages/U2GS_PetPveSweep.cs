/*
 * Encodes a client request whose body is a single ushort m_id, written by Write_UInt16. Serialize
 * returns the change in stream position as the number of bytes written.
 */
using System.IO;

namespace Network.Messages
{
	#region ClassDefine

	public class U2GS_PetPveSweep : Network.Messages.BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_PetPveSweep;

		//成员变量定义	
		public ushort m_id;

		public override MessageType GetId()
		{
			return MessageType.MSG_U2GS_PetPveSweep;
		}
		
		public override int Serialize(BinaryWriter writer)
		{
			long startPosition = writer.BaseStream.Position;

			MessageSerializer.Write_UInt16(writer, m_id);
			return (int)(writer.BaseStream.Position - startPosition);
		}
	}
	#endregion
}
