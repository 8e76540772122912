/*
 * Loads prefabs through ResourcesManager, caches them in a SpawnPool and hands back pooled
 * instances. AssetsLoader does the low-level work. A synchronous load captures its result through
 * a callback into a static field. PoolInstantiate spawns an instance or only registers a prefab
 * pool. The async path spawns straight from an already cached prefab, or loads first and spawns
 * inside the load callback. GameAssetsLoader wraps these for models on ResLoader's pool: it
 * returns ResHolder values, retries with a fallback path when a load fails, and despawns instances
 * back into the pool on unload.
 */
using System;
using UnityEngine;

namespace PelroTo
{
	/// <summary>
	/// Bundles a loaded object with its path, LOD levels and async request id; the implicit
	/// conversions let it be used directly as a Transform, a GameObject or a bool test.
	/// </summary>
	public struct ResHolder
	{
		public GameObject go;
		public string prefabPath;
		public ModelLODLevel lod;
		public ModelLODLevel userLod;
		public bool async;
		public uint asyncGUID;

		public ResHolder(ModelLODLevel lod, GameObject go, string prefabPath = null, bool async = false, uint asyncGUID = 0)
		{
			this.lod = lod;
			this.go = go;
			this.prefabPath = prefabPath;
			// userLod always starts at Default whatever lod is passed.
			this.userLod = ModelLODLevel.Default;
			this.async = async;
			this.asyncGUID = asyncGUID;
		}

		public static ModelLODLevel GetLower(ModelLODLevel a, ModelLODLevel b)
		{
			// Returns the larger enum number, e.g. levels 1 and 3 give 3.
			return (ModelLODLevel)Math.Max((int)a, (int)b);
		}

		public bool IsNull()
		{
			return go == null;
		}

		public static implicit operator Transform(ResHolder _this)
		{
			// Unity's bool conversion also treats a destroyed object as missing, giving null
			// rather than touching its transform.
			return !_this.go ? null : _this.go.transform;
		}

		public static implicit operator GameObject(ResHolder _this)
		{
			return _this.go;
		}

		public static implicit operator bool(ResHolder _this)
		{
			return _this.go != null;
		}
	}

	public static class AssetsLoader
	{//主要负责管理Load各种Asset. prefab加载后就依附在对象池上，在对象池里进行缓存。

		public delegate string FuncGetFallbackResourcePath(string path);
		public const string PrefabExt = ".prefab";
	  
		public delegate void PrefabPoolSettingsInitCallback(string filePath, PrefabPool prefabPool, SpawnPool rootPool);
		public static PrefabPoolSettingsInitCallback OnPrefabPoolSettingsInit;
		public static FuncGetFallbackResourcePath GetFallbackResourcePath;

		// 加载结果
		private static UnityEngine.Object SyncLoadRetVal = null;

		static AssetsLoader()
		{

		}

		// 载入一个文件，用回调传回结果
		private static UnityEngine.Object Load(string filePath, string extension)
		{
			UnityEngine.Object retVal = null;
			try
			{
				// Relies on SyncLoadAsset invoking LoadCallback before it returns; the result is
				// then read back from the static field.
				ResourcesManager.sharedInstance.SyncLoadAsset(filePath, extension, LoadCallback, AresResources.ClassesType.NONE);
			}
			catch (Exception)
			{
			}
			finally
			{
				// Reading and clearing the field in finally means a failed or throwing load
				// returns null and leaves nothing behind for the next call.
				retVal = ResetSyncLoader();
			}
			return retVal;
		}

		public static UnityEngine.Object LoadPrefab(string filePath)
		{
			return Load(filePath, PrefabExt);
		}

		public static Transform PoolInstantiate(string filePath, Transform prefab, SpawnPool pool, AssetLoadOption option = AssetLoadOption.InstantiatePrefab)
		{
			if (prefab != null && pool != null)
			{
				Transform orgPrefab = prefab;
				// Cleared so that only a successful Spawn produces a return value; the prefab-only
				// option and any exception both return null.
				prefab = null;
				try
				{
					PrefabPool prefabPool = null;
					if (option == AssetLoadOption.InstantiatePrefab)
					{
						prefab = pool.Spawn(orgPrefab, ref prefabPool);
					}
					else if (option == AssetLoadOption.AsyncLoadPrefabOnly)
					{
						Transform cacheTransform;
						//已经存在了对应名字的,则不再重复创建新的
						if (!TryGetPrefab(filePath, pool, out cacheTransform))
						{
							prefabPool = new PrefabPool(orgPrefab);
							pool.CreatePrefabPool(prefabPool);
						}
					}
					// The settings hook sees the prefab pool that Spawn filled in through ref or
					// the one just created here.
					if (prefabPool != null && OnPrefabPoolSettingsInit != null)
					{
						OnPrefabPoolSettingsInit(filePath, prefabPool, pool);
					}
				}
				catch (Exception)
				{
				}
				if (prefab != null)
				{
					Common.UnityUtils.Reset(prefab);
				}
			}
			return prefab;
		}

