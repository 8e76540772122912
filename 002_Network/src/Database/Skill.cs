/*
 * Maps each record of the Lua-held "skill" dataset to a read-only Skill object and keeps a per-id
 * cache of those objects. Get looks in m_idCache first. On a miss it pushes dataset[id] onto the
 * Lua stack, has ReadOne copy every named field into a new Skill, runs the SkillEx hooks to fill
 * the DataTable fields, and caches the result. CacheAll walks the whole dataset through the same
 * ReadOne path, and GetKeys lazily fetches the id list and keeps it in m_ids. Both caches are
 * static and shared by all callers; ClearCache and Reload empty them, while Load, Unload and
 * EnsureLoaded only call LuaDatabase.
 */
using System.Collections.Generic;
using UniLuax;

namespace Database
{
	// auto generated
	public class Skill
	{
        #region define vars

        /// <summary>
        /// Name passed to every LuaDatabase call in this class; it selects which dataset table is
        /// loaded, pushed, reloaded or unloaded.
        /// </summary>
        const string DBName = "skill";
		/// <summary>
		/// Set from the id argument of ReadOne, not read from the record table, so it always equals
		/// the key the record was found under.
		/// </summary>
		int m_id;
		int m_AbsorbDelay;
		float m_AbsorbSfxScal;
		/// <summary>
		/// String fields start as string.Empty, so a Skill made by the public constructor holds no
		/// null strings; ReadOne then overwrites each one with whatever RawGetString returns.
		/// </summary>
		string m_AbsorbSound = string.Empty;
		int m_ActionDelay;
		string m_ActionSound = string.Empty;
		int m_AfterCast;
		int m_Aggressivity;
		int m_Aoe;
		float m_AoeAngle;
		float m_AoeRange;
		int m_AttackSfxDur;
		float m_AttackSfxScal;
		int m_BaseLevel;
		int m_BeAtkDelay;
		/// <summary>
		/// Declared int, unlike the float AbsorbSfxScal and PrepareSfxScal, and ReadOne reads it
		/// with RawGetInt to match; MissileSfxScal is the same, so a type change here needs the
		/// matching RawGet call changed too.
		/// </summary>
		int m_BeAtkSfxScal;
		string m_BeAtkSound = string.Empty;
		int m_BossAlert;
		int m_cast_shake;
		int m_CastDuration;
		int m_CastFactor;
		int m_CastStep;
		int m_CDFactor;
		string m_ChargeAction = string.Empty;
		int m_ChargeDelay;
		string m_ChargeSfx = string.Empty;
		float m_ChargeSfxScal;
		string m_ChargeSfxSlots = string.Empty;
		string m_ChargeSound = string.Empty;
		int m_Combatcast;
		int m_ComboID;
		int m_ConflictSkill;
		int m_CostCourage;
		int m_CostEnergy;
		int m_CostFactor;
		int m_CountTime;
		int m_DamageType;
		int m_DamFactor;
		int m_DurationTimes;
		int m_EffectTimes;
		int m_Getitem;
		int m_HasteCast;
		int m_HealProperty;
		int m_Hiden;
		float m_hit_away;
		int m_hit_shake;
		int m_Hit_Spec;
		int m_LowestPriority;
		int m_ManaCost;
		int m_MaxCount;
		int m_MaxEffectCount;
		int m_MaxLevel;
		int m_Misc;
		int m_MiscP1;
		int m_MissileDelay;
		int m_MissileSfxScal;
		string m_MissileSound = string.Empty;
		string m_MoveAttack = string.Empty;
		int m_MoveBreak;
		int m_NextLevelPlus;
		int m_noneed_atksd;
		int m_Nouse;
		int m_PlusDamType;
		int m_PrepareDelay;
		float m_PrepareSfxScal;
		string m_PrepareSound = string.Empty;
		float m_PveskillMult;
		float m_Ranger;
		float m_SecTarget;
		int m_ShakeType;
		int m_Skill_GlobeCoolDown;
		int m_Skill_Hate;
		string m_SkillAbsorbSfx = string.Empty;
		string m_SkillAbsorbSfxSlot = string.Empty;
		string m_SkillAction = string.Empty;
		string m_SkillAttackSfx = string.Empty;
		string m_SkillAttackSfxSlots = string.Empty;
		string m_SkillBeAtkSfx = string.Empty;
		int m_SkillBeAtkSfxNum;
		string m_SkillBeAtkSlots = string.Empty;
		int m_SkillClass;
		int m_SkillCoolDown;
		int m_SkillCoolDownGroup;
		int m_SkillIcon;
		string m_SkillInfo = string.Empty;
		string m_SkillMissileSfx = string.Empty;
		int m_SkillMissileSfxMode;
		string m_SkillMissileSfxSlot = string.Empty;
		int m_SkillMissileSfxType;
		int m_SkillMissileSpeed;
		string m_SkillName = string.Empty;
		string m_SkillPrepareAction = string.Empty;
		string m_SkillPrepareSfx = string.Empty;
		string m_SkillPrepareSfxSlots = string.Empty;
		int m_SkillSchool;
		int m_SkillType;
		int m_StudySkill;
		int m_TargetSearch;
		int m_TargetType;
		int m_TriggerAggressi;
		int m_Triggercondition;
		float m_TriggerFactor;
		int m_TriggerTarget;
		int m_Use_Spec;
		int m_WeaponNeed;
		int m_weaponSfx;
		int m_weaponSfxSlots;

