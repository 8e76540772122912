using System;
using System.Diagnostics;
using System.Threading;

namespace Common
{
    /// <summary>
    /// Clock and threading helpers shared by the client.
    /// </summary>
    public static class Utils
    {
        static readonly Stopwatch ms_clock = Stopwatch.StartNew();

        /// <summary>
        /// Milliseconds since the client started; differences of two readings are intervals.
        /// </summary>
        public static int GetSystemTicksMS()
        {
            return (int)ms_clock.ElapsedMilliseconds;
        }

        /// <summary>
        /// Whole seconds since the client started.
        /// </summary>
        public static long GetSystemTicksSec()
        {
            return ms_clock.ElapsedMilliseconds / 1000;
        }

        /// <summary>
        /// Local wall-clock time for log lines, to the millisecond.
        /// </summary>
        public static string GetFormatedLocalTime()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }

        /// <summary>
        /// Runs the actions at the same time, each on its own thread, and returns when all are
        /// done. The first exception thrown by one of them is thrown again here.
        /// </summary>
        public static void ThreadParallelRun(params Action[] actions)
        {
            if (actions == null || actions.Length == 0)
            {
                return;
            }
            Exception failure = null;
            Thread[] threads = new Thread[actions.Length];
            for (int i = 0; i < actions.Length; ++i)
            {
                Action action = actions[i];
                threads[i] = new Thread(() =>
                {
                    try
                    {
                        if (action != null)
                        {
                            action();
                        }
                    }
                    catch (Exception ex)
                    {
                        Interlocked.CompareExchange(ref failure, ex, null);
                    }
                });
                threads[i].Start();
            }
            for (int i = 0; i < threads.Length; ++i)
            {
                threads[i].Join();
            }
            if (failure != null)
            {
                throw new AggregateException(failure);
            }
        }
    }
}
