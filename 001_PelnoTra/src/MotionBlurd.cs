/*
 * Produces an accumulation blur: each frame the new image is blended into a persistent
 * accumTexture weighted by blurAmount, and that history is shown. OnEnable creates the material
 * and requires a Camera on the same object. Until that succeeds, frames are copied through
 * untouched. OnDisable destroys the texture and material and clears m_inited, so the next OnEnable
 * rebuilds them.
 */
using UnityEngine;

/// <summary>
/// EctMotionBlur
/// 光晕模糊
/// </summary>
public class MotionBlurd : MonoBehaviour
{
    /// <summary>
    /// 模糊强度
    /// </summary>
    public float blurAmount = 0.8f;

    /// <summary>
    /// 额外的模糊
    /// </summary>
    public bool extraBlur  = false;

    private bool m_inited;

    private RenderTexture accumTexture;

    private Material m_motionBlurMaterial = null;

    private Camera m_myCam = null;

    /// <summary>
    /// 每次启动时检测状态是否正常
    /// </summary>
    private void OnEnable()
    {
        // Sets m_inited, which OnRenderImage checks before blending.
        bool initd = CheckShaderAndCreateMaterial();
    }
    void OnDisable()
    {
        if (accumTexture)
        {
            Destroy(accumTexture);
        }
        if (m_motionBlurMaterial)
        {
           Destroy(m_motionBlurMaterial);
        }
        m_inited = false;
    }
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if(!m_inited)
        {
            Graphics.Blit(source, destination);
            return;
        }
        
        // Recreated on first use or when the screen size changes, and seeded with the current
        // frame so the first blend does not mix with empty content.
        if (!accumTexture || accumTexture.width != source.width || accumTexture.height != source.height)
        {
            DestroyImmediate(accumTexture);
            accumTexture = new RenderTexture(source.width, source.height, 0);
            accumTexture.hideFlags = HideFlags.HideAndDontSave;
            Graphics.Blit(source, accumTexture);
        }
        if(extraBlur)
        {
            // A quarter-size round trip softens the accumulated history by downsampling and
            // upsampling it.
            var tmp = RenderTexture.GetTemporary(source.width / 4, source.height / 4, 0);
            accumTexture.MarkRestoreExpected();
            Graphics.Blit(accumTexture, tmp);
            Graphics.Blit(tmp, accumTexture);
            RenderTexture.ReleaseTemporary(tmp);
        }
        // Example: 0.8 gives _AccumOrig 0.2. Values above 0.92 are clamped, so new frames always
        // keep at least 0.08 weight.
        blurAmount = Mathf.Clamp(blurAmount, 0.0f, 0.92f);
        m_motionBlurMaterial.SetTexture("_MainTex", accumTexture);
        m_motionBlurMaterial.SetFloat("_AccumOrig", 1.0f - blurAmount);
        // Tells Unity the texture is drawn into while its previous contents are meant to remain;
        // the blend needs them as the history.
        accumTexture.MarkRestoreExpected();
        Graphics.Blit(source, accumTexture, m_motionBlurMaterial);
        Graphics.Blit(accumTexture, destination);
    }

    private bool CheckShaderAndCreateMaterial()
    {
        if (m_motionBlurMaterial == null)
        {
            // Create Material

            Shader shader = Shader.Find("Ares/UI/MotionBlur");
            m_motionBlurMaterial = new Material(shader);

            m_motionBlurMaterial.hideFlags = HideFlags.DontSave;

        }

        m_myCam = transform.GetComponent<Camera>();

        m_inited = m_motionBlurMaterial != null && m_myCam != null;
        return m_inited;
    }
}
