/*
 * Reads a text config of "value#key" lines into a lookup from key to value. ConvertPath then
 * rewrites a '/'-separated path one segment at a time through that lookup. Load has to run first,
 * because ConvertPath only sees entries that Load has added.
 */
using System.IO;
using Common;

public class AssetsPathMapping : Singleton<AssetsPathMapping> {

    DictsString m_mappingsAssetsIndex = new DictsString();
    DictsString m_mappingsIndexAssets = new DictsString();

    public bool Load(string path = "")
    {
        // An empty or null argument falls back to FileUtils.AssetsPathMappingConfigPath.
        if (string.IsNullOrEmpty(path) == true)
        {
            path = FileUtils.AssetsPathMappingConfigPath;
        }

        m_mappingsAssetsIndex.Clear();
        m_mappingsIndexAssets.Clear();
        var tMappingData = false;

        if (File.Exists(path) == true)
        {
            using (StreamReader sr = new StreamReader(path))
            {
                var line = sr.ReadLine();
                // Reading stops at the first empty line as well as at end of file, so entries
                // after a blank line are never loaded.
                while (string.IsNullOrEmpty(line) == false)
                {
                    var tsmp = line.Split('#');

                    // Lines that do not split into exactly two parts on '#' are skipped without
                    // logging.
                    if (tsmp.Length == 2)
                    {
                        // An empty field is logged but still added. A repeated key makes
                        // Dictionary.Add throw ArgumentException and ends the load.
                        if (string.IsNullOrEmpty(tsmp[0])||string.IsNullOrEmpty(tsmp[1]))
                        {
                            ULogFile.sharedInstance.LogEx("AssetsLog", "Load Assets Path Mapping Config Failed!{0}, {1} is empty", tsmp[0], tsmp[1]);
                        }
                        m_mappingsIndexAssets.Add(tsmp[1], tsmp[0]);
                    }                    
                    line = sr.ReadLine();
                }
                sr.Close();
            }
        }
        return tMappingData;
    }

    public string ConvertPath(string path)
    {
        string tConvertPath = string.Empty;
        if (string.IsNullOrEmpty(path))
        {
            return tConvertPath;
        }
        // Mapped segments are written with a trailing "/", and unmapped ones are copied as they
        // are. With ui→"1" and panel→"2", the path "ui/panel/Main.prefab" becomes
        // "1/2/Main.prefab".
        string[] tAssetSplit = path.Split('/');
        for (int i = 0; tAssetSplit!=null && i < tAssetSplit.Length; i++)
        {
            string tCurPath = tAssetSplit[i];
            string tMappingPath = string.Empty;
            if (m_mappingsIndexAssets.TryGetValue(tCurPath, out tMappingPath))
            {
                tConvertPath += tMappingPath + "/";
            }
            else
            {
                tConvertPath += tCurPath;
                // Only an unmapped segment that is not the last one is logged as a failure; an
                // unmapped file name at the end is expected.
                if (i+1!=tAssetSplit.Length)
                {
                    ULogFile.sharedInstance.LogEx("AssetsLog", "Convert Assets Path Failed! File:{0}, Curr:{1}, index:{2}", path, tConvertPath, i);    
                }            
            }
        }
        return tConvertPath;
    }

    public override void Initialize()
    {
    }
    public override void Uninitialize()
    {
    }
}
