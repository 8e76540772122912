/*
 * Encodes a byte m_cardID followed by an unsigned 16-bit m_num. Serialize writes them in that
 * order and returns the stream position advance.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class U2GS_UpWakeInfo : BaseMessage
{
	public const MessageType ID = MessageType.MSG_U2GS_UpWakeInfo;
	
	// *Members*
	public byte m_cardID;
	/// <summary>
	/// As a ushort, m_num ranges from 0 to 65535.
	/// </summary>
	public ushort m_num;
	
	public U2GS_UpWakeInfo()
	{
	}

    

    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_UpWakeInfo;
    }


    public override int Serialize(BinaryWriter writer)
	{
		

		long initialPos = writer.BaseStream.Position;

		MessageSerializer.Write_Byte(writer, m_cardID);
		MessageSerializer.Write_UInt16(writer, m_num);
	
		return (int)(writer.BaseStream.Position - initialPos);

	}
}
}
