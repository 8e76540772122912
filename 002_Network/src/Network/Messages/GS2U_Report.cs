/*
 * Represents a reply with an empty body, identified only by the MSG_GS2U_Report type that GetId
 * returns.
 */
using System.IO;

namespace Network.Messages
{
    public class GS2U_Report : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_GS2U_Report;

        public GS2U_Report()
        {

        }


               
        public new static BaseMessage Create( BinaryReader s)
        {
           GS2U_Report p = new GS2U_Report();
           p . Deserialize(s);
           return p;
        }
        public override MessageType GetId()
        {
            return (MessageType)ID;
        }




            
        public override int Deserialize(BinaryReader reader)
        {
            // No fields are read, so the reader does not move and the method returns 0.
            long start_position = reader.BaseStream.Position;
            return (int)(reader.BaseStream.Position - start_position);
        }
    }
}
