/*
 * Keeps the scene's per-actor message caches, gathers model resource paths for a map, applies
 * lightmaps, sends map-travel requests, and creates or refreshes scene entities from server
 * messages. The pet-check pass must be driven every frame with the frame delta, and it acts only
 * about once a minute. Dead and deadly message caches are linked lists whose entries are either
 * marked deleted and kept, or unlinked. Each net-message handler takes a code out of
 * m_defferRemoveCache, looks the entity up, and either builds it through LoadEntity or calls
 * SyncInfo on it. The map path collectors all append to one shared list, which they keep free of
 * duplicates.
 */
using System.Collections.Generic;
using Network.Messages;
using Config = Network.Messages;
using UnityEngine;

namespace PelnoTra
{
    public partial class Scene
    {
        #region cache messages
        /// <summary>
        /// Adds dt to a running total and does a full pass only once that total reaches 60. A pet
        /// found with no host is reported to the server as gone on a later pass. That happens if it
        /// has not moved since the pass that first saw it hostless, or if a previous hostless pass
        /// already set m_cacheMsgOnce. For example: pass 1 finds no host and records the position,
        /// pass 2 sees it moved and sets m_cacheMsgOnce, and pass 3 sends U2GS_PetDisapear.
        /// </summary>
        public void OnHandlePetCheckCache(float dt)
        {
            m_petCheckCurrentTime += dt;
            if (m_petCheckCurrentTime < 60)
            {
                return;
            }
            LinkedList<CachePetCheck> cacheMsgs = m_petCheckCaches;
            try
            {
                for (LinkedListNode<CachePetCheck> it = cacheMsgs.First; it != null; )
                {
                    // The next node is read before any Remove, because removing a node from a
                    // LinkedList clears its Next link.
                    LinkedListNode<CachePetCheck> next = it.Next;
                    // Skips entries inspected within the last 60 seconds of Time.time, so each
                    // entry is looked at no more than once per minute.
                    if (it.Value.m_timestamp + 60 < Time.time)
                    {
                        Pet pet = Find<Pet>(it.Value.m_petCode);
                        if (pet != null)
                        {
                            // Having a host again clears both marks, so the no-host sequence
                            // starts over the next time the pet loses its host.
                            if (pet.hostEntity != null)
                            {
                                it.Value.m_lastNoHostMark = false;
                                it.Value.m_cacheMsgOnce = false;
                            }
                            else if (it.Value.m_lastNoHostMark)
                            {
                                // The position test only runs when the pet has a skin root.
                                // Without one, only m_cacheMsgOnce can trigger the send, which
                                // takes one extra pass.
                                if ((pet.skin != null && pet.skin.root != null && pet.position == it.Value.m_lasetPostion) || it.Value.m_cacheMsgOnce)
                                {
                                    U2GS_PetDisapear petDisapear = new U2GS_PetDisapear();
                                    petDisapear.m_code = pet.code;
                                    Network.Networker.Instance.SendMessage(petDisapear);
                                    it.Value.m_lastNoHostMark = false;
                                    it.Value.m_cacheMsgOnce = false;
                                }
                                else
                                {
                                    it.Value.m_cacheMsgOnce = true;
                                }

                            }
                            else
                            {
                                // First pass that sees no host. It records the position only when
                                // the skin root exists, because that recorded position is what the
                                // next pass compares against.
                                it.Value.m_lastNoHostMark = true;
                                if (pet.skin != null && pet.skin.root != null)
                                {
                                    it.Value.m_lasetPostion = pet.position;
                                }
                                it.Value.m_cacheMsgOnce = false;
                            }
                        }
                        else
                        {
                            // A code that no longer resolves to a Pet is dropped from the cache
                            // for good.
                            cacheMsgs.Remove(it);
                        }
                        // Resets this entry's timer after every inspection, whatever branch ran,
                        // so the 60-second gap restarts.
                        it.Value.m_timestamp = Time.time;
                    }
                    it = next;
                }

            }
            finally
            {
            }
            // Any time above 60 is thrown away rather than carried into the next interval.
            m_petCheckCurrentTime = 0;
        }

        /// <summary>
        /// A code of 0 returns null without searching. Otherwise it returns the first dead message
        /// for that actor code that is not yet marked deleted. That entry and the first matching
        /// deadly entry are marked deleted, but both stay in their lists. lifeIndex is not checked
        /// here, so the earliest unconsumed entry wins.
        /// </summary>
        public GS2U_Dead GetKillerAndMarkDeadCacheInvalid(ulong code)
        {
            GS2U_Dead retMsg = null;
            if (code != 0)
            {
                try
                {
                    LinkedList<CacheDeadMsg> deadMsgs = deadCaches;
                    if (deadMsgs != null)
                    {
                        // Only the first match is consumed. A second cached death for the same
                        // code remains for a later call.
                        for (LinkedListNode<CacheDeadMsg> item = deadMsgs.First; item != null; item = item.Next)
                        {
                            if (!item.Value.deleted && item.Value != null && item.Value.m_msg.m_deadActorCode == code)
                            {
                                retMsg = item.Value.m_msg;
                                item.Value.MakeDelete();
                                break;
                            }
                        }
                    }

                    if (deadlyMsgCaches != null)
                    {
                        for (LinkedListNode<CacheDeadlyMsg> item = deadlyMsgCaches.First; item != null; item = item.Next)
                        {
                            if (!item.Value.deleted && item.Value != null && item.Value.m_deadCode == code)
                            {
                                item.Value.MakeDelete();
                                break;
                            }
                        }
                    }
                }
                finally
                {
                }
            }
            return retMsg;
        }

