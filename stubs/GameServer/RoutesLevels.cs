// Stand-in for the game's own server: the adventure's routes (counters on entering, chapters, level
// list, level results with stars and lives, unlocking, ability and leaderboards).
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
    public partial class Server
    {
        void AddLevelRoutes()
        {
            Auth("/user/openApp", OpenApp);
            Auth("/user/life", Life);
            Auth("/user/myScenes", MyScenes);
            Auth("/user/myMapList", MyMapList);
            Auth("/user/bestThroughResult", BestThroughResult);
            Auth("/user/addThrough", AddThrough);
            Auth("/user/unLockMap", UnLockMap);
            Auth("/user/beatAllRate", r => Ok("rate", BeatAllRate(r.User)));
            Auth("/user/myAlibityRank", MyAlibityRank);
            Auth("/user/allRank", r => Ok("data", RankList(false), "myRank", MyRank(r.User, false)));
            Auth("/user/weekRank", WeekRank);
        }

        JsonData OpenApp(Req r)
        {
            Account a = r.User;
            m_State.Refill(a);
            return Ok(
                "lifeCount", a.Lives, "learningCard", a.Cards, "coin", a.Coins, "abilityValue", a.Ability,
                "nextAbilityValue", State.AbilityLevel(a.Ability) * 100, "guideProgress", a.GuideProgress,
                "openMapLearningCardNum", State.OpenMapCards, "applePayType", "", "shareImageList", "[]", "updateFileList", "[]");
        }

        JsonData Life(Req r)
        {
            Account a = r.User;
            if (a.ShareDate != DateTime.Today)
            {
                a.ShareState = 0;
            }
            int countDown = m_State.LifeCountDown(a);
            return Ok(
                "buy", new[]
                {
                    J.Obj("disCount", 0, "card", 5, "price", 30, "productId", 101, "appleId", ""),
                    J.Obj("disCount", 1, "card", 12, "price", 60, "productId", 102, "appleId", "")
                },
                "prize", J.Obj("sharePrizeLife", "1", "invitePrizeLife", "2", "bindPrizeLife", "3", "appReviewPrizeLife", "2"),
                "inviteCount", a.Invites.Count, "inviteState", a.InviteState, "lifeCount", a.Lives, "shareState", a.ShareState,
                "useCount", a.Invites.Count(i => i.FromUseState == 1), "lifeCountDown", countDown, "maxLifeCount", State.MaxLives,
                "reviewStatus", a.ReviewStatus, "learningCard", a.Cards);
        }

        JsonData MyScenes(Req r)
        {
            Account a = r.User;
            List<JsonData> list = new List<JsonData>();
            for (int i = 0; i < m_State.Chapters.Count; i++)
            {
                Chapter c = m_State.Chapters[i];
                list.Add(J.Obj(
                    "Scenesid", c.Id,
                    "ScenesInfo", J.Obj("ScenesId", c.Id, "Secnesname", c.Name, "Description", c.Description, "Ordernum", i + 1,
                        "Mapcount", c.Levels.Count, "Startanimation", "", "Resourceurl", "", "Addtime", Time(DateTime.Today.AddDays(-30))),
                    "Stars", m_State.ChapterStars(a, c), "ThroughMapCount", m_State.ChapterThrough(a, c),
                    "IsLock", m_State.ChapterLocked(a, i), "Needstars", c.NeedStars, "Version", 0));
            }
            return Ok("data", list, "rule", "每关最多可得3颗星。通关本章全部关卡并集齐所需星星，就能打开下一章。");
        }

        JsonData MyMapList(Req r)
        {
            Account a = r.User;
            Chapter chapter = m_State.Chapters.FirstOrDefault(c => c.Id.ToString() == r.Str("scenesId"));
            if (chapter == null)
            {
                return Ok("data", new JsonData[0]);
            }
            return Ok("data", chapter.Levels.Select(l =>
            {
                bool bought = m_State.VideoBought(a, l);
                string video = !l.HasVideo ? "" : bought ? Url("/res/video/map" + l.Id + ".mp4") : Url("/res/video/preview.mp4");
                return J.Obj(
                    "Mapid", l.Id, "Star", a.Results.TryGetValue(l.Id, out LevelResult best) ? best.Star : 0,
                    "Isbuy", bought ? 1 : 0, "Scenesid", l.Section, "Maptitle", l.Title, "Mapno", l.No, "Bestcoderows", l.BestRows,
                    "Rightanswer", bought ? l.RightAnswer : "", "Videourl", video, "Openstars", l.OpenStars, "Passnum", l.PassCount,
                    "Islock", l.OpenStars > 0 && !a.UnlockedMaps.Contains(l.Id) ? 1 : 0, "Videoprice", l.VideoPrice,
                    "Coinprice", l.CoinPrice, "Maptips", l.Tips, "Coins", l.Coins, "Difficulty", l.Difficulty, "Isfree", l.Free ? 1 : 0);
            }));
        }

        JsonData BestThroughResult(Req r)
        {
            r.User.Results.TryGetValue(r.Int("mapId"), out LevelResult best);
            best = best ?? new LevelResult();
            return Ok("abilityValue", best.AbilityValue, "beatRate", best.BeatRate, "codeRows", best.CodeRows, "spendTime", best.SpendTime, "star", best.Star);
        }

        /// <summary>
        /// A level result. A pass gives 3 stars for an answer of at most the level's best row count, 2 for up
        /// to two rows more, else 1; coins on the first pass; ability for a better score. A failure takes a life.
        /// </summary>
        JsonData AddThrough(Req r)
        {
            Account a = r.User;
            Level level = m_State.FindLevel(r.Int("scenesId"), r.Int("mapNo"));
            if (level == null)
            {
                return Fail(CodeNotFound, "关卡不存在");
            }
            if (!a.Results.TryGetValue(level.Id, out LevelResult best))
            {
                best = new LevelResult();
                a.Results[level.Id] = best;
            }
            best.Attempts++;
            int rows = r.Int("answerCount");
            int time = (int)Math.Min(int.MaxValue, r.Long("spendTime"));
            if (r.Int("isPass") != 1)
            {
                best.Fails++;
                m_State.LoseLife(a);
                return Ok(
                    "star", 0, "lifeCount", a.Lives, "lifeCountDown", m_State.LifeCountDown(a), "codeRows", rows, "spendTime", time,
                    "abilityValue", a.Ability, "addAbilityValue", 0, "addCoin", 0, "beatRate", 0, "currAbilityValue", 0,
                    "starScore", "C", "timeScore", "C", "abilityScore", "C");
            }
            int star = rows <= level.BestRows ? 3 : rows <= level.BestRows + 2 ? 2 : 1;
            int current = star * 10 + (time <= 60 ? 5 : 0);
            int add = Math.Max(0, current - best.AbilityValue);
            int addCoin = best.Star == 0 ? level.Coins : 0;
            int beat = Math.Min(99, 40 + star * 15 + (time <= 60 ? 10 : 0));
            if (best.Star == 0)
            {
                level.PassCount++;
            }
            a.Ability += add;
            a.WeekAbility = a.ThisWeeksAbility() + add;
            a.WeekOf = State.Monday();
            a.Coins += addCoin;
            best.Star = Math.Max(best.Star, star);
            best.CodeRows = best.CodeRows == 0 ? rows : Math.Min(best.CodeRows, rows);
            best.SpendTime = best.SpendTime == 0 ? time : Math.Min(best.SpendTime, time);
            best.AbilityValue = Math.Max(best.AbilityValue, current);
            best.BeatRate = Math.Max(best.BeatRate, beat);
            string[] grades = { "C", "B", "A", "S" };
            return Ok(
                "star", star, "lifeCount", a.Lives, "lifeCountDown", m_State.LifeCountDown(a), "codeRows", rows, "spendTime", time,
                "abilityValue", a.Ability, "addAbilityValue", add, "addCoin", addCoin, "beatRate", beat, "currAbilityValue", current,
                "starScore", grades[star], "timeScore", time <= 60 ? "S" : time <= 180 ? "A" : time <= 600 ? "B" : "C",
                "abilityScore", add > 0 ? "A" : "B");
        }

        /// <summary>unLockType 1 costs learning cards, 3 costs coins (cards x 60), 2 uses an invited friend's help once.</summary>
        JsonData UnLockMap(Req r)
        {
            Account a = r.User;
            int.TryParse(r.Str("mapId"), out int mapId);
            Level level = m_State.FindLevel(mapId);
            if (level == null)
            {
                return Fail(CodeNotFound, "关卡不存在");
            }
            switch (r.Str("unLockType"))
            {
                case "1":
                    if (a.Cards < State.OpenMapCards)
                    {
                        return Fail(CodeNotEnough, "学习卡不足");
                    }
                    a.Cards -= State.OpenMapCards;
                    break;
                case "2":
                    Invite invite = a.Invites.FirstOrDefault(i => i.Id.ToString() == r.Str("inviteId"));
                    if (invite == null || invite.IsHelp != 0)
                    {
                        return Fail(CodeRefused, "请选择帮助解锁的好友");
                    }
                    invite.IsHelp = 1;
                    break;
                case "3":
                    if (a.Coins < State.OpenMapCards * State.CoinsPerCard)
                    {
                        return Fail(CodeNotEnough, "图灵币不足");
                    }
                    a.Coins -= State.OpenMapCards * State.CoinsPerCard;
                    break;
                default:
                    return Fail(CodeRefused, "解锁方式不正确");
            }
            a.UnlockedMaps.Add(level.Id);
            return Ok("mapId", level.Id, "coinCount", a.Coins);
        }

        int BeatAllRate(Account a)
        {
            int mine = m_State.TotalStars(a);
            List<int> others = m_State.Bots.Select(b => b.Stars).Concat(m_State.Accounts.Where(x => x != a).Select(x => m_State.TotalStars(x))).ToList();
            return others.Count == 0 ? 100 : others.Count(s => s < mine) * 100 / others.Count;
        }

        /// <summary>Everyone on the leaderboard (the made-up players and every account), by ability: all of it, or what was earned this week.</summary>
        List<KeyValuePair<int, JsonData>> Ranked(bool week)
        {
            var rows = m_State.Bots.Select(b => new { b.Id, b.Name, Head = "", b.ThroughCount, b.Ability, Value = week ? b.WeekAbility : b.Ability })
                .Concat(m_State.Accounts.Where(x => x.Token != m_State.TouristToken).Select(x => new
                {
                    x.Id, Name = x.UserName, Head = x.HeadPhoto, ThroughCount = x.Results.Values.Count(v => v.Star > 0), x.Ability,
                    Value = week ? x.ThisWeeksAbility() : x.Ability
                }))
                .OrderByDescending(x => x.Value).ThenBy(x => x.Id).ToList();
            return rows.Select((x, i) => new KeyValuePair<int, JsonData>(x.Id, J.Obj(
                "Rank", i + 1, "StudentId", x.Id, "UserName", x.Name, "HeadPhoto", x.Head, "ThroughCount", x.ThroughCount,
                "AbilityValue", x.Value, "AbilityLevel", State.AbilityLevel(x.Ability)))).ToList();
        }

        List<JsonData> RankList(bool week)
        {
            return Ranked(week).Select(x => x.Value).ToList();
        }

        JsonData MyRank(Account a, bool week)
        {
            return Ranked(week).Where(x => x.Key == a.Id).Select(x => x.Value).FirstOrDefault() ?? J.Obj("Rank", 0, "StudentId", a.Id, "UserName", a.UserName);
        }

        JsonData MyAlibityRank(Req r)
        {
            Account a = r.User;
            int level = State.AbilityLevel(a.Ability);
            JsonData mine = MyRank(a, false);
            return Ok(
                "abilityLevel", level, "abilityName", State.AbilityNames[level - 1], "nextAbilityValue", level * 100,
                "rank", (int)mine["Rank"], "abilityValue", a.Ability,
                "nextAbilityName", State.AbilityNames[Math.Min(level, State.AbilityNames.Length - 1)],
                "abilityMemo", "通关得星、代码越短、用时越少，能力值越高。");
        }

        JsonData WeekRank(Req r)
        {
            DateTime monday = State.Monday();
            return Ok("data", RankList(true), "myRank", MyRank(r.User, true), "startTime", monday.ToString("yyyy-MM-dd"), "endTime", monday.AddDays(6).ToString("yyyy-MM-dd"));
        }
    }
}