        #endregion

        /// <summary>
        /// Leaves every field at its default; ReadOne uses it and then assigns the fields directly,
        /// since the properties have no setters.
        /// </summary>
        public Skill() { }
		/// <summary>
		/// C# runs this once, before the first instance is made or any static member is used, so
		/// any use of Skill (even the empty Touch) loads the dataset; only a successful Load is
		/// recorded with DBLoadedItems.
		/// </summary>
		static Skill()
		{
			if (LuaDatabase.sharedInstance.Load(DBName))
			{
				DBLoadedItems.MarkAutoLoaded(DBName, typeof(Skill));
			}
		}

        #region db operations

        /// <summary>
        /// Every property in this block is get-only over a private m_ field, and Skill's own code
        /// assigns those fields only in ReadOne and LoadComplexField, so a record's values are
        /// fixed once it is read.
        /// </summary>
        public int id { get { return m_id; } }
		public int AbsorbDelay { get { return m_AbsorbDelay; } }
		public float AbsorbSfxScal { get { return m_AbsorbSfxScal; } }
		public string AbsorbSound { get { return m_AbsorbSound; } }
		public int ActionDelay { get { return m_ActionDelay; } }
		public string ActionSound { get { return m_ActionSound; } }
		public int AfterCast { get { return m_AfterCast; } }
		public int Aggressivity { get { return m_Aggressivity; } }
		public int Aoe { get { return m_Aoe; } }
		public float AoeAngle { get { return m_AoeAngle; } }
		public float AoeRange { get { return m_AoeRange; } }
		public int AttackSfxDur { get { return m_AttackSfxDur; } }
		public float AttackSfxScal { get { return m_AttackSfxScal; } }
		public int BaseLevel { get { return m_BaseLevel; } }
		public int BeAtkDelay { get { return m_BeAtkDelay; } }
		public int BeAtkSfxScal { get { return m_BeAtkSfxScal; } }
		public string BeAtkSound { get { return m_BeAtkSound; } }
		public int BossAlert { get { return m_BossAlert; } }
		public int cast_shake { get { return m_cast_shake; } }
		public int CastDuration { get { return m_CastDuration; } }
		public int CastFactor { get { return m_CastFactor; } }
		public int CastStep { get { return m_CastStep; } }
		public int CDFactor { get { return m_CDFactor; } }
		public string ChargeAction { get { return m_ChargeAction; } }
		public int ChargeDelay { get { return m_ChargeDelay; } }
		public string ChargeSfx { get { return m_ChargeSfx; } }
		public float ChargeSfxScal { get { return m_ChargeSfxScal; } }
		public string ChargeSfxSlots { get { return m_ChargeSfxSlots; } }
		public string ChargeSound { get { return m_ChargeSound; } }
		public int Combatcast { get { return m_Combatcast; } }
		public int ComboID { get { return m_ComboID; } }
		public int ConflictSkill { get { return m_ConflictSkill; } }
		public int CostCourage { get { return m_CostCourage; } }
		public int CostEnergy { get { return m_CostEnergy; } }
		public int CostFactor { get { return m_CostFactor; } }
		public int CountTime { get { return m_CountTime; } }
		public int DamageType { get { return m_DamageType; } }
		public int DamFactor { get { return m_DamFactor; } }
		public int DurationTimes { get { return m_DurationTimes; } }
		public int EffectTimes { get { return m_EffectTimes; } }
		public int Getitem { get { return m_Getitem; } }
		public int HasteCast { get { return m_HasteCast; } }
		public int HealProperty { get { return m_HealProperty; } }
		public int Hiden { get { return m_Hiden; } }
		public float hit_away { get { return m_hit_away; } }
		public int hit_shake { get { return m_hit_shake; } }
		public int Hit_Spec { get { return m_Hit_Spec; } }
		public int LowestPriority { get { return m_LowestPriority; } }
		public int ManaCost { get { return m_ManaCost; } }
		public int MaxCount { get { return m_MaxCount; } }
		public int MaxEffectCount { get { return m_MaxEffectCount; } }
		public int MaxLevel { get { return m_MaxLevel; } }
		public int Misc { get { return m_Misc; } }
		public int MiscP1 { get { return m_MiscP1; } }
		public int MissileDelay { get { return m_MissileDelay; } }
		public int MissileSfxScal { get { return m_MissileSfxScal; } }
		public string MissileSound { get { return m_MissileSound; } }
		public string MoveAttack { get { return m_MoveAttack; } }
		public int MoveBreak { get { return m_MoveBreak; } }
		public int NextLevelPlus { get { return m_NextLevelPlus; } }
		public int noneed_atksd { get { return m_noneed_atksd; } }
		public int Nouse { get { return m_Nouse; } }
		public int PlusDamType { get { return m_PlusDamType; } }
		public int PrepareDelay { get { return m_PrepareDelay; } }
		public float PrepareSfxScal { get { return m_PrepareSfxScal; } }
		public string PrepareSound { get { return m_PrepareSound; } }
		public float PveskillMult { get { return m_PveskillMult; } }
		public float Ranger { get { return m_Ranger; } }
		public float SecTarget { get { return m_SecTarget; } }
		public int ShakeType { get { return m_ShakeType; } }
		public int Skill_GlobeCoolDown { get { return m_Skill_GlobeCoolDown; } }
		public int Skill_Hate { get { return m_Skill_Hate; } }
		public string SkillAbsorbSfx { get { return m_SkillAbsorbSfx; } }
		public string SkillAbsorbSfxSlot { get { return m_SkillAbsorbSfxSlot; } }
		public string SkillAction { get { return m_SkillAction; } }
		public string SkillAttackSfx { get { return m_SkillAttackSfx; } }
		public string SkillAttackSfxSlots { get { return m_SkillAttackSfxSlots; } }
		public string SkillBeAtkSfx { get { return m_SkillBeAtkSfx; } }
		public int SkillBeAtkSfxNum { get { return m_SkillBeAtkSfxNum; } }
		public string SkillBeAtkSlots { get { return m_SkillBeAtkSlots; } }
		public int SkillClass { get { return m_SkillClass; } }
		public int SkillCoolDown { get { return m_SkillCoolDown; } }
		public int SkillCoolDownGroup { get { return m_SkillCoolDownGroup; } }
		public int SkillIcon { get { return m_SkillIcon; } }
		public string SkillInfo { get { return m_SkillInfo; } }
		public string SkillMissileSfx { get { return m_SkillMissileSfx; } }
		public int SkillMissileSfxMode { get { return m_SkillMissileSfxMode; } }
		public string SkillMissileSfxSlot { get { return m_SkillMissileSfxSlot; } }
		public int SkillMissileSfxType { get { return m_SkillMissileSfxType; } }
		public int SkillMissileSpeed { get { return m_SkillMissileSpeed; } }
		public string SkillName { get { return m_SkillName; } }
		public string SkillPrepareAction { get { return m_SkillPrepareAction; } }
		public string SkillPrepareSfx { get { return m_SkillPrepareSfx; } }
		public string SkillPrepareSfxSlots { get { return m_SkillPrepareSfxSlots; } }
		public int SkillSchool { get { return m_SkillSchool; } }
		public int SkillType { get { return m_SkillType; } }
		public int StudySkill { get { return m_StudySkill; } }
		public int TargetSearch { get { return m_TargetSearch; } }
		public int TargetType { get { return m_TargetType; } }
		public int TriggerAggressi { get { return m_TriggerAggressi; } }
		public int Triggercondition { get { return m_Triggercondition; } }
		public float TriggerFactor { get { return m_TriggerFactor; } }
		public int TriggerTarget { get { return m_TriggerTarget; } }
		public int Use_Spec { get { return m_Use_Spec; } }
		public int WeaponNeed { get { return m_WeaponNeed; } }
		public int weaponSfx { get { return m_weaponSfx; } }
		public int weaponSfxSlots { get { return m_weaponSfxSlots; } }

