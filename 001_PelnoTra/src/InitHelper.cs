using UnityEngine;
using Common;
using PlatformHelper;

public static class InitHelper
{
    private const string SDK_JAVA_CLASS = "com.ixdanex123.ares.UnityPlayerNativeActivity";

    private static bool m_showFPS = false;
    private static bool m_showPlayerPos = false;

    public static bool showFPS
    {
        get { return m_showFPS; }
    }

    public static bool showPlayerPos
    {
        get { return m_showPlayerPos; }
    }

    private static PlatformInterface m_platformSDK;

    public static void InitLocalCfg()
    {

    }

    public static void InitSDK()
    {
        //加载平台组件
        Transform root = Common.Root.root;
        Transform sdkObj = root.FindChild("SDK_Object");
        if (sdkObj == null)
        {
            sdkObj = (new GameObject("SDK_Object")).transform;
            sdkObj.parent = root;
        }

        m_platformSDK = Common.UnityUtils.RequireComponent<PlatformInterface>(sdkObj.gameObject);
    }
    private static void callSdkApi(string apiName, params object[] args)
    {
        ULogFile logFile = ULogFile.sharedInstance;
        logFile.Log("Unity3D " + apiName + " calling...");
#if UNITY_ANDROID
        using (AndroidJavaClass jc = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            jc.CallStatic(apiName, args);
        }
#endif
    }
}
