/*
 * Keeps every SpawnPool it creates under one scene object parented to Common.Root.root. Initialize
 * must run before GetPool creates a pool, because new pools are parented to that object.
 */
using UnityEngine;

public class GameObjectPool : Singleton<GameObjectPool>
{
	private const string Name = "[GameObjectPool]";

	private GameObject m_node;

	public SpawnPool GetPool(string name)
	{
		SpawnPool pool;
		// A pool already registered with PoolManager under this name is reused, wherever it sits
		// in the hierarchy.
		if (!PoolManager.Pools.TryGetValue(name.ToString(), out pool))
		{
			pool = PoolManager.Pools.Create(name.ToString());
			pool.transform.parent = m_node.transform;
		}

		return pool;
	}

	public SpawnPool GetPool(PoolName name)
	{
		return GetPool(name.ToString());
	}

	bool TryGetPool(PoolName name, out SpawnPool value)
	{
		return PoolManager.Pools.TryGetValue(name.ToString(), out value);
	}

	bool TryGetPool(string name, out SpawnPool value)
	{
		return PoolManager.Pools.TryGetValue(name.ToString(), out value);
	}

	public override void Initialize()
	{
		if (m_node == null)
		{
			Transform node = Common.Root.root.FindChild(Name);
			if (node == null)
			{
				GameObject obj = new GameObject(Name);
				node = obj.transform;
			}

			m_node = node.gameObject;
			m_node.transform.parent = Common.Root.root;
		}
	}

	public override void Uninitialize()
	{
		if (m_node != null)
		{
			// Destroying the node also destroys the pools parented under it.
			Object.Destroy(m_node);
			m_node = null;
		}
	}
}