        /// <summary>
        /// Exposes the same constant that the static constructor and every dataset call use.
        /// </summary>
        public static string DbName { get { return DBName; } }
        // dataset to cache all data lazy
        static List<int> m_ids = null;
		/// <summary>
		/// Keyed by record id; filled by Get one record at a time or by CacheAll in bulk, and
		/// emptied only through ClearCache.
		/// </summary>
		static Common.Collections.Generic.Lit.Dictionary<int, Skill> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, Skill>();
		/// <summary>
		/// Hands out the live dictionary, not a copy, so anything a caller adds or removes is what
		/// Get later returns.
		/// </summary>
		public static Common.Collections.Generic.Lit.Dictionary<int, Skill> idCacheData { get { return m_idCache; } }

        // empty function for trigger dataset loaded
        public static void Touch()
		{
		}

        // ensure loaded
        public static bool EnsureLoaded()
		{
			// Makes the same call as Load and returns its result unchanged.
			return LuaDatabase.sharedInstance.Load(DBName);
		}

        // load dataset
        public static bool Load()
		{
			return LuaDatabase.sharedInstance.Load(DBName);
		}

        // dataset load complete ?
        public static bool IsLoaded()
		{
			// Asks LuaDatabase only; it says nothing about whether m_idCache holds any records.
			return LuaDatabase.sharedInstance.IsLoaded(DBName);
		}

