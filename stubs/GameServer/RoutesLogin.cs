// Stand-in for the game's own server: log-in and account routes (phone + SMS code, student number +
// password, the WeChat QR and bind paths, registration, profile, account deletion).
using System;
using System.Linq;
using System.Text.RegularExpressions;
using LitJson;

namespace GameServer
{
    public partial class Server
    {
        void AddLoginRoutes()
        {
            Open("/user/sendMobileCode", r => ValidPhone(r.Str("mobile")) ? Ok() : Fail(CodeBadPhone, "请输入正确的手机号"));
            Open("/sms/getVerificationCode", r => ValidPhone(r.Str("phoneNum")) ? Ok("nouse", 0) : Fail(CodeBadPhone, "请输入正确的手机号"));
            Open("/user/checkLoginCode", CheckLoginCode);
            Open("/user/studentNoLogin", StudentNoLogin);
            Auth("/student/getStudentAndGameInfo", r => Ok("data", LoginData(r.User)));
            Open("/student/getLoginTicket", GetLoginTicket);
            Open("/student/subscribeLogin", SubscribeLogin);
            Open("/student/getStudentInfo", GetStudentInfo);
            Open("/student/loginByMobile", LoginByMobile);
            Open("/student/bindMobileToWx", BindMobileToWx);
            Open("/user/weixinLogin", WeixinLogin);
            Open("/user/checkBindCode", CheckBindCode);
            Open("/user/unWeixinBind", UnWeixinBind);
            Open("/poetry/student/register-verify-code", r => ValidPhone(r.Str("mobile")) ? Ok("data", J.Obj("mobileCode", "")) : Fail(CodeBadPhone, "请输入正确的手机号"));
            Open("/poetry/student/register-check-verify-code", r => r.Str("passwordCode") == SmsCode ? Ok() : Fail(CodeWrongSmsCode, "验证码错误"));
            Open("/poetry/student/register-create", RegisterCreate);
            Open("/user/getPrivacy", r => Ok("userPrivate", "隐私政策：本机测试服务器不收集任何个人信息。", "userService", "用户协议：本机测试服务器仅供开发与测试使用。"));
            Auth("/user/confirmPrivacy", r => Ok("nouse", 0));
            Auth("/user/addDevice", r => Ok("useless", 0));
            Auth("/v1/user/delAccount", DelAccount);
            Auth("/user/modifyInfo", ModifyInfo);
            Auth("/user/getQiniuUpToken", r => Ok("upToken", UploadToken, "bucket", "local", "domain", Url("/res")));
            Open("/qiniu/upload", Upload);
            Auth("/coding/userProfile2", UserProfile2);
        }

        /// <summary>The game's own phone rule: 1, then 3-9, then nine digits.</summary>
        static bool ValidPhone(string mobile)
        {
            return Regex.IsMatch(mobile, @"^1[3-9]\d{9}$");
        }

        /// <summary>The WeixinLoginData shape; token is the account's session token.</summary>
        JsonData LoginData(Account a)
        {
            m_State.Refill(a);
            return J.Obj(
                "token", m_State.Login(a), "mobile", a.Mobile, "userName", a.UserName, "headPhoto", a.HeadPhoto,
                "userId", a.Id, "lifeCount", a.Lives, "learningCard", a.Cards, "inviteCode", a.InviteCode,
                "parentMobile", a.ParentMobile, "masterWeixin", "", "studentId", a.Id, "nickname", a.UserName,
                "sex", a.Sex, "age", 8, "isBuy", m_State.CoursesBought.Count > 0, "groupId", 0, "isSummerGroup", 0,
                "isExperience", 0, "isEdit", 0, "coreMobile", a.Mobile, "abilityLevel", State.AbilityLevel(a.Ability),
                "teacherQrCode", "", "studentNo", a.StudentNo, "isBind", m_State.WxBound == a || a.WxOpenId != "" ? 1 : 0,
                "isInCollage", false);
        }

        /// <summary>A log-in reply: the WeixinLoginData fields at the root, next to code, msg and lifeCount.</summary>
        JsonData RootLogin(Account a)
        {
            JsonData reply = Ok();
            JsonData data = LoginData(a);
            foreach (string key in data.Keys)
            {
                reply[key] = data[key];
            }
            return reply;
        }

        JsonData CheckLoginCode(Req r)
        {
            if (!ValidPhone(r.Str("mobile")))
            {
                return Fail(CodeBadPhone, "请输入正确的手机号");
            }
            if (r.Str("code") != SmsCode)
            {
                return Fail(CodeWrongSmsCode, "验证码错误");
            }
            return RootLogin(m_State.ByMobile(r.Str("mobile")));
        }

