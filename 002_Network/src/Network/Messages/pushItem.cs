/*
 * Serves as a list element describing one entry with sku, item ID, count, bind flag, price,
 * rebate, coin type and limit. Serialize and Deserialize must list the fields in exactly the same
 * order.
 */
namespace Network.Messages
{
    using System.IO;

    public class pushItem : SerializeAble
    {
        public byte m_coinType;
        public byte m_isBinded;
        public uint m_itemID;
        public byte m_limited;
        public ushort m_num;
        public uint m_price;
        public byte m_rebate;
        public uint m_sku;

        /// <summary>
        /// Write order is sku, item ID, num, isBinded, price, rebate, coinType, limited, which
        /// differs from the declaration order. A change here must be matched in Deserialize, or
        /// every later field would be read from the wrong bytes.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long position = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32(writer, this.m_sku);
            MessageSerializer.Write_UInt32(writer, this.m_itemID);
            MessageSerializer.Write_UInt16(writer, this.m_num);
            MessageSerializer.Write_Byte(writer, this.m_isBinded);
            MessageSerializer.Write_UInt32(writer, this.m_price);
            MessageSerializer.Write_Byte(writer, this.m_rebate);
            MessageSerializer.Write_Byte(writer, this.m_coinType);
            MessageSerializer.Write_Byte(writer, this.m_limited);
            return (int) (writer.BaseStream.Position - position);
        }

        /// <summary>
        /// Reads in the same order Serialize writes, and returns the bytes consumed as the position
        /// change.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long position = reader.BaseStream.Position;
            this.m_sku = MessageSerializer.Read_UInt32(reader);
            this.m_itemID = MessageSerializer.Read_UInt32(reader);
            this.m_num = MessageSerializer.Read_UInt16(reader);
            this.m_isBinded = MessageSerializer.Read_Byte(reader);
            this.m_price = MessageSerializer.Read_UInt32(reader);
            this.m_rebate = MessageSerializer.Read_Byte(reader);
            this.m_coinType = MessageSerializer.Read_Byte(reader);
            this.m_limited = MessageSerializer.Read_Byte(reader);
            return (int) (reader.BaseStream.Position - position);
        }
    }
}
