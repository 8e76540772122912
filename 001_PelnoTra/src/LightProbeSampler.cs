/*
 * Feeds light-probe lighting, sampled above the object, into each child renderer whose shared
 * material exposes _SHLight. RebindRenders runs in Start and can be called again when children
 * change. Update samples once per frame at the transform raised by m_heightOffset, using the first
 * tracked renderer. It adjusts the sample by intensity and colour offset, then writes it through a
 * MaterialPropertyBlock so the shared materials themselves are not modified. OnDisable writes
 * DefaultColor back. The component also runs in edit mode.
 */
using System.Collections.Generic;
using UnityEngine;

#region LightProbeSampler 采样光探针
/// <summary>
/// LightProbeSampler 采样光探针
/// </summary>
[ExecuteInEditMode]
public class LightProbeSampler : MonoBehaviour {

    private const string ShaderPropertyName = "_SHLight";

    private List<Renderer> m_renders;

    private MaterialPropertyBlock m_block;

    /// <summary>
    /// Value restored into every tracked renderer when the component is disabled.
    /// </summary>
    private static Vector4 DefaultColor = new Vector4(0.64f, 0.486f, 0.167f, 1f);

    Vector4 m_output = Vector4.one;

    private Transform m_transform;

    [SerializeField]
    public Color m_colorOffset = Color.gray;
    [SerializeField]
    [Range(-10f, 10f)]
    public float m_intensity = 1f;
    [SerializeField]
    public float m_heightOffset = 2.0f;

    void Start () {
        RebindRenders();
        m_transform = GetComponent<Transform>();
    }

    /// <summary>
    /// 绑定材质
    /// </summary>
    public void RebindRenders()
    {
        // Stays null when no child qualifies; Update and OnDisable treat null as nothing to do.
        m_renders = null;
        Renderer[] r = GetComponentsInChildren<Renderer>();
        if (r != null && r.Length > 0)
        {
            for (int i = 0; i < r.Length; i++)
            {
                // Only materials that expose _SHLight are tracked.
                if (r[i].sharedMaterial && r[i].sharedMaterial.HasProperty(ShaderPropertyName))
                {
                    if (m_renders == null)
                        m_renders = new List<Renderer>();
                    m_renders.Add(r[i]);
                }
            }
        }
    }

    void OnDisable()
    {
        if (m_renders != null && m_renders.Count > 0)
        {
            for (int i = 0; i < m_renders.Count; ++i)
            {
                if (m_renders[i] != null && m_renders[i].sharedMaterial != null)
                {
                    SetSHLight(m_renders[i], DefaultColor);
                }
            }
        }
    }

    void Update()
    {
        if (m_renders != null && m_renders.Count > 0 && enabled)
        {
            Vector3 pos = m_transform.position;
            pos.y += m_heightOffset;

            // A single sample, taken with the first renderer, is applied to all tracked renderers.
            Vector3 output = LightProbeUtil.SampleLightProbesUp(pos, m_renders[0]) * m_intensity;
            // Each channel subtracts one minus its offset, then clamps to -0.5..1.5. With the
            // default grey offset (0.5) and intensity 1, a sampled red of 0.8 becomes 0.3.
            m_output.x = Mathf.Clamp(output.x - (1 - m_colorOffset.r), -0.5f, 1.5f);
            m_output.y = Mathf.Clamp(output.y - (1 - m_colorOffset.g), -0.5f, 1.5f);
            m_output.z = Mathf.Clamp(output.z - (1 - m_colorOffset.b), -0.5f, 1.5f);
            for (int i = 0; i < m_renders.Count; ++i)
            {
                if (m_renders[i] != null && m_renders[i].sharedMaterial != null)
                {
                    SetSHLight(m_renders[i], m_output);
                }
            }
        }
    }

    private void SetSHLight(Renderer r, Vector4 value)
    {
        if (m_block == null)
            m_block = new MaterialPropertyBlock();
        // Reads the renderer's current block first, so other per-renderer properties are kept and
        // only _SHLight is replaced.
        r.GetPropertyBlock(m_block);
        m_block.SetVector(ShaderPropertyName, value);
        r.SetPropertyBlock(m_block);
    }
}
#endregion
