/*
 * Connects the game to a Java-side platform SDK and a crash-reporting library through Unity's
 * AndroidJavaClass and AndroidJavaObject, and also holds a small PlayerCareer helper that maps
 * career ids to sprite names and job names. Fire-and-forget calls go through callSdkApi, which
 * looks up SDK_JAVA_CLASS on every call and logs and swallows any exception. Calls that return a
 * value, such as Login, GetPlatformID or ExitGame, use the class directly and let exceptions reach
 * the caller. Results of asynchronous SDK work (login, logout, pay, pay list) come back as string
 * messages to instance methods of this MonoBehaviour, which pass them on to LoginLogic and
 * RechargeData. Threshold tables map level or pet counts to achievement ids for the game-center
 * calls, and the crash-reporter calls share one Java object that is fetched the first time it is
 * needed.
 */
using Common;
using Game;
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PlayerCareer
{
    /// <summary>
    /// The int is cast to Career, so any value other than the five handled careers falls to the
    /// default branch and yields string.Empty.
    /// </summary>
    public static string GetCareerHead(int career)
    {
        switch ((Career)career)
        {
            case Career.Magician:
                return "player_wizard";
            case Career.SoulReaper:
                return "player_devil";
            case Career.Knight:
                return "player_knight";
            case Career.Bravo:
                return "player_ass";
            case Career.Mechanic:
                return "player_pn";
            default:
                break;
        }
        return string.Empty;
    }
    /// <summary>
    /// Uses the same career switch as GetCareerHead, but the icon numbers do not follow the case
    /// order (Magician is ClassIcon3), so edit each pair together.
    /// </summary>
    public static string GetCareerHeadIcon(int career)
    {
        switch ((Career)career)
        {
            case Career.Magician:
                return "ClassIcon3";
            case Career.SoulReaper:
                return "ClassIcon1";
            case Career.Knight:
                return "ClassIcon2";
            case Career.Bravo:
                return "ClassIcon4";
            case Career.Mechanic:
                return "ClassIcon5";
            default:
                break;
        }
        return string.Empty;
    }
    public static string GetCareerName(int career)
    {
        // Reads the job name from the PlayerDesc row keyed by the career id; a missing row gives
        // string.Empty instead of null.
        Database.PlayerDesc pd = Database.PlayerDesc.Get(career);
        if (pd != null)
        {
            return pd.jobname;
        }
        return string.Empty;
    }
}

public class PlatformInterface : MonoBehaviour
{
    /// <summary>
    /// Every platform SDK call in this class resolves this Java class by name, so it must match the
    /// class shipped on the Java side.
    /// </summary>
    private const string SDK_JAVA_CLASS = "com.velbedor.PlatformInterface";

    /// <summary>
    /// The crash reporter's class and method names; the methods are called on the object returned
    /// by the class's static Instance method in DoThirdCrashVoidCallFunc.
    /// </summary>
    private const string _ThirdCrash_Package = "com.ixdanex.selrifen.sdk.crash.api.ThirdCrash";
    private const string _ThirdCrash_Function_reportCatchedException = "reportCatchedException";
    private const string _ThirdCrash_Function_setCrashUserId = "setCrashUserId";
    private const string _ThirdCrash_Function_log = "log";

    //随机人物等级成就
    static Dictionary<int, string> IosRoleLevelAchievement = new Dictionary<int, string> 
    { 
        {5, "ft_lv_05"}, 
        {10, "ft_lv_10"}, 
        {15, "ft_lv_15"}, 
        {20, "ft_lv_20"}, 
        {25, "ft_lv_25"},
        {30, "ft_lv_30"},
        {35, "ft_lv_35"},
        {40, "ft_lv_40"},
        {45, "ft_lv_45"},
        {50, "ft_lv_50"},
        {55, "ft_lv_55"},
        {60, "ft_lv_60"},
    };
    //战灵数量成就
    static Dictionary<int, string> IosPetNumAchievement = new Dictionary<int, string> 
    { 
        {1, "ft_pet_01"}, 
        {4, "ft_pet_04"},
        {7, "ft_pet_07"},
        {10, "ft_pet_10"},
        {13, "ft_pet_13"},
        {16, "ft_pet_16"},
        {19, "ft_pet_19"},
        {22, "ft_pet_22"},
        {25, "ft_pet_25"},
        {28, "ft_pet_28"},
        {31, "ft_pet_31"},
    };

