/*
 * Per-slot gem state: the embedded gem, colour, frame icon, unlock level and slot index.
 */
using System;

namespace Diamond
{
	public class DiamondInfo
	{
		public ulong UID;

		public uint ID;

		public int Color;

		public string IconPath = string.Empty;

		public int OpenLevel;

		public int Index;
	}
}
