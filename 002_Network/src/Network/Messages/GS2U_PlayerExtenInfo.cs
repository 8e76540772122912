/*
 * Reads a reply carrying just a type byte, the same leading field that U2GS_PlayerExtenInfo sends
 * before its info string.
 */
using System.IO;

namespace Network.Messages
{
    public class GS2U_PlayerExtenInfo : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_GS2U_PlayerExtenInfo;

        public byte m_type;

        public GS2U_PlayerExtenInfo()
        {

        }


               
        public new static BaseMessage Create( BinaryReader s)
        {
           GS2U_PlayerExtenInfo p = new GS2U_PlayerExtenInfo();
           p . Deserialize(s);
           return p;
        }
        public override MessageType GetId()
        {
            return (MessageType)ID;
        }




            
        public override int Deserialize(BinaryReader reader)
        {
            long start_position = reader.BaseStream.Position;
            // Only the type byte is read back; no info string follows in this reply's layout.
            m_type = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - start_position);
        }
    }
}
