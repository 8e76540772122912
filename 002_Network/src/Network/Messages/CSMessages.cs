//================================================
// Network.Messages 
// Message define generate by code NesMessages.generated.cs 
// Generate Tiem 20160131_1032
//================================================
#pragma warning disable 1591

using System.IO;
using System.Collections.Generic;

namespace Network.Messages
{
/// Message: GS2U_ShiftTo
public class GS2U_ShiftTo : BaseMessage
{
    /// <summary>
    /// Defines the byte layout of a set of game messages and of the records nested inside them,
    /// with each class's field order fixing the order of its bytes on the stream. Incoming classes
    /// override Deserialize and read their fields one after another through MessageSerializer.
    /// Their static Create makes a fresh instance, fills it from the reader's current position and
    /// returns it typed as BaseMessage. Outgoing classes override Serialize and write their fields
    /// in the same way, and a few classes do both. Every Serialize and Deserialize reports its
    /// length as the change in BaseStream.Position, so the underlying stream must support Position.
    /// The SerializeAble records LookInfoPet, LookInfoNpc, BlockStatusChange and MoneyChanges carry
    /// no message id and travel as list elements inside the list-carrying messages.
    /// </summary>
    public const MessageType ID = MessageType.MSG_GS2U_ShiftTo;
    /// <summary>
    /// Read first, ahead of the two coordinates, so the sender's layout must also begin with this
    /// ulong.
    /// </summary>
    public ulong m_code;
    public float m_posX;
    public float m_posY;



    /// <summary>
    /// The constructor leaves every field at its default; Create depends on Deserialize then
    /// overwriting all three.
    /// </summary>
    public GS2U_ShiftTo(){}

    /// <summary>
    /// Reading starts wherever the reader currently stands, so the caller must position it at the
    /// first byte of this message's fields; the byte count returned by Deserialize is discarded
    /// here.
    /// </summary>
    public static BaseMessage Create(System.IO.BinaryReader s)
    {
        GS2U_ShiftTo ret = new GS2U_ShiftTo();
        ret.Deserialize(s);
        return ret;
    }

    /// <summary>
    /// Returns the same value as the ID constant: ID supplies it without an instance, and GetId
    /// supplies it through a BaseMessage reference.
    /// </summary>
    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_ShiftTo;
    }


    public override int Deserialize(System.IO.BinaryReader reader)
    {
        // Position is captured before the first read so that the return value is exactly the
        // number of bytes this message consumed.
        long startPos = reader.BaseStream.Position;
        m_code = MessageSerializer.Read_UInt64(reader);
        m_posX = MessageSerializer.Read_Single(reader);
        m_posY = MessageSerializer.Read_Single(reader);


        // For example, a reader that starts at 16 and ends at 36 returns 20; the long difference
        // is narrowed to int.
        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: GS2U_ShiftTo
/// Message: GS2U_StopMove
public class GS2U_StopMove : BaseMessage
{
    /// <summary>
    /// Same field layout as GS2U_ShiftTo, a ulong followed by two floats; only the MessageType
    /// differs, so the two can be told apart by id and not by content.
    /// </summary>
    public const MessageType ID = MessageType.MSG_GS2U_StopMove;
    public ulong m_code;
    public float m_posX;
    public float m_posY;



    public GS2U_StopMove(){}

    public static BaseMessage Create(System.IO.BinaryReader s)
    {
        GS2U_StopMove ret = new GS2U_StopMove();
        ret.Deserialize(s);
        return ret;
    }

    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_StopMove;
    }


    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        // The read order matches GS2U_ShiftTo exactly; changing it without changing the sender
        // would misalign every later field.
        m_code = MessageSerializer.Read_UInt64(reader);
        m_posX = MessageSerializer.Read_Single(reader);
        m_posY = MessageSerializer.Read_Single(reader);


        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: GS2U_StopMove
/// Message: GS2U_MoveInfo
public class GS2U_MoveInfo : BaseMessage
{
    public const MessageType ID = MessageType.MSG_GS2U_MoveInfo;
    public ulong m_code;
    public float m_posX;
    public float m_posY;
    /// <summary>
    /// A PosInfo_List rather than a List&lt;PosInfo&gt;; unlike the scalar fields, it holds
    /// whatever ReadList_PosInfo returns and stays null until Deserialize runs.
    /// </summary>
    public PosInfo_List m_posInfos;


    public GS2U_MoveInfo(){}

    public static BaseMessage Create(System.IO.BinaryReader s)
    {
        GS2U_MoveInfo ret = new GS2U_MoveInfo();
        ret.Deserialize(s);
        return ret;
    }

    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_MoveInfo;
    }


    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        m_code = MessageSerializer.Read_UInt64(reader);
        m_posX = MessageSerializer.Read_Single(reader);
        m_posY = MessageSerializer.Read_Single(reader);
        // The list is read after the fixed fields, and every byte ReadList_PosInfo consumes is
        // counted in the returned length through the Position difference.
        m_posInfos = MessageSerializer.ReadList_PosInfo(reader);


        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: GS2U_MoveInfo
/// Message: U2GS_DashTo
public class U2GS_DashTo : BaseMessage
{
    /// <summary>
    /// Outgoing only: it overrides Serialize but has no Create or Deserialize, and unlike
    /// GS2U_DashTo it carries no m_code, only the target coordinates.
    /// </summary>
    public const MessageType ID = MessageType.MSG_U2GS_DashTo;
    public float m_posX;
    public float m_posY;


    public U2GS_DashTo(){}

    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_DashTo;
    }


    /// <summary>
    /// Writes m_posX and then m_posY at the writer's current position and returns the number of
    /// bytes written, measured by Position.
    /// </summary>
    public override int Serialize(System.IO.BinaryWriter writer)
    {
        long startPos = writer.BaseStream.Position;
        MessageSerializer.Write_Single(writer, m_posX);
        MessageSerializer.Write_Single(writer, m_posY);


        return (int)(writer.BaseStream.Position - startPos);
    }

} // class: U2GS_DashTo
/// Message: GS2U_DashTo
public class GS2U_DashTo : BaseMessage
{
    /// <summary>
    /// Byte layout identical to GS2U_ShiftTo and GS2U_StopMove, so only the MessageType separates
    /// the three on arrival.
    /// </summary>
    public const MessageType ID = MessageType.MSG_GS2U_DashTo;
    public ulong m_code;
    public float m_posX;
    public float m_posY;



