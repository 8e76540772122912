using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Byte blocks of one size, kept free for reuse. The owner sets sweeper to decide when the
    /// kept blocks are trimmed or cleared.
    /// </summary>
    public class BlockAllocator
    {
        public delegate void SweepAction();

        public SweepAction sweeper;

        readonly int m_elementSize;
        List<byte[]> m_free = new List<byte[]>();

        public BlockAllocator(int elementSize)
        {
            m_elementSize = elementSize;
        }

        public int elementSize
        {
            get { return m_elementSize; }
        }

        public void Sweep()
        {
            if (sweeper != null)
            {
                sweeper();
            }
        }

        /// <summary>
        /// Keeps half of the free blocks.
        /// </summary>
        public void TrimExcess()
        {
            int keep = m_free.Count / 2;
            m_free.RemoveRange(keep, m_free.Count - keep);
            m_free.TrimExcess();
        }

        public void Clear()
        {
            m_free.Clear();
        }
    }

    /// <summary>
    /// The block allocators, one per power-of-two size from 1 to 32768 bytes.
    /// </summary>
    public class BlockPool
    {
        public const int MaxElementSizeShift = 15;

        static BlockPool ms_sharedInstance;

        Dictionary<int, BlockAllocator> m_allocators = new Dictionary<int, BlockAllocator>();

        BlockPool()
        {
            for (int i = 0; i <= MaxElementSizeShift; ++i)
            {
                m_allocators.Add(1 << i, new BlockAllocator(1 << i));
            }
        }

        public static BlockPool sharedInstance
        {
            get
            {
                if (ms_sharedInstance == null)
                {
                    ms_sharedInstance = new BlockPool();
                }
                return ms_sharedInstance;
            }
        }

        /// <summary>
        /// The allocator of that block size, or null when there is none.
        /// </summary>
        public BlockAllocator TryGet(int elementSize)
        {
            BlockAllocator ba;
            m_allocators.TryGetValue(elementSize, out ba);
            return ba;
        }

        public static void MemSet(byte[] buffer, byte value)
        {
            if (buffer != null)
            {
                for (int i = 0; i < buffer.Length; ++i)
                {
                    buffer[i] = value;
                }
            }
        }
    }
}
