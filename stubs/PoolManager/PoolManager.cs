// Stand-in for PoolManager (the prefab instance pooling library): pools of spawned copies of a
// prefab that are handed out again after despawn, with culling of surplus despawned copies.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A named pool holding one PrefabPool per prefab; its instances live under group.</summary>
public class SpawnPool : MonoBehaviour
{
    public string poolName = string.Empty;

    /// <summary>Prefabs by name (a prefab is known by its name, e.g. its asset path).</summary>
    public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

    private readonly List<PrefabPool> m_prefabPools = new List<PrefabPool>();
    private readonly Dictionary<Transform, PrefabPool> m_owners = new Dictionary<Transform, PrefabPool>();
    private readonly Queue<PrefabPool> m_trimQueue = new Queue<PrefabPool>();
    private Action m_onTrimmed;
    private int m_lockCount;

    public Transform group
    {
        get { return transform; }
    }

    public void CreatePrefabPool(PrefabPool prefabPool)
    {
        if (prefabPool.prefab == null || GetPrefabPool(prefabPool.prefab) != null)
        {
            return;
        }
        prefabPool.spawnPool = this;
        m_prefabPools.Add(prefabPool);
        prefabs[prefabPool.prefabName] = prefabPool.prefab;
    }

    /// <summary>A despawned copy of prefab made active again, or a new copy; prefabPool receives
    /// the prefab's pool (created on first use).</summary>
    public Transform Spawn(Transform prefab, ref PrefabPool prefabPool)
    {
        prefabPool = GetPrefabPool(prefab);
        if (prefabPool == null)
        {
            prefabPool = new PrefabPool(prefab);
            CreatePrefabPool(prefabPool);
        }
        Transform inst = prefabPool.SpawnInstance();
        m_owners[inst] = prefabPool;
        return inst;
    }

    /// <summary>Deactivates a spawned copy and keeps it for the next Spawn; a transform this pool
    /// did not spawn is destroyed.</summary>
    public void Despawn(Transform instance)
    {
        PrefabPool owner;
        if (instance == null)
        {
            return;
        }
        if (!m_owners.TryGetValue(instance, out owner))
        {
            Destroy(instance.gameObject);
            return;
        }
        owner.DespawnInstance(instance);
    }

    /// <summary>The prefab pools, unchanged by trimming until UnlockPrefabPoolsRef.</summary>
    public List<PrefabPool> LockPrefabPoolsRef()
    {
        m_lockCount++;
        return m_prefabPools;
    }

    public void UnlockPrefabPoolsRef()
    {
        if (m_lockCount > 0)
        {
            m_lockCount--;
        }
    }

    /// <summary>Starts removing, over the next frames, every prefab pool with no copy in use; the
    /// despawned copies are destroyed. Returns how many pools are queued.</summary>
    public int TrimUnusedPools(Action onTrimmed)
    {
        m_trimQueue.Clear();
        foreach (PrefabPool p in m_prefabPools)
        {
            if (p.spawnedCount == 0)
            {
                m_trimQueue.Enqueue(p);
            }
        }
        m_onTrimmed = onTrimmed;
        return m_trimQueue.Count;
    }

    public bool IsTrimingUnusedPools()
    {
        return m_trimQueue.Count > 0;
    }

    internal void Forget(Transform instance)
    {
        m_owners.Remove(instance);
    }

    private PrefabPool GetPrefabPool(Transform prefab)
    {
        for (int i = 0; i < m_prefabPools.Count; i++)
        {
            if (m_prefabPools[i].prefab == prefab)
            {
                return m_prefabPools[i];
            }
        }
        return null;
    }

    private void Update()
    {
        if (m_lockCount > 0)
        {
            return;
        }
        if (m_trimQueue.Count > 0)
        {
            PrefabPool p = m_trimQueue.Dequeue();
            if (p.spawnedCount == 0)
            {
                p.DestroyDespawned(0);
                m_prefabPools.Remove(p);
                Transform known;
                if (prefabs.TryGetValue(p.prefabName, out known) && known == p.prefab)
                {
                    prefabs.Remove(p.prefabName);
                }
            }
            if (m_trimQueue.Count == 0 && m_onTrimmed != null)
            {
                Action done = m_onTrimmed;
                m_onTrimmed = null;
                done();
            }
        }
        for (int i = 0; i < m_prefabPools.Count; i++)
        {
            m_prefabPools[i].CullIfDue();
        }
    }

