/*
 * Component carrying a Day and a Night Vector4 for a scene object.
 */
using UnityEngine;

namespace DayNightSwitch
{
	public class SkyDayNightPar : MonoBehaviour
	{
		public Vector4 Day;
		public Vector4 Night;
	}

}
