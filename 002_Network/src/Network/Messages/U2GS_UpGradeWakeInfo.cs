/*
 * Encodes a single byte m_cardID, the same payload as U2GS_OnKeyUpWakeInfo but under
 * MSG_U2GS_UpGradeWakeInfo. Serialize returns the bytes written.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class U2GS_UpGradeWakeInfo : BaseMessage
{
	public const MessageType ID = MessageType.MSG_U2GS_UpGradeWakeInfo;
	
	// *Members*
	public byte m_cardID;
	
	public U2GS_UpGradeWakeInfo()
	{
	}

    

    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_UpGradeWakeInfo;
    }


    public override int Serialize(BinaryWriter writer)
	{
		

		long initialPos = writer.BaseStream.Position;

		// m_cardID is 0 if it was never set.
		MessageSerializer.Write_Byte(writer, m_cardID);
	
		return (int)(writer.BaseStream.Position - initialPos);

	}
}
}
