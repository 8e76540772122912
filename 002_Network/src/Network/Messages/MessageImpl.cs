/*
 * Defines binary wire messages and small records that are written to or read from a stream through
 * the MessageSerializer helpers. Classes whose names begin with U2 or Web2 have only Serialize.
 * Classes beginning with LS2 or GS2 have only a static Create plus Deserialize. AchieveSchedule,
 * BadgeInfo, TitleInfo, DailyActiveInfo and KillRank derive from SerializeAble, have both methods,
 * and appear as list elements or as a single field inside the messages. Each Create builds an
 * empty instance, fills it through Deserialize and hands it back as a BaseMessage. Every Serialize
 * and Deserialize notes the stream position, handles its fields in a fixed order and returns how
 * far the position moved, so that field order is the wire layout the peer must share.
 */
using Network.Messages;
using System;
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
/// <summary>
/// 网关服务器通知玩家登陆队列处理结果
/// </summary>
public class LS2U_LoginQue : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_LS2U_LoginQue;

    /// <summary>
    /// 当前响应匹配请求个数
    /// </summary>	
    public ulong m_currentNumber;


    /// <summary>
    /// Leaves m_currentNumber at its default of zero until Deserialize assigns it, which Create
    /// does immediately after construction.
    /// </summary>
    public LS2U_LoginQue()
    {
    }

    /// <summary>
    /// 利用Reader反序列化一个本类对象
    /// </summary>
    public static BaseMessage Create(BinaryReader s)
    {
        // Create discards the byte count that Deserialize returns, so a caller that needs to know
        // how far the reader moved must compare the stream position itself.
        LS2U_LoginQue m = new LS2U_LoginQue();
        m.Deserialize(s);
        return m;
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        // Returns the same value as the ID constant, so code holding only a BaseMessage reference
        // gets the same type tag that code holding the concrete type reads from ID.
        return MessageType.MSG_LS2U_LoginQue;
    }

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        // Saves the start position so the method can report the bytes consumed. Reading Position
        // throws NotSupportedException on a stream that cannot seek, so every Deserialize and
        // Serialize here needs a seekable base stream.
        System.Int64 oldPosition = reader.BaseStream.Position;
        // The whole body is this one unsigned 64-bit value. It is read through MessageSerializer
        // rather than the reader directly, so its byte layout follows that helper and not
        // BinaryReader's own ReadUInt64.
        this.m_currentNumber = MessageSerializer.Read_UInt64(reader);

        // Example: if the position was 40 before the read and 48 after, this returns 8. The
        // subtraction is done on Int64 values and only the difference is narrowed to int.
        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// 换线响应
