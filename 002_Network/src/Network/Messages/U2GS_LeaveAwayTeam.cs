/*
 * Encodes a team type byte and a byte m_id, which Serialize writes in that order before returning
 * the stream position advance.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class U2GS_LeaveAwayTeam : BaseMessage
{
	public const MessageType ID = MessageType.MSG_U2GS_LeaveAwayTeam;
	
	// *Members*
	public byte m_teamType;
	/// <summary>
	/// m_id is only a byte, so it holds 0 to 255.
	/// </summary>
	public byte m_id;
	
	public U2GS_LeaveAwayTeam()
	{
	}

    

    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_LeaveAwayTeam;
    }

    public override int Serialize(BinaryWriter writer)
	{
		

		long initialPos = writer.BaseStream.Position;

		MessageSerializer.Write_Byte(writer, m_teamType);
		MessageSerializer.Write_Byte(writer, m_id);
	
		return (int)(writer.BaseStream.Position - initialPos);

	}
}
}
