/*
 * Outbound request with an empty body. Serialize writes no bytes and so returns 0, and only the
 * constant that GetId returns identifies the message.
 */
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: U2GS_GiveUpChallenge
	/// </summary>
	public class U2GS_GiveUpChallenge:BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_GiveUpChallenge;

		public U2GS_GiveUpChallenge()
		{
		}
    
        public override MessageType GetId()
        {
			return U2GS_GiveUpChallenge.ID;
        }

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long writeStart = writer.BaseStream.Position;


			return (int)(writer.BaseStream.Position - writeStart);
		}
	}
}
