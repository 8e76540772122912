/*
 * Converts between Lua tables and a binary wire format, and exposes the conversion to Lua as the
 * LuaNetProto library. Each message layout is a Lua definition table whose "fields" string lists
 * the field names and ends with a type-code string holding one character per field. A digit in
 * that type string names a nested definition stored at that integer key of the same definition
 * table. _ReadTable, _CreateTable and _WriteTable walk a layout and call the per-value helpers,
 * which either recurse into a nested definition or read, default or write one primitive through
 * curReader or curWriter. Lua must call BeginRead before Deserialize and BeginWrite before
 * Serialize, while SendRawMessage prepares its own writer, prepends a size and id header and
 * passes the bytes to Networker.
 */
using System;
using System.IO;
using UniLua;
using UniLuax;
using Database;
using Common;
using Network.Messages;
using Network;

namespace Network
{
    public static class LuaNetProto
    {
        private const string LIB_NAME = "LuaNetProto";
        //这里的数组或者容器是线程不安全的，
        //但是协议编解码是单线程的，不需要考虑并发的问题
        static byte[] _buffer = null;

        /// <summary>
        /// Wraps the fixed _buffer created in Initialize, so the stream cannot grow; a write past
        /// the end of the buffer throws instead of reallocating.
        /// </summary>
        static MemoryStream _stream = null;

        /// <summary>
        /// _reader and _writer share _stream and therefore one position, and _BeginRead_ and
        /// _BeginWrite_ each reset that position to 0, so a read and a write cannot be interleaved
        /// on this buffer.
        /// </summary>
        static BinaryReader _reader = null;

        /// <summary>
        /// Used by SendRawMessage and by Lua's BeginWrite; both rewind it first, so every message
        /// overwrites the buffer from its first byte.
        /// </summary>
        static BinaryWriter _writer = null;

        //当前序列化的字节流读取缓存
        public static BinaryReader curReader = null;

        //当前序列化的字节流输出缓存
        public static BinaryWriter curWriter = null;

        /// <summary>
        /// BeginRead and EndRead both set this to 0; no other method in this class changes it.
        /// </summary>
        public static int curMsgId = 0;


        //lua 绑定的api
        internal static CSharpFunctionDelegate OpenLib = OpenLib_;

        /// <summary>
        /// Each Lua-callable function is held in a static delegate field, so OpenLib_ registers
        /// these same delegate instances every time it runs.
        /// </summary>
        internal static CSharpFunctionDelegate Create = Create_;

        internal static CSharpFunctionDelegate Deserialize = Deserialize_;

        internal static CSharpFunctionDelegate Serialize = Serialize_;

        internal static CSharpFunctionDelegate _SendRawMessage = _SendRawMessage_;

        internal static CSharpFunctionDelegate _BeginRead = _BeginRead_;

        internal static CSharpFunctionDelegate _EndRead = _EndRead_;

        internal static CSharpFunctionDelegate _BeginWrite = _BeginWrite_;

        internal static CSharpFunctionDelegate _EndWrite = _EndWrite_;

        internal static CSharpFunctionDelegate _GetNetProtoVersionCS = _GetNetProtoVersionCS_;

