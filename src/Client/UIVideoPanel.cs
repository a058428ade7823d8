/*
 * Runs a Unity lesson-video window: an AVPro MediaPlayer plays one section at a time while a
 * LoopListView2 lists the sections beside it. For MAIN lessons the section records are fetched one
 * after another and appended to _sectionDataList, and StarNum picks the starting section. Other
 * lesson types receive their records up front and start at index 0. _playIndex links the list, the
 * player, the share button and the homework button. Update runs a 10-second idle countdown to
 * fullscreen and a 2-second auto-hide of controls in fullscreen, and keeps the seek slider and
 * clock in step with playback.
 */
using System.Collections;
using System.Collections.Generic;
using Client.Framework;
using Client.UI;
using Client.Resource;
using DG.Tweening;
using RenderHeads.Media.AVProVideo;
using SuperScrollView;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Client
{
    /// <summary>
    /// A window whose public methods are the handlers for its buttons and slider. Init must run
    /// before Show, because Show and OpenBackBtn use the position Init saves.
    /// </summary>
    public class UIVideoPanel : WWindow
    {
        #region 初始化
        // 视频播放器
        public MediaPlayer MediaPlayer;
        /// <summary>
        /// The video surface. Init and FullScreen look up named children under it, such as BG,
        /// imgKuang, imgMask, imgEffectLeft/Right, TopBlackBG and BottomBlackBG.
        /// </summary>
        public GameObject MediaRenderTexture;
        public Slider VideoSeekSlider;
        /// <summary>
        /// The section-list panel. OpenBackBtn slides it 323 units to the right to hide it and back
        /// again to show it.
        /// </summary>
        public GameObject RightObj;
        public Image BackUpObj;
        public GameObject PlayBtn;
        public Text CurrentTime;
        public Text EndTime;
        public GameObject Share;
        public GameObject ShareObj;
        public Image ShareImage;
        public Image VideoBottom;
        /// <summary>
        /// The video display. FullScreen moves it between the sibling containers "VideoKuang" and
        /// "VideoKuangFullScreen".
        /// </summary>
        public GameObject VideoObj;
        public GameObject ControlObj;
        /// <summary>
        /// The homework button in windowed mode. GoToWorkFull takes its place in fullscreen, and
        /// both always carry the same label text.
        /// </summary>
        public GameObject HomeWork;
        public GameObject LeftBtn;
        public GameObject BackBtn;
        public GameObject VideoKuang;

        public LoopListView2 LoopListObj;
        public Text TitleName;
        public GameObject TipsObj;
        public GameObject BigBtn;
        /// <summary>
        /// The parent that ControlObj moves under while in fullscreen.
        /// </summary>
        public GameObject ControlMoveTo;
        public GameObject GoToWorkFull;

        /// <summary>
        /// The last progress value that Update wrote to VideoSeekSlider. OnVideoSeekSlider seeks
        /// only when the slider holds a different value, so the per-frame progress update does not
        /// trigger a seek of its own.
        /// </summary>
        private float _setVideoSeekSliderValue = 0;
        /// <summary>
        /// Records whether the video was playing when the slider was pressed, so that releasing it
        /// resumes playback only in that case.
        /// </summary>
        private bool _wasPlayingOnScrub = false;

        /// <summary>
        /// The lesson passed in through m_Param_ in Show. RefreshVideoData and
        /// HolidayRefreshVideoData can replace or change it.
        /// </summary>
        private SingleLessonCallBackData _callBackData;
        private List<LessonSection> _sectionList;
        private PlayerSetting _playerSetting;
        /// <summary>
        /// The loaded section records that back the list view. List index, item index and
        /// _playIndex all refer to the same position.
        /// </summary>
        private List<LessonSectionData> _sectionDataList;
        private Tweener _tweener;
        /// <summary>
        /// RightObj's shown local position, saved in Init. OpenBackBtn tweens between this point
        /// and this point plus 323 on x.
        /// </summary>
        private Vector3 _rightObjLocalPosition;
        /// <summary>
        /// Section ids still to be fetched, in order. GetSections removes each id as its response
        /// succeeds and then requests the next one.
        /// </summary>
        private List<int> _loadSectionList;
        private int _playIndex = 0;
        /// <summary>
        /// While true, new list items highlight the section at _backUpPlayIndex. Once every item
        /// exists, StartAnimation moves the highlight to _playIndex and clears the flag.
        /// </summary>
        private bool _startAnim = false;

        /// <summary>
        /// Set from outside. RefreshVideoData then reloads the section list even when StarNum did
        /// not change.
        /// </summary>
        public bool IsNeedRefresh = false;
        /// <summary>
        /// When set, InitData moves to the section after _backUpPlayIndex, but only if that index
        /// is listed in StarNum.
        /// </summary>
        public bool IsLearnNext = false;

        /// <summary>
        /// Saves RightObj's position and sizes the frame to the screen shape. A ratio of 1.34 or
        /// less (4:3 gives 1.333) gets a 758-high frame with the effects and layout raised by 70.
        /// Wider screens, such as 16:9 at 1.78, get a 532-high frame.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            _playerSetting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            _rightObjLocalPosition = RightObj.transform.localPosition;
            if ((float)Screen.width / (float)Screen.height <= 1.34f)
            {
                VideoKuang.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(VideoKuang.transform.GetComponent<RectTransform>().sizeDelta.x, 758);
                VideoBottom.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(VideoBottom.transform.GetComponent<RectTransform>().sizeDelta.x, 758);

                MediaRenderTexture.transform.Find("imgEffectLeft").GetComponent<RectTransform>().anchoredPosition = new Vector2(-495, 70);
                MediaRenderTexture.transform.Find("imgEffectRight").GetComponent<RectTransform>().anchoredPosition = new Vector2(475, 70);
                MediaRenderTexture.transform.Find("Layout").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 70);
            }
            else
            {
                VideoKuang.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(VideoKuang.transform.GetComponent<RectTransform>().sizeDelta.x, 532);
                VideoBottom.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(VideoBottom.transform.GetComponent<RectTransform>().sizeDelta.x, 532);
            }
        }

        /// <summary>
        /// Zero-based section indices parsed from StarNum. For example, "1,3" becomes {0, 2}. MAIN
        /// lessons use it to choose the starting section, the homework label and whether GoToWork
        /// sends a workId.
        /// </summary>
        private List<int> _filter = new List<int>();

        /// <summary>
        /// RemoveAllListeners comes before AddListener so that repeated Show calls do not register
        /// OnMedioEvent more than once.
        /// </summary>
        public override void Show()
        {
            base.Show();
            if (MediaPlayer != null)
            {
                MediaPlayer.Events.RemoveAllListeners();
                MediaPlayer.Events.AddListener(OnMedioEvent);
            }

            // If the panel is hidden, OpenBackBtn slides it in and sets _isVideoVisible to true.
            // The next check then also passes, so the panel is always shown first and slid out
            // after 1.5 seconds.
            if (_isVideoVisible == false)
            {
                OpenBackBtn();
            }

            if (_isVideoVisible == true)
            {
                StartCoroutine(WaitForSeconds(1.5f, BackRightObj));
            }

            // Read after the panel handling and before InitData, which returns early when the
            // parameter is not a SingleLessonCallBackData.
            _callBackData = m_Param_ as SingleLessonCallBackData;
            InitData();
        }

        /// <summary>
        /// Matches the Action&lt;int&gt; signature that WaitForSeconds expects, and ignores the
        /// index. It toggles only while the panel is visible, so it can only hide the panel, never
        /// reopen it.
        /// </summary>
        private void BackRightObj(int index)
        {
            if (_isVideoVisible == true)
            {
                OpenBackBtn();
            }
        }

        /// <summary>
        /// Waits the given number of seconds and then calls callBack with index. Inside it, "new
        /// WaitForSeconds" refers to Unity's type, not to this method.
        /// </summary>
        private IEnumerator WaitForSeconds(float seconds, System.Action<int> callBack, int index = 0)
        {
            yield return new WaitForSeconds(seconds);
            callBack(index);
        }

        /// <summary>
        /// Resets the list and play position and then fills them from _callBackData. MAIN lessons
        /// start with an empty list that GetSections fills. Other types copy all records and start
        /// playing index 0 at once. Every path that gets past the null check arms the
        /// auto-fullscreen timer.
        /// </summary>
        private void InitData()
        {
            _playIndex = 0;
            if (LoopListObj != null && LoopListObj.ItemTotalCount > 0)
            {
                // Empties the list view before the data changes, so that no item stays bound to an
                // old record.
                LoopListObj.SetListItemCount(0);
            }

            if (_callBackData == null)
            {
                return;
            }
            // A placeholder title until a section starts playing.
            TitleName.text = "-";

            // A new tracking list, so item components from the earlier data are forgotten.
            _videoPartList = new List<VideoPartObj>();

            if (_callBackData.LESSONVIDEOTYPE == LESSONVIDEOTYPE.MAIN)
            {
                _sectionList = _callBackData.Sections;
                if (_sectionDataList == null)
                {
                    _sectionDataList = new List<LessonSectionData>();
                }
                _sectionDataList.Clear();

                // InitListView may run only once. Later calls only resize the list and redraw it.
                if (LoopListObj.mListViewInited == true)
                {
                    LoopListObj.SetListItemCount(_sectionDataList.Count);
                    LoopListObj.RefreshAllShownItem();
                }
                else
                {
                    LoopListObj.InitListView(_sectionDataList.Count, OnGetItemByIndex);
                }
                LoopListObj.MovePanelToItemIndex(0, 0);
                // Sends only the first fetch. The _playIndex chosen below is read later by
                // GetSections' callback to decide which response starts playback.
                LoadSection();

                _filter = new List<int>();
                if (_callBackData.StarNum != null && _callBackData.StarNum != "")
                {
                    string[] st = _callBackData.StarNum.Split(',');
                    for (int i = 0; i < st.Length; i++)
                    {
                        // StarNum is one-based and _filter is zero-based. Convert.ToInt32 throws a
                        // FormatException on an entry that is not a number, for example the empty
                        // piece left by a trailing comma.
                        _filter.Add(System.Convert.ToInt32(st[i]) - 1);
                    }

                    // Picks the first section not in _filter, up to index 2. For example, "1,2"
                    // gives {0,1}, so with more than two sections _playIndex is 2. "1" gives 1.
                    // "2" or "1,2,3" gives 0. An empty StarNum leaves _playIndex at 0.
                    if (_filter.Contains(0))
                    {
                        if (_filter.Contains(1))
                        {
                            if (!_filter.Contains(2) && _sectionList.Count > 2)
                            {
                                _playIndex = 2;
                            }
                            else
                            {
                                _playIndex = 0;
                            }
                        }
                        else
                        {
                            _playIndex = 1;
                        }
                    }
                    else
                    {
                        _playIndex = 0;
                    }

                    if (IsLearnNext)
                    {
                        // For example, with _backUpPlayIndex 0 and _filter {0,1}, playback moves
                        // to section 1. The flag stays set when the next index is not listed.
                        if (_filter.Contains(_backUpPlayIndex + 1))
                        {
                            _playIndex = _backUpPlayIndex + 1;
                            IsLearnNext = false;
                        }
                    }
                }
            }
            else
            {
                if (_sectionDataList == null)
                {
                    _sectionDataList = new List<LessonSectionData>();
                }
                _sectionDataList.Clear();
                // The earlier list is replaced, not refilled. This branch needs at least one
                // section, because index 0 is read at once.
                _sectionDataList = new List<LessonSectionData>(_callBackData.LessonSectionDatas);

                if (LoopListObj.mListViewInited == true)
                {
                    LoopListObj.SetListItemCount(_sectionDataList.Count);
                    LoopListObj.RefreshAllShownItem();
                }
                else
                {
                    LoopListObj.InitListView(_sectionDataList.Count, OnGetItemByIndex);
                }
                LoopListObj.MovePanelToItemIndex(0, 0);
                _playIndex = 0;
                PlayMedia(_sectionDataList[_playIndex].videoUrl2, _sectionDataList[_playIndex].sectionName);
                TitleName.text = _sectionDataList[_playIndex].sectionName;
                CommonBtnMethod(_sectionDataList[_playIndex]);
            }
            //开启全屏播放定时
            _startFullScreen = true;
            _time = 10;
        }

        /// <summary>
        /// The share QR image URL for the current section. It is empty when the section has none,
        /// and each section change clears it first.
        /// </summary>
        private string _qcodeurl = "";
        /// <summary>
        /// The rule used outside MAIN lessons: Share shows when isClockin is non-zero, and the
        /// homework label reads as existing work when workId is non-zero. MAIN lessons decide the
        /// label from _filter instead.
        /// </summary>
        private void CommonBtnMethod(LessonSectionData data)
        {
            _qcodeurl = "";
            if (data.isClockin == 0)
            {
                Share.SetActive(false);
            }
            else
            {
                Share.SetActive(true);
                if (data.qcodeUrl != null && data.qcodeUrl != "")
                {
                    _qcodeurl = data.qcodeUrl;
                }
            }

            if (data.workId != 0)
            {
                HomeWork.GetComponentInChildren<Text>().text = "查看作业";
                GoToWorkFull.GetComponentInChildren<Text>(true).text = "查看作业";
            }
            else
            {
                HomeWork.GetComponentInChildren<Text>().text = "去做作业";
                GoToWorkFull.GetComponentInChildren<Text>(true).text = "去做作业";
            }
        }

        /// <summary>
        /// Queues every section id in order and fetches the first one. _sectionList must not be
        /// empty, or reading index 0 throws.
        /// </summary>
        private void LoadSection()
        {
            _loadSectionList = new List<int>();
            for (int i = 0; i < _sectionList.Count; i++)
            {
                _loadSectionList.Add(_sectionList[i].sectionId);
            }
            GetSections(_loadSectionList[0]);
        }

        /// <summary>
        /// Fetches one section record. On success the record is appended, the list grows by one,
        /// and the next queued id is requested. This keeps records in queue order. A failed
        /// response, or a code other than 99999, ends the chain, and the remaining ids are not
        /// requested.
        /// </summary>
        private void GetSections(int sectionID)
        {
            GetLessonSectionReq req = new GetLessonSectionReq(sectionID);
            req.callback = (NHSender sender) =>
            {
                if (sender.recevieSuccess == false)
                {
                    return;
                }
                if (req.receiver.code == 99999)
                {
                    _sectionDataList.Add(req.receiver.data);
                    LoopListObj.SetListItemCount(_sectionDataList.Count);
                    LoopListObj.RefreshAllShownItem();
                    // Sections arrive one at a time. Only a response that arrives while the player
                    // is idle starts playback. The check `_playIndex + 1 == Count` passes only on the
                    // response that loads the section at _playIndex. For example, with _playIndex 2,
                    // playback begins on the third response.
                    if (MediaPlayer != null && MediaPlayer.Control != null && !MediaPlayer.Control.IsPlaying() && _playIndex + 1 == _sectionDataList.Count)
                    {
                        TitleName.text = _sectionDataList[_playIndex].sectionName;
                        PlayMedia(_sectionDataList[_playIndex].videoUrl2, _sectionDataList[_playIndex].sectionName);
                        UpdateEndTime(_sectionDataList[_playIndex].videoTime);
                        if (_sectionDataList[_playIndex].isClockin == 0)
                        {
                            Share.SetActive(false);
                        }
                        else
                        {
                            Share.SetActive(true);
                            if (_sectionDataList[_playIndex].qcodeUrl != null && _sectionDataList[_playIndex].qcodeUrl != "")
                            {
                                _qcodeurl = _sectionDataList[_playIndex].qcodeUrl;
                            }
                        }
                        // MAIN lessons choose the label from _filter, not from workId as
                        // CommonBtnMethod does.
                        if (_filter.Contains(_playIndex))
                        {
                            HomeWork.GetComponentInChildren<Text>().text = "查看作业";
                            GoToWorkFull.GetComponentInChildren<Text>(true).text = "查看作业";
                        }
                        else
                        {
                            HomeWork.GetComponentInChildren<Text>().text = "去做作业";
                            GoToWorkFull.GetComponentInChildren<Text>(true).text = "去做作业";
                        }

                        // The tips object shows only when isChallenge is 0.
                        if (_sectionDataList[_playIndex].isChallenge == 0)
                        {
                            TipsObj.SetActive(true);
                        }
                        else
                        {
                            TipsObj.SetActive(false);
                        }
                    }
                    // Remove deletes only the first matching id, so a duplicate id stays queued
                    // and is fetched again.
                    _loadSectionList.Remove(sectionID);
                    if (_loadSectionList.Count != 0)
                    {
                        GetSections(_loadSectionList[0]);
                    }
                }
            };
            NLoader.Send(req);
        }

        /// <summary>
        /// Turns on the idle countdown in Update. InitData and leaving fullscreen turn it on, and
        /// entering fullscreen from the countdown turns it off.
        /// </summary>
        private bool _startFullScreen = false;

        /// <summary>
        /// Opens the share overlay and loads the image at _qcodeurl. ShareBtnCallBack puts the
        /// result in ShareImage.
        /// </summary>
        public void ShareBtn()
        {
            ShareObj.SetActive(true);
            StartCoroutine(SingletonMono<ResourceLoader>.Singleton.TextureWebRequest(_qcodeurl, ShareBtnCallBack)); 
        }

        public void CloseShareObj()
        {
            ShareObj.SetActive(false);
        }

        private void ShareBtnCallBack(Sprite sprite)
        {
            ShareImage.sprite = sprite;
        }

        /// <summary>
        /// Opens the H5 coding page for the current section and pauses the video. m_params is the
        /// base URL followed by key/value pairs. For MAIN lessons, workId is added when _playIndex
        /// is in _filter. HOLIDAY lessons rebuild the pairs using workId != 0 and use their own
        /// close and refresh callbacks.
        /// </summary>
        public void GoToWork()
        {
            IsLearnNext = false;
            IsNeedRefresh = false;
            WebUrlParam data = null;
            PlayerSetting ps = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            // The two parameter sets differ only in the "workId" pair. Both pass the decrypted
            // video URL and duration to the page.
            if (_filter.Contains(_playIndex))
            {
                data = new WebUrlParam()
                {
                    m_params = new string[]
                {
                    GameData.ConfigData.BianChengApiH5IdeUrl, "sectionId", _sectionDataList[_playIndex].sectionId.ToString(), "worksType", "1", "workId", _sectionDataList[_playIndex].workId.ToString(), "token", ps.playerData.UserToken
                },
                    isProtrait = false,
                    isCombinParams = true,
                    ideVideoUrl = AES.Decrypt((_sectionDataList[_playIndex].videoUrl2).ToString()),
                    ideVideoTotalTime = _sectionDataList[_playIndex].videoTime,
                    CloseCallBack = RefreshCodeEntrance,
                    RefreshCallBack = RefreshVideoData,
                    isNeedNav = false
                };
            }
            else
            {
                data = new WebUrlParam()
                {
                    m_params = new string[]
                {
                    GameData.ConfigData.BianChengApiH5IdeUrl, "sectionId", _sectionDataList[_playIndex].sectionId.ToString(), "worksType", "1", "token", ps.playerData.UserToken
                },
                    isProtrait = false,
                    isCombinParams = true,
                    ideVideoUrl = AES.Decrypt((_sectionDataList[_playIndex].videoUrl2).ToString()),
                    ideVideoTotalTime = _sectionDataList[_playIndex].videoTime,
                    CloseCallBack = RefreshCodeEntrance,
                    RefreshCallBack = RefreshVideoData,
                    isNeedNav = false
                };
            }

            if (_callBackData.LESSONVIDEOTYPE == LESSONVIDEOTYPE.HOLIDAY)
            {
                if (_sectionDataList[_playIndex].workId != 0)
                {
                    data.m_params =
                        new string[]
                        {
                            GameData.ConfigData.BianChengApiH5IdeUrl, "sectionId",
                            _sectionDataList[_playIndex].sectionId.ToString(), "worksType", "1", "workId",
                            _sectionDataList[_playIndex].workId.ToString(), "token", ps.playerData.UserToken
                        };
                }
                else
                {
                    data.m_params = new string[]
                    {
                        GameData.ConfigData.BianChengApiH5IdeUrl, "sectionId",
                        _sectionDataList[_playIndex].sectionId.ToString(), "worksType", "1", "token", ps.playerData.UserToken
                    };
                }

                data.CloseCallBack = CheckShowUI;
                data.RefreshCallBack = HolidayRefreshVideoData;
            }
            OpenH5Page(data);
            // OnPlayButton toggles the play state, so it is called only while playing, which makes
            // it pause and set the matching icon.
            if (MediaPlayer.Control.IsPlaying() == true)
            {
                OnPlayButton();
            }
        }

        /// <summary>
        /// A no-argument close callback for HOLIDAY pages that only restores the controls.
        /// </summary>
        private void CheckShowUI()
        {
            ShowUI();
        }

        /// <summary>
        /// Asks the code-entrance window to reload its course data, if that window is open.
        /// </summary>
        private void RefreshCodeEntrance()
        {
            if (TSingleton<UIManager>.Singleton.GetWindow("Prefabs/UI/Main/UICodeEntrancePanel") != null)
            {
                (TSingleton<UIManager>.Singleton.GetWindow("Prefabs/UI/Main/UICodeEntrancePanel") as UICodeEntrancePanel).GetCourseData(false);
            }
        }

        /// <summary>
        /// Runs when the H5 page asks for a refresh. It first leaves fullscreen and restores the
        /// controls. It then fetches the course's lessons and compares this lesson's StarNum,
        /// matched by name. A changed StarNum, or IsNeedRefresh, rebuilds the list through InitData
        /// and highlights the old section before moving to the new one. Otherwise playback is
        /// resumed if it is paused.
        /// </summary>
        private void RefreshVideoData()
        {
            if (_isFull)
            {
                FullScreen();
            }
            CheckShowUI();
            GetLessonListReq req = new GetLessonListReq(_callBackData.CourseID.ToString(), 2, 1, 1);
            req.callback = (NHSender sender) =>
            {
                if (sender.recevieSuccess == false)
                {
                    return;
                }
                if (req.receiver.code == 99999)
                {
                    bool isNeedRefresh = false;
                    for (int i = 0; i < req.receiver.data.lessons.Count; i++)
                    {
                        // Lessons are matched by name, so two lessons with the same name would
                        // both update StarNum.
                        if (_callBackData.LessonName.Equals(req.receiver.data.lessons[i].lessonName))
                        {
                            if (_callBackData.StarNum != req.receiver.data.lessons[i].starSectionNumList)
                            {
                                _callBackData.StarNum = req.receiver.data.lessons[i].starSectionNumList;
                                isNeedRefresh = true;
                                _startAnim = true;
                                // Same pattern as Show: make sure the panel is visible, then slide
                                // it out after 2 seconds.
                                if (_isVideoVisible == false)
                                {
                                    OpenBackBtn();
                                }
                                StartCoroutine(WaitForSeconds(2f, BackRightObj));
                            }
                        }
                    }

                    if (IsNeedRefresh)
                    {
                        IsNeedRefresh = false;
                        isNeedRefresh = true;
                        _startAnim = true;
                        if (_isVideoVisible == false)
                        {
                            OpenBackBtn();
                        }
                        StartCoroutine(WaitForSeconds(2f, BackRightObj));
                    }

                    if (isNeedRefresh)
                    {
                        // Saves the current section before InitData resets _playIndex.
                        // OnGetItemByIndex and IsLearnNext use this saved index.
                        _backUpPlayIndex = _playIndex;
                        // Skips the rebuild while the window is inactive. _callBackData still
                        // holds the new StarNum for the next Show.
                        if (activeInHierarchy)
                        {
                            InitData();
                        }
                    }
                    else
                    {
                        if (!MediaPlayer.Control.IsPlaying())
                        {
                            OnPlayButton();
                        }
                    }
                }
            };
            NLoader.Send(req);
        }

        /// <summary>
        /// Refetches the HOLIDAY lesson set by GameData.GetConfData.lessonId. It wraps the result
        /// in new HOLIDAY callback data and restarts at section 0 through InitData.
        /// </summary>
        private void HolidayRefreshVideoData()
        {
            TSingleton<CommonNetRequest>.Singleton.ReqGetSectionList(GameData.GetConfData.lessonId, (data) =>
            {
                SingleLessonCallBackData cbData = new SingleLessonCallBackData();
                cbData.LessonSectionDatas = data.sections;
                cbData.LessonName = data.lessonName;
                cbData.LESSONVIDEOTYPE = LESSONVIDEOTYPE.HOLIDAY;
                _callBackData = cbData;
                InitData();
            });
        }

        /// <summary>
        /// Toggles fullscreen. Entering saves VideoObj's offsets and ControlObj's world position,
        /// then moves both into the fullscreen containers. Leaving puts them back using the saved
        /// values, so a leave needs an earlier enter. Leaving also reads
        /// _sectionDataList[_playIndex] and re-arms the 10-second idle timer.
        /// </summary>
        public void FullScreen()
        {
            if (_isFull == true)
            {
                // In fullscreen VideoObj's parent is "VideoKuangFullScreen", so parent.parent.Find
                // reaches its sibling "VideoKuang".
                VideoObj.transform.SetParent(VideoObj.transform.parent.parent.Find("VideoKuang").transform, false);
                VideoObj.GetComponent<RectTransform>().offsetMax = _offsetMax;
                VideoObj.GetComponent <RectTransform>().offsetMin = _offsetMin;

                ControlObj.transform.SetParent(VideoKuang.transform, false);
                ControlObj.transform.position = _controlObjPos;

                HomeWork.SetActive(true);
                GoToWorkFull.SetActive(false);
                MediaRenderTexture.transform.Find("TopBlackBG").gameObject.SetActive(false);
                MediaRenderTexture.transform.Find("BottomBlackBG").gameObject.SetActive(false);

                // Share returns only for clock-in sections. Entering fullscreen hid it
                // unconditionally.
                if (_sectionDataList[_playIndex].isClockin != 0)
                {
                    Share.SetActive(true);
                }
                RightObj.SetActive(true);
                MediaRenderTexture.transform.Find("BG").GetComponent<Image>().color = Color.white;
                MediaRenderTexture.transform.Find("imgKuang").GetComponent<Image>().color = Color.white;
                MediaRenderTexture.transform.Find("imgEffectLeft").GetComponent<Image>().enabled = true;
                MediaRenderTexture.transform.Find("imgEffectRight").GetComponent<Image>().enabled = true;
                MediaRenderTexture.transform.Find("imgMask").GetComponent<Image>().color = new Color(93 / 255f, 169 / 255f, 1);

                BigBtn.GetComponent<Image>().sprite = TSingleton<RPrefab>.Singleton.Load("Prefabs/Textures/Video/Video_Big").GetComponent<SpriteRenderer>().sprite;
                
                _isFull = false;
                _startFullScreen = true;
                _time = 10;

                // Any hidden-controls state ends here, since the button that brings the controls
                // back is hidden as well.
                transform.Find("ShowUIBtn").gameObject.SetActive(false);
                ControlObj.GetComponent<Image>().enabled = true;
            }
            else
            {
                _offsetMax = VideoObj.GetComponent<RectTransform>().offsetMax;
                _offsetMin = VideoObj.GetComponent<RectTransform>().offsetMin;

                VideoObj.transform.SetParent(VideoObj.transform.parent.parent.Find("VideoKuangFullScreen").transform, false);
                // The negated offsets of the new parent cancel its inset, so VideoObj extends out
                // to the edges of that parent's own offset area.
                VideoObj.GetComponent<RectTransform>().offsetMax = -VideoObj.transform.parent.GetComponent<RectTransform>().offsetMax;
                VideoObj.GetComponent<RectTransform>().offsetMin = -VideoObj.transform.parent.GetComponent<RectTransform>().offsetMin;

                _controlObjPos = ControlObj.transform.position;
                ControlObj.transform.SetParent(ControlMoveTo.transform, false);
                // Keeps the saved x and z of the control bar but lines its y up with the Share
                // button's world position.
                ControlObj.transform.position = new Vector3(_controlObjPos.x, Share.transform.position.y, _controlObjPos.z);

                HomeWork.SetActive(false);
                GoToWorkFull.SetActive(true);
                MediaRenderTexture.transform.Find("TopBlackBG").gameObject.SetActive(true);
                MediaRenderTexture.transform.Find("BottomBlackBG").gameObject.SetActive(true);

                Share.SetActive(false);
                RightObj.SetActive(false);
                MediaRenderTexture.transform.Find("BG").GetComponent<Image>().color = Color.black;
                MediaRenderTexture.transform.Find("imgKuang").GetComponent<Image>().color = Color.black;
                MediaRenderTexture.transform.Find("imgMask").GetComponent<Image>().color = Color.black;
                MediaRenderTexture.transform.Find("imgEffectLeft").GetComponent<Image>().enabled = false;
                MediaRenderTexture.transform.Find("imgEffectRight").GetComponent<Image>().enabled = false;
                
                BigBtn.GetComponent<Image>().sprite = TSingleton<RPrefab>.Singleton.Load("Prefabs/Textures/Video/Video_Small").GetComponent<SpriteRenderer>().sprite;
                _isFull = true;
                ControlObj.GetComponent<Image>().enabled = false;
            }
        }

        /// <summary>
        /// VideoObj's windowed offsets and ControlObj's windowed world position, saved on entering
        /// fullscreen and restored on leaving.
        /// </summary>
        private Vector2 _offsetMax;
        private Vector2 _offsetMin;
        private bool _isFull = false;
        private Vector3 _controlObjPos;


        /// <summary>
        /// In fullscreen, the first Exit only returns to windowed mode. Otherwise it resumes the
        /// menu music if the lesson asks for it, pauses the video, and calls ToBack by name 0.3
        /// seconds later.
        /// </summary>
        public void Exit()
        {
            if (_isFull)
            {
                FullScreen();
                return;
            }
            if (_callBackData != null && _callBackData.IsNeedPlayAudio == true)
            {
                SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.GAME_START_MAIN_BG, null);
            }
            StopMedia();
            Invoke("ToBack", 0.3f);
        }

        /// <summary>
        /// Like Exit, except it leaves fullscreen and closes in the same call.
        /// </summary>
        public void ExitAll()
        {
            if (_isFull)
            {
                FullScreen();
            }
            if (_callBackData != null && _callBackData.IsNeedPlayAudio == true)
            {
                SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.GAME_START_MAIN_BG, null);
            }
            StopMedia();
            Invoke("ToBack", 0.3f);
        }

        /// <summary>
        /// Scratch values that Update reuses every frame to build the current-time text.
        /// </summary>
        private float total;
        private int preRes;
        private int afterRes;
        private string pre;
        private string after;
        #endregion
        #region  播放器操作
        // Position the video slider to its correct place
        private void Update()
        {
            // The idle auto-fullscreen countdown. A key or touch resets it to 10 seconds, and so
            // does being windowed and paused. For example, a video playing windowed with no input
            // switches to fullscreen after 10 seconds and stops the countdown. In fullscreen the
            // counter just loops back to 10.
            if (_startFullScreen)
            {
                if (Input.anyKey)
                {
                    _time = 10;
                }
                if (Input.touchCount > 0)
                {
                    _time = 10;
                }
                if (_isFull == false && MediaPlayer.Control.IsPlaying() == false)
                {
                    _time = 10;
                }
                else
                {
                    _time -= Time.deltaTime;
                    if (_time <= 0)
                    {
                        if (_isFull == true)
                        {
                            _time = 10;
                        }
                        else
                        {
                            FullScreen();
                            _startFullScreen = false;
                        }
                    }
                }
            }
            // In fullscreen the controls hide after _uiTime seconds, and ShowUIBtn appears to
            // bring them back. _uiTime is set back to 2 at each hide, so after ShowUI the controls
            // hide again 2 seconds later.
            if (_isFull)
            {
                if (_hideUI == false)
                {
                    _uiTime -= Time.deltaTime;
                    if (_uiTime <= 0)
                    {
                        _hideUI = true;
                        _uiTime = 2;
                        TitleName.gameObject.SetActive(false);
                        ControlObj.SetActive(false);
                        BackBtn.SetActive(false);
                        GoToWorkFull.SetActive(false);
                        MediaRenderTexture.transform.Find("TopBlackBG").gameObject.SetActive(false);
                        MediaRenderTexture.transform.Find("BottomBlackBG").gameObject.SetActive(false);
                        transform.Find("ShowUIBtn").gameObject.SetActive(true);
                    }
                }
            }
            // Runs only once the duration is known. Progress is current time over duration,
            // clamped to 0..1.
            if (MediaPlayer && MediaPlayer.Info != null && MediaPlayer.Info.GetDurationMs() > 0f)
            {
                float time = MediaPlayer.Control.GetCurrentTimeMs();
                float totaltime = MediaPlayer.Info.GetDurationMs();
                float t = Mathf.Clamp(time / totaltime, 0.0f, 1.0f);
                if (t == 1)
                {
                    // _endStop makes the end handling run once per video. It calls OnPlayButton,
                    // shows the controls, and leaves fullscreen. PlayMedia clears the flag again.
                    if (_endStop == false)
                    {
                        _endStop = true;
                        OnPlayButton();
                        if (_hideUI)
                        {
                            ShowUI();
                        }
                        if (_isFull)
                        {
                            FullScreen();
                        }
                    }
                }
                // Stored before the slider changes so that OnVideoSeekSlider sees the values match
                // and does not seek.
                _setVideoSeekSliderValue = t;
                VideoSeekSlider.value = t;
                // Minutes and seconds are padded to two digits. For example, 125300 ms is 125.3 s,
                // giving 2 and 5, shown as "02:05". Minutes are not capped, so 3725 s is shown as
                // "62:05".
                total = MediaPlayer.Control.GetCurrentTimeMs() / 1000;
                preRes = (int)(total / 60);
                afterRes = (int)(total % 60);

                if (preRes < 10)
                {
                    pre = StringUtils.LinkText(new string[] { "0", preRes.ToString() });
                }
                else
                {
                    pre = preRes.ToString();
                }
                if (afterRes < 10)
                {
                    after = StringUtils.LinkText(new string[] { "0", afterRes.ToString() });
                }
                else
                {
                    after = afterRes.ToString();
                }
                CurrentTime.text = StringUtils.LinkText(new string[] { pre, ":", after });
            }
        }

        /// <summary>
        /// _hideUI is true while the fullscreen controls are hidden. _endStop is true once the
        /// current video has reached its end.
        /// </summary>
        private bool _hideUI = false;
        private bool _endStop = false;

        /// <summary>
        /// _time is the seconds left before auto-fullscreen. _uiTime is the seconds left before the
        /// fullscreen controls hide.
        /// </summary>
        private float _time = 10;
        private float _uiTime = 2;

        /// <summary>
        /// Brings back the controls hidden by Update. The black bars and GoToWorkFull appear only
        /// in fullscreen. _uiTime is not changed here, so the next hide uses whatever value it
        /// already holds.
        /// </summary>
        public void ShowUI()
        {
            _hideUI = false;
            TitleName.gameObject.SetActive(true);
            ControlObj.SetActive(true);
            BackBtn.SetActive(true);
            if (_isFull)
            {
                GoToWorkFull.SetActive(true);
                MediaRenderTexture.transform.Find("TopBlackBG").gameObject.SetActive(true);
                MediaRenderTexture.transform.Find("BottomBlackBG").gameObject.SetActive(true);
            }
            else
            {
                GoToWorkFull.SetActive(false);
                MediaRenderTexture.transform.Find("TopBlackBG").gameObject.SetActive(false);
                MediaRenderTexture.transform.Find("BottomBlackBG").gameObject.SetActive(false);
            }
            transform.Find("ShowUIBtn").gameObject.SetActive(false);
        }


        /// <summary>
        /// Sets the title, then decrypts the URL. An empty result is logged and returns, leaving
        /// the player on its current video. Otherwise it opens the URL with auto-play, calls
        /// OnPlayButton if the player reports not playing so the icon matches, and re-arms end
        /// detection.
        /// </summary>
        private void PlayMedia(string url,string name)
        {
            TitleName.text = name;
            url = AES.Decrypt(url);
            if (string.IsNullOrEmpty(url))
            {
                LogManager.Log("作业视频地址为空 请服务器配置");
                return;
            }
            MediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, url, true);
            if (MediaPlayer.Control.IsPlaying() == false)
            {
                OnPlayButton();
            }
            _endStop = false;
        }

        /// <summary>
        /// Toggles playback. The icon shows the action available next: a paused player shows
        /// Video_Start, and a playing one shows Video_Pause.
        /// </summary>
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

        /// <summary>
        /// Pauses only and leaves the play icon unchanged.
        /// </summary>
        public void OnPauseButton()
        {
            if (MediaPlayer)
            {
                if (MediaPlayer.Control.IsPlaying())
                {
                    MediaPlayer.Pause();
                }
            }
        }

        /// <summary>
        /// Seeks 15000 ms back from the current time. The target is passed to Seek without
        /// clamping. OnPlayForward15 does the same forward.
        /// </summary>
        public void OnPlayBack15()
        {
            if (MediaPlayer)
            {
                MediaPlayer.Control.Seek(MediaPlayer.Control.GetCurrentTimeMs() - 15000);
            }

        }
        public void OnPlayForward15()
        {
            if (MediaPlayer)
            {
                MediaPlayer.Control.Seek(MediaPlayer.Control.GetCurrentTimeMs() + 15000);
            }
        }

        /// <summary>
        /// Pauses the video. While playing it goes through OnPlayButton so the icon changes too.
        /// Otherwise it calls Pause directly.
        /// </summary>
        private void StopMedia()
        {
            if (MediaPlayer != null)
            {
                if (MediaPlayer.Control.IsPlaying())
                {
                    OnPlayButton();
                    return;
                }
                MediaPlayer.Pause();
            }
        }

        /// <summary>
        /// Shows VideoObj once the first frame is ready, and shows a toast on a player error. The
        /// other listed events are ignored.
        /// </summary>
        private void OnMedioEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
        {
            switch (et)
            {
                case MediaPlayerEvent.EventType.FirstFrameReady:
                    VideoObj.SetActive(true);
                    break;
                case MediaPlayerEvent.EventType.Error:
                    Toast.Show("加载错误，请关闭页面重新打开试试！");
                    break;
                case MediaPlayerEvent.EventType.Started:
                    break;
                case MediaPlayerEvent.EventType.FinishedPlaying:
                    break;
                case MediaPlayerEvent.EventType.Closing:
                    break;
                case MediaPlayerEvent.EventType.StartedBuffering:
                    break;
            }
        }

        public override void ToBack()
        {
            base.ToBack();
        }

        /// <summary>
        /// Only pauses. The window stays open.
        /// </summary>
        public void Close()
        {
            StopMedia();
        }

        /// <summary>
        /// Seeks to the slider's fraction of the duration in milliseconds. For example, 0.25 of
        /// 200000 ms seeks to 50000.
        /// </summary>
        public void OnVideoSeekSlider()
        {
            if (MediaPlayer && VideoSeekSlider)
            {
                if (VideoSeekSlider.value != _setVideoSeekSliderValue)
                {
                    MediaPlayer.Control.Seek(VideoSeekSlider.value * MediaPlayer.Info.GetDurationMs());
                }
            }
        }

        /// <summary>
        /// Pauses while the user drags and seeks straight to the pressed position. OnVideoSliderUp
        /// resumes playback only if it was playing at press time.
        /// </summary>
        public void OnVideoSliderDown()
        {
            if (MediaPlayer)
            {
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

        /// <summary>
        /// True while RightObj sits at its saved position. It starts true and only OpenBackBtn
        /// changes it.
        /// </summary>
        private bool _isVideoVisible = true;

        /// <summary>
        /// Toggles the section panel with a 0.3-second InQuad tween. Hiding moves it 323 units
        /// right and shows the Video_Open icon. Showing returns it to the saved position and shows
        /// Video_Back. Each call replaces _tweener with a new tween.
        /// </summary>
        public void OpenBackBtn()
        {
            if (_isVideoVisible == true)
            {
                _tweener = RightObj.GetComponent<RectTransform>().DOLocalMove(_rightObjLocalPosition + new Vector3(323, 0, 0), 0.3f);
                _tweener.SetEase(Ease.InQuad);
                _tweener.PlayForward();

                _isVideoVisible = false;
                BackUpObj.sprite = TSingleton<RPrefab>.Singleton.Load("Prefabs/Textures/Video/Video_Open").GetComponent<SpriteRenderer>().sprite; ;
            }
            else
            {
                _tweener = RightObj.GetComponent<RectTransform>().DOLocalMove(_rightObjLocalPosition, 0.3f);
                _tweener.SetEase(Ease.InQuad);
                _tweener.PlayForward();

                _isVideoVisible = true;
                BackUpObj.sprite = TSingleton<RPrefab>.Singleton.Load("Prefabs/Textures/Video/Video_Back").GetComponent<SpriteRenderer>().sprite; ;
            }
        }
        #endregion

        #region 滑动列表
        /// <summary>
        /// The play index saved before a refresh. It stays -1 until RefreshVideoData sets it.
        /// </summary>
        private int _backUpPlayIndex = -1;
        /// <summary>
        /// Each distinct VideoPartObj the list view has handed out since the last InitData. The
        /// mask loops walk this list.
        /// </summary>
        private List<VideoPartObj> _videoPartList;

        /// <summary>
        /// Unmasks the item whose section matches _playIndex and masks the others, which moves the
        /// highlight off the old section. It then ends the animation mode. The index argument only
        /// matches the WaitForSeconds callback signature.
        /// </summary>
        private void StartAnimation(int index)
        {
            for (int i = 0; i < _videoPartList.Count; i++)
            {
                if (_sectionDataList[_playIndex].sectionId == _videoPartList[i].LessonSectionData.sectionId)
                {
                    _videoPartList[i].SetMask(false);
                }
                else
                {
                    _videoPartList[i].SetMask(true);
                }
            }
            _startAnim = false;
        }

        /// <summary>
        /// The list view's item callback. It gets an item from "ItemPrefab0", binds the record at
        /// index with VideoPartCallBack, tracks the component, and masks every item except the
        /// highlighted section. It returns null when the item is inactive or the record is null.
        /// </summary>
        LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
        {
            if ((index > _sectionDataList.Count) && index < 0)
            {
                return null;
            }
            LoopListViewItem2 item = listView.NewListViewItem("ItemPrefab0");
            if (item == null || item.gameObject.activeSelf == false || item.gameObject.activeInHierarchy == false)
            {
                return null;
            }
            item.name = "ItemPrefab_" + index;
            LessonSectionData data = _sectionDataList[index];
            if (data == null)
            {
                return null;
            }
            VideoPartObj vObj = item.GetComponent<VideoPartObj>();
            if (item.IsInitHandlerCalled == false)
            {
                item.IsInitHandlerCalled = true;
            }
            vObj.Init(data, VideoPartCallBack, index);
            if (_videoPartList.Contains(vObj) == false)
            {
                _videoPartList.Add(vObj);
            }
            // In animation mode the old section (_backUpPlayIndex) stays highlighted. When the
            // tracked count reaches the lesson's Sections count, StartAnimation runs 0.5 seconds
            // later and moves the highlight to _playIndex.
            if (_startAnim)
            {
                if (_sectionDataList.Count > _backUpPlayIndex)
                {
                    if (_sectionDataList[_backUpPlayIndex].sectionId == vObj.LessonSectionData.sectionId)
                    {
                        vObj.SetMask(false);
                    }
                    else
                    {
                        vObj.SetMask(true);
                    }
                }
                else
                {
                    vObj.SetMask(true);
                }
                if (_callBackData.Sections.Count == _videoPartList.Count)
                {
                    StartCoroutine(WaitForSeconds(0.5f, StartAnimation));
                }
            }
            else
            {
                if (_sectionDataList.Count > _playIndex)
                {
                    if (_sectionDataList[_playIndex].sectionId == vObj.LessonSectionData.sectionId)
                    {
                        vObj.SetMask(false);
                    }
                    else
                    {
                        vObj.SetMask(true);
                    }
                }
                else
                {
                    vObj.SetMask(true);
                }
            }

            return item;
        }

        /// <summary>
        /// Turns the video's DisplayUGUI back on after the delay started in VideoPartCallBack.
        /// </summary>
        private void HideVideoObj(int index)
        {
            VideoObj.GetComponent<DisplayUGUI>().enabled = true;
        }

        /// <summary>
        /// Plays the section the user tapped. It turns off the video display for 0.5 seconds,
        /// highlights the tapped item by section id, and sets _playIndex to the item index. It then
        /// updates the end time, share button, homework label, title and tips. MAIN lessons label
        /// by _filter, and other types use CommonBtnMethod.
        /// </summary>
        private void VideoPartCallBack(LessonSectionData section, int index)
        {
            VideoObj.GetComponent<DisplayUGUI>().enabled = false;
            StartCoroutine(WaitForSeconds(0.5f, HideVideoObj, index));
            _qcodeurl = "";
            for (int i = 0; i < _videoPartList.Count; i++)
            {
                if (_videoPartList[i].LessonSectionData.sectionId != section.sectionId)
                {
                    _videoPartList[i].SetMask(true);
                }
                else
                {
                    _videoPartList[i].SetMask(false);
                }
            }
            _playIndex = index;
            PlayMedia(section.videoUrl2, section.sectionName);
            UpdateEndTime(section.videoTime);
            if (_callBackData.LESSONVIDEOTYPE == LESSONVIDEOTYPE.MAIN)
            {
                if (section.isClockin == 0)
                {
                    Share.SetActive(false);
                }
                else
                {
                    if (section.qcodeUrl != null && section.qcodeUrl != "")
                    {
                        _qcodeurl = section.qcodeUrl;
                    }

                    Share.SetActive(true);
                }
                if (_filter.Contains(index))
                {
                    HomeWork.GetComponentInChildren<Text>().text = "查看作业";
                    GoToWorkFull.GetComponentInChildren<Text>(true).text = "查看作业";
                }
                else
                {
                    HomeWork.GetComponentInChildren<Text>().text = "去做作业";
                    GoToWorkFull.GetComponentInChildren<Text>(true).text = "去做作业";
                }
            }
            else
            {
                CommonBtnMethod(section);
            }
            TitleName.text = section.sectionName;
            if (section.isChallenge == 0)
            {
                TipsObj.SetActive(true);
            }
            else
            {
                TipsObj.SetActive(false);
            }
        }

        /// <summary>
        /// Formats a duration in whole seconds as mm:ss. For example, 754 gives 12 and 34, shown as
        /// "12:34", and 65 gives "01:05".
        /// </summary>
        private void UpdateEndTime(int totalTime)
        {
            int preRes = (int)(totalTime / 60);
            int afterRes = (int)(totalTime % 60);
            string pre;
            if (preRes < 10)
            {
                pre = StringUtils.AddText("0", preRes.ToString());
            }
            else
            {
                pre = preRes.ToString();
            }
            string after;
            if (afterRes < 10)
            {
                after = StringUtils.AddText("0", afterRes.ToString());
            }
            else
            {
                after = afterRes.ToString();
            }
            EndTime.text = StringUtils.LinkText(new string[] { pre, ":", after });
        }
        #endregion
    }
}
