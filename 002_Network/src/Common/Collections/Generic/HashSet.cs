using System;

namespace Common.Collections.Generic
{
	/// <summary>
	/// Set kept in the flat-array Dictionary; ForEach hands an argument to the callback so that it
	/// needs no closure.
	/// </summary>
	public class HashSet<T>
	{
		Dictionary<T, bool> m_items = new Dictionary<T, bool>();

		public int Count
		{
			get { return m_items.Count; }
		}

		public bool Add(T item)
		{
			if (m_items.ContainsKey(item))
			{
				return false;
			}
			m_items.Add(item, true);
			return true;
		}

		public bool Contains(T item)
		{
			return m_items.ContainsKey(item);
		}

		public bool Remove(T item)
		{
			return m_items.Remove(item);
		}

		public void Clear()
		{
			m_items.Clear();
		}

		public void ForEach<TArg>(TArg arg, Action<TArg, T> func)
		{
			Dictionary<T, bool>.Iterator it = m_items.Begin();
			while (it)
			{
				func(arg, it.Key);
				it.Next();
			}
		}
	}
}
