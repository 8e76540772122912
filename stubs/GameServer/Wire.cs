// Stand-in for the game's servers: the server's side of the client's message classes.
// The client's classes read what the server sends (Deserialize) and write what the client sends
// (Serialize); here each is mirrored field by field, so the server reads and writes the very same
// bodies with the project's MessageSerializer.
using System;
using System.Collections.Generic;
using System.IO;
using Network;
using Network.Messages;

namespace GameServerStandIn
{
    public static class Wire
    {
        /// <summary>Readers and writers that the areas' files add for the messages of their requests.</summary>
        static readonly Dictionary<MessageType, Func<BinaryReader, BaseMessage>> s_readers = new Dictionary<MessageType, Func<BinaryReader, BaseMessage>>();
        static readonly Dictionary<Type, Action<BinaryWriter, BaseMessage>> s_writers = new Dictionary<Type, Action<BinaryWriter, BaseMessage>>();

        public static void Reader(MessageType id, Func<BinaryReader, BaseMessage> read)
        {
            lock (s_readers)
            {
                s_readers[id] = read;
            }
        }

        public static void Writer<T>(Action<BinaryWriter, T> write) where T : BaseMessage
        {
            lock (s_writers)
            {
                s_writers[typeof(T)] = (w, m) => write(w, (T)m);
            }
        }

        /// <summary>The client's message with this id, filled from its body; null for ids the stand-in does not read.</summary>
        public static BaseMessage Read(MessageType id, BinaryReader r)
        {
            switch (id)
            {
                case MessageType.MSG_U2LS_Login_Normal:
                    {
                        U2LS_Login_Normal m = new U2LS_Login_Normal();
                        m.m_platformAccount = MessageSerializer.Read_String(r);
                        m.m_platformName = MessageSerializer.Read_String(r);
                        m.m_platformNickName = MessageSerializer.Read_String(r);
                        m.m_time = MessageSerializer.Read_Int64(r);
                        m.m_sign = MessageSerializer.Read_String(r);
                        m.m_deviceId = MessageSerializer.Read_String(r);
                        m.m_imei = MessageSerializer.Read_String(r);
                        m.m_idfa = MessageSerializer.Read_String(r);
                        m.m_mac = MessageSerializer.Read_String(r);
                        m.m_extParam = MessageSerializer.Read_String(r);
                        m.m_versionRes = MessageSerializer.Read_Int32(r);
                        m.m_versionExe = MessageSerializer.Read_Int32(r);
                        m.m_versionGame = MessageSerializer.Read_Int32(r);
                        m.m_versionPro = MessageSerializer.Read_Int32(r);
                        return m;
                    }
                case MessageType.MSG_U2LS_RequestGSLine:
                    return new U2LS_RequestGSLine();
                case MessageType.MSG_U2GS_RequestLogin:
                    {
                        U2GS_RequestLogin m = new U2GS_RequestLogin();
                        m.m_accountID = MessageSerializer.Read_UInt64(r);
                        m.m_key = MessageSerializer.Read_String(r);
                        m.m_protocolVer = MessageSerializer.Read_Int32(r);
                        return m;
                    }
                case MessageType.MSG_U2GS_RequestCreatePlayer:
                    {
                        U2GS_RequestCreatePlayer m = new U2GS_RequestCreatePlayer();
                        m.m_name = MessageSerializer.Read_String(r);
                        m.m_camp = MessageSerializer.Read_SByte(r);
                        m.m_career = MessageSerializer.Read_SByte(r);
                        return m;
                    }
                case MessageType.MSG_U2GS_RequestDeletePlayer:
                    {
                        U2GS_RequestDeletePlayer m = new U2GS_RequestDeletePlayer();
                        m.m_roleID = MessageSerializer.Read_UInt64(r);
                        return m;
                    }
                case MessageType.MSG_U2GS_SelPlayerEnterGame:
                    {
                        U2GS_SelPlayerEnterGame m = new U2GS_SelPlayerEnterGame();
                        m.m_roleID = MessageSerializer.Read_UInt64(r);
                        return m;
                    }
                case MessageType.MSG_U2GS_LoadedMap:
                    return new U2GS_LoadedMap();
                case MessageType.MSG_U2GS_ChatInfo:
                    {
                        U2GS_ChatInfo m = new U2GS_ChatInfo();
                        m.m_channel = MessageSerializer.Read_SByte(r);
                        m.m_receiverID = MessageSerializer.Read_UInt64(r);
                        m.m_receiverName = MessageSerializer.Read_String(r);
                        m.m_content = MessageSerializer.Read_String(r);
                        return m;
                    }
                case MessageType.MSG_U2GS_HeartBeat:
                    {
                        U2GS_HeartBeat m = new U2GS_HeartBeat();
                        m.m_time = MessageSerializer.Read_UInt32(r);
                        m.m_version = MessageSerializer.Read_UInt32(r);
                        return m;
                    }
                case MessageType.MSG_U2GS_HeartBeatReal:
                    {
                        U2GS_HeartBeatReal m = new U2GS_HeartBeatReal();
                        m.m_time = MessageSerializer.Read_UInt32(r);
                        return m;
                    }
            }
            Func<BinaryReader, BaseMessage> reader;
            lock (s_readers)
            {
                s_readers.TryGetValue(id, out reader);
            }
            return reader == null ? null : reader(r);
        }