        //读取类型
        private static void _ReadBase(ILuaState L, char t)
        {
            // Reads one primitive of type code t from curReader and pushes it. Any exception
            // thrown by the reader is caught here, and in that case nothing is pushed for this
            // value.
            try {
                switch (t)
                {
                    case 'b'://有符号字节
                        L.PushInteger(curReader.ReadSByte());
                        break;
                    // The codes 'c', 'e', 'g' and 'h' consume no bytes and push nothing, unlike an
                    // unknown code, which pushes nil.
                    case 'c':
                        break;
                    case 'd'://浮点 8字节
                        L.PushNumber(curReader.ReadDouble());
                        break;
                    case 'e':
                        break;
                    case 'f'://浮点
                        L.PushNumber(curReader.ReadSingle());
                        break;
                    case 'g':
                        break;
                    case 'h':
                        break;
                    case 'i'://整数
                        L.PushInteger(curReader.ReadInt32());
                        break;
                    case 't'://布尔
                        L.PushBoolean(curReader.ReadBoolean());
                        break;
                    case 's'://短整数 2字节
                        L.PushInteger(curReader.ReadInt16());
                        break;
                    case 'I'://无符号整数 4字节
                        // The value is pushed as a Lua number rather than through PushInteger, so
                        // values up to 4294967295 keep their unsigned magnitude.
                        L.PushNumber(curReader.ReadUInt32());
                        break;
                    case 'L'://无符号长整数 8字节足以表示所有网络游戏ID
                        // 64-bit values reach Lua as decimal strings because a Lua number, being a
                        // double, cannot hold every 64-bit integer exactly; 18446744073709551615
                        // arrives as that exact text.
                        L.PushString(curReader.ReadUInt64().ToString());
                        break;
                    case 'B'://无符号字节
                        L.PushInteger(curReader.ReadByte());
                        break;
                    case 'S'://无符号短整数
                        L.PushInteger(curReader.ReadUInt16());
                        break;
                    case 'l'://长整数 8字节
                        L.PushString(curReader.ReadInt64().ToString());
                        break;
                    case 'z'://64长度解密字符
                        {
                            byte[] str = MessageSerializer.Read_RawString(curReader, false);
                            L.PushString(Dataset.DecodeFromUtf8Bytes(str));
                        }
                        break;
                    // An unknown code pushes nil, so the caller's SetField still has a value to
                    // pop.
                    default:
                        L.PushNil();
                        break;
                }
            }
            catch (Exception) {
            }
        }

        //写入基本数据
        private static void _WriteBase(ILuaState L, char t)
        {
            // Writes the Lua value at index -1 as type code t and does not pop it; the caller
            // pops. The casts truncate: 300 written with 'b' or 'B' becomes 44.
            switch (t)
            {
                case 'b'://有符号字节
                    curWriter.Write((sbyte)L.ToInteger(-1));
                    break;
                case 'c':
                    break;
                case 'd'://浮点 8字节
                    curWriter.Write((double)L.ToNumber(-1));
                    break;
                case 'e':
                    break;
                case 'f'://浮点
                    curWriter.Write((float)L.ToNumber(-1));
                    break;
                case 'g':
                    break;
                case 'h':
                    break;
                case 'i'://整数
                    curWriter.Write((int)L.ToInteger(-1));
                    break;
                case 't'://布尔
                    curWriter.Write(L.ToBoolean(-1));
                    break;
                case 's'://短整数 2字节
                    curWriter.Write((short)L.ToInteger(-1));
                    break;
                case 'I'://无符号整数 4字节
                    // 'I' reads the value through ToNumber, so a value above the Int32 range is
                    // kept until the uint cast.
                    curWriter.Write((uint)L.ToNumber(-1));
                    break;
                case 'L'://无符号长整数 8字节足以表示所有网络游戏ID
                    UInt64 uu64Val = 0;
                    // The 64-bit codes expect the decimal string produced on read. When TryParse
                    // fails, for example on nil or "abc", the out value is 0, so 0 is written.
                    UInt64.TryParse(L.ToString(-1), out uu64Val);
                    curWriter.Write(uu64Val);
                    break;
                case 'B'://无符号字节
                    curWriter.Write((byte)L.ToInteger(-1));
                    break;
                case 'S'://无符号短整数
                    curWriter.Write((ushort)L.ToInteger(-1));
                    break;
                case 'l'://长整数 8字节
                    Int64 s64Val = 0;
                    Int64.TryParse(L.ToString(-1), out s64Val);
                    curWriter.Write(s64Val);
                    break;
                case 'z'://64长度加密字符
                    MessageSerializer.Write_String(curWriter, L.ToString(-1));
                    break;
                // Unknown codes, like 'c', 'e', 'g' and 'h', write nothing, so such a field takes
                // no bytes on the wire.
                default:
                    break;
            }
        }

