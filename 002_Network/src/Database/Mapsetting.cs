/*
 * Reads mapsetting rows from the shared Lua database into Mapsetting objects: scene resources,
 * camera angles, entry limits and links between maps. Get(int) reads and caches a row by id. The
 * name lookups walk every id in ascending order through that same Get, and GetBitPlanes scans the
 * cache, filling it with CacheAll when it is empty. ReadOne copies the plain columns and
 * equipdropid itself, then hands the row to optional MapsettingEx hooks that fill the composite
 * fields. ClearCache and Reload drop both static caches.
 */
using System.Collections.Generic;

namespace Database
{
    public class Mapsetting
    {
        const string DBName = "mapsetting";

        #region properties

        public int id { get { return m_id; } }
        public string name { get { return m_name; } }
        public string show_name { get { return m_show_name; } }
        public string desc { get { return m_desc; } }
        public int type { get { return m_type; } }
        public int subtype { get { return m_subtype; } }
        public string res { get { return m_res; } }
        public string res2 { get { return m_res2; } }
        public string pathgrid { get { return m_pathgrid; } }
        public string mapinfo { get { return m_mapinfo; } }
        public string music { get { return m_music; } }
        public string ambient { get { return m_ambient; } }
        public string useminimap { get { return m_useminimap; } }
        public float cam_yaw { get { return m_cam_yaw; } }
        public float cam_pitch { get { return m_cam_pitch; } }
        public float cam_yawmove { get { return m_cam_yawmove; } }
        public int need_view { get { return m_need_view; } }
        public int finish_time { get { return m_finish_time; } }
        public int playerEnter_MinLevel { get { return m_playerEnter_MinLevel; } }
        public int Belongto { get { return m_Belongto; } }
        public int pkflag { get { return m_pkflag; } }
        public int IsConvey { get { return m_IsConvey; } }
        public int Opencondition { get { return m_Opencondition; } }
        public int Sparameter { get { return m_Sparameter; } }
        public int WorldMapx { get { return m_WorldMapx; } }
        public int WorldMapy { get { return m_WorldMapy; } }
        public int daily_entercount { get { return m_daily_entercount; } }

        private int m_id = 0;
        private string m_name = string.Empty;
        private string m_show_name = string.Empty;
        private string m_desc = string.Empty;
        private int m_type = 0;
        private int m_subtype = 0;
        private string m_res = string.Empty;
        private string m_res2 = string.Empty;
        private string m_pathgrid = string.Empty;
        private string m_mapinfo = string.Empty;
        private string m_music = string.Empty;
        private string m_ambient = string.Empty;
        private string m_useminimap = string.Empty;
        private float m_cam_yaw = 0f;
        private float m_cam_pitch = 0f;
        private float m_cam_yawmove = 0f;
        private int m_need_view = 0;
        private int m_finish_time = 0;
        private int m_playerEnter_MinLevel = 0;
        private int m_Belongto = 0;
        private int m_pkflag = 0;
        private int m_IsConvey = 0;
        private int m_Opencondition = 0;
        private int m_Sparameter = 0;
        private int m_WorldMapx = 0;
        private int m_WorldMapy = 0;
        private int m_daily_entercount = 0;

        #endregion

        public static string DbName
        {
            get
            {
                return DBName;
            }
        }

        static List<int> m_ids;
        /// <summary>
        /// Rows read so far, by id. Find adds every row it passes, and GetBitPlanes may rebuild the
        /// whole cache.
        /// </summary>
        static Common.Collections.Generic.Lit.Dictionary<int, Mapsetting> m_idCache;
        public static Common.Collections.Generic.Lit.Dictionary<int, Mapsetting> idCacheData
        {
            get { return m_idCache; }
        }

#region Load

        public static void Touch() { }

        public static bool EnsureLoaded()
        {
            return UniLuax.LuaDatabase.sharedInstance.Load(DBName);
        }

