/*
 * Editor node of a waypoint graph whose links are kept in m_neighbors. During edit-mode updates it
 * removes any ObjectSerializer from itself and its parent. Gizmos draw red lines to neighbors, a
 * green dot, and a forward ray. Serialize writes neighbor ids as m_id values, which
 * GenWayPointDate assigns by child order.
 */
namespace MapElement
{
    using System.Collections.Generic;
    using System.IO;
    using Network.Messages;
    using UnityEngine;
    using Common;

    [AddComponentMenu("GameMapEditer/MapObject/WayPoint")]
    [ExecuteInEditMode]
    public class WayPoint : SceneObject
    {
        /// <summary>
        /// Links to connected waypoints; WayPointPlanData copies their m_id values into the saved
        /// graph.
        /// </summary>
        public List<WayPoint> m_neighbors = new List<WayPoint>();

        private void Update()
        {
            if (Application.isPlaying)
            {
                return;
            }
            ObjectSerializer serializer = base.gameObject.GetComponent<ObjectSerializer>();
            if (serializer != null)
            {
                DestroyImmediate(serializer);
            }
            // Reads transform.parent without a null check, so each waypoint is expected to sit
            // under a parent object.
            serializer = base.transform.parent.GetComponent<ObjectSerializer>();
            if (serializer != null)
            {
                DestroyImmediate(serializer);
            }
        }

        private void OnDrawGizmos()
        {
            if (!m_debugDraw)
            {
                return;
            }
            for (int i = 0; i < m_neighbors.Count; i++)
            {
                WayPoint point = m_neighbors[i];
                Gizmos.color = Color.red;
                if (((point != null) && (point is WayPoint)))
                {
                    Gizmos.DrawLine(base.transform.position, point.transform.position);
                }
                else
                {
                    // Null entries are pruned from the neighbor list while the gizmos are drawn.
                    m_neighbors.Remove(point);
                }
            }
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(base.transform.position, 0.1f);
            var v = Vector3.zero;
            v.z = 1;
            // The forward ray is skipped only when the waypoint faces exactly (0, 0, 1), the
            // default orientation.
            if (base.transform.forward != v)
            {
                Gizmos.DrawRay(base.transform.position, base.transform.forward);
            }
        }

        public override void Serialize(BinaryWriter w)
        {
            base.Serialize(w);
            // Layout: neighbor count, one Int32 id per neighbor, then a trailing zero, e.g.
            // neighbors with ids 4 and 7 write 2, 4, 7, 0.
            MessageSerializer.Write_Int32(w, m_neighbors.Count);
            for (int i = 0; i < m_neighbors.Count; i++)
            {
                MessageSerializer.Write_Int32(w, m_neighbors[i].m_id);
            }
            MessageSerializer.Write_Int32(w, 0);
        }

        /// <summary>
        /// Reads past the neighbor ids and the trailing zero that Serialize writes; the ids are not
        /// turned back into waypoints here.
        /// </summary>
        public override void Deserialize(BinaryReader r)
        {
            base.Deserialize(r);
            int count = MessageSerializer.Read_Int32(r);
            for (int i = 0; i <= count; i++)
            {
                MessageSerializer.Read_Int32(r);
            }
        }
    }
}
