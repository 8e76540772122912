/*
 * Pools struct arrays so they can be reused instead of allocated again. BufferCache files freed
 * arrays into buckets keyed by array length, and inside each bucket into groups keyed by a hash of
 * how many leading elements were written. _Alloc maps a request to a length with the size fixer,
 * then takes an item from the matching group, a neighbouring group or any group, and allocates
 * only when the bucket is empty. CacheBuffer is a list built on top of it: each capacity change
 * takes a new array from the cache, copies the live elements and returns the old array to the
 * pool.
 */
using UnityEngine;
using System;
using System.Text;
using NGUI;
using Common;
using Common.Collections.Generic;
using System.Collections.Generic;

namespace NGUIBoost {
public class BufferCache<T> where T : struct
{
    /// <summary>
    /// Maps a fixed-up array length to the bucket of pooled arrays; _Free files items under
    /// data.Length, so every item in a bucket has the length of its key.
    /// </summary>
    private DataCache<int, Bucket<T>> m_bucketCache;

    public BufferCache()
    {
        int softCacheWindow = 10000;
        var gc = _GcGenerationStrategy.sharedInstance;
        // This callback adds up the bytes of every pooled item in the bucket it is given and
        // subtracts that total from the shared Utils.TotalAllocated counter.
        m_bucketCache = new DataCache<int, Bucket<T>>(softCacheWindow, null, gc, bucket => {
            int totalRecycleSize = 0;
            for (int i = 0; i < bucket.m_groups.Count; ++i)
            {
                var g = bucket.m_groups[i];
                var items = g.items;
                if (items != null)
                {
                    for (int j = 0, size = items.Count; j < size; ++j)
                    {
                        totalRecycleSize += items[j].data.Length * Bucket<T>.DataSize;
                    }
                }
            }
            Utils.TotalAllocated -= totalRecycleSize;
        });
    }

    /// <summary>
    /// A static accumulator shared by all instances with the same T; the static delegates below
    /// reuse one delegate object instead of creating a closure on each call.
    /// </summary>
    private static int __sum = 0;

    private static Action<Bucket<T>> __sumer = b => {
        __sum += b.GetMemoryUsed();
    };

    /// <summary>
    /// Writes one line for each bucket that has groups, with its length key and group count, then
    /// one indented line for each group that still holds items.
    /// </summary>
    private static Action<int, Bucket<T>, StringBuilder> __dumpper = (key, b, sb) => {
        if (b.m_groups.Count > 0)
        {
            sb.AppendFormat("capacity: {0}, groups: {1}\n", key, b.m_groups.Count);
            for (int i = 0; i < b.m_groups.Count; ++i)
            {
                var group = b.m_groups[i];
                if (group.items.Count > 0)
                    sb.AppendFormat("  hash: {0}, items: {1}\n", group.key, group.items.Count);
            }
        }
    };

    public int GetMemoryUsed()
    {
        // Must be reset here, because __sum keeps its value from the previous call.
        __sum = 0;
        m_bucketCache.ForEachValue(__sumer);
        return __sum;
    }

    public string DumpInfo()
    {
        var sb = StringUtils.newStringBuilder;
        m_bucketCache.ForEach(__dumpper, sb);
        sb.AppendFormat("total memory: {0}", StringUtils.FormatMemorySize(this.GetMemoryUsed()));
        return sb.ToString();
    }

