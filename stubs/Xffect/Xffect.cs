// Stand-in for Xffect (the particle effect editor's runtime): components holding the effect
// settings the client reads and writes; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Xft
{
    public enum EMITTYPE
    {
        RECTANGLE,
        CIRCLE_SOLID,
        CIRCLE,
    }

    /// <summary>An effect: its layers are the EffectLayer components below it.</summary>
    public class XffectComponent : MonoBehaviour
    {
        public Camera MyCamera;
        public float m_vfxScale = 1f;
        public List<MeshRenderer> MeshList = new List<MeshRenderer>();
        private float m_startTime;

        /// <summary>Playing while enabled and active, once started.</summary>
        public bool IsPlaying
        {
            get { return enabled && gameObject.activeInHierarchy && m_startTime >= 0f; }
        }

        private void OnEnable()
        {
            m_startTime = Time.time;
        }

        /// <summary>Back to the state before playing.</summary>
        public void Reset()
        {
            m_startTime = -1f;
            foreach (EffectLayer layer in GetComponentsInChildren<EffectLayer>(true))
            {
                layer.ActiveENodes = null;
                layer.AvailableENodes = null;
            }
        }
    }

    /// <summary>One emitter of an effect.</summary>
    public class EffectLayer : MonoBehaviour
    {
        public int EmitType;
        public Vector3 BoxSize;
        public float Radius;
        public float OriScaleXMin;
        public float OriScaleXMax;
        public float OriScaleYMin;
        public float OriScaleYMax;
        public float OriSpeed;
        public Transform ClientTransform;
        public Transform[] ActiveENodes;
        public Transform[] AvailableENodes;

        /// <summary>Makes the emitter follow client.</summary>
        public void SetClient(Transform client)
        {
            ClientTransform = client;
        }
    }
}
