/*
 * Singleton that handles WeChat sign-in callbacks from a ShareSDK component. A successful
 * authorization logs the auth data, runs any pending login action once, and asks ShareSDK for the
 * user's profile, whose handler then logs it. A failed or cancelled authorization or profile
 * request sets the result to AUTH_FAIL and posts it as a "wx_login_result" message. The ssdk field
 * must be set before the handlers or GetWeiXinAuthInfo run, and WXIsAuthorized sets it by looking
 * up the ShareSDK object.
 */
using System.Collections;
using UnityEngine;
using Client;
using cn.sharesdk.unity3d;
using System;
using Client.Framework;
using LitJson;
using XLua;

[LuaCallCSharp]
public class WeiXinUtl : Client.TSingleton<WeiXinUtl>
{
    /// <summary>
    /// WXIsAuthorized looks this up again on each call, and the handlers read it directly.
    /// </summary>
    public cn.sharesdk.unity3d.ShareSDK ssdk;
    private WXLOGINRESULT wxResult;
    /// <summary>
    /// GetWeiXinAuthInfo consumes this and clears it after one call.
    /// </summary>
    private Action m_LoginAction;

    public WXLoginData.AuthorizeData wxAuthorizeData;
    public WXLoginData.UserInfoData wxUserInfoData;

    /// <summary>
    /// Creates both login data holders empty.
    /// </summary>
    private WeiXinUtl()
    {
        wxAuthorizeData = new WXLoginData.AuthorizeData();
        wxUserInfoData = new WXLoginData.UserInfoData();
    }

    public void  Init()
    {
    }

    /// <summary>
    /// With no argument, reads the current WeChat auth info from ssdk. Either way it expects a
    /// "credential" entry, and an entry that is missing or not a Hashtable leaves c null.
    /// </summary>
    void GetWeiXinAuthInfo(Hashtable result = null)
    {
        if (result == null)
        {
            result = ssdk.GetAuthInfo(cn.sharesdk.unity3d.PlatformType.WeChat);
        }
        print("GetWeiXinAuthInfo 1");
        Hashtable c = result["credential"] as Hashtable;
        print("json = " + MiniJSON.jsonEncode(c));
        print("GetWeiXinAuthInfo 2");
        // Running and then clearing the action means one successful authorization triggers it
        // once. A later success with no new action only logs.
        if (m_LoginAction != null)
        {
            m_LoginAction.Invoke();
            ShowTip(TEXT_TYPE.WEIXIN_AUTH_SUCCESS);
            m_LoginAction = null;
        }
    }

    void GetWeiXinUserInfo(Hashtable result)
    {
        ShowTip(TEXT_TYPE.WEIXIN_USER_INFO);
    }