        // unload dataset
        public static bool Unload()
		{
			// Leaves m_idCache and m_ids as they are, so records read before the unload are still
			// returned by Get, and keys by GetKeys, until ClearCache or Reload runs.
			return LuaDatabase.sharedInstance.Unload(DBName);
		}

        // unload dataset & clear cache
        public static bool Reload()
		{
			// The dataset is reloaded first and the cache is cleared after, so the next Get reads
			// from the new data; the returned flag is only the reload result.
			var ret = LuaDatabase.sharedInstance.Reload(DBName);
			ClearCache();
			return ret;
		}

        // cache all data
        public static int CacheAll()
		{
			// Starting empty means the count returned at the end is the number of records read in
			// this pass; it also drops m_ids.
			ClearCache(); // to ensure clear complex

			var db = LuaDatabase.sharedInstance; // get database
			var L = db.GetLuaState(); // get database luanguage
			// Everything pushed below, including the dataset table, is discarded by restoring this
			// top in the finally block.
			int sp_backup = db.GetLuaTop();  // backup stack pointer from dofile 
			try
			{
				db.PushDataset(DBName); // push dataset table
				// Calls the callback once per entry with its integer key; each query is built on
				// stack index -1, the top of the Lua stack at that moment.
				LuaDatabase.LuaTable_iForEach(L, (_L, id) =>
				{
					// The using block disposes each query before the next entry, so only one query
					// exists at a time.
					using (var q = db.CreateQuery(-1))
					{
						var v = ReadOne(q, id);
						// Entries whose value is not a table come back null from ReadOne and are
						// skipped, so the returned count can be lower than the dataset's entry
						// count.
						if (v != null)
							m_idCache.Add(id, v);
					}
				});
			}
			finally
			{
				// Restoring here rather than after the walk keeps the Lua stack balanced even when
				// ReadOne throws partway through.
				db.SetLuaTop(sp_backup); // restore stack pointer
			}

			return m_idCache.Count;
		}

