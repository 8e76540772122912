// Stand-in for the game's servers: the system requests (a player's logout) and the resource update
// files over HTTP (the version list UpdateModel.xml.ResourceVersionXml reads, the map file
// MapFileManage reads and the package its entries are cut from). Nothing here is the real servers'
// logic.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Network;
using Network.Messages;

namespace GameServerStandIn
{
    public partial class Servers
    {
        /// <summary>
        /// The newest resource patch: the files under this folder (null: the stand-in holds none),
        /// at patchVersion, patching the version an install ships with (firstPatchVersion).
        /// </summary>
        public string patchFolder;
        public string patchVersion = "1.0.1";
        public string firstPatchVersion = "1.0.0";
        /// <summary>The patch as last built (see PatchFiles): the fingerprint of what it was built from, its map and package, and their md5s.</summary>
        readonly object m_patchLock = new object();
        string m_patchPrint;
        byte[] m_patchMap;
        byte[] m_patchPackage;
        string m_patchMapMd5;
        string m_patchPackageMd5;

        partial void RegisterSystem()
        {
            Wire.Reader(MessageType.MSG_Any_PlayerLogout, r => Any_PlayerLogout.Create(r));
            // A logout leaves the world; the others there see the player go.
            Handle<Any_PlayerLogout>((c, m) =>
            {
                ulong role = c.player.m_roleID;
                List<Connection> others;
                lock (m_lock)
                {
                    m_inWorld.Remove(c);
                    others = new List<Connection>(m_inWorld);
                }
                log(string.Format("game: role {0} logs out (reason {1}), {2} other(s) told", role, m.m_reason, others.Count));
                Any_PlayerLogout gone = new Any_PlayerLogout();
                gone.m_code = role;
                gone.m_reason = m.m_reason;
                foreach (Connection other in others)
                {
                    other.Send(gone);
                }
            });
        }

        /// <summary>
        /// GET /version.xml: the version list; GET /res/patch.map and /res/patch.pkg: the patch's map
        /// and package (a Range of it with 206). Other paths are left as they were.
        /// </summary>
        partial void ServeFile(string method, string path, string range, ref byte[] body, ref string status)
        {
            if (method != "GET" || (path != "/version.xml" && path != "/res/patch.map" && path != "/res/patch.pkg"))
            {
                return;
            }
            byte[] map;
            byte[] package;
            string mapMd5;
            string packageMd5;
            PatchFiles(out map, out package, out mapMd5, out packageMd5);
            string root = string.Format("http://{0}:{1}/res/", Host, httpPort);
            if (path == "/version.xml")
            {
                // One base entry (0 to 0, every install has it) carries the map; one patch entry
                // names the step when a patch is held.
                StringBuilder xml = new StringBuilder("<resource_version><normal_flow app_version=\"\" client_url=\"" + root + "client.apk\">");
                if (map != null)
                {
                    xml.AppendFormat("<base from=\"0\" to=\"0\" url=\"{0}patch.pkg\" md5=\"{1}\" size=\"{2}\" map_url=\"{0}patch.map\" map_md5=\"{3}\"/>",
                        root, packageMd5, package.Length, mapMd5);
                    xml.AppendFormat("<patch from=\"{0}\" to=\"{1}\"/>", firstPatchVersion, patchVersion);
                }
                xml.Append("</normal_flow></resource_version>");
                body = Encoding.UTF8.GetBytes(xml.ToString());
                log(string.Format("http: version list, patch {0}", map != null ? firstPatchVersion + " -> " + patchVersion : "none"));
            }
            else
            {
                byte[] file = path == "/res/patch.map" ? map : package;
                if (file == null)
                {
                    return;
                }
                body = file;
                long from;
                long to = body.Length - 1;
                string[] bounds = range != null && range.StartsWith("bytes=") ? range.Substring(6).Split('-') : null;
                if (bounds != null && long.TryParse(bounds[0], out from) && from < body.Length)
                {
                    long end;
                    if (bounds.Length > 1 && long.TryParse(bounds[1], out end) && end < to)
                    {
                        to = end;
                    }
                    byte[] part = new byte[to - from + 1];
                    Array.Copy(body, from, part, 0, part.Length);
                    body = part;
                    status = "206 Partial Content";
                    return;
                }
            }
            status = "200 OK";
        }

        /// <summary>
        /// The patch's map and package (see BuildPatch) and their md5s; null when no patch is held.
        /// Built again only when the folder or a file's path, length or write time has changed.
        /// </summary>
        void PatchFiles(out byte[] map, out byte[] package, out string mapMd5, out string packageMd5)
        {
            lock (m_patchLock)
            {
                string[] files = null;
                string print = null;
                if (patchFolder != null && Directory.Exists(patchFolder))
                {
                    files = Directory.GetFiles(patchFolder, "*", SearchOption.AllDirectories);
                    Array.Sort(files, StringComparer.Ordinal);
                    StringBuilder text = new StringBuilder(patchFolder);
                    foreach (string file in files)
                    {
                        FileInfo info = new FileInfo(file);
                        text.AppendFormat("\n{0}\t{1}\t{2}", file, info.Length, info.LastWriteTimeUtc.Ticks);
                    }
                    print = text.ToString();
                }
                if (print != m_patchPrint)
                {
                    m_patchPrint = print;
                    m_patchMap = m_patchPackage = null;
                    m_patchMapMd5 = m_patchPackageMd5 = null;
                    if (files != null)
                    {
                        BuildPatch(files, out m_patchMap, out m_patchPackage);
                        m_patchMapMd5 = Md5(m_patchMap);
                        m_patchPackageMd5 = Md5(m_patchPackage);
                    }
                }
                map = m_patchMap;
                package = m_patchPackage;
                mapMd5 = m_patchMapMd5;
                packageMd5 = m_patchPackageMd5;
            }
        }

        /// <summary>
        /// The patch folder's files as a map (a line a file: dir, name, md5, size, begin, end) and a
        /// package (each file as an entry: a 128 byte header, dir, name, md5, the bytes).
        /// </summary>
        void BuildPatch(string[] files, out byte[] map, out byte[] package)
        {
            StringBuilder lines = new StringBuilder();
            MemoryStream pkg = new MemoryStream();
            foreach (string file in files)
            {
                string relative = Path.GetRelativePath(patchFolder, file).Replace('\\', '/');
                int slash = relative.LastIndexOf('/');
                string dir = slash < 0 ? "./" : relative.Substring(0, slash + 1);
                string name = relative.Substring(slash + 1);
                byte[] data = File.ReadAllBytes(file);
                string md5 = Md5(data);
                long begin = pkg.Length;
                pkg.Write(new byte[128], 0, 128);
                foreach (string text in new string[] { dir, name, md5 })
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(text);
                    pkg.Write(bytes, 0, bytes.Length);
                }
                pkg.Write(data, 0, data.Length);
                lines.AppendFormat("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\n", dir, name, md5, data.Length, begin, pkg.Length);
            }
            map = Encoding.UTF8.GetBytes(lines.ToString());
            package = pkg.ToArray();
        }

        static string Md5(byte[] data)
        {
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }
}
