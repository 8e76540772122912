/*
 * Defines the typed payloads exchanged with a game server. Classes prefixed GS2U are filled from
 * incoming binary data, classes prefixed U2GS are written to outgoing data, and three
 * SerializeAble classes serve as element types inside server lists. Each message class pairs a
 * public constant ID with a GetId override that returns the same MessageType. GS2U classes add a
 * static Create that builds an instance and fills it by calling Deserialize on the given reader.
 * Each Serialize or Deserialize passes the fields to MessageSerializer helpers in a fixed order
 * and returns how far the stream position moved, so that order is the wire layout.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// Incoming message whose whole payload is one list of 64-bit codes, read by ReadList_UInt64.
    /// </summary>
    public class GS2U_BroadcastDisapear : BaseMessage
    {
        /// <summary>
        /// Public constant equal to what GetId returns, so other code can compare a type against
        /// this class without creating an instance.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_BroadcastDisapear;

        /// <summary>
        /// The constructor body is empty, so fields keep their defaults until Deserialize runs:
        /// zero for numbers and null for the list.
        /// </summary>
        public GS2U_BroadcastDisapear()
            : base()
        {
            
        }

        /// <summary>
        /// Static factory with the same shape in every incoming class: it takes only a reader and
        /// returns BaseMessage, so these factories can be stored and called the same way. The byte
        /// count that Deserialize returns is discarded here, and the caller sees consumption only
        /// through the stream's own Position.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BroadcastDisapear message = new GS2U_BroadcastDisapear();
            message.Deserialize(s);

            return message;
        }

        /// <summary>
        /// Overrides BaseMessage so that code holding a BaseMessage reference can learn the
        /// concrete kind, and it must stay equal to the ID constant above.
        /// </summary>
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BroadcastDisapear;
        }

        public override int Deserialize(BinaryReader reader)
        {
            // Position is captured before any read so the return value can be worked out as a
            // difference. For example, a stream at 40 that stands at 52 after the list is read
            // yields 12. This needs a BaseStream whose Position can be read.
            long begin = reader.BaseStream.Position;

            // The field is replaced by the list the helper builds, so any list held before
            // Deserialize is dropped rather than appended to.
            m_code = MessageSerializer.ReadList_UInt64(reader);

            return (int)(reader.BaseStream.Position - begin);
        }

        //[0]code list<uint64>
        public System.Collections.Generic.List<ulong> m_code;
        
    }

    /// <summary>
    /// Incoming chat line carrying a channel, the sender's ID, code, name and VIP byte, and then
    /// the text.
    /// </summary>
    public class GS2U_Chatinfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Chatinfo;

        public GS2U_Chatinfo()
            : base()
        {
            
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Chatinfo message = new GS2U_Chatinfo();
            message.Deserialize(s);

            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Chatinfo;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long begin = reader.BaseStream.Position;

            // Reads run strictly in the order channel, sender ID, sender code, sender name, sender
            // VIP, content. Because the VIP byte sits between two strings, where it lies and where
            // the content begins both depend on how much Read_String consumed for the name.
            m_channel = MessageSerializer.Read_SByte(reader);
            m_senderID = MessageSerializer.Read_UInt64(reader);
            m_senderCode = MessageSerializer.Read_UInt64(reader);
            m_senderName = MessageSerializer.Read_String(reader);
            m_senderVip = MessageSerializer.Read_SByte(reader);
            // The content string is read last, so the returned count covers all six fields,
            // including both variable-length strings.
            m_content = MessageSerializer.Read_String(reader);

            return (int)(reader.BaseStream.Position - begin);
        }

        //[0]channel int8
        public sbyte m_channel;
        //[1]senderID uint64
        public ulong m_senderID;
        //[2]senderCode uint64
        public ulong m_senderCode;
        //[3]senderName string
        public System.String m_senderName = string.Empty;
        //[4]senderVIP int8
        public sbyte m_senderVip;
        //[5]content string
        public System.String m_content = string.Empty;
        
    }

    /// <summary>
    /// Outgoing counterpart of the incoming chat message. It names a receiver by ID and name
    /// instead of a sender, and it carries no VIP field.
    /// </summary>
    public class U2GS_ChatInfo : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ChatInfo;

        public U2GS_ChatInfo()
            : base()
        {
            
            
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ChatInfo;
        }

        /// <summary>
        /// The returned count is the writer position after the writes minus the position before, so
        /// it includes whatever Write_String emits for each of the two strings.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long begin = writer.BaseStream.Position;

            MessageSerializer.Write_SByte(writer, m_channel);
            MessageSerializer.Write_UInt64(writer, m_receiverID);
            // Both strings are initialised to string.Empty rather than null, so a message sent
            // without setting them still passes a string instance to Write_String.
            MessageSerializer.Write_String(writer, m_receiverName);
            MessageSerializer.Write_String(writer, m_content);

            return (int)(writer.BaseStream.Position - begin);
        }

        //[0]channel int8
        public sbyte m_channel;
        //[1]receiverID uint64
        public ulong m_receiverID;
        //[2]receiverName string
        public System.String m_receiverName = string.Empty;
        //[3]content string
        public System.String m_content = string.Empty;
        
    }

    /// <summary>
    /// Outgoing voice data made of count and index bytes, a player code, a key and a byte list.
    /// Count and index are Byte, so each is limited to 0–255.
    /// </summary>
    public class U2GS_ChatVoice : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ChatVoice;

        public U2GS_ChatVoice()
            : base()
        {
            
            
            
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ChatVoice;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long begin = writer.BaseStream.Position;

            // The write order is count, index, playerCode, key, data, which is the same order
            // GS2U_RespChatVoice reads. Changing it here breaks that symmetry.
            MessageSerializer.Write_Byte(writer, m_count);
            MessageSerializer.Write_Byte(writer, m_index);
            MessageSerializer.Write_UInt64(writer, m_playerCode);
            MessageSerializer.Write_UInt32(writer, m_key);
            // m_data has no initialiser, so it is null until a caller assigns a list. It is
            // written last, so the total returned count grows with its length.
            MessageSerializer.WriteList_Byte(writer, m_data);

            return (int)(writer.BaseStream.Position - begin);
        }

        //[0]count uint8
        public System.Byte m_count;
        //[1]index uint8
        public System.Byte m_index;
        //[2]playerCode uint64
        public ulong m_playerCode;
        //[3]key uint32
        public System.UInt32 m_key;
        //[4]data list<uint8>
        public System.Collections.Generic.List<byte> m_data;
        
    }

    /// <summary>
    /// Outgoing request holding only a player code and a key, the same two values, in the same
    /// order, that open GS2U_RespChatVoiceError.
    /// </summary>
    public class U2GS_ReqChatVoice : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ReqChatVoice;

        public U2GS_ReqChatVoice()
            : base()
        {
            
            
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ReqChatVoice;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long begin = writer.BaseStream.Position;

            // Only two fixed-width fields are written, so the returned count does not vary with
            // content.
            MessageSerializer.Write_UInt64(writer, m_playerCode);
            MessageSerializer.Write_UInt32(writer, m_key);

            return (int)(writer.BaseStream.Position - begin);
        }

        //[0]playerCode uint64
        public ulong m_playerCode;
        //[1]key uint32
        public System.UInt32 m_key;
        
    }

    /// <summary>
    /// Incoming voice data with the same five fields, in the same order, as U2GS_ChatVoice.
    /// </summary>
    public class GS2U_RespChatVoice : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RespChatVoice;

        public GS2U_RespChatVoice()
            : base()
        {
            
            
            
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_RespChatVoice message = new GS2U_RespChatVoice();
            message.Deserialize(s);

            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RespChatVoice;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long begin = reader.BaseStream.Position;

            // The four scalar fields are read before the byte list, so a change to any of their
            // types shifts where the list starts.
            m_count = MessageSerializer.Read_Byte(reader);
            m_index = MessageSerializer.Read_Byte(reader);
            m_playerCode = MessageSerializer.Read_UInt64(reader);
            m_key = MessageSerializer.Read_UInt32(reader);
            // ReadList_Byte decides how many bytes the list takes, so this method's return value
            // varies from message to message even though the other fields are fixed.
            m_data = MessageSerializer.ReadList_Byte(reader);

            return (int)(reader.BaseStream.Position - begin);
        }

        //[0]count uint8
        public System.Byte m_count;
        //[1]index uint8
        public System.Byte m_index;
        //[2]playerCode uint64
        public ulong m_playerCode;
        //[3]key uint32
        public System.UInt32 m_key;
        //[4]data list<uint8>
        public System.Collections.Generic.List<byte> m_data;
        
    }

    /// <summary>
    /// Incoming failure report for a voice request, matched by player code and key and carrying a
    /// one-byte error code (0–255).
    /// </summary>
    public class GS2U_RespChatVoiceError : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RespChatVoiceError;

        public GS2U_RespChatVoiceError()
            : base()
        {
            
            
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_RespChatVoiceError message = new GS2U_RespChatVoiceError();
            message.Deserialize(s);

            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RespChatVoiceError;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long begin = reader.BaseStream.Position;

            // Player code and key come first in the same order as U2GS_ReqChatVoice, and the error
            // byte follows them.
            m_playerCode = MessageSerializer.Read_UInt64(reader);
            m_key = MessageSerializer.Read_UInt32(reader);
            m_errorCode = MessageSerializer.Read_Byte(reader);

            return (int)(reader.BaseStream.Position - begin);
        }

        //[0]playerCode uint64
        public ulong m_playerCode;
        //[1]key uint32
        public System.UInt32 m_key;
        //[2]errorCode uint8
        public System.Byte m_errorCode;
        
    }

    /// <summary>
    /// Incoming chat failure carrying one signed 32-bit reason, which, unlike most codes in these
    /// messages, can be negative.
    /// </summary>
    public class GS2U_ChatErrorResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ChatErrorResult;

        public GS2U_ChatErrorResult()
            : base()
        {
            
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ChatErrorResult message = new GS2U_ChatErrorResult();
            message.Deserialize(s);

            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ChatErrorResult;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long begin = reader.BaseStream.Position;

            m_reason = MessageSerializer.Read_Int32(reader);

            return (int)(reader.BaseStream.Position - begin);
        }

        //[0]reason int32
        public System.Int32 m_reason;
        
    }

    /// <summary>
    /// Incoming general error made of an unsigned 32-bit code followed by a list of string
    /// parameters.
    /// </summary>
    public class GS2U_Error : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_Error;

        public GS2U_Error()
            : base()
        {
            
            
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Error message = new GS2U_Error();
            message.Deserialize(s);

            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Error;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long begin = reader.BaseStream.Position;

            // The code is read before the list, so an error with an empty parameter list still
            // yields its code.
            m_errorCode = MessageSerializer.Read_UInt32(reader);
            // The parameter list replaces the field outright. The constructor leaves the field
            // null, so it holds no list until Deserialize has run.
            m_params = MessageSerializer.ReadList_String(reader);

            return (int)(reader.BaseStream.Position - begin);
        }

        //[0]errorCode uint32
        public System.UInt32 m_errorCode;
        //[1]params list<string>
        public System.Collections.Generic.List<string> m_params;
        
    }

    /// <summary>
    /// Incoming error carrying only the unsigned 32-bit code, with no parameter list, unlike
    /// GS2U_Error.
    /// </summary>
    public class GS2U_TipsError : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TipsError;

        public GS2U_TipsError()
            : base()
        {
            
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_TipsError message = new GS2U_TipsError();
            message.Deserialize(s);

            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TipsError;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long begin = reader.BaseStream.Position;

            m_errorCode = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - begin);
        }

        //[0]errorCode uint32
        public System.UInt32 m_errorCode;
        
    }

    /// <summary>
    /// Incoming tip made of a one-byte type, a text string and a list of string parameters.
    /// </summary>
    public class GS2U_TipsString : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TipsString;

        public GS2U_TipsString()
            : base()
        {
            
            
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_TipsString message = new GS2U_TipsString();
            message.Deserialize(s);

            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TipsString;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long begin = reader.BaseStream.Position;

            // The read order is type, then tips, then params. The field declarations below list
            // params before tips, but only the order of these calls sets the wire layout.
            m_type = MessageSerializer.Read_Byte(reader);
            m_tips = MessageSerializer.Read_String(reader);
            m_params = MessageSerializer.ReadList_String(reader);

            return (int)(reader.BaseStream.Position - begin);
        }

        //[0]type uint8
        public System.Byte m_type;
        //[2]params list<string>
        public System.Collections.Generic.List<string> m_params;
        //[1]tips string
        public System.String m_tips = string.Empty;
        
    }

    /// <summary>
    /// Incoming experience change. Current experience is unsigned, while the added amount is a
    /// signed Int32, so a change such as -50 can be carried.
    /// </summary>
    public class GS2U_PlayerAddExp : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PlayerAddExp;

        public GS2U_PlayerAddExp()
            : base()
        {
            
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PlayerAddExp message = new GS2U_PlayerAddExp();
            message.Deserialize(s);

            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PlayerAddExp;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long begin = reader.BaseStream.Position;

            // The unsigned current value is read before the signed delta, and swapping the two
            // calls would read each field from the other's bytes.
            m_curExp = MessageSerializer.Read_UInt32(reader);
            m_addExp = MessageSerializer.Read_Int32(reader);

            return (int)(reader.BaseStream.Position - begin);
        }

        //[0]curExp uint32
        public System.UInt32 m_curExp;
        //[1]addExp int32
        public System.Int32 m_addExp;
        
    }

    /// <summary>
    /// Incoming level-up notice made of a 64-bit code, then current, maximum and added experience
    /// as unsigned 32-bit values, then the new level as one byte.
    /// </summary>
    public class GS2U_PlayerLevelUp : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PlayerLevelUp;

        public GS2U_PlayerLevelUp()
            : base()
        {
            
            
            
            
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PlayerLevelUp message = new GS2U_PlayerLevelUp();
            message.Deserialize(s);

            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PlayerLevelUp;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long begin = reader.BaseStream.Position;

            // Unlike GS2U_PlayerAddExp, added experience here is unsigned, so it cannot express a
            // decrease.
            m_code = MessageSerializer.Read_UInt64(reader);
            m_curExp = MessageSerializer.Read_UInt32(reader);
            m_maxExp = MessageSerializer.Read_UInt32(reader);
            m_addExp = MessageSerializer.Read_UInt32(reader);
            // The level is a Byte, so values above 255 cannot be represented.
            m_level = MessageSerializer.Read_Byte(reader);

            return (int)(reader.BaseStream.Position - begin);
        }

        //[0]code uint64
        public ulong m_code;
        //[1]curExp uint32
        public System.UInt32 m_curExp;
        //[2]maxExp uint32
        public System.UInt32 m_maxExp;
        //[3]addExp uint32
        public System.UInt32 m_addExp;
        //[4]level uint8
        public System.Byte m_level;
        
    }

    /// <summary>
    /// Incoming wealth update made of an unsigned 32-bit type and amount followed by a 16-bit
    /// reason (0–65535).
    /// </summary>
    public class GS2U_PlayerChangedWealth : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_PlayerChangedWealth;

        public GS2U_PlayerChangedWealth()
            : base()
        {
            
            
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PlayerChangedWealth message = new GS2U_PlayerChangedWealth();
            message.Deserialize(s);

            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PlayerChangedWealth;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long begin = reader.BaseStream.Position;

            m_type = MessageSerializer.Read_UInt32(reader);
            m_wealth = MessageSerializer.Read_UInt32(reader);
            // The reason is a UInt16 while the two fields before it are UInt32, so the helper used
            // must match the width exactly or every later byte is misread.
            m_reason = MessageSerializer.Read_UInt16(reader);

            return (int)(reader.BaseStream.Position - begin);
        }

        //[0]type uint32
        public System.UInt32 m_type;
        //[1]wealth uint32
        public System.UInt32 m_wealth;
        //[2]reason uint16
        public System.UInt16 m_reason;
        
    }

    /// <summary>
    /// Element type for mission object lists. It has no ID or GetId and implements both Serialize
    /// and Deserialize, with the same five fields in the same order.
    /// </summary>
    public class MissionObjectInfo : SerializeAble
    {

        public MissionObjectInfo()
        {
            
            
            
            
            
        }

        /// <summary>
        /// Writes code, id, x, y and rotW. Deserialize below reads the same five in the same order,
        /// so the two methods must be changed together.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long begin = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64(writer, m_code);
            MessageSerializer.Write_UInt32(writer, m_id);
            MessageSerializer.Write_Single(writer, m_x);
            MessageSerializer.Write_Single(writer, m_y);
            MessageSerializer.Write_Single(writer, m_rotW);

            return (int)(writer.BaseStream.Position - begin);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long begin = reader.BaseStream.Position;

            // The reads mirror Serialize call for call, so a reader positioned at an element
            // written by Serialize ends exactly where that element's writes ended.
            m_code = MessageSerializer.Read_UInt64(reader);
            m_id = MessageSerializer.Read_UInt32(reader);
            m_x = MessageSerializer.Read_Single(reader);
            m_y = MessageSerializer.Read_Single(reader);
            m_rotW = MessageSerializer.Read_Single(reader);

            return (int)(reader.BaseStream.Position - begin);
        }

        //[0]code uint64
        public ulong m_code;
        //[1]id uint32
        public System.UInt32 m_id;
        //[2]x float
        public System.Single m_x;
        //[3]y float
        public System.Single m_y;
        //[4]rotW float
        public System.Single m_rotW;
        
    }

    /// <summary>
    /// Incoming message whose whole payload is a list of MissionObjectInfo entries.
    /// </summary>
    public class GS2U_MissionObjectList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_MissionObjectList;

        public GS2U_MissionObjectList()
            : base()
        {
            
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_MissionObjectList message = new GS2U_MissionObjectList();
            message.Deserialize(s);

            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_MissionObjectList;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long begin = reader.BaseStream.Position;

            // ReadList_MissionObjectInfo builds the whole list, and the returned count spans every
            // element it read.
            m_missionObj_list = MessageSerializer.ReadList_MissionObjectInfo(reader);

            return (int)(reader.BaseStream.Position - begin);
        }

        //[0]missionObj_list list<MissionObjectInfo>
        public System.Collections.Generic.List<MissionObjectInfo> m_missionObj_list;
        
    }

    /// <summary>
    /// Element type for task item lists, with exactly the same five fields, types and order as
    /// MissionObjectInfo.
    /// </summary>
    public class TaskUseItem : SerializeAble
    {

        public TaskUseItem()
        {
            
            
            
            
            
        }

        /// <summary>
        /// Writes code, id, x, y and rotW, the same sequence that Deserialize below reads back.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long begin = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64(writer, m_code);
            MessageSerializer.Write_UInt32(writer, m_id);
            MessageSerializer.Write_Single(writer, m_x);
            MessageSerializer.Write_Single(writer, m_y);
            MessageSerializer.Write_Single(writer, m_rotW);

            return (int)(writer.BaseStream.Position - begin);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long begin = reader.BaseStream.Position;

            m_code = MessageSerializer.Read_UInt64(reader);
            m_id = MessageSerializer.Read_UInt32(reader);
            m_x = MessageSerializer.Read_Single(reader);
            m_y = MessageSerializer.Read_Single(reader);
            m_rotW = MessageSerializer.Read_Single(reader);

            return (int)(reader.BaseStream.Position - begin);
        }

        //[0]code uint64
        public ulong m_code;
        //[1]id uint32
        public System.UInt32 m_id;
        //[2]x float
        public System.Single m_x;
        //[3]y float
        public System.Single m_y;
        //[4]rotW float
        public System.Single m_rotW;
        
    }

    /// <summary>
    /// Incoming message whose whole payload is a list of TaskUseItem entries.
    /// </summary>
    public class GS2U_TaskUseItemList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_TaskUseItemList;

        public GS2U_TaskUseItemList()
            : base()
        {
            
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_TaskUseItemList message = new GS2U_TaskUseItemList();
            message.Deserialize(s);

            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TaskUseItemList;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long begin = reader.BaseStream.Position;

            // The list helper is specific to TaskUseItem, so the element layout it expects is the
            // one TaskUseItem.Deserialize defines.
            m_useItemlist = MessageSerializer.ReadList_TaskUseItem(reader);

            return (int)(reader.BaseStream.Position - begin);
        }

        //[0]useItemlist list<TaskUseItem>
        public System.Collections.Generic.List<TaskUseItem> m_useItemlist;
        
    }

    /// <summary>
    /// Outgoing request carrying one 64-bit friend ID.
    /// </summary>
    public class U2GS_getFriendPos : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_getFriendPos;

        public U2GS_getFriendPos()
            : base()
        {
            
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_getFriendPos;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long begin = writer.BaseStream.Position;

            MessageSerializer.Write_UInt64(writer, m_friendID);

            return (int)(writer.BaseStream.Position - begin);
        }

        //[0]friendID uint64
        public ulong m_friendID;
        
    }

    /// <summary>
    /// Outgoing move request made of a map ID followed by x and y as floats. Unlike the list entry
    /// types, it sends no rotation.
    /// </summary>
    public class U2GS_Transfer2NewPos : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Transfer2NewPos;

        public U2GS_Transfer2NewPos()
            : base()
        {
            
            
            
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Transfer2NewPos;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long begin = writer.BaseStream.Position;

            // The map ID is written before the coordinates, and the receiver depends on that
            // order.
            MessageSerializer.Write_UInt32(writer, m_mapID);
            MessageSerializer.Write_Single(writer, m_x);
            MessageSerializer.Write_Single(writer, m_y);

            return (int)(writer.BaseStream.Position - begin);
        }

        //[0]mapID uint32
        public System.UInt32 m_mapID;
        //[1]x float
        public System.Single m_x;
        //[2]y float
        public System.Single m_y;
        
    }

    /// <summary>
    /// Outgoing request with a 16-bit copy map ID (0–65535). GS2U_InvateEnterCopyMap,
    /// U2GS_ResetCopyMap and GS2U_ResetCopyMap carry the same single field.
    /// </summary>
    public class U2GS_EnterCopyMap : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_EnterCopyMap;

        public U2GS_EnterCopyMap()
            : base()
        {
            
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_EnterCopyMap;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long begin = writer.BaseStream.Position;

            MessageSerializer.Write_UInt16(writer, m_copyMapID);

            return (int)(writer.BaseStream.Position - begin);
        }

        //[0]copyMapID uint16
        public System.UInt16 m_copyMapID;
        
    }

    /// <summary>
    /// Outgoing message with no fields, identified only by its type.
    /// </summary>
    public class U2GS_LeaveCopyMap : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_LeaveCopyMap;

        public U2GS_LeaveCopyMap()
            : base()
        {
            
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_LeaveCopyMap;
        }

        /// <summary>
        /// Nothing is written between the two position reads, so this method always returns 0.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long begin = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position - begin);
        }
    }

    /// <summary>
    /// Incoming message carrying one 16-bit copy map ID.
    /// </summary>
    public class GS2U_InvateEnterCopyMap : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_InvateEnterCopyMap;

        public GS2U_InvateEnterCopyMap()
            : base()
        {
            
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_InvateEnterCopyMap message = new GS2U_InvateEnterCopyMap();
            message.Deserialize(s);

            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_InvateEnterCopyMap;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long begin = reader.BaseStream.Position;

            m_copyMapID = MessageSerializer.Read_UInt16(reader);

            return (int)(reader.BaseStream.Position - begin);
        }

        //[0]copyMapID uint16
        public System.UInt16 m_copyMapID;
        
    }

    /// <summary>
    /// Outgoing reset request with the same single UInt16 layout that GS2U_ResetCopyMap reads.
    /// </summary>
    public class U2GS_ResetCopyMap : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ResetCopyMap;

        public U2GS_ResetCopyMap()
            : base()
        {
            
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ResetCopyMap;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long begin = writer.BaseStream.Position;

            MessageSerializer.Write_UInt16(writer, m_copyMapID);

            return (int)(writer.BaseStream.Position - begin);
        }

        //[0]copyMapID uint16
        public System.UInt16 m_copyMapID;
        
    }

    /// <summary>
    /// Incoming reset notice for a 16-bit copy map ID.
    /// </summary>
    public class GS2U_ResetCopyMap : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ResetCopyMap;

        public GS2U_ResetCopyMap()
            : base()
        {
            
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ResetCopyMap message = new GS2U_ResetCopyMap();
            message.Deserialize(s);

            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ResetCopyMap;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long begin = reader.BaseStream.Position;

            m_copyMapID = MessageSerializer.Read_UInt16(reader);

            return (int)(reader.BaseStream.Position - begin);
        }

        //[0]copyMapID uint16
        public System.UInt16 m_copyMapID;
        
    }

    /// <summary>
    /// Element type for copy map progress lists. It holds a target ID, a one-byte target type, and
    /// current and total counts as UInt16, and is serialized and deserialized in the same order.
    /// </summary>
    public class CopyObj : SerializeAble
    {

        public CopyObj()
        {
            
            
            
            
        }

        public override int Serialize(BinaryWriter writer)
        {
            long begin = writer.BaseStream.Position;

            // Each count is a UInt16, so a total above 65535 cannot be represented, and the target
            // type byte sits between the ID and the counts.
            MessageSerializer.Write_UInt16(writer, m_targetID);
            MessageSerializer.Write_Byte(writer, m_targetType);
            MessageSerializer.Write_UInt16(writer, m_curNumber);
            MessageSerializer.Write_UInt16(writer, m_allNumber);

            return (int)(writer.BaseStream.Position - begin);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long begin = reader.BaseStream.Position;

            // The reads mirror Serialize exactly, and any field added to one method must be added
            // at the same position in the other.
            m_targetID = MessageSerializer.Read_UInt16(reader);
            m_targetType = MessageSerializer.Read_Byte(reader);
            m_curNumber = MessageSerializer.Read_UInt16(reader);
            m_allNumber = MessageSerializer.Read_UInt16(reader);

            return (int)(reader.BaseStream.Position - begin);
        }

        //[0]targetID uint16
        public System.UInt16 m_targetID;
        //[1]targetType uint8
        public System.Byte m_targetType;
        //[2]curNumber uint16
        public System.UInt16 m_curNumber;
        //[3]allNumber uint16
        public System.UInt16 m_allNumber;
        
    }

    /// <summary>
    /// Incoming progress report made of current and total schedule bytes followed by a list of
    /// CopyObj entries.
    /// </summary>
    public class GS2U_CopyMapProcess : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_CopyMapProcess;

        public GS2U_CopyMapProcess()
            : base()
        {
            
            
            
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_CopyMapProcess message = new GS2U_CopyMapProcess();
            message.Deserialize(s);

            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_CopyMapProcess;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long begin = reader.BaseStream.Position;

            // The two schedule bytes are read before the list, so a change to either field's type
            // shifts where the list begins.
            m_curSchedule = MessageSerializer.Read_Byte(reader);
            m_allSchedule = MessageSerializer.Read_Byte(reader);
            m_scheduleList = MessageSerializer.ReadList_CopyObj(reader);

            return (int)(reader.BaseStream.Position - begin);
        }

        //[0]curSchedule uint8
        public System.Byte m_curSchedule;
        //[1]allSchedule uint8
        public System.Byte m_allSchedule;
        //[2]scheduleList list<CopyObj>
        public System.Collections.Generic.List<CopyObj> m_scheduleList;
        
    }

    /// <summary>
    /// Incoming countdown for the current schedule made of schedule and type bytes followed by the
    /// remaining seconds as a UInt64.
    /// </summary>
    public class GS2U_CopyMapProcessCurrentScheduleSurplusSecond : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_CopyMapProcessCurrentScheduleSurplusSecond;

        public GS2U_CopyMapProcessCurrentScheduleSurplusSecond()
            : base()
        {
            
            
            
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_CopyMapProcessCurrentScheduleSurplusSecond message = new GS2U_CopyMapProcessCurrentScheduleSurplusSecond();
            message.Deserialize(s);

            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_CopyMapProcessCurrentScheduleSurplusSecond;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long begin = reader.BaseStream.Position;

            m_curSchedule = MessageSerializer.Read_Byte(reader);
            m_type = MessageSerializer.Read_Byte(reader);
            // The remaining seconds are unsigned, so the value is never negative.
            m_surplusSecond = MessageSerializer.Read_UInt64(reader);

            return (int)(reader.BaseStream.Position - begin);
        }

        //[0]curSchedule uint8
        public System.Byte m_curSchedule;
        //[1]type uint8
        public System.Byte m_type;
        //[2]surplusSecond uint64
        public ulong m_surplusSecond;
        
    }

    /// <summary>
    /// Incoming status for the current schedule, carried as two unsigned bytes.
    /// </summary>
    public class GS2U_CopyMapProcessCurrentScheduleStatus : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_CopyMapProcessCurrentScheduleStatus;

        public GS2U_CopyMapProcessCurrentScheduleStatus()
            : base()
        {
            
            
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_CopyMapProcessCurrentScheduleStatus message = new GS2U_CopyMapProcessCurrentScheduleStatus();
            message.Deserialize(s);

            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_CopyMapProcessCurrentScheduleStatus;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long begin = reader.BaseStream.Position;

            m_curSchedule = MessageSerializer.Read_Byte(reader);
            m_status = MessageSerializer.Read_Byte(reader);

            return (int)(reader.BaseStream.Position - begin);
        }

        //[0]curSchedule uint8
        public System.Byte m_curSchedule;
        //[1]status uint8
        public System.Byte m_status;
        
    }

    /// <summary>
    /// Incoming list of 64-bit IDs, laid out the same way as GS2U_BroadcastDisapear.
    /// </summary>
    public class GS2U_SendGiftNotice : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_SendGiftNotice;

        public GS2U_SendGiftNotice()
            : base()
        {
            
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_SendGiftNotice message = new GS2U_SendGiftNotice();
            message.Deserialize(s);

            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_SendGiftNotice;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long begin = reader.BaseStream.Position;

            m_ids = MessageSerializer.ReadList_UInt64(reader);

            return (int)(reader.BaseStream.Position - begin);
        }

        //[0]ids list<uint64>
        public System.Collections.Generic.List<ulong> m_ids;
        
    }

    /// <summary>
    /// Incoming message carrying one unsigned 32-bit number.
    /// </summary>
    public class GS2U_monsterChange : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_monsterChange;

        public GS2U_monsterChange()
            : base()
        {
            
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_monsterChange message = new GS2U_monsterChange();
            message.Deserialize(s);

            return message;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_monsterChange;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long begin = reader.BaseStream.Position;

            m_number = MessageSerializer.Read_UInt32(reader);

            return (int)(reader.BaseStream.Position - begin);
        }

        //[0]number uint32
        public System.UInt32 m_number;
        
    }

    /// <summary>
    /// Outgoing trade search with ten fields that mix unsigned bytes, signed bytes and two lists.
    /// The constructor assigns none of them, so unset scalars go out as zero.
    /// </summary>
    public class U2GS_QueryTrade : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_QueryTrade;

        public U2GS_QueryTrade()
            : base()
        {
            
            
            
            
            
            
            
            
            
            
            
            
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_QueryTrade;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long begin = writer.BaseStream.Position;

            // tradeClass, itemClass, oneNumber and opCode are Byte (0–255), while the item
            // sub-type, level bounds and profession are SByte (-128 to 127). A level such as 150
            // therefore cannot be put in m_itemLvlMin or m_itemLvlMax.
            MessageSerializer.Write_Byte(writer, m_tradeClass);
            MessageSerializer.Write_Byte(writer, m_itemClass);
            // Neither list has an initialiser, so both are null until assigned. They are written
            // between scalar fields, so where every later field lands depends on how long the
            // lists encode to.
            MessageSerializer.WriteList_SByte(writer, m_itemTypeList);
            MessageSerializer.Write_SByte(writer, m_itemSubType);
            MessageSerializer.WriteList_String(writer, m_itemList);
            MessageSerializer.Write_SByte(writer, m_itemLvlMin);
            MessageSerializer.Write_SByte(writer, m_itemLvlMax);
            MessageSerializer.Write_SByte(writer, m_itemProfession);
            MessageSerializer.Write_Byte(writer, m_oneNumber);
            MessageSerializer.Write_Byte(writer, m_opCode);

            return (int)(writer.BaseStream.Position - begin);
        }

        //[0]tradeClass uint8
        public System.Byte m_tradeClass;
        //[1]itemClass uint8
        public System.Byte m_itemClass;
        //[2]itemTypeList list<int8>
        public System.Collections.Generic.List<sbyte> m_itemTypeList;
        //[3]itemSubType int8
        public System.SByte m_itemSubType;
        //[4]itemList list<string>
        public System.Collections.Generic.List<string> m_itemList;
        //[5]itemLvlMin int8
        public System.SByte m_itemLvlMin;
        //[6]itemLvlMax int8
        public System.SByte m_itemLvlMax;
        //[7]itemProfession int8
        public System.SByte m_itemProfession;
        //[8]oneNumber uint8
        public System.Byte m_oneNumber;
        //[9]opCode uint8
        public System.Byte m_opCode;
        
    }

    /// <summary>
    /// Outgoing query made of four unsigned byte fields, with tradeClass first and opCode last, as
    /// in the other trade requests.
    /// </summary>
    public class U2GS_QueryNewestTrade : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_QueryNewestTrade;

        public U2GS_QueryNewestTrade()
            : base()
        {
            
            
            
            
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_QueryNewestTrade;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long begin = writer.BaseStream.Position;

            MessageSerializer.Write_Byte(writer, m_tradeClass);
            MessageSerializer.Write_Byte(writer, m_getNumber);
            MessageSerializer.Write_Byte(writer, m_oneNumber);
            MessageSerializer.Write_Byte(writer, m_opCode);

            return (int)(writer.BaseStream.Position - begin);
        }

        //[0]tradeClass uint8
        public System.Byte m_tradeClass;
        //[1]getNumber uint8
        public System.Byte m_getNumber;
        //[2]oneNumber uint8
        public System.Byte m_oneNumber;
        //[3]opCode uint8
        public System.Byte m_opCode;
        
    }

    /// <summary>
    /// Outgoing request made of a 32-bit page number followed by an op code byte.
    /// </summary>
    public class U2GS_NextResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_NextResult;

        public U2GS_NextResult()
            : base()
        {
            
            
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_NextResult;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long begin = writer.BaseStream.Position;

            MessageSerializer.Write_UInt32(writer, m_pageNumber);
            MessageSerializer.Write_Byte(writer, m_opCode);

            return (int)(writer.BaseStream.Position - begin);
        }

        //[0]pageNumber uint32
        public System.UInt32 m_pageNumber;
        //[1]opCode uint8
        public System.Byte m_opCode;
        
    }

    /// <summary>
    /// Outgoing sort request in which the 32-bit page number sits between two single bytes rather
    /// than at the start of the payload.
    /// </summary>
    public class U2GS_ResultSort : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ResultSort;

        public U2GS_ResultSort()
            : base()
        {
            
            
            
            
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ResultSort;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long begin = writer.BaseStream.Position;

            // The order is sortIndex, pageNumber, sortType, opCode, and moving pageNumber would
            // change the offset of every field after it.
            MessageSerializer.Write_Byte(writer, m_sortIndex);
            MessageSerializer.Write_UInt32(writer, m_pageNumber);
            MessageSerializer.Write_Byte(writer, m_sortType);
            MessageSerializer.Write_Byte(writer, m_opCode);

            return (int)(writer.BaseStream.Position - begin);
        }

        //[0]sortIndex uint8
        public System.Byte m_sortIndex;
        //[1]pageNumber uint32
        public System.UInt32 m_pageNumber;
        //[2]sortType uint8
        public System.Byte m_sortType;
        //[3]opCode uint8
        public System.Byte m_opCode;
        
    }

    /// <summary>
    /// Outgoing query made of a trade class byte and an op code byte.
    /// </summary>
    public class U2GS_QuerySelfTrade : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_QuerySelfTrade;

        public U2GS_QuerySelfTrade()
            : base()
        {
            
            
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_QuerySelfTrade;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long begin = writer.BaseStream.Position;

            MessageSerializer.Write_Byte(writer, m_tradeClass);
            MessageSerializer.Write_Byte(writer, m_opCode);

            return (int)(writer.BaseStream.Position - begin);
        }

        //[0]tradeClass uint8
        public System.Byte m_tradeClass;
        //[1]opCode uint8
        public System.Byte m_opCode;
        
    }

    /// <summary>
    /// Outgoing purchase made of a trade class byte, a 64-bit order ID and an op code byte.
    /// </summary>
    public class U2GS_TradeBuy : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_TradeBuy;

        public U2GS_TradeBuy()
            : base()
        {
            
            
            
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_TradeBuy;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long begin = writer.BaseStream.Position;

            MessageSerializer.Write_Byte(writer, m_tradeClass);
            MessageSerializer.Write_UInt64(writer, m_orderID);
            // As in every trade request shown, opCode is the final field written.
            MessageSerializer.Write_Byte(writer, m_opCode);

            return (int)(writer.BaseStream.Position - begin);
        }

        //[0]tradeClass uint8
        public System.Byte m_tradeClass;
        //[1]orderID uint64
        public ulong m_orderID;
        //[2]opCode uint8
        public System.Byte m_opCode;
        
    }

}
