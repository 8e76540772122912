/*
 * Keeps a process-wide cache of FileTree objects keyed by directory name, each built from a
 * "<dirName>.fls" file list the first time CacheTree asks for it. CacheTree is the only method
 * that loads, while GetTree only looks up and returns null for anything not cached yet. Failed
 * loads are never stored, so a later CacheTree call tries the file again.
 */
using System;
using System.Collections.Generic;
using Common;

namespace Game
{
    public static class ResFileTree
    {
        private const string ExtensionName = "fls";
        private static readonly Dictionary<string, FileTree> m_trees;

        static ResFileTree()
        {
            m_trees = new Dictionary<string, FileTree>();
        }

        // The tree must be cached first.   
        public static FileTree GetTree(String dirName)
        {
            FileTree tree;
            if (m_trees.TryGetValue(dirName, out tree))
            {
                return tree;
            }
            return null;
        }

        public static FileTree CacheTree(string dirName)
        {
            FileTree tree;
            if (m_trees.TryGetValue(dirName, out tree))
            {
                return tree;
            }

            // A null result leaves tree null from the failed TryGetValue, so null is returned and
            // nothing is added.
            FileTree addTree = LoadTree(dirName);
            if (null != addTree)
            {
                m_trees.Add(dirName, addTree);
                tree = addTree;
            }
            return tree;
        }

        private static FileTree LoadTree(string dirName)
        {
            // For example, a dirName of "maps" reads "maps.fls".
            string path = string.Format("{0}.{1}", dirName, ExtensionName);
            var fileList = new FileListFile();
            if (fileList.ReadFromFile(path))
            {
                var tree = new FileTree();
                if (tree.LoadFromFileList(fileList))
                {
                    return tree;
                }
            }
            return null;
        }
    }
}
