/*
 * Drives an effect built from an Animator, an Animation, Xffect components, particle systems and
 * trail renderers under one transform. CacheComponents gathers these parts and records their
 * original values, plus a LOD of 1 to 3 read from object names, into m_xffectsInfo and
 * m_particleSystemsInfo. Play restarts each part, enabling only those whose LOD is within
 * levelOfDetail and scaling the recorded values by scaleSize or by the lossy scale. Tick polls the
 * parts and, once none is running, moves to Finished for play-once runs or to Stoped otherwise,
 * while Stop halts them directly. OnUpdateScale reapplies the recorded particle values when the
 * lossy scale changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Common;
using PelroTo;
using Xft;


public class VFXffect : VFXBase
{
    public Animator m_animator;
    public Animation m_animation;
    public Xft.XffectComponent[] m_xffects;
    public ParticleSystem[] m_particleSystems;
    public TrailRenderer[] m_trailRenderers;
    /// <summary>
    /// On a scale change, OnUpdateScale clears running particle systems whose start lifetime
    /// exceeds this many seconds.
    /// </summary>
    private const float _MaxStartLifetimeToClear = 2f;

    /// <summary>
    /// Holds the original start values of one particle system at the same index as that system in
    /// m_particleSystems. Play and OnUpdateScale multiply them by the lossy scale, so repeated
    /// calls never compound.
    /// </summary>
    [System.Serializable]
    public struct OriPSInfo{
        public int psIndex;
        public int lod;
        public float startSpeed;
        public float startSize;
        public float gravityModifier;
    }
    /// <summary>
    /// Holds the original values of one EffectLayer under the Xffect at xffectIndex, with only
    /// boxSize or radius filled in, according to emitType.
    /// </summary>
    [System.Serializable]
    public struct OriXffectInfo{
        public int xffectIndex;
        public int lod;
        public EffectLayer effectLayer;
        ///x = xMin,y = xMax
        ///z = yMin, w = yMax
        public Vector4 scaleSize;
        /// <summary>
        /// 原始速度
        /// </summary>
        public float originSpeed;
        /// <summary>
        /// 发射器类型
        /// </summary>
        public EMITTYPE emitType;
        ///半径范围
        public float radius;
        /// <summary>
        /// 矩形发射器大小
        /// </summary>
        public Vector3 boxSize;
    }
    [SerializeField]
    public OriXffectInfo[] m_xffectsInfo;
    [SerializeField]
    public OriPSInfo[] m_particleSystemsInfo;

    protected override bool OnCreate()
    {
        return true;
    }

    protected override void OnRelease()
    {
    }

    #region 播放与终止
    /// <summary>
    /// Stop acts only on a playing effect, so the explicit change to Finished covers effects that
    /// were stopped or never played. When Stop has already set Finished, this ChangeState does
    /// nothing and Finish returns false.
    /// </summary>
    public override bool Finish(bool notify)
    {
        Stop(notify);
        return ChangeState(VFXState.Finished, notify);
    }

    public override bool Stop(bool notify)
    {
        // Any state other than Playing returns false and leaves the state as it is.
        if (this.state != VFXState.Playing) return false;

        bool ret = false;
        if (m_animator != null)
        {
            m_animator.enabled = false;
            m_animator.speed = 1f;
            ret = true;
        }

        // The Animation on its own does not make the result true.
        if (m_animation != null) m_animation.Stop();
        if (m_xffects!=null)
        {   
            for (int i=0;i<m_xffects.Length;++i)
            {
                m_xffects[i].enabled = false;
                m_xffects[i].Reset();
                m_xffects[i].m_vfxScale = 1.0f;
            }
            ret = true;
        }
        
        if (m_particleSystems!=null)
        {
            for (int i = 0; i < m_particleSystems.Length; i++)
            {
                ParticleSystem particle = m_particleSystems[i];
                if (particle != null)
                {
                    // Each system is stopped and cleared without its children, because every
                    // particle system under the effect has its own array entry.
                    particle.Stop(false);
                    particle.Clear(false);
                    particle.playbackSpeed = 1.0f;
                    particle.enableEmission = false;
                }
            }
            ret = true;
        }

        // A play-once run ends as Finished, which fires onFinish, while a looping run ends as
        // Stoped and can be played again.
        if (m_playOnce)
            ChangeState(VFXState.Finished, notify);
        else
            ChangeState(VFXState.Stoped, notify);

        return ret;
    }

    public override bool Play(bool playOnce = true, bool notify = true, bool tickNow = true)
    {
        // Restarting a playing effect goes through Stop, so a play-once run passes through
        // Finished, firing onFinish, before returning to Playing. A Finished effect returns false
        // here until OnSpawned resets it to New.
        if (this.state == VFXState.Playing) Stop(notify);
        else if (this.state == VFXState.Finished) return false;

        m_playOnce = playOnce;
        // The whole effect is sized by scaleSize here. Xffect layers are also multiplied by
        // scaleSize below, while particle systems follow the lossy scale that results.
        m_transform.localScale = Vector3.one * scaleSize;
        bool ret = false;
        if (m_animator != null)
        {
            m_animator.enabled = true;
            m_animator.speed = speedScale;
            // Restarts whatever state layer 0 is in from normalized time 0, at the current speed
            // factor.
            var animName = m_animator.GetCurrentAnimatorStateInfo(0);
            m_animator.Play(animName.nameHash, 0, 0f);
            ret = true;
        }
        if (m_animation != null && m_animation.GetClipCount() > 0)
        {
            m_animation.Play();
            ret |= m_animation.isPlaying;
        }
        // The result is true if any part started.
        ret |= Xffect_ResetInfo();
        ret |= PS_ResetInfo();
        ChangeState(VFXState.Playing, notify);

        return ret;
    }
        
    protected bool Xffect_ResetInfo()
    {
        bool ret = false;
        if (m_xffects!=null)
        {
            for (int i = 0; i < m_xffects.Length; ++i)
            {
                m_xffects[i].gameObject.SetActive(true);
                m_xffects[i].enabled = true;
                m_xffects[i].Reset();
                // m_vfxScale carries the speed factor during play, and Stop sets it back to 1.
                m_xffects[i].m_vfxScale = m_speedScale;
            }

            if (m_xffectsInfo != null)
            {
                for (int i = 0; i < m_xffectsInfo.Length; i++)
                {
                    OriXffectInfo ptInfo = m_xffectsInfo[i];
                    EffectLayer effectLayer = ptInfo.effectLayer;
                    // Layers whose LOD is above levelOfDetail are hidden: with levelOfDetail 2,
                    // layers recorded as LOD 1 or 2 are shown and LOD 3 layers are hidden. Values
                    // are always set from the recorded originals, so repeated plays do not
                    // compound; for example, originSpeed 4 with scaleSize 0.5 gives OriSpeed 2
                    // every time.
                    if (levelOfDetail >= ptInfo.lod)//current is higher level
                    {
                        
                        m_xffects[ptInfo.xffectIndex].gameObject.SetActive(true);
                        effectLayer.OriScaleXMin = ptInfo.scaleSize.x * scaleSize;
                        effectLayer.OriScaleXMax = ptInfo.scaleSize.y * scaleSize;
                        effectLayer.OriScaleYMin = ptInfo.scaleSize.z * scaleSize;
                        effectLayer.OriScaleYMax = ptInfo.scaleSize.w * scaleSize;
                        effectLayer.OriSpeed = ptInfo.originSpeed * scaleSize;

                        if (ptInfo.emitType == Xft.EMITTYPE.RECTANGLE)
                        {
                            effectLayer.BoxSize = ptInfo.boxSize * scaleSize;
                        }
                        else if (ptInfo.emitType == Xft.EMITTYPE.CIRCLE_SOLID)
                        {
                            effectLayer.Radius = ptInfo.radius * scaleSize;
                        }
                        else if (ptInfo.emitType == Xft.EMITTYPE.CIRCLE)
                        {
                            effectLayer.Radius = ptInfo.radius * scaleSize;
                        }
                    }
                    else
                    {
                        m_xffects[ptInfo.xffectIndex].gameObject.SetActive(false);
                    }
                }
            }
            // This is true whenever Xffect components exist, even if LOD hid every layer.
            ret = true;
        }

        return ret;
    }

    protected bool PS_ResetInfo()
    {
        bool ret = false;
        // The info array is indexed with each system's own index, so this relies on
        // CacheComponents having built m_particleSystemsInfo for this same array.
        if ((m_particleSystems != null) && (m_particleSystems.Length > 0) && (transform != null))
        {
            // Only the x axis of the lossy scale is used; for example, a recorded startSize of 2
            // under a lossy scale of 1.5 becomes 3.
            float transformScale = m_transform.lossyScale.x;
            for (int i = 0; i < m_particleSystems.Length; ++i)
            {
                ParticleSystem ps = m_particleSystems[i];
                if (ps != null && levelOfDetail >= m_particleSystemsInfo[i].lod)
                {
                    ps.gameObject.SetActive(true);
                    ps.startSpeed = m_particleSystemsInfo[i].startSpeed * transformScale;
                    ps.startSize = m_particleSystemsInfo[i].startSize * transformScale;
                    ps.gravityModifier = m_particleSystemsInfo[i].gravityModifier * transformScale;
                    ps.playbackSpeed = m_speedScale;

                    ps.time = 0;
                    ps.enableEmission = true;

                    ps.Clear(false);
                    ps.Play();
                  
                    ret = true;
                }
                else if (ps != null)
                {
                    ps.gameObject.SetActive(false);
                    ps.enableEmission = false;
                }
            }
        }
        // Re-enabling lets Update track scale changes again after ResetScale may have disabled the
        // component.
        if (ret) enabled = true;
        return ret;
    }

    /// <summary>
    /// Enables or disables every non-null trail renderer according to toPlay.
    /// </summary>
    protected void TR_PlayState(bool toPlay = true)
    {
        if (m_trailRenderers != null)
        {
            for (int i = 0; i < m_trailRenderers.Length; ++i)
            {
                TrailRenderer renderer = m_trailRenderers[i];
                if (renderer != null) renderer.enabled = toPlay;
            }
        }
    }
    #endregion
    /// <summary>
    /// Builds one OriXffectInfo for each EffectLayer found on the direct children of each Xffect
    /// component. The LOD comes from the Xffect's parent name: a name that does not parse leaves 0,
    /// which the clamp raises to 1, and a name such as 333 clamps to 3. When no layers are found,
    /// m_xffectsInfo becomes null.
    /// </summary>
    private void Xffect_InitOriInfo()
    {
        //set LOD
        if (m_xffects != null)
        {
            List<OriXffectInfo> ptInfos = new List<OriXffectInfo>();
            for (int i = 0; i < m_xffects.Length; ++i)
            {
                Transform xffectTm = m_xffects[i].transform;
                int lod = 1;
                if (xffectTm.parent != null)
                {
                    string s = xffectTm.parent.name.Trim();
                    int.TryParse(s, out lod);//past it as 333 match previous setting as 3
                }
                int effCount = xffectTm.childCount;

                //find all childEffect
                for (int ii = 0; ii < effCount; ii++)
                {
                    EffectLayer effectLayer = xffectTm.GetChild(ii).GetComponent<EffectLayer>();
                    if (effectLayer != null)
                    {
                        OriXffectInfo ptInfo = new OriXffectInfo();
                        ptInfo.xffectIndex = i;
                        ptInfo.effectLayer = effectLayer;
                        ptInfo.lod = Mathf.Clamp(lod, 1, 3);
                        ptInfo.emitType = (EMITTYPE)effectLayer.EmitType;
                        ptInfo.originSpeed = effectLayer.OriSpeed;
                        ptInfo.scaleSize = new Vector4(effectLayer.OriScaleXMin,
                                                        effectLayer.OriScaleXMax,
                                                        effectLayer.OriScaleYMin,
                                                        effectLayer.OriScaleYMax);


                        if (ptInfo.emitType == EMITTYPE.RECTANGLE)
                        {
                            ptInfo.boxSize = effectLayer.BoxSize;
                        }
                        else if (ptInfo.emitType == EMITTYPE.CIRCLE_SOLID)
                        {
                            ptInfo.radius = effectLayer.Radius;
                        }
                        else if (ptInfo.emitType == EMITTYPE.CIRCLE)
                        {
                            ptInfo.radius = effectLayer.Radius;
                        }
                        ptInfos.Add(ptInfo);
                    }
                }
            }
            m_xffectsInfo = null;
            if (ptInfos.Count > 0)
            {
                m_xffectsInfo = ptInfos.ToArray();
            }
        }
    }

    /// <summary>
    /// Records each particle system's start values and a LOD taken from the first name on its path
    /// below this transform that parses as an integer, so a segment named 2 gives LOD 2. A segment
    /// with digits that fails to parse sets lod to 0, which the clamp raises to 1, and with no
    /// digit segment lod stays 1. Entries for null systems keep their default values.
    /// </summary>
    private void PS_InitOriInfo()
    {
        //set LOD
        if ((m_particleSystems != null) && ( m_particleSystems.Length > 0))
        {
            var tran = transform;            
            m_particleSystemsInfo = new OriPSInfo[m_particleSystems.Length];
            var ptInfos = m_particleSystemsInfo;
            
            //founnd all info
            for (int i = 0; i < m_particleSystems.Length; i++)
            {
                ParticleSystem ps = m_particleSystems[i];
                if (ps == null) continue;
                ParticleSystemRenderer renderer = ps.GetComponent<ParticleSystemRenderer>();
                if (renderer != null)
                {
                    renderer.maxParticleSize = Mathf.Clamp01(renderer.maxParticleSize);
                }
                int lod = 1;
                string hPath = UnityUtils.GetHierarchyPathFrom(ps.transform, tran);//search path
                string[] names = hPath.Split(new char[] { '/' });
                for (int ii = 0; ii < names.Length; ii++)
                {
                    string s = names[ii].Trim();
                    if (System.Text.RegularExpressions.Regex.IsMatch(names[ii].Trim(), @"\d+") && int.TryParse(s, out lod))
                    {//名字的格式是：1,2,3个LOD数， radial 等不是这样的格式 
                        break;
                    }
                }
                ptInfos[i].psIndex = i;
                ptInfos[i].lod = Mathf.Clamp(lod, 1, 3);
                ptInfos[i].startSpeed = ps.startSpeed;
                ptInfos[i].startSize = ps.startSize;
                ptInfos[i].gravityModifier = ps.gravityModifier;
            }
            //child lod is at least its parent's lod
            for(int i = 0;i<ptInfos.Length;++i)
            {
                ParticleSystem ps = m_particleSystems[ptInfos[i].psIndex];
                // Here lod holds the array index of the first other particle system found on this
                // system's parent chain up to the root transform, or -1 if there is none.
                int lod = -1;
                for(int ii = 0 ;ii < m_particleSystems.Length && lod == -1;++ii)
                {
                    if (ps != m_particleSystems[ii])
                    {
                        Transform tr = m_particleSystems[ii].transform;
                        for (Transform trParent = ps.transform; trParent != tran; trParent = trParent.parent)
                        {
                            if (trParent == tr)
                            {
                                lod = ii;
                                break;
                            }
                        }
                    }
                }
                // Raises the system's LOD to its ancestor's, so a child needs at least its parent
                // system's level to be shown; for example, a child recorded at LOD 1 under a
                // parent at LOD 3 becomes 3. The pass runs once in array order and reads the
                // ancestor's entry as it stands at that point.
                if(lod != -1 && ptInfos[i].lod < ptInfos[lod].lod)
                {
                    var tempPtInfo = ptInfos[i];
                    tempPtInfo.lod = ptInfos[lod].lod;
                    ptInfos[i] = tempPtInfo;
                }
            }
            
        }
    }

    public override void Tick(float deltaTime)
    {
        if (m_state == VFXState.Playing)
        {
            // m_time is advanced here directly rather than through base.Tick, and only while the
            // effect is Playing.
            m_time += deltaTime;
            bool animationNotPlay = true;
            bool animatorNotPlay = true;
            bool xffectNotPlay = true;
            bool pSystemNotPlay = true;
            if (m_animation != null)
            {
                animationNotPlay = !m_animation.isPlaying;
            }
            // A looping state, or one still below normalized time 1, counts as running, so an
            // Animator on a looping state keeps the effect Playing.
            if (m_animator != null)
            {
                var state = m_animator.GetCurrentAnimatorStateInfo(0);
                if (!state.loop && state.normalizedTime >= 1)
                {
                    animatorNotPlay = true;
                }
                else
                {
                    animatorNotPlay = false;
                }
            }
            if(m_xffects !=null)
            {
                 int offIndex = 0;
                 for (int i = 0;i < m_xffects.Length;++i)
                 {
                    XffectComponent xff= m_xffects[i];
                     // Only active Xffects that report IsPlaying count as running.
                     if (xff.gameObject.activeSelf && xff.IsPlaying)
                     {
                         offIndex++;
                     }
                 }
                xffectNotPlay = (offIndex == 0);

            }else
            {
                xffectNotPlay = true;
            }

            if (m_particleSystems != null)
            {
                // The count starts from the array length and drops for each system that is null,
                // inactive, stopped or not emitting, leaving the number still running. For
                // example, three systems with one inactive and one stopped leave 1, so the effect
                // keeps playing.
                int length = m_particleSystems.Length;
                for (int i = 0, n = length; i < n; ++i)
                {
                    ParticleSystem ps = m_particleSystems[i];
                    if (ps == null || !ps.gameObject.activeSelf)
                    {
                        length--;
                    }
                    else if (ps.isStopped || !ps.enableEmission)
                    {
                        length--;
                    }
                }
                pSystemNotPlay = (length <= 0);
            }
            else
            {
                pSystemNotPlay = true;
            }
            // A deactivated game object ends the effect at once; otherwise every part must be
            // idle, and absent parts count as idle.
            if (gameObject==null || !gameObject.activeSelf||(animationNotPlay && animatorNotPlay && xffectNotPlay && pSystemNotPlay))
            {
                if (m_playOnce)
                    ChangeState(VFXState.Finished);
                else
                    ChangeState(VFXState.Stoped);
            }
        }
    }
    
    public override void CacheComponents()
    {
        base.CacheComponents();
        if (m_transform != null)
        {
            // Only the first Animation and the first Animator found are kept, and when none is
            // found the previous references remain.
            Animation[] ani = UnityUtils.GetComponentsInChildren<Animation>(m_transform);
            if (ani != null && ani.Length > 0)
                m_animation = ani[0];

            Animator[] ator = UnityUtils.GetComponentsInChildren<Animator>(m_transform);
            if (ator != null && ator.Length > 0)
                m_animator = ator[0];
            
            m_xffects = null;
            m_particleSystemsInfo = null;
            Xft.XffectComponent[] xffect = UnityUtils.GetComponentsInChildren<Xft.XffectComponent>(m_transform);
            if (xffect.Length > 0)
            {
                m_xffects =xffect;
            }

            //m_particleSystem
            m_particleSystems = null;
            // PS_InitOriInfo rebuilds this array only when particle systems exist, so without them
            // it stays null.
            m_particleSystemsInfo = null;
            ParticleSystem[] particles = UnityUtils.GetComponentsInChildren<ParticleSystem>(m_transform);
            if (particles.Length > 0)
            {
                m_particleSystems = particles;
            }
            //m_trailRenderer
            m_trailRenderers = null;
            TrailRenderer[] trails = UnityUtils.GetComponentsInChildren<TrailRenderer>(m_transform);
            if (trails != null && trails.Length > 0)
            {
                m_trailRenderers = trails;
            }
        }
        // Recording runs after the component arrays are replaced, so each info entry indexes the
        // new arrays.
        Xffect_InitOriInfo();
        PS_InitOriInfo();
    }

    public override void SetLODAutomatically()
    {
        // Takes the skill-effect LOD from the game settings rather than the base default of 3.
        levelOfDetail = Singleton<GameSettingData>.Instance.GetEffectLODSetting_Skill();
    }
    protected override bool OnUpdateScale()
    {
        // Returning false when there are no particle systems makes ResetScale disable the
        // component.
        if (m_particleSystems != null && m_particleSystems.Length > 0)
        {
            var s = m_transformScale;
            for (int i = 0; i < m_particleSystems.Length; ++i)
            {
                ParticleSystem ps = m_particleSystems[i];
                if (ps != null && ps.gameObject.activeSelf)
                {
                    ps.startSpeed = m_particleSystemsInfo[i].startSpeed * s;
                    ps.startSize = m_particleSystemsInfo[i].startSize * s;
                    ps.gravityModifier = m_particleSystemsInfo[i].gravityModifier * s;

                    // Running, emitting systems whose start lifetime is above 2 seconds are
                    // cleared, which removes particles emitted at the old size, while
                    // shorter-lived systems are left to expire.
                    if (ps.startLifetime > _MaxStartLifetimeToClear && ps.enableEmission && !ps.isStopped) ps.Clear(false);
                }
            }
            return true;
        }
        return false;
    }
}