        /// <summary>A client message of a class without Create, filled by its own Deserialize.</summary>
        public static T Read<T>(BinaryReader r) where T : BaseMessage, new()
        {
            T m = new T();
            m.Deserialize(r);
            return m;
        }

        /// <summary>Writes the body of a message the server sends, as the client's Deserialize reads it.</summary>
        public static void Write(BinaryWriter w, BaseMessage msg)
        {
            Action<BinaryWriter, BaseMessage> writer;
            lock (s_writers)
            {
                s_writers.TryGetValue(msg.GetType(), out writer);
            }
            if (writer != null)
            {
                writer(w, msg);
                return;
            }
            switch (msg)
            {
                case LS2U_LoginResult m:
                    MessageSerializer.Write_SByte(w, m.m_result);
                    MessageSerializer.Write_UInt64(w, m.m_accountID);
                    MessageSerializer.Write_String(w, m.m_identity);
                    MessageSerializer.Write_String(w, m.m_msg);
                    break;
                case LS2U_GameLineServerList m:
                    WriteList(w, m.m_gameServers);
                    break;
                case GS2U_UserPlayerList m:
                    WriteList(w, m.m_info);
                    break;
                case GS2U_CreatePlayerResult m:
                    MessageSerializer.Write_Int32(w, m.m_errorCode);
                    MessageSerializer.Write_UInt64(w, m.m_roleID);
                    break;
                case GS2U_DeletePlayerResult m:
                    MessageSerializer.Write_UInt64(w, m.m_roleID);
                    MessageSerializer.Write_Int32(w, m.m_errorCode);
                    break;
                case GS2U_SelPlayerResult m:
                    MessageSerializer.Write_Int32(w, m.m_result);
                    break;
                case GS2U_PlayerBaseInfo m:
                    m.m_baseInfo.Serialize(w);
                    break;
                case GS2U_PlayerInitEnd _:
                    break;
                case GS2U_MsgBoxTips m:
                    MessageSerializer.Write_Int32(w, m.m_code);
                    MessageSerializer.Write_String(w, m.m_msg);
                    break;
                case GS2U_Chatinfo m:
                    MessageSerializer.Write_SByte(w, m.m_channel);
                    MessageSerializer.Write_UInt64(w, m.m_senderID);
                    MessageSerializer.Write_UInt64(w, m.m_senderCode);
                    MessageSerializer.Write_String(w, m.m_senderName);
                    MessageSerializer.Write_SByte(w, m.m_senderVip);
                    MessageSerializer.Write_String(w, m.m_content);
                    break;
                case GS2U_PropSync m:
                    // The player's properties, which several areas' replies change.
                    MessageSerializer.Write_UInt64(w, m.m_code);
                    WriteList(w, m.m_ints);
                    WriteList(w, m.m_int64s);
                    WriteList(w, m.m_floats);
                    WriteList(w, m.m_strs);
                    break;
                case GS2U_HeartBeatAck m:
                    MessageSerializer.Write_UInt32(w, m.m_time);
                    MessageSerializer.Write_UInt32(w, m.m_version);
                    break;
                default:
                    // Messages both sides share (Any_ChangeMap) write themselves.
                    msg.Serialize(w);
                    break;
            }
        }

        public static void WriteList<T>(BinaryWriter w, System.Collections.Generic.List<T> list) where T : SerializeAble
        {
            int count = list == null ? 0 : list.Count;
            MessageSerializer.Write_UInt16(w, (ushort)count);
            for (int i = 0; i < count; ++i)
            {
                list[i].Serialize(w);
            }
        }
    }
}
