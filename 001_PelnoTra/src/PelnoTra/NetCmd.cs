/*
 * Converts between movement and skill network messages and ActionCmd objects, and builds and sends
 * outgoing move messages. A two-point move becomes a MoveTo whose start and target are written
 * into the action's data stream. A longer path becomes a MoveNavTo that keeps a pooled
 * List<Vector2> as user data and returns it to Path2dPool in its onDestory handler. Paths are
 * filtered by CheckPath, which consumes a pooled input list and returns a new one. Readers such as
 * GetFinalPosition must read fields in the order the writers wrote them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PelroTo;
using Network.Messages;

namespace PelnoTra
{
	internal static class NetCmd
	{
        /// <summary>
        /// Used as both m_period and m_overTime of move actions; MaxActionPeriod serves the skill
        /// Prepare and Dash actions.
        /// </summary>
        public const float MaxMoveToPeriod = 60f;
        public const float MaxActionPeriod = 30f;
        public const float TinyActionPeriod = 0.5f;
        /// <summary>
        /// Squared-distance threshold: consecutive path points closer than about 0.000316 units
        /// count as duplicates in CheckPath.
        /// </summary>
        public const float Epsilon_DisSq = 0.0000001f;

		public static U2GS_MoveTo CreateMessage_MoveTo(ulong code, Vector2 start, Vector2 target){
			U2GS_MoveTo msg = new U2GS_MoveTo();
			
			msg.m_code = code;

			// The message carries the target twice: in m_posX/m_posY, and as the last entry of
			// m_posInfos after the start.
			msg.m_posX = target.x;
			msg.m_posY = target.y;
			
			PosInfo_List list = new PosInfo_List(2);
			
			PosInfo startInfo = new PosInfo();
			startInfo.m_x = start.x;
			startInfo.m_y = start.y;
			list.Add (startInfo);
			
			PosInfo targetInfo = new PosInfo();
			targetInfo.m_x = target.x;
			targetInfo.m_y = target.y;
			list.Add (targetInfo);
			
			msg.m_posInfos = list;
			
			return msg;
		}

		public static U2GS_MoveTo CreateMessage_MoveTo(ulong code, List<Vector2> ptlist){
			U2GS_MoveTo msg = new U2GS_MoveTo();
			
			msg.m_code = code;
			
			// The last point is the target, so ptlist needs at least one entry or the indexer
			// throws ArgumentOutOfRangeException.
			msg.m_posX = ptlist[ptlist.Count - 1].x;
			msg.m_posY = ptlist[ptlist.Count - 1].y;
			
			PosInfo_List list = new PosInfo_List(ptlist.Count);

			for (int i=0; i<ptlist.Count; ++i) {
				PosInfo pi = new PosInfo();
				pi.m_x = ptlist[i].x;
				pi.m_y = ptlist[i].y;
				list.Add (pi);
			}
						
			msg.m_posInfos = list;
			
			return msg;
		}

		public static U2GS_StopMove CreateMessage_StopMove(ulong code, Vector2 position){
			U2GS_StopMove msg = new U2GS_StopMove();
			
			msg.m_code = code;
			
			msg.m_posX = position.x;
			msg.m_posY = position.y;
			
			return msg;
		}

		public static void SendMessage_MoveTo(ulong code, List<Vector2> ptlist){
			U2GS_MoveTo msg = CreateMessage_MoveTo(code, ptlist);
			Network.Networker.Instance.SendMessage(msg);
		}
		
		public static void SendMessage_MoveTo(ulong code, Vector2 start, Vector2 target){
			U2GS_MoveTo msg = CreateMessage_MoveTo(code, start, target);
			Network.Networker.Instance.SendMessage(msg);
		}

        public static bool GetFinalPosition(ActionCmd cmd, ref Vector2 pos)
        {
            // Dash and MoveStop store their position first, so one Read is enough for
            // each. MoveTo stores start then target, so the second Read gives the target.
            ActionCmdId id = cmd.GetId();

            switch (id)
            {
                case ActionCmdId.MoveStop:
                    {
                        using (DataReader reader = cmd.CreateReader())
                        {
                            pos = reader.Read<Vector2>();
                        }
                    }
                    break;
                case ActionCmdId.MoveNavTo:
                    {
                        List<Vector2> path = cmd.GetUserData() as List<Vector2>;
                        // A MoveNavTo with fewer than two points leaves pos as it was but still
                        // returns true.
                        if (path != null && path.Count >= 2)
                        {
                            // This takes the last path point.
                            pos = path[path.Count - 1];
                        }
                    }
                    break;
                case ActionCmdId.MoveTo:
                    {
                        using (DataReader reader = cmd.CreateReader())
                        {
                            reader.Read<Vector2>();
                            pos = reader.Read<Vector2>();
                        }
                    }
                    break;
                case ActionCmdId.Dash:
                    {
                        using (DataReader reader = cmd.CreateReader())
                        {
                            pos = reader.Read<Vector2>();
                        }
                    }
                    break;
                // Any other action, including SimpleMove, reports no final position.
                default:
                    return false;
            }

            return true;
        }

		/// <summary>
		/// For MoveTo, builds a pooled two-point list from the data stream and sets fromPool so the
		/// caller returns it to Path2dPool. For MoveNavTo, returns the action's own user-data list,
		/// not a copy, with fromPool false. Other ids yield null.
		/// </summary>
		public static List<Vector2> GetPathFromMoveToAction(ActionCmd action, out bool fromPool)
		{
			List<Vector2> list = null;

            fromPool = false;
            switch (action.GetId())
			{
				case ActionCmdId.MoveTo:
				{
					list = Path2dPool.sharedInstance.Allocate(2);

					using (DataReader reader = action.CreateReader())
					{
                        list.Add(reader.Read<Vector2>());
                        list.Add(reader.Read<Vector2>());
					}
                    fromPool = true;
					break;
				}
				case ActionCmdId.MoveNavTo:
				{
					using (DataReader reader = action.CreateReader())
					{
						object userData = action.GetUserData();
						list = (userData as List<Vector2>);
					}
					break;
				}
			}
			return list;
		}

        /// <summary>
        /// The payload order is skill id, serial, time, then a count followed by that many target
        /// codes; with a null target list, nothing follows the time.
        /// </summary>
        public static ActionCmd NetMsgToAction(GS2U_UseSkillToObject msg)
        {
            ActionCmd action = ActionCmd.New();
            action.SetId(ActionCmdId.Prepare);
            action.m_period = MaxActionPeriod;

            using (DataWriter writer = action.CreateWriter())
            {
                writer.Write(msg.m_skillId);
                writer.Write(msg.m_serial);
                writer.Write(msg.m_time);

                if (msg.m_targetCodeList != null)
                {
                    int count = msg.m_targetCodeList.Count;
                    writer.Write(count);
                    for (int i = 0; i < count; ++i)
                    {
                        writer.Write(msg.m_targetCodeList[i]);
                    }
                }
            }

            return action;
        }

        /// <summary>
        /// Same layout as the object variant minus the time field: skill id, serial, then an
        /// optional count and codes.
        /// </summary>
        public static ActionCmd NetMsgToAction(GS2U_UseSkillToPos msg)
        {
            ActionCmd action = ActionCmd.New();
            action.SetId(ActionCmdId.Prepare);
            action.m_period = MaxActionPeriod;
            using (DataWriter writer = action.CreateWriter())
            {
                writer.Write(msg.m_skillId);
                writer.Write(msg.m_serial);

                if (msg.m_targetCodeList != null)
                {
                    int count = msg.m_targetCodeList.Count;
                    writer.Write(count);
                    for (int i = 0; i < count; ++i)
                    {
                        writer.Write(msg.m_targetCodeList[i]);
                    }
                }
            }

            return action;
        }
		
		public static List<Vector2> GetMoveInfoPathList(GS2U_MoveInfo msg)
		{
			// A null message or position list yields null. Otherwise the pooled list is filtered
			// by CheckPath, which frees it, and the caller owns the returned pooled list.
			List<Vector2> pathList = (msg != null && msg.m_posInfos != null) ? Path2dPool.sharedInstance.Allocate(msg.m_posInfos.Count) : null;
			if (pathList == null)
			{
				return null;
			}
			for (int i = 0; i < msg.m_posInfos.Count; i++)
			{
				PosInfo posInfo = msg.m_posInfos[i];
				Vector2 newPos = default(Vector2);
				newPos.x = posInfo.m_x;
				newPos.y = posInfo.m_y;
				pathList.Add(newPos);
			}

		    pathList = NetCmd.CheckPath(ref pathList, true);
			return pathList;
		}
		
		public static ActionCmd CreateMoveToAction(ref List<Vector2> path)
		{
			ActionCmd action = null;

			// Fewer than two points gives null; in every case the caller's path reference is set
			// to null at the end.
			if (path != null && path.Count >= 2)
			{
				action = ActionCmd.New();
				action.m_period = MaxMoveToPeriod;
				action.m_overTime = MaxMoveToPeriod;

				// Exactly two points are copied into the data stream, so GetFinalPosition and
				// GetPathFromMoveToAction read start, then target.
				if (path.Count == 2)
				{
					action.SetId(ActionCmdId.MoveTo);

					using (DataWriter writer = action.CreateWriter())
					{
                        writer.Write(path[0]);
						writer.Write(path[1]);
					}
					action.SetUserData(null);
				}
				else
				{
					action.SetId(ActionCmdId.MoveNavTo);
					// CheckPath frees the caller's list and returns a filtered pooled copy owned
					// by this action. After filtering it may hold fewer than three points; for
					// example, three points with two duplicates leave two, yet the id stays
					// MoveNavTo.
					action.SetUserData(NetCmd.CheckPath(ref path, true));
					// Returns the user-data path to the pool when the action is destroyed.
					action.onDestory = delegate (ActionCmd _this)
					{
						List<Vector2> list = _this.GetUserData() as List<Vector2>;
                        if (list != null)
                        {		
                            Path2dPool.sharedInstance.Free(ref list);
                        }
					};
				}
			}			

			path = null;
			return action;
		}

        /// <summary>
        /// Only an exact two-point path is accepted; resetflag is written after the two points,
        /// giving a three-field payload.
        /// </summary>
        public static ActionCmd CreateSimpleMoveAction(ref List<Vector2> path, uint resetflag = 0)
        {
            ActionCmd action = null;

            if (path != null && path.Count == 2)
            {
                action = ActionCmd.New();
                action.m_period = MaxMoveToPeriod;
                action.m_overTime = MaxMoveToPeriod;

                action.SetId(ActionCmdId.SimpleMove);
                using (DataWriter writer = action.CreateWriter())
                {
                    writer.Write(path[0]);
                    writer.Write(path[1]);
                    writer.Write(resetflag);
                }
                action.SetUserData(null);
            }

            path = null;
            return action;
        }

        public static ActionCmd CreateDashAction(Vector2 targetPos2d)
        {
            ActionCmd dashAction = ActionCmd.New();
            if (dashAction != null)
            {
                dashAction.m_period = NetCmd.MaxActionPeriod;
                dashAction.SetId(ActionCmdId.Dash);
                using (DataWriter writer = dashAction.CreateWriter())
                {
                    writer.Write(targetPos2d);
                }
            }
            return dashAction;
        }

		public static ActionCmd CreateMoveToAction(Vector2 start, Vector2 target)
		{
			// The pooled two-point list goes through the MoveTo branch of CreateMoveToAction.
			List<Vector2> path = Path2dPool.sharedInstance.Allocate(2);
			path.Add (start);
			path.Add (target);
			return CreateMoveToAction (ref path);
		}
		
		public static ActionCmd NetMsgToAction(GS2U_MoveInfo msg)
		{
			ActionCmd action = ActionCmd.New();
			action.m_period = MaxMoveToPeriod;
			action.m_overTime = MaxMoveToPeriod;
			// msg and m_posInfos must be non-null. More than two points gives a MoveNavTo with a
			// filtered pooled list that is freed on destroy. Exactly two gives a MoveTo with the
			// points in the stream. Zero or one returns null.
			if (msg.m_posInfos.Count > 2)
			{
				action.SetId(ActionCmdId.MoveNavTo);
				List<Vector2> list = Path2dPool.sharedInstance.Allocate(msg.m_posInfos.Count);
				for (int j = 0; j < msg.m_posInfos.Count; j++)
				{
					PosInfo pi = msg.m_posInfos[j];
					Vector2 pos = default(Vector2);
					pos.x = pi.m_x;
					pos.y = pi.m_y;
					list.Add(pos);
				}

                list = NetCmd.CheckPath(ref list, true);
				action.SetUserData(list);
				action.onDestory = delegate(ActionCmd _this)
				{
					List<Vector2> path = _this.GetUserData() as List<Vector2>;
                    if (path != null)
					{
                        Path2dPool.sharedInstance.Free(ref path);
					}
				};
			}
			else
			{
                if (msg.m_posInfos.Count != 2) return null;

				action.SetId(ActionCmdId.MoveTo);
				using (DataWriter writer = action.CreateWriter())
				{
					Vector2 pos = default(Vector2);
					for (int p = 0; p < msg.m_posInfos.Count; p++)
					{
						pos.x = msg.m_posInfos[p].m_x;
						pos.y = msg.m_posInfos[p].m_y;
						writer.Write(pos);
					}
				}
			}

			return action;
		}
		
		public static ActionCmd CreateMoveStopAction(Vector2 pos)
		{
			ActionCmd action = ActionCmd.New();
            action.SetId(ActionCmdId.MoveStop);
			using (DataWriter writer = action.CreateWriter())
			{
				writer.Write(pos);
			}
			return action;
		}

		public static ActionCmd NetMsgToAction(GS2U_StopMove msg)
		{
			ActionCmd action = ActionCmd.New();
            action.SetId(ActionCmdId.MoveStop);
			using (DataWriter writer = action.CreateWriter())
			{
				writer.Write(new Vector2(msg.m_posX, msg.m_posY));
			}
			return action;
		}

        /// <summary>
        /// Keeps the first point and each later point at least the threshold distance from its
        /// original predecessor, not from the last kept point. For (0,0), (0,0.0002), (0,0.0004),
        /// each step squares to 4e-8, below 1e-7, so both later points are dropped. An empty path
        /// throws on path[0]. With usePool the input goes back to the pool, so only the returned
        /// list may be used afterwards.
        /// </summary>
        public static List<Vector2> CheckPath(ref List<Vector2> path, bool usePool)
        {
            List<Vector2> ret = null;
            if(usePool)
            {
                ret = PelroTo.Path2dPool.sharedInstance.Allocate(path.Count);
            }else{
                ret = new List<Vector2>(path.Count);
            }
            ret.Add (path[0]);
            for(var i = 1; i < path.Count; i++)
            {
                if((path[i] - path[i - 1]).sqrMagnitude >= Epsilon_DisSq)
                {
                    ret.Add(path[i]);
                }
            }
            if(usePool)
            {
                PelroTo.Path2dPool.sharedInstance.Free(ref path);
            }
            return ret;
        }

        public static bool IsMovingAction(ActionCmd action)
        {
            ActionCmdId id = action.GetId();
            // Unlike IsMoveAction, MoveStop is not counted here; neither check includes SimpleMove
            // or Dash.
            return id == ActionCmdId.MoveTo || id == ActionCmdId.MoveNavTo || id == ActionCmdId.Move;
        }

        public static bool IsMoveAction(ActionCmd action)
        {
            ActionCmdId id = action.GetId();
            return id == ActionCmdId.MoveTo || id == ActionCmdId.MoveNavTo || id == ActionCmdId.Move || id == ActionCmdId.MoveStop;
        }

        public static void InitStartPose(Entity entity, float startX, float startZ, float endX, float endZ)
        {
            InitStartPose(entity, new Vector2(startX, startZ), new Vector2(endX, endZ));
        }

        public static void InitStartPose(Entity entity, float startX, float startZ, ref List<Vector2> pathList)
        {
            // Snaps the entity to the ground at the start, then replaces any queued actions with a
            // passive move along the path. pathList is set to null only when the controller exists
            // and the path has at least two points.
            entity.RayCastToGroundXOZ(new Vector2(startX, startZ));
            if (pathList != null && pathList.Count >= 2)
            {
                ActionCmdController actionController = entity.actionCmdController;
                if (actionController != null)
                {
                    actionController.Clear();
                    actionController.QueuePassiveAction(NetCmd.CreateMoveToAction(ref pathList));
                }
            }
        }

        public static void InitStartPose(Entity entity, Vector2 start, Vector2 end)
        {
            entity.RayCastToGroundXOZ(start);
            // Both coordinates must be non-zero, so an end such as (5, 0) snaps the entity to the
            // start but queues no move.
            if (end.x != 0f && end.y != 0f)
            {
                ActionCmdController actionController = entity.actionCmdController;
                if (actionController != null)
                {
                    actionController.Clear();
                    actionController.QueuePassiveAction(NetCmd.CreateMoveToAction(start, end));
                }
            }
        }

        //冲刺
        public static void SendMessage_DashTo(Vector2 dashToPos)
        {
            // Unlike the move messages, no entity code is set; only the destination is sent.
            U2GS_DashTo msg = new U2GS_DashTo();
            msg.m_posX = dashToPos.x;
            msg.m_posY = dashToPos.y;
            Network.Networker.Instance.SendMessage(msg);
        }
	}
}
