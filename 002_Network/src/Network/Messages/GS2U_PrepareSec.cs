/*
 * Inbound message holding one seconds value that is read as a single byte.
 */
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// Message_id: GS2U_PrepareSec
    /// </summary>
    public class GS2U_PrepareSec : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PrepareSec;

        /// <summary>
        /// GS2U_BattleStartSec reads its seconds as UInt32, but this field is a byte, so it can
        /// only hold 0 to 255. Widening it would change what Deserialize reads.
        /// </summary>
        public byte m_second = 0;

        public GS2U_PrepareSec()
        {
        }

        public static BaseMessage Create(System.IO.BinaryReader s)
        {
            GS2U_PrepareSec object_name = new GS2U_PrepareSec();
            object_name.Deserialize(s);
            return object_name;
        }

        public override MessageType GetId()
        {
            return GS2U_PrepareSec.ID;
        }

        public override int Deserialize(System.IO.BinaryReader reader)
        {
            long readStart = reader.BaseStream.Position;

            this.m_second = MessageSerializer.Read_Byte(reader);

            return (int)(reader.BaseStream.Position - readStart);
        }

    }
}
