/*
 * Decodes a list of CopyMapStatHurt entries through the shared list reader, which hands each
 * element's bytes to that type. Create fills a new instance and returns it as a BaseMessage.
 */
namespace Network.Messages
{
    using System.Collections.Generic;
    using System.IO;

    public class GS2U_CopyMapStatHurtList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_CopyMapStatHurtList;
        /// <summary>
        /// Stays null until Deserialize assigns the list that the reader returns.
        /// </summary>
        public List<CopyMapStatHurt> m_statList;

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_CopyMapStatHurtList list = new GS2U_CopyMapStatHurtList();
            list.Deserialize(s);
            return list;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_CopyMapStatHurtList;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            this.m_statList = MessageSerializer.ReadList_CopyMapStatHurt(reader);
            return (int) (reader.BaseStream.Position - position);
        }
    }
}
