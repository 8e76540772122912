/*
 * Builds a two-level expandable menu from the BussyItemTree table and keeps one entry selected.
 * Awake reads rows by id and attaches each non-root row to the latest root read before it. It then
 * sorts by the table's order value and instantiates a root or leaf prefab for each node, naming it
 * by its sorted index. That index is shared by the object's name, its slot in m_list and the
 * rewritten m_order, and selection and layout use it to map between objects and data. Selecting a
 * root toggles its expansion, selecting a leaf expands its parent, and ReRange then stacks the
 * visible entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TreeViewPanel : MonoBehaviour {

    /// <summary>
    /// One menu entry. m_parent is set only on non-root entries, and m_order holds the table order
    /// until Awake overwrites it with the sorted index.
    /// </summary>
    public class TreeNodeInfo
    {
        public int m_order;
        public TreeNodeInfo m_parent;
        public bool m_isExpand;
        public bool m_isFirst = true;

        public byte m_mainType = 0;
        public List<sbyte> m_type = new List<sbyte>();
        public sbyte m_subType = -1;

        public string m_text = string.Empty;
    }

    class BussinessTreeComparer : IComparer<TreeNodeInfo>
    {
        /// <summary>
        /// Sorts ascending by order. List.Sort is not stable, so entries with equal order may end
        /// up in any relative order.
        /// </summary>
        public int Compare(TreeNodeInfo x, TreeNodeInfo y)
        {
            return x.m_order - y.m_order;
        }
    }

    private GameObject m_curSelected = null;

    private List<TreeNodeInfo> m_list = new List<TreeNodeInfo>();

    public float m_height = 64;

	void Awake () {

        TreeNodeInfo currentRoot = null;

        int count = Database.BussyItemTree.GetKeys().Count;
        // Reads ids 1 up to the key count and skips ids that have no row.
        for (int i = 1; i <= count; i++)
        {
            Database.BussyItemTree node = Database.BussyItemTree.Get(i);

            if (node == null)
            {
                continue;
            }

            TreeNodeInfo next = new TreeNodeInfo();
            next.m_order = node.order;
            if (node.isFirst == 0)
            {
                next.m_isFirst = false;
                // A non-root row belongs to the last root seen in id order, before sorting, so
                // table ids must place each group's leaves after their root.
                next.m_parent = currentRoot;
            }
            else
            {
                currentRoot = next;
            }

            next.m_mainType = (byte)node.mainType;
            next.m_type = new List<sbyte>();
            next.m_subType = (sbyte)node.subType;
            next.m_text = node.text;

            for (int j = 0; node.type != null && j < node.type.GetArrayCount();j++)
            {
                next.m_type.Add((sbyte)node.type.GetInteger(j));
            }

            m_list.Add(next);
        }

        m_list.Sort(new BussinessTreeComparer());

        for (int i = 0; i < m_list.Count;i++ )
        {
            TreeNodeInfo nodeInfo = m_list[i];

            UnityEngine.Object asset = null;
            if (nodeInfo.m_isFirst)
            {
                asset = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/Bussiness/TreeRoot"); 
            }
            else
            {
                asset = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/Bussiness/TreeLeaf");
            }

            if (asset == null)
            {
                continue;
            }
	
	        GameObject go = GameObject.Instantiate(asset) as GameObject;
            // Leaves point at this same object, so their parent references see the new index too;
            // OnSelected finds parents by it.
            nodeInfo.m_order = i;

            // The name is the key used to get from a clicked object back to its m_list entry.
            go.name = i.ToString();
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.layer = gameObject.layer;

            go.transform.Find("Label").GetComponent<UILabel>().text = nodeInfo.m_text;

            UIEventListener.Get(go).onClick = OnSelected;
        }

        // Selects the first sorted entry at start. If it is a root, this also expands it and lays
        // out the whole tree.
        Transform t = this.transform.GetChild(0);

        if (t != null)
        {
            OnSelected(t.gameObject);
        }
	}

    void OnEnable()
    {
        
    }

    void OnSelected(GameObject go)
    {
        if (m_curSelected != null)
        {
            m_curSelected.transform.Find("Select").gameObject.SetActive(false);

            // Removes the highlight from the previous entry and its root, so at most one entry and
            // its root are highlighted at a time.
            TreeNodeInfo info = m_list[int.Parse(m_curSelected.name)];

            if (!info.m_isFirst)
            {
                var parent = transform.Find(info.m_parent.m_order.ToString()).gameObject;

                if (parent != null)
                {
                    parent.transform.Find("Select").gameObject.SetActive(false);
                }
            }
        }

        m_curSelected = go;

        if (m_curSelected != null)
        {
            m_curSelected.transform.Find("Select").gameObject.SetActive(true);

            TreeNodeInfo info = m_list[int.Parse(m_curSelected.name)];

            if (!info.m_isFirst)
            {
                var parent = transform.Find(info.m_parent.m_order.ToString()).gameObject;

                if (parent != null)
                {
                    parent.transform.Find("Select").gameObject.SetActive(true);
                }
            }
        }

        TreeNodeInfo cur = null;
        if (m_curSelected != null)
        {
            cur = m_list[int.Parse(m_curSelected.name)];
        }

        // Only the entry matching the selection changes. A root flips its expanded flag, so a
        // second click collapses it, while a leaf forces its parent open.
        for (int i = 0 ; i < m_list.Count;i++)
        {
            TreeNodeInfo item = m_list[i];

            if (item == cur)
            {
                if (cur.m_isFirst)
                {
                    cur.m_isExpand = !cur.m_isExpand;
                }
                else
                {
                    cur.m_parent.m_isExpand = true;
                }
            }
        }

        ReRange();
    }

    /// <summary>
    /// 调整位置
    /// </summary>
    void ReRange()
    {
        int count = 0;
        // Top y of the first visible entry.
        float firstOffset = 176;

        for (int i = 0; i < transform.childCount; i++)
        {
            // Entries are looked up by the name i, which relies on names matching m_list indices.
            GameObject go = transform.Find(i.ToString()).gameObject;

            if (go != null)
            {
                TreeNodeInfo info = m_list[i];

                go.gameObject.SetActive(true);

                if (!info.m_isFirst && info.m_parent != null)
                {
                    // Leaves of a collapsed root are hidden and take no slot.
                    if (!info.m_parent.m_isExpand)
                    {
                        go.gameObject.SetActive(false);
                        continue;
                    }
                }

                if (info.m_isFirst)
                {
                    if (info.m_isExpand)
                    {
                        go.transform.Find("flag").localRotation = Quaternion.identity;
                    }
                    else
                    {
                        go.transform.Find("flag").localRotation = new Quaternion(0, 0, 180, 1);
                    }
                }

                // Visible entries stack down by m_height: with the default 64, the first four
                // visible entries sit at 176, 112, 48 and -16.
                go.transform.localPosition = new Vector3(0, firstOffset - count * m_height, 0);
                count++;
            }
        }
    }

    /// <summary>
    /// Returns the data for the selected entry, or null when nothing is selected.
    /// </summary>
    public TreeNodeInfo GetSelectedNodeInfo()
    {
        TreeNodeInfo info = null;

        if (m_curSelected != null)
        {
            info = m_list[int.Parse(m_curSelected.name)];
        }

        return info;
    }
}
