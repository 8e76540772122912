/*
 * Outbound request whose body is one type byte, which Serialize writes.
 */
using System.IO;

namespace Network.Messages
{
	/// <summary>
	/// Message_id: U2GS_SortItem
	/// </summary>
	public class U2GS_SortItem : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_U2GS_SortItem;

        /// <summary>
        /// Defaults to 0, so a message whose type was never assigned sends type 0.
        /// </summary>
        public byte m_type = 0;

		public U2GS_SortItem()
		{
		}
    
        public override MessageType GetId()
        {
			return U2GS_SortItem.ID;
        }

		public override int Serialize(System.IO.BinaryWriter writer)
		{
			long writeStart = writer.BaseStream.Position;

            MessageSerializer.Write_Byte(writer, this.m_type);

			return (int)(writer.BaseStream.Position - writeStart);
		}

	}
}
