/*
 * Server data for creating one buff; m_remainTime is in milliseconds, matching the config
 * durations.
 */
using UnityEngine;

namespace PelnoTra
{
    public class BuffInfo {

        public ulong m_uid;
        public int m_id;
        public uint m_skillID;
        public uint m_level;
        public uint m_remainTime;

        //标记服务器buff对客的唯一性
        public uint m_serial;
    }
}
