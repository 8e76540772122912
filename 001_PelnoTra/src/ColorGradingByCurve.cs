/*
 * Applies a camera post-process that remaps colour through three per-channel curves and a
 * saturation value. Start loads a lookup texture named after the active scene's map setting, and
 * uses it as is if it loads. If nothing loads, a flag makes the first OnRenderImage bake the
 * curves into a generated texture through UpdateParameters. Each frame OnRenderImage hands the
 * lookup texture and m_saturation to the material and blits source to destination. CheckResources
 * creates the material, so it has to run, from Start or UpdateParameters, before the first
 * OnRenderImage.
 */
using UnityEngine;

/// <summary>
/// 自定义的颜色调色器
/// 通过动画曲线(贝塞尔曲线)来调整颜色值的大小
/// </summary>
public class ColorGradingByCurve : MonoBehaviour
{
    private Material m_material = null;
    private Shader m_shader = null;
    /// <summary>
    /// 包含颜色渐变值信息的纹理贴图
    /// </summary>
    private Texture2D m_rgbTexture = null;
    /// <summary>
    /// True only when no per-map texture was loaded. The first OnRenderImage reads it and clears
    /// it, so the curve bake happens once.
    /// </summary>
    private bool m_updateTextureOnStartup = false;

    /// <summary>
    /// Kept apart from m_rgbTexture so that OnDestroy can hand exactly the loaded texture back to
    /// TextureLoader, even though both fields may reference the same object.
    /// </summary>
    private Texture2D m_texture2d;

    /// <summary>
    /// 红色通道颜色调整曲线
    /// 调整红色通道的大小，对应的RGB通道都会变化
    /// </summary>
    public AnimationCurve m_redChannelCurve = new AnimationCurve(new Keyframe(0, 0.0f, 1f, 1f), new Keyframe(1, 1f, 1f, 1f));
    /// <summary>
    /// 绿色通道颜色调整曲线
    /// 调整绿色通道的大小，对应的RGB通道都会变化
    /// </summary>
    public AnimationCurve m_greenChannelCurve = new AnimationCurve(new Keyframe(0, 0.0f, 1f, 1f), new Keyframe(1, 1f, 1f, 1f));
    /// <summary>
    /// 蓝色通道颜色调整曲线
    /// 调整蓝色通道的大小，对应的RGB通道都会变化
    /// </summary>
    public AnimationCurve m_blueChannelCurve = new AnimationCurve(new Keyframe(0, 0.0f, 1f, 1f), new Keyframe(1, 1f, 1f, 1f));

    /// <summary>
    /// 饱和值
    /// </summary>
    public float m_saturation = 1.0f;

    public bool m_updateTextures = true;

    private void OnDestroy()
    {
        TextureLoader.UnloadTexture(ref m_texture2d);
    }

    /// <summary>
    /// 启动
    /// </summary>
    private void Start()
    {
  
        Database.Mapsetting mapsetting = Database.Mapsetting.Get(WorldState.activeScene.mapId);
        // When no map setting is found, the name is empty and the lookup path ends at the folder.
        string mapName = mapsetting == null ? string.Empty : mapsetting.name;
        m_texture2d = TextureLoader.SyncloadTexture("ColorGrading/" + mapName);

        if(m_texture2d != null)
        {
            m_rgbTexture = m_texture2d;
            // Clamp keeps lookups at the 0 and 1 ends from wrapping around to the opposite edge.
            m_rgbTexture.wrapMode = TextureWrapMode.Clamp;
            // With a loaded texture the curves are not baked, so they have no effect unless
            // UpdateParameters is called explicitly.
            m_updateTextureOnStartup = false;

            // m_rgbTexture is already assigned here, so CheckResources only creates the shader and
            // material and generates no blank texture.
            CheckResources();
        }
        else
        {
            m_updateTextureOnStartup = true;
        }

    }

    private void Awake()
    {
     
    }

    /// <summary>
    /// 检查着色器材质和纹理文件
    /// </summary>
    private void CheckResources()
    {
        // 1. 检查着色器
        if (m_shader == null)
        {
            m_shader = Shader.Find("Ares/ColorGrading/ColorGradingByCurve");
        }
        // 2. 检查材质
        if (m_material == null)
        {
            // The generated lookup is 256 wide, one column per 8-bit input level, and 4 rows high.
            m_material = new Material(m_shader);
        }
        // 3. 检查RGB纹理对象
        if (m_rgbTexture == null)
        {
            // 构建指定宽高为（256，4）的图片, 没有mipmap
            m_rgbTexture = new Texture2D(256, 4, TextureFormat.RGBA32, false, true);
            // 设置不要保存到纹理
            m_rgbTexture.hideFlags = HideFlags.DontSave;
            // 设置纹理的包裹模式
            m_rgbTexture.wrapMode = TextureWrapMode.Clamp;
        }
    }

    /// <summary>
    /// 更新参数
    /// </summary>
    public void UpdateParameters()
    {
        CheckResources();

        // Steps 1/255 per iteration, and each column is floor(value*255). For example, input
        // 128/255 writes column 128. Apply at the end uploads all SetPixel changes so the shader
        // sees them.
        if (m_redChannelCurve != null && m_blueChannelCurve != null && m_greenChannelCurve != null)
        {
            // 1. 遍历颜色通道0-1的值：0,1/255, 2/255, ... , 1
            for (float zeroToOne = 0.0f; zeroToOne <= 1.0f; zeroToOne += 1.0f / 255.0f)
            {
                // 2. 获取当前颜色在动画曲线上计算出来的颜色通道值
                float remappedColorVal = Mathf.Clamp((float)m_redChannelCurve.Evaluate(zeroToOne), 0.0f, 1.0f);
                float remappedColorVal2 = Mathf.Clamp((float)m_greenChannelCurve.Evaluate(zeroToOne), 0.0f, 1.0f);
                float remappedColorVal3 = Mathf.Clamp((float)m_blueChannelCurve.Evaluate(zeroToOne), 0.0f, 1.0f);
                // 3. 将颜色通道色阶值映射到rgb纹理对象中
                m_rgbTexture.SetPixel((int)Mathf.Floor(zeroToOne * 255.0f), 0, new Color(remappedColorVal, remappedColorVal, remappedColorVal));
                // Row 0 holds the red curve, row 1 green and row 2 blue; row 3 is never written.
                m_rgbTexture.SetPixel((int)Mathf.Floor(zeroToOne * 255.0f), 1, new Color(remappedColorVal2, remappedColorVal2, remappedColorVal2));
                m_rgbTexture.SetPixel((int)Mathf.Floor(zeroToOne * 255.0f), 2, new Color(remappedColorVal3, remappedColorVal3, remappedColorVal3));
            }
            // 4. 保存RGB纹理对象的修改
            m_rgbTexture.Apply();
        }
    }

    private void UpdateTexture()
    {
        UpdateParameters();
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (m_updateTextureOnStartup)
        {
            // Bakes the curves once, because Start found no per-map texture.
            UpdateParameters();
            m_updateTextureOnStartup = false;
        }

        // The texture and saturation are re-sent every frame, so curve or saturation edits take
        // effect on the next rendered frame.
        m_material.SetTexture("_RGBTex", m_rgbTexture);

        // 4. Set property
        m_material.SetFloat("_Saturation", m_saturation);

        // 5. Blit results
        Graphics.Blit(source, destination, m_material);
    }

    #region 其他函数
    public Texture2D GetRGBTexture()
    {
        return m_rgbTexture;
    }
    #endregion
}
