/*
 * Defines the message bodies for companions, friend travel, poses and boss battles, plus the
 * CompanionMember and BossRankInfo records that ride inside list messages. Each class turns its
 * public fields into bytes through MessageSerializer helpers, and the order of those calls is the
 * byte layout. Classes that override only Serialize are written but never read by this code.
 * Classes that override only Deserialize get a static Create factory that builds an instance and
 * fills it from a BinaryReader. Every Serialize and Deserialize notes the stream position first
 * and returns how far the stream moved.
 */
using System.Collections.Generic;
using System.IO;


namespace Network.Messages
{
    /// <summary>
    /// Has no fields, so its body is empty and only the value from GetId sets it apart from other
    /// messages.
    /// </summary>
    public class U2GS_RequestCompanion : BaseMessage
    {
        /// <summary>
        /// ID and GetId return the same enum value. Change both together, or code that matches on
        /// the constant and code that calls GetId will disagree.
        /// </summary>
        public const MessageType ID = MessageType.MSG_U2GS_RequestCompanion;

        public U2GS_RequestCompanion()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestCompanion;
        }

        public override int Serialize(BinaryWriter writer)
        {
            // With no writes between the two position reads, the difference is always 0, so this
            // message adds no body bytes.
            long startPosition = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// One entry of the companion list, read in bulk by ReadList_CompanionMember inside
    /// GS2U_RequestCompanion. Serialize and Deserialize must list the same fields in the same order
    /// with the same widths, because each read consumes exactly what the matching write produced.
    /// </summary>
    public class CompanionMember : SerializeAble
    {
        public ulong m_roleid;           //玩家ID
        /// <summary>
        /// Starts as string.Empty, so an instance that was never deserialized writes an empty name
        /// instead of handing null to Write_String.
        /// </summary>
        public string m_name = string.Empty;        //名字
        public ushort m_lvl;            //等级
        public byte m_relation;         //与自己 的关系
        public uint m_cur_lively;      //亲密
        public uint m_max_lively;      //能增加(上限)
        public uint m_all_lively;      //亲密总值
        public ulong m_offlinetime;    //玩家离线时间
        public bool m_onlineTimeEnough;        //好友在线时间是否足够
        public byte m_styleID;
        /// <summary>
        /// This map ID is a ushort, while the travel and boss messages below carry map IDs as uint.
        /// The width written must match what the peer reads, so changing the type changes the wire
        /// layout.
        /// </summary>
        public ushort m_mapID;
        public byte m_career;

        /// <summary>
        /// Writes all twelve fields in declaration order, from m_roleid to m_career, and returns
        /// the byte count. m_name is the only variable-length field, so the total depends on the
        /// name and on how Write_String encodes it.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_roleid);
            MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_UInt16(writer, m_lvl);
            MessageSerializer.Write_Byte(writer, m_relation);
            MessageSerializer.Write_UInt32(writer, m_cur_lively);
            MessageSerializer.Write_UInt32(writer, m_max_lively);
            MessageSerializer.Write_UInt32(writer, m_all_lively);
            MessageSerializer.Write_UInt64(writer, m_offlinetime);
            MessageSerializer.Write_Boolean(writer, m_onlineTimeEnough);
            MessageSerializer.Write_Byte(writer, m_styleID);
            MessageSerializer.Write_UInt16(writer, m_mapID);
            MessageSerializer.Write_Byte(writer, m_career);
            return (int)(writer.BaseStream.Position - startPosition);
        }

        /// <summary>
        /// Mirrors Serialize call for call. Adding a field here without the same change in
        /// Serialize, and on the peer, shifts every later read and corrupts the rest of the list.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_roleid = MessageSerializer.Read_UInt64(reader);
            m_name = MessageSerializer.Read_String(reader);
            m_lvl = MessageSerializer.Read_UInt16(reader);
            m_relation = MessageSerializer.Read_Byte(reader);
            m_cur_lively = MessageSerializer.Read_UInt32(reader);
            m_max_lively = MessageSerializer.Read_UInt32(reader);
            m_all_lively = MessageSerializer.Read_UInt32(reader);
            m_offlinetime = MessageSerializer.Read_UInt64(reader);
            m_onlineTimeEnough = MessageSerializer.Read_Boolean(reader);
            m_styleID = MessageSerializer.Read_Byte(reader);
            m_mapID = MessageSerializer.Read_UInt16(reader);
            m_career = MessageSerializer.Read_Byte(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Reply holding the companion list and two ushort values. This code only reads it, so it has
    /// Create and Deserialize but no Serialize.
    /// </summary>
    public class GS2U_RequestCompanion : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RequestCompanion;

        /// <summary>
        /// Stays null after construction and is filled only by Deserialize, so code that touches a
        /// freshly built instance must allow for null.
        /// </summary>
        public List<CompanionMember> m_members;
        public ushort m_max_member;
        public ushort m_profileLevel;

        public GS2U_RequestCompanion()
        {
        }

        /// <summary>
        /// Builds an empty instance, fills it from the reader's current position and returns it
        /// typed as BaseMessage. The byte count from Deserialize is discarded, which leaves the
        /// reader just past this body. Every other Create in these files follows the same pattern.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_RequestCompanion msg = new GS2U_RequestCompanion();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RequestCompanion;
        }

        /// <summary>
        /// The list is read first, and its encoded length decides where m_max_member begins, so the
        /// two ushort values must stay after it.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_members = MessageSerializer.ReadList_CompanionMember(reader);
            m_max_member = MessageSerializer.Read_UInt16(reader);
            m_profileLevel = MessageSerializer.Read_UInt16(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Its body is a single 64-bit role ID for the target.
    /// </summary>
    public class U2GS_InviteFriend : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_InviteFriend;

        public ulong m_target_roleid;

        public U2GS_InviteFriend()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_InviteFriend;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_target_roleid);
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Read-only message holding a name and an ID. m_companionID has the same name and type as the
    /// field U2GS_AgreeInvite writes.
    /// </summary>
    public class GS2U_RecvInviteFriend : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_RecvInviteFriend;

        public string m_name = string.Empty;

        public ulong m_companionID;

        public GS2U_RecvInviteFriend()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_RecvInviteFriend msg = new GS2U_RecvInviteFriend();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_RecvInviteFriend;
        }

