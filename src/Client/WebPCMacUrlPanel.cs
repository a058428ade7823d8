using System.Collections;
using System.Collections.Generic;
using Client.Framework;
using Client.Resource;
using Client.UI;
using LitJson;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;
using ZenFulcrum.EmbeddedBrowser;

namespace Client {
    public class WebPCMacUrlPanel : UI.WWindow {
        public Browser BrowserObj;
        public RenderHeads.Media.AVProVideo.MediaPlayer MediaPlayer;
        public GameObject BtnObj, MediaRenderTexture;
        public Slider VideoSeekSlider;
        public Text CurrentTime,EndTime;
        /// <summary>
        /// _setVideoSeekSliderValue holds the value Update last wrote to the slider, letting
        /// OnVideoSeekSlider tell a user drag from its own per-frame update.
        /// </summary>
        private float _setVideoSeekSliderValue, _time = 0.4f;
        /// <summary>
        /// Records whether playback was running when a slider drag began, so OnVideoSliderUp
        /// resumes only in that case.
        /// </summary>
        private bool _wasPlayingOnScrub;
        /// <summary>
        /// FullScreen flips this: becoming false sets scale 0.5 and enables DragUI, becoming true
        /// sets scale 0.8 and disables it.
        /// </summary>
        private bool _isFull = true;
        public GameObject WebView;
        public GameObject PlayVideoBtn,PlayBtn,BigBtn;
        public GameObject CenterObj;
        /// <summary>
        /// cancleWorkID is reset to "-1" on each show and set by the publish command;
        /// CloseCallBackFun sends it back as the workId.
        /// </summary>
        private string _url,cancleWorkID="-1";
        private bool _isWebStart;
        private WebUrlParam _webUrlParam;
        /// <summary>
        /// Appended to the user agent string right after the token.
        /// </summary>
        private string _packageType;
        /// <summary>
        /// Set only once the page loads for a non-http URL that has a video address; PlayVideo
        /// plays it.
        /// </summary>
        private string _videoUrl;
        protected override void Init() {
            base.Init();
            _isWebStart = true;
            _packageType = " system/qa";
            _packageType = " system/prod";
        }

        protected override void OnShow() {

            // Once the page has loaded, hides the network loader window and resets the browser
            // zoom to 1.
            BrowserObj.WhenLoaded(() => {
               UI.UIManager.HideWindow("Prefabs/UI/Common/UINetLoaderPanel");
            BrowserObj.Zoom = 1f;
            });
            
            BrowserObj.WhenReady(() => {
            
            });
            cancleWorkID = "-1";
            var playerData = DataManager.Singleton.GetData<PlayerSetting>();
            // The user agent carries the player token and package type, and is set before
            // GoToHomePage loads the URL at the end of this method.
            UserAgent.SetUserAgent("codeboxapp canusesystem token/" + playerData.playerData.UserToken  + _packageType);
            _isWebStart = true;
            // m_Param_ holds the object passed to Show; with no WebUrlParam the method stops
            // before muting music and loading anything.
            _webUrlParam = m_Param_ as WebUrlParam;
            if (_webUrlParam == null) {
                return;
            }
            AudioManager.Singleton.StopAllBgm(false);
            // _url is kept so GoToHomePage can reload the same address later.
            _url = CommonUtil.CreateURL(_webUrlParam.m_params, _webUrlParam.isCombinParams);
            //是否需要显示播放视频
            if(!_url.ToLower().Contains("http"))
            {
                PlayVideoBtn.SetActive(false);
                if (_webUrlParam.ideVideoUrl !=null && _webUrlParam.ideVideoUrl!="")
                {
                    BrowserObj.WhenLoaded(() =>
                    {
                        PlayVideoBtn.SetActive(true);
                         _videoUrl= _webUrlParam.ideVideoUrl;
                        if (_isFull)
                        {
                            CenterObj.GetComponent<DragUI>().enabled=false;
                        }
                        else
                        {
                          CenterObj.GetComponent<DragUI>().enabled=true;
                        }
                    });
                }
            }
            // With a nav bar both the web view and the browser bottom offsets are set to 88,
            // otherwise to -1; the web view takes this window's own left offset while the browser
            // keeps its own.
            if (_webUrlParam.isNeedNav) {
                var rect = WebView.GetComponent<RectTransform>();
                rect.offsetMin = new Vector2(GetComponent<RectTransform>().offsetMin.x, 88);
                var rect1 =  BrowserObj.GetComponent<RectTransform>();
                rect1.offsetMin = new Vector2(rect1.offsetMin.x,88);
            }
            else {
                var rect = WebView.GetComponent<RectTransform>();
                rect.offsetMin = new Vector2(GetComponent<RectTransform>().offsetMin.x, -1);
                var rect1 =  BrowserObj.GetComponent<RectTransform>();
                rect1.offsetMin = new Vector2(rect1.offsetMin.x,-1);
            }

            GoToHomePage();
        }


