using System.Collections.Generic;

namespace Common.Collections.Generic.Lit
{
	/// <summary>
	/// The dictionary the data tables cache their rows in: the same flat-array map as
	/// Common.Collections.Generic.Dictionary, under the name the table classes use.
	/// </summary>
	public class Dictionary<TKey, TValue> : Common.Collections.Generic.Dictionary<TKey, TValue>
	{
		public Dictionary()
		{
		}

		public Dictionary(int capacity) : base(capacity)
		{
		}

		public Dictionary(IEqualityComparer<TKey> comparer) : base(comparer)
		{
		}
	}
}