        /// <summary>
        /// The name comes first, so the offset of m_companionID depends on the encoded length of
        /// the string.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_name = MessageSerializer.Read_String(reader);
            m_companionID = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Writes the ID and then a Boolean. Swapping the two calls would change the layout even though
    /// the field set stays the same.
    /// </summary>
    public class U2GS_AgreeInvite : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_AgreeInvite;

        public ulong m_companionID;

        public bool m_isAgree;

        public U2GS_AgreeInvite()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_AgreeInvite;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_companionID);
            MessageSerializer.Write_Boolean(writer, m_isAgree);
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Same one-ulong layout as U2GS_InviteFriend. Only the message type tells the two apart.
    /// </summary>
    public class U2GS_KickCompanion : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_KickCompanion;

        public ulong m_target_roleid;

        public U2GS_KickCompanion()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_KickCompanion;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_target_roleid);
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Carries no fields, so Serialize returns 0 just as U2GS_RequestCompanion does.
    /// </summary>
    public class U2GS_ExitCompanion : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ExitCompanion;

        public U2GS_ExitCompanion()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ExitCompanion;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Another one-ulong body, identical in layout to U2GS_InviteFriend and U2GS_KickCompanion.
    /// </summary>
    public class U2GS_ToTargetFriend : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ToTargetFriend;

        public ulong m_target_roleid;

        public U2GS_ToTargetFriend()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ToTargetFriend;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_target_roleid);
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Read-only reply holding a uint map ID and an x,y position read as two Single values.
    /// </summary>
    public class GS2U_ToTargetFriendAck : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ToTargetFriendAck;

        public uint m_mapID;

        public float m_x;

        public float m_y;

        public GS2U_ToTargetFriendAck()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ToTargetFriendAck msg = new GS2U_ToTargetFriendAck();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ToTargetFriendAck;
        }

        /// <summary>
        /// Map ID first, then x, then y. Reading y before x would swap the coordinates without any
        /// error.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_mapID = MessageSerializer.Read_UInt32(reader);
            m_x = MessageSerializer.Read_Single(reader);
            m_y = MessageSerializer.Read_Single(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Its body is empty, so Serialize always returns 0.
    /// </summary>
    public class U2GS_InviteToMe : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_InviteToMe;

        public U2GS_InviteToMe()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_InviteToMe;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Read-only message that ends with the same map-and-position sequence as
    /// GS2U_ToTargetFriendAck, preceded by the inviter's role ID and name.
    /// </summary>
    public class GS2U_InviteFriendToMe : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_InviteFriendToMe;

        public ulong m_inviteRoleID;

        public string m_inviteName = string.Empty;

        public uint m_mapID;

        public float m_x;

        public float m_y;

        public GS2U_InviteFriendToMe()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_InviteFriendToMe msg = new GS2U_InviteFriendToMe();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_InviteFriendToMe;
        }

        /// <summary>
        /// The string sits between two fixed-width fields, so every field after it is found only by
        /// reading the name completely first.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_inviteRoleID = MessageSerializer.Read_UInt64(reader);
            m_inviteName = MessageSerializer.Read_String(reader);
            m_mapID = MessageSerializer.Read_UInt32(reader);
            m_x = MessageSerializer.Read_Single(reader);
            m_y = MessageSerializer.Read_Single(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Writes a role ID followed by a Boolean. m_inviteRoleID has the same name and type as the
    /// field GS2U_InviteFriendToMe reads.
    /// </summary>
    public class U2GS_ToTargetFriendResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ToTargetFriendResult;

        public ulong m_inviteRoleID;

        public bool m_comming;

        public U2GS_ToTargetFriendResult()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ToTargetFriendResult;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_inviteRoleID);
            MessageSerializer.Write_Boolean(writer, m_comming);
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Its body is a single ushort, written with Write_UInt16 to match the field's type.
    /// </summary>
    public class U2GS_ChangePoseID : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ChangePoseID;

        public ushort m_poseID;

        public U2GS_ChangePoseID()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ChangePoseID;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_poseID);
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Read-only message holding a byte flag followed by a uint map ID.
    /// </summary>
    public class GS2U_BossBattleState : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BossBattleState;

        public byte m_flag;

        public uint m_mapID;

        public GS2U_BossBattleState()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BossBattleState msg = new GS2U_BossBattleState();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BossBattleState;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_flag = MessageSerializer.Read_Byte(reader);
            m_mapID = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Carries no fields, so its serialized body is always zero bytes.
    /// </summary>
    public class U2GS_EnterBossBattle : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_EnterBossBattle;

        public U2GS_EnterBossBattle()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_EnterBossBattle;
        }

        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            return (int)(writer.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Has no U2GS_ or GS2U_ prefix, but like the GS2U_ classes it only overrides Deserialize, so
    /// here it is read and never written. Its body is one uint.
    /// </summary>
    public class UpdataHurtToBoss : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_UpdataHurtToBoss;

        public uint m_hurt;

        public UpdataHurtToBoss()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            UpdataHurtToBoss msg = new UpdataHurtToBoss();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_UpdataHurtToBoss;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_hurt = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Declares m_hurt before m_name, yet both methods put the name first. The wire order comes
    /// from the method bodies, not from the order of the field declarations.
    /// </summary>
    public class BossRankInfo : SerializeAble
    {
        public uint m_hurt;

        public string m_name = string.Empty;

        public BossRankInfo()
        {
        }

        /// <summary>
        /// Writes the name first, then m_hurt. Deserialize reads in the same order, and the two
        /// must stay paired.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            long startPosition = writer.BaseStream.Position;
            MessageSerializer.Write_String(writer, m_name);
            MessageSerializer.Write_UInt32(writer, m_hurt);
            return (int)(writer.BaseStream.Position - startPosition);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_name = MessageSerializer.Read_String(reader);
            m_hurt = MessageSerializer.Read_UInt32(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }

    /// <summary>
    /// Read-only message holding a uint followed by a list of BossRankInfo entries.
    /// </summary>
    public class GS2U_BossBattleRankResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BossBattleRankResult;

        public uint m_curRankNum;

        /// <summary>
        /// Null until Deserialize runs, because the constructor leaves it unset.
        /// </summary>
        public List<BossRankInfo> m_rankList;

        public GS2U_BossBattleRankResult()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BossBattleRankResult msg = new GS2U_BossBattleRankResult();
            msg.Deserialize(s);
            return msg;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BossBattleRankResult;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long startPosition = reader.BaseStream.Position;
            m_curRankNum = MessageSerializer.Read_UInt32(reader);
            // m_curRankNum is read before the list, so its four-byte slot has to stay ahead of the
            // list data.
            m_rankList = MessageSerializer.ReadList_BossRankInfo(reader);
            return (int)(reader.BaseStream.Position - startPosition);
        }
    }
}