        /// <summary>
        /// Needs a match on actor code, lifeIndex and not-deleted. The same code with a different
        /// lifeIndex, or an entry already consumed by GetKillerAndMarkDeadCacheInvalid, returns
        /// false.
        /// </summary>
        public bool IsCachedDeadMsg(ulong deadCode, int lifeIndex)
        {
            if (deadCaches.Count == 0)
            {
                return false;
            }

            LinkedListNode<CacheDeadMsg> cacheItem = deadCaches.First;
            LinkedListNode<CacheDeadMsg> temp = null;
            while (cacheItem != null)
            {
                // The entry's message is dereferenced before the deleted flag is checked, so each
                // cached entry needs a non-null m_msg.
                if (cacheItem.Value.m_msg.m_deadActorCode == deadCode && !cacheItem.Value.deleted && cacheItem.Value.m_lifeIndex == lifeIndex)
                {
                    return true;
                }
                temp = cacheItem.Next;
                cacheItem = temp;
                temp = null;
            }
            return false;
        }

        /// <summary>
        /// Matches on code and lifeIndex only. Unlike IsCachedDeadMsg, entries marked deleted
        /// through MakeDelete still count as cached here.
        /// </summary>
        public bool IsCachedDeadlyMsg(ulong deadActorCode, int lifeIndex)
        {
            if (m_deadlyMsgCaches.Count == 0)
            {
                return false;
            }

            LinkedListNode<CacheDeadlyMsg> cacheItem = m_deadlyMsgCaches.First;
            LinkedListNode<CacheDeadlyMsg> temp = null;
            while (cacheItem != null)
            {
                if (cacheItem.Value.m_deadCode == deadActorCode && cacheItem.Value.m_lifeIndex == lifeIndex)
                {
                    return true;
                }
                temp = cacheItem.Next;
                cacheItem = temp;
                temp = null;
            }
            return false;
        }

        /// <summary>
        /// Unlinks every entry that matches both code and lifeIndex, not just the first. The
        /// successor is captured before each Remove so the walk can go on after a node is unlinked.
        /// </summary>
        public void RemoveCachedDeadlyMsg(ulong code, int lifeIndex)
        {
            if (m_deadlyMsgCaches.Count == 0)
            {
                return;
            }

            LinkedListNode<CacheDeadlyMsg> cacheItem = m_deadlyMsgCaches.First;
            LinkedListNode<CacheDeadlyMsg> temp = null;
            while (cacheItem != null)
            {
                temp = cacheItem.Next;
                if (cacheItem.Value.m_deadCode == code && cacheItem.Value.m_lifeIndex == lifeIndex)
                {
                    m_deadlyMsgCaches.Remove(cacheItem);
                }
                cacheItem = temp;
            }
        }

        /// <summary>
        /// lifeIndex is written onto msg even when msg is then rejected. An entry counts as a
        /// duplicate when its m_deadCode equals msg's and its m_msg compares equal with ==;
        /// lifeIndex is not part of that test. A new entry is appended at the tail, so the list
        /// keeps insertion order.
        /// </summary>
        public void InsertCachedDeadlyMsg(CacheDeadlyMsg msg, int lifeIndex)
        {
            LinkedListNode<CacheDeadlyMsg> cacheItem = m_deadlyMsgCaches.First;
            bool bAvariable = true;
            msg.m_lifeIndex = lifeIndex;
            while (cacheItem != null)
            {
                if (cacheItem.Value.m_deadCode == msg.m_deadCode && cacheItem.Value.m_msg == msg.m_msg)
                {
                    bAvariable = false;
                    break;
                }
                cacheItem = cacheItem.Next;
            }
            if (bAvariable)
            {
                m_deadlyMsgCaches.AddLast(msg);
            }
        }

        /// <summary>
        /// Soft-deletes every entry that matches both code and lifeIndex, and keeps the nodes in
        /// the list. Use RemoveCachedDeadlyMsg to actually unlink them.
        /// </summary>
        public void MarkCachedDeadlyMsgInvalid(uint code, int lifeIndex)
        {
            if (m_deadlyMsgCaches.Count == 0)
            {
                return;
            }

            for (LinkedListNode<CacheDeadlyMsg> it = m_deadlyMsgCaches.First; it != null; it = it.Next)
            {
                if (it.Value.m_deadCode == code && it.Value.m_lifeIndex == lifeIndex)
                {
                    it.Value.MakeDelete();
                }
            }
        }
        #endregion

        #region temp placeholder
        public void ReplaceModelWithPlaceholder()
        {
        }

