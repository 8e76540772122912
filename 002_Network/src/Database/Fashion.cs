/*
 * Reads rows of the fashion Lua dataset into Fashion objects. Plain int and string columns are
 * copied directly in ReadOne, and list-valued columns are filled by hook delegates exposed through
 * FashionEx. The static constructor of FashionEx binds its Icon and Property1 to Property5 hooks
 * to static loaders on Fashion; these turn the Icon column into a DataTable and each Property
 * column into a TProperty array. Unlike the other dataset types here, Fashion keeps no row cache:
 * Get builds a new object on every call, CacheAll returns 0, and ClearCache and Sweep do nothing.
 * GetKeys asks the database for the ids each time.
 */
namespace Database
{
	using System;
	using System.Collections.Generic;
	using Common;
	using Common.Collections.Generic.Lit;
	using UniLua;
	using UniLuax;

	public class Fashion {
		const string DBName = "fashion";
		int m_id;
		int m_Battlepower1;
		int m_Battlepower2;
		int m_BUY1;
		int m_BUY2;
		int m_BUY3;
		int m_BUY4;
		int m_BUY5;
		int m_DayCost;
		string m_Description1 = string.Empty;
		string m_Description2 = string.Empty;
		string m_Description3 = string.Empty;
		string m_Description4 = string.Empty;
		string m_Description5 = string.Empty;
		string m_DescriptionGain = string.Empty;
		int m_Gain;
		string m_Model1 = string.Empty;
		string m_Model2 = string.Empty;
		string m_Model3 = string.Empty;
		string m_Model4 = string.Empty;
		string m_Model5 = string.Empty;
		string m_PartName1 = string.Empty;
		string m_PartName2 = string.Empty;
		string m_PartName3 = string.Empty;
		string m_PartName4 = string.Empty;
		string m_PartName5 = string.Empty;
		int m_Quality;
		int m_SubType;
		/// <summary>
		/// Set only by onLoadComplexField_Icon and null if that hook does not run.
		/// </summary>
		Common.DataTable m_IconID;
		/// <summary>
		/// Set from the Property1 column by onLoadComplexField_Property1. It stays null when the
		/// row has no table under that key and is empty when the table has no elements. The next
		/// four arrays follow the same rule for Property2 to Property5 in order.
		/// </summary>
		TProperty[] m_knightProperty;
		TProperty[] m_magicianProperty;
		TProperty[] m_bravoProperty;
		TProperty[] m_soulReaperProperty;
		TProperty[] m_mechanicProperty;

		/// <summary>
		/// Runs once before first use of the type; the table is registered with DBLoadedItems only
		/// if Load succeeds.
		/// </summary>
		static Fashion()
		{
			if( LuaDatabase.sharedInstance.Load(DBName) ){
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(Fashion));
			}
		}
		
		// for field access
		public int id
		{
			get{ return m_id; }
		}
		public int Battlepower1
		{
			get{ return m_Battlepower1; }
		}
		public int Battlepower2
		{
			get{ return m_Battlepower2; }
		}
		public int BUY1
		{
			get{ return m_BUY1; }
		}
		public int BUY2
		{
			get{ return m_BUY2; }
		}
		public int BUY3
		{
			get{ return m_BUY3; }
		}
		public int BUY4
		{
			get{ return m_BUY4; }
		}
		public int BUY5
		{
			get{ return m_BUY5; }
		}
		public int DayCost
		{
			get{ return m_DayCost; }
		}
		public string Description1
		{
			get{ return m_Description1; }
		}
		public string Description2
		{
			get{ return m_Description2; }
		}
		public string Description3
		{
			get{ return m_Description3; }
		}
		public string Description4
		{
			get{ return m_Description4; }
		}
		public string Description5
		{
			get{ return m_Description5; }
		}
		public string DescriptionGain
		{
			get{ return m_DescriptionGain; }
		}
		public int Gain
		{
			get{ return m_Gain; }
		}
		public string Model1
		{
			get{ return m_Model1; }
		}
		public string Model2
		{
			get{ return m_Model2; }
		}
		public string Model3
		{
			get{ return m_Model3; }
		}
		public string Model4
		{
			get{ return m_Model4; }
		}
		public string Model5
		{
			get{ return m_Model5; }
		}
		public string PartName1
		{
			get{ return m_PartName1; }
		}
		public string PartName2
		{
			get{ return m_PartName2; }
		}
		public string PartName3
		{
			get{ return m_PartName3; }
		}
		public string PartName4
		{
			get{ return m_PartName4; }
		}
		public string PartName5
		{
			get{ return m_PartName5; }
		}
		public int Quality
		{
			get{ return m_Quality; }
		}
		public int SubType
		{
			get{ return m_SubType; }
		}