        public void PlayVideo()
        {
            // An empty _videoUrl shows a no-course-to-review toast instead of playing.
            if (_videoUrl =="")
            {
                Toast.Show("没有课程可以回顾");
                return;
            }
            MediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL,_videoUrl,true);
            MediaPlayer.Control.Play();
            MediaRenderTexture.SetActive(true);
            CenterObj.SetActive(true);
            // The end label comes from ideVideoTotalTime in seconds, not from the player's
            // reported duration.
            UpdateEndTime(_webUrlParam.ideVideoTotalTime);
        }

        public void ClosePlayMedia()
        {
            StopMedia();
            CenterObj.SetActive(false);
        }

        /// <summary>
        /// Toggles between the two sizes; for example with _isFull true it loads the Video_Big
        /// sprite, sets scale 0.5 and enables dragging.
        /// </summary>
        public void FullScreen()
        {
            if (_isFull)
            {
                BigBtn.GetComponent<Image>().sprite = RPrefab.Singleton.Load("Prefabs/Textures/Video/Video_Big").GetComponent<SpriteRenderer>().sprite;
                _isFull =false;
                CenterObj.transform.localScale = new Vector3(0.5f,0.5f,1);
                CenterObj.GetComponent<DragUI>().enabled=true;
            }
            else
            {
                BigBtn.GetComponent<Image>().sprite = RPrefab.Singleton.Load("Prefabs/Textures/Video/Video_Small").GetComponent<SpriteRenderer>().sprite;
                _isFull = true;
                CenterObj.transform.localScale = new Vector3(0.8f,0.8f,1);
                 CenterObj.GetComponent<DragUI>().enabled =false;
            }
        }

        public void HyBirdCallBack(string str) {
            var data = JsonMapper.ToObject(str);
            var original = (string) data["url"];
            var param = "";
            original = original.Replace("hybird://", "");
            var res = original.Split('?');
            if (res.Length > 1) {
                original = res[0];
                param = res[1];
            }

            switch (original) {//hybird://method/closeH5            
                case "method/closeH5": //关闭              
                    if (_webUrlParam != null) {
                        _webUrlParam.CloseCallBack?.Invoke();
                        _webUrlParam.RefreshCallBack?.Invoke();
                    }
                    Exit();
                    break;
                // Flags the video window to refresh and move on to the next lesson, then runs both
                // callbacks and exits.
                case "method/learnNext": //跳转下一节课
                    (UIManager.Singleton.GetWindow("Prefabs/UI/Main/UIVideoPanel") as UIVideoPanel).IsNeedRefresh = true;
                    (UIManager.Singleton.GetWindow("Prefabs/UI/Main/UIVideoPanel") as UIVideoPanel).IsLearnNext = true;
                    if (_webUrlParam != null) {
                        _webUrlParam.CloseCallBack?.Invoke();
                        _webUrlParam.RefreshCallBack?.Invoke();
                    }
                    Exit();
                    break;
                // Only CloseCallBack runs here, and the video window's ExitAll is called before
                // this window exits.
                case "method/goHome": //跳转首页
                    if (_webUrlParam != null) {
                        _webUrlParam.CloseCallBack?.Invoke();
                    }
                    (UIManager.Singleton.GetWindow("Prefabs/UI/Main/UIVideoPanel") as UIVideoPanel).ExitAll();
                    Exit();
                    break;
                // Restarts the main background music after stopping all music, then closes.
                case "method/exit": //退出系统
                    AudioManager.Singleton.StopAllBgm(false);
                    AudioManager.Singleton.Play(AUDIO_TYPE.GAME_START_MAIN_BG, null);
                    Exit();
                    break;
                // The share and weixinbind commands are accepted but do nothing.
                case "method/share": //app分享
                    break;
                case "method/weixinbind": //小程序绑定
                    break;
                case "method/setWorkInfoToPublish": //H5发布页H5发送需要发布的作品信息
                    ExecuteWorkInfoToPublish(param);
                    break;
                case "method/openVideo": //打开视频
                    // The video path is res[1] with its "videoSrc=" prefix removed.
                    var videoPath = res[1].Replace("videoSrc=", "");
                    OpenVideo(videoPath);
                    break;
                case "method/openScratch":
                    OpenScratch(param);
                    break;
            }
        }

