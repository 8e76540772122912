/*
 * Keeps the scene's entities, keyed by code, in both a dictionary for lookup and a list for
 * iteration; Add and Remove change both. The local player is held separately. Update runs it
 * first, and both Update and Uninitialize skip it in the list by comparing codes. Initialize must
 * run before Add for GameObjects to be grouped, because Add parents each one under a per-type node
 * created beneath the container root. Remove, RemoveAllRemoteObjects and Uninitialize call
 * Entity.Uninitialize on each entity they drop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace PelroTo
{
    public class EntityContainer
    {
        public const float LQSize = 16f;
        private BaseScene m_scene;
        private Entity m_localPlayer;
        private ulong m_localPlayerCode;
        private Dictionary<ulong, Entity> m_entityDict = new Dictionary<ulong, Entity>();
        private List<Entity> m_entityList = new List<Entity>();
        private Transform m_parent;
        private Transform m_root;
        /// <summary>
        /// One child node per entity type, created on demand by GetTypeRoot and keyed by the
        /// generic argument.
        /// </summary>
        private Dictionary<Type, Transform> m_typeRootDict = new Dictionary<Type, Transform>();

        public EntityContainer(BaseScene scene)
        {
            m_scene = scene;
        }

        public Transform GetTypeRoot<T>() where T : Entity
        {
            Transform root = null;
            // Before Initialize there is no root, so this returns null, and Add then parents the
            // GameObject to null, i.e. the scene's top level.
            if (m_root != null)
            {
                // Uses typeof(T), not the runtime type: an entity added as Add<Entity>(e) goes
                // under [Entity], whatever its class.
                var type = typeof(T);
                if (!m_typeRootDict.TryGetValue(type, out root))
                {
                    GameObject go = new GameObject(string.Format("[{0}]", type.Name));
                    root = go.transform;
                    root.parent = m_root;
                    m_typeRootDict.Add(type, root);
                }
            }
            return root;
        }

        public Transform root
        {
            get { return m_root; }
        }

        public Entity localPlayer
        {
            get { return m_localPlayer; }
        }

        public ulong playerCode
        {
            get { return m_localPlayerCode; }
        }

        public List<Entity> GetAll()
        {
            // Returns a copy, so callers can add or remove entities while iterating it without
            // disturbing the container's list.
            return new List<Entity>(m_entityList);
        }

        public bool Initialize(Transform parent, Vector2 worldSize)
        {
            // Setup root nodes.
            m_parent = parent;
            GameObject go = new GameObject("[EntityContainer]");
            m_root = go.transform;
            if (m_parent != null)
            {
                m_root.parent = m_parent;
            }
            return true;
        }

        public void SetLocalPlayer(Entity player)
        {
            m_localPlayer = player;
            // The code is 0 when player is null. It is captured now, so it must already be set on
            // the entity.
            m_localPlayerCode = 0;
            if (m_localPlayer != null)
            {
                m_localPlayerCode = m_localPlayer.code;
            }
        }

        public bool Add<T>(T entity, bool reparent = true) where T : Entity
        {
            // A duplicate code is rejected before any reparenting, leaving both the existing entry
            // and the new object's parent untouched.
            if (m_entityDict.ContainsKey(entity.code))
            {
                return false;
            }
            if (reparent)
            {
                entity.gameObject.transform.parent = this.GetTypeRoot<T>();
            }
            m_entityDict.Add(entity.code, entity);
            m_entityList.Add(entity);
            return true;
        }

        /// <summary>
        /// Every listed entity except the local player is uninitialized first. The local player is
        /// uninitialized last, even if it was never added.
        /// </summary>
        public void Uninitialize()
        {
            m_entityDict.Clear();
            List<Entity> list = m_entityList;
            if (list != null)
            {
                for (int i = 0; i < list.Count; ++i)
                {
                    var entity = list[i];
                    if (m_localPlayerCode == entity.code)
                    {
                        continue;
                    }
                    entity.Uninitialize();
                }
                list.Clear();
            }
            if (m_localPlayer != null)
            {
                m_localPlayer.Uninitialize();
                m_localPlayer = null;
            }
            if (m_root != null)
            {
                if (m_root.childCount > 0)
                {
                    // Grandchildren are unparented before the root is destroyed, so objects still
                    // held elsewhere are not destroyed with it. The inner loop runs from the last
                    // index down, so every grandchild is detached.
                    for (int i = 0; i < m_root.childCount; ++i)
                    {
                        Transform child = m_root.GetChild(i);
                        if (child != null && child.childCount > 0)
                        {
                            for (int j = child.childCount - 1; j >= 0; --j)
                            {
                                Transform grandChild = child.GetChild(j);
                                grandChild.parent = null;
                            }
                        }
                    }
                }
                GameObject.Destroy(m_root.gameObject);
                m_root = null;
            }
        }

        public void RemoveAllRemoteObjects()
        {
            List<Entity> remains = null;
            for (int i = 0; i < m_entityList.Count; ++i)
            {
                var entity = m_entityList[i];
                // Keeps entities whose IsLocal is true (not only the local player), in their
                // original order. The rest are uninitialized and unregistered; with the base
                // Entity.Uninitialize, their GameObjects are destroyed there.
                if (!entity.IsLocal())
                {
                    entity.Uninitialize();
                    m_entityDict.Remove(entity.code);
                }
                else
                {
                    if (remains == null)
                    {
                        remains = new List<Entity>();
                    }
                    remains.Add(entity);
                }
            }
            if (remains != null)
            {
                m_entityList = remains;
            }
            else
            {
                m_entityList.Clear();
            }
        }

        public void Update(float deltaTime)
        {
            if (m_localPlayer != null)
            {
                m_localPlayer.Update(deltaTime);
            }

            // The local player is skipped here because it was already updated above.
            for (int i = 0; i < m_entityList.Count; ++i)
            {
                var entity = m_entityList[i];
                if (m_localPlayerCode == entity.code)
                {
                    continue;
                }
                entity.Update(deltaTime);
            }
        }

        public bool Contains(ulong code)
        {
            return m_entityDict.ContainsKey(code);
        }

        public void ForEach(Action<ulong, Entity> action)
        {
            if (m_entityList != null)
            {
                // Walks the live list, including the local player if it was added.
                for (int i = 0; i < m_entityList.Count; ++i)
                {
                    var entity = m_entityList[i];
                    action(entity.code, entity);
                }
            }
        }

        public Entity Find(ulong code)
        {
            Entity entity = null;
            if (m_entityDict.TryGetValue(code, out entity))
            {
                return entity;
            }
            return null;
        }

        public List<Entity> FindAll(Func<Entity, bool> predicate)
        {
            List<Entity> entities = new List<Entity>();
            if (m_entityList != null)
            {
                for (int i = 0; i < m_entityList.Count; ++i)
                {
                    var entity = m_entityList[i];
                    if (predicate(entity))
                    {
                        entities.Add(entity);
                    }
                }
            }
            return entities;
        }

        public List<T> FindAll<T>() where T : Entity
        {
            List<T> entities = new List<T>();
            if (m_entityList != null)
            {
                for (int i = 0; i < m_entityList.Count; ++i)
                {
                    var entity = m_entityList[i];
                    T t = entity as T;
                    if (t != null)
                    {
                        entities.Add(t);
                    }
                }
            }
            return entities;
        }

        public bool Remove(ulong code)
        {
            Entity entity = null;
            if (m_entityDict.TryGetValue(code, out entity))
            {
                entity.Uninitialize();
                m_entityDict.Remove(code);
                // Swap-with-last removal: the last entity fills the gap, so list order changes.
                // For example, [A,B,C,D] minus B becomes [A,D,C].
                int index = m_entityList.IndexOf(entity);
                int last = m_entityList.Count - 1;
                if (index != -1)
                {
                    if (index < last)
                    {
                        m_entityList[index] = m_entityList[last];
                    }
                    m_entityList.RemoveAt(last);
                }
                if (entity != null)
                {
                    // With the base Entity.Uninitialize, a non-local entity's gameObject is
                    // already null here. So this Destroy acts only on entities whose IsLocal is
                    // true, other than the local player.
                    if (m_localPlayerCode != code && entity.gameObject != null)
                        GameObject.Destroy(entity.gameObject);
                }
                return true;
            }
            return false;
        }

        public static bool IsLocalCode(ulong code)
        {
            // Codes above uint.MaxValue (4294967295) count as local: for example, 4294967296 is
            // local and 4294967295 is not.
            return code > uint.MaxValue;
        }
    }
}
