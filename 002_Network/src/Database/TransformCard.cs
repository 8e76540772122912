/*
 * Exposes the "transform" Lua dataset in two ways. Get(id) and CacheAll use ReadOne, which sets
 * only id, and cache those objects in m_idCache. GetById reads the nested table transform[id],
 * whose integer keys are levels, builds one fully filled card per level through ReadOneEx and
 * caches the array in m_idCacheEx. GetByIdAndLevel picks one level out of that array. ReadOneEx
 * fills the plain fields itself and leaves the skill, fragment and property data to three helper
 * methods, and Reload clears both caches through ClearCacheEx.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniLua;
using Common;

namespace Database
{
	public class TransformCard
	{
		private const string DBName = "transform";

		#region field
		public int id
		{
			get { return m_id; }
		}

		private int m_id;
		#endregion field

		#region id cache
		private static List<int> m_ids;
		private static Common.Collections.Generic.Lit.Dictionary<int, TransformCard> m_idCache;

		public static Common.Collections.Generic.Lit.Dictionary<int, TransformCard> idCacheData{
			get{ return m_idCache; }
		}
		#endregion id cache

		#region static util
		public static string DbName
		{
			get { return DBName; }
		}

		public static void Touch()
		{
		}

		static TransformCard()
		{
			m_idCacheEx = new Dictionary<int, TransformCard[]>();
			m_ids = null;
			m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, TransformCard>();
			if (UniLuax.LuaDatabase.sharedInstance.Load(DBName))
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(TransformCard));
		}

		/// \return select TransformCard.DBName success
		public static bool EnsureLoaded()
		{
			return UniLuax.LuaDatabase.sharedInstance.Load(DBName);
		}

		/// \return select TransformCard.DBName success
		public static bool Load()
		{
			return UniLuax.LuaDatabase.sharedInstance.Load(DBName);
		}

		/// \return TransformCard dataset load or not
		public static bool IsLoaded()
		{
			return UniLuax.LuaDatabase.sharedInstance.IsLoaded(DBName);
		}

		/// \return unload TransformCard dataset success
		public static bool Unload()
		{
			return UniLuax.LuaDatabase.sharedInstance.Unload(DBName);
		}

		/// \return select TransformCard.DBName success
		public static bool Reload()
		{
			bool ret = UniLuax.LuaDatabase.sharedInstance.Reload(DBName);
			ClearCacheEx();
			return ret;
		}

		public static int CacheAll()
		{
			ClearCache();
			
			UniLuax.LuaDatabase db = UniLuax.LuaDatabase.sharedInstance;
			ILuaState L = db.GetLuaState();
			int oldTop = db.GetLuaTop();
			try {
				db.PushDataset(DBName);
				UniLuax.LuaDatabase.LuaTable_iForEach(L, (_L, id) => {
					using (UniLuax.LuaDatabase.Query q = db.CreateQuery(-1)) {
						TransformCard data = ReadOne(q, id);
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

		public static int Sweep(bool force = false)
		{
			return 0;
		}

		public static List<int> GetKeys(bool sort = false, Comparison<int> pred = null)
		{
			if (m_ids == null)
				m_ids = UniLuax.LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);

			List<int> ret = m_ids;
			if (sort) {
				int count = m_ids.Count;
				ret = new List<int>(count);
				for (int i = 0; i < count; ++i)
					ret.Add(m_ids[i]);
				if (pred == null) ret.Sort();
				else ret.Sort(pred);
			}

			return ret;
		}

		private static TransformCard ReadOne(UniLuax.LuaDatabase.Query q, int id)
		{
			if (q.IsTable())
			{
				TransformCard item = new TransformCard();

				item.m_id = id;

				return item;
			}
			return null;
		}

		public static TransformCard Get(int id)
		{
			if (id == 0)
				return null;
			
			TransformCard data = null;
			if (m_idCache.TryGetValue(id, out data))
				return data;
			
			UniLuax.LuaDatabase db = UniLuax.LuaDatabase.sharedInstance;

			int oldTop = db.PushDatasetValue(DBName, id);
			UniLua.ILuaState L = db.GetLuaState();
			if (!L.IsTable(oldTop))
			{
				L.Remove(oldTop);
				return null;
			}
			using (UniLuax.LuaDatabase.Query q = db.CreateQuery(oldTop))
			{
				data = ReadOne(q, id);
				if (data != null)
				{
					m_idCache.Add(id, data);
					return data;
				}
			}
			
			return null;
		}
		#endregion static util


		public int CardID{
			get{ return m_cardID; }
		}

		public int Level{
			get{ return m_level; }
		}

		public int Class{
			get{ return m_class; }
		}

		public int NeedCardID{
			get{ return m_needCardId; }
		}

		public int NeedCardNum{
			get{ return m_needCardNum; }
		}

		public int NeedMoney{
			get{ return m_needMoney; }
		}

		/// <summary>
		/// Prefix for the icon path: an Icon value of 12 becomes Textures/card/card12.
		/// </summary>
		const string cardPath = "Textures/card/card";

		public float CardWeight{
			get{ return m_cardWeight;}
		}

		public string Icon {
			get { return m_icon; }
		}

		public string Name {
			get { return m_name; }
		}

		public string CardDesc{
			get { return m_cardDesc; }
		}

		public string FuncDesc{
			get { return m_funcDesc; }
		}

		/// <summary>
		/// Null when the entry has no CardSkill array.
		/// </summary>
		public int[] SkillId{
			get { return m_SkillId; }
		}

		/// <summary>
		/// Null when the entry's Property field is not a table.
		/// </summary>
		public TProperty[] AddAttribute{
			get { return m_AddAttribute; }
		}
		private int m_cardID;
		private int m_level;
		private int m_class;
		private string m_icon="";
		private string m_name="";
		private string m_cardDesc="";
		private string m_funcDesc="";
		private int m_needCardId;
		private int m_needCardNum;
		private int m_needMoney;
		private float m_cardWeight;
		private int[] m_SkillId;
		private TProperty[] m_AddAttribute;

		/// <summary>
		/// Returns every level of card id as an array, reading it on the first call and caching it.
		/// The array has one slot per integer key of transform[id], so keys 1, 2 and 3 give three
		/// cards with Level 1, 2 and 3. A slot stays null when its entry is not a table. When
		/// GetTableIKeys returns null, null is returned and nothing is cached. The cached array is
		/// shared with callers.
		/// </summary>
		public static TransformCard[] GetById(int id)
		{
			if (id==0){
			
				return null;

			}
			TransformCard[] data = null;
			
			if (m_idCacheEx.TryGetValue(id, out data))
			{	
				return data;
			}
			UniLuax.LuaDatabase db=UniLuax.LuaDatabase.sharedInstance;

			List<int> keyList=db.GetTableIKeys(string.Format("{0}[{1}]", DBName, id),false);

		
			if (keyList!=null)
			{	
				data=new TransformCard[keyList.Count];

				for (int i = 0; i < keyList.Count; ++i)
				{
				
					using (UniLuax.LuaDatabase.Query q = db.CreateQuery(string.Format("{0}[{1}][{2}]", DBName, id, keyList[i])))
					{
						data[i] = ReadOneEx(q, id, keyList[i]);
					}	
				}
				// Assigning through the indexer stores the array without throwing if the id is
				// already present.
				m_idCacheEx[id]=data;
				
			}
			return data;
			
		}


		/// <summary>
		/// Scans the array from GetById and returns the first non-null card whose Level equals
		/// level (default 0). Returns null when no card matches or when id is 0.
		/// </summary>
		public static TransformCard GetByIdAndLevel(int id,int level = 0)
		{
			if (id==0){
			
				return null;

			}
			TransformCard[] data = GetById(id);
			if (data!=null){
				for (int i = 0; i < data.Length; ++i){
					if (data[i]!=null){
						if (data[i].Level==level){
							return data[i];
						}
					}

					
				}
			}
			return null;
		}



		private static Dictionary<int, TransformCard[]> m_idCacheEx=new Dictionary<int, TransformCard[]>();
		/// <summary>
		/// Builds a full card from one level entry. id goes to both m_id and m_cardID, level is the
		/// table key, Money sets NeedMoney and CardPoint sets CardWeight. The three helpers run
		/// after the plain fields, and each leaves its fields at their defaults when the data is
		/// missing.
		/// </summary>
		private static TransformCard ReadOneEx(UniLuax.LuaDatabase.Query q, int id,int level)
		{
			if (q.IsTable())
			{

				TransformCard cardData=new TransformCard();
				
				cardData.m_id=id;
				cardData.m_cardID=id;
				cardData.m_level=level;
				cardData.m_class=q.RawGetInt("Class");
				cardData.m_needMoney=q.RawGetInt("Money");
				cardData.m_cardWeight=q.RawGetFloat("CardPoint");
				cardData.m_icon=cardPath+q.RawGetInt("Icon");
				cardData.m_name=Dataset.DecodeFromUtf8(q.RawGetString("Name"));
				cardData.m_cardDesc=Dataset.DecodeFromUtf8(q.RawGetString("Des1"));
				cardData.m_funcDesc=Dataset.DecodeFromUtf8(q.RawGetString("Des2"));
				
				onLoadComplexField_Skill(cardData, q);
				
				onLoadComplexField_NeedCard(cardData,q);

		
				onLoadComplexField_AddAttribute(cardData, q);


			
				return cardData;
			}
			return null;
		}

		public static void ClearCacheEx()
		{
			ClearCache();
			m_idCacheEx.Clear();
		}

		private static void onLoadComplexField_Skill(TransformCard data,UniLuax.LuaDatabase.Query q)
		{
			// Copies each element of the CardSkill array into a new int array of the same length.
			Common.DataTable val = Database.Dataset.LoadArray("CardSkill",q);
			if (val != null)
			{
				int shapeCnt=val.GetArrayCount();

				int[] SkillId=new int[shapeCnt];

				for (int i=0; i<shapeCnt; ++i)
				{
				
					SkillId[i]=val.Get<int>(i);
				}

				data.m_SkillId = SkillId;
			}

		}

		private static void onLoadComplexField_NeedCard(TransformCard data,UniLuax.LuaDatabase.Query q){


			// Fragment is read as a pair: element 0 is the needed card id and element 1 the count,
			// so {301, 5} sets NeedCardID to 301 and NeedCardNum to 5.
			Common.DataTable val = Database.Dataset.LoadArray("Fragment", q);
			if (val != null)
			{
				data.m_needCardId = val.Get<int>(0);
				data.m_needCardNum=val.Get<int>(1);
			}


		}

		/// <summary>
		/// Pushes the Property field and, when it is a table, reads it as an array of triples {id,
		/// value, flag}. For example, {7, 1.5, 1} gives id 7, value 1.5f and calcType true, since
		/// any nonzero flag means true. The finally block restores the saved stack top, so the
		/// pushed field is popped even if a read throws.
		/// </summary>
		private static void onLoadComplexField_AddAttribute(TransformCard data, UniLuax.LuaDatabase.Query q)
		{
			UniLua.ILuaState L = q.LuaState;
			int oldTop = L.GetTop();
			
			try {


				q.GetField("Property");
				if (L.IsTable(-1))
				{
					Common.DataTable val = new Common.DataTable();
					Database.Dataset.ReadLuaArray(L, val);
					data.m_AddAttribute=new TProperty[val.GetArrayCount()];
					for (int i=0; i< val.GetArrayCount(); ++i)
					{
						data.m_AddAttribute[i] = new TProperty();
						Common.DataTable items = val.GetValue(i).ToTable();
						data.m_AddAttribute[i].id=items.GetValue(0).ToInteger();
						data.m_AddAttribute[i].value=(float)items.GetValue(1).ToNumber();
						data.m_AddAttribute[i].calcType=items.GetValue(2).ToInteger()==0?false:true;


					}
				}

			} finally {
			L.SetTop(oldTop);
			}
			
		}

	}

}
