/*
 * Builds a client request naming one goods item by its 64-bit UID and bag type. GS2U_LockGoods
 * reads back these two fields plus a locked flag.
 */
using System;
using System.IO;

namespace Network.Messages
{
    public class U2GS_LockGoods : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_U2GS_LockGoods;

        public UInt64 m_goodsUID;

        public byte m_bagType;

        public U2GS_LockGoods()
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

            // The UID comes before the bag type byte in the body, the same order GS2U_LockGoods
            // reads.
            MessageSerializer.Write_UInt64(writer, m_goodsUID);
            MessageSerializer.Write_Byte(writer, m_bagType);

            return (int)(writer.BaseStream.Position - start_position);
        }

        #endregion
    }
}