        //创建基本数据
        private static void _CreateBase(ILuaState L, char t)
        {
            // Pushes the default for type code t: zero for numeric codes, false for 't', the
            // string "0" for the 64-bit codes so they match the string form used by read and
            // write, and an empty string for 'z'.
            switch (t)
            {
                case 'b'://有符号字节
                    L.PushInteger(0);
                    break;
                case 'c':
                    break;
                case 'd'://浮点 8字节
                    L.PushNumber(0);
                    break;
                case 'e':
                    break;
                case 'f'://浮点
                    L.PushNumber(0);
                    break;
                case 'g':
                    break;
                case 'h':
                    break;
                case 'i'://整数
                    L.PushInteger(0);
                    break;
                case 't'://布尔
                    L.PushBoolean(false);
                    break;
                case 's'://短整数 2字节
                    L.PushInteger(0);
                    break;
                case 'I'://无符号整数 4字节
                    L.PushNumber(0);
                    break;
                case 'L'://无符号长整数 8字节足以表示所有网络游戏ID
                    L.PushString("0");
                    break;
                case 'B'://无符号字节
                    L.PushInteger(0);
                    break;
                case 'S'://无符号短整数
                    L.PushInteger(0);
                    break;
                case 'l'://长整数 8字节
                    L.PushString("0");
                    break;
                case 'z'://64长度字符字符
                    L.PushString(string.Empty);
                    break;
                default:
                    L.PushNil();
                    break;
            }
        }

        private static void _ReadValue(ILuaState L, int defTable, char t)
        {
            // A digit names a nested definition, so '1' looks up defTable[1]. The lookup pushes
            // that definition, and the recursive read pushes the decoded table above it, or nil if
            // the entry is not a table. Remove(-2) then drops the definition, leaving exactly one
            // value on the stack, just as a primitive read does.
            if (char.IsDigit(t))//U1, U2
            {
                L.RawGetI(defTable, t - '0');
                if (L.IsTable(-1))
                {
                    _ReadTable(L, L.GetTop());
                }
                else
                {
                    L.PushNil();
                }
                L.Remove(-2);
            }
            else
            {
                _ReadBase(L, t);
            }
        }

        private static void _CreateValue(ILuaState L, int defTable, char t)
        {
            // Unlike _ReadValue, this leaves the nested definition below the result. SetField in
            // _CreateTable pops only the result, and the extra slot is cleared by its final
            // SetTop(outTable).
            if (char.IsDigit(t))//CT1 格式类型
            {
                L.RawGetI(defTable, t - '0');
                if (L.IsTable(-1)) //如果是表 生成一个表
                {
                    _CreateTable(L, L.GetTop());
                }
                else
                {
                    L.PushNil();
                }
            }
            else //生成基本类型
            {
                _CreateBase(L, t);
            }
        }

        private static void _WriteValue(ILuaState L, int defTable, char t)
        {
            // Expects the value to write at -1. After RawGetI the stack holds the value and then
            // the definition; PushValue(-2) copies the value on top, so _WriteTable sees the
            // definition at top-1 and the data table on top. Pop(2) removes the copy and the
            // definition, leaving the stack as it was.
            if (char.IsDigit(t))
            {
                L.RawGetI(defTable, t - '0');
                L.PushValue(-2);
                if (L.IsTable(-2))
                {
                    _WriteTable(L, L.GetTop() - 1);
                }
                L.Pop(2);
            }
            else
            {
                _WriteBase(L, t);
            }
        }

