/*
 * Formats each message, stamps it with the time of day and a category, sends it to the engine log
 * at its level and appends it to a file. Every public call goes through `_Format` (or `ToString`
 * for exceptions and objects), then `_Write`, which chooses the engine log call by level and
 * passes the same line, prefixed by the level name, to `_WriteFile`. The file writer is opened
 * lazily on the first write and is shared by all calls under `m_lock`. After the first failure to
 * open or write the file, no further line goes to the file, though the engine log keeps receiving
 * every line.
 */
using System;
using System.IO;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// The client's log: every line goes to the engine log and is appended to a log file in the
    /// writable folder, under the category given to the Ex calls ("default" otherwise).
    /// </summary>
    public class ULogFile
    {
        public const string LF_RUNNINGLOG = "RunningLog";
        public const string LF_DEFAULT = "default";
        public const string LogFileName = "ulog.txt";

        /// <summary>
        /// Created on first access; making the instance does not touch the file, which `_WriteFile`
        /// opens when the first line is written.
        /// </summary>
        static ULogFile ms_sharedInstance = null;

        public static ULogFile sharedInstance
        {
            get
            {
                if (ms_sharedInstance == null)
                {
                    ms_sharedInstance = new ULogFile();
                }
                return ms_sharedInstance;
            }
        }

        StreamWriter m_writer = null;
        /// <summary>
        /// Once set, nothing clears this flag, so one file error ends file logging for the rest of
        /// the run.
        /// </summary>
        bool m_fileFailed = false;
        /// <summary>
        /// Serializes the lazy open, the failure flag and the writes, so lines from different
        /// threads are not interleaved within the file.
        /// </summary>
        readonly object m_lock = new object();

        enum Level
        {
            Log,
            Warning,
            Error,
        }

        /// <summary>
        /// With no arguments the format comes back as it is, so a plain message holding braces is
        /// never parsed; mismatched arguments also fall back to the raw format, e.g. `("{0} {1}",
        /// 5)` throws `FormatException` and gives `"{0} {1}"`.
        /// </summary>
        static string _Format(string format, object[] args)
        {
            if (format == null)
            {
                return string.Empty;
            }
            if (args == null || args.Length == 0)
            {
                return format;
            }
            try
            {
                return string.Format(format, args);
            }
            catch (FormatException)
            {
                return format;
            }
        }

        void _Write(Level level, string category, string msg)
        {
            string line = string.Format("[{0}] [{1}] {2}", DateTime.Now.ToString("HH:mm:ss.fff"), category, msg);
            switch (level)
            {
                case Level.Warning:
                    UnityEngine.Debug.LogWarning(line);
                    break;
                case Level.Error:
                    UnityEngine.Debug.LogError(line);
                    break;
                default:
                    UnityEngine.Debug.Log(line);
                    break;
            }
            // The file line carries the level name in front, e.g. `"Warning [..] [default] msg"`,
            // since the file has no separate channel per level.
            _WriteFile(level.ToString() + " " + line);
        }

        void _WriteFile(string line)
        {
            lock (m_lock)
            {
                if (m_fileFailed)
                {
                    return;
                }
                try
                {
                    if (m_writer == null)
                    {
                        // If the path is empty, `Path.Combine` with an empty string leaves just
                        // the file name, a path relative to the working directory.
                        string dir = Application.persistentDataPath;
                        if (!string.IsNullOrEmpty(dir))
                        {
                            Directory.CreateDirectory(dir);
                        }
                        // Opened in append mode, so the file grows across runs; `AutoFlush` puts
                        // each line on disk as it is written.
                        m_writer = new StreamWriter(Path.Combine(dir ?? string.Empty, LogFileName), true);
                        m_writer.AutoFlush = true;
                    }
                    m_writer.WriteLine(line);
                }
                catch (Exception)
                {
                    // A log that cannot be written stays on the engine log only.
                    m_fileFailed = true;
                }
            }
        }

        public void Log(string format, params object[] args)
        {
            _Write(Level.Log, LF_DEFAULT, _Format(format, args));
        }

        /// <summary>
        /// Boxing to `object` makes the value the single format argument, even when `T` is an array
        /// type.
        /// </summary>
        public void Log<T>(string format, T arg)
        {
            Log(format, (object)arg);
        }

        public void Log(Exception ex)
        {
            _Write(Level.Log, LF_DEFAULT, ex == null ? "null" : ex.ToString());
        }

        public void LogWarning(string format, params object[] args)
        {
            _Write(Level.Warning, LF_DEFAULT, _Format(format, args));
        }

        /// <summary>
        /// No formatting here: the object's `ToString` text is logged, or `"null"`.
        /// </summary>
        public void LogWarning<T>(T obj)
        {
            _Write(Level.Warning, LF_DEFAULT, obj == null ? "null" : obj.ToString());
        }

        public void LogError(string format, params object[] args)
        {
            _Write(Level.Error, LF_DEFAULT, _Format(format, args));
        }

        public void LogError<T>(T obj)
        {
            _Write(Level.Error, LF_DEFAULT, obj == null ? "null" : obj.ToString());
        }

        public void LogError<T>(string format, T arg)
        {
            LogError(format, (object)arg);
        }

        public void LogException(Exception ex)
        {
            LogExceptionEx(LF_DEFAULT, ex);
        }

        public void LogExceptionEx(string category, Exception ex)
        {
            _Write(Level.Error, category, ex == null ? "null" : ex.ToString());
        }

        public void LogEx(string category, string format, params object[] args)
        {
            _Write(Level.Log, category, _Format(format, args));
        }

        /// <summary>
        /// Unlike `LogExceptionEx`, this logs the exception at the plain `Log` level.
        /// </summary>
        public void LogEx(string category, Exception ex)
        {
            _Write(Level.Log, category, ex == null ? "null" : ex.ToString());
        }

        public void LogWarningEx(string category, string format, params object[] args)
        {
            _Write(Level.Warning, category, _Format(format, args));
        }

        public void LogErrorEx(string category, string format, params object[] args)
        {
            _Write(Level.Error, category, _Format(format, args));
        }

        public void LogErrorEx<T>(string category, string format, T arg)
        {
            LogErrorEx(category, format, (object)arg);
        }

        /// <summary>
        /// Both values are boxed into a two-element argument array for `{0}` and `{1}`.
        /// </summary>
        public void LogErrorEx<T1, T2>(string category, string format, T1 arg1, T2 arg2)
        {
            LogErrorEx(category, format, (object)arg1, (object)arg2);
        }
    }
}
