
/*
 * When both general skill slots are filled, returns the first slot's combo skill id if it differs
 * from that slot's own id, then the second slot's, then the random general skill's id; otherwise
 * 0.
 */
using Common;
using Network.Messages;
using UnityEngine;
using Random = System.Random;

namespace PelnoTra
{
	public   class LPSkillComponent :SkillComponent
	{
		public override uint randomGeneralSkillId
		{
			get
			{
				if (generalSkill1 != null && generalSkill2 != null)
				{
					uint skillid = CheckComboSkill(generalSkill1.m_id);
					// A zero result or the slot's own id means there is no distinct combo to use.
					if (skillid != 0 && generalSkill1.m_id != skillid)
					{
						return skillid;
					}

					uint skillid2 = CheckComboSkill(generalSkill2.m_id);
					if (skillid2 != 0 && generalSkill2.m_id != skillid2)
					{
						return skillid2;
					}

					SkillInfo skillMessage = randomGeneralSkill;
					if (skillMessage != null)
					{
						return skillMessage.m_id;
					}
				}
				return 0;
			}
		}
	}
}
