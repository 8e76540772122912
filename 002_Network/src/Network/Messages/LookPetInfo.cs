/*
 * Describes the pet carried in GS2U_LookRPInfo_Result. Scalar fields for id, star, name, force,
 * m_petColNum and m_petRaw come first, then lists of LookPetSkill, LookPetEquipInfo and float
 * property values. Serialize and Deserialize walk the fields in the same order and hand the lists
 * to MessageSerializer helpers, so a pet record can sit nested inside a larger message.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    public class LookPetInfo : SerializeAble
    {

        public UInt16 m_petID;

        public byte m_petStar;

        /// <summary>
        /// Defaults to string.Empty, so Serialize has a string to write when no name was set.
        /// </summary>
        public string m_petname = string.Empty;

        public uint m_petForce;

        public UInt16 m_petColNum;

        public byte m_petRaw;

        /// <summary>
        /// The three lists start null and are filled only by Deserialize, or by a caller before
        /// Serialize.
        /// </summary>
        public List<LookPetSkill> m_petSkill;

        public List<LookPetEquipInfo> m_equalInfo;

        public List<float> m_petPropValues;

        public LookPetInfo()
        {

        }


               




        #region ISerializeAble 成员

        public override int Serialize(BinaryWriter writer)
        {
            long start_position = writer.BaseStream.Position;

            // This write order is the layout Deserialize reads back, so any field that is added or
            // moved must change both methods together.
            MessageSerializer.Write_UInt16(writer, m_petID);
            MessageSerializer.Write_Byte(writer, m_petStar);
            MessageSerializer.Write_String(writer, m_petname);
            MessageSerializer.Write_UInt32(writer, m_petForce);
            MessageSerializer.Write_UInt16(writer, m_petColNum);
            MessageSerializer.Write_Byte(writer, m_petRaw);
            MessageSerializer.WriteList_LookPetSkill(writer, m_petSkill);
            MessageSerializer.WriteList_LookPetEquipInfo(writer, m_equalInfo);
            MessageSerializer.WriteList_Single(writer, m_petPropValues);

            return (int)(writer.BaseStream.Position - start_position);
        }
        public override int Deserialize(BinaryReader reader)
        {
            long start_position = reader.BaseStream.Position;
            m_petID = MessageSerializer.Read_UInt16(reader);
            m_petStar = MessageSerializer.Read_Byte(reader);
            m_petname = MessageSerializer.Read_String(reader);
            m_petForce = MessageSerializer.Read_UInt32(reader);
            m_petColNum = MessageSerializer.Read_UInt16(reader);
            m_petRaw = MessageSerializer.Read_Byte(reader);
            m_petSkill = MessageSerializer.ReadList_LookPetSkill(reader);
            m_equalInfo = MessageSerializer.ReadList_LookPetEquipInfo(reader);
            m_petPropValues = MessageSerializer.ReadList_Single(reader);
            return (int)(reader.BaseStream.Position - start_position);
        }

        #endregion
    }
}
