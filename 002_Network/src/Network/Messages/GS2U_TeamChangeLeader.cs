/*
 * Decodes a team type byte and the new leader's unsigned 64-bit ID. Create combines construction
 * with Deserialize, so callers get a populated BaseMessage.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class GS2U_TeamChangeLeader : BaseMessage
{
	public const MessageType ID = MessageType.MSG_GS2U_TeamChangeLeader;
	
	// *Members*
	public byte m_teamType;
	public ulong m_newLeaderID;
	
	public GS2U_TeamChangeLeader()
	{
	}
	
	public static BaseMessage Create(BinaryReader s)
	{
		GS2U_TeamChangeLeader ret = new GS2U_TeamChangeLeader();
		ret.Deserialize(s);
		return ret;
    }
    
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_TeamChangeLeader;
    }

    public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		m_teamType = MessageSerializer.Read_Byte(reader);
		m_newLeaderID = MessageSerializer.Read_UInt64(reader);
		
		// The byte count consumed comes from the change in stream position across both reads.
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