        JsonData StudentNoLogin(Req r)
        {
            string name = r.Str("studentNo");
            Account a = m_State.Accounts.FirstOrDefault(x => x.Password != "" && (x.StudentNo == name || x.Mobile == name));
            if (name == "" || a == null || a.Password != r.Str("password"))
            {
                return Fail(CodeWrongPassword, "账号或密码错误");
            }
            return RootLogin(a);
        }

        JsonData GetLoginTicket(Req r)
        {
            string ticket = "tic" + Guid.NewGuid().ToString("N").Substring(0, 12);
            m_State.Tickets[ticket] = 0;
            return Ok("data", J.Obj("ticket", ticket));
        }

        /// <summary>Polled every second while the QR code shows; the code counts as scanned from the second poll on.</summary>
        JsonData SubscribeLogin(Req r)
        {
            string ticket = r.Str("ticket");
            if (!m_State.Tickets.ContainsKey(ticket))
            {
                return Fail(CodeRefused, "二维码已失效，请刷新");
            }
            m_State.Tickets[ticket]++;
            return Ok("data", J.Obj("token", m_State.Tickets[ticket] >= 2 ? m_State.WxToken : ""));
        }

        JsonData GetStudentInfo(Req r)
        {
            if (r.Str("token") == m_State.WxToken)
            {
                if (m_State.WxBound != null)
                {
                    return Ok("data", LoginData(m_State.WxBound));
                }
                return Ok("data", J.Obj("token", m_State.WxToken, "userName", "微信用户", "nickname", "微信用户", "coreMobile", "", "isBuy", false, "isInCollage", false));
            }
            return r.User == null ? Fail(CodeTokenInvalid, "登录已失效，请重新登录") : Ok("data", LoginData(r.User));
        }

        JsonData LoginByMobile(Req r)
        {
            if (!ValidPhone(r.Str("mobile")))
            {
                return Fail(CodeBadPhone, "请输入正确的手机号");
            }
            if (r.Str("checkCode") != SmsCode)
            {
                return Fail(CodeWrongSmsCode, "验证码错误");
            }
            return Ok("data", LoginData(m_State.ByMobile(r.Str("mobile"))));
        }

        JsonData BindMobileToWx(Req r)
        {
            Account a = m_State.ByToken(r.Str("mobileToken"));
            if (r.Str("wxToken") != m_State.WxToken || a == null)
            {
                return Fail(CodeTokenInvalid, "登录已失效，请重新登录");
            }
            int status = 1;
            if (m_State.WxBound != null && m_State.WxBound != a)
            {
                status = 4;
            }
            else
            {
                m_State.WxBound = a;
            }
            JsonData info = J.Obj("studentId", a.Id, "mobile", a.Mobile, "learningCard", a.Cards, "coin", a.Coins,
                "throughCount", a.Results.Values.Count(x => x.Star > 0), "freeWorkCount", m_State.Works.Count(w => w.OwnerId == a.Id),
                "homeworkCount", a.DoneSections.Count);
            return Ok("data", J.Obj("bindStatus", status, "token", status == 1 ? m_State.Login(a) : "", "wxUserInfo", info));
        }

        JsonData WeixinLogin(Req r)
        {
            Account a = r.Str("openid") == "" ? null : m_State.Accounts.FirstOrDefault(x => x.WxOpenId == r.Str("openid"));
            return a == null ? Fail(CodeNeedBind, "请绑定手机号") : RootLogin(a);
        }

        JsonData CheckBindCode(Req r)
        {
            if (!ValidPhone(r.Str("mobile")))
            {
                return Fail(CodeBadPhone, "请输入正确的手机号");
            }
            if (r.Str("code") != SmsCode)
            {
                return Fail(CodeWrongSmsCode, "验证码错误");
            }
            Account a = m_State.ByMobile(r.Str("mobile"));
            a.WxOpenId = r.Str("openid");
            return RootLogin(a);
        }

        JsonData UnWeixinBind(Req r)
        {
            string openId = r.Str("openid");
            Account a = m_State.Accounts.FirstOrDefault(x => openId != "" && x.WxOpenId == openId);
            if (a == null)
            {
                a = m_State.NewAccount();
                a.WxOpenId = openId;
            }
            return RootLogin(a);
        }

        JsonData RegisterCreate(Req r)
        {
            string mobile = r.Str("mobile");
            if (!ValidPhone(mobile))
            {
                return Fail(CodeBadPhone, "请输入正确的手机号");
            }
            if (r.Str("code") != SmsCode)
            {
                return Fail(CodeWrongSmsCode, "验证码错误");
            }
            if (r.Str("password") == "")
            {
                return Fail(CodeWrongPassword, "请输入密码");
            }
            Account a = m_State.ByMobile(mobile);
            a.Password = r.Str("password");
            return Ok("data", J.Obj(
                "studentID", a.Id, "gradeId", 1, "userID", a.Id, "userName", a.UserName, "loginName", r.Str("username"),
                "birthday", "", "schoolID", 0L, "school", "", "sex", a.Sex.ToString(), "integral", 0, "isSound", "1",
                "headPhoto", a.HeadPhoto, "addTime", Time(DateTime.Now), "token", m_State.Login(a)));
        }

