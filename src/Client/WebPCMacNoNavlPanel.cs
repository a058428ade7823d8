/*
 * Drives a window that shows a web page in an embedded browser, with a video player that can
 * appear on top of it. OnShow builds the page address from the window parameter and loads it. If
 * the parameter carries a video address, a play button is shown once the page has loaded, and
 * PlayVideo streams that address. Update moves the seek slider to match playback, and the
 * slider-down and slider-up handlers pause and resume playback around a drag. Other handlers
 * toggle play, shrink or enlarge the video area, go back to the start page, open a works page, or
 * run the caller's callbacks and leave.
 */
using Client;
using Client.UI;
using Client.Resource;
using RenderHeads.Media.AVProVideo;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ZenFulcrum.EmbeddedBrowser;

namespace Client
{
public class WebPCMacNoNavlPanel : WWindow
{
    private float _time = 0.4f;
    private bool _isFull = true;
    //浏览器
    public Browser Browser;
    public GameObject BtnObj;
    //视频播放器
    public MediaPlayer MediaPlayer;
    //视频渲染贴图
    public GameObject MediaRenderTexture;
    //视频播放进度条
    public Slider VideoSeekSlider;
    //点击播放视频按钮
    public GameObject PlayVideoBtn;
    //播放/停止按钮
    public GameObject PlayBtn;
    //变大缩小视频
    public GameObject BigBtn;
    public GameObject CenterObj; //浏览器+视频窗口


    //进度条当前值
    private float _setVideoSeekSliderValue;
    //要播放先暂停
    private bool _wasPlayingOnScrub;

    private string _url;
    private bool _isWebStart;  //浏览器是否已经点击播放

    private WebUrlParam webUrlParam;

    private string _videoUrl;
    private bool _isRun;

    protected override void Init()
    {
        base.Init();

        // Init and OnShow both set _isWebStart to true.
        UserAgent.SetUserAgent("codeboxapp canusesystem");
        _isWebStart = true;
    }

    protected override void OnShow()
    {
        PlayVideoBtn.SetActive(false);

        _isWebStart = true;

        // The window parameter must be a WebUrlParam; if it is not, the cast yields null and the
        // next line throws.
        webUrlParam = m_Param_ as WebUrlParam;
        _url = CommonUtil.CreateURL(webUrlParam.m_params, webUrlParam.isCombinParams);
        Browser.LoadURL(_url, false);

        if (webUrlParam.ideVideoUrl != null && webUrlParam.ideVideoUrl != "")
        {
            //页面加载完成事件
            Browser.WhenLoaded(() =>
            {
                PlayVideoBtn.SetActive(true);

                _videoUrl = webUrlParam.ideVideoUrl;

                // Drag follows the size state that FullScreen leaves: the video area can be
                // dragged only when it is shrunk.
                if (_isFull)
                {
                    CenterObj.GetComponent<DragUI>().enabled = false;
                }
                else
                {
                    CenterObj.GetComponent<DragUI>().enabled = true;

                }
            });
        }
    }

    /// <summary>
    /// 点击播放按钮
    /// </summary>
    public void PlayVideo()
    {
        // The true flag tells the player to start playing once the file opens; Play is also called
        // right after.
        MediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, _videoUrl, true);

        MediaPlayer.Control.Play();
        MediaRenderTexture.SetActive(true);

        CenterObj.SetActive(true);

    }

    /// <summary>
    /// This hides the whole video area. PlayVideo shows it again.
    /// </summary>
    public void Close()
    {
        //视频最小化
        StopMedia();
        CenterObj.SetActive(false);
    }
    /// <summary>
    /// 回到首页
    /// </summary>
    public void GoToHomePage()
    {
        //停止视频正在播放
        StopMedia();

        Browser.LoadURL(_url, false);
    }
    /// <summary>
    /// 退出webUrl界面并收到大厅消息刷新
    /// </summary>
    public void Exit()
    {
        // The close callback runs before the refresh callback, and both run before ToBack leaves
        // the window.
        if (webUrlParam.CloseCallBack != null)
        {
            webUrlParam.CloseCallBack();
        }

        if (webUrlParam.RefreshCallBack != null)
        {
            webUrlParam.RefreshCallBack();
        }
        ToBack();
    }

    private void Update()
    {
        // Skips frames with no media or an unknown duration, which also keeps the division below
        // from dividing by zero.
        if (MediaPlayer && !ReferenceEquals(MediaPlayer.Info, null) && MediaPlayer.Info.GetDurationMs() > 0f)
        {
            var time = MediaPlayer.Control.GetCurrentTimeMs();
            var totalTime = MediaPlayer.Info.GetDurationMs();
            // A time of 30000 ms in a 120000 ms video gives 0.25.
            var value = Mathf.Clamp(time / totalTime, 0.0f, 1f);

            // The value is stored so OnVideoSeekSlider can tell this change apart from a user drag
            // and does not seek.
            _setVideoSeekSliderValue = value;
            VideoSeekSlider.value = value;
        }
    }


