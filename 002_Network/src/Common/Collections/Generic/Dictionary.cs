using System;
using System.Collections.Generic;

namespace Common.Collections.Generic
{
	/// <summary>
	/// Hash map whose entries live in flat arrays chained by Link indexes, so adding and removing
	/// allocates nothing once the arrays are big enough. Begin() walks the entries in slot order
	/// with a struct iterator; the ForEach and DoIteration callbacks do the same without a closure.
	/// </summary>
	public class Dictionary<TKey, TValue>
	{
		const int NO_SLOT = -1;
		const int FREE_SLOT = -2;

		int[] m_table;
		Link[] m_links;
		TKey[] m_keys;
		TValue[] m_values;
		int m_touched;
		int m_emptySlot;
		int m_count;
		IEqualityComparer<TKey> m_comparer;

		public Dictionary() : this(0, null)
		{
		}

		public Dictionary(int capacity) : this(capacity, null)
		{
		}

		public Dictionary(IEqualityComparer<TKey> comparer) : this(0, comparer)
		{
		}

		public Dictionary(int capacity, IEqualityComparer<TKey> comparer)
		{
			m_comparer = comparer ?? EqualityComparer<TKey>.Default;
			Init(capacity < 4 ? 4 : capacity);
		}

		void Init(int size)
		{
			m_table = new int[size];
			for (int i = 0; i < size; ++i)
			{
				m_table[i] = NO_SLOT;
			}
			m_links = new Link[size];
			m_keys = new TKey[size];
			m_values = new TValue[size];
			m_touched = 0;
			m_emptySlot = NO_SLOT;
			m_count = 0;
		}

		public int Count
		{
			get { return m_count; }
		}

		int HashOf(TKey key)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			return m_comparer.GetHashCode(key) & 0x7fffffff;
		}

		int FindSlot(TKey key)
		{
			int hash = HashOf(key);
			int cur = m_table[hash % m_table.Length];
			while (cur != NO_SLOT)
			{
				if (m_links[cur].HashCode == hash && m_comparer.Equals(m_keys[cur], key))
				{
					return cur;
				}
				cur = m_links[cur].Next;
			}
			return NO_SLOT;
		}

		public TValue this[TKey key]
		{
			get
			{
				int slot = FindSlot(key);
				if (slot == NO_SLOT)
				{
					throw new KeyNotFoundException(key.ToString());
				}
				return m_values[slot];
			}
			set
			{
				int slot = FindSlot(key);
				if (slot != NO_SLOT)
				{
					m_values[slot] = value;
				}
				else
				{
					Insert(key, value);
				}
			}
		}

		/// <summary>
		/// A key that is already present throws, as the framework dictionary does.
		/// </summary>
		public void Add(TKey key, TValue value)
		{
			if (FindSlot(key) != NO_SLOT)
			{
				throw new ArgumentException("An element with the same key already exists in the dictionary.");
			}
			Insert(key, value);
		}

		void Insert(TKey key, TValue value)
		{
			if (m_emptySlot == NO_SLOT && m_touched >= m_links.Length)
			{
				Resize(m_links.Length * 2);
			}
			int hash = HashOf(key);
			int slot;
			if (m_emptySlot != NO_SLOT)
			{
				slot = m_emptySlot;
				m_emptySlot = m_links[slot].Next;
			}
			else
			{
				slot = m_touched++;
			}
			int bucket = hash % m_table.Length;
			m_links[slot].HashCode = hash;
			m_links[slot].Next = m_table[bucket];
			m_table[bucket] = slot;
			m_keys[slot] = key;
			m_values[slot] = value;
			++m_count;
		}

		void Resize(int size)
		{
			int[] table = new int[size];
			for (int i = 0; i < size; ++i)
			{
				table[i] = NO_SLOT;
			}
			Link[] links = new Link[size];
			TKey[] keys = new TKey[size];
			TValue[] values = new TValue[size];
			Array.Copy(m_keys, keys, m_touched);
			Array.Copy(m_values, values, m_touched);
			Array.Copy(m_links, links, m_touched);
			for (int i = 0; i < m_touched; ++i)
			{
				if (links[i].HashCode == FREE_SLOT)
				{
					continue;
				}
				int bucket = links[i].HashCode % size;
				links[i].Next = table[bucket];
				table[bucket] = i;
			}
			// free slots keep their own chain, rebuilt here in slot order
			m_emptySlot = NO_SLOT;
			for (int i = m_touched - 1; i >= 0; --i)
			{
				if (links[i].HashCode == FREE_SLOT)
				{
					links[i].Next = m_emptySlot;
					m_emptySlot = i;
				}
			}
			m_table = table;
			m_links = links;
			m_keys = keys;
			m_values = values;
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			int slot = FindSlot(key);
			if (slot == NO_SLOT)
			{
				value = default(TValue);
				return false;
			}
			value = m_values[slot];
			return true;
		}

		public bool ContainsKey(TKey key)
		{
			return FindSlot(key) != NO_SLOT;
		}

