/*
 * Specialises the pool for mesh data. Vertex lists share one lazily created BufferCache per
 * element type, and index arrays use their own cache class. Both replace the defaults with size
 * fixers that pass a triangle count through Utils.RoundTrangleCount, and with hashers that split
 * each length into coarse dirty-count bands.
 */
using UnityEngine;
using Common;

namespace NGUIBoost {
public class VertexBufferCache<T> : CacheBuffer<T> where T : struct
{
    private static BufferCache<T> _sharedInstance = null;

    public VertexBufferCache() : base(sharedInstance, null, null)
    {
        // The base constructor already stored defaults for the null arguments; these instance
        // methods replace them.
        _FixRequireSize = __FixRequireSize;
        _HashBucketId = __HashBucketId;
    }

    public static BufferCache<T> sharedInstance
    {
        get {
            if (_sharedInstance == null)
            {
                _sharedInstance = new BufferCache<T>();
            }
            return _sharedInstance;
        }
    }

    private int __FixRequireSize(int size)
    {
        int triangleSize = Utils.RoundTrangleCount(size>>1);
        int outSize = (triangleSize + 1) << 1;
        return outSize;
    }

    /// <summary>
    /// Band id from the written prefix: capacity 128 gives (128/64)+1 = 3, so dirty 42 maps to 0,
    /// 64 maps to 1 and a full 128 maps to 3.
    /// </summary>
    private int __HashBucketId(int dirty, int capacity)
    {
        return (dirty * ((capacity/64)+1) / capacity);
    }
}

public class IndexBufferCache : BufferCache<int>
{
    private Utils.FixRequireSizeFunc _FixRequireSize;
    private Utils.HashBucketIdFunc _HashBucketId;

    public IndexBufferCache()
    {
        _FixRequireSize = __FixRequireSize;
        _HashBucketId = __HashBucketId;
    }

    private static int __FixRequireSize(int size)
    {
        int triangleSize = Utils.RoundTrangleCount(size/3);
        int outSize = (triangleSize + 1) * 3;
        return outSize;       
    }

    private static int __HashBucketId(int dirty, int capacity)
    {
        // Same banding for indices with a step of 96: capacity 96 gives a factor of 2, so dirty 48
        // maps to 1.
        return (dirty * ((capacity/96)+1) / capacity);
    }

    public int[] AllocEx(int size, bool reset, out int dirtyCount)
    {
        return AllocEx(size, _HashBucketId, _FixRequireSize, reset, out dirtyCount);
    }
    
    public void Free(ref int[] a, bool reset, int dirtyCount=int.MaxValue)
    {
        Free(ref a, _HashBucketId, reset, dirtyCount);
    }
}

}
