/*
 * Exposes rows of the "warriortrial" Lua dataset as read-only C# objects keyed by integer id. The
 * static constructor loads the dataset through the shared LuaDatabase. Get and CacheAll build
 * objects with ReadOne, which copies the scalar fields and then runs whichever per-field hooks
 * WarriortrialEx holds, such as the one that fills the first-kill award list. Built objects and
 * the key list sit in static caches that ClearCache and Reload drop. Each Lua read saves and
 * restores the stack top, so the shared stack ends where it began.
 */
using System.IO.Compression;
using System.Collections.Generic;

using UniLua;
using UniLuax;

namespace Database
{
    public class Warriortrial
    {
        private const string DBName = "warriortrial";
        private int m_id;
        private int m_attack;
        private int m_bossid;
        private int m_buff;
        private int m_coinnum;
        private int m_drop;
        private int m_exp;
        private int m_mapid;
        private int m_maxTime;
        private int m_petattack;
        /// <summary>
        /// Integer keys of the dataset. GetKeys fills this on first use, and ClearCache resets it
        /// to null so the next call fetches it again.
        /// </summary>
        private static List<int> m_ids;
        /// <summary>
        /// Objects already built, by id. Get adds each row it reads from Lua, CacheAll fills it in
        /// bulk, and ClearCache empties it.
        /// </summary>
        private static Common.Collections.Generic.Lit.Dictionary<int, Warriortrial> m_idCache;
        private Firstkillaward[] m_firstkillaward;
        private string m_name = string.Empty;

        public Warriortrial()
        {
        }

        /// <summary>
        /// Runs once, before the type is first used. It creates the caches and loads the dataset,
        /// and records the type with DBLoadedItems only when that load succeeds.
        /// </summary>
        static Warriortrial()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Warriortrial>();

            if (LuaDatabase.sharedInstance.Load(DBName))
            {
            DBLoadedItems.MarkAutoLoaded(DBName, typeof(Warriortrial));
            }
        }

        public int id
        {
            get { return m_id; }
        }

        public int attack
        {
            get { return m_attack; }
        }

        public int bossid
        {
            get { return m_bossid; }
        }

        public int buff
        {
            get { return m_buff; }
        }

        public int coinnum
        {
            get { return m_coinnum; }
        }

        public int drop
        {
            get { return m_drop; }
        }

        public int exp
        {
            get { return m_exp; }
        }

        public int mapid
        {
            get { return m_mapid; }
        }

        public int maxTime
        {
            get { return m_maxTime; }
        }

        public string name
        {
            get { return m_name; }
        }

        public int petattack
        {
            get { return m_petattack; }
        }

        public static string DbName
        {
            get { return DBName; }
        }

        public static Common.Collections.Generic.Lit.Dictionary<int, Warriortrial> idCacheData
        {
            get { return m_idCache; }
        }

        // 强制触发静态构造函数
        public static void Touch()
        {
        }

        public static bool EnsureLoaded()
        {
            return LuaDatabase.sharedInstance.Load(DBName);
        }

        public static bool Load()
        {
            return LuaDatabase.sharedInstance.Load(DBName);
        }

        public static bool IsLoaded()
        {
            return LuaDatabase.sharedInstance.IsLoaded(DBName);
        }

        public static bool Unload()
        {
            return LuaDatabase.sharedInstance.Unload(DBName);
        }

        /// <summary>
        /// The cache is cleared after the Lua reload so that Get stops returning objects built from
        /// the old data. The reload result is returned whether it succeeded or not.
        /// </summary>
        public static bool Reload()
        {
            bool result = LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return result;
        }

