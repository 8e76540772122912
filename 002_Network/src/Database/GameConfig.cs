/*
 * Wraps four datasets held in a Lua-based database as read-only C# record types, and every type
 * repeats the same static machinery. ReadOne builds a record from a Lua table by copying each
 * column, by key, into a private member that a getter exposes. Get first checks a per-type
 * dictionary cache and otherwise pushes the dataset row onto the Lua stack and reads it. CacheAll
 * fills that cache from the whole dataset in one pass, and GetKeys keeps its own cached id list.
 * ClearCache, called by Reload and CacheAll, drops both caches, and each type's static constructor
 * loads its dataset when the type is first used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniLuax;
using UniLua;

namespace Database
{
    /// <summary>
    /// BattlePropInfo.
    /// </summary>
	public class BattlePropInfo
	{
        /// <summary>
        /// Dataset name passed to every LuaDatabase call in this class; DbName exposes it and the
        /// static constructor registers the type under it.
        /// </summary>
        private const string DBName = "battlePropInfo";
        /// <summary>
        /// Getters are read-only and their values are fixed when ReadOne builds the instance; id is
        /// the lookup key handed to ReadOne, not a column read from the row.
        /// </summary>
        public int id { get { return m_id; } }
        public float baseValue { get { return m_baseValue; } }
        public string desc { get { return m_desc; } }
        public int display { get { return m_display; } }
        public int formulaIndex { get { return m_formulaIndex; } }
        public float maxNum { get { return m_maxNum; } }
        public string minitips { get { return m_minitips; } }
        public float minNum { get { return m_minNum; } }
        public int ownerType { get { return m_ownerType; } }
        public int Propclass { get { return m_Propclass; } }
        public int RolePanelShow { get { return m_RolePanelShow; } }
        public int sequence { get { return m_sequence; } }

        /// <summary>
        /// The body is empty: calling it only makes the runtime run the static constructor, which
        /// loads the dataset, without reading any row.
        /// </summary>
        public static void Touch() { return; }
        public static string DbName { get{ return DBName; } }
        /// <summary>
        /// EnsureLoaded and Load make the same call, and both return whatever LuaDatabase.Load
        /// reports for this dataset.
        /// </summary>
        public static bool EnsureLoaded() { return LuaDatabase.sharedInstance.Load(DBName); }
        public static bool Load(){ return LuaDatabase.sharedInstance.Load(DBName); }
        public static bool IsLoaded() { return LuaDatabase.sharedInstance.IsLoaded(DBName); }
        /// <summary>
        /// Unload leaves m_idCache and m_ids as they are, so Get and GetKeys keep returning
        /// previously cached records and keys until ClearCache runs.
        /// </summary>
        public static bool Unload() { return LuaDatabase.sharedInstance.Unload(DBName); }
        /// <summary>
        /// The caches are cleared after reloading whether or not Reload succeeded, so Get reads
        /// rows afresh; instances that callers already hold keep their old values.
        /// </summary>
        public static bool Reload(){ bool b = LuaDatabase.sharedInstance.Reload(DBName); ClearCache(); return b; }
        
        /// <summary>
        /// Fills m_idCache with every table-valued row and returns the cache size; for example, a
        /// dataset with three table rows and one non-table value yields 3. The stack height is
        /// saved first and restored in finally, so the pushed dataset is popped even if reading a
        /// row throws.
        /// </summary>
        public static int CacheAll()
        {
            // Clearing first keeps rows from an earlier fill from being added a second time.
            ClearCache();
            var db = LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            var top = db.GetLuaTop();
            try {
                db.PushDataset(DBName);
                LuaDatabase.LuaTable_iForEach(L, (_L, id) => {
                    // The query reads the value at the top of the stack (index -1) for the id the
                    // lambda is handed, and it is disposed before the next row.
                    using (var q = db.CreateQuery(-1)) {
                        var elem = ReadOne(q, id);
                        // Rows that are not tables make ReadOne return null and are skipped rather
                        // than cached.
                        if (elem != null) {
                            m_idCache.Add(id, elem);
                        }
                    }
                });
            }
            finally {
                db.SetLuaTop(top);
            }
            return m_idCache.Count;
        }

        /// <summary>
        /// Drops both caches; the key list is refetched on the next GetKeys, and records are
        /// rebuilt on the next Get or CacheAll.
        /// </summary>
        public static void ClearCache()
        {
            m_idCache.Clear();
            m_ids = null;
        }

        /// <summary>
        /// Sweep this instance.
        /// currently do nothing.
        /// </summary>
        public static int Sweep(bool force = false)
        {
            // Ignores force and always reports zero, so calling it frees nothing.
            return 0;
        }

        /// <summary>
        /// The first call fetches the keys into m_ids, passing that call's sort and pred along, and
        /// later calls reuse the list until ClearCache. With sort false the cached list itself is
        /// returned, so callers must not change it.
        /// </summary>
        public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
        {
            if(m_ids == null)
                m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);

            var ids = m_ids;
            // do not pollute the cached data
            if(sort) {
                // Sorting works on a copy: if m_ids holds [5, 2, 9], sort with no pred returns a
                // new [2, 5, 9] while m_ids keeps [5, 2, 9].
                var count = m_ids.Count;
                ids = new List<int>(count);
                for(int i=0; i<count; ++i){
                    ids.Add(m_ids[i]);
                }
                // A null pred gives the default ascending int order; otherwise pred alone decides
                // the order.
                if(pred==null)
                    ids.Sort();
                else
                    ids.Sort(pred);
            }
            return ids;
        }

        /// <summary>
        /// Builds one record from the query's current value, or returns null when that value is not
        /// a Lua table. Each key string must match the dataset's column name exactly.
        /// </summary>
        private static BattlePropInfo ReadOne(LuaDatabase.Query q, int id)
        {
            if(q.IsTable()) {
                BattlePropInfo data = new BattlePropInfo();
                // id comes from the caller, not from the row, so a record's id always equals the
                // key it was looked up by.
                data.m_id = id;
                data.m_baseValue = q.RawGetFloat("baseValue");
                // Text columns go through Dataset.DecodeFromUtf8 before being stored, while
                // numeric columns are stored as read.
                data.m_desc = Dataset.DecodeFromUtf8(q.RawGetString("desc"));
                data.m_display = q.RawGetInt("display");
                data.m_formulaIndex = q.RawGetInt("formulaIndex");
                data.m_maxNum = q.RawGetFloat("maxNum");
                data.m_minitips = Dataset.DecodeFromUtf8(q.RawGetString("minitips"));
                data.m_minNum = q.RawGetFloat("minNum");
                data.m_ownerType = q.RawGetInt("ownerType");
                data.m_Propclass = q.RawGetInt("Propclass");
                data.m_RolePanelShow = q.RawGetInt("RolePanelShow");
                data.m_sequence = q.RawGetInt("sequence");
                return data;
            }
            return null;
        }

        /// <summary>
        /// Get the specified id.
        /// </summary>
        /// <param name="id">Identifier.</param>
        public static BattlePropInfo Get(int id)
        {
            // Zero counts as no id: the method returns null without touching the cache or the Lua
            // state.
            if (id == 0) {
                return null;
            }

            BattlePropInfo e = null;
            // A cache hit returns the same shared instance each time, so all callers see one
            // object per id.
            if(m_idCache.TryGetValue(id, out e)) {
                return e;
            }

            var db = LuaDatabase.sharedInstance;
            // The row value is left on the Lua stack, and its returned index is used by both the
            // table check and the query.
            int top = db.PushDatasetValue(DBName, id);
            var L = db.GetLuaState();
            // A missing or non-table row is popped again so the stack does not grow, and null is
            // returned. Misses are not cached, so each repeated lookup goes back to Lua.
            if(!L.IsTable(top)){
                L.Remove(top);
                return null;
            }

            // Only the first successful read of an id is added to the cache; later calls are
            // answered by the hit check above.
            using (var q = db.CreateQuery(top)) {
                var elem = ReadOne(q, id);
                if (elem != null) {
                    m_idCache.Add(id, elem);
                    return elem;
                }
            }
            return null;
        }

        #region UI Logic. Add your code here.
        #endregion

        #region Data members. DO NOT MODIFY.
        // data members
        private int m_id;
        private float m_baseValue;
        /// <summary>
        /// Strings start empty rather than null, and ReadOne overwrites them whenever it builds a
        /// record.
        /// </summary>
        private string m_desc = string.Empty;
        private int m_display;
        private int m_formulaIndex;
        private float m_maxNum;
        private string m_minitips = string.Empty;
        private float m_minNum;
        private int m_ownerType;
        private int m_Propclass;
        private int m_RolePanelShow;
        private int m_sequence;
        #endregion

        #region Private variables
        /// <summary>
        /// Key list cached by GetKeys; null means it has not been fetched yet or was cleared.
        /// </summary>
        private static List<int> m_ids = null;
        /// <summary>
        /// Per-type record cache keyed by id, filled by Get and CacheAll and emptied by ClearCache.
        /// </summary>
        private static Common.Collections.Generic.Lit.Dictionary<int, BattlePropInfo> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, BattlePropInfo>();
        /// <summary>
        /// Exposes the live cache, not a copy: adding or removing entries through it changes what
        /// Get returns.
        /// </summary>
        public static Common.Collections.Generic.Lit.Dictionary<int, BattlePropInfo> idCacheData 
        {
            get {
                return m_idCache;
            }
        }
        #endregion

        #region Static constructor
        /// <summary>
        /// Runs once, before the type is first used. When Load returns false it returns early, so
        /// the type is registered with DBLoadedItems only after a successful load.
        /// </summary>
        static BattlePropInfo()
        {
            if(!LuaDatabase.sharedInstance.Load(DBName))
                return;
                
            
            DBLoadedItems.MarkAutoLoaded(DBName, typeof(BattlePropInfo));    
        }
        #endregion
    }

    /// <summary>
    /// Battlepower.
    /// </summary>
	public class Battlepower
	{
        /// <summary>
        /// Same record pattern as BattlePropInfo, over the battlepower dataset, with every column
        /// read as an int.
        /// </summary>
        private const string DBName = "battlepower";
        public int id { get { return m_id; } }
        public int equipaddpower { get { return m_equipaddpower; } }
        public int equipbasepower { get { return m_equipbasepower; } }
        public int equipintpower { get { return m_equipintpower; } }
        public int fashion { get { return m_fashion; } }
        public int gempower { get { return m_gempower; } }
        public int godpower { get { return m_godpower; } }
        public int LegionSkills { get { return m_LegionSkills; } }
        public int petequippower { get { return m_petequippower; } }
        public int petlvpower { get { return m_petlvpower; } }
        public int playerlvpower { get { return m_playerlvpower; } }
        public int sqpower { get { return m_sqpower; } }
        public int sqskillpower { get { return m_sqskillpower; } }
        public int talentpower1 { get { return m_talentpower1; } }
        public int talentpower2 { get { return m_talentpower2; } }
        public int wingpower { get { return m_wingpower; } }

        /// <summary>
        /// Like the other record types, touching this type loads its dataset through the static
        /// constructor.
        /// </summary>
        public static void Touch() { return; }
        public static string DbName { get{ return DBName; } }
        public static bool EnsureLoaded() { return LuaDatabase.sharedInstance.Load(DBName); }
        public static bool Load(){ return LuaDatabase.sharedInstance.Load(DBName); }
        public static bool IsLoaded() { return LuaDatabase.sharedInstance.IsLoaded(DBName); }
        public static bool Unload() { return LuaDatabase.sharedInstance.Unload(DBName); }
        /// <summary>
        /// Clears this type's caches after reloading, whatever Reload returns.
        /// </summary>
        public static bool Reload(){ bool b = LuaDatabase.sharedInstance.Reload(DBName); ClearCache(); return b; }
        
        /// <summary>
        /// Fills the cache from the whole dataset inside a saved-and-restored Lua stack, skipping
        /// non-table rows, and returns how many rows were cached.
        /// </summary>
        public static int CacheAll()
        {
            ClearCache();
            var db = LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            var top = db.GetLuaTop();
            try {
                db.PushDataset(DBName);
                LuaDatabase.LuaTable_iForEach(L, (_L, id) => {
                    // Reads the element at the stack top, and the query is released before the
                    // next element.
                    using (var q = db.CreateQuery(-1)) {
                        var elem = ReadOne(q, id);
                        if (elem != null) {
                            m_idCache.Add(id, elem);
                        }
                    }
                });
            }
            finally {
                db.SetLuaTop(top);
            }
            return m_idCache.Count;
        }

        /// <summary>
        /// Resets the caches of this type only; the other record types keep theirs.
        /// </summary>
        public static void ClearCache()
        {
            m_idCache.Clear();
            m_ids = null;
        }

        /// <summary>
        /// Sweep this instance.
        /// currently do nothing.
        /// </summary>
        public static int Sweep(bool force = false)
        {
            // Always zero, and force is unused.
            return 0;
        }

        /// <summary>
        /// Keys are cached on the first call. When sorting is asked for, it is done on a fresh copy
        /// so the cached order stays as first fetched.
        /// </summary>
        public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
        {
            if(m_ids == null)
                m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);

            var ids = m_ids;
            // do not pollute the cached data
            if(sort) {
                var count = m_ids.Count;
                ids = new List<int>(count);
                for(int i=0; i<count; ++i){
                    ids.Add(m_ids[i]);
                }
                if(pred==null)
                    ids.Sort();
                else
                    ids.Sort(pred);
            }
            return ids;
        }

        /// <summary>
        /// All columns here are ints, so no text decoding is needed; returns null for a non-table
        /// value.
        /// </summary>
        private static Battlepower ReadOne(LuaDatabase.Query q, int id)
        {
            if(q.IsTable()) {
                Battlepower data = new Battlepower();
                data.m_id = id;
                data.m_equipaddpower = q.RawGetInt("equipaddpower");
                data.m_equipbasepower = q.RawGetInt("equipbasepower");
                data.m_equipintpower = q.RawGetInt("equipintpower");
                data.m_fashion = q.RawGetInt("fashion");
                data.m_gempower = q.RawGetInt("gempower");
                data.m_godpower = q.RawGetInt("godpower");
                data.m_LegionSkills = q.RawGetInt("LegionSkills");
                data.m_petequippower = q.RawGetInt("petequippower");
                data.m_petlvpower = q.RawGetInt("petlvpower");
                data.m_playerlvpower = q.RawGetInt("playerlvpower");
                data.m_sqpower = q.RawGetInt("sqpower");
                data.m_sqskillpower = q.RawGetInt("sqskillpower");
                data.m_talentpower1 = q.RawGetInt("talentpower1");
                data.m_talentpower2 = q.RawGetInt("talentpower2");
                data.m_wingpower = q.RawGetInt("wingpower");
                return data;
            }
            return null;
        }

        /// <summary>
        /// Get the specified id.
        /// </summary>
        /// <param name="id">Identifier.</param>
        public static Battlepower Get(int id)
        {
            // Id zero never reaches the cache or Lua.
            if (id == 0) {
                return null;
            }

            Battlepower e = null;
            if(m_idCache.TryGetValue(id, out e)) {
                return e;
            }

            var db = LuaDatabase.sharedInstance;
            // Index of the pushed row, reused by the table check and the query.
            int top = db.PushDatasetValue(DBName, id);
            var L = db.GetLuaState();
            // Non-table rows are popped, and null is returned without anything being cached.
            if(!L.IsTable(top)){
                L.Remove(top);
                return null;
            }

            using (var q = db.CreateQuery(top)) {
                var elem = ReadOne(q, id);
                if (elem != null) {
                    // Caches the newly built record so later Get calls skip Lua.
                    m_idCache.Add(id, elem);
                    return elem;
                }
            }
            return null;
        }

        #region UI Logic. Add your code here.
        #endregion

        #region Data members. DO NOT MODIFY.
        // data members
        private int m_id;
        private int m_equipaddpower;
        private int m_equipbasepower;
        private int m_equipintpower;
        private int m_fashion;
        private int m_gempower;
        private int m_godpower;
        private int m_LegionSkills;
        private int m_petequippower;
        private int m_petlvpower;
        private int m_playerlvpower;
        private int m_sqpower;
        private int m_sqskillpower;
        private int m_talentpower1;
        private int m_talentpower2;
        private int m_wingpower;
        #endregion

        #region Private variables
        private static List<int> m_ids = null;
        /// <summary>
        /// Shared by Get, CacheAll and ClearCache; idCacheData hands out this same dictionary.
        /// </summary>
        private static Common.Collections.Generic.Lit.Dictionary<int, Battlepower> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Battlepower>();
        public static Common.Collections.Generic.Lit.Dictionary<int, Battlepower> idCacheData 
        {
            get {
                return m_idCache;
            }
        }
        #endregion

        #region Static constructor
        /// <summary>
        /// Loads the battlepower dataset once, on first use of the type, and registers the type
        /// only if that load succeeded.
        /// </summary>
        static Battlepower()
        {
            if(!LuaDatabase.sharedInstance.Load(DBName))
                return;
                
            
            DBLoadedItems.MarkAutoLoaded(DBName, typeof(Battlepower));    
        }
        #endregion
    }
    
    /// <summary>
    /// BloomSetting.
    /// </summary>
	public class BloomSetting
	{
        /// <summary>
        /// The dataset is named bloom while the type is BloomSetting; DbName returns the dataset
        /// name, not the type name.
        /// </summary>
        private const string DBName = "bloom";
        public int id { get { return m_id; } }
        public int blur_inter { get { return m_blur_inter; } }
        public int blur_inter2 { get { return m_blur_inter2; } }
        public float blursize { get { return m_blursize; } }
        public float blursize2 { get { return m_blursize2; } }
        public string content { get { return m_content; } }
        public int down_sample { get { return m_down_sample; } }
        public int down_sample2 { get { return m_down_sample2; } }
        public float intensity { get { return m_intensity; } }
        public float intensity2 { get { return m_intensity2; } }
        /// <summary>
        /// The day and night values are six separate int columns, each read on its own by ReadOne.
        /// </summary>
        public int LPS_Day_B { get { return m_LPS_Day_B; } }
        public int LPS_Day_G { get { return m_LPS_Day_G; } }
        public int LPS_Day_R { get { return m_LPS_Day_R; } }
        public int LPS_Night_B { get { return m_LPS_Night_B; } }
        public int LPS_Night_G { get { return m_LPS_Night_G; } }
        public int LPS_Night_R { get { return m_LPS_Night_R; } }
        public string name { get { return m_name; } }
        public float threshhold { get { return m_threshhold; } }
        public float threshhold2 { get { return m_threshhold2; } }

        public static void Touch() { return; }
        public static string DbName { get{ return DBName; } }
        public static bool EnsureLoaded() { return LuaDatabase.sharedInstance.Load(DBName); }
        public static bool Load(){ return LuaDatabase.sharedInstance.Load(DBName); }
        public static bool IsLoaded() { return LuaDatabase.sharedInstance.IsLoaded(DBName); }
        public static bool Unload() { return LuaDatabase.sharedInstance.Unload(DBName); }
        /// <summary>
        /// The reload happens first and the cache clearing second, so the next Get reads from the
        /// reloaded data.
        /// </summary>
        public static bool Reload(){ bool b = LuaDatabase.sharedInstance.Reload(DBName); ClearCache(); return b; }
        
        /// <summary>
        /// Same single-pass fill as the other types; returns how many table rows were cached.
        /// </summary>
        public static int CacheAll()
        {
            ClearCache();
            var db = LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            var top = db.GetLuaTop();
            try {
                db.PushDataset(DBName);
                LuaDatabase.LuaTable_iForEach(L, (_L, id) => {
                    // Each element is queried at index -1 and released before the next one.
                    using (var q = db.CreateQuery(-1)) {
                        var elem = ReadOne(q, id);
                        if (elem != null) {
                            m_idCache.Add(id, elem);
                        }
                    }
                });
            }
            finally {
                db.SetLuaTop(top);
            }
            return m_idCache.Count;
        }

        /// <summary>
        /// Empties the record cache and forgets the key list for bloom only.
        /// </summary>
        public static void ClearCache()
        {
            m_idCache.Clear();
            m_ids = null;
        }

        /// <summary>
        /// Sweep this instance.
        /// currently do nothing.
        /// </summary>
        public static int Sweep(bool force = false)
        {
            // Returns zero on every call, whatever force is.
            return 0;
        }

        /// <summary>
        /// The fetched key list is kept in m_ids, and a sorted request gets its own copy so the
        /// shared list is never reordered here.
        /// </summary>
        public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
        {
            if(m_ids == null)
                m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);

            var ids = m_ids;
            // do not pollute the cached data
            if(sort) {
                var count = m_ids.Count;
                ids = new List<int>(count);
                for(int i=0; i<count; ++i){
                    ids.Add(m_ids[i]);
                }
                if(pred==null)
                    ids.Sort();
                else
                    ids.Sort(pred);
            }
            return ids;
        }

        /// <summary>
        /// Mixes int, float and string columns; a non-table value gives null.
        /// </summary>
        private static BloomSetting ReadOne(LuaDatabase.Query q, int id)
        {
            if(q.IsTable()) {
                BloomSetting data = new BloomSetting();
                data.m_id = id;
                data.m_blur_inter = q.RawGetInt("blur_inter");
                data.m_blur_inter2 = q.RawGetInt("blur_inter2");
                data.m_blursize = q.RawGetFloat("blursize");
                data.m_blursize2 = q.RawGetFloat("blursize2");
                data.m_content = Dataset.DecodeFromUtf8(q.RawGetString("content"));
                data.m_down_sample = q.RawGetInt("down_sample");
                data.m_down_sample2 = q.RawGetInt("down_sample2");
                data.m_intensity = q.RawGetFloat("intensity");
                data.m_intensity2 = q.RawGetFloat("intensity2");
                data.m_LPS_Day_B = q.RawGetInt("LPS_Day_B");
                data.m_LPS_Day_G = q.RawGetInt("LPS_Day_G");
                data.m_LPS_Day_R = q.RawGetInt("LPS_Day_R");
                data.m_LPS_Night_B = q.RawGetInt("LPS_Night_B");
                data.m_LPS_Night_G = q.RawGetInt("LPS_Night_G");
                data.m_LPS_Night_R = q.RawGetInt("LPS_Night_R");
                // name is stored exactly as RawGetString returns it, without the DecodeFromUtf8
                // step applied to content above.
                data.m_name = q.RawGetString("name");
                data.m_threshhold = q.RawGetFloat("threshhold");
                data.m_threshhold2 = q.RawGetFloat("threshhold2");
                return data;
            }
            return null;
        }

        /// <summary>
        /// Get the specified id.
        /// </summary>
        /// <param name="id">Identifier.</param>
        public static BloomSetting Get(int id)
        {
            // A zero id returns null before any lookup.
            if (id == 0) {
                return null;
            }

            BloomSetting e = null;
            // Returns the cached instance if this id was read before.
            if(m_idCache.TryGetValue(id, out e)) {
                return e;
            }

            var db = LuaDatabase.sharedInstance;
            int top = db.PushDatasetValue(DBName, id);
            var L = db.GetLuaState();
            // Pops a non-table value and returns null, leaving the cache unchanged.
            if(!L.IsTable(top)){
                L.Remove(top);
                return null;
            }

            using (var q = db.CreateQuery(top)) {
                var elem = ReadOne(q, id);
                if (elem != null) {
                    // The first successful build is cached and returned.
                    m_idCache.Add(id, elem);
                    return elem;
                }
            }
            return null;
        }

        #region UI Logic. Add your code here.
        #endregion

        #region Data members. DO NOT MODIFY.
        // data members
        private int m_id;
        private int m_blur_inter;
        private int m_blur_inter2;
        private float m_blursize;
        private float m_blursize2;
        private string m_content = string.Empty;
        private int m_down_sample;
        private int m_down_sample2;
        private float m_intensity;
        private float m_intensity2;
        private int m_LPS_Day_B;
        private int m_LPS_Day_G;
        private int m_LPS_Day_R;
        private int m_LPS_Night_B;
        private int m_LPS_Night_G;
        private int m_LPS_Night_R;
        /// <summary>
        /// Defaults to empty and is replaced by ReadOne.
        /// </summary>
        private string m_name = string.Empty;
        private float m_threshhold;
        private float m_threshhold2;
        #endregion

        #region Private variables
        private static List<int> m_ids = null;
        /// <summary>
        /// Record cache for bloom rows, shared by Get, CacheAll and idCacheData.
        /// </summary>
        private static Common.Collections.Generic.Lit.Dictionary<int, BloomSetting> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, BloomSetting>();
        public static Common.Collections.Generic.Lit.Dictionary<int, BloomSetting> idCacheData 
        {
            get {
                return m_idCache;
            }
        }
        #endregion

        #region Static constructor
        /// <summary>
        /// Loads bloom on first use of the type and registers it with DBLoadedItems only when the
        /// load succeeds.
        /// </summary>
        static BloomSetting()
        {
            if(!LuaDatabase.sharedInstance.Load(DBName))
                return;
                
            
            DBLoadedItems.MarkAutoLoaded(DBName, typeof(BloomSetting));    
        }
        #endregion
    }

    /// <summary>
    /// BuddyDailyTask.
    /// </summary>
	public class BuddyDailyTask
	{
        /// <summary>
        /// Record type for the buddy_dailytask dataset; besides the data columns it carries a
        /// client-side sort id that ReadOne never sets.
        /// </summary>
        private const string DBName = "buddy_dailytask";
        public int id { get { return m_id; } }
        public int active { get { return m_active; } }
        public string describe { get { return m_describe; } }
        public int num { get { return m_num; } }
        public int sort { get { return m_sort; } }
        public int useParam1 { get { return m_useParam1; } }
        public int useParam2 { get { return m_useParam2; } }
        public int useType { get { return m_useType; } }

        public static void Touch() { return; }
        public static string DbName { get{ return DBName; } }
        public static bool EnsureLoaded() { return LuaDatabase.sharedInstance.Load(DBName); }
        public static bool Load(){ return LuaDatabase.sharedInstance.Load(DBName); }
        public static bool IsLoaded() { return LuaDatabase.sharedInstance.IsLoaded(DBName); }
        public static bool Unload() { return LuaDatabase.sharedInstance.Unload(DBName); }
        public static bool Reload(){ bool b = LuaDatabase.sharedInstance.Reload(DBName); ClearCache(); return b; }
        
        /// <summary>
        /// Rebuilds the whole cache from the dataset and returns its size; the fresh instances all
        /// have clientSortId 0.
        /// </summary>
        public static int CacheAll()
        {
            ClearCache();
            var db = LuaDatabase.sharedInstance;
            var L = db.GetLuaState();
            var top = db.GetLuaTop();
            try {
                db.PushDataset(DBName);
                // The lambda builds each record from the top stack slot.
                LuaDatabase.LuaTable_iForEach(L, (_L, id) => {
                    using (var q = db.CreateQuery(-1)) {
                        var elem = ReadOne(q, id);
                        if (elem != null) {
                            m_idCache.Add(id, elem);
                        }
                    }
                });
            }
            finally {
                db.SetLuaTop(top);
            }
            return m_idCache.Count;
        }

        public static void ClearCache()
        {
            // Dropping the cached instances also drops any sort ids set on them.
            m_idCache.Clear();
            m_ids = null;
        }

        /// <summary>
        /// Sweep this instance.
        /// currently do nothing.
        /// </summary>
        public static int Sweep(bool force = false)
        {
            return 0;
        }

        /// <summary>
        /// Returns the cached key list itself when sort is false, or a sorted copy when sort is
        /// true.
        /// </summary>
        public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
        {
            if(m_ids == null)
                m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);

            var ids = m_ids;
            // do not pollute the cached data
            if(sort) {
                var count = m_ids.Count;
                ids = new List<int>(count);
                for(int i=0; i<count; ++i){
                    ids.Add(m_ids[i]);
                }
                if(pred==null)
                    ids.Sort();
                else
                    ids.Sort(pred);
            }
            return ids;
        }

        /// <summary>
        /// Reads the seven data columns, decoding only describe as text; clientSortId is left
        /// untouched.
        /// </summary>
        private static BuddyDailyTask ReadOne(LuaDatabase.Query q, int id)
        {
            if(q.IsTable()) {
                BuddyDailyTask data = new BuddyDailyTask();
                data.m_id = id;
                data.m_active = q.RawGetInt("active");
                data.m_describe = Dataset.DecodeFromUtf8(q.RawGetString("describe"));
                data.m_num = q.RawGetInt("num");
                data.m_sort = q.RawGetInt("sort");
                data.m_useParam1 = q.RawGetInt("useParam1");
                data.m_useParam2 = q.RawGetInt("useParam2");
                data.m_useType = q.RawGetInt("useType");
                return data;
            }
            return null;
        }

        /// <summary>
        /// Get the specified id.
        /// </summary>
        /// <param name="id">Identifier.</param>
        public static BuddyDailyTask Get(int id)
        {
            // An id of zero is rejected before the cache is checked.
            if (id == 0) {
                return null;
            }

            BuddyDailyTask e = null;
            if(m_idCache.TryGetValue(id, out e)) {
                return e;
            }

            var db = LuaDatabase.sharedInstance;
            int top = db.PushDatasetValue(DBName, id);
            var L = db.GetLuaState();
            // A non-table row is popped and reported as null, and the miss is not remembered.
            if(!L.IsTable(top)){
                L.Remove(top);
                return null;
            }

            using (var q = db.CreateQuery(top)) {
                var elem = ReadOne(q, id);
                if (elem != null) {
                    // Caches the record so that later Get calls return this same object.
                    m_idCache.Add(id, elem);
                    return elem;
                }
            }
            return null;
        }

        #region UI Logic. Add your code here.
        /// <summary>
        /// 设置客户端排序id，用于服务端少发送
        /// </summary>
        /// <param name="value"></param>
        public void SetClienSortId(int value)
        {
            // Sets the value on this instance only. Because Get hands out the cached shared
            // instance, every holder of that record sees the change, while ClearCache, Reload and
            // CacheAll replace the instances, after which the value reads 0 again.
            m_clientSortId = value;
        }
        /// <summary>
        /// 获取客户端排序id
        /// </summary>
        public int clientSortId { get { return m_clientSortId; } }
        #endregion

        #region Data members. DO NOT MODIFY.
        // data members
        private int m_id;
        private int m_active;
        private string m_describe = string.Empty;
        private int m_num;
        private int m_sort;
        private int m_useParam1;
        private int m_useParam2;
        private int m_useType;
        #endregion

        #region Private variables
        private static List<int> m_ids = null;
        /// <summary>
        /// Cache of daily-task records keyed by id; entries here are the instances that
        /// SetClienSortId changes.
        /// </summary>
        private static Common.Collections.Generic.Lit.Dictionary<int, BuddyDailyTask> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, BuddyDailyTask>();
        public static Common.Collections.Generic.Lit.Dictionary<int, BuddyDailyTask> idCacheData 
        {
            get {
                return m_idCache;
            }
        }
        #endregion

        #region Static constructor
        /// <summary>
        /// Loads buddy_dailytask on first use of the type and registers it only after a successful
        /// load.
        /// </summary>
        static BuddyDailyTask()
        {
            if(!LuaDatabase.sharedInstance.Load(DBName))
                return;
                
            
            DBLoadedItems.MarkAutoLoaded(DBName, typeof(BuddyDailyTask));    
        }
        #endregion
        /// <summary>
        /// Not a dataset column: ReadOne leaves it at 0 until SetClienSortId assigns it.
        /// </summary>
        private int m_clientSortId;//用于客户端排序，判断服务器下发任务的唯一标识
    }
}