        // clear cached data
        public static void ClearCache()
		{
            // clear cached data
			m_idCache.Clear();

            // clear cached keys
			m_ids = null;
		}

        // discard auto gc cache
        public static int Sweep(bool force = false)
		{
			// Does nothing with force or the cache and always reports 0 entries removed.
			return 0;
		}

        // get keys (full or cached)
		public static System.Collections.Generic.List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
		{
			// The list is fetched once and kept; the sort and pred of that first call are the ones
			// passed to GetDatasetIKeys, and later calls reuse the result until ClearCache sets
			// m_ids back to null.
			if (m_ids == null)
				m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);
			// Without sort the caller gets the cached list itself, so changes made to it alter
			// what later GetKeys calls return.
			var ret = m_ids;
			// With sort, a copy is sorted and m_ids keeps its stored order; for example, cached
			// keys 5, 2, 9 give a new list 2, 5, 9 by default, or 9, 5, 2 with pred (a, b) =>
			// b.CompareTo(a).
			if (sort)  // copy & sort
			{
				int c = m_ids.Count;

				ret = new System.Collections.Generic.List<int>(c);
				for (int i = 0; i < c; ++i)
					ret.Add(m_ids[i]);
				if (pred == null)
					ret.Sort();
				else
					ret.Sort(pred);
			}
			return ret;
		}

