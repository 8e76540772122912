/*
 * Forwards game statistics calls from Unity to static methods of a Java class on Android. Each
 * public tdga method except tdgaOnStart passes its arguments through callSdkApi under its own
 * name. The Java side therefore needs a static method with that name and matching parameter types.
 * Failures are written to the running log rather than thrown, so the caller carries on.
 */
using System;
using UnityEngine;

namespace PlatformHelper
{
    public class CPFCThirdStatistics 
    {
        // 渠道-统计二次封装入口
        private const String SDK_JAVA_CLASS = "com.ixdanex.selrifen.sdk.takingdata.api.ThirdStats";

        /// <summary>
        /// Opens the Java class anew for each call and disposes it through using afterwards. Any
        /// exception from the lookup or the call is caught and logged with its full text.
        /// </summary>
        private static void callSdkApi(String apiName, params object[] args)
        {
            try
            {
                Log("Unity3D [" + SDK_JAVA_CLASS + " . " + apiName + "] calling...");
                using (AndroidJavaClass aJC = new AndroidJavaClass(SDK_JAVA_CLASS))
                {
                    if (aJC != null) aJC.CallStatic(apiName, args);
                    else
                    {
                        Log("Unity3D [" + apiName + "] Call FAILED!!, Can not find " + SDK_JAVA_CLASS);
                    }
                }
            }
            catch (Exception e)
            {
                Log("CPFCThirdStatistics.callSdkApi Exception : " + e.ToString());
            }
        }

        /// <summary>
        /// Left empty, so nothing reaches the Java side.
        /// </summary>
        public static void tdgaOnStart(string appid, string channel)
        {//不需要初始化
        }

        public static void tdgaSetAccount(string accountId)
        {
            callSdkApi("tdgaSetAccount", accountId);
        }

        public static void tdgaSetAccountType(int accountType)
        {
            callSdkApi("tdgaSetAccountType", accountType);
        }

        public static void tdgaSetAccountName(string name)
        {
            callSdkApi("tdgaSetAccountName", name);
        }

        public static void tdgaSetLevel(int level)
        {
            callSdkApi("tdgaSetLevel", level);
        }

        public static void tdgaSetGender(int gender)
        {
            callSdkApi("tdgaSetGender", gender);
        }

        public static void tdgaSetAge(int age)
        {
            callSdkApi("tdgaSetAge", age);
        }

        public static void tdgaSetGameServer(string gameServer)
        {
            callSdkApi("tdgaSetGameServer", gameServer);
        }

        /// <summary>
        /// The arguments cross in this order, with both amounts as doubles and the other four as
        /// strings.
        /// </summary>
        public static void tdgaOnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType,
            double virtualCurrencyAmount, string paymentType)
        {
            callSdkApi("tdgaOnChargeRequest", orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount,
                     paymentType);
        }

        public static void tdgaOnChargeSuccess(string orderId)
        {
            callSdkApi("tdgaOnChargeSuccess", orderId);
        }

        public static void tdgaOnReward(double virtualCurrencyAmount, string reason)
        {
            callSdkApi("tdgaOnReward", virtualCurrencyAmount, reason);
        }

        public static void tdgaOnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
        {
            callSdkApi("tdgaOnPurchase", item, itemNumber, priceInVirtualCurrency);
        }

        public static void tdgaOnUse(string item, int itemNumber)
        {
            callSdkApi("tdgaOnUse", item, itemNumber);
        }

        public static void tdgaOnBegin(string missionId)
        {
            callSdkApi("tdgaOnBegin", missionId);
        }

        public static void tdgaOnCompleted(string missionId)
        {
            callSdkApi("tdgaOnCompleted", missionId);
        }

        public static void tdgaOnFailed(string missionId, string cause)
        {
            callSdkApi("tdgaOnFailed", missionId, cause);
        }

        public static void tdgaOnEvent(string eventId, string jsonEventData)
        {
            callSdkApi("tdgaOnEvent", eventId, jsonEventData);
        }

        /// <summary>
        /// Each message, including the "calling..." line written before every call, goes to the log
        /// file under the RunningLog tag.
        /// </summary>
        private static void Log(string msg)
        {
            Common.ULogFile.sharedInstance.LogEx("RunningLog", msg);
        }
    }
}