    /// <summary>
    /// Keys are role levels in steps of 5 up to 60; GameCenterReportScore unlocks every entry whose
    /// key is at or below the reported level.
    /// </summary>
    static Dictionary<int, string>  AndroidRoleLevelAchievement = new Dictionary<int, string>
    {
        {5	,	"GPGS_ACHIEVEMENT_LEVEL_05"},
        {10	,	"GPGS_ACHIEVEMENT_LEVEL_10"},
        {15	,	"GPGS_ACHIEVEMENT_LEVEL_15"},
        {20	,	"GPGS_ACHIEVEMENT_LEVEL_20"},
        {25	,	"GPGS_ACHIEVEMENT_LEVEL_25"},
        {30	,	"GPGS_ACHIEVEMENT_LEVEL_30"},
        {35	,	"GPGS_ACHIEVEMENT_LEVEL_35"},
        {40	,	"GPGS_ACHIEVEMENT_LEVEL_40"},
        {45	,	"GPGS_ACHIEVEMENT_LEVEL_45"},
        {50	,	"GPGS_ACHIEVEMENT_LEVEL_50"},
        {55  ,  "GPGS_ACHIEVEMENT_LEVEL_55"},
        {60  ,  "GPGS_ACHIEVEMENT_LEVEL_60"},
    };

    /// <summary>
    /// Keys are pet counts from 1 to 31 in steps of 3; GameCenterUpdateAchievement unlocks every
    /// entry whose key is at or below the pet count.
    /// </summary>
    static Dictionary<int, string> AndroidPetNumAchievement = new Dictionary<int, string> 
    { 
        {1, "GPGS_ACHIEVEMENT_PET_01"}, 
        {4, "GPGS_ACHIEVEMENT_PET_04"},
        {7, "GPGS_ACHIEVEMENT_PET_07"},
        {10, "GPGS_ACHIEVEMENT_PET_10"},
        {13, "GPGS_ACHIEVEMENT_PET_13"},
        {16, "GPGS_ACHIEVEMENT_PET_16"},
        {19, "GPGS_ACHIEVEMENT_PET_19"},
        {22, "GPGS_ACHIEVEMENT_PET_22"},
        {25, "GPGS_ACHIEVEMENT_PET_25"},
        {28, "GPGS_ACHIEVEMENT_PET_28"},
        {31, "GPGS_ACHIEVEMENT_PET_31"},
    };

    /// <summary>
    /// Caches the crash reporter's Java object after its first successful fetch; while it is null,
    /// each crash call tries the fetch again.
    /// </summary>
    private static AndroidJavaObject m_ThirdCrashInstance = null;

    /// <summary>
    /// One fixed achievement id for each achievement_type, looked up by GPGSIdsAchievement.
    /// </summary>
    static Dictionary<achievement_type, string> DICKorAchievementID = new Dictionary<achievement_type, string>
    {
        {achievement_type.Level,"GPGS_ACHIEVEMENT_KOR_LEVEL"},
        {achievement_type.Sign,"GPGS_ACHIEVEMENT_KOR_SIGN"},
        {achievement_type.JoinLegion,"GPGS_ACHIEVEMENT_KOR_JOIN_LEGION"},
        {achievement_type.JoinSoulpartner,"GPGS_ACHIEVEMENT_KOR_JOIN_SOULPARTNER"},
        {achievement_type.KillMonster,"GPGS_ACHIEVEMENT_KOR_KILL_MONSTER"},
        {achievement_type.LuckyCoin,"GPGS_ACHIEVEMENT_KOR_LUCKY_COIN"},
        {achievement_type.MisionNum,"GPGS_ACHIEVEMENT_KOR_MISSION_NUM"},
        {achievement_type.PetStar,"GPGS_ACHIEVEMENT_KOR_PET_STAR"},
        {achievement_type.Strengthen,"GPGS_ACHIEVEMENT_KOR_STRENGTHEN"},
        {achievement_type.UploadPhoto,"GPGS_ACHIEVEMENT_KOR_UPLOAD_PHOTO"},
        {achievement_type.Gemstone,"GPGS_ACHIEVEMENT_KOR_GEMSTONE"},
        {achievement_type.FriendNum,"GPGS_ACHIEVEMENT_KOR_FRIEND_NUM"},
        {achievement_type.FriendImpression,"GPGS_ACHIEVEMENT_KOR_FRIEND_IMPRESSION"},
        {achievement_type.Copyclearance,"GPGS_ACHIEVEMENT_KOR_COPY_CLEARANCE"},
        {achievement_type.ClickLike,"GPGS_ACHIEVEMENT_KOR_CLICK_LIKE"},
        {achievement_type.Goldcoins,"GPGS_ACHIEVEMENT_KOR_GOLD_COINS"},
        {achievement_type.integral,"GPGS_ACHIEVEMENT_KOR_INTEGRAL"},
        {achievement_type.MountCollection,"GPGS_ACHIEVEMENT_KOR_MOUNT_COLLECTION"},
        {achievement_type.KillBoss,"GPGS_ACHIEVEMENT_KOR_KILL_BOSS"},
        {achievement_type.Recast,"GPGS_ACHIEVEMENT_KOR_RECAST"},
        {achievement_type.LatestFashion,"GPGS_ACHIEVEMENT_KOR_LATEST_FASHION"},
    };