		/// <summary>
		/// 获取数据表名称
		/// </summary>
		public static string DbName
		{
			get{ return DBName; }
		}

		/// <summary>
		/// Empty on purpose of its effect: any call to it triggers the static constructor and so
		/// loads the table.
		/// </summary>
		public static void Touch()
		{
		}
		
		/// <summary>
		/// 确保数据表被载入
		/// </summary>
		public static bool EnsureLoaded()
		{
			return LuaDatabase.sharedInstance.Load(DBName);
		}
		/// <summary>
		/// 载入数据表
		/// </summary>
		public static bool Load()
		{
			return LuaDatabase.sharedInstance.Load(DBName);
		}
		/// <summary>
		/// 数据表是否被载入
		/// </summary>
		public static bool IsLoaded()
		{
			return LuaDatabase.sharedInstance.IsLoaded(DBName);
		}
		/// <summary>
		/// 卸载（清除）数据表
		/// </summary>
		public static bool Unload()
		{
			return LuaDatabase.sharedInstance.Unload(DBName);
		}
		/// <summary>
		/// 重载（先卸载再载入）数据表
		/// </summary>
		public static bool Reload()
		{
			// There is no cache to clear, because Get never stores rows.
			var ret = LuaDatabase.sharedInstance.Reload(DBName);
			return ret;
		}
		
		/// <summary>
		/// Returns 0 without reading the table; rows are built one at a time by Get.
		/// </summary>
		public static int CacheAll()
		{
			// Because nothing is cached, each Get call reads the row from Lua again.
			return 0;
		}

		public static void ClearCache()
		{
		}

		public static int Sweep(bool force = false)
		{
			return 0;
		}



		/// <summary>
		/// Every call goes to GetDatasetIKeys, so sort and pred take effect each time rather than
		/// only on the first call.
		/// </summary>
		public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
		{
			return LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
		}