        public static bool Load()       { return UniLuax.LuaDatabase.sharedInstance.Load(DBName); }
        public static bool IsLoaded()   { return UniLuax.LuaDatabase.sharedInstance.IsLoaded(DBName); }
        public static bool Unload()     { return UniLuax.LuaDatabase.sharedInstance.Unload(DBName); }
        /// <summary>
        /// Clears the caches after reloading, whatever the result, so Find and GetBitPlanes work on
        /// fresh rows.
        /// </summary>
        public static bool Reload()
        {
            bool ret = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
            ClearCache();
            return ret;
        }

        /// <summary>
        /// Creates the cache before any lookup. The type is marked auto-loaded only when Load
        /// succeeds.
        /// </summary>
        static Mapsetting()
        {
            m_ids = null;
            m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Mapsetting>();

            if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(Mapsetting));
        }

        public static int CacheAll()
        {
            ClearCache();

            var db = UniLuax.LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            // Restoring the saved top in finally keeps the Lua stack balanced even when a row read
            // or a hook throws.
            int saveTop = db.GetLuaTop();
            try
            {
                db.PushDataset(DBName);
                UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
                {
                    using (var q = db.CreateQuery(-1))
                    {
                        var item = ReadOne(q, id);
                        if (item != null)
                        {
                            m_idCache.Add(id, item);
                        }
                    }
                });
            }
            finally
            {
                db.SetLuaTop(saveTop);
            }

