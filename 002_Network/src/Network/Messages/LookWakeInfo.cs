/*
 * Describes one wake entry of GS2U_LookRPInfo_Result as a card id byte and a level byte, with
 * matching Serialize and Deserialize.
 */
using System.IO;

namespace Network.Messages
{
    public class LookWakeInfo : SerializeAble
    {

        public byte m_cardID;

        public byte m_level;

        public LookWakeInfo()
        {

        }


               




        #region ISerializeAble 成员

        public override int Serialize(BinaryWriter writer)
        {
            // Returns the bytes written as the change in position; for example, a start of 100 and
            // an end of 102 gives 2.
            long start_position = writer.BaseStream.Position;

            MessageSerializer.Write_Byte(writer, m_cardID);
            MessageSerializer.Write_Byte(writer, m_level);

            return (int)(writer.BaseStream.Position - start_position);
        }
        public override int Deserialize(BinaryReader reader)
        {
            long start_position = reader.BaseStream.Position;
            m_cardID = MessageSerializer.Read_Byte(reader);
            m_level = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - start_position);
        }

        #endregion
    }
}