        // read one record from query-table
        static Skill ReadOne(LuaDatabase.Query q, int id)
		{
			// Any value that is not a table yields null, which both Get and CacheAll treat as no
			// record.
			if (q.IsTable())
			{
				// Fields are read by their exact column names, and each RawGet call matches the
				// field's declared type, so renaming a column means changing the string here.
				var ret = new Skill();
				{
					ret.m_id = id;
					ret.m_AbsorbDelay = q.RawGetInt("AbsorbDelay");
					ret.m_AbsorbSfxScal = q.RawGetFloat("AbsorbSfxScal");
					ret.m_AbsorbSound = q.RawGetString("AbsorbSound");
					ret.m_ActionDelay = q.RawGetInt("ActionDelay");
					ret.m_ActionSound = q.RawGetString("ActionSound");
					ret.m_AfterCast = q.RawGetInt("AfterCast");
					ret.m_Aggressivity = q.RawGetInt("Aggressivity");
					ret.m_Aoe = q.RawGetInt("Aoe");
					ret.m_AoeAngle = q.RawGetFloat("AoeAngle");
					ret.m_AoeRange = q.RawGetFloat("AoeRange");
					ret.m_AttackSfxDur = q.RawGetInt("AttackSfxDur");
					ret.m_AttackSfxScal = q.RawGetFloat("AttackSfxScal");
					ret.m_BaseLevel = q.RawGetInt("BaseLevel");
					ret.m_BeAtkDelay = q.RawGetInt("BeAtkDelay");
					ret.m_BeAtkSfxScal = q.RawGetInt("BeAtkSfxScal");
					ret.m_BeAtkSound = q.RawGetString("BeAtkSound");
					ret.m_BossAlert = q.RawGetInt("BossAlert");
					ret.m_cast_shake = q.RawGetInt("cast_shake");
					ret.m_CastDuration = q.RawGetInt("CastDuration");
					ret.m_CastFactor = q.RawGetInt("CastFactor");
					ret.m_CastStep = q.RawGetInt("CastStep");
					ret.m_CDFactor = q.RawGetInt("CDFactor");
					ret.m_ChargeAction = q.RawGetString("ChargeAction");
					ret.m_ChargeDelay = q.RawGetInt("ChargeDelay");
					ret.m_ChargeSfx = q.RawGetString("ChargeSfx");
					ret.m_ChargeSfxScal = q.RawGetFloat("ChargeSfxScal");
					ret.m_ChargeSfxSlots = q.RawGetString("ChargeSfxSlots");
					ret.m_ChargeSound = q.RawGetString("ChargeSound");
					ret.m_Combatcast = q.RawGetInt("Combatcast");
					ret.m_ComboID = q.RawGetInt("ComboID");
					ret.m_ConflictSkill = q.RawGetInt("ConflictSkill");
					ret.m_CostCourage = q.RawGetInt("CostCourage");
					ret.m_CostEnergy = q.RawGetInt("CostEnergy");
					ret.m_CostFactor = q.RawGetInt("CostFactor");
					ret.m_CountTime = q.RawGetInt("CountTime");
					ret.m_DamageType = q.RawGetInt("DamageType");
					ret.m_DamFactor = q.RawGetInt("DamFactor");
					ret.m_DurationTimes = q.RawGetInt("DurationTimes");
					ret.m_EffectTimes = q.RawGetInt("EffectTimes");
					ret.m_Getitem = q.RawGetInt("Getitem");
					ret.m_HasteCast = q.RawGetInt("HasteCast");
					ret.m_HealProperty = q.RawGetInt("HealProperty");
					ret.m_Hiden = q.RawGetInt("Hiden");
					ret.m_hit_away = q.RawGetFloat("hit_away");
					ret.m_hit_shake = q.RawGetInt("hit_shake");
					ret.m_Hit_Spec = q.RawGetInt("Hit_Spec");
					ret.m_LowestPriority = q.RawGetInt("LowestPriority");
					ret.m_ManaCost = q.RawGetInt("ManaCost");
					ret.m_MaxCount = q.RawGetInt("MaxCount");
					ret.m_MaxEffectCount = q.RawGetInt("MaxEffectCount");
					ret.m_MaxLevel = q.RawGetInt("MaxLevel");
					ret.m_Misc = q.RawGetInt("Misc");
					ret.m_MiscP1 = q.RawGetInt("MiscP1");
					ret.m_MissileDelay = q.RawGetInt("MissileDelay");
					ret.m_MissileSfxScal = q.RawGetInt("MissileSfxScal");
					ret.m_MissileSound = q.RawGetString("MissileSound");
					ret.m_MoveAttack = q.RawGetString("MoveAttack");
					ret.m_MoveBreak = q.RawGetInt("MoveBreak");
					ret.m_NextLevelPlus = q.RawGetInt("NextLevelPlus");
					ret.m_noneed_atksd = q.RawGetInt("noneed_atksd");
					ret.m_Nouse = q.RawGetInt("Nouse");
					ret.m_PlusDamType = q.RawGetInt("PlusDamType");
					ret.m_PrepareDelay = q.RawGetInt("PrepareDelay");
					ret.m_PrepareSfxScal = q.RawGetFloat("PrepareSfxScal");
					ret.m_PrepareSound = q.RawGetString("PrepareSound");
					ret.m_PveskillMult = q.RawGetFloat("PveskillMult");
					ret.m_Ranger = q.RawGetFloat("Ranger");
					ret.m_SecTarget = q.RawGetFloat("SecTarget");
					ret.m_ShakeType = q.RawGetInt("ShakeType");
					ret.m_Skill_GlobeCoolDown = q.RawGetInt("Skill_GlobeCoolDown");
					ret.m_Skill_Hate = q.RawGetInt("Skill_Hate");
					ret.m_SkillAbsorbSfx = q.RawGetString("SkillAbsorbSfx");
					ret.m_SkillAbsorbSfxSlot = q.RawGetString("SkillAbsorbSfxSlot");
					ret.m_SkillAction = q.RawGetString("SkillAction");
					ret.m_SkillAttackSfx = q.RawGetString("SkillAttackSfx");
					ret.m_SkillAttackSfxSlots = q.RawGetString("SkillAttackSfxSlots");
					ret.m_SkillBeAtkSfx = q.RawGetString("SkillBeAtkSfx");
					ret.m_SkillBeAtkSfxNum = q.RawGetInt("SkillBeAtkSfxNum");
					ret.m_SkillBeAtkSlots = q.RawGetString("SkillBeAtkSlots");
					ret.m_SkillClass = q.RawGetInt("SkillClass");
					ret.m_SkillCoolDown = q.RawGetInt("SkillCoolDown");
					ret.m_SkillCoolDownGroup = q.RawGetInt("SkillCoolDownGroup");
					ret.m_SkillIcon = q.RawGetInt("SkillIcon");
					// SkillInfo and SkillName are the only two fields passed through
					// Dataset.DecodeFromUtf8; every other string is stored exactly as RawGetString
					// returns it.
					ret.m_SkillInfo = Database.Dataset.DecodeFromUtf8(q.RawGetString("SkillInfo"));
					ret.m_SkillMissileSfx = q.RawGetString("SkillMissileSfx");
					ret.m_SkillMissileSfxMode = q.RawGetInt("SkillMissileSfxMode");
					ret.m_SkillMissileSfxSlot = q.RawGetString("SkillMissileSfxSlot");
					ret.m_SkillMissileSfxType = q.RawGetInt("SkillMissileSfxType");
					ret.m_SkillMissileSpeed = q.RawGetInt("SkillMissileSpeed");
					ret.m_SkillName = Database.Dataset.DecodeFromUtf8(q.RawGetString("SkillName"));
					ret.m_SkillPrepareAction = q.RawGetString("SkillPrepareAction");
					ret.m_SkillPrepareSfx = q.RawGetString("SkillPrepareSfx");
					ret.m_SkillPrepareSfxSlots = q.RawGetString("SkillPrepareSfxSlots");
					ret.m_SkillSchool = q.RawGetInt("SkillSchool");
					ret.m_SkillType = q.RawGetInt("SkillType");
					ret.m_StudySkill = q.RawGetInt("StudySkill");
					ret.m_TargetSearch = q.RawGetInt("TargetSearch");
					ret.m_TargetType = q.RawGetInt("TargetType");
					ret.m_TriggerAggressi = q.RawGetInt("TriggerAggressi");
					ret.m_Triggercondition = q.RawGetInt("Triggercondition");
					ret.m_TriggerFactor = q.RawGetFloat("TriggerFactor");
					ret.m_TriggerTarget = q.RawGetInt("TriggerTarget");
					ret.m_Use_Spec = q.RawGetInt("Use_Spec");
					ret.m_WeaponNeed = q.RawGetInt("WeaponNeed");
					ret.m_weaponSfx = q.RawGetInt("weaponSfx");
					ret.m_weaponSfxSlots = q.RawGetInt("weaponSfxSlots");

                    // load complex
                    if (Database.SkillEx.onLoadComplexField_SkillEx != null)
                        Database.SkillEx.onLoadComplexField_SkillEx(ret, q);
					// The nine SkillEx hooks run in this fixed order after the plain fields are
					// set, and each gets the new Skill and the same query. As SkillEx stands, only
					// the Effects hook is non-null, and it fills all six DataTable fields through
					// LoadComplexField.
					if (Database.SkillEx.onLoadComplexField_DamagePlus != null)
                        Database.SkillEx.onLoadComplexField_DamagePlus(ret, q);
					if (Database.SkillEx.onLoadComplexField_Effects != null)
                        Database.SkillEx.onLoadComplexField_Effects(ret, q);
					if (Database.SkillEx.onLoadComplexField_TriggerSkill != null)
                        Database.SkillEx.onLoadComplexField_TriggerSkill(ret, q);
					if (Database.SkillEx.onLoadComplexField_ChannalBuff != null)
                        Database.SkillEx.onLoadComplexField_ChannalBuff(ret, q);
					if (Database.SkillEx.onLoadComplexField_DamageMultiply != null)
                        Database.SkillEx.onLoadComplexField_DamageMultiply(ret, q);
					if (Database.SkillEx.onLoadComplexField_TriggerChance != null)
                        Database.SkillEx.onLoadComplexField_TriggerChance(ret, q);
					if (Database.SkillEx.onLoadComplexField_AutoSkillCondition != null)
                        Database.SkillEx.onLoadComplexField_AutoSkillCondition(ret, q);
					if (Database.SkillEx.onLoadComplexField_SkillData != null)
                        Database.SkillEx.onLoadComplexField_SkillData(ret, q);
				}
				return ret;
			}
			return null; // not found
		}

