/*
 * Defines four message types exchanged with the game server. Each type pairs a MessageType
 * identifier with code that moves its fields through a BinaryReader or BinaryWriter using
 * MessageSerializer. Every Serialize and Deserialize records the stream position first and returns
 * how far the stream advanced, so callers get a byte count without knowing the field sizes.
 * GS2U_BindPhoneResult and BindPhoneAwardGet expose a static Create that builds an instance and
 * fills it from the reader in one step. U2GS_SignIn and U2GS_AccuReward only have Serialize.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;

namespace Network.Messages
{
    public class GS2U_BindPhoneResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BindPhoneResult;
        public bool m_isSuccess;
        public GS2U_BindPhoneResult() { }
        /// <summary>
        /// Factory used to read this message: it builds an empty instance, lets Deserialize consume
        /// the fields from the reader's current position, and discards the byte count Deserialize
        /// returns.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BindPhoneResult newVar = new GS2U_BindPhoneResult();
            newVar.Deserialize(s);
            return newVar;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BindPhoneResult;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            m_isSuccess = MessageSerializer.Read_Boolean(reader);
            // The long position difference is cast to int. For example, a stream that moves from
            // 100 to 112 gives 12.
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }

    public class BindPhoneAwardGet : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_BindPhoneAwardGet;
        public BindPhoneAwardGet() { }
        public static BaseMessage Create(BinaryReader s)
        {
            BindPhoneAwardGet newVar = new BindPhoneAwardGet();
            newVar.Deserialize(s);
            return newVar;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_BindPhoneAwardGet;
        }
        public override int Serialize(BinaryWriter writer)
        {
            // The message carries no fields, so nothing is written and the returned count is 0.
            // Deserialize below is likewise a no-op that returns 0.
            long originalPos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - originalPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }

    public class U2GS_SignIn : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_SignIn;
        
        public U2GS_SignIn() { }
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_SignIn;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long originalPos = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - originalPos);
        }
    }

    public class U2GS_AccuReward : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_AccuReward;
        public byte m_id;
        public U2GS_AccuReward() { }
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_AccuReward;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long originalPos = writer.BaseStream.Position;
            // m_id is the whole payload. Because it is a byte, only values 0 to 255 can be sent.
            MessageSerializer.Write_Byte(writer, m_id);
            return (int)(writer.BaseStream.Position - originalPos);
        }
    }
}
