/*
 * Represents a reply with an empty body: only the message type that GetId reports tells it apart,
 * and Deserialize reads nothing.
 */
using System.IO;

namespace Network.Messages
{
    public class GS2U_AddPraise : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_GS2U_AddPraise;

        public GS2U_AddPraise()
        {

        }


               
        public new static BaseMessage Create( BinaryReader s)
        {
           GS2U_AddPraise p = new GS2U_AddPraise();
           p . Deserialize(s);
           return p;
        }
        public override MessageType GetId()
        {
            return (MessageType)ID;
        }




            
        public override int Deserialize(BinaryReader reader)
        {
            // With no reads in between, the start and end positions match, so this always returns
            // 0 and leaves the reader where it was.
            long start_position = reader.BaseStream.Position;
            return (int)(reader.BaseStream.Position - start_position);
        }
    }
}