    public GS2U_DashTo(){}

    public static BaseMessage Create(System.IO.BinaryReader s)
    {
        GS2U_DashTo ret = new GS2U_DashTo();
        ret.Deserialize(s);
        return ret;
    }

    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_DashTo;
    }


    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        m_code = MessageSerializer.Read_UInt64(reader);
        m_posX = MessageSerializer.Read_Single(reader);
        m_posY = MessageSerializer.Read_Single(reader);


        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: GS2U_DashTo
/// Message: Any_ChangeMap
public class Any_ChangeMap : BaseMessage
{
    /// <summary>
    /// Works in both directions: Serialize and Deserialize use the same order (uint map id, x, y),
    /// so an instance written here reads back into equal fields.
    /// </summary>
    public const MessageType ID = MessageType.MSG_Any_ChangeMap;
    public uint m_mapId;
    public float m_x;
    public float m_y;



    public Any_ChangeMap(){}

    public static BaseMessage Create(System.IO.BinaryReader s)
    {
        Any_ChangeMap ret = new Any_ChangeMap();
        ret.Deserialize(s);
        return ret;
    }

    public override MessageType GetId()
    {
        return MessageType.MSG_Any_ChangeMap;
    }


    public override int Serialize(System.IO.BinaryWriter writer)
    {
        long startPos = writer.BaseStream.Position;
        MessageSerializer.Write_UInt32(writer, m_mapId);
        MessageSerializer.Write_Single(writer, m_x);
        MessageSerializer.Write_Single(writer, m_y);


        return (int)(writer.BaseStream.Position - startPos);
    }

    /// <summary>
    /// Must stay the exact inverse of Serialize above; reordering one side alone would shift every
    /// field that follows.
    /// </summary>
    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        m_mapId = MessageSerializer.Read_UInt32(reader);
        m_x = MessageSerializer.Read_Single(reader);
        m_y = MessageSerializer.Read_Single(reader);


        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: Any_ChangeMap
/// Message: C2S_ChangeMap
public class C2S_ChangeMap : BaseMessage
{
    public const MessageType ID = MessageType.MSG_C2S_ChangeMap;
    public uint m_mapId;
    /// <summary>
    /// Initialised to string.Empty so that an instance built with only m_mapId set still passes
    /// Write_String a non-null string.
    /// </summary>
    public string m_waypointName = string.Empty;


    public C2S_ChangeMap(){}

    public override MessageType GetId()
    {
        return MessageType.MSG_C2S_ChangeMap;
    }