        //反序列化表结构
        public static void _ReadTable(ILuaState L, int defTable)
        {
            // The result table is created first and its index saved. SetTop(outTable) in finally
            // discards everything pushed after it, so each call leaves exactly one new table on
            // the stack, even when the layout is rejected or an exception escapes.
            L.NewTable(); //读出来的数据
            int outTable = L.GetTop();
            try
            {
                L.GetField(defTable, "fields"); //取表结构
                if (L.IsString(-1))
                {
                    string dt = L.ToString(-1);
                    L.Pop(1);
                    // For example, "id,$items,i1" splits into id, $items and i1; len is 2 and the
                    // type string "i1" has length 2, so id is read as an Int32 and items as an
                    // array of defTable[1] tables. A count mismatch or a missing type string skips
                    // every field and yields an empty table without consuming bytes.
                    string[] fmts = dt.Split(new char[] { ',' });//fmt1,fmt2,@Ti
                    if (fmts.Length >= 2)
                    {
                        int len = fmts.Length - 1;
                        string types = fmts[len];
                        if (len == types.Length)//判断类型有没有拼写错误
                        {
                            for (int i = 0; i < len; ++i)
                            {
                                string fieldName = fmts[i];
                                // A '$' prefix marks an array: an Int16 count precedes the
                                // elements, which are stored at Lua indices 1 to count, and a
                                // count of 0 or less gives an empty table.
                                if (fieldName[0] == '$')//数组
                                {
                                    fieldName = fieldName.Substring(1);

                                    L.NewTable();//创建一个数组
                                    Int16 arrayLength = curReader.ReadInt16();
                                    for (int j = 0; j < arrayLength; ++j)
                                    {
                                        _ReadValue(L, defTable, types[i]);
                                        L.RawSetI(-2, j+1);
                                    }
                                }
                                else
                                {
                                    _ReadValue(L, defTable, types[i]);
                                }
                                // SetField pops the value pushed for this field, whether that is a
                                // single value or the array table.
                                L.SetField(outTable, fieldName); //复制
                            }
                        }
                    }
                }
            }
            finally
            {
                L.SetTop(outTable);
            }
        }

        //创建一张数据表
        public static void _CreateTable(ILuaState L, int defTable)
        {
            // Walks the same layout as _ReadTable but consumes no bytes: scalar fields get
            // _CreateValue defaults and every '$' array field becomes an empty table.
            L.NewTable(); //读出来的数据
            int outTable = L.GetTop();
            try
            {
                L.GetField(defTable, "fields"); //取表结构
                if (L.IsString(-1))
                {
                    string dt = L.ToString(-1);
                    L.Pop(1);
                    string[] fmts = dt.Split(new char[] { ',' });//fmt1,fmt2,@Ti
                    if (fmts.Length >= 2)
                    {
                        int len = fmts.Length - 1;
                        string types = fmts[len];
                        if (len == types.Length)//判断类型有没有拼写错误
                        {
                            for (int i = 0; i < len; ++i)
                            {
                                string fieldName = fmts[i];
                                if (fieldName[0] == '$')//数组
                                {
                                    fieldName = fieldName.Substring(1);

                                    L.NewTable();//创建一个数组
                                }
                                else
                                {
                                    _CreateValue(L, defTable, types[i]);
                                }
                                L.SetField(outTable, fieldName); //复制
                            }
                        }
                    }
                }
            }
            finally
            {
                L.SetTop(outTable);
            }
        }

        /// <summary>
        /// The data table must be on top of the stack and defTable below it; outTable is that data
        /// table, not a new one. Field values are written in layout order with no names or tags, so
        /// the reader must use the same definition.
        /// </summary>
        public static void _WriteTable(ILuaState L, int defTable)
        {
            int outTable = L.GetTop();
            try
            {
                L.GetField(defTable, "fields"); //取表结构
                if (L.IsString(-1))
                {
                    string dt = L.ToString(-1);
                    L.Pop(1);
                    string[] fmts = dt.Split(new char[] { ',' });//fmt1,fmt2,@Ti
                    if (fmts.Length >= 2)
                    {
                        int len = fmts.Length - 1;
                        string types = fmts[len];
                        if (len == types.Length)//判断类型有没有拼写错误
                        {
                            for (int i = 0; i < len; ++i)
                            {
                                string fieldName = fmts[i];
                                bool isArr = false;
                                if (fieldName[0] == '$')//数组
                                {
                                    fieldName = fieldName.Substring(1);
                                    isArr = true;
                                }

                                L.GetField(outTable, fieldName);
                                // An array field writes a UInt16 count and then elements 1 to
                                // count. The cast keeps only the low 16 bits, so 70000 elements
                                // write a count of 4464 and only the first 4464 elements. A
                                // missing or non-table array field writes a count of 0, which
                                // keeps the later fields aligned.
                                if (isArr && L.IsTable(-1))
                                {
                                    UInt16 arrayLength = (UInt16)L.RawLen(-1);
                                    curWriter.Write(arrayLength);
                                    for (int j = 0; j < arrayLength; ++j)
                                    {
                                        L.RawGetI(-1, j + 1);
                                        _WriteValue(L, defTable, types[i]);
                                        L.Pop(1);
                                    }
                                }
                                else if (isArr)
                                {
                                    curWriter.Write((UInt16)0);
                                }
                                else
                                {
                                    _WriteValue(L, defTable, types[i]);
                                }
                                // Pops the field value fetched by GetField, leaving the data table
                                // on top for the next field.
                                L.Pop(1);
                            }
                        }
                    }
                }
            }
            finally
            {
                // Restores the stack to the data table, which stays on the stack for the caller.
                L.SetTop(outTable);
            }
        }

