/*
 * Decodes a team type byte and an unsigned 64-bit player ID. Create builds and deserializes the
 * instance, and GetId returns MSG_GS2U_TeamMemberOffline to match ID.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class GS2U_TeamMemberOffline : BaseMessage
{
	public const MessageType ID = MessageType.MSG_GS2U_TeamMemberOffline;
	
	// *Members*
	public byte m_teamType;
	public ulong m_playerID;
	
	public GS2U_TeamMemberOffline()
	{
	}

    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_TeamMemberOffline ret = new GS2U_TeamMemberOffline();
        ret.Deserialize(s);
        return ret;
    }
    
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_TeamMemberOffline;
    }

    public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		m_teamType = MessageSerializer.Read_Byte(reader);
		// This is read after the team type, and swapping the two reads would misparse the payload.
		m_playerID = MessageSerializer.Read_UInt64(reader);
		
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