    public override int Serialize(System.IO.BinaryWriter writer)
    {
        long startPos = writer.BaseStream.Position;
        // The uint is written before the string; because the string's encoded size varies, the
        // returned length changes with m_waypointName.
        MessageSerializer.Write_UInt32(writer, m_mapId);
        MessageSerializer.Write_String(writer, m_waypointName);


        return (int)(writer.BaseStream.Position - startPos);
    }

} // class: C2S_ChangeMap
/// Message: U2GS_TransferMap
public class U2GS_TransferMap : BaseMessage
{
    /// <summary>
    /// Same fields and byte layout as C2S_ChangeMap and U2GS_DigTransferMap; only the MessageType
    /// tells them apart.
    /// </summary>
    public const MessageType ID = MessageType.MSG_U2GS_TransferMap;
    public uint m_mapId;
    public string m_waypointName = string.Empty;


    public U2GS_TransferMap(){}

    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_TransferMap;
    }


    public override int Serialize(System.IO.BinaryWriter writer)
    {
        long startPos = writer.BaseStream.Position;
        MessageSerializer.Write_UInt32(writer, m_mapId);
        MessageSerializer.Write_String(writer, m_waypointName);


        return (int)(writer.BaseStream.Position - startPos);
    }

} // class: U2GS_TransferMap
/// Message: U2GS_DigTransferMap
public class U2GS_DigTransferMap : BaseMessage
{
    public const MessageType ID = MessageType.MSG_U2GS_DigTransferMap;
    public uint m_mapId;
    /// <summary>
    /// Defaults to string.Empty, like the waypoint fields of the two transfer messages above, so
    /// Serialize never sees null unless a caller assigns it.
    /// </summary>
    public string m_waypointName = string.Empty;


    public U2GS_DigTransferMap(){}

    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_DigTransferMap;
    }


    /// <summary>
    /// Writes the same uint-then-string sequence as U2GS_TransferMap.
    /// </summary>
    public override int Serialize(System.IO.BinaryWriter writer)
    {
        long startPos = writer.BaseStream.Position;
        MessageSerializer.Write_UInt32(writer, m_mapId);
        MessageSerializer.Write_String(writer, m_waypointName);


        return (int)(writer.BaseStream.Position - startPos);
    }

} // class: U2GS_DigTransferMap
/// Message: Any_PlayerLogout
public class Any_PlayerLogout : BaseMessage
{
    public const MessageType ID = MessageType.MSG_Any_PlayerLogout;
    public ulong m_code;
    /// <summary>
    /// A single unsigned byte, written and read as it is with no range check in this class.
    /// </summary>
    public byte m_reason;


    public Any_PlayerLogout(){}

    public static BaseMessage Create(System.IO.BinaryReader s)
    {
        Any_PlayerLogout ret = new Any_PlayerLogout();
        ret.Deserialize(s);
        return ret;
    }

    public override MessageType GetId()
    {
        return MessageType.MSG_Any_PlayerLogout;
    }


    /// <summary>
    /// Serialize and Deserialize mirror each other (ulong, then byte), so this class can be both
    /// sent and received.
    /// </summary>
    public override int Serialize(System.IO.BinaryWriter writer)
    {
        long startPos = writer.BaseStream.Position;
        MessageSerializer.Write_UInt64(writer, m_code);
        MessageSerializer.Write_Byte(writer, m_reason);


        return (int)(writer.BaseStream.Position - startPos);
    }

    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        m_code = MessageSerializer.Read_UInt64(reader);
        m_reason = MessageSerializer.Read_Byte(reader);


        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: Any_PlayerLogout
/// Message: GS2U_BroadcastPlayerHpPC
public class GS2U_BroadcastPlayerHpPC : BaseMessage
{
    public const MessageType ID = MessageType.MSG_GS2U_BroadcastPlayerHpPC;
    public ulong m_code;
    /// <summary>
    /// Read as one unsigned byte, so its value lies between 0 and 255.
    /// </summary>
    public byte m_hpPC;



    public GS2U_BroadcastPlayerHpPC(){}

    public static BaseMessage Create(System.IO.BinaryReader s)
    {
        GS2U_BroadcastPlayerHpPC ret = new GS2U_BroadcastPlayerHpPC();
        ret.Deserialize(s);
        return ret;
    }

    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_BroadcastPlayerHpPC;
    }


    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        m_code = MessageSerializer.Read_UInt64(reader);
        m_hpPC = MessageSerializer.Read_Byte(reader);


        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: GS2U_BroadcastPlayerHpPC
/// Message: GS2U_PlayerHp
public class GS2U_PlayerHp : BaseMessage
{
    public const MessageType ID = MessageType.MSG_GS2U_PlayerHp;
    public ulong m_code;
    /// <summary>
    /// A uint, unlike the single byte m_hpPC in GS2U_BroadcastPlayerHpPC, so the two messages carry
    /// the value at different widths.
    /// </summary>
    public uint m_hp;