        //api begin
        //创建 接受一个表结构
        public static int Create_(ILuaState _L)
        {
            // Lua: Create(def) returns a table holding default values for every field of def. The
            // function always returns one value, so a non-table argument comes back unchanged as
            // the top value.
            ILuaState L = _L;
            if (L.IsTable(-1))
            {
                _CreateTable(L, L.GetTop());
            }
            return 1;
        }

        //read decord
        public static int Deserialize_(ILuaState _L)
        {
            // Lua: Deserialize(def) decodes one message from curReader, so BeginRead must have set
            // the reader first. Bytes are consumed in field order from the reader's current
            // position.
            ILuaState L = _L;
            if (L.IsTable(-1))
            {
                _ReadTable(L, L.GetTop());
            }
            return 1;
        }

        //write encord
        public static int Serialize_(ILuaState _L)
        {
            // Lua: Serialize(def, data) pushes a copy of data so _WriteTable finds it on top with
            // def at index 1, and writes into the curWriter set by BeginWrite. The boolean, which
            // is true only when both arguments are tables, is pushed last and is the returned
            // value.
            ILuaState L = _L;
            bool ret = false;
            try
            {
                if (L.IsTable(1) && L.IsTable(2))
                {
                    L.PushValue(2);
                    _WriteTable(L, 1);
                    ret = true;
                }
            }
            finally
            {
                L.PushBoolean(ret);
            }
            return 1;
        }

        //发送消息包 (表结构, 数据表, 消息编号)
        private static int _SendRawMessage_(ILuaState _L)
        {
            // Lua: SendRawMessage(def, data, id) builds a packet in the shared buffer made of a
            // 4-byte total size, a 2-byte id and then the body.
            ILuaState L = _L;
            bool ret = false;
            UInt16 id = 0;
            UInt32 dataSz = 0;
            try
            {
                curWriter = _writer;
                // Starting at offset 6 leaves room for the UInt32 size and the UInt16 id, which
                // are written afterwards.
                curWriter.BaseStream.Position = 6;
                if (L.IsTable(1) && L.IsTable(2))
                {
                    id = (ushort)L.ToInteger(3);
                    L.PushValue(2);
                    _WriteTable(L, 1);
                    ret = true;
                }
                if (ret)
                {
                    // dataSz is the full packet length including the 6-byte header, so a 10-byte
                    // body gives 16.
                    dataSz = (UInt32)_writer.BaseStream.Position;
                    // The header is written only after the body, which is what lets it carry the
                    // final size.
                    curWriter.Seek(0, SeekOrigin.Begin);
                    curWriter.Write(dataSz);
                    curWriter.Write(id);
                    // Sends the first dataSz bytes of _buffer; the third argument is false only
                    // for id 39242 and true for every other id.
                    ret = Networker.sharedInstance.SendBytes(_buffer, (int)dataSz, (id != 39242));
                }
            }
            catch (Exception e)
            {
                // On an exception, for example a body that overruns the fixed buffer, the buffer
                // is zeroed and the exception is logged instead of reaching Lua.
                Common.BlockPool.MemSet(_buffer, (byte)0);
                Common.ULogFile.sharedInstance.LogException(e);
            }
            finally
            {
                L.PushBoolean(ret);
                // curWriter is cleared after every send, so a Serialize that follows a send needs
                // another BeginWrite.
                curWriter = null;
            }
            return 1;
        }

