using UnityEngine;

namespace SimpleAI.Navigation
{
    /// <summary>
    /// A graph the planners search. Nodes are numbered 0..GetNumNodes()-1; a neighbour written as
    /// a negative index is no neighbour.
    /// </summary>
    public interface IPlanningWorld
    {
        int GetNumNodes();
        int GetMaxNeighborNumber();
        // neighbors must hold at least GetMaxNeighborNumber() entries; returns how many were written
        int GetNeighbors(int index, ref int[] neighbors);
        float GetGCost(int startIndex, int goalIndex);
        float GetHCost(int startIndex, int goalIndex);
        bool IsNodeBlocked(int index);
    }

    public interface IPathTerrain
    {
        bool IsInBoundsRef(ref Vector3 position);
    }
}
