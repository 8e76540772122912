/*
 * Defines named, serializable subclasses of common generic collections, an AssetsManager singleton
 * with no members of its own, and two records describing assets. AssetStructure is the working
 * type: it holds one main asset path plus nine lists of dependency paths grouped by kind. Its
 * methods read those lists in a fixed order and treat a null list as empty. Clear empties the
 * lists but keeps the main path. AssetsCount counts every entry, duplicates included, so it can
 * exceed GetAllFiles().Count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;

[Serializable]
public class ListString : List<string> { }

[Serializable]
public class DictsString : Dictionary<string, string> { }

[Serializable]
public class DictsFiles : Dictionary<string, AssetClasses> { }

[Serializable]
public class DictsAsset : Dictionary<string, AssetStructure> { }

[Serializable]
public class ListsAsset : List<AssetStructure> { }

[Serializable]
public class DictsObjectString : Dictionary<UnityEngine.Object, string> { }

[Serializable]
public class DictsStringObject : Dictionary<string, UnityEngine.Object> { }

[Serializable]
public class DictPairUIFontString : Dictionary<UIFont, string> { }

[Serializable]
public class DictPairUIAtlasString : Dictionary<UIAtlas, string> { }

[Serializable]
public class ListKeyPairString : List<KeyValuePair<string, string>> { }

[Serializable]
public class AsyncActionQueueGroup : Dictionary<UInt64, AsyncActionQueue> { }

[Serializable]
public class ListUInt64 : List<UInt64> { }

[Serializable]
public class LockedActionGroups : Dictionary<Action<UnityEngine.Object, AssetBundle>, string> { }

[Serializable]
public class UnlockedActionQueues : LinkedList<UnlockedActionParams> { }


/// <summary>
/// Has no body; everything it offers comes from Singleton&lt;AssetsManager&gt;.
/// </summary>
public class AssetsManager : Singleton<AssetsManager>	{
}

/// <summary>
/// Pairs a resource kind from AresResources.ClassesType with the asset path it applies to.
/// </summary>
[Serializable]
public class AssetClasses
{
    // 资源类型. bundle
    public AresResources.ClassesType m_type;

    // 原始路径. xxx.prefab
    public string m_assetPath;
}

[Serializable]
public class AssetStructure
{
    // 原始路径. xxx.prefab
    public string m_assetPath;

    // 资源
    public ListString m_texturesPath;
    public ListString m_materialsPath;
    public ListString m_meshsPath;
    public ListString m_audioClipsPath;
    public ListString m_animatorControllersPath;

    public ListString m_animationClipDictsPath;
    public ListString m_atlasDictsPath;
    public ListString m_fontDictsPath;
    public ListString m_ueFontDictsPath;

    /// <summary>
    /// Only empties lists that already exist: null lists stay null, the list objects are kept, and
    /// m_assetPath is not touched.
    /// </summary>
    public void Clear()
    {
        if (m_texturesPath != null) m_texturesPath.Clear();
        if (m_materialsPath != null) m_materialsPath.Clear();
        if (m_meshsPath != null) m_meshsPath.Clear();
        if (m_audioClipsPath != null) m_audioClipsPath.Clear();
        if (m_animatorControllersPath != null) m_animatorControllersPath.Clear();

        if (m_animationClipDictsPath != null) m_animationClipDictsPath.Clear();
        if (m_atlasDictsPath != null) m_atlasDictsPath.Clear();
        if (m_fontDictsPath != null) m_fontDictsPath.Clear();
        if (m_ueFontDictsPath != null) m_ueFontDictsPath.Clear();
    }

    /// <summary>
    /// Adds 1 for a non-empty main path, then the raw Count of each list. For example, "a.prefab"
    /// with two textures and one mesh gives 4, even if both textures are the same path.
    /// </summary>
    public int AssetsCount()
    {
        int count = string.IsNullOrEmpty(m_assetPath) == true ? 0 : 1;

        count += (m_texturesPath == null ? 0 : m_texturesPath.Count);
        count += (m_materialsPath == null ? 0 : m_materialsPath.Count);
        count += (m_meshsPath == null ? 0 : m_meshsPath.Count);
        count += (m_audioClipsPath == null ? 0 : m_audioClipsPath.Count);
        count += (m_animatorControllersPath == null ? 0 : m_animatorControllersPath.Count);

        count += (m_animationClipDictsPath == null ? 0 : m_animationClipDictsPath.Count);
        count += (m_atlasDictsPath == null ? 0 : m_atlasDictsPath.Count);
        count += (m_fontDictsPath == null ? 0 : m_fontDictsPath.Count);
        count += (m_ueFontDictsPath == null ? 0 : m_ueFontDictsPath.Count);

        return count;
    }

    // 获得依赖文件. ListString
    public ListString GetDependenciesFiles()
    {
        // Lists are appended in a fixed order: textures, materials, meshes, audio clips, animator
        // controllers, animation clips, atlases, fonts, UE fonts.
        var tmp = new ListString();

        if (m_texturesPath != null) tmp.AddRange(m_texturesPath) ;

        if (m_materialsPath != null) tmp.AddRange(m_materialsPath);

        if (m_meshsPath != null) tmp.AddRange(m_meshsPath);

        if (m_audioClipsPath != null) tmp.AddRange(m_audioClipsPath);

        if (m_animatorControllersPath != null) tmp.AddRange(m_animatorControllersPath);

        // Only animation clip paths are checked against what is already gathered; the other lists
        // are appended as they are. For example, textures ["a"] with clips ["a","b"] gives
        // ["a","b"].
        if (m_animationClipDictsPath != null)
        {
            for (int i = 0; i < m_animationClipDictsPath.Count; i++)
            {
                var file = m_animationClipDictsPath[i];
                if (tmp.Contains(file) == false)
                {
                    tmp.Add(file);
                }
            }
        }

        if (m_atlasDictsPath != null) tmp.AddRange(m_atlasDictsPath);

        if (m_fontDictsPath != null) tmp.AddRange(m_fontDictsPath);

        if (m_ueFontDictsPath != null) tmp.AddRange(m_ueFontDictsPath);

        return tmp;
    }

    // 获得所有文件. ListString
    public ListString GetAllFiles()
    {
        var files = new ListString();

        files.AddRange(GetDependenciesFiles());
        
        // The main path goes last, and only if it is non-empty and not already listed among the
        // dependencies.
        if (string.IsNullOrEmpty(m_assetPath) == false && files.Contains(m_assetPath) == false)
        {
            files.Add(m_assetPath);
        }

        return files;
    }
}