    //通通都可以这样调用
    private static void callSdkApi(string apiName, params object[] args)
    {
        // The name is logged before the call, so the log shows the attempt even when the call then
        // throws.
        ULogFile.sharedInstance.Log(String.Concat(new string[] { "Unity3D ", apiName, " calling..." }));

        // A new AndroidJavaClass is created and disposed on each call. Any exception, such as a
        // missing Java method, is logged under "TD" and swallowed, so callers cannot tell whether
        // the call happened.
        try
        {
            using (var androidJavaClass = new AndroidJavaClass(SDK_JAVA_CLASS))
            {
                if (androidJavaClass != null)
                {
                    // args is forwarded as is, so the Java method must take the same number of
                    // arguments, of the same types, in the same order.
                    androidJavaClass.CallStatic(apiName, args);
                }
            }
        }
        catch (Exception ex)
        {
            ULogFile.sharedInstance.LogEx("TD", ex.ToString());
        }
    }

    //初始化第三方sdk
    public static void initThirdSdk()
    {
        callSdkApi("initThirdSdk");
    }

    /// <summary>
    /// 平台登录
    /// </summary>
    /// <returns></returns>
    public static bool Login()
    {
        int loginResult;
        // Unlike callSdkApi there is no try/catch here, so a failing Java call throws to the
        // caller. Any nonzero result counts as success: 1 and -1 both return true.
        using (var androidJavaClass = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            loginResult = androidJavaClass.CallStatic<int>("doSdkLogin");
        }
        return (loginResult != 0);
    }

    /// <summary>
    /// 平台充值
    /// </summary>
    /// <param name="itemid">商品Id</param>
    /// <param name="itemName">商品名称</param>
    /// <param name="money">金额</param>
    /// <param name="extData">附带数据</param>
    public static void Pay(string itemid, string itemName, string type, int num, float money, string currency, string extData, string exData2 = null)
    {
        string debugMsg = string.Format(
            "Pay id = {0}, name = {1},  type = {2},  num = {3},  money = {4}, currency = {5} ,  ex = {6}, ex2 = {7}",
            itemid, itemName, type, num, money, currency, extData, exData2);
        Common.ULogFile.sharedInstance.Log(debugMsg);


        // balance is always 0 and is sent as a short. doSdkPay receives type first, then itemid,
        // itemName, num, money, balance, extData, exData2, which is not Pay's own parameter order,
        // so the Java signature must follow this list; exData2 defaults to null and is passed on
        // as null.
        short balance = 0;

        callSdkApi("doSdkPay"  , type, itemid, itemName, num , money , balance , extData , exData2);
    }

    public static void GetPayList(bool isStrangeRefresh, string category)
	{
        UnityEngine.Debug.Log("GetPayList:" + category);
        using (var androidJavaClass = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            // The string returned here is discarded; the list itself arrives later through
            // getPayListCallback.
            androidJavaClass.CallStatic<String>("getPayList", isStrangeRefresh, category);
        }
    }

    //苹果IOS补单
    public static void getOrderList(string serverId, string roleId)
    {
        var platName = Singleton<LocalVersion>.Instance.platformName;
        // If the platform name contains "yybao", serverId gets "_" and albumID appended, so "12"
        // is sent as "12_" followed by albumID; other platforms send serverId unchanged.
        bool ifFind = platName.IndexOf("yybao", 0)>=0;

       string albumID = "173001";

       if ( ifFind )
       {
           serverId = serverId +"_" + albumID;
       }

       ULogFile.sharedInstance.Log<string>("default",  Singleton<LocalVersion>.Instance.platformName+","+ serverId);

       callSdkApi("getOrderList", serverId, roleId);
    }

