/*
 * Reads a reply carrying a single boolean result. Create constructs the object and then runs
 * Deserialize on the given reader.
 */
using System.IO;

namespace Network.Messages
{
    public class GS2U_AddTagResult : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_GS2U_AddTagResult;

        public bool m_result;

        public GS2U_AddTagResult()
        {

        }


               
        /// <summary>
        /// Declared new static, so it hides BaseMessage.Create; a caller holding only the base type
        /// does not reach this version.
        /// </summary>
        public new static BaseMessage Create( BinaryReader s)
        {
           GS2U_AddTagResult p = new GS2U_AddTagResult();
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
            m_result = MessageSerializer.Read_Boolean(reader);
            return (int)(reader.BaseStream.Position - start_position);
        }
    }
}
