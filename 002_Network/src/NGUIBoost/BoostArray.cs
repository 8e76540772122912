/*
 * Array memory helpers and pooling bookkeeping: a fill routine for arrays, a size rounding rule,
 * fixed-capacity blocks of structs that track how many leading slots are in use, groups of blocks
 * that LowerBound searches by key, and a generation policy deciding promotion and collection.
 * MemItem's allocating constructor adds each new block's byte size to the shared
 * Utils.TotalAllocated, and the collection policy refuses to collect until that total reaches
 * MemPreservedLimit.
 */
using System;
using System.Runtime.InteropServices;
using Common.Collections.Generic;
using System.Collections.Generic;

namespace NGUIBoost
{
    public static class Utils
    {
        public delegate int FixRequireSizeFunc(int size);

        public delegate int HashBucketIdFunc(int dirty, int capacity);

        internal const int GCInterval = 10000;
        internal const int GCNextGen = 20000;
        /// <summary>
        /// This is 1 MiB, in the same byte units as TotalAllocated; below it Collectable always
        /// returns false.
        /// </summary>
        internal const int MemPreservedLimit = 1 << 20;
        /// <summary>
        /// A running byte count that MemItem's allocating constructor adds to and the collection
        /// policy reads.
        /// </summary>
        public static long TotalAllocated;

        /// Memory Setter
        public static void MemSet<T>(T[] array, T value, int offset = 0, int count = int.MaxValue)
        {
            // Buffer.BlockCopy only accepts arrays of primitive types, so all other element types
            // take the plain loop below.
            if (typeof(T).IsPrimitive)
            {
                int buffer = offset; //buffer
                // The element size in bytes comes from the array itself, with 1 for an empty array
                // to avoid dividing by zero; bcnt is the number of elements that fill 32 bytes, at
                // least 1.
                int esize = array.Length > 0 ? Buffer.ByteLength(array) / array.Length : 1;
                int bcnt = Math.Max(1, 32 / esize); //buffer size
                // count is cut to what fits after offset, so the default int.MaxValue fills to the
                // end.
                count = Math.Min(count, array.Length - offset);
                if (count > 0)
                {
                    int end = Math.Min(bcnt, count);
                    for (int i = 0; i < end; i++)
                    {
                        array[buffer++] = value;
                    }
                    end = offset + count; //End
                    if (buffer < end)
                    {
                        int tsize = esize;
                        end *= tsize; //esize to byte
                        buffer *= tsize; //esize to byte
                        offset *= tsize; //esize to byte;
                        bcnt *= tsize;
                        // Each copy duplicates the filled prefix starting at offset, whose length
                        // equals bcnt, into the space right after it, then doubles bcnt, so source
                        // and destination never overlap. For 100 ints from offset 0, the loop
                        // writes 8 and the copies move 32, 64, 128 and finally 144 bytes.
                        do
                        {
                            Buffer.BlockCopy(array, offset, array, buffer, Math.Min(bcnt, end - buffer));
                            buffer += bcnt;
                            bcnt <<= 1;
                        } while (buffer < end);
                    }
                }
            }
            else
            {
                int buffer = offset; //Fall Back
                count = Math.Min(count, array.Length - offset);
                for (; count > 0; count--)
                {
                    array[buffer++] = value;
                }
            }
        }

        public static int RoundTrangleCount(int count)
        {
            // Counts below 64 round up to a power of two, so 40 gives 64 and 0 stays 0; from 64 up
            // they round up to a multiple of 32, so 70 gives 96.
            if (count < 64)//One Bucket
            {
                if ( MathLib.IsPowerOfTwo(count) )
                {
                    return count;
                }
                return MathLib.CeilPowerOfTwo(count);
            }
            else //Round Up, count is TrangleCount
            {
                int mod = count % 32;
                if (mod != 0)
                {
                    count += 32 - mod;
                }
                return count;
            }
        }
    }
    