        JsonData DelAccount(Req r)
        {
            m_State.Remove(r.User);
            return Ok();
        }

        const string UploadToken = "local-upload-token";

        /// <summary>The avatar upload (the cloud storage's part): the file, base64 in "file", is served at /res/KEY from then on.</summary>
        JsonData Upload(Req r)
        {
            if (r.Str("token") != UploadToken)
            {
                return Fail(CodeRefused, "upload token invalid");
            }
            if (r.Str("key") == "" || r.Str("key").Contains("/"))
            {
                return Fail(CodeRefused, "bad key");
            }
            m_State.Uploads[r.Str("key")] = Convert.FromBase64String(r.Str("file"));
            return Ok("key", r.Str("key"));
        }

        JsonData ModifyInfo(Req r)
        {
            Account a = r.User;
            if (r.Str("parentMobile") != "" && !ValidPhone(r.Str("parentMobile")))
            {
                return Fail(CodeBadPhone, "请输入正确的手机号");
            }
            if (r.Str("userName") != "")
            {
                a.UserName = r.Str("userName");
            }
            if (r.Str("headPhoto") != "")
            {
                a.HeadPhoto = r.Str("headPhoto");
            }
            if (int.TryParse(r.Str("sex"), out int sex))
            {
                a.Sex = sex;
            }
            if (r.Str("guideProgress") != "")
            {
                a.GuideProgress = r.Str("guideProgress");
            }
            if (r.Str("parentMobile") != "")
            {
                a.ParentMobile = r.Str("parentMobile");
            }
            foreach (Work work in m_State.Works.Where(w => w.OwnerId == a.Id))
            {
                work.AuthorName = a.UserName;
            }
            return Ok("modifyInfoCoins", 0);
        }

        JsonData UserProfile2(Req r)
        {
            int id = r.Int("studentId");
            Account a = id == 0 ? r.User : m_State.Accounts.FirstOrDefault(x => x.Id == id);
            if (a == null)
            {
                Bot bot = m_State.Bots.FirstOrDefault(b => b.Id == id);
                if (bot == null)
                {
                    return Fail(CodeNotFound, "用户不存在");
                }
                return Ok("abilityLevel", State.AbilityLevel(bot.Ability), "abilityName", State.AbilityNames[State.AbilityLevel(bot.Ability) - 1],
                    "isSelf", 0, "throughCount", bot.ThroughCount, "totalStars", bot.Stars, "abilityValue", bot.Ability,
                    "workCount", m_State.Works.Count(w => w.OwnerId == bot.Id), "isPurchase", 0, "isBuyBind", 0);
            }
            int level = State.AbilityLevel(a.Ability);
            int through = a.Results.Values.Count(x => x.Star > 0);
            int attempts = a.Results.Values.Sum(x => x.Attempts);
            int fails = a.Results.Values.Sum(x => x.Fails);
            double played = Math.Max(1, a.Results.Count);
            return Ok(
                "abilityLevel", level, "abilityName", State.AbilityNames[level - 1],
                "avgLosetimes", fails / played, "avgStar", m_State.TotalStars(a) / played, "avgTimes", attempts / (int)played,
                "isSelf", a == r.User ? 1 : 0, "maxThroughTimes", a.Results.Values.Select(x => x.Attempts).DefaultIfEmpty(0).Max(),
                "nextAbilityValue", level * 100, "throughCount", through, "throughTimes", attempts,
                "totalCodeRows", a.Results.Values.Sum(x => x.CodeRows), "totalCodeTime", a.Results.Values.Sum(x => x.SpendTime),
                "totalStars", m_State.TotalStars(a), "sex", a.Sex, "abilityValue", a.Ability, "modifyInfoCoins", 0,
                "passRate", attempts == 0 ? 0.0 : (attempts - fails) / (double)attempts, "bindImage", "",
                "createAbilityLevel", 1, "createUpgradeProgress", 0.0, "isBuyBind", m_State.Purchased ? 1 : 0,
                "totalPraiseCount", m_State.Works.Where(w => w.OwnerId == a.Id).Sum(w => w.PraiseCount),
                "workCount", m_State.Works.Count(w => w.OwnerId == a.Id), "isPurchase", m_State.Purchased ? 1 : 0);
        }
    }
}
