/*
 * Outbound request with no body. Serialize writes nothing and returns the position difference,
 * which is 0, so only the id from GetId distinguishes it.
 */
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: U2GS_FreshLadderTargetList
	/// </summary>
	public class U2GS_FreshLadderTargetList:BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_FreshLadderTargetList;

		public U2GS_FreshLadderTargetList()
		{
		}
    
        public override MessageType GetId()
        {
			return U2GS_FreshLadderTargetList.ID;
        }

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long writeStart = writer.BaseStream.Position;


			return (int)(writer.BaseStream.Position - writeStart);
		}
	}
}
