// Stand-in for the platform SDK's Java side (com.velbedor.PlatformInterface), which the client calls
// through the Android bridge (stubs/UnityEngine/Android.cs hands a static call on that class to this
// one) and which answers through Unity messages to the client's SDK object. It answers two calls:
// the pay list, the packs of PayList.json of the category asked, and a pay, which makes an order and
// answers it unpaid (no access token). Any other call answers nothing, as the bridge does.
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;

namespace com.velbedor
{
    public static class PlatformInterface
    {
        static int s_orders;

        public static void getPayList(bool isStrangeRefresh, string category)
        {
            JsonArray packs = new JsonArray();
            using (Stream file = typeof(PlatformInterface).Assembly.GetManifestResourceStream("PlatformSdk.PayList.json"))
            {
                foreach (JsonNode pack in JsonNode.Parse(file).AsArray())
                {
                    if (category.Length == 0 || (string)pack["category"] == category)
                    {
                        packs.Add(pack.DeepClone());
                    }
                }
            }
            Answer("getPayListCallback", new JsonObject { ["payListResult"] = packs.ToJsonString() });
        }

        public static void doSdkPay(string type, string itemid, string itemName, int num, float money, short balance, string extData, string exData2)
        {
            string order = "sdk-" + ++s_orders;
            Debug.Log(string.Format("platform SDK: pay {0} x {1} ({2} {3}) -> order {4}, unpaid", num, itemid, money, type, order));
            Answer("payCallback", new JsonObject { ["billNo"] = order, ["accessToken"] = string.Empty });
        }

        /// <summary>The answer sent to the client's SDK object, as the SDK's UnitySendMessage does.</summary>
        static void Answer(string method, JsonObject answer)
        {
            GameObject receiver = GameObject.Find("SDK_Object");
            if (receiver != null)
            {
                receiver.SendMessage(method, answer.ToJsonString());
            }
        }
    }
}
