/*
 * Per-command state for direct and waypoint moves: last position and blocked-frame counter, plus a
 * waypoint list whose index starts at -1.
 */
using System.Collections.Generic;
using UnityEngine;
namespace PelnoTra
{
    public class ActionCmdContext_MoveTo 
    {
        public Vector2 lastPosition;
        public int blockFrameCount = 0;
    }

    public class ActionCmdContext_MoveNavTo
    {
        public Vector2 startPosition;
        public Vector2 lastPosition;
        public List<Vector2> targetList;
        public int curTargetIndex = -1;
        public int blockFrameCount = 0;
    }

}
