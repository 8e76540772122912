/*
 * Decodes an invitation notice made of a team type, an invite type, the inviter's ID and the
 * inviter's name. Deserialize reads them in that fixed order after Create allocates the instance.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class GS2U_BeenInviteTeam : BaseMessage
{
	public const MessageType ID = MessageType.MSG_GS2U_BeenInviteTeam;
	
	// *Members*
	public byte m_teamType;
	public byte m_inviteType;
	public ulong m_inviterPlayerID;
	/// <summary>
	/// Starts as an empty string so the field is non-null before Deserialize replaces it.
	/// </summary>
	public string m_inviterPlayerName = string.Empty;
	
	public GS2U_BeenInviteTeam()
	{
	}

    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_BeenInviteTeam ret = new GS2U_BeenInviteTeam();
        ret.Deserialize(s);
        return ret;
    }
    
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_BeenInviteTeam;
    }

    public override int Deserialize(System.IO.BinaryReader reader)
	{
		
		long initialPos = reader.BaseStream.Position;
		
		m_teamType = MessageSerializer.Read_Byte(reader);
		m_inviteType = MessageSerializer.Read_Byte(reader);
		m_inviterPlayerID = MessageSerializer.Read_UInt64(reader);
		m_inviterPlayerName = MessageSerializer.Read_String(reader);
		
		// The string is read last, so the returned length includes however many bytes it took.
		return (int)(reader.BaseStream.Position - initialPos);
		
		
	}
	
}
}
