using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UpdateModel.interfaces;
using UpdateModel.updateLog;

namespace UpdateModel.resourceManage
{
    /// <summary>
    /// One file inside a resource package on the server. In the package an entry is a 128 byte
    /// header, the dir, name and md5 texts (UTF-8, DirLen/NameLen/Md5Len bytes), then the file's
    /// bytes up to End; Begin is where the entry starts. The file goes to SaveDir/Dir/Name.
    /// </summary>
    public class MapFileData
    {
        public const int HeaderSize = 128;

        public string Dir = string.Empty;
        public string Name = string.Empty;
        public string Md5 = string.Empty;
        public long FileSize;
        public long Begin;
        public long End;
        public int DirLen;
        public int NameLen;
        public int Md5Len;
        public string ResUrl = string.Empty;
        public string SaveDir = string.Empty;
    }

    /// <summary>
    /// Reads a map file: the index of a resource package, one entry a line with tab separated
    /// dir, name, md5, size, begin and end; empty lines and lines starting with '#' are skipped.
    /// </summary>
    public class MapFileManage
    {
        List<MapFileData> m_list = new List<MapFileData>();

        public int parseMapFile(string mapFile, string resourceUrl, string saveDir)
        {
            m_list.Clear();
            try
            {
                string[] lines = File.ReadAllLines(mapFile, Encoding.UTF8);
                for (int i = 0; i < lines.Length; ++i)
                {
                    string line = lines[i].Trim();
                    if (line.Length == 0 || line[0] == '#')
                    {
                        continue;
                    }
                    string[] f = line.Split('\t');
                    if (f.Length < 6)
                    {
                        UpdateLog.ERROR_LOG("MapFileManage: bad line " + (i + 1) + " in " + mapFile);
                        return UpdateFlow.RET_FAIL_PARSE_MAP_FILE;
                    }
                    MapFileData d = new MapFileData();
                    d.Dir = f[0];
                    d.Name = f[1];
                    d.Md5 = f[2];
                    d.FileSize = long.Parse(f[3]);
                    d.Begin = long.Parse(f[4]);
                    d.End = long.Parse(f[5]);
                    d.DirLen = Encoding.UTF8.GetByteCount(d.Dir);
                    d.NameLen = Encoding.UTF8.GetByteCount(d.Name);
                    d.Md5Len = Encoding.UTF8.GetByteCount(d.Md5);
                    d.ResUrl = resourceUrl;
                    d.SaveDir = saveDir;
                    m_list.Add(d);
                }
            }
            catch (Exception e)
            {
                UpdateLog.ERROR_LOG("MapFileManage: parse failed: " + mapFile + " " + e.Message);
                return UpdateFlow.RET_FAIL_PARSE_MAP_FILE;
            }
            return UpdateFlow.RET_SUCCESS;
        }

        public List<MapFileData> GetMapFileDataList()
        {
            return m_list;
        }
    }
}
