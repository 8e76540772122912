/*
 * Defines the mail-system messages exchanged between client and game server, and the byte layout
 * of each one. Classes prefixed U2GS_ are only written out, through a Serialize override. Classes
 * prefixed GS2U_ are only read in, through a static Create that builds an instance and runs
 * Deserialize. MailDetail and retMailOpt are nested records that both directions can encode or
 * decode. Every Serialize and Deserialize returns the number of bytes it moved, taken as the
 * stream position after minus the position before. Each field goes through MessageSerializer, so
 * the order of calls is the wire format.
 */
using System.Collections.Generic;
using System.IO;

namespace Network.Messages
{
    /// <summary>
    /// One mail as sent by the server: its ids, lock flag, remaining days, sender name, title,
    /// body, and attached items and coins. The wire order differs from the order the fields are
    /// declared in; the order in Serialize and Deserialize is the one that matters.
    /// </summary>
    public class MailDetail : SerializeAble
    {
        #region		Properties
        public ulong m_mailID;
        public ulong m_sendRoleID;
        public string m_sendPlayerName = string.Empty;
        public string m_mailTitle = string.Empty;
        public string m_mailContent = string.Empty;
        public bool m_isLocked;
        public byte m_remainDay;
        public List<MailItem> m_itemList;
        public List<MailCoin> m_coinList;
        #endregion

        public MailDetail(){
        }

        /// <summary>
        /// Returns the bytes written, measured from the stream position. For example, a position of
        /// 40 before and 95 after returns 55, list contents included.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            var pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_mailID);
            MessageSerializer.Write_UInt64(writer, m_sendRoleID);
            // The flag and the byte come right after the two ids and before any string, so the
            // fixed-width part sits at the front. Swapping any two calls here would misalign every
            // field the peer reads after them.
            MessageSerializer.Write_Boolean(writer, m_isLocked);
            // m_remainDay is a byte, so only 0 through 255 days can be carried.
            MessageSerializer.Write_Byte(writer, m_remainDay);
            MessageSerializer.Write_String(writer, m_sendPlayerName);
            MessageSerializer.Write_String(writer, m_mailTitle);
            MessageSerializer.Write_String(writer, m_mailContent);
            // The item list and then the coin list close the record; their element format lives in
            // MessageSerializer.
            MessageSerializer.WriteList_MailItem(writer, m_itemList);
            MessageSerializer.WriteList_MailCoin(writer, m_coinList);

            return (int)(writer.BaseStream.Position-pos);
        }

        /// <summary>
        /// Reads the fields in exactly the order Serialize writes them and overwrites every field,
        /// including both lists. The result is the number of bytes consumed.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            var pos = reader.BaseStream.Position;
            m_mailID = MessageSerializer.Read_UInt64(reader);
            m_sendRoleID = MessageSerializer.Read_UInt64(reader);
            m_isLocked = MessageSerializer.Read_Boolean(reader);
            m_remainDay = MessageSerializer.Read_Byte(reader);
            m_sendPlayerName = MessageSerializer.Read_String(reader);
            m_mailTitle = MessageSerializer.Read_String(reader);
            m_mailContent = MessageSerializer.Read_String(reader);
            m_itemList = MessageSerializer.ReadList_MailItem(reader);
            m_coinList = MessageSerializer.ReadList_MailCoin(reader);

