namespace Database
{
	public enum ExChangeGroupType
	{
		Undefine = -1,
		SourcesShop = 0,
		EquipShop = 3,
	}

	/// <summary>
	/// _default and chs share the value 0, so switching on both in the same switch does not
	/// compile.
	/// </summary>
	public enum LanguageType
	{
		none = -1,
		_default = 0,
		chs = 0,
		cht = 1,
		eng = 2,
		tha = 3,
		rus = 4,
		kor = 5,
		jpn = 6,
		enu = 7,
		vietnam = 8,
		/// <summary>
		/// end is a sentinel (9) that marks the end of the range, not a language.
		/// </summary>
		end = 9,
	}

	public enum NPCType
	{
		ForMission = 0,
		SpaceTimeCracks = 1,
		WorldBoss = 2,
		LuckDraw = 3,
	}

	public enum TDropType
	{
		Item = 0,
		DropPackage = 1,
	}

	public enum TMapSubType
	{
		None = -1,
		Normal = 0,
		DevilWorld = 1,
		SpaceHoles = 2,
		Boss = 3,
		DuelPlanes = 4,
		Activity = 5,
		HeroCopy = 6,
		Challenge = 9,
		/// <summary>
		/// End is 10 and values 7 and 8 are unused, so End is not a count of the entries.
		/// </summary>
		End = 10,
	}

	public enum TMapType
	{
		Map = 0,
		Copy = 1,
		Planes = 2,
		PlayMap = 3,
		NoUse = 4,
		GuildCopy = 5,
	}

	/// <summary>
	/// Values 1, 2 and 4 are powers of two; SpaceHoles and DuelPlanes also match the numbers used
	/// in TMapSubType.
	/// </summary>
	public enum TPlaneSubType
	{
		Normal = 1,
		SpaceHoles = 2,
		DuelPlanes = 4,
	}

	public enum TPlaySubType
	{
		Battle = 7,
		Boss = 8,
		GuildPVP = 9,
		DarkLand = 12,
		DarkLandPrePare = 13,
		GuildPVPBattle = 14,
		CrossServerBattle = 15,
		GuildResident = 16,
		CrossArena = 17,
		GuildToHold = GuildPVP,
		GuildDarkBattle = DarkLand,
		GuildDarkPrepare = DarkLandPrePare,
		/// <summary>
		/// A plane map (type 2) of the duel kind, numbered as TPlaneSubType.DuelPlanes.
		/// </summary>
		TTowerCross = 4,
		LocalServerArena = 18,
	}
}
