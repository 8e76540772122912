/*
 * Represents a reply with no body; its meaning comes entirely from the MSG_GS2U_Report_Max message
 * type.
 */
using System.IO;

namespace Network.Messages
{
    public class GS2U_Report_Max : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_GS2U_Report_Max;

        public GS2U_Report_Max()
        {

        }


               
        public new static BaseMessage Create( BinaryReader s)
        {
           // Calling Deserialize here reads nothing, but it keeps the same construction pattern as
           // the other Create methods.
           GS2U_Report_Max p = new GS2U_Report_Max();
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
            return (int)(reader.BaseStream.Position - start_position);
        }
    }
}
