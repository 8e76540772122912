/*
 * Outbound request with an empty body. Serialize returns 0 because nothing is written between
 * taking the start position and measuring it again.
 */
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: U2GS_RequestKingList
	/// </summary>
	public class U2GS_RequestKingList:BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestKingList;

		public U2GS_RequestKingList()
		{
		}
    
        public override MessageType GetId()
        {
			return U2GS_RequestKingList.ID;
        }

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long writeStart = writer.BaseStream.Position;


			return (int)(writer.BaseStream.Position - writeStart);
		}
	}
}