		static Fashion ReadOne(LuaDatabase.Query q, int id)
		{
			// A row that is not a Lua table yields null.
			if( !q.IsTable() ) return null;
			Fashion n = new Fashion();
			n.m_id = id;
			n.m_Battlepower1 = q.RawGetInt("Battlepower1");
			n.m_Battlepower2 = q.RawGetInt("Battlepower2");
			n.m_BUY1 = q.RawGetInt("BUY1");
			n.m_BUY2 = q.RawGetInt("BUY2");
			n.m_BUY3 = q.RawGetInt("BUY3");
			n.m_BUY4 = q.RawGetInt("BUY4");
			n.m_BUY5 = q.RawGetInt("BUY5");
			n.m_DayCost = q.RawGetInt("DayCost");
			n.m_Description1 = Dataset.DecodeFromUtf8( q.RawGetString("Description1") );
			n.m_Description2 = Dataset.DecodeFromUtf8( q.RawGetString("Description2") );
			n.m_Description3 = Dataset.DecodeFromUtf8( q.RawGetString("Description3") );
			n.m_Description4 = Dataset.DecodeFromUtf8( q.RawGetString("Description4") );
			n.m_Description5 = Dataset.DecodeFromUtf8( q.RawGetString("Description5") );
			n.m_DescriptionGain = Dataset.DecodeFromUtf8( q.RawGetString("DescriptionGain") );
			n.m_Gain = q.RawGetInt("Gain");
			// Model columns are kept as raw strings, while the Description and PartName columns
			// pass through DecodeFromUtf8.
			n.m_Model1 = q.RawGetString("Model1");
			n.m_Model2 = q.RawGetString("Model2");
			n.m_Model3 = q.RawGetString("Model3");
			n.m_Model4 = q.RawGetString("Model4");
			n.m_Model5 = q.RawGetString("Model5");
			n.m_PartName1 = Dataset.DecodeFromUtf8( q.RawGetString("PartName1") );
			n.m_PartName2 = Dataset.DecodeFromUtf8( q.RawGetString("PartName2") );
			n.m_PartName3 = Dataset.DecodeFromUtf8( q.RawGetString("PartName3") );
			n.m_PartName4 = Dataset.DecodeFromUtf8( q.RawGetString("PartName4") );
			n.m_PartName5 = Dataset.DecodeFromUtf8( q.RawGetString("PartName5") );
			n.m_Quality = q.RawGetInt("Quality");
			n.m_SubType = q.RawGetInt("SubType");

			// The hooks run in this fixed order. Each bound loader writes a different field, so
			// the order does not change the result. Property6, Property7 and ItemList have no
			// loader bound in FashionEx, so their checks fail and they are skipped.
			if( FashionEx.onLoadComplexField_Property6 != null ){
				FashionEx.onLoadComplexField_Property6(n, q);
			}
			if( FashionEx.onLoadComplexField_Property3 != null ){
				FashionEx.onLoadComplexField_Property3(n, q);
			}
			if( FashionEx.onLoadComplexField_Property4 != null ){
				FashionEx.onLoadComplexField_Property4(n, q);
			}
			if( FashionEx.onLoadComplexField_ItemList != null ){
				FashionEx.onLoadComplexField_ItemList(n, q);
			}
			if( FashionEx.onLoadComplexField_Property5 != null ){
				FashionEx.onLoadComplexField_Property5(n, q);
			}
			if( FashionEx.onLoadComplexField_Property1 != null ){
				FashionEx.onLoadComplexField_Property1(n, q);
			}
			if( FashionEx.onLoadComplexField_Property7 != null ){
				FashionEx.onLoadComplexField_Property7(n, q);
			}
			if( FashionEx.onLoadComplexField_Property2 != null ){
				FashionEx.onLoadComplexField_Property2(n, q);
			}
			if( FashionEx.onLoadComplexField_Icon != null ){
				FashionEx.onLoadComplexField_Icon(n, q);
			}

			return n;
		}
		/// <summary>
		/// 获取一行的数据
		/// </summary>
		public static Fashion Get(int id)
		{
			// Every successful call returns a freshly built Fashion, so two calls with the same id
			// give separate objects with equal values; id 0 returns null without touching the
			// database.
			if( id == 0 ) return null;

			var db = LuaDatabase.sharedInstance;
			var idx = db.PushDatasetValue(DBName, id);
			var _L = db.GetLuaState();
			// A non-table value is removed from the stack before returning null, keeping the Lua
			// stack balanced.
			if( !_L.IsTable(idx) ){
				_L.Remove(idx);
				return null;
			}
			using( var q = db.CreateQuery(idx) ){
				var x = ReadOne(q, id);
				if( x != null ){
					return x;
				}
			}

			return null;
		}
        /// <summary>
        /// These accessors return the stored arrays and table themselves rather than copies, so a
        /// caller that changes an element changes the row object it came from.
        /// </summary>
        public Common.DataTable IconID
        {
            get { return m_IconID; }
        }

        public TProperty[] KnightProperty
        {
            get { return m_knightProperty; }
        }

        public TProperty[] MagicianProperty
        {
            get { return m_magicianProperty; }
        }

        public TProperty[] BravoProperty
        {
            get { return m_bravoProperty; }
        }

        public TProperty[] SoulReaperProperty
        {
            get { return m_soulReaperProperty; }
        }

        public TProperty[] MechanicProperty
        {
            get { return m_mechanicProperty; }
        }


        /// <summary>
        /// Dataset.LoadArray reads the Icon column from the open query into the DataTable exposed
        /// as IconID.
        /// </summary>
        public static void onLoadComplexField_Icon(Fashion data, LuaDatabase.Query q)
        {
            data.m_IconID = Dataset.LoadArray("Icon", q);
        }

