/*
 * Parses the downloaded version file into three white lists and two flow models.
 * parseResouceVersionXml loads the document and hands each section to a helper: _ReadItems fills
 * the lists with trimmed item texts, _ReadFlow builds a new DataModel from a flow's attributes and
 * its base and patch steps, and _ReadVersion turns each step element into a VersionModel. Any
 * exception, including one from a missing file, is logged and returned as
 * RET_FAIL_PARSE_RES_XML_FILE.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UpdateModel.interfaces;
using UpdateModel.updateLog;

namespace UpdateModel.xml
{
    /// <summary>
    /// The remote version file the update flow downloads:
    /// <code>
    /// &lt;resource_version&gt;
    ///   &lt;white_users&gt;&lt;item&gt;appVersion:true&lt;/item&gt;&lt;/white_users&gt;
    ///   &lt;white_code&gt;&lt;item&gt;imei or mac&lt;/item&gt;&lt;/white_code&gt;
    ///   &lt;white_ip&gt;&lt;item&gt;ip or backup cdn url&lt;/item&gt;&lt;/white_ip&gt;
    ///   &lt;normal_flow app_version="" client_url="" big_app_version="" small_app_version=""&gt;
    ///     &lt;base from="" to="" url="" md5="" size="" map_url="" map_md5=""/&gt; ...
    ///     &lt;patch from="" to="" url="" md5="" size="" map_url="" map_md5=""/&gt; ...
    ///   &lt;/normal_flow&gt;
    ///   &lt;test_flow ...&gt; as normal_flow &lt;/test_flow&gt;
    /// &lt;/resource_version&gt;
    /// </code>
    /// </summary>
    public class ResourceVersionXml
    {
        /// <summary>
        /// The lists are cleared and refilled in place on each parse, so references to them see the
        /// new items; the flow models are replaced by new objects instead.
        /// </summary>
        public List<string> WhiteUsers = new List<string>();
        public List<string> WhiteCode = new List<string>();
        public List<string> WhiteIp = new List<string>();
        public DataModel NormalFollow = new DataModel();
        public DataModel TestFollow = new DataModel();

        public int parseResouceVersionXml(string file)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                XmlElement root = doc.DocumentElement;
                // On an exception partway through, sections parsed before it keep their new
                // contents and later ones keep their old.
                _ReadItems(root, "white_users", WhiteUsers);
                _ReadItems(root, "white_code", WhiteCode);
                _ReadItems(root, "white_ip", WhiteIp);
                NormalFollow = _ReadFlow(root.SelectSingleNode("normal_flow") as XmlElement);
                TestFollow = _ReadFlow(root.SelectSingleNode("test_flow") as XmlElement);
            }
            catch (Exception e)
            {
                UpdateLog.ERROR_LOG("ResourceVersionXml: parse failed: " + file + " " + e.Message);
                return UpdateFlow.RET_FAIL_PARSE_RES_XML_FILE;
            }
            return UpdateFlow.RET_SUCCESS;
        }

        static void _ReadItems(XmlElement root, string tag, List<string> list)
        {
            list.Clear();
            XmlNode node = root.SelectSingleNode(tag);
            if (node == null)
            {
                // A missing section leaves the list empty.
                return;
            }
            foreach (XmlNode item in node.SelectNodes("item"))
            {
                list.Add(item.InnerText.Trim());
            }
        }

        static DataModel _ReadFlow(XmlElement flow)
        {
            DataModel model = new DataModel();
            if (flow == null)
            {
                // A missing flow gives an empty model: empty strings and no steps.
                return model;
            }
            // GetAttribute returns an empty string for an absent attribute.
            model.AppVersion = flow.GetAttribute("app_version");
            model.ClientUrl = flow.GetAttribute("client_url");
            model.BigAppVersion = flow.GetAttribute("big_app_version");
            model.SmallAppVersion = flow.GetAttribute("small_app_version");
            // Steps are added in document order; nothing here sorts them.
            foreach (XmlElement e in flow.SelectNodes("base"))
            {
                model.VersionModelBaseList.Add(_ReadVersion(e));
            }
            foreach (XmlElement e in flow.SelectNodes("patch"))
            {
                model.VersionModelPatchList.Add(_ReadVersion(e));
            }
            return model;
        }

        static VersionModel _ReadVersion(XmlElement e)
        {
            VersionModel v = new VersionModel();
            v.FromVersion = e.GetAttribute("from");
            v.ToVersion = e.GetAttribute("to");
            v.ResourceUrl = e.GetAttribute("url");
            v.Md5 = e.GetAttribute("md5");
            // size falls back to "0" only when the attribute is absent; size="" stays an empty
            // string.
            v.FileSize = e.HasAttribute("size") ? e.GetAttribute("size") : "0";
            v.Map_url = e.GetAttribute("map_url");
            v.Map_md5 = e.GetAttribute("map_md5");
            // State keeps its initial value of 0.
            return v;
        }
    }
}
