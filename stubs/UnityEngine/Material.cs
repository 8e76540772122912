// Stand-in for the Unity engine: Shader, Material and MaterialPropertyBlock, holding their properties; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// Any non-null name gives a shader here, made on first request and kept, so the same name
        /// always returns the same instance; Unity returns null for a name it has no shader for.
        /// </summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader s;
            if (!s_Shaders.TryGetValue(name, out s))
            {
                s = new Shader { name = name };
                s_Shaders[name] = s;
            }
            return s;
        }

        public static void WarmupAllShaders() { }

        public bool isSupported => true;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            foreach (KeyValuePair<string, object> p in source.m_Props) m_Props[p.Key] = p.Value;
        }
        /// <summary>
        /// Unity's old string constructor compiled the text as shader source; here the text is only
        /// looked up as a shader name through Find.
        /// </summary>
        public Material(string contents) { shader = Shader.Find(contents); }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }
        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }
        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }
        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        T Get<T>(string name, T fallback)
        {
            object v;
            return name != null && m_Props.TryGetValue(name, out v) && v is T t ? t : fallback;
        }

        public bool HasProperty(string name) => name != null && m_Props.ContainsKey(name);
        public void SetColor(string name, Color value) { m_Props[name] = value; }
        public Color GetColor(string name) => Get(name, Color.white);
        public void SetFloat(string name, float value) { m_Props[name] = value; }
        public float GetFloat(string name) => Get(name, 0f);
        public void SetInt(string name, int value) { m_Props[name] = (float)value; }
        public int GetInt(string name) => (int)Get(name, 0f);
        public void SetVector(string name, Vector4 value) { m_Props[name] = value; }
        public Vector4 GetVector(string name) => Get(name, Vector4.zero);
        public void SetTexture(string name, Texture value) { m_Props[name] = value; }
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public void SetTextureOffset(string name, Vector2 value) { m_Props[name + "_ST_offset"] = value; }
        public Vector2 GetTextureOffset(string name) => Get(name + "_ST_offset", Vector2.zero);
        public void SetTextureScale(string name, Vector2 value) { m_Props[name + "_ST_scale"] = value; }
        public Vector2 GetTextureScale(string name) => Get(name + "_ST_scale", Vector2.one);
        public bool SetPass(int pass) => true;
    }

    /// <summary>Per-renderer values laid over its shared materials' (a renderer keeps a copy).</summary>
    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();

        public void SetVector(string name, Vector4 value) { m_Vectors[name] = value; }
        public Vector4 GetVector(string name) => m_Vectors.TryGetValue(name, out Vector4 v) ? v : Vector4.zero;
    }
}
