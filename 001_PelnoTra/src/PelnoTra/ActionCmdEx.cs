/*
 * Converts the int id fields of ActionCmd and CtrCmd to and from the ActionCmdId enum. It also
 * unpacks a running command instance's numbered registers into typed context objects for the two
 * move commands. Each GetDetail method returns null unless the instance's command id matches.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;
using PelroTo;

namespace PelnoTra
{
    public static class ActionCmdEx
    {
        public static void SetId(this ActionCmd cmd, ActionCmdId id)
        {
            cmd.m_id = (int)id;
        }

        public static ActionCmdId GetId(this ActionCmd cmd)
        {
            return (ActionCmdId)cmd.m_id;
        }

        public static void SetId(this CtrCmd cmd, ActionCmdId id)
        {
            cmd.id = (int)id;
        }

        public static ActionCmdId GetId(this CtrCmd cmd)
        {
            return (ActionCmdId)cmd.id;
        }

        public static ActionCmdContext_MoveTo GetDetail_MoveTo(ActionCmdInstance ci)
        {
            if (ci.m_cmd.GetId() == ActionCmdId.MoveTo)
            {
                ActionCmdContext_MoveTo ret = new ActionCmdContext_MoveTo();
                ci.TryGetRegs(0, out ret.lastPosition);
                ci.TryGetRegs(1, out ret.blockFrameCount);
                return ret;
            }
            return null;
        }

        public static ActionCmdContext_MoveNavTo GetDetail_MoveNavTo(ActionCmdInstance ci)
        {
            if (ci.m_cmd.GetId() == ActionCmdId.MoveNavTo)
            {
                ActionCmdContext_MoveNavTo ret = new ActionCmdContext_MoveNavTo();
                // The as cast yields null when the command's user data is not a List<Vector2>, so
                // targetList can be null.
                ret.targetList = ci.m_cmd.GetUserData() as List<Vector2>;
                // Register order differs from MoveTo: index 0 holds the current target index here,
                // and the last position sits at index 2.
                ci.TryGetRegs(0, out ret.curTargetIndex);
                ci.TryGetRegs(1, out ret.startPosition);
                ci.TryGetRegs(2, out ret.lastPosition);
                ci.TryGetRegs(3, out ret.blockFrameCount);
                return ret;
            }
            return null;
        }
    }
}