        /// <summary>
        /// Each line is read as "path,number". For example, "a/b,3" gives ("a/b", 3) and "a/b,x"
        /// gives ("a/b", 0), because TryParse leaves 0 when it fails. Fields after the second are
        /// ignored, and lines with no comma are skipped. A missing file gives an empty list, not
        /// null.
        /// </summary>
        public static List<ModelPathInfo> GetModelInfoFromFile(string fileName)
        {
            List<ModelPathInfo> modelInfo = new List<ModelPathInfo>();

            List<string> paths = GetEntitiesPathFromFile(fileName);
            if (paths != null)
            {
                for (int i = 0; i < paths.Count; i++)
                {
                    if (!string.IsNullOrEmpty(paths[i]))
                    {
                        string[] info = paths[i].Split(',');
                        if (info.Length >= 2)
                        {
                            int temp = 0;
                            int.TryParse(info[1], out temp);
                            modelInfo.Add(new ModelPathInfo(info[0], temp));
                        }
                    }
                }
            }
            return modelInfo;
        }

        /// <summary>
        /// Returns null when the file does not exist, has zero length, or contains only empty
        /// lines. Otherwise it returns the non-empty lines in file order, read as UTF-8. Lines made
        /// only of spaces are kept because they are not empty strings.
        /// </summary>
        public static List<string> GetEntitiesPathFromFile(string fileName)
        {
            List<string> paths = null;
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileName);
            if (!fileInfo.Exists)
                return null;
            using (System.IO.Stream fileStream = new System.IO.FileStream(fileInfo.FullName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                if (fileStream.Length > 0)
                {
                    using (System.IO.StreamReader reader = new System.IO.StreamReader(fileStream, System.Text.Encoding.UTF8))
                    {
                        if (reader != null)
                        {
                            string path = null;
                            while ((path = reader.ReadLine()) != null)
                            {
                                if (!string.IsNullOrEmpty(path))
                                {
                                    if (paths == null)
                                        paths = new List<string>();
                                    paths.Add(path);
                                }
                            }
                        }
                    }
                }
            }
            return paths;
        }

        /// <summary>
        /// Returns null when there is no active scene or the map has no body data. Categories are
        /// collected into one list in a fixed order: monsters, NPCs, collections, then usable
        /// objects. Because each collector skips paths already in the list, a path shared across
        /// categories appears once, at its first category's position.
        /// </summary>
        public static List<string> GetEntitiesPathOfMap(Database.Mapsetting mapSetting, Vector3? centerPos = null, float distance = float.MaxValue)
        {
            if (WorldState.activeScene == null)
                return null;
            MapElement.MapInfoData.MapBody mapInfo = WorldState.activeScene.GetMapBody(mapSetting.id);
            if (mapInfo != null)
            {
                List<string> paths = new List<string>();
                // monsters
                GetMonsterResoursePathOfMap(mapSetting, mapInfo, paths, centerPos, distance);
                // npcs
                GetNpcResoursePathOfMap(mapInfo, paths, centerPos, distance);
                // collections
                GetCollectionResoursePathOfMap(mapInfo, paths, centerPos, distance);
                // UseableObjs
                GetUseableObjResoursePathOfMap(mapSetting, mapInfo, paths, centerPos, distance);
                return paths;
            }
            return null;
        }