    /// <summary>
    /// Memory Block
    /// </summary>  
    internal class MemItem<T> where T : struct
    {
        /// <summary>
        /// Marshal.SizeOf gives the unmanaged size of T, which serves as bytes per element for the
        /// memory counters.
        /// </summary>
        public static readonly int DataSize = Marshal.SizeOf(typeof(T));
        internal T[] data;
        /// <summary>
        /// dirty counts the slots in use from index 0, and IsFull compares it with the capacity.
        /// </summary>
        internal int dirty;

        internal MemItem(int capacity)
        {
            data = new T[capacity];
            Utils.TotalAllocated += capacity * DataSize;
        }

        /// <summary>
        /// Wraps an existing array with _count slots already in use, without adding to
        /// TotalAllocated.
        /// </summary>
        internal MemItem(T[]_data,int _count)
        {
            data = _data;
            dirty = _count;
        }

        internal bool IsFull()
        {
            return dirty == data.Length;
        }

        internal void Reset()
        {
            // Only the first dirty slots are cleared, so slots past dirty are expected to hold
            // default values already.
            for (int i = 0; i < dirty; i++)
            { data[i] = default(T); }
            dirty = 0;
        }
    }

    internal class Bucket<T> where T : struct
    {
        public static readonly int DataSize = MemItem<T>.DataSize;
        /// <summary>
        /// LowerBound needs these groups ordered by ascending key.
        /// </summary>
        internal List<MemItemsGroup> m_groups = new List<MemItemsGroup>();

        /// <summary>
        /// Because this is a struct, a copied group shares the same items list but holds its own
        /// copy of key.
        /// </summary>
        internal struct MemItemsGroup
        {
            internal int key;
            internal List<MemItem<T>> items;

            internal MemItemsGroup(int k)
            {
                key = k;
                items = new List<MemItem<T>>();
            }
        }
        
        internal int GetMemoryUsed()
        {
            int size = 0;

            var groups = m_groups;
            for (int i = 0; i < groups.Count; i++)
            {
                var group = groups[i];
                var items = group.items;
                int j;
                for (j = 0; j < items.Count;j++)
                {
                    // Counts the full capacity of each block, not just its used slots.
                    size += items[j].data.Length * DataSize;
                }
            }
            return size;
        }


        /// <summary>
        /// Binary search for the first group whose key is not less than key, or Count if there is
        /// none: with keys 4, 8, 16, a key of 8 gives 1, 9 gives 2 and 20 gives 3.
        /// </summary>
        internal int LowerBound(int key)
        {
            int first = 0;
            int len = m_groups.Count;
            while (len > 0)
            {
                int half = len >> 1;
                int middle = first + half;

                MemItemsGroup group = m_groups[middle];
                if ( group.key.CompareTo(key) < 0 )
                {
                    first = middle + 1;
                    len = len - half - 1;
                }
                else
                {
                    len = half;
                }
            }
            return first;
        }
    }


    internal class _GcGenerationStrategy : Common.IGcGenerationStrategy
    {
        public static _GcGenerationStrategy sharedInstance = new _GcGenerationStrategy();

        const int MAX_GENERATION_INDEX = 10;
        public int GetMaxGenerationCount()
        {
            return MAX_GENERATION_INDEX;
        }

        public bool NextGeneration(int gen, int lived)
        {
            // The threshold grows with the generation: gen 2 needs more than 40000 lived, and at
            // gen 0 any positive count promotes.
            return lived > Utils.GCNextGen * gen;
        }

        public bool Collectable(int gen, int last)
        {
            // Nothing is collectable until the total allocation reaches MemPreservedLimit. After
            // that, the answer is yes once Now() minus last exceeds 20000 times gen, in whatever
            // units Common.GcGenerationStrategy.Now uses.
            if ( Utils.TotalAllocated < Utils.MemPreservedLimit )
            {
                return false;
            }
            return Common.GcGenerationStrategy.Now() - last > Utils.GCNextGen * gen;
        }
    }
}
