/*
 * Thin static wrappers over Umeng Analytics. The level, currency and account calls pass their
 * arguments straight on, turning enum items into their names with ToString. RecordToUmeng builds
 * an event name and an optional label.
 */
using Umeng;

namespace Client
{
    /// <summary>
    /// 友盟数据统计
    /// Hands the game's analytics events to Umeng.
    /// </summary>
    public static class DataRecord
    {
        /// <summary>
        /// Sends the event named after the record type. Extra values become its label, joined with
        /// "_" in order, e.g. (CODE_LEVEL_STARS, "1", "2", 3) gives the label "1_2_3".
        /// </summary>
        public static void RecordToUmeng(DATA_RECORD_TYPE type, params object[] args)
        {
            // With no extra values the event is sent without a label.
            if (args == null || args.Length == 0)
            {
                Analytics.Event(type.ToString());
                return;
            }
            string[] values = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                // A null value becomes an empty part, so (X, null, 2) gives the label "_2".
                values[i] = args[i] == null ? string.Empty : args[i].ToString();
            }
            Analytics.Event(type.ToString(), string.Join("_", values));
        }

        #region 关卡
        public static void StartLevel(string level)
        {
            Analytics.StartLevel(level);
        }

        public static void FinishLevel(string level)
        {
            Analytics.FinishLevel(level);
        }

        public static void FailLevel(string level)
        {
            Analytics.FailLevel(level);
        }

        public static void SetUserLevel(int level)
        {
            Analytics.SetUserLevel(level);
        }
        #endregion

        #region 虚拟币
        /// <summary>
        /// 充值
        /// </summary>
        /// <param name="price">付款金额</param>
        /// <param name="source">支付渠道</param>
        /// <param name="amount">获得的数量</param>
        public static void Pay(int price, int source, int amount)
        {
            // The int is cast straight to PaySource, so callers pass that enum's numeric value.
            Analytics.Pay(price, (Umeng.GA.PaySource)source, amount);
        }

        /// <summary>
        /// The item's enum name is the item id sent to Umeng.
        /// </summary>
        public static void Buy(REWARDITEMTYPE item, int count, int price)
        {
            Analytics.Buy(item.ToString(), count, price);
        }

        /// <summary>
        /// Unlike Buy and Bonus, price here is a double.
        /// </summary>
        public static void Use(REWARDITEMTYPE item, int count, double price)
        {
            Analytics.Use(item.ToString(), count, price);
        }

        public static void Bonus(REWARDITEMTYPE item, int count, int price, Umeng.GA.BonusSource source)
        {
            Analytics.Bonus(item.ToString(), count, price, source);
        }
        #endregion

        #region 账号
        /// <summary>
        /// 登录，以玩家id统计
        /// </summary>
        public static void ProfileSignIn()
        {
            // Reads UserId from DataManager, so this must be called after the player data is
            // filled.
            Analytics.ProfileSignIn(TSingleton<DataManager>.Singleton.playerData.UserId);
        }

        public static void ProfileSignOff()
        {
            Analytics.ProfileSignOff();
        }
        #endregion
    }
}
