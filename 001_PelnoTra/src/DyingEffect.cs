/*
 * Plays a timed full-screen overlay whose strength follows a configured curve. OnEnable restarts
 * the timer from the configured effect time and sets the value to the curve at time 0. Update
 * advances the timer, maps elapsed time onto the curve's own time span and scales the result by
 * the configured power. It disables the component once time runs out. OnRenderImage lazily builds
 * the material and mask texture and blits with the current value as _Alpha.
 */
using UnityEngine;

public class DyingEffect : MonoBehaviour {
    private Material m_material;
    private float m_effectTime = -1;
    private float m_value;
    
    private Texture2D m_texture2d;
    private static string m_texturePath = "Default/Texture/dying";

    private void OnDestroy()
    {
        TextureLoader.UnloadTexture(ref m_texture2d);
    }

    private static AnimationCurve EffectCurve { get { return Common.UniSingleton<UGameConfig>.Instance.m_dyingEffectCurve; } }
    private float EffectCurveTime
    {
        get
        {
            AnimationCurve curve = EffectCurve;
            // The curve's span is the time of its last key. An empty curve falls back to 1, so the
            // normalised time still covers 0..1.
            return curve.length <= 0 ? 1 : curve.keys[curve.length - 1].time;
        }
    }
    private static float EffectTime { get { return Common.UniSingleton<UGameConfig>.Instance.m_dyingEffectTime; } }
    private static float EffectPower { get { return Common.UniSingleton<UGameConfig>.Instance.m_dyingEffectPower; } }
    private void CheckResources()
    {
        // Returns once both exist, so Shader.Find and texture loading run only until they succeed.
        if (m_material != null && m_texture2d != null)
            return;

        Shader shader = Shader.Find("Ares/PostProcess/Dying");
        if (shader != null)
        {
            m_material = new Material(shader);
            if (m_material == null)
            {
                enabled = false;
            }
            else
            {
                #region texture
                m_texture2d = TextureLoader.SyncloadTexture(m_texturePath);
                if (m_texture2d == null)
                {
                    enabled = false;
                    return;
                }
                m_material.SetTexture("_MaskTex", m_texture2d);
                #endregion
            }
        }
        else
            enabled = false;
    }

    private void Effect()
    {
        m_effectTime =EffectTime;
        AnimationCurve curve = EffectCurve;
        // The starting value is the curve at time 0 without EffectPower; Update applies the power
        // from its first tick.
        m_value = curve.Evaluate(0);
    }

    private void OnEnable()
    {
        Effect();
    }

    private void Update()
    {
        if(m_effectTime>0)
        {
            m_effectTime -= Time.deltaTime;
            // Example: with EffectTime 2 and 0.5 s elapsed, m_effectTime is 1.5 and normalizeT is
            // (2-1.5)/2 = 0.25. The curve is then read a quarter of the way through its span.
            float normalizeT = Mathf.Clamp(EffectTime - m_effectTime, 0, EffectTime) / EffectTime;
            AnimationCurve curve = EffectCurve;
            m_value = curve.Evaluate(normalizeT * EffectCurveTime) * EffectPower;
        }
        // This is a separate check rather than an else, so the frame on which the timer crosses
        // zero also disables the component.
        if(m_effectTime<=0)
        {
            enabled = false;
        }
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        CheckResources();
        if (m_material!=null)
        {
            m_material.SetFloat("_Alpha", m_value);
        }
        Graphics.Blit(source, destination, m_material);
    }
}
