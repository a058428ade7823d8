/*
 * Static helpers that post content to social platforms through a ShareSDK component, found lazily
 * on a GameObject named ShareSDK and cached in m_shareSDK. Each share method fills the cache if it
 * is empty, builds a fresh ShareContent and calls RollbackParam. It then sets the title, text,
 * links and images, picks WebPage or Image as the content type, and hands the content to
 * ShareContent for one platform. No other state is kept, so Lua can call the methods through XLua
 * in any order.
 */
using UnityEngine;
using LitJson;
using Client;
using Ookii.Dialogs;
using XLua;

[LuaCallCSharp]
public static class ShareManeger
{

    /// <summary>
    /// Whichever method runs first fills this field. In a scene with no ShareSDK object, that
    /// lookup throws a null reference.
    /// </summary>
    static cn.sharesdk.unity3d.ShareSDK m_shareSDK;

    public enum MiniProgram
    {
        OLD = 0,
        NEW = 1,
    }

    /// <summary>
    /// Caches the ShareSDK component the same way the share methods do, then returns false whatever
    /// the arguments are.
    /// </summary>
    static public bool OpenMiniProgram(string userName , string path, int miniProgramType = 0)
    {
        if (m_shareSDK == null) {
            m_shareSDK = GameObject.Find ("ShareSDK").GetComponent<cn.sharesdk.unity3d.ShareSDK> ();
        }
        return false;
    }
    /***
    * @param MiniProgram miniProgram 1 NEW 0 OLD
    */
    static public bool OpenMiniProgram(MiniProgram miniProgram = MiniProgram.OLD)
    {
        return false;
    }

    private static void RollbackParam()
    {
    }

    static public void ShareWechat(string message, string imageUrl, string url, string title)
    {
        if (m_shareSDK == null)
        {
            m_shareSDK = GameObject.Find("ShareSDK").GetComponent<cn.sharesdk.unity3d.ShareSDK>();
        }

        // A new ShareContent on each call keeps the settings of one share out of the next.
        cn.sharesdk.unity3d.ShareContent t_unityShareContent = new cn.sharesdk.unity3d.ShareContent();
        RollbackParam();
        t_unityShareContent.SetText(message);
        t_unityShareContent.SetImageUrl(imageUrl);
        t_unityShareContent.SetUrl(url);
        t_unityShareContent.SetTitle(title);
        // All four fixed-platform methods set the same four fields with the WebPage type. They
        // differ only in the PlatformType passed below and in the order of the setters.
        t_unityShareContent.SetShareType(cn.sharesdk.unity3d.ContentType.WebPage);
        m_shareSDK.ShareContent(cn.sharesdk.unity3d.PlatformType.WeChat, t_unityShareContent);
        Debug.Log("ShareWechat");
    }
    static public void ShareWechatMoment(string message, string imageUrl, string url, string title)
    {
        if (m_shareSDK == null)
        {
            m_shareSDK = GameObject.Find("ShareSDK").GetComponent<cn.sharesdk.unity3d.ShareSDK>();
        }

        cn.sharesdk.unity3d.ShareContent t_unityShareContent = new cn.sharesdk.unity3d.ShareContent();
        RollbackParam();
        t_unityShareContent.SetText(message);
        t_unityShareContent.SetImageUrl(imageUrl);
        t_unityShareContent.SetUrl(url);
        t_unityShareContent.SetTitle(title);
        t_unityShareContent.SetShareType(cn.sharesdk.unity3d.ContentType.WebPage);
        m_shareSDK.ShareContent(cn.sharesdk.unity3d.PlatformType.WeChatMoments, t_unityShareContent);
        Debug.Log("ShareWechatMoment");
    }
    static public void ShareQQ(string message, string imageUrl, string url, string title)
    {
        if (m_shareSDK == null)
        {
            m_shareSDK = GameObject.Find("ShareSDK").GetComponent<cn.sharesdk.unity3d.ShareSDK>();
        }

        cn.sharesdk.unity3d.ShareContent t_unityShareContent = new cn.sharesdk.unity3d.ShareContent();
        RollbackParam();
        t_unityShareContent.SetText(message);
        t_unityShareContent.SetImageUrl(imageUrl);
        t_unityShareContent.SetTitle(title);
        t_unityShareContent.SetUrl(url);
        t_unityShareContent.SetShareType(cn.sharesdk.unity3d.ContentType.WebPage);
        m_shareSDK.ShareContent(cn.sharesdk.unity3d.PlatformType.QQ, t_unityShareContent);
        Debug.Log("ShareQQ");
    }
    static public void ShareQZone(string message, string imageUrl, string url, string title)
    {
        if (m_shareSDK == null)
        {
            m_shareSDK = GameObject.Find("ShareSDK").GetComponent<cn.sharesdk.unity3d.ShareSDK>();
        }

        cn.sharesdk.unity3d.ShareContent t_unityShareContent = new cn.sharesdk.unity3d.ShareContent();
        RollbackParam();
        t_unityShareContent.SetImageUrl(imageUrl);
        t_unityShareContent.SetTitle(title);
        t_unityShareContent.SetUrl(url);
        t_unityShareContent.SetText(message);
        t_unityShareContent.SetShareType(cn.sharesdk.unity3d.ContentType.WebPage);
        m_shareSDK.ShareContent(cn.sharesdk.unity3d.PlatformType.QZone, t_unityShareContent);
        Debug.Log("ShareQZone");
    }

