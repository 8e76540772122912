/*
 * Runs a small water-ripple simulation on the GPU and uses it to distort a camera's image. Three
 * 64x64 render textures rotate as simulation states. FixedUpdate advances the wave with the
 * compute material, and CenterWave, driven from Update, stamps drop impulses into the newest state
 * on a random delay. OnRenderImage then distorts the camera image, or m_sourceTexture, through the
 * render material using one of those states. StartWave clears the buffers and starts a countdown
 * whose fade-in and fade-out scale both drop power and displayed wave size; when the countdown
 * ends the component disables itself.
 */
using UnityEngine;

/// <summary>
/// ExecuteInEditMode lets the component's callbacks run in the editor as well as in play mode.
/// </summary>
[ExecuteInEditMode]

[RequireComponent(typeof(Camera))]
public class RippleGen : MonoBehaviour {
	
	/// target texture size .
    private const int TargetTextureSize = 64;
    /// target texel size
    private const float TargetTexelSize = 0.015625f;
    /// fade in time
    private const float FadeInTime = 0.5f;
    /// fade out time
    private const float FadeOutTime = 1f;
    /// camera
    private Camera m_camera;

    /// wave index
    private int m_waveIndex = 0;

    //wave size
    public Vector2 m_waveSize = new Vector2(TargetTextureSize, TargetTextureSize);

    /// drop texture
    public Texture2D m_dropTexture;
    /// watch quad texture
    public Texture2D m_sourceTexture;
    
    /// drop in drop out
    public enum Type
    {
        In,Out,
        /// <summary>
        /// These aliases share the values of In and Out, so they select the same branches.
        /// </summary>
        planesIn = In,
        planesOut = Out,
    }
    /// <summary>
    /// Chooses the drop scale and, in CenterWave, the _A/_B shader values: In gives 1 and 0, Out
    /// gives -1 and 1.
    /// </summary>
    public Type m_type = Type.In;
    /// drop in texture scale
    public Vector2 m_dropInTextureScale = new Vector2(1.1f,1.1f);
    /// drop out texture scale
    public Vector2 m_dropOutTextureScale = new Vector2(3,3);
    /// drop time range
    public Vector2 DropTimeRange = new Vector2(0.1f,0.1f);
    /// wave power
    public float m_wavePower = 2f;
    /// impulse wave time
    public float m_impuseWaveTime = 1.0f;
    /// wave attenuate
    public float m_waveAttenuate = 0.96f;
    /// max drop num
    public int m_maxDrop = 5;

    /// ping pong render textures
    private RenderTexture[] m_renderTextures;
    //render shader
    private Shader m_renderShader;
    //render material
    private Material m_renderMaterial;
    //compute shader
    private Shader m_computeShader;
    //compute material
    private Material m_computeMaterial;
    //copy shader
    private Shader m_copyShader;
    //copy material
    private Material m_copyMaterial;
    ///add wave shader
    private Shader m_addWaveShader;
    ///add wave material
    private Material m_addWaveMaterial;

    /// current wave power scale
    private float m_curWavePowerScale = 1.0f;
    /// current wave size scale
    private float m_curWaveSizeScale = 1.0f;
    /// current time to play next drop
    private float m_curWaveDelay = 0f;
    /// current drop num
    private int m_curDropNum = 0;
    
    /// wave time
    private float m_waveTime = 1f;
    /// total wave time.
    private float m_waveTotalTime = 2f;

    /// check shader references.
    void CheckResource()
    {
        // Each shader is looked up by name only while its field is null, and each material is
        // built only while missing, so repeated calls reuse the earlier objects.
        if( m_renderShader == null)
        {
            m_renderShader = Shader.Find("Ares/Ripple/RippleRender");
        }
        if(m_renderMaterial == null)
        {
            m_renderMaterial = new Material(m_renderShader);
        }

        if (m_computeShader == null)
        {
            m_computeShader = Shader.Find("Ares/Ripple/RippleComputer");
        }
        if (m_computeMaterial == null)
        {
            m_computeMaterial = new Material(m_computeShader);
        }

        if (m_copyShader == null)
        {
            m_copyShader = Shader.Find("Ares/Ripple/CopyTexture");
        }
        if (m_copyMaterial == null)
        {
            m_copyMaterial = new Material(m_copyShader);
        }

        if (m_addWaveShader == null)
        {
            m_addWaveShader = Shader.Find("Ares/Ripple/AddWave");
        }
        if (m_addWaveMaterial == null)
        {
            m_addWaveMaterial = new Material(m_addWaveShader);
        }

        // Loads a default drop texture through AssetsUtils only when none was assigned; drops are
        // skipped while it stays null.
        if (m_dropTexture == null)
        {
            m_dropTexture = AssetsUtils.ResourcesLoad("Default/Texture/drop", null) as Texture2D;
        }
    }