    /// <summary>
    /// Reads the src of the page's first video element and plays it natively. It plays only if the
    /// address contains both "mp4" and "aliyun", and _isRun blocks a second start until StopMedia
    /// clears it.
    /// </summary>
    IEnumerator FindMP4()
    {
        var result = Browser.EvalJS("document.getElementsByTagName(\"video\")[0].src", "scripted command");
        // Waits for the script result without throwing on a script error; result.Value is then
        // checked for null.
        yield return result.ToWaitFor(false);

        if (result != null && result.Value != null && result.Value.Value != null && result.Value.Value.ToString().IndexOf("mp4") != -1 && !_isRun && result.Value.Value.ToString().IndexOf("aliyun") != -1)
        {
            _isRun = true;
            MediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, result.Value.Value.ToString(), true);

            MediaPlayer.Control.Play();
            MediaRenderTexture.SetActive(true);
        }

    }


    /// <summary>
    /// 播放/停止视频
    /// </summary>
    public void OnPlayButton()
    {
        
        
        if (MediaPlayer)
        {
            if (MediaPlayer.Control.IsPlaying() == true)
            {
                MediaPlayer.Control.Stop();
                // Uses Stop rather than Pause, then loads the start icon from a prefab's
                // SpriteRenderer.
                PlayBtn.GetComponent<Image>().sprite = TSingleton<RPrefab>.Singleton.Load("Prefabs/Textures/Video/Video_Start").GetComponent<SpriteRenderer>().sprite;
            }
            else
            {
                
                    MediaPlayer.Control.Play();
                    PlayBtn.GetComponent<Image>().sprite = TSingleton<RPrefab>.Singleton.Load("Prefabs/Textures/Video/Video_Pause").GetComponent<SpriteRenderer>().sprite;
                
                
            }
        }
    }

    /// <summary>
    /// 视频暂停
    /// </summary>
    public void OnPauseButton()
    {
        if (MediaPlayer)
        {
            MediaPlayer.Control.Pause();
        }
    }


    /// <summary>
    /// 点击体验作品按钮
    /// </summary>
    public void GoToWorkButton()
    {
        // The last path segment of the current address must be an integer, or Convert.ToInt32
        // throws. For example, an address ending in /12 gives sectionId 12.
        string[] strList = Browser.Url.Split('/');
        int sectionId = Convert.ToInt32(strList[strList.Length - 1]);
        // Removes the "/#/login" and "/#/index" routes from the configured base before adding the
        // works page path.
        string url = String.Format("{0}/scratch/index.html?sectionId={1}&worksType=1", GameData.DIYClassData.configData.codewebUrl.Replace("/#/login", "").Replace("/#/index", ""), sectionId);
        Browser.LoadURL(url, false);
        StopMedia();
    }


    #region 视频播放
    private void StopMedia()
    {
        if (MediaPlayer != null && MediaPlayer.Control != null)
        {
            // Clearing _isRun lets FindMP4 start a video again.
            _isRun = false;
            MediaPlayer.Control.Stop();
            MediaRenderTexture.SetActive(false);
        }
    }

    public void CloseMedia()
    {
        StopMedia();

        Browser.GoBack();
    }

    /// <summary>
    /// 拖动播放
    /// </summary>
    public void OnVideoSeekSlider()
    {
        // Seeks only when the slider differs from the value Update last wrote, so the slider's own
        // per-frame updates do not seek.
        if (MediaPlayer && VideoSeekSlider && VideoSeekSlider.value != _setVideoSeekSliderValue)
        {
            MediaPlayer.Control.Seek(VideoSeekSlider.value * MediaPlayer.Info.GetDurationMs());
        }
    }

    public void OnVideoSliderDown()
    {
        if (MediaPlayer)
        {
            // Remembers whether the video was playing, so OnVideoSliderUp resumes it only in that
            // case.
            _wasPlayingOnScrub = MediaPlayer.Control.IsPlaying();
            if (_wasPlayingOnScrub)
            {
                MediaPlayer.Control.Pause();
            }
            OnVideoSeekSlider();
        }
    }

    public void OnVideoSliderUp()
    {
        if (MediaPlayer && _wasPlayingOnScrub)
        {
            MediaPlayer.Control.Play();
            _wasPlayingOnScrub = false;
        }
    }

    #endregion

    /// <summary>
    /// 大小屏幕
    /// </summary>
    public void FullScreen()
    {
        // _isFull starts true. The first toggle shrinks the area to half scale and lets it be
        // dragged, and the next restores 0.8 scale and locks it in place.
        if (_isFull)
        {
            BigBtn.GetComponent<Image>().sprite = TSingleton<RPrefab>.Singleton.Load("Prefabs/Textures/Video/Video_Big").GetComponent<SpriteRenderer>().sprite;

            _isFull = false;
            CenterObj.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            CenterObj.GetComponent<DragUI>().enabled = true;
        }
        else
        {
            BigBtn.GetComponent<Image>().sprite = TSingleton<RPrefab>.Singleton.Load("Prefabs/Textures/Video/Video_Small").GetComponent<SpriteRenderer>().sprite;

            _isFull = true;
            CenterObj.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            CenterObj.GetComponent<DragUI>().enabled = false;
        }
    }


}
}
