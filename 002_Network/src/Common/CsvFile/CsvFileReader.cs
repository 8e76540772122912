using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Common.CsvFile
{
    /// <summary>
    /// The fields of one row, plus the row's whole text as read (LineText).
    /// </summary>
    public class CsvRow : List<string>
    {
        public string LineText;

        public CsvRow(int capacity) : base(capacity)
        {
        }
    }

    /// <summary>
    /// Reads comma separated rows; a quoted field may hold commas, doubled quotes and line breaks.
    /// </summary>
    public class CsvFileReader : StreamReader
    {
        public CsvFileReader(Stream stream) : base(stream, Encoding.UTF8)
        {
        }

        /// <summary>
        /// Fills row with the next row; false at the end of the stream.
        /// </summary>
        public bool ReadRow(CsvRow row)
        {
            string line = ReadLine();
            if (line == null)
            {
                return false;
            }
            // A row goes on while a quoted field is still open.
            while (_CountQuotes(line) % 2 != 0)
            {
                string next = ReadLine();
                if (next == null)
                {
                    break;
                }
                line += "\n" + next;
            }
            row.LineText = line;
            row.Clear();

            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; ++i)
            {
                char c = line[i];
                if (quoted)
                {
                    if (c == '"')
                    {
                        if (i + 1 < line.Length && line[i + 1] == '"')
                        {
                            field.Append('"');
                            ++i;
                        }
                        else
                        {
                            quoted = false;
                        }
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    row.Add(field.ToString());
                    field.Length = 0;
                }
                else
                {
                    field.Append(c);
                }
            }
            row.Add(field.ToString());
            return true;
        }

        static int _CountQuotes(string s)
        {
            int n = 0;
            for (int i = 0; i < s.Length; ++i)
            {
                if (s[i] == '"')
                {
                    ++n;
                }
            }
            return n;
        }
    }
}
