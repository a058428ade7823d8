// Stand-in for the game's own server: works (the community lists and praise, a player's own works
// with publish, unpublish and delete, the free-style draft, and class homework).
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
    public partial class Server
    {
        void AddWorkRoutes()
        {
            Auth("/advertPut/getRecommendList", r => Ok("data", new[] { 1, 2, 3 }.Select(i => J.Obj(
                "id", i, "image", Url("/res/banner" + i + ".png"), "title", "精选作品" + i, "url", Url("/h5/banner" + i)))));
            Auth("/display/getPopWork", r => Ok("data", WorkList(r.User, r.Int("isRandom") == 1 ? Published().OrderBy(w => m_Random.Next()) : ByPraise(), 0, Count(r.Int("num")), false)));
            Auth("/display/getNewRank", r => Ok("data", WorkList(r.User, ByTime(), r.Int("lastRow"), Count(r.Int("num")), false)));
            Auth("/display/getPraiseRank", r => Ok("data", WorkList(r.User, ByPraise(), r.Int("lastRow"), Count(r.Int("num")), true)));
            Auth("/coding/getWorksMore", GetWorksMore);
            Auth("/coding/workPraise", WorkPraise);
            Auth("/display/getCreateWorkList", GetCreateWorkList);
            Auth("/display/getWorkStateCount", GetWorkStateCount);
            Auth("/coding/operateMyWork", OperateMyWork);
            Auth("/coding/getWorkInfo", GetWorkInfo);
            Auth("/coding/editMyWork", EditMyWork);
            Auth("/coding/getMyWork", GetMyWork);
            Auth("/homework/getFreeWorkDraft", GetFreeWorkDraft);
            Auth("/homework/updateWork", UpdateWork);
            Auth("/homework/getHomework", GetHomework);
            Auth("/display/getHomeworkList", GetHomeworkList);
        }

        /// <summary>Picks the recommended works that isRandom asks for.</summary>
        readonly Random m_Random = new Random();

        static int Count(int num)
        {
            return num <= 0 ? 10 : num;
        }

        IEnumerable<Work> Published()
        {
            return m_State.Works.Where(w => w.Status == 1 && w.ShowState == 1);
        }

        IEnumerable<Work> ByPraise()
        {
            return Published().OrderByDescending(w => w.PraiseCount).ThenBy(w => w.Id);
        }

        IEnumerable<Work> ByTime()
        {
            return Published().OrderByDescending(w => w.UpdateTime).ThenByDescending(w => w.Id);
        }

        string HeadPhoto(int ownerId)
        {
            Account owner = m_State.Accounts.FirstOrDefault(a => a.Id == ownerId);
            return owner != null && owner.HeadPhoto != "" ? owner.HeadPhoto : Url("/res/head" + ownerId + ".png");
        }

        int AuthorLevel(Work w)
        {
            Account owner = m_State.Accounts.FirstOrDefault(a => a.Id == w.OwnerId);
            return owner != null ? State.AbilityLevel(owner.Ability) : w.AuthorLevel;
        }

        JsonData WorkInfo(Account viewer, Work w, string rank)
        {
            return J.Obj(
                "workId", w.Id, "workName", w.Name, "workImage", w.Image != "" ? w.Image : Url("/res/work" + w.Id + ".png"),
                "headPhoto", HeadPhoto(w.OwnerId), "authorName", w.AuthorName, "praiseScore", w.PraiseCount * 10, "praiseCount", w.PraiseCount,
                "createDate", Time(w.UpdateTime), "summary", w.Summary, "abilityLevel", AuthorLevel(w), "isPraised", viewer.PraisedWorks.Contains(w.Id) ? 1 : 0,
                "isPublish", w.ShowState, "workViewUrl", Url("/h5/preview?workId=" + w.Id), "modifyUrl", Url("/h5/ide?workId=" + w.Id),
                "rank", rank, "worksType", w.WorksType, "courseName", w.CourseName);
        }

        List<JsonData> WorkList(Account viewer, IEnumerable<Work> works, int skip, int take, bool ranked)
        {
            return works.Skip(Math.Max(0, skip)).Take(take).Select((w, i) => WorkInfo(viewer, w, ranked ? (skip + i + 1).ToString() : "")).ToList();
        }

        /// <summary>workType 1 popular, 2 latest, 3 praise rank; up to 50 works.</summary>
        JsonData GetWorksMore(Req r)
        {
            switch (r.Int("workType"))
            {
                case 1: return Ok("data", WorkList(r.User, ByPraise(), 0, 50, false));
                case 2: return Ok("data", WorkList(r.User, ByTime(), 0, 50, false));
                case 3: return Ok("data", WorkList(r.User, ByPraise(), 0, 50, true));
                default: return Fail(CodeRefused, "作品类型不正确");
            }
        }

        /// <summary>Praises a published work once; praising it again takes the praise back. The author gets a praise notice.</summary>
        JsonData WorkPraise(Req r)
        {
            Account a = r.User;
            Work work = Published().FirstOrDefault(w => w.Id == r.Int("workId"));
            if (work == null)
            {
                return Fail(CodeNotFound, "作品不存在");
            }
            if (a.PraisedWorks.Remove(work.Id))
            {
                work.PraiseCount = Math.Max(0, work.PraiseCount - 1);
                return Ok("data", J.Obj("isPraised", 0));
            }
            a.PraisedWorks.Add(work.Id);
            work.PraiseCount++;
            Account owner = m_State.Accounts.FirstOrDefault(x => x.Id == work.OwnerId);
            if (owner != null && owner != a)
            {
                owner.Praises.Insert(0, new Praise
                {
                    Id = owner.Praises.Select(p => p.Id).DefaultIfEmpty(0).Max() + 1, StudentName = a.UserName, StudentId = a.Id,
                    WorkId = work.Id, WorkName = work.Name, AddTime = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds
                });
            }
            return Ok("data", J.Obj("isPraised", 1));
        }

        IEnumerable<Work> MyWorks(Account a)
        {
            return m_State.Works.Where(w => w.OwnerId == a.Id).OrderByDescending(w => w.Id);
        }

        /// <summary>showState: 0 unpublished, 1 published, 2 all, 3 drafts; lastId is the last workId already shown (0 for the first page).</summary>
        JsonData GetCreateWorkList(Req r)
        {
            int type = r.Int("showState");
            int lastId = r.Int("lastId");
            List<Work> works = MyWorks(r.User).Where(w =>
                type == 0 ? w.Status == 1 && w.ShowState == 0 :
                type == 1 ? w.Status == 1 && w.ShowState == 1 :
                type == 3 ? w.Status != 1 : true).ToList();
            int first = lastId > 0 ? works.FindIndex(w => w.Id < lastId) : 0;
            if (first < 0)
            {
                return Ok("data", new JsonData[0]);
            }
            return Ok("data", works.Skip(first).Take(Count(r.Int("num"))).Select((w, i) => J.Obj(
                "rownum", first + i + 1, "workId", w.Id, "workName", w.Name, "updateTime", Time(w.UpdateTime), "praiseCount", w.PraiseCount,
                "showState", w.ShowState, "status", w.Status, "workImage", w.Image != "" ? w.Image : Url("/res/work" + w.Id + ".png"))));
        }

        JsonData GetWorkStateCount(Req r)
        {
            List<Work> works = MyWorks(r.User).ToList();
            return Ok("data", J.Obj(
                "draftCount", works.Count(w => w.Status != 1), "publishCount", works.Count(w => w.Status == 1 && w.ShowState == 1),
                "totalCount", works.Count, "unPublishCount", works.Count(w => w.Status == 1 && w.ShowState == 0)));
        }

        /// <summary>operation: 0 unpublish, 1 publish (finished works only), 2 delete (not while published).</summary>
        JsonData OperateMyWork(Req r)
        {
            Work work = MyWorks(r.User).FirstOrDefault(w => w.Id == r.Int("workId"));
            if (work == null)
            {
                return Fail(CodeNotFound, "作品不存在");
            }
            switch (r.Int("operation"))
            {
                case 0:
                    work.ShowState = 0;
                    break;
                case 1:
                    if (work.Status != 1)
                    {
                        return Fail(CodeRefused, "请先完成作品");
                    }
                    work.ShowState = 1;
                    break;
                case 2:
                    if (work.ShowState == 1)
                    {
                        return Fail(CodeRefused, "请先下架作品");
                    }
                    m_State.Works.Remove(work);
                    break;
                default:
                    return Fail(CodeRefused, "操作不正确");
            }
            work.UpdateTime = DateTime.Now;
            return Ok("data", "");
        }

        JsonData GetWorkInfo(Req r)
        {
            Work work = m_State.FindWork(r.Int("workId"));
            if (work == null || (work.OwnerId != r.User.Id && !(work.Status == 1 && work.ShowState == 1)))
            {
                return Fail(CodeNotFound, "作品不存在");
            }
            return Ok("data", WorkInfo(r.User, work, ""));
        }

        JsonData EditMyWork(Req r)
        {
            Work work = MyWorks(r.User).FirstOrDefault(w => w.Id == r.Int("workId"));
            if (work == null)
            {
                return Fail(CodeNotFound, "作品不存在");
            }
            if (r.Str("workName") != "")
            {
                work.Name = r.Str("workName");
            }
            work.Summary = r.Str("summary");
            work.UpdateTime = DateTime.Now;
            return Ok("data", "");
        }

        JsonData GetMyWork(Req r)
        {
            int page = Math.Max(1, r.Int("pageNum"));
            return Ok("data", WorkList(r.User, MyWorks(r.User), (page - 1) * 10, 10, false));
        }

        /// <summary>The player's newest draft of that works type (2 free style), or workId 0 when there is none.</summary>
        JsonData GetFreeWorkDraft(Req r)
        {
            Work draft = MyWorks(r.User).FirstOrDefault(w => w.Status != 1 && w.WorksType == r.Int("worksType"));
            return Ok("data", J.Obj("workId", draft != null ? draft.Id : 0));
        }

        /// <summary>
        /// Saves a work from the H5 IDE: a section's homework marks that section done (a course star), refused for a
        /// course not bought; an own work becomes finished with the given name, brief, image and showState; workId 0
        /// makes a new work.
        /// </summary>
        JsonData UpdateWork(Req r)
        {
            Account a = r.User;
            int workId = r.Int("workId");
            CourseSection section = m_State.Courses.SelectMany(c => c.Lessons).SelectMany(l => l.Sections).FirstOrDefault(s => s.WorkId == workId);
            if (section != null)
            {
                m_State.FindSection(section.Id, out Lesson lesson);
                if (!m_State.CourseBought(lesson.CourseId))
                {
                    return Fail(CodeNotBought, "您还未开通此课程，请联系班主任开通");
                }
                a.DoneSections.Add(section.Id);
                return Ok("nouse", 0);
            }
            Work work = workId == 0 ? m_State.AddWork(a, "", 1, 0) : MyWorks(a).FirstOrDefault(w => w.Id == workId);
            if (work == null)
            {
                return Fail(CodeNotFound, "作品不存在");
            }
            if (r.Str("workName") != "")
            {
                work.Name = r.Str("workName");
            }
            work.Summary = r.Str("worksBrief");
            work.Image = r.Str("worksImage");
            work.Status = 1;
            work.ShowState = r.Int("showState") == 1 ? 1 : 0;
            work.UpdateTime = DateTime.Now;
            return Ok("nouse", 0);
        }

        JsonData GetHomework(Req r)
        {
            int workId = r.Int("workId");
            CourseSection section = m_State.Courses.SelectMany(c => c.Lessons).SelectMany(l => l.Sections).FirstOrDefault(s => s.WorkId == workId);
            Work work = MyWorks(r.User).FirstOrDefault(w => w.Id == workId);
            if (section == null && work == null)
            {
                return Fail(CodeNotFound, "作品不存在");
            }
            return Ok("data", J.Obj(
                "workId", workId, "workName", work != null ? work.Name : section.Name, "worksImage", work != null ? work.Image : "",
                "worksBrief", work != null ? work.Summary : "", "operationBrief", "", "comment", "", "worksType", work != null ? work.WorksType : 1,
                "homeworkUrl", Url("/h5/ide?workId=" + workId), "keyboardType", 0, "worksCategory", 0));
        }

        /// <summary>
        /// A lesson's homework. An unbought course or a lesson not started has no sectionList (the client draws its
        /// placeholder); a section whose homework is not done has no workList.
        /// </summary>
        JsonData GetHomeworkList(Req r)
        {
            Account a = r.User;
            Lesson lesson = m_State.FindLesson(r.Int("lessonId"));
            if (lesson == null)
            {
                return Fail(CodeNotFound, "课程不存在");
            }
            bool started = lesson.StartTime <= DateTime.Now;
            JsonData data = J.Obj("lessonId", lesson.Id, "isStart", started ? 1 : 0, "startTime", Time(lesson.StartTime));
            if (started && m_State.CourseBought(lesson.CourseId))
            {
                data["sectionList"] = J.Arr(lesson.Sections.Select(s =>
                {
                    JsonData item = J.Obj("sectionId", s.Id, "sectionName", s.Name, "sectionNum", s.Num);
                    if (a.DoneSections.Contains(s.Id))
                    {
                        item["workList"] = J.Arr(new[] { J.Obj(
                            "workId", s.WorkId, "workStatus", 1, "updateTime", Time(DateTime.Today), "workImage", Url("/res/cover" + s.Id + ".png"),
                            "sectionName", s.Name, "sectionId", s.Id, "isStart", 1) });
                    }
                    return item;
                }));
            }
            return Ok("data", data);
        }
    }
}