		public bool Remove(TKey key)
		{
			int hash = HashOf(key);
			int bucket = hash % m_table.Length;
			int prev = NO_SLOT;
			int cur = m_table[bucket];
			while (cur != NO_SLOT)
			{
				if (m_links[cur].HashCode == hash && m_comparer.Equals(m_keys[cur], key))
				{
					if (prev == NO_SLOT)
					{
						m_table[bucket] = m_links[cur].Next;
					}
					else
					{
						m_links[prev].Next = m_links[cur].Next;
					}
					m_links[cur].HashCode = FREE_SLOT;
					m_links[cur].Next = m_emptySlot;
					m_emptySlot = cur;
					m_keys[cur] = default(TKey);
					m_values[cur] = default(TValue);
					--m_count;
					return true;
				}
				prev = cur;
				cur = m_links[cur].Next;
			}
			return false;
		}

		public void Clear()
		{
			if (m_touched == 0)
			{
				return;
			}
			for (int i = 0; i < m_table.Length; ++i)
			{
				m_table[i] = NO_SLOT;
			}
			Array.Clear(m_keys, 0, m_touched);
			Array.Clear(m_values, 0, m_touched);
			Array.Clear(m_links, 0, m_touched);
			m_touched = 0;
			m_emptySlot = NO_SLOT;
			m_count = 0;
		}

		bool IsUsed(int slot)
		{
			return m_links[slot].HashCode != FREE_SLOT;
		}

		/// <summary>
		/// Copies the values in slot order into array from index on.
		/// </summary>
		public void CopyValuesTo(TValue[] array, int index)
		{
			for (int i = 0; i < m_touched; ++i)
			{
				if (IsUsed(i))
				{
					array[index++] = m_values[i];
				}
			}
		}

		public void ForEach(Action<TKey, TValue> func)
		{
			for (int i = 0; i < m_touched; ++i)
			{
				if (IsUsed(i))
				{
					func(m_keys[i], m_values[i]);
				}
			}
		}

		public void ForEach<TArg>(TArg arg, Action<TArg, TKey, TValue> func)
		{
			for (int i = 0; i < m_touched; ++i)
			{
				if (IsUsed(i))
				{
					func(arg, m_keys[i], m_values[i]);
				}
			}
		}

		/// <summary>
		/// Calls func on each entry until it answers Break. The answer's value becomes the result
		/// on Continue and on Break; on Next it is dropped. With no such answer defaultValue is
		/// returned.
		/// </summary>
		public TResult DoIteration<TArg, TResult>(TArg arg, Func<TArg, TKey, TValue, KeyValuePair<CollectionsIterationOp, TResult>> func, TResult defaultValue)
		{
			TResult result = defaultValue;
			for (int i = 0; i < m_touched; ++i)
			{
				if (!IsUsed(i))
				{
					continue;
				}
				KeyValuePair<CollectionsIterationOp, TResult> op = func(arg, m_keys[i], m_values[i]);
				if (op.Key == CollectionsIterationOp.Next)
				{
					continue;
				}
				result = op.Value;
				if (op.Key == CollectionsIterationOp.Break)
				{
					break;
				}
			}
			return result;
		}

		public Iterator Begin()
		{
			Iterator it = new Iterator(this, -1);
			it.Next();
			return it;
		}

		/// <summary>
		/// The position one past the last slot, which Begin().Next() reaches at the end of a walk.
		/// </summary>
		public Iterator End()
		{
			return new Iterator(this, m_touched);
		}

		/// <summary>
		/// Walks the used slots. It is true while it stands on an entry; Next moves it and returns
		/// it. Entries added while walking may or may not be seen.
		/// </summary>
		public struct Iterator
		{
			Dictionary<TKey, TValue> m_owner;
			int m_slot;

			internal Iterator(Dictionary<TKey, TValue> owner, int slot)
			{
				m_owner = owner;
				m_slot = slot;
			}

			public bool IsValid
			{
				get { return m_owner != null && m_slot >= 0 && m_slot < m_owner.m_touched; }
			}

			public TKey Key
			{
				get { return m_owner.m_keys[m_slot]; }
			}

			public TValue Value
			{
				get { return m_owner.m_values[m_slot]; }
			}

			public Iterator Next()
			{
				if (m_owner != null)
				{
					int slot = m_slot + 1;
					while (slot < m_owner.m_touched && !m_owner.IsUsed(slot))
					{
						++slot;
					}
					m_slot = slot;
				}
				return this;
			}

			public static implicit operator bool(Iterator it)
			{
				return it.IsValid;
			}

			public static bool operator ==(Iterator a, Iterator b)
			{
				return a.m_owner == b.m_owner && a.m_slot == b.m_slot;
			}

			public static bool operator !=(Iterator a, Iterator b)
			{
				return !(a == b);
			}

			public override bool Equals(object obj)
			{
				return obj is Iterator && this == (Iterator)obj;
			}

			public override int GetHashCode()
			{
				return m_slot;
			}
		}
	}
}
