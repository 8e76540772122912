/*
 * Ties a scene marker to a CameraControl's bounds. Because the component runs in edit mode as well
 * as play mode, each Update copies the marker's world position into the target's minimum or
 * maximum bound, depending on the bind type, and does nothing while the type is Notset. In the
 * editor it adds an ObjectSerializer if one is missing. Save and load handle the bind type as a
 * 16-bit value after the base data, so the two methods must keep the same order.
 */
using UnityEngine;
using System.IO;
using Network.Messages;

namespace MapElement
{
    [ExecuteInEditMode]
    [AddComponentMenu("GameMapEditer/MapObject/CameraBounder")]
    public class CameraBounder : SceneObject
    {
        public enum BindType
        {
            Notset = 0,
            Min = 1,
            Max = 2,
        }

        public BindType  m_bindType = BindType.Notset;
        public CameraControl m_target;

        void OnEnable()
        {
            if (!Application.isPlaying)
            {
                ObjectSerializer comp = this.gameObject.GetComponent<ObjectSerializer>();
                if (comp == null)
                {
                    comp = this.gameObject.AddComponent<ObjectSerializer>();
                }
            }
        }

        void OnDrawGizmos()
        {
            if (!m_debugDraw)
            {
                return;
            }
            Gizmos.color = Color.white;
            Gizmos.DrawSphere(transform.position, 0.2f);
        }

        void Update()
        {
            if(m_target != null)
            {
                if(m_bindType == BindType.Min)
                {
                    m_target.m_minBound = this.transform.position;
                }
                else if(m_bindType == BindType.Max)
                {
                    m_target.m_maxBound = this.transform.position;
                }
            }
        }

        public override void SaveData(BinaryWriter w)
        {
            base.SaveData(w);

            // The bind type is the only value this method adds to the base data; m_target is not
            // written.
            MessageSerializer.Write_Int16(w, (short)m_bindType);

            if (m_target == null)
            {
                return;
            }
        }

        public override void LoadData(BinaryReader r)
        {
            base.LoadData(r);

            m_bindType = (BindType)MessageSerializer.Read_Int16(r);
        }
    }
}
