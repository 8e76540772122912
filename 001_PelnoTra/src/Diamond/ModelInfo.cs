/*
 * Display data and skill ids for one gorgeous row; DiamondManager sorts these by m_value.
 */
using System.Collections.Generic;

namespace Diamond
{
	public class ModelInfo
	{
		public int m_id;

		public int m_value;

		public int m_modelIndex;

		public float m_scale;

		public float m_height;

		public List<int> m_skillList = new List<int>();
	}
}
