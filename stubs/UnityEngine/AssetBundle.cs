// Stand-in for the Unity engine: AssetBundle. A bundle's assets come from the Resources folder
// (Resources.Load of the asset name without extension); a bundle made from bytes holds nothing else.
using System;
using System.IO;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        public static AssetBundle CreateFromMemoryImmediate(byte[] binary) => new AssetBundle();


        static string AssetPath(string name)
        {
            if (name == null) return null;
            string p = name.Replace('\\', '/');
            if (p.StartsWith("Assets/Resources/", StringComparison.OrdinalIgnoreCase)) p = p.Substring("Assets/Resources/".Length);
            int dot = p.LastIndexOf('.');
            int slash = p.LastIndexOf('/');
            if (dot > slash) p = p.Substring(0, dot);
            return p;
        }

        public bool Contains(string name) => Resources.Exists(AssetPath(name));
        public Object Load(string name) => Resources.Load(AssetPath(name));
        public Object Load(string name, Type type) => Resources.Load(AssetPath(name), type);
        public Object LoadAsset(string name) => Load(name);
        public Object LoadAsset(string name, Type type) => Load(name, type);
        public T LoadAsset<T>(string name) where T : Object => Load(name, typeof(T)) as T;
        public AssetBundleRequest LoadAsync(string name, Type type) => new AssetBundleRequest(Load(name, type));
        /// <summary>
        /// LoadAll gives an empty array here, unlike Unity, which returns the bundle's assets;
        /// Unload below does nothing.
        /// </summary>
        public Object[] LoadAll() => new Object[0];
        public Object[] LoadAll(Type type) => new Object[0];
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset) : base(true) { this.asset = asset; }
        public Object asset { get; }
    }
}
