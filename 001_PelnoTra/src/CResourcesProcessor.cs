/*
 * Holds runtime helpers for loaded resources. UObjectHandle moves a loaded object through LOADING,
 * NORMAL and DELETE states. It stores the object while loading, hands it to a callback on NORMAL,
 * and unloads anything that arrives after DELETE. ResourcesMemoryBlockManager hands out reusable
 * ResourcesMemoryBlock byte buffers and marks each one in use. Update discards only blocks whose
 * usable flag has been set back to true and that have sat idle past the interval.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AresResources;
using Object = UnityEngine.Object;

public class UObjectHandle
{
	private Object m_assetObject;										// 场景实体对象
	private Transform m_assetTrans;										// 场景实体组件
	private UObjectHandleState m_assetState;							// 实体状态

	public PelroTo.Entity m_entity;									// 实体对象
	public Action<Object> m_asyncCallback;								// 回调事件
	public LinkedList<Action> m_queueLoad = new LinkedList<Action>();	// 缓冲事件

	public Object assetObject
	{
		get { return this.m_assetObject; }
	}

	public Transform assetTrans 
	{
		get { return this.m_assetTrans; }
	}

	/// <summary>
	/// Ignores a repeat of the current state and logs and drops any change once NORMAL is reached.
	/// Entering LOADING keeps obj and its transform, while entering NORMAL passes obj to
	/// m_asyncCallback without storing it.
	/// </summary>
	public void SetObject(Object obj, UObjectHandleState state)
	{
		if (state == this.m_assetState)
			return;

		//删除中的过程，如果有任何更新，直接返回，不处理
		//正常状态不会被更改状态
		if (this.m_assetState == UObjectHandleState.NORMAL)
		{
			Common.ULogFile.sharedInstance.LogError("UObjectHandle is normal!" + this.m_assetTrans);
			return;
		}
		else if (this.m_assetState == UObjectHandleState.LOADING)
		{
		}
		else if (this.m_assetState == UObjectHandleState.DELETE)
		{
			// A GameObject gives its transform and a Transform is used as is. Any other type
			// becomes null and is not unloaded. The state stays DELETE.
			var trans = (obj is GameObject) ? (obj as GameObject).transform : (obj as Transform);
			if(trans != null) PelroTo.GameAssetsLoader.Unload(ref trans);
			return;
		}

		//更新不同的状态
		if (state == UObjectHandleState.NORMAL)
		{
			if (this.m_asyncCallback != null)
            {
                this.m_asyncCallback(obj);
            }
            else
            {
                Common.ULogFile.sharedInstance.LogError("invalid entity object" + obj);
            }
		}
		else if (state == UObjectHandleState.LOADING)
		{
			//更新资源
			if (obj != null)
			{
				this.m_assetObject = obj;

				//更新节点
				GameObject asset = obj as GameObject;
				if (asset != null)
				{
					this.m_assetTrans = asset.transform;
				}
			}
		}
		else if (state == UObjectHandleState.DELETE)
		{
		}

		//更新状态
		this.m_assetState = state;
	}
}

public class	UBObject
{
	public UnityEngine.Object		m_object;
	public string					m_path;
	public AresResources.ClassesType				m_type;
}

public class ResourcesMemoryBlock
{
	private uint m_size;
	private byte[] m_block;
	private bool m_usable;
	private bool m_filled;
	/// <summary>
	/// Time.time of the last hand-out; Update compares it against the refresh interval.
	/// </summary>
	public float m_lastUseOfTime;

	/// <summary>
	/// 内存快区分析
	/// </summary>
	public bool Init(uint size)
	{
		m_usable = true;
		m_size = size;
		m_block = new byte[m_size];
		return m_block != null;
	}

	public bool usable
	{
		get { return m_usable; }
		set { m_usable = value; }
	}

	public bool filled
	{
		get { return m_filled; }
		set { m_filled = value; }
	}

	public byte[] block
	{
		get { return m_block; }
		set { m_block = value; }
	}

	public uint size
	{
		get { return m_size; }
		set { m_size = value; }
	}

	/// <summary>
	/// Returns the block to the free state but keeps its buffer at the same size.
	/// </summary>
	public void Reset() 
	{
		usable = true;
		filled = false;
		Common.BlockPool.MemSet(m_block,0);
	}

}

public class ResourcesMemoryBlockManager
{
    private float m_lastRefreshTime;
    private List<ResourcesMemoryBlock> setArray = new List<ResourcesMemoryBlock>();
    /// <summary>
    /// Seconds; used both as the sweep period and as the idle age a free block must reach before
    /// Update drops it.
    /// </summary>
    private float m_intervalRefresh = 30.0f;  //s

    #region memory

    public ResourcesMemoryBlock GetUsableMemoryBlock(uint size)
    {
        ResourcesMemoryBlock res = null;

        for (int i = 0; i < this.setArray.Count; i++)
        {
            ResourcesMemoryBlock mem = setArray[i];
            if (mem.usable != true)
                continue;

            //try to use memory block which size is equal or greater than it
            if (mem.size >= size)
            {
                // Both branches take mem, so the result is the last free block in list order that
                // is large enough. For example, free blocks of 4096 and then 1024 bytes with a
                // request of 1000 give the 1024 block.
                if (res != null)
                {
                    if (mem.size <= res.size)
                    {
                        res = mem;
                    }
                    else
                    {
                        res = mem;
                    }
                }
                else
                {
                    res = mem;
                }
            }
        }

        // When no free block fits, a block of exactly the requested size is made and kept in the
        // pool for reuse.
        if (res == null)
        {
            res = new ResourcesMemoryBlock();;

            if (res.Init(size) == true)
            {
                setArray.Add(res);
            }
            else
            {
                res = null;
            }
        }

        // The block returned may be larger than requested, since size keeps the original
        // allocation.
        if (res != null)
        {
            res.m_lastUseOfTime = Time.time;
            res.usable = false;
        }
        return res;
    }

    #endregion memory

    public void Update()
    {
        if (setArray.Count == 0)
        {
            return;
        }

		float currTime = Time.time;
        // m_lastRefreshTime starts at 0, so the first sweep runs once Time.time passes 30 seconds.
        if (currTime > m_lastRefreshTime + m_intervalRefresh)
        {
			m_lastRefreshTime = currTime;

            // Walking backwards keeps RemoveAt from shifting entries not yet visited. A free block
            // last used at 10 s and checked at 45 s is dropped, because 10 is at most 45 minus 30.
            for (int i = setArray.Count - 1; i >= 0 ; i--)
            {
                ResourcesMemoryBlock memeoryBlock = setArray[i];
                if (memeoryBlock.usable == true && memeoryBlock.m_lastUseOfTime <= (currTime - m_intervalRefresh))
                {
					memeoryBlock.Reset();
					memeoryBlock = null;
					setArray.RemoveAt(i);
				} 
			}
		}
	}

	/// <summary>
	/// Counts free and in-use blocks alike; the uint sum wraps if the total passes its range.
	/// </summary>
	public uint GetAllMemorySize()
	{
		uint allSize = 0;
		for (int i = 0; i < setArray.Count; i++)
		{
			ResourcesMemoryBlock memeoryBlock = setArray[i];
			
			allSize += memeoryBlock.size;
		}
		return allSize;
	}

	public string GetAllMemorySizeStr()
	{
		float allSize = 0;
		for (int i = 0; i < setArray.Count; i++)
		{
			ResourcesMemoryBlock memeoryBlock = setArray[i];

			allSize += memeoryBlock.size;
		}
		// Dividing by 1024 twice turns bytes into megabytes, so 3145728 bytes gives "3.000MB".
		allSize = allSize / 1024;
		allSize = allSize / 1024;

		return allSize.ToString("0.000") + "MB";
	}
}