        /// <summary>
        /// Rebuilds the cache from every integer key. The cache is emptied first and the dataset
        /// table is pushed. For each id the iteration yields, the value on the stack top is read
        /// into an object, and values that are not tables are skipped. The finally block restores
        /// the stack top even if a read throws. Returns the cached count, e.g. 3 when ids 1, 2 and
        /// 3 are all tables.
        /// </summary>
        public static int CacheAll()
        {
            ClearCache();
            var db = LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            int oldTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                LuaDatabase.LuaTable_iForEach(L, delegate (ILuaState _L, int id) {
                    using (var q = db.CreateQuery(-1))
                    {
                        var data = ReadOne(q, id);
                        if (data != null)
                        {
                            m_idCache.Add(id, data);
                        }
                    }
                });
            }
            finally
            {
                db.SetLuaTop(oldTop);
            }
            return m_idCache.Count;
        }

        public static void ClearCache()
        {
            m_idCache.Clear();
            m_ids = null;
        }

        /// <summary>
        /// Reports zero and leaves the dictionary cache untouched.
        /// </summary>
        public static int Sweep(bool force = false)
        {
            return 0;
        }

        /// <summary>
        /// The key list is fetched once and then shared, so sort and pred only shape that first
        /// fetch. With sort set, a sorted copy is returned and the shared list keeps its order,
        /// e.g. cached [3,1,2] gives a new [1,2,3]. Without sort the cached list itself is
        /// returned, so a caller who changes it changes what later calls see.
        /// </summary>
        public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
        {

            if (m_ids == null)
            {
                m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
            }

            List<int> result = m_ids;
            if(sort)
            {
                var count = m_ids.Count;
                result = new List<int>(count);
                for(int i=0; i<count; i++)
                {
                    result.Add(m_ids[i]);
                }

                if (pred == null)
                    result.Sort();
                else
                    result.Sort(pred);
            }

            return result;
        }
      
        /// <summary>
        /// Returns null when the queried value is not a table. The name is passed through
        /// Dataset.DecodeFromUtf8 before it is stored, and the other fields are read as raw ints.
        /// </summary>
        private static Warriortrial ReadOne(LuaDatabase.Query q, int id)
        {
            if (q.IsTable())
            {
                var o = new Warriortrial();
                o.m_id = id;
                o.m_attack = q.RawGetInt("attack");
                o.m_bossid = q.RawGetInt("bossid");
                o.m_buff = q.RawGetInt("buff");
                o.m_coinnum = q.RawGetInt("coinnum");
                o.m_drop = q.RawGetInt("drop");
                o.m_exp = q.RawGetInt("exp");
                o.m_mapid = q.RawGetInt("mapid");
                o.m_maxTime = q.RawGetInt("maxTime");
                o.m_name = Dataset.DecodeFromUtf8(q.RawGetString("name"));
                o.m_petattack = q.RawGetInt("petattack");
                    // Each hook runs only if WarriortrialEx holds a delegate for it. Its static
                    // constructor sets only the Coordinate and firstkillaward hooks, so the
                    // golden, gold and purple checks find null and are skipped.
                    if(WarriortrialEx.onLoadComplexField_golden != null) {WarriortrialEx.onLoadComplexField_golden(o, q);}
                    if(WarriortrialEx.onLoadComplexField_gold != null) {WarriortrialEx.onLoadComplexField_gold(o, q);}
                    if(WarriortrialEx.onLoadComplexField_Coordinate != null) {WarriortrialEx.onLoadComplexField_Coordinate(o, q);}
                    if(WarriortrialEx.onLoadComplexField_firstkillaward != null) {WarriortrialEx.onLoadComplexField_firstkillaward(o, q);}
                    if(WarriortrialEx.onLoadComplexField_purple != null) {WarriortrialEx.onLoadComplexField_purple(o, q);}
                return o;
            }
            return null;
        }

        /// <summary>
        /// Id 0 returns null at once, and a cache hit returns the stored object. Otherwise the row
        /// is pushed. A non-table value is removed from the stack and null is returned without
        /// caching, so a missing id is looked up in Lua again on every call. A table row is read,
        /// cached and returned.
        /// </summary>
        public static Warriortrial Get(int id)
        {
            if(id == 0)
            {
                return null;
            }

            Warriortrial data = null;
            if(m_idCache.TryGetValue(id, out data))
            {
                return data;
            }

            var db = LuaDatabase.sharedInstance;

            int oldTop = db.PushDatasetValue(DBName, id);
            var _L = db.GetLuaState();
            if (!_L.IsTable(oldTop))
            {
                _L.Remove(oldTop);
                return null;
            }

            using (var q = db.CreateQuery(oldTop))
            {
                data = ReadOne(q, id);
                if(data != null)
                {
                    m_idCache.Add(id, data);
                    return data;
                }
            }
            return null;
        }
        public Firstkillaward[] firstkillaward
        {
            get { return m_firstkillaward; }
        }

        internal static void onLoadComplexField_Coordinate(Warriortrial data, UniLuax.LuaDatabase.Query q)
        {
        }

        /// <summary>
        /// Pushes the row's firstkillaward field and, when it is a table, reads it as an array of
        /// pairs. Element 0 of each pair becomes m_id and element 1 becomes m_num, e.g.
        /// {{1001,5},{1002,2}} gives two entries. When the field is absent or not a table, the
        /// array stays null. The finally block restores the stack top, which removes the pushed
        /// field.
        /// </summary>
        internal static void onLoadComplexField_firstkillaward(Warriortrial data, UniLuax.LuaDatabase.Query q)
        {
            var _L = q.LuaState;
            int oldTop = _L.GetTop();
            try
            {
                q.GetField("firstkillaward");
                if (_L.IsTable(-1))
                {
                    Common.DataTable t = new Common.DataTable();
                    Dataset.ReadLuaArray(_L, t);
                    data.m_firstkillaward = new Firstkillaward[t.GetArrayCount()];
                    for (int i = 0; i < t.GetArrayCount(); i++)
                    {
                        data.m_firstkillaward[i] = new Firstkillaward();
                        Common.DataTable pair = t.GetTable(i);
    	                data.m_firstkillaward[i].m_id = pair.GetValue(0).ToInteger();
    	                data.m_firstkillaward[i].m_num = pair.GetValue(1).ToInteger();
                    }
                }
            }
            finally
            {
                _L.SetTop(oldTop);
            }
        }

        /// <summary>
        /// One first-kill award entry, holding an id and a count.
        /// </summary>
        public class Firstkillaward
        {
	        public int m_id;
	        public int m_num;
        }
    }

    /// <summary>
    /// Holds the per-field load hooks that ReadOne calls after the scalar fields. Only getters are
    /// exposed, so the hooks are fixed by the static constructor.
    /// </summary>
    public class WarriortrialEx
    {
        public delegate void LoadComplexField(Warriortrial data, UniLuax.LuaDatabase.Query q);
        private static LoadComplexField OnLoadComplexField_golden;
        private static LoadComplexField OnLoadComplexField_gold;
        private static LoadComplexField OnLoadComplexField_Coordinate;
        private static LoadComplexField OnLoadComplexField_firstkillaward;
        private static LoadComplexField OnLoadComplexField_purple;

        public WarriortrialEx()
        {
        }

        /// <summary>
        /// Links the Coordinate and firstkillaward hooks to Warriortrial's handlers. The Coordinate
        /// handler has an empty body.
        /// </summary>
        static WarriortrialEx()
        {
            OnLoadComplexField_Coordinate = Warriortrial.onLoadComplexField_Coordinate;
            OnLoadComplexField_firstkillaward = Warriortrial.onLoadComplexField_firstkillaward;
        }

        public static LoadComplexField onLoadComplexField_golden
        {
            get { return OnLoadComplexField_golden; }
        }

        public static LoadComplexField onLoadComplexField_gold
        {
            get { return OnLoadComplexField_gold; }
        }

        public static LoadComplexField onLoadComplexField_Coordinate
        {
            get { return OnLoadComplexField_Coordinate; }
        }

        public static LoadComplexField onLoadComplexField_firstkillaward
        {
            get { return OnLoadComplexField_firstkillaward; }
        }

        public static LoadComplexField onLoadComplexField_purple
        {
            get { return OnLoadComplexField_purple; }
        }
    }
}
