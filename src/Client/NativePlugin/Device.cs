/*
 * Gives default device queries and actions as virtual members. Most return fixed values such as
 * false, "Editor", empty strings or 0, or only log a message. The identifier comes from Unity's
 * SystemInfo, the MAC address from .NET's network interfaces, and the URL connection from
 * Platform. Received SMS codes go to whatever handler is assigned to onSMSReciveSucc.
 */
using System;
using System.Net.NetworkInformation;
using UnityEngine; 

namespace Client.NativePlugin
{
    public class Device : MonoBehaviour
    {
        //短信接收事件
        public delegate void OnSMSReciveSucc(string code);
        /// <summary>
        /// A single delegate field: plain assignment replaces any earlier handler, while += chains
        /// handlers.
        /// </summary>
        public OnSMSReciveSucc onSMSReciveSucc;
        public virtual bool IsLowDevice()
        {
            return false;
        }

        public virtual string GetDeviceName()
        {
            return "Editor";
        }

        public virtual string GetIdentifier()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        public virtual string GetMacAddress() {
            string MAC = "";
            try
            {
                // Each adapter's description is logged. The loop stops at the first adapter that
                // is described as en0 or has a non-empty physical address, and that adapter's
                // address is returned. An empty string results when no adapter qualifies or
                // enumeration throws.
                foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                {
                    UnityEngine.Debug.Log(adapter.Description);
                    if (adapter.Description == "en0") {
                        MAC = adapter.GetPhysicalAddress().ToString();
                        break;
                    }
                    else
                    {
                        MAC = adapter.GetPhysicalAddress().ToString();
                        if (MAC != "")
                            break;
                    }
                }
            }
            catch (System.Exception e) {
                LogManager.LogException(e);
            }
            return MAC;
        }

        public virtual string GetTotalMemory()
        {
            return string.Empty;
        }

        public virtual string GetAvailMemory()
        {
            return string.Empty;
        }

        public virtual uint GetWifiIP()
        {
            return 0;
        }

        public virtual uint GetWifiNetMask()
        {
            return 0;
        }

        public virtual void RestartApp()
        {
        }

        public virtual void InstallApp(string appPath, string appFileName)
        {
            LogManager.Log("Android Only.");
        }

        public virtual bool SelectMarket(string appPackageName, string marketPackageName)
        {
            LogManager.Log("SelectMarket Only.");
            return false;
        }

        public virtual void OpenAppStore(string url)
        {
            LogManager.Log("ios only!");
        }

        public virtual void OnReciveSMS(string code)
        {
            // Does nothing when no handler is assigned.
            if (onSMSReciveSucc != null)
            {
                onSMSReciveSucc(code);
            }
        }

        public virtual void OpenReciveSMS() {
            LogManager.Log("Android Only.");
        }

        public virtual string GetURLConnection()
        {
           return Platform.GetURLConnection();
        }
    }
}