/// </summary>
public class GS2U_ChangeLineResponse : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_GS2U_ChangeLineResponse;

    /// <summary>
    /// 游戏服务器线列表
    /// </summary>	
    public List<GameServerInfo> m_gameServers;

    /// <summary>
    /// 账号唯一标识
    /// </summary>	
    public string m_identity = string.Empty;


    /// <summary>
    /// m_gameServers stays null until Deserialize assigns it, while m_identity starts as an empty
    /// string, so code touching a constructed but not yet deserialized instance must allow for the
    /// null list.
    /// </summary>
    public GS2U_ChangeLineResponse()
    {
    }

    /// <summary>
    /// 利用Reader反序列化一个本类对象
    /// </summary>
    public static BaseMessage Create(BinaryReader s)
    {
        // Same construct-then-deserialize pattern as the other Create methods; the object is only
        // fully populated if Deserialize got through every field.
        GS2U_ChangeLineResponse m = new GS2U_ChangeLineResponse();
        m.Deserialize(s);
        return m;
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_ChangeLineResponse;
    }

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        // The server list is read before the identity string, matching the order the sender writes
        // them; swapping these two lines would make the reader treat list bytes as string bytes.
        this.m_gameServers = MessageSerializer.ReadList_GameServerInfo(reader);
        // Read_String replaces the empty-string default with the text carried in the stream.
        this.m_identity = MessageSerializer.Read_String(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// 常规登录
/// </summary>
public class U2LS_Login_Normal : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_U2LS_Login_Normal;

    /// <summary>
    /// 平台账号
    /// </summary>	
    public string m_platformAccount = string.Empty;

    /// <summary>
    /// 平台标识
    /// </summary>	
    public string m_platformName = string.Empty;

    /// <summary>
    /// 平台昵称
    /// </summary>	
    public string m_platformNickName = string.Empty;

    /// <summary>
    /// 时间戳
    /// </summary>	
    public long m_time;

    /// <summary>
    /// 签名
    /// </summary>	
    public string m_sign = string.Empty;

    /// <summary>
    /// 设备ID
    /// </summary>	
    public string m_deviceId = string.Empty;

    /// <summary>
    /// IMEI
    /// </summary>	
    public string m_imei = string.Empty;

    /// <summary>
    /// IDFA
    /// </summary>	
    public string m_idfa = string.Empty;

    /// <summary>
    /// MAC
    /// </summary>	
    public string m_mac = string.Empty;

    /// <summary>
    /// 额外参数
    /// </summary>	
    public string m_extParam = string.Empty;

    /// <summary>
    /// 资源版本号
    /// </summary>	
    public int m_versionRes;

    /// <summary>
    /// 执行文件版本号
    /// </summary>	
    public int m_versionExe;

    /// <summary>
    /// 游戏版本号
    /// </summary>	
    public int m_versionGame;

    /// <summary>
    /// 渠道号
    /// </summary>	
    public int m_versionPro;


    /// <summary>
    /// String fields start as string.Empty and numeric fields at zero, so a caller only needs to
    /// set the values it has before calling Serialize; no Create or Deserialize exists because this
    /// message is only written.
    /// </summary>
    public U2LS_Login_Normal()
    {
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_U2LS_Login_Normal;
    }

    /// <summary>
    /// 序列化
    /// <returns>序列化长度</returns>
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
        // Writes fourteen fields in a fixed order: three platform strings, the 64-bit time, the
        // sign, five more strings, then four 32-bit version numbers.
        System.Int64 oldPosition = writer.BaseStream.Position;
        MessageSerializer.Write_String(writer, m_platformAccount);
		MessageSerializer.Write_String(writer, m_platformName);
		MessageSerializer.Write_String(writer, m_platformNickName);
		// m_time sits between the nickname and the sign as a signed 64-bit value; moving it would
		// shift every later field for any reader that expects this order.
		MessageSerializer.Write_Int64(writer, m_time);
		MessageSerializer.Write_String(writer, m_sign);
		MessageSerializer.Write_String(writer, m_deviceId);
		MessageSerializer.Write_String(writer, m_imei);
		MessageSerializer.Write_String(writer, m_idfa);
		MessageSerializer.Write_String(writer, m_mac);
		MessageSerializer.Write_String(writer, m_extParam);
		// The four version numbers go last as signed 32-bit values, after all the strings.
		MessageSerializer.Write_Int32(writer, m_versionRes);
		MessageSerializer.Write_Int32(writer, m_versionExe);
		MessageSerializer.Write_Int32(writer, m_versionGame);
		MessageSerializer.Write_Int32(writer, m_versionPro);
				
        // Only this message's body is counted: if the stream already holds four header bytes and
        // writing starts at position 4 and ends at 124, the result is 120, not 124.
        return (int)(writer.BaseStream.Position - oldPosition);
	}		
}
/// <summary>
/// 平台登录
/// </summary>
public class Web2LS_Crypto : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_Web2LS_Crypto;

    /// <summary>
    /// json字符串
    /// </summary>	
    public string m_bodyJsonStr = string.Empty;


    /// <summary>
    /// Carries a single text field that starts empty; the class has no read path and is only
    /// serialized.
    /// </summary>
    public Web2LS_Crypto()
    {
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_Web2LS_Crypto;
    }

    /// <summary>
    /// 序列化
    /// <returns>序列化长度</returns>
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
        System.Int64 oldPosition = writer.BaseStream.Position;
        // The entire body is one string; Web2LS_Normal writes exactly the same single-field
        // layout, so the two messages differ only in their ID.
        MessageSerializer.Write_String(writer, m_bodyJsonStr);
				
        return (int)(writer.BaseStream.Position - oldPosition);
	}		
}
/// <summary>
/// 常规登录
/// </summary>
public class Web2LS_Normal : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_Web2LS_Normal;

    /// <summary>
    /// json字符串
    /// </summary>	
    public string m_bodyJsonStr = string.Empty;


    /// <summary>
    /// Mirrors Web2LS_Crypto field for field; only GetId and the ID constant tell the two apart.
    /// </summary>
    public Web2LS_Normal()
    {
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_Web2LS_Normal;
    }

    /// <summary>
    /// 序列化
    /// <returns>序列化长度</returns>
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
        System.Int64 oldPosition = writer.BaseStream.Position;
        MessageSerializer.Write_String(writer, m_bodyJsonStr);
				
        return (int)(writer.BaseStream.Position - oldPosition);
	}		
}
/// <summary>
/// 平台登录返回
/// </summary>
public class LS2Web_CryptoAck : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_LS2Web_CryptoAck;

    /// <summary>
    /// json字符串
    /// </summary>	
    public string m_bodyJsonStr = string.Empty;


    /// <summary>
    /// Read-side message carrying one string; m_bodyJsonStr keeps its empty default until
    /// Deserialize overwrites it.
    /// </summary>
    public LS2Web_CryptoAck()
    {
    }

    /// <summary>
    /// 利用Reader反序列化一个本类对象
    /// </summary>
    public static BaseMessage Create(BinaryReader s)
    {
        // Returns the populated object typed as BaseMessage, so a caller must cast to
        // LS2Web_CryptoAck to reach m_bodyJsonStr.
        LS2Web_CryptoAck m = new LS2Web_CryptoAck();
        m.Deserialize(s);
        return m;
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_LS2Web_CryptoAck;
    }

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        // Reads the single string body; LS2Web_NormalAck uses the identical layout under a
        // different ID.
        this.m_bodyJsonStr = MessageSerializer.Read_String(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// 常规登录返回
/// </summary>
public class LS2Web_NormalAck : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_LS2Web_NormalAck;

    /// <summary>
    /// json字符串
    /// </summary>	
    public string m_bodyJsonStr = string.Empty;


    /// <summary>
    /// Same shape as LS2Web_CryptoAck: one string field, empty until Deserialize runs.
    /// </summary>
    public LS2Web_NormalAck()
    {
    }

    /// <summary>
    /// 利用Reader反序列化一个本类对象
    /// </summary>
    public static BaseMessage Create(BinaryReader s)
    {
        LS2Web_NormalAck m = new LS2Web_NormalAck();
        m.Deserialize(s);
        return m;
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_LS2Web_NormalAck;
    }

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        // The returned length equals the bytes Read_String consumed, since nothing else is read.
        this.m_bodyJsonStr = MessageSerializer.Read_String(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// 成就进度数据
/// </summary>
public class GS2U_AchieveSchedule : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_GS2U_AchieveSchedule;

    /// <summary>
    /// 成就ID
    /// </summary>	
    public ushort m_achieveID;

    /// <summary>
    /// 进度奖励ID
    /// </summary>	
    public byte m_scheduleRewardID;

    /// <summary>
    /// 完成次数
    /// </summary>	
    public uint m_scheduleCompleteNum;

    /// <summary>
    /// 完成编号
    /// </summary>	
    public byte m_scheduleCompleteID;


    /// <summary>
    /// Holds the same four fields with the same types and order as the AchieveSchedule record, so a
    /// single progress entry sent on its own has the same body as AchieveSchedule reads.
    /// </summary>
    public GS2U_AchieveSchedule()
    {
    }

    /// <summary>
    /// 利用Reader反序列化一个本类对象
    /// </summary>
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_AchieveSchedule m = new GS2U_AchieveSchedule();
        m.Deserialize(s);
        return m;
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_AchieveSchedule;
    }

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        // The order is UInt16, byte, UInt32, byte. Each read advances the stream, so a change in
        // order or width on either side makes every later field pick up the wrong bytes.
        this.m_achieveID = MessageSerializer.Read_UInt16(reader);
		this.m_scheduleRewardID = MessageSerializer.Read_Byte(reader);
		this.m_scheduleCompleteNum = MessageSerializer.Read_UInt32(reader);
		this.m_scheduleCompleteID = MessageSerializer.Read_Byte(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// Reusable progress record whose Serialize and Deserialize handle the same four fields in the same
/// order; changing one method without the other breaks the symmetry between writing and reading.
/// </summary>
public class AchieveSchedule : SerializeAble
{
    /// <summary>
    /// 成就ID
    /// </summary>	
    public ushort m_achieveID;

    /// <summary>
    /// 进度奖励ID
    /// </summary>	
    public byte m_scheduleRewardID;

    /// <summary>
    /// 完成次数
    /// </summary>	
    public uint m_scheduleCompleteNum;

    /// <summary>
    /// 完成编号
    /// </summary>	
    public byte m_scheduleCompleteID;


    /// <summary>
    /// Fields default to zero; the record is filled either by the caller before Serialize or by
    /// Deserialize.
    /// </summary>
    public AchieveSchedule()
    {
    }

    /// <summary>
    /// 序列化
    /// <returns>序列化长度</returns>
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
        System.Int64 oldPosition = writer.BaseStream.Position;
        // Written in the same order Deserialize reads them below: achieve id, reward id, complete
        // count, complete id.
        MessageSerializer.Write_UInt16(writer, m_achieveID);
		MessageSerializer.Write_Byte(writer, m_scheduleRewardID);
		MessageSerializer.Write_UInt32(writer, m_scheduleCompleteNum);
		MessageSerializer.Write_Byte(writer, m_scheduleCompleteID);
				
        return (int)(writer.BaseStream.Position - oldPosition);
	}		

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        // Assigns fields directly on this instance, so calling Deserialize on a reused object
        // overwrites all four values.
        this.m_achieveID = MessageSerializer.Read_UInt16(reader);
		this.m_scheduleRewardID = MessageSerializer.Read_Byte(reader);
		this.m_scheduleCompleteNum = MessageSerializer.Read_UInt32(reader);
		this.m_scheduleCompleteID = MessageSerializer.Read_Byte(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// 下发成就进度列表
/// </summary>
public class GS2U_AchieveScheduleList : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_GS2U_AchieveScheduleList;

    /// <summary>
    /// 成就进度列表
    /// </summary>	
    public List<AchieveSchedule> m_scheduleList;


    /// <summary>
    /// m_scheduleList is null until Deserialize runs; afterwards it holds whatever list
    /// ReadList_AchieveSchedule returns.
    /// </summary>
    public GS2U_AchieveScheduleList()
    {
    }

    /// <summary>
    /// 利用Reader反序列化一个本类对象
    /// </summary>
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_AchieveScheduleList m = new GS2U_AchieveScheduleList();
        m.Deserialize(s);
        return m;
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_AchieveScheduleList;
    }

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        // The body is only this list, so the returned length is exactly the bytes
        // ReadList_AchieveSchedule consumed.
        this.m_scheduleList = MessageSerializer.ReadList_AchieveSchedule(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// 领取成就奖励
/// </summary>
public class U2GS_ReceiveAchieveValue : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_U2GS_ReceiveAchieveValue;

    /// <summary>
    /// 成就ID
    /// </summary>	
    public ushort m_achieveID;


    /// <summary>
    /// m_achieveID defaults to zero, and that zero is what gets sent if the caller does not set it
    /// before Serialize.
    /// </summary>
    public U2GS_ReceiveAchieveValue()
    {
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_ReceiveAchieveValue;
    }

    /// <summary>
    /// 序列化
    /// <returns>序列化长度</returns>
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
        System.Int64 oldPosition = writer.BaseStream.Position;
        // The body is one UInt16, the same width as the achieve ids read in GS2U_AchieveSchedule
        // and AchieveSchedule.
        MessageSerializer.Write_UInt16(writer, m_achieveID);
				
        return (int)(writer.BaseStream.Position - oldPosition);
	}		
}
/// <summary>
/// Pairs a map id with a list of item numbers. m_itemList starts as null, and Serialize passes it
/// to WriteList_UInt32 unchanged.
/// </summary>
public class BadgeInfo : SerializeAble
{
    /// <summary>
    /// 地图ID
    /// </summary>	
    public ushort m_mapID;

    /// <summary>
    /// 道具编号
    /// </summary>	
    public List<uint> m_itemList;


    public BadgeInfo()
    {
    }

    /// <summary>
    /// 序列化
    /// <returns>序列化长度</returns>
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
        System.Int64 oldPosition = writer.BaseStream.Position;
        // The fixed-width map id is written before the item list, and Deserialize reads them in
        // that same order.
        MessageSerializer.Write_UInt16(writer, m_mapID);
		MessageSerializer.WriteList_UInt32(writer, m_itemList);
				
        return (int)(writer.BaseStream.Position - oldPosition);
	}		

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        this.m_mapID = MessageSerializer.Read_UInt16(reader);
		// Replaces m_itemList with a list built by ReadList_UInt32 rather than adding to an
		// existing one.
		this.m_itemList = MessageSerializer.ReadList_UInt32(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// 下发成就徽章列表
/// </summary>
public class GS2U_BadgeInfoList : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_GS2U_BadgeInfoList;

    /// <summary>
    /// 成就勋章列表
    /// </summary>	
    public List<BadgeInfo> m_badgeInfoList;


    /// <summary>
    /// m_badgeInfoList is null until Deserialize fills it from ReadList_BadgeInfo.
    /// </summary>
    public GS2U_BadgeInfoList()
    {
    }

    /// <summary>
    /// 利用Reader反序列化一个本类对象
    /// </summary>
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_BadgeInfoList m = new GS2U_BadgeInfoList();
        m.Deserialize(s);
        return m;
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_BadgeInfoList;
    }

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        // The list is the whole body, so the returned length covers every BadgeInfo entry read.
        this.m_badgeInfoList = MessageSerializer.ReadList_BadgeInfo(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// 下发达成成就徽章
/// </summary>
public class GS2U_BadgeInfo : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_GS2U_BadgeInfo;

    /// <summary>
    /// 地图ID
    /// </summary>	
    public ushort m_mapID;

    /// <summary>
    /// 勋章编号
    /// </summary>	
    public uint m_itemID;


    /// <summary>
    /// Carries one map id and one item id, whereas BadgeInfo carries a list of item ids for a map.
    /// The widths match: UInt16 for the map and UInt32 for the item.
    /// </summary>
    public GS2U_BadgeInfo()
    {
    }

    /// <summary>
    /// 利用Reader反序列化一个本类对象
    /// </summary>
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_BadgeInfo m = new GS2U_BadgeInfo();
        m.Deserialize(s);
        return m;
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_BadgeInfo;
    }

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        // Map id first, then item id, each read once.
        this.m_mapID = MessageSerializer.Read_UInt16(reader);
		this.m_itemID = MessageSerializer.Read_UInt32(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// Title record of a UInt16 id followed by a UInt32 end time; GS2U_AddTitle carries the same two
/// fields in the same order.
/// </summary>
public class TitleInfo : SerializeAble
{
    /// <summary>
    /// 称号ID
    /// </summary>	
    public ushort m_titleID;

    /// <summary>
    /// 结束时间
    /// </summary>	
    public uint m_endTime;


    /// <summary>
    /// Both fields default to zero until set by the caller or by Deserialize.
    /// </summary>
    public TitleInfo()
    {
    }

    /// <summary>
    /// 序列化
    /// <returns>序列化长度</returns>
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
        System.Int64 oldPosition = writer.BaseStream.Position;
        // Id then end time; Deserialize reads them back in this order.
        MessageSerializer.Write_UInt16(writer, m_titleID);
		MessageSerializer.Write_UInt32(writer, m_endTime);
				
        return (int)(writer.BaseStream.Position - oldPosition);
	}		

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        this.m_titleID = MessageSerializer.Read_UInt16(reader);
		this.m_endTime = MessageSerializer.Read_UInt32(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// Delivers the whole title list in one message, while GS2U_AddTitle and GS2U_DelTitle each carry
/// one title; m_titleInfoList stays null until Deserialize runs.
/// </summary>
public class GS2U_OwnTitleList : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_GS2U_OwnTitleList;

    /// <summary>
    /// 当前拥有的称号列表
    /// </summary>	
    public List<TitleInfo> m_titleInfoList;


    public GS2U_OwnTitleList()
    {
    }

    /// <summary>
    /// 利用Reader反序列化一个本类对象
    /// </summary>
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_OwnTitleList m = new GS2U_OwnTitleList();
        m.Deserialize(s);
        return m;
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_OwnTitleList;
    }

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        // Assigns the list returned by ReadList_TitleInfo, replacing any earlier value.
        this.m_titleInfoList = MessageSerializer.ReadList_TitleInfo(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// 下发新增称号
/// </summary>
public class GS2U_AddTitle : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_GS2U_AddTitle;

    /// <summary>
    /// 称号ID
    /// </summary>	
    public ushort m_titleID;

    /// <summary>
    /// 结束时间
    /// </summary>	
    public uint m_endTime;


    /// <summary>
    /// Same two fields as TitleInfo, but as a standalone message with its own ID and Create.
    /// </summary>
    public GS2U_AddTitle()
    {
    }

    /// <summary>
    /// 利用Reader反序列化一个本类对象
    /// </summary>
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_AddTitle m = new GS2U_AddTitle();
        m.Deserialize(s);
        return m;
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_AddTitle;
    }

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        // Same layout as TitleInfo.Deserialize: UInt16 id, then UInt32 end time.
        this.m_titleID = MessageSerializer.Read_UInt16(reader);
		this.m_endTime = MessageSerializer.Read_UInt32(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// 下发删除称号
/// </summary>
public class GS2U_DelTitle : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_GS2U_DelTitle;

    /// <summary>
    /// 称号ID
    /// </summary>	
    public ushort m_titleID;


    /// <summary>
    /// Carries only the title id, with no end time, so the body is a single UInt16.
    /// </summary>
    public GS2U_DelTitle()
    {
    }

    /// <summary>
    /// 利用Reader反序列化一个本类对象
    /// </summary>
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_DelTitle m = new GS2U_DelTitle();
        m.Deserialize(s);
        return m;
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_DelTitle;
    }

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        // Returns after one UInt16 read, so the length equals whatever Read_UInt16 consumed.
        this.m_titleID = MessageSerializer.Read_UInt16(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// 修改称号状态
/// </summary>
public class U2GS_ChangeTitleState : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_U2GS_ChangeTitleState;

    /// <summary>
    /// 称号栏槽1
    /// </summary>	
    public ushort m_titleSlot1;

    /// <summary>
    /// 称号栏槽2
    /// </summary>	
    public ushort m_titleSlot2;

    /// <summary>
    /// 称号栏槽3
    /// </summary>	
    public ushort m_titleSlot3;

    /// <summary>
    /// 称号颜色
    /// </summary>	
    public ushort m_colorSlot;

    /// <summary>
    /// 称号底板
    /// </summary>	
    public ushort m_floorSlot;


    /// <summary>
    /// All five slots default to zero and are always written, so a caller changing one slot still
    /// sends values for the other four.
    /// </summary>
    public U2GS_ChangeTitleState()
    {
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_ChangeTitleState;
    }

    /// <summary>
    /// 序列化
    /// <returns>序列化长度</returns>
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
        System.Int64 oldPosition = writer.BaseStream.Position;
        // Written as slot1, slot2, slot3, color, floor, all as UInt16. Because they share a type,
        // the receiver tells them apart only by position.
        MessageSerializer.Write_UInt16(writer, m_titleSlot1);
		MessageSerializer.Write_UInt16(writer, m_titleSlot2);
		MessageSerializer.Write_UInt16(writer, m_titleSlot3);
		MessageSerializer.Write_UInt16(writer, m_colorSlot);
		MessageSerializer.Write_UInt16(writer, m_floorSlot);
				
        return (int)(writer.BaseStream.Position - oldPosition);
	}		
}
/// <summary>
/// 修改限时称号状态
/// </summary>
public class U2GS_ChangeLimiteTitleState : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_U2GS_ChangeLimiteTitleState;

    /// <summary>
    /// 称号ID
    /// </summary>	
    public ushort m_titleID;


    /// <summary>
    /// One UInt16 title id, sent as zero if the caller leaves it unset.
    /// </summary>
    public U2GS_ChangeLimiteTitleState()
    {
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_ChangeLimiteTitleState;
    }

    /// <summary>
    /// 序列化
    /// <returns>序列化长度</returns>
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
        System.Int64 oldPosition = writer.BaseStream.Position;
        // Unlike U2GS_ChangeTitleState, this message names a single title instead of sending all
        // slots.
        MessageSerializer.Write_UInt16(writer, m_titleID);
				
        return (int)(writer.BaseStream.Position - oldPosition);
	}		
}
/// <summary>
/// 每日活跃信息
/// </summary>
public class DailyActiveInfo : SerializeAble
{
    /// <summary>
    /// 每日活跃档ID
    /// </summary>	
    public byte m_dailyID;

