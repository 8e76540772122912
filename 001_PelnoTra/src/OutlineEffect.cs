/*
 * Draws a soft outline around objects on one layer. In OnPreRender, listeners on
 * ms_outlineEventHandler are switched into outline mode, with a flag for whether a depth buffer is
 * used. A hidden camera copied from this one then renders only that layer into a temporary mask,
 * and the listeners are switched back. OnRenderImage downsamples the mask, spreads it with one
 * blur pass, composites mask and blur over the frame, and releases every temporary texture. With
 * no listener, no mask is made and the frame passes through. The shaders and materials are static,
 * shared by all instances and created lazily by their properties.
 */
#region

using UnityEngine;

#endregion

[RequireComponent(typeof (Camera))]
public class OutlineEffect : MonoBehaviour {
    private GameObject m_go = null;

    private GameObject m_outlineCameraGo;
    private Camera m_outlineCamera;
    private RenderTexture m_outlineObjRT;
    public int m_outlineRTDepth = 0;

    // 摄像机
    private Camera m_refCamera;

    private static Shader ms_blurShader;
    private static Shader ms_compositeShader;
    private static Material m_blurMaterial;
    private static Material m_compositeMaterial;

    private RenderTextureFormat m_rtFormat;

    /// <summary>
    /// Divides the screen size for the blur targets; at 1920x1080 and factor 4 they are 480x270.
    /// </summary>
    [SerializeField] private int m_downSampleFactor = 4;
    /// <summary>
    /// FourTapCone uses offset min + iteration*spread. Only iteration 0 is passed, giving 0.65.
    /// </summary>
    [SerializeField] private float m_blurMinSpread = 0.65f;
    [SerializeField] private float m_blurSpread = 0.25f;

    private float m_blurIntensity = 0.3f;
    [SerializeField]
    public float BlurIntensity
    {
        get
        {
            return m_blurIntensity;
        }
        set
        {
            // Pushes the value to the shared material only when it changes and only in play mode.
            if (m_blurIntensity != value)
            {
                m_blurIntensity = value;
                if (Application.isPlaying)
                    BlurMaterial.SetFloat("_Intensity", m_blurIntensity);
            }
        }
    }
    /// <summary>
    /// Layer mask that the outline camera is limited to.
    /// </summary>
    private int m_outlineLayerMask = 0x4000;

    public static event OutlineEventHandler ms_outlineEventHandler;
    private static Shader BlurShader
    {
        get
        {
            if (ms_blurShader == null)
            {
                ms_blurShader = Shader.Find("Ares/Outline/OutlineBlurPass");
            }

            return ms_blurShader;
        }
    }
    private static Shader CompositeShader
    {
        get
        {
            if (ms_compositeShader == null)
            {
                ms_compositeShader = Shader.Find("Ares/Outline/OutlineCompositePass");
            }

            return ms_compositeShader;
        }
    }
    private static Material BlurMaterial
    {
        get
        {
            if (m_blurMaterial == null)
            {
                m_blurMaterial = new Material(BlurShader);
                m_blurMaterial.hideFlags = HideFlags.HideAndDontSave;

            }

            return m_blurMaterial;
        }
    }
    private static Material CompositeMaterial
    {
        get
        {
            if (m_compositeMaterial == null)
            {
                m_compositeMaterial = new Material(CompositeShader);
                m_compositeMaterial.hideFlags = HideFlags.HideAndDontSave;
            }

            return m_compositeMaterial;
        }
    }
    private void Awake()
    {
        m_go = gameObject;
        m_refCamera = GetComponent<Camera>();
    }

    private void OnDisable()
    {
        if (m_outlineCameraGo != null)
        {
            DestroyImmediate(m_outlineCameraGo);
        }
        // Clears the static shaders and destroys the shared materials. The lazy properties detect
        // the destroyed objects and create new ones on next use.
        if (ms_blurShader)
        {
            ms_blurShader = null;
        }

        if (ms_compositeShader)
        {
            ms_compositeShader = null;
        }

        if (m_blurMaterial)
        {
            DestroyImmediate(m_blurMaterial);
        }

        if (m_compositeMaterial)
        {
            DestroyImmediate(m_compositeMaterial);
        }
        if (m_outlineObjRT)
        {
            RenderTexture.ReleaseTemporary(m_outlineObjRT);
            m_outlineObjRT = null;
        }
    }

    private static bool IsShaderSupported(string name)
    {
        Shader shader = Shader.Find(name);
        return shader != null && shader.isSupported;
    }

