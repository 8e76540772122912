/*
 * Reads a reply whose whole body is one ImpressionInfo record, which Deserialize obtains from
 * MessageSerializer.Read_ImpressionInfo.
 */
using System.IO;

namespace Network.Messages
{
    public class GS2U_GainImpression : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_GS2U_GainImpression;

        /// <summary>
        /// Null until Deserialize runs; afterward it holds the object the serializer returned for
        /// this body.
        /// </summary>
        public ImpressionInfo m_impression;

        public GS2U_GainImpression()
        {

        }


               
        public new static BaseMessage Create( BinaryReader s)
        {
           GS2U_GainImpression p = new GS2U_GainImpression();
           p . Deserialize(s);
           return p;
        }
        public override MessageType GetId()
        {
            return (MessageType)ID;
        }




            
        public override int Deserialize(BinaryReader reader)
        {
            // The returned count includes every byte the nested ImpressionInfo consumed.
            long start_position = reader.BaseStream.Position;
            m_impression = MessageSerializer.Read_ImpressionInfo(reader);
            return (int)(reader.BaseStream.Position - start_position);
        }
    }
}
