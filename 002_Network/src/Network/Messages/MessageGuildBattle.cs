/*
 * Defines the guild message types: the client-to-server requests (U2GS_ prefix), the
 * server-to-client notices (GS2U_ prefix), and the nested records those notices carry. Requests
 * only override Serialize, writing their public fields through MessageSerializer's typed helpers
 * into a BinaryWriter. Notices only override Deserialize and add a static Create that builds an
 * instance and fills it from a BinaryReader. The nested records derive from SerializeAble, have no
 * type code, and implement both directions. Every Serialize and Deserialize returns the bytes it
 * moved, taken as the change in BaseStream.Position, and the order of its calls is the wire
 * layout.
 */
using System;
using System.Collections.Generic;
using System.IO;


namespace Network.Messages
{


    /// <summary>
    /// Server-to-client notice holding one guild member record followed by one guild record; this
    /// type can only be decoded, since it has no Serialize override.
    /// </summary>
    public class GS2U_Recruit : BaseMessage
    {
        /// <summary>
        /// Exposes the type code as a constant usable without an instance; it holds the same enum
        /// value GetId returns, so change the two together.
        /// </summary>
        public const MessageType ID = MessageType.MSG_GS2U_Recruit;

        public GuildMemberInfo m_player;
        public GuildInfo       m_guildInfo;

        public GS2U_Recruit()
        {}

        /// <summary>
        /// Factory that builds an empty instance and fills it from the reader's current position.
        /// The byte count returned by Deserialize is dropped, and the result is typed as
        /// BaseMessage, so a caller casts it back to GS2U_Recruit to reach m_player and
        /// m_guildInfo.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_Recruit msg = new GS2U_Recruit();
            msg.Deserialize(s);
            
            return msg;
        }
        
