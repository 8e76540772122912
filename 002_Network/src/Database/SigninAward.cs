/*
 * Exposes the rows of the "signinaward" Lua dataset as SigninAward objects, read through
 * LuaDatabase and kept in static caches. Lookups by id (Get, CacheAll) go through ReadOne, which
 * keeps only the id, while GetByType reads the nested tables DBName[type][itemId] through
 * ReadOneEx, which fills the item, count and model fields. The static constructor loads the
 * dataset the first time the class is used, so calling the empty Touch is enough to load it.
 * Reload clears both caches so later lookups read the reloaded data.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UniLua;
using UniLuax;
using Common;
using Lit = Common.Collections.Generic.Lit;

namespace Database
{
    public class SigninAward
    {
        public int SignType { get { return m_signType; } }
        public int ItemId { get { return m_itemId; } }
        public int ItemNum { get { return m_itemNum; } }
        public float ModelSize { get { return m_modelSize; } }
        public string ModelPath { get { return m_modelPath; } }
        public float[] ModelRotation { get { return m_modelRotation; } }
        public float[] ModelPosition { get { return m_modelPosition; } }

        private const string DBName = "signinaward";
        private int m_id;
        public int id { get { return m_id; } }
        /// <summary>
        /// Filled by the first GetKeys call with that call's sort and pred, then reused until
        /// ClearCache sets it back to null.
        /// </summary>
        private static System.Collections.Generic.List<int> m_ids = null;
        /// <summary>
        /// Keyed by row id and filled only by Get and CacheAll; its entries carry nothing but the
        /// id.
        /// </summary>
        private static Lit.Dictionary<int, SigninAward> m_idCache = new Lit.Dictionary<int, SigninAward>();

        private int m_signType = 0;
        private int m_itemId = 0;
        private int m_itemNum = 0;
        private float m_modelSize = 0.0f;
        private string m_modelPath = string.Empty;
        private float[] m_modelRotation;
        private float[] m_modelPosition;

        static SigninAward()
        {
            // The dataset is marked as auto-loaded only when Load reports success.
            if (LuaDatabase.sharedInstance.Load(DBName))
            {
                DBLoadedItems.MarkAutoLoaded(DBName, typeof(SigninAward));
            }
        }

        /// <summary>
        /// Empty on purpose: any call runs the static constructor, which loads the dataset.
        /// </summary>
        public static void Touch()
        {}

        public static string DbName { get { return DBName; } }
        public static Lit.Dictionary<int, SigninAward> idCacheData { get { return m_idCache; } }

        // reload API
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
        public static bool Reload()
        {
            bool res = LuaDatabase.sharedInstance.Reload(DBName);
            // The row and per-type caches are dropped after reloading so stale rows are not served.
            ClearCacheEx();
            return res;
        }

        public static int CacheAll()
        {
            // Starts from an empty id cache and key list, so the loop below refills the cache from
            // the dataset alone.
            ClearCache();

            LuaDatabase db = LuaDatabase.sharedInstance;
            ILuaState L = db.GetLuaState();
            // The stack top is saved so the finally block can pop the dataset pushed below, even
            // when reading a row throws.
            int oldTop = db.GetLuaTop();
            try {
                db.PushDataset(DBName);

                LuaDatabase.LuaTable_iForEach(L, (_L, id) => {
                    // -1 is the Lua stack top.
                    using (LuaDatabase.Query query = db.CreateQuery(-1)) {
                        SigninAward data = ReadOne(query, id);
                        // Rows that are not tables are skipped, so the returned count can be lower
                        // than the number of keys.
                        if (data != null)
                            m_idCache.Add(id, data);
                    }
                });
            } finally {
                db.SetLuaTop(oldTop);
            }

            return m_idCache.Count;
        }
        public static void ClearCache()
        {
            m_idCache.Clear();

            m_ids = null;
        }
        public static int Sweep(bool force=false)
		{
			return 0;
		}

        public static List<int> GetKeys(bool sort=false, Comparison<int> pred = null)
        {
            if (m_ids == null) {
                m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
            }

            // Without sort the shared cached list itself is returned; with sort a copy is sorted,
            // so the cache keeps its order, e.g. cached [3,1,2] gives [1,2,3] while m_ids stays
            // [3,1,2].
            List<int> res = m_ids;
            if (sort) {
                int N = m_ids.Count;
                res = new List<int>(N);
                for (int i = 0; i < N; ++i) {
                    res.Add(m_ids[i]);
                }

                if (pred == null) {
                    res.Sort();
                } else {
                    res.Sort(pred);
                }
            }
            return res;
        }

        private static SigninAward ReadOne(LuaDatabase.Query q, int id)
        {
            // nothing but a empty table, so, we can only use the id.
			if (q.IsTable()) {
                SigninAward data = new SigninAward();
				data.m_id = id;
                return data;
			}
            return null;
        }

        public static SigninAward Get(int id)
        {
            SigninAward res = null;
            if (m_idCache.TryGetValue(id, out res)) {
                return res;
            }

            LuaDatabase db = LuaDatabase.sharedInstance;
            int oldTop = db.PushDatasetValue(DBName, id);
            ILuaState L = db.GetLuaState();
            // A missing or non-table value is removed from the stack and nothing is cached, so a
            // later Get for the same id asks Lua again.
            if (!L.IsTable(oldTop)) {
                L.Remove(oldTop);
                return null;
            }

            using (LuaDatabase.Query query = db.CreateQuery(oldTop)) {
                SigninAward data = ReadOne(query, id);
                if (data != null) {
                    m_idCache.Add(id, data);
                    return data;
                }
            }

            return null;
        }

        // II indexes
        public static Dictionary<int, SigninAward[]> m_idCacheEx = new Dictionary<int, SigninAward[]>();
        /// <summary>
        /// Returns every row under one sign type, read once and then served from m_idCacheEx; a
        /// type of 0 returns null without touching Lua.
        /// </summary>
        public static SigninAward[] GetByType(int type)
        {
            if (type == 0)
                return null;

            SigninAward[] res = null;
            if (m_idCacheEx.TryGetValue(type, out res))
                return res;

            LuaDatabase db = LuaDatabase.sharedInstance;
            // For type 2 the table path is "signinaward[2]", and each entry below is queried as
            // "signinaward[2][key]".
            List<int> keys = db.GetTableIKeys(string.Format("{0}[{1}]", DBName, type), false, null);
            // When no keys come back, null is returned and nothing is cached, so the next call
            // tries again.
            if (keys != null) {
                SigninAward[] arr = new SigninAward[keys.Count];
                for (int i = 0; i < keys.Count; ++i) {
                    using (LuaDatabase.Query query = db.CreateQuery(string.Format("{0}[{1}][{2}]", DBName, type, keys[i]))) {
                        // An entry that is not a table leaves a null in the array, which
                        // GetByTypeAndItemId skips.
                        arr[i] = ReadOneEx(query, type, keys[i]);
                    }
                }
                m_idCacheEx[type] = arr;
                res = arr;
            }

            return res;
        }
        /// <summary>
        /// Scans the cached array for the type in order and returns the first row whose ItemId
        /// matches.
        /// </summary>
        public static SigninAward GetByTypeAndItemId(int type, int itemId)
        {
            if (type == 0)
                return null;

            SigninAward[] arr = GetByType(type);
            if (arr != null) {
                for (int i = 0; i < arr.Length; ++i) {
                    if (arr[i] != null && arr[i].ItemId == itemId)
                        return arr[i];
                }
            }
            return null;
        }

        private static SigninAward ReadOneEx(LuaDatabase.Query q, int type, int itemId)
        {
			if (q.IsTable()) {
                SigninAward data = new SigninAward();
				// Rows read this way take the type as their id, so every row of one type shares
				// the same id.
				data.m_id = type;
				data.m_signType = type;
				data.m_itemId = itemId;
                data.m_itemNum = q.RawGetInt("itemnum");
                data.m_modelSize = q.GetFloat("Size");
                // The model path string is passed through Dataset.DecodeFromUtf8 before it is
                // stored.
                data.m_modelPath = Dataset.DecodeFromUtf8(q.RawGetString("model"));
                onLoadComplexField_ModelRotation(data, q);
                onLoadComplexField_ModelPosition(data, q);
                return data;
			}
            return null;
        }

        /// <summary>
        /// Empties the id cache, the key list and the per-type cache together.
        /// </summary>
        public static void ClearCacheEx()
        {
            ClearCache();
            m_idCacheEx.Clear();
        }

        /// <summary>
        /// Reads the "Angle" array into a three-element rotation; if the field is not a table the
        /// array stays null.
        /// </summary>
        internal static void onLoadComplexField_ModelRotation(SigninAward data, LuaDatabase.Query q)
        {
            ILuaState L = q.LuaState;
            int oldtop = L.GetTop();
            try {
                q.GetField("Angle");
                if (L.IsTable(-1)) {
                    data.m_modelRotation = new float[3];

                    Common.DataTable dt = new Common.DataTable();
                    Dataset.ReadLuaArray(L, dt);
                    // Elements past the third are ignored and missing ones stay 0, e.g. {10, 20}
                    // gives [10, 20, 0].
                    for (int i = 0; i < dt.GetArrayCount(); ++i) {
                        if (i < data.m_modelRotation.Length)
                            data.m_modelRotation[i] = (float)dt.GetValue(i).ToNumber();
                    }
                }
            } finally {
                // The stack top is restored so the value pushed by GetField does not stay on the
                // Lua stack.
                L.SetTop(oldtop);
            }
        }
        /// <summary>
        /// Same pattern as ModelRotation, reading "PosOffset"; {1, 2, 3, 4} gives [1, 2, 3].
        /// </summary>
        internal static void onLoadComplexField_ModelPosition(SigninAward data, LuaDatabase.Query q)
        {
            ILuaState L = q.LuaState;
            int oldtop = L.GetTop();
            try {
                q.GetField("PosOffset");
                if (L.IsTable(-1)) {
                    data.m_modelPosition = new float[3];

                    Common.DataTable dt = new Common.DataTable();
                    Dataset.ReadLuaArray(L, dt);
                    for (int i = 0; i < dt.GetArrayCount(); ++i) {
                        if (i < data.m_modelPosition.Length)
                            data.m_modelPosition[i] = (float)dt.GetValue(i).ToNumber();
                    }
                }
            } finally {
                L.SetTop(oldtop);
            }
        }


    } // end of class:SigninAward
} // end of namespace:Database
