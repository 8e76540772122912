/*
 * One gem stat total: target, property key, value and whether it is a skill or additive.
 */
namespace Diamond
{
	public class GemProperty
	{
		public float m_value;

		public bool m_isSkill;

		public int m_target;

		public int m_property;

		public bool m_isPlus = true;
	}
}
