using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    /// <summary>
    /// String helpers shared by panels, chat, sound and tables.
    /// </summary>
    public static class StringUtils
    {
        [ThreadStatic]
        static StringBuilder ms_stringBuilder;

        /// <summary>
        /// One builder per thread, handed out as it is; the caller clears it.
        /// </summary>
        public static StringBuilder stringBuilder
        {
            get
            {
                if (ms_stringBuilder == null)
                {
                    ms_stringBuilder = new StringBuilder(256);
                }
                return ms_stringBuilder;
            }
        }

        /// <summary>
        /// A fresh, empty builder.
        /// </summary>
        public static StringBuilder newStringBuilder
        {
            get { return new StringBuilder(128); }
        }

        public static string CombineString(params object[] parts)
        {
            return string.Concat(parts);
        }

        /// <summary>
        /// Length as shown on screen and as limited for names and chat: a character outside ASCII
        /// counts 2, any other 1.
        /// </summary>
        public static int ByteLength(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return 0;
            }
            int len = 0;
            for (int i = 0; i < str.Length; ++i)
            {
                len += str[i] < 0x80 ? 1 : 2;
            }
            return len;
        }

        /// <summary>
        /// True when the ByteLength of value lies within min..max.
        /// </summary>
        public static bool ValidStringLength(ref string value, int min, int max)
        {
            int len = ByteLength(value);
            return len >= min && len <= max;
        }

        public static bool HasChinese(ref string str)
        {
            if (str == null)
            {
                return false;
            }
            for (int i = 0; i < str.Length; ++i)
            {
                char c = str[i];
                if (c >= 0x4E00 && c <= 0x9FFF)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Every character as a \uXXXX escape, so any text survives a settings store.
        /// </summary>
        public static string WordToUnicode(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder(str.Length * 6);
            for (int i = 0; i < str.Length; ++i)
            {
                sb.Append("\\u").Append(((int)str[i]).ToString("x4"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reverses WordToUnicode; text that is not an escape is kept as it is.
        /// </summary>
        public static string UnicodeToWord(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder(str.Length);
            int i = 0;
            while (i < str.Length)
            {
                int code;
                if (str[i] == '\\' && i + 5 < str.Length && (str[i + 1] == 'u' || str[i + 1] == 'U')
                    && int.TryParse(str.Substring(i + 2, 4), System.Globalization.NumberStyles.HexNumber, null, out code))
                {
                    sb.Append((char)code);
                    i += 6;
                }
                else
                {
                    sb.Append(str[i]);
                    ++i;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Turns the escapes \n, \r, \t, \\ and \" of a text line into their characters, using sb
        /// as the work buffer.
        /// </summary>
        public static string DecodeEscape(string text, StringBuilder sb)
        {
            if (string.IsNullOrEmpty(text) || text.IndexOf('\\') < 0)
            {
                return text;
            }
            sb.Length = 0;
            for (int i = 0; i < text.Length; ++i)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    char n = text[i + 1];
                    switch (n)
                    {
                        case 'n': sb.Append('\n'); ++i; continue;
                        case 'r': sb.Append('\r'); ++i; continue;
                        case 't': sb.Append('\t'); ++i; continue;
                        case '\\': sb.Append('\\'); ++i; continue;
                        case '"': sb.Append('"'); ++i; continue;
                    }
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// string.Format that gives the format itself back when the arguments don't fit it.
        /// </summary>
        public static string SafeFormat(string format, params object[] args)
        {
            try
            {
                return string.Format(format, args);
            }
            catch (FormatException)
            {
                return format;
            }
        }

        public static string ConvertToMd5(string str)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? string.Empty));
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                for (int i = 0; i < hash.Length; ++i)
                {
                    sb.Append(hash[i].ToString("X2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Adds a non-empty text the list doesn't hold yet.
        /// </summary>
        public static void AddNotRepeatList(List<string> list, string item)
        {
            if (list != null && !string.IsNullOrEmpty(item) && !list.Contains(item))
            {
                list.Add(item);
            }
        }

        public static int CountOf(string str, char c)
        {
            if (str == null)
            {
                return 0;
            }
            int count = 0;
            for (int i = 0; i < str.Length; ++i)
            {
                if (str[i] == c)
                {
                    ++count;
                }
            }
            return count;
        }

        public static string FormatMemorySize(long bytes)
        {
            if (bytes >= 1024L * 1024L)
            {
                return string.Format("{0:F2} MB", bytes / (1024.0 * 1024.0));
            }
            if (bytes >= 1024L)
            {
                return string.Format("{0:F2} KB", bytes / 1024.0);
            }
            return string.Format("{0} B", bytes);
        }

        /// <summary>
        /// The path under root, with '/' between the parts.
        /// </summary>
        public static string MakeRelativePath(string root, string path)
        {
            if (string.IsNullOrEmpty(root))
            {
                return path;
            }
            return root.TrimEnd('/', '\\') + "/" + path.TrimStart('/', '\\');
        }

        public static string RemoveExtension(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            int dot = path.LastIndexOf('.');
            int slash = Math.Max(path.LastIndexOf('/'), path.LastIndexOf('\\'));
            return dot > slash ? path.Substring(0, dot) : path;
        }

        /// <summary>
        /// "dir/name.ext" gives "dir/name" and "ext" (no dot); without an extension, ext is empty.
        /// </summary>
        public static void SplitBaseFilename(string fileName, out string baseFileName, out string extension)
        {
            baseFileName = RemoveExtension(fileName);
            extension = (fileName != null && baseFileName.Length < fileName.Length) ? fileName.Substring(baseFileName.Length + 1) : string.Empty;
        }
    }

    /// <summary>
    /// String extensions used by the reflection helpers.
    /// </summary>
    public static class StringExtensions
    {
        public static bool IsNullOrWhiteSpace(this string str)
        {
            return string.IsNullOrWhiteSpace(str);
        }

        /// <summary>
        /// Joins the non-empty parts with the separator.
        /// </summary>
        public static string Join(string separator, params string[] parts)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < parts.Length; ++i)
            {
                if (string.IsNullOrEmpty(parts[i]))
                {
                    continue;
                }
                if (sb.Length > 0)
                {
                    sb.Append(separator);
                }
                sb.Append(parts[i]);
            }
            return sb.ToString();
        }
    }
}
