/*
 * Shapes of warning field outlines, with None as 0.
 */
using UnityEngine;

namespace WarningField
{
	public enum WarningFieldShape
	{
		None = 0,
		CircleFrame,
		CenterCircleFrame,
		RectangleFrame,
		SectorFrame,
	}
}