    private void OnDestroy()
    {
        PoolManager.Pools.Remove(this);
    }
}

/// <summary>The copies of one prefab: spawned ones in use, despawned ones kept for reuse.</summary>
public class PrefabPool
{
    /// <summary>Cull values applied together by ApplySettings.</summary>
    public struct Settings
    {
        public bool cullDespawned;
        public int cullAbove;
        public int cullDelay;

        public Settings(PrefabPool pool)
        {
            cullDespawned = pool != null && pool.cullDespawned;
            cullAbove = pool != null ? pool.cullAbove : 0;
            cullDelay = pool != null ? pool.cullDelay : 0;
        }
    }

    public Transform prefab;
    public string _prefabName;
    /// <summary>When set, despawned copies beyond cullAbove are destroyed cullDelay seconds after
    /// a despawn.</summary>
    public bool cullDespawned;
    public int cullAbove = 50;
    public int cullDelay = 60;

    internal SpawnPool spawnPool;
    private readonly List<Transform> m_spawned = new List<Transform>();
    private readonly List<Transform> m_despawned = new List<Transform>();
    private float m_cullAt = -1f;

    public PrefabPool(Transform prefab)
    {
        this.prefab = prefab;
        _prefabName = prefab != null ? prefab.name : string.Empty;
    }

    public string prefabName
    {
        get { return _prefabName; }
    }

    internal int spawnedCount
    {
        get { return m_spawned.Count; }
    }

    public void ApplySettings(Settings settings)
    {
        cullDespawned = settings.cullDespawned;
        cullAbove = settings.cullAbove;
        cullDelay = settings.cullDelay;
    }

    /// <summary>Culls the surplus despawned copies now (when cullDespawned is set).</summary>
    public void Sweep()
    {
        if (cullDespawned)
        {
            DestroyDespawned(cullAbove);
        }
    }

    internal Transform SpawnInstance()
    {
        Transform inst = null;
        while (inst == null && m_despawned.Count > 0)
        {
            inst = m_despawned[m_despawned.Count - 1];
            m_despawned.RemoveAt(m_despawned.Count - 1);
        }
        if (inst == null)
        {
            inst = UnityEngine.Object.Instantiate(prefab);
            inst.name = prefab.name;
            inst.parent = spawnPool.group;
        }
        m_spawned.Add(inst);
        inst.gameObject.SetActive(true);
        return inst;
    }

    internal void DespawnInstance(Transform inst)
    {
        if (!m_spawned.Remove(inst))
        {
            return;
        }
        inst.gameObject.SetActive(false);
        m_despawned.Add(inst);
        if (cullDespawned && m_despawned.Count > cullAbove)
        {
            m_cullAt = Time.realtimeSinceStartup + cullDelay;
        }
    }

    internal void CullIfDue()
    {
        if (m_cullAt >= 0f && Time.realtimeSinceStartup >= m_cullAt)
        {
            m_cullAt = -1f;
            if (cullDespawned)
            {
                DestroyDespawned(cullAbove);
            }
        }
    }

    internal void DestroyDespawned(int keep)
    {
        while (m_despawned.Count > Math.Max(0, keep))
        {
            Transform inst = m_despawned[m_despawned.Count - 1];
            m_despawned.RemoveAt(m_despawned.Count - 1);
            if (spawnPool != null)
            {
                spawnPool.Forget(inst);
            }
            if (inst != null)
            {
                UnityEngine.Object.Destroy(inst.gameObject);
            }
        }
    }
}

/// <summary>The spawn pools by name.</summary>
public class SpawnPoolsDict
{
    private readonly Dictionary<string, SpawnPool> m_pools = new Dictionary<string, SpawnPool>();

    public bool TryGetValue(string poolName, out SpawnPool pool)
    {
        return m_pools.TryGetValue(poolName, out pool) && pool != null;
    }

    /// <summary>A new pool on a new game object named poolName + "Pool".</summary>
    public SpawnPool Create(string poolName)
    {
        var go = new GameObject(poolName + "Pool");
        SpawnPool pool = go.AddComponent<SpawnPool>();
        pool.poolName = poolName;
        m_pools[poolName] = pool;
        return pool;
    }

    internal void Remove(SpawnPool pool)
    {
        SpawnPool known;
        if (m_pools.TryGetValue(pool.poolName, out known) && ReferenceEquals(known, pool))
        {
            m_pools.Remove(pool.poolName);
        }
    }
}

public static class PoolManager
{
    public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
}
