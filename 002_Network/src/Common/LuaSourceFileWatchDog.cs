/*
 * Tracks last-write times of Lua source files so callers can tell whether a file on disk differs
 * from the one they loaded. CacheFileTimeStamp records a file's UTC write time, and FileHasChanged
 * compares the current time against that record. File-system events are passed to the Unity main
 * thread through UnityThreadHelper's dispatcher before reaching the instance handler.
 */
using Common.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
namespace Common
{
    public class LuaSourceFileWatchDog
    {
        FileSystemWatcher m_watcher;
        /// <summary>
        /// Keyed by full path; values are UTC file times in 100-nanosecond ticks, so a plain
        /// equality test catches any rewrite.
        /// </summary>
        Dictionary<string, long> m_fileStamps = new Dictionary<string, long>();
        public LuaSourceFileWatchDog()
        {

        }
        ~LuaSourceFileWatchDog()
        {
            if (m_watcher != null)
            {
                m_watcher.Dispose();
                m_watcher = null;
            }
        }
        /// <summary>
        /// Watcher callbacks arrive off the main thread, so the handler is queued on the Unity
        /// dispatcher; with no dispatcher the event is dropped.
        /// </summary>
        void _OnFileChanged(object sender, FileSystemEventArgs e)
        {
            UnityThreadHelper.EnsureHelper();
            if (UnityThreadHelper.Dispatcher != null)
            {
                UnityThreadHelper.Dispatcher.Dispatch(() =>
                {
                    this.OnFileChanged(sender, e);
                });
            }
        }
        public bool CacheFileTimeStamp(string fullPath)
        {
            if (File.Exists(fullPath))
            {
                long fileTime = File.GetLastWriteTimeUtc(fullPath).ToFileTimeUtc();
                m_fileStamps[fullPath] = fileTime;
                return true;
            }
            return false;
        }
        public bool TryGet(string fullPath, out long fileTimeUtc)
        {
            return m_fileStamps.TryGetValue(fullPath, out fileTimeUtc);
        }
        public bool FileHasChanged(string fullPath)
        {
            // With no watcher attached, every file reads as unchanged.
            if (m_watcher == null)
            {
                return false;
            }
            // Lookup uses the forward-slash form, so a stamp matches only when it was cached under
            // that same form.
            fullPath = fullPath.Replace('\\', '/');
            if (File.Exists(fullPath))
            {
                long fileStamp = 0;
                if (m_fileStamps.TryGetValue(fullPath, out fileStamp) == false)
                {
                    return true;
                }
                long newStamp = File.GetLastWriteTimeUtc(fullPath).ToFileTimeUtc();
                if (fileStamp == newStamp)
                {
                    return false;
                }
            }
            // A missing file and a differing stamp both report a change.
            return true;
        }
        void OnFileChanged(object sender, FileSystemEventArgs e)
        {
        }
    }
}
