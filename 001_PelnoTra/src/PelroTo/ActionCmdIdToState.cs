/*
 * Maps each action command id to the entity state it leads to, through a table indexed by the id's
 * integer value. The static constructor fills the entries once. GetTargetState looks an id up
 * through Get, which creates an empty entry for any id not yet in the table.
 */
namespace PelroTo
{
    static class ActionCmdIdToState
    {
        class ActionDesc
        {
            ActionCmdId id;
            public EntityState targetState;

            public ActionDesc(ActionCmdId _id)
            {
                id = _id;
            }
        }

        /// <summary>
        /// Indexed by (int)ActionCmdId with a fixed length of 20, so an id whose integer value is
        /// outside 0..19 makes Get throw IndexOutOfRangeException.
        /// </summary>
        static ActionDesc[] m_table;

        static ActionCmdIdToState()
        {
            m_table = new ActionDesc[20];

            var desc = Get(ActionCmdId.UnDefine);

            // The commands that start no specific action (UnDefine, NoAction, Idle, MoveStop) all
            // map to _Begin.
            desc.targetState = EntityState._Begin;


            desc = Get(ActionCmdId.NoAction);
            desc.targetState = EntityState._Begin;


            desc = Get(ActionCmdId.Idle);
            desc.targetState = EntityState._Begin;


            desc = Get(ActionCmdId.MoveStop);
            desc.targetState = EntityState._Begin;


            desc = Get(ActionCmdId.Move);
            desc.targetState = EntityState.Move;


            desc = Get(ActionCmdId.MoveNavTo);
            desc.targetState = EntityState.Move;


            desc = Get(ActionCmdId.MoveTo);
            desc.targetState = EntityState.Move;


            desc = Get(ActionCmdId.ChangeDirection);
            // ChangeDirection is the only command mapped to EntityState.Undefined.
            desc.targetState = EntityState.Undefined;


            desc = Get(ActionCmdId.Wait);
            desc.targetState = EntityState.Wait;


            desc = Get(ActionCmdId.UseSkill);
            desc.targetState = EntityState.UseSkill;


            desc = Get(ActionCmdId.UseItem);
            desc.targetState = EntityState.UseItem;


            desc = Get(ActionCmdId.Collect);
            desc.targetState = EntityState.Collect;


            desc = Get(ActionCmdId.UseableObj);
            desc.targetState = EntityState.UseableObj;


            desc = Get(ActionCmdId.Prepare);
            desc.targetState = EntityState.Prepare;


            desc = Get(ActionCmdId.PlayAnim);
            desc.targetState = EntityState.AnimPlay;


            desc = Get(ActionCmdId.Dash);
            desc.targetState = EntityState.Dash;


            desc = Get(ActionCmdId.SimpleMove);
            desc.targetState = EntityState.SimpleMove;

            desc = Get(ActionCmdId.AnimPlayWithEffect);
            desc.targetState = EntityState.AnimPlayWithEffect;

            desc = Get(ActionCmdId.SimpleDead);
            desc.targetState = EntityState.SimpleDead;
        }

        /// <summary>
        /// Creates and stores an entry on first access, so it never returns null. An entry made
        /// here for an id the static constructor did not set keeps targetState at EntityState's
        /// zero value.
        /// </summary>
        static ActionDesc Get(ActionCmdId id)
        {
            if (m_table[(int)id] == null)
                m_table[(int)id] = new ActionDesc(id);
            return m_table[(int)id];
        }

        /// <summary>
        /// Reading goes through Get, so an in-range id with no mapping adds an entry and returns
        /// the zero state instead of failing.
        /// </summary>
        public static EntityState GetTargetState(ActionCmdId id)
        {
            return Get(id).targetState;
        }
    }
}