		public static void Sweep(SpawnPool pool, bool all)
		{
			if (pool != null)
			{
				try
				{
					var arr = pool.LockPrefabPoolsRef();
					for(int i = 0, cnt = arr.Count; i < cnt; ++i) 
					{
						var prefabPool = arr[i];
						if(all)
						{
							// With all set, every prefab pool is switched to culling despawned
							// instances before sweeping, and the flag is not turned back off.
							if(!prefabPool.cullDespawned)
							{
								prefabPool.cullDespawned = true;
							}
						}
						prefabPool.Sweep();
					}
				}
				finally
				{
					// Unlocking in finally releases the prefab pool list even if a sweep throws.
					pool.UnlockPrefabPoolsRef();
				}
				
			}
		}

		public static bool IsInPool(string filePath, SpawnPool pool)
		{
            Transform prefab = null;
            // A path stored with a null prefab counts as not pooled.
            return pool.prefabs.TryGetValue(filePath, out prefab) && prefab != null;
				
		}

		public static bool TryGetPrefab(string filePath, SpawnPool pool, out Transform prefab)
		{
			return pool.prefabs.TryGetValue(filePath, out prefab) && prefab != null;
		}

		public static bool CancelAsyncLoading(ref uint asyncGUID)
		{
			try
			{
				if (ResourcesManager.sharedInstance.CancelAsyncloadRequest(asyncGUID))
				{
					// The id is zeroed only when cancellation succeeds; on failure or an exception
					// the caller keeps it.
					asyncGUID = 0;
					return true;
				}
			}
			catch (Exception) { }
			return false;
		}

		public static bool LoadPrefabFromPoolAsync(string filePath, Action<Transform> asyncCallback, SpawnPool pool, out uint asyncGUID, AssetLoadOption option = AssetLoadOption.InstantiatePrefab)
		{
			Transform prefab = null;
			bool retVal = false;
			asyncGUID = 0;
			// Only a path with no pool entry starts a load; an entry holding null falls to the
			// else branch and returns false without calling the callback.
			if (!pool.prefabs.TryGetValue(filePath, out prefab))
			{
				bool asyncFlag = false;
				try
				{
					retVal = ResourcesManager.sharedInstance.AsyncLoadAsset(filePath, PrefabExt, out asyncGUID,
						(obj, retBundle) =>
						{

							// asyncFlag is still false when the callback runs inside
							// AsyncLoadAsset itself. In that synchronous case a prefab-only
							// request is upgraded so an instance is spawned.
							if (!asyncFlag && option == AssetLoadOption.AsyncLoadPrefabOnly)
							{
								option = AssetLoadOption.InstantiatePrefab;
							}
							var go = obj as GameObject;
							Transform prefabInstance = null;
							if (go != null)
							{
								prefab = go.transform;
								prefab.name = filePath;
								prefabInstance = AssetsLoader.PoolInstantiate(filePath, prefab, pool, option);
							}
							else
							{
								// A failure is logged only when an instance was wanted.
								if (option == AssetLoadOption.InstantiatePrefab)
									Common.ULogFile.sharedInstance.LogErrorEx<string, bool>("AssetsLog", "Load prefab {0} failed! async = {1}", filePath, asyncFlag);
							}
							// The callback receives null when loading failed or when only a prefab
							// pool was registered.
							if (asyncCallback != null) asyncCallback(prefabInstance);
						},
						null, true, AresResources.ClassesType.PREFAB);
				}
				finally
				{
					// Marks that AsyncLoadAsset has returned, so any later callback counts as
					// truly asynchronous.
					asyncFlag = true;
				}
				
			}
			else
			{
				Transform instance = null;
				if (prefab != null)
				{
					instance = AssetsLoader.PoolInstantiate(filePath, prefab, pool, AssetLoadOption.InstantiatePrefab);
					if (asyncCallback != null)
					{
						try
						{
							// For a cached prefab the callback runs before this method returns,
							// and its exceptions are logged instead of propagated.
							asyncCallback(instance);

						}
						catch(Exception ex)
						{
							Common.ULogFile.sharedInstance.LogExceptionEx("AssetsLog", ex);
						}
					}
				}

				// True only when an instance was spawned; a started load instead returns
				// AsyncLoadAsset's result.
				return instance != null;
			}
			return retVal;
		}

