// Stand-in for the Unity engine: Resources and TextAsset.
// Resources.Load reads from the folder <Application.rootPath>/Resources: "a/b" finds "a/b" or "a/b.<any extension>".
// Text files (and anything asked for as TextAsset) load as TextAsset; a .png gives a blank Texture2D of its size;
// other art (prefabs, textures, sounds, materials, fonts) loads as a blank placeholder object of the kind asked for
// (asked for without a type: the kind its file extension or, when missing, its folders tell; see KindFromFolders).
// Art that is missing is a blank placeholder too; a missing TextAsset is null. A missing prefab is a placeholder
// tree, which makes the children and components looked up on it (see GameObject).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this(string.Empty) { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? string.Empty); }
        internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes; }

        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
        public byte[] bytes => m_Bytes;
        public override string ToString() => text;
    }

    public sealed class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly HashSet<string> s_TextExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ".txt", ".bytes", ".json", ".xml", ".csv", ".lua", ".html", ".htm", ".yaml", ".fnt", ".tsv", ".ini", ".cfg"
        };

        /// <summary>The folder Resources.Load reads from.</summary>
        public static string folder => Path.Combine(Application.rootPath, "Resources");

        /// <summary>
        /// Makes obj the asset that Resources.Load(path) returns (for any type it is an instance of).
        /// A GameObject tree is taken out of the scene, as the engine's prefabs are: Instantiate gives a live copy.
        /// </summary>
        public static void Register(string path, Object obj)
        {
            if (obj is GameObject go) EngineLoop.MakeAsset(go);
            foreach (string key in new List<string>(s_Cache.Keys))
                if (key.StartsWith(path + "|", StringComparison.Ordinal)) s_Cache.Remove(key);
            s_Registered[path] = obj;
        }

        static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            string key = path + "|" + type.FullName;
            Object cached;
            if (s_Registered.TryGetValue(path, out cached) && cached) return type.IsInstanceOfType(cached) ? cached : null;
            if (s_Cache.TryGetValue(key, out cached) && cached) return cached;
            Object asset = LoadFromDisk(path, type);
            if ((object)asset != null) s_Cache[key] = asset;
            return asset;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            if ((object)assetToUnload == null) return;
            foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(s_Cache))
                if (ReferenceEquals(pair.Value, assetToUnload)) s_Cache.Remove(pair.Key);
        }
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(true);

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var list = EngineLoop.LiveObjectsOfType(type, true);
            foreach (Object o in s_Cache.Values)
                if (o && type.IsInstanceOfType(o) && !list.Contains(o)) list.Add(o);
            return Object.TypedArray(list, type);
        }

        internal static void Clear()
        {
            s_Registered.Clear();
            s_Cache.Clear();
            s_MissingComponents.Clear();
        }

        /// <summary>True when path names a registered asset or a file in the Resources folder.</summary>
        internal static bool Exists(string path) => path != null && (s_Registered.ContainsKey(path) || FindFile(path) != null);

        static string FindFile(string path)
        {
            string full = Path.Combine(folder, path);
            if (File.Exists(full)) return full;
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(full);
            foreach (string f in Directory.GetFiles(dir, name + ".*"))
                if (Path.GetFileNameWithoutExtension(f) == name) return f;
            return null;
        }

        static Object LoadFromDisk(string path, Type type)
        {
            string file = FindFile(path);
            string name = Path.GetFileNameWithoutExtension(path);
            string ext = file == null ? string.Empty : Path.GetExtension(file);
            if (file != null)
            {
                if (type == typeof(TextAsset) || (type == typeof(Object) && s_TextExtensions.Contains(ext)))
                    return new TextAsset(name, File.ReadAllBytes(file));
                if (ext.Equals(".png", StringComparison.OrdinalIgnoreCase) && type.IsAssignableFrom(typeof(Texture2D)))
                    return PngTexture(name, file);
            }
            else if (type == typeof(TextAsset) || MissingInSeries(path, type))
            {
                return null;
            }
            return Placeholder(path, name, type, ext);
        }

        static readonly HashSet<string> s_MissingComponents = new HashSet<string>();

        /// <summary>
        /// Components of a numbered series (a/x_0, a/x_1, ..., loaded until one fails) that are missing hold one
        /// placeholder: a/x_n is null once a/x_(n-1) was asked for and missing too.
        /// </summary>
        static bool MissingInSeries(string path, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type)) return false;
            s_MissingComponents.Add(path);
            int i = path.LastIndexOf('_');
            int n;
            return i >= 0 && int.TryParse(path.Substring(i + 1), out n) && n > 0 && s_MissingComponents.Contains(path.Substring(0, i + 1) + (n - 1));
        }

        static Texture2D PngTexture(string name, string file)
        {
            int w = 2, h = 2;
            byte[] head = new byte[24];
            using (FileStream fs = File.OpenRead(file))
            {
                if (fs.Read(head, 0, 24) == 24)
                {
                    w = (head[16] << 24) | (head[17] << 16) | (head[18] << 8) | head[19];
                    h = (head[20] << 24) | (head[21] << 16) | (head[22] << 8) | head[23];
                }
            }
            return new Texture2D(Math.Max(1, w), Math.Max(1, h)) { name = name };
        }

        /// <summary>A blank object standing for art that isn't here.</summary>
        /// <summary>
        /// The kind of a missing asset asked for without a type, told by the folders of its path: a folder named
        /// Texture(s)/Lightmap(s)/Icon(s) gives a Texture2D, Sound(s)/Audio/Music an AudioClip, Font(s) a Font,
        /// Material(s) a Material; anything else is a GameObject (a prefab).
        /// </summary>
        static Type KindFromFolders(string path)
        {
            string[] parts = path.Replace('\\', '/').ToLowerInvariant().Split('/');
            for (int i = parts.Length - 2; i >= 0; i--)
            {
                switch (parts[i].TrimEnd('s'))
                {
                    case "texture": case "lightmap": case "icon": return typeof(Texture2D);
                    case "sound": case "audio": case "music": return typeof(AudioClip);
                    case "font": return typeof(Font);
                    case "material": return typeof(Material);
                }
            }
            return typeof(GameObject);
        }

        static Object Placeholder(string path, string name, Type type, string ext)
        {
            if (type == typeof(Object))
            {
                switch (ext.ToLowerInvariant())
                {
                    case ".png": case ".jpg": case ".tga": case ".psd": case ".exr": type = typeof(Texture2D); break;
                    case ".ogg": case ".wav": case ".mp3": type = typeof(AudioClip); break;
                    case ".mat": type = typeof(Material); break;
                    case ".ttf": case ".fontsettings": type = typeof(Font); break;
                    default: type = KindFromFolders(path); break;
                }
            }
            Object o;
            if (type == typeof(GameObject)) o = new GameObject(name, true) { m_Placeholder = true };
            else if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                GameObject go = new GameObject(name, true) { m_Placeholder = true };
                o = go.AddComponent(type);
            }
            else if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(2, 2);
            else if (type == typeof(Material)) o = new Material((Shader)null);
            else if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            else o = (Object)Activator.CreateInstance(type);
            o.name = name;
            return o;
        }
    }
}
