/*
 * Carries one section of photo data: a type byte, a 64-bit role id, the section count, this
 * section's index and a list of bytes. Serialize and Deserialize handle the fields in the same
 * order, and Create builds an instance from a reader. The same class can therefore be both written
 * and read.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
    public class UpLoadingPhoto : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_UpLoadingPhoto;

        public byte m_type;

        public UInt64 m_roleID;

        /// <summary>
        /// m_sectionNum and m_sectionIndex are both bytes, so each ranges from 0 to 255.
        /// </summary>
        public byte m_sectionNum;

        public byte m_sectionIndex;

        /// <summary>
        /// Null until assigned or read; Deserialize replaces it with the list from ReadList_Byte.
        /// </summary>
        public List<byte> m_data;

        public UpLoadingPhoto()
        {

        }


               
        public new static BaseMessage Create( BinaryReader s)
        {
           UpLoadingPhoto p = new UpLoadingPhoto();
           p . Deserialize(s);
           return p;
        }
        public override MessageType GetId()
        {
            return (MessageType)ID;
        }



        #region ISerializeAble 成员

        public override int Serialize(BinaryWriter writer)
        {
            long start_position = writer.BaseStream.Position;

            MessageSerializer.Write_Byte(writer, m_type);
            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_Byte(writer, m_sectionNum);
            MessageSerializer.Write_Byte(writer, m_sectionIndex);
            // The data list comes last, after the fixed-width header fields, and Deserialize reads
            // it last as well.
            MessageSerializer.WriteList_Byte(writer, m_data);

            return (int)(writer.BaseStream.Position - start_position);
        }
        public override int Deserialize(BinaryReader reader)
        {
            long start_position = reader.BaseStream.Position;
            m_type = MessageSerializer.Read_Byte(reader);
            m_roleID = MessageSerializer.Read_UInt64(reader);
            m_sectionNum = MessageSerializer.Read_Byte(reader);
            m_sectionIndex = MessageSerializer.Read_Byte(reader);
            m_data = MessageSerializer.ReadList_Byte(reader);
            return (int)(reader.BaseStream.Position - start_position);
        }

        #endregion
    }
}
