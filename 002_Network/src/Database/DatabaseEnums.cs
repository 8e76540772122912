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
		/// <summary>
		/// The names UpdateText switches on, each the same value as the language above it names.
		/// </summary>
		None = none,
		CN = chs,
		TW = cht,
		English = eng,
		TH = tha,
		RU = rus,
		KR = kor,
		JP = jpn,
		VN = vietnam,
		/// <summary>
		/// The names UITextLocalize switches on, likewise the same values; LAN_USEnglish is enu.
		/// </summary>
		LAN_SimplifiedChinese = chs,
		LAN_TraditionalChinese = cht,
		LAN_English = eng,
		LAN_Thai = tha,
		LAN_Russian = rus,
		LAN_Korean = kor,
		LAN_Japanese = jpn,
		LAN_USEnglish = enu,
		LAN_Vietnamese = vietnam,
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
		GuildCopy = 7,
		Challenge = 9,
		/// <summary>
		/// End is 10 and value 8 is unused, so End is not a count of the entries.
		/// </summary>
		End = 10,
		/// <summary>
		/// The subtypes of play maps under the names the daily entries use; numbered as
		/// TPlaySubType, which the play maps' subtype column holds.
		/// </summary>
		BattleField = 7,
		GuildBattle = 9,
		DarkLand = 12,
		DarkLandSingle = 13,
		CrosBattlefield = 15,
		CrossServerArena = 17,
		/// <summary>
		/// The subtypes of training maps.
		/// </summary>
		Palace = 19,
		WarriorTrial = 20,
		/// <summary>
		/// The difficulty of a copy map: common, then levels 1 to 6.
		/// </summary>
		TMST_COMMON = Normal,
		TMST_DIFF_1 = 21,
		TMST_DIFF_2 = 22,
		TMST_DIFF_3 = 23,
		TMST_DIFF_4 = 24,
		TMST_DIFF_5 = 25,
		TMST_DIFF_6 = 26,
		/// <summary>
		/// A copy whose progress is scripted by the map itself.
		/// </summary>
		USERDEFINED = 27,
	}

	public enum TMapType
	{
		Map = 0,
		Copy = 1,
		Planes = 2,
		PlayMap = 3,
		NoUse = 4,
		GuildCopy = 5,
		/// <summary>
		/// The other names the panels use for the same map types.
		/// </summary>
		MT_Normal = Map,
		Public = Map,
		PUBLIC = Map,
		TMT_COMMON = Map,
		COUNTRY = Map,
		City = Map,
		MAP_TOWN = Map,
		Wild = Map,
		Scene = Map,
		MapType_Role = Map,
		TMAP_Domain = Map,
		COPY = Copy,
		ELITE = Copy,
		PveInst = Copy,
		TMT_COPYMAP = Copy,
		TMT_INSTANCE = Copy,
		MapType_Instance = Copy,
		MapType_AutoInstance = Copy,
		Plane = Planes,
		MapType_Plane = Planes,
		TMT_PHASE = Planes,
		UnionPlanes = Planes,
		/// <summary>
		/// Rift maps, a kind of plane (TPlaneSubType.SpaceHoles).
		/// </summary>
		LABOUR = Planes,
		Instance = PlayMap,
		Train = PlayMap,
		ACTIVITY = PlayMap,
		ARENA = PlayMap,
		MAP_PVP = PlayMap,
		EWar = PlayMap,
		TMap_Hostility = PlayMap,
		TMT_MISSIONS = PlayMap,
		RAID = GuildCopy,
		MT_RAID = GuildCopy,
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

	/// <summary>
	/// How a daily entry opens (its openconditions column): at a player level, or once a quest
	/// (parameter) is accepted or done.
	/// </summary>
	public enum TFunctionOpenType
	{
		Level = 1,
		Group = 2,
	}
}
