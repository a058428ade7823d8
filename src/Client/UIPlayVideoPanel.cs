/*
 * Plays the video whose address arrives as a VideoData parameter when the window is shown, and
 * drives the on-screen controls through the AVPro MediaPlayer. Update polls the player every frame
 * to move the seek slider and rewrite the mm:ss clock. Button handlers toggle play and pause, jump
 * 15 seconds and seek. The slider handlers pause while the user drags and resume afterwards. The
 * last value Update wrote to the slider is stored, so seek handling can tell a user drag from that
 * programmatic update.
 */
using DG.Tweening;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;
using Client.Resource;
using Client.UI;

namespace Client
{
    public class UIPlayVideoPanel : WWindow
    {
        // 视频加载器
        public MediaPlayer MediaPlayer;
        // 媒体播放器渲染 
        public GameObject MediaRenderTexture;
        // 时间进度条
        public Slider VideoSeekSlider;
        public GameObject PlayBtn;
        public Text CurrentTime;

        // 视频相关参数
        private VideoData _videoData;

        /// <summary>
        /// Last progress ratio Update wrote to the slider; OnVideoSeekSlider ignores slider values
        /// equal to it.
        /// </summary>
        private float _setVideoSeekSliderValue;

        /// <summary>
        /// Set on slider press so that release resumes playback only when the video was playing
        /// before the drag.
        /// </summary>
        private bool _wasPlayingOnScrub;

        /// <summary>
        /// Elapsed seconds, then minute and second parts and their zero-padded text, rebuilt every
        /// frame in Update.
        /// </summary>
        private float total;

        private int preRes;

        private int afterRes;

        private string pre;

        private string after;

        // 初始化
        protected override void Init()
        {
            base.Init();
        }

        protected override void OnShow()
        {
            // 隐藏loading界面
            UIManager.HideWindow("Prefabs/UI/Common/UILoadingWindow");
            // The window parameter must be a VideoData, because OpenVideo reads its Url straight
            // away.
            _videoData = m_Param_ as VideoData;
            // 播放视频
            OpenVideo();
        }

        private void OpenVideo()
        {
            MediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, _videoData.Url, true);
            MediaPlayer.Control.Play();
            MediaRenderTexture.SetActive(true);
        }

        private void Update()
        {
            // Runs only once the player reports a positive duration, which keeps the ratio below
            // from dividing by zero.
            if (MediaPlayer && MediaPlayer.Info != null && MediaPlayer.Info.GetDurationMs() > 0f)
            {
                float currentTimeMs = MediaPlayer.Control.GetCurrentTimeMs();
                float durationMs = MediaPlayer.Info.GetDurationMs();
                float time = Mathf.Clamp(currentTimeMs / durationMs, 0f, 1f);
                _setVideoSeekSliderValue = time;
                VideoSeekSlider.value = time;

                // Example: 125400 ms gives 125.4 s, so 2 minutes and 5 seconds, shown as "02:05".
                // Minutes do not wrap at an hour, so 3700 s shows "61:40".
                total = MediaPlayer.Control.GetCurrentTimeMs() / 1000;
                preRes = (int)(total / 60);
                afterRes = (int)(total % 60);
                if (preRes < 10)
                    pre = StringUtils.LinkText("0", preRes.ToString());
                else
                    pre = preRes.ToString();
                if (afterRes < 10)
                    after = StringUtils.LinkText("0", afterRes.ToString());
                else
                    after = afterRes.ToString();
                CurrentTime.text = StringUtils.LinkText(pre,":", after);
            }
        }

        public void Exit()
        {
            // Toggling first leaves a playing video paused with the start icon shown, before the
            // player is stopped and the window goes back.
            OnPlayButton();
            StopMedia();
            ToBack();
        }

        // 停止播放
        private void StopMedia()
        {
            if (MediaPlayer != null && MediaPlayer.Control != null)
            {
                MediaPlayer.Control.Stop();
                MediaRenderTexture.SetActive(false);
            }
        }

        // 开始/暂停
        public void OnPlayButton()
        {
            if (MediaPlayer)
            {
                if (MediaPlayer.Control.IsPlaying())
                {
                    MediaPlayer.Pause();
                    PlayBtn.GetComponent<Image>().sprite = TSingleton<RPrefab>.Singleton.Load("Prefabs/Textures/Video/Video_Start").GetComponent<SpriteRenderer>().sprite;
                }
                else
                {
                    MediaPlayer.Play();
                    PlayBtn.GetComponent<Image>().sprite = TSingleton<RPrefab>.Singleton.Load("Prefabs/Textures/Video/Video_Pause").GetComponent<SpriteRenderer>().sprite;
                }
            }
        }

        // 暂停
        public void OnPauseButton()
        {
            if (MediaPlayer && MediaPlayer.Control.IsPlaying())
            {
                MediaPlayer.Pause();
            }
        }

        // 快退15s
        public void OnPlayBack15()
        {
            if (MediaPlayer)
            {
                // The seek target is not clamped here, so a jump back near the start can request a
                // negative time.
                MediaPlayer.Control.Seek(MediaPlayer.Control.GetCurrentTimeMs() - 15000);
            }
        }

        // 快进15s
        public void OnPlayForward15()
        {
            if (MediaPlayer)
            {
                MediaPlayer.Control.Seek(MediaPlayer.Control.GetCurrentTimeMs() + 15000);
            }
        }

        public void OnVideoSeekSlider()
        {
            // Skips the seek when the slider still holds the value Update just set, so per-frame
            // progress updates do not seek the video.
            if (MediaPlayer && VideoSeekSlider && VideoSeekSlider.value != _setVideoSeekSliderValue)
            {
                MediaPlayer.Control.Seek(VideoSeekSlider.value * MediaPlayer.Info.GetDurationMs());
            }
        }

        public void OnVideoSliderDown()
        {
            if (MediaPlayer)
            {
                // Remembers whether the video was playing, pauses it during the drag, and seeks at
                // once to the pressed position.
                _wasPlayingOnScrub = MediaPlayer.Control.IsPlaying();
                if (_wasPlayingOnScrub)
                {
                    MediaPlayer.Pause();
                }
                OnVideoSeekSlider();
            }
        }

        public void OnVideoSliderUp()
        {
            if (MediaPlayer && _wasPlayingOnScrub)
            {
                MediaPlayer.Play();
                _wasPlayingOnScrub = false;
            }
        }
    }
}
