/*
 * Finds a path through an IPlanningWorld graph with A*, spread over frames. Awake sets the node
 * budget, Start sizes the per-node arrays from the world, StartANewPlan seeds the search, and
 * Update expands nodes in batches until the plan completes. Cost, parent and open/closed state per
 * node live in flat arrays indexed by node, and a search id stamp marks which entries belong to
 * the running plan, so nothing has to be cleared between plans. Open nodes sit in a binary
 * min-heap kept as two parallel lists of index and f cost. PathPlanner only changes the budget
 * size when a limited search is requested.
 */
using System.Collections.Generic;
using SimpleAI.Navigation;

namespace SimpleAI.Planning
{
    /// <summary>
    /// One step of a found path: the world node index.
    /// </summary>
    public class PlannerNode
    {
        private int m_index;

        public PlannerNode(int index)
        {
            m_index = index;
        }

        public int Index { get { return m_index; } }
    }

    /// <summary>
    /// A* over an IPlanningWorld, run in steps: StartANewPlan, then Update until HasPlanCompleted.
    /// Each node the search touches takes one search node; when the budget is used up before the
    /// goal is reached the plan fails with no search nodes left. Solution holds the path from the
    /// goal back to the start, both included.
    /// </summary>
    public class AStarPlanner
    {
        public delegate void AssertDelegate(bool condition, string message);
        /// <summary>
        /// Optional hook; StartANewPlan calls it with the result of the index check whether or not
        /// the check passed.
        /// </summary>
        public static AssertDelegate delegateAssert;
        // Called with each node index the search closes (for debug drawing).
        public static System.Action<int> debugAddPoint;

        private const byte NodeOpen = 1;
        private const byte NodeClosed = 2;

        protected IPlanningWorld m_world;
        protected int m_maxNumberOfNodes;
        /// <summary>
        /// m_maxNumberOfNodes is the full budget set in Awake; m_searchBudget is the one the
        /// running plan uses, and each StartANewPlan resets it.
        /// </summary>
        protected int m_searchBudget;

        private int[] m_neighbors;
        private float[] m_gCost;
        private int[] m_parent;
        private byte[] m_state;
        /// <summary>
        /// m_searchId[i] equals m_currentSearchId only for nodes touched by the running plan; any
        /// other value means the g cost, parent and state at i are left over from an earlier plan
        /// and must be ignored.
        /// </summary>
        private int[] m_searchId;
        private int m_currentSearchId;
        /// <summary>
        /// Distinct nodes touched in this plan, including the start; Touch compares it with
        /// m_searchBudget.
        /// </summary>
        private int m_usedSearchNodes;

        // binary min-heap on f cost; stale entries are skipped when popped
        private List<int> m_openIndex = new List<int>();
        private List<float> m_openCost = new List<float>();

        private int m_startIndex;
        private int m_goalIndex;
        /// <summary>
        /// True before any plan, so Update does nothing until StartANewPlan runs.
        /// </summary>
        private bool m_completed = true;
        private bool m_succeeded;
        private List<PlannerNode> m_solution = new List<PlannerNode>();

        public List<PlannerNode> Solution { get { return m_solution; } }

        public void Awake(int maxNumberOfNodes)
        {
            m_maxNumberOfNodes = maxNumberOfNodes;
            m_searchBudget = maxNumberOfNodes;
        }

        public void Start(IPlanningWorld world)
        {
            m_world = world;
            // Arrays take the larger of the world's node count and the budget, and index checks
            // elsewhere use m_state.Length. Start must follow Awake, which sets
            // m_maxNumberOfNodes, and must precede StartANewPlan.
            int count = System.Math.Max(world.GetNumNodes(), m_maxNumberOfNodes);
            m_gCost = new float[count];
            m_parent = new int[count];
            m_state = new byte[count];
            m_searchId = new int[count];
            // Fresh arrays stamp every node 0 and the first plan raises the id to 1, so no node
            // counts as touched.
            m_currentSearchId = 0;
            // Keeps at least one slot even when the world reports no neighbours, since
            // GetNeighbors writes into this buffer.
            m_neighbors = new int[System.Math.Max(1, world.GetMaxNeighborNumber())];
        }

