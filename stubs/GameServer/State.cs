// Stand-in for the game's own server: the in-memory data (accounts, level table, courses, works,
// messages). Nothing is written to disk; a new server starts from the seeds below.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
    /// <summary>A player account: log-in keys, counters and everything the game changes.</summary>
    public class Account
    {
        public int Id;
        public string Mobile = "";
        public string StudentNo = "";
        public string Password = "";
        public string UserName = "";
        public string HeadPhoto = "";
        public int Sex;
        public string ParentMobile = "";
        public string InviteCode = "";
        public string Token = "";
        public string WxOpenId = "";
        public int Lives = State.MaxLives;
        public DateTime NextLifeAt;
        public int Coins = 100;
        public int Cards = 2;
        public int Ability;
        /// <summary>The ability earned in the week that starts on WeekOf (a Monday).</summary>
        public int WeekAbility;
        public DateTime WeekOf = DateTime.MinValue;
        /// <summary>The ability earned this week: none when WeekAbility was kept for an earlier week.</summary>
        public int ThisWeeksAbility() { return WeekOf == State.Monday() ? WeekAbility : 0; }
        public string GuideProgress = "0";
        public Dictionary<int, LevelResult> Results = new Dictionary<int, LevelResult>();
        public HashSet<int> UnlockedMaps = new HashSet<int>();
        public HashSet<int> BoughtVideos = new HashSet<int>();
        public int SignDays;
        public DateTime SignDate = DateTime.MinValue;
        public int ShareState;
        public DateTime ShareDate = DateTime.MinValue;
        public int InviteState;
        public int ReviewStatus = -1;
        public List<Prize> Prizes = new List<Prize>();
        public List<Invite> Invites = new List<Invite>();
        public List<Praise> Praises = new List<Praise>();
        public List<Comment> Comments = new List<Comment>();
        public int ReadSeq;
        public HashSet<int> PraisedWorks = new HashSet<int>();
        public HashSet<int> DoneSections = new HashSet<int>();
        public HashSet<int> AcceptedCoursePrizes = new HashSet<int>();
    }

    /// <summary>The best result of one account on one level.</summary>
    public class LevelResult
    {
        public int Star;
        public int CodeRows;
        public int SpendTime;
        public int AbilityValue;
        public int BeatRate;
        public int Attempts;
        public int Fails;
    }

    public class Chapter
    {
        public int Id;
        public string Name;
        public string Description;
        /// <summary>Stars (over all chapters) needed, once this chapter is cleared, to open the next one.</summary>
        public int NeedStars;
        public List<Level> Levels = new List<Level>();
    }

    public class Level
    {
        public int Id;
        public int Section;
        public int No;
        public string Title;
        public string Tips;
        public int BestRows;
        public int Coins;
        public int Difficulty;
        /// <summary>Stars needed before a special level opens; 0 for a plain level.</summary>
        public int OpenStars;
        public bool HasVideo;
        public bool Free;
        public int VideoPrice;
        public int CoinPrice;
        /// <summary>The level's right program, as the coding window writes and reads it (a main function of blocks).</summary>
        public string RightAnswer = "";
        public int PassCount;
    }

    public class Course
    {
        public int Id;
        public string Name;
        public string Stage;
        public int ProductType;
        public List<Lesson> Lessons = new List<Lesson>();
        public List<StarPrize> StarPrizes = new List<StarPrize>();
    }

    public class Lesson
    {
        public int Id;
        public int CourseId;
        public string Name;
        public string Brief;
        public int Num;
        public DateTime StartTime;
        public List<CourseSection> Sections = new List<CourseSection>();
    }

    public class CourseSection
    {
        public int Id;
        public int Num;
        public string Name;
        public int IsChallenge;
        public int VideoTime;
        /// <summary>The homework work of this section; publishing it through updateWork marks the section done.</summary>
        public int WorkId;
    }

    public class StarPrize
    {
        public int Id;
        public int Index;
        public string Name;
        public int StarCondition;
        public bool NeedAddress;
        public int PrizeType;
    }

    public class Work
    {
        public int Id;
        public int OwnerId;
        public string AuthorName = "";
        public int AuthorLevel = 1;
        public string Name = "";
        public string Summary = "";
        public string Image = "";
        public int PraiseCount;
        /// <summary>1 finished, 0 draft.</summary>
        public int Status;
        /// <summary>1 published, 0 not.</summary>
        public int ShowState;
        public int WorksType = 2;
        public string CourseName = "";
        public DateTime UpdateTime;
    }

    public class Prize
    {
        public int Id;
        public string Title;
        public string Reason;
        public int Coins;
        public int Cards;
        public int Lives;
        public int Status;
        public DateTime AddTime;
    }

    public class Invite
    {
        public int Id;
        public int StudentId;
        public string UserName;
        public int IsHelp;
        public int FromUseState;
    }

    /// <summary>A praise or comment notice.</summary>
    public class Notice
    {
        /// <summary>0 while unread; otherwise the read round in which a new list showed it (-1: read before the first round).</summary>
        public int ReadSeq;
    }

    public class Praise : Notice
    {
        public int Id;
        public string StudentName;
        public int StudentId;
        public int WorkId;
        public string WorkName;
        public int AddTime;
    }

    public class Comment : Notice
    {
        public int WorkId;
        public string TeacherName;
        public string WorkName;
        public string Text;
        public DateTime Time;
    }

    /// <summary>A made-up player who fills the leaderboards and authors community works.</summary>
    public class Bot
    {
        public int Id;
        public string Name;
        public int Ability;
        /// <summary>The ability earned this week.</summary>
        public int WeekAbility;
        public int Stars;
        public int ThroughCount;
    }

    /// <summary>
    /// Everything the server keeps. Seeds: the student account 100010001 / 123456 (with three works of
    /// its own), two chapters of four levels, two courses (stage L1 and L2) and a holiday lesson,
    /// five leaderboard players with six published community works.
    /// </summary>
    public class State
    {
        public const int MaxLives = 10;
        public const int LifeRefillSeconds = 1800;
        public const int OpenMapCards = 2;
        public const int CoinsPerCard = 60;
        public const int HolidayLessonId = 900;

        public readonly List<Account> Accounts = new List<Account>();
        public readonly List<Chapter> Chapters = new List<Chapter>();
        public readonly List<Course> Courses = new List<Course>();
        public readonly Lesson HolidayLesson;
        public readonly List<Work> Works = new List<Work>();
        public readonly List<Bot> Bots = new List<Bot>();

        /// <summary>Uploaded files (avatars) by key, served at /res/KEY.</summary>
        public readonly Dictionary<string, byte[]> Uploads = new Dictionary<string, byte[]>();
        public readonly HashSet<int> CoursesBought = new HashSet<int>();
        public readonly HashSet<int> VideosBought = new HashSet<int>();
        public bool JoinCodeWeb;
        public bool Purchased;
        public bool CodeMatchSwitch = true;
        public int LatestVersion = -1;
        public bool ForceUpdate;

        /// <summary>The one WeChat user that every QR code scans as; null until a scan binds it.</summary>
        public string WxToken = "wx" + Guid.NewGuid().ToString("N").Substring(0, 16);
        public Account WxBound;
        public readonly Dictionary<string, int> Tickets = new Dictionary<string, int>();

        public readonly string TouristToken = "tourist" + Guid.NewGuid().ToString("N").Substring(0, 16);

        int m_NextId = 10001;
        int m_NextWorkId = 5001;
        int m_NextPrizeId = 1;

        public State()
        {
            string[] names = { "乐乐", "豆豆", "果果", "天天", "朵朵" };
            for (int i = 0; i < names.Length; i++)
            {
                Bots.Add(new Bot { Id = 20001 + i, Name = names[i], Ability = 60 + i * 70, WeekAbility = 40 - i * 8, Stars = 3 + i * 3, ThroughCount = 2 + i * 2 });
            }
            Account student = NewAccount();
            student.StudentNo = "100010001";
            student.Password = "123456";
            student.UserName = "小明";

            Account guest = NewAccount();
            guest.UserName = "游客";
            guest.Token = TouristToken;

            AddChapter(1, "魔法森林", "帮助小书虫穿过森林", 6, new[] { 3, 4, 5, 5 }, new[]
            {
                Main(Move(4)),
                Main(Turn(-1), Move(1), Turn(1), Move(4), Turn(1), Move(1)),
                Main(Turn(1), Move(1), Turn(-1), Move(4), Turn(-1), Move(1)),
                Main(Move(1), Act(1103, "BehaviorAttack"), Move(3))
            });
            AddChapter(2, "冰雪山谷", "在雪山里找到出路", 18, new[] { 4, 5, 6, 6 }, new[]
            {
                Main(Block(1302, "SentenceInitVar", "variate", Variable("a"), "number", Number(5)), Act(1101, "BehaviorMove", "number", Variable("a"))),
                Main(Turn(-1), Block(1202, "SentenceWhile", "subs", J.Arr(new[] { Move(1) }), "number", Number(4))),
                Main(Turn(-1), Move(1), Turn(1), Move(5), Turn(1), Move(1)),
                Main(Move(2), Act(1103, "BehaviorAttack"), Move(3))
            });
            // Level 3 of chapter 1 is a special level that opens with stars, coins, cards or a friend's help.
            Chapters[0].Levels[2].OpenStars = 6;
            // ...and it has no tutorial video.
            Chapters[0].Levels[2].HasVideo = false;

            DateTime today = DateTime.Today;
            Course c1 = AddCourse(1, "编程启蒙", "L1", 1);
            AddLesson(c1, 101, "认识小书虫", today.AddDays(-14), 3);
            AddLesson(c1, 102, "循环的魔法", today.AddDays(-7), 3);
            AddLesson(c1, 103, "条件与选择", today.AddDays(7), 3);
            c1.StarPrizes.Add(new StarPrize { Id = 11, Index = 1, Name = "星星徽章", StarCondition = 2, PrizeType = 1 });
            c1.StarPrizes.Add(new StarPrize { Id = 12, Index = 2, Name = "学习卡礼包", StarCondition = 4, PrizeType = 3 });
            c1.StarPrizes.Add(new StarPrize { Id = 13, Index = 3, Name = "编程笔记本", StarCondition = 6, PrizeType = 2, NeedAddress = true });
            Course c2 = AddCourse(2, "算法进阶", "L2", 2);
            AddLesson(c2, 201, "函数的力量", today.AddDays(-3), 2);
            AddLesson(c2, 202, "变量与计数", today.AddDays(10), 2);
            c2.StarPrizes.Add(new StarPrize { Id = 21, Index = 1, Name = "进阶徽章", StarCondition = 2, PrizeType = 1 });
            c2.StarPrizes.Add(new StarPrize { Id = 22, Index = 2, Name = "学习卡礼包", StarCondition = 3, PrizeType = 3 });
            c2.StarPrizes.Add(new StarPrize { Id = 23, Index = 3, Name = "编程书包", StarCondition = 4, PrizeType = 2, NeedAddress = true });

            HolidayLesson = new Lesson { Id = HolidayLessonId, Name = "寒假特训营", Brief = "假期里的编程挑战", Num = 1, StartTime = today.AddDays(-1) };
            for (int i = 1; i <= 3; i++)
            {
                HolidayLesson.Sections.Add(new CourseSection { Id = HolidayLessonId * 10 + i, Num = i, Name = "特训第" + i + "关", VideoTime = 300 });
            }

            string[] workNames = { "小猫走迷宫", "会跳舞的机器人", "太空探险", "彩虹画板", "贪吃蛇", "森林音乐会" };
            for (int i = 0; i < workNames.Length; i++)
            {
                Bot bot = Bots[i % Bots.Count];
                Works.Add(new Work
                {
                    Id = m_NextWorkId++, OwnerId = bot.Id, AuthorName = bot.Name, AuthorLevel = AbilityLevel(bot.Ability),
                    Name = workNames[i], Summary = "一起来玩" + workNames[i], PraiseCount = 3 + i * 5, Status = 1, ShowState = 1,
                    CourseName = "编程启蒙", UpdateTime = today.AddDays(-10 + i).AddHours(9 + i)
                });
            }
            AddWork(student, "我的第一个作品", 1, 1);
            AddWork(student, "小书虫回家", 1, 0);
            AddWork(student, "还没想好", 0, 0);
        }

        /// <summary>One block of a level's right program, as the coding window writes it: id, full_name and param.</summary>
        static JsonData Block(int id, string name, params object[] param)
        {
            return J.Obj("id", id, "full_name", "Client.Game.Code." + name, "param", J.Obj(param));
        }

        /// <summary>A block the booker (actor 10001) does.</summary>
        static JsonData Act(int id, string name, params object[] param)
        {
            return Block(id, name, new object[] { "player", 10001 }.Concat(param).ToArray());
        }

        static JsonData Number(int value) { return Block(0, "IntVal", "val", value); }
        static JsonData Move(int cells) { return Act(1101, "BehaviorMove", "number", Number(cells)); }
        static JsonData Turn(int quarters) { return Act(1102, "BehaviorTurn", "number", Number(quarters)); }
        static JsonData Variable(string name) { return Block(1301, "IntValVariable", "val_name", name); }

        static string Main(params JsonData[] body)
        {
            return J.Arr(new[] { Block(0, "CodeFunc", "subs", J.Arr(body), "func_name", "main") }).ToJson();
        }

        void AddChapter(int id, string name, string description, int needStars, int[] bestRows, string[] answers)
        {
            Chapter chapter = new Chapter { Id = id, Name = name, Description = description, NeedStars = needStars };
            for (int i = 0; i < bestRows.Length; i++)
            {
                chapter.Levels.Add(new Level
                {
                    Id = id * 100 + i + 1, Section = id, No = i + 1, Title = name + " 第" + (i + 1) + "关",
                    Tips = "想一想：最少需要几步？", BestRows = bestRows[i], Coins = 10 + i * 5, Difficulty = 1 + i / 2,
                    HasVideo = true, Free = i == 0, VideoPrice = 1, CoinPrice = 50, RightAnswer = answers[i]
                });
            }
            Chapters.Add(chapter);
        }

        Course AddCourse(int id, string name, string stage, int productType)
        {
            Course course = new Course { Id = id, Name = name, Stage = stage, ProductType = productType };
            Courses.Add(course);
            return course;
        }

        void AddLesson(Course course, int id, string name, DateTime start, int sections)
        {
            Lesson lesson = new Lesson { Id = id, CourseId = course.Id, Name = name, Brief = name + "：跟着视频一起学", Num = course.Lessons.Count + 1, StartTime = start };
            for (int i = 1; i <= sections; i++)
            {
                bool challenge = i == sections && sections > 2;
                lesson.Sections.Add(new CourseSection
                {
                    Id = id * 10 + i, Num = i, Name = challenge ? "挑战：" + name : name + " 第" + i + "节",
                    IsChallenge = challenge ? 1 : 0, VideoTime = 240 + i * 60, WorkId = 7000 + id * 10 + i
                });
            }
            course.Lessons.Add(lesson);
        }

        public Work AddWork(Account owner, string name, int status, int showState)
        {
            Work work = new Work
            {
                Id = m_NextWorkId++, OwnerId = owner.Id, AuthorName = owner.UserName, Name = name, Summary = "",
                Status = status, ShowState = showState, UpdateTime = DateTime.Now
            };
            Works.Add(work);
            return work;
        }

        /// <summary>A new account with its first-day data: one gift pack, two invited friends, and praise (two unread, more than two pages in all) and comment notices.</summary>
        public Account NewAccount()
        {
            Account account = new Account { Id = m_NextId++ };
            account.UserName = "小学员" + account.Id;
            account.InviteCode = "IV" + account.Id;
            account.Prizes.Add(new Prize
            {
                Id = m_NextPrizeId++, Title = "新手礼包", Reason = "欢迎来到编程世界", Coins = 50, Cards = 2, AddTime = DateTime.Now
            });
            account.Invites.Add(new Invite { Id = account.Id * 10 + 1, StudentId = 20001, UserName = "乐乐" });
            account.Invites.Add(new Invite { Id = account.Id * 10 + 2, StudentId = 20002, UserName = "豆豆" });
            int stamp = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            for (int i = 1; i <= 24; i++)
            {
                account.Praises.Add(new Praise
                {
                    Id = i, StudentName = Bots[i % Bots.Count].Name, StudentId = Bots[i % Bots.Count].Id, WorkId = 0,
                    WorkName = "我的第一个作品", AddTime = stamp - i * 3600, ReadSeq = i > 2 ? -1 : 0
                });
            }
            account.Comments.Add(new Comment { TeacherName = "王老师", WorkName = "我的第一个作品", Text = "思路很清楚，继续加油！", Time = DateTime.Now.AddHours(-2) });
            account.Comments.Add(new Comment { TeacherName = "李老师", WorkName = "小书虫回家", Text = "可以试试用循环让程序更短。", Time = DateTime.Now.AddDays(-2), ReadSeq = -1 });
            account.Comments.Add(new Comment { TeacherName = "王老师", WorkName = "还没想好", Text = "期待你的新作品。", Time = DateTime.Now.AddDays(-5), ReadSeq = -1 });
            Accounts.Add(account);
            return account;
        }

        public Account ByToken(string token)
        {
            return string.IsNullOrEmpty(token) ? null : Accounts.FirstOrDefault(a => a.Token == token);
        }

        public Account ByKey(string key)
        {
            return Accounts.FirstOrDefault(a => (a.Mobile != "" && a.Mobile == key) || (a.StudentNo != "" && a.StudentNo == key));
        }

        /// <summary>The account of a phone number, created on its first log-in.</summary>
        public Account ByMobile(string mobile)
        {
            Account account = Accounts.FirstOrDefault(a => a.Mobile == mobile);
            if (account == null)
            {
                account = NewAccount();
                account.Mobile = mobile;
            }
            return account;
        }

        /// <summary>Gives the account a session token on its first log-in; later log-ins reuse it.</summary>
        public string Login(Account account)
        {
            if (account.Token == "")
            {
                account.Token = "tk" + Guid.NewGuid().ToString("N");
            }
            return account.Token;
        }

        public void Remove(Account account)
        {
            Accounts.Remove(account);
            Works.RemoveAll(w => w.OwnerId == account.Id);
            if (WxBound == account)
            {
                WxBound = null;
            }
        }

        /// <summary>Adds the lives that have grown back since the last look, one every LifeRefillSeconds up to MaxLives.</summary>
        public void Refill(Account account)
        {
            while (account.Lives < MaxLives && DateTime.Now >= account.NextLifeAt)
            {
                account.Lives++;
                account.NextLifeAt = account.NextLifeAt.AddSeconds(LifeRefillSeconds);
            }
        }

        public int LifeCountDown(Account account)
        {
            Refill(account);
            if (account.Lives >= MaxLives)
            {
                return 0;
            }
            return Math.Max(1, (int)Math.Ceiling((account.NextLifeAt - DateTime.Now).TotalSeconds));
        }

        public void LoseLife(Account account)
        {
            Refill(account);
            if (account.Lives <= 0)
            {
                return;
            }
            if (account.Lives == MaxLives)
            {
                account.NextLifeAt = DateTime.Now.AddSeconds(LifeRefillSeconds);
            }
            account.Lives--;
        }

        public Level FindLevel(int mapId)
        {
            return Chapters.SelectMany(c => c.Levels).FirstOrDefault(l => l.Id == mapId);
        }

        public Level FindLevel(int section, int no)
        {
            return Chapters.SelectMany(c => c.Levels).FirstOrDefault(l => l.Section == section && l.No == no);
        }

        public int TotalStars(Account account)
        {
            return account.Results.Values.Sum(r => r.Star);
        }

        public int ChapterStars(Account account, Chapter chapter)
        {
            return chapter.Levels.Sum(l => account.Results.TryGetValue(l.Id, out LevelResult r) ? r.Star : 0);
        }

        public int ChapterThrough(Account account, Chapter chapter)
        {
            return chapter.Levels.Count(l => account.Results.TryGetValue(l.Id, out LevelResult r) && r.Star > 0);
        }

        public bool ChapterLocked(Account account, int index)
        {
            if (index == 0)
            {
                return false;
            }
            Chapter before = Chapters[index - 1];
            return ChapterThrough(account, before) < before.Levels.Count || TotalStars(account) < before.NeedStars;
        }

        public bool VideoBought(Account account, Level level)
        {
            return level.Free || account.BoughtVideos.Contains(level.Id) || VideosBought.Contains(level.Id);
        }

        public bool CourseBought(int courseId)
        {
            return CoursesBought.Contains(courseId);
        }

        /// <summary>The Monday that starts this week.</summary>
        public static DateTime Monday()
        {
            return DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
        }

        public static int AbilityLevel(int ability)
        {
            return Math.Min(AbilityNames.Length, ability / 100 + 1);
        }

        public static readonly string[] AbilityNames = { "编程新手", "编程学徒", "编程达人", "编程高手", "编程大师", "编程宗师" };

        public Course FindCourse(int courseId)
        {
            return Courses.FirstOrDefault(c => c.Id == courseId);
        }

        public Lesson FindLesson(int lessonId)
        {
            if (lessonId == HolidayLessonId)
            {
                return HolidayLesson;
            }
            return Courses.SelectMany(c => c.Lessons).FirstOrDefault(l => l.Id == lessonId);
        }

        public CourseSection FindSection(int sectionId, out Lesson lesson)
        {
            foreach (Lesson l in Courses.SelectMany(c => c.Lessons).Concat(new[] { HolidayLesson }))
            {
                CourseSection section = l.Sections.FirstOrDefault(s => s.Id == sectionId);
                if (section != null)
                {
                    lesson = l;
                    return section;
                }
            }
            lesson = null;
            return null;
        }

        public int CourseStars(Account account, Course course)
        {
            return course.Lessons.SelectMany(l => l.Sections).Count(s => s.IsChallenge == 0 && account.DoneSections.Contains(s.Id));
        }

        public Work FindWork(int workId)
        {
            return Works.FirstOrDefault(w => w.Id == workId);
        }

        public int NewWorkId()
        {
            return m_NextWorkId++;
        }
    }
}
