/*
 * Builds the automatic-mission branch of the player behaviour tree, driven by a queue of sub-goals
 * on the Blackboard. Three child nodes are created once in the static constructor and shared by
 * every selector returned from root. The goals at the front of the queue pick the path. A move
 * goal at the head sets a stopping radius and target position and hands off to
 * Action_MoveToPosition; if a monster goal follows it and a target is already found, the move goal
 * is dequeued instead. Any other head goal searches the surroundings for a matching entity.
 */
using System;
using System.Collections.Generic;
using BehaviorTree;
using PelnoTra;
using NewMission;
using UnityEngine;
using System.Linq;
using PelroTo;

namespace PelnoTra.PlayerBT
{
    public static class AutoMissBranch
    {
        static Sequence Sequence_MissionMove;
        static PrioritySelector PrioritySelector_SearchMissionTarget;
        static PrioritySelector PrioritySelector_SelectMissionTarget;

        static AutoMissBranch()
        {
            //Sequence_MissionMove PrioritySelector_Node_001
            Sequence_MissionMove = new Sequence(new FPrecondition(PRECONDITION_MISSION_MOVE, "FPrecondition Mission Move"), "move to position",
                new FAction(null, "Auto MoveTo", (o) =>
                {
                    // Default stopping distance around the goal position; a MoveToMapGole
                    // overrides it to 0 so the player reaches the exact point.
                    o.Write_RadiusDistance(1.5f);
                    // The move precondition has already required the head goal to be a MoveGole
                    // before this action runs.
                    MoveGole moveGole = o.QueSubGole.Peek() as MoveGole;
                    MoveToMapGole mapGole = moveGole as MoveToMapGole;
                    if (mapGole != null)
                    {
                        o.Write_RadiusDistance(0);
                    }
                    o.Write_AutoMoveTo(moveGole.TargetPos);
                }),
                new Action_MoveToPosition()
            );

            //PS 001

            PrioritySelector_SearchMissionTarget = new PrioritySelector(
                new FPrecondition(PRECONDITION_MISSION_SEARCH_TARGET,"FPrecondition Mission search target"), "Search mission target" ,
                new FAction(null, "Search entity while moving",(o)=>
                    {
                        // Runs when a monster goal follows the move goal and a target was found.
                        // The move goal is dropped from the queue and MountUpProcess.terminal is
                        // called, so the monster goal becomes the head.
                        MoveGole moveGole = o.QueSubGole.Peek() as MoveGole;
                        if (moveGole != null)
                        {
                            o.SubGoleDequeue(moveGole);
                            MountUpProcess.terminal();
                        }
                    })
            );
            
           

            PrioritySelector_SelectMissionTarget = new PrioritySelector(
                new FPrecondition(PRECONDITION_MISSION_SELECT_TARGET,"FPrecondition has target?"), "Does player have target?",
                new PrioritySelector(
                                                new FPrecondition(Precondition_AutoSelectEntityAround,"FPrecondition AutoSelectEntityAround"),"AutoSelectEntityAround",
                                                            new FAction(null, "Search entity",(o)=>
                                                                {
                                                                    // Only target goals start a search; other non-move
                                                                    // goals leave the queue untouched here.
                                                                    TargetSubGole target =o.QueSubGole.Peek() as TargetSubGole;
                                                                    if (target != null)
                                                                    {
                                                                        MissionManager.Instance.NewAutoMiss.AutoSelectEntityAround(target);
                                                                    }
                                                                })
                                                    )
                );

        }