        /// <summary>
        /// C# entry point for decoding with an external reader; Deserialize reads from the reader
        /// set here until EndRead.
        /// </summary>
        public static void BeginRead(BinaryReader r)
        {
            curReader = r;
            curMsgId = 0;
        }

        public static void EndRead()
        {
            curReader = null;
            curMsgId = 0;
        }

        public static void BeginWrite(BinaryWriter w)
        {
            curWriter = w;
        }

        public static void EndWrite()
        {
            curWriter = null; 
        }

        //提供给lua使用的
        private static int _BeginRead_(ILuaState _L)
        {
            // Rewinds the shared stream so Lua reads the shared buffer from its first byte.
            _reader.BaseStream.Position = 0;
            BeginRead(_reader);
            return 0;
        }

        private static int _EndRead_(ILuaState _L)
        {
            EndRead();
            return 0;
        }

        private static int _BeginWrite_(ILuaState _L)
        {
            // Rewinds the shared stream so a Lua Serialize overwrites the shared buffer from the
            // start.
            _writer.BaseStream.Position = 0;
            BeginWrite(_writer);
            return 0;
        }

        private static int _EndWrite_(ILuaState _L)
        {
            EndWrite();
            return 0;
        }

        private static int _GetNetProtoVersionCS_(ILuaState _L)
        {
            ILuaState L = _L;
            // Reports to Lua the fixed protocol version number held on the C# side.
            L.PushInteger(362);
            return 1;
        }

        private static int OpenLib_(ILuaState _L)
        {
            ILuaState L = _L;
            // These names become the keys of the library table that Lua sees. Lua's BeginRead and
            // BeginWrite are the buffer-rewinding wrappers, not the C# methods that take a reader
            // or a writer.
            NameFuncPair[] reg = new NameFuncPair[] {
                new NameFuncPair("Deserialize", Deserialize),
                new NameFuncPair("Serialize", Serialize),
                new NameFuncPair("Create", Create),
                new NameFuncPair("BeginRead", _BeginRead),
                new NameFuncPair("EndRead", _EndRead),
                new NameFuncPair("BeginWrite", _BeginWrite),
                new NameFuncPair("EndWrite", _EndWrite),
                new NameFuncPair("SendRawMessage", _SendRawMessage),
                new NameFuncPair("GetNetProtoVersionCS", _GetNetProtoVersionCS)
            };
            L.L_NewLib(reg);
            return 1;
        }

        //api end

        public static void Initialize()
        {
            // Must run before any Lua call that touches the shared buffer, because _buffer,
            // _stream, _reader and _writer stay null until the end of this method. With its last
            // argument true, L_RequireF also stores the library as the global LuaNetProto.
            ILuaState L = LuaTasker.GetLuaMainThread();
            L.L_RequireF(LIB_NAME, OpenLib, true);
            // A MemoryStream over a supplied array has a fixed capacity, so one message can never
            // exceed this buffer's length.
            _buffer = new byte[40960];
            _stream = new MemoryStream(_buffer);
            _reader = new BinaryReader(_stream);
            _writer = new BinaryWriter(_stream);
        }

        public static void Uninitialize()
        {
            // Closing a BinaryReader also closes the shared stream. The null checks and the resets
            // to null let this method run more than once.
            if (_reader != null)
            {
                _reader.Close();
                _reader = null;
            }
            if (_writer != null)
            {
                _writer.Close();
                _writer = null;
            }
            if (_stream != null)
            {
                _stream.Dispose();
                _stream = null;
            }
            _buffer = null;
        }

    }
}
