/*
 * Buffers movement and skill commands for one character and matches server movement messages to
 * what the client already has queued. Local input commands go on a stack (m_activeInput), and
 * commands built from server messages go on a queue (m_passiveInput). Each Process call first
 * sends the character's cached network messages through DoHandleMessage, whose handlers may
 * enqueue passive commands. It then forwards every defined passive command to the controller,
 * trims the controller's head, and, for a local host with an idle controller, pops one active
 * command. Movement handlers work from where queued commands will leave the character
 * (GetFinalPosition2d) and splice, replace or queue paths to follow the server route.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Network;
using Network.Messages;
using PelroTo;

using Common.Collections.Generic;



namespace PelnoTra
{
    public class ActionCmdQueue
    {
        /// <summary>
        /// Cached once so that the same delegate object is passed to ForEachQueuedMessage on every
        /// call, instead of a new delegate being built from the method group each frame.
        /// </summary>
        System.Action<BaseMessage> m_msgHandler;
        public ActionCmdQueue(Character host)
        {
            m_host = host;
            m_msgHandler = DoHandleMessage;
        }

        Character m_host = null;
        public Character host { get{return m_host; } }
        public int activeCmdCount { get { return m_activeInput.Count; } }
        public int Count { get { return m_activeInput.Count + m_passiveInput.Count; } }
        public int passiveCmdCount { get { return m_passiveInput.Count; } }
        /// <summary>
        /// Active commands go back to the shared ActionCmd pool one at a time, while passive
        /// commands are only removed from the queue.
        /// </summary>
        public void ClearInput()
        {
            while (m_activeInput.Count > 0)
            {
                ActionCmd action = m_activeInput.Pop();
                Common.SimplePool<ActionCmd>.sharedInstance.Free(ref action);
            }
            m_passiveInput.Clear();
        }

        /// <summary>
        /// LIFO: the most recently queued local command is the one Process pops next.
        /// </summary>
        Stack<ActionCmd> m_activeInput = new Stack<ActionCmd>();
        public void QueueAction(ActionCmd cmd)
        {
            m_activeInput.Push(cmd);
        }
        /// <summary>
        /// FIFO of server-derived commands. Last gives the newest entry, and RBegin walks back from
        /// it to find where the character will end up.
        /// </summary>
        Common.Collections.Generic.Queue<ActionCmd> m_passiveInput = new Common.Collections.Generic.Queue<ActionCmd>();
        public void QueuePassiveAction(ActionCmd cmd)
        {
            // Null commands are skipped, so every entry in the passive queue is non-null.
            if (cmd != null)
            {
                m_passiveInput.Enqueue(cmd);
            }
        }

        PelroTo.ActionCmdInstance GetCurrentAction()
        {
            if (m_passiveInput.Count > 0)
            {
                return ActionCmdInstance.New(m_passiveInput.Last);
            }
            return host.actionCmdController.imp.GetLast();
        }

        /// <summary>
        /// A navigator path is used only for the local player or a RemotePlayer, and only when
        /// Raycast2d between the points returns false. Otherwise the result is a pooled two-point
        /// straight segment. When the points are within a squared distance of 0.0000001 (about
        /// 0.0003 units), the result is null, and callers test it with IsValidPath.
        /// </summary>
        public List<Vector2> SearchPath(Vector2 startPosition, Vector2 endPosition)
        {
            if (host.IsLocal() || host is RemotePlayer)
            {
                Navigator navigator = host.scene.navigator;
                Vector2 pt;
                if (!navigator.Raycast2d(startPosition, endPosition, out pt))
                {
                    return navigator.GetPath(startPosition, endPosition);
                }
            }
            if ((endPosition - startPosition).sqrMagnitude > 0.0000001f)
            {
                var path = PelroTo.Path2dPool.sharedInstance.Allocate(2);
                path.Add(startPosition);
                path.Add(endPosition);
                return path;
            }
            return null;
        }

        /// get end point of paths
        private Vector2 GetFinalPosition2d()
        {
            // Starts from the character's current position. The walk goes over passive commands
            // from the newest, and the first one that reports a final position wins. If the newest
            // reports none but an older one does, the older end point is used. Only when no
            // passive command gives a point does it check the controller's commands from the last
            // node.
            Vector2 finalPt = host.position2d;
            bool finalPtValid = false;

            // passive
            if (m_passiveInput.Count > 0)
            {
                var node = m_passiveInput.RBegin();
                while (node)
                {
                    if (NetCmd.GetFinalPosition(node.Value, ref finalPt))
                    {
                        finalPtValid = true;
                        break;
                    }
                    node.Next();
                }
            }
            if (!finalPtValid)
            {
                var node = host.actionCmdController.imp.GetLastNode();
                while (node)
                {
                    // The walk stops at the first command that is no longer in New state, so only
                    // commands that have not started can supply the end point.
                    if (node.Value.state == ActionCmdState.New)
                    {
                        if (NetCmd.GetFinalPosition(node.Value.m_cmd, ref finalPt))
                        {
                            finalPtValid = true;
                            break;
                        }
                    }
                    else
                        break;
                    node.Next();
                }
            }
            return finalPt;
        }

        /// <summary>
        /// Returns the newest passive command wrapped by ActionCmdInstance.New, or otherwise the
        /// controller's last command, which callers check for null.
        /// </summary>
        ActionCmdInstance GetLastAction()
        {
            if (m_passiveInput.Count > 0)
                return PelroTo.ActionCmdInstance.New(m_passiveInput.Last);
            return host.actionCmdController.imp.GetLast();
        } 

        /// <summary>
        /// Attack results, offset effects and skill breaks only go to the skill cache, whether or
        /// not the host is local.
        /// </summary>
        void OnNetMessage(GS2U_AttackResultHandled msg)
        {
            host.skillCache.CacheNetMessage(msg);
        }
        /// <summary>
        /// For a remote host the skill use becomes a passive command, and for the local host it is
        /// cached instead. The position variant below does the same.
        /// </summary>
        void OnNetMessage(GS2U_UseSkillToObject msg)
        {
            if (!host.IsLocal())
                QueuePassiveAction(NetCmd.NetMsgToAction(msg));
            else
                host.skillCache.CacheNetMessage(msg);
        }
        void OnNetMessage(GS2U_UseSkillToPos msg)
        {
            if (!host.IsLocal())
                QueuePassiveAction(NetCmd.NetMsgToAction(msg));
            else
                host.skillCache.CacheNetMessage(msg);
        }
        void OnNetMessage(GS2U_AttackOffsetEffect msg)
        {
            host.skillCache.CacheNetMessage(msg);
        }
        void OnNetMessage(GS2U_BreakSkill msg)
        {
            host.skillCache.CacheNetMessage(msg);
        }

        /// <summary>
        /// Merges a new server path into the move command that is currently last, with curPos being
        /// the client's predicted end point. The method always returns true. The loop body runs at
        /// most once. Any branch that does not return reaches the break and falls through to the
        /// fallback, as does a null current path.
        /// </summary>
        bool UpdateAction_MoveTo_MoveTo(ActionCmdInstance action,
            Vector2 curPos,
            List<Vector2> newPath, 
            Vector2 oriEndPos)
        {
            bool isPooledPath = false;
            // isPooledPath says whether the list came from Path2dPool. The finally block returns
            // it to the pool on every exit, including the early returns inside the loop.
            var curPath = NetCmd.GetPathFromMoveToAction(action.m_cmd, out isPooledPath);
            try {
            while (curPath != null)
            {
                // newPath[0] is where the server path starts, and the cases below decide how the
                // character gets from curPos to it.
                Vector2 targetPos = newPath[0];
                Vector2 curToTargetPtDir = targetPos - curPos;
                float curToTargetSqrDist = curToTargetPtDir.sqrMagnitude;
                // 目标点与自己非常接近，直接替换目标点
                if (curToTargetSqrDist < 0.0000001f)
                {
                    PathHelper.ReplaceMoveActionPath(action, ref newPath);
                    return true;
                }

                // get current moving segment
                int curMovingSegIndex = PathHelper.GetCurMovingPathIndex(action);
                Vector2 curMovingSegStart = curPath[curMovingSegIndex];
                Vector2 curMovingSegEnd = curPath[curMovingSegIndex+1];

                // Searches curPath for the segment holding targetPos, starting from the current
                // segment.
                int indexOfTargetPos = PathHelper.IndexOfPointOnPath(curPath, ref targetPos, curMovingSegIndex);


                // dirB · dirA
                float curMovingSegDirDotcurPosToTargetPtDir = Vector2.Dot(curMovingSegEnd - curMovingSegStart, curToTargetPtDir);

                // Target ahead on the current segment: a searched path from curPos to the target
                // replaces the current move, and the full server path is queued after it.
                if (indexOfTargetPos == curMovingSegIndex && curMovingSegDirDotcurPosToTargetPtDir >= 0)
                {
                    List<Vector2> subPath = SearchPath(curPos, targetPos);
                    if (PathHelper.IsValidPath(subPath))
                    {
                        PathHelper.ReplaceMoveActionPath(action, ref subPath);
                        QueuePassiveAction(NetCmd.CreateMoveToAction(ref newPath));
                        return true;
                    }
                }
                else
                {
                    // Target on a later segment: the current path is kept up to that segment and
                    // ends at the target. For example, with curMovingSegIndex 1 and
                    // indexOfTargetPos 3, the path becomes curPos, then curPath[2] (dropped if it
                    // coincides with curPos), then curPath[3], then the target.
                    if (indexOfTargetPos > curMovingSegIndex)
                    {
                        var tbuilder = PelroTo.Path2dPool.sharedInstance.Allocate(curPath.Count);
                        tbuilder.Add(curPos);
                        int nextSegPtIndex = curMovingSegIndex+1;
                        Vector2 dir = curPath[nextSegPtIndex] - curPos;
                        if (dir.sqrMagnitude > 0.0000001f)
                            tbuilder.Add(curPath[nextSegPtIndex]);
                        for (int i = nextSegPtIndex  + 1; i <= indexOfTargetPos; ++i)
                        {
                            tbuilder.Add(curPath[i]);
                        }
                        Vector2 endPt = newPath[0];
                        List<Vector2> subPath = PathHelper.LinkPath(ref tbuilder, ref endPt);
                        PathHelper.ReplaceMoveActionPath(action, ref subPath);
                        QueuePassiveAction(NetCmd.CreateMoveToAction(ref newPath));
                        return true;
                    }

                    // Reached when the target is not on a later segment. If it is still ahead of
                    // the moving direction, a fresh path to it is searched and the server path is
                    // queued after it.
                    if (curMovingSegDirDotcurPosToTargetPtDir >= 0)
                    {
                        List<Vector2> subPath = SearchPath(curPos, newPath[0]);
                        if (PathHelper.IsValidPath(subPath))
                        {
                            PathHelper.ReplaceMoveActionPath(action, ref subPath);
                            QueuePassiveAction(NetCmd.CreateMoveToAction(ref newPath));
                            return true;
                        }
                    }
                    else
                    {
                        // Target behind the moving direction. When the server start is within 1
                        // unit (squared distance below 1) and newPath has a second point, the
                        // character aims at newPath[1] instead. For example, a distance of 0.8
                        // with a three-point server path uses index 1.
                        int startPtIndex = 0;
                        if (curToTargetSqrDist < 1.0f)
                        {
                            if (newPath.Count >= 2)
                                startPtIndex = 1;
                            else
                                startPtIndex = 0;
                        }
                        else
                            startPtIndex = 0;

                        Vector2 secondPt = newPath[startPtIndex];
                        var subPathDir = secondPt - curPos;
                        if (subPathDir.sqrMagnitude > 0.0000001f)
                        {
                            List<Vector2> subPath = SearchPath(curPos, secondPt);
                            if (PathHelper.IsValidPath(subPath))
                            {
                                // The searched sub path is joined with newPath from startPtIndex
                                // onward, and the result replaces the current move outright, with
                                // nothing queued after it.
                                var ret = PathHelper.LinkPath(ref subPath, newPath, startPtIndex);
                                PathHelper.ReplaceMoveActionPath(action, ref ret);
                                return true;
                            }
                        }
                        else
                        {
                            // The character is already at newPath[1] and the server path has only
                            // two points, so only a stop there is queued.
                            if (newPath.Count == 2 && startPtIndex == 1)
                            {
                                QueuePassiveAction(NetCmd.CreateMoveStopAction(secondPt));
                                return true;
                            }
                        }
                    }
                }
                break;
            }
        
            // Fallback for a null current path or any case left unresolved: stop at the server
            // start, then follow the whole server path.
            QueuePassiveAction(NetCmd.CreateMoveStopAction(newPath[0]));
            QueuePassiveAction(NetCmd.CreateMoveToAction(ref newPath));
            }
            finally {
            if (isPooledPath)
                PelroTo.Path2dPool.sharedInstance.Free(ref curPath);
            }
            return true;
        }
        /// <summary>
        /// Local hosts ignore server move info. For remote hosts, a path that fails IsValidPath is
        /// handled as a stop when it has a single point and is dropped otherwise.
        /// </summary>
        void OnNetMessage(GS2U_MoveInfo msg)
        {
            if (host.IsLocal())
            {
                // host's move action executed by input
            }
            else
            {
                if(host == null || host.transform == null)
                {
                    return;
                }
                List<Vector2> newPath = NetCmd.GetMoveInfoPathList(msg);
                if (newPath == null)
                {
                    return;
                }
                Vector2 serverEndPos = newPath[newPath.Count - 1];
                if (!PathHelper.IsValidPath(newPath))
                {
                    if (newPath.Count == 1)
                    {
                        // close enough , move to instead
                        HandleStopMove(newPath[0]);
                        return;
                    }
                    else
                    {
                        return;
                    }
                }

                bool bContinue = false;
                // This is the predicted end of all queued commands, not the character's current
                // position.
                Vector2 clientEndPos = GetFinalPosition2d();
                ActionCmdInstance lastAction = GetLastAction();
                if (lastAction != null)
                {
                    var aid = lastAction.m_cmd.GetId();
                    // When the last command is a MoveTo or MoveNavTo, the new path is merged into
                    // it and the method returns whatever the merge reports.
                    if (aid == ActionCmdId.MoveTo || aid == ActionCmdId.MoveNavTo)
                    {
                        bContinue = UpdateAction_MoveTo_MoveTo(lastAction, clientEndPos, newPath, serverEndPos);
                        return;
                    }
                }

                if (!bContinue)
                {
                    // 后来加的处理逻辑，为了解决，本地移动了，状态与服务器不一致的问题
                    Vector2 clientToStartAllocated = newPath[0] - clientEndPos;
                    float sqrClientTostartDist = clientToStartAllocated.sqrMagnitude;
                    if (sqrClientTostartDist > 0.0000001f)
                    {
                        List<Vector2> subPath = SearchPath(clientEndPos, newPath[0]);
                        if (PathHelper.IsValidPath(subPath))
                        {
                            newPath = PathHelper.LinkPath(ref subPath, newPath, 0);
                            QueuePassiveAction(NetCmd.CreateMoveToAction(ref newPath));
                            return;
                        }
                    }
                    QueuePassiveAction(NetCmd.CreateMoveToAction(ref newPath));
                }
            }
        }
        /// <summary>
        /// Trims or reroutes the current move so that it ends at stopPos, then always queues a stop
        /// at stopPos and returns true. The path is left untouched when it already ends at stopPos.
        /// </summary>
        bool Link_MoveStop(ActionCmdInstance action,
                                 Vector2 curPos, 
                                 List<Vector2> curPath, 
                                 Vector2 stopPos)
        {
            Vector2 curFinalPt = curPath[curPath.Count - 1];
            if (!PathHelper.PosEquals(ref curFinalPt, ref stopPos))
            {
                int curMovingSegIndex = PathHelper.GetCurMovingPathIndex(action);
                int indexOfStopPos = PathHelper.IndexOfPointOnPath(curPath, ref stopPos, curMovingSegIndex);

                // A non-negative index means stopPos lies on curPath at or after the current
                // segment.
                if (indexOfStopPos >= 0)
                {
                    Vector2 curMovingSegStart = curPath[curMovingSegIndex];
                    Vector2 curMovingSegEnd = curPath[curMovingSegIndex + 1];
                    // On the current segment: the path becomes a straight line from curPos to
                    // stopPos.
                    if (indexOfStopPos == curMovingSegIndex)
                    {
                        PathHelper.ReplaceMoveActionPath(action, ref curPos, ref stopPos);
                    }
                    else if (indexOfStopPos > curMovingSegIndex)
                    {
                        // On a later segment: the waypoints up to that segment are kept and the
                        // path ends at stopPos, built the same way as in
                        // UpdateAction_MoveTo_MoveTo.
                        var tbuilder = PelroTo.Path2dPool.sharedInstance.Allocate(curPath.Count);
                        tbuilder.Add(curPos);
                        int nextSegPtIndex = curMovingSegIndex + 1;
                        if ((curPath[nextSegPtIndex] - curPos).sqrMagnitude > 0.0000001f)
                            tbuilder.Add(curPath[nextSegPtIndex]);
                        for (int i = nextSegPtIndex + 1; i <= indexOfStopPos; ++i)
                        {
                            tbuilder.Add(curPath[i]);
                        }
                        List<Vector2> subPath = PathHelper.LinkPath(ref tbuilder, ref stopPos);
                        PathHelper.ReplaceMoveActionPath(action, ref subPath);
                    }
                }
                else
                {
                    // Not on the path: a new path is searched. If none is valid, the current path
                    // stays as it is and only the stop is queued.
                    List<Vector2> subPath = SearchPath(curPos, stopPos);
                    if (PathHelper.IsValidPath(subPath))
                    {
                        PathHelper.ReplaceMoveActionPath(action, ref subPath);
                    }
                }
            }
            QueuePassiveAction(NetCmd.CreateMoveStopAction(stopPos));
            
            return true;
        }
        /// <summary>
        /// For the local host, only a gap of more than 1 unit (squared distance above 1) between
        /// its position and the stop point calls RayCastToGroundXOZ(pt); smaller gaps are left
        /// alone.
        /// </summary>
        void HandleStopMove(Vector2 pt)
        {
            if (host.IsLocal())
            {
                float disToStop = (host.position2d - pt).sqrMagnitude;
                if (disToStop > 1.0f)
                {
                    host.RayCastToGroundXOZ(pt);
                }
            }
            else
            {
                if(host == null || host.transform == null)
                {
                    return;
                }
                // Distances are measured from the predicted end of the queued commands, not from
                // the live position.
                Vector2 curPos = GetFinalPosition2d();

                // 过程计算使用的都是二维坐标
                Vector2 dirServerToClient = pt - curPos;
                float sqrDistance = dirServerToClient.sqrMagnitude;
                ActionCmdInstance lastAction = GetLastAction();
                if (lastAction != null)
                {
                    bool isPooledPath = false;
                    var curPath = NetCmd.GetPathFromMoveToAction(lastAction.m_cmd, out isPooledPath);
                    try {
                    // With a valid current path, a distinct stop point is linked into it. When the
                    // stop point equals the predicted end, the last command is finished, its id is
                    // set to UnDefine (which Process checks before forwarding passive commands),
                    // and a stop is queued.
                    if (PathHelper.IsValidPath(curPath))
                    {
                        if (sqrDistance > 0.0000001f)
                        {
                            if (Link_MoveStop(lastAction, curPos, curPath, pt))
                            {
                                return;
                            }
                        }
                        else
                        {
                            lastAction.Finish();
                            lastAction.m_cmd.SetId(ActionCmdId.UnDefine);
                            QueuePassiveAction(NetCmd.CreateMoveStopAction(pt));
                            return;
                        }
                    }
                    }
                    finally {
                    if (isPooledPath)
                    {
                        PelroTo.Path2dPool.sharedInstance.Free(ref curPath);
                    }
                    }
                }
                // Without a usable current path, the character walks to a distinct, reachable stop
                // point along a searched path; otherwise only a stop at pt is queued.
                if (sqrDistance > 0.0000001)
                {
                    List<Vector2> path = SearchPath(curPos, pt);
                    if (PathHelper.IsValidPath(path))
                    {
                        QueuePassiveAction(NetCmd.CreateMoveToAction(ref path));
                        return;
                    }
                }
                QueuePassiveAction(NetCmd.CreateMoveStopAction(pt));
            }
        }
        void OnNetMessage(GS2U_StopMove msg)
        {
            HandleStopMove(new Vector2(msg.m_posX, msg.m_posY));
        }
        void OnNetMessage(GS2U_DashTo msg)
        {
        }

        /// <summary>
        /// Routes each cached message by id to the matching OnNetMessage overload. Ids without a
        /// case, including DashTo, are ignored.
        /// </summary>
        void DoHandleMessage(BaseMessage msg)
        {
            var msgId = msg.GetId();
            switch (msgId)
            {
                case MessageType.MID_GS2U_AttackResultHandled:
                    OnNetMessage(msg as GS2U_AttackResultHandled);
                    break;
                case MessageType.MID_GS2U_UseSkillToObject:
                    OnNetMessage(msg as GS2U_UseSkillToObject);
                    break;
                case MessageType.MID_GS2U_UseSkillToPos:
                    OnNetMessage(msg as GS2U_UseSkillToPos);
                    break;
                case MessageType.MID_GS2U_MoveInfo:
                    OnNetMessage(msg as GS2U_MoveInfo);
                    break;
                case MessageType.MID_GS2U_StopMove:
                    OnNetMessage(msg as GS2U_StopMove);
                    break;
                case MessageType.MID_GS2U_BreakSkill:
                    OnNetMessage(msg as GS2U_BreakSkill);
                    break;
                case MessageType.MID_GS2U_AttackOffsetEffect:
                    OnNetMessage(msg as GS2U_AttackOffsetEffect);
                    break;
            }
        }


        /// <summary>
        /// Replays this frame's queued messages for the host's lifeIndex through m_msgHandler, then
        /// clears the per-frame cache.
        /// </summary>
        void HandleCachedNetMessages(Character host)
        {
            //query cache message('Notify' or 'Response')
            NetMsgCache cache = host.netMsgCache;
            cache.ForEachQueuedMessage(m_msgHandler, host.lifeIndex);
            cache.ClearPerFrameCache();
        }

        /// <summary>
        /// Messages are handled first so that the passive commands they create are forwarded in the
        /// same call. The method always returns true.
        /// </summary>
        public virtual bool Process(QActionCmdController ctrl, float dt)
        {
            HandleCachedNetMessages(ctrl.host);

            ActionCmd cmdToAppend = null;

            {
                if (m_passiveInput.Count > 0)
                {
                    var iter = m_passiveInput.Begin();
                    while (iter)
                    {
                        // Commands whose id was set to UnDefine, as HandleStopMove does, are
                        // skipped.
                        if (ActionCmdEx.GetId(iter.Value) != ActionCmdId.UnDefine)
                        {
                            ctrl.QueueActionImmediately(iter.Value);
                        }
                        iter.Next();
                    }
                }
                ctrl.imp.TrimHead();
            }
            // At most one local command is taken per call, and only when the controller holds no
            // commands. If the host has that action disabled, the popped command is neither
            // forwarded nor pushed back.
            if (host.IsLocal() && ctrl.imp.GetCmdNum() == 0 && m_activeInput.Count > 0)
            {
                cmdToAppend = m_activeInput.Pop();
                if (host.IsActionEnable(ActionCmdEx.GetId(cmdToAppend)))
                {
                    ctrl.QueueActionImmediately(cmdToAppend);
                }
            }
            return true;
        }
    }
}