		public static Transform LoadPrefabFromPool(string filePath, SpawnPool pool)
		{
			Transform prefab = null;
			if (!pool.prefabs.TryGetValue(filePath, out prefab))
				if (!pool.prefabs.TryGetValue(filePath, out prefab))
				{
					var obj = LoadPrefab(filePath);
					GameObject go = obj as GameObject;
					if (go == null)
					{
						// A loaded asset that is not a GameObject is unloaded; prefab stays null,
						// so null is returned.
						Resources.UnloadAsset(obj);
					}
					else
					{
						prefab = go.transform;
						// The prefab is named after its path before it is spawned into the pool.
						prefab.name = filePath;
					}
				}
			Transform instance = null;
			if (prefab != null)
			{
				instance = AssetsLoader.PoolInstantiate(filePath, prefab, pool, AssetLoadOption.InstantiatePrefab);
			}
			return instance;
		}
		private static void LoadCallback(UnityEngine.Object obj)
		{
			// Only stores the result; ResetSyncLoader reads and clears it after the load call.
			SyncLoadRetVal = obj;
		}

		private static UnityEngine.Object ResetSyncLoader()
		{
			UnityEngine.Object retVal = SyncLoadRetVal;
			SyncLoadRetVal = null;
			return retVal;
		}
	}

	public static class GameAssetsLoader
	{

		public delegate void PostLoadModelInit(Transform model);

		/// <summary>
		/// Every method below works on this one pool taken from ResLoader.
		/// </summary>
		public static SpawnPool pool { get { return ResLoader.pool; } }

		
		public static ResHolder LoadModelFromFileAsync(string prefabPath, Action<ResHolder> asyncCallback, AssetLoadOption option = AssetLoadOption.InstantiatePrefab)
		{
			bool callbackDone = false;
			uint asyncGUID = 0;
			// Starts empty and not async; the finally below fills in the async flag and request
			// id.
			var retVal = new ResHolder(ModelLODLevel.Default, null, string.Empty, false, 0);
			try
			{
				AssetsLoader.LoadPrefabFromPoolAsync(prefabPath, (o) =>
				{
					// Tells the outer finally whether the callback already ran during the call.
					callbackDone = true;
					bool hasGetFallbackPath = false;
					try
					{
						if (o == null)
						{ // 重定向资源控制
							// The fallback is tried when a callback exists, or when the call has
							// not yet been marked async, i.e. it finished synchronously and the
							// caller reads the returned holder.
							if (asyncCallback != null || !retVal.async)
							{
								if (AssetsLoader.GetFallbackResourcePath != null)
								{
									string oldPath = prefabPath;
									prefabPath = AssetsLoader.GetFallbackResourcePath(prefabPath);
									// Retries only with a non-empty path that differs from the
									// current one.
									if (!string.IsNullOrEmpty(prefabPath) && oldPath != prefabPath)
									{
										hasGetFallbackPath = true;
										// The nested call reports through the same callback, so
										// the finally below skips reporting this failure a second
										// time.
										retVal = LoadModelFromFileAsync(prefabPath, asyncCallback, option);
									}
								}
							}
						}
					}
					finally
					{
						if (!hasGetFallbackPath)
						{
							// Rebuilt with the loaded object and the possibly rewritten path,
							// keeping lod, async flag and request id.
							retVal = new ResHolder(
								retVal.lod,
								o ? o.gameObject : null,
								prefabPath,
								retVal.async,
								retVal.asyncGUID);
							if (asyncCallback != null) asyncCallback(retVal);
						}
					}
				}, pool, out asyncGUID, option);
			}
			finally
			{
				if (!callbackDone)
				{ // 可能被同步加载回调了，如果没有则为异步
					// If the callback has not run yet the load is still pending, so the holder is
					// marked async; the request id is kept for CancelAsyncLoading.
					retVal.async = true;
				}
				retVal.asyncGUID = asyncGUID;
			}

			// For a pending load the returned holder has no object; the result arrives through
			// asyncCallback.
			return retVal;
		}