            return m_idCache.Count;
        }

        public static void ClearCache()
        {
            m_idCache.Clear();
            m_ids = null;
        }

        public static int Sweep(bool force = false)
        {
            return 0;
        }

        /// <summary>
        /// Find relies on the sorted branch, which returns a copy in ascending order. Unsorted
        /// calls return the shared cached list itself.
        /// </summary>
        public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
        {
            if (m_ids == null)
                m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);

            var keys = m_ids;
            if (sort)
            {
                int count = m_ids.Count;
                keys = new List<int>(count);
                for (int i = 0; i < count; i++)
                {
                    keys.Add(m_ids[i]);
                }

                if (pred == null)
                    keys.Sort();
                else
                    keys.Sort(pred);
            }

            return keys;
        }

        private static Mapsetting ReadOne(UniLuax.LuaDatabase.Query q, int id)
        {
            if (!q.IsTable())
                return null;

            var item = new Mapsetting();
            item.m_id = id;
            item.m_name = Database.Dataset.DecodeFromUtf8(q.RawGetString("name"));
            item.m_show_name = Database.Dataset.DecodeFromUtf8(q.RawGetString("show_name"));
            item.m_desc = Database.Dataset.DecodeFromUtf8(q.RawGetString("desc"));
            item.m_type = q.RawGetInt("type");
            item.m_subtype = q.RawGetInt("subtype");
            // res, res2, pathgrid, mapinfo, music, ambient and useminimap are kept as read. Only
            // name, show_name and desc go through DecodeFromUtf8.
            item.m_res = q.RawGetString("res");
            item.m_res2 = q.RawGetString("res2");
            item.m_pathgrid = q.RawGetString("pathgrid");
            item.m_mapinfo = q.RawGetString("mapinfo");
            item.m_music = q.RawGetString("music");
            item.m_ambient = q.RawGetString("ambient");
            item.m_useminimap = q.RawGetString("useminimap");
            item.m_cam_yaw = q.RawGetFloat("cam_yaw");
            item.m_cam_pitch = q.RawGetFloat("cam_pitch");
            item.m_cam_yawmove = q.RawGetFloat("cam_yawmove");
            item.m_need_view = q.RawGetInt("need_view");
            item.m_finish_time = q.RawGetInt("finish_time");
            item.m_playerEnter_MinLevel = q.RawGetInt("playerEnter_MinLevel");
            item.m_Belongto = q.RawGetInt("Belongto");
            item.m_pkflag = q.RawGetInt("pkflag");
            item.m_IsConvey = q.RawGetInt("IsConvey");
            item.m_Opencondition = q.RawGetInt("Opencondition");
            item.m_Sparameter = q.RawGetInt("Sparameter");
            item.m_WorldMapx = q.RawGetInt("WorldMapx");
            item.m_WorldMapy = q.RawGetInt("WorldMapy");
            item.m_daily_entercount = q.RawGetInt("daily_entercount");
            // Read directly before the hooks run, so it is set even when the equipdropid hook is
            // null.
            item.m_equipdropid = Database.Dataset.LoadArray("equipdropid", q);
            // Each hook gets the new item and the same query after the plain columns are set. A
            // null hook skips its field: drop_show stays null, and m_lstCopySubCondition and the
            // monster and object lists stay empty. The internal LoadComplexField_ methods below
            // take the same arguments.
            if (MapsettingEx.onLoadComplexField_drop_show != null)
                MapsettingEx.onLoadComplexField_drop_show(item, q);
            if (MapsettingEx.onLoadComplexField_scheduleConf != null)
                MapsettingEx.onLoadComplexField_scheduleConf(item, q);
            if (MapsettingEx.onLoadComplexField_equipdropid != null)
                MapsettingEx.onLoadComplexField_equipdropid(item, q);
            if (MapsettingEx.onLoadComplexField_monster_element != null)
                MapsettingEx.onLoadComplexField_monster_element(item, q);

            return item;
        }

        /// <summary>
        /// The first map (by id) named levelName (the map name its minimap file carries); null when none is.
        /// </summary>
        public static Mapsetting Get(string levelName)
        {
            return Find(levelName, null);
        }

        /// <summary>
        /// The first map (by id) of the given type named levelName (the map name its minimap file carries); null when none is.
        /// </summary>
        public static Mapsetting Get(string levelName, TMapType type)
        {
            return Find(levelName, type);
        }

        /// <summary>
        /// Returns the first row whose name equals levelName (an exact, case-sensitive match) and,
        /// when a type is given, whose GetMapType matches. If ids 10 and 3 are both named "town",
        /// id 3 is returned. Every row read on the way is cached, so a failed search reads and
        /// caches the whole dataset.
        /// </summary>
        static Mapsetting Find(string levelName, TMapType? type)
        {
            if (string.IsNullOrEmpty(levelName))
                return null;
            List<int> keys = GetKeys(true);
            for (int i = 0; i < keys.Count; i++)
            {
                // This call goes to Get(int), not the name overloads.
                Mapsetting map = Get(keys[i]);
                if (map != null && (type == null || map.GetMapType() == type.Value) && map.name == levelName)
                    return map;
            }
            return null;
        }

        /// <summary>
        /// Returns null for id 0 or for a value that is not a table. The first successful read is
        /// cached, which is also what fills the cache during Find.
        /// </summary>
        public static Mapsetting Get(int id)
        {
            if (id == 0)
                return null;

            Mapsetting item = null;
            if (m_idCache.TryGetValue(id, out item))
                return item;

            var db = UniLuax.LuaDatabase.sharedInstance;
            int idx = db.PushDatasetValue(DBName, id);

            var L = db.GetLuaState();
            // The pushed value is removed before returning null, so a miss leaves the Lua stack as
            // it was.
            if (!L.IsTable(idx))
            {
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

#endregion

        /// <summary>
        /// Map types compared against the type column.
        /// </summary>
        public enum mType
        {
            T_PLAY = 3,
        }

        /// <summary>
        /// Set only by LoadComplexField_drop_show, so it is null when that hook is not installed.
        /// </summary>
        private Common.DataTable m_drop_show;
        private Common.DataTable m_equipdropid;
        /// <summary>
        /// Both lists start empty and only LoadComplexField_monster_element adds to them, so their
        /// getters never return null.
        /// </summary>
        private List<int> m_monsterIds = new List<int>();
        private List<int> m_objIds = new List<int>();

        /// <summary>
        /// (condition, parameter) pairs of the copy's schedule, in dataset order.
        /// </summary>
        public List<KeyValuePair<int, int>> m_lstCopySubCondition = new List<KeyValuePair<int, int>>();

        public Common.DataTable drop_show { get { return m_drop_show; } }
        public Common.DataTable equipdropid { get { return m_equipdropid; } }

        /// <summary>
        /// A plain cast of the type column. A number with no named TMapType member still comes back
        /// as that value.
        /// </summary>
        public TMapType GetMapType()
        {
            return (TMapType)m_type;
        }

        /// <summary>
        /// The scene the map loads.
        /// </summary>
        public string GetLevelName()
        {
            return m_res;
        }

        /// <summary>
        /// The path grid file of the map's scene; the scene name when the row names none.
        /// </summary>
        public string GetPathGridSuffix()
        {
            // For example, an empty pathgrid with res "forest_01" gives "forest_01", and a
            // pathgrid of "forest_grid" gives "forest_grid".
            return string.IsNullOrEmpty(m_pathgrid) ? m_res : m_pathgrid;
        }

        /// <summary>
        /// The map info file of the map's scene; the scene name when the row names none.
        /// </summary>
        public string GetMapInfoSuffix()
        {
            return string.IsNullOrEmpty(m_mapinfo) ? m_res : m_mapinfo;
        }

        /// <summary>
        /// The planes that belong to this map (rows of type Planes whose Belongto is this id).
        /// </summary>
        public List<Mapsetting> GetBitPlanes()
        {
            // CacheAll runs only when the cache is empty, and it rebuilds the cache with new
            // instances. Matching by m_id still works after that. If the cache already holds some
            // rows, only those rows are scanned.
            if (m_idCache.Count == 0)
                CacheAll();
            List<Mapsetting> planes = new List<Mapsetting>();
            // Walks the cache's own iterator, calling Next until it tests false.
            var it = m_idCache.Begin();
            while (it)
            {
                // A row is a plane of this map when its Belongto equals this id and its type is
                // Planes. The order of the result follows the cache's iteration order.
                if (it.Value.m_Belongto == m_id && it.Value.GetMapType() == TMapType.Planes)
                    planes.Add(it.Value);
                it.Next();
            }
            return planes;
        }

        /// <summary>
        /// Returns the internal list, not a copy, so a caller's changes stay in the cached row.
        /// </summary>
        public List<int> GetAdditionalMonsterIds()
        {
            return m_monsterIds;
        }

        public List<int> GetAdditionalObjIds()
        {
            return m_objIds;
        }

        internal static void LoadComplexField_drop_show(Mapsetting data, UniLuax.LuaDatabase.Query q)
        {
            data.m_drop_show = Database.Dataset.LoadArray("drop_show", q);
        }

        /// <summary>
        /// scheduleConf = { {condition, parameter}, ... }
        /// </summary>
        internal static void LoadComplexField_scheduleConf(Mapsetting data, UniLuax.LuaDatabase.Query q)
        {
            Common.DataTable t = Database.Dataset.LoadArray("scheduleConf", q);
            if (t == null)
                return;
            // Entries that are not tables are skipped, so the list can be shorter than the array.
            // For example, {{1, 20}, {2, 0}} adds (1, 20) and then (2, 0).
            for (int i = 0; i < t.GetArrayCount(); i++)
            {
                Common.DataTable pair = t.GetTable(i);
                if (pair != null)
                    data.m_lstCopySubCondition.Add(new KeyValuePair<int, int>(pair.GetInteger(0), pair.GetInteger(1)));
            }
        }

        /// <summary>
        /// monster_element = { monster = {ids...}, obj = {ids...} }: the monsters and objects
        /// the map shows besides those the server sends.
        /// </summary>
        internal static void LoadComplexField_monster_element(Mapsetting data, UniLuax.LuaDatabase.Query q)
        {
            // Each sub-array is optional, and a missing monster or obj table adds nothing. Ids are
            // appended, which is correct only because ReadOne passes a fresh item each time. For
            // example, {monster = {101, 102}, obj = {7}} gives monster ids 101 and 102 and object
            // id 7.
            Common.DataTable t = Database.Dataset.LoadArray("monster_element", q);
            if (t == null)
                return;
            Common.DataTable monsters = t.GetTable("monster");
            for (int i = 0; monsters != null && i < monsters.GetArrayCount(); i++)
                data.m_monsterIds.Add(monsters.GetInteger(i));
            Common.DataTable objs = t.GetTable("obj");
            for (int i = 0; objs != null && i < objs.GetArrayCount(); i++)
                data.m_objIds.Add(objs.GetInteger(i));
        }

    }
}