        public void StartANewPlan(int startIndex, int goalIndex)
        {
            StartANewPlan(startIndex, goalIndex, false);
        }

        /// <summary>
        /// limitSearch keeps the search to the planner's pre-search budget (PathPlanner); otherwise
        /// the budget is the full node count given to Awake.
        /// </summary>
        public virtual void StartANewPlan(int startIndex, int goalIndex, bool limitSearch)
        {
            m_searchBudget = GetSearchBudget(limitSearch);
            m_startIndex = startIndex;
            m_goalIndex = goalIndex;
            m_solution.Clear();
            m_openIndex.Clear();
            m_openCost.Clear();
            m_usedSearchNodes = 0;
            m_succeeded = false;
            m_completed = false;
            // Raising the id invalidates every node of the previous plan at once, without clearing
            // the arrays.
            ++m_currentSearchId;

            bool valid = startIndex >= 0 && goalIndex >= 0 && startIndex < m_state.Length && goalIndex < m_state.Length;
            if (delegateAssert != null)
            {
                delegateAssert(valid, "AStarPlanner: start or goal index out of range");
            }
            // An index out of range, or a budget of 0 that makes Touch refuse the start, ends the
            // plan at once as failed with an empty Solution.
            if (!valid || !Touch(startIndex))
            {
                m_completed = true;
                return;
            }
            m_gCost[startIndex] = 0.0f;
            m_parent[startIndex] = -1;
            // The start enters the heap with f = 0 + h(start, goal).
            Push(startIndex, m_world.GetHCost(startIndex, goalIndex));
        }

        protected virtual int GetSearchBudget(bool limitSearch)
        {
            return m_maxNumberOfNodes;
        }

        public bool HasPlanCompleted()
        {
            return m_completed;
        }

        public bool HasPlanSucceeded()
        {
            return m_succeeded;
        }

        public int GetAvailableSearchNodeCount()
        {
            // E.g. a budget of 20 after touching 12 nodes leaves 8; a plan that failed by running
            // out reads 0, because Touch stops with used equal to budget.
            return m_searchBudget - m_usedSearchNodes;
        }

        /// <summary>
        /// Expands up to numIterations nodes.
        /// </summary>
        public void Update(int numIterations)
        {
            // Each iteration pops one heap entry; skipped stale entries still use up an iteration.
            for (int n = 0; n < numIterations && !m_completed; ++n)
            {
                // An empty heap means every node reached within the budget was closed without
                // meeting the goal, so the plan fails.
                if (m_openIndex.Count == 0)
                {
                    m_completed = true;
                    return;
                }
                int current = Pop();
                // A node can sit in the heap more than once after a cheaper g was found for it;
                // the first pop closes it, and later pops of its older, costlier entries land
                // here.
                if (m_state[current] == NodeClosed)
                {
                    continue;
                }
                m_state[current] = NodeClosed;
                if (debugAddPoint != null)
                {
                    debugAddPoint(current);
                }
                // The goal is tested when popped rather than when first reached, so a cheaper
                // route found in the meantime can still replace its parent.
                if (current == m_goalIndex)
                {
                    BuildSolution();
                    m_succeeded = true;
                    m_completed = true;
                    return;
                }

                int count = m_world.GetNeighbors(current, ref m_neighbors);
                for (int i = 0; i < count; ++i)
                {
                    int next = m_neighbors[i];
                    // Negative or out-of-range indexes and blocked nodes are skipped, so a world
                    // may fill unused slots with -1.
                    if (next < 0 || next >= m_state.Length || m_world.IsNodeBlocked(next))
                    {
                        continue;
                    }
                    float g = m_gCost[current] + m_world.GetGCost(current, next);
                    // Already seen in this plan: a closed node is never reopened, and an open one
                    // is updated only when the new g is strictly lower; its old heap entry stays
                    // and is skipped later.
                    if (m_searchId[next] == m_currentSearchId)
                    {
                        if (m_state[next] == NodeClosed || g >= m_gCost[next])
                        {
                            continue;
                        }
                    }
                    else if (!Touch(next))
                    {
                        // out of search nodes: the plan fails
                        m_completed = true;
                        return;
                    }
                    // Records cost and parent and pushes with f = g + h; e.g. g 3 plus h 4 enters
                    // the heap at 7.
                    m_gCost[next] = g;
                    m_parent[next] = current;
                    m_state[next] = NodeOpen;
                    Push(next, g + m_world.GetHCost(next, m_goalIndex));
                }
            }
        }

