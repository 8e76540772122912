namespace AresResources
{
	/// <summary>
	/// Both members are implicit, so common is 0 and Liulian is 1.
	/// </summary>
	public enum PlatformType
	{
		common,
		Liulian,
	}

	/// <summary>
	/// Listed from local resources to remote download; values are 0, 1 and 2.
	/// </summary>
	public enum GAMELOADMODE
	{
		RESOURCESLOAD = 0,
		BUNDLELOAD,
		DOWNLOAD
	}

	/// <summary>
	/// Only UNKNOW and HW_BASEPACKAGE have explicit values; every later member takes the previous
	/// value plus one, so inserting a line renumbers every channel after it.
	/// </summary>
	public enum BUSINESSPLATFORMTYPE
	{
		UNKNOW = 0,
		HW_BASEPACKAGE = 1,	// 基础包
		HW_553,				// 553
		HW_91,				// 91
		HW_WANDOUJIA,		// 豌豆荚
		HW_PP,				// PP
		HW_360,				// 360
		HW_QQ,				// QQ
		HW_UC,				// UC
		HW_XIAOMI,			// 小米
		HW_APPSTORE,		// 苹果
		HW_ITOOLS,			// ITOOLS
		HW_AISI,			// 爱思
		HW_XY,				// 49
		HW_TB,				// 91 TB
		HW_KY,				// 酷易
		HW_MLJX_KY,			// 酷易 疗程
		HW_HAIMA,			// 海马玩
		HW_LLJX,			// 理疗服
		HW_EFUN,			// efun
		HW_GUOPAN,			// 国盘
		HW_MLJX_GUOPAN,		// 国盘 疗程
		HW_JAPAN,			// 日本
		HW_NEXTMV,			// NESTMV
		HW_XMT,				// 小蚂蚱
		HW_MLJX,			// 海马玩疗程
		HW_THAI,			// 泰版
		HW_ENU,				// 美版
		HW_VIETNAM,			// 越南
		HW_RUS,				// 俄罗斯
        /// <summary>
        /// AMOUNT counts UNKNOW plus the channels and must stay last for loops and array sizes.
        /// </summary>
        AMOUNT
	}

	/// <summary>
	/// CHS is 1 and later languages count up implicitly, so new languages belong just before
	/// AMOUNT.
	/// </summary>
	public enum LANGUAGEPLATFORMTYPE
	{
		UNKNOW = 0,
		CHS = 1,// 简体
		CHT,	// 台湾
		ENU,	// 美国
		THA,	// 泰国
		RUS,	// 俄罗斯
		KOR,	// 韩国
		JPN,	// 日本
		XMT,	// 渐疗
		MLJX,	// 海马疗程
		VIETNAM,// 越南
        AMOUNT
	}

	/// <summary>
	/// Numbers are kept sparse on purpose to match fixed build target codes; gaps such as 3, 12 and
	/// 15 have no member.
	/// </summary>
	public enum AresBuildTarget
	{
		StandaloneOSXUniversal = 2,
		StandaloneOSXIntel = 4,
		StandaloneWindows = 5,
		WebPlayer = 6,
		WebPlayerStreamed = 7,
		Wii = 8,
		iPhone = 9,
		PS3 = 10,
		XBOX360 = 11,
		Android = 13,
		StandaloneGLESEmu = 14,
		NaCl = 16,
		StandaloneLinux = 17,
		FlashPlayer = 18,
		StandaloneWindows64 = 19,
		MetroPlayer = 21,
		StandaloneLinux64 = 24,
		StandaloneLinuxUniversal = 25,
		WP8Player = 26,
		StandaloneOSXIntel64 = 27,
		BB10 = 28,
		Tizen = 29
	}

	/// <summary>
	/// AMOUNT equals 15, one past OTHER, and serves as the count of asset classes.
	/// </summary>
	public enum ClassesType
	{
		NONE = 0,
		ANIMATIONCLIP = 1,
		TEXTURE = 2,
		MATERIAL = 3,
		MESH = 4,
		AUDIOCLIP = 5,
		ANIMATORCONTROLLER = 6,
		PREFAB = 7,
		LEVEL = 8,
		LIGHTMAP = 9,
		ASSET = 10,
		ATLAS = 11,
		FONTS = 12,
		STREAMINGASSETS = 13,
		OTHER = 14,
		AMOUNT = 15
	}
}