    public GS2U_PlayerHp(){}

    public static BaseMessage Create(System.IO.BinaryReader s)
    {
        GS2U_PlayerHp ret = new GS2U_PlayerHp();
        ret.Deserialize(s);
        return ret;
    }

    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_PlayerHp;
    }


    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        m_code = MessageSerializer.Read_UInt64(reader);
        m_hp = MessageSerializer.Read_UInt32(reader);


        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: GS2U_PlayerHp
/// Message: GS2U_PlayerSp
public class GS2U_PlayerSp : BaseMessage
{
    public const MessageType ID = MessageType.MSG_GS2U_PlayerSp;
    /// <summary>
    /// The whole body is this one uint; unlike GS2U_PlayerHp there is no leading m_code.
    /// </summary>
    public uint m_sp;



    public GS2U_PlayerSp(){}

    public static BaseMessage Create(System.IO.BinaryReader s)
    {
        GS2U_PlayerSp ret = new GS2U_PlayerSp();
        ret.Deserialize(s);
        return ret;
    }

    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_PlayerSp;
    }


    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        m_sp = MessageSerializer.Read_UInt32(reader);


        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: GS2U_PlayerSp
/// Message: GS2U_PlayerPhys
public class GS2U_PlayerPhys : BaseMessage
{
    public const MessageType ID = MessageType.MSG_GS2U_PlayerPhys;
    /// <summary>
    /// Same single-uint body as GS2U_PlayerSp; only the MessageType differs.
    /// </summary>
    public uint m_phys;



    public GS2U_PlayerPhys(){}

    public static BaseMessage Create(System.IO.BinaryReader s)
    {
        GS2U_PlayerPhys ret = new GS2U_PlayerPhys();
        ret.Deserialize(s);
        return ret;
    }

    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_PlayerPhys;
    }


    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        m_phys = MessageSerializer.Read_UInt32(reader);


        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: GS2U_PlayerPhys
/// Message: GS2U_PlayerCour
public class GS2U_PlayerCour : BaseMessage
{
    public const MessageType ID = MessageType.MSG_GS2U_PlayerCour;
    /// <summary>
    /// Same single-uint body as GS2U_PlayerSp and GS2U_PlayerPhys.
    /// </summary>
    public uint m_cour;



    public GS2U_PlayerCour(){}

    public static BaseMessage Create(System.IO.BinaryReader s)
    {
        GS2U_PlayerCour ret = new GS2U_PlayerCour();
        ret.Deserialize(s);
        return ret;
    }

    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_PlayerCour;
    }


    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        m_cour = MessageSerializer.Read_UInt32(reader);


        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: GS2U_PlayerCour
/// Message: GS2U_MonsterList
public class GS2U_MonsterList : BaseMessage
{
    public const MessageType ID = MessageType.MSG_GS2U_MonsterList;
    /// <summary>
    /// The whole body is this list; it is null until Deserialize assigns whatever
    /// ReadList_LookInfoMonster returns.
    /// </summary>
    public List<LookInfoMonster> m_monster_list;



    public GS2U_MonsterList(){}

    public static BaseMessage Create(System.IO.BinaryReader s)
    {
        GS2U_MonsterList ret = new GS2U_MonsterList();
        ret.Deserialize(s);
        return ret;
    }

    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_MonsterList;
    }


    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        m_monster_list = MessageSerializer.ReadList_LookInfoMonster(reader);


        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: GS2U_MonsterList
/// Message: LookInfoPet
public class LookInfoPet : SerializeAble
{
    /// <summary>
    /// A nested record, not a message: it derives from SerializeAble, has no ID, GetId or Create,
    /// and reaches the client as elements of the list GS2U_PetList reads through
    /// ReadList_LookInfoPet.
    /// </summary>
    public ulong m_code;
    public uint m_id;
    public string m_name = string.Empty;
    public ulong m_playerCode;
    public float m_x;
    public float m_y;
    public float m_targetX;
    public float m_targetY;
    public float m_move_speed;
    public byte m_hp_per;
    /// <summary>
    /// m_status and m_camp are signed bytes handled by the SByte helpers, so they range from -128
    /// to 127, while the neighbouring m_hp_per and m_pkMode are unsigned bytes from 0 to 255.
    /// </summary>
    public sbyte m_status;
    public sbyte m_camp;
    public byte m_pkMode;
    public BuffBaseInfo_List m_buffs;