		/// <summary>
		/// 同步从文件中载入
		/// 表现层的模型获取方法
		/// </summary>
		/// <param name="prefabPath"></param>
		/// 注意返回ResHolder为空时一定要检查go是否为空，否则会出错
		/// <returns></returns>
		public static ResHolder LoadModelFromFile(string prefabPath)
		{
			Transform prefab = null;
			const int attempts = 2;
			// At most two loads, the given path and then its fallback. If path "a" fails, fallback
			// "b" is tried; if "b" also fails, the fallback of "b" is still computed, so the
			// returned holder carries that path with no object.
			for (int i = 0; i < attempts && prefab == null; ++i)
			{
				prefab = AssetsLoader.LoadPrefabFromPool(prefabPath, pool);
				if (prefab == null && AssetsLoader.GetFallbackResourcePath != null)
				{
					prefabPath = AssetsLoader.GetFallbackResourcePath(prefabPath);
					// An empty fallback ends the retries, and the returned holder keeps that empty
					// path.
					if (string.IsNullOrEmpty(prefabPath))
						break;
				}
			}
			return new ResHolder(ModelLODLevel.Default, prefab ? prefab.gameObject : null, prefabPath);
		}

		//UnityEngine.Object -> .prefab
		public static GameObject RawLoadGameObject(string prefabPath)
		{
			// Bypasses the pool and returns the loaded asset itself, not a pooled instance.
			var retObj = AssetsLoader.LoadPrefab(prefabPath);
			if (retObj != null)
			{
				var ret = retObj as GameObject;

				if (ret == null)
				{
					// An asset of another type is unloaded and null is returned.
					Resources.UnloadAsset(retObj);
					retObj = null;
				}
				return ret;
			}

			return null;
		}

		public static void PostLoadModelInit_None(Transform model)
		{
			if (model != null)
			{
				Common.UnityUtils.Reset(model);
			}
		}
		/// <summary>
		/// model must not be null. Each flag set in component calls RequireComponent for its
		/// matching type, and only the CharacterController is explicitly enabled.
		/// </summary>
		public static void InitCommonWithLayer(Transform model, int layer, ModelComponent component)
		{

			model.gameObject.layer = layer;
			GameObject go = model.gameObject;
			if ((component & ModelComponent.Collider) != 0)
			{
				var charCtrler = Common.UnityUtils.RequireComponent<CharacterController>(go);
				charCtrler.enabled = true;
			}
			if ((component & ModelComponent.AnimEventDispatcher) != 0)
			{
				Common.UnityUtils.RequireComponent<AnimEventDispatcher>(go);
			}

			if ((component & ModelComponent.SFXPlayer) != 0)
			{
				Common.UnityUtils.RequireComponent<SFXPlayer>(go);
			}

			if ((component & ModelComponent.Shadow) != 0)
			{
				Common.UnityUtils.RequireComponent<FS_ShadowSimple>(go);
			}

			if ((component & ModelComponent.VFXPlayer) != 0)
			{
				Common.UnityUtils.RequireComponent<VFXPlayer>(go);
			}
		}

		public static void Release(Transform trans)
		{
			// trans is a parameter copy, so the caller's variable is not cleared.
			Unload(ref trans);
		}

		public static void Unload(ref ResHolder rh)
		{
			// Converts through the implicit Transform operator; only this local copy is nulled, so
			// rh keeps its object.
			Transform trans = rh;
			Unload(ref trans);
		}

		public static void Unload(ref Transform trans)
		{
			if (trans != null)
			{
				// The object is deactivated and moved under the pool's group before Despawn, and
				// the caller's reference is nulled through ref.
				trans.gameObject.SetActive(false);
				if (trans.parent != pool.group)
				{
					trans.parent = pool.group;
				}
				pool.Despawn(trans);
				trans = null;
			}
		}

		public static void Sweep(bool all = false)
		{
			if (pool != null)
			{
				AssetsLoader.Sweep(pool, all);
			}
		}

		// 裁剪无用的资源
		public static void TrimUnusedPrefabPools()
		{
			// The trim result is discarded.
			var retVal = pool.TrimUnusedPools(null);
		}

		//异步裁剪
		public static bool IsTrimingPrefabPools()
		{
			return pool.IsTrimingUnusedPools();
		}
	}
}
