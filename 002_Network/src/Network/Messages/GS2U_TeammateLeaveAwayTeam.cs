/*
 * Decodes the same layout as GS2U_DelTeammateInfo, a team type byte then a teammate ID, under its
 * own MessageType. Create fills it via Deserialize.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class GS2U_TeammateLeaveAwayTeam : BaseMessage
{
	public const MessageType ID = MessageType.MSG_GS2U_TeammateLeaveAwayTeam;
	
	// *Members*
	public byte m_teamType;
	public ulong m_teammateID;
	
	public GS2U_TeammateLeaveAwayTeam()
	{
	}
	
	public static BaseMessage Create(BinaryReader s)
	{
		GS2U_TeammateLeaveAwayTeam ret = new GS2U_TeammateLeaveAwayTeam();
		ret.Deserialize(s);
		return ret;
    }
    
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_TeammateLeaveAwayTeam;
    }

    public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		m_teamType = MessageSerializer.Read_Byte(reader);
		// The unsigned 64-bit ID is read after the type byte.
		m_teammateID = MessageSerializer.Read_UInt64(reader);
		
		// Returns the bytes consumed, from the position change.
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