    /// <summary>
    /// Preload those resources.
    /// </summary>
    public void Preload()
    {
        CheckResource();

        // Creates the three simulation buffers once: 64x64, no depth buffer, ARGB32, clamped, with
        // point filtering so the simulation reads exact texels.
        if(m_renderTextures == null)
        {
            m_renderTextures = new RenderTexture[3];
            for (int i = 0; i < 3; ++i)
            {
                m_renderTextures[i] = new RenderTexture(TargetTextureSize, TargetTextureSize, 0, RenderTextureFormat.ARGB32);
                m_renderTextures[i].filterMode = FilterMode.Point;
                m_renderTextures[i].wrapMode = TextureWrapMode.Clamp;
                m_renderTextures[i].Create();
            }
        }
    }

    /// <summary>
    /// Raises the awake event.
    /// </summary>
    void Awake()
    {
        // The textures must exist before OnEnable runs, because OnEnable calls StartWave, which
        // clears them in Reset.
        Preload();
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {
        if (m_renderMaterial != null)
        {
            DestroyImmediate(m_renderMaterial);
            m_renderMaterial = null;
        }

        if(m_computeMaterial != null)
        {
            DestroyImmediate(m_computeMaterial);
        }

        if (m_copyMaterial != null)
        {
            DestroyImmediate(m_copyMaterial);
            m_copyMaterial = null;
        }

        if (m_addWaveMaterial != null)
        {
            DestroyImmediate(m_addWaveMaterial);
            m_addWaveMaterial = null;
        }

        if (m_renderTextures != null)
        {
            for (int i = 0; i < 3; ++i)
            {
                GameObject.DestroyImmediate(m_renderTextures[i]);
            }
        }

        // Unloads the drop texture asset and clears the field, so a later CheckResource would load
        // it again.
        if(m_dropTexture != null)
        {
            Resources.UnloadAsset(m_dropTexture);
            m_dropTexture = null;
        }
        m_renderTextures = null;

    }

    /// <summary>
    /// Raises the start event.
    /// </summary>
    void Start()
    {
        m_camera = Common.UnityUtils.RequireComponent<Camera>(gameObject);
    }

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    void OnEnable()
    {
        // Each enable restarts the wave with m_impuseWaveTime seconds between fade-in and
        // fade-out.
        StartWave(m_impuseWaveTime);
    }

    /// <summary>
    /// Raises the disable event.
    /// </summary>
    void OnDisable()
    {
    }

    /// <summary>
    /// start the wave
    /// </summary>
    public void StartWave( float time=0)
    {
        // Setting enabled here runs OnEnable, which first calls StartWave with m_impuseWaveTime;
        // the assignments below then overwrite that timing with the time given here.
        if( enabled == false )
        {
            enabled = true;
        }
        // The countdown lasts fade-in plus time plus fade-out, e.g. time 1 gives 0.5 + 1 + 1 = 2.5
        // seconds.
        m_waveTotalTime = FadeInTime + time+ FadeOutTime;
        m_waveTime = m_waveTotalTime;
        m_curWavePowerScale = 1.0f;
        m_curWaveSizeScale = 1.0f;
        m_curWaveDelay = 0f;
        m_curDropNum = 0 ;
        // Clears the buffers and rewinds the slot counter so the new wave starts from still water.
        Reset();
    }

    /// <summary>
    /// Stamps a drop at a random position whenever the delay has run out, using the same timing and
    /// slot as CenterWave but with no drop cap and no _A/_B values.
    /// </summary>
    void Rain()
    {
        if (m_curWaveDelay <= 0f )    
        {
            m_curWaveDelay = Random.Range(DropTimeRange.x, DropTimeRange.y);

            if (m_dropTexture != null)
            {
                int waveIndex = m_waveIndex % 3;
                m_addWaveMaterial.SetTexture("_MainTex", m_dropTexture);
                m_addWaveMaterial.SetFloat("_Power", m_wavePower * m_curWavePowerScale);

                Graphics.SetRenderTarget(m_renderTextures[waveIndex]);
                if( m_renderTextures[waveIndex] != null )
                {
                    m_renderTextures[waveIndex].MarkRestoreExpected();
                }

                float drawWidth = 0;
                float drawHeight = 0;
                if( m_type == Type.In )
                {
                    drawWidth = m_dropTexture.width * m_dropInTextureScale.x;
                    drawHeight = m_dropTexture.height * m_dropInTextureScale.y;
                }
                else
                {
                    drawWidth = m_dropTexture.width * m_dropOutTextureScale.x;
                    drawHeight = m_dropTexture.height * m_dropOutTextureScale.y;
                }

                // Picks a random corner so that the scaled drop fits inside the 64-pixel target.
                float x = Random.Range(0, TargetTextureSize - drawWidth );
                float y = Random.Range(0, TargetTextureSize - drawHeight);

                Rect drawRect = new Rect(x, y, drawWidth, drawHeight);
                Rect uv = new Rect(0, 0, 64, 64);

                GraphicsUtils.RenderQuad(m_addWaveMaterial, drawRect, uv);
            }
        }
    }

    /// <summary>
    /// Called each Update: once the delay has run out, it stamps one scaled drop at the center of
    /// the newest simulation state and draws a new random delay.
    /// </summary>
    void CenterWave()
    {
        // An m_maxDrop of zero or less removes the cap; otherwise drops stop once m_curDropNum
        // reaches it, until StartWave resets the count.
        if ( (m_maxDrop > 0 && m_curDropNum < m_maxDrop )
            || m_maxDrop <= 0
            )
        {
            if (m_curWaveDelay <= 0f)
            {
                m_curWaveDelay = Random.Range(DropTimeRange.x, DropTimeRange.y);
                if (m_dropTexture != null)
                {
                    // m_waveIndex % 3 is the slot the next FixedUpdate reads as _From, so the
                    // impulse enters the current state.
                    int waveIndex = m_waveIndex % 3;

                    m_curDropNum++;
                    m_addWaveMaterial.SetTexture("_MainTex", m_dropTexture);
                    // Drop strength follows the fade envelope, so drops placed during fade-in or
                    // fade-out are weaker.
                    m_addWaveMaterial.SetFloat("_Power", m_wavePower * m_curWavePowerScale);

                    // SetRenderTarget keeps the existing wave contents, and MarkRestoreExpected
                    // marks that drawing on top of them is intended.
                    Graphics.SetRenderTarget(m_renderTextures[waveIndex]);
                    if (m_renderTextures[waveIndex] != null)
                    {
                        m_renderTextures[waveIndex].MarkRestoreExpected();
                    }

                    float drawWidth = 0;
                    float drawHeight = 0;
                    if (m_type == Type.In)
                    {
                        drawWidth = m_dropTexture.width * m_dropInTextureScale.x;
                        drawHeight = m_dropTexture.height * m_dropInTextureScale.y;
                        m_addWaveMaterial.SetFloat("_A", 1.0f);
                        m_addWaveMaterial.SetFloat("_B", 0.0f);
                    }
                    else
                    {
                        drawWidth = m_dropTexture.width * m_dropOutTextureScale.x;
                        drawHeight = m_dropTexture.height * m_dropOutTextureScale.y;
                        m_addWaveMaterial.SetFloat("_A", -1.0f);
                        m_addWaveMaterial.SetFloat("_B", 1.0f);
                    }

                    // Centers the scaled drop: a 16-pixel drop texture at scale 1.1 is 17.6 wide,
                    // so x = (64 - 17.6) * 0.5 = 23.2.
                    float x = (TargetTextureSize - drawWidth) * 0.5f;
                    float y = (TargetTextureSize - drawHeight) * 0.5f;

                    Rect drawRect = new Rect(x, y, drawWidth, drawHeight);
                    Rect uv = new Rect(0, 0, 64, 64);

                    GraphicsUtils.RenderQuad(m_addWaveMaterial, drawRect, uv);
                }
            }
        }
    }

    /// <summary>
    /// Raises the update event.
    /// </summary>
    void   Update()
    {
        // m_waveTime counts down from m_waveTotalTime; it stays at 0 for one frame, is then set to
        // -1, and the next Update disables the component.
        if (m_waveTime >= 0)
        {

            // Fade-out: during the last FadeOutTime second the scales follow m_waveTime linearly,
            // so 0.5 seconds left gives 0.5.
            if (m_waveTime <= FadeOutTime)
            {
                float t = m_waveTime / FadeOutTime;
                m_curWavePowerScale = t;
                m_curWaveSizeScale = t;
            }
            else
            {
                // t2 marks the end of the fade-in; with a 2.5-second total it is 2.0, so an
                // m_waveTime of 2.25 gives a scale of 1 - 0.25 / 0.5 = 0.5.
                float t2 = m_waveTotalTime - FadeInTime;
                if (m_waveTime >= t2)
                {
                    float t = 1.0f - (m_waveTime - t2) / FadeInTime;
                    m_curWavePowerScale = t;
                    m_curWaveSizeScale = t;
                }
                else
                {
                    m_curWavePowerScale = 1.0f;
                    m_curWaveSizeScale = 1.0f;
                }
            }

            // When no frame time has elapsed, a fixed 0.015-second step keeps the drop delay
            // counting down.
            if( Time.deltaTime > 0)
            {
                m_curWaveDelay -= Time.deltaTime;
            }
            else
            {
                m_curWaveDelay -= 0.015f;
            }

            CenterWave();

            // Clamping to 0 lets the fade-out end exactly at zero scale before the -1 marker is
            // set.
            if (m_waveTime > 0)
            {
                m_waveTime -= Time.deltaTime;
                if (m_waveTime < 0)
                {
                    m_waveTime = 0f;
                }
            }
            else
            {
                m_waveTime = -1;
            }
        }
        else
        {
            enabled = false;
        }
    }

    /// <summary>
    /// Reset this instance.
    /// </summary>
    void Reset()
    {
        // Only slots 0 and 1 are cleared: after the index reset, the first FixedUpdate reads those
        // two and writes slot 2 before anything reads it.
        m_waveIndex = 0;
        m_curWavePowerScale = 1f;
        m_curWaveSizeScale = 1.0f;

        Graphics.SetRenderTarget(m_renderTextures[0]);
        GL.Clear(false, true, Color.black);

        Graphics.SetRenderTarget(m_renderTextures[1]);
        GL.Clear(false, true, Color.black);

        // Restores the default target so later rendering does not go into a simulation texture.
        Graphics.SetRenderTarget(null);
    }

    /// <summary>
    /// Raises the fixed update event.
    /// </summary>
    void FixedUpdate()
    {
        // iterate + render 
        int i1 = (m_waveIndex) % 3;
        // A step with index n reads slots n and n+1 and writes slot n+2 (mod 3). Adding 2 makes
        // the slot just written the next _From and the old _From the next _To: index 0 reads 0 and
        // 1 and writes 2, then index 2 reads 2 and 0 and writes 1.
        int i2 = (m_waveIndex+1) % 3;
        int i3 = (m_waveIndex + 2) % 3;
        m_waveIndex += 2;

        // The render pass may have switched a slot to bilinear, so both sources are set back to
        // point and the step samples exact texels.
        m_renderTextures[i1].filterMode = FilterMode.Point;
        m_renderTextures[i2].filterMode = FilterMode.Point;

        m_computeMaterial.SetTexture("_From", m_renderTextures[i1]);
        m_computeMaterial.SetTexture("_To", m_renderTextures[i2]);
        m_computeMaterial.SetFloat("_TexelSize", TargetTexelSize);
        m_computeMaterial.SetFloat("_Attenuate", m_waveAttenuate);

        Graphics.SetRenderTarget(m_renderTextures[i3]);
        if(m_renderTextures[i3] != null)
        {
            m_renderTextures[i3].MarkRestoreExpected();
        }
        // Renders the compute material into slot i3, producing the next wave state from _From and
        // _To with attenuation.
        GraphicsUtils.RenderQuad(m_computeMaterial);
    }

    /// <summary>
    /// Raises the render image event.
    /// </summary>
    void OnRenderImage(RenderTexture src , RenderTexture dest)
    {
        // When m_sourceTexture is set, it replaces the camera image as the picture to distort.
        Texture sourceTexure = null;
        if (src != null)
        {
            sourceTexure = src;
        }
        if (m_sourceTexture != null)
        {
            sourceTexure = m_sourceTexture;
        }

        Vector2 textexelsize = Vector2.one;
        if(sourceTexure != null)
        {
            m_renderMaterial.SetTexture("_MainTex", sourceTexure);
            // Texel size of the picture, e.g. 1/1920 for a 1920-pixel-wide source; it stays (1, 1)
            // when there is no picture.
            textexelsize = new Vector2(1f/sourceTexure.width , 1f/sourceTexure.height);
        }

        // Displays slot (m_waveIndex + 2) % 3, the slot the next FixedUpdate will write; after a
        // step from index 0 the index is 2, so slot 1 is shown.
        int index = (m_waveIndex + 2) % 3;
        // Bilinear filtering smooths the 64x64 wave when it is stretched over the image;
        // FixedUpdate switches it back to point.
        m_renderTextures[index].filterMode = FilterMode.Bilinear;
        m_renderMaterial.SetTexture("_Wave", m_renderTextures[index]);
        m_renderMaterial.SetFloat("_WaveTexelSize", TargetTexelSize);
        // The displayed wave size shrinks and grows with the same fade envelope as drop power.
        m_renderMaterial.SetVector("_WaveSize", m_waveSize * m_curWaveSizeScale);
        m_renderMaterial.SetVector("_ImageTexelSize", textexelsize );
        Graphics.SetRenderTarget(dest);
        if (dest != null) {
           dest.MarkRestoreExpected();
        }
        GraphicsUtils.RenderQuad(m_renderMaterial);
    }

}
