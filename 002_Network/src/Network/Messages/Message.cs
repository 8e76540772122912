/*
 * Defines binary messages and the nested records they carry, each encoded or decoded one field at
 * a time through MessageSerializer. Every GS2U_ class is inbound only: its static Create makes an
 * empty instance and calls Deserialize, which reads the fields from a BinaryReader in a fixed
 * order and returns the number of bytes it consumed. Every U2GS_ class is outbound only: the
 * caller fills in its public fields and calls Serialize, which writes them in a fixed order and
 * returns the number of bytes written. The SerializeAble records (MoneyInit, RoleBaseInfo,
 * BattleProp, BuffBaseInfo, PosInfo and the Prop types) implement both directions and are nested
 * inside messages. The _List classes are plain List subclasses that serve as their collection
 * types. The order of calls in each method is the wire layout, so the writer on one end and the
 * reader on the other must keep the same sequence.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages 
{
    // GS2U_UserPlayerList消息定义 
    public class GS2U_UserPlayerList : BaseMessage
    {
        /// <summary>
        /// GetId returns this same enum value, so if the const is changed, GetId must change with
        /// it; otherwise code that compares ID with GetId() would disagree.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_UserPlayerList;        //个数
        /// <summary>
        /// Stays null until Deserialize runs. After that it holds whatever ReadList_UserPlayerData
        /// returns.
        /// </summary>
        public List<UserPlayerData> m_info;        //角色信息
       
        /// <summary>
        /// Leaves m_info null. An instance gets its data only when Deserialize is called on it,
        /// either directly or through Create.
        /// </summary>
        public GS2U_UserPlayerList()
            : base()
        {
          
        }

        //根据缓存数据创建GS2U_UserPlayerList消息包
        public static BaseMessage Create(BinaryReader s)
        {
            // Each call builds a fresh instance, so no field values carry over from one decoded
            // packet to the next. The byte count that Deserialize returns is dropped here; a
            // caller that needs to know how far the reader advanced must check the stream position
            // itself.
            GS2U_UserPlayerList message = new GS2U_UserPlayerList();
            message.Deserialize(s);
            return message;
        }

        //返回消息号
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_UserPlayerList;
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // Saving the start offset lets the method return the number of bytes consumed. For
            // example, a start of 12 and an end of 40 returns 28. The reader's BaseStream must
            // support Position, which non-seekable .NET streams do not.
            long start = reader.BaseStream.Position;
            //个数
            m_info = MessageSerializer.ReadList_UserPlayerData(reader);
            // The long difference is narrowed to int, which gives the exact value for any single
            // message shorter than int.MaxValue bytes.
            return (int)(reader.BaseStream.Position - start);
        }
        
    }
    // GS2U_CreatePlayerResult消息定义 
    public class GS2U_CreatePlayerResult : BaseMessage
    {
        /// <summary>
        /// Carries the outcome of a create request as a status code followed by a role id.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_CreatePlayerResult;        //错误码 1:成功  2:还有角色未提交创建 3:请先删除已有角色   4:角色名已被占用
        public int m_errorCode;        //角色ID，成功时为角色ID
        public ulong m_roleID;
       
        public GS2U_CreatePlayerResult()
            : base()
        {
          
        }

        //根据缓存数据创建GS2U_CreatePlayerResult消息包
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_CreatePlayerResult message = new GS2U_CreatePlayerResult();
            message.Deserialize(s);
            return message;
        }

        //返回消息号
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_CreatePlayerResult;
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // The error code is read first and the role id second. GS2U_DeletePlayerResult reads
            // the same two fields in the opposite order, so the two decoders cannot share code
            // without changing one message's wire layout.
            long start = reader.BaseStream.Position;
            //错误码 1:成功  2:还有角色未提交创建 3:请先删除已有角色   4:角色名已被占用
            m_errorCode = MessageSerializer.Read_Int32(reader);
            //角色ID，成功时为角色ID
            m_roleID = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - start);
        }
        
    }
    // GS2U_DeletePlayerResult消息定义 
    public class GS2U_DeletePlayerResult : BaseMessage
    {
        /// <summary>
        /// Same two fields as GS2U_CreatePlayerResult, but here the ulong id comes before the int
        /// code on the wire.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_DeletePlayerResult;        //角色ID
        public ulong m_roleID;        //错误码
        public int m_errorCode;
       
        public GS2U_DeletePlayerResult()
            : base()
        {
          
        }

        //根据缓存数据创建GS2U_DeletePlayerResult消息包
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DeletePlayerResult message = new GS2U_DeletePlayerResult();
            message.Deserialize(s);
            return message;
        }

        //返回消息号
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_DeletePlayerResult;
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // Only two reads happen, so the return value is the size of one id plus one code,
            // whatever widths MessageSerializer uses for them.
            long start = reader.BaseStream.Position;
            //角色ID
            m_roleID = MessageSerializer.Read_UInt64(reader);
            //错误码
            m_errorCode = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - start);
        }
        
    }
    // U2GS_HeartBeat消息定义 
    public class U2GS_HeartBeat : BaseMessage
    {
        /// <summary>
        /// Outbound-only keepalive with a time and a version. No Deserialize override is defined
        /// here, so this class only encodes.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_HeartBeat;        //时间
        public uint m_time;        //版本
        public uint m_version;
       
        public U2GS_HeartBeat()
            : base()
        {
          
        }

        //返回消息号
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_HeartBeat;
        }
        
        //将消息封装至buffer
        public override int Serialize(BinaryWriter writer)
        {
            // Writes m_time and then m_version. GS2U_HeartBeatAck reads its two uint fields in the
            // same order, so its layout matches this one field for field.
            long start = writer.BaseStream.Position;
            //时间
            MessageSerializer.Write_UInt32(writer, m_time);
            //版本
            MessageSerializer.Write_UInt32(writer, m_version);
            // Returns the bytes written. For example, positions 0 and 8 would give 8; the actual
            // figure depends on how Write_UInt32 encodes each value.
            return (int)(writer.BaseStream.Position - start);
        }
        
    }
    // GS2U_HeartBeatAck消息定义 
    public class GS2U_HeartBeatAck : BaseMessage
    {
        /// <summary>
        /// Inbound counterpart with the same two uint fields, in the same order, as U2GS_HeartBeat.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_HeartBeatAck;        //时间
        public uint m_time;        //版本
        public uint m_version;
       
        public GS2U_HeartBeatAck()
            : base()
        {
          
        }

        //根据缓存数据创建GS2U_HeartBeatAck消息包
        public static BaseMessage Create(BinaryReader s)
        {
            // Like the other Create methods, this decodes straight from the reader's current
            // position, so the reader must already be placed at the start of this message's
            // payload.
            GS2U_HeartBeatAck message = new GS2U_HeartBeatAck();
            message.Deserialize(s);
            return message;
        }

        //返回消息号
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_HeartBeatAck;
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // The time is read before the version. Reversing these two reads would swap the values
            // without any error being raised, because both fields have the same type.
            long start = reader.BaseStream.Position;
            //时间
            m_time = MessageSerializer.Read_UInt32(reader);
            //版本
            m_version = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - start);
        }
        
    }
    // U2GS_HeartBeatReal消息定义 
    public class U2GS_HeartBeatReal : BaseMessage
    {
        /// <summary>
        /// Carries only the time field. It has no version, so its payload matches just the first
        /// field of U2GS_HeartBeat.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_HeartBeatReal;        //时间
        public uint m_time;
       
        public U2GS_HeartBeatReal()
            : base()
        {
          
        }

        //返回消息号
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_HeartBeatReal;
        }
        
        //将消息封装至buffer
        public override int Serialize(BinaryWriter writer)
        {
            // A single write, so the return value is exactly the size that Write_UInt32 produces
            // for m_time.
            long start = writer.BaseStream.Position;
            //时间
            MessageSerializer.Write_UInt32(writer, m_time);
            return (int)(writer.BaseStream.Position - start);
        }
        
    }
    // U2GS_RequestGoddessCode消息定义 
    public class U2GS_RequestGoddessCode : BaseMessage
    {
        /// <summary>
        /// No payload fields at all; the receiver can tell this message apart only by its id.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_RequestGoddessCode;
       
        public U2GS_RequestGoddessCode()
            : base()
        {
          
        }

        //返回消息号
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestGoddessCode;
        }
        
        //将消息封装至buffer
        public override int Serialize(BinaryWriter writer)
        {
            // Nothing is written between the two position reads, so Serialize always returns 0 and
            // the body is empty.
            long start = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - start);
        }
        
    }
    // GS2U_RequestGoddessCodeAck消息定义 
    public class GS2U_RequestGoddessCodeAck : BaseMessage
    {
        /// <summary>
        /// Inbound reply that carries a single ulong code.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_RequestGoddessCodeAck;        //女神ID
        public ulong m_goddessCode;
       
        public GS2U_RequestGoddessCodeAck()
            : base()
        {
          
        }

        //根据缓存数据创建GS2U_RequestGoddessCodeAck消息包
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_RequestGoddessCodeAck message = new GS2U_RequestGoddessCodeAck();
            message.Deserialize(s);
            return message;
        }

        //返回消息号
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RequestGoddessCodeAck;
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // Exactly one read, so the count returned equals the encoded size of one ulong as
            // MessageSerializer reads it.
            long start = reader.BaseStream.Position;
            //女神ID
            m_goddessCode = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - start);
        }
        
    }
    // U2GS_EnteredMap消息定义 
    public class U2GS_EnteredMap : BaseMessage
    {
        /// <summary>
        /// Another field-less outbound message; only its id distinguishes it from U2GS_LoadedMap.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_EnteredMap;
       
        public U2GS_EnteredMap()
            : base()
        {
          
        }

        //返回消息号
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_EnteredMap;
        }
        
        //将消息封装至buffer
        public override int Serialize(BinaryWriter writer)
        {
            // Writes no bytes, so the result is always 0.
            long start = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - start);
        }
        
    }
    // U2GS_LoadedMap消息定义 
    public class U2GS_LoadedMap : BaseMessage
    {
        /// <summary>
        /// Shares the empty-body shape of U2GS_EnteredMap. The two messages differ only in the
        /// MessageType value that GetId returns.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_LoadedMap;
       
        public U2GS_LoadedMap()
            : base()
        {
          
        }

        //返回消息号
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_LoadedMap;
        }
        
        //将消息封装至buffer
        public override int Serialize(BinaryWriter writer)
        {
            // Start and end positions are equal, so this always returns 0.
            long start = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - start);
        }
        
    }
    // 货币信息定义 
    public class MoneyInit : SerializeAble
    {        //货币类型
        /// <summary>
        /// A byte type tag paired with a uint amount. RoleBaseInfo holds a list of these in
        /// m_moneys.
        /// </summary>
        public byte m_moneyType;        //数量
        public uint m_value;
       
        public MoneyInit()
            : base()
        {
        
        }
        
        //将消息封装至buffer
        public override int Serialize(BinaryWriter writer)
        {
            // The type tag is written before the amount, and Deserialize reads them back in the
            // same order.
            long start = writer.BaseStream.Position;
            //货币类型
            MessageSerializer.Write_Byte(writer, m_moneyType);
            //数量
            MessageSerializer.Write_UInt32(writer, m_value);
            return (int)(writer.BaseStream.Position - start);
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // Mirrors Serialize field for field. Keeping both methods in the same order is what
            // lets the output of one be the input of the other.
            long start = reader.BaseStream.Position;
            //货币类型
            m_moneyType = MessageSerializer.Read_Byte(reader);
            //数量
            m_value = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - start);
        }
    }
    // 玩家简易信息定义 
    public class RoleBaseInfo : SerializeAble
    {        //角色唯一ID
        /// <summary>
        /// Both Serialize and Deserialize walk all twenty-one fields in declaration order. Adding a
        /// field therefore means adding it at the same position in both methods.
        /// </summary>
        public ulong m_code;        //玩家ID
        public ulong m_roleID;        //名字
        /// <summary>
        /// Starts as an empty string, so an outbound instance has a non-null name to pass to
        /// Write_String even if the caller never sets one. Deserialize replaces it with the result
        /// of Read_String.
        /// </summary>
        public string m_name = string.Empty;        //x
        public float m_x;        //y
        public float m_y;        //等级
        public short m_level;        //阵营:0=自己阵营，1=敌方阵营
        public sbyte m_camp;        //职业
        public sbyte m_career;        //Vip等级
        public sbyte m_vip;        //当前血量百分比
        /// <summary>
        /// A byte, so it holds 0 to 255. It is sent as its own field and is not computed here from
        /// m_cur_hp and m_max_hp.
        /// </summary>
        public byte m_hp_per;        //当前经验
        public uint m_exp;        //最大经验
        public uint m_maxExp;        //当前血量
        public uint m_cur_hp;        //最大血量
        public uint m_max_hp;        //魔法
        public uint m_mp;        //坐骑ID
        public ushort m_mountID;        //PK模式
        public byte m_pkMode;        //怨气值上限
        public ushort m_maxCourage;        //货币数量
        /// <summary>
        /// None of the three list fields has an initializer, so each starts as null. Serialize
        /// passes them unchanged to the WriteList_ helpers, so whoever builds an outbound instance
        /// decides what those helpers receive.
        /// </summary>
        public List<MoneyInit> m_moneys;        //可视装备信息
        public List<visibleEquip> m_visible_equips;        //精炼等级
        public List<refineLevel> m_refine_levels;
       
        public RoleBaseInfo()
            : base()
        {
        
        }
        
        //将消息封装至buffer
        public override int Serialize(BinaryWriter writer)
        {
            // The three lists are written last, after every scalar and the name. A reader can
            // therefore decode all the fixed fields before reaching the first variable-length
            // list.
            long start = writer.BaseStream.Position;
            //角色唯一ID
            MessageSerializer.Write_UInt64(writer, m_code);
            //玩家ID
            MessageSerializer.Write_UInt64(writer, m_roleID);
            //名字
            MessageSerializer.Write_String(writer, m_name);
            //x
            MessageSerializer.Write_Single(writer, m_x);
            //y
            MessageSerializer.Write_Single(writer, m_y);
            //等级
            MessageSerializer.Write_Int16(writer, m_level);
            //阵营:0=自己阵营，1=敌方阵营
            MessageSerializer.Write_SByte(writer, m_camp);
            //职业
            MessageSerializer.Write_SByte(writer, m_career);
            //Vip等级
            MessageSerializer.Write_SByte(writer, m_vip);
            //当前血量百分比
            MessageSerializer.Write_Byte(writer, m_hp_per);
            //当前经验
            MessageSerializer.Write_UInt32(writer, m_exp);
            //最大经验
            MessageSerializer.Write_UInt32(writer, m_maxExp);
            //当前血量
            MessageSerializer.Write_UInt32(writer, m_cur_hp);
            //最大血量
            MessageSerializer.Write_UInt32(writer, m_max_hp);
            //魔法
            MessageSerializer.Write_UInt32(writer, m_mp);
            //坐骑ID
            MessageSerializer.Write_UInt16(writer, m_mountID);
            //PK模式
            MessageSerializer.Write_Byte(writer, m_pkMode);
            //怨气值上限
            MessageSerializer.Write_UInt16(writer, m_maxCourage);
            //货币数量
            MessageSerializer.WriteList_MoneyInit(writer, m_moneys);
            //可视装备信息
            MessageSerializer.WriteList_visibleEquip(writer, m_visible_equips);
            //精炼等级
            MessageSerializer.WriteList_refineLevel(writer, m_refine_levels);
            return (int)(writer.BaseStream.Position - start);
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // Each read assigns directly to a field, with no local buffering. If a helper throws
            // partway through, the fields read before it keep their new values and the later
            // fields keep their old ones.
            long start = reader.BaseStream.Position;
            //角色唯一ID
            m_code = MessageSerializer.Read_UInt64(reader);
            //玩家ID
            m_roleID = MessageSerializer.Read_UInt64(reader);
            //名字
            m_name = MessageSerializer.Read_String(reader);
            //x
            m_x = MessageSerializer.Read_Single(reader);
            //y
            m_y = MessageSerializer.Read_Single(reader);
            //等级
            m_level = MessageSerializer.Read_Int16(reader);
            //阵营:0=自己阵营，1=敌方阵营
            m_camp = MessageSerializer.Read_SByte(reader);
            //职业
            m_career = MessageSerializer.Read_SByte(reader);
            //Vip等级
            m_vip = MessageSerializer.Read_SByte(reader);
            //当前血量百分比
            m_hp_per = MessageSerializer.Read_Byte(reader);
            //当前经验
            m_exp = MessageSerializer.Read_UInt32(reader);
            //最大经验
            m_maxExp = MessageSerializer.Read_UInt32(reader);
            //当前血量
            m_cur_hp = MessageSerializer.Read_UInt32(reader);
            //最大血量
            m_max_hp = MessageSerializer.Read_UInt32(reader);
            //魔法
            m_mp = MessageSerializer.Read_UInt32(reader);
            //坐骑ID
            m_mountID = MessageSerializer.Read_UInt16(reader);
            //PK模式
            m_pkMode = MessageSerializer.Read_Byte(reader);
            //怨气值上限
            m_maxCourage = MessageSerializer.Read_UInt16(reader);
            //货币数量
            m_moneys = MessageSerializer.ReadList_MoneyInit(reader);
            //可视装备信息
            m_visible_equips = MessageSerializer.ReadList_visibleEquip(reader);
            //精炼等级
            m_refine_levels = MessageSerializer.ReadList_refineLevel(reader);
            // The count covers every field, including the name and all three lists, so it is the
            // whole nested record's encoded size.
            return (int)(reader.BaseStream.Position - start);
        }
    }
    // GS2U_PlayerBlood消息定义 
    public class GS2U_PlayerBlood : BaseMessage
    {
        /// <summary>
        /// Inbound message with a single uint value.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_PlayerBlood;        //吸血气
        public uint m_blood;
       
        public GS2U_PlayerBlood()
            : base()
        {
          
        }

        //根据缓存数据创建GS2U_PlayerBlood消息包
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PlayerBlood message = new GS2U_PlayerBlood();
            message.Deserialize(s);
            return message;
        }

        //返回消息号
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PlayerBlood;
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // One read only, so this returns the encoded size of a single uint.
            long start = reader.BaseStream.Position;
            //吸血气
            m_blood = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - start);
        }
        
    }
    // GS2U_PlayerBaseInfo消息定义 
    public class GS2U_PlayerBaseInfo : BaseMessage
    {
        /// <summary>
        /// Wraps one RoleBaseInfo. The message body is exactly that nested record, with nothing
        /// before or after it.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_PlayerBaseInfo;        //角色基础信息
        public RoleBaseInfo m_baseInfo;
       
        public GS2U_PlayerBaseInfo()
            : base()
        {
          
        }

        //根据缓存数据创建GS2U_PlayerBaseInfo消息包
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PlayerBaseInfo message = new GS2U_PlayerBaseInfo();
            message.Deserialize(s);
            return message;
        }

        //返回消息号
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PlayerBaseInfo;
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // All decoding is handed to Read_RoleBaseInfo, so the returned count equals the nested
            // record's size. Any change to RoleBaseInfo's field order also changes this message's
            // layout.
            long start = reader.BaseStream.Position;
            //角色基础信息
            m_baseInfo = MessageSerializer.Read_RoleBaseInfo(reader);
            return (int)(reader.BaseStream.Position - start);
        }
        
    }
    // 战斗属性定义 
    public class BattleProp : SerializeAble
    {        //类型
        /// <summary>
        /// The index is a single byte, so it can name at most 256 distinct properties.
        /// </summary>
        public byte m_index;        //影响值
        public float m_value;
       
        public BattleProp()
            : base()
        {
        
        }
        
        //将消息封装至buffer
        public override int Serialize(BinaryWriter writer)
        {
            // The byte index is written before the float value, and Deserialize reads them in that
            // same order.
            long start = writer.BaseStream.Position;
            //类型
            MessageSerializer.Write_Byte(writer, m_index);
            //影响值
            MessageSerializer.Write_Single(writer, m_value);
            return (int)(writer.BaseStream.Position - start);
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // Decodes the same index-then-value pair that Serialize writes.
            long start = reader.BaseStream.Position;
            //类型
            m_index = MessageSerializer.Read_Byte(reader);
            //影响值
            m_value = MessageSerializer.Read_Single(reader);
            return (int)(reader.BaseStream.Position - start);
        }
    }
    // 战斗属性列表变长定义 
    public class BattleProp_List : List<BattleProp>
    {
        /// <summary>
        /// This overload passes an initial capacity to List, for callers that know the element
        /// count in advance. Otherwise the class adds no behaviour to List&lt;BattleProp&gt;.
        /// </summary>
        public BattleProp_List(int capacity)
            : base(capacity)
        {
        }
        /// <summary>
        /// Default constructor that starts with List's default capacity.
        /// </summary>
        public BattleProp_List()
            : base()
        {
        }
    }
    // buff基本信息定义 
    public class BuffBaseInfo : SerializeAble
    {        //buffUID
        /// <summary>
        /// A ulong instance id, a uint buff id and a uint time. Both methods handle them in that
        /// order.
        /// </summary>
        public ulong m_buffUID;        //buffID
        public uint m_buffID;        //剩余时间
        public uint m_time;
       
        public BuffBaseInfo()
            : base()
        {
        
        }
        
        //将消息封装至buffer
        public override int Serialize(BinaryWriter writer)
        {
            // Field order here fixes the layout that Deserialize expects: UID, then id, then time.
            long start = writer.BaseStream.Position;
            //buffUID
            MessageSerializer.Write_UInt64(writer, m_buffUID);
            //buffID
            MessageSerializer.Write_UInt32(writer, m_buffID);
            //剩余时间
            MessageSerializer.Write_UInt32(writer, m_time);
            return (int)(writer.BaseStream.Position - start);
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // Reads the three fields in the same order that Serialize writes them.
            long start = reader.BaseStream.Position;
            //buffUID
            m_buffUID = MessageSerializer.Read_UInt64(reader);
            //buffID
            m_buffID = MessageSerializer.Read_UInt32(reader);
            //剩余时间
            m_time = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - start);
        }
    }
    // buff基本信息列表变长定义 
    public class BuffBaseInfo_List : List<BuffBaseInfo>
    {
        /// <summary>
        /// Capacity overload for preallocation. Like BattleProp_List, this class is just a typed
        /// List.
        /// </summary>
        public BuffBaseInfo_List(int capacity)
            : base(capacity)
        {
        }
        /// <summary>
        /// Default-capacity constructor.
        /// </summary>
        public BuffBaseInfo_List()
            : base()
        {
        }
    }
    // GS2U_BattlePropList消息定义 
    public class GS2U_BattlePropList : BaseMessage
    {
        /// <summary>
        /// Decodes an owner code, a ushort list selector and a BattleProp_List. The assignment to
        /// m_battleProp compiles only because ReadList_BattleProp returns a BattleProp_List or a
        /// subtype of it.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_BattlePropList;        //角色Code
        public ulong m_code;        //列表类型
        public ushort m_id;        //属性列表
        public BattleProp_List m_battleProp;
       
        public GS2U_BattlePropList()
            : base()
        {
          
        }

        //根据缓存数据创建GS2U_BattlePropList消息包
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BattlePropList message = new GS2U_BattlePropList();
            message.Deserialize(s);
            return message;
        }

        //返回消息号
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BattlePropList;
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // The code and the selector are read before the list, so both are known once the
            // variable-length part starts.
            long start = reader.BaseStream.Position;
            //角色Code
            m_code = MessageSerializer.Read_UInt64(reader);
            //列表类型
            m_id = MessageSerializer.Read_UInt16(reader);
            //属性列表
            m_battleProp = MessageSerializer.ReadList_BattleProp(reader);
            return (int)(reader.BaseStream.Position - start);
        }
        
    }
    // GS2U_AllBattleProp消息定义 
    public class GS2U_AllBattleProp : BaseMessage
    {
        /// <summary>
        /// The properties arrive as a bare list of floats with no index on each entry, so a value's
        /// meaning comes only from its position in m_battlePropInfo. GS2U_BattlePropList is
        /// different: each of its entries carries its own byte index.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_AllBattleProp;        //角色Code
        public ulong m_code;        //属性
        public List<float> m_battlePropInfo;
       
        public GS2U_AllBattleProp()
            : base()
        {
          
        }

        //根据缓存数据创建GS2U_AllBattleProp消息包
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AllBattleProp message = new GS2U_AllBattleProp();
            message.Deserialize(s);
            return message;
        }

        //返回消息号
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AllBattleProp;
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // Reads the owner code, then the float list through ReadList_Single.
            long start = reader.BaseStream.Position;
            //角色Code
            m_code = MessageSerializer.Read_UInt64(reader);
            //属性
            m_battlePropInfo = MessageSerializer.ReadList_Single(reader);
            return (int)(reader.BaseStream.Position - start);
        }
        
    }
    // 单个标签位置信息定义 
    public class PosInfo : SerializeAble
    {        //x
        /// <summary>
        /// Two floats. It appears as a single nested value in GS2U_TransferNewPos and as list
        /// elements in PosInfo_List.
        /// </summary>
        public float m_x;        //y
        public float m_y;
       
        public PosInfo()
            : base()
        {
        
        }
        
        //将消息封装至buffer
        public override int Serialize(BinaryWriter writer)
        {
            // X is written before Y, and Deserialize reads them back in the same order.
            long start = writer.BaseStream.Position;
            //x
            MessageSerializer.Write_Single(writer, m_x);
            //y
            MessageSerializer.Write_Single(writer, m_y);
            return (int)(writer.BaseStream.Position - start);
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // Reads x and then y, matching Serialize.
            long start = reader.BaseStream.Position;
            //x
            m_x = MessageSerializer.Read_Single(reader);
            //y
            m_y = MessageSerializer.Read_Single(reader);
            return (int)(reader.BaseStream.Position - start);
        }
    }
    // 单个位置信息列表变长定义 
    public class PosInfo_List : List<PosInfo>
    {
        /// <summary>
        /// Capacity overload for the PosInfo list type that U2GS_MoveTo and GS2U_LookInfoPlayer
        /// use.
        /// </summary>
        public PosInfo_List(int capacity)
            : base(capacity)
        {
        }
        /// <summary>
        /// Default-capacity constructor.
        /// </summary>
        public PosInfo_List()
            : base()
        {
        }
    }
    // GS2U_LookInfoPlayer消息定义 
    public class GS2U_LookInfoPlayer : BaseMessage
    {
        /// <summary>
        /// Eighteen fields, decoded in declaration order: scalars, two strings (m_name and
        /// m_servername) and five lists.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_LookInfoPlayer;        //角色唯一编码
        public ulong m_code;        //角色唯一ID
        public ulong m_roleID;        //角色名称
        /// <summary>
        /// The empty-string default is overwritten by Read_String whenever Deserialize runs.
        /// </summary>
        public string m_name = string.Empty;        //角色x位置
        public float m_x;        //角色y位置
        public float m_y;        //角色职业
        /// <summary>
        /// This field is a byte read with Read_Byte, whereas RoleBaseInfo.m_career is an sbyte read
        /// with Read_SByte. Also, career comes before camp here, while RoleBaseInfo puts camp
        /// before career.
        /// </summary>
        public byte m_career;        //阵营 0:自己阵营 1敌对阵营
        public sbyte m_camp;        //角色基础移动速度
        public float m_move_speed;        //角色等级
        public short m_level;        //角色血量百分比
        public byte m_hp_per;        //宠物ID
        public ushort m_petID;        //服务器名词
        public string m_servername = string.Empty;        //pk模式
        public byte m_pkMode;        //宠物列表
        /// <summary>
        /// The list is read with ReadList_UInt64 as raw ulong values, separately from the ushort
        /// m_petID above.
        /// </summary>
        public List<ulong> m_pet_list;        //路点信息
        public PosInfo_List m_move_list;        //buff信息列表
        public BuffBaseInfo_List m_buffs;        //外显装备列表
        public List<visibleEquip> m_visible_equips;        //精炼等级
        public List<refineLevel> m_refine_levels;
       
        public GS2U_LookInfoPlayer()
            : base()
        {
          
        }

        //根据缓存数据创建GS2U_LookInfoPlayer消息包
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_LookInfoPlayer message = new GS2U_LookInfoPlayer();
            message.Deserialize(s);
            return message;
        }

        //返回消息号
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_LookInfoPlayer;
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // Fields are read back to back with no offsets, so where each field starts depends on
            // how many bytes every earlier read consumed, including the two strings and the lists
            // before it.
            long start = reader.BaseStream.Position;
            //角色唯一编码
            m_code = MessageSerializer.Read_UInt64(reader);
            //角色唯一ID
            m_roleID = MessageSerializer.Read_UInt64(reader);
            //角色名称
            m_name = MessageSerializer.Read_String(reader);
            //角色x位置
            m_x = MessageSerializer.Read_Single(reader);
            //角色y位置
            m_y = MessageSerializer.Read_Single(reader);
            //角色职业
            m_career = MessageSerializer.Read_Byte(reader);
            //阵营 0:自己阵营 1敌对阵营
            m_camp = MessageSerializer.Read_SByte(reader);
            //角色基础移动速度
            m_move_speed = MessageSerializer.Read_Single(reader);
            //角色等级
            m_level = MessageSerializer.Read_Int16(reader);
            //角色血量百分比
            m_hp_per = MessageSerializer.Read_Byte(reader);
            //宠物ID
            m_petID = MessageSerializer.Read_UInt16(reader);
            //服务器名词
            m_servername = MessageSerializer.Read_String(reader);
            //pk模式
            m_pkMode = MessageSerializer.Read_Byte(reader);
            //宠物列表
            m_pet_list = MessageSerializer.ReadList_UInt64(reader);
            //路点信息
            m_move_list = MessageSerializer.ReadList_PosInfo(reader);
            //buff信息列表
            m_buffs = MessageSerializer.ReadList_BuffBaseInfo(reader);
            //外显装备列表
            m_visible_equips = MessageSerializer.ReadList_visibleEquip(reader);
            //精炼等级
            m_refine_levels = MessageSerializer.ReadList_refineLevel(reader);
            return (int)(reader.BaseStream.Position - start);
        }
        
    }
    // 单个属性信息（int）定义 
    public class PropInt : SerializeAble
    {        //索引
        /// <summary>
        /// A ushort index paired with a signed int value. PropInt64, PropFloat and PropString use
        /// the same index-then-value layout and differ only in the type of the value.
        /// </summary>
        public ushort m_index;        //值
        public int m_value;
       
        public PropInt()
            : base()
        {
        
        }
        
        //将消息封装至buffer
        public override int Serialize(BinaryWriter writer)
        {
            // The index is written before the value, and Deserialize depends on that order.
            long start = writer.BaseStream.Position;
            //索引
            MessageSerializer.Write_UInt16(writer, m_index);
            //值
            MessageSerializer.Write_Int32(writer, m_value);
            return (int)(writer.BaseStream.Position - start);
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // Reads the index first and the value second, mirroring Serialize.
            long start = reader.BaseStream.Position;
            //索引
            m_index = MessageSerializer.Read_UInt16(reader);
            //值
            m_value = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - start);
        }
    }
    // 单个int属性信息列表变长定义 
    public class PropInt_List : List<PropInt>
    {
        /// <summary>
        /// Capacity overload. GS2U_PropSync receives this list type from ReadList_PropInt.
        /// </summary>
        public PropInt_List(int capacity)
            : base(capacity)
        {
        }
        public PropInt_List()
            : base()
        {
        }
    }
    // 单个属性信息（int64）定义 
    public class PropInt64 : SerializeAble
    {        //索引
        /// <summary>
        /// The value is unsigned (ulong) and uses the UInt64 helpers in both directions.
        /// </summary>
        public ushort m_index;        //值
        public ulong m_value;
       
        public PropInt64()
            : base()
        {
        
        }
        
        //将消息封装至buffer
        public override int Serialize(BinaryWriter writer)
        {
            // Writes the ushort index, then the ulong value.
            long start = writer.BaseStream.Position;
            //索引
            MessageSerializer.Write_UInt16(writer, m_index);
            //值
            MessageSerializer.Write_UInt64(writer, m_value);
            return (int)(writer.BaseStream.Position - start);
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // Reads the index, then the ulong value, in the order Serialize writes them.
            long start = reader.BaseStream.Position;
            //索引
            m_index = MessageSerializer.Read_UInt16(reader);
            //值
            m_value = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - start);
        }
    }
    // 单个int64属性信息列表定义 
    public class PropInt64_List : List<PropInt64>
    {
        /// <summary>
        /// Capacity overload for the int64 property list.
        /// </summary>
        public PropInt64_List(int capacity)
            : base(capacity)
        {
        }
        public PropInt64_List()
            : base()
        {
        }
    }
    // 单个属性信息（float）定义 
    public class PropFloat : SerializeAble
    {        //索引
        /// <summary>
        /// Same index layout as PropInt, but the value is a float.
        /// </summary>
        public ushort m_index;        //值
        public float m_value;
       
        public PropFloat()
            : base()
        {
        
        }
        
        //将消息封装至buffer
        public override int Serialize(BinaryWriter writer)
        {
            // The index is written before the float value.
            long start = writer.BaseStream.Position;
            //索引
            MessageSerializer.Write_UInt16(writer, m_index);
            //值
            MessageSerializer.Write_Single(writer, m_value);
            return (int)(writer.BaseStream.Position - start);
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // Reads back the index and the float in Serialize's order.
            long start = reader.BaseStream.Position;
            //索引
            m_index = MessageSerializer.Read_UInt16(reader);
            //值
            m_value = MessageSerializer.Read_Single(reader);
            return (int)(reader.BaseStream.Position - start);
        }
    }
    // 单个float属性信息列表定义 
    public class PropFloat_List : List<PropFloat>
    {
        /// <summary>
        /// Capacity overload for the float property list.
        /// </summary>
        public PropFloat_List(int capacity)
            : base(capacity)
        {
        }
        public PropFloat_List()
            : base()
        {
        }
    }
    // 单个属性信息（String）定义 
    public class PropString : SerializeAble
    {        //索引
        /// <summary>
        /// Starts as an empty string, so Serialize can pass a non-null value to Write_String when
        /// none has been set.
        /// </summary>
        public ushort m_index;        //值
        public string m_value = string.Empty;
       
        public PropString()
            : base()
        {
        
        }
        
        //将消息封装至buffer
        public override int Serialize(BinaryWriter writer)
        {
            // A ushort index followed by a string, whose encoding is left entirely to
            // Write_String.
            long start = writer.BaseStream.Position;
            //索引
            MessageSerializer.Write_UInt16(writer, m_index);
            //值
            MessageSerializer.Write_String(writer, m_value);
            return (int)(writer.BaseStream.Position - start);
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // Reads the index, then replaces m_value with whatever Read_String returns.
            long start = reader.BaseStream.Position;
            //索引
            m_index = MessageSerializer.Read_UInt16(reader);
            //值
            m_value = MessageSerializer.Read_String(reader);
            return (int)(reader.BaseStream.Position - start);
        }
    }
    // GS2U_PropSync消息定义 
    public class GS2U_PropSync : BaseMessage
    {
        /// <summary>
        /// Groups property updates for one target by value type into four lists, read in a fixed
        /// order: int, int64, float, string.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_PropSync;        //目标编码CODE
        public ulong m_code;        //int属性列表
        public PropInt_List m_ints;        //int64属性列表
        public PropInt64_List m_int64s;        //float属性列表
        public PropFloat_List m_floats;        //string属性列表
        /// <summary>
        /// Declared as List&lt;PropString&gt; because no dedicated list class for PropString is
        /// defined alongside the other three list types.
        /// </summary>
        public List<PropString> m_strs;
       
        public GS2U_PropSync()
            : base()
        {
          
        }

        //根据缓存数据创建GS2U_PropSync消息包
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_PropSync message = new GS2U_PropSync();
            message.Deserialize(s);
            return message;
        }

        //返回消息号
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_PropSync;
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // All four lists are read every time. A sender with no properties of one type must
            // still encode something that the matching ReadList_ helper consumes, or every later
            // list would be read from the wrong bytes.
            long start = reader.BaseStream.Position;
            //目标编码CODE
            m_code = MessageSerializer.Read_UInt64(reader);
            //int属性列表
            m_ints = MessageSerializer.ReadList_PropInt(reader);
            //int64属性列表
            m_int64s = MessageSerializer.ReadList_PropInt64(reader);
            //float属性列表
            m_floats = MessageSerializer.ReadList_PropFloat(reader);
            //string属性列表
            m_strs = MessageSerializer.ReadList_PropString(reader);
            return (int)(reader.BaseStream.Position - start);
        }
        
    }
    // GS2U_BroadcastVisibleEquipOn消息定义 
    public class GS2U_BroadcastVisibleEquipOn : BaseMessage
    {
        /// <summary>
        /// Pairs an owner code with one nested visibleEquip, decoded by Read_visibleEquip.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_BroadcastVisibleEquipOn;        //玩家的唯一code
        public ulong m_code;        //外显装备
        public visibleEquip m_equip;
       
        public GS2U_BroadcastVisibleEquipOn()
            : base()
        {
          
        }

        //根据缓存数据创建GS2U_BroadcastVisibleEquipOn消息包
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BroadcastVisibleEquipOn message = new GS2U_BroadcastVisibleEquipOn();
            message.Deserialize(s);
            return message;
        }

        //返回消息号
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BroadcastVisibleEquipOn;
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // The code is read before the nested record, so the count returned includes the
            // record's full encoded size.
            long start = reader.BaseStream.Position;
            //玩家的唯一code
            m_code = MessageSerializer.Read_UInt64(reader);
            //外显装备
            m_equip = MessageSerializer.Read_visibleEquip(reader);
            return (int)(reader.BaseStream.Position - start);
        }
        
    }
    // GS2U_BroadcastVisibleEquipOff消息定义 
    public class GS2U_BroadcastVisibleEquipOff : BaseMessage
    {
        /// <summary>
        /// Carries a uint type in place of the nested record that the On message sends.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_BroadcastVisibleEquipOff;        //玩家的唯一code
        public ulong m_code;        //外显装备类型
        public uint m_type;
       
        public GS2U_BroadcastVisibleEquipOff()
            : base()
        {
          
        }

        //根据缓存数据创建GS2U_BroadcastVisibleEquipOff消息包
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BroadcastVisibleEquipOff message = new GS2U_BroadcastVisibleEquipOff();
            message.Deserialize(s);
            return message;
        }

        //返回消息号
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BroadcastVisibleEquipOff;
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // Reads the owner code, then the uint type.
            long start = reader.BaseStream.Position;
            //玩家的唯一code
            m_code = MessageSerializer.Read_UInt64(reader);
            //外显装备类型
            m_type = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - start);
        }
        
    }
    // GS2U_HateInfo消息定义 
    public class GS2U_HateInfo : BaseMessage
    {
        /// <summary>
        /// Two ulong codes followed by a signed byte for the operation.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_HateInfo;        //玩家的唯一code
        public ulong m_code;        //仇恨实体的code
        public ulong m_hateCode;        //操作:0=移除，1=添加
        /// <summary>
        /// An sbyte, so any value from -128 to 127 decodes without error. Values other than the
        /// ones the field's comment lists are passed through unchanged here.
        /// </summary>
        public sbyte m_opreate;
       
        public GS2U_HateInfo()
            : base()
        {
          
        }

        //根据缓存数据创建GS2U_HateInfo消息包
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_HateInfo message = new GS2U_HateInfo();
            message.Deserialize(s);
            return message;
        }

        //返回消息号
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_HateInfo;
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // The two codes are read before the operation byte, and their order matters because
            // both are ulongs and would swap silently.
            long start = reader.BaseStream.Position;
            //玩家的唯一code
            m_code = MessageSerializer.Read_UInt64(reader);
            //仇恨实体的code
            m_hateCode = MessageSerializer.Read_UInt64(reader);
            //操作:0=移除，1=添加
            m_opreate = MessageSerializer.Read_SByte(reader);
            return (int)(reader.BaseStream.Position - start);
        }
        
    }
    // GS2U_TransferNewPos消息定义 
    public class GS2U_TransferNewPos : BaseMessage
    {
        /// <summary>
        /// A code plus one nested PosInfo, rather than two floats declared directly on the message.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_TransferNewPos;        //角色code
        public ulong m_code;        //强制传送的位置
        public PosInfo m_pos;
       
        public GS2U_TransferNewPos()
            : base()
        {
          
        }

        //根据缓存数据创建GS2U_TransferNewPos消息包
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_TransferNewPos message = new GS2U_TransferNewPos();
            message.Deserialize(s);
            return message;
        }

        //返回消息号
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_TransferNewPos;
        }
        
        //将消息从buffer中解析出来
        public override int Deserialize(BinaryReader reader)
        {
            // The position is decoded by Read_PosInfo, so its layout follows whatever that helper
            // reads for a PosInfo.
            long start = reader.BaseStream.Position;
            //角色code
            m_code = MessageSerializer.Read_UInt64(reader);
            //强制传送的位置
            m_pos = MessageSerializer.Read_PosInfo(reader);
            return (int)(reader.BaseStream.Position - start);
        }
        
    }
    // U2GS_MoveTo消息定义 
    public class U2GS_MoveTo : BaseMessage
    {
        /// <summary>
        /// Outbound move request: a code, a destination x and y, and a PosInfo_List.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_MoveTo;        //角色code
        public ulong m_code;        //目的X
        public float m_posX;        //目的Y
        public float m_posY;        //位置列表
        /// <summary>
        /// Has no initializer, so it is null unless the caller assigns a list before Serialize.
        /// Serialize passes it to WriteList_PosInfo as it is.
        /// </summary>
        public PosInfo_List m_posInfos;
       
        public U2GS_MoveTo()
            : base()
        {
          
        }

        //返回消息号
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_MoveTo;
        }
        
        //将消息封装至buffer
        public override int Serialize(BinaryWriter writer)
        {
            // The scalars are written first and the variable-length list last, in the order the
            // declarations give.
            long start = writer.BaseStream.Position;
            //角色code
            MessageSerializer.Write_UInt64(writer, m_code);
            //目的X
            MessageSerializer.Write_Single(writer, m_posX);
            //目的Y
            MessageSerializer.Write_Single(writer, m_posY);
            //位置列表
            MessageSerializer.WriteList_PosInfo(writer, m_posInfos);
            return (int)(writer.BaseStream.Position - start);
        }
        
    }
    // U2GS_StopMove消息定义 
    public class U2GS_StopMove : BaseMessage
    {
        /// <summary>
        /// Same first three fields, in the same order, as U2GS_MoveTo, but without the trailing
        /// list.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_StopMove;        //角色code
        public ulong m_code;        //当前X
        public float m_posX;        //当前Y
        public float m_posY;
       
        public U2GS_StopMove()
            : base()
        {
          
        }

        //返回消息号
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_StopMove;
        }
        
        //将消息封装至buffer
        public override int Serialize(BinaryWriter writer)
        {
            // Writes the code, then x, then y. These are all fixed-type fields, so the return
            // value depends only on the three helpers' encodings.
            long start = writer.BaseStream.Position;
            //角色code
            MessageSerializer.Write_UInt64(writer, m_code);
            //当前X
            MessageSerializer.Write_Single(writer, m_posX);
            //当前Y
            MessageSerializer.Write_Single(writer, m_posY);
            return (int)(writer.BaseStream.Position - start);
        }
        
    }
}