        /// <summary>
        /// 打开在线编程
        /// </summary>
        /// <param name="str"></param>
        private void OpenScratch(string str) {
            // Expects "worksType=..&workId=.." with workId optional; a missing or empty worksType
            // stops before anything closes. Example: "worksType=2" alone leaves workId "" and
            // opens the IDE without a workId pair.
            var strSpl = str.Split('&');
            if (strSpl == null || strSpl.Length == 0) {
                return;
            }

            var worksType = strSpl[0].Replace("worksType=", "");
            var workId = "";
            if (strSpl.Length == 2) {
                workId = strSpl[1].Replace("workId=", "");
            }

            if (worksType == null || workId == null || worksType == "") {
                return;
            }

            // Callbacks run before Exit, which clears them.
            if (_webUrlParam != null) {
                _webUrlParam.CloseCallBack?.Invoke();
                _webUrlParam.RefreshCallBack?.Invoke();
            }

            Exit();
            var playerData = DataManager.Singleton.GetData<PlayerSetting>();
            WebUrlParam param;
            // m_params starts with the IDE URL followed by key/value pairs; an empty workId sends
            // only worksType and token, otherwise workId comes first.
            if (string.IsNullOrEmpty(workId)) {
                param = new WebUrlParam() {
                    m_params = new string[] {
                        GameData.ConfigData.BianChengApiH5IdeUrl, "worksType", worksType, "token", playerData.playerData.UserToken
                    },
                    isProtrait = false,
                    isNeedNav = false
                };
            }
            else {
                param = new WebUrlParam() {
                    m_params = new string[] {
                        GameData.ConfigData.BianChengApiH5IdeUrl, "workId", workId + "", "worksType", worksType, "token", playerData.playerData.UserToken
                    },
                    isProtrait = false,
                    isNeedNav = false
                };
            }
            OpenH5Page(param);
        }

