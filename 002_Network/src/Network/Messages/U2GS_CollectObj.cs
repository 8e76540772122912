/*
 * Encodes a single unsigned 64-bit m_code. Serialize writes it and returns the bytes written,
 * measured by stream position.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class U2GS_CollectObj : BaseMessage
{
	public const MessageType ID = MessageType.MSG_U2GS_CollectObj;
	
	// *Members*
	public ulong m_code;
	
	public U2GS_CollectObj()
	{
	}

	public override MessageType GetId()
	{
		return MessageType.MSG_U2GS_CollectObj;
	}
	

	public override int Serialize(BinaryWriter writer)
	{
		

		long initialPos = writer.BaseStream.Position;

		// m_code is 0 if it was never assigned.
		MessageSerializer.Write_UInt64(writer, m_code);
	
		return (int)(writer.BaseStream.Position - initialPos);

	}
}
}
