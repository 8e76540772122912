/*
 * Holds a waypoint graph as an array of nodes and exposes it to a SimpleAI path planner through
 * IPlanningWorld. GenWayPointDate numbers the WayPoint children of a parent object 0 to n−1,
 * builds one node per point with position, facing and neighbor indexes, and writes the graph to a
 * file. LoadWayPointDate reads such a file back into m_pointInfo. The planning methods index
 * m_pointInfo directly, so one of these two must have filled it first. Node positions keep only x
 * and z.
 */
namespace MapElement
{
    using SimpleAI.Navigation;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;
    using Common;

    public class WayPointPlanData : MonoBehaviour, IPlanningWorld
    {
        /// <summary>
        /// Node array indexed by node id; it is not serialized by Unity, so it must be regenerated
        /// or loaded at runtime.
        /// </summary>
        [HideInInspector]
        [System.NonSerialized]
        public WayPointNode[] m_pointInfo;
        /// <summary>
        /// Largest neighbor count of any node, used by callers to size the array passed to
        /// GetNeighbors.
        /// </summary>
        [HideInInspector]
        [System.NonSerialized]
        public int m_maxNeighborNumber;
        /// <summary>
        /// Built lazily once: six start point names, all mapped to 0, which GenForwardInfo uses to
        /// give those points a facing.
        /// </summary>
        private static Dictionary<string, int> StartPointName
        {
            get
            {
                if (m_startPointName == null)
                {
                    var tmp = new Dictionary<string, int>(6);
                    tmp.Add("StartPoint1", 0);
                    tmp.Add("StartPoint2", 0);
                    tmp.Add("StartPoint3", 0);
                    tmp.Add("StartPoint4", 0);
                    tmp.Add("StartPoint5", 0);
                    tmp.Add("StartPoint6", 0);
                    m_startPointName = tmp;
                }
                return m_startPointName;
            }
        }
        private static Dictionary<string, int> m_startPointName;

        /// <summary>
        /// Copies the node's neighbor indexes into the caller's array and returns how many were
        /// copied; the array must hold at least that many, e.g. GetMaxNeighborNumber() entries.
        /// </summary>
        public int GetNeighbors(int index, ref int[] neighbors)
        {
            WayPointNode node = m_pointInfo[index];
            for (int i = 0; i < (node.neighbors.Count); ++i)
            {
                neighbors[i] = node.neighbors[i];
            }
            return node.neighbors.Count;
        }

        public int GetMaxNeighborNumber()
        {
            return m_maxNeighborNumber;
        }

        /// <summary>
        /// Straight-line distance between nodes, e.g. nodes at (0,0,0) and (3,0,4) give 5.
        /// </summary>
        public float GetGCost(int startIndex, int goalIndex)
        {
            return Vector3.Distance(m_pointInfo[startIndex].pos, m_pointInfo[goalIndex].pos);
        }

        public float GetHCost(int startIndex, int goalIndex)
        {
            // Twice the straight-line distance: the same nodes at (0,0,0) and (3,0,4) give 10.
            var value = Vector3.Distance(m_pointInfo[startIndex].pos, m_pointInfo[goalIndex].pos);
            float hcostScale = 2;
            value = hcostScale * value;
            return value;
        }

        public int GetNumNodes()
        {
            return m_pointInfo.Length;
        }

        public bool IsNodeBlocked(int index)
        {
            // A node with no neighbors is reported as blocked.
            return m_pointInfo[index].neighbors.Count > 0 ? false : true;
        }

        public Vector3 GetPosByIndex(int index)
        {
            return m_pointInfo[index].pos;
        }

        /// <summary>
        /// Treats pos as (x, z) on the ground plane and compares squared distances, e.g. pos (1, 2)
        /// against a node at x=4, z=6 gives 9 + 16 = 25. Returns -1 when there are no nodes; on
        /// ties the lower index wins.
        /// </summary>
        public int GetNearestIndexBypos(ref Vector2 pos)
        {
            int result = -1;
            float minDis = float.MaxValue;
            for (int i = 0; i < (m_pointInfo.Length); ++i)
            {
                WayPointNode node = m_pointInfo[i];
                float disX = node.pos.x - pos.x;
                float disY = node.pos.z - pos.y;
                disX = disX * disX + disY * disY;
                if (disX < minDis)
                {
                    minDis = disX;
                    result = i;
                }
            }
            return result;
        }

