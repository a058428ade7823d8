// Stand-in for the game's own server: start-up and configuration routes (version checks, H5 page
// addresses, hub configuration, the analytics dot-log).
using System;
using LitJson;

namespace GameServer
{
    public partial class Server
    {
        void AddConfigRoutes()
        {
            Open("/version/getVersionUrl", GetVersionUrl);
            Open("/base/getVersion", GetVersion);
            Auth("/coding/getConfig", GetConfig);
            Auth("/featurette/getConf", GetConf);
            Open("/data/data/dot-log", r => Ok());
        }

        /// <summary>An empty apiUrl keeps the addresses of game.xml; the H5 pages are on this server.</summary>
        JsonData GetVersionUrl(Req r)
        {
            return Ok(
                "status", 0, "apiUrl", "", "h5url", "", "appleinnerurl", "", "certificate", "",
                "bianChengAPIH5PayUrl", Url("/h5/pay"), "bianChengAPIH5CodeMatchUrl", Url("/h5/codematch"),
                "bianChengAPIH5WorkPreviewUrl", Url("/h5/preview"), "bianChengAPIH5IDEUrl", Url("/h5/ide"),
                "bianChengAPIH5LoadingUrl", Url("/h5/loading"), "switchInfo", J.Obj("codeMatchSwitch", m_State.CodeMatchSwitch));
        }

        /// <summary>Versionnum is the client's own version unless a test or the start's VERSION argument set a newer one, so no update is offered by default.</summary>
        JsonData GetVersion(Req r)
        {
            int version = m_State.LatestVersion >= 0 ? m_State.LatestVersion : r.Int("version");
            return Ok(
                "data", J.Obj("Versionid", 1, "Versionnum", version, "Devicetype", r.Str("deviceType"), "Downloadurl", Url("/h5/download"),
                    "Newfeature", "修复了一些问题", "Addtime", Time(DateTime.Today), "Isforceupdate", m_State.ForceUpdate ? 1 : 0),
                "tourist", m_State.TouristToken);
        }

        JsonData GetConfig(Req r)
        {
            return Ok("data", J.Obj(
                "banner", new[] { J.Obj("purchaseUrl", Url("/h5/pay"), "bannerImages", Url("/res/banner1.png")) },
                "purchaseUrl", Url("/h5/pay"), "freeCreationUrl", Url("/h5/ide"), "shareContent", "一起来学编程吧",
                "payResultUrl", Url("/h5/payresult"), "codewebUrl", Url("/h5/codeweb")));
        }

        /// <summary>The holiday course popup: its lesson's sections come from /featurette/getSectionList.</summary>
        JsonData GetConf(Req r)
        {
            return Ok("data", J.Obj(
                "backgroundImage", Url("/res/holiday_bg.png"), "decorateImage", Url("/res/holiday_decorate.png"),
                "endTime", Time(DateTime.Today.AddDays(30)), "lessonId", State.HolidayLessonId, "startTime", Time(DateTime.Today.AddDays(-1))));
        }
    }
}
