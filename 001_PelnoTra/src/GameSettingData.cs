/*
 * Keeps the client's game settings in two stores and applies them. Per-device switches and levels
 * live in a static dictionary that is mirrored to PlayerPrefs under each GameSettingLocalSave
 * name. Server variables live in gameSettingData as ushort-keyed 32-bit words. Local values pass
 * through ImplementLocalDataFunc to setters that cap them by device tier, store them and push them
 * into sound, HUD, bloom, scene and screen settings. Server words arrive through
 * InitServerSavedGameSettingData or ImplementServerDatas, are split into bits, stored, dispatched
 * to panels and announced, while SwitchServerData changes them locally and sends them back.
 * SetDeviceInfo scores the device once and installs the frame-rate profiles that OnUpdate applies.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Common;
using Common.CommonHelper;
using UnityEngine;
using PelroTo;
using PelroTo.VFX;
using UObject = UnityEngine.Object;
using static GameLauncher;
using Locale;
using UniLuax;
using DayNightSwitch;
using Welfare;
using PlatformHelper;

/// <summary>
/// Reached both through Instance and Singleton&lt;GameSettingData&gt;.Instance. Many members are
/// static, so the local cache, the device tier and the resolution state persist across instances
/// until UnInitGameSettingLocalData clears them or the process ends.
/// </summary>
public class GameSettingData : Singleton<GameSettingData>
{
    #region InitInSingleton
    /// <summary>
    /// Used both as the Clocks interval for the frame-rate check and as the distance of 45 for most
    /// culled layers in the High profile built by InitRuntimeAutoSetting.
    /// </summary>
    const float _updateIntervalTime = 45f;
    /// <summary>
    /// Setting_Switch_BitSize is an instance field whose initializer runs before this body, so the
    /// division sees 32 and gives 1673600 / 32 = 52300, the first word key of the bit variables.
    /// The two signal hooks tie teardown to returning to login and reapply the stored skill effect
    /// LOD on every scene entry.
    /// </summary>
    public GameSettingData()
    {
        gameSettingData = new Dictionary<ushort, uint>();
        gameSettingDataList = new List<ushort>();
        m_layerCullCameraSetting = new Dictionary<MobileDetailSettingLevelPermits, LayerCullDistancesInfo>();
        ms_serverDataDistinctNum = (int)GameSettingType.GlobalBitVarReadOnly_StartBit / Setting_Switch_BitSize;
        Game.Sig.scene.slot_QuitToLogin += DestroyMe;
        Game.Sig.scene.slot_EnterScene += SetEffectLODSetting_Skill_SceneLoad;
    }
    #endregion

    #region CommonData
    /// <summary>
    /// Stored form of a switch. GetBoolValue treats only ms_commonDefault (1) as on, so any other
    /// number, including 2 or -1, reads as off, and GetNumValue writes back 1 or 0.
    /// </summary>
    private const int ms_commonZero = 0;
    private const int ms_commonDefault = 1;

    public enum MessageBoxLevel
    {
        MessageBox_QuitGame = 500,
        MessageBox_Disconnect = 299,
        MessageBox_Reconnecting = 298,
        MessageBox_ChangeGSLine = 297,
        MessageBox_Tips = 288,
    }
    #endregion

    #region AutoHealHP
    public const int autoHealHPDefault = 60;
    #endregion

    #region OtherPlayerShow
    /// <summary>
    /// Snapshot of four display settings, taken by SetPlayerALL when all players are hidden so that
    /// turning them back on restores the earlier values. The value -1 means no snapshot, and
    /// UnInitGameSettingLocalData resets all four to -1.
    /// </summary>
    private static int tempData_Player_OtherPlayerNames = -1;
    private static int tempData_Player_OtherPlayerSpecialEffects = -1;
    private static int tempData_Player_OtherPlayerPets = -1;
    private static int tempData_GameSetting_PlayerShowMaximum = -1;
    /// <summary>
    /// Inclusive ranges for the settings controls. LayerCullDistancesInfo.SetLODInfo clamps its
    /// limits to msr_maxMaximumPlayer (100) and msr_maxLODSkillLevel (3).
    /// </summary>
    public const int msr_minLODSceneLevel = 1;
    public const int msr_maxLODSceneLevel = 4;
    public const int msr_minLODSkillLevel = 1;
    public const int msr_maxLODSkillLevel = 3;
    public const int msr_minReplaceLevel = 1;
    public const int msr_maxReplaceLevel = 3;
    public const int ms_playerShowMaximumDefault = 5;
    public const int msr_minMaximumPlayer = 0;
    public const int msr_maxMaximumPlayer = 100;
    public const int msr_minMaximumEffect = 10;
    public const int msr_maxMaximumEffect = 100;
    public const int msr_defaultLOD_levelSetting = 1;
    /// <summary>
    /// Death and revive state held for other code. UnInitGameSettingLocalData sets both fields to
    /// null.
    /// </summary>
    public PlayerDeadAndReviveData playerReviveData;
    public PelnoTra.Character.DeadInfo deadInfo;

    /// <summary>
    /// 死亡或者复活的服务器返回数据格式如下
    /// </summary>
    public class PlayerDeadAndReviveData
    {
        public PlayerDeadAndReviveData() { }
        /// <summary>
        /// A null message leaves every field at its default of zero or null. m_lostMoney keeps the
        /// message's own list reference, and ClearNeedFreshData drops that reference once it has
        /// been used.
        /// </summary>
        public PlayerDeadAndReviveData(Network.Messages.GS2U_PlayerDead msg) 
        {
            if (msg != null)
            {
                m_deadTime = msg.m_deadTime;
                m_code = msg.m_code;
                m_normalReviveCDTime = msg.m_normalReviveCDTime;
                m_moneyType = msg.m_reviveCost.m_moneyType;
                m_value = msg.m_reviveCost.m_value;
                m_lostMoney = msg.m_lostMoney; 
            } 
        }
        public ulong m_deadTime;//死亡时间
        public ulong m_code;//死亡原因
        public uint m_normalReviveCDTime;//正常复活cd时间
        public byte m_moneyType;//复活金钱类型
        public uint m_value;//可复活次数
        public List<Network.Messages.MoneyInit> m_lostMoney;//失去的金钱

        /// <summary>
        /// 用完要清除
        /// </summary>
        public void ClearNeedFreshData() { m_lostMoney = null; }
    }
    #endregion

    #region DevicesInfo

    /// <summary>
    /// One culling and quality profile per device tier. It holds 32 per-layer cull distances for
    /// the main camera, plus upper limits for visible players, skill effect LOD and bloom.
    /// UpdateFPSInfo picks a profile from the measured fps and then calls ApplyToCamera followed by
    /// ApplyToSetting.
    /// </summary>
    private class LayerCullDistancesInfo
    {
        private const float msr_defaultDistance = 100f;

        /// <summary>
        /// Unity cameras take one cull distance per layer across 32 layers. Every layer starts at
        /// 100, and SetLayerCullDistance overrides only the layers it is given.
        /// </summary>
        public LayerCullDistancesInfo()
        {
            if (m_allLayers == null)
                m_allLayers = new float[32];
            for (int i = 0; i < m_allLayers.Length; i++)
                m_allLayers[i] = msr_defaultDistance;
        }

        /// <summary>
        /// Each pair is a layer index and a distance. Indices outside 0..31 are skipped silently,
        /// and a later pair for the same layer overwrites an earlier one.
        /// </summary>
        public void SetLayerCullDistance(params KeyValuePair<int, float>[] datas)
        {
            if (datas != null)
            {
                for (int i = 0; i < datas.Length; i++)
                {
                    int layerIndex = datas[i].Key;
                    if (layerIndex >= 0 && layerIndex < m_allLayers.Length)
                    {
                        m_allLayers[layerIndex] = datas[i].Value;
                    }
                }
            }
        }

        /// <summary>
        /// The limits are clamped to the global maxima: a showMax of 50 stays 50 while 150 would
        /// become 100, and a LodMax of 5 would become 3. canBloom defaults to false, so only
        /// profiles built with true allow bloom.
        /// </summary>
        public void SetLODInfo(int showMax, int LodMax,bool canBloom = false)
        {
            m_maxMaximumPlayerShowNum = Math.Min(showMax, msr_maxMaximumPlayer);
            m_maxLODSkillLevelNum = Math.Min(LodMax, msr_maxLODSkillLevel);
            m_camBloom = canBloom;
        }


        /// <summary>
        /// The camera receives its own 32-element array built from m_allLayers, not the m_allLayers
        /// array itself.
        /// </summary>
        public void ApplyToCamera(Camera cam)
        {
            if (cam != null)
            {
                float[] zipLayerCullDis = new float[32];
                Array.Copy(m_allLayers, zipLayerCullDis, m_allLayers.Length);
                cam.layerCullDistances = zipLayerCullDis;
            }

        }

        /// <summary>
        /// Only lowers settings, never raises them when fps recovers. Player count and skill LOD
        /// are reduced to the profile limit when the stored value is higher, and bloom is switched
        /// off through SetFilmQuality(0) when the profile forbids it. Example: a stored maximum of
        /// 30 under the Normal profile (limit 20) becomes 20, passing through SetDetailInfo again
        /// on the way.
        /// </summary>
        public void ApplyToSetting()
        {
            //最大人物显示数
            int curMaximumPlayerShowNum = Singleton<GameSettingData>.Instance.GetPlayerShowMaximum();
            if (m_maxMaximumPlayerShowNum < curMaximumPlayerShowNum)
            {
                Singleton<GameSettingData>.Instance.SetPlayerShowMaximum(m_maxMaximumPlayerShowNum);
            }

            //技能特效LOD等级
            int curSkillLODLevelNum = Singleton<GameSettingData>.Instance.GetEffectLODSetting_Skill();
            if (m_maxLODSkillLevelNum < curSkillLODLevelNum)
            {
                Singleton<GameSettingData>.Instance.SaveEffectLODSetting_Skill(m_maxLODSkillLevelNum);
            }
            //镜头光晕
            if (!m_camBloom)
                Singleton<GameSettingData>.Instance.SetFilmQuality(0);//0 关闭
        }

        private float[] m_allLayers;
        private int m_maxMaximumPlayerShowNum = msr_maxMaximumPlayer;
        private int m_maxLODSkillLevelNum = msr_maxLODSkillLevel;
        private bool m_camBloom = true;
    }
    #endregion

    #region ServerDatas
    /// <summary>
    /// Word key of the first bit variable, which the constructor sets to 52300.
    /// </summary>
    public static int ms_serverDataDistinctNum = 0;

    /// <summary>
    /// Width of one server word. A bit id maps to key id / 32 and bit id % 32, so 1769601
    /// (PlayerBitVar_OnlyReceiveFriendMail) maps to key 55300, bit 1.
    /// </summary>
    private ushort Setting_Switch_BitSize = 32;
    /// <summary>
    /// gameSettingData holds server values by ushort key. Scalar variables sit under their own id,
    /// which is below 50000, and bit variables sit packed under id / 32.
    /// </summary>
    public Dictionary<ushort, uint> gameSettingData;
    public List<ushort> gameSettingDataList;

    /// <summary>
    /// Fallback bit values for words that have not arrived. Hide_ChargeButton (1673608, key 52300,
    /// bit 8) reads as 1 until the server sends word 52300. The keys here are bit ids, all above
    /// 65535, so a lookup cast from a ushort word key never matches them.
    /// </summary>
    private static Dictionary<GameSettingType, uint> ms_defaultServerSetting = new Dictionary<GameSettingType, uint>()
    {
        {GameSettingType.GlobalBitVarReadOnly_Hide_ChargeButton, 1 },
    };

    /// <summary>
    /// Server variable ids, arranged in ranges. Ids below 50000 are scalar variables addressed
    /// directly by a ushort key. Ids from GlobalBitVarReadOnly_StartBit (1673600) upward are single
    /// bits packed 32 to a word. The range starts are multiples of 32, so bit 0 of a word is a
    /// range start. The highest end, 2096000, gives key 65500, which still fits in a ushort.
    /// </summary>
    public enum GameSettingType
    {
        GlobalVarReadOnly_Start = 10001,
        GlobalVarReadOnly_End = 15000,
        WorldVarReadOnly_Start = 15001,
        WorldVarReadOnly_End = 20000,
        PlayerVar_Start = 20001,
        PlayerVar_End = 25000,
        PlayerVarReadOnly_Start = 25001,
        PlayerVarReadOnly_AccLoginDay = 25002,
        PlayerVarReadOnly_WorldBossDamage = 25003,
        PlayerVarReadOnly_WorldBossDamage_ExpireDateTime = 25004,
        PlayerVarReadOnly_AccCharge = 25008,
        PlayerVarReadOnly_GetAccChargePrizeLevel = 25009,
        PlayerVarReadOnly_ChargeCardLevelAndGetPrizeDay = 25010,
        PlayerVarReadOnly_ChargeCardBeginTime = 25011,
        PlayerVarReadOnly_ChargeCardEndTime = 25012,
        PlayerVarReadOnly_BitFlag = 25013,
        PlayerVarReadOnly_KoreaGift = 25014,
        PlayerVarReadOnly_End = 30000,
        ClientVar_Start = 35001,
        ClientVar_AutoHeal_ItemID = 35002,
        ClientVar_AutoHeal_HP_PerSystemMsg = 35003,
        ClientVar__MainStyle = 35004,
        ClientVar_DailyInfo = 35005,
        ClientVar_MapTeleportData = 35006,
        ClientVar_FirestEnterInstance114 = 35007,
        ClientVar_FirestEnterInstance101 = 35008,
        ClientVar_DailyInfo_ArenaKingWorship = 35009,
        ClientVar_FirstEnterMap_Start = 40000,
        ClientVar_End = 50000,
        GlobalBitVarReadOnly_StartBit = 1673600,
        GlobalBitVarReadOnly_Hide_QQ = 1673601,
        GlobalBitVarReadOnly_Hide_ActiveCode = 1673602,
        GlobalBitVarReadOnly_Hide_MobileBind = 1673603,
        GlobalBitVarReadOnly_Hide_ManualUpdate = 1673604,
        GlobalBitVarReadOnly_Hide_Rank = 1673605,
        GlobalBitVarReadOnly_Hide_BugReport = 1673606,
        GlobalBitVarReadOnly_Hide_LuckyDraw = 1673607,
        GlobalBitVarReadOnly_Hide_ChargeButton = 1673608,
        GlobalBitVarReadOnly_Hide_Daily_AccCharge = 1673609,
        GlobalBitVarReadOnly_Hide_GameResourceUpdate = 1673610,
        GlobalBitVarReadOnly_Hide_TransButton = 1673611,
        GlobalBitVarReadOnly_Hide_MonWelfare = 1673612,
        GlobalBitVarReadOnly_Lottery = 1673613,
        GlobalBitVarReadOnly_RechargeActivity = 1673614,
        GlobalBitVarReadOnly_Darkness = 1673615,
        GlobalBitVarReadOnly_PetBattle = 1673616,
        GlobalBitVarReadOnly_WelfareBtn = 1673617,
        GlobalBitVarReadOnly_ShopBtn = 1673618,
        GlobalBitVarReadOnly_SecretShopBtn = 1673619,
        GlobalBitVarReadOnly_RiftBtn = 1673620,
        GlobalBitVarReadOnly_StealBtn = 1673621,
        GlobalBitVarReadOnly_CoinBtn = 1673622,
        GlobalBitVarReadOnly_BuriedBtn = 1673623,
        GlobalBitVarReadOnly_LeaderBtn = 1673624,
        GlobalBitVarReadOnly_LuckAnswerBtn = 1673625,
        GlobalBitVarReadOnly_GuardCityBtn = 1673626,
        GlobalBitVarReadOnly_CloseAfterUpdate = 1673627,
        GlobalBitVarReadOnly_HDBattle = 1673628,
        GlobalBitVarReadOnly_NewYearAct = 1673629,
        GlobalBitVarReadOnly_GrowUp = 1673630,
        GlobalBitVarReadOnly_RebatePush = 1673631,
        GlobalBitVarReadOnly_CrossServerBattle = 1673632,
        GlobalBitVarReadOnly_CrossServerArena = 1673633,
        GlobalBitVarReadOnly_FaceBook = 1673634,
        GlobalBitVarReadOnly_FiveStar = 1673635,
        GlobalBitVarReadOnly_Hide_TW_FBFans = 1689600,
        GlobalBitVarReadOnly_Hide_TW_OfficeWeb = 1689601,
        GlobalBitVarReadOnly_Hide_TW_BaHaMuTeWeb = 1689602,
        GlobalBitVarReadOnly_Hide_TW_Report = 1689603,
        GlobalBitVarReadOnly_Hide_TW_GameCenter = 1689604,
        GlobalBitVarReadOnly_JP_Android_Use_Joycell_Pay = 1696000,
        GlobalBitVarReadOnly_JP_Android_Use_RuanYi_Pay = 1696001,
        GGlobalBitVarReadOnly_RechargeThirdPartyTab = 1696002,
        GGlobalBitVarReadOnly_RechargeMore = 1696003,
        GlobalBitVarReadOnly_Hide_RUS_OFFICETeWeb = 1696004,
        GlobalBitVarReadOnly_XMT_Android_Use_3rdParty_Pay = 1702400,
        GlobalBitVarReadOnly_EndBit = 1705600,
        WorldBitVarReadOnly_StartBit = 1712000,
        WorldBitVarReadOnly_EndBit = 1744000,
        PlayerBitVar_StartBit = 1769600,
        PlayerBitVar_OnlyReceiveFriendMail = 1769601,
        PlayerBitVar_RejectTeamRequest = 1769602,
        PlayerBitVar_WorldChatMsg = 1769603,
        PlayerBitVar_PrivateChatMsg = 1769604,
        PlayerBitVar_TeamChatMsg = 1769605,
        PlayerBitVar_GuildChatMsg = 1769606,
        PlayerBitVar_SystemMsg = 1769607,
        PlayerBitVar_Horn = 1769608,
        PlayerBitVar_RobitAnswer = 1769609,
        PlayerBitVar_EndBit = 1929600,
        PlayerBitVarReadOnly_StartBit = 1936000,
        PlayerBitVarReadOnly_SignPrize1 = 1936001,
        PlayerBitVarReadOnly_SignPrize2 = 1936002,
        PlayerBitVarReadOnly_SignPrize3 = 1936003,
        PlayerBitVarReadOnly_SignPrize4 = 1936004,
        PlayerBitVarReadOnly_SignPrize5 = 1936005,
        PlayerBitVarReadOnly_SignPrize6 = 1936006,
        PlayerBitVarReadOnly_SignPrize7 = 1936007,
        PlayerBitVarReadOnly_BindPhonePrize = 1936008,
        /// <summary>
        /// The sixteen VIP reward bits start at 1936096, which is key 60503, bit 0.
        /// ImplementServerDatas forwards bits 1936096 to 1936223 to VipManager.
        /// </summary>
        PlayerBitVarReadOnly_GetVipRewardByLV1 = 1936096,
        PlayerBitVarReadOnly_GetVipRewardByLV2 = 1936097,
        PlayerBitVarReadOnly_GetVipRewardByLV3 = 1936098,
        PlayerBitVarReadOnly_GetVipRewardByLV4 = 1936099,
        PlayerBitVarReadOnly_GetVipRewardByLV5 = 1936100,
        PlayerBitVarReadOnly_GetVipRewardByLV6 = 1936101,
        PlayerBitVarReadOnly_GetVipRewardByLV7 = 1936102,
        PlayerBitVarReadOnly_GetVipRewardByLV8 = 1936103,
        PlayerBitVarReadOnly_GetVipRewardByLV9 = 1936104,
        PlayerBitVarReadOnly_GetVipRewardByLV10 = 1936105,
        PlayerBitVarReadOnly_GetVipRewardByLV11 = 1936106,
        PlayerBitVarReadOnly_GetVipRewardByLV12 = 1936107,
        PlayerBitVarReadOnly_GetVipRewardByLV13 = 1936108,
        PlayerBitVarReadOnly_GetVipRewardByLV14 = 1936109,
        PlayerBitVarReadOnly_GetVipRewardByLV15 = 1936110,
        PlayerBitVarReadOnly_GetVipRewardByLV16 = 1936111,
        PlayerBitVarReadOnly_EndBit = 2096000,
    }

    /// <summary>
    /// Server switches under the names other panels use, as GameSettingType bit indices; the
    /// value is ours, the next free global read-only bit.
    /// </summary>
    public static class ServerDataType
    {
        /// <summary>
        /// 1673638 lands in key 52301, bit 6.
        /// </summary>
        public const uint EnableDynamicResource = 1673638;
    }
    #endregion

    #region LocalSavedDatas

    /// <summary>
    /// ms_gameSettingLocalEnum lists every GameSettingLocalSave value below Count in numeric order,
    /// so index i holds value i. ms_gameSettingLocalSave is the in-memory copy of the local
    /// settings. It is null until InitGameSettingLocalData runs, and null again after
    /// UnInitGameSettingLocalData.
    /// </summary>
    private static List<GameSettingLocalSave> ms_gameSettingLocalEnum;
    private static Dictionary<GameSettingLocalSave, int> ms_gameSettingLocalSave;

    /// <summary>
    /// 在此类中增加新值时应该注意
    /// GetGameSettingLocalEnumCount是一个依赖于最大值在GameSettingLocalSave的当前类型枚举
    /// 数据序列化EnumSwitch需要使用当前枚举
    /// </summary>
    public enum GameSettingLocalSave
    {
        /// <summary>
        /// Each member's name is its PlayerPrefs key, because SaveLocalData and GetLocalData use
        /// type.ToString(). Renaming a member therefore orphans its saved value. Count must stay
        /// last because InitGameSettingLocalEnum loops up to it.
        /// </summary>
        GameSetting_EffectLOD_Scene,
        GameSetting_EffectLOD_Skill,
        GameSetting_PlayerShowMaximum,
        GameSetting_OtherEffectMaximum,
        GameSetting_rpModelReplace,
        Player_SoundEffect,
        Player_Music,
        Player_OtherPlayerPets,
        Player_PushMsg,
        Player_FilmQuality,
        Player_OtherPlayerNames,
        Player_OtherPlayerSpecialEffects,
        Player_ScreenShaking,
        Player_ShowAllPlayers,
        Player_MonsterBlood,
        Player_DayNight,
        Player_PowerSavingMode,
        GameSetting_ScreenResolution,
        Player_ChooseTarget,
        Count,
    }
    /// <summary>
    /// Defaults for a first run. Any type not listed here defaults to ms_commonDefault (1), so
    /// switches such as music and sound start on, while film quality starts at 0 (off). Screen
    /// resolution defaults to High (3), the full current resolution.
    /// </summary>
    private static Dictionary<GameSettingLocalSave, int> ms_defaultLocalSetting = new Dictionary<GameSettingLocalSave, int>() 
        {
            { GameSettingLocalSave.GameSetting_PlayerShowMaximum ,ms_playerShowMaximumDefault},
            { GameSettingLocalSave.Player_FilmQuality ,0},
            { GameSettingLocalSave.GameSetting_EffectLOD_Scene,1 },
            { GameSettingLocalSave.GameSetting_EffectLOD_Skill,1 },
            { GameSettingLocalSave.GameSetting_OtherEffectMaximum,100 },
            { GameSettingLocalSave.GameSetting_rpModelReplace, 1 },
            { GameSettingLocalSave.GameSetting_ScreenResolution , (int)MobileDetailSettingLevelPermits.High},
        };
    #endregion

    #region MobileDeviceDetailSetting

    /// <summary>
    /// Device tiers. The numbers also serve as the resolution keys in resolutionSets and as the
    /// clamp range 1..3 in SetResolutionWithLevel.
    /// </summary>
    public enum MobileDetailSettingLevelPermits
    {
        Low = 1,
        Normal = 2,
        High = 3,
    }

    /// <summary>
    /// Caps that SetDetailInfo applies on Low and Normal devices; SetDeviceInfo also reads them as
    /// suggested starting values. High has no entries, so nothing is capped on High. Film quality
    /// is capped at 0 on both lower tiers, which keeps bloom off.
    /// </summary>
    private static Dictionary<GameSettingLocalSave, Dictionary<MobileDetailSettingLevelPermits, int>> ms_defaultLocalPerformceLevelSetting = new Dictionary<GameSettingLocalSave, Dictionary<MobileDetailSettingLevelPermits, int>>()
        {
            {GameSettingLocalSave.GameSetting_EffectLOD_Skill,new Dictionary<MobileDetailSettingLevelPermits,int>()
                {
                    { MobileDetailSettingLevelPermits.Low,1 },
                    { MobileDetailSettingLevelPermits.Normal,2 },
                } 
            },
            {GameSettingLocalSave.GameSetting_PlayerShowMaximum,new Dictionary<MobileDetailSettingLevelPermits,int>()
                {
                    { MobileDetailSettingLevelPermits.Low,5 },
                    { MobileDetailSettingLevelPermits.Normal,20 },
                }
            },
            {GameSettingLocalSave.Player_FilmQuality, new Dictionary<MobileDetailSettingLevelPermits,int>()
                {
                    { MobileDetailSettingLevelPermits.Low,0 },
                    { MobileDetailSettingLevelPermits.Normal,0 },
                }
            },
        };

    private static Dictionary<int, KeyValuePair<int, int>> s_resolutionSets = null;
    /// <summary>
    /// Built once, on first access, from the screen's current resolution. Key 3 gets the full size,
    /// key 2 is scaled by 0.8 and key 1 by 0.64, with each result truncated to int. Example: a
    /// 1920x1080 screen gives 3 -&gt; 1920x1080, 2 -&gt; 1536x864 and 1 -&gt; 1228x691.
    /// </summary>
    private static Dictionary<int, KeyValuePair<int, int>> resolutionSets
    {
        get
        {
            if (s_resolutionSets == null)
            {
                var defaultRes = Screen.currentResolution;
                s_resolutionSets = new Dictionary<int, KeyValuePair<int, int>>();
                Array levelArray = Enum.GetValues(typeof(MobileDetailSettingLevelPermits));
                if (levelArray != null)
                {
                    for (int i = 0; i <= levelArray.Length - 1; i++)
                    {
                        // levelArray.Length - i maps i = 0, 1, 2 to keys 3, 2, 1, so the largest
                        // key gets the unscaled size.
                        s_resolutionSets[(int)levelArray.Length - i] = new KeyValuePair<int, int>((int)(defaultRes.width * Mathf.Pow(0.8f, i)), (int)(defaultRes.height * Mathf.Pow(0.8f, i)));
                    }
                }
            }
            return s_resolutionSets;
        }
    }

    /// <summary>
    /// curResolutionSet starts at -1, so the first SetResolutionWithLevel call always applies.
    /// _screenSetResolution makes SetDeviceInfo do its work only once per process.
    /// </summary>
    private static int curResolutionSet = -1;
    private static bool _screenSetResolution = false;

    /// <summary>
    /// _permitLevel stays Low until SetDeviceInfo scores the device. Any capped setter called
    /// before that is capped with the Low limits.
    /// </summary>
    private static MobileDetailSettingLevelPermits _permitLevel = MobileDetailSettingLevelPermits.Low;
    public MobileDetailSettingLevelPermits mobileDetailSettingLevel { get { return _permitLevel; } }

    /// <summary>
    /// Caps value for the current tier. On Low or Normal, if the type has a limit for that tier and
    /// value exceeds it, a system prompt is shown and the limit is returned; otherwise value passes
    /// through unchanged. Example: on the Normal tier a player maximum of 30 returns 20 with the
    /// prompt. On High, or for a type with no table entry such as GameSetting_OtherEffectMaximum,
    /// 30 stays 30.
    /// </summary>
    private int SetDetailInfo(int value, GameSettingData.GameSettingLocalSave type)
    {
        if (_permitLevel == MobileDetailSettingLevelPermits.Low || _permitLevel == MobileDetailSettingLevelPermits.Normal)
        {
            int ruleValue = value;
            Dictionary<MobileDetailSettingLevelPermits, int> info = null;
            if (ms_defaultLocalPerformceLevelSetting.TryGetValue(type, out info) && info != null)
            {
                if (info.TryGetValue(_permitLevel, out ruleValue))
                {
                    if (value > ruleValue)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.ADVENCE_CUSTOM_OUT) , null, null, 0, MsgPriority.Low);
                        return ruleValue;
                    }
                }
            }
        }
        return value;
    }

    /// <summary>
    /// Does nothing until InitRuntimeAutoSetting creates m_updateInterval. Each call feeds
    /// deltaTime to the frame counter. Once the clock, built with the 45 interval, reports its time
    /// is up, the measured fps selects a profile in UpdateFPSInfo.
    /// </summary>
    public void OnUpdate(float deltaTime)
    {
        if (m_updateInterval != null)
        {
            m_updateInterval.UpdateFPS(deltaTime);
            if (m_updateInterval.TimesUp(deltaTime))
            {
                UpdateFPSInfo(m_updateInterval.fps);
            }
        }
    }
    #endregion

    #region LocalAndServerData

    /// <summary>
    /// 保存全部的本地以及服务器的数据(局部数据没有保存进来)
    /// </summary>
    public void SaveData()
    {
        //Local
        SaveLocalDatas();
        //Server
        SaveServerData();
    }

    /// <summary>
    /// Sends only the value of PlayerBitVar_OnlyReceiveFriendMail. Its id is above
    /// GlobalBitVarReadOnly_StartBit, so SaveServerDataToServer sends it as a single-bit message.
    /// Nothing is sent when that bit has neither a stored nor a default value.
    /// </summary>
    private void SaveServerData()
    {
        SaveServerDataToServer((uint)GameSettingData.GameSettingType.PlayerBitVar_OnlyReceiveFriendMail);
    }

    /// <summary>
    /// Writes every local setting to PlayerPrefs with saveToDisk set to true. Reading each setting
    /// through GetLocalData first fills any missing cache entry from PlayerPrefs, or with 1. In
    /// this class, this is the only path that passes saveToDisk as true.
    /// </summary>
    private void SaveLocalDatas()
    {
        if (ms_gameSettingLocalEnum != null)
        {
            for (int i = 0; i < ms_gameSettingLocalEnum.Count; i++)
            {
                GameSettingLocalSave curSaveEnum = ms_gameSettingLocalEnum[i];
                SaveLocalData(curSaveEnum, GetLocalData(curSaveEnum), true);
            }
        }
    }

    #endregion

    #region Destroy
    /// <summary>
    /// Clears the local cache and the server words. Because ms_gameSettingLocalSave becomes null,
    /// the next local read rebuilds it from PlayerPrefs and applies every setting again.
    /// </summary>
    public override void Uninitialize()
    {
        UnInitGameSettingLocalData();
        UnInitGameSettingServerDataDice();
    }

    /// <summary>
    /// Hooked to the quit-to-login signal in the constructor.
    /// </summary>
    public static void DestroyMe()
    {
        Singleton<GameSettingData>.Instance.Uninitialize();
    }
    #endregion

    #region MySwitchSetup
    /// <summary>
    /// The value is stored before music fades in or out. The coroutine runs on Root.coro, which
    /// must be a MonoBehaviour.
    /// </summary>
    public void SetMusicPlay(int value)
    {
        bool boolValue = GetBoolValue(value);
        SaveLocalData(GameSettingLocalSave.Player_Music, value);
        if (boolValue)
        {
            UnityEngine.MonoBehaviour mono = Root.coro as UnityEngine.MonoBehaviour;
            mono.StartCoroutine(PlayMusic());
        }
        else
        {
            UnityEngine.MonoBehaviour mono = Root.coro as UnityEngine.MonoBehaviour;
            mono.StartCoroutine(StopMusic());
        }
    }

    /// <summary>
    /// Mutes both the sound system and NGUI event sounds, so UI click sounds follow the sound
    /// switch too.
    /// </summary>
    public void SetSoundPlay(int value)
    {
        bool boolValue = GetBoolValue(value);
        SaveLocalData(GameSettingLocalSave.Player_SoundEffect, value);
        bool muteSound = !boolValue;
        UniSoundSystem.sharedInstance.Mute(muteSound);
        NGUIEventListener.Mute(muteSound);
    }

    /// <summary>
    /// Does nothing while music is still playing normally. Otherwise it waits frame by frame until
    /// the current music handle finishes, then cross-fades to the active map's music over 1 second.
    /// When no scene is active yet, it hooks PlayMusicByEnterScene, which removes itself after one
    /// run.
    /// </summary>
    IEnumerator PlayMusic()
    {
        if (UniSoundSystem.sharedInstance.IsMusicFinished() || UniSoundSystem.sharedInstance.IsMusicFadeOut())
        {
            int musicId = UniSoundSystem.sharedInstance.GetMusicHandle();
            while (!UniSoundSystem.sharedInstance.IsSoundFinished(musicId))
                yield return new WaitForEndOfFrame();
            if (WorldState.activeScene != null)
            {
                Database.Mapsetting ms = Database.Mapsetting.Get(WorldState.activeScene.mapId);
                if (ms != null)
                    UniSoundSystem.sharedInstance.CrossFadeMusic(ms.music, 1f, true);

            }
            else
            {
                Game.Sig.scene.slot_EnterScene += PlayMusicByEnterScene;
            }
        }
    }

    /// <summary>
    /// Fades music to volume 0 over 1 second and waits for that handle to finish. Music that has
    /// already finished is left alone.
    /// </summary>
    IEnumerator StopMusic()
    {
        if (!UniSoundSystem.sharedInstance.IsMusicFinished())
        {
            UniSoundSystem.sharedInstance.FadeMusicTo(0f, 1f, true, true);
            int musicId = UniSoundSystem.sharedInstance.GetMusicHandle();
            while (!UniSoundSystem.sharedInstance.IsSoundFinished(musicId))
                yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// A missing value reads as 1, so music counts as on until it is switched off.
    /// </summary>
    public bool GetMusicSwitchData()
    {
        int data = GetLocalData(GameSettingLocalSave.Player_Music);
        return GetBoolValue(data);
    }
    public bool GetSoundSwitchData()
    {
        int data = GetLocalData(GameSettingLocalSave.Player_SoundEffect);
        return GetBoolValue(data);
    }

    public void SetPlayerNameShow(int value)
    {
        bool boolValue = GetBoolValue(value);
        SaveLocalData(GameSettingLocalSave.Player_OtherPlayerNames, value);
        HUDManager.SetRpNameState(boolValue);
    }

    /// <summary>
    /// Only pets that are not local are hidden or shown, and only those present in the active scene
    /// at this moment.
    /// </summary>
    public void SetOtherPlayerPetShow(int value)
    {
        bool boolValue = GetBoolValue(value);
        SaveLocalData(GameSettingLocalSave.Player_OtherPlayerPets, value);
        PelnoTra.Scene curScene = WorldState.activeScene;
        if (curScene != null)
        {
            var pets = curScene.FindAll<PelnoTra.Pet>();
            if (pets != null)
            {
                for (int i = 0; i < pets.Count; ++i)
                {
                    PelnoTra.Pet go = pets[i];
                    if (go != null && !go.IsLocal())
                    {
                        go.SetVisible(boolValue);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only stores the value; no scene object is changed here.
    /// </summary>
    public void SetPlayerEffectShow(int value)
    {
        bool boolValue = GetBoolValue(value);
        SaveLocalData(GameSettingLocalSave.Player_OtherPlayerSpecialEffects, value);
    }

    /// <summary>
    /// Turning all players off first snapshots names, effects, pets and maximum into the tempData
    /// fields. It then forces each one to 0 through ImplementLocalDataFunc, which stores and
    /// applies them. Turning on restores each from its snapshot, or from the stored value when the
    /// snapshot is -1. Example: with a maximum of 20, off snapshots 20 and stores 0, and on applies
    /// 20 again.
    /// </summary>
    public void SetPlayerALL(int value)
    {
        bool boolValue = GetBoolValue(value);
        SaveLocalData(GameSettingLocalSave.Player_ShowAllPlayers, value);
        if (boolValue)
        {
            ImplementLocalDataFunc(GameSettingLocalSave.Player_OtherPlayerNames, tempData_Player_OtherPlayerNames != -1 ? tempData_Player_OtherPlayerNames : GetLocalData(GameSettingLocalSave.Player_OtherPlayerNames));
            ImplementLocalDataFunc(GameSettingLocalSave.Player_OtherPlayerSpecialEffects, tempData_Player_OtherPlayerSpecialEffects != -1 ? tempData_Player_OtherPlayerSpecialEffects : GetLocalData(GameSettingLocalSave.Player_OtherPlayerSpecialEffects));
            ImplementLocalDataFunc(GameSettingLocalSave.Player_OtherPlayerPets, tempData_Player_OtherPlayerPets != -1 ? tempData_Player_OtherPlayerPets : GetLocalData(GameSettingLocalSave.Player_OtherPlayerPets));
            ImplementLocalDataFunc(GameSettingLocalSave.GameSetting_PlayerShowMaximum, tempData_GameSetting_PlayerShowMaximum != -1 ? tempData_GameSetting_PlayerShowMaximum : GetLocalData(GameSettingLocalSave.GameSetting_PlayerShowMaximum));
        }
        else
        {
            tempData_Player_OtherPlayerNames = GetLocalData(GameSettingLocalSave.Player_OtherPlayerNames);
            tempData_Player_OtherPlayerSpecialEffects = GetLocalData(GameSettingLocalSave.Player_OtherPlayerSpecialEffects);
            tempData_Player_OtherPlayerPets = GetLocalData(GameSettingLocalSave.Player_OtherPlayerPets);
            tempData_GameSetting_PlayerShowMaximum = GetLocalData(GameSettingLocalSave.GameSetting_PlayerShowMaximum);
            ImplementLocalDataFunc(GameSettingLocalSave.Player_OtherPlayerNames, ms_commonZero);
            ImplementLocalDataFunc(GameSettingLocalSave.Player_OtherPlayerSpecialEffects, ms_commonZero);
            ImplementLocalDataFunc(GameSettingLocalSave.Player_OtherPlayerPets, ms_commonZero);
            ImplementLocalDataFunc(GameSettingLocalSave.GameSetting_PlayerShowMaximum, ms_commonZero);
        }
    }

    /// <summary>
    /// Returns the show-all-players switch, not the player-name switch.
    /// </summary>
    public bool ShowPlayerName()
    {
        return GetBoolValue(GetLocalData(GameSettingLocalSave.Player_ShowAllPlayers));
    }

    public void SetPushMessage(int value)
    {
        //未实现
        bool boolValue = GetBoolValue(value);
        SaveLocalData(GameSettingLocalSave.Player_PushMsg, value);
    }

    /// <summary>
    /// On the Low and Normal tiers the cap is 0, so a request of 1 is stored as 0 with a prompt and
    /// bloom stays off. On High the value passes through unchanged.
    /// </summary>
    public void SetFilmQuality(int value)
    {
        value = SetDetailInfo(value, GameSettingLocalSave.Player_FilmQuality);

        bool boolValue = GetBoolValue(value);
        SaveLocalData(GameSettingLocalSave.Player_FilmQuality, value);
        SetBloom(boolValue);
    }

    /// <summary>
    /// Reapplies the stored film quality, which defaults to 0. SetDeviceInfo calls this after
    /// setting the tier, so the tier's cap takes effect at once.
    /// </summary>
    public void ResetFilmQuality()
    {
        int data = GetLocalData(GameSettingLocalSave.Player_FilmQuality, ms_commonZero);
        SetFilmQuality(data);
    }
    /// <summary>
    /// 设置地图镜头是否bloom
    /// </summary>
    /// <param name="toBloom"></param>
    /// <param name="toCamera"></param>
    void SetBloom(bool toBloom, Camera toCamera = null)
    {
        // Without an explicit camera, the active scene's camera is used, and RequireComponent adds
        // a Bloom if the camera lacks one. AcquireBloom_Day and AcquireBloom_Night then re-read
        // the stored film quality and set enabled from it again. The stored value, written by
        // SetFilmQuality just before this call, is therefore what finally decides.
        Camera theCam = toCamera;
        if (null == theCam)
        {
            PelnoTra.Scene curScene = WorldState.activeScene;
            if (curScene != null)
            {
                theCam = curScene.camera;
            }
        }
        if (theCam != null)
        {
            Bloom bloom = UnityUtils.RequireComponent<Bloom>(theCam.gameObject);
            if (bloom != null)
            {
                bloom.enabled = toBloom;
                if (DayNightManager.Instance.IsDuringDay)
                {
                    //亮
                    AcquireBloom_Day();
                }
                else
                {
                    //暗
                    AcquireBloom_Night();
                }
            }
        }
    }

    /// <summary>
    /// A null bloom, or null data when the map has no table row, leaves the component's current
    /// parameters unchanged.
    /// </summary>
    void SetBloomWithData(Bloom bloom, BloomData data)
    {
        if (bloom != null && data != null)
        {
            bloom.DownSampleFactor = data.m_DownSampleFactor;
            bloom.BlurIterations = data.m_BlurIterations;
            bloom.BlurSize = data.m_BlurSize;
            bloom.Threshhold = data.m_Threshhold;
            bloom.Intensity = data.m_Intensity;
        }
    }

    /// <summary>
    /// Bloom parameters. The parameterless constructor gives these defaults, and the other
    /// constructor copies one table row.
    /// </summary>
    public class BloomData
    {
        public int m_DownSampleFactor = 4;
        public int m_BlurIterations = 1;
        public float m_BlurSize = 1f;
        public float m_Threshhold = 0.78f;
        public float m_Intensity = 0.75f;

        public BloomData() { }
        public BloomData(int DownSampleFactor, int BlurIterations, float BlurSize, float Threshhold, float Intensity)
        {
            m_DownSampleFactor = DownSampleFactor;
            m_BlurIterations = BlurIterations;
            m_BlurSize = BlurSize;
            m_Threshhold = Threshhold;
            m_Intensity = Intensity;
        }
    }

    /// <summary>
    /// In AcquireBloom only Night selects the night columns; Day, Login and SeletePlayer all get
    /// the day set.
    /// </summary>
    public enum BloomDataType
    {
        Login = 1,
        SeletePlayer = 2,
        Day = 3,
        Night = 4,
    }

    /// <summary>
    /// Needs a non-null mainScene. The enabled state comes from forceToBloom or, when not forced,
    /// from the stored film quality (default 0). The parameters come from the BloomSetting row
    /// whose name equals the map's level name. Returns false on every path.
    /// </summary>
    public bool AcquireBloom(PelnoTra.Scene mainScene, BloomDataType bloomDataType , bool forceToBloom = false)
    {
        var bloom = Bloom.Get(mainScene.camera);
        if (bloom != null)
        {
            bool isBoolSwitchOn = forceToBloom;
            if (!forceToBloom)
            {
                int switchData = GetLocalData(GameSettingLocalSave.Player_FilmQuality, ms_commonZero);
                isBoolSwitchOn = GameSettingData.GetBoolValue(switchData);
            }
            bloom.enabled = isBoolSwitchOn;
            //获取地图名
            Database.Mapsetting mapSetting = Database.Mapsetting.Get(mainScene.mapId);
            string mapResName = string.Empty;
            if (mapSetting != null)
            {
                mapResName = mapSetting.GetLevelName();
            }
            BloomData bd = null;
            switch (bloomDataType)
            {
                case BloomDataType.Day:
                    bd = GetBloomSetting_DayNitht(true, mapResName);
                    break;
                case BloomDataType.Night:
                    bd = GetBloomSetting_DayNitht(false, mapResName);
                    break;
                default:
                    bd = GetBloomSetting_DayNitht(true, mapResName);
                    break;
            }
            SetBloomWithData(bloom, bd);
        }
        return false;
    }

    public void AcquireBloom_Day()
    {
        PelnoTra.Scene mainScene = WorldState.activeScene;
        if (mainScene != null)
        {
            AcquireBloom(mainScene, BloomDataType.Day);
        }
    }

    public void AcquireBloom_Night()
    {
        PelnoTra.Scene mainScene = WorldState.activeScene;
        if (null != mainScene)
        {
            AcquireBloom(mainScene, BloomDataType.Night);
        }
    }

    /// <summary>
    /// Scans every BloomSetting row and takes the first whose name equals mapResName. Day uses the
    /// plain columns and night the columns suffixed with 2. Returns null when no row matches.
    /// </summary>
    BloomData GetBloomSetting_DayNitht(bool isDay, string mapResName)
    {
        Database.BloomSetting settingBloom = null;
        BloomData data = null;
        List<int> bloomKeys = Database.BloomSetting.GetKeys();
        if (bloomKeys != null)
        {
            for (int i = 0, bloomCount = bloomKeys.Count; i < bloomCount; i++)
            {
                Database.BloomSetting tempSetting = Database.BloomSetting.Get(bloomKeys[i]);
                if (tempSetting != null)
                {
                    if (tempSetting.name == mapResName)
                    {
                        settingBloom = tempSetting;
                        break;
                    }
                }
            }
        }

        if (settingBloom != null)
        {
            if (isDay)
            {
                int DownSampleFactorValue = settingBloom.down_sample;
                int BlurIterationsValue = settingBloom.blur_inter;
                float BlurSizeValue = settingBloom.blursize;
                float ThreshholdValue = settingBloom.threshhold;
                float IntensityValue = settingBloom.intensity;
                data = new BloomData(DownSampleFactorValue, BlurIterationsValue, BlurSizeValue, ThreshholdValue, IntensityValue);
            }
            else
            {
                int DownSampleFactorValue = settingBloom.down_sample2;
                int BlurIterationsValue = settingBloom.blur_inter2;
                float BlurSizeValue = settingBloom.blursize2;
                float ThreshholdValue = settingBloom.threshhold2;
                float IntensityValue = settingBloom.intensity2;
                data = new BloomData(DownSampleFactorValue, BlurIterationsValue, BlurSizeValue, ThreshholdValue, IntensityValue);
            }
        }
        return data;
    }

    /// <summary>
    /// Chooses day or night bloom from the DayNightManager state and applies it to the active
    /// scene.
    /// </summary>
    public static void SetBloomData(int mapID)
    {
        if (DayNightManager.Instance.IsDuringDay)
        {
            //亮
            GameSettingData.Instance.AcquireBloom_Day();

        }
        else
        {
            //暗
            GameSettingData.Instance.AcquireBloom_Night();
        }
    }

    /// <summary>
    /// The switch drives VFXCameraShaker.Enabled, a static flag.
    /// </summary>
    public void SetCameraShaking(int value)
    {
        bool boolValue = GetBoolValue(value);
        SaveLocalData(GameSettingLocalSave.Player_ScreenShaking, value);
        VFXCameraShaker.Enabled = boolValue;
    }
    /// <summary>
    /// Only stores the value. ResetDayNightSystem feeds the stored value back through here.
    /// </summary>
    public void SetDayNightSystem(int value)
    {
        bool boolValue = GetBoolValue(value);
        SaveLocalData(GameSettingLocalSave.Player_DayNight, value);
    }

    public void ResetDayNightSystem()
    {
        int data = GetLocalData(GameSettingLocalSave.Player_DayNight);
        SetDayNightSystem(data);
    }

    public void SetMonsterBloodShow(int value)
    {
        bool boolValue = GetBoolValue(value);
        SaveLocalData(GameSettingLocalSave.Player_MonsterBlood, value);
        HUDManager.SetMonsterState(boolValue);
    }

    public bool GetBloodShowShowSwitchFromLocal()
    {
        return GetBoolValue(GetLocalData(GameSettingLocalSave.Player_MonsterBlood));
    }

    /// <summary>
    /// Power saving sets Application.targetFrameRate to ClientProxy.powingSavingMaxTargetFrame, and
    /// turning it off restores normalMaxTargetFrame.
    /// </summary>
    public void SetPowerSavingModeShow(int value)
    {
        bool boolValue = GetBoolValue(value);
        SaveLocalData(GameSettingLocalSave.Player_PowerSavingMode, value);
        PowerSavingTips.SetPowerSavingState(boolValue);
        Application.targetFrameRate = !boolValue ? ClientProxy.normalMaxTargetFrame : (ClientProxy.powingSavingMaxTargetFrame);
    }

    /// <summary>
    /// Stored without capping and without any scene call.
    /// </summary>
    public void SaveEffectLODSetting_Scene(int curLevel)
    {
        SaveLocalData(GameSettingLocalSave.GameSetting_EffectLOD_Scene, curLevel);
    }

    /// <summary>
    /// The table default for scene effect LOD is 1.
    /// </summary>
    public int GetEffectLODSetting_Scene()
    {
        return GetLocalData(GameSettingLocalSave.GameSetting_EffectLOD_Scene, GetDefaultLocalValue(GameSettingLocalSave.GameSetting_EffectLOD_Scene));
    }

    /// <summary>
    /// The order matters: the level is capped for the tier (Low 1, Normal 2), stored, and then
    /// pushed to the current scene and to ModelInfoCache so that newly built models use it.
    /// </summary>
    public void SaveEffectLODSetting_Skill(int curLevel)
    {
        curLevel = SetDetailInfo(curLevel, GameSettingLocalSave.GameSetting_EffectLOD_Skill);
        SaveLocalData(GameSettingLocalSave.GameSetting_EffectLOD_Skill, curLevel);
        SetEffectLODSetting_Skill(curLevel);
    }

    public int GetEffectLODSetting_Skill()
    {
        return GetLocalData(GameSettingLocalSave.GameSetting_EffectLOD_Skill, GetDefaultLocalValue(GameSettingLocalSave.GameSetting_EffectLOD_Skill));
    }

    void SetEffectLODSetting_Skill(int curLevel)
    {
        PelnoTra.Scene.SetCurrentSceneVFXLOD(curLevel);
        ModelInfoCache.modelVfxLOD = curLevel;
    }
    /// <summary>
    /// 进入游戏时读取特效等级设置数据
    /// </summary>
    void SetEffectLODSetting_Skill_SceneLoad(int mapID)
    {
        // Subscribed to scene entry in the constructor. The stored level applies to whichever map
        // was entered.
        SetEffectLODSetting_Skill(GetEffectLODSetting_Skill());
    }


    /// <summary>
    /// The tier table has no entry for this type, so the value is stored as given; the default is
    /// 100.
    /// </summary>
    public void SaveOtherEffectMaximumSetting(int curLevel)
    {
        curLevel = SetDetailInfo(curLevel, GameSettingLocalSave.GameSetting_OtherEffectMaximum);
        SaveLocalData(GameSettingLocalSave.GameSetting_OtherEffectMaximum, curLevel);
    }

    public int GetOtherEffectMaximumSetting()
    {
        return GetLocalData(GameSettingLocalSave.GameSetting_OtherEffectMaximum, GetDefaultLocalValue(GameSettingLocalSave.GameSetting_OtherEffectMaximum));
    }



    /// <summary>
    /// The tier table has no entry for this type either, so the value is stored as given; the
    /// default is 1.
    /// </summary>
    public void SaveRPModelReplaceSetting(int curLevel)
    {
        curLevel = SetDetailInfo(curLevel, GameSettingLocalSave.GameSetting_rpModelReplace);
        SaveLocalData(GameSettingLocalSave.GameSetting_rpModelReplace, curLevel);
    }

    public int GetRPModelReplaceSetting()
    {
        return GetLocalData(GameSettingLocalSave.GameSetting_rpModelReplace, GetDefaultLocalValue(GameSettingLocalSave.GameSetting_rpModelReplace));
    }

    /// <summary>
    /// The stored value and PelnoTra.Scene.maxRemotePlayerNum both receive the capped value.
    /// SetPlayerALL passes 0 here when hiding players.
    /// </summary>
    public void SetPlayerShowMaximum(int value)
    {
        value = SetDetailInfo(value, GameSettingLocalSave.GameSetting_PlayerShowMaximum);
        SaveLocalData(GameSettingLocalSave.GameSetting_PlayerShowMaximum, value);
        PelnoTra.Scene.maxRemotePlayerNum = value;
    }

    public int GetPlayerShowMaximum()
    {
        return GetLocalData(GameSettingLocalSave.GameSetting_PlayerShowMaximum, GetDefaultLocalValue(GameSettingLocalSave.GameSetting_PlayerShowMaximum));
    }

    /// <summary>
    /// Returns the table value for the current _permitLevel, or -1 when the type or the tier has no
    /// entry. On High, every lookup returns -1.
    /// </summary>
    private int GetValueFromDefPerformSet(GameSettingLocalSave type, MobileDetailSettingLevelPermits level)
    {
        int ret = 0;
        Dictionary<MobileDetailSettingLevelPermits, int> info = null;
        if (ms_defaultLocalPerformceLevelSetting.TryGetValue(type, out info) && info != null)
        {
            if (info.TryGetValue(_permitLevel, out ret))
            {
                return ret;
            }
        }
        return -1;
    }
    #endregion

    #region DevicesInfo

    /// <summary>
    /// Runs once per process, in this order: score the device and set _permitLevel, then lower the
    /// player maximum and skill LOD to the tier's suggestion when the stored value is higher (on
    /// Normal, min(20, stored) and min(2, stored)). It then reapplies film quality under the new
    /// cap, picks the named Unity quality level, and builds the fps profiles, which also applies
    /// the resolution.
    /// </summary>
    public void SetDeviceInfo()
    {
        if (!_screenSetResolution)
        {
            _permitLevel = CaculateMobilePerformance();
            int suggestValue = GetValueFromDefPerformSet(GameSettingLocalSave.GameSetting_PlayerShowMaximum, _permitLevel);
            if (suggestValue != -1)
            {
                suggestValue = Math.Min(suggestValue, GetPlayerShowMaximum());
                SetPlayerShowMaximum(suggestValue);
            }
            suggestValue = GetValueFromDefPerformSet(GameSettingLocalSave.GameSetting_EffectLOD_Skill, _permitLevel);
            if (suggestValue != -1)
            {
                suggestValue = Math.Min(suggestValue, GetEffectLODSetting_Skill());
                SaveEffectLODSetting_Skill(suggestValue);
            }
            ResetFilmQuality();
            switch (_permitLevel)
            {
                case MobileDetailSettingLevelPermits.Low:
                    DecreaseQualityLevel(1, "AresEighth");
                    break;
                case MobileDetailSettingLevelPermits.Normal:
                    DecreaseQualityLevel(1, "AresQuarter");
                    break;
                case MobileDetailSettingLevelPermits.High:
                    DecreaseQualityLevel(0, "AresHalf");
                    break;
                default:
                    break;
            }
            InitRuntimeAutoSetting(_permitLevel);
            _screenSetResolution = true;
        }
    }

    /// <summary>
    /// Starts at 100 points and subtracts the deductions returned by two Lua functions, one for CPU
    /// and memory and one for GPU. Above 70 is High, above 30 is Normal, otherwise Low. Example:
    /// deductions of 20 and 15 leave 65, which is Normal. If a Lua call throws, a warning is logged
    /// and the points reached so far are used, so a failure before any deduction yields High. Both
    /// functors are disposed in finally.
    /// </summary>
    MobileDetailSettingLevelPermits CaculateMobilePerformance()
    {
        #region LuaProcess

        LuaFunctor cpuPerformanceFunctor = null;
        LuaFunctor gpuPerformanceFunctor = null;

        UniLua.ILuaState curMainThread = LuaTasker.GetLuaMainThread();

        //cpu 判定
        cpuPerformanceFunctor = new LuaFunctor(curMainThread, "double GamePerformanceCaculate.MobilePerformancePoint( double cpuFrequence_kHz, double totalMemory_MB, double avavibleMemory_MB )", false);
        //gpu判定
        gpuPerformanceFunctor = new LuaFunctor(curMainThread, "double GamePerformanceCaculate.MobileGPUPerformancePoint( double graphicsPixelFillrate, double graphicsShaderLevel )", false);
        #endregion

        double cpuFrequence_kHz = PlatformHelper.DevicesInfo.GetPhoneCPUFrequency();
        double totalMemory_MB = PlatformHelper.DevicesInfo.GetPhoneMaxRAM();
        double avavibleMemory_MB = PlatformHelper.DevicesInfo.GetAvavibleRAM();

        ULogFile.sharedInstance.LogEx(ULogFile.LF_RUNNINGLOG, string.Format("SystemInfo cpuFrequence_kHz is : {0}", cpuFrequence_kHz));
        ULogFile.sharedInstance.LogEx(ULogFile.LF_RUNNINGLOG, string.Format("SystemInfo totalMemory_MB is : {0}", totalMemory_MB));
        ULogFile.sharedInstance.LogEx(ULogFile.LF_RUNNINGLOG, string.Format("SystemInfo avavibleMemory_MB is : {0}", avavibleMemory_MB));
        ULogFile.sharedInstance.LogEx(ULogFile.LF_RUNNINGLOG, "SystemInfo.graphicsPixelFillrate : " + SystemInfo.graphicsPixelFillrate);
        ULogFile.sharedInstance.LogEx(ULogFile.LF_RUNNINGLOG, "SystemInfo.graphicsShaderLevel : " + SystemInfo.graphicsShaderLevel);
        double totalPoint = 100d;

        //处理期结束必须父释放以下临时变量！
        try
        {
            if (cpuPerformanceFunctor != null)
            {
                totalPoint -= cpuPerformanceFunctor.RInvoke<double, double, double, double>(cpuFrequence_kHz, totalMemory_MB, avavibleMemory_MB);//cpu 减掉的值
            }
            if (gpuPerformanceFunctor != null)
            {
                totalPoint -= gpuPerformanceFunctor.RInvoke<double, double, double>(SystemInfo.graphicsPixelFillrate, SystemInfo.graphicsShaderLevel);//gpu 减掉的值
            }
        }
        catch (Exception exp)
        {
            Debug.LogWarning(exp.ToString());
        }
        finally
        {
            if (cpuPerformanceFunctor != null)
            {
                cpuPerformanceFunctor.Dispose();
                cpuPerformanceFunctor = null;
            }

            if (gpuPerformanceFunctor != null)
            {
                gpuPerformanceFunctor.Dispose();
                gpuPerformanceFunctor = null;
            }
        }
        //脚本作用下的综合分数
        ULogFile.sharedInstance.LogEx(ULogFile.LF_RUNNINGLOG, "Get Device Point : " + totalPoint);
        //最终判定等级
        if (totalPoint > 70d)
        {
            return MobileDetailSettingLevelPermits.High;
        }
        else if (totalPoint > 30d)
        {
            return MobileDetailSettingLevelPermits.Normal;
        }
        else
        {
            return MobileDetailSettingLevelPermits.Low;
        }
    }

    /// <summary>
    /// Selects the first Unity quality level whose name equals qualityName. With no match the
    /// quality level stays as it is, and any exception is logged.
    /// </summary>
    void DecreaseQualityLevel(int minusLevel, string qualityName)
    {
        try
        {
            string[] levelNames = QualitySettings.names;
            if (levelNames != null)
            {
                for (int i = 0; i < levelNames.Length; i++)
                {
                    string curLevelName = levelNames[i];
                    if (curLevelName == qualityName)
                    {
                        QualitySettings.SetQualityLevel(i);
                        break;

                    }
                }
            }
        }
        catch (Exception exp)
        {
            ULogFile.sharedInstance.LogEx(ULogFile.LF_RUNNINGLOG, "DecreaseQualityLevel Exception : " + exp.ToString());
        }

    }

    #endregion
    #region RuntimeFPSAutoSetting

    /// <summary>
    /// m_updateInterval is created by InitRuntimeAutoSetting. m_layerCullCameraSetting maps each
    /// tier to its profile, and each tier's profile is replaced every time InitRuntimeAutoSetting
    /// runs.
    /// </summary>
    Clocks m_updateInterval = null;
    Dictionary<MobileDetailSettingLevelPermits, LayerCullDistancesInfo> m_layerCullCameraSetting;

    /// <summary>
    /// fps below 16 selects the Low profile, below 24 the Normal profile, and anything else the
    /// High profile. The chosen profile sets the main camera's layer cull distances and lowers
    /// settings that exceed its limits. Example: at 20 fps the Normal profile culls most listed
    /// layers at 35 and terrain at 50, caps players at 20 and skill LOD at 2, and turns bloom off.
    /// Without a main camera nothing changes.
    /// </summary>
    public void UpdateFPSInfo(float fps)
    {
        Camera cam = EntityHelps.getMainCamera;
        if (null != cam && null != m_layerCullCameraSetting)
        {
            LayerCullDistancesInfo info = null;
            int curFPSedLevel = 3;
            if (fps < 16)
            {
                curFPSedLevel = 1;
                m_layerCullCameraSetting.TryGetValue(MobileDetailSettingLevelPermits.Low, out info);
            }
            else if (fps < 24)
            {
                curFPSedLevel = 2;
                m_layerCullCameraSetting.TryGetValue(MobileDetailSettingLevelPermits.Normal, out info);
            }
            else
            {
                curFPSedLevel = 3;
                m_layerCullCameraSetting.TryGetValue(MobileDetailSettingLevelPermits.High, out info);
            }
            if (info != null)
            {
                info.ApplyToCamera(cam);
                info.ApplyToSetting();
            }
        }
    }

    /// <summary>
    /// Creates the fps clock once, then builds three profiles. High culls the listed layers at 45
    /// and terrain layers at 60, with limits of 50 players, LOD 3 and bloom allowed. Normal uses 35
    /// and 50, with 20 players and LOD 2. Low uses 25 and 40, with 5 players and LOD 1. Unlisted
    /// layers keep 100. Bloom is disallowed on Normal and Low because SetLODInfo defaults canBloom
    /// to false.
    /// </summary>
    private void InitRuntimeAutoSetting(MobileDetailSettingLevelPermits set)
    {
        if (m_updateInterval == null)
        {
            m_updateInterval = new Clocks(_updateIntervalTime);
            m_updateInterval.StartCountFPS();
        }
        if (m_layerCullCameraSetting == null)
        {
            m_layerCullCameraSetting = new Dictionary<MobileDetailSettingLevelPermits, LayerCullDistancesInfo>();
        }
        LayerCullDistancesInfo highLimitInfo = new LayerCullDistancesInfo();
        m_layerCullCameraSetting[MobileDetailSettingLevelPermits.High] = highLimitInfo;
        highLimitInfo.SetLayerCullDistance(
            new KeyValuePair<int, float>(LayerUtils.Default, _updateIntervalTime),
            new KeyValuePair<int, float>(LayerUtils.MissionObjection, _updateIntervalTime),
            new KeyValuePair<int, float>(LayerUtils.UnselectableObj, _updateIntervalTime),
            new KeyValuePair<int, float>(LayerUtils.Trigger, _updateIntervalTime),
            new KeyValuePair<int, float>(LayerUtils.RemotePlayer, _updateIntervalTime),
            new KeyValuePair<int, float>(LayerUtils.SceneObject, _updateIntervalTime),
            new KeyValuePair<int, float>(LayerUtils.Terrain, 60f),
            new KeyValuePair<int, float>(LayerUtils.TerrainObj, 60f),
            new KeyValuePair<int, float>(LayerUtils.TerrainMesh, 60f)
        );
        highLimitInfo.SetLODInfo(ms_playerShowMaximumDefault * 10, msr_maxLODSkillLevel, true);

        LayerCullDistancesInfo normalLimitInfo = new LayerCullDistancesInfo();
        m_layerCullCameraSetting[MobileDetailSettingLevelPermits.Normal] = normalLimitInfo;
        normalLimitInfo.SetLayerCullDistance(
            new KeyValuePair<int, float>(LayerUtils.Default, 35),
            new KeyValuePair<int, float>(LayerUtils.MissionObjection, 35),
            new KeyValuePair<int, float>(LayerUtils.UnselectableObj, 35),
            new KeyValuePair<int, float>(LayerUtils.Trigger, 35),
            new KeyValuePair<int, float>(LayerUtils.RemotePlayer, 35),
            new KeyValuePair<int, float>(LayerUtils.SceneObject, 35),
            new KeyValuePair<int, float>(LayerUtils.Terrain, 50f),
            new KeyValuePair<int, float>(LayerUtils.TerrainObj, 50f),
            new KeyValuePair<int, float>(LayerUtils.TerrainMesh, 50f)
        );
        normalLimitInfo.SetLODInfo(ms_playerShowMaximumDefault * 4, 2);

        LayerCullDistancesInfo lowLimitInfo = new LayerCullDistancesInfo();
        m_layerCullCameraSetting[MobileDetailSettingLevelPermits.Low] = lowLimitInfo;
        lowLimitInfo.SetLayerCullDistance(
            new KeyValuePair<int, float>(LayerUtils.Default, 25),
            new KeyValuePair<int, float>(LayerUtils.MissionObjection, 25),
            new KeyValuePair<int, float>(LayerUtils.UnselectableObj, 25),
            new KeyValuePair<int, float>(LayerUtils.Trigger, 25),
            new KeyValuePair<int, float>(LayerUtils.RemotePlayer, 25),
            new KeyValuePair<int, float>(LayerUtils.SceneObject, 25),
            new KeyValuePair<int, float>(LayerUtils.Terrain, 40f),
            new KeyValuePair<int, float>(LayerUtils.TerrainObj, 40f),
            new KeyValuePair<int, float>(LayerUtils.TerrainMesh, 40f)
        );
        lowLimitInfo.SetLODInfo(ms_playerShowMaximumDefault, msr_minLODSkillLevel);
        // With checkDefault true, the set argument is replaced by the stored resolution level, or
        // by High (3) when nothing is stored.
        SetResolutionWithLevel((int)set, true);//设定完机型后，设定适应的level缩放
    }

    #endregion

    #region ScreenResolutionSetting
    /// <summary>
    /// Acts only when level differs from the last applied level. The level is then clamped to 1..3,
    /// stored, and looked up in resolutionSets for a full-screen Screen.SetResolution. Example:
    /// level 2 on a 1920x1080 screen sets 1536x864.
    /// </summary>
    public void SetResolutionWithLevel(int level, bool checkDefault = false)
    {
        if (checkDefault)
            level = GetLocalData_AutoCheckDefault(GameSettingLocalSave.GameSetting_ScreenResolution);

        if (level != curResolutionSet)
        {
            curResolutionSet = Mathf.Clamp(level, 1, 3);
            SaveLocalData(GameSettingLocalSave.GameSetting_ScreenResolution, curResolutionSet);

            KeyValuePair<int, int> reso;
            var set = resolutionSets;
            if (set.TryGetValue(curResolutionSet, out reso))
            {
                Debug.Log(string.Format("Set Screen.SetResolution [ {0} , {1} ]", reso.Key, reso.Value));
                ScreenLog.Log(string.Format("Set Screen.SetResolution [ {0} , {1} ]", reso.Key, reso.Value));
                Screen.SetResolution(reso.Key, reso.Value, true);
            }
        }
    }

    /// <summary>
    /// Only sets ItemUse.chooseTargetValue. Within this class, the value is stored by
    /// ImplementLocalDataFunc before this call.
    /// </summary>
    public void SetChooseTarget(int value)
    {
        ItemUse.chooseTargetValue = value;
    }
    public int GetResolutionLevel()
    {
        return GetLocalData(GameSettingLocalSave.GameSetting_ScreenResolution, GetDefaultLocalValue(GameSettingLocalSave.GameSetting_ScreenResolution)); ;
    }
    #endregion

    #region LocalSavedDatas

    /// <summary>
    /// Stores the value first, then runs the type's setter, which may cap and store again, so the
    /// capped value is what remains. Returns false for types without a case
    /// (GameSetting_EffectLOD_Scene, GameSetting_OtherEffectMaximum, GameSetting_rpModelReplace),
    /// which are only stored. InitGameSettingLocalData and ResetGameSettingLocalData run every type
    /// through here.
    /// </summary>
    public bool ImplementLocalDataFunc(GameSettingLocalSave enumType, int value)
    {
        bool ret = true;
        SaveLocalData(enumType, value);
        switch (enumType)
        {
            #region FrequentUse
            //Music ON/Off
            case GameSettingLocalSave.Player_Music:
                SetMusicPlay(value);
                break;
            //Sound Effect ON/Off
            case GameSettingLocalSave.Player_SoundEffect:
                SetSoundPlay(value);
                break;
            //Other Player's Pet ON/Off
            case GameSettingLocalSave.Player_OtherPlayerPets:
                SetOtherPlayerPetShow(value);
                break;
            // Get Push Message ON/Off
            case GameSettingLocalSave.Player_PushMsg:
                SetPushMessage(value);
                break;
            //Film Quality ON/Off
            case GameSettingLocalSave.Player_FilmQuality:
                SetFilmQuality(value);
                break;
            //Other Player Name ON/Off
            case GameSettingLocalSave.Player_OtherPlayerNames:
                SetPlayerNameShow(value);
                break;
            //Other Player Effect ON/Off
            case GameSettingLocalSave.Player_OtherPlayerSpecialEffects:
                SetPlayerEffectShow(value);
                break;
            //Camera Shaking ON/Off
            case GameSettingLocalSave.Player_ScreenShaking:
                SetCameraShaking(value);
                break;
            //Show All Player ON/Off
            case GameSettingLocalSave.Player_ShowAllPlayers:
                SetPlayerALL(value);
                break;
            //Player Number Showed
            case GameSettingLocalSave.GameSetting_PlayerShowMaximum:
                SetPlayerShowMaximum(value);
                break;
            //Monster Blood ON/Off 
            case GameSettingLocalSave.Player_MonsterBlood:
                SetMonsterBloodShow(value);
                break;
            //DayNight Sys ON/Off 
            case GameSettingLocalSave.Player_DayNight:
                SetDayNightSystem(value);
                break;
            //PowerSave Mode ON/Off 
            case GameSettingLocalSave.Player_PowerSavingMode:
                SetPowerSavingModeShow(value);
                break;
            //Skill Effect 等级
            case GameSettingLocalSave.GameSetting_EffectLOD_Skill:
                SaveEffectLODSetting_Skill(value);
                break;
            //Resolution Level
            case GameSettingLocalSave.GameSetting_ScreenResolution:
                SetResolutionWithLevel(value);
                break;
            case GameSettingLocalSave.Player_ChooseTarget:
                SetChooseTarget(value);
                break;
            #endregion
            default:
                ret = false;
                break;
        }
        return ret;
    }

    /// <summary>
    /// Reads the local switch, where only 1 counts as on.
    /// </summary>
    public bool isSwitchOn(GameSettingLocalSave type)
    {
        int data = GetLocalData(type);
        return GetBoolValue(data);
    }

    public void SwitchLocalData(GameSettingLocalSave type, bool isOn)
    {
        // ms_gameSettingLocalEnum holds the values in enum order, so indexing it by (int)type
        // returns type itself; the list must already exist. On maps to 1 and off to 0.
        ImplementLocalDataFunc(ms_gameSettingLocalEnum[(int)type], !isOn ? ms_commonZero : ms_commonDefault);
    }
    public int GetLocalValue(GameSettingLocalSave type)
    {
        return GetLocalData(type);
    }

    /// <summary>
    /// Calls preFunc with false, waits deltaTime seconds, then calls laterFunc with false; either
    /// action may be null. Must be started as a coroutine.
    /// </summary>
    IEnumerator FuncByFunc(Action<bool> preFunc, float deltaTime, Action<bool> laterFunc)
    {
        if (preFunc != null)
            preFunc.Invoke(false);
        yield return new WaitForSeconds(deltaTime);
        if (laterFunc != null)
            laterFunc.Invoke(false);
    }

    /// <summary>
    /// Cross-fades to the entered map's music when nothing is playing, when the current track has
    /// no name or a different name, or when music is fading out. The finally block unsubscribes
    /// this handler, so one scene entry consumes the hook even if something throws.
    /// </summary>
    void PlayMusicByEnterScene(int mapid)
    {
        try
        {
            Database.Mapsetting entered = Database.Mapsetting.Get(mapid);
            if (entered != null)
            {
                UniSoundSystem system = UniSoundSystem.sharedInstance;
                string curMusicName = system.GetCurrentPlayingSFXName(system.GetMusicHandle());
                if (system.IsMusicFinished() || string.IsNullOrEmpty(curMusicName) || curMusicName != entered.music || system.IsMusicFadeOut())
                {
                    system.CrossFadeMusic(entered.music, 1f, true);//首次进入或者切换地图或者从死亡点进入，播放逻辑服务器传来的音乐
                }
            }
        }
        finally
        {
            Game.Sig.scene.slot_EnterScene -= PlayMusicByEnterScene;
        }
    }
    /// <summary>
    /// Only 1 counts as on: 1 gives true, while 0 or 2 gives false.
    /// </summary>
    public static bool GetBoolValue(int value)
    {
        return value == ms_commonDefault;
    }

    public static bool GetBoolValue(uint value)
    {
        return value == ms_commonDefault;
    }

    /// <summary>
    /// The stored number of a switch: 1 for on, 0 for off (the inverse of GetBoolValue).
    /// </summary>
    public static int GetNumValue(bool isOn)
    {
        return isOn ? ms_commonDefault : ms_commonZero;
    }

    /// <summary>
    /// 经服务器初始化游戏设置数据，直接接受服务器整合后的Dict，无需重复保存数据
    /// </summary>
    public void InitServerSavedGameSettingData(List<Network.Messages.VariantInfo> dataList)
    {
        // Each whole word goes through ImplementServerDatas, which stores it and dispatches its
        // bits or its scalar value. Null entries are skipped.
        if (dataList != null)
        {
            for (int i = 0; i < dataList.Count; i++)
            {
                Network.Messages.VariantInfo msgVariant = dataList[i];
                if (msgVariant != null)
                    ImplementServerDatas(msgVariant.m_index, msgVariant.m_value);
            }
        }
    }

    /// <summary>
    /// Each bit goes through SwitchServerData with doSaveToServer set to false, so values received
    /// from the server are applied locally without being sent back.
    /// </summary>
    public void InitServerSavedGameSettingData(List<Network.Messages.SwitchVariantInfo> dataList)
    {
        if (dataList != null)
        {
            for (int i = 0; i < dataList.Count; i++)
            {
                Network.Messages.SwitchVariantInfo msgVariant = dataList[i];
                if (msgVariant != null)
                    SwitchServerData((GameSettingType)msgVariant.m_bitIndex, msgVariant.m_bitValue, false);
            }
        }
    }

    /// <summary>
    /// Clears the same two containers as UnInitGameSettingServerDataDice. Reads made afterwards
    /// fall back to the defaults table or to 0.
    /// </summary>
    public void UnInitServerSavedGameSettingData()
    {
        if (gameSettingData != null)
            gameSettingData.Clear();
        if (gameSettingDataList != null)
            gameSettingDataList.Clear();
    }

    /// <summary>
    /// Builds one Any_UpdateBitVariant holding a single bit index and value, and sends it.
    /// </summary>
    static void SendSingleSwitchVariantInfo(GameSettingType index, bool value)
    {
        Network.Messages.Any_UpdateBitVariant msg = new Network.Messages.Any_UpdateBitVariant();
        if (msg.m_updateVariantList == null)
            msg.m_updateVariantList = new List<Network.Messages.SwitchVariantInfo>();
        if (msg.m_updateVariantList != null)
        {
            Network.Messages.SwitchVariantInfo tempInfo = new Network.Messages.SwitchVariantInfo();
            tempInfo.m_bitIndex = (uint)index;
            tempInfo.m_bitValue = value;
            msg.m_updateVariantList.Add(tempInfo);
        }
        Network.Networker.Instance.SendMessage(msg);
    }
    /// <summary>
    /// Pairs indexes with values by position in one message, stopping at the shorter list. Null or
    /// empty lists send nothing.
    /// </summary>
    static void SendMultiSwitchVariantInfo(List<GameSettingType> indexes, List<bool> values)
    {
        if (indexes == null || values == null || indexes.Count == 0 || values.Count == 0)
            return;
        Network.Messages.Any_UpdateBitVariant msg = new Network.Messages.Any_UpdateBitVariant();
        if (msg.m_updateVariantList == null)
            msg.m_updateVariantList = new List<Network.Messages.SwitchVariantInfo>();
        if (msg.m_updateVariantList != null)
        {
            for (int i = 0, keyCount = indexes.Count, valueCount = values.Count; i < keyCount && i < valueCount; i++)
            {
                Network.Messages.SwitchVariantInfo tempInfo = new Network.Messages.SwitchVariantInfo();
                tempInfo.m_bitIndex = (uint)indexes[i];
                tempInfo.m_bitValue = values[i];
                msg.m_updateVariantList.Add(tempInfo);
            }
        }
        Network.Networker.Instance.SendMessage(msg);
    }
    /// <summary>
    /// Sends a whole 32-bit word or a scalar variable under its ushort key in one
    /// Any_UpdateVariant.
    /// </summary>
    static void SendSingleIterateSwitches(ushort key, uint switches)
    {
        Network.Messages.Any_UpdateVariant msg = new Network.Messages.Any_UpdateVariant();
        if (msg.m_updateVariantList == null)
            msg.m_updateVariantList = new List<Network.Messages.VariantInfo>();
        if (msg.m_updateVariantList != null)
        {
            Network.Messages.VariantInfo tempInfo = new Network.Messages.VariantInfo();
            tempInfo.m_index = key;
            tempInfo.m_value = switches;
            msg.m_updateVariantList.Add(tempInfo);
        }
        Network.Networker.Instance.SendMessage(msg);
    }
    /// <summary>
    /// List form: pairs keys with values up to the shorter list. Nothing is sent when either list
    /// is null or empty.
    /// </summary>
    static void SendSingleIterateSwitches(List<ushort> keys, List<uint> switchGroups)
    {
        if (keys == null || switchGroups == null || keys.Count == 0 || switchGroups.Count == 0)
            return;
        Network.Messages.Any_UpdateVariant msg = new Network.Messages.Any_UpdateVariant();
        if (msg.m_updateVariantList == null)
            msg.m_updateVariantList = new List<Network.Messages.VariantInfo>();
        if (msg.m_updateVariantList != null)
        {
            for (int i = 0, keyCount = keys.Count, valueCount = switchGroups.Count; i < keyCount && i < valueCount; i++)
            {
                Network.Messages.VariantInfo tempInfo = new Network.Messages.VariantInfo();
                tempInfo.m_index = keys[i];
                tempInfo.m_value = switchGroups[i];
                msg.m_updateVariantList.Add(tempInfo);
            }
        }
        Network.Networker.Instance.SendMessage(msg);
    }

    void UnInitGameSettingServerDataDice()
    {
        if (gameSettingData != null)
            gameSettingData.Clear();
        if (gameSettingDataList != null)
            gameSettingDataList.Clear();
    }

    /// <summary>
    /// 存储到数据 默认是将服务器内32位整合
    /// 保存存储到字典中的数据
    /// </summary>
    public void SaveServerDataToDict(uint enumIndex, bool switchOn)
    {
        //保存到字典中 默认将服务器id分割为32位标识为一组
        ushort dictIndex = (ushort)(enumIndex / Setting_Switch_BitSize);//作为32位的标识
        // Example: enumIndex 1673608 gives dictIndex 52300 and eleIndex 8.
        int eleIndex = (int)(enumIndex % Setting_Switch_BitSize);//在32位标识中的对应位置
        uint value = 0;
        // A missing word reads as 0, so setting one bit in a word that has not arrived leaves its
        // other 31 bits at 0.
        TryGetServerDataFromDict(dictIndex, out value);
        // The word is unpacked into a list of 32 bits with index 0 as the lowest bit.
        // ListAddToTagIndex is given the new bit and its position, and the loop below packs back
        // only the first 32 list entries.
        List<uint> dataGroup = new List<uint>();
        //存储到list中 我们保证最后的set最后也是32位的值
        for (int i = 0; i < Setting_Switch_BitSize; i++)
        {
            uint curBit = ((value >> i) & 1);
            dataGroup.Add(curBit);
        }
        //根据位置设置其中的值
        ContainerUtils.ListAddToTagIndex<uint>(dataGroup, eleIndex, switchOn == true ? (uint)1 : (uint)0, ms_commonZero);
        //重新组合回去32位的值
        uint addValue = 0;
        for (int i = 0, group_count = dataGroup.Count; i < Setting_Switch_BitSize && i < group_count; i++)
        {
            // Example: word 0 with bit 8 set packs back as 1 << 8 = 256.
            addValue = addValue | (dataGroup[i] << i);
        }
        //将重组的值添加到字典中
        ContainerUtils.DictionaryAdd<ushort, uint>(gameSettingData, dictIndex, addValue);
    }
    /// <summary>
    /// Bit ids at or above 1673600 are sent as a single bit, and only when that bit can be read
    /// from its word or from the defaults table. Lower ids send the whole value stored under
    /// enumIndex / 32, or 0 when nothing is stored.
    /// </summary>
    void SaveServerDataToServer(uint enumIndex)
    {
        if (enumIndex >= (uint)GameSettingType.GlobalBitVarReadOnly_StartBit)
        {
            uint value = 0;
            if (TryGetEnumIndexedServerDataFromDict(enumIndex, ref value))
            {
                SendSingleSwitchVariantInfo((GameSettingType)enumIndex, GetBoolValue(value));
            }
        }
        else
        {
            ushort key = (ushort)(enumIndex / Setting_Switch_BitSize);
            uint value = 0;
            TryGetServerDataFromDict(key, out value);
            SendSingleIterateSwitches(key, value);
        }
    }
    /// <summary>
    /// Sends the value as given, without touching the dictionary.
    /// </summary>
    void SaveServerDataToServer(ushort key, uint playerVar)
    {
        SendSingleIterateSwitches(key, playerVar);
    }

    void SaveServerDataToDict(ushort key, uint playerVar)
    {
        //保存到字典中
        ContainerUtils.DictionaryAdd<ushort, uint>(gameSettingData, key, playerVar);
    }

    /// <summary>
    /// try 尝试从字典中取出服务器数据
    /// 先从字典数据…取 如果没有就从预设字典中取
    /// </summary>
    public void TryGetServerDataFromDict(ushort index, out uint data)
    {
        // A missing key falls back to ms_defaultServerSetting with the key cast to
        // GameSettingType. That table is keyed by bit ids above 65535, so a missing ushort key
        // ends as 0.
        data = 0;
        if (gameSettingData == null || !gameSettingData.TryGetValue(index, out data))
        {
            //预设字典中默认的开闭值
            TryGetEnumIndexedServerDataFromDefaultDict((GameSettingType)index, out data);
        }
    }

    public void TryGetServerDataFromDict(ushort index, ref uint data, uint defaultData)
    {
        // data keeps defaultData only when gameSettingData is null. Otherwise TryGetValue
        // overwrites it, writing 0 for a missing key.
        data = defaultData;
        if (gameSettingData != null)
            gameSettingData.TryGetValue(index, out data);
    }


    public bool TryGetEnumIndexedServerDataFromDict(uint enumIndex, ref uint data)
    {
        // Reads one bit: the key is id / 32, the bit is id % 32, and data = (word >> bit) & 1. A
        // missing word falls back to the defaults table by bit id, and the method returns whether
        // that table had an entry. A null dictionary returns false and leaves data unchanged.
        // Example: a word 52300 of 256 gives 1 for 1673608.
        bool ret = false;
        if (gameSettingData != null)
        {
            ushort key = (ushort)(enumIndex / Setting_Switch_BitSize);
            int index = (int)(enumIndex % Setting_Switch_BitSize);
            uint value = 0;
            if (gameSettingData != null && gameSettingData.TryGetValue(key, out value))
            {
                data = (value >> index) & 1;
                ret = true;
            }
            else
            {
                ret = TryGetEnumIndexedServerDataFromDefaultDict((GameSettingType)(int)enumIndex, out data);
            }
        }
        return ret;
    }
    public bool TryGetEnumIndexedServerDataFromDict_Bool(uint enumIndexa)
    {
        // True only when the bit was found or defaulted and it equals 1.
        uint data = 0;
        return (TryGetEnumIndexedServerDataFromDict(enumIndexa, ref data) && GetBoolValue(data));
    }
    private bool TryGetEnumIndexedServerDataFromDefaultDict(GameSettingType enumType, out uint data)
    {
        // Looks up the built-in bit defaults; data is 0 when the id is absent.
        bool ret = false;
        data = 0;
        if (ms_defaultServerSetting != null)
            ret = ms_defaultServerSetting.TryGetValue(enumType, out data);
        return ret;
    }
    /// <summary>
    /// 单独实现某服务器枚举对应数据对应的功能
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    public void ImplementServerData(GameSettingType type, uint value)
    {
        // Only bit ids at or above 1673600 are handled; lower ids are logged and ignored. The bit
        // is stored in its word before the switch, so handlers that read it back, such as the
        // CloseAfterUpdate case, see the new value.
        if ((uint)type < (uint)GameSettingType.GlobalBitVarReadOnly_StartBit)
        {
            Debug.Log("This Function should use for save Var large then 1673600 in GameSettingType enum GlobalBitVarReadOnly_StartBit; Ignore " + type + "->" + value);
            return;
        }

        SaveServerDataToDict((uint)type, GetBoolValue(value));//原服务器存储数据一律32位（默认）存储

        switch (type)
        {
            case GameSettingType.GlobalBitVarReadOnly_Hide_QQ:
                SetUIShowHideVerify(value);
                break;
            case GameSettingType.GlobalBitVarReadOnly_Hide_ActiveCode:
                NoticePanel.SetShowByCommand_ActCode(value);
                break;
            case GameSettingType.GlobalBitVarReadOnly_Hide_MobileBind:
                WelfarePanel.showByCommand_mobileBind = value;
                break;
            case GameSettingType.PlayerBitVar_OnlyReceiveFriendMail:
                {
                    GameSetting.SetPanelObjState_ServerDatas();
                }
                break;
            case GameSettingType.PlayerBitVar_RejectTeamRequest:
            case GameSettingType.PlayerBitVar_SystemMsg:
            case GameSettingType.PlayerBitVar_WorldChatMsg:
            case GameSettingType.PlayerBitVar_TeamChatMsg:
            case GameSettingType.PlayerBitVar_GuildChatMsg:
            case GameSettingType.PlayerBitVar_PrivateChatMsg:
                //do nothing
                break;
            case GameSettingType.GlobalBitVarReadOnly_Hide_ManualUpdate:
                GameSetting.SetUpdatePanel(value);
                break;
            case GameSettingType.GlobalBitVarReadOnly_Hide_BugReport: { /*Do Nothing*/}
                break;
            case GameSettingType.GlobalBitVarReadOnly_Hide_Rank:
                ActivityPanel.ResetUI();
                break;
            case GameSettingType.GlobalBitVarReadOnly_Hide_LuckyDraw:
                {
                    // The lucky-draw logic receives the inverse of the hide bit: a bit of 1 passes
                    // false to SetShowLuckDraw.
                    Singleton<PanelLogicManager>.Instance.luckyCoinLogic.SetShowLuckDraw(!GetBoolValue(value));
                    Singleton<WelfareManager>.Instance.ChangeDailyInfo(WelfareType.FriedsLottery);
                }
                break;
            case GameSettingType.PlayerVarReadOnly_KoreaGift:
            case GameSettingType.GlobalBitVarReadOnly_GrowUp:
                Singleton<WelfareManager>.Instance.ChangeDailyInfo(WelfareType.GrowGift);
                break;
            case GameSettingType.GlobalBitVarReadOnly_Hide_Daily_AccCharge:
                Singleton<WelfareManager>.Instance.ChangeDailyInfo(WelfareType.RechargeDay);
                break;
            case GameSettingType.GlobalBitVarReadOnly_Hide_MonWelfare:
                Singleton<WelfareManager>.Instance.ChangeDailyInfo(WelfareType.MonthCard);
                break;
            case GameSettingType.GlobalBitVarReadOnly_Lottery:
                ActivityPanel.ResetUI();
                break;
            case GameSettingType.GlobalBitVarReadOnly_RechargeActivity:
                ActivityPanel.ResetUI();
                break;
            case GameSettingType.GlobalBitVarReadOnly_Darkness:
                MainMenuPanel.SetServerPanelActive(TMenuType.DarkLand, GameSetting.GetBool(value));
                Daily.DailyManager.Instance.CheckValid(Daily.DailyType.DarkLand);
                break;
            case GameSettingType.GlobalBitVarReadOnly_PetBattle:
                MainMenuPanel.SetServerPanelActive(TMenuType.PetLand, GameSetting.GetBool(value));
                break;
            case GameSettingType.GlobalBitVarReadOnly_WelfareBtn:
                MainMenuPanel.SetServerPanelActive(TMenuType.Welfare, GameSetting.GetBool(value));
                ActivityPanel.ResetUI();
                break;
            case GameSettingType.GlobalBitVarReadOnly_ShopBtn:
                MainMenuPanel.SetServerPanelActive(TMenuType.Shop, GameSetting.GetBool(value));
                ActivityPanel.ResetUI();
                break;
            case GameSettingType.GlobalBitVarReadOnly_SecretShopBtn:
                MainMenuPanel.SetServerPanelActive(TMenuType.SecretShop, GameSetting.GetBool(value));
                ActivityPanel.ResetUI();
                break;
            case GameSettingType.GlobalBitVarReadOnly_FaceBook:
                MainMenuPanel.SetServerPanelActive(TMenuType.FaceBook, GameSetting.GetBool(value));
                ActivityPanel.ResetUI();
                break;
            case GameSettingType.GlobalBitVarReadOnly_CloseAfterUpdate:
                bool disableQuitUpdate = TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingType.GlobalBitVarReadOnly_CloseAfterUpdate);
                // The stored bit is copied into the PlayerPrefs key force_kill_enable as 1 or 0.
                PlayerPrefs.SetInt("force_kill_enable", disableQuitUpdate ? 1 : 0);
                break;
        }
        // Every accepted bit id is announced, including ids with no case above, after the
        // dictionary already holds the new value.
        Game.Sig.Setting.emit_RecvSettingInfoEX(type);
    }
    /// <summary>
    /// 不对任何特定的enum类型进行操作 只要定义其服务器ID就可以保存保存数据，前提是 key<50000 则可保存
    /// 根据key值找对应的服务器枚举ID
    /// 将字典中key *32 转运到先前的全局静默数据中观察是否存在对应的枚举类型
    /// 存在则额外处理,
    /// 终 广播派发对应的值 这样可以解决大部分的逻辑还是以服务器整体ID为数据集合的方式进行保存到服务器 此处值的结果只要往字典中保存到数据 然后再派发消息给各模块额外处理
    /// </summary>
    public void ImplementServerDatas(ushort key, uint serverData)
    {
        // The whole value is stored first. Keys above 50000 are then treated as bit words and
        // lower keys as scalar variables.
        ContainerUtils.DictionaryAdd<ushort, uint>(gameSettingData, key, serverData);
        if (key > 50000)//GlobalBitVarReadOnly_StartBit
        {
            uint startDistinct = (uint)key * Setting_Switch_BitSize;//此次ID在整个服务器ID对应的值 startDistinct 是此类的起点，存储
            // Keys 50001 to 52299 multiply to values below 1673600, so they are stored without
            // being dispatched. Example: key 52300 starts at 1673600, and its 32 bits map to ids
            // 1673600 to 1673631.
            if (startDistinct >= (uint)GameSettingType.GlobalBitVarReadOnly_StartBit)
            {
                for (int i = 0; i < Setting_Switch_BitSize; i++)
                {
                    uint bitId = (uint)startDistinct + (uint)i;
                    GameSettingType type = (GameSettingType)((uint)startDistinct + (uint)i);
                    uint data = ((serverData >> i) & 1);
                    // Each bit goes through ImplementServerData, which writes the same bit back
                    // into the word already stored and emits a signal for that bit.
                    ImplementServerData(type, data);

                    //奖励层级处理
                    uint beginflag = (uint)GameSettingData.GameSettingType.PlayerBitVarReadOnly_GetVipRewardByLV1;
                    if (bitId >= beginflag && bitId < beginflag + 128)  //128以后
                    {
                        // Ids 1936096 to 1936223, which are keys 60503 to 60506, also update
                        // VipManager's reward flags.
                        VipManager.Instance.AddRewardFlag(bitId, Convert.ToBoolean(data));
                    }
                    
                }

            }
        }
        else
        {
            switch (key)
            {
                // For scalar keys, the main panel style follows whether the value is exactly 1. A
                // daily-info value calls CheckDailyOnline, which runs at once when a scene is
                // active or on the next scene entry otherwise.
                case (ushort)(GameSettingType.ClientVar__MainStyle):
                    {
                        MainPanel tempPanel = SinglePanelMgr.Instance.TryGetMainPanel();
                        if (tempPanel != null)
                            tempPanel.SetMainStyle(GetBoolValue(serverData));
                    }
                    break;
                case (ushort)(GameSettingType.ClientVar_DailyInfo)://00:00:01执行检测函数；
                    CheckDailyOnline(0);
                    break;
                case (ushort)GameSettingData.GameSettingType.PlayerVarReadOnly_KoreaGift:
                    Singleton<WelfareManager>.Instance.ChangeDailyInfo(WelfareType.GrowGift);
                    break;
            }
        }
        // The raw key, cast to GameSettingType, is announced for every value, after any signals
        // emitted for its bits.
        Game.Sig.Setting.emit_RecvSettingInfoEX((GameSettingType)key);
    }
    /// <summary>
    /// 直接将存储进字典中的值也规划到当前gameSetting数据组里边 只需要设置最多两个值的时候使用此方法 如果有多个数据交互则已接受协议为参考
    /// 单位此类服务器数据同步两种思路 也是客户端要发送消息需要服务器响应事件是否需要响应回调事件的两种思路结果
    /// 1.退化为直接发送整组服务器ID数据 自动拆分
    /// 2.存储为单个的ID数据 告知服务器
    /// 如果开发时没能定义好服务器和客户端的这类数据那么在数量多的时候会混乱
    /// 当前的数据要进行的操作有 服务器信息的交互 以及 立即发送的function实现
    /// </summary>
    /// <param name="type"></param>
    /// <param name="isOn"></param>
    public void SwitchServerData(GameSettingType type, bool isOn, bool doSaveToServer = true)
    {
        // Applies the bit locally first, then sends just that bit when doSaveToServer is true.
        ImplementServerData(type, isOn == true ? (uint)1 : (uint)0);
        if (doSaveToServer)
        {
            SaveServerDataToServer((uint)type);
        }
    }

    /// <summary>
    /// ImplementServerDatas Key 存储到服务器会按照原服务器规则取值更新
    /// Key 必须按照服务器的协议的方式写，当前没有使用任何enum类，这种情况在使用此类的情况下使用自定义的key值服务器无法存储（服务器的相等判断）
    /// </summary>
    public void SwitchServerData(ushort key, uint playerVar, bool doSaveToServer = true)
    {
        // Unlike the bit overload, no handler runs and no signal is emitted. The value is stored
        // and, optionally, sent as a whole.
        ContainerUtils.DictionaryAdd<ushort, uint>(gameSettingData, key, playerVar);
        if (doSaveToServer)
        {
            SaveServerDataToServer(key, playerVar);
        }
    }

    /// <summary>
    /// 从字典中取（某enumtype对应的32位bigIndex取得的values），服务器服务器传入 模32也的 bit位的值
    /// 服务器开关量 开闭和状态判断都获得取以下当前方法 
    /// 在此类中不做任何处理 逻辑代码需要等服务器返回数据同处理
    /// </summary>
    public bool isSwitchOn(GameSettingType type)
    {
        // A bit that has not been received reads as off, unless the defaults table holds 1 for it.
        return TryGetEnumIndexedServerDataFromDict_Bool((uint)type);
    }
    #endregion

    #region ServerDatasFuncOperate

    //增加打开，关闭IP验证码的界面
    //发送指令的row数为0,1，then close
    //此处设置为Global bit data的值
    public void SetUIShowHideVerify(uint value)
    {
        NoticePanel.SetShowByCommand(value);
    }
    private ushort GetMapIDEnumKey(int mapID)
    {
        // First-entry flags for a map use key 40000 + mapID; for example, map 114 gives key 40114.
        return (ushort)((int)GameSettingType.ClientVar_FirstEnterMap_Start + mapID);
    }
    public bool IsFirstEnterMapInfo(int mapID)
    {
        // Returns true when the flag value is not 1, which includes a flag never received. Keys at
        // or above 50000 (mapID 10000 and up) return false.
        ushort key = (ushort)((int)GameSettingType.ClientVar_FirstEnterMap_Start + mapID);
        if (key < (int)GameSettingType.ClientVar_End)
        {

            uint value;
            TryGetServerDataFromDict(key, out value);
            return GetBoolValue(value) == false;
        }
        return false;
    }
    public void SaveFirstEnterMapInfoToServer(int mapID, uint value)
    {
        // Stores and sends the flag as a whole scalar value.
        ushort key = GetMapIDEnumKey(mapID);
        SwitchServerData(key, value);
    }

    /// <summary>
    /// 直接用一个uint存储日期
    /// </summary>
    bool CheckIsNewData(GameSettingType DailyInfoType)
    {
        // Compares today's year, month and day from GameTime with the packed stored value: day in
        // bits 0-4, month in bits 5-8, year from bit 9 upward. A missing value reads as 0, which
        // never matches a real date, so the first check returns true.
        bool ret = false;
        uint oldTimeInfo = 0;
        TryGetServerDataFromDict((ushort)(DailyInfoType), out oldTimeInfo);

        //本次开始角色时间
        DateTime nowTime = GameTime.GetCurDateTime;
        uint year = 0, month = 0, day = 0;
        //2015/06/12 14:45
        uint.TryParse(nowTime.ToString("yyyy"), out year);
        uint.TryParse(nowTime.ToString("MM"), out month);
        uint.TryParse(nowTime.ToString("dd"), out day);
        uint curYear = 0, curMonth = 0, curDay = 0;
        //上次角色登陆时间解析
        curDay = oldTimeInfo & 31;		//0b11111
        curMonth = (oldTimeInfo >> 5) & 15;	//0b1111
        curYear = (oldTimeInfo >> 9);
        //时间比对
        if (year != curYear || month != curMonth || day != curDay)
        {
            ret = true;
        }
        return ret;
    }
    private void SaveDailyInfoToServer(GameSettingType DailyInfoType)
    {
        //本次开始角色时间
        DateTime nowTime = GameTime.GetCurDateTime;
        uint year = 0, month = 0, day = 0;
        //2015/06/12 14:45
        uint.TryParse(nowTime.ToString("yyyy"), out year);
        uint.TryParse(nowTime.ToString("MM"), out month);
        uint.TryParse(nowTime.ToString("dd"), out day);

        uint mangleTime = 0;
        //重新整理顺序根据解析顺序存储
        mangleTime |= day;
        mangleTime |= (month << 5);
        mangleTime |= (year << 9);

        SaveServerDataToDict((ushort)DailyInfoType, mangleTime);
        //保存到服务器
        SaveServerDataToServer((ushort)DailyInfoType, mangleTime);
    }

    bool isFreshLogin()
    {
        // True while the stored login date differs from today's date.
        return CheckIsNewData(GameSettingType.ClientVar_DailyInfo);
    }

    void CheckFreshLogin(PelnoTra.Scene mainScene)
    {
        // Skipped when there is no scene or when the flow is CrossToLogin. The daily stamp is
        // written first, so isFreshLogin reads false afterwards on the same day. For the local
        // player it may then open the notice panel at or above its level threshold. It marks the
        // career book to open when the role has 0 experience and a Newplayer_Story row matches its
        // career.
        if (mainScene != null && Client.gameLogicEnum != Client.GameLogicEnum.CrossToLogin)//服务器每日更新只有当前entergame的动作发送协议存储的时间
        {
            SaveDailyInfoToServer(GameSettingType.ClientVar_DailyInfo);

            PelnoTra.LocalPlayer lp = mainScene.GetLocalPlayer();
            if (lp != null && lp.IsLocal())
            {
                if (NoticePanel.CanAutoOpen(lp.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID).ToString()))
                {
                    {
                        int level = lp.props.GetBaseProp<int>(RolebaseAttribute.Level);
                        if (level >= NoticePanel.autoShowLevel)
                            NoticePanel.OpenPanel(1);
                    }
                    CareerBookPanel.needOpen = false;
                    if (lp.props.GetBaseProp<int>(RolebaseAttribute.Exp) == 0)
                    {
                        List<int> keyList = Database.Newplayer_Story.GetKeys();
                        int count = keyList.Count;
                        int career = lp.props.GetBaseProp<int>(RolebaseAttribute.Career);
                        for (int i = 0; i < count; i++)
                        {
                            Database.Newplayer_Story item = Database.Newplayer_Story.Get(keyList[i]);
                            if (item.type == career)
                            {
                                CareerBookPanel.needOpen = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    public void CheckDailyOnline(int mapID)
    {
        //人物进入地图完毕,此时才有镜头,否则找不到camera
        PelnoTra.Scene mainScene = WorldState.activeScene;
        // Needs an active scene, since the camera only exists then. Without one, this method hooks
        // itself to the next scene entry, removing itself first so it is never hooked twice. It
        // unhooks once it runs.
        if (mainScene == null)
        {
            Game.Sig.scene.slot_EnterScene -= CheckDailyOnline;
            Game.Sig.scene.slot_EnterScene += CheckDailyOnline;
        }
        else
        {
            Game.Sig.scene.slot_EnterScene -= CheckDailyOnline;
            CheckFreshLogin(mainScene);
        }
    }

    public bool CanDoKingWorsip()
    {
        // True until SaveKingWorshipedData stamps today's date, so it turns true again on the next
        // calendar day.
        return CheckIsNewData(GameSettingType.ClientVar_DailyInfo_ArenaKingWorship);
    }

    public void SaveKingWorshipedData()
    {
        SaveDailyInfoToServer(GameSettingType.ClientVar_DailyInfo_ArenaKingWorship);
    }

    public uint GetLastTeleportTime()
    {
        // Reads the raw scalar, which is 0 when never set.
        uint result = 0;
        TryGetServerDataFromDict((ushort)GameSettingType.ClientVar_MapTeleportData, out result);
        return result;
    }

    public void SaveLastTeleportTime(uint lastTeleportTime)
    {
        SwitchServerData((ushort)GameSettingType.ClientVar_MapTeleportData, lastTeleportTime);
    }

    public uint GetCurrentServerTime()
    {
        // Seconds since the Unix epoch by the game clock, truncated to uint. On any exception it
        // logs a warning and returns 0.
        try
        {
            DateTime startTime = new DateTime(1970, 1, 1); //初始时间
            DateTime nowTime = GameTime.GetCurDateTime;
            TimeSpan span = nowTime.Subtract(startTime);       //时间差
            double totalSecs = span.TotalSeconds; //当前时间与初始时间相差的秒数
            return (uint)totalSecs;
        }
        catch (Exception)
        {
            ULogFile.sharedInstance.LogWarning("GetCurrentServerTime From 1970, 1, 1  Failed");
        }
        return 0;
    }
    #endregion

    #region PlatformSubmit

    public static void InitBaseSubmitServerInfo(string areaID, string areaName)
    {
        // The area name passes through ParseNotice before it reaches the platform layer.
        PlatformInterface.SetAreaInfo(areaID, Database.ServerStrings.ParseNotice(areaName));
    }
    //提交进入游戏需要用到的额外数据
    public static void SubmitExtendData(PelnoTra.LocalPlayer lp)
    {
        try
        {
            // Requires lp and its props. It reports the account, the level (marked as a first
            // login), the server, the area, the gold balance, the role info and the guild name to
            // the platform and to TalkingData. The server label is serverid_name when a server is
            // selected, and otherwise the last-login id from PlayerSetting. Any exception is
            // logged, not rethrown.
            if (lp != null && lp.props != null)
            {
                //TD初始化账号信息
                PlatformHelper.TalkingDataInterface.tdgaSetAccount(LoginLogic.Instance.loginInfo.accountID.ToString());
                PlatformHelper.TalkingDataInterface.tdgaSetAccountType();
                PlatformHelper.TalkingDataInterface.tdgaSetAccountName(LoginLogic.Instance.loginInfo.accountName);
                SubmitExtendData_Level(lp, true);

                //TD初始化当前服务器
                GameLauncher.ServerListLauncher.LSInfo tempLSInfo = LoginLogic.Instance.loginInfo.selectedLSInfo;
                String logionServeridSTR = tempLSInfo != null ? tempLSInfo.serverid : PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_LastLoginLSID);
                PlatformHelper.TalkingDataInterface.tdgaSetGameServer(tempLSInfo != null ? string.Format("{0}_{1}", logionServeridSTR, tempLSInfo.name) : logionServeridSTR);

                InitBaseSubmitServerInfo(LoginLogic.Instance.loginInfo.selectedLSInfo.serverid, LoginLogic.Instance.loginInfo.selectedLSInfo.name);
                PlatformInterface.SetGameGoldBalance(lp.props.GetBaseProp<int>(RolebaseAttribute.BindGold));
                PlatformInterface.SetRoleInfo(lp.GetProp_Name(),			//角色名
                                              lp.GetProp_RoleID(),                  //角色id
                                              lp.GetProp_Career().ToString(),             //角色职业
                                              (int)lp.props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_PlayerForce),        //战斗力
                                              lp.props.GetBaseProp<int>(RolebaseAttribute.Diamond),  //当前绑定金额数
                                              lp.GetProp_Level());
                ULogFile.sharedInstance.LogEx(ULogFile.LF_RUNNINGLOG, "SubmitExtendData DealMessage PDT_TOTAL_ENTERGAME");
                PlatformInterface.DealMessage(PLATFORM_DEAL_TYPE.PDT_TOTAL_ENTERGAME, string.Empty);
                ULogFile.sharedInstance.LogEx(ULogFile.LF_RUNNINGLOG, "SubmitExtendData DealMessage PDT_WEBTOTAL");
                PlatformInterface.DealMessage(PLATFORM_DEAL_TYPE.PDT_WEBTOTAL, string.Empty);
                PlatformInterface.SetGameUnionName(lp.props.GetBaseProp<string>(RolebaseAttribute.GuildName));
            }
            else
            {
                ULogFile.sharedInstance.LogErrorEx(ULogFile.LF_RUNNINGLOG, "SubmitExtendData FAILED : LocalPlayer Not Inited");
            }
        }
        catch (Exception exp)
        {
            ULogFile.sharedInstance.LogErrorEx(ULogFile.LF_RUNNINGLOG, string.Format("SubmitExtendData FAILED : error:{0}", exp.ToString()));
        }

    }

    public static void SubmitExtendData_Level(PelnoTra.Player localPlayer, bool firstLogin = false)
    {
        try
        {
            // Players that are not local are ignored. A first login prefixes the level with #, so
            // level 12 is sent as #12, and later changes are sent as plain 12.
            PelnoTra.LocalPlayer lplayer = localPlayer as PelnoTra.LocalPlayer;
            if (lplayer != null)
            {
                int level = lplayer.GetProp_Level();
                PlatformInterface.DealMessage(PLATFORM_DEAL_TYPE.PDT_LEVEL_CHANGE, !firstLogin ? level.ToString() : "#" + level.ToString());
                PlatformHelper.TalkingDataInterface.tdgaSetLevel(level);
            }
        }
        catch (Exception exp)
        {
            ULogFile.sharedInstance.LogErrorEx(ULogFile.LF_RUNNINGLOG, string.Format("SubmitExtendData_Level FAILED : error:{0}", exp.ToString()));
        }
    }

    //根据需求变更公会相关设定
    public static void SubmitExtendData_SetGameUnionName(PelnoTra.Character owner, RolebaseAttribute type, string name)
    {
        // Reports only guild-name changes, and only those of the local player.
        if (type == RolebaseAttribute.GuildName && owner.IsLocalPlayer())
        {
            PelnoTra.LocalPlayer lplayer = owner as PelnoTra.LocalPlayer;
            if (lplayer != null)
            {
                PlatformInterface.SetGameUnionName(name);
            }
        }
    }
    #endregion

    #region GameSettingLoacalLoad
    public override void Initialize()
    {
        // Loads every local setting and applies it as soon as the singleton initializes.
        InitGameSettingLocalData();
    }
    public Dictionary<GameSettingLocalSave, int> InitGameSettingLocalData()
    {
        // Builds the cache once. For each type, it reads the stored PlayerPrefs value or its
        // default and applies it through ImplementLocalDataFunc. The dictionary is assigned before
        // the loop, so setters that read other settings during the loop get the cache instead of
        // restarting initialization. Later calls just return the cache.
        InitGameSettingLocalEnum();
        if (ms_gameSettingLocalEnum != null && ms_gameSettingLocalSave == null)
        {
            ms_gameSettingLocalSave = new Dictionary<GameSettingLocalSave, int>();
            for (int i = 0; i < ms_gameSettingLocalEnum.Count; i++)
            {
                GameSettingLocalSave tempEnum = ms_gameSettingLocalEnum[i];

                int value = GetLocalData_AutoCheckDefault(tempEnum);
                ImplementLocalDataFunc(tempEnum, value);
            }
        }
        return ms_gameSettingLocalSave;
    }

    static List<GameSettingLocalSave> InitGameSettingLocalEnum()
    {
        // Lists the values 0..Count-1 in order. It is built once and kept across
        // UnInitGameSettingLocalData.
        if (ms_gameSettingLocalEnum == null)
        {
            ms_gameSettingLocalEnum = new List<GameSettingLocalSave>();
            for (int i = 0; i < (int)GameSettingLocalSave.Count; i++)
            {
                GameSettingLocalSave curEnum = (GameSettingLocalSave)i;
                if (ms_gameSettingLocalEnum.IndexOf(curEnum) == -1)
                {
                    ms_gameSettingLocalEnum.Add((GameSettingLocalSave)i);
                }
            }
        }
        return ms_gameSettingLocalEnum;
    }

    public void UnInitGameSettingLocalData()
    {
        // Clears and nulls the cache, drops the death data and resets the SetPlayerALL snapshot to
        // -1.
        if (ms_gameSettingLocalSave != null)
        {
            ms_gameSettingLocalSave.Clear();
            ms_gameSettingLocalSave = null;
        }
        playerReviveData = null;
        deadInfo = null;
        tempData_Player_OtherPlayerNames = -1;
        tempData_Player_OtherPlayerSpecialEffects = -1;
        tempData_Player_OtherPlayerPets = -1;
        tempData_GameSetting_PlayerShowMaximum = -1;
    }
    public void ResetGameSettingLocalData()
    {
        // Resets every local type to its default and applies it, without writing to PlayerPrefs;
        // the defaults reach disk only on the next SaveData.
        Dictionary<GameSettingLocalSave, int> tempSettingDict = gameSettingLocalSave;
        List<GameSettingLocalSave> allSetLocal = gameSettingLocalEnum;
        if (tempSettingDict != null && allSetLocal != null)
        {
            for (int i = 0; i < allSetLocal.Count; i++)
            {
                GameSettingLocalSave tempSavedData = allSetLocal[i];
                int checkDefault = GetDefaultLocalValue(tempSavedData);
                SaveLocalData(tempSavedData, checkDefault, false);
                ImplementLocalDataFunc(tempSavedData, checkDefault);
            }
        }
    }
    /// <summary>
    /// On first access, reading gameSettingLocalSave runs the full load-and-apply pass of
    /// InitGameSettingLocalData.
    /// </summary>
    public Dictionary<GameSettingLocalSave, int> gameSettingLocalSave { get { return GameSettingData.Instance.InitGameSettingLocalData(); } }
    public List<GameSettingLocalSave> gameSettingLocalEnum { get { return InitGameSettingLocalEnum(); } }
    public void SaveLocalData(GameSettingLocalSave type, int value, bool saveToDisk = false)
    {
        // With saveToDisk, the value is written under the enum name and PlayerPrefs is flushed.
        // The cache is updated only when it exists.
        if (saveToDisk)
        {
            PlayerPrefs.SetInt(type.ToString(), value);
            PlayerPrefs.Save();
        }
        if (ms_gameSettingLocalSave != null)
        {
            ms_gameSettingLocalSave[type] = value;
        }
    }

    int GetLocalData(GameSettingLocalSave type, int defaultValue = ms_commonDefault)
    {
        // Goes through gameSettingLocalSave, so the first read from anywhere initializes all
        // settings. A cached value wins. Otherwise PlayerPrefs is read with defaultValue (1 unless
        // given) and the result is cached. Returns 1 if no cache exists.
        int ret = ms_commonDefault;
        Dictionary<GameSettingLocalSave, int> tempSettingDict = GameSettingData.Instance.gameSettingLocalSave;
        if (tempSettingDict != null)
        {
            if (!tempSettingDict.TryGetValue(type, out ret))
            {
                ret = PlayerPrefs.GetInt(type.ToString(), defaultValue);
                tempSettingDict[type] = ret;
            }
        }
        return ret;
    }

    int GetLocalData_AutoCheckDefault(GameSettingLocalSave type)
    {
        // Like GetLocalData, but falls back to the ms_defaultLocalSetting default and does not
        // trigger initialization; returns 1 when the cache is null. Example: on a first run,
        // GameSetting_PlayerShowMaximum gives 5.
        int ret = ms_commonDefault;
        if (ms_gameSettingLocalSave != null)
        {
            if (!ms_gameSettingLocalSave.TryGetValue(type, out ret))
            {
                ret = PlayerPrefs.GetInt(type.ToString(), GetDefaultLocalValue(type));
                ms_gameSettingLocalSave[type] = ret;
            }
        }
        return ret;
    }

    int GetDefaultLocalValue(GameSettingLocalSave type)
    {
        int value;
        // Returns the table default, or 1 for a type not listed.
        return !ms_defaultLocalSetting.TryGetValue(type, out value) ? ms_commonDefault : value;
    }
    #endregion
}