		// get one data record
		public static Skill Get(int id)
		{
			// Id 0 is answered with null without touching the cache or the Lua state.
			if (id == 0)
				return null;

			Skill v;
			// A cache hit returns the same Skill object every time, so all callers share one
			// instance per id.
			if (m_idCache.TryGetValue(id, out v)) // try cache first
				return v;

			var db = LuaDatabase.sharedInstance; // get database

			int index = db.PushDatasetValue(DBName, id); // push dataset[id] / will (auto|re)load dataset if needed
			var L = db.GetLuaState(); // get database luanguage

			// A non-table value is removed from the stack before returning and nothing is cached,
			// so each later Get of the same unknown id repeats this lookup.
			if (!L.IsTable(index))
			{
				L.Remove(index);
				return null;
			}

			// Only a non-null result from ReadOne is added to m_idCache; for example, Get(12) on
			// an uncached table entry reads it once here, and the next Get(12) returns it from the
			// cache above.
			using (var q = db.CreateQuery(index))
			{
				var ret = ReadOne(q, id);
				if (ret != null) // cache record
				{
					m_idCache.Add(id, ret);
					return ret;
				}
			}

			return null;
		}
        #endregion

        #region complex fields

        /// <summary>
        /// These six DataTables stay null on a Skill until LoadComplexField runs for it, which
        /// ReadOne triggers through the Effects hook.
        /// </summary>
        Common.DataTable m_Effects;
		public Common.DataTable Effects { get { return m_Effects; } }