    //qihoo360 补单
    public static void payFeedback(string billNo)
    {
        callSdkApi("payFeedback", billNo);
    }

    public static void DealMessage(PLATFORM_DEAL_TYPE type, string mess)
    {
        // The enum is sent as its numeric value, so renumbering PLATFORM_DEAL_TYPE changes what
        // the Java side receives.
        callSdkApi("DealMessage",(int)type,mess);
    }

    //游戏切换账号
    public static void GameToPlatformLogout()
    {
        callSdkApi("GameToPlatformLogout");
    }

    //mi SDK需要特别参数
    public static void SetAreaInfo(string areaID,string areaName)
    {
        callSdkApi("SetAreaInfo", areaID, areaName);
    }

    //mi SDK需要特别参数
    public static void SetRoleInfo(string roleName, string roleID, string Profession, int Power, int Gold, int level)
    {
        // gameTime is read on every platform but sent only when the lowercased platform name
        // contains "uc", as a sixth ulong argument. Any name containing those two letters takes
        // that branch, so the Java side needs both a five-argument and a six-argument SetRoleInfo.
        ulong gameTime = GameTime.GetCurServeTime;

        string platformName = Singleton<LocalVersion>.Instance.platformName.ToLower();
        if (platformName.Contains("uc"))
        {
            callSdkApi("SetRoleInfo", roleName, roleID, Profession, Power, Gold, gameTime);
        }
        else
        {
            callSdkApi("SetRoleInfo", roleName, roleID, Profession, Power, Gold);
        }
    }

    public static void SetGameUnionName(string name)
    {
        callSdkApi("SetGameUnionName", name);
    }

    //mi SDK需要特别参数
    public static void SetGameGoldBalance(int gold)
    {
        callSdkApi("SetGameGoldBalance", gold);
    }

    public static int GetPlatformID()
    {
        // GetPlatformID, GetPlatformName, GetEveData, GetClientId, IsSupportUserCenter and
        // ExitGame all follow this pattern: a typed CallStatic with no exception handling, so
        // errors reach the caller.
        int platformId;
        using (var androidJavaClass = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            platformId = androidJavaClass.CallStatic<int>("GetPlatformID");
        }
        return platformId;
    }

    public static string GetPlatformName()
    {
        string channel;
        using (var androidJavaClass = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            channel = androidJavaClass.CallStatic<string>("getPlatformName");
        }
        return channel;
    }

    //mi SDK需要特别参数
    public static string GetEveData()
    {
        string eve;
        using (var androidJavaClass = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            eve = androidJavaClass.CallStatic<string>("getEveData");
        }
        return eve;
    }

    public static string GetClientId()
    {
        string cid;
        using (var androidJavaClass = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            cid = androidJavaClass.CallStatic<string>("getClientId");
        }
        return cid;
    }
	public static void DownloadClientURL()
	{
		callSdkApi("OpenDownloadUrl");
	}

    public static void FlurryTotalUI(string uiDefineName)
    {
        callSdkApi("FlurryTotal",uiDefineName);
    }


    public static void OpenUrlByBrowser(string url)
    {
        callSdkApi("openUrl", url);
    }

    #region UI:WebView
    public static void openWebView(int x, int y, int width, int height, string url)
    {
        // The Java side receives url first, then x, y, width and height, which is not the order of
        // this method's parameters.
        callSdkApi("openWebView", url, x, y, width, height);
    }

    public static void OpenWebView(string url)
    {
        // Unlike openWebView, this calls a different Java method and passes only the url, with no
        // position or size.
        callSdkApi("openWebViewActivity", url);
    }
    #endregion

    //游戏之外调用SDK退出
    public static int ExitGame()
    {
        int exitResult;
        using (var androidJavaClass = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            exitResult = androidJavaClass.CallStatic<int>("ExitGame");
        }
        return exitResult;
    }

