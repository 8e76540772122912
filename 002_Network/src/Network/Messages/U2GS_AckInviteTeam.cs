/*
 * Write-only message encoding three byte fields (team type, m_isAgree, invite type) and then the
 * inviter's unsigned 64-bit ID. It has no Create or Deserialize, only GetId and Serialize.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class U2GS_AckInviteTeam : BaseMessage
{
	public const MessageType ID = MessageType.MSG_U2GS_AckInviteTeam;
	
	// *Members*
	public byte m_teamType;
	public byte m_isAgree;
	public byte m_inviteType;
	public ulong m_inviterPlayerID;
	
	public U2GS_AckInviteTeam()
	{
	}

    

    
    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_AckInviteTeam;
    }


    public override int Serialize(BinaryWriter writer)
	{
		

		long initialPos = writer.BaseStream.Position;

		MessageSerializer.Write_Byte(writer, m_teamType);
		// m_isAgree is a byte rather than a bool, so it goes out through Write_Byte.
		MessageSerializer.Write_Byte(writer, m_isAgree);
		MessageSerializer.Write_Byte(writer, m_inviteType);
		MessageSerializer.Write_UInt64(writer, m_inviterPlayerID);
	
		return (int)(writer.BaseStream.Position - initialPos);

	}
}
}
