/*
 * Decodes a message carrying only a team type byte. Create constructs and deserializes it, and
 * GetId returns MSG_GS2U_KickOutByLeader, matching the ID constant.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class GS2U_KickOutByLeader : BaseMessage
{
	public const MessageType ID = MessageType.MSG_GS2U_KickOutByLeader;
	
	// *Members*
	public byte m_teamType;
	
	public GS2U_KickOutByLeader()
	{
	}
	
	public static BaseMessage Create(BinaryReader s)
	{
		GS2U_KickOutByLeader ret = new GS2U_KickOutByLeader();
		ret.Deserialize(s);
		return ret;
    }
    
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_KickOutByLeader;
    }

    public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		m_teamType = MessageSerializer.Read_Byte(reader);
		
		// Returns the bytes consumed, taken from the reader's position before and after the single
		// read.
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
