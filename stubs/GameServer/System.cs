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

        partial void RegisterSystem()
        {
            Wire.Reader(MessageType.MSG_Any_PlayerLogout, r => Any_PlayerLogout.Create(r));
            Wire.Writer<Any_PlayerLogout>((w, m) => m.Serialize(w));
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
            PatchFiles(out map, out package);
            string root = string.Format("http://{0}:{1}/res/", Host, httpPort);
            if (path == "/version.xml")
            {
                // One base entry (0 to 0, every install has it) carries the map; one patch entry
                // names the step when a patch is held.
                StringBuilder xml = new StringBuilder("<resource_version><normal_flow app_version=\"\" client_url=\"" + root + "client.apk\">");
                if (map != null)
                {
                    xml.AppendFormat("<base from=\"0\" to=\"0\" url=\"{0}patch.pkg\" md5=\"{1}\" size=\"{2}\" map_url=\"{0}patch.map\" map_md5=\"{3}\"/>",
                        root, Md5(package), package.Length, Md5(map));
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
        /// The patch folder's files as a map (a line a file: dir, name, md5, size, begin, end) and a
        /// package (each file as an entry: a 128 byte header, dir, name, md5, the bytes); null when
        /// no patch is held.
        /// </summary>
        void PatchFiles(out byte[] map, out byte[] package)
        {
            map = null;
            package = null;
            if (patchFolder == null || !Directory.Exists(patchFolder))
            {
                return;
            }
            StringBuilder lines = new StringBuilder();
            MemoryStream pkg = new MemoryStream();
            string[] files = Directory.GetFiles(patchFolder, "*", SearchOption.AllDirectories);
            Array.Sort(files, StringComparer.Ordinal);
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