    public LookInfoPet(){}

    /// <summary>
    /// Writes the fourteen fields in declaration order; Deserialize below reads them back in the
    /// same order, so the two methods must change together, field by field.
    /// </summary>
    public override int Serialize(System.IO.BinaryWriter writer)
    {
        long startPos = writer.BaseStream.Position;
        MessageSerializer.Write_UInt64(writer, m_code);
        MessageSerializer.Write_UInt32(writer, m_id);
        MessageSerializer.Write_String(writer, m_name);
        MessageSerializer.Write_UInt64(writer, m_playerCode);
        MessageSerializer.Write_Single(writer, m_x);
        MessageSerializer.Write_Single(writer, m_y);
        MessageSerializer.Write_Single(writer, m_targetX);
        MessageSerializer.Write_Single(writer, m_targetY);
        MessageSerializer.Write_Single(writer, m_move_speed);
        MessageSerializer.Write_Byte(writer, m_hp_per);
        MessageSerializer.Write_SByte(writer, m_status);
        MessageSerializer.Write_SByte(writer, m_camp);
        MessageSerializer.Write_Byte(writer, m_pkMode);
        // The buff list is written last; its size varies with the number of entries, which makes
        // the returned length vary as well.
        MessageSerializer.WriteList_BuffBaseInfo(writer, m_buffs);


        return (int)(writer.BaseStream.Position - startPos);
    }

    /// <summary>
    /// Exact inverse of Serialize: each field is read back at the position it was written.
    /// </summary>
    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        m_code = MessageSerializer.Read_UInt64(reader);
        m_id = MessageSerializer.Read_UInt32(reader);
        m_name = MessageSerializer.Read_String(reader);
        m_playerCode = MessageSerializer.Read_UInt64(reader);
        m_x = MessageSerializer.Read_Single(reader);
        m_y = MessageSerializer.Read_Single(reader);
        m_targetX = MessageSerializer.Read_Single(reader);
        m_targetY = MessageSerializer.Read_Single(reader);
        m_move_speed = MessageSerializer.Read_Single(reader);
        m_hp_per = MessageSerializer.Read_Byte(reader);
        m_status = MessageSerializer.Read_SByte(reader);
        m_camp = MessageSerializer.Read_SByte(reader);
        m_pkMode = MessageSerializer.Read_Byte(reader);
        m_buffs = MessageSerializer.ReadList_BuffBaseInfo(reader);


        // The count includes the variable-length name and buff list, so two pets can report
        // different lengths.
        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: LookInfoPet
/// Message: GS2U_PetList
public class GS2U_PetList : BaseMessage
{
    public const MessageType ID = MessageType.MSG_GS2U_PetList;
    /// <summary>
    /// Null until Deserialize runs; each element is a LookInfoPet as laid out above.
    /// </summary>
    public List<LookInfoPet> m_pet_list;



    public GS2U_PetList(){}

    public static BaseMessage Create(System.IO.BinaryReader s)
    {
        GS2U_PetList ret = new GS2U_PetList();
        ret.Deserialize(s);
        return ret;
    }

    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_PetList;
    }


    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        m_pet_list = MessageSerializer.ReadList_LookInfoPet(reader);


        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: GS2U_PetList
/// Message: LookInfoNpc
public class LookInfoNpc : SerializeAble
{
    /// <summary>
    /// A nested record like LookInfoPet; its two strings sit at different points in the sequence,
    /// with m_name after the three floats and m_title at the very end.
    /// </summary>
    public ulong m_code;
    public uint m_id;
    public float m_x;
    public float m_y;
    public float m_rotW;
    public string m_name = string.Empty;
    public uint m_actionStatus;
    public string m_title = string.Empty;


    public LookInfoNpc(){}

    public override int Serialize(System.IO.BinaryWriter writer)
    {
        // Eight fields are written; the Single and UInt32 fields keep their order around the
        // string m_name, which Deserialize must match.
        long startPos = writer.BaseStream.Position;
        MessageSerializer.Write_UInt64(writer, m_code);
        MessageSerializer.Write_UInt32(writer, m_id);
        MessageSerializer.Write_Single(writer, m_x);
        MessageSerializer.Write_Single(writer, m_y);
        MessageSerializer.Write_Single(writer, m_rotW);
        MessageSerializer.Write_String(writer, m_name);
        MessageSerializer.Write_UInt32(writer, m_actionStatus);
        MessageSerializer.Write_String(writer, m_title);


        return (int)(writer.BaseStream.Position - startPos);
    }

