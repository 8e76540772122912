/*
 * Looks up help text by string id in the "helpText" Lua dataset and caches each entry it finds. It
 * has no static constructor: Get loads the dataset itself on the first miss, and only ClearCache
 * empties the cache.
 */
using System.Collections.Generic;

namespace Database
{
    /// <summary>
    /// The help panel's entry names, keyed by the lower-case name the panel's objects carry; chinese
    /// is the text shown for it.
    /// </summary>
    public class HelpText
    {
        const string DBName = "helpText";

        public string id { get { return m_id; } }
        public string chinese { get { return m_chinese; } }

        private string m_id = string.Empty;
        private string m_chinese = string.Empty;

        /// <summary>
        /// The cache is created with the class, so Get and ClearCache work before any load.
        /// </summary>
        static Common.Collections.Generic.Lit.Dictionary<string, HelpText> m_idCache = new Common.Collections.Generic.Lit.Dictionary<string, HelpText>();

        public static bool EnsureLoaded()
        {
            return UniLuax.LuaDatabase.sharedInstance.Load(DBName);
        }

        public static void ClearCache()
        {
            m_idCache.Clear();
        }

        private static HelpText ReadOne(UniLuax.LuaDatabase.Query q, string id)
        {
            if (!q.IsTable())
                return null;

            var item = new HelpText();
            item.m_id = id;
            item.m_chinese = Database.Dataset.DecodeFromUtf8(q.RawGetString("chinese"));
            return item;
        }

        public static HelpText Get(string id)
        {
            // Null or empty ids return null without a lookup.
            if (string.IsNullOrEmpty(id))
                return null;

            HelpText item = null;
            if (m_idCache.TryGetValue(id, out item))
                return item;

            var db = UniLuax.LuaDatabase.sharedInstance;
            // Load runs on every cache miss. If it fails, null is returned and nothing is pushed
            // on the Lua stack.
            if (!db.Load(DBName))
                return null;
            int idx = db.PushDatasetValue(DBName, id);

            var L = db.GetLuaState();
            if (!L.IsTable(idx))
            {
                // A non-table value is popped and null is returned; misses are not cached.
                L.Remove(idx);
                return null;
            }

            using (var q = db.CreateQuery(idx))
            {
                item = ReadOne(q, id);
                if (item != null)
                {
                    m_idCache.Add(id, item);
                    return item;
                }
            }

            return null;
        }
    }
}
