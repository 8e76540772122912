/*
 * Reads a reply whose body is one unsigned 64-bit m_forbiddenTime value. Create constructs the
 * message and Deserialize fills that field from the reader.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class GS2U_Forbidden_Load_Photo : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_GS2U_Forbidden_Load_Photo;

        /// <summary>
        /// Stored exactly as read; this class does not interpret it as a time or compare it with
        /// anything.
        /// </summary>
        public UInt64 m_forbiddenTime;

        public GS2U_Forbidden_Load_Photo()
        {

        }


               
        public new static BaseMessage Create( BinaryReader s)
        {
           GS2U_Forbidden_Load_Photo p = new GS2U_Forbidden_Load_Photo();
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
            m_forbiddenTime = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - start_position);
        }
    }
}