    private void Start()
    {
        // Any missing capability disables the component before the materials are configured.
        if (!SystemInfo.supportsImageEffects || !SystemInfo.supportsRenderTextures)
        {
            enabled = false;
            return;
        }

        if (!IsShaderSupported("Ares/Outline/Opaque") || !IsShaderSupported("Ares/Outline/Transparent") || !IsShaderSupported("Ares/Outline/OpaqueZ") || !IsShaderSupported("Ares/Outline/TransparentZ"))
        {
            enabled = false;
            return;
        }

        // 检查着色器
        if (BlurShader == null || !BlurShader.isSupported || CompositeShader == null || !CompositeShader.isSupported)
        {
            enabled = false;
            return;
        }

        // 检查RGB16纹理格式
        if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB4444))
        {
            // ARGB4444 is preferred and ARGB32 is the fallback; if neither is supported, the
            // component disables itself.
            m_rtFormat = RenderTextureFormat.ARGB4444;
        }
        else if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB32))
        {
            m_rtFormat = RenderTextureFormat.ARGB32;
        }
        else
        {
            enabled = false;
            return;
        }

       

        // Sends the initial intensity here, because the setter only sends changed values.
        BlurMaterial.SetFloat("_Intensity", m_blurIntensity);
    }

    #region 渲染函数
    /// <summary>
    /// 渲染物体被边缘化的纹理
    /// </summary>
    private void OnPreRender()
    {
        if (!enabled || !m_go.activeInHierarchy)
        {
            return;
        }

        // Releases a mask left over from a frame in which OnRenderImage did not consume it, before
        // deciding whether to render a new one.
        if (m_outlineObjRT)
        {
            RenderTexture.ReleaseTemporary(m_outlineObjRT);
            m_outlineObjRT = null;
        }

        // The depth flag follows m_outlineRTDepth, which also sets the depth-buffer size of the
        // mask texture.
        if (ms_outlineEventHandler != null)
            ms_outlineEventHandler(true,m_outlineRTDepth > 0);
        else
            return;
        // 创建一张纹理存储模型遮罩
        m_outlineObjRT = RenderTexture.GetTemporary((int) camera.pixelWidth, (int) camera.pixelHeight, m_outlineRTDepth, m_rtFormat);

        if (!m_outlineCameraGo)
        {
            // The camera is disabled so it renders only through the explicit Render call below.
            m_outlineCameraGo = new GameObject("OutlineCamera", typeof (Camera));
            m_outlineCameraGo.camera.enabled = false;
            m_outlineCameraGo.hideFlags = HideFlags.HideAndDontSave;
        }

        if (!m_outlineCamera)
        {
            m_outlineCamera = m_outlineCameraGo.GetComponent<Camera>();
        }

        // CopyFrom must come first; every override after it would otherwise be replaced by the
        // main camera's settings.
        m_outlineCamera.CopyFrom(m_refCamera);
        // 设置渲染层
        m_outlineCamera.cullingMask = m_outlineLayerMask;
        m_outlineCamera.rect = new Rect(0f, 0f, 1f, 1f);
        m_outlineCamera.renderingPath = RenderingPath.VertexLit;
        m_outlineCamera.hdr = false;
        m_outlineCamera.useOcclusionCulling = false;

        // The clear is transparent black, so everything outside the outlined objects has zero
        // alpha in the mask.
        m_outlineCamera.backgroundColor = new Color(0, 0, 0, 0);
        m_outlineCamera.clearFlags = CameraClearFlags.SolidColor;

        m_outlineCamera.targetTexture = m_outlineObjRT;
        m_outlineCamera.Render();

        if(ms_outlineEventHandler!=null)
            ms_outlineEventHandler(false,false);
    }

    // 模糊过程
    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (m_outlineObjRT == null)
        {
            // 直接渲染，边缘化失败
            Graphics.Blit(source, destination);
            return;
        }

        int wr = source.width/m_downSampleFactor;
        int hr = source.height/m_downSampleFactor;

        // render the blur around the stencil
        RenderTexture blurRT = RenderTexture.GetTemporary(wr, hr, m_outlineRTDepth, m_rtFormat);
        // The mask is downsampled into blurRT, then one cone pass writes blurRT1, which the
        // composite reads as _BlurTex.
        RenderTexture blurRT1 = RenderTexture.GetTemporary(wr, hr, m_outlineRTDepth, m_rtFormat);
        // 只使用一次降采样处理，并写入blueRT
        DownSample4x(m_outlineObjRT, blurRT);
        // 4纹理采样并且写入到blurRT1
        FourTapCone(blurRT, blurRT1, 0);

        // 合成着色器
        CompositeMaterial.SetTexture("_OutlineTex", m_outlineObjRT);
        CompositeMaterial.SetTexture("_BlurTex", blurRT1);
        // 叠加渲染
        Graphics.Blit(source, destination, CompositeMaterial);

        // 释放临时纹理
        RenderTexture.ReleaseTemporary(blurRT);
        RenderTexture.ReleaseTemporary(blurRT1);

        // 释放临时纹理
        if (m_outlineObjRT)
        {
            // The mask is released after compositing, so each frame depends on OnPreRender
            // rendering a fresh one.
            RenderTexture.ReleaseTemporary(m_outlineObjRT);
            m_outlineObjRT = null;
        }
    }

    // 1次降采样
    void DownSample4x(RenderTexture source, RenderTexture destination)
    {
        float off =  1.0f;

        BlurMaterial.SetFloat("_OffsetScale", off);
        Graphics.Blit(source, destination, BlurMaterial);
    }

    void FourTapCone(RenderTexture source, RenderTexture destination, int iteration)
    {
        // Iteration 0 yields exactly m_blurMinSpread as the sample offset.
        float off = m_blurMinSpread + iteration * m_blurSpread;

        BlurMaterial.SetFloat("_OffsetScale", off);
        Graphics.Blit(source, destination, BlurMaterial);
    }
    #endregion 渲染函数
}