		Common.DataTable m_triggerType;
		public Common.DataTable TriggerType { get { return m_triggerType; } }

		Common.DataTable m_skillData;
		public Common.DataTable SkillData { get { return m_skillData; } }

		Common.DataTable m_damagePlus;
		public Common.DataTable DamagePlus { get { return m_damagePlus; } }

		Common.DataTable m_damageMultiply;
		public Common.DataTable DamageMultiply { get { return m_damageMultiply; } }

		Common.DataTable m_autoSkillCondition;
		public Common.DataTable AutoSkillCondition { get { return m_autoSkillCondition; } }

		/// <summary>
		/// Matches the SkillEx.LoadComplexField delegate signature, so it can sit in the Effects
		/// hook; it reads six array columns by name with Dataset.LoadArray from the query ReadOne
		/// was given.
		/// </summary>
		public static void LoadComplexField(Skill data, LuaDatabase.Query q)
		{
			data.m_Effects = Dataset.LoadArray("Effects", q); 
			data.m_triggerType = Dataset.LoadArray("TriggerType", q); 
			data.m_skillData = Dataset.LoadArray("SkillData", q); 
			data.m_damagePlus = Dataset.LoadArray("DamagePlus", q); 
			data.m_damageMultiply = Dataset.LoadArray("DamageMultiply", q); 
			data.m_autoSkillCondition = Dataset.LoadArray("AutoSkillCondition", q); 
		}

        #endregion
        // end of auto generated
    }
}
