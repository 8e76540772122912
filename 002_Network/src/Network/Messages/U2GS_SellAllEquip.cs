/*
 * Builds a client request with no body fields, so the MSG_U2GS_SellAllEquip type is all it
 * carries.
 */
using System.IO;

namespace Network.Messages
{
    public class U2GS_SellAllEquip : BaseMessage
    {
                public const MessageType ID = MessageType.MSG_U2GS_SellAllEquip;

        public U2GS_SellAllEquip()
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


            // Nothing is written, so the start and end positions match and the method returns 0.
            return (int)(writer.BaseStream.Position - start_position);
        }

        #endregion
    }
}