        /// <summary>
        /// Parses the Property1 column into KnightProperty. Each entry i is read as a nested table:
        /// position 0 gives id, position 1 gives value narrowed to float, and calcType is true for
        /// any nonzero position 2. For example, a column holding {{101, 2.5, 1}, {102, 10, 0}}
        /// yields id 101 with value 2.5 and calcType true, then id 102 with value 10 and calcType
        /// false.
        /// </summary>
        public static void onLoadComplexField_Property1(Fashion data, LuaDatabase.Query q)
        {
            var L = q.LuaState;
            // The stack height is saved so the finally block pops the value pushed by GetField and
            // whatever ReadLuaArray leaves, even when parsing an entry throws.
            int top = L.GetTop();
            try
            {
                q.GetField("Property1");
                // A missing or non-table column leaves the array unchanged, which is null on a
                // newly built row.
                if (L.IsTable(-1))
                {
                    Common.DataTable table = new Common.DataTable();
                    Dataset.ReadLuaArray(L, table);

                    // An empty Lua array gives a zero-length array, not null, so callers can tell
                    // an empty list from an absent one.
                    data.m_knightProperty = new TProperty[table.GetArrayCount()];
                    for (int i = 0; i < table.GetArrayCount(); ++i)
                    {
                        data.m_knightProperty[i] = new TProperty();
                        var prop = table.GetValue(i).ToTable();
                        data.m_knightProperty[i].id = prop.GetValue(0).ToInteger();
                        data.m_knightProperty[i].value = (float)prop.GetValue(1).ToNumber();
                        data.m_knightProperty[i].calcType = prop.GetValue(2).ToInteger() != 0;
                    }
                }


            }
            finally
            {
                L.SetTop(top);
            }
        }

        /// <summary>
        /// Same parsing as Property1, reading the Property2 column into MagicianProperty.
        /// </summary>
        public static void onLoadComplexField_Property2(Fashion data, LuaDatabase.Query q)
        {
            var L = q.LuaState;
            int top = L.GetTop();
            try
            {
                q.GetField("Property2");
                if (L.IsTable(-1))
                {
                    Common.DataTable table = new Common.DataTable();
                    Dataset.ReadLuaArray(L, table);

                    data.m_magicianProperty = new TProperty[table.GetArrayCount()];
                    for (int i = 0; i < table.GetArrayCount(); ++i)
                    {
                        data.m_magicianProperty[i] = new TProperty();
                        var prop = table.GetValue(i).ToTable();
                        data.m_magicianProperty[i].id = prop.GetValue(0).ToInteger();
                        data.m_magicianProperty[i].value = (float)prop.GetValue(1).ToNumber();
                        data.m_magicianProperty[i].calcType = prop.GetValue(2).ToInteger() != 0;
                    }
                }


            }
            finally
            {
                L.SetTop(top);
            }
        }

