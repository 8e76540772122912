/*
 * Describes one weapon entry of GS2U_LookRPInfo_Result as a byte id and two 16-bit levels, which
 * Serialize and Deserialize handle in the same order.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class LookGodWeaponInfo : SerializeAble
    {
        /// <summary>
        /// The id is one byte while both levels are 16-bit, so ids above 255 cannot be represented.
        /// </summary>
        public byte m_weaponID;
        public UInt16 m_weaponLevel;
        public UInt16 m_skillLevel;

        public LookGodWeaponInfo()
        {

        }



        #region ISerializeAble 成员

        public override int Serialize(BinaryWriter writer)
        {
            long start_position = writer.BaseStream.Position;

            // Weapon level is written before skill level. Both are UInt16, so swapping them would
            // go unnoticed by the reader.
            MessageSerializer.Write_Byte(writer, m_weaponID);
            MessageSerializer.Write_UInt16(writer, m_weaponLevel);
            MessageSerializer.Write_UInt16(writer, m_skillLevel);

            return (int)(writer.BaseStream.Position - start_position);
        }
        public override int Deserialize(BinaryReader reader)
        {
            long start_position = reader.BaseStream.Position;
            m_weaponID = MessageSerializer.Read_Byte(reader);
            m_weaponLevel = MessageSerializer.Read_UInt16(reader);
            m_skillLevel = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - start_position);
        }

        #endregion
    }
}
