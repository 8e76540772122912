/*
 * Limits the particle systems of a scene effect by LOD and density. Each recorded OriPSInfo points
 * into m_particleSystems by psIndex and carries a minimum LOD and an original particle cap. SetLOD
 * activates the systems whose minimum LOD is at or below the requested level, scales their caps by
 * the density and sums the result into curMaxParticle. Setting particleDensity re-runs SetLOD at
 * the current level.
 */
using UnityEngine;

public class SceneVFXRoot : MonoBehaviour
{
    public const int GlobalMaxParticles = 100;
    public const int GlobalMinParticles = 1;

    
    /// <summary>
    /// These are serialized but hidden from the Inspector, and this class only reads them through
    /// maxParticle and materialNum.
    /// </summary>
    [SerializeField][HideInInspector]
    int m_maxParticle = 0;
    [SerializeField][HideInInspector]    
    int m_materialNum = 0;

    [System.Serializable]
    public struct OriPSInfo
    {
        public int psIndex;
        public int lod;
        public int maxParticle;
        public OriPSInfo(int _psIndex, int _lod, int _maxParticle)
        {
            psIndex = _psIndex;
            lod = _lod;
            maxParticle = _maxParticle;
        }
    }

    public OriPSInfo[] m_particleSystemsInfo;//record原粒子的信息
    public ParticleSystem[] m_particleSystems;
        
    float m_particleDensity = 1f;
    int m_curLod = 2;
    int m_curMaxParticle = 0;
    
    #region PublicProperty 
    /// <summary>
    /// The value is clamped to 0..1, and SetLOD runs only when the clamped value differs from the
    /// stored one.
    /// </summary>
    public float particleDensity { get { return m_particleDensity; }
        set {
            var ret = Mathf.Clamp01(value);
            if (ret != m_particleDensity)
            {
                m_particleDensity = ret;
                SetLOD(m_curLod);
            }
        } 
    }
    public int maxParticle { get { return m_maxParticle; } }
    public int materialNum { get { return m_materialNum; } }
    public int curMaxParticle { get { return m_curMaxParticle; } }
    public int curLod { get { return m_curLod; } }
    #endregion

    /// <summary>
    /// Scales a cap by density, truncating the result and keeping at least one particle, while caps
    /// of 1 or less pass through unchanged. For example, density 0.5 with cap 7 gives (int)3.5 = 3,
    /// and density 0 gives 1.
    /// </summary>
    public int FixMaxParticle(float density, int maxParticles, Transform trans)
    {
        if (maxParticles > 1)
        {
            return Mathf.Clamp((int)(density * maxParticles), 1, maxParticles);
        }

        return maxParticles;
    }

    //preBuild info
    public bool SetLOD(int lod)
    {
        bool ret = false;
         m_curLod = lod;
        // The total is rebuilt from zero on each call and counts only the systems this call
        // activates, so deactivated systems and entries whose system is null add nothing.
        m_curMaxParticle = 0;
        if (m_particleSystemsInfo != null)
        {
            for (int i = 0; i < m_particleSystemsInfo.Length; ++i)
            {
                ParticleSystem ps = m_particleSystems[m_particleSystemsInfo[i].psIndex];
                if (ps != null)
                {
                    if (lod >= m_particleSystemsInfo[i].lod)
                    {
                        ps.gameObject.SetActive(true);
                        ps.maxParticles = FixMaxParticle(m_particleDensity, m_particleSystemsInfo[i].maxParticle, ps.transform);
                        m_curMaxParticle += ps.maxParticles;
                    }
                    else
                    {
                        ps.gameObject.SetActive(false);
                    }
                }
            }
        }
        
        return ret;
    }
}
