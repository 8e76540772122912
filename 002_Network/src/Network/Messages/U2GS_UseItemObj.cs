/*
 * Encodes a single unsigned 64-bit m_code, laid out like U2GS_CollectObj but identified by
 * MSG_U2GS_UseItemObj. Serialize returns the bytes written.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class U2GS_UseItemObj : BaseMessage
{
	public const MessageType ID = MessageType.MSG_U2GS_UseItemObj;
	
	// *Members*
	public ulong m_code;
	
	public U2GS_UseItemObj()
	{
	}
	
	public override MessageType GetId()
	{
		return MessageType.MSG_U2GS_UseItemObj;
	}
	

	public override int Serialize(BinaryWriter writer)
	{
		

		long initialPos = writer.BaseStream.Position;

		// m_code is zero if it was not set.
		MessageSerializer.Write_UInt64(writer, m_code);
	
		return (int)(writer.BaseStream.Position - initialPos);

	}
}
}
