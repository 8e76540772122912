/*
 * Outbound request with no fields. Serialize leaves the stream untouched and returns 0, so only
 * its id distinguishes it.
 */
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: U2GS_RequestBattleNotes
	/// </summary>
	public class U2GS_RequestBattleNotes:BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_RequestBattleNotes;

		public U2GS_RequestBattleNotes()
		{
		}
    
        public override MessageType GetId()
        {
			return U2GS_RequestBattleNotes.ID;
        }

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long writeStart = writer.BaseStream.Position;


			return (int)(writer.BaseStream.Position - writeStart);
		}
	}
}
