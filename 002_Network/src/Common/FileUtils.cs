/*
 * Builds the client's file paths from Unity's persistent data folder, joined with forward slashes.
 * Most path properties below go through GetAssetRoot, so merely reading one creates the assets
 * folder when it is absent.
 */
using System.IO;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Where the client keeps its files: everything lives in the writable folder, and the
    /// downloaded and unpacked assets in its Assets folder.
    /// </summary>
    public static class FileUtils
    {
        public const string AssetsFolderName = "Assets";

        public static string WritablePath
        {
            get { return Application.persistentDataPath; }
        }

        public static string WritableAssetsPath
        {
            // For a writable path P this yields "P/Assets", the same string ASSETSPATH returns.
            get { return WritablePath + "/" + AssetsFolderName; }
        }

        public static string ASSETSPATH
        {
            get { return WritableAssetsPath; }
        }

        /// <summary>
        /// The asset root, made when missing.
        /// </summary>
        public static string GetAssetRoot()
        {
            string root = WritableAssetsPath;
            // Only the root folder is made here; subfolders such as DataBase, Lua, Config or Sound
            // named by the properties below are not created.
            if (!Directory.Exists(root))
            {
                Directory.CreateDirectory(root);
            }
            return root;
        }

        public static string DataBaseFile_DB_ROOT
        {
            get { return GetAssetRoot() + "/DataBase"; }
        }

        public static string LUAFILE_LUA_ROOT
        {
            get { return GetAssetRoot() + "/Lua"; }
        }

        public static string Config_GlobalConfigPath
        {
            get { return GetAssetRoot() + "/Config/GlobalConfig.xml"; }
        }

        public static string LocalVersionPath
        {
            // Built from ASSETSPATH rather than GetAssetRoot, so reading this path never creates
            // the assets folder, which may still be missing.
            get { return ASSETSPATH + "/LocalVersion.xml"; }
        }

        public static string SoundListFilePath
        {
            get { return GetAssetRoot() + "/Sound/SoundList.xml"; }
        }

        public static string ClassesResourcesFLSPath
        {
            get { return GetAssetRoot() + "/ResourcesClasses.fls"; }
        }

        public static string AssetsPathMappingConfigPath
        {
            get { return GetAssetRoot() + "/AssetsPathMapping.txt"; }
        }
    }
}
