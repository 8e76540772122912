using System;
using System.Collections.Generic;
using System.Globalization;

namespace Common
{
    /// <summary>
    /// A small command interpreter: the source holds one command per line (or separated by ';'),
    /// each a function name followed by its arguments. Run looks each name up in the function
    /// table given at Open and calls it; the function pops its own arguments from the line.
    /// </summary>
    public class XPL
    {
        public enum Status
        {
            /// <summary>The step succeeded.</summary>
            Ok,
            /// <summary>Nothing was done: no value to pop, or no function of that name.</summary>
            kNone,
        }

        public delegate Status XPLFunction(XPL ctx);

        /// <summary>
        /// One entry of a function table. Tables end at the first entry without a name.
        /// </summary>
        public class FunctionInfo
        {
            public string name;
            public XPLFunction func;

            public FunctionInfo(string name, XPLFunction func)
            {
                this.name = name;
                this.func = func;
            }
        }

        public object userdata = null;

        Dictionary<string, XPLFunction> m_funcs = new Dictionary<string, XPLFunction>();
        string m_source = null;
        int m_pos = 0;

        public XPL(FunctionInfo[] funcs)
        {
            Open(funcs);
        }

        public XPL(IList<FunctionInfo> funcs, bool open, object userdata)
        {
            this.userdata = userdata;
            if (open)
            {
                Open(funcs);
            }
        }

        /// <summary>
        /// Builds the lookup from a function table, up to its first unnamed entry.
        /// </summary>
        public void Open(IList<FunctionInfo> funcs)
        {
            m_funcs.Clear();
            if (funcs == null)
            {
                return;
            }
            for (int i = 0; i < funcs.Count; ++i)
            {
                FunctionInfo f = funcs[i];
                if (f == null || string.IsNullOrEmpty(f.name))
                {
                    break;
                }
                m_funcs[f.name] = f.func;
            }
        }

        public void Close()
        {
            m_funcs.Clear();
        }

        public void Load(string source)
        {
            m_source = source ?? string.Empty;
            m_pos = 0;
        }

        public void Unload()
        {
            m_source = null;
            m_pos = 0;
        }

        /// <summary>
        /// Runs every command of the loaded source. Stops at the first unknown command or the
        /// first function that does not return Ok, and returns that status.
        /// </summary>
        public Status Run()
        {
            if (m_source == null)
            {
                return Status.kNone;
            }
            while (true)
            {
                _SkipSeparators();
                if (m_pos >= m_source.Length)
                {
                    return Status.Ok;
                }
                string name = _ReadToken();
                XPLFunction func;
                if (!m_funcs.TryGetValue(name, out func) || func == null)
                {
                    return Status.kNone;
                }
                Status st = func(this);
                if (st != Status.Ok)
                {
                    return st;
                }
                _SkipRestOfCommand();
            }
        }

        static bool _IsEndOfCommand(char c)
        {
            return c == '\n' || c == '\r' || c == ';';
        }

        static bool _IsBlank(char c)
        {
            return c == ' ' || c == '\t' || c == ',';
        }

        /// <summary>
        /// Skips blanks inside the current command; never crosses to the next one.
        /// </summary>
        public void SkipMeaningless()
        {
            while (m_source != null && m_pos < m_source.Length && _IsBlank(m_source[m_pos]))
            {
                ++m_pos;
            }
        }

        void _SkipSeparators()
        {
            while (m_pos < m_source.Length && (_IsBlank(m_source[m_pos]) || _IsEndOfCommand(m_source[m_pos])))
            {
                ++m_pos;
            }
        }

        void _SkipRestOfCommand()
        {
            while (m_pos < m_source.Length && !_IsEndOfCommand(m_source[m_pos]))
            {
                ++m_pos;
            }
        }

        /// <summary>
        /// Reads the next word of the current command, or a double-quoted string; null when the
        /// command has no more words.
        /// </summary>
        string _ReadToken()
        {
            SkipMeaningless();
            if (m_source == null || m_pos >= m_source.Length || _IsEndOfCommand(m_source[m_pos]))
            {
                return null;
            }
            if (m_source[m_pos] == '"')
            {
                int end = m_source.IndexOf('"', m_pos + 1);
                if (end < 0)
                {
                    end = m_source.Length;
                }
                string quoted = m_source.Substring(m_pos + 1, end - m_pos - 1);
                m_pos = Math.Min(end + 1, m_source.Length);
                return quoted;
            }
            int start = m_pos;
            while (m_pos < m_source.Length && !_IsBlank(m_source[m_pos]) && !_IsEndOfCommand(m_source[m_pos]))
            {
                ++m_pos;
            }
            return m_source.Substring(start, m_pos - start);
        }

        public Status PopString(out string value)
        {
            value = _ReadToken();
            if (value == null)
            {
                value = string.Empty;
                return Status.kNone;
            }
            return Status.Ok;
        }

        public Status PopBool(ref bool value)
        {
            int save = m_pos;
            string token = _ReadToken();
            if (token != null)
            {
                if (token == "1" || string.Equals(token, "true", StringComparison.OrdinalIgnoreCase))
                {
                    value = true;
                    return Status.Ok;
                }
                if (token == "0" || string.Equals(token, "false", StringComparison.OrdinalIgnoreCase))
                {
                    value = false;
                    return Status.Ok;
                }
            }
            m_pos = save;
            return Status.kNone;
        }

        public Status PopInteger(ref int value)
        {
            int save = m_pos;
            int v;
            if (int.TryParse(_ReadToken(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
            {
                value = v;
                return Status.Ok;
            }
            m_pos = save;
            return Status.kNone;
        }

        public Status PopUnsigned(out uint value)
        {
            int save = m_pos;
            if (uint.TryParse(_ReadToken(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return Status.Ok;
            }
            m_pos = save;
            return Status.kNone;
        }

        public Status PopUnsignedLong(ref ulong value)
        {
            int save = m_pos;
            ulong v;
            if (ulong.TryParse(_ReadToken(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
            {
                value = v;
                return Status.Ok;
            }
            m_pos = save;
            return Status.kNone;
        }

        public Status PopSingle(out float value)
        {
            int save = m_pos;
            if (float.TryParse(_ReadToken(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return Status.Ok;
            }
            m_pos = save;
            return Status.kNone;
        }
    }
}
