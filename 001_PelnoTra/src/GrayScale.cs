/*
 * Blends the screen between grey and colour through the shader's _Parameter vector. Frames pass
 * through unchanged until m_start is set. SetEnable(false) sets x=2 and w=0, and each
 * OnRenderImage then moves both toward 1 at m_fadeSpeed per second. SetEnable(true) sets both to 1
 * at once. SwitchState calls SetEnable with the opposite of the current direction.
 */
using UnityEngine;

public class GrayScale : MonoBehaviour {
    private Material m_material;

    private float m_startTime;

    private float m_totalTime;

    private bool m_start;

    private bool m_grayToColor = true;

    private Vector4 m_parameter = new Vector4(1.0f, 1.0f, 1.0f, 2.0f);

    private float m_fadeSpeed = 2.0f;

    private void CheckResource()
    {
        if(m_material==null)
        {
            Shader shader = Shader.Find("Ares/PostProcess/GrayScale");
            if(shader==null)
            {
                enabled = false;
                return;
            }

            m_material = new Material(shader);
        }
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (!m_start)
        {
            Graphics.Blit(source, destination);
            return;
        }

        CheckResource();

        if (!m_grayToColor)
        {
            // At speed 2, w goes from 0 to 1 in 0.5 s, which equals m_totalTime = 1/m_fadeSpeed. x
            // falls from 2 to 1 over the same time.
            m_parameter.w += m_fadeSpeed * Time.deltaTime;
            if (m_parameter.w > 1.0f)
                m_parameter.w = 1.0f;

            m_parameter.x -= m_fadeSpeed * Time.deltaTime;
            if (m_parameter.x < 1.0f)
                m_parameter.x = 1.0f;
        }
        else
        {
            if (m_parameter.w < 0)
                m_parameter.w = 0;
        }
        
        m_material.SetVector("_Parameter", m_parameter);
        Graphics.Blit(source, destination, m_material);
    }

    private void OnEnable()
    {
        // enabled reads true inside OnEnable, so re-enabling starts shading with whatever
        // _Parameter values were last set.
        m_start = this.enabled;
        m_grayToColor = true;
    }

    public void SetEnable(bool enable = true)
    {

        m_grayToColor = enable;
        m_start = true;

        m_startTime = Time.time;
        m_totalTime = 1.0f/m_fadeSpeed;

        if (!m_grayToColor)
        {
            m_parameter.x = 2;
            m_parameter.w = 0;
        }
        else
        {
            m_parameter.x = 1;
            m_parameter.w = 1;
        }
    }

    public void SwitchState()
    {
        SetEnable(!m_grayToColor);
    }
}
