// Stand-in for the Umeng analytics SDK (Umeng.Analytics, with the game-analytics enums in namespace Umeng.GA): nothing
// is sent; each call is logged with its arguments.
using System.Collections.Generic;
using UnityEngine;

namespace Umeng.GA
{
    public enum PaySource
    {
        AppStore = 1,
    }

    public enum BonusSource
    {
        玩家赠送 = 1,
        系统赠送,
    }
}

namespace Umeng
{
    /// <summary>Events, the signed-in profile, and the game analytics: levels, the player's level, payments, purchases, use of items and bonuses.</summary>
    public class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            // The app key is neither used nor logged here, whereas the real SDK needs it to start
            // its analytics session; in this stub no session starts.
            Log("StartWithAppKeyAndChannelId", channelId);
        }

        public static void Event(string eventId)
        {
            Log("Event", eventId);
        }

        public static void Event(string eventId, string label)
        {
            Log("Event", eventId, label);
        }

        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            Log("Event", eventId, cn.sharesdk.unity3d.MiniJSON.jsonEncode(attributes));
        }

        public static void ProfileSignIn(string userId)
        {
            Log("ProfileSignIn", userId);
        }

        public static void ProfileSignOff()
        {
            Log("ProfileSignOff");
        }

        public static void StartLevel(string level)
        {
            Log("StartLevel", level);
        }

        public static void FinishLevel(string level)
        {
            Log("FinishLevel", level);
        }

        public static void FailLevel(string level)
        {
            Log("FailLevel", level);
        }

        public static void SetUserLevel(int level)
        {
            Log("SetUserLevel", level);
        }

        public static void Pay(double cash, GA.PaySource source, double coin)
        {
            Log("Pay", cash, source, coin);
        }

        public static void Buy(string item, int amount, double price)
        {
            Log("Buy", item, amount, price);
        }

        public static void Use(string item, int amount, double price)
        {
            Log("Use", item, amount, price);
        }

        public static void Bonus(string item, int amount, double price, GA.BonusSource source)
        {
            Log("Bonus", item, amount, price, source);
        }

        static void Log(string call, params object[] args)
        {
            Debug.Log("[Umeng] " + call + (args.Length > 0 ? " " + string.Join(" ", args) : ""));
        }
    }
}
