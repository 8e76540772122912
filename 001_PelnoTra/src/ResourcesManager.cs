/*
 * Loads game assets either from Unity's Resources folders or from asset bundles listed in a
 * configuration file, depending on Common.Global.LoadMode. A shared instance is created on first
 * access and holds the parsed configuration, a map from asset path to FileClasses, a pool of
 * memory blocks for synchronous bundle reads, and async action queues keyed by channel.
 * Synchronous loads read a bundle file into a pooled block, build the bundle from memory, take one
 * object and unload the bundle; async loads post an AsyncActionItem onto a queue picked by asset
 * type. Update must run every frame, because it drives the memory blocks, each queue, deferred
 * callbacks and bundle unloading. UI assets are cached by path and can be served from a retained
 * UI bundle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using AresResources;
using Object = UnityEngine.Object;
/// <summary>
/// Central loader reached through sharedInstance; every async path goes through the channel queues
/// below, so results only arrive while Update keeps ticking.
/// </summary>
public class ResourcesManager
{
    /// <summary>
    /// Backing field for sharedInstance; stays null until the getter first builds the instance.
    /// </summary>
    static private ResourcesManager _sharedInstance = null;
    /// <summary>
    /// Parsed configuration filled by LoadResourcesConfiguration; its paths are adjusted by
    /// AdjustAssetsAbsolutePath right after a successful load.
    /// </summary>
    private ResourcesClasses m_resClasses = null;
    private string m_resClassesConfigPath = string.Empty;
    public List<FileClasses> m_listFileClasses = null;
    /// <summary>
    /// Filled in place by LoadResourcesConfiguration, which is why it is created in the constructor
    /// rather than returned as an out value; exposed read-only as assetsMapFiles.
    /// </summary>
    private Dictionary<string, FileClasses> m_dicFileClasses = null;    
    private static int cacheAssetsVersion = 1;

    /// <summary>
    /// Pool of reusable byte buffers that SyncLoadBundle reads bundle files into; Update ticks it.
    /// </summary>
    ResourcesMemoryBlockManager m_memoryBlockManager = null;
    public ResourcesManager()
    {
        m_resClassesConfigPath = string.Empty;
        m_dicFileClasses = new Dictionary<string, FileClasses>();
        m_memoryBlockManager = new ResourcesMemoryBlockManager();
        // The queue group and the ordered id list are kept in step by GetAsyncActionQueue;
        // TickAsyncActionQueue walks the list, so a queue missing from the list would never be
        // updated.
        m_dicDelegateActions = new AsyncActionQueueGroup();
        m_listDelegateActionIDs = new ListUInt64();
    }
    public Dictionary<string, FileClasses> assetsMapFiles
    {
        get { return m_dicFileClasses; }
    }
    /// <summary>
    /// Built once by the sharedInstance getter from a slash-separated string; null before the first
    /// access to sharedInstance.
    /// </summary>
    private static ListString m_listAnimClipsName = null;
    public static ListString listAnimClipsName
    {
        get { return m_listAnimClipsName; }
    }
    /// <summary>
    /// Filled by ResourcesUtils.AppendAnimClips after each bundle-backed synchronous load in
    /// SyncLoadAsset.
    /// </summary>
    public static Dictionary<int, List<AnimationClip>> m_dicAnimClips = new Dictionary<int, List<AnimationClip>>();
    /// <summary>
    /// Order per frame: the memory block pool first, then the channel queues, the deferred actions
    /// and the unload queue inside TickAsyncActionQueue.
    /// </summary>
    public void Update(float deltaTime)
    {
        m_memoryBlockManager.Update();
        TickAsyncActionQueue(deltaTime);
    }
    /// <summary>
    /// In RESOURCESLOAD mode nothing is read and callBackFunc runs at once, as it does when the
    /// configuration fails to load. On success the shader bundle is opened once; then, while
    /// m_uiPanelBundle is still null, Global/Preload.lua is run and callBackFunc is not invoked
    /// here, otherwise callBackFunc runs.
    /// </summary>
    public void LoadResourcesStruction( Action callBackFunc)
    {
        m_resClassesConfigPath = Common.FileUtils.ClassesResourcesFLSPath;
        // Unity setting that lets background loading operations take more time per frame.
        Application.backgroundLoadingPriority = ThreadPriority.High;
        bool bRet = true;
        if (Common.Global.LoadMode != GAMELOADMODE.RESOURCESLOAD)
        {
            bRet = ResourcesUtils.LoadResourcesConfiguration(m_resClassesConfigPath, out m_resClasses, out m_listFileClasses, m_dicFileClasses);
            if (bRet)
            {
                ResourcesUtils.PrintMemoryCache("Finish LoadResourcesStruction");
                // Runs before the shader bundle is opened below, which reads a FileClasses path
                // from this configuration.
                ResourcesUtils.AdjustAssetsAbsolutePath(m_resClasses);
                if (m_shaderBundle == null)
                {
                    // The shader bundle is kept in a field and is not unloaded here, unlike the
                    // per-asset bundles in SyncLoadFileAssets, which are unloaded right after
                    // their object is read.
                    m_shaderBundle = LoadShadersBundle();
                }
                if (m_uiPanelBundle == null)
                {
                    ScriptManager.sharedInstance.RunFile("Global/Preload.lua");
                }
                else if (callBackFunc != null)
                {
                    callBackFunc();
                }
            }
            else
            {
                if (callBackFunc != null)
                {
                    callBackFunc();
                }                  
            }
        }
        else if (callBackFunc != null)
        {
            callBackFunc();
        }
    }

    /// <summary>
    /// Delivers a result at once instead of queueing it. In RESOURCESLOAD mode the action is called
    /// directly. Otherwise the configured bundle is read synchronously, unless an async load of the
    /// same path is in flight; in that case, or when the path is unknown or the bundle yields
    /// nothing, it falls back to AssetsUtils.ResourcesLoad(file) without the extension. Returns
    /// whether an object was found.
    /// </summary>
    public bool SyncLoadAsset(string file, string extension, Action<Object> action, ClassesType type = ClassesType.NONE)
    {
        if (Common.Global.LoadMode == GAMELOADMODE.RESOURCESLOAD)
        {
            Object loadObj = AssetsUtils.ResourcesLoad(file, extension);
            if(action != null)
            {
                action( loadObj);
            }
            return loadObj != null;
        }
        Object obj = null;
        string assetFullPath = ResourcesUtils.GetAssetFullPath(file, extension);
        FileClasses fileClasses = null;
        if(ResourcesUtils.ExistAsset(assetFullPath, out fileClasses))
        {
            AsyncActionItem actionItem = null;
            // An asset already being loaded asynchronously is not read here, so obj stays null and
            // the Resources fallback below supplies the result.
            if(!ResourcesUtils.IsLoadingAsset(assetFullPath, out actionItem))
            {
                if(fileClasses != null)
                {
                    obj = SyncLoadFileAssets(fileClasses);

                    // Registers animation clips of the loaded object into the shared static
                    // dictionary; runs only for bundle-backed loads.
                    ResourcesUtils.AppendAnimClips(obj, file, m_dicAnimClips);                  
                }
            }
        }
        // Example: a configured path whose async load is in flight leaves obj null with
        // fileClasses set, and a path missing from the configuration leaves fileClasses null; both
        // reach Resources.
        if(obj == null || fileClasses == null)
        {
            obj = AssetsUtils.ResourcesLoad(file);
        }
        // Unlike the RESOURCESLOAD branch, the result goes through Common.Root.RunAction rather
        // than a direct call.
        Common.Root.RunAction(action, obj);
        return obj != null;
    }
    /// <summary>
    /// 加载场景
    /// </summary>    
    public bool LoadSceneAssets(string file, string extension, Action action)
    {
        bool bRet = false;
        // Scene paths are built from the scene root, the file name and the Unity scene extension.
        string assetFullPath = AssetsUtils.sceneAssetsRootPath + file + AssetsUtils.m_extUnity;
        FileClasses fileClasses = null;
        if (ResourcesUtils.ExistAsset(assetFullPath, out fileClasses))
        {
                // Queued on the scene channel with willUnloadBundle false so the bundle stays
                // loaded. When the same FileClasses was the last scene loaded, its retained bundle
                // is passed in, so PostAsyncAction starts that item at the AsyncloadBundle step
                // instead of reading the file again.
                bRet = AsyncLoadFileAssets(fileClasses, asyncIndex, (Object retObject, AssetBundle retBundle) =>
                {

                    if (action != null)
                    {
                        action();
                    }

                    // The scene bundle is kept so ReleaseSceneBundle can unload it, and it is
                    // passed back as the existing bundle when the same scene is loaded again.
                    m_currSceneBundle = retBundle;
                    m_currSceneFile = fileClasses;

                }, m_currSceneFile == fileClasses ? m_currSceneBundle : null, false, ClassesType.LEVEL);
        }
        // A scene missing from the configuration, or one that could not be queued, still gets its
        // action run at once.
        if(!bRet)
        {
            if (action != null)
            {
                action();
            }
        }
        return true;
    }
    /// <summary>
    /// Unload(false) frees the bundle data but keeps objects already loaded from it;
    /// m_currSceneBundle and m_currSceneFile are left as they are.
    /// </summary>
    public void ReleaseSceneBundle()
    {
        if (m_currSceneBundle != null)
        {
            m_currSceneBundle.Unload(false);
        }
    }
    private AssetBundle SyncLoadBundle(FileClasses fileClasses)
    {
        return SyncLoadBundle(fileClasses.m_assetsPath);
    }
    /// <summary>
    /// Reads the whole file into a pooled memory block and creates the bundle from those bytes.
    /// Returns null for an empty path, a short read, an exception from AssetBundle creation or a
    /// null bundle, and logs each failure.
    /// </summary>
    private AssetBundle SyncLoadBundle(string fullPath)
    {
        AssetBundle bundle = null;

        if(string.IsNullOrEmpty(fullPath))
        {
            return bundle;
        }
        FileStream assetFile = File.Open(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read);
        if (assetFile != null)
        {
            ResourcesMemoryBlock memoryBlock = m_memoryBlockManager.GetUsableMemoryBlock((uint)assetFile.Length);
            if (memoryBlock != null)
            {
                // A single Read may return fewer bytes than requested; that case is logged and no
                // bundle is created.
                int nRet = assetFile.Read(memoryBlock.block, 0, (int)assetFile.Length);
                if (nRet != assetFile.Length)
                {
                    Common.ULogFile.sharedInstance.LogErrorEx("AssetsLog", "Load File data error! From:{0}", fullPath);
                }
                else
                {
                    try
                    {
                        bundle = AssetBundle.CreateFromMemoryImmediate(memoryBlock.block);

                    }
                    catch (System.Exception ex)
                    {
                        Common.ULogFile.sharedInstance.LogErrorEx("AssetsLog", "Load File data error! From:{0}", fullPath);
                    }
                    if (bundle == null)
                    {
                        Common.ULogFile.sharedInstance.LogErrorEx("AssetsLog", "Load File data error! From:{0}", fullPath);
                    }
                }
                // The block goes back to the pool on both the success and failure paths, once the
                // bundle has been created or abandoned.
                memoryBlock.Reset();
                memoryBlock = null;
            }
            assetFile.Close();
        }

        ResourcesUtils.PrintMemoryCache(string.Empty, fullPath, bundle);
  

        
        return bundle;
    }
    AssetBundle m_shaderBundle = null;
    AssetBundle m_currSceneBundle = null;
    FileClasses m_currSceneFile = null;
    /// <summary>
    /// Looks up a fixed prefab path in the configuration and opens its bundle synchronously;
    /// returns null when that path is not configured.
    /// </summary>
    private AssetBundle LoadShadersBundle()
    {
        AssetBundle bundle = null;
        string fullPath = "Assets/Resources/Others/ShadersList.prefab";
        FileClasses fileClasses = null;
        if (ResourcesUtils.ExistAsset(fullPath, out fileClasses))
        {
            bundle = SyncLoadBundle(fileClasses);
            
        }
        return bundle;
    }
    /// <summary>
    /// Loads the object named by m_originPath, then unloads the bundle with false so the object
    /// stays usable while the bundle data is freed. Returns null when the bundle could not be
    /// opened.
    /// </summary>
    private Object SyncLoadFileAssets(FileClasses fileClasses)
    {        
        Object retObject = null;
        string fullPath = fileClasses.m_originPath;
        AssetBundle bundle = SyncLoadBundle(fileClasses);        
        if(bundle != null)
        {
            retObject = bundle.Load(fileClasses.m_originPath);
		}
		if(bundle != null)
		{
        	bundle.Unload(false);
		}
        ResourcesUtils.PrintMemoryCache(string.Empty, fullPath, retObject);
        return retObject;
    }

    /// <summary>
    /// On first access it creates the instance, raises CacheAssetVersion in PlayerPrefs and saves
    /// it, and builds the animation clip name list. PlayerPrefs.GetInt returns 0 for a missing key,
    /// so the first run uses 1; a stored 5 becomes 6 for every cached bundle load in this run.
    /// </summary>
    public static ResourcesManager sharedInstance
    {
        get
        {
            if (_sharedInstance == null)
            {
                _sharedInstance = new ResourcesManager();

                //有时候预设需求更新频繁 导致zip包一直缓存 改为每次更新CacheAssetVersion版本
                cacheAssetsVersion = PlayerPrefs.GetInt("CacheAssetVersion");
                ++cacheAssetsVersion;
                
                PlayerPrefs.SetInt("CacheAssetVersion", cacheAssetsVersion);
                PlayerPrefs.Save();

                string temp = "baseattack1/baseattack2/battleready/block/buff/cast/change/dash_end/dash_start/dead/dodge/hit/idle/idle_rest/mountidle1/mountmove1/mountidle2/mountmove2/run/Shapechange_after/Shapechange_before/Shapechange_idle/Shapechange_idle_rest/skillcast1/skillcast3/skillcast4/skillcast8/skillcast9/stop/stun/victory/mountmove3/mountidle3/baseattack6/baseattack7/baseattack5/LoginShow/changebody/skillcast2/skillcast5/skillcast6/baseattack3/baseattack4/parry/skillcast11/skillcast7/skillcast10/change_1/";
                m_listAnimClipsName = new ListString();
                m_listAnimClipsName.AddRange(temp.Split(new char[] { '/' }));
            }
            return _sharedInstance;
        }
    }
    /// <summary>
    /// Channel ids carry the channel number in the high 32 bits: channel 1 becomes 4294967296,
    /// channel 7 becomes 30064771072.
    /// </summary>
    static public ulong ASYNCLOADCHANNEL_MODEL1 = MakeUInt32ToUInt64High(1ul); 
    static public ulong ASYNCLOADCHANNEL_MODEL2 = MakeUInt32ToUInt64High(2ul); 
    static public ulong ASYNCLOADCHANNEL_MODEL3 = MakeUInt32ToUInt64High(3ul); 
    static public ulong ASYNCLOADCHANNEL_MODEL4 = MakeUInt32ToUInt64High(4ul); 
    static public ulong ASYNCLOADCHANNEL_MODEL5 = MakeUInt32ToUInt64High(5ul); 
    static public ulong ASYNCLOADCHANNEL_MODEL6 = MakeUInt32ToUInt64High(6ul); 
    static public ulong ASYNCLOADCHANNEL_UI = MakeUInt32ToUInt64High(7ul);
    static public ulong ASYNCLOADCHANNEL_SCENE = MakeUInt32ToUInt64High(8ul);
    static public ulong ASYNCLOADCHANNEL_TRIMANIM = MakeUInt32ToUInt64High(9ul);
    static public ulong ASYNCLOADCHANNEL_OTHER = MakeUInt32ToUInt64High(10ul);
    static public ulong ASYNCLOADCHANNEL_LIGHTMAP = MakeUInt32ToUInt64High(11ul);
    /// <summary>
    /// Shifts the value left by 32 bits; values up to 32 bits fit, and higher bits are lost.
    /// </summary>
    public static ulong MakeUInt32ToUInt64High(ulong value)
    {
        return value << 32;
    }
    static private uint m_asyncIndex = 0;
    /// <summary>
    /// Each read increments before returning, so every get yields a new id, the first being 1;
    /// AsyncLoadAsset uses 0 to mean no pending request.
    /// </summary>
    public static  uint asyncIndex
    {
        get { return ++ m_asyncIndex; }        
    }
    AsyncActionQueueGroup m_dicDelegateActions = null;
    /// <summary>
    /// Ticked with UpdateAll on every TickAsyncActionQueue call and disposed through
    /// UnloadAllDirtyBundle.
    /// </summary>
    public AsyncActionQueue m_listUnloadAsyncAction = new AsyncActionQueue();
    ListUInt64 m_listDelegateActionIDs = null;
    public AsyncActionQueueGroup dicDelegateActions
    {
        get { return m_dicDelegateActions; }
    }
    public ListUInt64 listDelegateActionIDs
    {
        get { return m_listDelegateActionIDs; }
    }
    public void DisposeAction()
    {
    }
    public void DisposeAction(ulong entity)
    {
    }
    /// <summary>
    /// Deferred callbacks; TickAsyncActionQueue runs and removes at most one head node every second
    /// call.
    /// </summary>
    public static UnlockedActionQueues m_unLockedAction = new UnlockedActionQueues();
    /// <summary>
    /// Toggled on each tick; the deferred action list is served only on ticks where it becomes
    /// true.
    /// </summary>
    private bool doLockedActionsFlag = false;

    /// <summary>
    /// With both a prefab and a pool, it spawns an instance from the pool, resets its transform and
    /// passes the instance, not the prefab, to the action with the bundle. If Spawn throws, the
    /// action gets null. Without a pool, the original prefab is passed through unchanged. Returns
    /// the same object as a Transform, or null.
    /// </summary>
    public Transform PostSpawnCall(Object prefab, AssetBundle retBundle, Action<Object, AssetBundle> action, SpawnPool pool)
    {
        if (prefab != null && pool != null)
        {
            Transform asset = prefab as Transform;
            prefab = null;
            try
            {
                PrefabPool prefabPool = null;
                prefab = pool.Spawn(asset, ref prefabPool); 
            }
            catch(System.Exception ex)
            {
            }
            if (prefab != null)
            {
                Common.UnityUtils.Reset((prefab as Transform));
            }

        }
        if (action != null)
        {
            try
            {
                action(prefab, retBundle);
            }
            catch (System.Exception ex)
            {
            }
        }
        return prefab as Transform;
    }
    /// <summary>
    /// Upper bound of the model channels searched by GetAsyncActionAssetsQueue; with 1, only
    /// channel 1 is ever chosen.
    /// </summary>
    private ulong m_uMaxChannelCount = 1;
    /// <summary>
    /// Creates the queue for a channel on first request and records its id once in
    /// m_listDelegateActionIDs so the tick loop updates it.
    /// </summary>
    public AsyncActionQueue GetAsyncActionQueue(ulong channel)
    {
        AsyncActionQueue queue = null;
        
        if (m_dicDelegateActions.ContainsKey(channel))
        {
            queue = m_dicDelegateActions[channel];

        }
        else
        {
            queue = new AsyncActionQueue();
            queue.m_channel = channel;
            m_dicDelegateActions.Add(channel, queue);
            if (false == m_listDelegateActionIDs.Contains(channel))
            {
                m_listDelegateActionIDs.Add(channel);
            }
        }
        return queue;
    }
    /// <summary>
    /// Picks the queue with the fewest items among channels 1 to m_uMaxChannelCount, skipping the
    /// UI and scene channels; the strict comparison keeps the lower channel on ties. For example,
    /// counts 3 on channel 1 and 3 on channel 2 select channel 1.
    /// </summary>
    public AsyncActionQueue GetAsyncActionAssetsQueue()
    {
        AsyncActionQueue retQueue = null;
        for (ulong i = 1; i <= m_uMaxChannelCount; ++i)
        {
            if (MakeUInt32ToUInt64High(i) == ASYNCLOADCHANNEL_UI || MakeUInt32ToUInt64High(i) == ASYNCLOADCHANNEL_SCENE)
            {
                continue;
            }
            AsyncActionQueue queue = GetAsyncActionQueue(MakeUInt32ToUInt64High(i));
            if (retQueue == null)
            {
                retQueue = queue;
            }
            else
            {
                if (queue == null)
                {
                    continue;
                }
                else if (retQueue.Count > queue.Count)
                {
                    retQueue = queue;
                }
            }
        }
        return retQueue;
    }
    public AsyncActionQueue GetAsyncActionUIQueue()
    {
        return GetAsyncActionQueue(ASYNCLOADCHANNEL_UI);
    }
    public AsyncActionQueue GetAsyncActionSceneQueue()
    {
        return GetAsyncActionQueue(ASYNCLOADCHANNEL_SCENE);

    }

    /// <summary>
    /// Updates every registered channel queue in the order its id was first added, then one
    /// deferred action on alternate calls, then the unload queue.
    /// </summary>
    private void TickAsyncActionQueue(float delta)
    {
        for (int i = 0; i < m_listDelegateActionIDs.Count ; ++i)
        {           
            AsyncActionQueue queue = null;
            if (m_dicDelegateActions.TryGetValue(m_listDelegateActionIDs[i], out queue))
            {
                if(queue != null)
                {
                    queue.Update(delta);
                }
            }
        }
        doLockedActionsFlag = !doLockedActionsFlag;
        if(doLockedActionsFlag)
        {
            // With three deferred nodes and the flag starting false, they run on the first, third
            // and fifth calls.
            LinkedListNode<UnlockedActionParams> node = m_unLockedAction.First;
            if (node != null && node.Value != null)
            {
                Common.Root.RunAction(node.Value.m_action, node.Value.m_retObject, node.Value.m_retBundle);
            }
            // The head node is removed even when its Value is null, so a null entry cannot stall
            // the list.
            if (node != null)
                m_unLockedAction.RemoveFirst();
        }
        m_listUnloadAsyncAction.UpdateAll(delta);
    }
    /// <summary>
    /// Number of loader coroutines that exist now; VFXPreLoader.loadVFX waits while it is 10 or
    /// more. No code in this tree raises or lowers it, so it stays 0.
    /// </summary>
    public static int g_coroutineCnt = 0;
    /// <summary>
    /// Random.Range with integers excludes the upper bound, so the pick is 0, 1 or 2. If
    /// loadingCoros has fewer entries than the pick, the routine is not started.
    /// </summary>
    public static void StartLoadingCoroutine(IEnumerator routine)
    {
        int nRandomCoroutine = UnityEngine.Random.Range(0, 3);
        if (nRandomCoroutine < Common.Root.loadingCoros.Length && nRandomCoroutine >= 0 )
        {
            Common.Root.loadingCoros[nRandomCoroutine].StartCoroutine(routine);
        }   
    }
    public static void StopAllLoadingCoroutines()
    {
        // Goes through sharedInstance, so calling it before any other access creates the instance.
        sharedInstance.DisposeAction();
    }
    /// <summary>
    /// Returns null and queues nothing when the queue, step function, file or callback is null. The
    /// callback is stored under currAsyncIndex, so later callers can attach more callbacks to the
    /// same item and CancelAsyncloadRequest can remove it by index. A supplied bundle makes the
    /// item start at the AsyncloadBundle step.
    /// </summary>
    public static AsyncActionItem PostAsyncAction(System.Func<AsyncActionItem, bool> func, AsyncActionQueue async, FileClasses fileClasses, uint currAsyncIndex, Action<Object, AssetBundle> aciontRet, AssetBundle existBundle = null, AsyncActionType type = AsyncActionType.LoadObject, bool willUnloadBundle = true)
    {
        AsyncActionItem item = null;
        if (async != null && func != null && fileClasses != null && aciontRet != null)
        {
            item = new AsyncActionItem();
            item.m_eActionType = type;
            item.m_funcOp = func;
            item.m_dicActionRets.Add(currAsyncIndex, aciontRet);
            item.m_fileClasses = fileClasses;
            item.m_assetBundle = existBundle;
            item.m_willUnloadBundle = willUnloadBundle;
            if (item.m_assetBundle != null)
            {
                item.m_asyncStep = AsyncActionStep.AsyncloadBundle;
            }
            async.Add(item);            
        }
        return item;

    }

    /// <summary>
    /// Step function run by the queue for one item. With no request and no bundle, it starts a WWW
    /// load and stores the request. For LoadAssetBundle items, it returns the request's bundle.
    /// Otherwise it takes the asset from m_bundleRequest. When none of these makes progress, such
    /// as when the file is missing, it throws.
    /// </summary>
    private bool AsyncRetObject(AsyncActionItem asyncItem)
    {
        bool running = true;
        if (asyncItem.m_wwwRequest == null && asyncItem.m_assetBundle == null)
        {
            WWW request = AsyncLoadBundle(asyncItem.m_fileClasses);
            if (request != null)
            {
                running = false;
                asyncItem.m_wwwRequest = request; 
            }
        }
        else if (asyncItem.m_eActionType == AsyncActionType.LoadAssetBundle)
        {
            running = false;
            asyncItem.m_retObject = asyncItem.m_wwwRequest.assetBundle;
        }
        else
        {
            Object obj = null;
            if (asyncItem.m_bundleRequest != null)
            {
                running = false;
                obj = asyncItem.m_bundleRequest.asset;
            }
            asyncItem.m_retObject = obj;
        }
        if(running)
        {
            throw new System.Exception();
        }
        return true;
    }
    private static WWW AsyncLoadBundle(FileClasses fileClasses)
    {
        WWW www = null;
        string fullPath = fileClasses.m_assetsPath;
        if(!File.Exists(fullPath))
        {
            Common.ULogFile.sharedInstance.LogEx("AssetsLog", "AsyncLoadBundle load failed! NOT EXIST File:{0}", fileClasses.m_assetsPath);
            return www;
        }
        string assetPath = "file://" + fullPath;
        Common.ULogFile.sharedInstance.LogEx("Error", "AsyncLoadBundle:{0}", fileClasses.m_assetsPath);
        www = WWW.LoadFromCacheOrDownload(assetPath, ResourcesManager.cacheAssetsVersion);
         
        ResourcesUtils.PrintMemoryCache(string.Empty, fileClasses.m_originPath, null);
        return www;
    }

    //异步读取接口
    public bool AsyncLoadAsset(string file, string extension, out uint currAsyncIndex, Action<Object, AssetBundle> action, AssetBundle existBundle = null, bool willUnloadBundle = true, ClassesType type = ClassesType.PREFAB)
    {
        bool bAsyncLoad = false;
        // 0 tells the caller that no cancellable request exists; any other value can be passed to
        // CancelAsyncloadRequest.
        currAsyncIndex = 0;
        Object retObject = null;
        
        FileClasses fileClasses = null;
        string assetFullPath = ResourcesUtils.GetAssetFullPath(file, extension);
        if (ResourcesUtils.ExistAsset(assetFullPath, out fileClasses))
        {
            AsyncActionItem actionItem = null;
            // When the path is already loading, a new index and a forwarding callback are added to
            // that item instead of queueing a second load; this returns true even when the item
            // lookup came back null.
            if (ResourcesUtils.IsLoadingAsset(assetFullPath, out actionItem))
            {
                if (actionItem != null)
                {
                    currAsyncIndex = asyncIndex;
                    actionItem.m_dicActionRets.Add(currAsyncIndex, (loadedObject, loadedBundle) =>
                    {
                        Common.Root.RunAction(action, loadedObject, loadedBundle);
                    });
                }
                else
                {
                    Common.ULogFile.sharedInstance.LogErrorEx("AssetsLog", "ResourcesUtils.IsLoadingAsset ret value actionItem is null, failed in AsyncLoadAsset.cs!!!!");
                }
                bAsyncLoad = true;
            }
            else
            {
                currAsyncIndex = asyncIndex;
                // A new load gets its own queue item; if it cannot be posted, the asset is loaded
                // from Resources now, the action runs at once and the index resets to 0, so the
                // return value then only means the object was found.
                bAsyncLoad = AsyncLoadFileAssets(fileClasses, currAsyncIndex, action, existBundle, willUnloadBundle, type);
                if (!bAsyncLoad)
                {
                    retObject = AssetsUtils.ResourcesLoad(file, extension);
                   
                    bAsyncLoad = retObject != null;
                    Common.Root.RunAction(action, retObject, null);
                    currAsyncIndex = 0;
                }
            }
        }
        else
        {
            // Paths missing from the configuration are loaded from Resources and delivered at
            // once, and the method returns false even if the object was found.
            retObject = AssetsUtils.ResourcesLoad(file, extension);
            
            Common.Root.RunAction(action, retObject, null);
        }
        return bAsyncLoad;
    }
    bool AsyncLoadFileAssets(FileClasses fileClasses, uint currAsyncIndex, Action<Object, AssetBundle> action, AssetBundle existBundle, bool willUnloadBundle = true, ClassesType assetType = ClassesType.PREFAB)
    {
        // Queue choice: OTHER uses the UI channel, LEVEL the scene channel, LIGHTMAP the lightmap
        // channel, and anything else the least-loaded model channel. The wrapper routes delivery
        // through Common.Root.RunAction. Returns whether an item was queued.
        AsyncActionQueue queue = null;
        if (assetType == ClassesType.OTHER)
        {
            queue = GetAsyncActionUIQueue();
        }
        else if (assetType == ClassesType.LEVEL)
        {
            queue = GetAsyncActionSceneQueue();
        }
        else if(assetType == ClassesType.LIGHTMAP)
        {
            queue = GetAsyncActionQueue(ASYNCLOADCHANNEL_LIGHTMAP);
        }
        else
        {
            queue = GetAsyncActionAssetsQueue();
        }
        Action<Object, AssetBundle> actionRetValue = (param, bundle) =>
        {
            Common.Root.RunAction(action, param, bundle);
        };
        AsyncActionItem actionItem = PostAsyncAction(AsyncRetObject, queue, fileClasses, currAsyncIndex, actionRetValue, existBundle, AsyncActionType.LoadObject, willUnloadBundle); 
        return actionItem != null;
    }
    public void UnloadAllDirtyBundle()
    {
        m_listUnloadAsyncAction.DisposeForUnloadAsyncAction();
       
    }
    /// <summary>
    /// 清理异步加载进度的请求
    /// </summary>
    public bool CancelAsyncloadRequest(uint asyncloadIndex)
    {
        // Channels are searched in the order their ids were registered, and the search stops at
        // the first queue whose Remove reports success; it returns false when no queue held the
        // index.
        int nActionSize = (int)m_listDelegateActionIDs.Count;
        for (int i = 0; i < nActionSize ; ++i)
        {           
            AsyncActionQueue queue = null;
            bool isSuccess = false;
            if (m_dicDelegateActions.TryGetValue(m_listDelegateActionIDs[i], out queue))
            {
                if (queue != null)
                {
                    isSuccess = queue.Remove(asyncloadIndex);
                }
            }
            if(isSuccess)
            {
                return isSuccess;
            }
        }
        return false;
    }
    /// <summary>
    /// Set by the first AsyncLoadUIAsset callback that delivers a bundle, then passed as the
    /// existing bundle to later UI loads and searched by SyncLoadUIAsset.
    /// </summary>
    AssetBundle m_uiPanelBundle = null;
    /// <summary>
    /// UI object cache keyed by the path exactly as callers pass it, without extension.
    /// </summary>
    Dictionary<string, UBObject> m_dicUIObjects = new Dictionary<string, UBObject>();
    /// <summary>
    /// Looks in the cache, then the UI bundle, then Resources, defaulting the extension to the
    /// prefab one. A cached entry whose object is not a T, or is gone, is dropped so the fresh
    /// result replaces it. GameObjects are localized on every call, cached or not, and localization
    /// exceptions are logged rather than thrown.
    /// </summary>
    public T SyncLoadUIAsset<T>(string resPathWithOutExt, string extension = null) where T : Object
    {
        if (string.IsNullOrEmpty(extension))
        {
            extension = AssetsUtils.m_extPrefab;
        }
        T retObj = null;
        UBObject ubObj = null;
        if (m_dicUIObjects.TryGetValue(resPathWithOutExt, out ubObj))
        {
            retObj = ubObj.m_object as T;
            if (retObj == null)
            {
                ubObj = null;
            }
        }
        if (retObj == null && m_uiPanelBundle != null)
        {
            string fullPath = ResourcesUtils.GetAssetFullPath(resPathWithOutExt, extension);
            retObj = m_uiPanelBundle.Load(fullPath, typeof(T)) as T;
        }
        if (retObj == null)
        {
            retObj = AssetsUtils.ResourcesLoad(resPathWithOutExt, typeof(T)) as T;
        }
        if (retObj != null && ubObj == null)
        {
            ubObj = new UBObject();
            ubObj.m_object = retObj;
            ubObj.m_path = resPathWithOutExt;
            m_dicUIObjects[resPathWithOutExt] = ubObj;
        }
        try
        {
            GameObject obj = retObj as GameObject;
            if (obj != null)
            {
                UITextLocalize.Localize(obj.transform);
            }
        }
        catch (System.Exception e)
        {
            LogUploader.LogHandler(e.Message, StackTraceUtility.ExtractStringFromException(e), LogType.Exception);
            Common.ULogFile.sharedInstance.LogError("Localize failed ex: ", e.ToString());
        } 
        return retObj;
    }
    /// <summary>
    /// Empty paths or a null action get a null result at once. Cached objects are handed to the
    /// action directly and synchronously. Otherwise it loads on the UI channel with
    /// willUnloadBundle false; the callback caches the object and keeps the first bundle it sees as
    /// m_uiPanelBundle.
    /// </summary>
    public void AsyncLoadUIAsset(string file, Action<Object> asyncAction)
    {
        if (string.IsNullOrEmpty(file) || asyncAction == null)
        {
            Common.Root.RunAction(asyncAction, null);
            return;
        }
        UBObject retObj = null;
        if(m_dicUIObjects.TryGetValue(file, out retObj))
        {
            asyncAction(retObj.m_object);
        }
        else
        {
            uint currCount;
            // m_uiPanelBundle is read when the request is posted, so loads posted before the first
            // bundle arrives each start without one.
            AsyncLoadAsset(file, AssetsUtils.m_extPrefab, out currCount, (retObject, retBundle) =>
            {
                if (retObject != null)
                {
                    retObj = new UBObject();
                    retObj.m_object = retObject;
                    m_dicUIObjects[file] = retObj;
                }
                if (m_uiPanelBundle == null)
                {
                    m_uiPanelBundle = retBundle;
                }
                Common.Root.RunAction(asyncAction, retObject);
            }, m_uiPanelBundle, false, ClassesType.OTHER);
        }
    }
    /// <summary>
    /// Only drops the cache entry; no object or bundle is unloaded. Returns whether the path was
    /// cached.
    /// </summary>
    public bool UnloadUIAsset(string resPathWithOutExt)
    {
        if (string.IsNullOrEmpty(resPathWithOutExt))
        {
            return false;
        }
       return m_dicUIObjects.Remove(resPathWithOutExt);
    }
#region lua处理接口
    /// <summary>
    /// One shared no-op callback, created on first use and reused by every Lua request.
    /// </summary>
    private static Action<Object> brn = null;
    /// <summary>
    /// Fire-and-forget load for Lua; the result is only kept in the UI cache, so a later
    /// SyncLoadUIAsset or AsyncLoadUIAsset can return it from there.
    /// </summary>
    public void AsyncLoadUIAssetForLua(string file)
    {
        if (!string.IsNullOrEmpty(file))
        {
            string value = file;
            if(brn == null)
                brn = object_tmp =>
                {
                };
            AsyncLoadUIAsset(value, brn);
        }
    }
    
#endregion 

}
/// <summary>
/// 包含回调函数和变量，用来传递
/// </summary>
public class UnlockedActionParams
{
    /// <summary>
    /// Called by TickAsyncActionQueue through Common.Root.RunAction with the two fields below as
    /// its arguments.
    /// </summary>
    public Action<Object, AssetBundle> m_action;
    public Object m_retObject;
    public AssetBundle m_retBundle;
}
public class FileStreamInfo
{
    public string name;
    public byte[] buffer;
    public int length;
}
