/*
 * Defines a pool message whose parameters are a typed list of boxed values, plus helpers that
 * build that list from text and write it out. A message name is looked up in MessageDef to get an
 * id and a format string. ParseParams splits the source on commas, semicolons and spaces and pairs
 * each token with a type. The type comes from the format, or from ParseType when there is no
 * format or after a "..." entry. ParseValue converts each token and returns null on failure, which
 * stops parsing. SendParams serializes the list in order, and Params.TryGet reads entries back by
 * index and type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Common;
using Network;
using Network.Messages;
using UnityEngine;

namespace PelroTo
{
    // 派送消息
	public class Message: Common.BitMsger.BitMsg
	{
        /// <summary>
        /// The tag stored beside each boxed value in Params. SendParams and TryGet unbox by this
        /// tag, so the boxed value must be exactly bool, uint, int, float, string or ulong to match
        /// it.
        /// </summary>
        public enum DataType
	    {
	        Unknown, 
            Bool,
            UnsignedInteger,
            Integer,
            Float,
            String,
            UnsignedInteger64
	    }
        
        /// <summary>
        /// An ordered list of (type, boxed value) pairs. Position matters, because format entries
        /// and TryGet address parameters by index.
        /// </summary>
        public class Params : List<KeyValuePair<DataType, System.Object>>
	    {
            /// <summary>
            /// True only when index is below Count and the tag matches exactly; there is no
            /// conversion, so an Integer entry fails a uint read. A negative index passes the count
            /// check and makes the indexer throw, so index must be non-negative.
            /// </summary>
            public bool CheckType(DataType type, int index)
            {
                return (this.Count > index) && (this[index].Key == type);
            }

	        /// <summary>
	        /// Each TryGet overload returns false rather than throwing on a missing index or a
	        /// different tag, and sets a zero, false or empty default.
	        /// </summary>
	        public bool TryGet(out ulong value, int index)
	        {
	            if(CheckType(DataType.UnsignedInteger64, index)) {
	                value = (ulong)this[index].Value;
	                return true;
	            }

	            value = 0;
	            return false;
	        }

	        public bool TryGet(out uint value, int index)
	        {
	            if(CheckType(DataType.UnsignedInteger, index)) {
	                value = (uint)this[index].Value;
	                return true;
	            }

	            value = 0;
	            return false;
	        }

	        public bool TryGet(out string value, int index)
	        {
	            if (CheckType(DataType.String, index)) {
	                // Because this uses as, a String entry holding a non-string value yields null
	                // and true.
	                value = this[index].Value as string;
	                return true;
	            }

	            value = string.Empty;
	            return false;
	        }

	        public bool TryGet(out int value, int index)
	        {
	            if (CheckType(DataType.Integer, index)) {
	                value = (int)this[index].Value;
	                return true;
	            }

	            value = 0;
	            return false;   
	        }

	        public bool TryGet(out bool value, int index)
	        {
	            if (CheckType(DataType.Bool, index)) {
	                value = (bool)this[index].Value;
	                return true;
	            }

	            value = false;
	            return false;   
            }

	        public bool TryGet(out float value, int index)
	        {
	            if (CheckType(DataType.Float, index)) {
	                value = (float)this[index].Value;
	                return true;
	            }

	            value = 0;
	            return false;               
	        }
	    }

        /// <summary>
        /// Splits both source text and format strings. A String parameter therefore cannot contain
        /// a comma, semicolon or space, except through the "s" format or the list overload.
        /// </summary>
        static char[] ParamSep = { ',', ';', ' ' };

        public Message()
        {
        }

        /// <summary>
        /// Both directions are plain casts, so ids outside MessageId pass through unchecked.
        /// </summary>
        public MessageId msgId
        {
            get { return (MessageId)this.id; }
            set { this.id = (int)value; }
        }
        
        /// <summary>
        /// When the name has no definition, returns MessageId.UnDefine with an empty format;
        /// otherwise returns the definition's id and format.
        /// </summary>
        public static MessageId FromMsgName(string name, out string format)
        {
            format = string.Empty;

            MessageDef def = MessageDef.GetDef(name);
            if(def != null)
            {
                format = def.format;
                return def.id;
            }

            return MessageId.UnDefine;
        }

        /// <summary>
        /// Resets the writer first, so each call replaces earlier data, then writes the parameters
        /// in list order with the serializer for each tag. An Unknown tag is logged and skipped,
        /// and later parameters are still written. The casts are unboxing conversions and throw if
        /// a value's boxed type differs from its tag.
        /// </summary>
        public static void SendParams(Message msg, Params o)
        {
            msg.ResetWriter();

            FastestBinaryWriter writer = msg.writer;
            for (int i = 0; i < o.Count; i++ )
            {
                DataType type = o[i].Key;
                System.Object val = o[i].Value;

                switch(type)
                {
                    case DataType.Bool: {
                            MessageSerializer.Write_Boolean(writer, (bool)val);
                        }
                        break;
                    case DataType.Integer: {
                            MessageSerializer.Write_Int32(writer, (int)val);
                        }
                        break;
                    case DataType.UnsignedInteger: {
                            MessageSerializer.Write_UInt32(writer, (uint)val);
                        }
                        break;
                    case DataType.Float: {
                            MessageSerializer.Write_Single(writer, (float)val);
                        }
                        break;
                    case DataType.String: {
                            MessageSerializer.Write_String(writer, (string)val);
                        }
                        break;
                    case DataType.UnsignedInteger64: {
                            MessageSerializer.Write_UInt64(writer, (UInt64)val);
                        }
                        break;
                    default: {
                            ULogFile.sharedInstance.LogError("Unknown data value!");
                        }
                        break;
                }
            }
        }


        /// <summary>
        /// Guesses a type from character counts alone and ignores other characters such as signs.
        /// "-3.5" gives Float, "12" Integer, "1.2.3" Integer (which ParseValue then rejects), "1e5"
        /// String because of the letter, "TRUE" Bool and "" String. Only Float, Integer, Bool or
        /// String can come back.
        /// </summary>
        public static DataType ParseType(string value)
        {
            // 这个算法非常粗略, 有需求请使用正则表达式实现

            int digits = 0;
            int dots = 0;
            int letters = 0;
            
            for(int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if(char.IsDigit(c))
                {
                    digits++;
                }
                else if(char.IsLetter(c))
                {
                    letters++;
                }
                else if(c == '.')
                {
                    dots++;
                }
            }

            // Check order matters: a string with one dot is Float, while digit strings with two or
            // more dots fall through to Integer.
            if(dots == 1 && letters == 0 && digits >= 1)
            {
                return DataType.Float;
            } 
            else if(letters == 0 && digits >= 1)
            {
                return DataType.Integer;
            }
            else if(value.Equals("true", StringComparison.OrdinalIgnoreCase) 
                || value.Equals("false", StringComparison.OrdinalIgnoreCase))
            {
                return DataType.Bool;
            }
            
            return DataType.String;
        }

        /// <summary>
        /// Returns a boxed value of the exact type for t. On failure it logs and returns null,
        /// which ParseParams treats as a stop signal. A String never fails.
        /// </summary>
        public static object ParseValue(DataType t, string source)
        {
            switch(t)
            {
                case DataType.Bool:
                    {
                        Boolean value = false;
                        Boolean succ = true;

                        if(source.Equals("true", StringComparison.OrdinalIgnoreCase))
                        {
                            value = true;
                        }
                        else if(source.Equals("false", StringComparison.OrdinalIgnoreCase))
                        {
                            value = false;
                        }
                        else
                        {
                            // Besides true and false, an integer is accepted: "0" gives false, and
                            // "5" or "-1" gives true.
                            if (!Boolean.TryParse(source, out value))
                            {
                                int test = 0;
                                if(int.TryParse(source, out test))
                                {
                                    value = test != 0;
                                }
                                else
                                {
                                    succ = false;
                                }
                            }
                            
                            if(!succ)
                            {
                                ULogFile.sharedInstance.LogError("parse bool value failed!");    
                            }
                        }

                        if(succ)
                        {
                            return value;
                        }
                    }
                    break;
                case DataType.Integer:
                    {
                        int value = 0;
                        // Values outside the int range fail and yield null instead of wrapping.
                        // This and the uint and ulong cases parse with the current culture, unlike
                        // the Float case.
                        if (int.TryParse(source, out value))
                        {
                            return value;
                        }
                        
                        ULogFile.sharedInstance.LogError("parse int value failed!");
                    }
                    break;
                case DataType.String:
                    {
                        return source;
                    }
                case DataType.Float:
                    {
                        float value = 0.0f;
                        // float.TryParse uses the invariant culture, so the decimal separator
                        // is always a dot.
                        if (float.TryParse(source, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
                        {
                            return value;
                        }
                        
                        ULogFile.sharedInstance.LogError("parse int float failed!");
                    }
                    break;
                case DataType.UnsignedInteger:
                    {
                        uint value = 0;
                        // A negative number such as "-1" fails here and yields null.
                        if (uint.TryParse(source, out value))
                        {
                            return value;
                        }
                        
                        ULogFile.sharedInstance.LogError("parse uint value failed!");
                    }
                    break;
                case DataType.UnsignedInteger64:
                    {
                        UInt64 value = 0;
                        if (UInt64.TryParse(source, out value))
                        {
                            return value;
                        }
                        
                        ULogFile.sharedInstance.LogError("parse uint64 value failed!" + source);
                    }
                    break;
                default:
                    ULogFile.sharedInstance.LogError("Invalid msg param type!");
                    break;
            }

            // Reached after any failed parse or an unrecognized type.
            return null;
        }

        /// <summary>
        /// When o is null or source is empty, returns at once and leaves o's earlier contents in
        /// place; otherwise o is cleared and refilled. Parsing stops at the first token that fails,
        /// and the parameters added before it are kept.
        /// </summary>
        public static void ParseParams(ref Params o, string source, string format)
        {
            if(o == null || string.IsNullOrEmpty(source))
            {
                return;
            }

            o.Clear();

            // With no format, each token's type is guessed. For example, "3, abc 2.5" gives
            // Integer 3, String abc and Float 2.5.
            if(string.IsNullOrEmpty(format))
            {
                List<string> ldata = source.Split(ParamSep).ToList();
                // Adjacent separators such as ", " leave empty pieces, which are dropped so they
                // don't become parameters.
                ldata.RemoveAll(s => { return string.IsNullOrEmpty(s); });

                for(int i = 0; i < ldata.Count; i++)
                {
                    DataType t = ParseType(ldata[i]);
                    if (t != DataType.Unknown)
                    {
                        var val = ParseValue(t, ldata[i]);
                        if (val != null)
                        {
                            o.Add(new KeyValuePair<DataType, object>(t, val));
                            continue;
                        }
                    }

                    ULogFile.sharedInstance.LogError("Invalid paramter: " + ldata[i]);
                    break;
                }
            }
            else if(format.Equals("s", StringComparison.OrdinalIgnoreCase))
            {
                // Format "s" takes the whole source as one String with its separators, so "hello
                // world" stays a single parameter. A format like "s,i" goes to the general branch
                // instead.
                DataType t = DataType.String;
                object value = string.IsNullOrEmpty(source) ? string.Empty : source;
                System.Collections.Generic.KeyValuePair<Message.DataType, object> data = new KeyValuePair<DataType, object>(t, value);
                o.Add(data);
            }
            else
            {
                // In the general case, format entries and source tokens are paired by position.
                List<string> lformat = format.Split(ParamSep).ToList();
                List<string> lsourceData = source.Split(ParamSep).ToList();

                lformat.RemoveAll(s => { return string.IsNullOrEmpty(s); });
                lsourceData.RemoveAll(s => { return string.IsNullOrEmpty(s); });
                
                bool optional_flag = false;
                // Fewer tokens than format entries ends the loop early without an error. Extra
                // tokens are ignored unless a "..." entry was reached, after which the loop runs
                // through the last token.
                for(int i = 0; (i < lformat.Count || optional_flag) && i < lsourceData.Count; i++)
                {
                    if(!optional_flag && lformat[i].Length == 0)
                    {
                        break;
                    }

                    // 动态类型解析
                    DataType dataType = DataType.Unknown;
                    // 解析当前类型
                    string type = optional_flag ? null : lformat[i];

                    // 检查是否进入可选数组格式
                    if(!optional_flag && type == "...")
                    {
                        // The "..." entry consumes the token at its own index, and that token and
                        // each later one get guessed types; format entries after it are never
                        // read. Example: format "i,..." with source "3 abc 2.5" gives Integer 3,
                        // String abc, Float 2.5.
                        optional_flag = true;
                    }

                    // 确定参数类型
                    if(!optional_flag)
                    {
                        // 常规格式[s]
                        type = lformat[i];
                        type = type.Trim();
                        type = type.ToLower();
                        dataType = DataType.Unknown;

                        // Only the first letter of the lowered entry counts, so "int", "I" and
                        // "i32" all mean Integer, and "long" means UnsignedInteger64. An
                        // unrecognized letter leaves Unknown, which ParseValue turns into null,
                        // ending the loop.
                        switch(type[0])
                        {
                            case 's':
                                dataType = DataType.String;
                                break;
                            case 'f':
                                dataType = DataType.Float;
                                break;
                            case 'i':
                                dataType = DataType.Integer;
                                break;
                            case 'u':
                                dataType = DataType.UnsignedInteger;
                                break;
                            case 'b':
                                dataType = DataType.Bool;
                                break;
                            case 'l':
                                dataType = DataType.UnsignedInteger64;
                                break;
                            default:
                                ULogFile.sharedInstance.LogError("Invalid typename list! [{0}]", format);
                                break;
                        }
                    }
                    else // 可选数组格式 [...]
                    {
                        dataType = ParseType(lsourceData[i]); 
                    }
                    
                    // 数据解析
                    object value = ParseValue(dataType, lsourceData[i]);
                    // A failed token ends parsing, and the parameters before it stay in o.
                    if(value == null)
                    {
                        ULogFile.sharedInstance.LogError("parse parameter failed: [{0}]", lsourceData[i]);
                        break;
                    }
                    
                    // 填充数据列表
                    o.Add(new KeyValuePair<DataType, object>(dataType, value));
                }
            }
        }

        /// <summary>
        /// Follows the rules of the string overload, but each element is already one token and is
        /// not split, so it may hold spaces or commas. Because the list is used directly rather
        /// than copied, RemoveAll deletes null and empty entries from the caller's own list.
        /// </summary>
        public static void ParseParams(ref Params o, List<string> source, string format)
        {
            if (o == null || source == null || source.Count == 0)
            {
                return;
            }

            o.Clear();

            if (string.IsNullOrEmpty(format))
            {
                List<string> ldata = source;
                ldata.RemoveAll(s => { return string.IsNullOrEmpty(s); });

                for (int i = 0; i < ldata.Count; i++)
                {
                    DataType t = ParseType(ldata[i]);
                    if (t != DataType.Unknown)
                    {
                        var val = ParseValue(t, ldata[i]);
                        if (val != null)
                        {
                            o.Add(new KeyValuePair<DataType, object>(t, val));
                            continue;
                        }
                    }

                    ULogFile.sharedInstance.LogError("Invalid paramter: " + ldata[i]);
                    break;
                }
            }
            else if (format.Equals("s", StringComparison.OrdinalIgnoreCase))
            {
                DataType t = DataType.String;
                // Only the first element is used, since this branch removes no entries; a null or
                // empty first element gives an empty String.
                object value = string.IsNullOrEmpty(source[0]) ? string.Empty : source[0];
                System.Collections.Generic.KeyValuePair<Message.DataType, object> data = new KeyValuePair<DataType, object>(t, value);
                o.Add(data);
            }
            else
            {
                List<string> lformat = format.Split(ParamSep).ToList();  
                List<string> lsourceData = source;  

                lformat.RemoveAll(s => { return string.IsNullOrEmpty(s); });
                lsourceData.RemoveAll(s => { return string.IsNullOrEmpty(s); });

                bool optional_flag = false;
                for (int i = 0; (i < lformat.Count || optional_flag) && i < lsourceData.Count; i++)
                {
                    if (!optional_flag && lformat[i].Length == 0)
                    {
                        break;
                    }

                    // 动态类型解析
                    DataType dataType = DataType.Unknown;
                    // 解析当前类型
                    string type = optional_flag ? null : lformat[i];

                    // 检查是否进入可选数组格式
                    if (!optional_flag && type == "...")
                    {
                        optional_flag = true;
                    }

                    // 确定参数类型
                    if (!optional_flag)
                    {
                        // 常规格式[s]
                        type = lformat[i];
                        type = type.Trim();
                        type = type.ToLower();
                        dataType = DataType.Unknown;

                        switch (type[0])
                        {
                            case 's':
                                dataType = DataType.String;
                                break;
                            case 'f':
                                dataType = DataType.Float;
                                break;
                            case 'i':
                                dataType = DataType.Integer;
                                break;
                            case 'u':
                                dataType = DataType.UnsignedInteger;
                                break;
                            case 'b':
                                dataType = DataType.Bool;
                                break;
                            case 'l':
                                dataType = DataType.UnsignedInteger64;
                                break;
                            default:
                                ULogFile.sharedInstance.LogError("Invalid typename list! [{0}]", format);
                                break;
                        }
                    }
                    else // 可选数组格式 [...]
                    {
                        dataType = ParseType(lsourceData[i]);
                    }

                    // 数据解析
                    object value = ParseValue(dataType, lsourceData[i]);
                    if (value == null)
                    {
                        ULogFile.sharedInstance.LogError("parse parameter failed: [{0}]", lsourceData[i]);
                        break;
                    }

                    // 填充数据列表
                    o.Add(new KeyValuePair<DataType, object>(dataType, value));
                }
            }
        }
        /// <summary>
        /// Fills o from source only when the id is not MessageId.Invalid, but returns the id either
        /// way, so callers check it before using o.
        /// </summary>
        public static MessageId Parse(ref Message.Params o, string name, string source)
        {
            string format = string.Empty;
            MessageId id = FromMsgName(name, out format);

            if (id != MessageId.Invalid)
            {
                Message.ParseParams(ref o, source, format);
            }

            return id;
        }
	}
}
