/*
 * Resolves a host through a native iOS call that returns a '|'-separated reply. The tokens 'ipv4'
 * and 'ipv6' set the address family, with the last one winning, and every other non-blank token is
 * parsed as an address.
 */
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Selrifen.Core.Framework
{
    public class IOSIPV6
    {
        [DllImport("__Internal")]
           private static extern string IOSGetAddressInfo(string host);
        public static IPAddress[] ResolveIOSAddress(string host, out AddressFamily af)
        {
            af = AddressFamily.InterNetwork;
            string addressInfo = IOSGetAddressInfo(host);

            Debug.Log("IOSGetAddressInfo: " + addressInfo);
            // An 'ERROR' reply gives null and leaves the family as IPv4.
            if (addressInfo.StartsWith("ERROR"))
                return null;

            string[] strip_array = addressInfo.Split('|');
            List< IPAddress> ip_list = new List<IPAddress>();
            foreach (var x in strip_array)
            {
                // Blank tokens, such as the one after a trailing '|', are skipped; 'ipv6|::1|'
                // gives one address with family InterNetworkV6.
                if (string.IsNullOrEmpty(x.Trim()))
                    continue;
                
                switch (x)
                {
                    case "ipv6": af = AddressFamily.InterNetworkV6; break;
                    case "ipv4": af = AddressFamily.InterNetwork; break;
                    default: ip_list.Add(IPAddress.Parse(x)); break;
                }
            }
            return ip_list.ToArray();
        }
    }
}
