/*
 * Send-only recruit request carrying one 64-bit target code.
 */
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// 请求招收成员
    /// </summary>
    public class U2GS_Recruit : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Recruit;

        public ulong m_targetCode;             //被招收成员的角色绑定ID

        public U2GS_Recruit()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Recruit;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long beginPos = writer.BaseStream.Position;
            // This is the single field, so the returned length is exactly what Write_UInt64 wrote.
            MessageSerializer.Write_UInt64(writer, this.m_targetCode);
            return (int)(writer.BaseStream.Position - beginPos);
        }
    }

}
