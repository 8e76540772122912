/*
 * Send-only guild deletion request with an empty body.
 */
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// 删除帮派请求
    /// </summary>
    public class U2GS_DeleteGuild : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_DeleteGuild;

        public U2GS_DeleteGuild()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_DeleteGuild;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long beginPos = writer.BaseStream.Position;

            // Nothing is written, so the reported length is 0 and no guild ID travels with the
            // request.
            return (int)(writer.BaseStream.Position - beginPos);
        }
    }
}