        private bool Touch(int index)
        {
            // Fails once the budget is spent, e.g. on the 21st distinct node under a budget of 20.
            if (m_usedSearchNodes >= m_searchBudget)
            {
                return false;
            }
            ++m_usedSearchNodes;
            m_searchId[index] = m_currentSearchId;
            m_state[index] = NodeOpen;
            return true;
        }

        private void BuildSolution()
        {
            // Follows parents back from the goal and stops at the start, whose parent is -1, so
            // Solution runs goal first and start last; a goal equal to the start gives one node.
            for (int i = m_goalIndex; i >= 0; i = m_parent[i])
            {
                m_solution.Add(new PlannerNode(i));
                if (i == m_startIndex)
                {
                    break;
                }
            }
        }

        private void Push(int index, float cost)
        {
            m_openIndex.Add(index);
            m_openCost.Add(cost);
            int i = m_openIndex.Count - 1;
            while (i > 0)
            {
                // The parent of slot i is (i - 1) / 2, e.g. slot 5 sits below slot 2; equal costs
                // stop the climb without a swap.
                int parent = (i - 1) >> 1;
                if (m_openCost[parent] <= m_openCost[i])
                {
                    break;
                }
                Swap(i, parent);
                i = parent;
            }
        }

        private int Pop()
        {
            // The heap must not be empty here; Update checks Count before calling.
            int result = m_openIndex[0];
            int last = m_openIndex.Count - 1;
            // The last entry moves to the root and sifts down; with a single entry, slot 0 is
            // swapped with itself and then removed.
            Swap(0, last);
            m_openIndex.RemoveAt(last);
            m_openCost.RemoveAt(last);
            int i = 0;
            int count = m_openIndex.Count;
            while (true)
            {
                int left = i * 2 + 1;
                if (left >= count)
                {
                    break;
                }
                int smallest = left;
                // Picks the cheaper child; the right child wins only when strictly cheaper.
                if (left + 1 < count && m_openCost[left + 1] < m_openCost[left])
                {
                    smallest = left + 1;
                }
                if (m_openCost[i] <= m_openCost[smallest])
                {
                    break;
                }
                Swap(i, smallest);
                i = smallest;
            }
            return result;
        }

        private void Swap(int a, int b)
        {
            // Swaps both lists together so each index stays paired with its cost.
            int index = m_openIndex[a];
            m_openIndex[a] = m_openIndex[b];
            m_openIndex[b] = index;
            float cost = m_openCost[a];
            m_openCost[a] = m_openCost[b];
            m_openCost[b] = cost;
        }
    }

    /// <summary>
    /// The grid planner: an A* planner that can also run a limited pre-search of preSearchSize
    /// nodes, used to find out quickly that a nearby goal can't be reached.
    /// </summary>
    public class PathPlanner : AStarPlanner
    {
        private int m_preSearchSize;

        public void Awake(int maxNumberOfNodes, int preSearchSize)
        {
            Awake(maxNumberOfNodes);
            m_preSearchSize = preSearchSize;
        }

        protected override int GetSearchBudget(bool limitSearch)
        {
            if (limitSearch)
            {
                // The pre-search never exceeds the full budget, e.g. preSearchSize 500 with 200
                // nodes gives 200, while 50 gives 50.
                return System.Math.Min(m_preSearchSize, m_maxNumberOfNodes);
            }
            return m_maxNumberOfNodes;
        }
    }
}