    /// <summary>
    /// Returns a pooled item for a request of size elements. The bucket is looked up by the
    /// fixed-up length and created empty if missing, so later frees of that length have a place to
    /// go. The group hash passes size in the dirty slot, so a buffer whose written prefix hashes
    /// like the request is preferred.
    /// </summary>
    internal MemItem<T> _Alloc(int size, Utils.HashBucketIdFunc bucketHasher, Utils.FixRequireSizeFunc requireSizeFixer, bool sweep = true)
    {
        int requireSize = requireSizeFixer(size);
        Bucket<T> bucket = null;
        if (!m_bucketCache.TryGetValue(requireSize, out bucket, sweep))
        {
            bucket = new Bucket<T>();
            m_bucketCache.Add(requireSize, bucket);
        }
        List<MemItem<T>> items = null;
        MemItem<T> item = null;
        // The do/while(false) lets each successful pop break past the remaining fallbacks straight
        // to the return.
        do
        {
            try
            {
                var hash = bucketHasher(size, requireSize);
                // Groups stay ordered by key because _Free inserts new groups at this same
                // LowerBound position; iPos is treated as the first group whose key is not below
                // hash, so an exact match can only be at iPos.
                var iPos = bucket.LowerBound(hash);
                if (iPos != bucket.m_groups.Count && bucket.m_groups[iPos].key == hash) 
                {
                    items = bucket.m_groups[iPos].items;
                    // Items are taken from the end, so the most recently freed array in the group
                    // comes back first and RemoveAt shifts nothing.
                    if (items.Count > 0) {
                        var back = items[items.Count - 1];
                        items.RemoveAt(items.Count - 1);
                        item = back;
                        break;
                    }
                }
                // alloc not match
                {
                    // Fallback when the exact group is missing or empty: check the groups at
                    // iPos-1 and iPos+1, compared with hash through CompareTo, which yields only a
                    // sign; a missing side stays at int.MaxValue.
                    var iPre  = iPos - 1;
                    var iNext = iPos + 1;
                    var distPre  = int.MaxValue;
                    var distNext = int.MaxValue;
                    if (iPre >= 0)
                    {
                        var group = bucket.m_groups[iPre];
                        distPre = group.key.CompareTo(hash);
                    }
                    if (iNext < bucket.m_groups.Count)
                    {
                        var group = bucket.m_groups[iNext];
                        distNext = group.key.CompareTo(hash);
                    }
                    // With both neighbours present, the earlier key is below hash and gives -1
                    // while the later gives 1, so -1 >= 1 fails and the earlier group is used.
                    // With no earlier group, int.MaxValue >= 1 picks the later one. With neither,
                    // both sides are int.MaxValue and this step is skipped.
                    if (distPre != distNext)
                    {
                        items = (distPre >= distNext) ? bucket.m_groups[iNext].items : bucket.m_groups[iPre].items;
                        if (items.Count > 0)
                        {
                            var back = items[items.Count - 1];
                            items.RemoveAt(items.Count - 1);
                            item = back;
                            break;
                        }
                    }
                    // I know alloc not match, but just because I still can't find better hash algo.
                    // it waste memory

                    var groups = bucket.m_groups;
                    // Last resort: scan every group, starting at a random index and wrapping with
                    // modulo, so repeated misses do not always drain the same group first. The
                    // item returned may have a written prefix unlike the request.
                    if (groups.Count > 0)
                    {
                        var ri = UnityEngine.Random.Range(0, groups.Count);
                        for(int j=0; j<groups.Count; ++j)
                        {
                            var k = (j+ri) % groups.Count;
                            items = groups[k].items;
                            if (items.Count > 0)
                            {
                                var back = items[items.Count-1];
                                items.RemoveAt(items.Count - 1);
                                item = back;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        while (false);

        // Reached only when no group in the bucket held an item; the new item is created from
        // requireSize, not from size.
        if (item == null)
        {
            item = new MemItem<T>(requireSize);
        }

        return item;
    }

    /// <summary>
    /// Returns an item to the pool and nulls the caller's reference. The bucket key is the array's
    /// real length and the group comes from hashing the item's dirty count, so a later _Alloc that
    /// fixes up to the same length searches this bucket.
    /// </summary>
    internal void _Free(ref MemItem<T> _item, Utils.HashBucketIdFunc bucketHasher, bool sweep = true)
    {
        if (_item == null) return;

        var item = _item;
        _item = null;
        
        Bucket<T> bucket = null;
        var key = item.data.Length;
        if (!m_bucketCache.TryGetValue(key, out bucket, sweep))
        {
            bucket = new Bucket<T>();
            m_bucketCache.Add(key, bucket);
        }
        List<MemItem<T>> items = null;
        var hash = bucketHasher(item.dirty, key);
        var iPos = bucket.LowerBound(hash);
        if (iPos != bucket.m_groups.Count && bucket.m_groups[iPos].key == hash)
        {
            items = bucket.m_groups[iPos].items;
        }
        else
        {
            // No group has this hash yet, so a new group is inserted at iPos to keep the keys
            // ordered for LowerBound.
            var g = new Bucket<T>.MemItemsGroup(hash);
            items = g.items;
            bucket.m_groups.Insert(iPos, g);
        }
        // Appended at the end, which is where _Alloc pops from.
        items.Add(item);
    }

    /// <summary>
    /// Hands out the raw array, whose length comes from requireSizeFixer and not from size. With
    /// reset, the whole array is cleared to default(T) and dirty drops to 0; without it, the array
    /// may still hold data from its previous user.
    /// </summary>
    public T[] Alloc(int size, Utils.HashBucketIdFunc bucketHasher, Utils.FixRequireSizeFunc requireSizeFixer, bool reset)
    {
        var item = _Alloc(size, bucketHasher, requireSizeFixer);
        if (reset)
        {
            Utils.MemSet<T>(item.data, new T(), 0, int.MaxValue);
            item.dirty = 0;
        }
        return item.data;
    }

    /// <summary>
    /// Same as Alloc, but also reports the item's dirty count (0 after a reset): how many leading
    /// elements may still hold earlier data.
    /// </summary>
    public T[] AllocEx(int size, Utils.HashBucketIdFunc bucketHasher, Utils.FixRequireSizeFunc requireSizeFixer, bool reset, out int dirtyCount)
    {
        var item = _Alloc(size, bucketHasher, requireSizeFixer);
        if (reset)
        {
            Utils.MemSet<T>(item.data, new T(), 0, int.MaxValue);
            item.dirty = 0;
        }
        dirtyCount = item.dirty;
        return item.data;
    }

    /// <summary>
    /// Wraps the caller's array in a new MemItem, pools it, and nulls the caller's variable. With
    /// reset, the array is cleared and filed with dirty 0. Otherwise dirtyCount is clamped into
    /// 0..a.Length: for a 200-element array, the default int.MaxValue gives 200 and -5 gives 0.
    /// </summary>
    public void Free(ref T[] a, Utils.HashBucketIdFunc bucketHasher, bool reset, int dirtyCount = int.MaxValue)
    {
        if (a != null)
        {
            MemItem<T> item = null;
            if (reset)
            {
                Utils.MemSet<T>(a, new T(), 0, int.MaxValue);
                item = new MemItem<T>(a, 0);
            }
            else
            {
                item = new MemItem<T>(a, Math.Min(Math.Max(0,dirtyCount),a.Length));
            }
            a = null;
            _Free(ref item, bucketHasher);
        }
	}

    public void Sweep(bool force=false)
    {
        m_bucketCache.Sweep(force);
    }
}

/// <summary>
/// A list of T whose storage is a pooled MemItem from a BufferCache. m_count is the element count,
/// and m_buffer.dirty is the highest count ever written into the current array; that mark travels
/// with the array into the pool. m_maxCapacityInHistroy remembers the largest array held, so growth
/// can jump back to it.
/// </summary>
public class CacheBuffer<T> where T : struct
{
    private MemItem<T> m_buffer;
    private int m_count;
    private int m_maxCapacityInHistroy;
    private int m_reachMaxCapacityTime;
    private BufferCache<T> m_cacheRef;
    /// <summary>
    /// The size fixer and bucket hasher passed on every _Alloc and _Free; they are protected so a
    /// subclass can replace them after construction.
    /// </summary>
    protected Utils.FixRequireSizeFunc _FixRequireSize;
    protected Utils.HashBucketIdFunc _HashBucketId;

    public CacheBuffer(BufferCache<T> cache, Utils.FixRequireSizeFunc sizeFixer, Utils.HashBucketIdFunc bucketHasher)
    {
        m_cacheRef = cache;
        // A null fixer requests arrays of exactly the needed size; a null hasher puts every array
        // of one length into a single group with key 0.
        _FixRequireSize = sizeFixer ?? __FixRequireSize;
        _HashBucketId = bucketHasher ?? __HashBucketId;
    }

    private static T[] _Empty = new T[0];
    
    private static int __FixRequireSize(int size) { return size; }
    private static int __HashBucketId(int dirty, int capacity) { return 0; }

    public T this[int i]
	{
		get { return m_buffer.data[i]; }
		set { m_buffer.data[i] = value; }
	}

	/// <summary>
	/// Grows first if the array is full, then writes at m_count and raises dirty when the new count
	/// passes the old high-water mark.
	/// </summary>
	public void Add(T item)
	{
		AllocateMore();
        m_buffer.data[m_count++] = item;

        if (m_count > m_buffer.dirty)
        {
            m_buffer.dirty = m_count;
        }
	}

    /// <summary>
    /// Same as Add(T), but takes the value by reference, which avoids copying a large struct into
    /// the argument.
    /// </summary>
    public void Add(ref T item)
	{
		AllocateMore();
        m_buffer.data[m_count++] = item;

        if (m_count > m_buffer.dirty)
        {
            m_buffer.dirty = m_count;
        }
	}

    /// <summary>
    /// Only resets the count; the array and its dirty mark stay, so the old elements remain in it
    /// until overwritten.
    /// </summary>
    public void Clear()
    {
        m_count = 0;
    }

    public void Sweep(bool force = false)
    {
        m_cacheRef.Sweep(force);
    }

    /// <summary>
    /// Requests a capacity of m_count through the setter, which the fixer may round up. When
    /// m_count is 0, this returns the array to the pool.
    /// </summary>
    public void Trim()
    {
        this.Capacity = m_count;
    }

    /// <summary>
    /// The whole backing array, which can be longer than size; only the first size elements are
    /// current.
    /// </summary>
    public T[] buffer
    {
        get { return m_buffer == null ? _Empty : m_buffer.data; }
    }

    public T[] ToArray()
    {
        if (m_buffer != null)
        {
            this.Trim();
            // Trim leaves m_buffer null when the list is empty, so it is checked again here.
            return m_buffer != null ? m_buffer.data : _Empty;
        }
        return _Empty;
    }

    public int size 
    {
        get { return m_count; }
    }

    public int Count
    {
        // Unlike size, this reports 0 once the buffer has been freed; setting Capacity to 0 does
        // not change m_count.
        get { return m_buffer == null ? 0 : m_count; }
    }

    public int Capacity
    {
		get { return m_buffer == null ? 0 : m_buffer.data.Length; }
		// A positive value swaps in a new pooled array: allocate, copy the first m_count elements,
		// return the old array with its own dirty mark, then adopt the new one. Zero or a negative
		// value only returns the array, leaving m_buffer null.
		set
		{
            if (value > 0)
            {
                var reset = m_buffer == null ? 0 : m_buffer.dirty;
                var newBuffer = m_cacheRef._Alloc(value, _HashBucketId, _FixRequireSize);
                if (m_count > 0)
                {
                    try
                    {
                        System.Array.Copy(m_buffer.data, newBuffer.data, m_count);
                    }
                    catch (Exception)
                    {
                        
                    }
                }

                // The copy must happen before this call, because _Free pools the old array and
                // nulls m_buffer through the ref.
                m_cacheRef._Free(ref m_buffer, _HashBucketId);
                
                // transfer
                m_buffer = newBuffer;
                // A reused array may carry a previous user's data beyond m_count, so dirty keeps
                // the larger of its own mark and m_count.
                m_buffer.dirty = Math.Max(newBuffer.dirty, m_count);

                _UpdateCapacityInHistroy();
            }
            else
            {
                m_cacheRef._Free(ref m_buffer, _HashBucketId);
            }
		}
    }

	void AllocateMore ()
	{
        if (m_buffer == null || m_count >= m_buffer.data.Length)
        {
            if (m_buffer != null)
            {
                var oldCap = m_count;
                var newCap = m_count;

                // Below the remembered peak, the growth multiplier shrinks as the count nears the
                // peak, and the result is capped at the peak. With peak 100, count 20 gives f 0.2
                // and factor (int)(5*0.96)+1 = 5, so 100; count 80 gives (int)(5*0.36)+1 = 2, so
                // 160, clamped to 100.
                if (oldCap < m_maxCapacityInHistroy)
                {
                    float f = (float)oldCap / m_maxCapacityInHistroy;
                    var RpBuffer = Mathf.Clamp01(1 - f * f);
                    newCap = m_count * ((int)(5 * RpBuffer) + 1);
                    newCap = Mathf.Clamp(newCap, m_count, m_maxCapacityInHistroy);
                }

                // When the peak rule gives no growth, or the count is at or above the peak, grow
                // by a quarter plus one. Count 95 with peak 100 gets factor 1 and becomes 95+23+1
                // = 119; count 100 becomes 126.
                if (newCap <= oldCap)
                {
                    newCap = m_count + (m_count >> 2) + 1;
                }
                
                this.Capacity = newCap;
		    }
		    else
		    {
                // The first allocation asks for one element and lets the size fixer decide the
                // real length; Reset is called on the item before it is used.
                m_buffer = m_cacheRef._Alloc(1, _HashBucketId, _FixRequireSize);
                m_buffer.Reset();
                _UpdateCapacityInHistroy();
            }
        }
	}

    public void ForEach(Action<T> func)
    {
        if (m_buffer != null && func != null)
        {
            for (int i = 0; i < m_count; ++i)
            {
                func(m_buffer.data[i]);
            }
        }
    }

    /// <summary>
    /// Records the largest array length seen and when it was reached, in Environment.TickCount
    /// milliseconds.
    /// </summary>
    private void _UpdateCapacityInHistroy()
    {
        if (m_buffer.data.Length > m_maxCapacityInHistroy)
        {
            m_maxCapacityInHistroy = m_buffer.data.Length;
            m_reachMaxCapacityTime = Environment.TickCount;
        }
    }

    public int GetMaxCapacityInHistroy()
    {
        return m_maxCapacityInHistroy;
    }

    /// <summary>
    /// Lets the peak decay. After more than 5000 ms without a new peak, and only while the current
    /// array is shorter than the peak, the peak drops to 90% but not below the current length, and
    /// the timer restarts. Peak 1000 with a 400 array becomes 900; with a 950 array it becomes 950.
    /// </summary>
    public void ReflushMaxCapacityInHistroy()
    {
        // reflush max cap in 5 secs
        if (Environment.TickCount - m_reachMaxCapacityTime > 5000)
        {
            if (m_buffer != null && m_buffer.data.Length < m_maxCapacityInHistroy)
            {
                // compress 0.9
                int mch = m_maxCapacityInHistroy * 900 / 1000;
                if (mch < m_buffer.data.Length)
                {
                    mch = m_buffer.data.Length;
                }
                m_maxCapacityInHistroy = mch;
                m_reachMaxCapacityTime = Environment.TickCount;
            }
        }
    }
}

}
