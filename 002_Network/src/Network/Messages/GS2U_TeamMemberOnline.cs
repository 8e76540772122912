/*
 * Decodes a team type byte, a player ID, an m_code value and a 16-bit level. Deserialize reads
 * them in that order after Create constructs the instance.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class GS2U_TeamMemberOnline : BaseMessage
{
	public const MessageType ID = MessageType.MSG_GS2U_TeamMemberOnline;
	
	// *Members*
	public byte m_teamType;
	public ulong m_playerID;
	public ulong m_code;
	public ushort m_level;
	
	public GS2U_TeamMemberOnline()
	{
	}

    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_TeamMemberOnline ret = new GS2U_TeamMemberOnline();
        ret.Deserialize(s);
        return ret;
    }
    
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_TeamMemberOnline;
    }

    public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		m_teamType = MessageSerializer.Read_Byte(reader);
		m_playerID = MessageSerializer.Read_UInt64(reader);
		// m_code and m_playerID are both unsigned 64-bit, so only their order tells them apart in
		// the stream.
		m_code = MessageSerializer.Read_UInt64(reader);
		m_level = MessageSerializer.Read_UInt16(reader);
		
		// This is the sum of all four reads, measured by stream position.
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
