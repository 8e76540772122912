/*
 * Encodes a team type byte, an operation type byte and an unsigned 64-bit m_operatedID, which
 * Serialize writes in that order under MSG_U2GS_OperateTeam.
 */
using System.IO;
using Network;

namespace Network.Messages
{
public class U2GS_OperateTeam : BaseMessage
{
	public const MessageType ID = MessageType.MSG_U2GS_OperateTeam;
	
	// *Members*
	public byte m_teamType;
	public byte m_operateType;
	public ulong m_operatedID;
	
	public U2GS_OperateTeam()
	{
    }

    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_OperateTeam;
    }
    

    public override int Serialize(BinaryWriter writer)
	{
		

		long initialPos = writer.BaseStream.Position;

		MessageSerializer.Write_Byte(writer, m_teamType);
		MessageSerializer.Write_Byte(writer, m_operateType);
		// The ID goes last, after both type bytes, matching the field declaration order.
		MessageSerializer.Write_UInt64(writer, m_operatedID);
	
		return (int)(writer.BaseStream.Position - initialPos);

	}
}
}
