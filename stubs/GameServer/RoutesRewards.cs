// Stand-in for the game's own server: gifts, week sign-in, life tasks, invited friends, and the
// exchange of learning cards or coins for lives and level tutorial videos.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
    public partial class Server
    {
        const int RewardCoin = 1;
        const int RewardLife = 2;
        const int RewardCard = 3;
        const int WeekSignId = 1;

        void AddRewardRoutes()
        {
            Auth("/user/userPrize", UserPrize);
            Auth("/user/userSign", UserSign);
            Auth("/user/getPrize", GetPrize);
            Auth("/user/share", Share);
            Auth("/user/inviteLog", InviteLog);
            Auth("/product/lifeProduct", r => Ok("lifeProduct", LifeProducts.Select(p => J.Obj("cardCount", p[1], "lifeCount", p[2], "productId", p[0], "disCount", p[3]))));
            Auth("/product/mapBuyProduct", MapBuyProduct);
            Auth("/order/exchangeProduct", ExchangeProduct);
        }

        /// <summary>Life products: productId, learning cards, lives, discount in percent (80 is 20% off; 0 none).</summary>
        static readonly int[][] LifeProducts = { new[] { 201, 1, 1, 0 }, new[] { 202, 3, 5, 80 } };
        const int AllMapsProduct = 301;
        const int OneMapProduct = 302;

        static string Detail(params int[] typeCounts)
        {
            List<JsonData> items = new List<JsonData>();
            for (int i = 0; i + 1 < typeCounts.Length; i += 2)
            {
                if (typeCounts[i + 1] > 0)
                {
                    items.Add(J.Obj("type", typeCounts[i], "count", typeCounts[i + 1]));
                }
            }
            return J.Arr(items).ToJson();
        }

        /// <summary>The prize of a week sign-in day: coins on odd days, a life on even days, cards and coins on day 7.</summary>
        static int[] DayPrize(int day)
        {
            if (day == 7)
            {
                return new[] { RewardCard, 1, RewardCoin, 50 };
            }
            return day % 2 == 1 ? new[] { RewardCoin, 20 } : new[] { RewardLife, 1 };
        }

        static void Give(Account a, int type, int count)
        {
            switch (type)
            {
                case RewardCoin: a.Coins += count; break;
                case RewardLife: a.Lives += count; break;
                case RewardCard: a.Cards += count; break;
            }
        }

        JsonData Counters(Account a)
        {
            m_State.Refill(a);
            return Ok("coin", a.Coins, "lifeCount", a.Lives, "learningCard", a.Cards);
        }

        /// <summary>The gift packs not yet claimed.</summary>
        JsonData UserPrize(Req r)
        {
            return Ok("data", r.User.Prizes.Where(p => p.Status == 0).Select(p => J.Obj(
                "Id", p.Id, "Userid", r.User.Id, "Title", p.Title, "Prizedetail", Detail(RewardCoin, p.Coins, RewardCard, p.Cards, RewardLife, p.Lives),
                "Status", p.Status, "Addtime", Time(p.AddTime), "Gettime", "", "Reason", p.Reason)));
        }

        /// <summary>The week's sign-in; days is today's place in it. Once today is signed no week is sent, so no popup opens.</summary>
        JsonData UserSign(Req r)
        {
            Account a = r.User;
            if (a.SignDate == DateTime.Today)
            {
                return Ok("days", a.SignDays);
            }
            if (a.SignDays >= 7)
            {
                a.SignDays = 0;
            }
            DateTime monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
            JsonData week = J.Obj("Id", WeekSignId, "Starttime", monday.ToString("yyyy-MM-dd"), "Endtime", monday.AddDays(6).ToString("yyyy-MM-dd"));
            for (int day = 1; day <= 7; day++)
            {
                week["Day" + day + "prize"] = Detail(DayPrize(day));
            }
            return Ok("days", a.SignDays + 1, "weekSign", week);
        }

        /// <summary>Claims a prize by PRIZETYPE (1 gift pack, 2 invite, 3 bind, 4 share, 5 review, 6 week sign-in); answers the new totals.</summary>
        JsonData GetPrize(Req r)
        {
            Account a = r.User;
            m_State.Refill(a);
            switch (r.Int("prizeType"))
            {
                case 1:
                    Prize prize = a.Prizes.FirstOrDefault(p => p.Id == r.Int("id") && p.Status == 0);
                    if (prize == null)
                    {
                        return Fail(CodeRefused, "礼包已领取");
                    }
                    prize.Status = 1;
                    Give(a, RewardCoin, prize.Coins);
                    Give(a, RewardCard, prize.Cards);
                    Give(a, RewardLife, prize.Lives);
                    break;
                case 2:
                    Invite invite = a.Invites.FirstOrDefault(i => i.Id == r.Int("inviteId") && i.FromUseState == 0);
                    if (invite == null)
                    {
                        return Fail(CodeRefused, "奖励已领取");
                    }
                    invite.FromUseState = 1;
                    Give(a, RewardLife, 2);
                    break;
                case 3:
                    if (a.InviteState != 1)
                    {
                        return Fail(CodeRefused, "请先绑定邀请码");
                    }
                    a.InviteState = 2;
                    Give(a, RewardLife, 3);
                    break;
                case 4:
                    if (a.ShareDate != DateTime.Today || (a.ShareState != 1 && a.ShareState != 3))
                    {
                        return Fail(CodeRefused, "请先分享");
                    }
                    a.ShareState = 2;
                    Give(a, RewardLife, 1);
                    break;
                case 5:
                    if (a.ReviewStatus != 1)
                    {
                        return Fail(CodeRefused, "请先评价");
                    }
                    a.ReviewStatus = 2;
                    Give(a, RewardLife, 2);
                    break;
                case 6:
                    if (a.SignDate == DateTime.Today)
                    {
                        return Fail(CodeRefused, "今天已经签到过了");
                    }
                    a.SignDays = a.SignDays >= 7 ? 1 : a.SignDays + 1;
                    a.SignDate = DateTime.Today;
                    int[] day = DayPrize(a.SignDays);
                    for (int i = 0; i + 1 < day.Length; i += 2)
                    {
                        Give(a, day[i], day[i + 1]);
                    }
                    break;
                default:
                    return Fail(CodeRefused, "奖励类型不正确");
            }
            return Counters(a);
        }

        JsonData Share(Req r)
        {
            Account a = r.User;
            if (a.ShareDate != DateTime.Today)
            {
                a.ShareDate = DateTime.Today;
                a.ShareState = 0;
            }
            if (a.ShareState == 0)
            {
                a.ShareState = 1;
            }
            return Ok();
        }

        JsonData InviteLog(Req r)
        {
            return Ok("data", r.User.Invites.Select(i => J.Obj(
                "InviteId", i.Id, "StudentId", i.StudentId, "UserName", i.UserName, "HeadPhoto", Url("/res/head" + i.StudentId + ".png"),
                "IsHelp", i.IsHelp, "Fromusestate", i.FromUseState, "Tousestate", 1)), "fromUserName", "");
        }

        JsonData MapBuyProduct(Req r)
        {
            int left = m_State.Chapters.SelectMany(c => c.Levels).Count(l => l.HasVideo && !m_State.VideoBought(r.User, l));
            return Ok(
                "allMap", J.Obj("discount", 8, "discountCard", (left * 8 + 9) / 10, "leftMaps", left, "productId", AllMapsProduct),
                "oneMap", J.Obj("discountCard", 1, "productId", OneMapProduct));
        }

        /// <summary>exchangeType 1 pays with learning cards, 2 with coins (level videos only).</summary>
        JsonData ExchangeProduct(Req r)
        {
            Account a = r.User;
            m_State.Refill(a);
            int productId = r.Int("productId");
            bool byCoins = r.Int("exchangeType") == 2;
            string videoUrl = "";
            string rightAnswer = "";
            int[] life = LifeProducts.FirstOrDefault(p => p[0] == productId);
            if (life != null)
            {
                // Lives are priced in learning cards whatever exchangeType the client sends (its life rows send 2).
                if (a.Cards < life[1])
                {
                    return Fail(CodeNotEnough, "学习卡不足");
                }
                a.Cards -= life[1];
                a.Lives += life[2];
            }
            else if (productId == OneMapProduct)
            {
                Level level = m_State.FindLevel(r.Int("mapId"));
                if (level == null || !level.HasVideo)
                {
                    return Fail(CodeNotFound, "此关卡暂时没有教程");
                }
                if (!m_State.VideoBought(a, level))
                {
                    int price = byCoins ? level.CoinPrice : level.VideoPrice;
                    if ((byCoins ? a.Coins : a.Cards) < price)
                    {
                        return Fail(CodeNotEnough, byCoins ? "图灵币不足" : "学习卡不足");
                    }
                    if (byCoins)
                    {
                        a.Coins -= price;
                    }
                    else
                    {
                        a.Cards -= price;
                    }
                    a.BoughtVideos.Add(level.Id);
                }
                videoUrl = Url("/res/video/map" + level.Id + ".mp4");
                rightAnswer = level.RightAnswer;
            }
            else if (productId == AllMapsProduct)
            {
                List<Level> left = m_State.Chapters.SelectMany(c => c.Levels).Where(l => l.HasVideo && !m_State.VideoBought(a, l)).ToList();
                int price = (left.Count * 8 + 9) / 10;
                if (byCoins || a.Cards < price)
                {
                    return Fail(CodeNotEnough, "学习卡不足");
                }
                a.Cards -= price;
                left.ForEach(l => a.BoughtVideos.Add(l.Id));
            }
            else
            {
                return Fail(CodeNotFound, "商品不存在");
            }
            return Ok("lifeCount", a.Lives, "learningCard", a.Cards, "rightAnswer", rightAnswer, "videoUrl", videoUrl, "coin", a.Coins, "coinCount", a.Coins);
        }
    }
}
