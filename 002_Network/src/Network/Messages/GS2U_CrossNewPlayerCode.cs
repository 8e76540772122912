/*
 * Decodes a one-field server message: Deserialize fills m_uint64 from a uint read and reports how
 * many bytes that read consumed.
 */
using System.IO;
using System.Net.Sockets;
using UnityEngine;

namespace Network.Messages
{
	public class GS2U_CrossNewPlayerCode : BaseMessage
	{
		public const MessageType ID = MessageType.MSG_GS2U_CrossNewPlayerCode;
		public uint m_uint64;

		public GS2U_CrossNewPlayerCode()
		{
		}

		public static BaseMessage Create(BinaryReader s)
		{
			GS2U_CrossNewPlayerCode o = new GS2U_CrossNewPlayerCode();
			o.Deserialize(s);
			return o;
		}

		public override MessageType GetId()
		{
			return MessageType.MSG_GS2U_CrossNewPlayerCode;
		}

		/// <summary>
		/// The byte count is the position after minus the position before; a read that starts at 20
		/// and ends at 24 returns 4.
		/// </summary>
		public override int Deserialize(BinaryReader reader)
		{
			long oldPosition = reader.BaseStream.Position;
			m_uint64 = MessageSerializer.Read_UInt32(reader);

			return (int)(reader.BaseStream.Position - oldPosition);
		}
	}
}
