/*
 * Empty-body message: Serialize writes no fields and returns 0, leaving the MessageType from GetId
 * as its only content.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class U2GS_WarriorTrialInit : BaseMessage
{
	public const MessageType ID = MessageType.MSG_U2GS_WarriorTrialInit;
	
	
	public U2GS_WarriorTrialInit()
	{
	}

    

    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_WarriorTrialInit;
    }


    public override int Serialize(BinaryWriter writer)
    {
        long initialPos = writer.BaseStream.Position;
        
        // Both position reads see the same value, so the difference is 0.
        return (int)(writer.BaseStream.Position - initialPos);
    }
}
}
