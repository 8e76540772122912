/*
 * Chooses the monster idle animation from the previous FSM state: AnimName_Idle after Move or any
 * other known state, an empty string after AnimPlay, and null when there is no previous state.
 */
using PelroTo;

namespace PelnoTra.MonsterFSM
{
    public class Idle : PelnoTra.Idle
	{
        public Idle() : base()
        {
        }

        protected override string ChooseAnimation()
        {
            EntityState es;

            Common.FSMState<uint> lastState = m_parent.GetLastState();
            if (lastState != null)
			{
				es = (EntityState)lastState.GetId();
			}
			else
			{
				es = EntityState.Undefined;
			}

			string sw = null;

			switch (es)
			{
			case EntityState.Move:
				sw = AnimName_Idle;
				break;
			
            case EntityState.AnimPlay:
				sw = string.Empty;
				break;

			case EntityState.Undefined:
				break;

			default:
				sw = AnimName_Idle;
				break;
			}

			return sw;            
        }
    }
}
