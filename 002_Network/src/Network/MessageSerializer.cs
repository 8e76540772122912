/*
 * Turns message fields into bytes and back. The primitive Read_/Write_ pairs wrap BinaryReader and
 * BinaryWriter, the fixed-size forms cover a span whose length the caller supplies, and each
 * per-structure method comes down to ReadObject/WriteObject for a single value or
 * ReadList/WriteList for a counted list. Calls share no state: each one reads or writes at the
 * stream's current position. Nothing on the wire marks where a field ends, so a structure must
 * write and read its fields in the same order with matching methods, and a single mismatched call
 * shifts every field after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Network.Messages
{
    /// <summary>
    /// Reads and writes the fields of messages and structures. Numbers are little-endian as
    /// BinaryWriter writes them; a bool is one byte; a string is a UInt16 byte count followed by
    /// its UTF-8 bytes; a list is a UInt16 element count followed by its elements (the same
    /// layout LuaNetProto uses for strings and arrays). A structure is whatever its own Serialize
    /// writes. Null strings and lists go out empty, a null structure goes out as a new one.
    /// </summary>
    public static class MessageSerializer
    {
        /// <summary>
        /// Readers built on BinaryReader's typed reads throw EndOfStreamException when the stream
        /// runs out mid-value; the ones built on ReadBytes return fewer bytes instead.
        /// </summary>
        public static byte Read_Byte(BinaryReader reader)
        {
            return reader.ReadByte();
        }

        /// <summary>
        /// One byte as it is: 200 goes out as C8.
        /// </summary>
        public static void Write_Byte(BinaryWriter writer, byte value)
        {
            writer.Write(value);
        }

        /// <summary>
        /// The same single byte taken as two's complement: FF reads as -1 and 80 as -128.
        /// </summary>
        public static sbyte Read_SByte(BinaryReader reader)
        {
            return reader.ReadSByte();
        }

        public static void Write_SByte(BinaryWriter writer, sbyte value)
        {
            writer.Write(value);
        }

        public static bool Read_Boolean(BinaryReader reader)
        {
            // Any nonzero byte reads as true; only 00 reads as false.
            return reader.ReadBoolean();
        }

        public static void Write_Boolean(BinaryWriter writer, bool value)
        {
            // Writes 01 for true and 00 for false, so a value written here always reads back
            // unchanged.
            writer.Write(value);
        }

        public static short Read_Int16(BinaryReader reader)
        {
            // Two bytes, low byte first: FE FF reads as -2.
            return reader.ReadInt16();
        }

        public static void Write_Int16(BinaryWriter writer, short value)
        {
            writer.Write(value);
        }

        public static ushort Read_UInt16(BinaryReader reader)
        {
            // The same two bytes without a sign: FE FF reads as 65534. Every string and list count
            // in this class has this width, which caps them at 65535.
            return reader.ReadUInt16();
        }

        public static void Write_UInt16(BinaryWriter writer, ushort value)
        {
            writer.Write(value);
        }

        public static int Read_Int32(BinaryReader reader)
        {
            // Four bytes, low byte first: 02 01 00 00 reads as 258.
            return reader.ReadInt32();
        }

        public static void Write_Int32(BinaryWriter writer, int value)
        {
            // -1 goes out as FF FF FF FF; read back with Read_UInt32, those bytes give 4294967295,
            // so a field must have the same signedness on both ends.
            writer.Write(value);
        }

        public static uint Read_UInt32(BinaryReader reader)
        {
            return reader.ReadUInt32();
        }

        public static void Write_UInt32(BinaryWriter writer, uint value)
        {
            writer.Write(value);
        }

        public static long Read_Int64(BinaryReader reader)
        {
            // Eight bytes, low byte first: 1 reads from 01 followed by seven 00 bytes.
            return reader.ReadInt64();
        }

        public static void Write_Int64(BinaryWriter writer, long value)
        {
            writer.Write(value);
        }

        public static ulong Read_UInt64(BinaryReader reader)
        {
            return reader.ReadUInt64();
        }

        public static void Write_UInt64(BinaryWriter writer, ulong value)
        {
            writer.Write(value);
        }

        public static float Read_Single(BinaryReader reader)
        {
            // Four bytes of an IEEE 754 single, low byte first: 00 00 80 3F reads as 1.0.
            return reader.ReadSingle();
        }

        public static void Write_Single(BinaryWriter writer, float value)
        {
            writer.Write(value);
        }

        public static double Read_Double(BinaryReader reader)
        {
            // Eight bytes of an IEEE 754 double. A field written as a single must not be read
            // here, because the widths differ and every later field would shift by four bytes.
            return reader.ReadDouble();
        }

        public static void Write_Double(BinaryWriter writer, double value)
        {
            writer.Write(value);
        }

        public static string Read_String(BinaryReader reader)
        {
            // The count is in bytes, not characters: two characters that each take 2 bytes in
            // UTF-8 carry a count of 4.
            ushort len = reader.ReadUInt16();
            // ReadBytes returns fewer than len bytes if the stream ends first, so a cut-off string
            // decodes to a shorter prefix instead of throwing.
            return Encoding.UTF8.GetString(reader.ReadBytes(len));
        }

        public static void Write_String(BinaryWriter writer, string value)
        {
            // Null and empty both become a zero count, so a null written here reads back as an
            // empty string, never as null.
            byte[] bytes = string.IsNullOrEmpty(value) ? new byte[0] : Encoding.UTF8.GetBytes(value);
            // The count can hold at most 65535, so longer encodings are cut to their first 65535
            // bytes. The count written always equals the number of bytes that follow, which keeps
            // the next field aligned. Example: "Hi" goes out as 02 00 48 69.
            int len = Math.Min(bytes.Length, ushort.MaxValue);
            writer.Write((ushort)len);
            writer.Write(bytes, 0, len);
        }

        /// <summary>
        /// The bytes of a string as Write_String put them, without decoding them. With
        /// trimAtZero the bytes end at the first zero byte.
        /// </summary>
        public static byte[] Read_RawString(BinaryReader reader, bool trimAtZero)
        {
            ushort len = reader.ReadUInt16();
            // The full counted span is consumed whatever trimAtZero says, so the stream ends up at
            // the same position either way.
            byte[] bytes = reader.ReadBytes(len);
            if (trimAtZero)
            {
                // Example: bytes 41 00 42 with trimAtZero give the one-byte array 41. With no zero
                // byte present the array is kept whole.
                int end = Array.IndexOf(bytes, (byte)0);
                if (end >= 0)
                {
                    Array.Resize(ref bytes, end);
                }
            }
            return bytes;
        }

        /// <summary>
        /// A string in a field of exactly size bytes: UTF-8, cut to size, padded with zero bytes.
        /// </summary>
        public static string Read_StringFixSize(BinaryReader reader, ushort size)
        {
            // Consumes size bytes with no count prefix. The field's length comes only from the
            // caller, so size must match the writer's.
            byte[] bytes = reader.ReadBytes(size);
            // Example with size 8: 61 62 63 followed by five zero bytes decodes to "abc", while
            // eight nonzero bytes decode whole.
            int end = Array.IndexOf(bytes, (byte)0);
            return Encoding.UTF8.GetString(bytes, 0, end >= 0 ? end : bytes.Length);
        }

        public static void Write_StringFixSize(BinaryWriter writer, string value, ushort size)
        {
            byte[] bytes = string.IsNullOrEmpty(value) ? new byte[0] : Encoding.UTF8.GetBytes(value);
            // A null or empty value writes no text bytes, only padding; a longer encoding is cut
            // to size bytes.
            int len = Math.Min(bytes.Length, (int)size);
            writer.Write(bytes, 0, len);
            // Zero padding makes the field exactly size bytes, the amount Read_StringFixSize
            // consumes: "abc" with size 8 is three text bytes and five zeros.
            for (int i = len; i < size; ++i)
            {
                writer.Write((byte)0);
            }
        }

        public static byte[] Read_BytesFixSize(BinaryReader reader, ushort size)
        {
            // Exactly size bytes, or fewer if the stream ends. Unlike Read_StringFixSize, nothing
            // is cut at a zero byte.
            return reader.ReadBytes(size);
        }

        /// <summary>
        /// Writes at most size bytes of value and nothing more: size is a limit here, so a call
        /// with 0xffff writes the whole array.
        /// </summary>
        public static void Write_BytesFixSize(BinaryWriter writer, byte[] value, ushort size)
        {
            // A null array writes nothing at all, not even zeros.
            if (value != null)
            {
                writer.Write(value, 0, Math.Min(value.Length, (int)size));
            }
        }

        public static Vector2 Read_Vector2(BinaryReader reader)
        {
            // C# evaluates arguments left to right, so x is read before y. The Vector3, Vector4
            // and Quaternion readers use locals to read in the same x, y, z, w order.
            return new Vector2(reader.ReadSingle(), reader.ReadSingle());
        }

        public static void Write_Vector2(BinaryWriter writer, Vector2 value)
        {
            // Two singles, 8 bytes, in the order Read_Vector2 reads them.
            writer.Write(value.x);
            writer.Write(value.y);
        }

        public static Vector3 Read_Vector3(BinaryReader reader)
        {
            // Twelve bytes, x then y then z, matching Write_Vector3.
            float x = reader.ReadSingle();
            float y = reader.ReadSingle();
            return new Vector3(x, y, reader.ReadSingle());
        }

        public static void Write_Vector3(BinaryWriter writer, Vector3 value)
        {
            writer.Write(value.x);
            writer.Write(value.y);
            writer.Write(value.z);
        }

        public static Vector4 Read_Vector4(BinaryReader reader)
        {
            // Sixteen bytes, x through w, matching Write_Vector4.
            float x = reader.ReadSingle();
            float y = reader.ReadSingle();
            float z = reader.ReadSingle();
            return new Vector4(x, y, z, reader.ReadSingle());
        }

        public static void Write_Vector4(BinaryWriter writer, Vector4 value)
        {
            writer.Write(value.x);
            writer.Write(value.y);
            writer.Write(value.z);
            writer.Write(value.w);
        }

        public static Quaternion Read_Quaternion(BinaryReader reader)
        {
            // Read in x, y, z, w order, which is both the order Unity's Quaternion constructor
            // takes them and the order Write_Quaternion writes them; 16 bytes in all.
            float x = reader.ReadSingle();
            float y = reader.ReadSingle();
            float z = reader.ReadSingle();
            return new Quaternion(x, y, z, reader.ReadSingle());
        }

        public static void Write_Quaternion(BinaryWriter writer, Quaternion value)
        {
            writer.Write(value.x);
            writer.Write(value.y);
            writer.Write(value.z);
            writer.Write(value.w);
        }

        private static L ReadList<T, L>(BinaryReader reader, Func<BinaryReader, T> read) where L : List<T>, new()
        {
            // A UInt16 count comes first, so a list holds 0 to 65535 elements. A count of 0 gives
            // an empty list, never null.
            ushort count = reader.ReadUInt16();
            // L is built through its parameterless constructor, so the typed list classes such as
            // BattleProp_List come back as their own type.
            L list = new L();
            // Capacity is set to the count before any element is read, so the list does not grow
            // while elements are added.
            list.Capacity = count;
            for (int i = 0; i < count; ++i)
            {
                // Elements sit back to back with no length of their own; each takes exactly what
                // read consumes. If the stream ends partway, the exception propagates and no list
                // is returned.
                list.Add(read(reader));
            }
            return list;
        }

        private static void WriteList<T>(BinaryWriter writer, List<T> list, Action<BinaryWriter, T> write)
        {
            // A null list writes count 0. A list longer than 65535 writes only its first 65535
            // elements, and the count always equals the number of elements that follow, so the
            // reader stays aligned.
            int count = list == null ? 0 : Math.Min(list.Count, ushort.MaxValue);
            writer.Write((ushort)count);
            for (int i = 0; i < count; ++i)
            {
                // Example with Write_Int32 and [1, -1]: 02 00, then 01 00 00 00, then FF FF FF FF,
                // ten bytes in all.
                write(writer, list[i]);
            }
        }

        private static T ReadObject<T>(BinaryReader reader) where T : SerializeAble, new()
        {
            // The structure starts out freshly constructed and fills itself from the current
            // position; its own Deserialize decides how many bytes it consumes.
            T value = new T();
            value.Deserialize(reader);
            return value;
        }

        /// <summary>
        /// Writing a default T in place of null keeps the stream in step with the reader: a null
        /// single field or a null list element still takes the bytes its reader will consume.
        /// </summary>
        private static void WriteObject<T>(BinaryWriter writer, T value) where T : SerializeAble, new()
        {
            (value ?? new T()).Serialize(writer);
        }

        public static List<byte> ReadList_Byte(BinaryReader reader)
        {
            // Example: [7, 8] is 02 00 07 08, one byte per element after the count.
            return ReadList<byte, List<byte>>(reader, Read_Byte);
        }

        public static void WriteList_Byte(BinaryWriter writer, List<byte> value)
        {
            WriteList(writer, value, Write_Byte);
        }

        public static List<sbyte> ReadList_SByte(BinaryReader reader)
        {
            // One signed byte per element: 01 00 FF reads as [-1].
            return ReadList<sbyte, List<sbyte>>(reader, Read_SByte);
        }

        public static void WriteList_SByte(BinaryWriter writer, List<sbyte> value)
        {
            WriteList(writer, value, Write_SByte);
        }

        public static List<short> ReadList_Int16(BinaryReader reader)
        {
            // Two bytes per element: 01 00 FE FF reads as [-2].
            return ReadList<short, List<short>>(reader, Read_Int16);
        }

        public static List<ushort> ReadList_UInt16(BinaryReader reader)
        {
            // Example: 02 00 01 00 02 00 reads as [1, 2]; the count has the same width as each
            // element.
            return ReadList<ushort, List<ushort>>(reader, Read_UInt16);
        }

        public static void WriteList_UInt16(BinaryWriter writer, List<ushort> value)
        {
            WriteList(writer, value, Write_UInt16);
        }

        public static List<int> ReadList_Int32(BinaryReader reader)
        {
            // Four bytes per element after the count, so n elements take 2 + 4n bytes.
            return ReadList<int, List<int>>(reader, Read_Int32);
        }

        public static void WriteList_Int32(BinaryWriter writer, List<int> value)
        {
            // A null list writes just 00 00 and reads back as an empty list.
            WriteList(writer, value, Write_Int32);
        }

        public static List<uint> ReadList_UInt32(BinaryReader reader)
        {
            // The same bytes as ReadList_Int32, read unsigned: 01 00 FF FF FF FF reads as
            // [4294967295].
            return ReadList<uint, List<uint>>(reader, Read_UInt32);
        }

        public static void WriteList_UInt32(BinaryWriter writer, List<uint> value)
        {
            WriteList(writer, value, Write_UInt32);
        }

        public static List<long> ReadList_Int64(BinaryReader reader)
        {
            // Eight bytes per element: three elements take 2 + 24 = 26 bytes.
            return ReadList<long, List<long>>(reader, Read_Int64);
        }

        public static List<ulong> ReadList_UInt64(BinaryReader reader)
        {
            return ReadList<ulong, List<ulong>>(reader, Read_UInt64);
        }

        public static void WriteList_UInt64(BinaryWriter writer, List<ulong> value)
        {
            // Elements after the first 65535 are not written; the count sent matches what follows.
            WriteList(writer, value, Write_UInt64);
        }

        public static List<float> ReadList_Single(BinaryReader reader)
        {
            // Example: 01 00 00 00 00 3F reads as [0.5].
            return ReadList<float, List<float>>(reader, Read_Single);
        }

        public static void WriteList_Single(BinaryWriter writer, List<float> value)
        {
            WriteList(writer, value, Write_Single);
        }

        public static List<string> ReadList_String(BinaryReader reader)
        {
            // Each element carries its own UInt16 byte count: ["a", "bc"] is 02 00, then 01 00 61,
            // then 02 00 62 63.
            return ReadList<string, List<string>>(reader, Read_String);
        }

        public static void WriteList_String(BinaryWriter writer, List<string> value)
        {
            // Null elements go out as empty strings through Write_String, and a null list goes out
            // as 00 00, so neither reads back as null.
            WriteList(writer, value, Write_String);
        }

        // Structures carried in messages.

        public static List<acceptedAimTask> ReadList_acceptedAimTask(BinaryReader reader)
        {
            // A structure list reads its count and then calls ReadObject once per element; only
            // the element type's Deserialize decides where one element ends and the next begins.
            return ReadList<acceptedAimTask, List<acceptedAimTask>>(reader, ReadObject<acceptedAimTask>);
        }

        public static void WriteList_acceptedAimTask(BinaryWriter writer, List<acceptedAimTask> value)
        {
            // WriteObject's type argument is inferred from the list, so a null element goes out as
            // a default acceptedAimTask and the count stays correct.
            WriteList(writer, value, WriteObject);
        }

        public static acceptedBaseTask Read_acceptedBaseTask(BinaryReader reader)
        {
            // A single structure has no count or length prefix; it takes exactly the bytes
            // acceptedBaseTask's Deserialize reads.
            return ReadObject<acceptedBaseTask>(reader);
        }

        public static List<acceptedBaseTask> ReadList_acceptedBaseTask(BinaryReader reader)
        {
            // The list form of the same type adds a two-byte count before the elements, so the two
            // forms cannot read each other's bytes.
            return ReadList<acceptedBaseTask, List<acceptedBaseTask>>(reader, ReadObject<acceptedBaseTask>);
        }

        public static List<AchieveSchedule> ReadList_AchieveSchedule(BinaryReader reader)
        {
            // Elements come back in the order they were written; a count of 3 makes exactly three
            // Deserialize calls.
            return ReadList<AchieveSchedule, List<AchieveSchedule>>(reader, ReadObject<AchieveSchedule>);
        }

        public static List<ActivityMapRankData> ReadList_ActivityMapRankData(BinaryReader reader)
        {
            return ReadList<ActivityMapRankData, List<ActivityMapRankData>>(reader, ReadObject<ActivityMapRankData>);
        }

        public static List<AddProp> ReadList_AddProp(BinaryReader reader)
        {
            return ReadList<AddProp, List<AddProp>>(reader, ReadObject<AddProp>);
        }

        public static void WriteList_AddProp(BinaryWriter writer, List<AddProp> value)
        {
            // A null list goes out as 00 00, and each AddProp as its own Serialize lays it out.
            WriteList(writer, value, WriteObject);
        }

        public static List<AngelInvestmentData> ReadList_AngelInvestmentData(BinaryReader reader)
        {
            return ReadList<AngelInvestmentData, List<AngelInvestmentData>>(reader, ReadObject<AngelInvestmentData>);
        }

        public static void WriteList_AngelInvestmentData(BinaryWriter writer, List<AngelInvestmentData> value)
        {
            WriteList(writer, value, WriteObject);
        }

        public static List<ArenaBattle> ReadList_ArenaBattle(BinaryReader reader)
        {
            // Reading stops after count elements, so any bytes after the last element are left for
            // the next field.
            return ReadList<ArenaBattle, List<ArenaBattle>>(reader, ReadObject<ArenaBattle>);
        }

        public static void WriteList_ArenaBattle(BinaryWriter writer, List<ArenaBattle> value)
        {
            WriteList(writer, value, WriteObject);
        }

        public static List<ArenaRole> ReadList_ArenaRole(BinaryReader reader)
        {
            return ReadList<ArenaRole, List<ArenaRole>>(reader, ReadObject<ArenaRole>);
        }

        public static void WriteList_ArenaRole(BinaryWriter writer, List<ArenaRole> value)
        {
            WriteList(writer, value, WriteObject);
        }

        public static List<ArenaTeamMemberInfo> ReadList_ArenaTeamMemberInfo(BinaryReader reader)
        {
            return ReadList<ArenaTeamMemberInfo, List<ArenaTeamMemberInfo>>(reader, ReadObject<ArenaTeamMemberInfo>);
        }

        public static void WriteList_ArenaTeamMemberInfo(BinaryWriter writer, List<ArenaTeamMemberInfo> value)
        {
            WriteList(writer, value, WriteObject);
        }

        public static List<AttackResultList> ReadList_AttackResultList(BinaryReader reader)
        {
            // Each AttackResultList element is whatever its own Deserialize reads; a list of them
            // adds just the two-byte count in front.
            return ReadList<AttackResultList, List<AttackResultList>>(reader, ReadObject<AttackResultList>);
        }

        public static List<BadgeInfo> ReadList_BadgeInfo(BinaryReader reader)
        {
            return ReadList<BadgeInfo, List<BadgeInfo>>(reader, ReadObject<BadgeInfo>);
        }

        public static List<BagSlot> ReadList_BagSlot(BinaryReader reader)
        {
            return ReadList<BagSlot, List<BagSlot>>(reader, ReadObject<BagSlot>);
        }

        public static BattleProp_List ReadList_BattleProp(BinaryReader reader)
        {
            // BattleProp_List meets L's constraint, so it is a List<BattleProp> with a
            // parameterless constructor; callers get the typed list, not a plain List<BattleProp>.
            return ReadList<BattleProp, BattleProp_List>(reader, ReadObject<BattleProp>);
        }

        public static List<BeAttack> ReadList_BeAttack(BinaryReader reader)
        {
            return ReadList<BeAttack, List<BeAttack>>(reader, ReadObject<BeAttack>);
        }

        public static void WriteList_BeAttack(BinaryWriter writer, List<BeAttack> value)
        {
            WriteList(writer, value, WriteObject);
        }

        public static List<BiddingGuild> ReadList_BiddingGuild(BinaryReader reader)
        {
            return ReadList<BiddingGuild, List<BiddingGuild>>(reader, ReadObject<BiddingGuild>);
        }

        public static BlackOrNearbyinfo Read_BlackOrNearbyinfo(BinaryReader reader)
        {
            // Read_ and ReadList_ for the same type must not be swapped: the list form first
            // consumes a two-byte count that the single form does not have.
            return ReadObject<BlackOrNearbyinfo>(reader);
        }

        public static List<BlackOrNearbyinfo> ReadList_BlackOrNearbyinfo(BinaryReader reader)
        {
            return ReadList<BlackOrNearbyinfo, List<BlackOrNearbyinfo>>(reader, ReadObject<BlackOrNearbyinfo>);
        }

        public static List<BlockStatusChange> ReadList_BlockStatusChange(BinaryReader reader)
        {
            return ReadList<BlockStatusChange, List<BlockStatusChange>>(reader, ReadObject<BlockStatusChange>);
        }

        public static List<BossRankInfo> ReadList_BossRankInfo(BinaryReader reader)
        {
            return ReadList<BossRankInfo, List<BossRankInfo>>(reader, ReadObject<BossRankInfo>);
        }

        public static BuffBaseInfo_List ReadList_BuffBaseInfo(BinaryReader reader)
        {
            // Returns BuffBaseInfo_List, which derives from List<BuffBaseInfo>; for that reason
            // WriteList_BuffBaseInfo also accepts the list this returns.
            return ReadList<BuffBaseInfo, BuffBaseInfo_List>(reader, ReadObject<BuffBaseInfo>);
        }

        public static void WriteList_BuffBaseInfo(BinaryWriter writer, List<BuffBaseInfo> value)
        {
            // Takes the base List type, so either a plain list or a BuffBaseInfo_List can be
            // written.
            WriteList(writer, value, WriteObject);
        }

        public static List<CannonState> ReadList_CannonState(BinaryReader reader)
        {
            return ReadList<CannonState, List<CannonState>>(reader, ReadObject<CannonState>);
        }

        public static List<CatalogNode> ReadList_CatalogNode(BinaryReader reader)
        {
            return ReadList<CatalogNode, List<CatalogNode>>(reader, ReadObject<CatalogNode>);
        }

        public static List<ChargeOrUseRuleInfo> ReadList_ChargeOrUseRuleInfo(BinaryReader reader)
        {
            return ReadList<ChargeOrUseRuleInfo, List<ChargeOrUseRuleInfo>>(reader, ReadObject<ChargeOrUseRuleInfo>);
        }

        public static void WriteList_ChargeOrUseRuleInfo(BinaryWriter writer, List<ChargeOrUseRuleInfo> value)
        {
            WriteList(writer, value, WriteObject);
        }

        public static List<CoinData> ReadList_CoinData(BinaryReader reader)
        {
            return ReadList<CoinData, List<CoinData>>(reader, ReadObject<CoinData>);
        }

        public static List<CompanionMember> ReadList_CompanionMember(BinaryReader reader)
        {
            return ReadList<CompanionMember, List<CompanionMember>>(reader, ReadObject<CompanionMember>);
        }

        public static List<CopyMapDropItem> ReadList_CopyMapDropItem(BinaryReader reader)
        {
            return ReadList<CopyMapDropItem, List<CopyMapDropItem>>(reader, ReadObject<CopyMapDropItem>);
        }

        public static List<CopyMapStatHurt> ReadList_CopyMapStatHurt(BinaryReader reader)
        {
            return ReadList<CopyMapStatHurt, List<CopyMapStatHurt>>(reader, ReadObject<CopyMapStatHurt>);
        }

        public static List<CopyObj> ReadList_CopyObj(BinaryReader reader)
        {
            return ReadList<CopyObj, List<CopyObj>>(reader, ReadObject<CopyObj>);
        }

        public static List<CrosArenaBattleHighRank> ReadList_CrosArenaBattleHighRank(BinaryReader reader)
        {
            return ReadList<CrosArenaBattleHighRank, List<CrosArenaBattleHighRank>>(reader, ReadObject<CrosArenaBattleHighRank>);
        }

        public static void WriteList_CrosArenaBattleHighRank(BinaryWriter writer, List<CrosArenaBattleHighRank> value)
        {
            // Each element is written with WriteObject, so a null entry becomes a default
            // CrosArenaBattleHighRank and is still counted.
            WriteList(writer, value, WriteObject);
        }

        public static List<CrosArenaBattleRank> ReadList_CrosArenaBattleRank(BinaryReader reader)
        {
            return ReadList<CrosArenaBattleRank, List<CrosArenaBattleRank>>(reader, ReadObject<CrosArenaBattleRank>);
        }

        public static void WriteList_CrosArenaBattleRank(BinaryWriter writer, List<CrosArenaBattleRank> value)
        {
            WriteList(writer, value, WriteObject);
        }

        public static List<CrosBattleExploit> ReadList_CrosBattleExploit(BinaryReader reader)
        {
            return ReadList<CrosBattleExploit, List<CrosBattleExploit>>(reader, ReadObject<CrosBattleExploit>);
        }

        public static void WriteList_CrosBattleExploit(BinaryWriter writer, List<CrosBattleExploit> value)
        {
            WriteList(writer, value, WriteObject);
        }

        public static DailyActiveInfo Read_DailyActiveInfo(BinaryReader reader)
        {
            return ReadObject<DailyActiveInfo>(reader);
        }

        public static List<DailyActiveInfo> ReadList_DailyActiveInfo(BinaryReader reader)
        {
            return ReadList<DailyActiveInfo, List<DailyActiveInfo>>(reader, ReadObject<DailyActiveInfo>);
        }

        public static DarknessPlayerRank Read_DarknessPlayerRank(BinaryReader reader)
        {
            return ReadObject<DarknessPlayerRank>(reader);
        }

        public static void Write_DarknessPlayerRank(BinaryWriter writer, DarknessPlayerRank value)
        {
            // Writes one DarknessPlayerRank as its Serialize lays it out, with no prefix; null
            // goes out as a default instance, so Read_DarknessPlayerRank still finds its bytes.
            WriteObject(writer, value);
        }

        public static List<DarknessPlayerRank> ReadList_DarknessPlayerRank(BinaryReader reader)
        {
            return ReadList<DarknessPlayerRank, List<DarknessPlayerRank>>(reader, ReadObject<DarknessPlayerRank>);
        }

        public static void WriteList_DarknessPlayerRank(BinaryWriter writer, List<DarknessPlayerRank> value)
        {
            // A list of DarknessPlayerRank is the two-byte count followed by each element exactly
            // as Write_DarknessPlayerRank would write it alone.
            WriteList(writer, value, WriteObject);
        }

        public static DarknessState Read_DarknessState(BinaryReader reader)
        {
            return ReadObject<DarknessState>(reader);
        }

        public static List<EquipEnhancedProp> ReadList_EquipEnhancedProp(BinaryReader reader)
        {
            return ReadList<EquipEnhancedProp, List<EquipEnhancedProp>>(reader, ReadObject<EquipEnhancedProp>);
        }

        public static EquipItemInfo Read_EquipItemInfo(BinaryReader reader)
        {
            return ReadObject<EquipItemInfo>(reader);
        }

        public static void Write_EquipItemInfo(BinaryWriter writer, EquipItemInfo value)
        {
            // Same layout Read_EquipItemInfo consumes: the structure's own fields, no count and no
            // length.
            WriteObject(writer, value);
        }

        public static List<EquipItemInfo> ReadList_EquipItemInfo(BinaryReader reader)
        {
            // Each element is the same bytes Read_EquipItemInfo reads for a single value, so a
            // list of n is 2 bytes plus n of those.
            return ReadList<EquipItemInfo, List<EquipItemInfo>>(reader, ReadObject<EquipItemInfo>);
        }

        public static List<EquipPropInfo> ReadList_EquipPropInfo(BinaryReader reader)
        {
            return ReadList<EquipPropInfo, List<EquipPropInfo>>(reader, ReadObject<EquipPropInfo>);
        }

        public static void WriteList_EquipPropInfo(BinaryWriter writer, List<EquipPropInfo> value)
        {
            WriteList(writer, value, WriteObject);
        }

        public static List<EquipRefineLevel> ReadList_EquipRefineLevel(BinaryReader reader)
        {
            return ReadList<EquipRefineLevel, List<EquipRefineLevel>>(reader, ReadObject<EquipRefineLevel>);
        }

        public static List<EquipStarLevel> ReadList_EquipStarLevel(BinaryReader reader)
        {
            return ReadList<EquipStarLevel, List<EquipStarLevel>>(reader, ReadObject<EquipStarLevel>);
        }

        public static EquipUpStarInfo Read_EquipUpStarInfo(BinaryReader reader)
        {
            return ReadObject<EquipUpStarInfo>(reader);
        }

        public static List<EquipUpStarInfo> ReadList_EquipUpStarInfo(BinaryReader reader)
        {
            return ReadList<EquipUpStarInfo, List<EquipUpStarInfo>>(reader, ReadObject<EquipUpStarInfo>);
        }

        public static List<EscortPlunderMoney> ReadList_EscortPlunderMoney(BinaryReader reader)
        {
            return ReadList<EscortPlunderMoney, List<EscortPlunderMoney>>(reader, ReadObject<EscortPlunderMoney>);
        }

        public static List<EscortResultReward> ReadList_EscortResultReward(BinaryReader reader)
        {
            return ReadList<EscortResultReward, List<EscortResultReward>>(reader, ReadObject<EscortResultReward>);
        }

        public static List<EscortTeam> ReadList_EscortTeam(BinaryReader reader)
        {
            return ReadList<EscortTeam, List<EscortTeam>>(reader, ReadObject<EscortTeam>);
        }

        public static List<ExchangeResource> ReadList_ExchangeResource(BinaryReader reader)
        {
            return ReadList<ExchangeResource, List<ExchangeResource>>(reader, ReadObject<ExchangeResource>);
        }

        public static List<FashionInfo> ReadList_FashionInfo(BinaryReader reader)
        {
            return ReadList<FashionInfo, List<FashionInfo>>(reader, ReadObject<FashionInfo>);
        }

        public static List<FightingCapacityInfo> ReadList_FightingCapacityInfo(BinaryReader reader)
        {
            return ReadList<FightingCapacityInfo, List<FightingCapacityInfo>>(reader, ReadObject<FightingCapacityInfo>);
        }

        public static FriendInfo Read_FriendInfo(BinaryReader reader)
        {
            return ReadObject<FriendInfo>(reader);
        }

        public static List<FriendInfo> ReadList_FriendInfo(BinaryReader reader)
        {
            // An empty list on the wire is just 00 00 and reads back as a list with no elements.
            return ReadList<FriendInfo, List<FriendInfo>>(reader, ReadObject<FriendInfo>);
        }

        public static GainLuckyCoinInfo Read_GainLuckyCoinInfo(BinaryReader reader)
        {
            return ReadObject<GainLuckyCoinInfo>(reader);
        }

        public static List<GainLuckyCoinInfo> ReadList_GainLuckyCoinInfo(BinaryReader reader)
        {
            return ReadList<GainLuckyCoinInfo, List<GainLuckyCoinInfo>>(reader, ReadObject<GainLuckyCoinInfo>);
        }

        public static List<GameServerInfo> ReadList_GameServerInfo(BinaryReader reader)
        {
            return ReadList<GameServerInfo, List<GameServerInfo>>(reader, ReadObject<GameServerInfo>);
        }

        public static GemEmbedInfo Read_GemEmbedInfo(BinaryReader reader)
        {
            return ReadObject<GemEmbedInfo>(reader);
        }

        public static List<GemEmbedInfo> ReadList_GemEmbedInfo(BinaryReader reader)
        {
            return ReadList<GemEmbedInfo, List<GemEmbedInfo>>(reader, ReadObject<GemEmbedInfo>);
        }

        public static void WriteList_GemEmbedInfo(BinaryWriter writer, List<GemEmbedInfo> value)
        {
            // Null elements in the list go out as default GemEmbedInfo values, so the receiver
            // always gets as many elements as the count says.
            WriteList(writer, value, WriteObject);
        }

        public static List<GiftItemInfo> ReadList_GiftItemInfo(BinaryReader reader)
        {
            return ReadList<GiftItemInfo, List<GiftItemInfo>>(reader, ReadObject<GiftItemInfo>);
        }

        public static void WriteList_GiftItemInfo(BinaryWriter writer, List<GiftItemInfo> value)
        {
            WriteList(writer, value, WriteObject);
        }

        public static List<GodWeaponInfo> ReadList_GodWeaponInfo(BinaryReader reader)
        {
            return ReadList<GodWeaponInfo, List<GodWeaponInfo>>(reader, ReadObject<GodWeaponInfo>);
        }

        public static List<GuildBattle> ReadList_GuildBattle(BinaryReader reader)
        {
            return ReadList<GuildBattle, List<GuildBattle>>(reader, ReadObject<GuildBattle>);
        }

        public static GuildBattlePoint Read_GuildBattlePoint(BinaryReader reader)
        {
            return ReadObject<GuildBattlePoint>(reader);
        }

        public static List<GuildBuff> ReadList_GuildBuff(BinaryReader reader)
        {
            return ReadList<GuildBuff, List<GuildBuff>>(reader, ReadObject<GuildBuff>);
        }

        public static List<GuildBuffRole> ReadList_GuildBuffRole(BinaryReader reader)
        {
            return ReadList<GuildBuffRole, List<GuildBuffRole>>(reader, ReadObject<GuildBuffRole>);
        }

        public static List<GuildIDList> ReadList_GuildIDList(BinaryReader reader)
        {
            return ReadList<GuildIDList, List<GuildIDList>>(reader, ReadObject<GuildIDList>);
        }

        public static GuildInfo Read_GuildInfo(BinaryReader reader)
        {
            return ReadObject<GuildInfo>(reader);
        }

        public static List<GuildInfo> ReadList_GuildInfo(BinaryReader reader)
        {
            // GuildInfo elements are read one after another; if one element's Deserialize reads
            // the wrong number of bytes, every later element is misread.
            return ReadList<GuildInfo, List<GuildInfo>>(reader, ReadObject<GuildInfo>);
        }

        public static GuildMemberInfo Read_GuildMemberInfo(BinaryReader reader)
        {
            return ReadObject<GuildMemberInfo>(reader);
        }

        public static List<GuildMemberInfo> ReadList_GuildMemberInfo(BinaryReader reader)
        {
            return ReadList<GuildMemberInfo, List<GuildMemberInfo>>(reader, ReadObject<GuildMemberInfo>);
        }

        public static List<GuildPlayerBattle> ReadList_GuildPlayerBattle(BinaryReader reader)
        {
            return ReadList<GuildPlayerBattle, List<GuildPlayerBattle>>(reader, ReadObject<GuildPlayerBattle>);
        }

        public static List<GuildSkill> ReadList_GuildSkill(BinaryReader reader)
        {
            return ReadList<GuildSkill, List<GuildSkill>>(reader, ReadObject<GuildSkill>);
        }

        public static List<GuildTask> ReadList_GuildTask(BinaryReader reader)
        {
            return ReadList<GuildTask, List<GuildTask>>(reader, ReadObject<GuildTask>);
        }

        public static List<GuildWar> ReadList_GuildWar(BinaryReader reader)
        {
            return ReadList<GuildWar, List<GuildWar>>(reader, ReadObject<GuildWar>);
        }

        public static List<GuildWarInfo> ReadList_GuildWarInfo(BinaryReader reader)
        {
            return ReadList<GuildWarInfo, List<GuildWarInfo>>(reader, ReadObject<GuildWarInfo>);
        }

        public static List<GuildWarInfoIntegral> ReadList_GuildWarInfoIntegral(BinaryReader reader)
        {
            return ReadList<GuildWarInfoIntegral, List<GuildWarInfoIntegral>>(reader, ReadObject<GuildWarInfoIntegral>);
        }

        public static void WriteList_GuildWarInfoIntegral(BinaryWriter writer, List<GuildWarInfoIntegral> value)
        {
            // Writes at most 65535 GuildWarInfoIntegral elements, with a count equal to the number
            // actually written.
            WriteList(writer, value, WriteObject);
        }

        public static List<GuildWarRank> ReadList_GuildWarRank(BinaryReader reader)
        {
            return ReadList<GuildWarRank, List<GuildWarRank>>(reader, ReadObject<GuildWarRank>);
        }

        public static List<GuildWarReward_coin> ReadList_GuildWarReward_coin(BinaryReader reader)
        {
            return ReadList<GuildWarReward_coin, List<GuildWarReward_coin>>(reader, ReadObject<GuildWarReward_coin>);
        }

        public static List<GuildWarReward_item> ReadList_GuildWarReward_item(BinaryReader reader)
        {
            return ReadList<GuildWarReward_item, List<GuildWarReward_item>>(reader, ReadObject<GuildWarReward_item>);
        }

        public static ImpressionInfo Read_ImpressionInfo(BinaryReader reader)
        {
            return ReadObject<ImpressionInfo>(reader);
        }

        public static List<ImpressionInfo> ReadList_ImpressionInfo(BinaryReader reader)
        {
            return ReadList<ImpressionInfo, List<ImpressionInfo>>(reader, ReadObject<ImpressionInfo>);
        }

        public static void WriteList_ImpressionInfo(BinaryWriter writer, List<ImpressionInfo> value)
        {
            // The count is written before any element, so WriteObject must write each
            // ImpressionInfo completely for the reader to find the next one.
            WriteList(writer, value, WriteObject);
        }

        public static List<KillRank> ReadList_KillRank(BinaryReader reader)
        {
            return ReadList<KillRank, List<KillRank>>(reader, ReadObject<KillRank>);
        }

        public static List<KingRole> ReadList_KingRole(BinaryReader reader)
        {
            return ReadList<KingRole, List<KingRole>>(reader, ReadObject<KingRole>);
        }

        public static List<LadderLS> ReadList_LadderLS(BinaryReader reader)
        {
            return ReadList<LadderLS, List<LadderLS>>(reader, ReadObject<LadderLS>);
        }

        public static List<LadderMatchInfo> ReadList_LadderMatchInfo(BinaryReader reader)
        {
            return ReadList<LadderMatchInfo, List<LadderMatchInfo>>(reader, ReadObject<LadderMatchInfo>);
        }

        public static List<LadderTargetInfo> ReadList_LadderTargetInfo(BinaryReader reader)
        {
            return ReadList<LadderTargetInfo, List<LadderTargetInfo>>(reader, ReadObject<LadderTargetInfo>);
        }

        public static List<LookGemInfo> ReadList_LookGemInfo(BinaryReader reader)
        {
            return ReadList<LookGemInfo, List<LookGemInfo>>(reader, ReadObject<LookGemInfo>);
        }

        public static List<LookGodWeaponInfo> ReadList_LookGodWeaponInfo(BinaryReader reader)
        {
            return ReadList<LookGodWeaponInfo, List<LookGodWeaponInfo>>(reader, ReadObject<LookGodWeaponInfo>);
        }

        public static List<LookInfoItem> ReadList_LookInfoItem(BinaryReader reader)
        {
            return ReadList<LookInfoItem, List<LookInfoItem>>(reader, ReadObject<LookInfoItem>);
        }

        public static List<LookInfoItemAtMall> ReadList_LookInfoItemAtMall(BinaryReader reader)
        {
            return ReadList<LookInfoItemAtMall, List<LookInfoItemAtMall>>(reader, ReadObject<LookInfoItemAtMall>);
        }

        public static List<LookInfoMonster> ReadList_LookInfoMonster(BinaryReader reader)
        {
            return ReadList<LookInfoMonster, List<LookInfoMonster>>(reader, ReadObject<LookInfoMonster>);
        }

        public static List<LookInfoNpc> ReadList_LookInfoNpc(BinaryReader reader)
        {
            return ReadList<LookInfoNpc, List<LookInfoNpc>>(reader, ReadObject<LookInfoNpc>);
        }

        public static List<LookInfoPet> ReadList_LookInfoPet(BinaryReader reader)
        {
            return ReadList<LookInfoPet, List<LookInfoPet>>(reader, ReadObject<LookInfoPet>);
        }

        public static List<LookPetEquipInfo> ReadList_LookPetEquipInfo(BinaryReader reader)
        {
            return ReadList<LookPetEquipInfo, List<LookPetEquipInfo>>(reader, ReadObject<LookPetEquipInfo>);
        }

        public static void WriteList_LookPetEquipInfo(BinaryWriter writer, List<LookPetEquipInfo> value)
        {
            // Uses the generic WriteObject with its type inferred as LookPetEquipInfo, the same
            // element type ReadList_LookPetEquipInfo builds.
            WriteList(writer, value, WriteObject);
        }

        public static LookPetInfo Read_LookPetInfo(BinaryReader reader)
        {
            return ReadObject<LookPetInfo>(reader);
        }

        public static List<LookPetSkill> ReadList_LookPetSkill(BinaryReader reader)
        {
            return ReadList<LookPetSkill, List<LookPetSkill>>(reader, ReadObject<LookPetSkill>);
        }

        public static void WriteList_LookPetSkill(BinaryWriter writer, List<LookPetSkill> value)
        {
            WriteList(writer, value, WriteObject);
        }

        public static List<LookWakeInfo> ReadList_LookWakeInfo(BinaryReader reader)
        {
            return ReadList<LookWakeInfo, List<LookWakeInfo>>(reader, ReadObject<LookWakeInfo>);
        }

        public static List<lotteryForToweItem> ReadList_lotteryForToweItem(BinaryReader reader)
        {
            return ReadList<lotteryForToweItem, List<lotteryForToweItem>>(reader, ReadObject<lotteryForToweItem>);
        }

        public static List<lotteryForTowerNotice> ReadList_lotteryForTowerNotice(BinaryReader reader)
        {
            return ReadList<lotteryForTowerNotice, List<lotteryForTowerNotice>>(reader, ReadObject<lotteryForTowerNotice>);
        }

        public static List<LotteryItem> ReadList_LotteryItem(BinaryReader reader)
        {
            return ReadList<LotteryItem, List<LotteryItem>>(reader, ReadObject<LotteryItem>);
        }

        public static void WriteList_LotteryItem(BinaryWriter writer, List<LotteryItem> value)
        {
            // A null list sends only the two-byte zero count.
            WriteList(writer, value, WriteObject);
        }

        public static List<LotteryNote> ReadList_LotteryNote(BinaryReader reader)
        {
            return ReadList<LotteryNote, List<LotteryNote>>(reader, ReadObject<LotteryNote>);
        }

        public static void WriteList_LotteryNote(BinaryWriter writer, List<LotteryNote> value)
        {
            WriteList(writer, value, WriteObject);
        }

        public static List<MailCoin> ReadList_MailCoin(BinaryReader reader)
        {
            return ReadList<MailCoin, List<MailCoin>>(reader, ReadObject<MailCoin>);
        }

        public static void WriteList_MailCoin(BinaryWriter writer, List<MailCoin> value)
        {
            WriteList(writer, value, WriteObject);
        }

        public static MailDetail Read_MailDetail(BinaryReader reader)
        {
            return ReadObject<MailDetail>(reader);
        }

        public static List<MailInfo> ReadList_MailInfo(BinaryReader reader)
        {
            return ReadList<MailInfo, List<MailInfo>>(reader, ReadObject<MailInfo>);
        }

        public static List<MailItem> ReadList_MailItem(BinaryReader reader)
        {
            return ReadList<MailItem, List<MailItem>>(reader, ReadObject<MailItem>);
        }

        public static void WriteList_MailItem(BinaryWriter writer, List<MailItem> value)
        {
            // Each MailItem is serialized in list order, the order ReadList_MailItem rebuilds it
            // in.
            WriteList(writer, value, WriteObject);
        }

        public static List<MallInfo> ReadList_MallInfo(BinaryReader reader)
        {
            return ReadList<MallInfo, List<MallInfo>>(reader, ReadObject<MallInfo>);
        }

        public static List<MissionObjectInfo> ReadList_MissionObjectInfo(BinaryReader reader)
        {
            return ReadList<MissionObjectInfo, List<MissionObjectInfo>>(reader, ReadObject<MissionObjectInfo>);
        }

        public static List<MoneyChanges> ReadList_MoneyChanges(BinaryReader reader)
        {
            return ReadList<MoneyChanges, List<MoneyChanges>>(reader, ReadObject<MoneyChanges>);
        }

        public static MoneyInit Read_MoneyInit(BinaryReader reader)
        {
            return ReadObject<MoneyInit>(reader);
        }

        public static List<MoneyInit> ReadList_MoneyInit(BinaryReader reader)
        {
            return ReadList<MoneyInit, List<MoneyInit>>(reader, ReadObject<MoneyInit>);
        }

        public static void WriteList_MoneyInit(BinaryWriter writer, List<MoneyInit> value)
        {
            // The count and elements here are the same bytes ReadList_MoneyInit reads;
            // Read_MoneyInit reads one element without the count.
            WriteList(writer, value, WriteObject);
        }

        public static MountInfo Read_MountInfo(BinaryReader reader)
        {
            return ReadObject<MountInfo>(reader);
        }

        public static List<MysteriousShopItem> ReadList_MysteriousShopItem(BinaryReader reader)
        {
            return ReadList<MysteriousShopItem, List<MysteriousShopItem>>(reader, ReadObject<MysteriousShopItem>);
        }

        public static List<NearTeamInfo> ReadList_NearTeamInfo(BinaryReader reader)
        {
            return ReadList<NearTeamInfo, List<NearTeamInfo>>(reader, ReadObject<NearTeamInfo>);
        }

        public static NormalItemInfo Read_NormalItemInfo(BinaryReader reader)
        {
            return ReadObject<NormalItemInfo>(reader);
        }

        public static void Write_NormalItemInfo(BinaryWriter writer, NormalItemInfo value)
        {
            // A null NormalItemInfo goes out as a freshly constructed one, so the field still has
            // its full width.
            WriteObject(writer, value);
        }

        public static List<NormalItemInfo> ReadList_NormalItemInfo(BinaryReader reader)
        {
            return ReadList<NormalItemInfo, List<NormalItemInfo>>(reader, ReadObject<NormalItemInfo>);
        }

        public static List<NoticeInfo> ReadList_NoticeInfo(BinaryReader reader)
        {
            return ReadList<NoticeInfo, List<NoticeInfo>>(reader, ReadObject<NoticeInfo>);
        }

        public static List<NpcTitle> ReadList_NpcTitle(BinaryReader reader)
        {
            return ReadList<NpcTitle, List<NpcTitle>>(reader, ReadObject<NpcTitle>);
        }

        public static OpenSlot Read_OpenSlot(BinaryReader reader)
        {
            return ReadObject<OpenSlot>(reader);
        }

        public static OpenSlot_List ReadList_OpenSlot(BinaryReader reader)
        {
            // Returns the typed OpenSlot_List, which L's constraint makes a List<OpenSlot> with a
            // parameterless constructor.
            return ReadList<OpenSlot, OpenSlot_List>(reader, ReadObject<OpenSlot>);
        }

        public static List<OperateActExchangeRequire> ReadList_OperateActExchangeRequire(BinaryReader reader)
        {
            return ReadList<OperateActExchangeRequire, List<OperateActExchangeRequire>>(reader, ReadObject<OperateActExchangeRequire>);
        }

        public static List<PayItemOfExchange> ReadList_PayItemOfExchange(BinaryReader reader)
        {
            return ReadList<PayItemOfExchange, List<PayItemOfExchange>>(reader, ReadObject<PayItemOfExchange>);
        }

        public static void WriteList_PayItemOfExchange(BinaryWriter writer, List<PayItemOfExchange> value)
        {
            // Null entries are written as default PayItemOfExchange structures rather than
            // skipped, so the count stays accurate.
            WriteList(writer, value, WriteObject);
        }

        public static List<PebbleState> ReadList_PebbleState(BinaryReader reader)
        {
            return ReadList<PebbleState, List<PebbleState>>(reader, ReadObject<PebbleState>);
        }

        public static PetBaseInfo Read_PetBaseInfo(BinaryReader reader)
        {
            return ReadObject<PetBaseInfo>(reader);
        }

        public static List<PetBaseInfo> ReadList_PetBaseInfo(BinaryReader reader)
        {
            return ReadList<PetBaseInfo, List<PetBaseInfo>>(reader, ReadObject<PetBaseInfo>);
        }

        public static PetEquipInfo Read_PetEquipInfo(BinaryReader reader)
        {
            return ReadObject<PetEquipInfo>(reader);
        }

        public static List<PetEquipInfo> ReadList_PetEquipInfo(BinaryReader reader)
        {
            return ReadList<PetEquipInfo, List<PetEquipInfo>>(reader, ReadObject<PetEquipInfo>);
        }

        public static List<PetSkillBaseInfo> ReadList_PetSkillBaseInfo(BinaryReader reader)
        {
            return ReadList<PetSkillBaseInfo, List<PetSkillBaseInfo>>(reader, ReadObject<PetSkillBaseInfo>);
        }

        public static void WriteList_PetSkillBaseInfo(BinaryWriter writer, List<PetSkillBaseInfo> value)
        {
            // Writes up to 65535 PetSkillBaseInfo elements, each as its own Serialize lays it out.
            WriteList(writer, value, WriteObject);
        }

        public static List<PetSkillCastResult> ReadList_PetSkillCastResult(BinaryReader reader)
        {
            return ReadList<PetSkillCastResult, List<PetSkillCastResult>>(reader, ReadObject<PetSkillCastResult>);
        }

        public static List<PlayerDailyCount> ReadList_PlayerDailyCount(BinaryReader reader)
        {
            return ReadList<PlayerDailyCount, List<PlayerDailyCount>>(reader, ReadObject<PlayerDailyCount>);
        }

        public static List<PlayerEquip> ReadList_PlayerEquip(BinaryReader reader)
        {
            return ReadList<PlayerEquip, List<PlayerEquip>>(reader, ReadObject<PlayerEquip>);
        }

        public static List<PlayerEquipLevel> ReadList_PlayerEquipLevel(BinaryReader reader)
        {
            return ReadList<PlayerEquipLevel, List<PlayerEquipLevel>>(reader, ReadObject<PlayerEquipLevel>);
        }

        public static PlayerPersonalityInfo Read_PlayerPersonalityInfo(BinaryReader reader)
        {
            return ReadObject<PlayerPersonalityInfo>(reader);
        }

        public static PosInfo Read_PosInfo(BinaryReader reader)
        {
            return ReadObject<PosInfo>(reader);
        }

        public static PosInfo_List ReadList_PosInfo(BinaryReader reader)
        {
            // Returns PosInfo_List; since it derives from List<PosInfo>, WriteList_PosInfo can
            // write it back.
            return ReadList<PosInfo, PosInfo_List>(reader, ReadObject<PosInfo>);
        }

        public static void WriteList_PosInfo(BinaryWriter writer, List<PosInfo> value)
        {
            // Accepts any List<PosInfo>, including the PosInfo_List that ReadList_PosInfo returns.
            WriteList(writer, value, WriteObject);
        }

        public static PropFloat_List ReadList_PropFloat(BinaryReader reader)
        {
            // PropFloat_List, PropInt_List and PropInt64_List are each built by ReadList through
            // their parameterless constructors and filled one element at a time.
            return ReadList<PropFloat, PropFloat_List>(reader, ReadObject<PropFloat>);
        }

        public static PropInt_List ReadList_PropInt(BinaryReader reader)
        {
            return ReadList<PropInt, PropInt_List>(reader, ReadObject<PropInt>);
        }

        public static PropInt64_List ReadList_PropInt64(BinaryReader reader)
        {
            return ReadList<PropInt64, PropInt64_List>(reader, ReadObject<PropInt64>);
        }

        public static List<PropString> ReadList_PropString(BinaryReader reader)
        {
            return ReadList<PropString, List<PropString>>(reader, ReadObject<PropString>);
        }

        public static List<pushItem> ReadList_pushItem(BinaryReader reader)
        {
            return ReadList<pushItem, List<pushItem>>(reader, ReadObject<pushItem>);
        }

        public static List<PveItem> ReadList_PveItem(BinaryReader reader)
        {
            return ReadList<PveItem, List<PveItem>>(reader, ReadObject<PveItem>);
        }

        public static void WriteList_PveItem(BinaryWriter writer, List<PveItem> value)
        {
            // An empty or null list of PveItem is the two bytes 00 00.
            WriteList(writer, value, WriteObject);
        }

        public static List<PveSweep> ReadList_PveSweep(BinaryReader reader)
        {
            return ReadList<PveSweep, List<PveSweep>>(reader, ReadObject<PveSweep>);
        }

        public static PvpBattleReportInfo Read_PvpBattleReportInfo(BinaryReader reader)
        {
            return ReadObject<PvpBattleReportInfo>(reader);
        }

        public static List<PvpBattleReportInfo> ReadList_PvpBattleReportInfo(BinaryReader reader)
        {
            return ReadList<PvpBattleReportInfo, List<PvpBattleReportInfo>>(reader, ReadObject<PvpBattleReportInfo>);
        }

        public static PvPCityInfo Read_PvPCityInfo(BinaryReader reader)
        {
            return ReadObject<PvPCityInfo>(reader);
        }

        public static List<PvPCityInfo> ReadList_PvPCityInfo(BinaryReader reader)
        {
            return ReadList<PvPCityInfo, List<PvPCityInfo>>(reader, ReadObject<PvPCityInfo>);
        }

        public static List<QueryTradeList> ReadList_QueryTradeList(BinaryReader reader)
        {
            return ReadList<QueryTradeList, List<QueryTradeList>>(reader, ReadObject<QueryTradeList>);
        }

        public static List<Question> ReadList_Question(BinaryReader reader)
        {
            return ReadList<Question, List<Question>>(reader, ReadObject<Question>);
        }

        public static List<RankInfo> ReadList_RankInfo(BinaryReader reader)
        {
            return ReadList<RankInfo, List<RankInfo>>(reader, ReadObject<RankInfo>);
        }

        public static List<RechargeDoubleConf> ReadList_RechargeDoubleConf(BinaryReader reader)
        {
            return ReadList<RechargeDoubleConf, List<RechargeDoubleConf>>(reader, ReadObject<RechargeDoubleConf>);
        }

        public static List<RecycleEquip> ReadList_RecycleEquip(BinaryReader reader)
        {
            return ReadList<RecycleEquip, List<RecycleEquip>>(reader, ReadObject<RecycleEquip>);
        }

        public static List<RecycleItem> ReadList_RecycleItem(BinaryReader reader)
        {
            return ReadList<RecycleItem, List<RecycleItem>>(reader, ReadObject<RecycleItem>);
        }

        public static List<RefindResInfo> ReadList_RefindResInfo(BinaryReader reader)
        {
            return ReadList<RefindResInfo, List<RefindResInfo>>(reader, ReadObject<RefindResInfo>);
        }

        public static void WriteList_RefindResInfo(BinaryWriter writer, List<RefindResInfo> value)
        {
            // Elements go out in index order, so the receiver sees RefindResInfo values in the
            // same order.
            WriteList(writer, value, WriteObject);
        }

        public static List<refineLevel> ReadList_refineLevel(BinaryReader reader)
        {
            return ReadList<refineLevel, List<refineLevel>>(reader, ReadObject<refineLevel>);
        }

        public static void WriteList_refineLevel(BinaryWriter writer, List<refineLevel> value)
        {
            // Each refineLevel element is written whole before the next; the list ends after count
            // elements with no end marker.
            WriteList(writer, value, WriteObject);
        }

        public static retMailOpt Read_retMailOpt(BinaryReader reader)
        {
            return ReadObject<retMailOpt>(reader);
        }

        public static List<RewardUpdateResource> ReadList_RewardUpdateResource(BinaryReader reader)
        {
            return ReadList<RewardUpdateResource, List<RewardUpdateResource>>(reader, ReadObject<RewardUpdateResource>);
        }

        public static List<RobitAnswer> ReadList_RobitAnswer(BinaryReader reader)
        {
            return ReadList<RobitAnswer, List<RobitAnswer>>(reader, ReadObject<RobitAnswer>);
        }

        public static RoleBaseInfo Read_RoleBaseInfo(BinaryReader reader)
        {
            return ReadObject<RoleBaseInfo>(reader);
        }

        public static SelfBattleInfo Read_SelfBattleInfo(BinaryReader reader)
        {
            return ReadObject<SelfBattleInfo>(reader);
        }

        public static List<SevenDayMissionData> ReadList_SevenDayMissionData(BinaryReader reader)
        {
            return ReadList<SevenDayMissionData, List<SevenDayMissionData>>(reader, ReadObject<SevenDayMissionData>);
        }

        public static void WriteList_SevenDayMissionData(BinaryWriter writer, List<SevenDayMissionData> value)
        {
            // The count is capped at 65535; SevenDayMissionData elements past that are not
            // written.
            WriteList(writer, value, WriteObject);
        }

        public static List<SignInInfo> ReadList_SignInInfo(BinaryReader reader)
        {
            return ReadList<SignInInfo, List<SignInInfo>>(reader, ReadObject<SignInInfo>);
        }

        public static List<SignItem> ReadList_SignItem(BinaryReader reader)
        {
            return ReadList<SignItem, List<SignItem>>(reader, ReadObject<SignItem>);
        }

        public static void WriteList_SignItem(BinaryWriter writer, List<SignItem> value)
        {
            // A null SignItem element goes out as a default one and is counted.
            WriteList(writer, value, WriteObject);
        }

        public static SkillInfo Read_SkillInfo(BinaryReader reader)
        {
            return ReadObject<SkillInfo>(reader);
        }

        public static List<SkillInfo> ReadList_SkillInfo(BinaryReader reader)
        {
            return ReadList<SkillInfo, List<SkillInfo>>(reader, ReadObject<SkillInfo>);
        }

        public static SkillSlotInfo Read_SkillSlotInfo(BinaryReader reader)
        {
            return ReadObject<SkillSlotInfo>(reader);
        }

        public static void Write_SkillSlotInfo(BinaryWriter writer, SkillSlotInfo value)
        {
            // Writes exactly the bytes Read_SkillSlotInfo reads, with no prefix; a null value
            // writes a default SkillSlotInfo.
            WriteObject(writer, value);
        }

        public static List<SkillSlotInfo> ReadList_SkillSlotInfo(BinaryReader reader)
        {
            return ReadList<SkillSlotInfo, List<SkillSlotInfo>>(reader, ReadObject<SkillSlotInfo>);
        }

        public static List<SubmittedTaskInfo> ReadList_SubmittedTaskInfo(BinaryReader reader)
        {
            return ReadList<SubmittedTaskInfo, List<SubmittedTaskInfo>>(reader, ReadObject<SubmittedTaskInfo>);
        }

        public static List<SwitchVariantInfo> ReadList_SwitchVariantInfo(BinaryReader reader)
        {
            return ReadList<SwitchVariantInfo, List<SwitchVariantInfo>>(reader, ReadObject<SwitchVariantInfo>);
        }

        public static void WriteList_SwitchVariantInfo(BinaryWriter writer, List<SwitchVariantInfo> value)
        {
            WriteList(writer, value, WriteObject);
        }

        public static TalentInfo Read_TalentInfo(BinaryReader reader)
        {
            return ReadObject<TalentInfo>(reader);
        }

        public static List<TalentInfo> ReadList_TalentInfo(BinaryReader reader)
        {
            return ReadList<TalentInfo, List<TalentInfo>>(reader, ReadObject<TalentInfo>);
        }

        public static List<TaskUseItem> ReadList_TaskUseItem(BinaryReader reader)
        {
            return ReadList<TaskUseItem, List<TaskUseItem>>(reader, ReadObject<TaskUseItem>);
        }

        public static TeamMemberInfo Read_TeamMemberInfo(BinaryReader reader)
        {
            return ReadObject<TeamMemberInfo>(reader);
        }

        public static List<TeamMemberInfo> ReadList_TeamMemberInfo(BinaryReader reader)
        {
            return ReadList<TeamMemberInfo, List<TeamMemberInfo>>(reader, ReadObject<TeamMemberInfo>);
        }

        public static List<TeamMemberLocation> ReadList_TeamMemberLocation(BinaryReader reader)
        {
            return ReadList<TeamMemberLocation, List<TeamMemberLocation>>(reader, ReadObject<TeamMemberLocation>);
        }

        public static TempInfo Read_TempInfo(BinaryReader reader)
        {
            return ReadObject<TempInfo>(reader);
        }

        public static List<TempInfo> ReadList_TempInfo(BinaryReader reader)
        {
            return ReadList<TempInfo, List<TempInfo>>(reader, ReadObject<TempInfo>);
        }

        public static TitleData Read_TitleData(BinaryReader reader)
        {
            return ReadObject<TitleData>(reader);
        }

        public static void Write_TitleData(BinaryWriter writer, TitleData value)
        {
            // A single TitleData has no count or length in front, so reader and writer must agree
            // on where it sits within the message.
            WriteObject(writer, value);
        }

        public static List<TitleInfo> ReadList_TitleInfo(BinaryReader reader)
        {
            return ReadList<TitleInfo, List<TitleInfo>>(reader, ReadObject<TitleInfo>);
        }

        public static List<TrunBattleResult> ReadList_TrunBattleResult(BinaryReader reader)
        {
            return ReadList<TrunBattleResult, List<TrunBattleResult>>(reader, ReadObject<TrunBattleResult>);
        }

        public static List<TurnBattleInit> ReadList_TurnBattleInit(BinaryReader reader)
        {
            return ReadList<TurnBattleInit, List<TurnBattleInit>>(reader, ReadObject<TurnBattleInit>);
        }

        public static List<UpdateReward> ReadList_UpdateReward(BinaryReader reader)
        {
            return ReadList<UpdateReward, List<UpdateReward>>(reader, ReadObject<UpdateReward>);
        }

        public static void WriteList_UpdateReward(BinaryWriter writer, List<UpdateReward> value)
        {
            // Null elements become default UpdateReward values, so the number of elements read
            // always equals the count sent.
            WriteList(writer, value, WriteObject);
        }

        public static List<UseItemCD> ReadList_UseItemCD(BinaryReader reader)
        {
            return ReadList<UseItemCD, List<UseItemCD>>(reader, ReadObject<UseItemCD>);
        }

        public static List<UseItemGainGoodsTips> ReadList_UseItemGainGoodsTips(BinaryReader reader)
        {
            return ReadList<UseItemGainGoodsTips, List<UseItemGainGoodsTips>>(reader, ReadObject<UseItemGainGoodsTips>);
        }

        public static List<UserPlayerData> ReadList_UserPlayerData(BinaryReader reader)
        {
            return ReadList<UserPlayerData, List<UserPlayerData>>(reader, ReadObject<UserPlayerData>);
        }

        public static List<VariantInfo> ReadList_VariantInfo(BinaryReader reader)
        {
            return ReadList<VariantInfo, List<VariantInfo>>(reader, ReadObject<VariantInfo>);
        }

        public static void WriteList_VariantInfo(BinaryWriter writer, List<VariantInfo> value)
        {
            // Written in list order with a two-byte count first; ReadList_VariantInfo rebuilds the
            // same order.
            WriteList(writer, value, WriteObject);
        }

        public static visibleEquip Read_visibleEquip(BinaryReader reader)
        {
            return ReadObject<visibleEquip>(reader);
        }

        public static List<visibleEquip> ReadList_visibleEquip(BinaryReader reader)
        {
            return ReadList<visibleEquip, List<visibleEquip>>(reader, ReadObject<visibleEquip>);
        }

        public static void WriteList_visibleEquip(BinaryWriter writer, List<visibleEquip> value)
        {
            // Each visibleEquip goes out through WriteObject, so a null element still takes a full
            // default structure.
            WriteList(writer, value, WriteObject);
        }

        public static List<WakeInfo> ReadList_WakeInfo(BinaryReader reader)
        {
            return ReadList<WakeInfo, List<WakeInfo>>(reader, ReadObject<WakeInfo>);
        }

        public static WildBossInfo Read_WildBossInfo(BinaryReader reader)
        {
            // One WildBossInfo read at the current position, consuming only what its Deserialize
            // reads.
            return ReadObject<WildBossInfo>(reader);
        }

        public static List<WildBossInfo> ReadList_WildBossInfo(BinaryReader reader)
        {
            // A count, then that many WildBossInfo structures; the stream is left just after the
            // last one.
            return ReadList<WildBossInfo, List<WildBossInfo>>(reader, ReadObject<WildBossInfo>);
        }
    }
}
