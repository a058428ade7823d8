// Stand-in for the game's own server: courses, lessons and video sections (the purchase check stays
// on the server: an unbought course's videos are refused), star prizes, and the course sale routes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using LitJson;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The game's own video-URL key, the same value as AES.key in src/AES.cs.</summary>
        const string AesKey = "YOUR_32_CHAR_AES_KEY_PLACEHOLDER";
        const int CurrentCourseId = 1;

        void AddCourseRoutes()
        {
            Auth("/course/getCourseList", GetCourseList);
            Auth("/course/getLessonList", GetLessonList);
            Auth("/course/getSection", GetSection);
            Auth("/featurette/getSectionList", GetSectionList);
            Auth("/course/getLastCoursePrize", GetLastCoursePrize);
            Auth("/course/acceptCoursePrize", AcceptCoursePrize);
            Auth("/prize/getCityInfo", GetCityInfo);
            Auth("/prize/submitCoursePrizeAddress", SubmitCoursePrizeAddress);
            Auth("/course/buyCourse", BuyCourse);
            Auth("/course/buySuccess", r => Fail(CodeNotBought, "未查询到支付记录"));
            Auth("/course/reciveRemind", r => Ok());
            Auth("/course/generateToken", r => Ok("expiredTime", (long)(DateTime.UtcNow.AddHours(2) - new DateTime(1970, 1, 1)).TotalSeconds, "token", "pay" + Guid.NewGuid().ToString("N")));
            Auth("/coding/getWorkFactory", GetWorkFactory);
            Auth("/coding/bindWechat", r => m_State.JoinCodeWeb ? Ok("data", "") : Fail(CodeNotBought, "未购买星河学堂训练营课程"));
        }

        /// <summary>AES-256-ECB with PKCS7 padding, Base64, as the game's AES class decrypts it.</summary>
        static string Encrypt(string text)
        {
            using (RijndaelManaged aes = new RijndaelManaged())
            {
                aes.Key = Encoding.UTF8.GetBytes(AesKey);
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.PKCS7;
                byte[] plain = Encoding.UTF8.GetBytes(text);
                byte[] result = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                return Convert.ToBase64String(result);
            }
        }

        JsonData CourseStruct(Course c)
        {
            return J.Obj(
                "courseId", c.Id, "courseName", c.Name, "courseImage", Url("/res/course" + c.Id + ".png"), "stage", c.Stage,
                "lessonNum", c.Lessons.Count, "status", 1, "isBuy", m_State.CourseBought(c.Id) ? 1 : 0, "productType", c.ProductType,
                "isSelect", c.Id == CurrentCourseId);
        }

        JsonData GetCourseList(Req r)
        {
            List<JsonData> list = m_State.Courses.Select(CourseStruct).ToList();
            return Ok("data", J.Obj(
                "currentCourseId", CurrentCourseId, "formalCourseList", list, "experienceCourseList", new JsonData[0],
                "courseList", m_State.Courses.Select(CourseStruct)));
        }

        static int CurrentLesson(Course course)
        {
            Lesson started = course.Lessons.LastOrDefault(l => l.StartTime <= DateTime.Now);
            return (started ?? course.Lessons[0]).Id;
        }

        JsonData GetLessonList(Req r)
        {
            Account a = r.User;
            Course course = m_State.FindCourse(r.Int("courseId"));
            if (course == null)
            {
                return Fail(CodeNotFound, "课程不存在");
            }
            int current = CurrentLesson(course);
            List<CourseSection> starred = course.Lessons.SelectMany(l => l.Sections).Where(s => s.IsChallenge == 0).ToList();
            return Ok("data", J.Obj(
                "currentLessonId", current, "havenStarNum", m_State.CourseStars(a, course), "totalStarNum", starred.Count,
                "lessons", course.Lessons.Select(l => J.Obj(
                    "lessonId", l.Id, "lessonName", l.Name, "brief", l.Brief, "lessonNum", l.Num, "startTime", Time(l.StartTime),
                    "isStart", l.StartTime <= DateTime.Now ? 1 : 0,
                    "isAllFinish", l.Sections.Where(s => s.IsChallenge == 0).All(s => a.DoneSections.Contains(s.Id)) ? 1 : 0,
                    "sections", l.Sections.Select(s => J.Obj("sectionId", s.Id, "sectionNum", s.Num, "sectionStatus", a.DoneSections.Contains(s.Id) ? 1 : 0, "isChallenge", s.IsChallenge)),
                    "starSectionNumList", string.Join(",", l.Sections.Where(s => s.IsChallenge == 0 && a.DoneSections.Contains(s.Id)).Select(s => s.Num)),
                    "isSelect", l.Id == current)),
                "starPrizeList", course.StarPrizes.Select(p => StarPrizeData(a, p))));
        }

        JsonData StarPrizeData(Account a, StarPrize p)
        {
            return J.Obj(
                "coursePrizeId", p.Id, "prizeName", p.Name, "index", p.Index, "prizeNum", 1, "prizeDetail", p.Name,
                "prizeImage", Url("/res/prize" + p.Id + ".png"), "prizeType", p.PrizeType, "prizeId", p.Id, "starCondition", p.StarCondition,
                "isAccept", a.AcceptedCoursePrizes.Contains(p.Id), "needAddress", p.NeedAddress);
        }

        JsonData SectionData(Account a, CourseSection s)
        {
            string video = Encrypt(Url("/res/video/section" + s.Id + ".mp4"));
            return J.Obj(
                "isChallenge", s.IsChallenge, "isClockin", a.DoneSections.Contains(s.Id) ? 1 : 0, "sectionId", s.Id,
                "sectionImage", Url("/res/section" + s.Id + ".png"), "sectionName", s.Name, "sectionNum", s.Num, "videoTime", s.VideoTime,
                "videoUrl", video, "videoUrl2", video, "workCover", Url("/res/cover" + s.Id + ".png"), "qcodeUrl", "", "workId", s.WorkId);
        }

        /// <summary>Refuses the videos of a course that is not bought, or of a lesson not yet started; the holiday lesson is free.</summary>
        JsonData CheckOpen(Lesson lesson)
        {
            if (lesson.Id != State.HolidayLessonId && !m_State.CourseBought(lesson.CourseId))
            {
                return Fail(CodeNotBought, "您还未开通此课程，请联系班主任开通");
            }
            if (lesson.StartTime > DateTime.Now)
            {
                return Fail(CodeRefused, "课程还未开始");
            }
            return null;
        }

        JsonData GetSection(Req r)
        {
            CourseSection section = m_State.FindSection(r.Int("sectionId"), out Lesson lesson);
            if (section == null)
            {
                return Fail(CodeNotFound, "课程不存在");
            }
            return CheckOpen(lesson) ?? Ok("data", SectionData(r.User, section));
        }

        JsonData GetSectionList(Req r)
        {
            Lesson lesson = m_State.FindLesson(r.Int("lessonId"));
            if (lesson == null)
            {
                return Fail(CodeNotFound, "课程不存在");
            }
            return CheckOpen(lesson) ?? Ok("data", J.Obj(
                "sections", lesson.Sections.Select(s => SectionData(r.User, s)), "lessonId", lesson.Id, "lessonName", lesson.Name,
                "lessonNum", lesson.Num, "lessonStartTime", Time(lesson.StartTime), "currentSectionId", lesson.Sections[0].Id,
                "isStart", lesson.StartTime <= DateTime.Now ? 1 : 0));
        }

        /// <summary>The last star prize of a course; an unknown course (such as -1, none after the last) answers an empty object.</summary>
        JsonData GetLastCoursePrize(Req r)
        {
            Course course = m_State.FindCourse(r.Int("courseId"));
            return Ok("data", course == null ? J.Obj() : StarPrizeData(r.User, course.StarPrizes.Last()));
        }

        JsonData AcceptCoursePrize(Req r)
        {
            Course course = m_State.FindCourse(r.Int("courseId"));
            StarPrize prize = course?.StarPrizes.FirstOrDefault(p => p.Id == r.Int("coursePrizeId"));
            if (prize == null)
            {
                return Fail(CodeNotFound, "奖品不存在");
            }
            if (r.User.AcceptedCoursePrizes.Contains(prize.Id))
            {
                return Fail(CodeRefused, "奖品已领取");
            }
            if (m_State.CourseStars(r.User, course) < prize.StarCondition)
            {
                return Fail(CodeNotEnough, "星星数量不足");
            }
            r.User.AcceptedCoursePrizes.Add(prize.Id);
            return Ok("nouse", 0);
        }

        /// <summary>The provinces for id 1 (the client's root region), else the cities of that province.</summary>
        JsonData GetCityInfo(Req r)
        {
            string[][] cities =
            {
                new[] { "110000", "北京市", "1" }, new[] { "440000", "广东省", "1" }, new[] { "330000", "浙江省", "1" },
                new[] { "110100", "北京市", "110000" }, new[] { "440100", "广州市", "440000" }, new[] { "440300", "深圳市", "440000" },
                new[] { "330100", "杭州市", "330000" }, new[] { "330200", "宁波市", "330000" }
            };
            string parent = r.Int("id").ToString();
            return Ok("data", cities.Where(c => c[2] == parent).Select(c => J.Obj("id", c[0], "name", c[1], "parentId", c[2])));
        }

        JsonData SubmitCoursePrizeAddress(Req r)
        {
            if (r.Str("address") == "" || r.Str("username") == "" || !ValidPhone(r.Str("mobile")))
            {
                return Fail(CodeRefused, "请填写完整的收货信息");
            }
            return Ok("nouse", 0);
        }

        /// <summary>The course sale: no offer is running (EndTimeLeft 0), so the client shows no popup.</summary>
        JsonData BuyCourse(Req r)
        {
            long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            return Ok(
                "needPop", 0, "status", 3, "remindMsg", "", "payStatus", 0,
                "data", J.Obj(
                    "CourseId", 1, "CourseName", "编程启蒙", "CourseImage", Url("/res/course1.png"), "Stage", "L1", "LessonNum", 3,
                    "OriginalPrice", 999, "Price", 699.0, "LimitNum", 100, "BuyNum", 0, "MallProductid", 1001,
                    "StartTime", Time(DateTime.Today.AddDays(-14)), "EndTime", Time(DateTime.Today.AddDays(-1)), "ChannelName", "",
                    "StartTimeSec", now - 14 * 86400, "StartTimeLeft", 0, "EndTimeSec", now - 86400, "EndTimeLeft", 0));
        }

        JsonData GetWorkFactory(Req r)
        {
            return Ok("data", J.Obj(
                "isJoinCodeWeb", m_State.JoinCodeWeb ? 1 : 0, "isFinishCourse", 0,
                "CourseVoList", new[]
                {
                    J.Obj("courseId", 1, "courseName", "编程启蒙", "courseImage", Url("/res/course1.png"), "isSpecial", 1,
                        "coursePreviewUrl", Url("/h5/preview?courseId=1"), "courseCreateUrl", Url("/h5/ide?courseId=1")),
                    J.Obj("courseId", 2, "courseName", "算法进阶", "courseImage", Url("/res/course2.png"), "isSpecial", 0,
                        "coursePreviewUrl", Url("/h5/preview?courseId=2"), "courseCreateUrl", Url("/h5/ide?courseId=2"))
                }));
        }
    }
}
