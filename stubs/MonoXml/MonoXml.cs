// Stand-in for the Mono.Xml helpers the client reads its XML files with: SecurityParser (XML text
// to a System.Security.SecurityElement tree), MonoXmlUtils (load from a file or from text, save a
// tree to a file) and SecurityElement.SetAttribute, which Mono's SecurityElement had and .NET's
// lacks. Parsing is done by System.Xml.
using System;
using System.IO;
using System.Security;
using System.Xml;

namespace Mono.Xml
{
    public class SecurityParser
    {
        private SecurityElement m_root;

        /// <summary>
        /// Parses the XML text into a SecurityElement tree. Attribute values and text are kept
        /// escaped, as SecurityElement stores them (Attribute() and Text give them back plain).
        /// </summary>
        public void LoadXml(string xml)
        {
            m_root = null;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            if (doc.DocumentElement != null)
            {
                m_root = ToElement(doc.DocumentElement);
            }
        }

        public SecurityElement ToXml()
        {
            return m_root;
        }

        private static SecurityElement ToElement(XmlElement node)
        {
            SecurityElement elem = new SecurityElement(node.Name);
            foreach (XmlAttribute attr in node.Attributes)
            {
                elem.AddAttribute(attr.Name, SecurityElement.Escape(attr.Value));
            }
            string text = null;
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child is XmlElement)
                {
                    elem.AddChild(ToElement((XmlElement)child));
                }
                else if (child.NodeType == XmlNodeType.Text || child.NodeType == XmlNodeType.CDATA)
                {
                    text += child.Value;
                }
            }
            if (text != null)
            {
                elem.Text = SecurityElement.Escape(text);
            }
            return elem;
        }
    }

    public static class MonoXmlUtils
    {
        /// <summary>Parser over the file's XML, or null when the file is missing or not XML.</summary>
        public static SecurityParser LoadXml(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            return LoadXmlFromContent(File.ReadAllText(path));
        }

        /// <summary>Parser over the XML text, or null when the text is empty or not XML.</summary>
        public static SecurityParser LoadXmlFromContent(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }
            SecurityParser parser = new SecurityParser();
            try
            {
                parser.LoadXml(xml);
            }
            catch (XmlException)
            {
                return null;
            }
            return parser;
        }

        /// <summary>Writes the tree as XML text to the file (its folder is made if missing); a null tree writes nothing.</summary>
        public static void SaveXml(string path, SecurityElement root)
        {
            if (root == null)
            {
                return;
            }
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllText(path, root.ToString());
        }

        /// <summary>Sets the attribute, replacing a value it already has; the value is escaped.</summary>
        public static void SetAttribute(this SecurityElement elem, string name, string value)
        {
            string escaped = SecurityElement.Escape(value ?? string.Empty);
            if (elem.Attribute(name) == null)
            {
                elem.AddAttribute(name, escaped);
                return;
            }
            System.Collections.Hashtable attrs = elem.Attributes;
            attrs[name] = escaped;
            elem.Attributes = attrs;
        }
    }
}
