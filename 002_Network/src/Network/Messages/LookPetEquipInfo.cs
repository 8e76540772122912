/*
 * Describes one pet equipment entry in LookPetInfo as an id byte and a level byte. Serialize and
 * Deserialize handle them in the same order.
 */
using System.IO;

namespace Network.Messages
{
    public class LookPetEquipInfo : SerializeAble
    {

        public byte m_equipID;

        public byte m_equipLv;

        public LookPetEquipInfo()
        {

        }


               




        #region ISerializeAble 成员

        public override int Serialize(BinaryWriter writer)
        {
            long start_position = writer.BaseStream.Position;

            MessageSerializer.Write_Byte(writer, m_equipID);
            MessageSerializer.Write_Byte(writer, m_equipLv);

            return (int)(writer.BaseStream.Position - start_position);
        }
        public override int Deserialize(BinaryReader reader)
        {
            long start_position = reader.BaseStream.Position;
            // Both fields are single bytes, so this id-then-level order must match Serialize or
            // the two values trade places.
            m_equipID = MessageSerializer.Read_Byte(reader);
            m_equipLv = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - start_position);
        }

        #endregion
    }
}
