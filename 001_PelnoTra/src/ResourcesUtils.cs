/*
 * Reads and writes a binary resource configuration that maps each original asset path to a packed
 * asset file keyed by a numeric code, and answers questions about those assets at load time.
 * SaveResourcesFLSByClasses writes the record layout that LoadResourcesConfiguration reads back.
 * The loader works out each entry's packed asset path from its type and original directory, and
 * AdjustAssetsAbsolutePath then puts a root directory in front of those paths. The lookup helpers
 * use ResourcesManager's shared origin-to-entry map and its async action queues to tell whether an
 * asset exists or is already loading. HandleModelAnim and the clip helpers share
 * ResourcesManager.m_dicAnimClips: base and morphed player bodies fill it, and other model parts
 * later copy clips from it.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.IO;
using UnityEngine;
using PelnoTra;

using Common;
using AresResources;

/// <summary>
/// Every member is static, so the class is used only as a namespace for these helpers.
/// </summary>
public class ResourcesUtils
{



    #region 保存缓存资源信息
    // 测试信息
    public static Common.StringHashGen m_currHashGen = new Common.StringHashGen(2147483647u);
    /// <summary>
    /// Only PrintMemoryCache reads this flag; while it is false, that method writes nothing.
    /// </summary>
    public static bool m_bTestLog = false;

    //保存缓存资源
    public static void SaveResourcesFLSByClasses(ResourcesClasses res, string filePath)
    {
        // Any existing file is deleted first, so the output never holds leftover bytes from an
        // older, longer configuration.
        if (File.Exists(filePath))
            File.Delete(filePath);

        FileStream fsPath = File.Open(filePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);
        BinaryWriter writer = new BinaryWriter(fsPath);

        if (writer != null)
        {
            // The entry count comes first because LoadResourcesConfiguration reads exactly this
            // many records after it skips the header string that follows.
            writer.Write(res.m_fileList.Count);

            writer.Write("//type,code, assetsRoot, filename, originhash, assetshash");
            foreach (var ele in res.m_fileList)
            {
                // newCode ends up as m_fileCode when the asset file name (without extension)
                // parses as a uint, and as 0 otherwise; for example, "Assets/x/123.unity3d" gives
                // m_fileCode, while "Assets/x/body.unity3d" gives 0, which the loader reads as
                // "use m_fileCode".
                string assetFileName = System.IO.Path.GetFileNameWithoutExtension(ele.Value.m_assetsPath);
                uint newCode = 0;
                bool bSuc = uint.TryParse(assetFileName, out newCode);
                if(bSuc)
                {
                    if(newCode != ele.Value.m_fileCode)
                    {
                        newCode = ele.Value.m_fileCode;
                    }
                }
                
                // The record layout is type, file code, asset id, origin directory, origin file
                // name, and it must stay in step with the read order in
                // LoadResourcesConfiguration.
                writer.Write((int)ele.Value.m_type);
                writer.Write(ele.Value.m_fileCode);
                writer.Write(newCode);
                //filepath -> code
                string oriFileName = Path.GetFileName(ele.Value.m_originPath);
                // This splits the origin path into a directory part and a file name by removing
                // the name, and the loader joins the two parts back together.
                string oriPath = ele.Value.m_originPath.Replace(oriFileName,"");
                writer.Write(oriPath);
                writer.Write(oriFileName);
            }
            // The writer and the stream are closed here only on success; the loader reads the file
            // in a separate call.
            writer.Flush();
            writer.Close();
            fsPath.Close();
            writer = null;
        }
    }
    #endregion

    #region 读写ResourcesClasses配置文件
    /// <summary>
    /// Uses FileUtils.ASSETSPATH as the root directory.
    /// </summary>
    public static bool AdjustAssetsAbsolutePath(ResourcesClasses resClasses)
    {
        return AdjustAssetsAbsolutePath(resClasses, FileUtils.ASSETSPATH);
    }

    /// <summary>
    /// Returns false and logs when the configuration is null or empty; otherwise it rewrites every
    /// entry and returns true. Each call adds the root again, so a configuration must pass through
    /// this only once.
    /// </summary>
    public static bool AdjustAssetsAbsolutePath(ResourcesClasses resClasses, string pathHead)
    {
        bool bSomeFileFailed = true;
        if(resClasses == null || resClasses.m_fileList.Count == 0)
        {
            ULogFile.sharedInstance.LogErrorEx("AssetsLog", "AdjustAssetsAbsolutePath Failed! resClasses:{0}",
                resClasses == null ? 0 : resClasses.m_fileList.Count);
            return false;
        }
        // The keys are copied first because the loop writes back into m_fileList, and writing to a
        // dictionary while enumerating it would throw.
        List<uint> keys = new List<uint>(resClasses.m_fileList.Keys);
        keys.ForEach(delegate(uint key)
        {
            
            FileClasses fileClasses = resClasses.m_fileList[key];
            // Path.Combine drops pathHead when m_assetsPath is already rooted; otherwise
            // "Assets/Scenes/7.unity3d" under root "/data" becomes
            // "/data/Assets/Scenes/7.unity3d", and the next line turns any backslashes into
            // forward slashes.
            fileClasses.m_assetsPath = Path.Combine(pathHead, fileClasses.m_assetsPath);
            fileClasses.m_assetsPath = fileClasses.m_assetsPath.Replace('\\', '/');
            resClasses.m_fileList[key] = fileClasses;
            
        });
        return bSomeFileFailed;
    }
    
    //加载配置文件，并提供原始文件-->打包文件的转换
    public static bool LoadResourcesConfiguration(string classesPath, out ResourcesClasses resClasses,
        out List<FileClasses> listFileClasses, Dictionary<string, FileClasses> dicFileClasses = null)
    {
        bool bSomeFileFailed = true;
        resClasses = null;
        listFileClasses = null;
        if (resClasses == null && File.Exists(classesPath))
        {
            try
            {
                using (FileStream fs = File.Open(classesPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    BinaryReader reader = new BinaryReader(fs);
                    if (reader != null)
                    {
                        resClasses = new ResourcesClasses();
                        listFileClasses = new List<FileClasses>();

                        int count = reader.ReadInt32();
                        // Skips the header string written by SaveResourcesFLSByClasses.
                        reader.ReadString();
                        int i = 0;
                        while (i++ < count)
                        {
                            FileClasses fileClasses = new FileClasses();

                            fileClasses.m_type = (ClassesType)reader.ReadInt32();
                            fileClasses.m_fileCode = reader.ReadUInt32();
                            uint assetFileID = reader.ReadUInt32();
                            //文件路径+StreamingAssets或Assets/Resources
                            string oriPath = reader.ReadString();
                            string oriFileName = reader.ReadString();
                            fileClasses.m_originPath = oriPath + oriFileName;
                            // An asset id of 0 means the saved asset name was not numeric, so the
                            // file code becomes the packed file's name.
                            if (assetFileID == 0)
                            {
                                assetFileID = fileClasses.m_fileCode;
                            }
                            // Streaming assets keep their origin path. Levels go to Assets/Scenes.
                            // UI sits under a fixed Panel folder. Everything else stays in its
                            // origin directory; for example, origin "Assets/Resources/Models/"
                            // with id 123 becomes "Assets/Resources/Models/123.unity3d".
                            if (fileClasses.m_type == ClassesType.STREAMINGASSETS)
                            {
                                fileClasses.m_assetsPath = fileClasses.m_originPath;
                            }
                            else if(fileClasses.m_type == ClassesType.LEVEL)
                            {
                                fileClasses.m_assetsPath = "Assets/Scenes/" + assetFileID.ToString() + ".unity3d";
                            }
                            else if (oriPath.StartsWith("Assets/Resources/UI"))
                            {
                                //UI的资源名需要是assetInfoKeyID
                                fileClasses.m_assetsPath = "Assets/Resources/UI/Panel/" + assetFileID.ToString() + ".unity3d";
                            }
                            else
                            {
                                fileClasses.m_assetsPath = oriPath + assetFileID.ToString() + ".unity3d";
                            }

                            listFileClasses.Add(fileClasses);
                            // On a duplicate code, the first entry stays in m_fileList and the
                            // later one is only logged, which is why the count check below can
                            // report a mismatch.
                            if (resClasses.m_fileList.ContainsKey(assetFileID))
                            {
                                FileClasses findFileClasses = resClasses.m_fileList[fileClasses.m_fileCode];
                                ULogFile.sharedInstance.LogError(string.Format("exist hash code! file1:{0}, file2:{1}, code:{2}",
                                    fileClasses.m_originPath, findFileClasses.m_originPath, fileClasses.m_fileCode));
                            }
                            else
                            {
                                resClasses.m_fileList.Add(fileClasses.m_fileCode, fileClasses);
                            }
                            //Dictionary[OriginFilePath, FileClasses]
                            if (dicFileClasses != null && !string.IsNullOrEmpty(fileClasses.m_originPath))
                            {
                                // Origin paths map to their entries with last-write-wins, so a
                                // duplicate replaces the earlier entry here even though m_fileList
                                // keeps the first.
                                dicFileClasses[fileClasses.m_originPath] = fileClasses;
                            }
                        }
                        if (count != resClasses.m_fileList.Count)
                        {
                            ULogFile.sharedInstance.LogError(string.Format("Load config count error! read count:{0}, curr count:{1}", count, resClasses.m_fileList.Count));
                        }
                    }
                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                ULogFile.sharedInstance.LogErrorEx("AssetsLog", "Load Resources Classes Failed! File:{0}, error:{1}",
                    classesPath, ex);
                bSomeFileFailed = false;
            }
            finally
            {
                if (listFileClasses != null)
                {
                    // Runs on success and on failure, shrinking whatever list was built to its
                    // final size.
                    listFileClasses.TrimExcess();
                }
            }
        }
        else
        {
            ULogFile.sharedInstance.LogErrorEx("AssetsLog", "Load Resources Classes Failed! File:{0} NOT EXIST!", classesPath);
            bSomeFileFailed = false;
        }
        return bSomeFileFailed;
    }

    #endregion


    #region LoadAsset 有关的辅助方法
    /// <summary>
    /// 根据相对路径和扩展名获取完整路径
    /// </summary>
    public static string GetAssetFullPath(string relatePath, string extension)
    {
        // "Models/a" with ".prefab" becomes "Assets/Resources/Models/a.prefab", while a path
        // already starting with "Assets/" only gets the extension.
        if (!relatePath.StartsWith("Assets/"))
        { return "Assets/Resources/" + relatePath + extension; }
        return relatePath + extension;
    }

    /// <summary>
    /// Returns true only when the model path is classified and a "player_" index is extracted; any
    /// other path returns false without touching the clip cache.
    /// </summary>
    public static bool HandleModelAnim(AsyncActionItem item)
    {
        bool successed = false;

        // 找到属于它的Animation，从Resources目录加载来的是Asset;
        if (item != null)
        {
            // The Resources prefix and the prefab extension are removed so that
            // ModelPathMan.ClassifyResource and the index parse below work on the bare resource
            // name.
            string resPath = item.m_fileClasses.m_originPath.Replace("Assets/Resources/", "");
            resPath = resPath.Replace(AssetsUtils.m_extPrefab, "");
            string modelPath = null;
            string modelFile = null;
            Career m_modelType = Career.Undefine;
            bool bSucced = ModelPathMan.ClassifyResource(resPath, out modelPath, out modelFile, out m_modelType);

            #region 加载时做缓存
            if (bSucced)
            {
                ModelPathMan.PlayerModelPathGroup group = ModelPathMan.s_playerModelPathGroup[(int)m_modelType];
                string baseModelPath = group.baseBodyPath + AssetsUtils.m_extPrefab;
                string morphModelPath = group.morphedBodyPath + AssetsUtils.m_extPrefab;

                int modelIndex = 0;
                //截取index
                int modelIndexStartPos = resPath.LastIndexOf("player_");
                if (modelIndexStartPos != -1)
                {
                    string subStr = resPath.Substring(modelIndexStartPos);
                    string[] strArray = subStr.Split(new char[] { '_' });
                    if (strArray.Length == 3)
                    {
                        int.TryParse(strArray[2], out modelIndex);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

                // Base and morphed bodies supply clips to the cache, while any other part receives
                // clips from it, so a body must load before its parts can get animations.
                if (item.m_fileClasses.m_originPath.Contains(morphModelPath))
                {
                    CacheAnimClips(item.m_retObject, m_modelType, ResourcesManager.m_dicAnimClips, modelIndex);
                }
                else if (item.m_fileClasses.m_originPath.Contains(baseModelPath))
                {
                    CacheAnimClips(item.m_retObject, m_modelType, ResourcesManager.m_dicAnimClips, modelIndex);
                }
                else
                {
                    AppendAnimClips(item.m_retObject, m_modelType, ResourcesManager.m_dicAnimClips, modelIndex);
                }
                successed = true;
            }
            #endregion
        }
        return successed;
    }

    /// <summary>
    /// Each call appends the clips named in ResourcesManager.listAnimClipsName that the model's
    /// Animation has, so caching the same body twice adds the clips twice.
    /// </summary>
    private static void CacheAnimClips(UnityEngine.Object obj, Career career, Dictionary<int, List<UnityEngine.AnimationClip>> clipsCache, int index)
    {
        GameObject modelPart = obj as GameObject;
        if (career == Career.Undefine || clipsCache == null || modelPart == null)
        {
            return;
        }
        // Indices of 100 or more get a separate cache slot; for example, career value 2 with index
        // 105 uses key 102, and with index 5 it uses key 2.
        int modelType = (index < 100) ? 0 : 100;
        Animation anim = modelPart.GetComponent<Animation>();
        if (anim != null)
        {
            List<AnimationClip> clipsList = null;
            int careerKey = (int)career + modelType;
            if (!clipsCache.TryGetValue(careerKey, out clipsList))
            {
                clipsList = new List<AnimationClip>();
                clipsCache[careerKey] = clipsList;
            }
            string clipName = null;
            for (int i = 0; i < ResourcesManager.listAnimClipsName.Count; i++)
            {
                clipName = ResourcesManager.listAnimClipsName[i];
                AnimationClip clip = anim.GetClip(clipName);
                if (clip != null)
                {
                    clipsList.Add(clip);
                }
            }
        }
    }

    /// <summary>
    /// Parses the index from fullPath the same way HandleModelAnim does, but without stripping the
    /// Resources prefix or the extension, then copies the cached clips.
    /// </summary>
    public static void AppendAnimClips(UnityEngine.Object obj, string fullPath, Dictionary<int, List<UnityEngine.AnimationClip>> clipsCache)
    {
        string modelPath = null;
        string modelFile = null;
        Career modelType = Career.Undefine;
        bool bSucced = ModelPathMan.ClassifyResource(fullPath, out modelPath, out modelFile, out modelType);

        if (bSucced)
        {
            int modelIndex = 0;
            //截取index
            int modelIndexStartPos = fullPath.LastIndexOf("player_");
            if (modelIndexStartPos != -1)
            {
                string subStr = fullPath.Substring(modelIndexStartPos);
                string[] strArray = subStr.Split(new char[] {'_'});
                if (strArray.Length == 3)
                {
                    int.TryParse(strArray[2], out modelIndex);
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
            AppendAnimClips(obj, modelType, clipsCache, modelIndex);
        }
    }

    /// <summary>
    /// Adds each cached clip under its own name to the model's Animation; it does nothing when no
    /// body has filled the matching career key yet.
    /// </summary>
    private static void AppendAnimClips(UnityEngine.Object obj, Career career, Dictionary<int, List<UnityEngine.AnimationClip>> clipsCache, int index)
    {
        GameObject modelPart = obj as GameObject;
        if (career == Career.Undefine || clipsCache == null || modelPart == null)
        {
            return;
        }
        int modelType = (index < 100) ? 0 : 100;
        Animation anim = modelPart.GetComponent<Animation>();
        if (anim != null)
        {
            List<AnimationClip> clipsList = null;
            int careerKey = (int)career + modelType;
            if (clipsCache.TryGetValue(careerKey, out clipsList))
            {
                for (int i = 0; i < clipsList.Count; i++)
                {
                    AnimationClip clip = clipsList[i];
                    anim.AddClip(clip, clip.name);
                }
            }
        }
    }
    
    //判断资源是否存在
    public static bool ExistAsset(string relateFilePath, string extension)
    {
        string fullFilePath = GetAssetFullPath(relateFilePath, extension);
        return ExistAsset(fullFilePath);
    }

    /// <summary>
    /// When the configuration has no usable entry, the raw path counts as present if that file
    /// exists on disk, which also covers Default paths.
    /// </summary>
    public static bool ExistAsset(string fullFilePath)
    {
        bool bExistAsset = false;
        FileClasses fileClasses = null;
        bExistAsset = ExistAsset(fullFilePath, out fileClasses);
        fileClasses = null;
        //如果配置里面没有，则在原始文件存在时认为可用
        if (!bExistAsset)
        {
            bExistAsset = File.Exists(fullFilePath);
        }
        return bExistAsset;
    }

    public static bool ExistAsset(string fullFilePath, out FileClasses outFileClasses)
    {
        outFileClasses = null;
        bool bExistAsset = false;

        // Default-prefixed paths are never looked up in the configuration and always report false
        // here.
        if (fullFilePath.StartsWith("Default/") || fullFilePath.StartsWith("Assets/Resources/Default"))
            return bExistAsset;

        string realFilePath = fullFilePath;
        // A hit in assetsMapFiles redirects the existence check to the packed file; outFileClasses
        // is returned even when that file turns out to be missing.
        if (ResourcesManager.sharedInstance.assetsMapFiles != null &&
            ResourcesManager.sharedInstance.assetsMapFiles.TryGetValue(fullFilePath, out outFileClasses))
        {
            // 不是本地资源，而是可用资源
            realFilePath = outFileClasses.m_assetsPath;
        }

        #region ERROR CODE
        bExistAsset = File.Exists(realFilePath);
        if (!bExistAsset)
        {
            ULogFile.sharedInstance.LogEx("AssetsLog", "AsyncLoadAsset--FileFile:{0} not exist!",
                realFilePath);
        }
        #endregion

        return bExistAsset;
    }

    //判断资源是否已经发送异步
    public static bool IsLoadingAsset(string assetsPath, out AsyncActionItem outActionItem)
    {
        bool bLoading = false;
        outActionItem = null;
        if (string.IsNullOrEmpty(assetsPath))
            return bLoading;

        ListUInt64 allActionIDs = ResourcesManager.sharedInstance.listDelegateActionIDs;
        AsyncActionQueueGroup allDelegateActions = ResourcesManager.sharedInstance.dicDelegateActions;

        for (int i = 0; i < allActionIDs.Count; ++i)
        {
            ulong actionID = allActionIDs[i];
            AsyncActionQueue actionQueue = null;
            if (allDelegateActions.TryGetValue(actionID, out actionQueue))
            {
                //within async queue or running.
                if (actionQueue.IsLoading(assetsPath, out outActionItem))
                {
                    bLoading = true;
                    break;
                }
            }
        }
        if (!bLoading)
        {
            // A match found only in the unload queue still returns true but with a null item, so
            // callers must not assume a true result comes with an item.
            bLoading = ResourcesManager.sharedInstance.m_listUnloadAsyncAction.IsLoading(assetsPath, out outActionItem);
            if (bLoading)
            {
                ULogFile.sharedInstance.LogErrorEx("AssetsLog", "ResourcesUtils.IsLoadingAsset failed in unload async action");
            }
            outActionItem = null;
        }

        return bLoading;
    }
    /// <summary>
    /// Logs current and free memory along with the file being loaded, but only while m_bTestLog is
    /// set.
    /// </summary>
    public static void PrintMemoryCache(string logLocation = "", string currLoadFile = "", UnityEngine.Object obj = null)
    {
        if (m_bTestLog)
        {
            ULogFile.sharedInstance.LogEx("MemoryLog", " logLocation:" + logLocation
                + "\n Curr:" + MemoryInfoPlugin.GetAppUsedMemoryString()
                + " Free:" + MemoryInfoPlugin.GetFreeMemoryString()
                + "\n File:" + currLoadFile);
        }
        return;
    }
    #endregion

    #region Test 用的方法
    public static void LoadMainScene()
    {
        // Loads the scene named "Main" by name through the older Application.LoadLevel API.
        Application.LoadLevel("Main");
    }

    public static void LoadOffScene()
    {
        Application.LoadLevel("Off");
    }

    /// <summary>
    /// Returns null when the file is missing and an empty list when the XML has no root children.
    /// Each child element yields one entry, and any top, bottom, left or right attribute that fails
    /// to parse is left at 0.
    /// </summary>
    public static List<HeadTexInfo> LoadNpcImageConfig(string filePath)
    {
        if (!File.Exists(filePath)) { return null; }
        List<HeadTexInfo> HeadImgTopLeftList = new List<HeadTexInfo>();
        var parser = Mono.Xml.MonoXmlUtils.LoadXml(filePath);
        if (parser != null)
        {
            SecurityElement element = parser.ToXml();
            if (element != null)
            {
                if (element.Children != null)
                {
                    int elementCount = element.Children.Count;
                    for (int i = 0; i < elementCount; i++)
                    {
                        SecurityElement inow = element.Children[i] as SecurityElement;
                        if (inow == null)
                        { continue; }
                        HeadTexInfo pHeadTexInfo = new HeadTexInfo();
                        pHeadTexInfo.m_originfile = inow.Attribute("origin");
                        float.TryParse(inow.Attribute("top"), out pHeadTexInfo.headImageTop);
                        float.TryParse(inow.Attribute("bottom"), out pHeadTexInfo.headImageBottom);
                        float.TryParse(inow.Attribute("left"), out pHeadTexInfo.headImageLeft);
                        float.TryParse(inow.Attribute("right"), out pHeadTexInfo.headImageRight);
                        HeadImgTopLeftList.Add(pHeadTexInfo);
                    }

                }
            }
        }
        return HeadImgTopLeftList;
    }

    /// <summary>
    /// Each record is a 4-byte length read with BitConverter in machine byte order, followed by
    /// that many bytes of text in the system default encoding shaped as "name,width,height". For
    /// example, "hero.png,256,128" maps "hero.png" to 256 by 128.
    /// </summary>
    public static Dictionary<string, ImageConfigInfo> LoadImageConfigFromBin(string filePath)
    {
        if (!File.Exists(filePath))
        {
            return null;
        }
        Dictionary<string, ImageConfigInfo> m_dicImageConfig = new Dictionary<string, ImageConfigInfo>();

        using (FileStream ReadStreamTopLeft = File.Open(filePath, FileMode.Open, FileAccess.Read))
        {
            int length = 0;
            int temp = 0;
            string retString = string.Empty;
            string[] strs = null;
            byte[] lengthInfo = new byte[sizeof(int)];
            byte[] stringInfo = null;
            // The loop stops once reading the length prefix returns 0 bytes at end of file.
            while ((length = ReadStreamTopLeft.Read(lengthInfo, 0, sizeof(int))) > 0)
            {
                temp = BitConverter.ToInt32(lengthInfo, 0);
                stringInfo = new byte[temp];
                length = ReadStreamTopLeft.Read(stringInfo, 0, temp);
                if (length == -1)
                {
                    break;
                }
                retString = System.Text.Encoding.Default.GetString(stringInfo);
                strs = retString.Split(',');
                // A single malformed record makes the whole load return null rather than a partial
                // dictionary.
                if (strs == null || strs.Length != 3)
                {
                    UnityEngine.Debug.LogError("LoadImageConfigFromBin: data is broken!!!! data = " + retString);
                    return null;
                }
                ImageConfigInfo info = new ImageConfigInfo();
                info.m_originfile = strs[0];
                if(int.TryParse(strs[1], out info.m_originWidth) && int.TryParse(strs[2], out info.m_originHeight))
                {
                    // Dictionary.Add throws on a repeated file name, so names must be unique
                    // within the file.
                    m_dicImageConfig.Add(info.m_originfile, info);
                }
                else
                {
                    UnityEngine.Debug.LogError("LoadImageConfigFromBin: data is broken!!!! data = " + retString);
                    return null;
                }
            }
        }

        return m_dicImageConfig;
    }
    #endregion
}