        /// <summary>
        /// 打开视频
        /// </summary>
        /// <param name="videoUrl"></param>
        private void OpenVideo(string videoUrl) {
            MediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL,videoUrl,true);
            MediaPlayer.Control.Play();
            MediaRenderTexture.SetActive(true);
        }
        /// <summary>
        /// 需要发布的作品信息
        /// </summary>
        /// <param name="str"></param>
        private void ExecuteWorkInfoToPublish(string str) {
            // Both worksType and workId must be non-empty or nothing happens.
            var strSpl = str.Split('&');
            var worksType = strSpl[0].Replace("worksType=", "");
            var worksId = strSpl[1].Replace("workId=", "");
            if (worksType == null || worksId == null || worksType == "" || worksId == "") {
                return;
            }
            // Remembered so CloseCallBackFun can reopen the IDE on this work when the release
            // window is closed.
            cancleWorkID = worksId;
            Display(false);

            if (_webUrlParam != null) {
                _webUrlParam.CloseCallBack?.Invoke();
                _webUrlParam.RefreshCallBack?.Invoke();
            }
            Exit();

            // The release window gets two routes back: closing it reopens the IDE through
            // CloseCallBackFun, and releasing opens the work preview page with the same id and
            // type.
            UIManager.Singleton.ShowWindow<DIYWorkReleaseSettingPanel>(
                "Prefabs/UI/Main/DIYClass/DIYWorkReleaseSettingPanel", new WorkReleaseSetting() {
                    WorkId = worksId,
                    WorksType = worksType,
                    CloseCallBack = CloseCallBackFun,
                    ReleaseCallBack = () => {
                        var playerData = DataManager.Singleton.GetData<PlayerSetting>();
                        var param = new WebUrlParam() {
                            m_params = new string[]
                                {GameData.ConfigData.BianChengApiH5WorkPreviewUrl, "workId", worksId + "", "worksType", worksType, "token", playerData.playerData.UserToken},
                            isProtrait = false,
                            isNeedNav = false
                        };
                        OpenH5Page(param);
                    }
                });
        }

        /// <summary>
        /// 关闭发布页面
        /// </summary>
        private void CloseCallBackFun() {
            var playerData = DataManager.Singleton.GetData<PlayerSetting>();
            // Reopens the IDE with worksType fixed at "2" and the saved cancleWorkID, with params
            // combined, and requests free-style data when that page closes.
            var param = new WebUrlParam() {
                m_params = new string[] {
                    GameData.ConfigData.BianChengApiH5IdeUrl,
                    "worksType", "2",
                    "workId", cancleWorkID,
                    "token", playerData.playerData.UserToken
                },
                isProtrait = false,
                isCombinParams = true,
                isNeedNav = false,
                CloseCallBack = InitFreeStyleData
            };
            OpenH5Page(param);
        }

        /// <summary>
        /// 请求自由创作数据
        /// </summary>
        private void InitFreeStyleData() {
            CommonNetRequest.Singleton.ReqFreeStyleWorkID();
        }

        /// <summary>
        /// 回到首页
        /// </summary>
        public void GoToHomePage() {
            // Stops any video first so none keeps playing over the reloaded page.
            StopMedia();
            BrowserObj.LoadURL(_url, false);
        }

        /// <summary>
        /// 退出
        /// </summary>
        public void Exit() {
            // The review player only needs closing when this page had a video address.
            if (_webUrlParam != null && _webUrlParam.ideVideoUrl !=null && _webUrlParam.ideVideoUrl!="")
            {
                ClosePlayMedia();
            }
            if(_webUrlParam != null && _webUrlParam.isExitNeedPlayAudio) { //界面里的Iframe 播放了课程音频 退出需要重新播放背景音乐
                AudioManager.Singleton.Play(AUDIO_TYPE.GAME_START_MAIN_BG, null);
            }

            // Clearing both callbacks means a WebUrlParam passed in again carries none from this
            // visit; the caller must set them anew.
            if (_webUrlParam != null) {
                _webUrlParam.CloseCallBack = null;
                _webUrlParam.RefreshCallBack = null;
            }
            
            _webUrlParam = null;
            StopMedia();
            _isWebStart = false;
            UI.UIManager.HideWindow("Prefabs/UI/Common/UINetLoaderPanel");
            ToBack();
            // The no-nav variant of this window is deleted rather than kept, detected by its
            // object name containing nonavlpanel in any case.
            if (name.ToLower().Contains("nonavlpanel")) {
                UIManager.Singleton.DeleteWindow("Prefabs/UI/Main/WebPCMacNoNavlPanel");
            }
        }

        /// <summary>
        /// Skips frames until the player reports a positive duration, which also keeps the division
        /// below from using zero.
        /// </summary>
        private void Update() {
            if (!MediaPlayer || MediaPlayer.Info == null || MediaPlayer.Info.GetDurationMs() <= 0)
                return;

            float curTime = MediaPlayer.Control.GetCurrentTimeMs();
            float endTime = MediaPlayer.Info.GetDurationMs();
            // Progress is current over duration clamped to 0..1, stored before writing the slider
            // so OnVideoSeekSlider ignores this write.
            float seek  = Mathf.Clamp(curTime / endTime, 0f, 1f);
            _setVideoSeekSliderValue = seek;
            VideoSeekSlider.value = seek;

            // Formats elapsed time as mm:ss; for example 75500 ms gives 75.5 s, min 1 and sec 15,
            // shown as 01:15.
            var seconds = MediaPlayer.Control.GetCurrentTimeMs() / 1000;
            var min = (int)(seconds / 60);
            var sec = (int)(seconds % 60);
            string minStr,secStr;
            if (min < 10)
                minStr = "0" + min;
            else
                minStr = "" + min;
            if (sec < 10)
                secStr = "0" + sec;
            else
                secStr = "" + sec;
            
            CurrentTime.text = minStr + ":" + secStr;
        }

        /// <summary>
        /// Formats a total in seconds as mm:ss, for example 125 gives 02:05; minutes above 99
        /// simply widen the text.
        /// </summary>
        private void UpdateEndTime(int totalTime)
        {
            var min = totalTime/60;
            var sec = totalTime %60;
             string minStr,secStr;
            if (min < 10)
                minStr = "0" + min;
            else
                minStr = "" + min;
            if (sec < 10)
                secStr = "0" + sec;
            else
                secStr = "" + sec;
            EndTime.text = minStr + ":" + secStr;
        }

        private bool  _isRun;
        /// <summary>
        /// Reads the first video element's src from the page and, once the script result arrives,
        /// plays it in the native player if it names an mp4 on the expected host and nothing is
        /// already running; _isRun blocks a second start until StopMedia clears it.
        /// </summary>
        private IEnumerator FindMP4() {
            var loaders = BrowserObj.EvalJS("document.getElementsByTagName(\"video\")[0].src",
                "scripted command");
            yield return loaders.ToWaitFor(false);
            if (loaders != null && loaders.Value != null &&
                loaders.Value.Value != null && loaders.Value.Value.ToString().IndexOf("mp4") != -1 && !_isRun && loaders.Value.Value.ToString().IndexOf("aliyun") != -1) {
                _isRun = true;
                MediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL,
                    loaders.Value.Value.ToString(),true);
                MediaPlayer.Control.Play();
                MediaRenderTexture.SetActive(true);
            }
        }
        

        public void OnPlayButton() {
            if (MediaPlayer) {
                MediaPlayer.Control.Play();
            }
        }

        /// <summary>
        /// Toggles between stop and play, showing the start sprite after stopping and the pause
        /// sprite after starting.
        /// </summary>
        public void OnPlayButtonPlayBack() {
            if (MediaPlayer) {
                if (MediaPlayer.Control.IsPlaying())
                {
                    MediaPlayer.Control.Stop();
                    PlayBtn.GetComponent<Image>().sprite = RPrefab.Singleton.Load("Prefabs/Textures/Video/Video_Start").GetComponent<SpriteRenderer>().sprite;
                }
                else
                {
                    MediaPlayer.Control.Play();
                    PlayBtn.GetComponent<Image>().sprite = RPrefab.Singleton.Load("Prefabs/Textures/Video/Video_Pause").GetComponent<SpriteRenderer>().sprite;
                }
            }
        }

        public void OnPauseButton() {
            if (MediaPlayer) {
                MediaPlayer.Control.Pause();
            }
        }

        /// <summary>
        /// Takes the last path segment of the current URL as an integer section id and loads the
        /// scratch page from codewebUrl with its login and index routes removed. Example: a URL
        /// ending in /42 loads .../scratch/index.html?sectionId=42&amp;worksType=1. A non-numeric
        /// segment makes Convert.ToInt32 throw.
        /// </summary>
        public void GoToWorkButton() {
            var array = BrowserObj.Url.Split('/');
            var sectionId = System.Convert.ToInt32(array[array.Length - 1]);
            var url = string.Format("{0}/scratch/index.html?sectionId={1}&worksType=1", GameData.DIYClassData.configData.codewebUrl.Replace("/#/login","").Replace("/#/index",""),sectionId);
            BrowserObj.LoadURL(url, false);
            StopMedia();
        }

        private void StopMedia() {
            // Checks both the player and its Control, so this can run before any video was opened;
            // it also clears _isRun so FindMP4 may start again.
            if (MediaPlayer != null && MediaPlayer.Control != null) {
                _isRun = false;
                MediaPlayer.Control.Stop(); 
                MediaRenderTexture.SetActive(false);
            }
        }

        /// <summary>
        /// Stops video and steps the browser back one page rather than closing the window.
        /// </summary>
        public void Close() {
            StopMedia();
            BrowserObj.GoBack();
        }

        public void OnVideoSeekSlider() {
            // Seeks only when the value differs from what Update last set, so the per-frame slider
            // update does not trigger a seek to the same spot.
            if (MediaPlayer && VideoSeekSlider && VideoSeekSlider.value != _setVideoSeekSliderValue) {
                MediaPlayer.Control.Seek(VideoSeekSlider.value * MediaPlayer.Info.GetDurationMs());
            }
        }

        /// <summary>
        /// Pressing the slider pauses running playback so the video does not move the thumb during
        /// the drag, then applies the seek at once.
        /// </summary>
        public void OnVideoSliderDown() {
            if (MediaPlayer) {
                // keep original state to resume after scrubbing, then pause
                _wasPlayingOnScrub = MediaPlayer.Control.IsPlaying();
                if (_wasPlayingOnScrub) {
                    MediaPlayer.Control.Pause();
                }
                OnVideoSeekSlider();
            }
        }

        /// <summary>
        /// Resumes only if playback was running when the drag started, then clears the flag.
        /// </summary>
        public void OnVideoSliderUp() {
            if (MediaPlayer && _wasPlayingOnScrub) {
                MediaPlayer.Control.Play();
                _wasPlayingOnScrub = false;
            }
        }
    }
}