            return (int)(reader.BaseStream.Position-pos);
        }
    }

    /// <summary>
    /// Server push carrying the full content of one mail, wrapped in a MailDetail.
    /// </summary>
    public class GS2U_Mail : BaseMessage
    {
        #region		Properties
        public const MessageType ID = MessageType.MSG_GS2U_Mail;
        /// <summary>
        /// Stays null until Deserialize fills it.
        /// </summary>
        public MailDetail m_detail = null;
        #endregion

        public GS2U_Mail()
        {
        }

        /// <summary>
        /// Factory that takes a reader positioned at this message's body. The base type is
        /// returned, so callers cast to GS2U_Mail to reach m_detail.
        /// </summary>
        public static BaseMessage Create(BinaryReader s)
        {
            var result = new GS2U_Mail();
            result.Deserialize(s);
            return result;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_Mail;
        }

        /// <summary>
        /// The byte count covers the whole nested MailDetail, because the position is taken before
        /// and after Read_MailDetail.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            var pos = reader.BaseStream.Position;
            m_detail = MessageSerializer.Read_MailDetail(reader);

            return (int)(reader.BaseStream.Position-pos);
        }

    }

    /// <summary>
    /// Client request to take one attached item, named by mail id and item unique id, out of a
    /// mail.
    /// </summary>
    public class U2GS_GetMailItem : BaseMessage
    {
        #region		Properties
        public const MessageType ID = MessageType.MSG_U2GS_GetMailItem;
        public ulong m_mailID;
        public ulong m_itemUID;
        #endregion

        public U2GS_GetMailItem()
        {
        }


        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_GetMailItem;
        }


        /// <summary>
        /// The mail id is written before the item id; the server reads them in that order.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            var pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_mailID);
            MessageSerializer.Write_UInt64(writer, m_itemUID);

            return (int)(writer.BaseStream.Position-pos);
        }

    }


    /// <summary>
    /// Server notice that an item attachment was removed, keyed by the same mail id and item id
    /// pair the client sent.
    /// </summary>
    public class GS2U_DelMailItem : BaseMessage
    {
        #region		Properties
        public const MessageType ID = MessageType.MSG_GS2U_DelMailItem;
        public ulong m_mailID = 0;
        public ulong m_itemUID = 0;
        #endregion

        public GS2U_DelMailItem()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            var result = new GS2U_DelMailItem();
            result.Deserialize(s);
            return result;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_DelMailItem;
        }

        /// <summary>
        /// The start position is held in a long, and only the difference is narrowed to int.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_mailID = MessageSerializer.Read_UInt64(reader);
            m_itemUID = MessageSerializer.Read_UInt64(reader);

            return (int)(reader.BaseStream.Position-pos);
        }

    }


    /// <summary>
    /// Client request to collect coins from a mail. Only the mail id is sent, so it carries no way
    /// to pick out one coin entry.
    /// </summary>
    public class U2GS_GetMailCoin : BaseMessage
    {
        #region		Properties
        public const MessageType ID = MessageType.MSG_U2GS_GetMailCoin;
        public ulong m_mailID;
        #endregion

        public U2GS_GetMailCoin()
        {
        }


        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_GetMailCoin;
        }

        /// <summary>
        /// Body is a single UInt64.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            var pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_mailID);

            return (int)(writer.BaseStream.Position-pos);
        }

    }


    /// <summary>
    /// Server notice that the coin attachment of the given mail was removed.
    /// </summary>
    public class GS2U_DelMailCoin : BaseMessage
    {
        #region		Properties
        public const MessageType ID = MessageType.MSG_GS2U_DelMailCoin;
        public ulong m_mailID = 0;

        #endregion

        public GS2U_DelMailCoin()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            var result = new GS2U_DelMailCoin();
            result.Deserialize(s);
            return result;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_DelMailCoin;
        }

        public override int Deserialize(BinaryReader reader)
        {
            long pos = reader.BaseStream.Position;
            m_mailID = MessageSerializer.Read_UInt64(reader);

            return (int)(reader.BaseStream.Position-pos);
        }
    }

    /// <summary>
    /// Generic reply payload pairing a mail id with a success flag. Both GS2U_LockMail and
    /// GS2U_UnlockMail decode it.
    /// </summary>
    public class retMailOpt : SerializeAble
    {
        #region		Properties
        public ulong m_mailID;
        public bool m_result;
        #endregion

        public retMailOpt(){
        }

        /// <summary>
        /// Id first, then the flag; Deserialize reads the same order.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            var pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_mailID);
            MessageSerializer.Write_Boolean(writer, m_result);

            return (int)(writer.BaseStream.Position-pos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            var pos = reader.BaseStream.Position;
            m_mailID = MessageSerializer.Read_UInt64(reader);
            m_result = MessageSerializer.Read_Boolean(reader);

            return (int)(reader.BaseStream.Position-pos);
        }
    }

    /// <summary>
    /// Client request to lock a mail, by id.
    /// </summary>
    public class U2GS_LockMail : BaseMessage
    {
        #region		Properties
        public const MessageType ID = MessageType.MSG_U2GS_LockMail;
        public ulong m_mailID;
        #endregion

        public U2GS_LockMail()
        {
        }


        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_LockMail;
        }


        public override int Serialize(BinaryWriter writer)
        {
            var pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_mailID);

            return (int)(writer.BaseStream.Position-pos);
        }
    }

    /// <summary>
    /// Server reply to a lock request; m_ret holds the mail id and whether the lock succeeded.
    /// </summary>
    public class GS2U_LockMail : BaseMessage
    {
        #region		Properties
        public const MessageType ID = MessageType.MSG_GS2U_LockMail;

        public retMailOpt m_ret;
        #endregion

        public GS2U_LockMail()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            var result = new GS2U_LockMail();
            result.Deserialize(s);
            return result;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_LockMail;
        }

        /// <summary>
        /// Delegates to Read_retMailOpt, so the returned count covers both of its fields.
        /// </summary>
        public override int Deserialize(BinaryReader reader)
        {
            var pos = reader.BaseStream.Position;
            m_ret = MessageSerializer.Read_retMailOpt(reader);

            return (int)(reader.BaseStream.Position-pos);
        }
    }

    /// <summary>
    /// Client request to unlock a mail, by id.
    /// </summary>
    public class U2GS_UnlockMail : BaseMessage
    {
        #region		Properties
        public const MessageType ID = MessageType.MSG_U2GS_UnlockMail;
        public ulong m_mailID;
        #endregion

        public U2GS_UnlockMail()
        {
        }


        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_UnlockMail;
        }


        public override int Serialize(BinaryWriter writer)
        {
            var pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_mailID);

            return (int)(writer.BaseStream.Position-pos);
        }
    }

    /// <summary>
    /// Server reply to an unlock request; it has the same layout as GS2U_LockMail and differs only
    /// in message id.
    /// </summary>
    public class GS2U_UnlockMail : BaseMessage
    {
        #region		Properties
        public const MessageType ID = MessageType.MSG_GS2U_UnlockMail;

        public retMailOpt m_ret;
        #endregion

        public GS2U_UnlockMail()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            var result = new GS2U_UnlockMail();
            result.Deserialize(s);
            return result;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_UnlockMail;
        }

        public override int Deserialize(BinaryReader reader)
        {
            var pos = reader.BaseStream.Position;
            m_ret = MessageSerializer.Read_retMailOpt(reader);

            return (int)(reader.BaseStream.Position-pos);
        }
    }

    /// <summary>
    /// Client request to delete a single mail, by id.
    /// </summary>
    public class U2GS_DeleteMail : BaseMessage
    {
        #region		Properties
        public const MessageType ID = MessageType.MSG_U2GS_DeleteMail;
        public ulong m_mailID;
        #endregion

        public U2GS_DeleteMail()
        {
        }


        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_DeleteMail;
        }


        public override int Serialize(BinaryWriter writer)
        {
            var pos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt64(writer, m_mailID);

            return (int)(writer.BaseStream.Position-pos);
        }
    }


    /// <summary>
    /// Client request with no body. The message id alone asks the server to delete all read mails.
    /// </summary>
    public class U2GS_DeleteAllReadMail : BaseMessage
    {
        #region		Properties
        public const MessageType ID = MessageType.MSG_U2GS_DeleteAllReadMail;
        #endregion

        public U2GS_DeleteAllReadMail()
        {
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_DeleteAllReadMail;
        }

        /// <summary>
        /// Nothing is written, so both positions are equal and this returns 0.
        /// </summary>
        public override int Serialize(BinaryWriter writer)
        {
            var pos = writer.BaseStream.Position;

            return (int)(writer.BaseStream.Position-pos);
        }
    }


    /// <summary>
    /// Server notice naming the mail that was deleted. It carries only the id and no result flag.
    /// </summary>
    public class GS2U_DeleteMail : BaseMessage
    {
        #region		Properties
        public const MessageType ID = MessageType.MSG_GS2U_DeleteMail;

        public ulong m_mailID;
        #endregion

        public GS2U_DeleteMail()
        {
        }

        public static BaseMessage Create(BinaryReader s)
        {
            var result = new GS2U_DeleteMail();
            result.Deserialize(s);
            return result;
        }

        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_DeleteMail;
        }

        public override int Deserialize(BinaryReader reader)
        {
            var pos = reader.BaseStream.Position;
            m_mailID = MessageSerializer.Read_UInt64(reader);

            return (int)(reader.BaseStream.Position-pos);
        }
    }
}
