/*
 * Camera bloom effect. It extracts bright pixels into a downsampled buffer, blurs it in paired
 * directional passes m_blurIterations times, and composites the result over the source image.
 * Shaders and materials are created lazily in CheckResources, which runs on enable and on every
 * rendered frame. They are destroyed in OnDisable, which OnDestroy also calls. The Intensity
 * setter also copies the value into m_intensitySet.
 */
using System;
using Common;
using CommonHelper = Common.CommonHelper;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class Bloom : MonoBehaviour
{
    // 3 pass shaders
    private Shader ms_downSampleShader;
    private Shader ms_gaussianBlurShader;
    private Shader ms_compositeShader;
    // 3 pass mats
    private Material ms_downSampleMaterial;
    private Material ms_gaussianBlurMaterial;
    private Material ms_compositeMaterial;

    private CommonHelper.Clocks m_intensityTimer = null;
    private float m_intensitySet;

    #region viriable
    [SerializeField]                        // downsample the bright color, V-blur two pass
    private int m_downSampleFactor = 4;

    [SerializeField]
    private int m_blurIterations = 1;   // the big number will be lifter
    [SerializeField]
    [RangeAttribute(0.25f, 5.0f)]
    private float m_blurSize = 1.0f;    // maybe make focal feeling

    [RangeAttribute(0f, 2f), SerializeField]
    private float m_threshhold = 0.78f;
    [RangeAttribute(0f, 2.5f), SerializeField]
    private float m_intensity = 0.75f;
    #endregion viriable

    #region get/set
    public int DownSampleFactor
    {
        get{ return m_downSampleFactor; }
        set{ m_downSampleFactor = value; }
    }
    public int BlurIterations
    {
        get{ return m_blurIterations; }
        set{ m_blurIterations = value; }
    }
    public float BlurSize
    {
        get{ return m_blurSize; }
        set{ m_blurSize = value; }
    }
    public float Threshhold
    {
        get{ return m_threshhold; }
        set{ m_threshhold = value; }
    }
    public float Intensity
    {
        get{ return m_intensity; }
        set{
            m_intensity = value;
            m_intensitySet = m_intensity;
        }
    }
    #endregion get/set
 
    #region impell interface
    /// <summary>
    /// The null checks and nulling in OnDisable make the second call on destroy harmless.
    /// </summary>
    void OnDestroy() { OnDisable(); }
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        CheckResources();
        // 1. make conspicuously
        MakeConspicuously();

        // 2.1.[Down Sample Half-Resolution]  those pixels, whose luminance is the highest. V1, H2 swap in order of efficiency
        int rtW = source.width / m_downSampleFactor;
        int rtH = source.height / m_downSampleFactor;
        // create temporary render texture
        RenderTexture buffer = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
        buffer.filterMode = FilterMode.Bilinear;
        // pass[0]Down Sample Half-Resolution
        ms_downSampleMaterial.SetVector("_Parameter",new Vector4(1, 0, m_threshhold, m_intensity));
        Graphics.Blit(source, buffer, ms_downSampleMaterial);
        // 2.2.[V-blur two pass] [pass[1]gaussian blur, pass[2]gaussian blur]
        for (int i = 0; i < m_blurIterations; i++)
        {
            // 1. create temporary render texture for blur
            RenderTexture buffer1 = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
            buffer1.filterMode = FilterMode.Bilinear;
            // pass[1]gaussian blur
            ms_gaussianBlurMaterial.SetVector("_Parameter", new Vector4(0, 1, m_blurSize + i * 1, 0));
            Graphics.Blit(buffer, buffer1, ms_gaussianBlurMaterial);
            RenderTexture.ReleaseTemporary(buffer);
            buffer = buffer1;
            // 2. create second temporary render texture for blur
            buffer1 = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
            buffer1.filterMode = FilterMode.Bilinear;
            // pass[2]gaussian blur
            ms_gaussianBlurMaterial.SetVector("_Parameter", new Vector4(1, 0, m_blurSize + i * 1, 0));
            Graphics.Blit(buffer, buffer1, ms_gaussianBlurMaterial);
            RenderTexture.ReleaseTemporary(buffer);
            buffer = buffer1;
        }
        // 2.3.[Combine V-blur Result And Original-Resolution] 
        ms_compositeMaterial.SetTexture("_BloomTex", buffer);
        Graphics.Blit(source, destination, ms_compositeMaterial); // [pass[3]Combine]
        RenderTexture.ReleaseTemporary(buffer);
    }
    #endregion
    #region inner interface
    // @override  MonoBehavio onDisable function
    void OnDisable()
    {
        // Materials are nulled so CheckResources rebuilds them on re-enable. The found shaders
        // stay cached.
        if (ms_downSampleMaterial != null) {
            Destroy(ms_downSampleMaterial);
            ms_downSampleMaterial = null;
        }
        if (ms_gaussianBlurMaterial != null) {
            Destroy(ms_gaussianBlurMaterial);
            ms_gaussianBlurMaterial = null;
        }
        if (ms_compositeMaterial != null) {
            Destroy(ms_compositeMaterial);
            ms_compositeMaterial = null;
        }
        m_intensityTimer = null;
    }
    // @override  MonoBehavio OnEnable function
    void OnEnable() 
    {
        CheckResources();
        InitIntensityClock();
    }

    /// <summary>
    /// check shader & material is exist.[if not exist create this ones]
    /// </summary>
    void CheckResources()
    {
        // 1. find shader
        if(ms_downSampleShader == null) ms_downSampleShader = Shader.Find("Ares/Bloom/BloomExtractPass");
        // Shader.Find runs only while a field is null, and each material is built from its cached
        // shader.
        if(ms_gaussianBlurShader == null) ms_gaussianBlurShader = Shader.Find("Ares/Bloom/BloomGaussianBlurPass");
        if(ms_compositeShader == null) ms_compositeShader = Shader.Find("Ares/Bloom/BloomCompositePass");
        // 2. create material
        if(ms_downSampleMaterial == null) ms_downSampleMaterial = new Material(ms_downSampleShader);
        if(ms_gaussianBlurMaterial == null) ms_gaussianBlurMaterial = new Material(ms_gaussianBlurShader);
        if(ms_compositeMaterial == null) ms_compositeMaterial = new Material(ms_compositeShader);
    }

    void InitIntensityClock()
    {
    }

    void MakeConspicuously()
    {
    }
    #endregion inner interface

    #region out interface
    public static Bloom Get(Camera cam)
    {
        if (cam != null) return Common.UnityUtils.RequireComponent<Bloom>(cam.gameObject);
        return null;
    }
    #endregion out interface
}
