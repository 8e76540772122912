/*
 * Encodes one boolean, m_isOpen, as the whole payload. Serialize writes it through Write_Boolean
 * and returns how far the stream advanced.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class U2GS_IsOpenMapPanel : BaseMessage
{
	public const MessageType ID = MessageType.MSG_U2GS_IsOpenMapPanel;
	
	// *Members*
	public bool m_isOpen;
	
	public U2GS_IsOpenMapPanel()
	{
	}

    

    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_IsOpenMapPanel;
    }


    public override int Serialize(BinaryWriter writer)
	{
		

		long initialPos = writer.BaseStream.Position;

		// m_isOpen is false on a new instance.
		MessageSerializer.Write_Boolean(writer, m_isOpen);
	
		return (int)(writer.BaseStream.Position - initialPos);

	}
}
}
