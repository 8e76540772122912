/*
 * Reads the local version file into public string fields and writes some of them back.
 * parseLocalVersionXml remembers the path and fills the fields from direct children of the root,
 * keeping a field's current value when its tag is missing. The save overloads first update the
 * fields, then _Save reloads the file, overwrites or adds the version tags and saves to the
 * remembered path. Results are UpdateFlow return codes, and each failure is also logged through
 * UpdateLog.ERROR_LOG, which keeps it as the last error.
 */
using System;
using System.IO;
using System.Xml;
using UpdateModel.interfaces;
using UpdateModel.updateLog;

namespace UpdateModel.xml
{
    /// <summary>
    /// The local version file as the update flow reads and writes it: the local_info file that
    /// LocalVersion also reads (local_app_version, local_base_res_version,
    /// local_patch_res_version, VersionInfoURL, hasCopy, enableDownload). Saving keeps every other
    /// tag of the file.
    /// </summary>
    public class LocalVersionXml
    {
        /// <summary>
        /// Tag names are shared by _Read and _Write, so renaming one changes both what is read and
        /// what is written.
        /// </summary>
        public const string RootTag = "local_info";
        public const string AppVersionTag = "local_app_version";
        public const string BaseResVersionTag = "local_base_res_version";
        public const string PatchResVersionTag = "local_patch_res_version";
        public const string VersionUrlTag = "VersionInfoURL";
        public const string HasCopyTag = "hasCopy";
        public const string EnableDownloadTag = "enableDownload";

        /// <summary>
        /// Initial values are the fallbacks for tags missing from the file: BaseResVersion starts
        /// at "0", the others empty.
        /// </summary>
        public string LocalAppVersion = string.Empty;
        public string BaseResVersion = "0";
        public string PatchResVersion = string.Empty;
        public string ResourceVersionUrl = string.Empty;
        public string HasCopy = string.Empty;
        /// <summary>
        /// "false" turns off every step after reading this file.
        /// </summary>
        public string EnableDownload = string.Empty;

        /// <summary>
        /// Path set by parseLocalVersionXml and used by _Save; it is set before the existence
        /// check, so a later save writes to it even after a failed parse.
        /// </summary>
        string m_file = string.Empty;

        /// <summary>
        /// The resource version of the install, that is the patch version.
        /// </summary>
        public string LocalResVersion
        {
            get { return PatchResVersion; }
        }

        public int parseLocalVersionXml(string file)
        {
            m_file = file;
            if (!File.Exists(file))
            {
                UpdateLog.ERROR_LOG("LocalVersionXml: file not found: " + file);
                return UpdateFlow.RET_FAIL_LOCAL_XML_NOT_EXIST;
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                XmlElement root = doc.DocumentElement;
                // If an exception is thrown partway, fields read before it keep their new values
                // and the rest keep their old ones.
                LocalAppVersion = _Read(root, AppVersionTag, LocalAppVersion);
                BaseResVersion = _Read(root, BaseResVersionTag, BaseResVersion);
                PatchResVersion = _Read(root, PatchResVersionTag, PatchResVersion);
                ResourceVersionUrl = _Read(root, VersionUrlTag, ResourceVersionUrl);
                HasCopy = _Read(root, HasCopyTag, HasCopy);
                EnableDownload = _Read(root, EnableDownloadTag, EnableDownload);
            }
            catch (Exception e)
            {
                UpdateLog.ERROR_LOG("LocalVersionXml: parse failed: " + file + " " + e.Message);
                return UpdateFlow.RET_FAIL_PARSE_LOCAL_XML_FILE;
            }
            return UpdateFlow.RET_SUCCESS;
        }

        /// <summary>
        /// Writes the values given (an empty one keeps what the file holds) to the parsed file.
        /// </summary>
        public int save(string baseResVersion, string patchResVersion, string hasCopy, string appVersion)
        {
            // Null and empty both count as absent: save("", "7", null, "") changes only
            // PatchResVersion to "7" before writing.
            if (!string.IsNullOrEmpty(baseResVersion)) BaseResVersion = baseResVersion;
            if (!string.IsNullOrEmpty(patchResVersion)) PatchResVersion = patchResVersion;
            if (!string.IsNullOrEmpty(hasCopy)) HasCopy = hasCopy;
            if (!string.IsNullOrEmpty(appVersion)) LocalAppVersion = appVersion;
            return _Save();
        }

        /// <summary>
        /// Writes the versions of data to the file this one was parsed from.
        /// </summary>
        public int save(LocalVersionXml data)
        {
            // Null or this same object writes the current fields unchanged; ResourceVersionUrl and
            // EnableDownload are never copied.
            if (data != null && data != this)
            {
                LocalAppVersion = data.LocalAppVersion;
                BaseResVersion = data.BaseResVersion;
                PatchResVersion = data.PatchResVersion;
                HasCopy = data.HasCopy;
            }
            return _Save();
        }

        int _Save()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // Loading the current file first keeps its other tags; when the file is missing, a
                // new document with a local_info root is written instead.
                if (File.Exists(m_file))
                {
                    doc.Load(m_file);
                }
                if (doc.DocumentElement == null)
                {
                    doc.AppendChild(doc.CreateElement(RootTag));
                }
                XmlElement root = doc.DocumentElement;
                // Only the three version tags and hasCopy are written; VersionInfoURL and
                // enableDownload stay as the file holds them.
                _Write(doc, root, AppVersionTag, LocalAppVersion);
                _Write(doc, root, BaseResVersionTag, BaseResVersion);
                _Write(doc, root, PatchResVersionTag, PatchResVersion);
                // An empty HasCopy leaves any hasCopy tag in the file as it was instead of
                // blanking it.
                if (!string.IsNullOrEmpty(HasCopy))
                {
                    _Write(doc, root, HasCopyTag, HasCopy);
                }
                doc.Save(m_file);
            }
            catch (Exception e)
            {
                UpdateLog.ERROR_LOG("LocalVersionXml: save failed: " + m_file + " " + e.Message);
                return UpdateFlow.RET_FAIL_SAVE_LOCAL_XML_FILE;
            }
            return UpdateFlow.RET_SUCCESS;
        }

        static string _Read(XmlElement root, string tag, string fallback)
        {
            // SelectSingleNode with a bare name finds the first direct child element of that name;
            // its text is trimmed.
            XmlNode node = root != null ? root.SelectSingleNode(tag) : null;
            return node != null ? node.InnerText.Trim() : fallback;
        }

        static void _Write(XmlDocument doc, XmlElement root, string tag, string value)
        {
            XmlNode node = root.SelectSingleNode(tag);
            if (node == null)
            {
                // A missing tag is appended after the root's existing children, and null is
                // written as empty text.
                node = root.AppendChild(doc.CreateElement(tag));
            }
            node.InnerText = value ?? string.Empty;
        }
    }
}