    /// <summary>
    /// Mirrors Serialize; because m_name is variable-length, the offsets of m_actionStatus and
    /// m_title are found only by reading sequentially.
    /// </summary>
    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        m_code = MessageSerializer.Read_UInt64(reader);
        m_id = MessageSerializer.Read_UInt32(reader);
        m_x = MessageSerializer.Read_Single(reader);
        m_y = MessageSerializer.Read_Single(reader);
        m_rotW = MessageSerializer.Read_Single(reader);
        m_name = MessageSerializer.Read_String(reader);
        m_actionStatus = MessageSerializer.Read_UInt32(reader);
        m_title = MessageSerializer.Read_String(reader);


        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: LookInfoNpc
/// Message: GS2U_NpcList
public class GS2U_NpcList : BaseMessage
{
    public const MessageType ID = MessageType.MSG_GS2U_NpcList;
    /// <summary>
    /// The whole body is this list, filled by ReadList_LookInfoNpc during Deserialize.
    /// </summary>
    public List<LookInfoNpc> m_npc_list;



    public GS2U_NpcList(){}

    public static BaseMessage Create(System.IO.BinaryReader s)
    {
        GS2U_NpcList ret = new GS2U_NpcList();
        ret.Deserialize(s);
        return ret;
    }

    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_NpcList;
    }


    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        m_npc_list = MessageSerializer.ReadList_LookInfoNpc(reader);


        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: GS2U_NpcList
/// Message: GS2U_NpcStatusChange
public class GS2U_NpcStatusChange : BaseMessage
{
    public const MessageType ID = MessageType.MSG_GS2U_NpcStatusChange;
    public ulong m_code;
    /// <summary>
    /// Same uint type as LookInfoNpc.m_actionStatus, paired here with the ulong m_code read just
    /// before it.
    /// </summary>
    public uint m_actionStatus;



    public GS2U_NpcStatusChange(){}

    public static BaseMessage Create(System.IO.BinaryReader s)
    {
        GS2U_NpcStatusChange ret = new GS2U_NpcStatusChange();
        ret.Deserialize(s);
        return ret;
    }

    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_NpcStatusChange;
    }


    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        m_code = MessageSerializer.Read_UInt64(reader);
        m_actionStatus = MessageSerializer.Read_UInt32(reader);


        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: GS2U_NpcStatusChange
/// Message: BlockStatusChange
public class BlockStatusChange : SerializeAble
{
    /// <summary>
    /// Identified by a string name rather than a numeric code, unlike the other nested records in
    /// this set.
    /// </summary>
    public string m_blockName = string.Empty;
    public uint m_blockStatus;


    public BlockStatusChange(){}

    public override int Serialize(System.IO.BinaryWriter writer)
    {
        long startPos = writer.BaseStream.Position;
        MessageSerializer.Write_String(writer, m_blockName);
        MessageSerializer.Write_UInt32(writer, m_blockStatus);


        return (int)(writer.BaseStream.Position - startPos);
    }

    /// <summary>
    /// Reads the string and then the uint, in the same order Serialize writes them.
    /// </summary>
    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        m_blockName = MessageSerializer.Read_String(reader);
        m_blockStatus = MessageSerializer.Read_UInt32(reader);


        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: BlockStatusChange
/// Message: GS2U_BlockStatusChange
public class GS2U_BlockStatusChange : BaseMessage
{
    public const MessageType ID = MessageType.MSG_GS2U_BlockStatusChange;
    /// <summary>
    /// Null until Deserialize assigns the list of BlockStatusChange records read by
    /// ReadList_BlockStatusChange.
    /// </summary>
    public List<BlockStatusChange> m_changes;



    public GS2U_BlockStatusChange(){}

    public static BaseMessage Create(System.IO.BinaryReader s)
    {
        GS2U_BlockStatusChange ret = new GS2U_BlockStatusChange();
        ret.Deserialize(s);
        return ret;
    }

    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_BlockStatusChange;
    }


    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        m_changes = MessageSerializer.ReadList_BlockStatusChange(reader);


        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: GS2U_BlockStatusChange
/// Message: MoneyChanges
public class MoneyChanges : SerializeAble
{
    public ulong m_code;
    /// <summary>
    /// Pairs one ulong code with its own list of MoneyInit, so one GS2U_MoneyChanges can carry
    /// several codes, each with a separate list.
    /// </summary>
    public List<MoneyInit> m_moneys;