    public static void FacebookInvitation()
    {
        callSdkApi("SelrifenFacebookInvitation");
    }
    public static void FacebookShare()
    {
        // Five empty strings are sent, so the Java method must accept five string arguments.
        callSdkApi("SelrifenFacebookShare", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
    }



    public static bool IsSupportUserCenter()
    {
        bool result;
        using (var androidJavaClass = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            result = androidJavaClass.CallStatic<bool>("IsSupportUserCenter");
        }
        return result;
    }

    public static void FinshGuideEvent()
    {
        try
        {
            callSdkApi("ralvilorTrackingFinshGuideEvent");
        }
        catch (System.Exception ex)
        {
            ULogFile.sharedInstance.LogError<System.Exception>(ex);
        }
    }

	//登陆成功回调
	void LoginSuccess(string msg)
    {
        // These private methods, each taking one string, are reached only by name through Unity's
        // message sending, so their names must stay in step with the sender on the Java side.
        Common.ULogFile.sharedInstance.Log("LoginSuccessCallback   " + msg);
        ULogFile.sharedInstance.LogEx("PlatformInterface.Log", "PlatformLogin --> LoginSuccessCallback");
		// DontDestroyOnLoad keeps this GameObject alive across scene loads, so later SDK messages
		// such as pay and logout still find a receiver.
		UnityEngine.Object.DontDestroyOnLoad(transform.gameObject);
        Singleton<LoginLogic>.Instance.OnPlatformLoginResult(msg);
    }
    //切换账号: 回到游戏登陆界面
    void PlatformToGameLogout(string msg)
    {
        Common.ULogFile.sharedInstance.Log("PlatformToGameLogout");
        // A platform-side logout is reported to the server with Logout_Platform before the game
        // returns to its start.
        LoginLogic.QuitToStartGame_NoticeServer(LogoutReason.Logout_Platform);

    }

    //登陆取消回调
    void LoginCancel(string msg)
    {
        Common.ULogFile.sharedInstance.Log("PlatformLogin : LoginCancel Msg : " + msg);
        Singleton<LoginLogic>.Instance.OnPlatformLoginCancel(msg);
    }

    //充值回调
    void payCallback(string msg)
    {
        Common.ULogFile.sharedInstance.Log("payCallback   " + msg);
        // The raw message is handed to RechargeData unparsed; parsing and validation happen there.
        RechargeData.OnPayCallback(msg);
    }

    //充值回调
    void getPayListCallback(string msg)
    {
        Common.ULogFile.sharedInstance.Log(msg);
        RechargeData.OnGetPayList(msg);
    }
 
    //GooglePlay游戏中心--记录玩家提交成功分数
    public static void submitGoogleGameLeaderBoardScore(long score, string googleGameLeaderboardID)
    {
        callSdkApi("submitGoogleGameLeaderBoardScore", score, googleGameLeaderboardID);
    }

    //GooglePlay游戏中心--玩家解锁游戏成就
    public static void unlockGoogleGameAchievements(float percent, string achievementsID)
    {
        //满足解锁条件
        if (percent == 100)
        {
            // Nothing is sent below exactly 100; GetAchievementPercent returns exactly 100 only
            // when the count matches a threshold key.
            callSdkApi("unlockGoogleGameAchievements", achievementsID);
        }
    }

    //启动谷歌游戏中心对话框
    public static void OpenGameCenter()
    {
        callSdkApi("showGoogleGameCenterDialog");
    }

    //GooglePlay 游戏中心等级汇报 提交分数/解锁成就
    public static void GameCenterReportScore(int roleLv)
    {
        // Submits the level to the fixed level leaderboard, then unlocks every level achievement
        // at or below roleLv. For example, level 23 sends 5, 10, 15 and 20, and earlier
        // achievements are sent again on each report.
        callSdkApi("submitGoogleGameLeaderBoardScore", roleLv, "GPGS_LEADERBOARD_LEVEL");

        foreach (var key in AndroidRoleLevelAchievement.Keys)
        {
            if (roleLv >= key)
            {
                callSdkApi("unlockGoogleGameAchievements", AndroidRoleLevelAchievement[key]);
            }
        }

    }

    //GooglePlay 游戏中心 战灵成就
    public static void GameCenterUpdateAchievement(int pet_num)
    {
        string achievementsID = string.Empty;
        // Every threshold reached is unlocked on each call: 8 pets sends the ids for 1, 4 and 7.
        foreach (var key in AndroidPetNumAchievement.Keys)
        {
            if (pet_num >= key)
            {
                achievementsID = AndroidPetNumAchievement[key];
                callSdkApi("unlockGoogleGameAchievements", achievementsID);
            }
        }
    }

    static float GetAchievementPercent(Dictionary<int, string> dic, int pet_num, ref string achievementsID)
    {
        float percent;
        // An exact key hit returns 100 with that key's id. Otherwise the loop finds the first key
        // above pet_num, relying on the keys being enumerated in ascending order as they were
        // added.
        if (dic.ContainsKey(pet_num))
        {
            percent = 100;
            achievementsID = dic[pet_num];

            return percent;
        }
        //拿到字典的数量长度
        int val = 0;
        foreach (var key in dic.Keys)
        {
            //通过字典的顺序来找到排序大于小于字典顺序的互换,通过点击的的数量进行完成任务百分比的比例
            if (pet_num > val && pet_num < key)
            {
                // pet_num 5 against keys 1, 4, 7 stops at key 7 (5 > 4 and 5 < 7): 5/7 rounds to
                // 0.7, giving about 70 and the id for 7. A count at or below 0, or above the last
                // key, returns 0 and leaves achievementsID unchanged.
                percent = (float)(System.Math.Round((float)pet_num / key, 1) * 100);
                achievementsID = dic[key];
                return percent;
            }
            val = key;
        }
        return 0;
    }

    /// <summary>
    /// **************************************第三方崩溃统计插件的接口 ********************************************************************
    /// </summary>
    /// <param name="name"></param>
    /// <param name="crash"></param>
    
    public static void reportCatchedException(string name, string crash)
    {
        DoThirdCrashVoidCallFunc(_ThirdCrash_Function_reportCatchedException, name, crash);
    }

    public static void setCrashUserId(string userid)
    {
        DoThirdCrashVoidCallFunc(_ThirdCrash_Function_setCrashUserId, userid);
    }

    public static void log(string tag, string type, string message)
    {
        DoThirdCrashVoidCallFunc(_ThirdCrash_Function_log, tag, type, message);
    }

    private static void DoThirdCrashVoidCallFunc(string funcName, params object[] paramsList)
    {
        ULogFile.sharedInstance.LogEx("default", "Called ThirdCrash." + funcName);
        try
        {
            // The Java object is fetched through the class's static Instance method and cached; if
            // the fetch gives null, the next call tries again.
            if (m_ThirdCrashInstance == null)
            {
                var androidJavaClass = new AndroidJavaClass(_ThirdCrash_Package);
                if (androidJavaClass != null)
                {
                    m_ThirdCrashInstance = androidJavaClass.CallStatic<AndroidJavaObject>("Instance");
                }
            }

            if (m_ThirdCrashInstance != null)
            {
                // A null or empty parameter list uses the no-argument Call, so a Java method
                // without parameters is matched.
                if (paramsList != null && paramsList.Length > 0)
                {
                    m_ThirdCrashInstance.Call(funcName, paramsList);
                }
                else
                {
                    m_ThirdCrashInstance.Call(funcName);
                }
            }
        }
        catch (Exception ex)
        {
            // Failures go only to Unity's error log; callers of the crash methods get no signal.
            Debug.LogError("ThirdCrash Exception : " + ex.ToString());
        }
    }
    /// <summary>
    /// **************************************Google Play游戏中心接口 ********************************************************************
    /// </summary>

    public static  void InitPlayGamesPlatform()
    {
    }

    /// <summary>
    /// **************************************第三方GooglePlay 账号认证, 成就接口 ********************************************************************
    /// </summary>
    public static void GPGSLogin()
    {
    }

    /// <summary>
    /// 执行解锁游戏成就任务的接口实现
    /// </summary>
    /// <param name="type"></param>
    public static void GPGSIdsAchievement(achievement_type type)
    {
        // Only platform names containing lowercase "google" qualify, since this check, unlike
        // SetRoleInfo's, does not lowercase first; the dictionary indexer needs type to be one of
        // DICKorAchievementID's keys.
        if (Singleton<LocalVersion>.Instance.platformName.Contains("google") && DICKorAchievementID[type] != null)
        {
            callSdkApi("unlockGoogleGameAchievements", DICKorAchievementID[type]);
            ULogFile.sharedInstance.LogEx("default", DICKorAchievementID[type]);
        }
    }
    /// <summary>
    /// 显示游戏中心面板
    /// </summary>
    public static void ShowAchievements()
    {
        // Uses the same case-sensitive "google" check as GPGSIdsAchievement, whereas
        // OpenGameCenter sends the same call with no platform check.
        if (Singleton<LocalVersion>.Instance.platformName.Contains("google"))
        {
            callSdkApi("showGoogleGameCenterDialog");
        }
    }

}