    /// <summary>
    /// 当前完成次数
    /// </summary>	
    public byte m_curTimes;


    /// <summary>
    /// Two byte fields, so both the id and the current count range from 0 to 255.
    /// </summary>
    public DailyActiveInfo()
    {
    }

    /// <summary>
    /// 序列化
    /// <returns>序列化长度</returns>
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
        System.Int64 oldPosition = writer.BaseStream.Position;
        // Id first, then count; Deserialize reads them in the same order.
        MessageSerializer.Write_Byte(writer, m_dailyID);
		MessageSerializer.Write_Byte(writer, m_curTimes);
				
        return (int)(writer.BaseStream.Position - oldPosition);
	}		

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        // Each field is one byte-typed read, and the two are taken in the same order Serialize
        // writes them.
        this.m_dailyID = MessageSerializer.Read_Byte(reader);
		this.m_curTimes = MessageSerializer.Read_Byte(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// 初始化每日活跃
/// </summary>
public class GS2U_InitDailyActiveInfo : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_GS2U_InitDailyActiveInfo;

    /// <summary>
    /// 当前每日活跃任务信息
    /// </summary>	
    public List<DailyActiveInfo> m_dailyActiveInfoList;

    /// <summary>
    /// 已领取奖励列表
    /// </summary>	
    public List<ushort> m_receivedAwardList;


    /// <summary>
    /// Both lists are null before Deserialize and are replaced by the lists the helpers return.
    /// </summary>
    public GS2U_InitDailyActiveInfo()
    {
    }

    /// <summary>
    /// 利用Reader反序列化一个本类对象
    /// </summary>
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_InitDailyActiveInfo m = new GS2U_InitDailyActiveInfo();
        m.Deserialize(s);
        return m;
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_InitDailyActiveInfo;
    }

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        // The task list is read first, then the claimed-award list of UInt16 values. Those values
        // have the same type as m_dailyActivityValue in U2GS_ReceiveDailyActiveAward.
        this.m_dailyActiveInfoList = MessageSerializer.ReadList_DailyActiveInfo(reader);
		this.m_receivedAwardList = MessageSerializer.ReadList_UInt16(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// 刷新单个每日活跃项
/// </summary>
public class GS2U_UpdateDailyActiveInfo : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_GS2U_UpdateDailyActiveInfo;

    /// <summary>
    /// 当前每日活跃任务信息
    /// </summary>	
    public DailyActiveInfo m_dailyActiveInfo;


    /// <summary>
    /// Holds one DailyActiveInfo object rather than a list; the field is null until Deserialize
    /// assigns the result of Read_DailyActiveInfo.
    /// </summary>
    public GS2U_UpdateDailyActiveInfo()
    {
    }

    /// <summary>
    /// 利用Reader反序列化一个本类对象
    /// </summary>
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_UpdateDailyActiveInfo m = new GS2U_UpdateDailyActiveInfo();
        m.Deserialize(s);
        return m;
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_UpdateDailyActiveInfo;
    }

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        // The body is one DailyActiveInfo, so the reported length is whatever Read_DailyActiveInfo
        // consumed.
        this.m_dailyActiveInfo = MessageSerializer.Read_DailyActiveInfo(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// 领取每日活跃奖励
/// </summary>
public class U2GS_ReceiveDailyActiveAward : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_U2GS_ReceiveDailyActiveAward;

    /// <summary>
    /// 每日活跃值
    /// </summary>	
    public ushort m_dailyActivityValue;


    /// <summary>
    /// m_dailyActivityValue defaults to zero until the caller sets it.
    /// </summary>
    public U2GS_ReceiveDailyActiveAward()
    {
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_ReceiveDailyActiveAward;
    }

    /// <summary>
    /// 序列化
    /// <returns>序列化长度</returns>
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
        System.Int64 oldPosition = writer.BaseStream.Position;
        // Sent as UInt16; GS2U_ReceiveDailyActiveAwardResult carries a field of the same name and
        // type in the reply direction.
        MessageSerializer.Write_UInt16(writer, m_dailyActivityValue);
				
        return (int)(writer.BaseStream.Position - oldPosition);
	}		
}
/// <summary>
/// 领取每日活跃奖励成功
/// </summary>
public class GS2U_ReceiveDailyActiveAwardResult : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_GS2U_ReceiveDailyActiveAwardResult;

    /// <summary>
    /// 已领取奖励的活跃值
    /// </summary>	
    public ushort m_dailyActivityValue;


    /// <summary>
    /// Single UInt16 field, zero until Deserialize assigns it.
    /// </summary>
    public GS2U_ReceiveDailyActiveAwardResult()
    {
    }

    /// <summary>
    /// 利用Reader反序列化一个本类对象
    /// </summary>
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_ReceiveDailyActiveAwardResult m = new GS2U_ReceiveDailyActiveAwardResult();
        m.Deserialize(s);
        return m;
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_ReceiveDailyActiveAwardResult;
    }

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        // Reads the activity value with the same width that U2GS_ReceiveDailyActiveAward writes.
        this.m_dailyActivityValue = MessageSerializer.Read_UInt16(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// 客户端请求参加活动
/// </summary>
public class U2GS_RequestJoinHDBattle : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_U2GS_RequestJoinHDBattle;


    /// <summary>
    /// Has no fields, so the message carries nothing beyond its ID.
    /// </summary>
    public U2GS_RequestJoinHDBattle()
    {
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_RequestJoinHDBattle;
    }

    /// <summary>
    /// 序列化
    /// <returns>序列化长度</returns>
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
        // Nothing is written between the two position reads, so start and end are equal and the
        // method returns 0.
        System.Int64 oldPosition = writer.BaseStream.Position;
				
        return (int)(writer.BaseStream.Position - oldPosition);
	}		
}
/// <summary>
/// 请求排队数
/// </summary>
public class U2GS_RequestQueueNumber : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_U2GS_RequestQueueNumber;


    /// <summary>
    /// Another field-less request whose Serialize writes nothing and returns 0.
    /// </summary>
    public U2GS_RequestQueueNumber()
    {
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_RequestQueueNumber;
    }

    /// <summary>
    /// 序列化
    /// <returns>序列化长度</returns>
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
        System.Int64 oldPosition = writer.BaseStream.Position;
				
        return (int)(writer.BaseStream.Position - oldPosition);
	}		
}
/// <summary>
/// 下发队列
/// </summary>
public class GS2U_QueueNumber : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_GS2U_QueueNumber;

    /// <summary>
    /// 排队数
    /// </summary>	
    public uint m_queueNumber;

    /// <summary>
    /// 当前是否开始激活地图
    /// </summary>	
    public bool m_isStart;

    /// <summary>
    /// 自己是否申請成功
    /// </summary>	
    public bool m_isIMApply;


    /// <summary>
    /// Holds a UInt32 count and two Boolean flags, all at their defaults (0, false, false) until
    /// Deserialize runs.
    /// </summary>
    public GS2U_QueueNumber()
    {
    }

    /// <summary>
    /// 利用Reader反序列化一个本类对象
    /// </summary>
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_QueueNumber m = new GS2U_QueueNumber();
        m.Deserialize(s);
        return m;
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_QueueNumber;
    }

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        // Reads the UInt32 count first, then m_isStart, then m_isIMApply. The two flags share a
        // type, so swapping their order on either side would silently exchange their meanings.
        this.m_queueNumber = MessageSerializer.Read_UInt32(reader);
		this.m_isStart = MessageSerializer.Read_Boolean(reader);
		this.m_isIMApply = MessageSerializer.Read_Boolean(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// 请求取消申請
/// </summary>
public class U2GS_CancelApply : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_U2GS_CancelApply;


    /// <summary>
    /// Field-less request; Serialize writes no bytes and returns 0.
    /// </summary>
    public U2GS_CancelApply()
    {
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_CancelApply;
    }

    /// <summary>
    /// 序列化
    /// <returns>序列化长度</returns>
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
        System.Int64 oldPosition = writer.BaseStream.Position;
				
        return (int)(writer.BaseStream.Position - oldPosition);
	}		
}
/// <summary>
/// 玩家参加活动
/// </summary>
public class GS2U_JoinHDBattle : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_GS2U_JoinHDBattle;


    /// <summary>
    /// Field-less inbound message: Create still goes through Deserialize, which reads nothing and
    /// reports 0 bytes.
    /// </summary>
    public GS2U_JoinHDBattle()
    {
    }

    /// <summary>
    /// 利用Reader反序列化一个本类对象
    /// </summary>
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_JoinHDBattle m = new GS2U_JoinHDBattle();
        m.Deserialize(s);
        return m;
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_JoinHDBattle;
    }

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        // No reads happen here, so the stream is left where it was and the difference is 0.
        System.Int64 oldPosition = reader.BaseStream.Position;

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// 下发活动开启剩余时间
/// </summary>
public class GS2U_HDBattleOpenSurplusTime : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_GS2U_HDBattleOpenSurplusTime;

    /// <summary>
    /// 剩余时间
    /// </summary>	
    public short m_surplusTime;


    /// <summary>
    /// m_surplusTime is a signed 16-bit value, so it ranges from -32768 to 32767.
    /// GS2U_ACCityMonsterSurplusTime uses a 32-bit field of the same name instead.
    /// </summary>
    public GS2U_HDBattleOpenSurplusTime()
    {
    }

    /// <summary>
    /// 利用Reader反序列化一个本类对象
    /// </summary>
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_HDBattleOpenSurplusTime m = new GS2U_HDBattleOpenSurplusTime();
        m.Deserialize(s);
        return m;
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_HDBattleOpenSurplusTime;
    }

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        // Read_Int16 matches the field's short type; reading a wider value here would consume
        // bytes that belong to whatever follows.
        this.m_surplusTime = MessageSerializer.Read_Int16(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// 下发清剿刷新消息
/// </summary>
public class GS2U_KillPlayerNumber : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_GS2U_KillPlayerNumber;

    /// <summary>
    /// 排序的值
    /// </summary>	
    public uint m_sortNumber;

    /// <summary>
    /// 杀死玩家的个数
    /// </summary>	
    public uint m_killNumber;

    /// <summary>
    /// 连续击杀人数
    /// </summary>	
    public uint m_lxKillNumber;

    /// <summary>
    /// 需要的杀死玩家个数
    /// </summary>	
    public uint m_needKill;

    /// <summary>
    /// 剩余秒数
    /// </summary>	
    public uint m_remainSecond;

    /// <summary>
    /// 收集数量
    /// </summary>	
    public uint m_gatherNumber;

    /// <summary>
    /// 需要收集的数量
    /// </summary>	
    public uint m_needGatherNumber;


    /// <summary>
    /// Seven UInt32 fields, all zero until Deserialize assigns them.
    /// </summary>
    public GS2U_KillPlayerNumber()
    {
    }

    /// <summary>
    /// 利用Reader反序列化一个本类对象
    /// </summary>
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_KillPlayerNumber m = new GS2U_KillPlayerNumber();
        m.Deserialize(s);
        return m;
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_KillPlayerNumber;
    }

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        // Seven consecutive UInt32 reads in a fixed order. Because they share a type, a mismatch
        // in order would not fail but would silently shift values, for example putting the
        // sender's needKill into m_killNumber.
        this.m_sortNumber = MessageSerializer.Read_UInt32(reader);
		this.m_killNumber = MessageSerializer.Read_UInt32(reader);
		this.m_lxKillNumber = MessageSerializer.Read_UInt32(reader);
		this.m_needKill = MessageSerializer.Read_UInt32(reader);
		this.m_remainSecond = MessageSerializer.Read_UInt32(reader);
		this.m_gatherNumber = MessageSerializer.Read_UInt32(reader);
		this.m_needGatherNumber = MessageSerializer.Read_UInt32(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// 下发采集成功刷新消息
/// </summary>
public class GS2U_HDGatherSuccess : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_GS2U_HDGatherSuccess;

    /// <summary>
    /// 采集ID
    /// </summary>	
    public uint m_gatherID;


    /// <summary>
    /// One UInt32 id, zero until Deserialize assigns it.
    /// </summary>
    public GS2U_HDGatherSuccess()
    {
    }

    /// <summary>
    /// 利用Reader反序列化一个本类对象
    /// </summary>
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_HDGatherSuccess m = new GS2U_HDGatherSuccess();
        m.Deserialize(s);
        return m;
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_HDGatherSuccess;
    }

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        this.m_gatherID = MessageSerializer.Read_UInt32(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// Rank entry of two UInt32 numbers and a name string; m_playerName starts as string.Empty rather
/// than null.
/// </summary>
public class KillRank : SerializeAble
{
    /// <summary>
    /// 排序的值
    /// </summary>	
    public uint m_sortNumber;

    /// <summary>
    /// 杀死玩家的个数
    /// </summary>	
    public uint m_killNumber;

    /// <summary>
    /// 玩家名称
    /// </summary>	
    public string m_playerName = string.Empty;


    public KillRank()
    {
    }

    /// <summary>
    /// 序列化
    /// <returns>序列化长度</returns>
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
        System.Int64 oldPosition = writer.BaseStream.Position;
        // The two numbers are written before the string, and Deserialize reads the same order
        // back.
        MessageSerializer.Write_UInt32(writer, m_sortNumber);
		MessageSerializer.Write_UInt32(writer, m_killNumber);
		MessageSerializer.Write_String(writer, m_playerName);
				
        return (int)(writer.BaseStream.Position - oldPosition);
	}		

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        // Reads the numbers first and the name last, matching Serialize above.
        this.m_sortNumber = MessageSerializer.Read_UInt32(reader);
		this.m_killNumber = MessageSerializer.Read_UInt32(reader);
		this.m_playerName = MessageSerializer.Read_String(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// 客户端请求排名列表
/// </summary>
public class U2GS_KillRank : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_U2GS_KillRank;


    /// <summary>
    /// Field-less request; Serialize returns 0 with nothing written.
    /// </summary>
    public U2GS_KillRank()
    {
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_KillRank;
    }

    /// <summary>
    /// 序列化
    /// <returns>序列化长度</returns>
    /// </summary>
    public override int Serialize(BinaryWriter writer)
    {
        System.Int64 oldPosition = writer.BaseStream.Position;
				
        return (int)(writer.BaseStream.Position - oldPosition);
	}		
}
/// <summary>
/// 玩家排名列表
/// </summary>
public class GS2U_KillRank : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_GS2U_KillRank;

    /// <summary>
    /// Rank entries read by ReadList_KillRank; null until Deserialize runs.
    /// </summary>
    public List<KillRank> m_rank;


    /// <summary>
    /// Construction leaves m_rank null, so the list exists only after Create or Deserialize.
    /// </summary>
    public GS2U_KillRank()
    {
    }

    /// <summary>
    /// 利用Reader反序列化一个本类对象
    /// </summary>
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_KillRank m = new GS2U_KillRank();
        m.Deserialize(s);
        return m;
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_KillRank;
    }

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        // The list is the entire body, so the returned length is everything ReadList_KillRank
        // consumed.
        this.m_rank = MessageSerializer.ReadList_KillRank(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// 下发安彻斯特之城开启剩余时间
/// </summary>
public class GS2U_ACCityMonsterSurplusTime : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_GS2U_ACCityMonsterSurplusTime;

    /// <summary>
    /// 剩余时间
    /// </summary>	
    public int m_surplusTime;


    /// <summary>
    /// m_surplusTime here is a signed 32-bit int, wider than the Int16 field of the same name in
    /// GS2U_HDBattleOpenSurplusTime.
    /// </summary>
    public GS2U_ACCityMonsterSurplusTime()
    {
    }

    /// <summary>
    /// 利用Reader反序列化一个本类对象
    /// </summary>
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_ACCityMonsterSurplusTime m = new GS2U_ACCityMonsterSurplusTime();
        m.Deserialize(s);
        return m;
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_ACCityMonsterSurplusTime;
    }

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        // Read as Int32; using Read_Int16 here as in the other surplus-time message would leave
        // two bytes unread.
        this.m_surplusTime = MessageSerializer.Read_Int32(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// 下发地精宝藏活动开启状态
/// </summary>
public class GS2U_Goblin_Open_State : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_GS2U_Goblin_Open_State;

    /// <summary>
    /// 状态
    /// </summary>	
    public bool m_isOpen;

    /// <summary>
    /// 关闭的地图ID
    /// </summary>	
    public uint m_mapID;


    /// <summary>
    /// m_isOpen defaults to false and m_mapID to zero until Deserialize assigns them; m_mapID is
    /// UInt32 here, while the badge messages carry UInt16 map ids.
    /// </summary>
    public GS2U_Goblin_Open_State()
    {
    }

    /// <summary>
    /// 利用Reader反序列化一个本类对象
    /// </summary>
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_Goblin_Open_State m = new GS2U_Goblin_Open_State();
        m.Deserialize(s);
        return m;
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_Goblin_Open_State;
    }

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        // The Boolean is read before the UInt32 map id, so the flag is the first item in the body.
        this.m_isOpen = MessageSerializer.Read_Boolean(reader);
		this.m_mapID = MessageSerializer.Read_UInt32(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
/// <summary>
/// 活动阶段状态
/// </summary>
public class GS2U_ActivityState : BaseMessage
{
    /// <summary>
    /// 消息ID
    /// </summary>	
    public const MessageType ID = MessageType.MSG_GS2U_ActivityState;

    /// <summary>
    /// 活动ID
    /// </summary>	
    public ushort m_activityID;

    /// <summary>
    /// 地图ID
    /// </summary>	
    public uint m_mapID;

    /// <summary>
    /// 当前阶段
    /// </summary>	
    public short m_phase;


    /// <summary>
    /// Three fields of different widths (UInt16, UInt32, Int16), all zero until Deserialize runs.
    /// </summary>
    public GS2U_ActivityState()
    {
    }

    /// <summary>
    /// 利用Reader反序列化一个本类对象
    /// </summary>
    public static BaseMessage Create(BinaryReader s)
    {
        GS2U_ActivityState m = new GS2U_ActivityState();
        m.Deserialize(s);
        return m;
    }

    /// <summary>
    /// 取得消息ID
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_ActivityState;
    }

    /// <summary>
    /// 反序列化
    /// <returns>反序列化长度</returns>
    /// </summary>
    public override int Deserialize(BinaryReader reader)
    {
        System.Int64 oldPosition = reader.BaseStream.Position;
        // Activity id, map id, then the signed phase. Since the three widths differ, reordering
        // them would misalign every later read, not just swap values.
        this.m_activityID = MessageSerializer.Read_UInt16(reader);
		this.m_mapID = MessageSerializer.Read_UInt32(reader);
		this.m_phase = MessageSerializer.Read_Int16(reader);

        return (int)(reader.BaseStream.Position - oldPosition);
    }
}
}
