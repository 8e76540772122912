/*
 * Reads a large reply describing one role. Fixed scalar fields come first, then the guild name
 * string and more scalars, and then a run of lists and nested records: equipment, gems, wake
 * cards, weapons, pet and personality info. Deserialize reads every field in one fixed order and
 * hands each list or nested type to a MessageSerializer helper. Create builds an instance from a
 * reader. The nested types defined alongside, such as LookPetInfo, follow the same field-by-field
 * pattern in their own Deserialize.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    public class GS2U_LookRPInfo_Result : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_GS2U_LookRPInfo_Result;

        public UInt64 m_roleID;

        public byte m_career;

        public byte m_level;

        public uint m_roleForce;

        public byte m_equipHonorLevel;

        public byte m_activePart;

        /// <summary>
        /// Starts as string.Empty and is replaced by the string read from the stream.
        /// </summary>
        public string m_guildName = string.Empty;

        public byte m_guileLevel;

        public Int16 m_vipLevel;

        public Int32 m_playerKillValue;

        public Int32 m_wingLevel;

        public Int32 m_arenaVal;

        /// <summary>
        /// All the list and nested-record fields stay null until Deserialize assigns them.
        /// </summary>
        public List<uint> m_titleList;

        public List<float> m_propValues;

        public List<EquipItemInfo> m_equips;

        public List<LookGemInfo> m_gemInfo;

        public List<uint> m_fashionList;

        public List<LookWakeInfo> m_wakeInfo;

        public List<LookGodWeaponInfo> m_weaponInfo;

        public LookPetInfo m_petInfo;

        public List<EquipRefineLevel> m_equipRefines;

        public List<EquipStarLevel> m_equipStar;

        public PlayerPersonalityInfo m_personalityInfo;

        public GS2U_LookRPInfo_Result()
        {

        }


               
        public new static BaseMessage Create( BinaryReader s)
        {
           GS2U_LookRPInfo_Result p = new GS2U_LookRPInfo_Result();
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
            // The reads must follow the sender's field order exactly: each value starts where the
            // previous one ended, so one misplaced read shifts every later field.
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_career = MessageSerializer.Read_Byte(reader);
            m_level = MessageSerializer.Read_Byte(reader);
            m_roleForce = MessageSerializer.Read_UInt32(reader);
            m_equipHonorLevel = MessageSerializer.Read_Byte(reader);
            m_activePart = MessageSerializer.Read_Byte(reader);
            m_guildName = MessageSerializer.Read_String(reader);
            m_guileLevel = MessageSerializer.Read_Byte(reader);
            m_vipLevel = MessageSerializer.Read_Int16(reader);
            m_playerKillValue = MessageSerializer.Read_Int32(reader);
            m_wingLevel = MessageSerializer.Read_Int32(reader);
            m_arenaVal = MessageSerializer.Read_Int32(reader);
            // m_titleList and m_fashionList both use ReadList_UInt32 and are told apart only by
            // their position in the stream.
            m_titleList = MessageSerializer.ReadList_UInt32(reader);
            m_propValues = MessageSerializer.ReadList_Single(reader);
            m_equips = MessageSerializer.ReadList_EquipItemInfo(reader);
            m_gemInfo = MessageSerializer.ReadList_LookGemInfo(reader);
            m_fashionList = MessageSerializer.ReadList_UInt32(reader);
            m_wakeInfo = MessageSerializer.ReadList_LookWakeInfo(reader);
            m_weaponInfo = MessageSerializer.ReadList_LookGodWeaponInfo(reader);
            m_petInfo = MessageSerializer.Read_LookPetInfo(reader);
            m_equipRefines = MessageSerializer.ReadList_EquipRefineLevel(reader);
            m_equipStar = MessageSerializer.ReadList_EquipStarLevel(reader);
            m_personalityInfo = MessageSerializer.Read_PlayerPersonalityInfo(reader);
            // The count covers the whole body, including the string, every list and the nested pet
            // and personality records.
            return (int)(reader.BaseStream.Position - start_position);
        }
    }
}
