/*
 * Describes one gem entry as a 16-bit gem id plus a slot byte, as an element of
 * GS2U_LookRPInfo_Result's gem list. It derives from SerializeAble, not BaseMessage, so it has no
 * message id or Create.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class LookGemInfo : SerializeAble
    {

        public UInt16 m_gemID;

        public byte m_slot;

        public LookGemInfo()
        {

        }


               




        #region ISerializeAble 成员

        public override int Serialize(BinaryWriter writer)
        {
            long start_position = writer.BaseStream.Position;

            // Both methods handle the id before the slot, which keeps the two layouts identical.
            MessageSerializer.Write_UInt16(writer, m_gemID);
            MessageSerializer.Write_Byte(writer, m_slot);

            return (int)(writer.BaseStream.Position - start_position);
        }
        public override int Deserialize(BinaryReader reader)
        {
            long start_position = reader.BaseStream.Position;
            m_gemID = MessageSerializer.Read_UInt16(reader);
            m_slot = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - start_position);
        }

        #endregion
    }
}
