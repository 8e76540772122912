/*
 * Message with no fields: Serialize writes nothing and returns 0, so the type from GetId is all
 * this class supplies.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class U2GS_ResetTask : BaseMessage
{
	public const MessageType ID = MessageType.MSG_U2GS_ResetTask;
	
	
	public U2GS_ResetTask()
	{
	}

	public override MessageType GetId()
	{
		return MessageType.MSG_U2GS_ResetTask;
	}
	

	public override int Serialize(BinaryWriter writer)
	{
		

		long initialPos = writer.BaseStream.Position;

		return (int)(writer.BaseStream.Position - initialPos);

	}
}
}