        //已经选定敌人，需要确保敌人是存活并且出现在视野里
        static bool Precondition_AutoSelectEntityAround(Blackboard o)
        {
            // Returns true when a fresh search around the player is needed, and false when the
            // current target still stands.
            Entity entity = o.GetAutoMissTarget();
            if (entity == null)
            {
                return true;
            }

            if (entity is Npc)
            {
                return false;
            }

            // 有类型为monster的怪物，如果该怪物已死，则进入AutoSelectEntityAround感知模式，搜索怪物id相同的，只有活的才进入行为树状态
            if (entity is Monster)
            {
                Character chr = entity as Character;
                if (chr != null)
                {

                    bool deadOrSleep = chr.IsDeadOrSleep();
                    if (!deadOrSleep)
                    {
                        // A live monster stays the target and is written as the attack target, so
                        // no search runs.
                        o.Write_AttackTarget(chr.code);
                    }
                    return deadOrSleep;
                }
            }

            //持续存在物的感知模式，搜索相同id的object，如果符合条件认为完成当前任务
            if (entity is MissionObject)
            {
                MissionObject missObj = entity as MissionObject;
                Database.Object obj = Database.Object.Get(missObj.id);
                // An object with refresh_time 0 needs a search only while no mission object is
                // being handled.
                if (obj.refresh_time == 0)
                {
                    return !o.IsHandlingMissObj;
                }

                // Collects objects in the active scene with the same id; with more than one, the
                // same rule as refresh_time 0 applies.
                List<MissionObject> missObjs = WorldState.activeScene.FindAll<MissionObject>();
                List<MissionObject> findMissObjects = missObjs.FindAll((t) => { return t.id == missObj.id; });
                if (findMissObjects.Count > 1)
                {
                    return !o.IsHandlingMissObj;
                }
                // entity is non-null at this point, so a single refreshing object reports false
                // and keeps the current target.
                return entity == null;
            }
            // Any other entity type triggers a search.
            return true;
        }


        /// <summary>
        /// Each get builds a new selector around the shared static nodes. Its precondition first
        /// refreshes goal state through CheckGoleState. It then requires auto-mission mode and at
        /// least one queued goal, so the child preconditions can Peek the queue.
        /// </summary>
        public static PrioritySelector root
        {
            get
            {
                return new PrioritySelector(
                    new FPrecondition((o) => 
                        {
                             o.CheckGoleState();
                            bool result = o.IsAutoMiss && o.QueSubGole.Count > 0;
                            return result;
                        },
                        "FPrecondition MissionBT"), "auto mission branch of BT",
                    Sequence_MissionMove,
                    PrioritySelector_SearchMissionTarget,
                    PrioritySelector_SelectMissionTarget
                );
            }
        }

        static bool PRECONDITION_MISSION_MOVE(Blackboard o)
        {
            if (o == null)
            {
                return false;
            }

            // A stopped player clears IsAutoMoving, which lets the move node be entered again for
            // the same goal.
            if (o.IsStopMoving())
            {
                o.IsAutoMoving = false;
            }
            NewMission.SubGole tmp = o.QueSubGole.Peek();
            bool result = tmp != null && tmp is NewMission.MoveGole && !o.IsAutoMoving;
            return result;
        }

        static bool PRECONDITION_MISSION_SELECT_TARGET(Blackboard o)
        {
            NewMission.SubGole tmp = o.QueSubGole.Peek();
            // Complements the move precondition on goal type: any head goal that is not a MoveGole
            // selects this node.
            bool result = tmp != null && !(tmp is NewMission.MoveGole);
            return result;
        }

        static bool PRECONDITION_MISSION_SEARCH_TARGET(Blackboard o)
        {
            // Looks past the head: it needs at least two goals, and the second one must be a
            // TargetMonster.
            SubGole[] queSubMissionArray = o.QueSubGole.ToArray();
            if (queSubMissionArray == null || queSubMissionArray.Length <= 1)
            {
                return false;
            }

            TargetSubGole tsg = queSubMissionArray[1] as TargetSubGole;
            // Short-circuit evaluation calls AutoSelectEntityAround only when no target exists.
            // The call runs inside the precondition itself, so the search happens during the
            // check.
            return tsg != null && (tsg is TargetMonster)
                    && o.GetAutoMissTarget() == null && NewMission.MissionManager.Instance.NewAutoMiss.AutoSelectEntityAround(tsg);
        }
    }
}