    /// <summary>
    /// Shares an image to any platform. The title and url are always set, the text is fixed, and
    /// the image path is added only when it is non-empty.
    /// </summary>
    public static void ShareImageByPlatform(cn.sharesdk.unity3d.PlatformType type, string title, string url, string path)
    {
        if (m_shareSDK == null)
        {
            m_shareSDK = GameObject.Find("ShareSDK").GetComponent<cn.sharesdk.unity3d.ShareSDK>();
        }

        cn.sharesdk.unity3d.ShareContent t_unityShareContent = new cn.sharesdk.unity3d.ShareContent();
        RollbackParam();
        t_unityShareContent.SetTitle(title);
        t_unityShareContent.SetUrl(url);
        t_unityShareContent.SetShareType(cn.sharesdk.unity3d.ContentType.Image);
        // Every image share uses this same fixed text, whatever the caller passes.
        t_unityShareContent.SetText("零基础趣味自学编程");
        // With a null or empty path, the content keeps the Image type but carries no image.
        if (!string.IsNullOrEmpty(path))
        { t_unityShareContent.SetImagePath(path); }
        m_shareSDK.ShareContent(type, t_unityShareContent);
    }

    /// <summary>
    /// Sends a WebPage share whose thumbnail and image both use one fixed address, so callers
    /// supply only the title, message and url.
    /// </summary>
    public static void ShareTxetByPlatform(cn.sharesdk.unity3d.PlatformType type, string title, string message, string url)
    {
        if (m_shareSDK == null)
        {
            m_shareSDK = GameObject.Find("ShareSDK").GetComponent<cn.sharesdk.unity3d.ShareSDK>();
        }
        cn.sharesdk.unity3d.ShareContent t_unityShareContent = new cn.sharesdk.unity3d.ShareContent();
        RollbackParam();
        t_unityShareContent.SetTitle(title);
        t_unityShareContent.SetThumbImageUrl("http://cdn.example/share_thumb.jpg");
        t_unityShareContent.SetText(message);
        t_unityShareContent.SetUrl(url);
        t_unityShareContent.SetImageUrl("http://cdn.example/share_thumb.jpg");
        t_unityShareContent.SetShareType(cn.sharesdk.unity3d.ContentType.WebPage);
        m_shareSDK.ShareContent(type, t_unityShareContent);
        Debug.Log("ShareTxetByPlatform 2 = " + type.ToString() + " " + (m_shareSDK == null));
    }

    /// <summary>
    /// A non-empty path selects an Image share from that local file. Otherwise it is a WebPage
    /// share that uses imageurl as its image. In both cases imageurl is the thumbnail.
    /// </summary>
    public static void ShareByPlatform(cn.sharesdk.unity3d.PlatformType type, string title, string message, string url, string imageurl,string path)
    {
        if (m_shareSDK == null)
        {
            m_shareSDK = GameObject.Find("ShareSDK").GetComponent<cn.sharesdk.unity3d.ShareSDK>();
        }

        cn.sharesdk.unity3d.ShareContent t_unityShareContent = new cn.sharesdk.unity3d.ShareContent();
        RollbackParam();
        t_unityShareContent.SetTitle(title);
        t_unityShareContent.SetThumbImageUrl(imageurl);
        t_unityShareContent.SetText(message);
        t_unityShareContent.SetUrl(url);
        // Path "" with imageurl set gives a WebPage share with that image. Path "a.png" gives an
        // Image share from a.png and uses imageurl only as the thumbnail.
        if (!string.IsNullOrEmpty(path))
        {
            t_unityShareContent.SetShareType(cn.sharesdk.unity3d.ContentType.Image);
            t_unityShareContent.SetImagePath(path);
        }else {
            t_unityShareContent.SetShareType(cn.sharesdk.unity3d.ContentType.WebPage);
            t_unityShareContent.SetImageUrl(imageurl);
        }
        m_shareSDK.ShareContent(type, t_unityShareContent);
        Debug.Log("ShareByPlatform 2 = " + type.ToString() + " " + (m_shareSDK == null));
    }

    /// <summary>
    /// Reports false without checking the device.
    /// </summary>
    static public bool HasInstalled_WX()
    {
        return false;
    }
    static public bool HasInstalled_QQ()
    {
        return false;
    }
}
