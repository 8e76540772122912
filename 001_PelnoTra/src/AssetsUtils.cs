/*
 * Static asset helpers. The class holds file-extension constants and wrappers around
 * Resources.Load that log each load through ResourcesUtils.PrintMemoryCache. It also builds paths,
 * turning either a Resources-relative path or a path starting with "Assets/" into a full asset
 * path, or into a bundle file path under FileUtils.GetAssetRoot().
 */
using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using Common;

public class AssetsUtils {

    public static readonly string m_extUnity3d = ".unity3d";
    public static readonly string m_extPrefab = ".prefab";
    public static readonly string m_extTtf = ".ttf";
    public static readonly string m_extMp3 = ".mp3";
    public static readonly string m_extWma = ".wma";
    public static readonly string m_extOgg = ".ogg";
    public static readonly string m_extAsset = ".asset";
    public static readonly string m_extUnity = ".unity";
    public static readonly string m_extJpg = ".jpg";
    public static readonly string m_extPng = ".png";
    public static readonly string m_extBytes = ".bytes";
    public static readonly string m_extExr = ".exr";
    
    public static readonly string sceneAssetsRootPath = "Assets/Scenes/output/";

    #region AssetsUI Functions

    // Important: path format.
    // You should note this : "Font/AtlasFont/xxx"
    // not "Font/AtlasFont/xxx.png.".
    public static UnityEngine.Object ResourcesLoad(string resPathWithOutExt, string extension = null)
    {
        // Every load is logged under "AssetsCheck_TT" unless the path contains "Default/". A null
        // result is also logged as an error.
        if (!resPathWithOutExt.Contains("Default/"))
        {
            ULogFile.sharedInstance.LogEx("AssetsCheck_TT", "ResourcesLoad--File:{0}", resPathWithOutExt);
        }
        
        UnityEngine.Object obj = null;
        obj = Resources.Load(resPathWithOutExt);
        ResourcesUtils.PrintMemoryCache(string.Empty, resPathWithOutExt, obj);
        if (obj == null)
        {
            ULogFile.sharedInstance.LogErrorEx("AssetsCheck", "资源读取失败 ： " + resPathWithOutExt);
        }
        return obj;
    }

    /// <summary>
    /// Unlike the overload above, this one logs nothing extra when the load returns null.
    /// </summary>
    public static UnityEngine.Object ResourcesLoad(string resPathWithOutExt, System.Type type, string extension = null)
    {
        UnityEngine.Object obj = null;
        obj = Resources.Load(resPathWithOutExt, type);
        ResourcesUtils.PrintMemoryCache(string.Empty, resPathWithOutExt, obj);
        return obj;
    }

    // While use AssetsManager. You must use this API Instead of unity API "assetBundle.Load"
    // assetBundle.Load is not common for AssetBundlesManager.
    public static string GetAssetPath(string resPathWithOutExt, string extension)
    {
        // A path is taken as Resources-relative unless it starts with "Assets/". For example,
        // ("UI/Panel", ".prefab") gives "Assets/Resources/UI/Panel.prefab".
        if (!resPathWithOutExt.StartsWith("Assets/"))
        {
            return "Assets/Resources/" + resPathWithOutExt + extension;
        }
        else
        {
            return resPathWithOutExt + extension;
        }
    }

    /// <summary>
    /// The file name is the asset path with its string.GetHashCode value and ".unity3d" appended,
    /// so the same path always gives the same name within one runtime. ("UI/Panel", ".prefab")
    /// gives root + "/Assets/Resources/UI/Panel.prefab" + hash + ".unity3d". A null resPathExt adds
    /// nothing.
    /// </summary>
    public static string GetFullPath(string assetPathWithExtOrResPathWithOutExt, string resPathExt = null)
    {
        if (!assetPathWithExtOrResPathWithOutExt.StartsWith("Assets/"))
        {
            var tfilename = "Assets/Resources/" + assetPathWithExtOrResPathWithOutExt + resPathExt;
            return Common.FileUtils.GetAssetRoot() + "/" + tfilename + tfilename.GetHashCode().ToString() + m_extUnity3d;
        }
        else
        {
            return Common.FileUtils.GetAssetRoot() + "/" + assetPathWithExtOrResPathWithOutExt + assetPathWithExtOrResPathWithOutExt.GetHashCode().ToString() + m_extUnity3d;
        }
    }

    public static readonly string m_uiAssetsPath = "Assets/Resources/UI/Panel/Panel.prefab";
    #endregion

}
