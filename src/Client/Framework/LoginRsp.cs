/*
 * Parses a login reply: LoginRsp takes the raw text, and LoginUserData reads the user record found
 * under the data key into public fields. Both log errors and carry on rather than throwing, so a
 * caller may get a partly filled record or none.
 */
using LitJson;

namespace Client.Framework
{
    public class LoginUserData : MJson
    {
        public int studentID;       // 用户id
        public int gradeId;         // 用户等级
        public int userID;          // 用户id
        public string userName;     // 用户昵称
        public string loginName;    // 登录用户名
        public string birthday;     // 生日（2010-7-14 20:13:38.0）
        public long schoolID;       // 学校ID
        public string school;       // 学校
        public string sex;          // 性别
        public int integral;        // 积分
        public string isSound;      // 是否开启声音（"1"是）
        public string headPhoto;    // 头像
        public string addTime;      // 注册时间 （2019-6-1 14:05:25.0）
        public string token;        // 接所有口需要的token

        public override void Parse(JsonData jd)
        {
            // A null record is logged and returns early, which skips every field and base.Parse
            // too.
            if (jd == null)
            {
                LogManager.LogError("LoginUserData parse error. jd is null. ");
                return;
            }

            // All reads share one try block, so an exception on one key stops the keys after it,
            // while fields read before it keep their values.
            try
            {
                MJson.Parse(jd, "studentID", ref studentID);
                MJson.Parse(jd, "gradeId", ref gradeId);
                MJson.Parse(jd, "userID", ref userID);
                MJson.Parse(jd, "userName", ref userName);
                MJson.Parse(jd, "loginName", ref loginName);
                MJson.Parse(jd, "birthday", ref birthday);
                MJson.Parse(jd, "schoolID", ref schoolID);
                MJson.Parse(jd, "school", ref school);
                MJson.Parse(jd, "sex", ref sex);
                MJson.Parse(jd, "integral", ref integral);
                MJson.Parse(jd, "isSound", ref isSound);
                MJson.Parse(jd, "headPhoto", ref headPhoto);
                MJson.Parse(jd, "addTime", ref addTime);
                MJson.Parse(jd, "token", ref token);
            }
            catch(System.Exception e)
            {
                LogManager.LogException(e);
            }

            // Runs whether or not a field read threw, since the catch only logs.
            base.Parse(jd);
        }
    }

    public class LoginRsp : NHReceiver
    {
        public LoginUserData data;

        public override void Parse(string text)
        {
            // Base parsing runs before the empty check, so it also sees empty text; on empty text,
            // data is left as it was.
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("LoginRsp parse error. text is null. ");
                return;
            }

            try
            {
                // Reads the object under kDataKey from mJsonData into data through MJson.Parse;
                // any exception is logged and swallowed.
                MJson.Parse(mJsonData, kDataKey, ref data);
            }
            catch (System.Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
}
