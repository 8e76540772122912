/*
 * Decodes a message whose only payload is one unsigned 16-bit value, m_time, which Deserialize
 * reads after Create makes the instance.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class GS2U_FastTeamSucc : BaseMessage
{
	public const MessageType ID = MessageType.MSG_GS2U_FastTeamSucc;
	
	// *Members*
	public ushort m_time;
	
	public GS2U_FastTeamSucc()
	{
	}
	
	public static BaseMessage Create(BinaryReader s)
	{
		GS2U_FastTeamSucc ret = new GS2U_FastTeamSucc();
		ret.Deserialize(s);
		return ret;
    }
    
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_FastTeamSucc;
    }

    public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		// As a ushort, m_time can only hold 0 through 65535.
		m_time = MessageSerializer.Read_UInt16(reader);
		
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
