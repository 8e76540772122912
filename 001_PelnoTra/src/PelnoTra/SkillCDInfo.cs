/*
 * Keeps skill cooldowns as a list of id/cooldown pairs, searched linearly by id. Set inserts or
 * overwrites, TrySet only overwrites, and GetCD returns 0 for unknown ids. Remove swaps the entry
 * with the last one before removing it, so list order is not kept. Update counts each positive
 * cooldown down by the given delta, clamping at zero. The uint overloads cast to int.
 */
using System;
using System.Collections.Generic;

namespace PelnoTra
{
    public class SkillCDItem : IComparable<SkillCDItem>
    {
        public int id;
        public double cd;
        public SkillCDItem(int _id, double _cd)
        {
            id = _id; cd = _cd;
        }
        /// <summary>
        /// Compares only by id, so sorting orders entries by id and ignores cd.
        /// </summary>
        public int CompareTo(SkillCDItem other)
        {
            return id.CompareTo(other.id);
        }
    }
    public class SkillCDInfo
    {
        private List<SkillCDItem> m_info = new List<SkillCDItem>();
        public SkillCDInfo()
        {

        }


        /// <summary>
        /// Returns the live list, so changes made through it change this collection.
        /// </summary>
        public List<SkillCDItem> items { get { return m_info; } }

        public void Clear()
        {
            m_info.Clear();
        }
        public void Set(uint id, double cd)
        {
            // The unchecked cast turns ids above int.MaxValue into negative ints.
            Set((int)id, cd);
        }
        public void Set(int id, double cd)
        {
            // Because an entry is added only when the id is absent, each id appears at most once.
            int idx = IndexOf(id);
            if (idx != -1)
                m_info[idx].cd = cd;
            else
                m_info.Add(new SkillCDItem(id, cd));
        }

        public bool TrySet(int id, double cd)
        {
            int idx = IndexOf(id);
            if (idx != -1)
            {
                m_info[idx].cd = cd;
                return true;
            }
            return false;
        }

        public bool ContainsKey(int id)
        {
            return IndexOf(id) != -1;
        }
        public bool Contains(int id)
        {
            return IndexOf(id) != -1;
        }
        public bool Contains(uint id)
        {
            return IndexOf((int)id) != -1;
        }

        public int IndexOf(uint id)
        {
            return IndexOf((int)id);
        }
        public int IndexOf(int id)
        {
            for (int i = 0, imax = m_info.Count; i < imax; i++)
            {
                if (m_info[i].id == id)
                    return i;
            }
            return -1;
        }

        public SkillCDItem Get(int id)
        {
            int idx = IndexOf(id);
            if (idx != -1)
                return m_info[idx];
            else
                return null;
        }

        public double GetCD(uint id)
        {
            return GetCD((int)id);
        }
        public double GetCD(int id)
        {
            int idx = IndexOf(id);
            if (idx != -1)
                return m_info[idx].cd;
            // An unknown id reads as 0, the same as a finished cooldown.
            return 0;
        }
        public void Remove(int id)
        {
            int idx = IndexOf(id);
            if (idx != -1)
            {
                // Example: removing A from [A, B, C] swaps it with C to give [C, B, A], then drops
                // the last entry to leave [C, B].
                int last = m_info.Count - 1;
                if (idx != last)
                {
                    var tmp = m_info[last];
                    m_info[last] = m_info[idx];
                    m_info[idx] = tmp;
                }
                m_info.RemoveAt(last);
            }
        }
        public void Update(double dtMS)
        {
            for (int i = 0, imax = m_info.Count; i < imax; i++)
            {
                var item = m_info[i];
                // Entries at 0 are left untouched and stay in the list. For example, a cd of 30
                // with a delta of 50 would reach −20 and is clamped to 0.
                if (item.cd > 0)
                {
                    item.cd -= dtMS;
                    if (item.cd < 0) item.cd = 0;
                }
            }
        }
    }
}
