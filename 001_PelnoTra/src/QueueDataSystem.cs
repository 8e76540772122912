/*
 * Keeps a dictionary of step queues keyed by TKey and tracks one of them as the current queue,
 * which is the only one that gets ticked. Callers register queues with PushQueue, select and
 * restart one with ChangeTickQueue or ChangeTickQueue_Safe, then call TickCurrentQueue repeatedly
 * to advance it. GetCurrentState recovers the key of the current queue by scanning the dictionary
 * for the entry whose value is the same object as curQueue. Stopping a queue resets its progress
 * but leaves the current selection unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class QueueDataSystem<TKey,TValue>
    where TValue : QueueDelegateSystem,new()
{


    #region 数据
    /// <summary>
    /// 所有的队列系统数据
    /// </summary>
    private Dictionary<TKey, TValue>	allQueue;

    /// <summary>
    /// 当前使用的队列系统
    /// </summary>
    private TValue						curQueue;


    #endregion

    /// <summary>
    /// 构造函数
    /// </summary>
    public QueueDataSystem()
    {
        allQueue = new Dictionary<TKey, TValue>();
    }

    /// <summary>
    /// 清理数据
    /// </summary>
    public void Clear()
    {
        if(allQueue != null)
        {
            allQueue.Clear();
        }
        curQueue = null;
    }

    #region 接口
    /// <summary>
    /// 压入自定义队列
    /// </summary>
    /// <param name="step">压入的队列的枚举</param>
    /// <param name="queueSystem"></param>
    public void PushQueue(TKey step, TValue queueSystem = null)
    {
        if (allQueue != null )
        {
			// Pushing an existing key replaces its queue, and a null queueSystem stores a new
			// empty TValue. If the replaced queue was current, curQueue keeps referring to the old
			// object until the next switch.
			allQueue[step] = queueSystem != null ? queueSystem : new TValue();
        }
    }


    /// <summary>
    /// 刷新运行当前队列
    /// </summary>
    public void TickCurrentQueue()
    {
        if(curQueue != null)
        {
            // Does nothing until a successful ChangeTickQueue or ChangeTickQueue_Safe has selected
            // a queue.
            curQueue.TickQueueDelegateSystem();
        }
    }

    /// <summary>
    /// 修改当前队列
    /// </summary>
    /// <param name="step">指定修改的队列枚举</param>
    /// <returns>修改是否成功</returns>
    public bool ChangeTickQueue(TKey step)
    {
        bool find = false;

        if (allQueue != null)
        {
            // TryGetValue writes straight into curQueue, so a missing key leaves no current queue.
            // The previously current queue is then no longer ticked, but its state is left as it
            // was.
            find = allQueue.TryGetValue(step, out curQueue);
            if(find)
            {
                // The unsafe start resets the queue and runs its first command within this call.
                curQueue.StartTickQueueDelegateSystem();
            }
            else
            {
                curQueue = null;
            }
        }

        return find;
    }
    /// <summary>
    /// 修改当前队列
    /// </summary>
    /// <param name="step">指定修改的队列枚举</param>
    /// <returns>修改是否成功</returns>
    public bool ChangeTickQueue_Safe(TKey step)
    {
        bool find = false;

        if (allQueue != null)
        {
            find = allQueue.TryGetValue(step, out curQueue);
            if(find)
            {
                // The safe start only resets and arms the queue under its lock. Its first command
                // runs on the next TickCurrentQueue.
                curQueue.StartTickQueueDelegateSystemSafe();
            }
            else
            {
                curQueue = null;
            }
        }

        return find;
    }

    /// <summary>
    /// 启动自定义队列系统滴答
    /// </summary>
    /// <param name="step">指定修改的队列枚举</param>
    public void StartTickQueueDelegateSystem(TKey step)
    {
        // The found or not-found result of the switch is discarded here.
        ChangeTickQueue(step);
    }
    /// <summary>
    /// 启动自定义队列系统滴答(线程安全)
    /// </summary>
    /// <param name="step">指定修改的队列枚举</param>
    public void StartTickQueueDelegateSystem_Safe(TKey step)
    {
        ChangeTickQueue_Safe( step);
    }

    /// <summary>
    /// 停止指定队列执行
    /// </summary>
    /// <param name="step">指定的队列</param>
    public void EndTickQueueDelegateSystem(TKey step)
    {
        // The current system stays current, whichever system is stopped.
        TValue queue = GetTargetQueue(step);
        if (queue != null)
		{
            queue.EndTickQueueDelegateSystem();
		}

    }
    /// <summary>
    /// 获取指定队列
    /// </summary>
    /// <param name="step"></param>
    /// <returns></returns>
    public TValue GetTargetQueue(TKey step)
    {
		TValue queue = null;
        if (allQueue != null && allQueue.TryGetValue(step, out queue))
        {
            return queue;
        }

        return null; 
    }

	/// <summary>
	/// 获取当前执行队列的索引枚举
	/// </summary>
	/// <returns></returns>
    public TKey GetCurrentState()
    {
        if(allQueue != null)
        {
            try
            {
                // ava matches the entry whose value is curQueue. With no match, or with no current
                // queue when the dictionary has no null values, FirstOrDefault yields a default
                // pair, so default(TKey) is returned. If one queue object is stored under two
                // keys, the first key in enumeration order wins.
                KeyValuePair<TKey, TValue> q = allQueue.FirstOrDefault(ava);
                return q.Key;
            }
            catch(Exception e)
            {
                Debug.LogWarning("GetCurrentState Exception : " + e.ToString());
            }
        }

        return default(TKey);
    }
    #endregion
	/// <summary>
	/// 停止当前队列系统执行
	/// </summary>
    public void EndTickQueueDelegateSystem()
    {
        // Resets the current queue but keeps it selected, so a later ChangeTickQueue is needed to
        // run it again.
        if(curQueue != null)
        {
            curQueue.EndTickQueueDelegateSystem();
        }
    }

    private bool ava(KeyValuePair<TKey, TValue> q)
    {
        // TValue is constrained to a class that shown code gives no == overload, so this is a
        // reference comparison.
        return q.Value == curQueue;
    }
}
