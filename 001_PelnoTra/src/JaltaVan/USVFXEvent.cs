/*
 * Drives the particle systems of the affected object's VFXffect from the sequencer timeline:
 * FireEvent caches the system array once, and ProcessEvent replays it up to the current running
 * time at m_speed.
 */
using UnityEngine;
using JaltaVan;
using Common;

// All of the events to use in a USSequencer
namespace JaltaVan
{
    [USequencerEvent("VFX/Particle")]
    [USequencerFriendlyName("Particle")]
    public class USVFXEvent : USEventBase
    {
        public float m_speed = 1f;
        public USVFXEvent()
        {
        }

        private VFXffect _vfxFfect;

        public override void FireEvent()
        {
            _vfxFfect = AffectedObject.GetComponent<VFXffect>();

            if (m_particles != null)
                return;
            m_particles = _vfxFfect.m_particleSystems;
        }

        private ParticleSystem[] m_particles;

        public override void ProcessEvent(float runningTime)
        {
            if (m_particles == null)
            {
                Debug.LogError("m_particles : null \n" + ToString());
                return;
            }

            foreach (var item in m_particles)
            {
                item.playbackSpeed = m_speed;
                // Simulate restarts by default, so each call rebuilds the effect from zero up to
                // runningTime, which keeps scrubbing backwards consistent.
                item.Simulate(runningTime, true);
            }
        }
    }
}
