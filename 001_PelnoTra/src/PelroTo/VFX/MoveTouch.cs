/*
 * Plays touch-feedback effects through VFXManager and keeps the ids of the last five in a ring
 * buffer. Each Play removes the effect in the slot it is about to reuse, so at most five stay
 * alive. StopAll removes every recorded id and restarts the ring at slot zero.
 */
using System.Collections.Generic;
using UnityEngine;
using PelroTo;

namespace PelroTo.VFX
{
    public static class MoveTouch
    {
        #region Held
        private const string VFX_TOUCH_YES = "scene/ef_dianji01";
        private const string VFX_TOUCH_NO = "scene/ef_dianji02";
        private const uint MAX_COUNT = 5;

        private static uint[] m_clickEffectIds = new uint[MAX_COUNT];
        private static uint m_curIndex = 0;

        #endregion

        public static void Play(Vector3 pos, bool yes = true, Quaternion? rot = null)
        {
            Singleton<VFXManager>.Instance.Remove(m_clickEffectIds[m_curIndex]);
            m_clickEffectIds[m_curIndex] = Singleton<VFXManager>.Instance.PlayAt((yes ? VFX_TOUCH_YES : VFX_TOUCH_NO), pos);
            m_curIndex++;
            // After slots 0 to 4, the index wraps so the next Play reuses slot 0.
            if (m_curIndex == MAX_COUNT)
                m_curIndex = 0;
        }

        public static void StopAll()
        {
            m_curIndex = 0;
            for (uint i = 0; i < MAX_COUNT; i++)
                Singleton<VFXManager>.Instance.Remove(m_clickEffectIds[i]);
        }


    }
}
