using UnityEngine;
using SimpleAI;

/// <summary>
/// Holds the path grid layout (rows, columns, cell size) on the navigator object; the blocker
/// tools read the layout from it. PathGrid is the solidity grid built over that layout.
/// </summary>
public class PathGridComponent : MonoBehaviour
{
    public int m_numberOfRows;
    public int m_numberOfColumns;
    public float m_cellSize = 1.0f;
    public bool m_debugShow;

    private SolidityGrid m_pathGrid = new SolidityGrid();

    public SolidityGrid PathGrid { get { return m_pathGrid; } }
}
