/*
 * Static helpers for the 2D polylines that drive move action commands. They hold the
 * squared-distance tolerances, test positions for equality, and locate a point on a path. They
 * rewrite an action's command as MoveTo, with a start and end point written inline, or as
 * MoveNavTo, with a pooled point list kept as its user data. They also join paths and report which
 * segment a moving action is on. Lists come from Path2dPool, and any helper that takes a path by
 * ref frees that input, so callers must switch to the returned list.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using PelroTo;
using UnityEngine;
using Common;

namespace PelnoTra
{
    public static class PathHelper
    {
        public const string LogFileName = "ActionCmdQueue";
        // 事件（移动）准则是编队行进中允许的最大误差，
        // 状态（路径）准则是寻路程序允许的最大误差（dx * dx + dz * dz）
        // 误差的分布可以认为是正态分布。

        // 停止阈值必须足够大到覆盖[误差均值 + 3 * sigma]，少数。

        // 由事件（移动）准则决定路径的容忍误差阈值
        // 准则可以看成是均值为0，方差为某个常数k的正态分布
        // 假定状态（路径）准则是均值为m的正态分布，而
        // 为保证当前路点绝大多数属于群雄组队准则误差范围，要求
        // 期望m应为3倍方差k到1倍方差k（即3k - k, 2k, 2k+k）
        // 考虑到其他玩家在传送等操作隐式产生组队误差，给予一定的误差裕量。

        // 考虑传送等操作本身带来的隐式误差、绕行固有的误差以及每个玩家不同的移动速度
        // 即使队形发生大范围的漂移，或者离散了也能迅速的编队回来不至于发生过分的偏移
        // 一般在进行事件操作之前需要重设停止阈值为4^2，在IM操作完成有两种选择：
        // 1、保持4^2的准则
        // 2、恢复到1^2的准则
        public const float Error_Stop_DisSq = 1f;
        /// <summary>
        /// The thresholds ending in DisSq are squared distances; 16 is 4 squared, the widened stop
        /// criterion described above.
        /// </summary>
        public const float Error_FixPathStart_DisSq = 2f;
        public const float Error_Next_Move = 1f;
        public const float Error_InternalDisSq = 1f;
        public const float Error_DisSq_ForTransition = 16f;

        public const float Error_Next_MoveStart = 4f;

        /// <summary>
        /// This is compared against squared lengths, so it amounts to a real distance of about
        /// 3.2e-4 units.
        /// </summary>
        public const float Epsilon_DisSq = 1e-7f;
        public const float Epsilon_PointOnPath = 1e-5f;

        /// <summary>
        /// It compares the squared length against the epsilon, so no square root is taken.
        /// </summary>
        public static bool PosEquals(ref Vector2 left, ref Vector2 right)
        {
            return (left - right).sqrMagnitude < Epsilon_DisSq;
        }

        /// <summary>
        /// A path needs at least two points to form one segment, so null, empty and single-point
        /// lists are all rejected.
        /// </summary>
        public static bool IsValidPath(List<Vector2> path)
        {
            return !(path == null || path.Count < 2);
        }


        /// <summary>
        /// 检查pt是否在当前路径curPath上
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void DebugCheckPointIsOnPath(List<Vector2> curPath, ref Vector2 pt)
        {
            // The scan starts at 0, so the whole path is searched.
            int index = IndexOfPointOnPath(curPath, ref pt, 0);
            if (index < 0)
            {
            }
        }

        /// <summary>
        /// It returns the same list unchanged; ReplaceMoveActionPath passes a path through it
        /// before storing it.
        /// </summary>
        public static List<Vector2> DebugCheckPath(ref List<Vector2> path)
        {
            return path;
        }

        // 只有intial-status + 无解的path + target-actor 或 intial-status + 无解的path + target-position 两种组合
        //                 方法
        // 1  断路程序中的   寻找到达最近点的停止命令 + 前进向量    ===> move, none
        //
        // 2  initial-status + 无解的path + target-actor                  
        // 2  initial-status + 无解的path + target-position                 
        //
        //                  这两种组合依位置状态的不同又有不同属性(包括桥)
        //
        //                                                              
        // 第1层  代表path的数据结构，表示二维点序列
        // 第2层  代表当前执行path的状态(若桥-端，最终产生该种状态)，表示当前path的执行进度
        // 第3层  代表对具体的路径状态、目标状态进行处理的单元
        //
        /// <summary>
        /// 替换强制玩家移动操作（注意不是角色移动的操作，只用到move cmd）
        /// </summary>
        public static bool ReplaceMoveActionPath(ActionCmdInstance action, ref List<Vector2> path)
        {
            // It rejects the path before touching the action, so on false the timer, registers and
            // command are all left as they were.
            if (path == null || path.Count < 2)
            {
                return false;
            }

            // NOTE: 这种操作方式应该说是不安全的，需要调用接口，调用接口时维系好数据一致性。再则调用接口的后果
            // 是实质产生了一个新的cmd，方法有别。
            action.ResetTimer();
            // Registers hold execution progress, such as the segment index read by
            // GetCurMovingPathIndex, so a running action is restarted at the start of the new
            // path.
            if (action.state == ActionCmdState.Running)
            {
                action.ClearRegs();
            }

            // The previous MoveNavTo list goes back to the pool before the user data is
            // overwritten; otherwise it would stay allocated.
            if (action.m_cmd.GetId() == ActionCmdId.MoveNavTo)
            {
                var curPath = action.m_cmd.GetUserData() as List<Vector2>;
                if (curPath != null)
                {
                    Path2dPool.sharedInstance.Free(ref curPath);
                    action.m_cmd.SetUserData(null);
                }
            }

            // A single segment is written inline as start and end, so the list is no longer
            // needed. It goes back to the pool, and the caller must not use path afterwards.
            if (path.Count == 2)
            {
                action.m_cmd.SetId(ActionCmdId.MoveTo);
                using (var writer = action.m_cmd.CreateWriter())
                {
                    writer.Write(path[0]);
                    writer.Write(path[1]);
                }
                action.m_cmd.SetUserData(null);
                // 避免对象池中的内存泄漏

                Path2dPool.sharedInstance.Free(ref path);
            }
            else
            {
                // The command now owns the list, and the onDestory delegate returns it to the pool
                // when the command is destroyed.
                action.m_cmd.SetId(ActionCmdId.MoveNavTo);
                action.m_cmd.SetUserData(DebugCheckPath(ref path));
                action.m_cmd.onDestory = delegate(ActionCmd _this)
                {
                    var localPath = _this.GetUserData() as List<Vector2>;
                    if (localPath != null)
                    {
                        Path2dPool.sharedInstance.Free(ref localPath);
                    }
                };
            }

            return true;
        }

        /// <summary>
        /// It writes the same MoveTo layout as the two-point branch above, but takes the points
        /// directly with no pooled list.
        /// </summary>
        public static bool ReplaceMoveActionPath(ActionCmdInstance action, ref Vector2 start, ref Vector2 end)
        {
            action.ResetTimer();
            if (action.state == ActionCmdState.Running)
            {
                action.ClearRegs();
            }

            action.m_cmd.SetId(ActionCmdId.MoveTo);
            action.m_cmd.SetUserData(null);
            using (var writer = action.m_cmd.CreateWriter())
            {
                writer.Write(start);
                writer.Write(end);
            }
            return true;
        }

        /// <summary>
        /// 将pos链接到当前路径curPath尾部
        /// </summary>
        public static List<Vector2> LinkPath(ref List<Vector2> curPath, ref Vector2 pos)
        {
            // curPath must hold at least one point, because its last element is read below. For
            // example, [(0,0),(5,0)] with pos (5,0) stays two points long.
            List<Vector2> newPath = Path2dPool.sharedInstance.Allocate(curPath.Count + 1);

            for (int i = 0; i < curPath.Count; ++i)
            {
                newPath.Add(curPath[i]);
            }

            // 排除和curPath中最后一点相等的点
            if ((pos - newPath[newPath.Count - 1]).sqrMagnitude > Epsilon_DisSq)
            {
                newPath.Add(pos);
            }

            // The input list is freed, so the caller must replace its reference with the returned
            // list.
            Path2dPool.sharedInstance.Free(ref curPath);

            return newPath;
        }

        /// <summary>
        /// 将curPath链接到当前路径path的尽头
        /// </summary>
        public static List<Vector2> LinkPath(ref List<Vector2> curPath, List<Vector2> path, int startIndex = 0)
        {
            // Points from path that repeat the previous kept point are dropped. For example,
            // [(0,0),(1,0)] joined with [(1,0),(2,0)] gives [(0,0),(1,0),(2,0)].
            List<Vector2> newPath = Path2dPool.sharedInstance.Allocate(curPath.Count + path.Count);

            int i = 0;

            for (; i < curPath.Count; ++i)
            {
                newPath.Add(curPath[i]);
            }

            var lastPos = curPath[curPath.Count - 1];

            for (i = startIndex; i < path.Count; ++i)
            {
                if ((lastPos - path[i]).sqrMagnitude > Epsilon_DisSq)
                {
                    newPath.Add(path[i]);
                    lastPos = path[i];
                }
            }
            Path2dPool.sharedInstance.Free(ref curPath);

            // It returns null when the result cannot form a segment, and curPath has already been
            // freed by then.
            return newPath.Count < 2 ? null : newPath;
        }
        /// <summary>
        /// 将cur链接到path的尽头
        /// </summary>
        public static List<Vector2> LinkPath(ref Vector2 cur, ref List<Vector2> path, int startIndex = 0)
        {
            // cur only seeds the duplicate check and is not added to the output. For example, cur
            // (0,0) with path [(0,0),(3,0),(3,4)] gives [(3,0),(3,4)].
            List<Vector2> newPath = Path2dPool.sharedInstance.Allocate(path.Count + 1);
            Vector2 lastPos = cur;

            for (int i = startIndex; i < path.Count; ++i)
            {
                if ((lastPos - path[i]).sqrMagnitude > Epsilon_DisSq)
                {
                    newPath.Add(path[i]);
                    lastPos = path[i];
                }
            }
            Path2dPool.sharedInstance.Free(ref path);

            return newPath.Count < 2 ? null : newPath;
        }

        /// <summary>
        /// 返回point在路径path上的索引，没有则返回-1
        /// </summary>
        public static int IndexOfPointOnPath(List<Vector2> path, ref Vector2 point, int startIndex = 0)
        {
            // Segment i runs from path[i] to path[i+1], and the first segment containing the point
            // is returned.
            int index = -1;
            float indexRecord = float.MaxValue;
            for (int i = startIndex; i < path.Count - 1; ++i)
            {
                Vector2 pr_pt1 = path[i + 1] - path[i];
                float square_z = pr_pt1.sqrMagnitude;

                // A zero-length segment has no direction, so it is matched by plain point distance
                // in the else branch.
                if (Math.Abs(square_z) > Epsilon_DisSq)
                {
                    Vector2 pr_pt = point - path[i];
                    // A negative dot product means the point lies behind the segment's start, so
                    // this segment cannot contain it.
                    if (MathLib.VectorDot(ref pr_pt, ref pr_pt1) < 0)
                    {
                        continue;
                    }
                    float z = (float)Math.Sqrt(square_z);

                    float recip_z = 1 / z;

                    // normalized and direction rotate 90
                    pr_pt1.x = pr_pt1.x * recip_z;
                    pr_pt1.y = pr_pt1.y * recip_z;

                    Vector2 pr_n;

                    // The unit direction is rotated 90 degrees, which makes h the signed
                    // perpendicular distance from the point to the segment's line.
                    pr_n.x = -pr_pt1.y;
                    pr_n.y = pr_pt1.x;

                    float h = MathLib.VectorDot(ref pr_pt, ref pr_n);
                    if (h < indexRecord)
                    {
                        indexRecord = h;
                    }

                    // h.x * n.x + h.y * n.y < epsilon and
                    // h.x * pri.x + h.y * pri.y <= z * z and
                    // approximate
                    if (h * h < Epsilon_DisSq &&
                        pr_pt.sqrMagnitude <= square_z)
                    {
                        index = i;
                        break;
                    }
                }
                else if ((point - path[i]).sqrMagnitude < Epsilon_DisSq)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// 移动目标在路径上的索引（-1表示不在路径上）
        /// </summary>

        // MoveTo 0 ==> path[count - 2] <--> path[0],
        // MoveNavTo 1 ==> path[count - 2] <--> path[1]
        // MoveNavTo 1 ==> path[count - 2] <--> path[1] <--> path[0]

        public static int GetCurMovingPathIndex(ActionCmdInstance action)
        {
            // Any other command type yields -1.
            int code = -1;

            switch (action.m_cmd.GetId())
            {
                case ActionCmdId.MoveTo:
                    // A MoveTo command is a single segment, so it is always on index 0.
                    code = 0;
                    break;
                case ActionCmdId.MoveNavTo:
                    // MoveNavTo keeps its current segment in register 0, which
                    // ReplaceMoveActionPath clears when it restarts a running action.
                    action.TryGetRegs<int>(0, out code);
                    break;
            }

            return code;
        }
    }
}
