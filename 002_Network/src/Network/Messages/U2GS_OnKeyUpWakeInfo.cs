/*
 * Encodes a single byte m_cardID as its payload. Serialize writes it and returns the bytes
 * written, and GetId supplies the message type.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class U2GS_OnKeyUpWakeInfo : BaseMessage
{
	public const MessageType ID = MessageType.MSG_U2GS_OnKeyUpWakeInfo;
	
	// *Members*
	public byte m_cardID;
	
	public U2GS_OnKeyUpWakeInfo()
	{
	}

    

    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_OnKeyUpWakeInfo;
    }


    public override int Serialize(BinaryWriter writer)
	{
		

		long initialPos = writer.BaseStream.Position;

		MessageSerializer.Write_Byte(writer, m_cardID);
	
		// The count is taken from the position change.
		return (int)(writer.BaseStream.Position - initialPos);

	}
}
}
