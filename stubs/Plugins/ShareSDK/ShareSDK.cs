// Stand-in for ShareSDK's Unity plugin (cn.sharesdk.unity3d): nothing is shared and no platform is reached. Every share
// and user-info request is answered "cancelled" at the next frame through the handlers, and no platform is authorised,
// unless a test chooses another answer with ShareSDK.StandInAnswer.
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        QZone = 6,
        WeChat = 22,
        WeChatMoments = 23,
        QQ = 24,
    }

    public enum ResponseState
    {
        Begin = 0,
        Success = 1,
        Fail = 2,
        Cancel = 3,
    }

    public class ContentType
    {
        public const int Image = 2;
        public const int WebPage = 4;
    }

    /// <summary>What to share: texts, links, image and the content type.</summary>
    public class ShareContent
    {
        readonly Hashtable m_Content = new Hashtable();

        public void SetTitle(string title) { m_Content["title"] = title; }
        public void SetText(string text) { m_Content["text"] = text; }
        public void SetUrl(string url) { m_Content["url"] = url; }
        public void SetImageUrl(string imageUrl) { m_Content["imageUrl"] = imageUrl; }
        public void SetImagePath(string imagePath) { m_Content["imagePath"] = imagePath; }
        public void SetThumbImageUrl(string thumbImageUrl) { m_Content["thumbImageUrl"] = thumbImageUrl; }
        public void SetShareType(int shareType) { m_Content["type"] = shareType; }

        public Hashtable GetShareParamsHashtable()
        {
            return m_Content;
        }
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        /// <summary>
        /// Stand-in: the answer every request gets (Cancel). Only a test's own code sets it, to try the other answers;
        /// with Success, IsAuthorized also answers true.
        /// </summary>
        public static ResponseState StandInAnswer = ResponseState.Cancel;

        public EventHandler shareHandler;
        public EventHandler showUserHandler;

        int m_NextReqID;

        public int ShareContent(PlatformType platform, ShareContent content)
        {
            Debug.Log("[ShareSDK] ShareContent " + platform + " " + cn.sharesdk.unity3d.MiniJSON.jsonEncode(content.GetShareParamsHashtable()));
            return Answer(platform, () => shareHandler);
        }

        public int GetUserInfo(PlatformType platform)
        {
            Debug.Log("[ShareSDK] GetUserInfo " + platform);
            return Answer(platform, () => showUserHandler);
        }

        public bool IsAuthorized(PlatformType platform)
        {
            Debug.Log("[ShareSDK] IsAuthorized " + platform);
            return StandInAnswer == ResponseState.Success;
        }

        /// <summary>The platform's stored authorisation: empty, as nothing was authorised.</summary>
        public Hashtable GetAuthInfo(PlatformType platform)
        {
            Debug.Log("[ShareSDK] GetAuthInfo " + platform);
            return new Hashtable();
        }

        int Answer(PlatformType platform, System.Func<EventHandler> handler)
        {
            int reqID = ++m_NextReqID;
            StartCoroutine(AnswerNextFrame(reqID, platform, handler));
            return reqID;
        }

        IEnumerator AnswerNextFrame(int reqID, PlatformType platform, System.Func<EventHandler> handler)
        {
            yield return null;
            EventHandler callback = handler();
            if (callback != null) callback(reqID, StandInAnswer, platform, new Hashtable());
        }
    }
}
