/*
 * Wraps a Lua-side battle-property calculator: static LuaFunctor handles are bound by ReInitialize
 * to functions of the BattlePropCalculator Lua table, and each instance gets its own Lua table
 * from InitBattleProp, which those functions read and update. Callers create an instance and feed
 * it additive and multiplicative property values. They then call SetLevel with weapon data, and
 * only after that ask for damage, survival or HP restore. GetDamageSurvival runs this sequence for
 * the worn equipment, optionally with one item swapped in, and GetCompareDamSur runs it twice to
 * express a swap as a relative change. All Lua calls go through the main Lua thread returned by
 * LuaTasker.
 */
namespace Game
{
    using Database;
    using System;
    using System.Collections.Generic;
    using UniLua;
    using UniLuax;
    using LuaTable = UniLuax.LuaTable;

    #region struct
    public class RolePropCalculator : IDisposable
    {
        #region luaFunctor
        /// <summary>
        /// Static handles shared by every instance; they stay null until Initialize or ReInitialize
        /// runs, and become null again after Uninitialize.
        /// </summary>
        private static LuaFunctor _InitBattleProp;
        private static LuaFunctor _CalcRoleBattleProp;
        private static LuaFunctor _SetLevel;
        private static LuaFunctor _SetAdditionValue;
        private static LuaFunctor _AddMultiplyValue;
        private static LuaFunctor _DelMultiplyValue;
        private static LuaFunctor _CalcDamageProp;
        private static LuaFunctor _CalcSurvival;
        private static LuaFunctor _CalcHpRestore;
        private static LuaFunctor _SetBattlePropTotal;
        private static LuaFunctor _CalcPetBaseProp;

        #endregion

        /// <summary>
        /// Per-instance Lua state table passed as the first argument to every functor call; null
        /// when the class was not initialized at construction, and null again after Dispose.
        /// </summary>
        private LuaTable m_obj;

        /// <summary>
        /// Without a bound InitBattleProp functor the table stays null, so Initialize must run
        /// before instances are created.
        /// </summary>
        public RolePropCalculator()
        {
            if (_InitBattleProp != null)
            {
                this.m_obj = _InitBattleProp.Invoke(null) as LuaTable;
            }
        }

