/*
 * Message with an empty body: only its type from GetId distinguishes it, and Serialize writes
 * nothing.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class U2GS_CancelFastTeam : BaseMessage
{
	public const MessageType ID = MessageType.MSG_U2GS_CancelFastTeam;
	
	
	public U2GS_CancelFastTeam()
	{
	}

    

    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_CancelFastTeam;
    }


    public override int Serialize(BinaryWriter writer)
    {
        long initialPos = writer.BaseStream.Position;
        
        // Always 0, because nothing is written.
        return (int)(writer.BaseStream.Position - initialPos);
    }
}
}
