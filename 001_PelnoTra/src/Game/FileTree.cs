using System.Collections.Generic;
using System.IO;

namespace Common
{
    /// <summary>
    /// A file list (.fls): a UTF-8 text file naming one file per line by its path relative to the
    /// listed folder, with '/' between folders. Blank lines are skipped.
    /// </summary>
    public class FileListFile
    {
        private List<string> m_files = new List<string>();

        public List<string> files { get { return m_files; } }

        public bool ReadFromFile(string path)
        {
            m_files.Clear();
            if (!File.Exists(path))
            {
                return false;
            }
            try
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    string file = line.Trim().Replace('\\', '/');
                    if (file.Length > 0)
                    {
                        m_files.Add(file);
                    }
                }
            }
            catch (IOException)
            {
                m_files.Clear();
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// The folders and files of a file list as a tree. The root is the listed folder itself
    /// (empty name); children keep the order of the list.
    /// </summary>
    public class FileTree
    {
        public class Node
        {
            public string name;
            public bool isFile;
            public Node parent;
            public List<Node> children = new List<Node>();

            public int childCount { get { return children.Count; } }

            // Path from the root, e.g. "01_Basic/Move.txt".
            public string fullPath
            {
                get
                {
                    if (parent == null || parent.parent == null)
                    {
                        return name;
                    }
                    return parent.fullPath + "/" + name;
                }
            }

            public Node FindChild(string childName)
            {
                for (int i = 0; i < children.Count; i++)
                {
                    if (children[i].name == childName)
                    {
                        return children[i];
                    }
                }
                return null;
            }
        }

        private Node m_root = new Node { name = string.Empty };

        public Node GetRootNode { get { return m_root; } }

        public bool LoadFromFileList(FileListFile fileList)
        {
            m_root = new Node { name = string.Empty };
            if (fileList == null)
            {
                return false;
            }
            foreach (string file in fileList.files)
            {
                string[] parts = file.Split(new char[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries);
                Node node = m_root;
                for (int i = 0; i < parts.Length; i++)
                {
                    Node child = node.FindChild(parts[i]);
                    if (child == null)
                    {
                        child = new Node { name = parts[i], parent = node, isFile = i == parts.Length - 1 };
                        node.children.Add(child);
                    }
                    node = child;
                }
            }
            return true;
        }
    }
}
