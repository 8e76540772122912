/*
 * Caches loaded images by their extension-less path, counts references per loaded object, and
 * releases objects some time after their count drops to zero. AsyncLoadTexture and SyncloadTexture
 * find the file's extension by probing png, jpg and bytes in that order. They turn bytes assets
 * into a Texture2D, store the result in m_texturePool, raise its count, and link image config data
 * to the object. UnloadTexture and UnloadMaterial lower counts, and a zero count puts the object's
 * name into ms_resDeadTime with ms_resLifeTime seconds. The clock driven by TextureLoaderCtrlTick
 * spends that time down, and ClearObjReference then drops every table entry for the object and
 * destroys or unloads it. Texture names are set to their pool key so that these name-keyed timers
 * map back to pool entries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;
using Object = UnityEngine.Object;

//是对加了包在项目uTexture上的一个封装 参考BaseLogicManager类
//添加了 texture ref计数
public class TextureLoader
{
    public TextureLoader()
    {

    }
    // texture池
    private static Dictionary<string, Object> m_texturePool = new Dictionary<string, Object>();
    // 资源的 refferent count
    private static Dictionary<Object, uint> m_texturesRefDict = new Dictionary<Object, uint>();
    // npc头像配置
    private static List<HeadTexInfo> m_listNpcImageInfo = null;
    //管理生成的 Material and Objects
    private static Dictionary<Material, List<Object>> m_materialPool = new Dictionary<Material, List<Object>>();
    // 图片对应的信息(尺寸，像素，68,35)
    private static Dictionary<string, ImageConfigInfo> m_imageConfigInfoDict = null;
    // 物体对应的图片配置（尺寸，像素，68,35）
    private static Dictionary<Object, ImageConfigInfo> m_imgConfigObjDict = null;

    /// <summary>
    /// 异步加载贴图资源 请注意资源的卸载！！！
    /// </summary>
    /// <param name="file">路径</param>
    /// <param name="action">异步回调</param>
    /// <returns>异步加载成功返回true，失败返回false</returns>
    public static bool AsyncLoadTexture(string file, System.Action<Object> action)
    {
        // error check
        if (string.IsNullOrEmpty(file) || null == action)
        { return false; }

        // 得到文件名
        Object retobj = null;
        // Receives the extension found by ExistTextureFile, or stays null when no png, jpg or
        // bytes file exists; the path that method returns is not needed here.
        string type = null;

        // 解析拓展名
        ExistTextureFile(file, out type);

        //双击一个背包需要加载好几次・所以需要加入缓存
        if (!m_texturePool.TryGetValue(file, out retobj))
        {
            uint nBundleKey = 0;
            // On a pool miss the result comes back later through this callback, so the method's
            // true return says nothing about whether the load succeeded.
            ResourcesManager.sharedInstance.AsyncLoadAsset(file, type, out nBundleKey, (retObject, retBundle) =>
            {
                // Another request for the same file may have finished first; share its object.
                Object pooled = null;
                // When two requests for one path both missed the pool, the later result is not
                // stored, so the pool keeps a single object per path and all counts build up on
                // it.
                if (m_texturePool.TryGetValue(file, out pooled) && pooled != null)
                {
                    AddTextureRefCount(pooled, 1);
                    Common.Root.RunAction(action, pooled);
                    return;
                }
                if (AssetsUtils.m_extBytes == type)
                {
                    //bytes
                    TextAsset bin = retObject as TextAsset;
                    if (bin != null)
                    {
                        // Starts at zero size because LoadImage resizes the texture to the decoded
                        // image; the name is set to file so the name-keyed dead timers match this
                        // pool entry.
                        Texture2D texture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
                        texture.LoadImage(bin.bytes);
                        texture.name = file;//唯一标识
                        retobj = texture;
                        retObject = null;
                    }
                }
                else
                {
                    retobj = retObject;
                    // Unity's Object-to-bool conversion makes this true only for a live Texture2D,
                    // so other asset types keep their own names and get no config entry here.
                    if (retobj as Texture2D)
                    {
                        //唯一标识（path+name），
                        retobj.name = file;

                        #region 新添加功能 缓存texture的相关配置信息
                        string resourceFullPath = ResourcesUtils.GetAssetFullPath(file, type);
                        ImageConfigInfo configInfo = GetImageConfigByPath(resourceFullPath);
                        if (configInfo != null)
                        {
                            AddObjToImgCofigDict(retobj, configInfo);
                        }
                        #endregion
                    }
                }

                // If a bytes asset was not a TextAsset, retobj is still null from the failed pool
                // lookup, so null is pooled, the count step ignores it, and action receives null.
                m_texturePool[file] = retobj;
                AddTextureRefCount(retobj, 1);
                Common.Root.RunAction(action, retobj);
            }, null, true, AresResources.ClassesType.PREFAB);
        }
        else
        {
            // On a cache hit, the count rises and the callback is handed to RunAction before this
            // method returns, unlike the miss path.
            AddTextureRefCount(retobj);

            #region 新添加功能 缓存texture的相关配置信息
            // The config is looked up again on every hit, so textures decoded from bytes, which
            // get no config on the miss path, get one the first time they are reused.
            string resourceFullPath = ResourcesUtils.GetAssetFullPath(file, type);
            ImageConfigInfo configInfo = GetImageConfigByPath(resourceFullPath);
            if (configInfo != null)
            {
                AddObjToImgCofigDict(retobj, configInfo);
            }
            #endregion

            //缓存的资源　直接把回调函数设置为　调用 一次
            Common.Root.RunAction(action, retobj);
        }

        return true;
    }

    /// <summary>
    /// 同步加载（这个方面外部还是注意使用）
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    public static Texture2D SyncloadTexture(string file)
    {
        // error check
        if (string.IsNullOrEmpty(file))
        { return null; }

        Texture2D tex = null;
        Object outObj = null;

        // 解析拓展名
        string type = null;
        ExistTextureFile(file, out type);

        // outObj is read right after this call, so the result is whatever the callback has set by
        // then; if the callback has not run, null is pooled nothing and null is returned.
        if (!m_texturePool.TryGetValue(file, out outObj))
        {
            ResourcesManager.sharedInstance.SyncLoadAsset(file, type, (retObject) =>
            {
                if (AssetsUtils.m_extBytes == type)
                {
                    // 这里的bytes 默认就是jpg的标准二进制源文件
                    TextAsset bin = retObject as TextAsset;
                    if (bin != null)
                    {
                        Texture2D texture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
                        texture.LoadImage(bin.bytes);
                        texture.name = file;//唯一标识
                        outObj = texture;
                        retObject = null;
                    }
                }
                else
                {
                    outObj = retObject;
                    if (retObject as Texture2D)
                    {
                        //唯一标识（path+name），
                        outObj.name = file;
                    }
                }

                m_texturePool[file] = outObj;
            }, AresResources.ClassesType.NONE);
        }

        // Runs on both hit and miss, so each SyncloadTexture call needs exactly one matching
        // UnloadTexture.
        AddTextureRefCount(outObj);

        // type is null when no file with a known extension exists, and then no full path can be
        // built for the config lookup.
        if (null != outObj && !string.IsNullOrEmpty(file) && !string.IsNullOrEmpty(type))
        {
            string resourceFullPath = ResourcesUtils.GetAssetFullPath(file, type);
            ImageConfigInfo configInfo = GetImageConfigByPath(resourceFullPath);
            if (configInfo != null)
            {
                AddObjToImgCofigDict(outObj, configInfo);
            }
        }

        // A pooled object that is not a Texture2D yields null, even though its count was raised
        // above.
        tex = outObj as Texture2D;
        return tex;
    }

    /// <summary>
    /// 添加资源的refCount 如果之前未加载的资源，则调用解除Dead处理
    /// </summary>
    /// <param name="tex"></param>
    /// <param name="addref"></param>
    static void AddTextureRefCount(Object tex, uint addref = 1)
    {
        // Unity's overloaded null check also treats destroyed objects as null.
        if (tex == null) return;

        uint refcount = 0;
        m_texturesRefDict.TryGetValue(tex, out refcount);

        refcount += addref;
        // For example, a first load gives 0 + 1 = 1 and creates the entry; with addref 0, an
        // object never seen before is stored at 0 and its timer is left alone.
        m_texturesRefDict[tex] = refcount;

        // Clearing the pending timer lets a texture that is taken again within its lifetime
        // survive instead of being destroyed.
        if (refcount > 0)
        {
            //资源激活啦 解除Dead状态
            DelDeadTimeData(tex);
        }
    }

    /// <summary>
    /// 减少资源Count，如果减少到0 则为之附上计时器
    /// </summary>
    /// <param name="tex"></param>
    /// <param name="addref"></param>
    static void DelTextureRefCount(Object tex, uint addref = 1)
    {
        if (tex == null) return;
        uint refcount = 0;
        m_texturesRefDict.TryGetValue(tex, out refcount);

        // The count is unsigned, so anything at or below addref is clamped to 0 and a death timer
        // starts; for example, 3 minus 1 gives 2 and no timer, while 1 minus 1 gives 0 and
        // schedules release.
        if (refcount <= addref)
        {
            refcount = 0;
            //标识资源已经Dead状态
            AddDeadTimeData(tex);
        }
        else
        {
            refcount -= addref;
        }
        m_texturesRefDict[tex] = refcount;
    }

    /// <summary>
    /// 外部调用 卸载贴图资源的时候 记得释放引用哦(Mono主对象Clear的时候调用)
    /// 减少引用】
    /// </summary>
    /// <param name="tex"></param>
    public static void UnloadTexture(ref Texture2D tex)
    {
        // The ref parameter lets this null the caller's own variable, so the same field cannot
        // release a second reference by accident.
        if (tex != null)
        {
            DelTextureRefCount(tex);
            tex = null;
        }
    }

    /// <summary>
    /// 卸载使用到的贴图（Game主对象Clear的时候调用）
    /// </summary>
    /// <param name="mat"></param>
    public static void UnloadMaterial(Material mat)
    {
        if (mat != null)
        {
            //自动释放使用到 materials and objects . 
            List<Object> list = null;
            if (m_materialPool.TryGetValue(mat, out list))
            {
                // Each recorded texture loses one reference, which balances the two
                // SyncloadTexture calls made by SyncLoadBytesTexture; null mask entries are
                // skipped by UnloadTexture.
                m_materialPool.Remove(mat);

                for (int i = 0; i < list.Count; i++)
                {
                    Texture2D tex = list[i] as Texture2D;
                    UnloadTexture(ref tex);
                }
                list.Clear();
            }
            // The material is destroyed whether or not it was recorded; setting mat to null only
            // clears this method's copy of the parameter.
            UnityEngine.Object.Destroy(mat);
            mat = null;
        }
    }

    /// <summary>
    /// 得到资源类型与名字
    /// </summary>
    /// <param name="find_file"></param>
    /// <returns></returns>
    static string ExistTextureFile(string withoutExtPath, out string ext)
    {
        // Returns the first of withoutExtPath + png, jpg or bytes extension that exists; when none
        // does, both the returned path and ext are null.
        string path = null;
        ext = null;

        // 这里 的名称是没有拓展名的
        if (!string.IsNullOrEmpty(withoutExtPath))
        {
            // 这里暂时认为只会存在png或者jpg还有bytes
            ext = AssetsUtils.m_extPng;
            path = withoutExtPath + ext;
            // Existence is checked under the Assets/Resources prefix, but the returned path leaves
            // the prefix off.
            string temp = "Assets/Resources/" + path;
            if (!ResourcesUtils.ExistAsset(temp))
            {
                ext = AssetsUtils.m_extJpg;
                path = withoutExtPath + ext;
                temp = "Assets/Resources/" + path;
                if (!ResourcesUtils.ExistAsset(temp))
                {
                    ext = AssetsUtils.m_extBytes;
                    path = withoutExtPath + ext;
                    temp = "Assets/Resources/" + path;
                    if (!ResourcesUtils.ExistAsset(temp))
                    {
                        path = null;
                        ext = null;
                    }
                }
            }
        }

        return path;
    }


    /// <summary>
    /// 异步加载BytesTexture到Material（
    /// </summary>
    /// <param name="image"></param>
    public static void AsyncLoadBytesTexture(string image, string mask, System.Action<Object> action)
    {
        // Both lambdas share these flags, so whichever callback runs second can build the
        // material; loadedMask turns true even when the mask is missing, while loadedFile turns
        // true only for a loaded image.
        bool loadedFile = false;
        bool loadedMask = false; //遮罩是可选的
        AsyncLoadTexture(image, (retObject) =>
        {
            Texture2D texPic = retObject as Texture2D;
            if (null != texPic)
            {
                loadedFile = true;
            }
            else
            {
                ULogFile.sharedInstance.LogError("can not find:" + image);
            }

            // For example, if the image arrives first, loadedMask is still false, so only the
            // image reference is released; the mask callback then finds both flags true and builds
            // the material.
            if (loadedFile && loadedMask)
            {
                // SyncLoadBytesTexture fetches both textures from the pool and takes its own
                // references, so this callback's reference can be released right afterwards.
                Material mat = SyncLoadBytesTexture(image, mask);
                Root.RunAction(action, mat);
                UnloadTexture(ref texPic);
            }
            else
            {
                UnloadTexture(ref texPic);
            }
        });

        AsyncLoadTexture(mask, (retObject) =>
        {
            Texture2D texMask = retObject as Texture2D;
            loadedMask = true;
            if (null == texMask)
            {
                ULogFile.sharedInstance.LogError("can not find:" + mask);
            }

            if (loadedFile && loadedMask)
            {
                Material mat = SyncLoadBytesTexture(image, mask);
                Root.RunAction(action, mat);
                UnloadTexture(ref texMask);
            }
            else
            {
                UnloadTexture(ref texMask);
            }
        });
    }

    /// <summary>
    /// 同步加载BytesTexture到Material
    /// </summary>
    /// <param name="image"></param>
    private static Material SyncLoadBytesTexture(string image, string mask)
    {
        // Both names must be non-empty, although a missing mask texture still yields a material
        // without _AlphaTex.
        if (string.IsNullOrEmpty(image) || string.IsNullOrEmpty(mask))
        { return null; }

        Material mat = null; //确保这些资源的平安，请使用Game类统一卸载

        //先找到shader
        Shader shaderMergeRGBA = Shader.Find("Ares/UI/MergeRGBA");
        // Without the shader, nothing is loaded and no references are taken.
        if (shaderMergeRGBA == null)
        {
            ULogFile.sharedInstance.LogError("can not find shader Ares/UI/MergeRGBA");
            return null;
        }

        //创建材质球
        Texture2D texPic = SyncloadTexture(image);
        Texture2D texMask = SyncloadTexture(mask);
        mat = new Material(shaderMergeRGBA);
        mat.mainTexture = texPic;//主贴图
        if (texMask != null) mat.SetTexture("_AlphaTex", texMask);


        //记录材质　和他的物体　－用来后面作统一卸载
        List<Object> objs = new List<Object>();
        // Both entries are recorded even when null, so that UnloadMaterial releases exactly the
        // references taken here.
        objs.Add(texPic);
        objs.Add(texMask);
        // Every call creates a new Material, so this key is never already present.
        m_materialPool.Add(mat, objs);//记录到物体池

        return mat;
    }

    /// <summary>
    /// 加载材质球
    /// </summary>
    /// <param name="path"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static void AsyncLoadMaterialWithDefaultMask(string path, string name, System.Action<Object> action)
    {
        // The mask is shared per folder and no separator is inserted, so path must end with one:
        // "UI/Cards/" with "Hero" gives image "UI/Cards/Hero" and mask "UI/Cards/Mask".
        string pic = path + name;
        AsyncLoadBytesTexture(pic, path + "Mask", action);
    }


    /// <summary>
    /// 获得npc名字对应的头像图片信息
    /// </summary>
    /// <param name="content_i"></param>
    /// <returns></returns>
    public static HeadTexInfo GetNpcHeadInfo(string name)
    {
        HeadTexInfo ret = null;
        // A linear search that returns the first entry whose m_originfile matches, or null; it
        // expects InitNpcImageInfo to have filled the list first.
        for (int i = 0; i < m_listNpcImageInfo.Count; i++)
        {
            if (m_listNpcImageInfo[i].m_originfile == name)
            {
                ret = m_listNpcImageInfo[i];
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// 初始化头像图片的信息（位置，大小，文件名）
    /// </summary>
    public static void InitNpcImageInfo()
    {

        // Replaces the whole list; when the loader returns null, only an error is logged.
        m_listNpcImageInfo = ResourcesUtils.LoadNpcImageConfig(FileUtils.ASSETSPATH + "/HeadClip.xml");
        if (null == m_listNpcImageInfo)
        {
            ULogFile.sharedInstance.LogError("can not find " + FileUtils.ASSETSPATH + "/HeadClip.xml");
        }
    }

    /// <summary>
    /// 初始化所有图片的信息（该信息由美术文件驱动）
    /// </summary>
    public static void InitImageConfigInfo()
    {
        // Keys are full asset paths of the form GetAssetFullPath builds, which is how the load
        // methods look entries up.
        m_imageConfigInfoDict = ResourcesUtils.LoadImageConfigFromBin(FileUtils.ASSETSPATH + "/ImageConfig.bin");
        if (null == m_imageConfigInfoDict)
        {
            ULogFile.sharedInstance.LogError("can not find " + FileUtils.ASSETSPATH + "/ImageConfig.bin");
            Debug.LogError("can not find " + FileUtils.ASSETSPATH + "/ImageConfig.bin");
        }
    }

    /// <summary>
    /// 通过Path得到图片的配置信息
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static ImageConfigInfo GetImageConfigByPath(string path)
    {
        ImageConfigInfo ret = null;

        // Returns null instead of failing when InitImageConfigInfo has not run or has not loaded
        // the file.
        if (null != m_imageConfigInfoDict && m_imageConfigInfoDict.ContainsKey(path))
        {
            ret = m_imageConfigInfoDict[path];
        }

        return ret;
    }

    /// <summary>
    /// 通过图片对象得到相关配置信息
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static ImageConfigInfo GetImageConfigByObj(Object obj)
    {
        ImageConfigInfo configInfo = null;

        // Only objects linked by AddObjToImgCofigDict are found; each miss logs an error,
        // including before any texture has loaded.
        if (null != m_imgConfigObjDict && m_imgConfigObjDict.ContainsKey(obj))
        {
            configInfo = m_imgConfigObjDict[obj];
        }
        if (null == configInfo)
        {
            Debug.LogError("GetImageConfigByObj return null , obj=" + obj);
        }
        return configInfo;
    }

    /// <summary>
    /// 通过图片对象和配置信息设置相应UI的参数
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="obj"></param>
    public static void ResizeUIByObj(UITexture ui, Object obj)
    {
        ImageConfigInfo configInfo = GetImageConfigByObj(obj);
        // On a config miss, the widget keeps its current size.
        if (null != configInfo && null != ui)
        {
            // Sets the widget to the image's original dimensions from the config, not to the
            // loaded texture's size.
            ui.width = configInfo.m_originWidth;
            ui.height = configInfo.m_originHeight;
        }
    }

    /// <summary>
    /// 添加键值对
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="info"></param>
    public static void AddObjToImgCofigDict(Object obj, ImageConfigInfo info)
    {
        // Created lazily on the first link; linking an object again overwrites its earlier config.
        if (null == m_imgConfigObjDict)
        {
            m_imgConfigObjDict = new Dictionary<Object, ImageConfigInfo>();
        }
        if (!m_imgConfigObjDict.ContainsKey(obj))
        {
            m_imgConfigObjDict.Add(obj, info);
        }
        else
        {
            m_imgConfigObjDict[obj] = info;
        }
    }


    /// <summary>
    /// 不释放npc贴图
    /// </summary>
    public static void Clear()
    {
    }

    /// <summary>
    /// 清除贴图
    /// </summary>
    public static void Sweep(int mapid)
    {
        // A copy is iterated so that entries can be removed from the live pool inside the loop.
        Dictionary<string, Object> Clean = new Dictionary<string, Object>(m_texturePool);
        // Material records are reset; counts are dropped only for textures leaving the pool, so
        // kept textures stay tracked.
        m_materialPool.Clear();
        ListString unclean = new ListString();

        // Only names that exactly match pool keys are kept; every other pooled path is dropped
        // below.
        List<string> usingNpcTexture = PelnoTra.Scene.GetAllNpcTextureOfMap(mapid);
        for (int i = 0; usingNpcTexture != null && i < usingNpcTexture.Count; ++i)
        {
            string key = usingNpcTexture[i];

            if (Clean.ContainsKey(key))
            {
                Clean.Remove(key);
            }
            else
            {
                unclean.Add(key);
            }
        }

        ListString texAll = new ListString();
        texAll.AddRange(Clean.Keys);
        // Dropped objects leave the pool and the count table only; nothing is destroyed here, and
        // a pending death timer for one later finds no pool entry, so ClearObjReference does
        // nothing.
        for (int i = 0; i < texAll.Count; ++i)
        {
            Object dropped = null;
            if (m_texturePool.TryGetValue(texAll[i], out dropped) && null != dropped)
            {
                m_texturesRefDict.Remove(dropped);
            }
            m_texturePool.Remove(texAll[i]);
        }
    }

    //计时释放贴图的计数器
    private static float ms_resLifeTime = 10.0f; //当某个资源Disable之后存活周期 单位：Second
    /// <summary>
    /// This is the clock period; with a 10-second lifetime, a texture usually ends after about two
    /// ticks.
    /// </summary>
    private static float ms_loopInterval = 5.0f; //检测过程的时间间隔 单位：Second
    //////////////////////////////////////////////////////////////////////////
    private static float ms_realInterval = 0.0f; //c存储每次检测的真实间隔时间
    /// <summary>
    /// Caching the delegate means each tick's Remove call reuses it rather than allocating a new
    /// one.
    /// </summary>
    static System.Func<string, float, bool> _func_CompareObj = null;
    public static System.Func<string, float, bool> func_CompareObj
    {
        get
        {
            if (null == _func_CompareObj)
            {
                _func_CompareObj = new System.Func<string, float, bool>(Compare);
            }
            return _func_CompareObj;
        }
    }

    //存放资源的带引用次数数组 [资源的名字，  到死亡时间的长度（从资源置为 【0】 的时间点开始计时）]
    private static Common.CommonHelper.ContainerUtils.DictionaryOptimised_NormalType<string, float> ms_resDeadTime = null;
    //自动毁坏资源的时钟
    private static Common.CommonHelper.Clocks ms_resDeadClock = null;

    /// <summary>
    /// 检查并且初始化资源池数据管理器
    /// </summary>
    public static void AutoCheckInitTextureLoaderCtrl()
    {
        // Created lazily, and reached from every timer add or delete, so the first change to a
        // reference count also creates the clock.
        if (null == ms_resDeadTime)
        {
            ms_resDeadTime = new Common.CommonHelper.ContainerUtils.DictionaryOptimised_NormalType<string, float>();
        }

        if (null == ms_resDeadClock)
        {
            // The clock fires PoolCtrlTimerCallBack at the ms_loopInterval period.
            ms_resDeadClock = new Common.CommonHelper.Clocks(ms_loopInterval, false, null, PoolCtrlTimerCallBack);
        }
    }

    /// <summary>
    /// 初始化 开启心跳驱动
    /// </summary>
    /// <param name="deltaTime"></param>
    public static void TextureLoaderCtrlTick(float deltaTime)
    {
        // The clock advances only when this is called with the frame's delta, so no death timer
        // runs down otherwise.
        if (null != ms_resDeadClock)
        {
            ms_resDeadClock.TimesUp(deltaTime);
        }
    }
    /// <summary>
    /// 停止心跳驱动
    /// </summary>
    public static void StopTextureLoaderCtrlTick()
    {
        if (null != ms_resDeadClock)
        {
            ms_resDeadClock.StopAlarm();
            // After this, the next reference change recreates the clock through
            // AutoCheckInitTextureLoaderCtrl.
            ms_resDeadClock = null;
        }
    }

    /// <summary>
    /// 当Texture存在引用状态的时候 删除其Dead计数器
    /// </summary>
    /// <param name="obj"></param>
    private static void DelDeadTimeData(Object obj)
    {
        TextureLoader.AutoCheckInitTextureLoaderCtrl();
        // Timers are keyed by object name, which matches the pool key only for textures renamed
        // during loading; objects with empty names are ignored.
        string key = obj.name;

        if (!string.IsNullOrEmpty(key))
        {
            float outData = 0.0f;
            if (ms_resDeadTime.TryGetValue(key, out outData))
            {
                ms_resDeadTime.Remove(key);
            }
        }
    }

    /// <summary>
    /// 增加死亡过程时间 （一般该对像是被置为NoInverence状态）
    /// </summary>
    /// <param name="obj"></param>
    private static void AddDeadTimeData(Object obj)
    {
        TextureLoader.AutoCheckInitTextureLoaderCtrl();
        string key = obj.name;

        if (!string.IsNullOrEmpty(key))
        {
            // Each new timer starts with the full ms_resLifeTime of seconds.
            ms_resDeadTime.Add(key, ms_resLifeTime);
        }
    }

    //循环体体为资源变成NoReferent状态之后的计时器
    private static bool Compare(string k, float v)
    {
        // For example, a timer at 10 with a 5-second interval drops to 5 and returns false; on the
        // next tick 5 - 5 = 0, so ClearObjReference runs and the method returns true.
        if (v - ms_realInterval <= 0)
        {   //毁坏体贴图
            ClearObjReference(k);
            return true;
        }
        ms_resDeadTime[k] = v - ms_realInterval;
        return false;
    }

    /// <summary>
    /// 体贴图的回调函数 定时器(自己做补偿啦。。。毕竟很多零碎的工作完成需要时间。。就交给修正啦。。。)
    /// </summary>
    private static void PoolCtrlTimerCallBack()
    {
        // Compare's fixed signature cannot take the elapsed time, so the clock's measured interval
        // is placed in this static field before Remove visits each timer.
        ms_realInterval = ms_resDeadClock.lastInterval;
        ms_resDeadTime.Remove(func_CompareObj);
    }


    /// <summary>
    /// 毁坏体贴图
    /// </summary>
    /// <param name="objName"></param>
    private static void ClearObjReference(string objName)
    {
        //Off material and texture reference
        Object city_img_obj = null;
        // Removes the object from the pool, the count table and the config map, so a later load of
        // the same path starts fresh.
        if (null != m_texturePool && m_texturePool.TryGetValue(objName, out city_img_obj))
        {
            m_texturePool.Remove(objName);
            if (null != city_img_obj)
            {
                if (null != m_texturesRefDict && m_texturesRefDict.ContainsKey(city_img_obj))
                {
                    m_texturesRefDict.Remove(city_img_obj);
                }
                if (null != m_imgConfigObjDict && m_imgConfigObjDict.ContainsKey(city_img_obj))
                {
                    m_imgConfigObjDict.Remove(city_img_obj);
                }

                //unity资源释放资源 一般不建议 （）
                string ext = null;
                // The extension is probed again from the name: textures decoded from bytes were
                // created with new Texture2D and so are destroyed, while loaded assets go through
                // Resources.UnloadAsset.
                ExistTextureFile(objName, out ext);
                if (AssetsUtils.m_extBytes == ext)
                {
                    UnityEngine.Object.Destroy(city_img_obj);
                }
                else
                {
                    Resources.UnloadAsset(city_img_obj);
                }
            }
            city_img_obj = null;

        }
    }
}
