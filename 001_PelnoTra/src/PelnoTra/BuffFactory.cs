/*
 * Maps each buff effect-type number to a constructor for the matching Buff subclass, filled once
 * in the static constructor. Create looks the type up and returns a new buff, or null when no
 * constructor is registered.
 */
using System.Collections.Generic;

namespace PelnoTra
{
    public static class BuffFactory
    {
        //------------------延时创建用的委托----------
        public delegate Buff CreateFunc(BuffInfo aBuff);
        /// <summary>
        /// Filled only through Register, which allows at most one creator per type.
        /// </summary>
        static Dictionary<BuffEffectType, CreateFunc> m_createFuncs = new Dictionary<BuffEffectType, CreateFunc>();

        static BuffFactory()
        {
            // Types 10 and 12 are not registered here, so Create returns null for them, and many
            // types share BuffGeneral.
            int index = 0;
            Register((BuffEffectType)index, (i) => new BuffGeneral(i));
            index = 1;
            Register((BuffEffectType)index, (i) => new BuffInvincible(i));
            index = 2;
            Register((BuffEffectType)index, (i) => new BuffDizzy(i));
            index = 3;
            Register((BuffEffectType)index, (i) => new BuffFreeze(i));
            index = 4;
            Register((BuffEffectType)index, (i) => new BuffDeform(i));
            index = 5;
            Register((BuffEffectType)index, (i) => new BuffSilence(i));
            index = 6;
            Register((BuffEffectType)index, (i) => new BuffDisarm(i));
            index = 7;
            Register((BuffEffectType)index, (i) => new BuffGeneral(i));
            index = 8;
            Register((BuffEffectType)index, (i) => new BuffPKProtect(i));
            index = 9;
            Register((BuffEffectType)index, (i) => new BuffGeneral(i));
            index = 11;
            Register((BuffEffectType)index, (i) => new BuffRedName(i));
            index = 13;
            Register((BuffEffectType)index, (i) => new BuffGeneral(i));
            index = 14;
            Register((BuffEffectType)index, (i) => new BuffGeneral(i));
            index = 15;
            Register((BuffEffectType)index, (i) => new BuffBlur(i));
            index = 16;
            Register((BuffEffectType)index, (i) => new BuffAbsorbHurt(i));
            index = 17;
            Register((BuffEffectType)index, (i) => new BuffTransform(i));
            index = 18;
            Register((BuffEffectType)index, (i) => new BuffGeneral(i));
            index = 19;
            Register((BuffEffectType)index, (i) => new BuffGeneral(i));
            index = 20;
            Register((BuffEffectType)index, (i) => new BuffGeneral(i));
            index = 21;
            Register((BuffEffectType)index, (i) => new BuffGeneral(i));
            index = 22;
            Register((BuffEffectType)index, (i) => new BuffNoControl(i));
            index = 23;
            Register((BuffEffectType)index, (i) => new BuffCallSkill(i));
            index = 24;
            Register((BuffEffectType)index, (i) => new BuffNoMove(i));
            index = 25;
            Register((BuffEffectType)index, (i) => new BuffGeneral(i));
        }

        /// <summary>
        /// Wraps the typed creator so it fits CreateFunc. Dictionary.Add throws ArgumentException
        /// if the type already has a creator, so each type can be registered only once.
        /// </summary>
        public static void Register<T>(BuffEffectType aType, System.Func<BuffInfo, T> func) where T : Buff
        {
            m_createFuncs.Add(aType, delegate (BuffInfo i)
            {
                return (Buff)func.Invoke(i);
            });
        }

        /// <summary>
        /// Example: type 15 builds a BuffBlur and type 10 returns null, so callers must check for
        /// null.
        /// </summary>
        public static Buff Create(BuffEffectType aType, BuffInfo aBuff)
        {
            CreateFunc fun = null;
            if (m_createFuncs.TryGetValue(aType, out fun))
            {
                // Each call builds a new buff instance from the given BuffInfo.
                return fun(aBuff);
            }

            return null;
        }
    }
}