        /// <summary>
        /// Releases the Lua table once; a second call finds m_obj null and does nothing.
        /// </summary>
        public void Dispose()
        {
            if (this.m_obj != null)
            {
                this.m_obj.Dispose();
                this.m_obj = null;
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Builds a Lua table mapping weapon property id to value on the main thread stack and
        /// passes it, with career, level and attack interval, to the Lua SetLevel;
        /// GetDamageSurvival calls this after all property values have been applied.
        /// </summary>
        public void SetLevel(Career career, int level, Dictionary<int, double> weaponProps, double attackIntervalMS)
        {
            if (_SetLevel)
            {
                ILuaState mainThread = LuaTasker.GetLuaMainThread();
                int top = mainThread.GetTop();
                try
                {
                    // The new table sits at stack index -1. Pushing a key and a value moves it to
                    // -3, where SetTable(-3) fills it and pops the pair, so the table is back at
                    // -1 for the next entry and for the Invoke below.
                    mainThread.NewTable();
                    if (weaponProps.Count > 0)
                    {
                        using (Dictionary<int, double>.Enumerator enumerator = weaponProps.GetEnumerator())
                        {
                            KeyValuePair<int, double> current;
                            while (enumerator.MoveNext())
                            {
                                current = enumerator.Current;
                                mainThread.PushInteger(current.Key);
                                mainThread.PushNumber(current.Value);
                                mainThread.SetTable(-3);
                            }
                        }
                    }
                    // LuaTinker.Table refers to stack slot -1, so it must be built before the
                    // stack height is reset.
                    _SetLevel.Invoke(this.m_obj, (int)career, level, new LuaTinker.Table(mainThread, -1), attackIntervalMS);
                }
                finally
                {
                    // Restores the stack to its height before the call, dropping the temporary
                    // table even if Invoke throws.
                    mainThread.SetTop(top);
                }
            }
        }

        /// <summary>
        /// Each of these setters forwards one property id and value to the matching Lua function on
        /// this instance's table, and does nothing when that functor converts to false.
        /// </summary>
        public void SetAdditionValue(AllBattleProp propId, double value)
        {
            if (_SetAdditionValue)
            {
                _SetAdditionValue.Invoke(this.m_obj, (int)propId, value);
            }
        }

        public void AddMultiplyValue(AllBattleProp propId, double value)
        {
            if (_AddMultiplyValue)
            {
                _AddMultiplyValue.Invoke(this.m_obj, (int)propId, value);
            }
        }

        public void DelMultiplyValue(AllBattleProp propId, double value)
        {
            if (_DelMultiplyValue)
            {
                _DelMultiplyValue.Invoke(this.m_obj, (int)propId, value);
            }
        }

        /// <summary>
        /// Returns 0 when the functor is unavailable, as GetSurvival and GetHpRestore also do.
        /// </summary>
        public double GetDamageProp(double attackIntervalMS)
        {
            if (_CalcDamageProp)
            {
                return _CalcDamageProp.RInvoke<double, LuaTable, double>(this.m_obj, attackIntervalMS);
            }
            return 0;
        }

        public void SetBattlePropTotal(AllBattleProp propId, double value)
        {
            if (_SetBattlePropTotal)
            {
                _SetBattlePropTotal.Invoke(this.m_obj, (int)propId, value);
            }
        }

        public double GetSurvival()
        {
            if (_CalcSurvival)
            {
                return _CalcSurvival.RInvoke<double, LuaTable>(this.m_obj);
            }
            return 0;
        }

        public double GetHpRestore()
        {
            if (_CalcHpRestore)
            {
                return _CalcHpRestore.RInvoke<double, LuaTable>(this.m_obj);
            }
            return 0;
        }

        /// <summary>
        /// Adds each upgrade node as an additive value, skipping nodes whose key or value is 0,
        /// then asks Lua for the pet's base properties; returns null when that functor is not
        /// bound.
        /// </summary>
        public LuaTable CalcPetBasePro(List<MountAndPet.UpPropsNode> upProps, int petID, int level, int star, int raw)
        {
            if (_CalcPetBaseProp != null)
            {
                for (int i = 0; i < upProps.Count; i++)
                {
                    var nd = upProps[i];
                    if (nd.Key != 0 && nd.Value != 0)
                    {
                        SetAdditionValue((AllBattleProp)nd.Key, nd.Value);
                    }
                }
                ILuaState mainThread = LuaTasker.GetLuaMainThread();
                int top = mainThread.GetTop();
                try
                {
                    // The result is obtained before the finally block resets the stack height.
                    return _CalcPetBaseProp.Invoke(this.m_obj, petID, level, star, raw) as LuaTable;
                }
                finally
                {
                    mainThread.SetTop(top);
                }
            }
            return null;
        }

        #region static method
        public static void Initialize()
        {
            ReInitialize();
        }

        /// <summary>
        /// Releases any earlier handles first, so repeated calls rebind every functor without
        /// keeping the old ones; each string gives the Lua function name and its call signature.
        /// </summary>
        public static void ReInitialize()
        {
            RolePropCalculator.Uninitialize();
            ILuaState mainThread = LuaTasker.GetLuaMainThread();
            _InitBattleProp = new LuaFunctor(mainThread, "UniLuax.LuaTable BattlePropCalculator.InitBattleProp()");
            _SetLevel = new LuaFunctor(mainThread, "void BattlePropCalculator.SetLevel( UniLuax.LuaTable, int Career, int Level, UniLuax.LuaTinker+Table weaponProp, double atkInterval )");
            _SetAdditionValue = new LuaFunctor(mainThread, "void BattlePropCalculator.SetAdditionValue( UniLuax.LuaTable, int propId, double value )");
            _AddMultiplyValue = new LuaFunctor(mainThread, "void BattlePropCalculator.AddMultiplyValue( UniLuax.LuaTable, int propId, double value )");
            _DelMultiplyValue = new LuaFunctor(mainThread, "void BattlePropCalculator.DelMultiplyValue( UniLuax.LuaTable, int propId, double value )");
            _SetBattlePropTotal = new LuaFunctor(mainThread, "void BattlePropCalculator.SetBattlePropTotal ( UniLuax.LuaTable, int propId, double value )");
            _CalcRoleBattleProp = new LuaFunctor(mainThread, "double BattlePropCalculator.CalcRoleBattleProp( UniLuax.LuaTable, int level )");
            _CalcDamageProp = new LuaFunctor(mainThread, "double BattlePropCalculator.CalcDamageProp( UniLuax.LuaTable, double atkInterval )");
            _CalcSurvival = new LuaFunctor(mainThread, "double BattlePropCalculator.CalcSurvival( UniLuax.LuaTable )");
            _CalcHpRestore = new LuaFunctor(mainThread, "double BattlePropCalculator.CalcHpRestore( UniLuax.LuaTable )");
            _CalcPetBaseProp = new LuaFunctor(mainThread, "UniLuax.LuaTable BattlePropCalculator.CalcPetBaseProp( UniLuax.LuaTable, int PetID, int Level, int Star, int raw )");
        }

        /// <summary>
        /// Disposes and nulls each handle that is set, so calling it with nothing bound does
        /// nothing.
        /// </summary>
        public static void Uninitialize()
        {
            if (_InitBattleProp != null)
            {
                _InitBattleProp.Dispose();
                _InitBattleProp = null;
            }
            if (_SetLevel != null)
            {
                _SetLevel.Dispose();
                _SetLevel = null;
            }
            if (_SetAdditionValue != null)
            {
                _SetAdditionValue.Dispose();
                _SetAdditionValue = null;
            }
            if (_AddMultiplyValue != null)
            {
                _AddMultiplyValue.Dispose();
                _AddMultiplyValue = null;
            }
            if (_DelMultiplyValue != null)
            {
                _DelMultiplyValue.Dispose();
                _DelMultiplyValue = null;
            }

            if (_SetBattlePropTotal != null)
            {
                _SetBattlePropTotal.Dispose();
                _SetBattlePropTotal = null;
            }
            if (_CalcRoleBattleProp != null)
            {
                _CalcRoleBattleProp.Dispose();
                _CalcRoleBattleProp = null;
            }
            if (_CalcDamageProp != null)
            {
                _CalcDamageProp.Dispose();
                _CalcDamageProp = null;
            }
            if (_CalcSurvival != null)
            {
                _CalcSurvival.Dispose();
                _CalcSurvival = null;
            }
            if (_CalcHpRestore != null)
            {
                _CalcHpRestore.Dispose();
                _CalcHpRestore = null;
            }
            if (_CalcPetBaseProp != null)
            {
                _CalcPetBaseProp.Dispose();
                _CalcPetBaseProp = null;
            }
        }

        /// <summary>
        ///  计算输入的装备类型的攻击和生存属性
        /// </summary>
        /// <param name="replaceEquip"></param>
        /// <param name="damage"></param>
        /// <param name="survival"></param>
        /// <param name="hpRestore"></param>
        public static void GetCompareDamSur(Goods.EquipInfo replaceEquip, out float damage, out float survival, out float hpRestore)
        {
            using (RolePropCalculator calc = new RolePropCalculator())
            {
                float damageAfter = 0;
                float survivalAfter = 0;
                float hpRestoreAfter = 0;
                // For a null item all three outputs are 0. Otherwise each output is the relative
                // change from the current gear to the gear with the item swapped in: damage 200
                // before and 250 after gives (250 - 200) / 200 = 0.25.
                if (replaceEquip == null)
                {
                    damage = damageAfter;
                    survival = survivalAfter;
                    hpRestore = hpRestoreAfter;
                    return;
                }

                float damageBefore = 0;
                float survivalBefore = 0;
                float hpRestoreBefore = 0;

                //计算装备之后的属性
                hpRestoreAfter = GetDamageSurvival(replaceEquip, out damageAfter, out survivalAfter, true);


                //计算装备之前的属性
                hpRestoreBefore = GetDamageSurvival(null, out damageBefore, out survivalBefore, true);


                //计算提升后的结果
                damage = (damageAfter - damageBefore) / damageBefore;
                survival = (survivalAfter - survivalBefore) / survivalBefore;
                hpRestore = (hpRestoreAfter - hpRestoreBefore) / hpRestoreBefore;
            }
        }

        /// <summary>
        /// Builds a fresh calculator for the player's career and level and applies every non-zero
        /// equipment property, as a multiplier when calcType is true and as an addition otherwise.
        /// It then sets level and weapon data, writes damage and survival to the out parameters,
        /// and returns HP restore, which stays 0 unless needHpRestore is set.
        /// </summary>
        public static float GetDamageSurvival(Goods.EquipInfo replaceEquip, out float damage, out float survival, bool needHpRestore = false)
        {
            using (RolePropCalculator calc = new RolePropCalculator())
            {
                float damageResult = 0;
                float survivalResult = 0;
                float hpRestoreResult = 0;

                Career career = (Career)ItemCheck.GetCareer;
                int level = ItemCheck.GetLevel;

                //加装备属性
                List<PropsDefine> allProps = PropsCalc.GetAllProps(replaceEquip);
                // When no property list comes back, SetLevel is never called and all results stay
                // 0.
                if (allProps != null)
                {
                    for (int i = 0; i < allProps.Count; i++)
                    {
                        if (allProps[i].key != 0 && allProps[i].value != 0)
                        {
                            if (allProps[i].calcType) calc.AddMultiplyValue((AllBattleProp)allProps[i].key, allProps[i].value);
                            else calc.SetAdditionValue((AllBattleProp)allProps[i].key, allProps[i].value);
                        }

                    }
                    //加等级属性
                    double attackSpeed;
                    Dictionary<int, double> weaponProps;
                    GetWeaponProps(replaceEquip, out attackSpeed, out weaponProps);
                    calc.SetLevel(career, level, weaponProps, attackSpeed);
                    // The damage calculation uses the same attack interval that was chosen for
                    // SetLevel.
                    damageResult = (float)calc.GetDamageProp(attackSpeed);
                    survivalResult = (float)calc.GetSurvival();
                    if (needHpRestore) hpRestoreResult = (float)calc.GetHpRestore();
                }
                damage = damageResult;
                survival = survivalResult;

                return hpRestoreResult;
            }
        }

        /// <summary>
        /// Picks the weapon whose attack delay and base attack values drive the calculation. That
        /// is the replacement item if its equipment definition has Type 0, otherwise the item in
        /// the worn weapon slot if it has a definition, otherwise zeroed attack values with a 1000
        /// ms delay.
        /// </summary>
        private static void GetWeaponProps(Goods.EquipInfo replaceEquip, out double attackMs, out Dictionary<int, double> weaponProps)
        {
            Goods.GoodsInfoBase weaponInfo = Singleton<Goods.BackpackInfoManager>.Instance.GetGoodsByIndex(Goods.ContainerType.Item_Location_Dress, (int)EquipmentDefine.EquipmentType.Weapon);

            if (replaceEquip != null)
            {
                Database.Equipment defEquip = Database.Equipment.Get((int)replaceEquip.m_id);
                if (defEquip != null && 0 == defEquip.Type)
                {
                    attackMs = defEquip.AtkDelay;
                    weaponProps = GetWeaponBaseProps(replaceEquip);
                    return;
                }
            }
            if (weaponInfo != null)
            {
                Database.Equipment defEquip = Database.Equipment.Get((int)weaponInfo.m_id);
                if (defEquip != null)
                {
                    attackMs = defEquip.AtkDelay;
                    weaponProps = GetWeaponBaseProps(weaponInfo as Goods.EquipInfo);
                    return;
                }
            }
            weaponProps = GetWeaponBaseProps(null);
            attackMs = 1000;
        }
        /// <summary>
        /// Always returns the four min/max physical and magical base attack keys, starting at 0.
        /// Only Basic-kind entries with one of those keys overwrite a value, so other keys are
        /// ignored and a later duplicate replaces an earlier one.
        /// </summary>
        private static Dictionary<int, double> GetWeaponBaseProps(Goods.EquipInfo equipInfo)
        {
            Dictionary<int, double> props = new Dictionary<int, double>();
            props[(int)AllBattleProp.roleBPBaseMinPhyAtk] = 0;
            props[(int)AllBattleProp.roleBPBaseMaxPhyAtk] = 0;
            props[(int)AllBattleProp.roleBPBaseMinMagAtk] = 0;
            props[(int)AllBattleProp.roleBPBaseMaxMagAtk] = 0;
            if (equipInfo != null)
            {
                List<Goods.Info> infos = equipInfo.info;
                if (infos != null)
                {
                    for (int i = 0; i < infos.Count; i++)
                    {
                        if (infos[i].m_propType == (int)Goods.GoodsValue.AttributeKind.Basic
                            && props.ContainsKey(infos[i].m_propKey))
                        {
                            props[infos[i].m_propKey] = infos[i].m_propValue;
                        }
                    }
                }
            }
            return props;
        }

        #endregion

        #region const & operator

        /// <summary>
        /// True only while the instance holds a Lua table that reports itself valid; f must not be
        /// null, because its field is read directly.
        /// </summary>
        public static implicit operator bool(RolePropCalculator f)
        {
            return ((f.m_obj != null) && f.m_obj.valid);
        }

        #endregion


        #region static help type

        /// <summary>
        /// Disposing it uninitializes the static functors and clears the _this reference.
        /// </summary>
        class FunctorHolder : IDisposable
        {
            public void Dispose()
            {
                Uninitialize();
                _this = null;
            }
        }

        private static FunctorHolder _this = null;

        #endregion

    }
    #endregion
}
