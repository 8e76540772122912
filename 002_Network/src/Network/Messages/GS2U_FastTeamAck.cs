/*
 * Message with no payload: Deserialize reads nothing, so only its type, given by ID and GetId,
 * carries meaning.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class GS2U_FastTeamAck : BaseMessage
{
	public const MessageType ID = MessageType.MSG_GS2U_FastTeamAck;
	
	
	public GS2U_FastTeamAck()
	{
	}
	
	public static BaseMessage Create(BinaryReader s)
	{
		GS2U_FastTeamAck ret = new GS2U_FastTeamAck();
		ret.Deserialize(s);
		return ret;
    }
    
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_FastTeamAck;
    }

    public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		// With no reads in between, this always returns 0.
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