    // 授权回调接口
    void OnAuthResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result)
    {
        // Success is handled in order: log, consume the pending action, then request the profile
        // with GetUserInfo. Fail and Cancel post the same AUTH_FAIL result.
        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {
            print(" MiniJSON.jsonEncode(result).ToString() = " + MiniJSON.jsonEncode(ssdk.GetAuthInfo(cn.sharesdk.unity3d.PlatformType.WeChat)));
            print("result = " + MiniJSON.jsonEncode(result));
            GetWeiXinAuthInfo(result);
            ssdk.GetUserInfo(cn.sharesdk.unity3d.PlatformType.WeChat);
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {
            // Cancel is reported exactly like Fail, so listeners cannot tell the two apart from
            // the message.
            wxResult = WXLOGINRESULT.AUTH_FAIL;
            this.AddMessage("wx_login_result", wxResult);
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
        {
            print("cancel !");

            wxResult = WXLOGINRESULT.AUTH_FAIL;
            this.AddMessage("wx_login_result", wxResult);
        }
    }

    /// <summary>
    /// Routes this class's print calls to Debug.Log.
    /// </summary>
    void print(string v)
    {
        UnityEngine.Debug.Log(v);
    }
    /// <summary>
    /// Mirrors OnAuthResultHandler for the profile request. Success logs the profile and auth info
    /// and passes the result on, while fail or cancel post AUTH_FAIL.
    /// </summary>
    void OnGetUserInfoResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result)
    {
        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {
            LogManager.Log("get user info result :");
            LogManager.Log(MiniJSON.jsonEncode(result));
            LogManager.Log("AuthInfo:" + MiniJSON.jsonEncode(ssdk.GetAuthInfo(cn.sharesdk.unity3d.PlatformType.WeChat)));
            LogManager.Log("Get userInfo success !Platform :" + type);
            GetWeiXinUserInfo(result);
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {
            wxResult = WXLOGINRESULT.AUTH_FAIL;
            this.AddMessage("wx_login_result", wxResult);
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
        {
            LogManager.Log("cancel !");

            wxResult = WXLOGINRESULT.AUTH_FAIL;
            this.AddMessage("wx_login_result", wxResult);
        }
    }

    public void WeiXinLogin(System.Action action)
    {
    }

    public void WXCancelAuthorize()
    {
    }

    /// <summary>
    /// Looks up the ShareSDK object on every call, which refreshes ssdk for the handlers. Throws if
    /// no object named ShareSDK exists.
    /// </summary>
    public bool WXIsAuthorized()
    {
        ssdk = GameObject.Find("ShareSDK").GetComponent<cn.sharesdk.unity3d.ShareSDK>();
        return ssdk.IsAuthorized(cn.sharesdk.unity3d.PlatformType.WeChat);
    }
    public void ShowTip(TEXT_TYPE tYPE)
    {
    }
}

/// <summary>
/// Holders for WeChat login JSON. Each Parse calls the base parser, then passes each field by ref
/// with its JSON key to the inherited Parse helper.
/// </summary>
public class WXLoginData
{
    public class UserInfoData : Client.Framework.MJson
    {
        public string unionid;/*	用户统一标识。针对一个微信开放平台帐号下的应用，同一用户的unionid是唯一的。*/
        public string country;/*DesignString:	国家，如中国为CN*/
        public string nickname;/*	DesignString:用户昵称*/
        public string city;/*	DesignString:用户所在城市*/
        public string language;/*	DesignString:用户的语言，简体中文为zh_CN*/
        public string province;/*DesignString:	用户个人资料填写的省份*/
        public string headimgurl;/*DesignString:	用户头像，最后一个数值代表正方形头像大小（有0、46、64、96、132数值可选，0代表640*640正方形头像），用户没有头像时该项为空*/
        public int sex;/*DesignNumber:	用户的性别，值为1时是男性，值为2时是女性，值为0时是未知*/
        public string openid;/*DesignString:	普通用户的标识，对当前开发者帐号唯一*/

        public override void Parse(string text)
        {
            base.Parse(text);
            JsonData json = JsonMapper.ToObject(text);
            Parse(json, "unionid", ref unionid);
            Parse(json, "country", ref country);
            Parse(json, "nickname", ref nickname);
            Parse(json, "city", ref city);
            Parse(json, "language", ref language);
            Parse(json, "province", ref province);
            Parse(json, "headimgurl", ref headimgurl);
            Parse(json, "sex", ref sex);
            Parse(json, "openid", ref openid);
        }
    }

    public class AuthorizeData : Client.Framework.MJson
    {
        public string refresh_token;/*用户刷新access_token*/
        public string openID;/*普通用户的标识，对当前开发者帐号唯一*/
        public int expiresIn;/*access_token接口调用凭证超时时间，单位（秒）*/
        public string tokenSecret;
        public string userID;
        public string unionID;/*用户统一标识。针对一个微信开放平台帐号下的应用，同一用户的unionid是唯一的。*/
        public long expiresTime;
        public string userName;
        public string token;/*	网页授权接口调用凭证,注意：此access_token与基础支持的access_token不同*/
        public string userIcon;
        public string scope;/*用户授权的作用域，使用逗号（,）分隔*/
        /// <summary>
        /// Maps snake_case keys to differently named fields, such as access_token to token and
        /// expires_in to expiresIn. This method does not fill tokenSecret, userID, expiresTime,
        /// userName or userIcon.
        /// </summary>
        public override void Parse(string text)
        {
            base.Parse(text);
            JsonData json = JsonMapper.ToObject(text);
            Parse(json, "refresh_token", ref refresh_token);
            Parse(json, "openid", ref openID);
            Parse(json, "expires_in", ref expiresIn);
            Parse(json, "unionid", ref unionID);
            Parse(json, "access_token", ref token);
            Parse(json, "scope", ref scope);
        }
    }
}
