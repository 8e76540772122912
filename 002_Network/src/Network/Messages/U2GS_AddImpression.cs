/*
 * Builds a client request carrying a target role id and an impression string. Only Serialize is
 * overridden, and it writes the id before the text.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class U2GS_AddImpression : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_U2GS_AddImpression;

        public UInt64 m_roleID;

        /// <summary>
        /// Defaults to string.Empty, so a request sent without setting it still has a string to
        /// write.
        /// </summary>
        public string m_impression = string.Empty;

        public U2GS_AddImpression()
        {

        }


               


        public override MessageType GetId()
        {
            return (MessageType)ID;
        }


        #region ISerializeAble 成员

        public override int Serialize(BinaryWriter writer)
        {
            long start_position = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64(writer, m_roleID);
            MessageSerializer.Write_String(writer, m_impression);

            return (int)(writer.BaseStream.Position - start_position);
        }

        #endregion
    }
}
