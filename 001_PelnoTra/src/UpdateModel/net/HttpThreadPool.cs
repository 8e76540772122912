/*
 * Queues download tasks and, when waitWhileWorking is called, starts background threads that share
 * that one queue under its lock, each taking tasks and passing them to the owner's ThreadCallBack
 * until the queue is empty; the caller blocks until every thread has ended. The thread count is
 * fixed from the queue length when the call starts.
 */
using System.Collections.Generic;
using System.Threading;
using UpdateModel.resourceManage;

namespace UpdateModel.net
{
    /// <summary>
    /// Runs the downloader's ThreadCallBack for every task added, on up to maxThreads threads.
    /// </summary>
    internal class HttpThreadPool
    {
        readonly int m_maxThreads;
        readonly HttpDownload m_owner;
        readonly Queue<MapFileData> m_tasks = new Queue<MapFileData>();

        public HttpThreadPool(int maxThreads, HttpDownload owner)
        {
            // A zero or negative limit becomes 1, so queued tasks always get a worker.
            m_maxThreads = maxThreads < 1 ? 1 : maxThreads;
            m_owner = owner;
        }

        public void addTask(MapFileData task)
        {
            lock (m_tasks)
            {
                m_tasks.Enqueue(task);
            }
        }

        /// <summary>
        /// Works off the tasks and returns when all are done.
        /// </summary>
        public void waitWhileWorking()
        {
            int count;
            lock (m_tasks)
            {
                // For example, 10 tasks with maxThreads 4 start 4 threads, 2 tasks start 2, and an
                // empty queue starts none and returns at once.
                count = m_tasks.Count < m_maxThreads ? m_tasks.Count : m_maxThreads;
            }
            Thread[] threads = new Thread[count];
            for (int i = 0; i < count; ++i)
            {
                threads[i] = new Thread(_Work);
                threads[i].IsBackground = true;
                threads[i].Start();
            }
            for (int i = 0; i < count; ++i)
            {
                threads[i].Join();
            }
        }

        void _Work()
        {
            while (true)
            {
                MapFileData task;
                lock (m_tasks)
                {
                    // Checking and dequeuing under one lock keeps two workers from taking the same
                    // task.
                    if (m_tasks.Count == 0)
                    {
                        return;
                    }
                    task = m_tasks.Dequeue();
                }
                // The callback runs outside the lock, so other workers keep dequeuing meanwhile.
                m_owner.ThreadCallBack(task);
            }
        }
    }
}
