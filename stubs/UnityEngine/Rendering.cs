// Stand-in for the Unity engine: rendering types (RenderTexture, Texture3D, Mesh, MeshFilter, Renderer and its kinds,
// ParticleSystem, LightProbes, LightmapSettings, Graphics, GL, Gizmos, QualitySettings, SystemInfo).
// They hold their state; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class RenderTexture : Texture
    {
        static readonly List<RenderTexture> s_Pool = new List<RenderTexture>();

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
            this.format = format;
        }

        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool isCreated { get; private set; }

        /// <summary>
        /// Unlike Unity, Create allocates no GPU memory: it only sets isCreated, and Release only
        /// clears it.
        /// </summary>
        public bool Create() { isCreated = true; return true; }
        public void Release() { isCreated = false; }
        public void MarkRestoreExpected() { }

        public static RenderTexture GetTemporary(int width, int height) => GetTemporary(width, height, 0, RenderTextureFormat.ARGB32);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => GetTemporary(width, height, depthBuffer, RenderTextureFormat.ARGB32);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            for (int i = 0; i < s_Pool.Count; i++)
            {
                RenderTexture rt = s_Pool[i];
                if (rt.m_Width == width && rt.m_Height == height && rt.depth == depthBuffer && rt.format == format)
                {
                    s_Pool.RemoveAt(i);
                    return rt;
                }
            }
            return new RenderTexture(width, height, depthBuffer, format);
        }
        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && !s_Pool.Contains(temp)) s_Pool.Add(temp);
        }
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGB4444 = 5,
    }

    public sealed class Texture3D : Texture
    {
        Color[] m_Pixels;

        /// <summary>
        /// The format and mipmap arguments are ignored, unlike Unity, which keeps the format on the
        /// texture.
        /// </summary>
        public Texture3D(int width, int height, int depth, TextureFormat format, bool mipmap)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
            m_Pixels = new Color[Math.Max(0, width * height * depth)];
        }

        public int depth { get; private set; }
        public Color[] GetPixels() => (Color[])m_Pixels.Clone();
        public void SetPixels(Color[] colors) { Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length)); }
        /// <summary>
        /// Unity uploads the pixels to the GPU here; in this stub it does nothing, because the
        /// pixels only ever live in m_Pixels.
        /// </summary>
        public void Apply() { }
    }

    public sealed class Mesh : Object
    {
        /// <summary>
        /// Unlike Unity, whose mesh array getters return copies, these return the stored array
        /// itself, and setting triangles does not recalculate bounds.
        /// </summary>
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount => vertices.Length;
        public Bounds bounds { get; set; }

        public void Clear() { Clear(true); }
        public void Clear(bool keepVertexLayout)
        {
            vertices = new Vector3[0]; normals = new Vector3[0]; tangents = new Vector4[0];
            uv = new Vector2[0]; uv2 = new Vector2[0]; colors = new Color[0]; colors32 = new Color32[0]; triangles = new int[0];
            bounds = new Bounds();
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh sharedMesh { get; set; }
        public Mesh mesh
        {
            // Unity's getter gives the filter its own copy of the shared mesh on first use; this
            // stub hands back the shared mesh itself.
            get { return m_Mesh ?? (m_Mesh = sharedMesh ?? new Mesh()); }
            set { m_Mesh = value; sharedMesh = value; }
        }
    }

    public class Renderer : Component
    {
        Material[] m_SharedMaterials = new Material[0];
        Material[] m_Materials;
        readonly MaterialPropertyBlock m_Block = new MaterialPropertyBlock();

        public bool enabled { get; set; } = true;
        /// <summary>
        /// In Unity this means some camera sees the renderer; this stub only tests enabled and
        /// whether the object is active in the hierarchy.
        /// </summary>
        public bool isVisible => enabled && (object)gameObject != null && gameObject.activeInHierarchy;
        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);
        public int sortingOrder { get; set; }
        /// <summary>
        /// Unity gives a world-space box around the drawn mesh; this stub always gives a zero-size
        /// box at the transform's position.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public Material sharedMaterial
        {
            get { return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])m_SharedMaterials.Clone(); }
            set { m_SharedMaterials = value == null ? new Material[0] : (Material[])value.Clone(); m_Materials = null; }
        }
        /// <summary>The renderer's own copies of its materials (made on first use, as in the engine).</summary>
        public Material material
        {
            get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
            set { materials = new[] { value }; }
        }
        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.m_Vectors.Clear();
            foreach (KeyValuePair<string, Vector4> p in m_Block.m_Vectors) dest.m_Vectors[p.Key] = p.Value;
        }
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            m_Block.m_Vectors.Clear();
            if (properties != null) foreach (KeyValuePair<string, Vector4> p in properties.m_Vectors) m_Block.m_Vectors[p.Key] = p.Value;
        }
        public Material[] materials
        {
            get
            {
                if (m_Materials == null)
                {
                    m_Materials = new Material[m_SharedMaterials.Length];
                    for (int i = 0; i < m_SharedMaterials.Length; i++)
                        m_Materials[i] = m_SharedMaterials[i] == null ? null : new Material(m_SharedMaterials[i]) { name = m_SharedMaterials[i].name + " (Instance)" };
                    m_SharedMaterials = (Material[])m_Materials.Clone();
                }
                return (Material[])m_Materials.Clone();
            }
            set
            {
                m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
                m_SharedMaterials = (Material[])m_Materials.Clone();
            }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Bounds localBounds { get; set; }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public void Clear() { }
    }

    public sealed class ParticleSystem : Component
    {
        bool m_Playing;
        float m_Time;

        public bool isPlaying => m_Playing;
        public bool isStopped => !m_Playing;
        public bool isPaused { get; private set; }
        public bool enableEmission { get; set; } = true;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startLifetime { get; set; } = 5f;
        public float gravityModifier { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        public float duration { get; set; } = 5f;
        public int maxParticles { get; set; } = 1000;
        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        ParticleSystem[] Tree(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { p.m_Playing = true; p.isPaused = false; } }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { p.m_Playing = false; p.isPaused = false; p.m_Time = 0f; } }
        public void Pause() { Pause(true); }
        /// <summary>
        /// In Unity isPlaying turns false while paused; here Pause leaves m_Playing set, so
        /// isPlaying stays true.
        /// </summary>
        public void Pause(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { p.isPaused = p.m_Playing; } }
        public void Clear() { Clear(true); }
        /// <summary>
        /// Clear and Emit do nothing in this stub, since no particles exist.
        /// </summary>
        public void Clear(bool withChildren) { }
        public bool IsAlive() => IsAlive(true);
        /// <summary>
        /// Unity also counts particles still alive after Stop; this stub only checks m_Playing.
        /// </summary>
        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem p in Tree(withChildren))
                if (p.m_Playing) return true;
            return false;
        }
        public void Simulate(float t) { m_Time += t; }
        public void Simulate(float t, bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) p.m_Time += t; }
        public void Simulate(float t, bool withChildren, bool restart) { foreach (ParticleSystem p in Tree(withChildren)) p.m_Time = restart ? t : p.m_Time + t; }
        public void Emit(int count) { }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public float maxParticleSize { get; set; } = 0.5f;
        public Mesh mesh { get; set; }
    }

    public sealed class LightProbes : Object
    {
        public int count => 0;
        public Vector3[] positions => new Vector3[0];
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
        public Texture2D lightmapNear { get; set; }
    }

    public sealed class LightmapSettings : Object
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
        public static LightProbes lightProbes { get; set; }
    }

    public sealed class Graphics
    {
        /// <summary>
        /// Every Blit and DrawMesh/DrawTexture overload does nothing; SetRenderTarget is the only
        /// Graphics member here that changes state.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
        public static void Blit(Texture source, Material mat) { }
        public static void Blit(Texture source, Material mat, int pass) { }
        public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
        public static void DrawTexture(Rect screenRect, Texture texture) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
    }

    public sealed class GL
    {
        public const int QUADS = 7;

        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex(Vector3 v) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void TexCoord2(float x, float y) { }
        public static void Color(Color c) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth) { }
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public sealed class QualitySettings : Object
    {
        static int s_Level = 2;

        public static string[] names { get; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        public static ColorSpace activeColorSpace => ColorSpace.Gamma;
        /// <summary>
        /// The level is stored but nothing in this stub reads it, so quality changes have no
        /// effect.
        /// </summary>
        public static void SetQualityLevel(int index) { s_Level = index; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = index; }
    }

    public enum ColorSpace
    {
        Gamma = 0,
        Linear = 1,
    }

    public sealed class SystemInfo
    {
        public static bool supportsImageEffects => true;
        public static bool supportsRenderTextures => true;
        public static bool supports3DTextures => true;
        public static int graphicsShaderLevel => 30;
        public static int graphicsPixelFillrate => -1;
        public static string deviceName => Environment.MachineName;
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
    }

}