        /// <summary>
        /// Reports the type code at runtime through the BaseMessage reference, matching the ID
        /// constant above.
        /// </summary>
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Recruit;
        }
        /// <summary>
        /// Reads the member record first and then the guild record; the sender must have written
        /// them in this order, or each field is read from the wrong bytes. The result is the number
        /// of bytes consumed. For example, a start position of 100 and an end position of 164 gives
        /// 64.
        /// </summary>
        public override int Deserialize(BinaryReader reader)                                               
        {
            // Records the position before any field is read, so the returned difference counts
            // only this message's fields, not whatever the reader consumed earlier. Reading
            // Position needs a stream that supports it, such as a MemoryStream.
            var start = reader.BaseStream.Position;
            m_player = MessageSerializer.Read_GuildMemberInfo(reader);
            m_guildInfo = MessageSerializer.Read_GuildInfo(reader);
            
            // The long difference is narrowed to int; in an unchecked context a count above
            // int.MaxValue would wrap rather than throw.
            return (int)(reader.BaseStream.Position - start);	  
        }
    }
    

    /// <summary>
    /// Client-to-server reply that names a guild and a role and carries one byte flag. It is
    /// write-only, with the layout guild ID, role ID, then the flag.
    /// </summary>
    public class U2GS_AgreeRecruit : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_AgreeRecruit;

        public ulong               m_guildID;
        public ulong               m_roleID;
        /// <summary>
        /// Sent as a raw byte; any value from 0 to 255 is written unchanged, because nothing here
        /// limits it to 0 or 1.
        /// </summary>
        public byte                m_agree;

        public U2GS_AgreeRecruit()
        {}
        
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_AgreeRecruit;
        }

        /// <summary>
        /// Writes the three fields in declaration order and returns how far the writer advanced. A
        /// writer that starts at 0 and ends at position P makes the result P, so the caller learns
        /// the payload size without measuring it itself.
        /// </summary>
        public override int Serialize(BinaryWriter writer)                                                  
        {
            var start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64( writer, m_guildID );
            MessageSerializer.Write_UInt64( writer, m_roleID );
            MessageSerializer.Write_Byte( writer, m_agree );
            
            return (int)(writer.BaseStream.Position - start);	  
        }
        
    }
    
    /// <summary>
    /// Client-to-server request carrying a single guild ID and nothing else.
    /// </summary>
    public class U2GS_RequestJoinGuild : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestJoinGuild;

        public ulong m_guildID;

        public U2GS_RequestJoinGuild()
        {}
        
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestJoinGuild;
        }

        /// <summary>
        /// The returned size is whatever Write_UInt64 emits for m_guildID, because that is the only
        /// write.
        /// </summary>
        public override int Serialize(BinaryWriter writer)                                                  
        {
            var start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64( writer, m_guildID );
            
            return (int)(writer.BaseStream.Position - start);	  
        }
        
    }
    
    /// <summary>
    /// Client-to-server request carrying one guild ID, a list of role IDs and one byte flag, so a
    /// single message applies the same flag to every role ID in the list.
    /// </summary>
    public class U2GS_DealRequestJoin : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_DealRequestJoin;

        public ulong m_guildID;
        /// <summary>
        /// Has no initializer, so the field stays null until the caller assigns a list; Serialize
        /// passes it to WriteList_UInt64 as it stands, so assign it before sending.
        /// </summary>
        public List<ulong> m_roleIDs;
        public byte m_agree;

        public U2GS_DealRequestJoin()
        {}
        
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_DealRequestJoin;
        }

        public override int Serialize(BinaryWriter writer)                                                  
        {
            var start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64( writer, m_guildID );
            // The list sits between the two scalars, so the offset of m_agree depends on how many
            // role IDs are written; a reader has to consume the whole list before it reaches the
            // flag.
            MessageSerializer.WriteList_UInt64( writer, m_roleIDs );
            MessageSerializer.Write_Byte( writer, m_agree );
            
            return (int)(writer.BaseStream.Position - start);	  
        }
        
    }
    
    /// <summary>
    /// Client-to-server request with no fields; its type code alone carries the request.
    /// </summary>
    public class U2GS_ExitGuild : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ExitGuild;

        public U2GS_ExitGuild()
        {}
        
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ExitGuild;
        }

        /// <summary>
        /// Nothing is written between the two position reads, so start and end are equal and the
        /// result is always 0. OpenGuildShop, ApplyGuildBattle, RequestEnterGuildBattle,
        /// RequestBattleList and RequestGuildWar follow the same pattern.
        /// </summary>
        public override int Serialize(BinaryWriter writer)                                                  
        {
            var start = writer.BaseStream.Position;
            
            return (int)(writer.BaseStream.Position - start);	  
        }
        
    }
    
    /// <summary>
    /// Client-to-server request carrying only the target role ID; nothing in the message identifies
    /// who is sending it.
    /// </summary>
    public class U2GS_KickGuild : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_KickGuild;

        public ulong m_targetRoleID;

        public U2GS_KickGuild()
        {}
        
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_KickGuild;
        }

        public override int Serialize(BinaryWriter writer)                                                  
        {
            var start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64( writer, m_targetRoleID );
            
            return (int)(writer.BaseStream.Position - start);	  
        }
        
    }
    
    /// <summary>
    /// Client-to-server request with the layout role ID then one byte; GS2U_GivePower reads the
    /// same two fields in the same order.
    /// </summary>
    public class U2GS_GivePower : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_GivePower;

        public ulong m_targetRoleID;
        /// <summary>
        /// Written as a single byte after the role ID, so only values from 0 to 255 can travel.
        /// </summary>
        public byte m_guileLevel;

        public U2GS_GivePower()
        {}
        
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_GivePower;
        }

        public override int Serialize(BinaryWriter writer)                                                  
        {
            var start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64( writer, m_targetRoleID );
            MessageSerializer.Write_Byte( writer, m_guileLevel );
            
            return (int)(writer.BaseStream.Position - start);	  
        }
        
    }
    
    /// <summary>
    /// Server-to-client counterpart of U2GS_GivePower, with the identical two-field layout.
    /// </summary>
    public class GS2U_GivePower : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_GivePower;

        public ulong m_targetRoleID;
        public byte m_guileLevel;

        public GS2U_GivePower()
        {}

        /// <summary>
        /// Same factory shape as every other notice here: build, fill, and return the result as
        /// BaseMessage.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_GivePower msg = new GS2U_GivePower();
            msg.Deserialize(s);
            
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_GivePower;
        }
        /// <summary>
        /// Reads the role ID and then the byte, which is exactly the order U2GS_GivePower writes
        /// them; swapping the two would shift the byte into the ID.
        /// </summary>
        public override int Deserialize(BinaryReader reader)                                               
        {
            var start = reader.BaseStream.Position;
            m_targetRoleID = MessageSerializer.Read_UInt64( reader );
            m_guileLevel = MessageSerializer.Read_Byte( reader );
            
            return (int)(reader.BaseStream.Position - start);	  
        }
    }
    
    /// <summary>
    /// Client-to-server request carrying one string.
    /// </summary>
    public class U2GS_ChangeNotice : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ChangeNotice;

        /// <summary>
        /// Starts as string.Empty, so a Serialize call made before the field is set sends an empty
        /// string rather than passing null to Write_String.
        /// </summary>
        public string m_guildNotice = string.Empty;

        public U2GS_ChangeNotice()
        {}
        
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ChangeNotice;
        }

        public override int Serialize(BinaryWriter writer)                                                  
        {
            var start = writer.BaseStream.Position;
            // How the string is length-prefixed and encoded is up to Write_String; the returned
            // count includes everything it writes, so the size varies with the text.
            MessageSerializer.Write_String( writer, m_guildNotice );
            
            return (int)(writer.BaseStream.Position - start);	  
        }
        
    }
    
    /// <summary>
    /// Server-to-client notice carrying one string, with the same single-string layout as
    /// U2GS_ChangeNotice.
    /// </summary>
    public class GS2U_ChangeNotice : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ChangeNotice;
        public string m_guildNotice = string.Empty;

        public GS2U_ChangeNotice()
        {}

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ChangeNotice msg = new GS2U_ChangeNotice();
            msg.Deserialize(s);
            
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ChangeNotice;
        }
        public override int Deserialize(BinaryReader reader)                                               
        {
            var start = reader.BaseStream.Position;
            // Replaces the default empty string with whatever Read_String returns, so after Create
            // the field reflects the wire and not the initializer.
            m_guildNotice = MessageSerializer.Read_String( reader );
            
            return (int)(reader.BaseStream.Position - start);	  
        }
    }
    
    /// <summary>
    /// Client-to-server request carrying only the target role ID, with the same layout as
    /// U2GS_KickGuild but a different type code.
    /// </summary>
    public class U2GS_ChangeLeader : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ChangeLeader;

        public ulong m_targetRoleID;

        public U2GS_ChangeLeader()
        {}
        
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ChangeLeader;
        }

        public override int Serialize(BinaryWriter writer)                                                  
        {
            var start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64( writer, m_targetRoleID );
            
            return (int)(writer.BaseStream.Position - start);	  
        }
        
    }
    
    /// <summary>
    /// Client-to-server request with a one-byte money type followed by a uint amount.
    /// </summary>
    public class U2GS_DonateMoney : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_DonateMoney;

        public byte m_moneyType;
        /// <summary>
        /// An unsigned 32-bit field, so negative amounts cannot be expressed and the largest amount
        /// is 4,294,967,295.
        /// </summary>
        public uint m_moneyNumber;                                                       

        public U2GS_DonateMoney()
        {}
        
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_DonateMoney;
        }

        /// <summary>
        /// The type byte is written before the amount; a receiver reading the amount first would
        /// misplace both fields.
        /// </summary>
        public override int Serialize(BinaryWriter writer)                                                  
        {
            var start = writer.BaseStream.Position;
            MessageSerializer.Write_Byte( writer, m_moneyType );
            MessageSerializer.Write_UInt32( writer, m_moneyNumber );
            
            return (int)(writer.BaseStream.Position - start);	  
        }
    }
    
    /// <summary>
    /// Client-to-server request carrying one money type byte. GS2U_ReturnDonateTimes opens with a
    /// byte field of the same name, so a reply can carry the type back.
    /// </summary>
    public class U2GS_RequestDonateTimes : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestDonateTimes;

        public byte m_moneyType;

        public U2GS_RequestDonateTimes()
        {}
        
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestDonateTimes;
        }

        public override int Serialize(BinaryWriter writer)                                                  
        {
            var start = writer.BaseStream.Position;
            MessageSerializer.Write_Byte( writer, m_moneyType );
            
            return (int)(writer.BaseStream.Position - start);	  
        }
        
    }
    
    /// <summary>
    /// Server-to-client notice with a money type byte followed by a ushort count.
    /// </summary>
    public class GS2U_ReturnDonateTimes : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_ReturnDonateTimes;
        public byte m_moneyType;
        /// <summary>
        /// A ushort, so the count runs from 0 to 65535.
        /// </summary>
        public ushort m_times;

        public GS2U_ReturnDonateTimes()
        {}

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_ReturnDonateTimes msg = new GS2U_ReturnDonateTimes();
            msg.Deserialize(s);
            
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_ReturnDonateTimes;
        }
        /// <summary>
        /// Reads the byte before the ushort; this order has to match the sender's write order.
        /// </summary>
        public override int Deserialize(BinaryReader reader)                                               
        {
            var start = reader.BaseStream.Position;
            m_moneyType = MessageSerializer.Read_Byte( reader );
            m_times = MessageSerializer.Read_UInt16( reader );
            
            return (int)(reader.BaseStream.Position - start);	  
        }
    }

    /// <summary>
    /// Server-to-client notice with five scalars: three guild values (ID, level byte, uint
    /// experience) followed by two role values (ID, uint contribution).
    /// </summary>
    public class GS2U_DonateSuccess : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DonateSuccess;
        public ulong m_guildID;
        public byte m_guildLevel;
        public uint m_nowExp;
        public ulong                                 m_roleID;
        public uint                                  m_contribute;

        public GS2U_DonateSuccess()
        {}

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DonateSuccess msg = new GS2U_DonateSuccess();
            msg.Deserialize(s);
            
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_DonateSuccess;
        }
        /// <summary>
        /// Reads the guild ID, level, experience, role ID and contribution in that fixed order.
        /// Because several fields share a type, a misordered read would not fail, it would just
        /// fill the wrong fields.
        /// </summary>
        public override int Deserialize(BinaryReader reader)                                               
        {
            var start = reader.BaseStream.Position;
            m_guildID = MessageSerializer.Read_UInt64( reader );
            m_guildLevel = MessageSerializer.Read_Byte( reader );
            m_nowExp = MessageSerializer.Read_UInt32( reader );
            m_roleID = MessageSerializer.Read_UInt64( reader );
            m_contribute = MessageSerializer.Read_UInt32( reader );
            
            return (int)(reader.BaseStream.Position - start);	  
        }
    }
    
    /// <summary>
    /// Client-to-server request with no fields; Serialize returns 0.
    /// </summary>
    public class U2GS_OpenGuildShop : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_OpenGuildShop;

        public U2GS_OpenGuildShop()
        {}
        
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_OpenGuildShop;
        }

        public override int Serialize(BinaryWriter writer)                                                  
        {
            var start = writer.BaseStream.Position;
            
            return (int)(writer.BaseStream.Position - start);	  
        }
        
    }
    
    /// <summary>
    /// Client-to-server request with no fields; only its type code reaches the server.
    /// </summary>
    public class U2GS_ApplyGuildBattle : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_ApplyGuildBattle;

        public U2GS_ApplyGuildBattle()
        {}
        
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_ApplyGuildBattle;
        }

        public override int Serialize(BinaryWriter writer)                                                  
        {
            var start = writer.BaseStream.Position;
            
            return (int)(writer.BaseStream.Position - start);	  
        }
        
    }
    
    /// <summary>
    /// Client-to-server request with no fields; Serialize writes nothing and returns 0.
    /// </summary>
    public class U2GS_RequestEnterGuildBattle : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestEnterGuildBattle;

        public U2GS_RequestEnterGuildBattle()
        {}
        
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestEnterGuildBattle;
        }

        public override int Serialize(BinaryWriter writer)                                                  
        {
            var start = writer.BaseStream.Position;
            
            return (int)(writer.BaseStream.Position - start);	  
        }
        
    }
    
    /// <summary>
    /// Server-to-client notice carrying one ushort.
    /// </summary>
    public class GS2U_BattleStartBySecond : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BattleStartBySecond;
        /// <summary>
        /// A ushort, so the largest value the message can carry is 65535.
        /// </summary>
        public ushort     m_waitTime;

        public GS2U_BattleStartBySecond()
        {}

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BattleStartBySecond msg = new GS2U_BattleStartBySecond();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BattleStartBySecond;
        }
        public override int Deserialize(BinaryReader reader)                                               
        {
            var start = reader.BaseStream.Position;
            m_waitTime = MessageSerializer.Read_UInt16( reader );
            
            return (int)(reader.BaseStream.Position - start);	  
        }
    }
    
    /// <summary>
    /// Server-to-client notice with the same single-ushort layout as GS2U_BattleStartBySecond; the
    /// two differ only in their type code.
    /// </summary>
    public class GS2U_WaitReviveTime : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_WaitReviveTime;
        public ushort     m_waitTime;

        public GS2U_WaitReviveTime()
        {}

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_WaitReviveTime msg = new GS2U_WaitReviveTime();
            msg.Deserialize(s);
            
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_WaitReviveTime;
        }
        public override int Deserialize(BinaryReader reader)                                               
        {
            var start = reader.BaseStream.Position;
            m_waitTime = MessageSerializer.Read_UInt16( reader );
            
            return (int)(reader.BaseStream.Position - start);	  
        }
    }
    
    /// <summary>
    /// Nested record rather than a message: it has no type code or GetId and implements both
    /// directions. The notices here receive it through MessageSerializer.Read_GuildBattlePoint.
    /// </summary>
    public class GuildBattlePoint : SerializeAble
    {
        public ulong m_guildID;
        public String        m_guildName = string.Empty;
        public uint m_point;
        /// <summary>
        /// Narrower than m_point (ushort against uint), so the two fields occupy different widths
        /// on the wire.
        /// </summary>
        public ushort m_bitplanepoint;

        public GuildBattlePoint()
		{}

        /// <summary>
        /// Writes the ID, name, point and m_bitplanepoint in the same order Deserialize reads them.
        /// A field added to one method must be added to the other at the same position, or every
        /// field after it is misread.
        /// </summary>
        public override int Serialize(BinaryWriter writer)                                               
        {
            var start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64( writer, m_guildID );
            MessageSerializer.Write_String( writer, m_guildName );
            MessageSerializer.Write_UInt32( writer, m_point );
            MessageSerializer.Write_UInt16( writer, m_bitplanepoint );
            return (int)(writer.BaseStream.Position - start);	             
        }                                                                                                 
                                                                                                           
        public override int Deserialize(BinaryReader reader)                                               
        {                                                                                                  
            var start = reader.BaseStream.Position;
            m_guildID = MessageSerializer.Read_UInt64( reader );
            m_guildName = MessageSerializer.Read_String( reader );
            m_point = MessageSerializer.Read_UInt32( reader );
            m_bitplanepoint = MessageSerializer.Read_UInt16( reader );
            return (int)(reader.BaseStream.Position - start);	         
        }                                                                                                  
    }
    
    /// <summary>
    /// Server-to-client notice with one uint followed by two GuildBattlePoint records, A before B.
    /// </summary>
    public class GS2U_GuildBattlePoint : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_GuildBattlePoint;
        public uint     m_surplusSec;
        public GuildBattlePoint m_guildA;
        public GuildBattlePoint m_guildB;

        public GS2U_GuildBattlePoint()
        {}

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_GuildBattlePoint msg = new GS2U_GuildBattlePoint();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_GuildBattlePoint;
        }
        /// <summary>
        /// Reads the uint first, then guild A, then guild B. Each record contains a string, so
        /// where m_guildB begins depends on the length of guild A's name.
        /// </summary>
        public override int Deserialize(BinaryReader reader)                                               
        {
            var start = reader.BaseStream.Position;
            m_surplusSec = MessageSerializer.Read_UInt32( reader );
            m_guildA = MessageSerializer.Read_GuildBattlePoint( reader );
            m_guildB = MessageSerializer.Read_GuildBattlePoint( reader );
            return (int)(reader.BaseStream.Position - start);	  
        }
    }

    /// <summary>
    /// Nested per-player record: role ID, name, guild ID and two uint counters, handled in both
    /// directions with one shared field order.
    /// </summary>
    public class GuildPlayerBattle : SerializeAble
    {
        public ulong m_roleID;
        public String        m_playerName = string.Empty;
        public ulong m_guildID;
        public uint m_killplayer;
        public uint m_alldamage;

        public GuildPlayerBattle()
		{}

        public override int Serialize(BinaryWriter writer)                                               
        {
            var start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64( writer, m_roleID );
            MessageSerializer.Write_String( writer, m_playerName );
            // The guild ID follows the name, so its offset depends on the name's encoded length.
            MessageSerializer.Write_UInt64( writer, m_guildID );
            MessageSerializer.Write_UInt32( writer, m_killplayer );
            MessageSerializer.Write_UInt32( writer, m_alldamage );
            return (int)(writer.BaseStream.Position - start);	             
        }                                                                                                 
                                                                                                           
        public override int Deserialize(BinaryReader reader)                                               
        {                                                                                                  
            var start = reader.BaseStream.Position;
            m_roleID = MessageSerializer.Read_UInt64( reader );
            m_playerName = MessageSerializer.Read_String( reader );
            m_guildID = MessageSerializer.Read_UInt64( reader );
            m_killplayer = MessageSerializer.Read_UInt32( reader );
            m_alldamage = MessageSerializer.Read_UInt32( reader );
            return (int)(reader.BaseStream.Position - start);	         
        }                                                                                                  
    }
    
    /// <summary>
    /// Server-to-client notice holding two GuildBattlePoint records, a winning guild ID and a list
    /// of GuildPlayerBattle records.
    /// </summary>
    public class GS2U_GuildBattleRank : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_GuildBattleRank;
        public GuildBattlePoint m_guildA;
        public GuildBattlePoint m_guildB;
        /// <summary>
        /// A plain guild ID; to see which side it names, compare it with m_guildID of m_guildA and
        /// m_guildB. Nothing here checks that it matches either one.
        /// </summary>
        public ulong     m_win_guildID;
        public List<GuildPlayerBattle> m_lists;

        public GS2U_GuildBattleRank()
        {}

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_GuildBattleRank msg = new GS2U_GuildBattleRank();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_GuildBattleRank;
        }
        /// <summary>
        /// The player list is read last, so every field before it has a position that does not
        /// depend on the list's length.
        /// </summary>
        public override int Deserialize(BinaryReader reader)                                               
        {
            var start = reader.BaseStream.Position;
            m_guildA = MessageSerializer.Read_GuildBattlePoint( reader );
            m_guildB = MessageSerializer.Read_GuildBattlePoint( reader );
            m_win_guildID = MessageSerializer.Read_UInt64( reader );
            m_lists = MessageSerializer.ReadList_GuildPlayerBattle( reader );
            return (int)(reader.BaseStream.Position - start);	  
        }
    }
    
    /// <summary>
    /// Client-to-server request with no fields; Serialize returns 0.
    /// </summary>
    public class U2GS_RequestBattleList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestBattleList;

        public U2GS_RequestBattleList()
        {}
        
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestBattleList;
        }

        public override int Serialize(BinaryWriter writer)                                                  
        {
            var start = writer.BaseStream.Position;
            
            return (int)(writer.BaseStream.Position - start);	  
        }
        
    }
    
    /// <summary>
    /// Nested record: a byte, then two guild ID and name pairs, then a winning guild ID.
    /// </summary>
    public class GuildBattle : SerializeAble
    {
        /// <summary>
        /// A raw byte, with no range check in either direction.
        /// </summary>
        public byte m_weekday;                                                                     
        public ulong m_guildID1;
        public String m_guildName1 = string.Empty;
        public ulong m_guildID2;
        public String m_guildName2 = string.Empty;
        public ulong m_win_GuildID;


        public GuildBattle()
		{}

        /// <summary>
        /// Each guild is written as ID then name, the first pair before the second, followed by
        /// m_win_GuildID; Deserialize mirrors this exactly.
        /// </summary>
        public override int Serialize(BinaryWriter writer)                                               
        {
            var start = writer.BaseStream.Position;
            MessageSerializer.Write_Byte( writer, m_weekday );
            MessageSerializer.Write_UInt64( writer, m_guildID1 );
            MessageSerializer.Write_String( writer, m_guildName1 );
            MessageSerializer.Write_UInt64( writer, m_guildID2 );
            MessageSerializer.Write_String( writer, m_guildName2 );
            MessageSerializer.Write_UInt64( writer, m_win_GuildID );
            return (int)(writer.BaseStream.Position - start);	             
        }                                                                                                 
                                                                                                           
        public override int Deserialize(BinaryReader reader)                                               
        {                                                                                                  
            var start = reader.BaseStream.Position;
            m_weekday = MessageSerializer.Read_Byte( reader );
            m_guildID1 = MessageSerializer.Read_UInt64( reader );
            m_guildName1 = MessageSerializer.Read_String( reader );
            m_guildID2 = MessageSerializer.Read_UInt64( reader );
            m_guildName2 = MessageSerializer.Read_String( reader );
            m_win_GuildID = MessageSerializer.Read_UInt64( reader );
            return (int)(reader.BaseStream.Position - start);	         
        }                                                                                                  
    }
    
    /// <summary>
    /// Server-to-client notice whose whole payload is one list of GuildBattle records.
    /// </summary>
    public class GS2U_GuildBattleList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_GuildBattleList;
        public List<GuildBattle> m_lists;

        public GS2U_GuildBattleList()
        {}

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_GuildBattleList msg = new GS2U_GuildBattleList();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_GuildBattleList;
        }
        /// <summary>
        /// The entire message is the list; the returned count is whatever ReadList_GuildBattle
        /// consumes.
        /// </summary>
        public override int Deserialize(BinaryReader reader)                                               
        {
            var start = reader.BaseStream.Position;
            m_lists = MessageSerializer.ReadList_GuildBattle( reader );
            return (int)(reader.BaseStream.Position - start);	  
        }
    }
    
    /// <summary>
    /// Client-to-server request with no fields; Serialize returns 0.
    /// </summary>
    public class U2GS_RequestGuildWar : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestGuildWar;

        public U2GS_RequestGuildWar()
        {}
        
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestGuildWar;
        }

        public override int Serialize(BinaryWriter writer)                                                  
        {
            var start = writer.BaseStream.Position;
            
            return (int)(writer.BaseStream.Position - start);	  
        }
        
    }
    
    /// <summary>
    /// Nested record: guild ID, name and a uint amount, in that order for both reading and writing.
    /// </summary>
    public class BiddingGuild : SerializeAble
    {
        public ulong m_guildID;
        public String        m_guildName = string.Empty;
        /// <summary>
        /// Unsigned 32-bit, so the amount cannot be negative and cannot exceed 4,294,967,295.
        /// </summary>
        public uint m_biddingMoney;                                                                  
                                                                                                     
                                                                                                     
        public BiddingGuild()                                                                        
        {}                                                                                             
        public override int Serialize(BinaryWriter writer)                                                
        {                                                                                                  
            var start = writer.BaseStream.Position;                                                          
            MessageSerializer.Write_UInt64( writer, m_guildID );                                               
            MessageSerializer.Write_String( writer, m_guildName );                                             
            MessageSerializer.Write_UInt32( writer, m_biddingMoney );                                        
            return (int)(writer.BaseStream.Position - start);	                                               
        }                                                                                                  
        public override int Deserialize(BinaryReader reader)                                              
        {                                                                                                  
            var start = reader.BaseStream.Position;                                                          
            m_guildID = MessageSerializer.Read_UInt64( reader );                                               
            m_guildName = MessageSerializer.Read_String( reader );                                             
            m_biddingMoney = MessageSerializer.Read_UInt32( reader );                                        
            return (int)(reader.BaseStream.Position - start);	                                               
        }                                                                                                  
    }
    
    /// <summary>
    /// Server-to-client notice with a list of BiddingGuild records followed by one uint.
    /// </summary>
    public class GS2U_BiddingGuildMsg : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_BiddingGuildMsg;
        public List<BiddingGuild> m_list;
        /// <summary>
        /// Sent after the list, so it cannot be read until the whole list has been consumed.
        /// </summary>
        public uint m_resorce;                                                       

        public GS2U_BiddingGuildMsg()
        {}

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_BiddingGuildMsg msg = new GS2U_BiddingGuildMsg();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_BiddingGuildMsg;
        }
        public override int Deserialize(BinaryReader reader)                                               
        {
            var start = reader.BaseStream.Position;
            // The list comes first, so the trailing uint's offset shifts with the number of
            // entries and the length of their names.
            m_list = MessageSerializer.ReadList_BiddingGuild( reader );
            m_resorce = MessageSerializer.Read_UInt32( reader );
            return (int)(reader.BaseStream.Position - start);	  
        }
    }
    
    /// <summary>
    /// Client-to-server request carrying one guild ID.
    /// </summary>
    public class U2GS_Bidding : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_Bidding;

        public ulong m_guildID;

        public U2GS_Bidding()
        {}
        
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_Bidding;
        }

        public override int Serialize(BinaryWriter writer)                                                  
        {
            var start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64( writer, m_guildID );
            
            return (int)(writer.BaseStream.Position - start);	  
        }
    }
    
    /// <summary>
    /// Nested record: two bytes, three guild ID and name pairs, then the winner's ID and name,
    /// giving ten fields in all.
    /// </summary>
    public class GuildWar : SerializeAble
    {
        public byte m_stage;                                                                     
        public byte m_group;                                                                     
        public ulong m_guildID1;
        public String m_guildName1 = string.Empty;
        public ulong m_guildID2;
        public String m_guildName2 = string.Empty;
        public ulong m_guildID3;
        public String m_guildName3 = string.Empty;
        public ulong m_winguildID;
        public String m_winguildName = string.Empty;

        public GuildWar()
		{}

        /// <summary>
        /// Writes the two bytes, then each of the three guild slots as ID before name, then the
        /// winner in the same ID-then-name pattern. Deserialize has to keep this exact sequence.
        /// </summary>
        public override int Serialize(BinaryWriter writer)                                               
        {
            var start = writer.BaseStream.Position;
            MessageSerializer.Write_Byte( writer, m_stage );
            MessageSerializer.Write_Byte( writer, m_group );
            MessageSerializer.Write_UInt64( writer, m_guildID1 );
            MessageSerializer.Write_String( writer, m_guildName1 );
            MessageSerializer.Write_UInt64( writer, m_guildID2 );
            MessageSerializer.Write_String( writer, m_guildName2 );
            MessageSerializer.Write_UInt64( writer, m_guildID3 );
            MessageSerializer.Write_String( writer, m_guildName3 );
            MessageSerializer.Write_UInt64( writer, m_winguildID );
            MessageSerializer.Write_String( writer, m_winguildName );
            return (int)(writer.BaseStream.Position - start);	             
        }                                                                                                 
                                                                                                           
        /// <summary>
        /// Reads the ten fields in the order Serialize writes them. Every name string changes the
        /// offsets of all fields after it, so a single misordered read corrupts the rest of the
        /// record.
        /// </summary>
        public override int Deserialize(BinaryReader reader)                                               
        {                                                                                                  
            var start = reader.BaseStream.Position;
            m_stage = MessageSerializer.Read_Byte( reader );
            m_group = MessageSerializer.Read_Byte( reader );
            m_guildID1 = MessageSerializer.Read_UInt64( reader );
            m_guildName1 = MessageSerializer.Read_String( reader );
            m_guildID2 = MessageSerializer.Read_UInt64( reader );
            m_guildName2 = MessageSerializer.Read_String( reader );
            m_guildID3 = MessageSerializer.Read_UInt64( reader );
            m_guildName3 = MessageSerializer.Read_String( reader );
            m_winguildID = MessageSerializer.Read_UInt64( reader );
            m_winguildName = MessageSerializer.Read_String( reader );
            return (int)(reader.BaseStream.Position - start);	         
        }                                                                                                  
    }
    
    /// <summary>
    /// Server-to-client notice whose whole payload is one list of GuildWar records.
    /// </summary>
    public class GS2U_GuildWar : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_GuildWar;
        public List<GuildWar> m_list;

        public GS2U_GuildWar()
        {}

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_GuildWar msg = new GS2U_GuildWar();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_GuildWar;
        }
        public override int Deserialize(BinaryReader reader)                                               
        {
            var start = reader.BaseStream.Position;
            m_list = MessageSerializer.ReadList_GuildWar( reader );
            return (int)(reader.BaseStream.Position - start);	  
        }
    }
    
    /// <summary>
    /// Nested record: a ushort rank, role ID, name and two uint counters, read and written in the
    /// same order.
    /// </summary>
    public class GuildWarRank : SerializeAble
    {
        /// <summary>
        /// A ushort, so rank values range from 0 to 65535.
        /// </summary>
        public ushort m_rank;
        public ulong m_roleID;
        public String        m_roleName = string.Empty;
        public uint m_killPlayer;
        public uint m_secondAttack;                                                                  
                                                                                                     
                                                                                                     
        public GuildWarRank()                                                                        
        {}                                                                                             
        public override int Serialize(BinaryWriter writer)                                                
        {                                                                                                  
            var start = writer.BaseStream.Position;                                                          
            MessageSerializer.Write_UInt16( writer, m_rank );                                                  
            MessageSerializer.Write_UInt64( writer, m_roleID );                                                
            MessageSerializer.Write_String( writer, m_roleName );                                              
            MessageSerializer.Write_UInt32( writer, m_killPlayer );                                          
            MessageSerializer.Write_UInt32( writer, m_secondAttack );                                        
            return (int)(writer.BaseStream.Position - start);	                                               
        }                                                                                                  
        public override int Deserialize(BinaryReader reader)                                              
        {                                                                                                  
            var start = reader.BaseStream.Position;                                                          
            m_rank = MessageSerializer.Read_UInt16( reader );                                                  
            m_roleID = MessageSerializer.Read_UInt64( reader );                                                
            m_roleName = MessageSerializer.Read_String( reader );                                              
            m_killPlayer = MessageSerializer.Read_UInt32( reader );                                          
            m_secondAttack = MessageSerializer.Read_UInt32( reader );                                        
            return (int)(reader.BaseStream.Position - start);	                                               
        }                                                                                                  
    }
    
    /// <summary>
    /// Nested record of four uint fields: monster ID, current HP, maximum HP and reset time.
    /// </summary>
    public class PebbleState : SerializeAble
    {
        public uint m_monsterID;
        /// <summary>
        /// Copied as is; nothing here enforces m_curHP ≤ m_maxHP, so a record may carry a current
        /// value above its maximum.
        /// </summary>
        public uint m_curHP;
        public uint m_maxHP;
        public uint m_resetTime;                                                                     

        public PebbleState()
		{}

        public override int Serialize(BinaryWriter writer)                                               
        {
            var start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32( writer, m_monsterID );
            MessageSerializer.Write_UInt32( writer, m_curHP );
            MessageSerializer.Write_UInt32( writer, m_maxHP );
            MessageSerializer.Write_UInt32( writer, m_resetTime );
            return (int)(writer.BaseStream.Position - start);	             
        }                                                                                                 
                                                                                                           
        public override int Deserialize(BinaryReader reader)                                               
        {                                                                                                  
            var start = reader.BaseStream.Position;
            m_monsterID = MessageSerializer.Read_UInt32( reader );
            m_curHP = MessageSerializer.Read_UInt32( reader );
            m_maxHP = MessageSerializer.Read_UInt32( reader );
            m_resetTime = MessageSerializer.Read_UInt32( reader );
            return (int)(reader.BaseStream.Position - start);	         
        }                                                                                                  
    }
    
    /// <summary>
    /// Nested record of two uint fields, collect ID and reset time, written and read in that order.
    /// </summary>
    public class CannonState : SerializeAble
    {
        public uint m_collectID;
        public uint m_resetTime;                                                                     

        public CannonState()
		{}

        public override int Serialize(BinaryWriter writer)                                               
        {
            var start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt32( writer, m_collectID );
            MessageSerializer.Write_UInt32( writer, m_resetTime );
            return (int)(writer.BaseStream.Position - start);	             
        }                                                                                                 
                                                                                                           
        public override int Deserialize(BinaryReader reader)                                               
        {                                                                                                  
            var start = reader.BaseStream.Position;
            m_collectID = MessageSerializer.Read_UInt32( reader );
            m_resetTime = MessageSerializer.Read_UInt32( reader );
            return (int)(reader.BaseStream.Position - start);	         
        }                                                                                                  
    }
    
    /// <summary>
    /// A single guild ID and name pair; GS2U_GuildIDList is the type that carries a list of these.
    /// </summary>
    public class GuildIDList : SerializeAble
    {
        public ulong m_guildID;
        public String        m_guildName = string.Empty;

        public GuildIDList()
		{}

        public override int Serialize(BinaryWriter writer)                                               
        {
            var start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64( writer, m_guildID );
            MessageSerializer.Write_String( writer, m_guildName );
            return (int)(writer.BaseStream.Position - start);	             
        }                                                                                                 
                                                                                                           
        public override int Deserialize(BinaryReader reader)                                               
        {                                                                                                  
            var start = reader.BaseStream.Position;
            m_guildID = MessageSerializer.Read_UInt64( reader );
            m_guildName = MessageSerializer.Read_String( reader );
            return (int)(reader.BaseStream.Position - start);	         
        }                                                                                                  
    }
    
    /// <summary>
    /// Server-to-client notice whose whole payload is one list of GuildIDList records.
    /// </summary>
    public class GS2U_GuildIDList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_GuildIDList;
        /// <summary>
        /// Null until Deserialize assigns the list that ReadList_GuildIDList returns.
        /// </summary>
        public List<GuildIDList> m_list;

        public GS2U_GuildIDList()
        {}

        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_GuildIDList msg = new GS2U_GuildIDList();
            msg.Deserialize(s);
            return msg;
        }
        
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_GuildIDList;
        }
        public override int Deserialize(BinaryReader reader)                                               
        {
            var start = reader.BaseStream.Position;
            m_list = MessageSerializer.ReadList_GuildIDList( reader );
            return (int)(reader.BaseStream.Position - start);	  
        }
    }
    
    /// <summary>
    /// Client-to-server request with two ulong fields: the target guild ID followed by
    /// m_selectCode.
    /// </summary>
    public class U2GS_UseCannon : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_UseCannon;

        public ulong m_targetGuildID;
        /// <summary>
        /// Written as the second ulong; it is passed through without any check on its value.
        /// </summary>
        public ulong m_selectCode;

        public U2GS_UseCannon()
        {}
        
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_UseCannon;
        }

        public override int Serialize(BinaryWriter writer)                                                  
        {
            var start = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64( writer, m_targetGuildID );
            MessageSerializer.Write_UInt64( writer, m_selectCode );
            
            return (int)(writer.BaseStream.Position - start);	  
        }
    }
}