        public static void GenWayPointDate(GameObject pointParent, string path)
        {
            WayPointPlanData info = pointParent.GetComponent<WayPointPlanData>();
            if (info == null)
            {
                info = pointParent.AddComponent<WayPointPlanData>();
            }
            // Includes inactive children; their order here decides the ids.
            WayPoint[] points = info.transform.GetComponentsInChildren<WayPoint>(true);
            int count = points.Length;
            if (count == 0)
            {
                return;
            }
            // Ids are assigned in a full pass first because the node loop reads each neighbor's
            // m_id, which must already hold its new index.
            for (int i = 0; i < count; ++i)
            {
                points[i].m_id = i;
            }
            info.m_pointInfo = new WayPointNode[count];
            for (int i = 0; i < count; ++i)
            {
                WayPoint p = points[i];
                WayPointNode node = new WayPointNode();
                node.index = p.m_id;
                node.pos = p.transform.position;

                node.forward = info.GenForwardInfo(p);

                node.name = p.name;
                if (info.m_maxNeighborNumber < p.m_neighbors.Count)
                {
                    info.m_maxNeighborNumber = p.m_neighbors.Count;
                }
                node.neighbors = new List<int>();
                for (int j = 0; j < p.m_neighbors.Count; j++)
                {
                    node.neighbors.Add(p.m_neighbors[j].m_id);
                }
                info.m_pointInfo[i] = node;
            }
            // File layout: max neighbor count, node count, then for each node its index, name,
            // pos.x, pos.z, the three forward components and its neighbor list. pos.y is not
            // stored.
            FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);
            BinaryWriter writer = new BinaryWriter(fs);
            Network.Messages.MessageSerializer.Write_Int32(writer, info.m_maxNeighborNumber);
            Network.Messages.MessageSerializer.Write_Int32(writer, info.m_pointInfo.Length);
            for (int i = 0; i < info.m_pointInfo.Length; ++i)
            {
                WayPointNode node = info.m_pointInfo[i];
                Network.Messages.MessageSerializer.Write_Int32(writer, node.index);
                Network.Messages.MessageSerializer.Write_String(writer, node.name);
                Network.Messages.MessageSerializer.Write_Single(writer, node.pos.x);
                Network.Messages.MessageSerializer.Write_Single(writer, node.pos.z);
                Network.Messages.MessageSerializer.Write_Single(writer, node.forward.x);
                Network.Messages.MessageSerializer.Write_Single(writer, node.forward.y);
                Network.Messages.MessageSerializer.Write_Single(writer, node.forward.z);
                Network.Messages.MessageSerializer.WriteList_Int32(writer, node.neighbors);
            }
            writer.Close();
            fs.Close();
        }

        /// <summary>
        /// Does nothing when the file is missing; on a read error the exception is logged, and the
        /// nodes read before it stay in m_pointInfo.
        /// </summary>
        public static void LoadWayPointDate(GameObject pointParent, string path)
        {
            if (!File.Exists(path))
            {
                return;
            }
            try
            {
                FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                BinaryReader reader = new BinaryReader(fs);
                WayPointPlanData info = pointParent.GetComponent<WayPointPlanData>();
                if (info == null)
                {
                    info = pointParent.AddComponent<WayPointPlanData>();
                }
                info.m_maxNeighborNumber = Network.Messages.MessageSerializer.Read_Int32(reader);
                int node_num = Network.Messages.MessageSerializer.Read_Int32(reader);
                info.m_pointInfo = new WayPointNode[node_num];
                for (int i = 0; i < node_num; ++i)
                {
                    WayPointNode node = new WayPointNode();
                    info.m_pointInfo[i] = node;
                    node.index = Network.Messages.MessageSerializer.Read_Int32(reader);
                    node.name = Network.Messages.MessageSerializer.Read_String(reader);
                    // Only x and z are read, so every loaded position has y = 0.
                    node.pos.x = Network.Messages.MessageSerializer.Read_Single(reader);
                    node.pos.z = Network.Messages.MessageSerializer.Read_Single(reader);
                    node.forward.x = Network.Messages.MessageSerializer.Read_Single(reader);
                    node.forward.y = Network.Messages.MessageSerializer.Read_Single(reader);
                    node.forward.z = Network.Messages.MessageSerializer.Read_Single(reader);
                    // Expects each neighbor list as a 16-bit count followed by that many Int32
                    // indexes.
                    short neighbor_count = Network.Messages.MessageSerializer.Read_Int16(reader);
                    node.neighbors = new List<int>((int)neighbor_count);
                    for (short j = 0; j < neighbor_count; j++)
                    {
                        node.neighbors.Add(Network.Messages.MessageSerializer.Read_Int32(reader));
                    }
                }
                reader.Close();
                fs.Close();
            }
            catch (System.Exception e)
            {
                ULogFile.sharedInstance.LogError(e);
            }
        }

        /// <summary>
        /// Returns the transform's forward when it is not zero. Otherwise, for a point named in
        /// StartPointName, it faces the first neighbor flattened onto the ground: a neighbor 3
        /// units along x and 2 units up gives (1, 0, 0). Without neighbors it returns (1, 0, 1)
        /// normalized, about (0.707, 0, 0.707). Any other point gets zero.
        /// </summary>
        public Vector3 GenForwardInfo(WayPoint p)
        {
            if(p.transform.forward != Vector3.zero)
            {
                return p.transform.forward;
            }
            int val;
            if (StartPointName.TryGetValue(p.name, out val))
            {
                switch (val)
                {
                    case 0:
                        if (p.m_neighbors.Count > 0)
                        {
                            var dir = p.m_neighbors[0].transform.position - p.transform.position;
                            dir.y = 0;
                            return dir.normalized;
                        }
                        var power = Vector3.one;
                        power.y = 0;
                        return power.normalized;
                    default:
                        break;
                }
            }
            return Vector3.zero;
        }
    }
    /// <summary>
    /// One graph node: the index matches its position in m_pointInfo, and neighbors holds indexes
    /// of other nodes.
    /// </summary>
    public class WayPointNode
    {
        public int index;
        public string name = string.Empty;
        public Vector3 pos = Vector3.zero;
        public Vector3 forward = Vector3.zero;
        public List<int> neighbors;
    }
}
