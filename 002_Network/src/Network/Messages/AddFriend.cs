/*
 * Friend-request messages: the client sends a name in AddFriendRequest or
 * U2GS_AddPeerFriendRequest, and the server answers with a one-byte result code in
 * GS2U_AddFriendResult. Each body is written or read field by field through MessageSerializer.
 * Each Serialize or Deserialize returns how far the stream position moved. AddFriendRequest can
 * both write and read itself, while the other two classes each handle one direction only.
 */
using System.IO;


namespace Network.Messages
{
    /// <summary>
    /// 客户端申请好友
    /// </summary>
    public class AddFriendRequest : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_AddFriendRequest;

        /// <summary>
        /// Starts as an empty string, so Serialize has a value to write even if the caller never
        /// sets a name.
        /// </summary>
        public string m_friendName = string.Empty;

        public AddFriendRequest()
        {

        }

        /// <summary>
        /// Factory that builds the message and fills it from the stream at its current position. It
        /// returns the base type, so every decoded message shares one signature.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            AddFriendRequest msg = new AddFriendRequest();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_AddFriendRequest;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long beginPos = writer.BaseStream.Position;
            MessageSerializer.Write_String(writer, this.m_friendName);
            // The length is the position difference: a writer at 40 before and 46 after reports 6.
            // This needs a stream that supports Position.
            return (int)(writer.BaseStream.Position - beginPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;
            this.m_friendName = MessageSerializer.Read_String(reader);
            return (int)(reader.BaseStream.Position - beginPos);
        }
    }

    public class U2GS_AddPeerFriendRequest : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_AddPeerFriendRequest;

        /// <summary>
        /// This value is only ever written: the class overrides Serialize but not Deserialize.
        /// </summary>
        public string m_friendName = string.Empty;

        public U2GS_AddPeerFriendRequest()
        {

        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_AddPeerFriendRequest;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long beginPos = writer.BaseStream.Position;
            MessageSerializer.Write_String(writer, this.m_friendName);
            return (int)(writer.BaseStream.Position - beginPos);
        }
    }

    /// <summary>
    /// 服务器回复
    /// </summary>
    public class GS2U_AddFriendResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AddFriendResult;

        public byte m_resultcode;

        public GS2U_AddFriendResult()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AddFriendResult msg = new GS2U_AddFriendResult();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AddFriendResult;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long beginPos = reader.BaseStream.Position;

            // Reads the single byte the server sends; the meaning of each code is not defined
            // here.
            this.m_resultcode = MessageSerializer.Read_Byte(reader);

            return (int)(reader.BaseStream.Position - beginPos);
        }

    }

}