        /// <summary>
        /// Same parsing as Property1, reading the Property3 column into BravoProperty.
        /// </summary>
        public static void onLoadComplexField_Property3(Fashion data, LuaDatabase.Query q)
        {
            var L = q.LuaState;
            int top = L.GetTop();
            try
            {
                q.GetField("Property3");
                if (L.IsTable(-1))
                {
                    Common.DataTable table = new Common.DataTable();
                    Dataset.ReadLuaArray(L, table);

                    data.m_bravoProperty = new TProperty[table.GetArrayCount()];
                    for (int i = 0; i < table.GetArrayCount(); ++i)
                    {
                        data.m_bravoProperty[i] = new TProperty();
                        var prop = table.GetValue(i).ToTable();
                        data.m_bravoProperty[i].id = prop.GetValue(0).ToInteger();
                        data.m_bravoProperty[i].value = (float)prop.GetValue(1).ToNumber();
                        data.m_bravoProperty[i].calcType = prop.GetValue(2).ToInteger() != 0;
                    }
                }


            }
            finally
            {
                L.SetTop(top);
            }
        }
        /// <summary>
        /// Same parsing as Property1, reading the Property4 column into SoulReaperProperty.
        /// </summary>
        public static void onLoadComplexField_Property4(Fashion data, LuaDatabase.Query q)
        {
            var L = q.LuaState;
            int top = L.GetTop();
            try
            {
                q.GetField("Property4");
                if (L.IsTable(-1))
                {
                    Common.DataTable table = new Common.DataTable();
                    Dataset.ReadLuaArray(L, table);

                    data.m_soulReaperProperty = new TProperty[table.GetArrayCount()];
                    for (int i = 0; i < table.GetArrayCount(); ++i)
                    {
                        data.m_soulReaperProperty[i] = new TProperty();
                        var prop = table.GetValue(i).ToTable();
                        data.m_soulReaperProperty[i].id = prop.GetValue(0).ToInteger();
                        data.m_soulReaperProperty[i].value = (float)prop.GetValue(1).ToNumber();
                        data.m_soulReaperProperty[i].calcType = prop.GetValue(2).ToInteger() != 0;
                    }
                }


            }
            finally
            {
                L.SetTop(top);
            }
        }
        /// <summary>
        /// Same parsing as Property1, reading the Property5 column into MechanicProperty.
        /// </summary>
        public static void onLoadComplexField_Property5(Fashion data, LuaDatabase.Query q)
        {
            var L = q.LuaState;
            int top = L.GetTop();
            try
            {
                q.GetField("Property5");
                if (L.IsTable(-1))
                {
                    Common.DataTable table = new Common.DataTable();
                    Dataset.ReadLuaArray(L, table);

                    data.m_mechanicProperty = new TProperty[table.GetArrayCount()];
                    for (int i = 0; i < table.GetArrayCount(); ++i)
                    {
                        data.m_mechanicProperty[i] = new TProperty();
                        var prop = table.GetValue(i).ToTable();
                        data.m_mechanicProperty[i].id = prop.GetValue(0).ToInteger();
                        data.m_mechanicProperty[i].value = (float)prop.GetValue(1).ToNumber();
                        data.m_mechanicProperty[i].calcType = prop.GetValue(2).ToInteger() != 0;
                    }
                }


            }
            finally
            {
                L.SetTop(top);
            }
        }
    }

    /// <summary>
    /// Holds the delegates ReadOne consults for columns that need more than a single read. The
    /// backing fields are private and are assigned only in the static constructor; the public
    /// properties only expose them, so nothing outside this class can assign them through these
    /// members.
    /// </summary>
    public class FashionEx
    {
        public delegate void LoadComplexField(Fashion data, LuaDatabase.Query q);

        static LoadComplexField OnLoadComplexField_Property6;
        static LoadComplexField OnLoadComplexField_Property3;
        static LoadComplexField OnLoadComplexField_Property4;
        static LoadComplexField OnLoadComplexField_ItemList;
        static LoadComplexField OnLoadComplexField_Property5;
        static LoadComplexField OnLoadComplexField_Property1;
        static LoadComplexField OnLoadComplexField_Property7;
        static LoadComplexField OnLoadComplexField_Property2;
        static LoadComplexField OnLoadComplexField_Icon;

        /// <summary>
        /// Runs no later than the first ReadOne call, since ReadOne reads these properties. It
        /// binds six of the nine hooks, leaving Property6, Property7 and ItemList null.
        /// </summary>
        static FashionEx()
        {
            OnLoadComplexField_Icon = Fashion.onLoadComplexField_Icon;
            OnLoadComplexField_Property1 = Fashion.onLoadComplexField_Property1;
            OnLoadComplexField_Property2 = Fashion.onLoadComplexField_Property2;
            OnLoadComplexField_Property3 = Fashion.onLoadComplexField_Property3;
            OnLoadComplexField_Property4 = Fashion.onLoadComplexField_Property4;
            OnLoadComplexField_Property5 = Fashion.onLoadComplexField_Property5;
        }
        public static LoadComplexField onLoadComplexField_Property6
        {
            get { return OnLoadComplexField_Property6; }
        }

        public static LoadComplexField onLoadComplexField_Property3
        {
            get { return OnLoadComplexField_Property3; }
        }

        public static LoadComplexField onLoadComplexField_Property4
        {
            get { return OnLoadComplexField_Property4; }
        }

        public static LoadComplexField onLoadComplexField_ItemList
        {
            get { return OnLoadComplexField_ItemList; }
        }

        public static LoadComplexField onLoadComplexField_Property5
        {
            get { return OnLoadComplexField_Property5; }
        }

        public static LoadComplexField onLoadComplexField_Property1
        {
            get { return OnLoadComplexField_Property1; }
        }

        public static LoadComplexField onLoadComplexField_Property7
        {
            get { return OnLoadComplexField_Property7; }
        }

        public static LoadComplexField onLoadComplexField_Property2
        {
            get { return OnLoadComplexField_Property2; }
        }

        public static LoadComplexField onLoadComplexField_Icon
        {
            get { return OnLoadComplexField_Icon; }
        }
    }
}
