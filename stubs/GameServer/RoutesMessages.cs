// Stand-in for the game's own server: praise and comment notices with their read state and paging,
// the new-message badge, and the after-class reminders.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
    public partial class Server
    {
        const int PageSize = 10;

        void AddMessageRoutes()
        {
            Auth("/advertPut/getRemindList", r => Ok("data", new[]
            {
                Remind(1, "今晚7点上课，别迟到哦", 1, "pages/class/index", "gh_localclass"),
                Remind(2, "本周编程挑战赛开始啦", 2, Url("/h5/remind2"), "")
            }));
            Auth("/display/getNewMsgNum", r => Ok("data", J.Obj(
                "praiseNum", r.User.Praises.Count(p => p.ReadSeq == 0), "commentNum", r.User.Comments.Count(c => c.ReadSeq == 0))));
            Auth("/littleApp/getNewPraiseList", GetNewPraiseList);
            Auth("/littleApp/getPraiseList", r => Page(OldItems(r.User, r.User.Praises), r.Int("pageNum"), p => PraiseData(r.User, p)));
            Auth("/display/getNewCommentMsgList", GetNewCommentMsgList);
            Auth("/display/getCommentMsgList", r => Page(OldItems(r.User, r.User.Comments), r.Int("pageNum"), CommentData));
        }

        /// <summary>An after-class reminder: jumpPlat 1 opens the mini-program littleApp at jumpUrl, 2 the web page at jumpUrl.</summary>
        JsonData Remind(int id, string title, int jumpPlat, string jumpUrl, string littleApp)
        {
            return J.Obj(
                "id", id, "title", title, "remindType", 1, "image", Url("/res/remind" + id + ".png"), "jumpType", 1,
                "jumpUrl", jumpUrl, "jumpId", 0, "jumpPlat", jumpPlat, "drift", "", "jumpPlatId", 0,
                "littleAppUserName", littleApp, "classEndTime", 0, "classStarTime", 0);
        }

        JsonData PraiseData(Account a, Praise p)
        {
            Work work = m_State.FindWork(p.WorkId);
            return J.Obj(
                "StudentName", p.StudentName, "StudentId", p.StudentId, "HeadPhoto", HeadPhoto(p.StudentId), "WorkId", p.WorkId,
                "WorkName", p.WorkName, "WorkImg", work != null && work.Image != "" ? work.Image : Url("/res/work" + p.WorkId + ".png"),
                "AddTime", p.AddTime, "PraiseId", p.Id);
        }

        JsonData CommentData(Comment c)
        {
            return J.Obj(
                "workId", c.WorkId, "teacherName", c.TeacherName, "teacherHeadPhoto", Url("/res/teacher.png"), "workName", c.WorkName,
                "correctTime", Time(c.Time), "comment", c.Text, "workImg", Url("/res/work" + c.WorkId + ".png"));
        }

        /// <summary>
        /// Notices already read before the notice panel's current round (the new lists of this round are not
        /// repeated here).
        /// </summary>
        static List<T> OldItems<T>(Account a, List<T> items) where T : Notice
        {
            return items.Where(n => n.ReadSeq != 0 && n.ReadSeq < a.ReadSeq).ToList();
        }

        /// <summary>One page (1-based); an empty page has no data key, so the client asks for it again next time.</summary>
        static JsonData Page<T>(List<T> items, int pageNum, Func<T, JsonData> shape)
        {
            List<JsonData> page = items.Skip((Math.Max(1, pageNum) - 1) * PageSize).Take(PageSize).Select(shape).ToList();
            return page.Count == 0 ? Ok() : Ok("data", page);
        }

        /// <summary>The unread praise notices, a page at a time; what is sent is read from then on. Page 1 starts a new round.</summary>
        JsonData GetNewPraiseList(Req r)
        {
            Account a = r.User;
            if (r.Int("pageNum") <= 1)
            {
                a.ReadSeq++;
            }
            List<Praise> unread = a.Praises.Where(p => p.ReadSeq == 0).Take(PageSize).ToList();
            unread.ForEach(p => p.ReadSeq = a.ReadSeq);
            return unread.Count == 0 ? Ok() : Ok("data", unread.Select(p => PraiseData(a, p)));
        }

        JsonData GetNewCommentMsgList(Req r)
        {
            Account a = r.User;
            if (r.Int("pageNum") <= 1)
            {
                a.ReadSeq++;
            }
            List<Comment> unread = a.Comments.Where(c => c.ReadSeq == 0).Take(PageSize).ToList();
            unread.ForEach(c => c.ReadSeq = a.ReadSeq);
            return unread.Count == 0 ? Ok() : Ok("data", unread.Select(CommentData));
        }
    }
}
