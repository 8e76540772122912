/*
 * Represents a reply with no body fields: its MessageType is all it conveys, and Deserialize
 * consumes nothing.
 */
using System.IO;

namespace Network.Messages
{
    public class GS2U_GainPraise : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_GS2U_GainPraise;

        public GS2U_GainPraise()
        {

        }


               
        public new static BaseMessage Create( BinaryReader s)
        {
           GS2U_GainPraise p = new GS2U_GainPraise();
           p . Deserialize(s);
           return p;
        }
        public override MessageType GetId()
        {
            return (MessageType)ID;
        }




            
        public override int Deserialize(BinaryReader reader)
        {
            // Nothing is read, so the position difference is zero and the method returns 0.
            long start_position = reader.BaseStream.Position;
            return (int)(reader.BaseStream.Position - start_position);
        }
    }
}
