/*
 * Carries one periodic buff result, matched to a live buff by m_buffUID and handed to the owner.
 */
using UnityEngine;

namespace PelnoTra
{
    public class BuffHurtData {

        public ulong m_buffUID;
        public uint m_buffID;
        public float m_value;
        public int m_hpPerformance;
        public byte m_hpPerent;
        public int m_disHpPer;
    }
}
