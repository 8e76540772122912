/*
 * Loads a configuration tree from either an XML file or a binary ".par" file and answers typed
 * lookups by dotted path. Both loaders build the same structure: top-level nodes form a sibling
 * chain starting at m_root, each node links to its first child and its next sibling, and each node
 * keeps a list of typed properties. Load picks the format from the file extension, or else tries
 * the ".xml" suffix and then the ".par" suffix. Every getter goes through the string
 * FindPropertyNodeFrom, which walks the tree by name and, when a property is missing, follows an
 * "[inherit]" string property to another path. A path without a dot is completed with the top of
 * the path stack that PushPath, SetCurrentPath and PopPath maintain.
 */
namespace Common
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Security;
    using Mono.Xml;
    using UnityEngine;
    
    /// <summary>
    /// Each instance owns one loaded tree and its own path stack. Only the type-name table and the
    /// separator array are static.
    /// </summary>
    public class ConfigFile
    {
        /// <summary>
        /// Property name whose string value is another node path. A lookup that misses on a node
        /// retries under that path.
        /// </summary>
        private const string INHERIT_FROM = "[inherit]";
        /// <summary>
        /// First top-level node; the other top-level nodes hang off it through nextSibling. It
        /// stays null until a load stores a node.
        /// </summary>
        private TreeNode m_root;

        /// <summary>
        /// The last entry is the current path. FindPropertyNodeFrom prefixes it to any property
        /// path that has no dot.
        /// </summary>
        private LinkedList<string> m_pathStack = new LinkedList<string>();

        public ConfigFile()
        {
        }
        
        #region private def

        /// <summary>
        /// Separator used to split a path into node names; empty segments are dropped when
        /// splitting.
        /// </summary>
        private static char[] PATH_SEPS = new[] { '.' };
        
        //childs internal node call node
        //properties for leaf node property
        private class DataNode
        {
            /// <summary>
            /// Only the field that matches type carries the value. intValue holds both INT and
            /// UINT, floatValue holds FLOAT as a double, and objValue boxes the vector types.
            /// </summary>
            public string stringValue = string.Empty;
            public bool boolValue;
            public int intValue;
            public double floatValue;
            public object objValue;
            public DataType type;
            public string nodeName = string.Empty;

            public DataNode(){}
            /// <summary>
            /// Resets the value fields, the name and the type (to UnDefine); stringValue keeps its
            /// current text.
            /// </summary>
            public void Clear()
            {
                boolValue = false;
                intValue = 0;
                floatValue = 0;
                objValue = null;
                type = ConfigFile.DataType.UnDefine;
                nodeName = string.Empty;
            }
        }

        /// <summary>
        /// First-child / next-sibling tree node. The loaders increment childCount for each child
        /// they link in, and parent points back up for the walks that need it.
        /// </summary>
        private class TreeNode
        {
            public string name = string.Empty;
            public List<DataNode> properties;
            public TreeNode parent;
            public TreeNode firstChild;
            public TreeNode nextSibling;
            public int childCount;

            public TreeNode() { }

            public TreeNode(string nodeName) {
                name = nodeName;
            }

            /// <summary>
            /// Creates the list on first access, so a node that never gets a property keeps
            /// properties null. Code that reads properties directly, rather than through props, has
            /// to check for null.
            /// </summary>
            public List<DataNode> props {
                get {
                    if (properties == null) {
                        properties = new List<DataNode>();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Drops only the name and the property list; parent, child and sibling links stay in
            /// place.
            /// </summary>
            public void Clear()
            {
                properties = null;
                name = string.Empty;
            }
        }

        /// <summary>
        /// Walks the sibling chain to its tail, or returns null when the node has no children. Each
        /// append therefore costs one pass over the existing children.
        /// </summary>
        private TreeNode GetTheLastChildItem(TreeNode node)
        {
            if (node.firstChild == null)
            {
                return null;
            }
            TreeNode child = node.firstChild;
            while (child.nextSibling != null)
            {
                child = child.nextSibling;
            }
            return child;
        }

        /// <summary>
        /// Reads the top of the path stack, or an empty string when the stack is empty. Assigning
        /// replaces the top entry rather than pushing a new one.
        /// </summary>
        public string currentPath
        {
            get
            {
                if (m_pathStack.Count > 0)
                {
                    return m_pathStack.Last.Value;
                }
                return string.Empty;
            }
            set
            {
                SetCurrentPath(value);
            }
        }
        
        /// <summary>
        /// Adds a new top entry. The entry is still pushed after the warning, so a stack deeper
        /// than ten only logs.
        /// </summary>
        public void PushPath(string currentPath)
        {
            m_pathStack.AddLast(currentPath);
            if (m_pathStack.Count > 10)
            {
                ULogFile.sharedInstance.LogWarning("Config path stack overflow!");
            }
        }

        /// <summary>
        /// Replaces the top entry, or pushes one when the stack is empty, so the depth never grows
        /// beyond one entry per call.
        /// </summary>
        public void SetCurrentPath(string currentPath)
        {
            if (m_pathStack.Count > 0)
            {
                m_pathStack.RemoveLast();
            }
            m_pathStack.AddLast(currentPath);
        }

        //pop item from current item
        public void PopPath()
        {
            // Popping an empty stack does nothing, so currentPath falls back to an empty string
            // instead of throwing.
            if (m_pathStack.Count > 0)
            {
                m_pathStack.RemoveLast();
            }
        }

        public string GetCurrentPath()
        {
            return currentPath;
        }
        
        #endregion

        #region load

        /// <summary>
        /// Indexed by DataType values, so the order must match the enum. The empty string at index
        /// 0 stands for UnDefine.
        /// </summary>
        private static string[] DataTypeName = { string.Empty, "int", "string", "float", "bool", "unsigned int", "vector2", "vector3", "vector4" };

        private enum DataType
        {
            UnDefine = 0,
            INT = 1,
            STRING = 2,
            FLOAT = 3,
            Bool = 4,
            UINT = 5,
            VECTOR2 = 6,
            VECTOR3 = 7,
            VECTOR4 = 8,
        }

        /// <summary>
        /// Uses an exact, case-sensitive match. For example, "vector3" is found at index 7 and
        /// becomes VECTOR3, while "Vector3" or an unknown name becomes UnDefine.
        /// </summary>
        private static DataType GetTypeFromName(string name)
        {
            int index = System.Array.FindIndex(DataTypeName, s => s == name);
            if (index != -1)
            {
                return (DataType)index;
            }
            return DataType.UnDefine;
        }

        /// <summary>
        /// Reads one node record and then its whole subtree, depth-first. A record holds an int32
        /// name length, the ASCII name, an int32 child count, an int32 property count, the
        /// properties, and then the child records. Returns false at end of stream or on a zero name
        /// length, which LoadFromBin treats as the end of the top-level list.
        /// </summary>
        private bool LoadItemFromBinary(TreeNode toLoadItem, BinaryReader reader)
        {
            // Seeks to the end to learn the length and then back to the saved position. This
            // detects end of stream before the name length is read.
            var position = reader.BaseStream.Position;
            var end = reader.BaseStream.Seek(0, SeekOrigin.End);
            //文件结束到了
            if (position >= end) {
                return false;
            }
            reader.BaseStream.Seek(position, SeekOrigin.Begin);
            int nameStrlen = reader.ReadInt32();
            // A zero name length works as a terminator record.
            if (nameStrlen == 0)
            {
                return false;
            }
            // The result of ReadBytes is not checked against nameStrlen, so a short file yields a
            // shorter name.
            byte[] nodeNameChars = reader.ReadBytes(nameStrlen);
            toLoadItem.name = System.Text.Encoding.ASCII.GetString(nodeNameChars);

            int subItemCount = reader.ReadInt32();
            int propCount = reader.ReadInt32();

            for (int i = 0; i < propCount; i++)
            {
                DataNode toLoadItemProNode = new DataNode();
                // Each property record holds an int32 name length, the ASCII name and an int32
                // type code, followed by a value whose size depends on the type.
                int propertyNameLength = reader.ReadInt32();
                byte[] propertyNameBytes = reader.ReadBytes(propertyNameLength);
                toLoadItemProNode.nodeName = System.Text.Encoding.ASCII.GetString(propertyNameBytes);
                bool cont = true;
                toLoadItemProNode.type = (DataType)reader.ReadInt32();
                switch (toLoadItemProNode.type)
                {
                    // A bool is stored in one byte; any nonzero byte reads as true.
                    case DataType.Bool:
                        toLoadItemProNode.boolValue = (reader.ReadByte() != 0);
                        break;
                    case DataType.INT:
                        toLoadItemProNode.intValue = reader.ReadInt32();
                        break;
                    // A UINT is read as a signed int32 into intValue, and GetUInt reinterprets it.
                    case DataType.UINT:
                        toLoadItemProNode.intValue = reader.ReadInt32();
                        break;
                    case DataType.FLOAT:
                        toLoadItemProNode.floatValue = reader.ReadDouble();
                        break;
                    // A string value has a 16-bit length prefix followed by UTF-8 bytes, unlike
                    // names, which use a 32-bit prefix and ASCII.
                    case DataType.STRING:
                        short stringLength = reader.ReadInt16();
                        byte[] stringBytes = reader.ReadBytes(stringLength);
                        toLoadItemProNode.stringValue = System.Text.Encoding.UTF8.GetString(stringBytes);
                        break;
                    // Sets cont to false so that the vector types are read in the block below. Any
                    // other unknown code reads no value bytes at all.
                    default:
                        cont = false;
                        break;
                }

                if (!cont)
                {
                    // Vector components are stored as doubles and narrowed to float, two, three or
                    // four of them in x, y, z, w order.
                    if (toLoadItemProNode.type == DataType.VECTOR2)
                    {
                        Vector2 vec = Vector2.zero;
                        vec.x = (float)reader.ReadDouble();
                        vec.y = (float)reader.ReadDouble();
                        toLoadItemProNode.objValue = vec;
                    }
                    else if (toLoadItemProNode.type == DataType.VECTOR3)
                    {
                        Vector3 vec = Vector3.zero;
                        vec.x = (float)reader.ReadDouble();
                        vec.y = (float)reader.ReadDouble();
                        vec.z = (float)reader.ReadDouble();
                        toLoadItemProNode.objValue = vec;
                    }
                    else if (toLoadItemProNode.type == DataType.VECTOR4)
                    {
                        Vector4 vec = Vector4.zero;
                        vec.x = (float)reader.ReadDouble();
                        vec.y = (float)reader.ReadDouble();
                        vec.z = (float)reader.ReadDouble();
                        vec.w = (float)reader.ReadDouble();
                        toLoadItemProNode.objValue = vec;
                    }
                }
                //add to property list
                toLoadItem.props.Add(toLoadItemProNode);
            }
            // Child records follow all of the properties. Each one is a complete record read by a
            // recursive call.
            for (int i = 0; i < subItemCount; i++)
            {
                var subNode = new TreeNode();
                // The return value is ignored, so the child is linked even when its record could
                // not be read.
                LoadItemFromBinary(subNode, reader);

                if (subNode != null)
                {
                    // Children are appended at the tail, which keeps file order. Each append walks
                    // the chain through GetTheLastChildItem.
                    subNode.parent = toLoadItem;
                    toLoadItem.childCount++;
                    if (toLoadItem.firstChild == null)
                    {
                        toLoadItem.firstChild = subNode;
                    }
                    else
                    {
                        var lastChild = GetTheLastChildItem(toLoadItem);
                        lastChild.nextSibling = subNode;
                    }
                }
            }
            
            return true;
        }

        /// <summary>
        /// Expects an element with nodeType "childNode". Its child elements are either nodeType
        /// "nodeProperty" containers, whose own children are property elements, or nested
        /// "childNode" elements loaded recursively. Returns false when the element has no children,
        /// has the wrong nodeType, or holds a property of unknown type. The name is assigned before
        /// the nodeType check.
        /// </summary>
        private bool LoadItemFromXmlFile(TreeNode toLoadItem, SecurityElement se)
        {
            if (toLoadItem == null || se == null || se.Children == null)
            {
                return false;
            }
            toLoadItem.name = se.Attribute("name");
            if (!"childNode".Equals(se.Attribute("nodeType")))
            {
                return false;
            }
            int constCount = se.Children.Count;
            for (int i = 0; i < constCount; ++i)
            {
                SecurityElement childNode = se.Children[i] as SecurityElement;
                if (childNode == null)
                {
                    continue;
                }
                if (childNode.Attribute("nodeType").Equals("nodeProperty")
                    && childNode.Children != null)
                {
                    int propCount = childNode.Children.Count;
                    for (int j = 0; j < propCount; ++j)
                    {
                        SecurityElement propertyNode = childNode.Children[j] as SecurityElement;
                        if (propertyNode == null)
                        {
                            continue;
                        }
                        DataNode pNode = new DataNode();
                        // Property elements carry name and type attributes. Scalars use a value
                        // attribute; vectors use v0 to v3.
                        pNode.nodeName = propertyNode.Attribute("name");
                        pNode.type = GetTypeFromName(propertyNode.Attribute("type"));
                        switch (pNode.type)
                        {
                            case DataType.Bool:
                                // The comparison is case-insensitive because of ToLower, so "TRUE"
                                // is accepted. Any other text stores false and logs an error.
                                string boolValue = propertyNode.Attribute("value").ToLower();
                                if (boolValue.Equals("true"))
                                {
                                    pNode.boolValue = true;
                                }
                                else if (boolValue.Equals("false"))
                                {
                                    pNode.boolValue = false;
                                }
                                else
                                {
                                    pNode.boolValue = false;
                                    ULogFile.sharedInstance.LogError("Invalid boolean data in XML file!");
                                }
                                break;
                            case DataType.STRING:
                                pNode.stringValue = propertyNode.Attribute("value");
                                break;
                            case DataType.INT:
                                string intValue = propertyNode.Attribute("value");
                                // Uses the current culture's default integer parsing. A failed
                                // parse stores 0 and logs an error.
                                if (!int.TryParse(intValue, out pNode.intValue))
                                {
                                    pNode.intValue = 0;
                                    ULogFile.sharedInstance.LogError("Invalid integer in XML file!");
                                }
                                break;
                            case DataType.UINT:
                                string uintValue = propertyNode.Attribute("value");
                                uint uValue = 0;
                                // Parsed as uint and then stored into intValue through a cast. For
                                // example, "4294967295" is stored as -1, and GetUInt casts it back
                                // to 4294967295.
                                if (!uint.TryParse(uintValue, out uValue))
                                {
                                    pNode.intValue = 0;
                                    ULogFile.sharedInstance.LogError("Invalid unsigned integer in XML file!");
                                }
                                else {
                                    pNode.intValue = (int)uValue;
                                }
                                break;
                            case DataType.FLOAT:
                                string valueStr = propertyNode.Attribute("value");
                                // The invariant culture makes "1.5" parse the same under any
                                // locale. AllowThousands also accepts "1,000.5" as 1000.5.
                                if (!double.TryParse(valueStr, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out pNode.floatValue))
                                {
                                    pNode.floatValue = 0;
                                    ULogFile.sharedInstance.LogError("Invalid float in XML file!");
                                }
                                break;
                            case DataType.VECTOR2:
                                Vector2 v2 = Vector2.zero;
                                int count = 2;
                                // Reads attributes v0 and v1. A missing or unparsable component
                                // logs an error and stays 0, because TryParse sets value to 0 on
                                // failure.
                                for (int v2i = 0; v2i < count; ++v2i)
                                {
                                    string v2Str = propertyNode.Attribute(string.Format("v{0}", v2i));
                                    float value = 0;
                                    if (!float.TryParse(v2Str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
                                    {
                                        ULogFile.sharedInstance.LogError("Invalid vector2 in XML file!");
                                    }
                                    v2[v2i] = value;
                                }
                                pNode.objValue = v2;
                                break;
                            case DataType.VECTOR3:
                                // Vector2.zero converts implicitly to a Vector3 with z equal to 0.
                                // All three components are then overwritten from v0 to v2.
                                Vector3 v3 = Vector2.zero;
                                int count3 = 3;
                                for (int v3i = 0; v3i < count3; ++v3i)
                                {
                                    string v3Str = propertyNode.Attribute(string.Format("v{0}", v3i));
                                    float value = 0;
                                    if (!float.TryParse(v3Str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
                                    {
                                        ULogFile.sharedInstance.LogError("Invalid vector3 in XML file!");
                                    }
                                    v3[v3i] = value;
                                }
                                pNode.objValue = v3;
                                break;
                            case DataType.VECTOR4:
                                Vector4 v4 = Vector4.zero;
                                int count4 = 4;
                                for (int v4i = 0; v4i < count4; ++v4i)
                                {
                                    string v4Str = propertyNode.Attribute(string.Format("v{0}", v4i));
                                    float value = 0;
                                    if (!float.TryParse(v4Str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
                                    {
                                        ULogFile.sharedInstance.LogError("Invalid vector4 in XML file!");
                                    }
                                    v4[v4i] = value;
                                }
                                pNode.objValue = v4;
                                break;
                            // An unknown type aborts this node with false. Properties already
                            // added to it remain.
                            default:
                                ULogFile.sharedInstance.LogError("Invalid property type.");
                                return false;
                        }
                        toLoadItem.props.Add(pNode);
                    }
                }
                else if (childNode.Attribute("nodeType").Equals("childNode"))
                {
                    TreeNode child = new TreeNode();
                    // childCount counts each child node linked in, as the binary path also does.
                    toLoadItem.childCount++;
                    // The recursive result is ignored, so a child that fails to load is still
                    // linked, keeping whatever it had read.
                    LoadItemFromXmlFile(child, childNode);
                    child.parent = toLoadItem;
                    if (toLoadItem.firstChild == null)
                    {
                        toLoadItem.firstChild = child;
                    }
                    else
                    {
                        TreeNode lastChild = GetTheLastChildItem(toLoadItem);
                        lastChild.nextSibling = child;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Removes the top-level nodes one by one through Remove. The next sibling is read first
        /// because Remove advances m_root past the node it deletes.
        /// </summary>
        private void Unload()
        {
            if (m_root != null)
            {
                TreeNode curRoot = m_root;
                while (curRoot != null)
                {
                    TreeNode next = curRoot.nextSibling;
                    Remove(curRoot);
                    curRoot = next;
                }
            }
            m_root = null;
        }

        /// <summary>
        /// Clears the subtree bottom-up, children before the node itself. Each next pointer is
        /// saved before recursing into the child.
        /// </summary>
        private void DeleteItem(TreeNode deleteNode)
        {
            TreeNode child = deleteNode.firstChild;
            while (child != null)
            {
                TreeNode tNext = child.nextSibling;
                DeleteItem(child);
                child = tNext;
            }

            deleteNode.Clear();
        }

        /// <summary>
        /// Unlinks the node from its parent's child chain, or from the top-level chain when it has
        /// no parent, and then clears its subtree.
        /// </summary>
        private bool Remove(TreeNode deleteNode) {
            TreeNode parentFirstChild = null;
            if (deleteNode.parent == null)
            {
                parentFirstChild = m_root;
            }
            else {
                parentFirstChild = deleteNode.parent.firstChild;
            }
            if (parentFirstChild == deleteNode)
            {
                if (deleteNode.parent != null) {
                    deleteNode.parent.firstChild = deleteNode.nextSibling;
                }
                // When the node is the head of the top-level chain, m_root moves to the following
                // top-level node.
                if (m_root == parentFirstChild)
                {
                    m_root = parentFirstChild.nextSibling;
                }
            }
            else
            {
                // Otherwise the loop scans the chain for the predecessor whose nextSibling is the
                // node, then bridges over it.
                while (parentFirstChild != null)
                {
                    if (parentFirstChild.nextSibling == deleteNode)
                    {
                        break;
                    }
                    parentFirstChild = parentFirstChild.nextSibling;
                }
                parentFirstChild.nextSibling = deleteNode.nextSibling;
            }
            DeleteItem(deleteNode);
            return true;
        }

        /// <summary>
        /// An explicit ".xml" or ".par" extension (case-insensitive) selects one loader, with no
        /// error logged if it fails. Otherwise "cfg/game" tries "cfg/game.xml" first and then
        /// "cfg/game.par", and logs an error only when both fail.
        /// </summary>
        public bool Load(string filePath) {
            
            if (filePath.EndsWith(".xml", System.StringComparison.OrdinalIgnoreCase)) {
                return LoadFromXml(filePath);
            } else if (filePath.EndsWith(".par", System.StringComparison.OrdinalIgnoreCase)) {
                return LoadFromBin(filePath);
            }

            string xmlfile = filePath + ".xml";
            
            if (!LoadFromXml(xmlfile))
            {
                string parfilePath = filePath + ".par";
                if (LoadFromBin(parfilePath))
                {
                    return true;
                }
                
            }else {
                return true;
            }
            
            ULogFile.sharedInstance.LogError("Load {0} failed!", filePath);
            return false;
        }

        /// <summary>
        /// Returns false only when the file does not exist. The file holds a sequence of top-level
        /// records, read until LoadItemFromBinary returns false and chained as siblings from
        /// m_root. Returns true once the file opens, whether or not any record was read.
        /// </summary>
        public bool LoadFromBin(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return false;
            }
            //load from file.
            using (BinaryReader br = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read)))
            {
                TreeNode toLoadRoot = new TreeNode();
                bool succ = LoadItemFromBinary(toLoadRoot, br);
                // m_root is replaced only when the first record loads; otherwise it keeps its
                // previous value.
                if (succ)
                {
                    m_root = toLoadRoot;
                }
                
                // toLoadRoot now serves as the tail of the top-level chain, and each record that
                // loads is appended after it.
                while (succ) {
                    TreeNode n = new TreeNode();
                    succ = LoadItemFromBinary(n, br);
                    if (succ) {
                        toLoadRoot.nextSibling = n;
                        toLoadRoot = n;
                    } else {
                        break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Each child element of the document root becomes a top-level node, chained in document
        /// order. The first element that fails to load makes the method return false, leaving
        /// m_root pointing at the nodes loaded before it.
        /// </summary>
        public bool LoadFromXml(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return false;
            }
            SecurityParser parser = MonoXmlUtils.LoadXml(filePath);

            try {
                if (parser == null
                    || parser.ToXml()== null
                    || parser.ToXml().Children == null
                    )
                {
                    return false;
                }
            }catch(System.Exception e){
				ULogFile.sharedInstance.Log("LoadFromXml Failed: " + e.ToString());
			}
            SecurityElement root = parser.ToXml();
            int childCount = root.Children.Count;
            TreeNode parent = null;
            for (int i = 0; i < childCount; ++i)
            {
                SecurityElement child = root.Children[i] as SecurityElement;
                if (child == null)
                {
                    continue;
                }
                TreeNode childNode = new TreeNode();
           
                if (LoadItemFromXmlFile(childNode, child))
                {
                    // The element at index 0 becomes m_root, and each later one is appended after
                    // the previous top-level node.
                    if (i == 0)
                    {
                        m_root = childNode;
                        parent = childNode;
                    }
                    else
                    {
                        parent.nextSibling = childNode;
                        parent = childNode;
                    }
                }
                else
                {
                    childNode = null;
                    return false;
                }
            }
            return true;
        }
        #endregion
		
        /// <summary>
        /// Finds a property by position rather than by name. For each index except the last, it
        /// skips that many siblings and then steps down to the first child. The last index selects
        /// a property by position on the parent of the node reached. Returns null when a step runs
        /// off the tree or the property index is out of range.
        /// </summary>
        private DataNode FindPropertyNodeFrom(List<int> indexPath)
        {
            TreeNode tempNode = m_root;
            for (int i = 0; i < indexPath.Count - 1; i++)
            {
                for (int j = 0; j < indexPath[i]; j++)
                {
                    tempNode = tempNode.nextSibling;
                    if (tempNode == null)
                    {
                        return null;
                    }
                }
                tempNode = tempNode.firstChild;
                if (tempNode == null)
                {
                    return null;
                }
            }
            tempNode = tempNode.parent;
            int propCount = tempNode.properties.Count;
            if (propCount <= indexPath[indexPath.Count - 1])
            {
                return null;
            }
            return tempNode.properties[indexPath[indexPath.Count - 1]];
        }
		
        /// <summary>
        /// Resolves a dotted path in three parts: the first segment names a top-level node, the
        /// middle segments name descendants, and the last segment names a property. A path with no
        /// dot is treated as relative. For example, with currentPath "ui.window", the path "width"
        /// becomes "ui.window.width". With an empty currentPath, "width" becomes ".width", which
        /// splits into a single name and returns null.
        /// </summary>
        private DataNode FindPropertyNodeFrom(string propertyPath, out TreeNode treeNode, bool ignoreCase = false)
        {
            bool isRelativePath = propertyPath.IndexOf('.') == -1;
            treeNode = null;

            string realPath;
            if (isRelativePath){
                realPath = currentPath + '.' + propertyPath;
            }else{
                realPath = propertyPath;
            }
            
            string[] nodeNames = realPath.Split(PATH_SEPS, System.StringSplitOptions.RemoveEmptyEntries);
            int nodePathLen = nodeNames.Length;
            // At least one node name and one property name are required.
            if (nodePathLen <= 1)
            {
                return null;
            }
            
            TreeNode pNode = m_root;
            // Top-level nodes are matched by exact, case-sensitive name; the first match wins.
            while (pNode != null)
            {
                if (pNode.name.Equals(nodeNames.First()))
                {
                    break;
                }
                pNode = pNode.nextSibling;
            }

            // The out value is the matched top-level node, not the deepest node reached. On
            // inheritance, the recursive call overwrites it.
            treeNode = pNode;

            if (pNode == null)
            {
                return null;
            }

            // Each middle segment is looked up among the current node's children by exact name,
            // again taking the first match.
            for (int i = 1; pNode != null && i < nodePathLen - 1; ++i)
            {
                pNode = pNode.firstChild;
                while (pNode != null)
                {
                    if (pNode.name.Equals(nodeNames[i]))
                    {
                        break;
                    }
                    pNode = pNode.nextSibling;
                }
            }

            if (pNode == null)
            {
                return null;
            }

            TreeNode inheritNode = pNode;
            DataNode data = null;
            bool propFound = false;
            int indexFound = -1;
            if (pNode.properties == null) {
                return null;
            }
            // Only the property name uses ignoreCase. Node names are always compared
            // case-sensitively.
            indexFound = pNode.properties.FindIndex(
                n => {
                    return n.nodeName.Equals(nodeNames[nodePathLen - 1], ignoreCase ? System.StringComparison.OrdinalIgnoreCase 
                                                                                     : System.StringComparison.Ordinal);
                }
            );

            if (indexFound != -1) {
                propFound = true;
                data = pNode.properties[indexFound];
            }
            
            //check inherit
            if (data == null || propFound == false)
            {
                for (int i = 0; i < inheritNode.properties.Count; i++)
                {
                    DataNode node = inheritNode.properties[i];
                    if (node.nodeName.Equals(INHERIT_FROM))
                    {
                        if (node.type == DataType.STRING)
                        {
                            //recursive
                            string inheritPath = node.stringValue;
                            string appendPath = inheritPath;
                            appendPath += ".";
                            appendPath += nodeNames[nodePathLen - 1];
                            return FindPropertyNodeFrom(appendPath, out treeNode, ignoreCase);
                        }
                        break;
                    }
                }
                return null;
            }
            else
            {
                return data;
            }
        }

        #region public getter
        
        /// <summary>
        /// Returns the child count of the top-level node that matches the path's first segment, or
        /// 0 when there is none. The path still needs at least two segments: "ui.x" counts the
        /// children of "ui", but "ui" alone returns 0.
        /// </summary>
        public int GetChildCount(string path) {
            TreeNode tn = null;
            FindPropertyNodeFrom(path, out tn);
            if (tn != null) {
                return tn.childCount;
            }
            return 0;
        }

        /// <summary>
        /// A missing property logs an error and returns false. Bool values are returned as stored.
        /// Any other type logs a warning and then converts: INT and UINT are true when nonzero, and
        /// STRING must be "true" or "false" in any case. Everything else logs an error and returns
        /// false.
        /// </summary>
        public bool GetBool(string propertyPath, bool ignoreCase = false)
        {
            TreeNode tn = null;
            DataNode data = FindPropertyNodeFrom(propertyPath, out tn, ignoreCase);
            if (data == null)
            {
                ULogFile.sharedInstance.LogError("Property{0} not found", propertyPath);
                return false;
            }
            if (data.type == DataType.Bool)
            {
                return data.boolValue;
            }
            ULogFile.sharedInstance.LogWarning(string.Format("Convert {0} to bool...", propertyPath));
            switch (data.type)
            {
                case DataType.INT:
                case DataType.UINT:
                    return (data.intValue != 0);
                case DataType.STRING:
                    string str = data.stringValue.ToLower();
                    if (str.Equals("true")) { return true; } 
                    else if (str.Equals("false")) { return false; }
                    break;
            }
            ULogFile.sharedInstance.LogError("Can't convert {0} to bool type!", propertyPath);
            return false;
        }

        /// <summary>
        /// A missing property returns 0. Conversions log a warning first. UINT returns the raw
        /// stored int, so values above int.MaxValue come back negative. FLOAT is truncated toward
        /// zero, so 2.9 becomes 2 and -2.9 becomes -2. STRING must parse as an int; bool gives 1 or
        /// 0.
        /// </summary>
        public int GetInt(string propertyPath, bool ignoreCase = false)
        {
            TreeNode tn = null;
            DataNode data = FindPropertyNodeFrom(propertyPath, out tn, ignoreCase);
            if (data == null)
            {
                ULogFile.sharedInstance.LogError("Property{0} not found", propertyPath);
                return 0;
            }
            if (data.type == DataType.INT)
            {
                return data.intValue;
            }
            ULogFile.sharedInstance.LogWarning(string.Format("Convert {0} to int...", propertyPath));
            switch (data.type)
            {
                case DataType.Bool:
                    return (data.boolValue) ? 1 : 0;
                case DataType.UINT:
                    return data.intValue;
                case DataType.FLOAT:
                    return (int)data.floatValue;
                case DataType.STRING:
                    string str = data.stringValue.ToLower();
                    int temp = 0;
                    if (int.TryParse(str, out temp)) { return temp; }
                    break;
            }
            ULogFile.sharedInstance.LogError("Can't convert {0} to int type!", propertyPath);
            return 0;
        }

        /// <summary>
        /// Mirrors GetInt with an unchecked reinterpretation. An INT of -1 returns 4294967295.
        /// FLOAT is cast directly, and STRING must parse as a uint.
        /// </summary>
        public uint GetUInt(string propertyPath, bool ignoreCase = false)
        {
            TreeNode tn = null;
            DataNode data = FindPropertyNodeFrom(propertyPath, out tn, ignoreCase);
            if (data == null)
            {
                ULogFile.sharedInstance.LogError("Property{0} not found", propertyPath);
                return 0;
            }
            if (data.type == DataType.UINT)
            {
                return (uint)data.intValue;
            }
            ULogFile.sharedInstance.LogWarning(string.Format("Convert {0} to uint...", propertyPath));
            switch (data.type)
            {
                case DataType.Bool:
                    return (uint)((data.boolValue) ? 1 : 0);
                case DataType.INT:
                    return (uint)data.intValue;
                case DataType.FLOAT:
                    return (uint)data.floatValue;
                case DataType.STRING:
                    string str = data.stringValue.ToLower();
                    uint temp = 0;
                    if (uint.TryParse(str, out temp)) { return temp; }
                    break;
            }
            ULogFile.sharedInstance.LogError("Can't convert {0} to uint type!", propertyPath);
            return 0;
        }

        /// <summary>
        /// No conversion is attempted. A missing property returns zero silently, while a type
        /// mismatch logs a warning and also returns zero. The same pattern holds for the other
        /// vector getters, GetString, GetFloat and GetDouble.
        /// </summary>
        public Vector2 GetVector2(string propertyPath, bool ignoreCase = false)
        {
            TreeNode tn = null;
            DataNode data = FindPropertyNodeFrom(propertyPath, out tn, ignoreCase);
            if (data == null || data.type != DataType.VECTOR2)
            {
                if (data != null)
                {
                    ULogFile.sharedInstance.LogWarning(string.Format("Property{0} not found or type mismatch", propertyPath));
                }
                return Vector2.zero;
            }
            return (Vector2)data.objValue;
        }

        public Vector3 GetVector3(string propertyPath, bool ignoreCase = false)
        {
            TreeNode tn = null;
            DataNode data = FindPropertyNodeFrom(propertyPath, out tn, ignoreCase);
            if (data == null || data.type != DataType.VECTOR3)
            {
                if (data != null)
                {
                    ULogFile.sharedInstance.LogWarning(string.Format("Property{0} not found or type mismatch", propertyPath));
                }
                return Vector3.zero;
            }
            return (Vector3)data.objValue;
        }

        public Vector4 GetVector4(string propertyPath, bool ignoreCase = false)
        {
            TreeNode tn = null;
            DataNode data = FindPropertyNodeFrom(propertyPath, out tn, ignoreCase);
            if (data == null || data.type != DataType.VECTOR4)
            {
                if (data != null)
                {
                    ULogFile.sharedInstance.LogWarning(string.Format("Property{0} not found or type mismatch", propertyPath));
                }
                return Vector4.zero;
            }
            return (Vector4)data.objValue;
        }

        /// <summary>
        /// A number or bool stored under this path is not turned into text; the caller gets an
        /// empty string.
        /// </summary>
        public string GetString(string propertyPath, bool ignoreCase = false)
        {
            TreeNode tn = null;
            DataNode data = FindPropertyNodeFrom(propertyPath, out tn, ignoreCase);
            if (data == null || data.type != DataType.STRING)
            {
                if (data != null)
                {
                    ULogFile.sharedInstance.LogWarning(string.Format("Property{0} not found or type mismatch", propertyPath));
                }
                return string.Empty;
            }
            return data.stringValue;
        }

        /// <summary>
        /// FLOAT is stored as a double and narrowed here, so precision beyond a float is lost.
        /// </summary>
        public float GetFloat(string propertyPath, bool ignoreCase = false)
        {
            TreeNode tn = null;
            DataNode data = FindPropertyNodeFrom(propertyPath, out tn, ignoreCase);
            if (data == null || data.type != DataType.FLOAT)
            {
                if (data != null)
                {
                    ULogFile.sharedInstance.LogWarning(string.Format("Property{0} not found or type mismatch", propertyPath));
                }
                return 0;
            }
            return (float)data.floatValue;
        }

        /// <summary>
        /// Reads the same FLOAT slot as GetFloat, but without narrowing it.
        /// </summary>
        public double GetDouble(string propertyPath, bool ignoreCase = false)
        {
            TreeNode tn = null;
            DataNode data = FindPropertyNodeFrom(propertyPath, out tn, ignoreCase);
            if (data == null || data.type != DataType.FLOAT)
            {
                if (data != null)
                {
                    ULogFile.sharedInstance.LogWarning(string.Format("Property{0} not found or type mismatch", propertyPath));
                }
                return 0;
            }
            return data.floatValue;
        }

        #endregion

        #region TryGet

        /// <summary>
        /// The TryGet methods accept only the exact stored type, never convert, and never log. On
        /// failure they set the out value to its default and return false.
        /// </summary>
        public bool TryGet_Bool(string propertyPath, out bool retValue, bool ignoreCase = false)
        {
            TreeNode tn = null;
            DataNode data = FindPropertyNodeFrom(propertyPath, out tn, ignoreCase);
            if (data == null || data.type != DataType.Bool)
            {
                retValue = false;
                return false;
            }
            retValue = data.boolValue;
            return true;
        }

        public bool TryGet_Int(string propertyPath, out int retValue, bool ignoreCase = false)
        {
            TreeNode tn = null;
            DataNode data = FindPropertyNodeFrom(propertyPath, out tn, ignoreCase);
            if (data == null || data.type != DataType.INT)
            {
                retValue = 0;
                return false;
            }
            retValue = data.intValue;
            return true;
        }

        /// <summary>
        /// Double and float share the FLOAT type, so both TryGet_Double and TryGet_Float succeed on
        /// the same property.
        /// </summary>
        public bool TryGet_Double(string propertyPath, out double retValue, bool ignoreCase = false)
        {
            TreeNode tn = null;
            DataNode data = FindPropertyNodeFrom(propertyPath, out tn, ignoreCase);
            if (data == null || data.type != DataType.FLOAT)
            {
                retValue = 0;
                return false;
            }
            retValue = data.floatValue;
            return true;
        }

        public bool TryGet_Float(string propertyPath, out float retValue, bool ignoreCase = false)
        {
            TreeNode tn = null;
            DataNode data = FindPropertyNodeFrom(propertyPath, out tn, ignoreCase);
            if (data == null || data.type != DataType.FLOAT)
            {
                retValue = 0;
                return false;
            }
            retValue = (float)data.floatValue;
            return true;
        }

        /// <summary>
        /// Only properties stored as UINT match; an INT property with the same value returns false
        /// here.
        /// </summary>
        public bool TryGet_UInt(string propertyPath, out uint retValue, bool ignoreCase = false)
        {
            TreeNode tn = null;
            DataNode data = FindPropertyNodeFrom(propertyPath, out tn, ignoreCase);
            if (data == null || data.type != DataType.UINT)
            {
                retValue = 0;
                return false;
            }
            retValue = (uint)data.intValue;
            return true;
        }
        public bool TryGet_String(string propertyPath, out string retValue, bool ignoreCase = false)
        {
            TreeNode tn = null;
            DataNode data = FindPropertyNodeFrom(propertyPath, out tn, ignoreCase);
            if (data == null || data.type != DataType.STRING)
            {
                retValue = string.Empty;
                return false;
            }
            retValue = data.stringValue;
            return true;
        }

        public bool TryGet_Vector2(string propertyPath, out Vector2 retValue, bool ignoreCase = false)
        {
            TreeNode tn = null;
            DataNode data = FindPropertyNodeFrom(propertyPath, out tn, ignoreCase);
            if (data == null || data.type != DataType.VECTOR2)
            {
                retValue = Vector2.zero;
                return false;
            }
            retValue = (Vector2)data.objValue;
            return true;
        }
        public bool TryGet_Vector3(string propertyPath, out Vector3 retValue, bool ignoreCase = false)
        {
            TreeNode tn = null;
            DataNode data = FindPropertyNodeFrom(propertyPath, out tn, ignoreCase);
            if (data == null || data.type != DataType.VECTOR3)
            {
                retValue = Vector3.zero;
                return false;
            }
            retValue = (Vector3)data.objValue;
            return true;
        }
        public bool TryGet_Vector4(string propertyPath, out Vector4 retValue, bool ignoreCase = false)
        {
            TreeNode tn = null;
            DataNode data = FindPropertyNodeFrom(propertyPath, out tn, ignoreCase);
            if (data == null || data.type != DataType.VECTOR4)
            {
                retValue = Vector4.zero;
                return false;
            }
            retValue = (Vector4)data.objValue;
            return true;
        }
        #endregion
    }

}
