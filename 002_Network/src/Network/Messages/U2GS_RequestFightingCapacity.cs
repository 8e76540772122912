/*
 * Payload-free message: GetId alone identifies it, and Serialize writes nothing.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class U2GS_RequestFightingCapacity : BaseMessage
{
	public const MessageType ID = MessageType.MSG_U2GS_RequestFightingCapacity;
	
	
	public U2GS_RequestFightingCapacity()
	{
	}

    

    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_RequestFightingCapacity;
    }


    public override int Serialize(BinaryWriter writer)
    {
        long initialPos = writer.BaseStream.Position;
        
        // Always returns 0, as no field is written between the two position reads.
        return (int)(writer.BaseStream.Position - initialPos);
    }
}
}
