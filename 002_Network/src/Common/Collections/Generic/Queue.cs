/*
 * Stores items in a circular array: m_head is the slot of the oldest item, m_count how many
 * follow, and item i lives at (m_head + i) % length. Enqueue doubles the array when full, Dequeue
 * advances m_head, and the iterators hold a logical index checked against m_count.
 */
using System;

namespace Common.Collections.Generic
{
	/// <summary>
	/// First-in first-out ring buffer that can be walked from either end with struct iterators
	/// (Begin from the oldest, RBegin from the newest) without allocating.
	/// </summary>
	public class Queue<T>
	{
		T[] m_items;
		int m_head;
		int m_count;

		public Queue() : this(4)
		{
		}

		public Queue(int capacity)
		{
			// Capacity is at least 1, so the modulo never divides by zero and doubling always
			// grows the array.
			m_items = new T[capacity < 1 ? 1 : capacity];
		}

		public int Count
		{
			get { return m_count; }
		}

		T At(int index)
		{
			return m_items[(m_head + index) % m_items.Length];
		}

		public void Enqueue(T item)
		{
			if (m_count == m_items.Length)
			{
				// Growing copies items in queue order to the start: with length 4, head 2 and
				// count 4, slots 2,3,0,1 become slots 0..3 of an 8-slot array and the new item
				// goes to slot 4.
				T[] items = new T[m_items.Length * 2];
				for (int i = 0; i < m_count; ++i)
				{
					items[i] = At(i);
				}
				m_items = items;
				m_head = 0;
			}
			m_items[(m_head + m_count) % m_items.Length] = item;
			++m_count;
		}

		public T Dequeue()
		{
			if (m_count == 0)
			{
				throw new InvalidOperationException("Queue empty.");
			}
			T item = m_items[m_head];
			// The slot is cleared so the array keeps no reference to the removed item.
			m_items[m_head] = default(T);
			m_head = (m_head + 1) % m_items.Length;
			--m_count;
			return item;
		}

		public T Peek()
		{
			if (m_count == 0)
			{
				throw new InvalidOperationException("Queue empty.");
			}
			return m_items[m_head];
		}

		/// <summary>
		/// The oldest item, default when empty.
		/// </summary>
		public T First
		{
			get { return m_count > 0 ? At(0) : default(T); }
		}

		/// <summary>
		/// The newest item, default when empty.
		/// </summary>
		public T Last
		{
			get { return m_count > 0 ? At(m_count - 1) : default(T); }
		}

		public void Clear()
		{
			Array.Clear(m_items, 0, m_items.Length);
			m_head = 0;
			m_count = 0;
		}

		public Iterator Begin()
		{
			return new Iterator(this, 0);
		}

		public Reversed_Iterator RBegin()
		{
			// An empty queue gives index -1, which is false at once.
			return new Reversed_Iterator(this, m_count - 1);
		}

		public struct Iterator
		{
			Queue<T> m_owner;
			int m_index;

			internal Iterator(Queue<T> owner, int index)
			{
				m_owner = owner;
				m_index = index;
			}

			public T Value
			{
				// Value does not check the range; read it only while the iterator is true.
				get { return m_owner.At(m_index); }
			}

			public Iterator Next()
			{
				// Next changes this copy and returns it; indexes count from the current head, so a
				// Dequeue during a walk shifts which item an index names.
				++m_index;
				return this;
			}

			public static implicit operator bool(Iterator it)
			{
				return it.m_owner != null && it.m_index >= 0 && it.m_index < it.m_owner.m_count;
			}
		}

		public struct Reversed_Iterator
		{
			Queue<T> m_owner;
			int m_index;

			internal Reversed_Iterator(Queue<T> owner, int index)
			{
				m_owner = owner;
				m_index = index;
			}

			public T Value
			{
				get { return m_owner.At(m_index); }
			}

			public Reversed_Iterator Next()
			{
				--m_index;
				return this;
			}

			public static implicit operator bool(Reversed_Iterator it)
			{
				return it.m_owner != null && it.m_index >= 0 && it.m_index < it.m_owner.m_count;
			}
		}
	}
}
