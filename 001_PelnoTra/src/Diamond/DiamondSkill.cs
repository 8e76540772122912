/*
 * Links a skill id to a gorgeous value and the row id that grants it.
 */
namespace Diamond
{
	public class DiamondSkill
	{
		public int value;

		public int skillId;

		public int openLv;

		public DiamondSkill(int value, int id, int lv)
		{
			this.value = value;
			this.skillId = id;
			this.openLv = lv;
		}
	}
}
