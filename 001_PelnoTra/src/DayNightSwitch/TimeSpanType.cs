/*
 * Describes one time-of-day span: an inclusive start and end time with its type, flags, and
 * optional sun and moon paths.
 */
using UnityEngine;
using Database;

namespace DayNightSwitch
{
    public class TimeSpanType {
		
		public TimeType m_timeType;
		
		public int m_startTime;
		
		public int m_endTime;
		
		public bool m_haveSun;
		
		public bool m_haveMoon;
		
		public bool m_isDayLightMap;
		
		public bool m_needChangeDayNight;
		
		public string m_backSpriteName;
		
		/// <summary>
		/// -Vector3.one marks a position not yet set. SetSunPos and SetMoonPos also raise the
		/// matching have flag.
		/// </summary>
		public Vector3 SunStartPos = -Vector3.one;
		
		public Vector3 SunEndPos = -Vector3.one;
		
		public Vector3 MoonStartPos = -Vector3.one;
		
		public Vector3 MoonEndPos = -Vector3.one;

		public TimeSpanType(int startTime, int endTime, TimeType timeType = TimeType.Morning)
		{
			m_startTime = startTime;
			m_endTime = endTime;
			m_timeType = timeType;
		}

		public void SetSunPos(Vector3 startPos, Vector3 endPos)
		{
			m_haveSun = true;
			SunStartPos = startPos;
			SunEndPos = endPos;
		}

		public void SetMoonPos(Vector3 startPos, Vector3 endPos)
		{
			m_haveMoon = true;
			MoonStartPos = startPos;
			MoonEndPos = endPos;
		}

		public TimeSpanType FindSpanByTime(int time)
		{
			// Both ends are inclusive: a span from 6 to 12 returns itself for 12 and null for 13.
			if (m_startTime <= time && time <= m_endTime)
			{
				return this;
			}
			return null;
		}
	}
}