    public MoneyChanges(){}

    public override int Serialize(System.IO.BinaryWriter writer)
    {
        long startPos = writer.BaseStream.Position;
        MessageSerializer.Write_UInt64(writer, m_code);
        // The code is written before the list, matching the read order in Deserialize below.
        MessageSerializer.WriteList_MoneyInit(writer, m_moneys);


        return (int)(writer.BaseStream.Position - startPos);
    }

    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        m_code = MessageSerializer.Read_UInt64(reader);
        m_moneys = MessageSerializer.ReadList_MoneyInit(reader);


        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: MoneyChanges
/// Message: GS2U_MoneyChanges
public class GS2U_MoneyChanges : BaseMessage
{
    public const MessageType ID = MessageType.MSG_GS2U_MoneyChanges;
    /// <summary>
    /// The whole body is a list of MoneyChanges records, each holding its own inner MoneyInit list.
    /// </summary>
    public List<MoneyChanges> m_changes;



    public GS2U_MoneyChanges(){}

    public static BaseMessage Create(System.IO.BinaryReader s)
    {
        GS2U_MoneyChanges ret = new GS2U_MoneyChanges();
        ret.Deserialize(s);
        return ret;
    }

    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_MoneyChanges;
    }


    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        m_changes = MessageSerializer.ReadList_MoneyChanges(reader);


        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: GS2U_MoneyChanges
/// Message: GS2U_PlayerDead
public class GS2U_PlayerDead : BaseMessage
{
    /// <summary>
    /// Seven fields, read in declaration order, with m_deadTime leading ahead of m_code.
    /// </summary>
    public const MessageType ID = MessageType.MSG_GS2U_PlayerDead;
    public ulong m_deadTime;
    public ulong m_code;
    public uint m_normalReviveCDTime;
    /// <summary>
    /// A single MoneyInit read through Read_MoneyInit, unlike m_lostMoney, which is a list read
    /// through ReadList_MoneyInit.
    /// </summary>
    public MoneyInit m_reviveCost;
    public ulong m_attackCode;
    public string m_attackName = string.Empty;
    public List<MoneyInit> m_lostMoney;



    public GS2U_PlayerDead(){}

    public static BaseMessage Create(System.IO.BinaryReader s)
    {
        GS2U_PlayerDead ret = new GS2U_PlayerDead();
        ret.Deserialize(s);
        return ret;
    }

    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_PlayerDead;
    }


    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        m_deadTime = MessageSerializer.Read_UInt64(reader);
        m_code = MessageSerializer.Read_UInt64(reader);
        m_normalReviveCDTime = MessageSerializer.Read_UInt32(reader);
        m_reviveCost = MessageSerializer.Read_MoneyInit(reader);
        m_attackCode = MessageSerializer.Read_UInt64(reader);
        // The nested MoneyInit and this string sit in the middle of the body, so every later
        // field's offset depends on their encoded sizes and can only be reached by reading in
        // order.
        m_attackName = MessageSerializer.Read_String(reader);
        m_lostMoney = MessageSerializer.ReadList_MoneyInit(reader);


        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: GS2U_PlayerDead
/// Message: U2GS_RequestRevive
public class U2GS_RequestRevive : BaseMessage
{
    /// <summary>
    /// Carries no fields, so the message has an empty body.
    /// </summary>
    public const MessageType ID = MessageType.MSG_U2GS_RequestRevive;


    public U2GS_RequestRevive(){}

    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_RequestRevive;
    }


    /// <summary>
    /// Nothing is written between the two Position reads, so this always returns 0.
    /// </summary>
    public override int Serialize(System.IO.BinaryWriter writer)
    {
        long startPos = writer.BaseStream.Position;


        return (int)(writer.BaseStream.Position - startPos);
    }

} // class: U2GS_RequestRevive
/// Message: U2GS_RequestReviveCost
public class U2GS_RequestReviveCost : BaseMessage
{
    /// <summary>
    /// Like U2GS_RequestRevive, it has no fields and an empty body.
    /// </summary>
    public const MessageType ID = MessageType.MSG_U2GS_RequestReviveCost;


    public U2GS_RequestReviveCost(){}

    public override MessageType GetId()
    {
        return MessageType.MSG_U2GS_RequestReviveCost;
    }


