/*
 * Describes one pet skill in LookPetInfo's skill list as a 16-bit id, a level byte and a type
 * byte, written and read in that order.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class LookPetSkill : SerializeAble
    {

        public UInt16 m_petSkillId;

        public byte m_petSkillLv;

        public byte m_petSkillType;

        public LookPetSkill()
        {

        }


               




        #region ISerializeAble 成员

        public override int Serialize(BinaryWriter writer)
        {
            long start_position = writer.BaseStream.Position;

            // Level and type are both bytes, so only their position separates them; keep this
            // order the same as in Deserialize.
            MessageSerializer.Write_UInt16(writer, m_petSkillId);
            MessageSerializer.Write_Byte(writer, m_petSkillLv);
            MessageSerializer.Write_Byte(writer, m_petSkillType);

            return (int)(writer.BaseStream.Position - start_position);
        }
        public override int Deserialize(BinaryReader reader)
        {
            // Returns the bytes consumed as end position minus start position.
            long start_position = reader.BaseStream.Position;
            m_petSkillId = MessageSerializer.Read_UInt16(reader);
            m_petSkillLv = MessageSerializer.Read_Byte(reader);
            m_petSkillType = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - start_position);
        }

        #endregion
    }
}
