/*
 * Encodes one team type byte. Serialize writes it with Write_Byte and returns the bytes written,
 * measured from the stream position.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class U2GS_RequestNearByTeamInfo : BaseMessage
{
	public const MessageType ID = MessageType.MSG_U2GS_RequestNearByTeamInfo;
	
	// *Members*
	public byte m_teamType;
	
	public U2GS_RequestNearByTeamInfo()
	{
	}

    

    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_RequestNearByTeamInfo;
    }


    public override int Serialize(BinaryWriter writer)
    {
        long initialPos = writer.BaseStream.Position;
        // This is the only field, so the return equals what Write_Byte emits.
        MessageSerializer.Write_Byte(writer, m_teamType);
        return (int)(writer.BaseStream.Position - initialPos);
    }
}
}