    /// <summary>
    /// No write happens, so the returned length is always 0.
    /// </summary>
    public override int Serialize(System.IO.BinaryWriter writer)
    {
        long startPos = writer.BaseStream.Position;


        return (int)(writer.BaseStream.Position - startPos);
    }

} // class: U2GS_RequestReviveCost
/// Message: GS2U_BroadcastPlayerRevive
public class GS2U_BroadcastPlayerRevive : BaseMessage
{
    public const MessageType ID = MessageType.MSG_GS2U_BroadcastPlayerRevive;
    public ulong m_code;
    /// <summary>
    /// The map id is a ushort read with Read_UInt16, whereas Any_ChangeMap carries a uint; values
    /// above 65535 cannot be expressed in this message.
    /// </summary>
    public ushort m_mapId;
    public float m_x;
    public float m_y;
    public byte m_hpPC;



    public GS2U_BroadcastPlayerRevive(){}

    public static BaseMessage Create(System.IO.BinaryReader s)
    {
        GS2U_BroadcastPlayerRevive ret = new GS2U_BroadcastPlayerRevive();
        ret.Deserialize(s);
        return ret;
    }

    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_BroadcastPlayerRevive;
    }


    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        m_code = MessageSerializer.Read_UInt64(reader);
        m_mapId = MessageSerializer.Read_UInt16(reader);
        m_x = MessageSerializer.Read_Single(reader);
        m_y = MessageSerializer.Read_Single(reader);
        m_hpPC = MessageSerializer.Read_Byte(reader);


        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: GS2U_BroadcastPlayerRevive
/// Message: GS2U_BroadcastTeamRevive
public class GS2U_BroadcastTeamRevive : BaseMessage
{
    public const MessageType ID = MessageType.MSG_GS2U_BroadcastTeamRevive;
    /// <summary>
    /// Same layout as GS2U_BroadcastPlayerRevive, with the leading ulong named m_roleID instead of
    /// m_code.
    /// </summary>
    public ulong m_roleID;
    public ushort m_mapId;
    public float m_x;
    public float m_y;
    public byte m_hpPC;



    public GS2U_BroadcastTeamRevive(){}

    public static BaseMessage Create(System.IO.BinaryReader s)
    {
        GS2U_BroadcastTeamRevive ret = new GS2U_BroadcastTeamRevive();
        ret.Deserialize(s);
        return ret;
    }

    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_BroadcastTeamRevive;
    }


    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        m_roleID = MessageSerializer.Read_UInt64(reader);
        m_mapId = MessageSerializer.Read_UInt16(reader);
        m_x = MessageSerializer.Read_Single(reader);
        m_y = MessageSerializer.Read_Single(reader);
        m_hpPC = MessageSerializer.Read_Byte(reader);


        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: GS2U_BroadcastTeamRevive
/// Message: GS2U_PlayerRevive
public class GS2U_PlayerRevive : BaseMessage
{
    /// <summary>
    /// There is no leading code field: the body starts with the ushort map id, followed by two
    /// floats and four uints.
    /// </summary>
    public const MessageType ID = MessageType.MSG_GS2U_PlayerRevive;
    public ushort m_mapId;
    public float m_x;
    public float m_y;
    public uint m_curHp;
    public uint m_maxHp;
    public uint m_curPower;
    public uint m_curPhys;



    public GS2U_PlayerRevive(){}

    public static BaseMessage Create(System.IO.BinaryReader s)
    {
        GS2U_PlayerRevive ret = new GS2U_PlayerRevive();
        ret.Deserialize(s);
        return ret;
    }

    public override MessageType GetId()
    {
        return MessageType.MSG_GS2U_PlayerRevive;
    }


    public override int Deserialize(System.IO.BinaryReader reader)
    {
        long startPos = reader.BaseStream.Position;
        m_mapId = MessageSerializer.Read_UInt16(reader);
        m_x = MessageSerializer.Read_Single(reader);
        m_y = MessageSerializer.Read_Single(reader);
        m_curHp = MessageSerializer.Read_UInt32(reader);
        m_maxHp = MessageSerializer.Read_UInt32(reader);
        m_curPower = MessageSerializer.Read_UInt32(reader);
        // Read last; the four uint values share a type and are told apart only by their position
        // in the sequence.
        m_curPhys = MessageSerializer.Read_UInt32(reader);


        return (int)(reader.BaseStream.Position - startPos);
    }

} // class: GS2U_PlayerRevive
} // namespace Network.Messages

#pragma warning restore 1591
