/*
 * Installs size-dependent cleanup policies on the shared block allocators and limits how often
 * they are swept. The static constructor runs before the first call to Sweep. It looks up the
 * allocator for each power-of-two element size from 1 to 32768 and gives every one it finds its
 * own sweeper closure, each with a private last-run frame. Sweep then calls Sweep on each found
 * allocator and on the shared path pool, with at least 601 frames between passes.
 */
using System;
using UnityEngine;

namespace Game
{
    public static class MemoryPoolSettings
    {
        private const int SweepIntervalFrame = 600;

        private static int m_lastSweepFrame;

        static MemoryPoolSettings()
        {
            var pool = Common.BlockPool.sharedInstance;
            for (int i = 0; i < 16; ++i)
            {
                int elementSize = 1 << i;
                var ba = pool.TryGet(elementSize);
                if (null == ba) continue;
                // Allocators for 256-byte or smaller elements only trim excess, after more than
                // 7200 frames since their last run; larger ones are cleared outright after more
                // than 3600 frames.
                if (elementSize <= 256)
                {
                    ba.sweeper = new Func<Common.BlockAllocator.SweepAction>(() =>
                            {
                                // Each closure captures its own counter, so allocators are timed
                                // independently; starting from 0, a closure cannot act until
                                // frameCount exceeds its threshold.
                                int lastSweepFrame = 0;
                                return () =>
                                {
                                    if (Time.frameCount - lastSweepFrame > 60 * 60 * 2)
                                    {
                                        lastSweepFrame = Time.frameCount;
                                        ba.TrimExcess();
                                    }
                                };
                            })();
                }
                else
                {
                    ba.sweeper = new Func<Common.BlockAllocator.SweepAction>(() =>
                            {
                                int lastSweepFrame = 0;
                                return () =>
                                {
                                    if (Time.frameCount - lastSweepFrame > 60 * 60)
                                    {
                                        lastSweepFrame = Time.frameCount;
                                        ba.Clear();
                                    }
                                };
                            })();
                }
            }
        }

        public static void Sweep()
        {
            int currFrame = Time.frameCount;
            // m_lastSweepFrame starts at 0, so the first pass happens only after frame 600.
            if (currFrame - m_lastSweepFrame > SweepIntervalFrame)
            {
                m_lastSweepFrame = currFrame;
                var pool = Common.BlockPool.sharedInstance;
                for (int i = 0; i < 16; i++)
                {
                    int elementSize = 1 << i;
                    var ba = pool.TryGet(elementSize);
                    if (null != ba)
                    {
                        ba.Sweep();
                    }
                }

                PelroTo.Path2dPool.sharedInstance.Sweep();
            }
        }
    }
}
