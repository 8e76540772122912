/*
 * Resolves type names written as text into reflection Type objects and parses method and member
 * signatures written as text. FindType tries a keyword alias table, a static name-to-Type cache,
 * the loaded assemblies, and then namespace prefixes supplied by the caller or added to the
 * instance. Generic names are parsed either in reflection form, with a backtick and square
 * brackets, or in C# form, with angle brackets. Both forms recurse into each argument and close
 * the definition with MakeGenericType. The static cache, the alias table and one static
 * StringBuilder are shared by every instance, while the prefix list and the character table belong
 * to each instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Common {
    public class TypeHelper {
        /// <summary>
        /// Joins and splits namespace segments; LinkNamespace, RemoveNamespace, GetNamespaceList
        /// and the prefix lookups in FindType all use it.
        /// </summary>
        public const char NamespaceSeperatorChar = '.';

        /// <summary>
        /// Instance namespace prefixes that FindType tries after every other lookup fails;
        /// AddNamespace keeps them unique, and ClearNamespace or ClearCache empty them.
        /// </summary>
        private List<string> m_namespaceList = new List<string>();
        /// <summary>
        /// Every namespace of every type in the assemblies loaded when the static constructor ran;
        /// types in the global namespace add a null entry. Assemblies loaded later are not scanned.
        /// </summary>
        private static HashSet<string> m_namespaces = new HashSet<string>();
        /// <summary>
        /// Maps C# keywords and names registered through AddAlias to full type names; FindType
        /// swaps the name before any other lookup, so "int" is searched as "System.Int32".
        /// </summary>
        private static Dictionary<string, string> m_typenameAlias = new Dictionary<string, string>();
        /// <summary>
        /// Scratch buffer shared by all instances and static methods. Each user sets Length to 0
        /// first and copies the text out with ToString before another user can reset it.
        /// </summary>
        private static StringBuilder m_stringBuilder = new StringBuilder(100);
        /// <summary>
        /// Keyed by Type.FullName. TryFindType, CatchType and FindType read it; only TryFindType
        /// and CatchType add to it, and ClearCache empties it for all instances.
        /// </summary>
        private static Dictionary<string, Type> m_typeCache = new Dictionary<string, Type>();
        /// <summary>
        /// Indexed directly by character code, so it covers codes 0 to 255. It holds the whitespace
        /// and generic-tag flags and the statistics gathered by TrimScan.
        /// </summary>
        private CharStatInfo[] m_charStat = new CharStatInfo[256];
        /// <summary>
        /// Characters that end the namespace part in GetNamespaceList, e.g. the backtick in
        /// "List`1" or the '&lt;' in "List&lt;int&gt;".
        /// </summary>
        private static char[] m_genericTagChars = { '<', '`', '[', ']', '>', };

        /// <summary>
        /// Statistics for one character in the last TrimScan input, plus two flags set once by
        /// SetupKeyChars.
        /// </summary>
        private struct CharStatInfo {
            public int firstIndex;
            public int lastIndex;
            public int count;

            public bool isWriteSpaceChar;
            public bool isGenericTagChar;

            /// <summary>
            /// Not run for the elements of m_charStat, which start with all fields zero;
            /// ResetKeyChars gives the tag characters their -1 indices instead.
            /// </summary>
            public CharStatInfo(int _firstIndex = -1, int _lastIndexd = -1, int _count = 0) {
                firstIndex = _firstIndex;
                lastIndex = _lastIndexd;
                count = _count;

                isWriteSpaceChar = false;
                isGenericTagChar = false;
            }

            /// <summary>
            /// Resets only the statistics; the two flags stay as SetupKeyChars set them.
            /// </summary>
            public void Clear() {
                firstIndex = -1;
                lastIndex = -1;
                count = 0;
            }
        }

        /// <summary>
        /// Runs once before first use of the class: fills the keyword aliases and collects the
        /// namespaces of every loaded assembly.
        /// </summary>
        static TypeHelper() {
            m_typenameAlias["void"] = typeof(void).FullName;
            m_typenameAlias["bool"] = typeof(Boolean).FullName;
            m_typenameAlias["char"] = typeof(Char).FullName;
            m_typenameAlias["byte"] = typeof(Byte).FullName;
            m_typenameAlias["sbyte"] = typeof(SByte).FullName;
            m_typenameAlias["short"] = typeof(Int16).FullName;
            m_typenameAlias["ushort"] = typeof(UInt16).FullName;
            m_typenameAlias["int"] = typeof(Int32).FullName;
            m_typenameAlias["uint"] = typeof(UInt32).FullName;
            m_typenameAlias["long"] = typeof(Int64).FullName;
            m_typenameAlias["ulong"] = typeof(UInt64).FullName;
            m_typenameAlias["float"] = typeof(Single).FullName;
            m_typenameAlias["double"] = typeof(Double).FullName;
            m_typenameAlias["decimal"] = typeof(Decimal).FullName;
            m_typenameAlias["string"] = typeof(String).FullName;
            m_typenameAlias["object"] = typeof(Object).FullName;
            // GetTypes throws ReflectionTypeLoadException if any type of an assembly fails to
            // load; the types that did load are still used in that case.
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
                Type[] types;
                try {
                    types = assembly.GetTypes();
                } catch (ReflectionTypeLoadException e) {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                Array.ForEach(types, (Type t) => { m_namespaces.Add(t.Namespace); });
            }
        }

        /// <summary>
        /// Flags are set first; the reset then moves the tag characters' first and last indices
        /// from zero to -1.
        /// </summary>
        public TypeHelper() {
            SetupKeyChars();
            ResetKeyChars();
        }

        public List<string> namespaceList {
            get { return m_namespaceList; }
        }

        static TypeHelper _sharedInstance = null;

        /// <summary>
        /// Created on first access and returned on every later access.
        /// </summary>
        public static TypeHelper sharedInstance {
            get {
                if (_sharedInstance == null) { _sharedInstance = new TypeHelper(); }
                return _sharedInstance;
            }
        }

        /// <summary>
        /// Tries Type.GetType first, which finds full names in the calling assembly and the core
        /// library. It then asks each loaded assembly in turn with ignoreCase true, and the first
        /// assembly that knows the name wins. Returns null when none does.
        /// </summary>
        public static Type GetType(string name) {
            Type t = Type.GetType(name);
            if (t == null) {
                System.Reflection.Assembly[] asmlist = AppDomain.CurrentDomain.GetAssemblies();
                foreach (System.Reflection.Assembly tmpAsm in asmlist) {
                    t = tmpAsm.GetType(name, false, true);
                    if (t != null) { break; }
                }
            }
            return t;
        }

        /// <summary>
        /// 手动设置C#关键类型与类名的映射
        /// </summary>
        public static bool AddAlias(string alias, Type type) {
            // First registration wins: an existing alias, including a built-in keyword such as
            // "int", is left unchanged and false is returned.
            if (!m_typenameAlias.ContainsKey(alias)) {
                m_typenameAlias[alias] = type.FullName;
                return true;
            } else {
                return false;
            }
        }

        public static bool IsNamespaceExists(string nameSpace) {
            // A null or empty name counts as existing, matching the global namespace; other names
            // are looked up in the set built by the static constructor.
            if (string.IsNullOrEmpty(nameSpace)) { return true; }
            return m_namespaces.Contains(nameSpace);
        }

        /// <summary>
        /// obj must not be null; its runtime type is tested with IsKindOf, so an object of
        /// superType itself also counts.
        /// </summary>
        public static bool IsInstanceOf(object obj, Type superType) {
            return IsKindOf(obj.GetType(), superType);
        }

        /// <summary>
        /// Like IsInstanceOf but excludes the exact type: a string is a child of object but not of
        /// string.
        /// </summary>
        public static bool IsChildOf(object obj, Type superType) {
            return IsInheritFrom(obj.GetType(), superType);
        }

        /// <summary>
        /// Walks type, then each BaseType up the chain, stopping at superType. Only the class chain
        /// is followed, so an interface passed as superType never matches unless it equals type.
        /// </summary>
        public static bool IsKindOf(Type type, Type superType) {
            if (type == superType) { return true; }

            Type temp = type;
            for (; temp != null && temp != superType; temp = temp.BaseType) { }

            return !(temp == null);
        }

        /// <summary>
        /// Same walk as IsKindOf but starting at the base type, so type itself never counts.
        /// </summary>
        public static bool IsInheritFrom(Type type, Type superType) {
            Type temp = type.BaseType;
            for (; temp != null && temp != superType; temp = temp.BaseType) { }

            return !(temp == null);
        }

        public static bool IsBaseOn(Type type, Type parentType) {
            return type.BaseType == parentType;
        }

        /// <summary>
        /// Short C#-style name without namespaces, recursing into the arguments:
        /// Dictionary&lt;string, List&lt;int&gt;&gt; becomes
        /// "Dictionary&lt;String,List&lt;Int32&gt;&gt;", and the open typeof(List&lt;&gt;) becomes
        /// "List&lt;T&gt;". Non-generic types return Name unchanged.
        /// </summary>
        public static string ToGenericTypeString(Type t) {
            if (!t.IsGenericType) { return t.Name; }
            string genericTypeName = t.GetGenericTypeDefinition().Name;
            // Drops the arity suffix: "List`1" becomes "List".
            genericTypeName = genericTypeName.Substring(0, genericTypeName.IndexOf('`'));
            string genericArgs = string.Join(",", t.GetGenericArguments().Select(ta => ToGenericTypeString(ta)).ToArray());
            return genericTypeName + "<" + genericArgs + ">";
        }

        /// <summary>
        /// Called once from the constructor; the flags are not changed afterwards. Only space,
        /// newline, carriage return and tab count as whitespace in this class.
        /// </summary>
        private void SetupKeyChars() {
            for (int i = 0; i < m_genericTagChars.Length; i++) {
                m_charStat[m_genericTagChars[i]].isGenericTagChar = true;
            }
            m_charStat[' '].isWriteSpaceChar = true;
            m_charStat['\n'].isWriteSpaceChar = true;
            m_charStat['\r'].isWriteSpaceChar = true;
            m_charStat['\t'].isWriteSpaceChar = true;
        }

        /// <summary>
        /// Clears the statistics of the five tag characters only; ParseFullTypeName reads just the
        /// '&lt;' count, which this zeroes before each TrimScan.
        /// </summary>
        private void ResetKeyChars() {
            for (int i = 0; i < m_genericTagChars.Length; i++) {
                char c = m_genericTagChars[i];
                m_charStat[c].Clear();
            }
        }

        public bool IsGenericTag(char c) {
            return m_charStat[c].isGenericTagChar;
        }

        public bool IsWriteSpaceChar(char c) {
            return m_charStat[c].isWriteSpaceChar;
        }

        /// <summary>
        /// Resolves the name through TryFindType, which adds the result to the static cache;
        /// returns whether a type was found.
        /// </summary>
        public static bool CatchType(string typeName) {
            Type t;
            return TryFindType(typeName, out t);
        }

        public static bool CatchType(Type type) {
            // Registers a type under its FullName so later cache lookups find it without scanning
            // assemblies; returns false and keeps the old entry if the name is already cached.
            if (m_typeCache.ContainsKey(type.FullName)) { return false; }
            m_typeCache[type.FullName] = type;
            return true;
        }

        // 只在内部缓存操作
        public static bool TryFindType(string typeName, out Type t) {
            // The cache is searched by the given text but filled under the resolved FullName. A
            // case-insensitive hit such as "system.int32" is stored as "System.Int32", so the same
            // lowercase text misses the cache and scans the assemblies again.
            if (!m_typeCache.TryGetValue(typeName, out t)) {
                t = GetType(typeName);
                if (t != null) {
                    m_typeCache[t.FullName] = t;
                }
            }

            return !(t == null);
        }

        /// <summary>
        /// Joins segments with '.': {"Common", "Net"} gives "Common.Net". Null or empty input gives
        /// an empty string; the List overload below does the same.
        /// </summary>
        public static string LinkNamespace(string[] namespaces) {
            m_stringBuilder.Length = 0;
            if (namespaces != null && namespaces.Length > 0) {
                m_stringBuilder.Append(namespaces[0]);
                for (int i = 1; i < namespaces.Length; i++) {
                    m_stringBuilder.Append(NamespaceSeperatorChar);
                    m_stringBuilder.Append(namespaces[i]);
                }
                return m_stringBuilder.ToString();
            }
            return string.Empty;
        }

        public static string LinkNamespace(List<string> namespaces) {
            m_stringBuilder.Length = 0;
            if (namespaces != null && namespaces.Count > 0) {
                m_stringBuilder.Append(namespaces[0]);
                for (int i = 1; i < namespaces.Count; i++) {
                    m_stringBuilder.Append(NamespaceSeperatorChar);
                    m_stringBuilder.Append(namespaces[i]);
                }
                return m_stringBuilder.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Splits a dotted name into its last segment, which is returned, and the earlier segments,
        /// which go into namespaces. For "A.B.C" the loop adds "A" and "B" at each dot; "C" has no
        /// dot after it, so it stays in the buffer and comes back from Substring. A name without a
        /// dot gives null namespaces.
        /// </summary>
        public static string RemoveNamespace(string name, out List<string> namespaces) {
            int firstIndex = name.LastIndexOf(NamespaceSeperatorChar);
            if (firstIndex == -1) {
                namespaces = null;
                return name;
            }

            namespaces = new List<string>();
            m_stringBuilder.Length = 0;
            {
                for (int i = 0; i < name.Length; i++) {
                    char c = name[i];
                    if (c == NamespaceSeperatorChar) {
                        namespaces.Add(m_stringBuilder.ToString());
                        m_stringBuilder.Length = 0;
                    } else {
                        m_stringBuilder.Append(c);
                    }
                }
            }
            return name.Substring(firstIndex + 1);
        }

        /// <summary>
        /// Collects the dotted segments before the first generic tag character.
        /// "System.Collections.Generic.List`1" gives System, Collections and Generic; the text
        /// "List" is left unused when the backtick stops the loop. Returns null if no dot comes
        /// before a tag or the end.
        /// </summary>
        public List<string> GetNamespaceList(string name) {
            List<string> namespaceList = null;
            m_stringBuilder.Length = 0;
            for (int i = 0; i < name.Length; i++) {
                char c = name[i];
                if (IsGenericTag(c)) { break; }

                if (c == NamespaceSeperatorChar) {
                    if (namespaceList == null) {
                        namespaceList = new List<string>();
                    }

                    namespaceList.Add(m_stringBuilder.ToString());
                    m_stringBuilder.Length = 0;
                } else {
                    m_stringBuilder.Append(c);
                }
            }
            return namespaceList;
        }

        public static string[] GetNamespaceList(Type type) {
            // Splits Type.Namespace at dots; types in the global namespace give null rather than
            // an empty array.
            string fullname = type.Namespace;
            if (!string.IsNullOrEmpty(fullname)) {
                return fullname.Split(NamespaceSeperatorChar);
            }
            return null;
        }

        public void ClearCache() {
            // m_typeCache is static, so this empties the cache for every instance, while only this
            // instance's prefix list is cleared.
            m_typeCache.Clear();
            m_namespaceList.Clear();
        }

        public void AddNamespace(string name) {
            // A linear search keeps each prefix once, in the order first added, which is the order
            // FindType tries them.
            int index = m_namespaceList.IndexOf(name);
            if (index != -1) {
                return;
            }
            m_namespaceList.Add(name);
        }

        public void ClearNamespace() {
            m_namespaceList.Clear();
        }

        /// <summary>
        /// Search order: alias substitution, the static cache, a direct GetType on the name, then
        /// the name prefixed by each entry of namespaceList, then by each instance prefix; the
        /// first hit wins. E.g. "List`1" with prefix "System.Collections.Generic" is tried as
        /// "System.Collections.Generic.List`1". Returns null for a null or empty name or when
        /// nothing matches.
        /// </summary>
        public Type FindType(string typeName, List<string> namespaceList = null) {
            if (string.IsNullOrEmpty(typeName)) {
                return null;
            }

            string aliasFullName = string.Empty;
            if (m_typenameAlias.TryGetValue(typeName, out aliasFullName)) {
                typeName = aliasFullName;
            }

            Type t = null;
            m_typeCache.TryGetValue(typeName, out t);
            if (t != null) { return t; }

            // A direct hit is returned without being stored in m_typeCache; only the prefixed
            // attempts below go through TryFindType, which caches what it finds.
            t = GetType(typeName);
            if (t == null) {
                if (namespaceList != null) {
                    for (int i = 0; i < namespaceList.Count && t == null; i++) {
                        m_stringBuilder.Length = 0;

                        m_stringBuilder.Append(namespaceList[i]);
                        m_stringBuilder.Append(NamespaceSeperatorChar);
                        m_stringBuilder.Append(typeName);
                        TryFindType(m_stringBuilder.ToString(), out t);
                    }
                }
                for (int i = 0; t == null &&
                                i < m_namespaceList.Count; i++) {
                    m_stringBuilder.Length = 0;

                    m_stringBuilder.Append(m_namespaceList[i]);
                    m_stringBuilder.Append(NamespaceSeperatorChar);
                    m_stringBuilder.Append(typeName);
                    TryFindType(m_stringBuilder.ToString(), out t);
                }
            }
            return t;
        }

        /// <summary>
        /// Splits text like "void Foo&lt;T&gt;(int a, string b)" into the return type, method name,
        /// generic argument names and argument type names, each stage starting where the previous
        /// one stopped. Returns false only for blank input. Otherwise it returns true, leaving
        /// tArgName or argName null when no generic or argument list is found.
        /// </summary>
        public bool ParseMethodSignature(string _signature,
            out string returnType,
            out string methodName,
            out List<string> tArgName,
            out List<string> argName) {
            returnType = string.Empty;
            methodName = string.Empty;
            tArgName = null;
            argName = null;

            if (_signature.IsNullOrWhiteSpace()) { return false; }

            // 获取返回值类型名称
            int i = 0;
            // Return type is the first token ending at whitespace. For "void Foo<T>(int a, string
            // b)" firstIndex is 0 and the space at 4 ends it, giving "void" with i left at 4.
            int firstIndex = -1;
            int lastIndex = -1;
            for (; i < _signature.Length; i++) {
                if (firstIndex == -1) {
                    if (IsWriteSpaceChar(_signature[i])) { continue; }
                    firstIndex = i;
                } else if (IsWriteSpaceChar(_signature[i])) {
                    lastIndex = i;
                    break;
                }
            }
            string str_returnType = string.Empty;
            if (lastIndex > 0) {
                str_returnType = _signature.Substring(firstIndex, lastIndex - firstIndex);
            } else {
                // No whitespace after the first token means no return type; i becomes -1, so the
                // i++ below restarts the method-name scan at index 0.
                i = -1;
            }
            returnType = str_returnType;

            // 获取方法名称
            int first_methodName = -1;
            int last_methodName = -1;
            // Moves past the whitespace that ended the return type. The name ends at whitespace,
            // '<' or '('; in the example it starts at 5 and stops at the '<' at 8, giving "Foo".
            i++;
            char c;
            for (; i < _signature.Length; i++) {
                c = _signature[i];
                if (first_methodName == -1) {
                    if (IsWriteSpaceChar(c)) { continue; }
                    first_methodName = i;
                } else {
                    if (IsWriteSpaceChar(c) || c == '<' || c == '(') {
                        last_methodName = i;
                        break;
                    }
                }
            }
            // No terminator found: the name runs to the end of the text.
            if (last_methodName == -1) { last_methodName = _signature.Length; }
            string str_methodName = _signature.Substring(first_methodName,
                last_methodName - first_methodName);
            methodName = str_methodName;

            // 解析模板参数
            int first = -1;
            int last = -1;
            int typeFirtIndex = -1;

            m_stringBuilder.Length = 0;
            List<string> tArgNameList = null;
            // ii remembers where the name ended, so the argument scan can restart there when there
            // are no generic arguments.
            int ii = i;
            // Generic arguments run from '<' to the first '>', split on commas with all whitespace
            // dropped. In the example the '<' at 8 opens the list, "T" is added when the '>' at 10
            // closes it, and i stops at 10. A '(' ends the search.
            for (i = ii; i < _signature.Length; i++) {
                c = _signature[i];
                if (c == '(') { break; }
                if (first == -1) {
                    if (c == '<') {
                        first = i + 1;
                        typeFirtIndex = first;
                        tArgNameList = new List<string>();
                    }
                } else {
                    if (c == '>') {
                        if (m_stringBuilder.Length != 0) { tArgNameList.Add(m_stringBuilder.ToString()); m_stringBuilder.Length = 0; }
                        last = i;
                        break;
                    } else if (tArgNameList != null) {
                        if (c == ',') { if (m_stringBuilder.Length != 0) { tArgNameList.Add(m_stringBuilder.ToString()); m_stringBuilder.Length = 0; } } else if (!IsWriteSpaceChar(c)) {
                            m_stringBuilder.Append(c);
                        }
                    }
                }
            }
            // With generic arguments the argument scan starts at the closing '>'; otherwise it
            // starts where the name ended.
            if (tArgNameList != null && tArgNameList.Count > 0) { tArgName = tArgNameList; ii = i; } else i = ii;

            // 解析参数
            int firstArgIndex = -1;
            int lastArgIndex = -1;
            typeFirtIndex = -1;

            m_stringBuilder.Length = 0;
            List<string> argNameList = null;
            i = ii;
            // Arguments run from '(' to ')', split on commas. Whitespace is kept here, so "int a"
            // and " string b" stay whole; the example collects those two pieces and stops at the
            // ')' at 27.
            for (; i < _signature.Length; i++) {
                c = _signature[i];
                if (firstArgIndex == -1) {
                    if (c == '(') {
                        firstArgIndex = i + 1;
                        typeFirtIndex = firstArgIndex;
                        argNameList = new List<string>();
                    }
                } else {
                    if (c == ')') {
                        if (m_stringBuilder.Length != 0) { argNameList.Add(m_stringBuilder.ToString()); m_stringBuilder.Length = 0; }
                        lastArgIndex = i;
                        break;
                    } else if (argNameList != null) {
                        if (c == ',') { if (m_stringBuilder.Length != 0) { argNameList.Add(m_stringBuilder.ToString()); m_stringBuilder.Length = 0; } } else {
                            m_stringBuilder.Append(c);
                        }
                    }
                }
            }
            // An empty "()" sets firstArgIndex and lastArgIndex to the same index, so argName
            // stays null, just as when no parentheses exist.
            if (lastArgIndex > firstArgIndex) {
                if (argNameList.Count > 0) {
                    List<string> newArgNameList = new List<string>();
                    for (int j = 0; j < argNameList.Count; j++) {
                        // Keeps the first space-separated word of each piece, the type, and drops
                        // the parameter name: " string b" becomes "string".
                        string str = argNameList[j].Trim();
                        string[] split = str.Split(' ');
                        if (split.Length > 0) {
                            newArgNameList.Add(split[0].Trim());
                        }
                    }
                    argNameList = newArgNameList;
                }

                argName = argNameList;
                return true;
            } else {
                return true;
            }
        }

        /// <summary>
        /// Splits "Type member" at the first run of whitespace. "  Int32  count " is trimmed to
        /// "Int32  count"; firstIndex is 5 and lastIndex 7, giving "Int32" and "count". Anything
        /// after the first gap stays in memberName, so "a b c" gives "a" and "b c". Returns false
        /// when there is no inner whitespace.
        /// </summary>
        public bool ParseMemberSignature(string _signature, out string typeName, out string memberName) {
            memberName = string.Empty;
            typeName = string.Empty;
            if (_signature.IsNullOrWhiteSpace()) { return false; }

            string str = _signature;
            // string.Trim is used only when an end character is one of the four whitespace
            // characters this class recognises.
            if (IsWriteSpaceChar(_signature[0]) || IsWriteSpaceChar(_signature[_signature.Length - 1])) {
                str = _signature.Trim();
            }

            int firstIndex = -1;
            int lastIndex = -1;
            for (int i = 0; i < str.Length; i++) {
                if (IsWriteSpaceChar(str[i])) {
                    firstIndex = i;
                    for (int j = firstIndex + 1; j < str.Length; j++) {
                        if (!IsWriteSpaceChar(str[j])) {
                            lastIndex = j;
                            break;
                        }
                    }
                    break;
                }
            }

            if (firstIndex != -1 && lastIndex != -1) {
                string s0 = str.Substring(0, firstIndex);
                if (!string.IsNullOrEmpty(s0)) {
                    string s1 = str.Substring(lastIndex, str.Length - lastIndex);
                    if (!string.IsNullOrEmpty(s1)) {
                        typeName = s0;
                        memberName = s1;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a normalised signature from resolved types: returnType "int", methodName "Foo"
        /// and argName ["string"] give "Int32 Foo(String)". Any name FindType cannot resolve makes
        /// the result an empty string. An empty returnType writes lowercase "void", whereas "void"
        /// resolves through the alias to System.Void and writes "Void".
        /// </summary>
        public string GetMethodStandardSignature(
            string methodName,
            List<string> argName,
            string returnType,
            List<string> tArgName) {
            string result = string.Empty;

            StringBuilder sb = StringUtils.newStringBuilder;
            // Runs once; the loop only gives the failure paths a break that skips assigning
            // result.
            while (true) {
                // 返回值类型
                if (string.IsNullOrEmpty(returnType)) {
                    sb.Append("void");
                } else {
                    Type t = FindType(returnType);
                    if (t == null) {
                        break;
                    }
                    sb.Append(ToGenericTypeString(t));
                }

                sb.Append(' ');

                // 方法名
                sb.Append(Trim(methodName));

                // 模板参数
                bool failed = false;
                if (tArgName != null && tArgName.Count > 0) {
                    sb.Append('<');
                    for (int i = 0; i < tArgName.Count; i++) {
                        Type t = FindType(tArgName[i]);
                        if (t == null) { failed = true; break; }
                        sb.Append(ToGenericTypeString(t));
                        // The separator here is ", " with a space, unlike the plain "," that
                        // ToGenericTypeString puts inside nested generic names.
                        if (i < tArgName.Count - 1) { sb.Append(", "); }
                    }
                    if (failed) { break; }
                    sb.Append('>');
                }

                sb.Append('(');

                // 调用参数
                if (argName != null && argName.Count > 0) {
                    for (int i = 0; i < argName.Count; i++) {
                        Type t = FindType(argName[i]);
                        if (t == null) { failed = true; break; }
                        sb.Append(ToGenericTypeString(t));
                        if (i < argName.Count - 1) { sb.Append(", "); }
                    }
                    if (failed) { break; }
                }
                sb.Append(')');
                result = sb.ToString();

                break;
            }

            return result;
        }

        /// <summary>
        /// Resolves both names as types, the member name included, and joins their full names with
        /// a space; if either fails to resolve, the result is empty.
        /// </summary>
        public string GetTypeDefSignature(string typeName, string memberName) {
            string result = string.Empty;
            Type typeDef = FindType(typeName);
            Type typeMember = FindType(memberName);
            if (typeDef != null && typeMember != null) {
                return string.Format("{0} {1}", typeDef.FullName, typeMember.FullName);
            }
            return result;
        }

        /// <summary>
        /// Removes every occurrence of the four whitespace characters, inside the text as well as
        /// at the ends: " List &lt;int&gt; " becomes "List&lt;int&gt;". Returns the original
        /// string, null included, when nothing was removed.
        /// </summary>
        public string Trim(string str) {
            m_stringBuilder.Length = 0;
            int k = 0;
            if (!string.IsNullOrEmpty(str)) {
                for (int j = 0; j < str.Length; j++) {
                    char c = str[j];
                    if (!IsWriteSpaceChar(c)) {
                        m_stringBuilder.Append(c);
                    } else {
                        k++;
                    }
                }
            }

            return k <= 0 ? str : m_stringBuilder.ToString();
        }

        /// <summary>
        /// Gives the same result as Trim, and also records each character's count and first and
        /// last index in this string. ParseFullTypeName relies on the '&lt;' count being reset
        /// first.
        /// </summary>
        public string TrimScan(string str) {
            ResetKeyChars();
            m_stringBuilder.Length = 0;
            int k = 0;
            if (!string.IsNullOrEmpty(str)) {
                for (int j = 0; j < str.Length; j++) {
                    char c = str[j];
                    m_charStat[c].count++;
                    m_charStat[c].lastIndex = j;
                    if (m_charStat[c].firstIndex == -1) { m_charStat[c].firstIndex = j; }
                    if (!IsWriteSpaceChar(c)) {
                        m_stringBuilder.Append(c);
                    } else {
                        k++;
                    }
                }
            }

            return k <= 0 ? str : m_stringBuilder.ToString();
        }

        /// <summary>
        /// Tree of a resolved type: type is the closed type, and genericTypeInfoList holds one node
        /// per generic argument, each with its own subtree; the list is null for non-generic names.
        /// </summary>
        public class TypeHolder {
            public Type type;
            public List<TypeHolder> genericTypeInfoList;

            public TypeHolder() { }

            /// <summary>
            /// Depth-first, parent before children: Dictionary&lt;int, List&lt;string&gt;&gt; adds
            /// the Dictionary type, Int32, List&lt;String&gt;, then String. A node with a null type
            /// adds nothing, not even its children.
            /// </summary>
            public void FillToList(List<Type> p) {
                if (type != null) {
                    p.Add(type);
                    if (genericTypeInfoList != null) {
                        for (int j = 0; j < genericTypeInfoList.Count; j++) {
                            genericTypeInfoList[j].FillToList(p);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For reflection-style names with a backtick and square brackets, such as
        /// "System.Collections.Generic.List`1[System.Int32]". Whitespace is removed first.
        /// </summary>
        public TypeHolder ParseCSharpFullTypeName(string typeName) {
            string str = Trim(typeName);
            return _ParseCSharpFullTypeName(str);
        }

        /// <summary>
        /// For C#-style names with angle brackets, such as "List&lt;int&gt;". Whitespace is removed
        /// first, and arguments are resolved by FindType, so keywords work through the alias table.
        /// </summary>
        public TypeHolder ParseDefinedFullTypeName(string typeName) {
            string str = Trim(typeName);
            return _ParseDefinedFullTypeName(str);
        }

        /// <summary>
        /// Picks the C#-style parser when TrimScan counted any '&lt;'; otherwise it uses the
        /// reflection-style parser, which also handles plain names.
        /// </summary>
        public TypeHolder ParseFullTypeName(string typeName) {
            string str = TrimScan(typeName);
            if (m_charStat['<'].count > 0) {
                return _ParseDefinedFullTypeName(str);
            } else {
                return _ParseCSharpFullTypeName(str);
            }
        }

        /// <summary>
        /// Returns the first method in array order that matches. The name must match exactly, and
        /// every given type name must resolve through ParseFullTypeName or the result is null.
        /// Types are compared with equality, not assignability. When argName is empty the
        /// parameters are not checked, so the first method passing the other checks wins.
        /// </summary>
        public MethodInfo SelectMethod(MethodInfo[] methods, string methodName, string returnTypeName = null, List<string> argName = null, List<string> tArgName = null) {
            if (methods == null || methods.Length == 0 || string.IsNullOrEmpty(methodName)) { return null; }
            Type methodReturnType = null;
            if (!string.IsNullOrEmpty(returnTypeName)) {
                TypeHolder returnTypeHolder = ParseFullTypeName(returnTypeName);
                if (returnTypeHolder == null) { return null; }
                methodReturnType = returnTypeHolder.type;
            }

            Type[] argTypeGroup = null;
            if (argName != null && argName.Count > 0) {
                argTypeGroup = new Type[argName.Count];
                for (int i = 0; i < argName.Count; i++) {
                    TypeHolder aInfo = ParseFullTypeName(argName[i]);
                    if (aInfo == null) { return null; }
                    argTypeGroup[i] = aInfo.type;
                }
            }
            Type[] tArgTypeGroup = null;
            if (tArgName != null && tArgName.Count > 0) {
                tArgTypeGroup = new Type[tArgName.Count];
                for (int i = 0; i < tArgName.Count; i++) {
                    TypeHolder tInfo = ParseFullTypeName(tArgName[i]);
                    if (tInfo == null) { return null; }
                    tArgTypeGroup[i] = tInfo.type;
                }
            }

            MethodInfo targetMethod = null;
            for (int i = 0; i < methods.Length; i++) {
                MethodInfo mInfo = methods[i];
                if (mInfo.Name != methodName) { continue; }

                // Generic definitions skip this check because their return type can still be a
                // parameter such as T; they are compared after being closed below.
                if (methodReturnType != null && !mInfo.IsGenericMethodDefinition) {
                    if (mInfo.ReturnType != methodReturnType) {
                        continue;
                    }
                }
                if (mInfo.IsGenericMethodDefinition) {
                    Type[] types = mInfo.GetGenericArguments();
                    // A generic definition is considered only when exactly as many type arguments
                    // were given as it declares; a non-generic method only when none were given.
                    if (tArgName == null || tArgName.Count == 0 || tArgName.Count != types.Length) { continue; }
                    // Closes the definition with the resolved type arguments; the return type and
                    // parameters are then compared against the closed method.
                    MethodInfo tmpInfo = mInfo.MakeGenericMethod(tArgTypeGroup);
                    if (tmpInfo != null && (methodReturnType == null || tmpInfo.ReturnType == methodReturnType)) {
                        targetMethod = tmpInfo;
                        if (argTypeGroup != null) {
                            ParameterInfo[] paramsInfos = tmpInfo.GetParameters();
                            // Parameter counts are compared first, so only methods with exactly
                            // as many parameters as argTypeGroup holds are compared by type.
                            if (paramsInfos.Length != argTypeGroup.Length) { targetMethod = null; continue; }
                            for (int j = 0; j < paramsInfos.Length; j++) {
                                if (paramsInfos[j].ParameterType != argTypeGroup[j]) {
                                    targetMethod = null;
                                    break;
                                }
                            }
                        }
                    }
                } else {
                    if (tArgName == null || tArgName.Count == 0) {
                        targetMethod = mInfo;
                        if (argTypeGroup != null) {
                            ParameterInfo[] paramsInfos = mInfo.GetParameters();
                            if (paramsInfos.Length != argTypeGroup.Length) { targetMethod = null; continue; }
                            for (int j = 0; j < paramsInfos.Length; j++) {
                                if (paramsInfos[j].ParameterType != argTypeGroup[j]) {
                                    targetMethod = null;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (targetMethod != null) { break; }
            }

            return targetMethod;
        }

        #region private function

        /// <summary>
        /// Trace for "System.Collections.Generic.Dictionary`2[[System.Int32],[System.String]]":
        /// first points after the backtick, _first at the first '[' and _last at the final ']'. The
        /// text between, "2", is the argument count. A '[' right after the backtick returns null.
        /// </summary>
        TypeHolder _ParseCSharpFullTypeName(string typeName) {
            TypeHolder info = new TypeHolder();

            int first = typeName.IndexOf('`');
            if (first != -1) {
                first++;
                int _first = typeName.IndexOf('[');
                int _last = typeName.LastIndexOf(']');
                if (_first == -1 || _last == -1 || first == _first) { return null; }
                int tCount = 0;
                string tCountStr = typeName.Substring(first, _first - first);
                if (!int.TryParse(tCountStr, out tCount) && tCount <= 0) { return null; }
                // Depth of square brackets inside the argument list; only commas at depth 0
                // separate arguments.
                int bracket = 0;

                if (tCount > 0) {
                    List<string> strList = new List<string>();
                    int _tmp3 = _first + 1;
                    // Scans from just after the outer '[' up to, but not including, the character
                    // before the final ']'. In the trace the comma after "[System.Int32]" is at
                    // depth 0 and ends the first piece; the inner ']' at _last-1 is never visited,
                    // so the depth ends at 1 without effect.
                    for (int j = _tmp3; j < _last - 1; j++) {
                        char c = typeName[j];
                        switch (c) {
                            case '[':
                                bracket++;
                                break;
                            case '\\':
                                break;
                            case ']':
                                bracket--;
                                break;
                            case ',':
                                if (bracket == 0) {
                                    string s = typeName.Substring(_tmp3, j - _tmp3);
                                    strList.Add(s);
                                    _tmp3 = j + 1;
                                }
                                break;
                        }
                    }

                    // The last argument has no comma after it, so it is taken here, from the last
                    // split to just before the outer ']', giving "[System.String]" in the trace.
                    if (_tmp3 != _last - 1) {
                        string s = typeName.Substring(_tmp3, _last - _tmp3);
                        strList.Add(s);
                    }

                    info.genericTypeInfoList = new List<TypeHolder>();
                    for (int i = 0; i < strList.Count; i++) {
                        string genTypeName = strList[i];
                        // Double-bracket arguments are unwrapped: "[System.Int32]" becomes
                        // "System.Int32". The public parser is called, so each piece is trimmed
                        // again before recursing.
                        if (genTypeName[0] == '[' && genTypeName[genTypeName.Length - 1] == ']') {
                            genTypeName = genTypeName.Substring(1, genTypeName.Length - 2);
                        }
                        TypeHolder p = ParseCSharpFullTypeName(genTypeName);
                        if (p != null) {
                            info.genericTypeInfoList.Add(p);
                        } else {
                            return null;
                        }
                    }
                }

                // The definition name keeps its backtick arity,
                // "System.Collections.Generic.Dictionary`2". It must resolve to a generic type
                // definition to be closed with the argument types.
                string name = typeName.Substring(0, _first);
                Type returnType = FindType(name);
                if (returnType != null && returnType.IsGenericTypeDefinition && info.genericTypeInfoList.Count > 0) {
                    Type[] realArgs = new Type[info.genericTypeInfoList.Count];
                    for (int i = 0; i < info.genericTypeInfoList.Count; i++) {
                        realArgs[i] = info.genericTypeInfoList[i].type;
                    }
                    info.type = returnType.MakeGenericType(realArgs);
                }
            } else {
                info.type = FindType(typeName);
            }

            // Null when any part failed to resolve, so callers only need to test the result.
            return info.type == null ? null : info;
        }

        /// <summary>
        /// Trace for "Dictionary&lt;int,List&lt;string&gt;&gt;", already trimmed: _first is 10 and
        /// _last is the final '&gt;'. Arguments are split at depth-0 commas, giving "int" and, from
        /// the tail, "List&lt;string&gt;"; each is parsed recursively without another trim.
        /// </summary>
        TypeHolder _ParseDefinedFullTypeName(string typeName) {
            TypeHolder info = new TypeHolder();

            int first = typeName.IndexOf('<');
            if (first != -1) {
                int _first = typeName.IndexOf('<');
                int _last = typeName.LastIndexOf('>');
                if (_first == -1 || _last == -1) { return null; }
                int tCount = 0;
                List<string> strList = new List<string>();
                int _tmp1 = _first + 1;
                // tCount here tracks angle-bracket depth, not an argument count.
                for (int j = _tmp1; j < _last - 1; j++) {
                    char c = typeName[j];
                    switch (c) {
                        case '<':
                            tCount++;
                            break;
                        case '=':
                            break;
                        case '>':
                            tCount--;
                            break;
                        case ',':
                            if (tCount == 0) {
                                string s = typeName.Substring(_tmp1, j - _tmp1);
                                strList.Add(s);
                                _tmp1 = j + 1;
                            }
                            break;
                    }
                }

                if (_tmp1 != _last - 1) {
                    string s = typeName.Substring(_tmp1, _last - _tmp1);
                    strList.Add(s);
                }

                info.genericTypeInfoList = new List<TypeHolder>();
                for (int i = 0; i < strList.Count; i++) {
                    TypeHolder p = _ParseDefinedFullTypeName(strList[i]);
                    if (p != null) {
                        info.genericTypeInfoList.Add(p);
                    } else {
                        return null;
                    }
                }

                string name = typeName.Substring(0, _first);
                // The arity comes from the number of parsed arguments: "Dictionary" becomes
                // "Dictionary`2". Unless the name is already full or aliased, FindType then needs
                // a prefix such as "System.Collections.Generic" in the prefix list to resolve it.
                name = string.Format("{0}`{1}", name, info.genericTypeInfoList.Count);
                Type returnType = FindType(name);
                if (returnType != null && returnType.IsGenericTypeDefinition) {
                    Type[] realArgs = new Type[info.genericTypeInfoList.Count];
                    for (int i = 0; i < info.genericTypeInfoList.Count; i++) {
                        realArgs[i] = info.genericTypeInfoList[i].type;
                    }
                    info.type = returnType.MakeGenericType(realArgs);
                }
            } else {
                info.type = FindType(typeName);
            }

            return info.type == null ? null : info;
        }

        #endregion
    }
}
