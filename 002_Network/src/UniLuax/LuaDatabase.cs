/*
 * Keeps Lua data tables ("datasets") loaded from `.luac` or `.lua` files in a single global
 * `Database` table, and lets C# code read values back out of them. Each dataset is stored twice:
 * once in the cache `Database.loaded[name]`, with the dataset's `__name` field set to that name,
 * and once along its dotted path, so `a.b` becomes `Database.a.b`. Most methods work directly on
 * the shared Lua stack, remember its height first and restore it afterwards. `Query` keeps a table
 * pinned through a registry reference until it is disposed. String commands run in a throwaway
 * environment table, so reads fall through to globals while writes stay local. Helpers that call
 * functions on the Lua-side `DatabaseTool` are built lazily the first time they are used.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using UniLua;
using UniLua.Tools;

namespace UniLuax {
    public class LuaDatabase {
        /// <summary>
        /// Name of the Lua library that `OpenLib` registers. Lua code reaches `Load`, `Unload` and
        /// `UnloadAll` through it.
        /// </summary>
        public const string LIB_NAME = "DBLib";
        /// <summary>
        /// Name of the global table that holds every dataset path and the `loaded` cache.
        /// `Initialize` creates it, and every lookup starts from it.
        /// </summary>
        public const string ROOT_NAME = "Database";
        public const string CACHE_NAME = "loaded";
        /// <summary>
        /// Every cached dataset stores its own name under this key, and lookups compare against it
        /// to check that the table found really is that dataset. Key listings leave it out by
        /// default.
        /// </summary>
        public const string DATASET_KEY_NAME = "__name";

        /// <summary>
        /// One Lua state is shared by every method of this instance. All stack indices in this
        /// class refer to it.
        /// </summary>
        private ILuaState L;

        /// <summary>
        /// Backing fields for the lazily built `DatabaseTool` callers. Each one stays null until
        /// its property is first read.
        /// </summary>
        private LuaFunctor __PrintDataset;
        private LuaFunctor __WalkDataset_Default;
        private LuaFunctor __WalkDataset;
        private LuaFunctor __SerializeTable;
        private LuaFunctor __SerializeTableToPythonDict;
        private LuaFunctor __DeserializeTable;
        private LuaFunctor __SetNumberSerializedFormat;

        public LuaDatabase(ILuaState _L) {
            L = _L;
            L.L_RequireF(LIB_NAME, OpenLib, true);
            Initialize();
        }

        public static string ROOT { get { return Common.FileUtils.DataBaseFile_DB_ROOT; } }

        private LuaFunctor _PrintDataset {
            // Built on first access from a signature string, so nothing is resolved on the Lua
            // side until a caller needs it. The other functor properties below follow the same
            // pattern.
            get {
                if (__PrintDataset == null) {
                    __PrintDataset = new LuaFunctor(L, @"void DatabaseTool.PrintDataset(
                                            UniLuax.LuaTinker+Table,
                                            string )"
                    );
                }
                return __PrintDataset;
            }
        }

        private LuaFunctor _WalkDataset_Default {
            get {
                if (__WalkDataset_Default == null) {
                    __WalkDataset_Default = new LuaFunctor(L, @"bool DatabaseTool.WalkDataset_Default(
                                            UniLuax.LuaTinker+Table,
                                            UniLuax.LuaTinker+Table )"
                    );
                }
                return __WalkDataset_Default;
            }
        }

        private LuaFunctor _WalkDataset {
            get {
                if (__WalkDataset == null) {
                    __WalkDataset = new LuaFunctor(L, @"bool DatabaseTool.WalkDataset(
                                            UniLuax.LuaTinker+Table,
                                            UniLuax.LuaTinker+Table )"
                    );
                }
                return __WalkDataset;
            }
        }

        private LuaFunctor _SerializeTable {
            get {
                if (__SerializeTable == null) {
                    __SerializeTable = new LuaFunctor(L, @"string DatabaseTool.SerializeTable(
                                            UniLuax.LuaTinker+Table table,
                                            bool skipnewlines, bool campact )"
                    );
                }
                return __SerializeTable;
            }
        }

        private LuaFunctor _SerializeTableToPythonDict {
            get {
                if (__SerializeTableToPythonDict == null) {
                    __SerializeTableToPythonDict = new LuaFunctor(L, @"string DatabaseTool.SerializeTableToPythonDict(
                                            UniLuax.LuaTinker+Table table,
                                            bool skipnewlines, bool campact )"
                    );
                }
                return __SerializeTableToPythonDict;
            }
        }

        private LuaFunctor _DeserializeTable {
            get {
                if (__DeserializeTable == null) {
                    __DeserializeTable = new LuaFunctor(L, @"UniLuax.LuaTable DatabaseTool.DeserializeTable( string table )");
                }
                return __DeserializeTable;
            }
        }

        private LuaFunctor _SetNumberSerializedFormat {
            get {
                if (__SetNumberSerializedFormat == null) {
                    __SetNumberSerializedFormat = new LuaFunctor(L, @"void DatabaseTool.SetNumberSerializedFormat( string format )");
                }
                return __SetNumberSerializedFormat;
            }
        }

        /// <summary>
        /// These accessors let outside code save and restore the stack height around calls that
        /// leave values behind, such as `DoString` and `PushDataset`.
        /// </summary>
        public ILuaState GetLuaState() { return L; }
        public int GetLuaTop() { return L.GetTop(); }
        public void SetLuaTop(int top) { L.SetTop(top); }

        /// <summary>
        /// Builds `Database = { __name = "Database", loaded = {} }`. `SetTop(0)` empties the whole
        /// stack, so nothing the caller had pushed before construction survives.
        /// </summary>
        private void Initialize() {
            L.NewTable();
            L.SetGlobal(ROOT_NAME);
            L.GetGlobal(ROOT_NAME);
            L.PushString(ROOT_NAME);
            L.SetField(-2, DATASET_KEY_NAME);
            L.NewTable();
            L.SetField(-2, CACHE_NAME);
            L.Pop(1);
            L.SetTop(0);
        }

        /// <summary>
        /// Works on the shared instance rather than on `this`. It drops the cached functors so they
        /// are rebuilt when the library is opened again.
        /// </summary>
        private void Dispose() {
            if (_sharedInstance != null) {
                _sharedInstance.__PrintDataset = null;
                _sharedInstance.__WalkDataset_Default = null;
                _sharedInstance.__WalkDataset = null;
                _sharedInstance.__SerializeTable = null;
                _sharedInstance.__DeserializeTable = null;
                _sharedInstance.__SetNumberSerializedFormat = null;
                _sharedInstance = null;
            }
        }

        private static LuaDatabase _sharedInstance;

        public static LuaDatabase sharedInstance { get { return _sharedInstance; } }

        /// <summary>
        /// Calling `Open` again is harmless: the existing instance is kept. The instance is bound
        /// to the main Lua thread from `LuaTasker`.
        /// </summary>
        public static void Open() {
            if (_sharedInstance != null)
                return;

            _sharedInstance = new LuaDatabase(LuaTasker.GetLuaMainThread());
        }

        public static void Close() {
            if (_sharedInstance != null) {
                _sharedInstance.Dispose();
                _sharedInstance = null;
            }
        }

        /// <summary>
        /// Wraps a table that is already on the stack. The default of -1 means the top slot.
        /// </summary>
        public Query CreateQuery(int tableIndex = -1) {
            return new Query(L, tableIndex);
        }

        /// <summary>
        /// Runs `return Database.&lt;cmd&gt;` inside a new environment table. The environment stays
        /// on the stack under the result and is removed when the `Query` is disposed. If the
        /// constructor throws, the stack is put back, the error is logged and null is returned.
        /// </summary>
        public Query CreateQuery(string cmd) {
            int top = L.GetTop();
            CreateEnvTable(L);
            int envTable = L.GetTop();
            try {
                Query q = new Query(L, cmd, envTable);
                return q;
            } catch (Exception e) {
                L.SetTop(top);
                ULDebug.Log(e.ToString());
            }
            return null;
        }

        /// <summary>
        /// Collects the array part, entries 1 through `RawLen`, of the table that `cmd` selects.
        /// Each value is pushed with `RawGetI` and popped by `LuaTinker.Pop&lt;T&gt;`. An empty
        /// list comes back when the query fails or the result is not a table.
        /// </summary>
        public List<T> GetTableIValues<T>(string cmd) {
            List<T> results = new List<T>();
            using (Query q = CreateQuery(cmd)) {
                if (q != null) {
                    if (L.IsTable(-1)) {
                        int n = L.RawLen(-1);
                        for (int i = 1; i <= n; ++i) {
                            L.RawGetI(-1, i);
                            results.Add(LuaTinker.Pop<T>(L, default(T)));
                        }
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Requires the query's table to be on top of the stack. It walks the table with `Next`,
        /// keeping only string keys. `using (q)` also accepts a null query and then yields an empty
        /// list.
        /// </summary>
        private List<string> _GetTableSKeys(Query q, bool sort = false, Comparison<string> pred = null, bool skipMetaKey = true) {
            List<string> lst = new List<string>();
            using (q) {
                if (q != null) {
                    if (L.IsTable(-1)) {
                        // Pushing nil starts `Next` at the first entry. Each pass pushes a key and
                        // a value. Popping only the value leaves the key in place for the next
                        // step.
                        L.PushNil();
                        while (L.Next(-2)) {
                            if (L.Type(-2) == UniLua.LuaType.LUA_TSTRING) {
                                string k = L.ToString(-2);
                                if (!skipMetaKey || k != DATASET_KEY_NAME) {
                                    lst.Add(k);
                                }
                            }
                            L.Pop(1);
                        }
                        L.Pop(1); // table
                    }
                }
            }
            // Sorting happens after the stack has been restored. With no comparison the default
            // ordinal string order is used.
            if (sort) {
                if (pred == null) {
                    lst.Sort();
                } else {
                    lst.Sort(pred);
                }
            }
            return lst;
        }

        public List<string> GetTableSKeys(string cmd, bool sort = false, Comparison<string> pred = null, bool skipMetaKey = true) {
            Query q = CreateQuery(cmd);
            return _GetTableSKeys(q, sort, pred, skipMetaKey);
        }

        /// <summary>
        /// Reads the cached dataset `name` through `PushDataset`. The index that call returns is
        /// passed on as the table slot.
        /// </summary>
        public List<string> GetDatasetSKeys(string name, bool sort = false, Comparison<string> pred = null, bool skipMetaKey = true) {
            Query q = CreateQuery(PushDataset(name));
            return _GetTableSKeys(q, sort, pred, skipMetaKey);
        }

        /// <summary>
        /// Same walk as the string version, but it keeps every numeric key, fractional ones
        /// included, as a `double`.
        /// </summary>
        private List<double> _GetTableNKeys(Query q, bool sort = false, Comparison<double> pred = null) {
            List<double> lst = new List<double>();
            using (q) {
                if (q != null) {
                    if (L.IsTable(-1)) {
                        L.PushNil();
                        while (L.Next(-2)) {
                            if (L.Type(-2) == UniLua.LuaType.LUA_TNUMBER) {
                                double k = L.ToNumber(-2);
                                lst.Add(k);
                            }
                            L.Pop(1);
                        }
                        L.Pop(1); // table
                    }
                }
            }
            if (sort) {
                if (pred == null) {
                    lst.Sort();
                } else {
                    lst.Sort(pred);
                }
            }
            return lst;
        }

        public List<double> GetTableNKeys(string cmd, bool sort = false, Comparison<double> pred = null) {
            // The height is restored here as well, so anything the query left behind is cleared
            // even if sorting throws.
            int top = L.GetTop();
            try {
                List<double> lst = new List<double>();
                Query q = CreateQuery(cmd);
                List<double> keys = _GetTableNKeys(q, sort, pred);
                return keys;
            } finally {
                L.SetTop(top);
            }
        }

        public List<double> GetDatasetNKeys(string name, bool sort = false, Comparison<double> pred = null) {
            int top = L.GetTop();
            try {
                Query q = CreateQuery(PushDataset(name));
                return _GetTableNKeys(q, sort, pred);
            } finally {
                L.SetTop(top);
            }
        }

        /// <summary>
        /// Keeps only numeric keys that have no fractional part. For example, 3.0 becomes 3, while
        /// 2.5 is skipped.
        /// </summary>
        public List<int> _GetTableIKeys(Query q, bool sort = false, Comparison<int> pred = null) {
            List<int> lst = new List<int>();
            using (q) {
                if (q != null) {
                    if (L.IsTable(-1)) {
                        L.PushNil();
                        while (L.Next(-2)) {
                            if (L.Type(-2) == UniLua.LuaType.LUA_TNUMBER) {
                                double k = L.ToNumber(-2);
                                double kf = Math.Floor(k);
                                if (k - kf == 0) {
                                    int i = (int)kf;
                                    lst.Add(i);
                                }
                            }
                            L.Pop(1);
                        }
                        L.Pop(1); // table
                    }
                }
            }
            if (sort) {
                if (pred == null) {
                    lst.Sort();
                } else {
                    lst.Sort(pred);
                }
            }
            return lst;
        }
        public List<int> GetTableIKeys(string cmd, bool sort = false, Comparison<int> pred = null) {
            Query q = CreateQuery(cmd);
            return _GetTableIKeys(q, sort, pred);
        }

        public List<int> GetDatasetIKeys(string name, bool sort = false, Comparison<int> pred = null) {
            int top = L.GetTop();
            try {
                Query q = CreateQuery(PushDataset(name));
                return _GetTableIKeys(q, sort, pred);
            } finally {
                L.SetTop(top);
            }
        }

        /// <summary>
        /// Expects a table on top of the stack. During each call to `loopBody`, the value is at -1,
        /// the key at -2 and the table at -3. Resetting the height afterwards keeps the key where
        /// `Next` needs it. On success the table is popped and true is returned. If the top is not
        /// a table, the stack is left alone and false is returned.
        /// </summary>
        public static bool LuaTable_sForEach(ILuaState L, Action<ILuaState, string> loopBody) {
            if (L.IsTable(-1)) {
                L.PushNil();
                while (L.Next(-2)) {
                    if (L.Type(-2) == UniLua.LuaType.LUA_TSTRING) {
                        string k = L.ToString(-2);
                        if (k != DATASET_KEY_NAME) {
                            int stackIndex = L.GetTop();
                            try {
                                loopBody(L, k);
                            } finally {
                                L.SetTop(stackIndex);
                            }
                        }
                    }
                    L.Pop(1);
                }
                L.Pop(1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Integer-key version of the loop above. Keys like 4.0 reach the body as 4, and fractional
        /// keys are skipped.
        /// </summary>
        public static bool LuaTable_iForEach(ILuaState L, Action<ILuaState, int> loopBody) {
            if (L.IsTable(-1)) {
                L.PushNil();
                while (L.Next(-2)) {
                    if (L.Type(-2) == UniLua.LuaType.LUA_TNUMBER) {
                        double k = L.ToNumber(-2);
                        double kf = Math.Floor(k);
                        if (k - kf == 0) {
                            int i = (int)kf;
                            int stackIndex = L.GetTop();
                            try {
                                loopBody(L, i);
                            } finally {
                                L.SetTop(stackIndex);
                            }
                        }
                    }
                    L.Pop(1);
                }
                L.Pop(1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Passes every numeric key, fractional ones included, to the body unchanged.
        /// </summary>
        public static bool LuaTable_dForEach(ILuaState L, Action<ILuaState, double> loopBody) {
            if (L.IsTable(-1)) {
                L.PushNil();
                while (L.Next(-2)) {
                    if (L.Type(-2) == UniLua.LuaType.LUA_TNUMBER) {
                        double k = L.ToNumber(-2);
                        int stackIndex = L.GetTop();
                        try {
                            loopBody(L, k);
                        } finally {
                            L.SetTop(stackIndex);
                        }
                    }
                    L.Pop(1);
                }
                L.Pop(1);
                return true;
            }
            return false;
        }

        public bool IsLoaded(string name) { return IsLoaded(L, name); }

        /// <summary>
        /// Replaces the key with `t[key]`, read through `GetTable` so metamethods apply. The
        /// container is removed only when the value is not nil. On a miss, the container and a nil
        /// stay on the stack, so the caller's height check fails.
        /// </summary>
        private void _GetTableValue(int key, int top, ref bool tableFound) {
            L.PushInteger(key);
            L.GetTable(-2);
            if (!L.IsNil(-1)) {
                L.Remove(-2);
                tableFound = true;
            }
        }

        private void _GetTableValue(string key, int top, ref bool tableFound) {
            L.PushString(key);
            L.GetTable(-2);
            if (!L.IsNil(-1)) {
                L.Remove(-2);
                tableFound = true;
            }
        }

        /// <summary>
        /// Both overloads push exactly one value, either the entry or nil, and return its absolute
        /// index. The exception is an empty string key: then nothing is pushed and 0 is returned.
        /// </summary>
        public int PushDatasetValue(string name, int key) { return _PushDatasetValue(name, key); }
        public int PushDatasetValue(string name, string key) {
            if (string.IsNullOrEmpty(key)) return 0;
            return _PushDatasetValue(name, 0, key);
        }
        /// <summary>
        /// Walks `Database.loaded[name]` and accepts it only if its `__name` equals `name`. In that
        /// case the table is left as the only new stack slot. The height check in `finally` catches
        /// every branch that left extra values. Any failure resets to the entry height and pushes
        /// nil, so the return value is always the index just above the caller's old top.
        /// </summary>
        public int PushDataset(string name) {
            bool tableFound = false;
            int top = L.GetTop();
            try {
                L.GetGlobal(ROOT_NAME);
                if (L.IsTable(-1)) {
                    L.GetField(-1, CACHE_NAME);
                    if (L.IsTable(-1)) {
                        L.Remove(-2);
                        L.GetField(-1, name);
                        if (L.IsTable(-1)) {
                            L.Remove(-2);
                            L.GetField(-1, DATASET_KEY_NAME);
                            string ds_name = L.ToString(-1);
                            if (ds_name == name) {
                                L.Remove(-1);
                                tableFound = true;
                            }
                        }
                    }
                }
            } finally {
                tableFound = tableFound && (L.GetTop() == (top + 1));
                if (!tableFound) {
                    L.SetTop(top);
                    L.PushNil();
                }
            }
            return top + 1;
        }

        /// <summary>
        /// Starts from the cached dataset and indexes it step by step. For example, path `{"items",
        /// 3}` reads `loaded[name].items[3]`. A null entry ends the walk. A null or empty path
        /// pushes nil even when the dataset exists, because no lookup sets `tableFound`.
        /// </summary>
        private int _PushDatasetValueXPath(string name, object[] path = null) {
            bool tableFound = false;
            int top = L.GetTop();
            try {
                L.GetGlobal(ROOT_NAME);
                if (L.IsTable(-1)) {
                    L.GetField(-1, CACHE_NAME);
                    if (L.IsTable(-1)) {
                        L.Remove(-2);
                        L.GetField(-1, name);
                        if (L.IsTable(-1)) {
                            L.Remove(-2);
                            L.GetField(-1, DATASET_KEY_NAME);
                            string ds_name = L.ToString(-1);
                            if (ds_name == name) {
                                L.Remove(-1);
                                if (path != null) {
                                    for(int i = 0; i < path.Length; ++i) {
                                        object key = path[i];
                                        if (key == null) break;
                                        string s_key = null;
                                        int i_key = 0;
                                        try {
                                            if (key is string) {
                                                s_key = (string)key;
                                            } else { 
                                                // A key that is neither a string nor a boxed `int`
                                                // throws here, and the catch below swallows the
                                                // exception. An empty string falls back to integer
                                                // key 0.
                                                i_key = (int)key;
                                            }
                                            if (string.IsNullOrEmpty(s_key)) {
                                                _GetTableValue(i_key, top, ref tableFound);
                                            } else {
                                                _GetTableValue(s_key, top, ref tableFound);
                                            }
                                        } catch (Exception) {
                                        }
                                        if (!tableFound) break;
                                    }
                                }
                            }
                        }
                    }
                }
            } finally {
                // `tableFound` stays true after a successful step. A miss further down still fails
                // here, because it leaves the container and a nil on the stack.
                tableFound = tableFound && (L.GetTop() == (top + 1));
                if (!tableFound) {
                    L.SetTop(top);
                    L.PushNil();
                }
            }
            return top + 1;
        }

        /// <summary>
        /// Single-key form of the path walk. The string key takes priority, and the integer key is
        /// used only when `skey` is null or empty.
        /// </summary>
        private int _PushDatasetValue(string name, int key, string skey = null) {
            bool tableFound = false;
            int top = L.GetTop();
            try {
                L.GetGlobal(ROOT_NAME);
                if (L.IsTable(-1)) {
                    L.GetField(-1, CACHE_NAME);
                    if (L.IsTable(-1)) {
                        L.Remove(-2);
                        L.GetField(-1, name);
                        if (L.IsTable(-1)) {
                            L.Remove(-2);
                            L.GetField(-1, DATASET_KEY_NAME);
                            string ds_name = L.ToString(-1);
                            if (ds_name == name) {
                                L.Remove(-1);
                                if (string.IsNullOrEmpty(skey)) {
                                    _GetTableValue(key, top, ref tableFound);
                                } else {
                                    _GetTableValue(skey, top, ref tableFound);
                                }
                            }
                        }
                    }
                }
            } finally {
                tableFound = tableFound && (L.GetTop() == (top + 1));
                if (!tableFound) {
                    L.SetTop(top);
                    L.PushNil();
                }
            }
            return top + 1;
        }

        public List<string> GetAllLoadedDatasetNames() { return GetAllLoadedDatasetNames(L); }

        /// <summary>
        /// Returns true at once if the dataset is already cached. Otherwise it loads and runs the
        /// file chunk under `LuaTinker.OnError`. The returned table is attached along the dotted
        /// path and also cached. For example, `"items.weapons"` reads `items/weapons.luac` or
        /// `items/weapons.lua` and sets both `Database.items.weapons` and
        /// `Database.loaded["items.weapons"]`.
        /// </summary>
        public bool Load(string name) {
            if (IsLoaded(name)) return true;
            int top = L.GetTop();
            try {
                L.PushCSharpClosure(LuaTinker.OnError, 0);
                int errFunc = L.GetTop();
                LoadDataset(L, name);
                // The chunk must run without error and return a table. Any other result gives
                // false, with no log entry.
                if (L.IsFunction(-1) && ((int)ThreadStatus.LUA_OK == L.PCall(0, 1, errFunc)) && L.IsTable(-1)) {
                    int dataset = L.GetTop();
                    string[] segments = GetDatasetTableList(name);
                    // Creates or reuses every segment except the last one. The last segment is set
                    // as a field on the table this leaves on top.
                    PushNamespaceTable(L, segments, segments.Length - 1);
                    if (L.IsTable(-1)) {
                        L.PushValue(dataset);
                        L.SetField(-2, segments[segments.Length - 1]);
                    }
                    CacheLoadedDataset(L, name, dataset);
                    return true;
                }
            } catch (Exception e) {
                // Errors raised by `LoadDataset` through `L_Error` arrive here as exceptions, so a
                // missing file is logged rather than passed on.
                LuaTinker.LogError("Database: load dataset failed: \"{0}:{1}\"", name, e.ToString());
            } finally {
                L.SetTop(top);
            }
            return false;
        }
        /// <summary>
        /// Unloads first, so `Load` does not hit the cache and reads the file again.
        /// </summary>
        public bool Reload(string name) {
            Unload(name);
            return Load(name);
        }

        public bool Unload(string name) { return Unload(L, name); }

        public bool UnloadAll() { return UnloadAll(L); }

        /// <summary>
        /// Pushes the value at `xpath` inside the dataset and pops it as `T`, with `default(T)` as
        /// the fallback. Missing values come back as nil.
        /// </summary>
        public T QueryValue<T>(string dataset, params object[] xpath) {
            _PushDatasetValueXPath(dataset, xpath);
            return LuaTinker.Pop<T>(L, default(T));
        }

        /// <summary>
        /// Wraps `cmd` as `return &lt;cmd&gt;` and runs it in a fresh environment through
        /// `DoString`. Only the value on top is converted, and the `finally` clears the rest.
        /// </summary>
        public T QueryValue<T>(string cmd) {
            int top = L.GetTop();
            try {
                string code = string.Format("return {0}", cmd);
                int retCount = DoString(code, 1);
                if (retCount > 0) {
                    return LuaTinker.Pop<T>(L, default(T));
                }
                return default(T);
            } finally {
                L.SetTop(top);
            }
        }

        /// <summary>
        /// Same as `QueryValue(cmd)`, except `code` must hold its own `return`.
        /// </summary>
        public T QueryStringValue<T>(string code) {
            int top = L.GetTop();
            try {
                int retCount = DoString(code, 1);
                if (retCount > 0) {
                    return LuaTinker.Pop<T>(L, default(T));
                }
                return default(T);
            } finally {
                L.SetTop(top);
            }
        }

        /// <summary>
        /// Any exception from loading, running or converting yields false and `default(T)`. A chunk
        /// that runs but returns nothing also yields false.
        /// </summary>
        public bool TryGetValue<T>(string cmd, out T value) {
            try {
                string code = string.Format("return {0}", cmd);
                int retCount = DoString(code, 1);
                if (retCount > 0) {
                    value = LuaTinker.Pop<T>(L, default(T));
                    return true;
                }
                value = default(T);
            } catch (Exception) {
                value = default(T);
            }
            return false;
        }

        /// <summary>
        /// Each wrapper checks the functor's bool conversion before calling it. If the check fails,
        /// the call is skipped, and the `bool` methods return false.
        /// </summary>
        public void PrintDataset(LuaTinker.Table table) { if ((bool)_PrintDataset) _PrintDataset.Invoke(table); }

        public bool WalkDataset_Default(LuaTinker.Table table, LuaTinker.Table visitor = null) { return (bool)_WalkDataset_Default && table != null && _WalkDataset_Default.RInvoke<bool, LuaTinker.Table, LuaTinker.Table>(table, visitor); }

        /// <summary>
        /// Lua-callable bridge. Its only upvalue holds a C# `Delegate` as light userdata. Only
        /// delegates with exactly two parameters are invoked: Lua arguments 1 and 2 are converted
        /// to those parameter types. Lua receives true only when the delegate returns a boxed
        /// `bool` that is true. Any other result gives false.
        /// </summary>
        static private int _DoVisit(ILuaState L) {
            var thisVisit = L.ToUserData(L.UpvalueIndex(1)) as Delegate;
            if (thisVisit != null) {
                var param = thisVisit.Method.GetParameters();
                object ret = null;
                if (param.Length == 2) {
                    ret = thisVisit.DynamicInvoke(LuaTinker.ReadObjectAsType(L, param[0].ParameterType, 1), LuaTinker.ReadObjectAsType(L, param[1].ParameterType, 2));
                }
                L.PushBoolean(ret != null && ret.GetType() == typeof(bool) && (bool)ret);
            } else {
                L.PushBoolean(false);
            }
            return 1;
        }

        /// <summary>
        /// Passes a visitor table the caller built to `DatabaseTool.WalkDataset`. Both tables must
        /// be non-null.
        /// </summary>
        public bool WalkDataset(LuaTinker.Table table, LuaTinker.Table visitor) {
            return (bool)_WalkDataset && table != null && visitor != null && _WalkDataset.RInvoke<bool, LuaTinker.Table, LuaTinker.Table>(table, visitor);
        }
        public bool WalkDataset(LuaTinker.Table table,
                                        CSharpFunctionDelegate _iVisit = null,
                                        CSharpFunctionDelegate _nVisit = null,
                                        CSharpFunctionDelegate _sVisit = null,
                                        CSharpFunctionDelegate _xVisit = null, bool recursive = true) {

            // Builds a visitor table with a `recursive` flag and whichever of the `iVisit`,
            // `nVisit`, `sVisit` and `xVisit` callbacks were supplied. Each callback is stored as
            // a raw Lua C function at the visitor's stack slot.
            if ((bool)_WalkDataset && table != null) {
                var visitor = new LuaTinker.Table(L);
                visitor.Set("recursive", recursive);
                int index = visitor.index;
                if (_iVisit != null) { L.PushCSharpClosure(_iVisit, 0); L.SetField(index, "iVisit"); }
                if (_nVisit != null) { L.PushCSharpClosure(_nVisit, 0); L.SetField(index, "nVisit"); }
                if (_sVisit != null) { L.PushCSharpClosure(_sVisit, 0); L.SetField(index, "sVisit"); }
                if (_xVisit != null) { L.PushCSharpClosure(_xVisit, 0); L.SetField(index, "xVisit"); }
                return _WalkDataset.RInvoke<bool, LuaTinker.Table, LuaTinker.Table>(table, visitor);
            }
            return false;
        }
        public bool VisitDataset(LuaTinker.Table table,
                                        Delegate _iVisit = null,
                                        Delegate _nVisit = null,
                                        Delegate _sVisit = null,
                                        Delegate _xVisit = null, bool recursive = true) {
            // Same visitor layout, but each callback is an arbitrary C# delegate. Each one is
            // wrapped in a `_DoVisit` closure whose upvalue carries the delegate.
            if ((bool)_WalkDataset && table != null) {
                var visitor = new LuaTinker.Table(L);
                visitor.Set("recursive", recursive);
                int index = visitor.index;
                if (_iVisit != null) { L.PushLightUserData(_iVisit); L.PushCSharpClosure(_DoVisit, 1); L.SetField(index, "iVisit"); }
                if (_nVisit != null) { L.PushLightUserData(_nVisit); L.PushCSharpClosure(_DoVisit, 1); L.SetField(index, "nVisit"); }
                if (_sVisit != null) { L.PushLightUserData(_sVisit); L.PushCSharpClosure(_DoVisit, 1); L.SetField(index, "sVisit"); }
                if (_xVisit != null) { L.PushLightUserData(_xVisit); L.PushCSharpClosure(_DoVisit, 1); L.SetField(index, "xVisit"); }
                return _WalkDataset.RInvoke<bool, LuaTinker.Table, LuaTinker.Table>(table, visitor);
            }
            return false;
        }

        /// <summary>
        /// Returns an empty string, never null, when the functor or table is missing or the Lua
        /// side returns nothing.
        /// </summary>
        public string SerializeTable(LuaTinker.Table table, bool skipnewlines = false, bool campact = false) {
            LuaFunctor f = _SerializeTable;
            String result = string.Empty;
            if (f != null && table != null) {
                result = f.RInvoke<string, LuaTinker.Table, bool, bool>(table, skipnewlines, campact);
            }
            result = result ?? string.Empty;
            return result;
        }

        /// <summary>
        /// Returns null when the functor or input is missing. Otherwise the result is whatever
        /// `DatabaseTool.DeserializeTable` returns.
        /// </summary>
        public LuaTable DeserializeTable(string table) {
            LuaFunctor f = _DeserializeTable;
            LuaTable result = null;
            if (f != null && table != null) {
                result = f.RInvoke<LuaTable, string>(table);
            }
            return result;
        }

        public void SetNumberSerializedFormat(string format) {
            LuaFunctor f = _SetNumberSerializedFormat;
            if (f != null && format != null) {
                f.Invoke(format);
            }
        }

        /// <summary>
        /// Compiles `cmd` and, by default, replaces the chunk's first upvalue (its environment)
        /// with a fresh environment table. It then calls the chunk with all results kept. The
        /// results are shifted down over the error handler and left on the stack just above the
        /// caller's top, and their count is returned. If loading or the call fails, the stack is
        /// reset and 0 is returned.
        /// </summary>
        public int DoString(string cmd, int rvalNum = -1, bool newEnv = true) {
            int top = L.GetTop();
            int retCount = 0;
            try {
                L.PushCSharpClosure(LuaTinker.OnError, 0);
                int errFunc = L.GetTop();
                do {
                    if ((int)ThreadStatus.LUA_OK != L.L_LoadString(cmd)) break;
                    LuaType type = L.Type(-1);
                    if (!L.IsFunction(-1)) break;
                    int envTableIndex = 0;
                    if (newEnv) {
                        CreateEnvTable(L);
                        envTableIndex = L.GetTop();
                        L.SetUpvalue(-2, 1);
                    }
                    int retStart = L.GetTop();
                    if ((int)ThreadStatus.LUA_OK != L.PCall(0, -1, errFunc)) break;
                    int retEnd = L.GetTop();
                    // Example: with the entry top at 5, the handler sits at 6 and the chunk at 7.
                    // After `return 1, 2`, slots 6 to 8 hold the handler, 1 and 2. `results` is 8
                    // - 7 + 1 = 2, one `Remove` drops the handler, and the new top is 7.
                    int results = retEnd - retStart + 1;
                    for (int x = top + 1; x <= (retEnd - results); ++x) { L.Remove(top + 1); }
                    top += results;
                    retCount = (rvalNum < 0) ? results : rvalNum; // return-values
                    return results;
                } while (false);
            } finally {
                L.SetTop(top);
            }
            return retCount;
        }

        /// <summary>
        /// A name that already ends in `.luac` (any case) is returned as is, without checking that
        /// it can be read. Otherwise `.luac` is tried first, then `.lua`. If neither is readable,
        /// an empty string is returned. `fromBin` reports which loader to use.
        /// </summary>
        static public string FixSourceFileName(string fileName, out bool fromBin) {
            int i = fileName.LastIndexOf('.');
            if (i != -1) {
                string ext = fileName.Substring(i + 1);
                if (ext.Equals("luac", StringComparison.OrdinalIgnoreCase)) {
                    fromBin = true;
                    return fileName;
                }
            }
            StringBuilder sb = Common.StringUtils.newStringBuilder;
            sb.Append(fileName);

            fromBin = true;
            sb.Append(".luac");
            string source = sb.ToString();
            if (!DataBaseFile.Readable(source)) {
                // try lua name
                sb.Length = 0;
                sb.Append(fileName);

                fromBin = false;
                sb.Append(".lua");

                source = sb.ToString();
                if (!DataBaseFile.Readable(source)) {
                    return string.Empty;
                }
            }
            return source;
        }

        /// <summary>
        /// Dots in a dataset name become directory separators, so `"a.b"` looks for `a/b.luac` or
        /// `a/b.lua`. On success the compiled chunk is left on top. Any other status raises a Lua
        /// error through `L_Error`.
        /// </summary>
        static private int LoadDataset(ILuaState L, string filename) {

            filename = filename.Replace('.', Path.DirectorySeparatorChar);

            bool fromBin = false;
            string fixed_filename = FixSourceFileName(filename, out fromBin);
            ThreadStatus status = fromBin ? LoadBinDBFileX(L, fixed_filename, null) : LoadDBFileX(L, fixed_filename, null);

            if (status != ThreadStatus.LUA_OK) {
                L.L_Error("error loading module {0} from file {1} :\n\t{2}",
                    L.ToString(1), filename, L.ToString(-1));
            }
            return 1;
        }

        /// <summary>
        /// `datasetIndex` must be an absolute index, because this method pushes values above it. An
        /// existing cache entry is kept. Only the first store sets `__name` and trims the table's
        /// spare storage. The final `Pop(3)` removes `Database`, `loaded` and the field that was
        /// read.
        /// </summary>
        static private bool CacheLoadedDataset(ILuaState L, string name, int datasetIndex) {
            if (!L.IsTable(datasetIndex)) return false;
            L.GetGlobal(ROOT_NAME);
            if (!L.IsTable(-1)) {
                L.Pop(1);
                return false;
            }
            L.L_GetSubTable(-1, CACHE_NAME);
            L.GetField(-1, name);
            if (L.IsNil(-1)) {
                L.PushValue(datasetIndex);
                L.SetField(-3, name);
                L.PushString(name);
                L.SetField(datasetIndex, DATASET_KEY_NAME);
                UniLua.LuaTable table = L.ToObject(datasetIndex) as UniLua.LuaTable;
                if (table != null)
                    table.TrimExcess();
            }
            L.Pop(3); // back-to-root
            return true;
        }

        /// <summary>
        /// `__index` handler for environment tables. It first reads the environment itself without
        /// metamethods and, on a miss, falls back to the global of the same name. A global that is
        /// also nil is logged and returned as nil.
        /// </summary>
        static private int MetaGet(ILuaState L) {
            string name = L.ToString(2);
            L.RawGet(1);
            if (L.IsNil(-1)) {
                L.Pop(1);
                L.GetGlobal(name);
                if (L.IsNil(-1)) {
                    LuaTinker.LogError("Get _G[\"{0}\"] value failed!", name);
                }
            }
            return 1;
        }

        /// <summary>
        /// `__newindex` handler. It stores the value raw in the environment table, so assignments
        /// made by a query chunk never reach real globals.
        /// </summary>
        static private int MetaSet(ILuaState L) {
            string name = L.ToString(2);
            string value = L.ToString(3);
            L.RawSet(-3);
            return 0;
        }

        /// <summary>
        /// Leaves a new, empty table on top whose metatable routes reads to `MetaGet` and writes to
        /// `MetaSet`.
        /// </summary>
        static private void CreateEnvTable(ILuaState L) {
            L.NewTable();
            L.NewTable();
            L.PushCSharpClosure(MetaGet, 0);
            L.SetField(-2, "__index");
            L.PushCSharpClosure(MetaSet, 0);
            L.SetField(-2, "__newindex");
            L.SetMetaTable(-2);
        }

        static private string[] GetDatasetTableList(string name) { return name.Split('.'); }

        /// <summary>
        /// Walks from `Database` field by field, starting at `namespaces[1]`, and keeps each level
        /// on the stack. If a level is missing or not a table, the stack is reset and false is
        /// returned. On success, `tableIndex` is the slot of the deepest table.
        /// </summary>
        static private bool TryPushNamespaceTable(ILuaState L, string[] namespaces, out int tableIndex) {
            tableIndex = 0;
            int top = L.GetTop();
            L.GetGlobal(ROOT_NAME);
            if (!L.IsTable(-1)) {
                L.Pop(1);
                return false;
            }
            int tableInStack = L.GetTop();
            for (int i = 1; i < namespaces.Length; ++i) {
                L.GetField(tableInStack, namespaces[i]);
                if (!L.IsTable(-1)) {
                    tableInStack = 0;
                    break;
                }
                tableInStack = L.GetTop();
            }
            tableIndex = tableInStack;
            if (tableInStack != 0) return true;
            L.SetTop(top);
            return false;
        }

        /// <summary>
        /// Walks `Database` through the first `count` segments and creates a table for any segment
        /// that is missing. A non-table value at that key is replaced. Returns the stack slot of
        /// the last table reached. Skipped lookups leave a nil below each new table, so callers
        /// reset the stack afterwards. With `count` 0 this returns `Database` itself.
        /// </summary>
        static private int PushNamespaceTable(ILuaState L, string[] namespaces, int count = -1) {
            L.GetGlobal(ROOT_NAME);
            if (!L.IsTable(-1)) {
                L.Pop(1);
                return 0;
            }
            int tableInStack = L.GetTop();
            for (int i = 0; (i < namespaces.Length) && ((i < count) || (i < 0)); ++i) {
                L.GetField(tableInStack, namespaces[i]);
                if (!L.IsTable(-1)) {
                    L.NewTable();
                    L.PushString(namespaces[i]);
                    L.PushValue(-2);
                    L.SetTable(tableInStack);
                }
                tableInStack = L.GetTop();
            }
            return tableInStack;
        }
        static private ThreadStatus LoadBinDBFileX(ILuaState L, string filename, string mode) {
            ThreadStatus status = ThreadStatus.LUA_OK;

            if (string.IsNullOrEmpty(filename)) return ThreadStatus.LUA_ERRFILE;

            // The `@` prefix on the chunk name marks it as a file name in Lua error messages. It
            // is removed again after a successful load, leaving only the chunk.
            int fnameindex = L.GetTop() + 1;

            L.PushString("@" + filename);

            try {
                // If opening the file fails, the error message is pushed and `LUA_ERRFILE` is
                // returned. The chunk name stays below the message, which is why callers reset the
                // stack height.
                BytesLoadInfo bin = DataBaseFile.OpenBinFile(filename);
                status = L.Load(bin, L.ToString(-1), mode);
            } catch (LuaRuntimeException e) {
                L.PushString(string.Format("cannot open {0}: {1}", filename, e.Message));
                return ThreadStatus.LUA_ERRFILE;
            }

            L.Remove(fnameindex);

            return status;
        }

        /// <summary>
        /// Text-source counterpart of `LoadBinDBFileX`. The file handle is disposed as soon as
        /// `Load` has read it.
        /// </summary>
        static private ThreadStatus LoadDBFileX(ILuaState L, string filename, string mode) {
            ThreadStatus status = ThreadStatus.LUA_OK;

            if (string.IsNullOrEmpty(filename)) return ThreadStatus.LUA_ERRFILE;

            int fnameindex = L.GetTop() + 1;

            L.PushString("@" + filename);

            try {
                using (FileLoadInfo file = DataBaseFile.OpenFile(filename)) {
                    status = L.Load(file, L.ToString(-1), mode);
                }
            } catch (LuaRuntimeException e) {
                L.PushString(string.Format("cannot open {0}: {1}", filename, e.Message));
                return ThreadStatus.LUA_ERRFILE;
            }

            L.Remove(fnameindex);

            return status;
        }

        /// <summary>
        /// The cache entry is cleared first, so the dataset counts as unloaded even if a later
        /// check returns false. The method then follows the dotted path, checks the leaf's
        /// `__name`, and removes the leaf plus any parent namespace tables that become empty.
        /// </summary>
        static private bool Unload(ILuaState L, string name) {
            int top = 0;
            try {
                top = L.GetTop();
                if (!IsLoaded(L, name)) return false;
                L.GetGlobal(ROOT_NAME);
                if (!L.IsTable(-1)) {
                    L.Pop(1);
                    return false;
                }
                L.L_GetSubTable(-1, CACHE_NAME);
                L.PushNil();
                L.SetField(-2, name);
                L.Pop(1);
                // Despite its name, this slot holds the `Database` table. The count of levels
                // pushed above it is compared with the segment count below.
                int cachedDatasetIndex = L.GetTop();
                int n = L.GetTop();
                string[] segments = GetDatasetTableList(name);
                // Each table found is pushed and becomes the parent for the next segment. For
                // example, `"items.weapons"` leaves `Database`, `items` and `weapons` on the
                // stack. A missing level is popped, which makes the counts differ.
                for (int i = 0; i < segments.Length; ++i) {
                    L.GetField(n, segments[i]);
                    if (L.IsTable(-1)) {
                        if (i == (segments.Length - 1)) {
                            L.GetField(-1, DATASET_KEY_NAME);
                            string key = L.ToString(-1);
                            L.Pop(1);
                            if (key != name) return false;
                        }
                        n = L.GetTop();
                    } else {
                        L.Pop(1);
                    }
                }
                int nOrphanNamespace = L.GetTop() - cachedDatasetIndex;
                int oldTop = L.GetTop();
                if ((nOrphanNamespace > 0) && (nOrphanNamespace == segments.Length)) {
                    int startIndex = (segments.Length - 1);
                    // The leaf dataset is popped first, so each step clears a key in the table
                    // that is then on top. Stopping the pops one step early leaves the root for
                    // the last segment. A namespace level is removed only once it is empty.
                    L.Pop(1);
                    for (int i = 0; i < nOrphanNamespace; ++i) {
                        string k = segments[startIndex--];
                        L.PushNil();
                        L.SetField(-2, k);
                        if (i != (nOrphanNamespace - 1)) {
                            L.PushNil();
                            // `Next` from nil returns true only if the table has any entry left. A
                            // table that still holds siblings stops the clean-up, so
                            // `Database.items` survives while `items.armor` exists.
                            if (L.Next(-2)) break;
                            L.Pop(1);
                        }
                    }
                    return true;
                }
            } finally {
                L.SetTop(top);
            }
            return false;
        }

        /// <summary>
        /// Returns true whenever `L` is non-null, whether or not each `Unload` succeeds. The names
        /// are collected before anything is removed, so the cache is not modified while it is being
        /// walked.
        /// </summary>
        static private bool UnloadAll(ILuaState L) {
            if (L != null) {
                List<string> loadednames = GetAllLoadedDatasetNames(L);
                for (int i = 0; i < loadednames.Count; ++i) {
                    Unload(L, loadednames[i]);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// `L_GetSubTable` creates `loaded` if it is missing. A name counts as loaded only when its
        /// cache entry is a table.
        /// </summary>
        static private bool IsLoaded(ILuaState L, string name) {
            int top = L.GetTop();
            try {
                L.GetGlobal(ROOT_NAME);
                if (L.IsTable(-1)) {
                    L.L_GetSubTable(-1, CACHE_NAME);
                    if (L.IsTable(-1)) {
                        L.GetField(-1, name);
                        if (L.IsTable(-1)) return true;
                    }
                }
            } finally {
                L.SetTop(top);
            }
            return false;
        }

        static private List<string> GetAllLoadedDatasetNames(ILuaState L) {
            int top = L.GetTop();
            try {
                List<string> lst = new List<string>();
                L.GetGlobal(ROOT_NAME);
                L.L_GetSubTable(-1, CACHE_NAME);
                L.PushNil();
                while (L.Next(-2)) {
                    // The key is converted from a copy, so `ToString` cannot change the key that
                    // `Next` resumes from. Only entries whose value is a table are listed.
                    L.PushValue(-2);
                    string key = L.ToString(-1);
                    if (L.IsTable(-2) && L.IsString(-1)) {
                        lst.Add(key);
                    }
                    L.Pop(2);
                }
                L.Pop(1);
                return lst;
            } finally {
                L.SetTop(top);
            }
        }

        /// <summary>
        /// `DBLib.Load(name)` as seen from Lua. A non-string argument raises a Lua error. A cached
        /// dataset is returned straight away. Otherwise this does the same work as `Load` and
        /// returns the new table. It returns no values on failure. Extra stack entries are ignored
        /// because Lua takes results from the top.
        /// </summary>
        static private int _Load(ILuaState L) {
            string name = L.L_CheckString(1);
            ULDebug.Log(string.Format("DatasetTool: load dataset: {0}", name));
            L.GetGlobal(ROOT_NAME);
            if (L.IsTable(-1)) {
                L.L_GetSubTable(-1, CACHE_NAME);
                if (L.IsTable(-1)) {
                    L.GetField(-1, name);
                    if (L.IsTable(-1)) {
                        return 1;
                    }
                }
            }
            try {
                L.PushCSharpClosure(LuaTinker.OnError, 0);
                int errFunc = L.GetTop();
                LoadDataset(L, name);
                if (L.IsFunction(-1) && ((int)ThreadStatus.LUA_OK == L.PCall(0, 1, errFunc)) && L.IsTable(-1)) {
                    int dataset = L.GetTop();
                    string[] segments = GetDatasetTableList(name);
                    PushNamespaceTable(L, segments, segments.Length - 1);
                    if (L.IsTable(-1)) {
                        L.PushValue(dataset);
                        L.SetField(-2, segments[segments.Length - 1]);
                    }
                    CacheLoadedDataset(L, name, dataset);
                    ULDebug.Log(string.Format(">>DatasetTool: load dataset: {0} succeeded!", name));
                    L.PushValue(dataset);
                    return 1;
                }
            } catch (Exception e) {
                LuaTinker.LogError("Database: load dataset failed: \"{0}\", exception: {1}", name, e.ToString());
            }
            return 0;
        }

        /// <summary>
        /// `DBLib.Unload(name)` and `DBLib.UnloadAll()` return the C# result to Lua as a boolean.
        /// </summary>
        static private int _Unload(ILuaState L) {
            string name = L.L_CheckString(1);
            bool result = Unload(L, name);
            L.PushBoolean(result);
            return 1;
        }

        static private int _UnloadAll(ILuaState L) {
            bool result = UnloadAll(L);
            L.PushBoolean(result);
            return 1;
        }

        /// <summary>
        /// Builds the library table from the three entries. `L_RequireF` in the constructor is
        /// called with the global flag set, so the table is also stored as `DBLib`.
        /// </summary>
        static private int OpenLib(ILuaState lua) {
            NameFuncPair[] funcs = new NameFuncPair[]
            {
                new NameFuncPair("Load",_Load),
                new NameFuncPair("Unload",_Unload),
                new NameFuncPair("UnloadAll",_UnloadAll),
            };
            lua.L_NewLib(funcs);
            return 1;
        }

        /// <summary>
        /// Keeps one table alive through a registry reference and keeps a copy of it on the stack
        /// while in use. Disposing releases the reference and restores the stack height recorded at
        /// construction, which also removes anything pushed above it.
        /// </summary>
        public class Query : IDisposable {
            /// <summary>
            /// Registry reference to the table, or 0 when no table was captured.
            /// </summary>
            private int _ref;
            /// <summary>
            /// Stack height that `Dispose` restores.
            /// </summary>
            private int _stackSize;
            /// <summary>
            /// Stack slot where the table was last seen. `Validate` keeps it up to date.
            /// </summary>
            private int _tableIndex;
            /// <summary>
            /// The table object that was pushed, kept for identity checks.
            /// </summary>
            private object _tableObject;
            private bool _disposed;

            protected ILuaState L;

            /// <summary>
            /// Example: with the top at 5, index -1 becomes 5. A table there is stored in the
            /// registry, removed from its slot and pushed again on top by `Validate`. A non-table
            /// value is still removed. An index that is still 0 or below after this leaves `L`
            /// null, and the query does nothing.
            /// </summary>
            public Query(ILuaState _L, int tableIndex) {
                // [-tableIndex, 0) --> [tableIndex, 0)
                if (tableIndex < 0)
                    tableIndex = _L.GetTop() + tableIndex + 1;

                if (tableIndex > 0) {
                    L = _L;
                    int top = L.GetTop();
                    _stackSize = top;
                    if (L.IsTable(tableIndex)) {
                        L.PushValue(tableIndex);
                        _ref = L.L_Ref(LuaDef.LUA_REGISTRYINDEX);
                        L.Remove(tableIndex);
                        _stackSize = L.GetTop();
                        Validate();
                    } else {
                        L.Remove(tableIndex);
                        _stackSize = L.GetTop();
                    }
                }
            }

            public Query(ILuaState _L, string cmd, int envTableIndex = 0) {
                L = _L;
                int top = L.GetTop();
                _stackSize = top;
                try {
                    // `cmd` is appended after `Database.`, so `"items.weapons"` evaluates to
                    // `Database.items.weapons`.
                    string code = string.Format("return {0}.{1}", LuaDatabase.ROOT_NAME, cmd);
                    L.PushCSharpClosure(LuaTinker.OnError, 0);
                    int errFunc = L.GetTop();
                    L.L_LoadString(code);
                    if (envTableIndex != 0) {
                        // Lowering the saved height by one makes `Dispose` also remove the
                        // environment table, which the caller pushed just below the query.
                        _stackSize -= 1;
                        L.PushValue(envTableIndex);
                        L.SetUpvalue(-2, 1);
                    }
                    // Only a table result is kept. A failed load or call, or a non-table value,
                    // leaves `_ref` at 0, and the query then reports no table.
                    if (L.IsFunction(-1) && ((int)ThreadStatus.LUA_OK == L.PCall(0, 1, errFunc)) && L.IsTable(-1)) {
                        _ref = L.L_Ref(LuaDef.LUA_REGISTRYINDEX);
                    }
                    L.Remove(errFunc);
                } finally {
                    L.SetTop(top);
                }
                Validate();
            }

            public ILuaState LuaState { get { return L; } }

            /// <summary>
            /// Running it twice has no effect. Calling it with `disposing` false still releases the
            /// registry reference and resets the stack, as long as `L` is set.
            /// </summary>
            protected virtual void Dispose(bool disposing) {
                if (_disposed) return;
                if (disposing) {
                    _tableObject = null;
                }

                if (L != null && _ref != 0) {
                    L.L_Unref(LuaDef.LUA_REGISTRYINDEX, _ref);
                    _tableObject = null;
                    _ref = 0;
                }
                if (L != null) {
                    L.SetTop(_stackSize);
                    L = null;
                    _stackSize = 0;
                }

                _disposed = true;
            }

            public void Dispose() {
                if (!_disposed) {
                    Dispose(true);
                    GC.SuppressFinalize(this);
                }
            }

            public bool IsTable() { return Validate(); }

            public LuaTinker.Table ToTable() { return Validate() ? new LuaTinker.Table(L, _tableIndex) : null; }

            /// <summary>
            /// First checks that the pushed table is still at its recorded slot. If not, it scans
            /// the whole stack from the bottom and updates the slot. If the table is nowhere on the
            /// stack, the cached object is dropped and false is returned, and the next call pushes
            /// it again from the registry. Without a cache, each call pushes the table from `_ref`
            /// and records its slot.
            /// </summary>
            public bool Validate() {
                if (_tableObject != null) {
                    if (_tableObject == L.ToObject(_tableIndex))
                        return true;

                    int top = L.GetTop();

                    for (int n = 1; n <= top; ++n) {
                        if (_tableObject == L.ToObject(n)) {
                            _tableIndex = n;
                            return true;
                        }
                    }
                    _tableObject = null;
                    return false;
                }

                if (_ref != 0) {
                    L.RawGetI(LuaDef.LUA_REGISTRYINDEX, _ref);

                    _tableIndex = L.GetTop();
                    _tableObject = L.ToObject(_tableIndex);

                    return L.IsTable(_tableIndex);
                }
                return false;
            }

            /// <summary>
            /// The `Raw` getters read with `RawGet` and ignore metamethods. The plain getters use
            /// `GetField`, so `__index` applies. Both pop the value they read, leaving the stack
            /// unchanged.
            /// </summary>
            public int RawGetInt(string key) {
                this.Validate();
                L.PushString(key);
                L.RawGet(_tableIndex);
                int r = 0;
                // A missing key returns 0. Other values go through `ToInteger` and are then
                // narrowed to `int`.
                if (!L.IsNil(-1)) {
                    r = (int)L.ToInteger(-1);
                }
                L.Pop(1);
                return r;
            }

            public int GetInt(string key) {
                this.Validate();
                L.GetField(_tableIndex, key);
                int r = 0;
                if (!L.IsNil(-1)) {
                    r = (int)L.ToInteger(-1);
                }
                L.Pop(1);
                return r;
            }

            /// <summary>
            /// Unlike the typed getters, these two leave the value on the stack for the caller and
            /// do not call `Validate` first.
            /// </summary>
            public void RawGetField(string key) {
                L.PushString(key);
                L.RawGet(_tableIndex);
            }

            public void GetField(string key) {
                L.GetField(_tableIndex, key);
            }

            public string RawGetString(string key) {
                this.Validate();
                L.PushString(key);
                L.RawGet(_tableIndex);
                // A missing key returns an empty string, not null.
                string r = string.Empty;
                if (!L.IsNil(-1)) {
                    r = L.ToString(-1);
                }
                L.Pop(1);
                return r;
            }

            public string GetString(string key) {
                this.Validate();
                L.GetField(_tableIndex, key);
                string r = string.Empty;
                if (!L.IsNil(-1)) {
                    r = L.ToString(-1);
                }
                L.Pop(1);
                return r;
            }

            public float RawGetFloat(string key) {
                this.Validate();
                L.PushString(key);
                L.RawGet(_tableIndex);
                // A nil or non-numeric value converts to 0 and is then narrowed to `float`.
                double r = L.ToNumber(-1);
                L.Pop(1);
                return (float)r;
            }

            public float GetFloat(string key) {
                this.Validate();
                L.GetField(_tableIndex, key);
                double r = L.ToNumber(-1);
                L.Pop(1);
                return (float)r;
            }

            public double RawGetNumber(string key) {
                this.Validate();
                L.PushString(key);
                L.RawGet(_tableIndex);
                double r = L.ToNumber(-1);
                L.Pop(1);
                return r;
            }

            public double GetNumber(string key) {
                this.Validate();
                L.GetField(_tableIndex, key);
                double r = L.ToNumber(-1);
                L.Pop(1);
                return r;
            }

            public bool RawGetBoolean(string key) {
                this.Validate();
                L.PushString(key);
                L.RawGet(_tableIndex);
                // Only nil and false read as false. Any other value, including 0, reads as true.
                bool r = L.ToBoolean(-1);
                L.Pop(1);
                return r;
            }

            public bool GetBoolean(string key) {
                this.Validate();
                L.GetField(_tableIndex, key);
                bool r = L.ToBoolean(-1);
                L.Pop(1);
                return r;
            }

        }
    }
}