        /// <summary>
        /// With a centre point, a stub is kept only if its distance is strictly below distance. For
        /// example, a centre at the origin with distance 10 drops a stub at (6,0,8), which is
        /// exactly 10 away. With no centre, every stub is kept. The extra monster ids from the map
        /// setting are added whatever their distance.
        /// </summary>
        public static void GetMonsterResoursePathOfMap(Database.Mapsetting mapSetting, MapElement.MapInfoData.MapBody mapInfo, List<string> result, Vector3? centerPos, float distance = float.MaxValue)
        {
            if (mapInfo == null)
                return;
            List<int> ids = new List<int>();
            List<MapElement.MonsterStubData> monsterList = mapInfo.mapMonsterStubs;
            for (int i = 0; i < monsterList.Count; i++)
            {
                // Only ids already accepted are skipped. An id first seen out of range can still
                // be added by a later stub with the same id that is in range.
                if (!ids.Exists(t => t == monsterList[i].m_id))
                {
                    if (centerPos != null && Vector3.Distance(centerPos.Value, monsterList[i].m_pos) < distance)
                    {
                        ids.Add(monsterList[i].m_id);
                    }
                    else if (centerPos == null)
                    {
                        ids.Add(monsterList[i].m_id);
                    }
                }
            }

            var monsters = mapSetting.GetAdditionalMonsterIds();
            for (int i = 0; i < monsters.Count; ++i)
            {
                if (!ids.Contains(monsters[i]))
                {
                    ids.Add(monsters[i]);
                }
            }
            for (int i = 0; i < ids.Count; i++)
            {
                // Ids with no Database.Monster row are skipped, so they add no path.
                Database.Monster temp = Database.Monster.Get(ids[i]);
                if (temp != null)
                {
                    string path = RoleLoader.EntityInfo.GetResourcePath(temp);
                    // Paths, not ids, decide uniqueness in the result, so two monster ids that
                    // share a model add one path.
                    if (!result.Exists(t => t.Equals(path)))
                    {
                        result.Add(RoleLoader.EntityInfo.GetResourcePath(temp));
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same distance filter as the monster collector, but the map setting adds no
        /// extra NPC ids.
        /// </summary>
        public static void GetNpcResoursePathOfMap(MapElement.MapInfoData.MapBody mapInfo, List<string> result, Vector3? centerPos, float distance = float.MaxValue)
        {
            if (mapInfo == null)
                return;
            List<int> ids = new List<int>();
            List<MapElement.NpcStubData> npcList = mapInfo.mapNpcStubs;
            for (int i = 0; i < npcList.Count; i++)
            {
                if (!ids.Exists(t => t == npcList[i].m_id))
                {
                    if (centerPos != null && Vector3.Distance(centerPos.Value, npcList[i].m_pos) < distance)
                    {
                        ids.Add(npcList[i].m_id);
                    }
                    else if (centerPos == null)
                    {
                        ids.Add(npcList[i].m_id);
                    }
                }
            }

            for (int i = 0; i < ids.Count; i++)
            {
                Database.Npc temp = Database.Npc.Get(ids[i]);
                if (temp != null)
                {
                    string path = RoleLoader.EntityInfo.GetResourcePath(temp);
                    if (!result.Exists(t => t.Equals(path)))
                    {
                        result.Add(RoleLoader.EntityInfo.GetResourcePath(temp));
                    }
                }
            }
        }

        /// <summary>
        /// Collection ids are looked up in the Database.Object table, not a table of their own. Ids
        /// with no row are skipped.
        /// </summary>
        public static void GetCollectionResoursePathOfMap(MapElement.MapInfoData.MapBody mapInfo, List<string> result, Vector3? centerPos, float distance = float.MaxValue)
        {
            if (mapInfo == null)
                return;
            List<int> ids = new List<int>();
            List<MapElement.CollectionData> collectionList = mapInfo.mapCollections;
            for (int i = 0; i < collectionList.Count; i++)
            {
                if (!ids.Exists(t => t == collectionList[i].m_id))
                {
                    if (centerPos != null && Vector3.Distance(centerPos.Value, collectionList[i].m_pos) < distance)
                    {
                        ids.Add(collectionList[i].m_id);
                    }
                    else if (centerPos == null)
                    {
                        ids.Add(collectionList[i].m_id);
                    }
                }
            }

            for (int i = 0; i < ids.Count; i++)
            {
                Database.Object temp = Database.Object.Get(ids[i]);
                if (temp != null)
                {
                    string path = RoleLoader.EntityInfo.GetResourcePath(temp);
                    if (!result.Contains(path))
                    {
                        result.Add(path);
                    }
                }
            }
        }

        /// <summary>
        /// Follows the monster pattern: stubs are filtered by distance, then the map setting's
        /// extra object ids are added whatever their distance. Every id is resolved through
        /// Database.Object.
        /// </summary>
        public static void GetUseableObjResoursePathOfMap(Database.Mapsetting mapSetting, MapElement.MapInfoData.MapBody mapInfo, List<string> result, Vector3? centerPos, float distance = float.MaxValue)
        {
            if (mapInfo != null)
            {
                List<int> ids = new List<int>();
                List<MapElement.UseableObjData> useableObjList = mapInfo.mapUseableObjs;
                for (int i = 0; i < useableObjList.Count; i++)
                {
                    if (!ids.Exists(t => t == useableObjList[i].m_id))
                    {
                        if (centerPos != null && Vector3.Distance(centerPos.Value, useableObjList[i].m_pos) < distance)
                        {
                            ids.Add(useableObjList[i].m_id);
                        }
                        else if (centerPos == null)
                        {
                            ids.Add(useableObjList[i].m_id);
                        }
                    }
                }

                var objects = mapSetting.GetAdditionalObjIds();
                for (int i = 0; i < objects.Count; ++i)
                {
                    if (!ids.Contains(objects[i]))
                    {
                        ids.Add(objects[i]);
                    }
                }
                for (int i = 0; i < ids.Count; i++)
                {
                    Database.Object temp = Database.Object.Get(ids[i]);
                    if (temp != null)
                    {
                        string path = RoleLoader.EntityInfo.GetResourcePath(temp);
                        if (!result.Contains(path))
                        {
                            result.Add(path);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Null textures are dropped before the lightmap array is built, which moves later textures
        /// to lower indices. For example, [A, null, B] becomes two lightmaps, with B at index 1. If
        /// every texture is null, the current lightmaps are left as they are. Light probes are
        /// replaced only when c is non-null.
        /// </summary>
        public static void ApplyLightMap(List<Texture2D> tex, LightProbes c)
        {
            if (tex == null || tex.Count == 0)
            {
                return;
            }

            List<Texture2D> valid_tex = new List<Texture2D>(tex.Count);
            for (int i = 0; i < tex.Count; i++)
            {
                if (tex[i] != null)
                {
                    valid_tex.Add(tex[i]);
                }
            }

            if (valid_tex.Count > 0)
            {
                List<LightmapData> lightmaps = new List<LightmapData>(valid_tex.Count);
                for (int i = 0; i < valid_tex.Count; i++)
                {
                    // Each texture is assigned only as lightmapFar in its own LightmapData.
                    LightmapData light_map = new LightmapData();
                    light_map.lightmapFar = valid_tex[i];
                    lightmaps.Add(light_map);
                }
                LightmapSettings.lightmaps = lightmaps.ToArray();
            }

            if (c != null)
            {
                LightmapSettings.lightProbes = c;
            }
        }

        /// <summary>
        /// Sends no network request. It builds movement goals toward (x, 0, y), so the y argument
        /// becomes the world z, and writes them to the blackboard. An unknown map id passes an
        /// empty map name.
        /// </summary>
        public static void Transfer2Pos(uint mapid, float x, float y)
        {
            string szDestMapName = string.Empty;
            Database.Mapsetting mapsetting = Database.Mapsetting.Get((int)mapid);
            if (mapsetting != null)
            {
                szDestMapName = mapsetting.name;
            }
            var goles = NewMission.MissionUtils.MoveToPosition(new Vector3(x, 0, y), szDestMapName);
            NewMission.MissionUtils.WriteMoveGolesToBlackboard(goles);
        }

        /// <summary>
        /// True only when the map id exists and its type is the plain Map type. Any other type, or
        /// an unknown id, returns false.
        /// </summary>
        public static bool CheckMapCanTransfer(int mapid)
        {
            Database.Mapsetting mapsetting = Database.Mapsetting.Get(mapid);
            if (mapsetting != null && mapsetting.type == (int)Database.TMapType.Map)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The request goes out only when the map id exists and its scene asset passes the resource
        /// check. Otherwise nothing is sent and the caller gets no signal.
        /// </summary>
        public static void Transfer2PosByFly(uint mapid, float x, float y)
        {
            Database.Mapsetting mapsetting = Database.Mapsetting.Get((int)mapid);
            if (mapsetting != null && ResourcePatch.CheckSceneAssetFile(mapsetting.GetLevelName()))
            {
                U2GS_Transfer2NewPos msg = new U2GS_Transfer2NewPos();
                msg.m_mapID = mapid;
                msg.m_x = x;
                msg.m_y = y;
                Network.Networker.Instance.SendMessage(msg);
            }
        }

        public static void EnterCopyMap(int mapid)
        {
            Database.Mapsetting mapsetting = Database.Mapsetting.Get(mapid);
            if (mapsetting != null && ResourcePatch.CheckSceneAssetFile(mapsetting.GetLevelName()))
            {
                U2GS_EnterCopyMap temp = new U2GS_EnterCopyMap();
                // mapid is cast to ushort, so values above 65535 wrap around in the message.
                temp.m_copyMapID = (ushort)mapid;
                Network.Networker.Instance.SendMessage(temp);
            }
        }

        #region Game Event Handling ===================================================================
        /// <summary>
        /// Must pair with UnregisterGameEventHandler. Registering twice would run each handler
        /// twice for every signal.
        /// </summary>
        void RegisterGameEventHandler()
        {
            Game.Sig.goods.slot_GoodsUpdateOne += OnGoodsUpdateOne;
            Game.Sig.mission.slot_EnterPlanesInstance += OnEnterPlanesInstance;
        }

        void UnregisterGameEventHandler()
        {
            Game.Sig.goods.slot_GoodsUpdateOne -= OnGoodsUpdateOne;
            Game.Sig.mission.slot_EnterPlanesInstance -= OnEnterPlanesInstance;
        }


        void OnEnterPlanesInstance()
        {
            FreezeLocalPlayer(0.5f);
        }

        /// <summary>
        /// Reacts only to equipment-bag slots 0 to 2, since sortId is a byte and is at most 2. An
        /// emptied slot unequips the equipment type with the same number. A slot that holds an
        /// equip item equips it by id, and any other item type is ignored.
        /// </summary>
        void OnGoodsUpdateOne(byte bagType, byte sortId)
        {
            LocalPlayer local = GetLocalPlayer();
            if (local != null && null != local.props && (byte)Goods.ContainerType.BAG_EQUIPMENT == bagType && sortId <= 2 && local != null)
            {
                var item = Singleton<Goods.BackpackInfoManager>.Instance.GetGoodsByIndex((Goods.ContainerType)bagType, sortId);
                if (item == null)
                {
                    local.UnEquip((EquipmentDefine.EquipmentType)sortId);
                    return;
                }
                var equip = item as Goods.EquipInfo;
                if (equip != null)
                {
                    local.Equip((int)item.m_id);
                }
            }
        }
        #endregion
        #region Load and Reload ===========================
        /// <summary>
        /// Loads through the placeholder path for the chosen LOD, falling back to the real path if
        /// there is none. If the async load has no GameObject yet, it loads the Hide-LOD
        /// placeholder at once so the caller gets an object straight away. The result then reports
        /// lod as Hide. An empty resource path returns a blank ResHolder with no load.
        /// </summary>
        public static PelroTo.ResHolder LoadModelAsyncEx(PelroTo.EntityInitInfo info, System.Action<PelroTo.ResHolder> asyncCallback, PelroTo.GameAssetsLoader.PostLoadModelInit postLoad = null, PelroTo.ModelLODLevel userLod = PelroTo.ModelLODLevel.Default, PelroTo.AssetLoadOption option = PelroTo.AssetLoadOption.InstantiatePrefab)
        {
            string path = info.GetResourcePath();
            PelroTo.ResHolder res = new PelroTo.ResHolder();
            if (!string.IsNullOrEmpty(path))
            {
                PelroTo.ModelLODLevel lod;
                string placeholderPath = ModelPathMan.GetPlaceholderPath(path, out lod, userLod);
                if (string.IsNullOrEmpty(placeholderPath))
                {
                    placeholderPath = path;
                }

                PelroTo.ResHolder res1 = PelroTo.GameAssetsLoader.LoadModelFromFileAsync(placeholderPath, asyncCallback, option);
                if (res1.go == null && res1.async)
                {//go = null
                    PelroTo.ModelLODLevel new_lod = PelroTo.ModelLODLevel.Hide; //强制用hide的LOD
                    PelroTo.ModelLODLevel user_lod = PelroTo.ModelLODLevel.Hide;//强制用hide的LOD
                    string newplaceholderPath = ModelPathMan.GetPlaceholderPath(path, out new_lod, user_lod);
                    if (!string.IsNullOrEmpty(newplaceholderPath))
                    {
                        PelroTo.ResHolder tempRes = PelroTo.GameAssetsLoader.LoadModelFromFile(newplaceholderPath);
                        lod = new_lod;
                        res1.go = tempRes.go;
                        res1.lod = new_lod;
                        res1.prefabPath = tempRes.prefabPath;
                    }
                }


                // postLoad runs only when res1 converts to true. It runs before the fields are
                // copied into the returned holder, so any changes it makes to res1 carry over.
                if (res1 && postLoad != null)
                    postLoad(res1);

                res.lod = lod;
                res.userLod = userLod;
                res.prefabPath = res1.prefabPath;
                res.go = res1.go;
                res.async = res1.async;
                res.asyncGUID = res1.asyncGUID;
            }

            return res;
        }

        /// <summary>
        /// Synchronous version of LoadModelAsyncEx, with the same placeholder lookup and fallback
        /// but no Hide-LOD fallback.
        /// </summary>
        public static PelroTo.ResHolder LoadModelEx(PelroTo.EntityInitInfo info, PelroTo.GameAssetsLoader.PostLoadModelInit postLoad = null, PelroTo.ModelLODLevel userLod = PelroTo.ModelLODLevel.Default)
        {
            string path = info.GetResourcePath();
            PelroTo.ResHolder res = new PelroTo.ResHolder();
            if (!string.IsNullOrEmpty(path))
            {
                PelroTo.ModelLODLevel lod;
                string placeholderPath = ModelPathMan.GetPlaceholderPath(path, out lod, userLod);
                if (string.IsNullOrEmpty(placeholderPath))
                {
                    placeholderPath = path;
                }

                PelroTo.ResHolder res1 = PelroTo.GameAssetsLoader.LoadModelFromFile(placeholderPath);
                if (res1 && postLoad != null)
                    postLoad(res1);
                res.lod = lod;
                res.userLod = userLod;
                res.prefabPath = res1.prefabPath;
                res.go = res1.go;
            }
            return res;
        }

        /// <summary>
        /// Returns null when an entity with the same code is already registered. A LocalPlayer is
        /// added with false as the second Add argument, and every other type with true. If
        /// Initialize or Add fails, or throws, the finally block uninitializes the half-built
        /// entity; a thrown exception still reaches the caller.
        /// </summary>
        public T LoadEntity<T>(RoleLoader.EntityInfo baseInfo, PelroTo.ModelLODLevel userLod = PelroTo.ModelLODLevel.Default, System.Action<T> postLoadCallback = null)
            where T : PelroTo.Entity, new()
        {
            T newEntity = null, ret = null;
            if (entities.Contains(baseInfo.m_code))
            {
                return null;
            }
            bool bLoad = false;
            try
            {
                newEntity = new T();
                if (newEntity.Initialize(this, baseInfo) && entities.Add<T>(newEntity, !(newEntity is LocalPlayer)))
                {
                    SetEntityLODColddown(baseInfo.m_code);
                    if (postLoadCallback != null)
                    {
                        // Callback exceptions are swallowed, so a failing callback does not undo
                        // an entity that is already registered.
                        try
                        {
                            postLoadCallback(newEntity);
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                    bLoad = true;
                }
            }
            finally
            {
                if (!bLoad)
                {
                    if (newEntity != null)
                    {
                        newEntity.Uninitialize();
                        newEntity = null;
                    }
                }
            }
            ret = newEntity;
            return ret;
        }

        public bool LoadNpc(RoleLoader.NpcInitInfo baseInfo)
        {
            return null != LoadEntity<Npc>(baseInfo, PelroTo.ModelLODLevel.Default, e =>
            {                
                HUDManager.AddHUD(e, AddState.AddNpcName);
            });
        }

        public bool LoadMonster(RoleLoader.MonsterInitInfo baseInfo)
        {
            return null != LoadEntity<Monster>(baseInfo, PelroTo.ModelLODLevel.Default, e =>
            {
                Game.Sig.monster.emit_MonsterEntityInited(e);
            });
        }

        public bool LoadCarrier(RoleLoader.CarrierInitInfo baseInfo)
        {
            return null != LoadEntity<Carrier>(baseInfo);
        }

        public Pet LoadPet(RoleLoader.PetInitInfo baseInfo)
        {
            // A host code of 0 refuses the load and returns null.
            if (baseInfo.m_host == (ulong)0)
            {
                //返回null，表示错误
                return null;
            }

            // pet 加载完成后，需要能够立刻找到自己的主人，否则有可能会往错误的目的地走
            // 例如正在召回 pet ，同时主人已经离开场景
            var ret = LoadEntity<Pet>(baseInfo, PelroTo.ModelLODLevel.Default, e =>
            {
                // Only a system pet that is not asleep gets a name HUD.
                if (e.petType == Pet.PetType.SystemPet && !e.isSleep) HUDManager.AddHUD(e, AddState.AddNameBySystem);
            });

            return ret;
        }

        public bool LoadLocalPlayer(RoleLoader.LocalPlayerInitInfo baseInfo)
        {
            return null != LoadEntity<LocalPlayer>(baseInfo, PelroTo.ModelLODLevel.Default, e =>
            {
                // The root transform is bound and the entity is set as local player inside the
                // callback. That means both happen only after the entity has been successfully
                // added.
                LocalPlayerRoot.BindInstance(e.gameObject.transform);
                entities.SetLocalPlayer(e);
            });
        }

        public bool LoadRemotePlayer(RoleLoader.PlayerInitInfo baseInfo)
        {
            return null != LoadEntity<RemotePlayer>(baseInfo, PelroTo.ModelLODLevel.Default, e =>
            {
                // load player successfully
                HUDManager.AddHUD(e, AddState.AddRpName);
            });
        }

        public void ReLoadPets()
        {
            // Uses the local player's stored M_x and M_y properties as the x and z to respawn pets
            // around.
            LocalPlayer player = entities.localPlayer as LocalPlayer;
            if (player != null)
            {
                float x = player.props.GetBaseProp<float>(RolebaseAttribute.M_x);
                float z = player.props.GetBaseProp<float>(RolebaseAttribute.M_y);
                ReLoadPets(x, z);
            }
        }

        /// <summary>
        /// Rebuilds pets from persisted data at one shared position (x, z). Afterwards the
        /// persisted list is cleared, including entries that were skipped because their code was
        /// already in the scene. Always returns true.
        /// </summary>
        public bool ReLoadPets(float x, float z)
        {
            PetsData data = LPersistentData.petsData;
            if (null != data)
            {
                for (int i = 0; i < data.Count; ++i)
                {
                    PetData petData = data[i];
                    // juse destroy object if invalid data
                    if (
                        petData.code == 0 ||
                        null == petData.trans ||
                        null == petData.data ||
                        petData.data.Count != 3
                    )
                    {
                        if (null != petData.trans)
                            GameObject.DestroyImmediate(petData.trans.gameObject);

                        if (null != petData.data)
                        {
                            for (int j = 0; j < petData.data.Count; ++j)
                            {
                                petData.data[j] = null;
                            }
                            petData.data.Clear();
                            petData.data = null;
                        }
                        continue;
                    }

                    if (entities.Contains(petData.code))
                    {
                        continue;
                    }

                    RoleLoader.PetInitInfo petInitInfo = new RoleLoader.PetInitInfo();
                    petInitInfo.m_code = petData.code;
                    petInitInfo.m_x = x;
                    petInitInfo.m_z = z;

                    Pet pet = new Pet();
                    Vector2 pos = new Vector2(petInitInfo.m_x, petInitInfo.m_z);
                    // Reuses the saved GameObject and skin instead of loading a new model. On
                    // failure, Uninitialize is called, but the saved object is not destroyed here.
                    if (pet.ReInitialize(petData.trans.gameObject, petData.skin, this, pos, petData.code))
                    {
                        pet.ReLoadCachedObject(petData);
                        // load pet
                        entities.Add<Pet>(pet, true);
                    }
                    else
                    {
                        pet.Uninitialize();
                    }
                }
            }
            if (null != data)
                LPersistentData.petsData.Clear();

            return true;
        }

        /// <summary>
        /// Needs an existing LocalPlayerRoot player to reuse. Returns true once ReInitialize
        /// succeeds, even if registering with entities then fails. In that case no local player is
        /// set and the per-scene script does not run.
        /// </summary>
        public bool ReloadPlayer(float x, float z)
        {
            if (null != LocalPlayerRoot.player)
            {
                LocalPlayer localPlayer = new LocalPlayer();
                if (
                    localPlayer != null &&
                    localPlayer.ReInitialize(
                        LocalPlayerRoot.player.gameObject,
                        LPersistentData.playerModel,
                        this,
                        new Vector2(x, z),
                        LPersistentData.playerCode
                    )
                )
                {
                    if (entities.Add<LocalPlayer>(localPlayer, false))
                    {
                        // automatically find and execute final script on player successfuly reloaded
                        entities.SetLocalPlayer(localPlayer);
                        TryRunPerSceneScript();
                    }
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region Deal Net Msg ====================================
        void OnNetMessage(GS2U_PlayerBaseInfo msg)
        {
            // The loop always runs exactly once. The break sits outside the if.
            for (; ; )
            {
                // The camera target, the order-list request and the pay-callback flag happen only
                // when the local player loads. The steps after the loop run either way.
                if ((LoadLocalPlayer(new RoleLoader.LocalPlayerInitInfo(msg.m_baseInfo))))
                {
                    //创建成功
                    SetCameraTarget(entities.localPlayer);
                    LocalPlayer localPlayer = GetLocalPlayer();
                    //获取支付订单
                    PlatformInterface.getOrderList(Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.serverid, localPlayer.GetProp_RoleID());
                    RechargeData.dealPayCallback = true;
                }
                break;
            }

            //resources, complete            
            SceneLoadingState.ChangeStateFromLoadingToWorld();
            HUDManager.AddLPHUD(this);
            TryRunPerSceneScript();

            ItemCheck.UnInitialize();
            Singleton<LoginLogic>.Instance.ClearSpecialLoginMark();
        }

        /// <summary>
        /// Does nothing when the entity registry is null. The code is taken out of the
        /// deferred-removal cache before the lookup, so the player it is about to create or refresh
        /// is not removed afterwards.
        /// </summary>
        void OnNetMessage(GS2U_LookInfoPlayer msg)
        {
            if (entities != null)
            {
                msg.m_servername = Database.ServerStrings.ParseNotice(msg.m_servername);
                m_defferRemoveCache.Remove(msg.m_code);
                RemotePlayer ret = Find<RemotePlayer>(msg.m_code);
                RoleLoader.PlayerInitInfo info = new RoleLoader.PlayerInitInfo(msg);
                if (ret == null)
                {
                    LoadRemotePlayer(info);
                }
                else
                {
                    //改变显示----
                    ret.SyncInfo(info);
                }
            }

        }

        /// <summary>
        /// Each entry's name is localized and its code cleared from deferred removal before the
        /// type check. Entries that are neither Monster nor Carrier are still kept from removal but
        /// are not loaded.
        /// </summary>
        void OnNetMessage(GS2U_MonsterList msg)
        {
            if (msg.m_monster_list != null)
            {
                for (int i = 0; i < msg.m_monster_list.Count; i++)
                {
                    Network.Messages.LookInfoMonster lookInfo = msg.m_monster_list[i];
                    lookInfo.m_name = global::Database.ServerStrings.Localize(lookInfo.m_name);
                    m_defferRemoveCache.Remove(lookInfo.m_code);
                    if (lookInfo.m_type == (byte)RoleType.Monster)
                    {
                        RoleLoader.MonsterInitInfo info = new RoleLoader.MonsterInitInfo(lookInfo);
                        Monster ret = Find<Monster>(info.m_code);
                        if (ret == null)
                        {
                            //载入
                            LoadMonster(info);
                        }
                        else
                        {
                            ret.SyncInfo(info);
                        }
                    }
                    else if (lookInfo.m_type == (byte)RoleType.Carrier)
                    {
                        RoleLoader.CarrierInitInfo info = new RoleLoader.CarrierInitInfo(lookInfo);
                        Carrier ret = Find<Carrier>(info.m_code);
                        if (ret == null)
                        {
                            //载入
                            LoadCarrier(info);
                        }
                        else
                        {
                            ret.SyncInfo(info);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// New objects are added to the registry without checking Initialize's return value.
        /// </summary>
        void OnNetMessage(GS2U_TaskUseItemList msg)
        {
            if (msg.m_useItemlist != null)
            {
                for (int i = 0; i < msg.m_useItemlist.Count; ++i)
                {
                    RoleLoader.UseableObjInfo info = new RoleLoader.UseableObjInfo(msg.m_useItemlist[i]);
                    m_defferRemoveCache.Remove(info.m_code);
                    UseableObject robj = Find<UseableObject>(info.m_code);
                    if (null == robj)
                    {
                        UseableObject newObj = new UseableObject();
                        newObj.Initialize(this, info);
                        entities.Add<UseableObject>(newObj, true);
                    }
                    else
                    {
                        robj.SyncInfo(info);
                    }
                }
            }
        }

        /// <summary>
        /// An existing entity is looked up as a MissionObject and synced. A missing one is created
        /// as a Collection and added.
        /// </summary>
        void OnNetMessage(GS2U_MissionObjectList msg)
        {
            if (msg.m_missionObj_list != null)
            {
                for (int i = 0; i < msg.m_missionObj_list.Count; ++i)
                {
                    RoleLoader.CollectionInfo info = new RoleLoader.CollectionInfo(msg.m_missionObj_list[i]);
                    m_defferRemoveCache.Remove(info.m_code);
                    MissionObject robj = Find<MissionObject>(info.m_code);
                    if (null == robj)
                    {
                        var newObj = new Collection();
                        newObj.Initialize(this, info);
                        entities.Add<Collection>(newObj, true);
                    }
                    else
                    {
                        robj.SyncInfo(info);
                    }
                }
            }
        }
        #endregion
    }
}
