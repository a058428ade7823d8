/*
 * Drives a course-selection screen and the windows around it. Showing the panel requests the
 * course list, places one entry per course into fixed slot objects and selects a course. Selecting
 * a course fetches its lessons and star-prize data, which fill that course's map and the mission
 * progress bar. `UIShowGiftPanel` receives a `ShowGiftData` built by the panel, claims a prize on
 * the server and writes the accepted state back through `UpdateStarListState`. `Init` must run
 * before any lesson data arrives, because it builds the map-slot dictionary that `InitLessonData`
 * indexes. `Fader` animates an overlay's alpha, and the two abstract `WObject` types carry prefab
 * path and name fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Client.Framework;
using Client.Resource;
using Client.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class UICodeEntrancePanel : WWindow
    {
        public Image TitleImage;
        public List<GameObject> ObjPosList;
        public List<GameObject> LessonObjPos;
        public GameObject SingleCourseData;
        public GameObject SingleLessonData;
        public GameObject CourseObj;
        public GameObject CourseBG;
        public GameObject LessonObj;
        public Image DownUpImage;
        public GameObject MissionObj;
        public Scrollbar ScrollBar;
        public List<GameObject> MissonList;
        public Sprite DoneSprite;
        public Sprite NotDoneSprite;
        public GameObject QuestionTipsObj;
        private GameObject _specialBtnObj;
        public UnityEngine.UI.ScrollRect MapScrollRect;
        public List<GameObject> MapList;
        /// <summary>
        /// Maps a zero-based position in `MapList` to that map's lesson slot objects, in slot-name
        /// order. A map with no matching children gets no entry.
        /// </summary>
        private Dictionary<int, List<GameObject>> _singleMapContainsDic;

        private PlayerSetting _playerSetting;
        /// <summary>
        /// Zero-based index into `_singleCourseList` of the selected course, or -1 before any
        /// selection. `OnShow` resets it, and `InitData` then reads it to choose which entry to
        /// click.
        /// </summary>
        private int _currentCourse;
        /// <summary>
        /// Set by `GetCourseData` when a refresh finds a purchase state that changed at some
        /// position. While it is true, that response is not applied.
        /// </summary>
        private bool _isRefresh;
        private int _currentCourseID;
        /// <summary>
        /// Course id of the entry after the selected one, or -1 when the last course is selected.
        /// It is passed to the gift window for prizes other than the one at index 2.
        /// </summary>
        private int _nextCourseID;

        private List<SingleCourseObj> _singleCourseList = new List<SingleCourseObj>();
        private List<SingleLessonObj> _singleLessonList = new List<SingleLessonObj>();
        private List<CourseStruct> _courseList = new List<CourseStruct>();
        /// <summary>
        /// Last star-prize list from the server, cached together with the two star counts below, so
        /// that `UpdateStarListState` can redraw without a new request.
        /// </summary>
        private List<StarPrizeData> _starList;
        private int _haveStar;
        private int _totalStar;
        public GameObject ContinueObj;

        protected override void Init()
        {
            base.Init();
            // The special button stays hidden until `ShowSpecialBtnObj` receives a non-empty name.
            _specialBtnObj = transform.Find("parents/Layout/SpecialBtn").gameObject;
            _specialBtnObj.SetActive(false);
            _playerSetting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            _singleMapContainsDic = new Dictionary<int, List<GameObject>>();
            for (int i = 0; i < MapList.Count; i++)
            {
                // Looks for children named "Obj0" to "Obj19" on each map. Missing names are
                // skipped, so a map with slots Obj0 to Obj5 yields six entries.
                for (int j = 0; j < 20; j++)
                {
                    if (MapList[i].transform.Find("Obj" + j) != null)
                    {
                        var go = MapList[i].transform.Find("Obj" + j).gameObject;
                        if (!_singleMapContainsDic.ContainsKey(i))
                        {
                            _singleMapContainsDic.Add(i,new List<GameObject>());
                        }
                        _singleMapContainsDic[i].Add(go);
                    }
                }
            }
                
            // Picks the map viewport height from the screen aspect ratio. For example, 1024x768
            // gives 1.333, which selects 651, while 1920x1080 gives 1.78, which selects 510. Only
            // the height changes; the width is kept.
            if ((float)Screen.width / (float)Screen.height <= 1.34f)
            {
                MapScrollRect.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(MapScrollRect.transform.parent.GetComponent<RectTransform>().sizeDelta.x, 651);
            }
            else
            {
                MapScrollRect.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(MapScrollRect.transform.parent.GetComponent<RectTransform>().sizeDelta.x, 510);
            }
        }

        /// <summary>
        /// Runs after a prize request from the gift window. It re-requests courses in refresh mode,
        /// which can leave the view untouched; see `GetCourseData`.
        /// </summary>
        public void Refresh()
        {
            GetCourseData(true);
        }

        protected override void OnShow()
        {
            // Clearing the selection first lets `InitData` fall back to the first course when the
            // server's current course is not among the shown entries.
            _currentCourse = -1;
            GetCourseData();
            InitFreeStyleData();
            // Section data already held with a non-zero lesson id labels the special button
            // directly. Otherwise the section list is requested, but only when config data exists.
            if(GameData.GetSectionListData != null && GameData.GetSectionListData.lessonId != 0)
            {
                ShowSpecialBtnObj(GameData.GetSectionListData.lessonName);
                return;
            }

            if(GameData.GetConfData == null)
                return;

            TSingleton<CommonNetRequest>.Singleton.ReqGetSectionList(GameData.GetConfData.lessonId, (data)=> {
                ShowSpecialBtnObj(data.lessonName);
            });
        }
        /// <summary>
        /// Requests the course list and rebuilds the course entries from the response. The response
        /// is dropped on a failed receive or on any code other than 99999. With isFromRefresh, when
        /// the old and new lists have the same non-zero length and any position's isBuy differs,
        /// the rebuild is skipped. In every other case, including a length change, the list is
        /// replaced and the lesson view is hidden.
        /// </summary>
        public void GetCourseData(bool isFromRefresh = false)
        {
            _isRefresh = false;
            var req = new GetCourseListReq(2);
            req.callback = sender =>
            {
                if (!sender.recevieSuccess)
                    return;

                if (req.receiver.code != 99999)
                {
                    return;
                }

                if (isFromRefresh)
                {
                    if (_courseList != null && _courseList.Count > 0 && _courseList.Count == req.receiver.data.formalCourseList.Count)
                    {
                        for (int i = 0; i < _courseList.Count; i++)
                        {
                            if (_courseList[i].isBuy != req.receiver.data.formalCourseList[i].isBuy)
                            {
                                _isRefresh = true;
                            }
                        }
                    }
                }

                if (!_isRefresh)
                {
                    _courseList = req.receiver.data.formalCourseList;
                    InitData(_courseList, req.receiver.data.currentCourseId);
                    LessonObj.SetActive(false);
                }
                
            };
            NLoader.Send(req);
        }
        /// <summary>
        /// Destroys the previous course entries, then creates one per course, up to the number of
        /// slots. Entries get one-based indexes, so the second course is passed 2. The entry whose
        /// id matches the server's current course is clicked, which routes through
        /// `CourseOnClickCallBack`. On a refresh, `_currentCourse` still holds the earlier
        /// selection, so that course is re-clicked when the server id is not found.
        /// </summary>
        private void InitData(List<CourseStruct> listObj, int serverCurrentCourseID)
        {
            for (int i = 0; i < _singleCourseList.Count; i++)
            {
                Destroy(_singleCourseList[i].gameObject);
            }
            _singleCourseList = new List<SingleCourseObj>();
            // Courses beyond the number of slot positions are not shown. For example, 8 courses
            // with 6 slots shows the first 6.
            int count = listObj.Count;
            if (count > ObjPosList.Count)
            {
                count = ObjPosList.Count;
            }
            for (int i = 0; i < count; i++)
            {
                GameObject go = TSingleton<RPrefab>.Singleton.Instantiate<GameObject>(SingleCourseData);
                go.transform.SetParent(ObjPosList[i].transform,false);
                SingleCourseObj obj = go.GetComponent<SingleCourseObj>();
                _singleCourseList.Add(obj);
                obj.Init(listObj[i], CourseOnClickCallBack,i + 1);
                if (serverCurrentCourseID == listObj[i].courseId)
                {
                    _currentCourse = i;
                }
            }
            if (_currentCourse != -1)
            {
                _singleCourseList[_currentCourse].OnClickBtn();
            }
            else if (_singleCourseList.Count > 0)
            {
                // Falls back to the first course when the server's current course is not among the
                // shown entries; an empty course list selects nothing.
                _singleCourseList[0].OnClickBtn();
            }
        }

        /// <summary>
        /// `index` is one-based. With 3 courses, clicking the second one (index 2) sets the next id
        /// to `_courseList[2].courseId`. Clicking the third one (index 3) fails the `3 &lt; 3`
        /// check and sets -1.
        /// </summary>
        private void CourseOnClickCallBack(int id, int index)
        {
            _currentCourseID = id;
            if (index < _courseList.Count)
            {
                _nextCourseID = _courseList[index].courseId;
            }
            else
            {
                _nextCourseID = -1;
            }
            // Passes the zero-based position, which also selects which map in `MapList` shows this
            // course's lessons. `MapList` must have a map at every shown course position. The
            // lessons arrive asynchronously, while the title and highlight below update at once.
            GetLessons(id, _courseList[index-1].isBuy, _courseList[index-1].stage, index-1);
            Text title = TitleImage.transform.parent.Find("txtL").GetComponent<Text>();
            Text titleText = TitleImage.transform.parent.Find("txtL/txtName").GetComponent<Text>();

            title.text = _courseList[index - 1].stage;
            titleText.text = _courseList[index-1].courseName;

            // Darkens every entry, then lights only the clicked one, so exactly one entry stays
            // highlighted.
            for (int i = 0; i < _singleCourseList.Count; i++)
            {
                _singleCourseList[i].ChangeToDark();
            }
            _singleCourseList[index - 1].ChangeToLight();

            _currentCourse = index - 1;
        }

        /// <summary>
        /// Toggles between the course list and the lesson view, using whether the course background
        /// is visible as the current state.
        /// </summary>
        public void CourseTitleBtnOnClick()
        {
            if (CourseBG.activeInHierarchy)
            {
                ShowLessonObj();
            }
            else
            {
                LessonObj.SetActive(false);
                CourseObj.SetActive(true);
                CourseBG.SetActive(true);
                // Moves the mission panel just before the course background in sibling order, so
                // the course list draws over it. `ShowLessonObj` moves it after the background
                // instead.
                MissionObj.transform.SetSiblingIndex(CourseBG.transform.GetSiblingIndex() - 1);
                // The arrow sprite is taken from the `SpriteRenderer` of a loaded prefab, not from
                // a sprite asset.
                DownUpImage.sprite = (TSingleton<RPrefab>.Singleton.Load("Prefabs/Textures/CodeEntrance/CodeEntrance_Up") as GameObject).GetComponent<SpriteRenderer>().sprite;
            }
        }

        /// <summary>
        /// Requests the lessons of one course. On success it fills that course's map, switches to
        /// the lesson view and redraws the star missions. `isBuy`, `stage` and `courseID` are
        /// handed to every lesson entry unchanged.
        /// </summary>
        private void GetLessons(int courseID, int isBuy, string stage, int index)
        {
            var req = new GetLessonListReq(courseID.ToString(), 2, 1, 1);
            req.callback = sender =>
            {
                if (!sender.recevieSuccess)
                    return;

                if (req.receiver.code != 99999)
                {
                    return;
                }
                InitLessonData(req.receiver.data.lessons, req.receiver.data.currentLessonId, isBuy, stage, index,courseID);
                ShowLessonObj();
                InitMission(req.receiver.data.havenStarNum, req.receiver.data.totalStarNum, req.receiver.data.starPrizeList);
            };
            NLoader.Send(req);
        }

        public void ShowLessonObj()
        {
            CourseObj.SetActive(false);
            CourseBG.SetActive(false);
            LessonObj.SetActive(true);
            MissionObj.transform.SetSiblingIndex(CourseBG.transform.GetSiblingIndex() + 1);
            DownUpImage.sprite = (TSingleton<RPrefab>.Singleton.Load("Prefabs/Textures/CodeEntrance/CodeEntrance_Down") as GameObject).GetComponent<SpriteRenderer>().sprite;
        }
        /// <summary>
        /// Destroys the previous lesson entries, hides every map and shows only the map at `index`.
        /// It then fills that map's slots in order, capped by the slot count. The map must have a
        /// dictionary entry from `Init`, or the lookup throws.
        /// </summary>
        private void InitLessonData(List<LessonStruct> listObj, int currentID, int isBuy, string stage, int index, int courseID)
        {
            for (int i = 0; i < _singleLessonList.Count; i++)
            {
                Destroy(_singleLessonList[i].gameObject);
            }
            for (int i = 0; i < MapList.Count; i++)
            {
                MapList[i].SetActive(false);
            }
            MapList[index].SetActive(true);
            _singleLessonList = new List<SingleLessonObj>();
            int count = listObj.Count;
            if (count > (_singleMapContainsDic[index].Count))
            {
                count = _singleMapContainsDic[index].Count;
            }

            var currentLessonIndex = -1;
            for (int i = 0; i < count; i++)
            {
                GameObject go = TSingleton<RPrefab>.Singleton.Instantiate<GameObject>(SingleLessonData);
                go.transform.SetParent(_singleMapContainsDic[index][i].transform, false);
                SingleLessonObj obj = go.GetComponent<SingleLessonObj>();
                _singleLessonList.Add(obj);
                obj.Init(listObj[i], SingleLessonCallBack, currentID, i + 1, isBuy, stage, courseID);
                if (listObj[i].lessonId == currentID)
                {
                    currentLessonIndex = i;
                }
            }

            // Scrolls only when the server's current lesson is among the placed entries. Otherwise
            // the scroll position is left as it was.
            if (currentLessonIndex != -1)
            {
                // Measures the world distance between the first slot and the current lesson's
                // slot. Past 7.8 the map jumps to its right end; otherwise it jumps to its left
                // end.
                if (Vector3.Distance(_singleMapContainsDic[index][0].transform.position, _singleMapContainsDic[index][currentLessonIndex].transform.position) > 7.8f)
                {
                    MapScrollRect.horizontalNormalizedPosition = 1f;
                }
                else
                {
                    MapScrollRect.horizontalNormalizedPosition = 0f;
                }
            }
        }
        /// <summary>
        /// Checks the cases in order. A bought, started lesson opens the video panel. An unbought
        /// lesson shows a toast on iOS delivery or for annual courses, and the purchase window
        /// otherwise. A bought lesson that has not started shows its start date. Any other flag
        /// combination, such as IsStart 2, does nothing.
        /// </summary>
        private void SingleLessonCallBack(SingleLessonCallBackData obj)
        {
            if (obj.IsBuy ==1 && obj.IsStart ==1)
            {
                TSingleton<UIManager>.Singleton.ShowWindow<UIVideoPanel>("Prefabs/UI/Main/UIVideoPanel", obj);
            }
            else if (obj.IsBuy ==0)
            {
                if (Global.IsDeliverIOS)
                {
                    Framework.Toast.Show("您还未开通此课程，请联系班主任开通");
                    return;
                }
                if (obj.IsAnnualCourse)
                {
                    Framework.Toast.Show("您还未开通此课程，请联系班主任开通");
                    return;
                }

                TSingleton<UIManager>.Singleton.ShowWindow<PurchaseCourse>("Prefabs/UI/Main/Alert/PurchaseCourse/AlertPurchaseCourse");
            }
            else if(obj.IsStart == 0)
            {
                TSingleton<UIManager>.Singleton.ShowWindow<CourseNotStart>("Prefabs/UI/Main/Alert/CourseNotStart/CourseNotStart", obj.StartDate);
            }
        }

        /// <summary>
        /// Marks every cached prize with the same id and index as accepted and redraws the missions
        /// from the cached counts. `InitMission` must have run first, because `_starList` is only
        /// set there.
        /// </summary>
        public void UpdateStarListState(int prizeId, int index)
        {
            for (int i = 0; i < _starList.Count; i++)
            {
                if (_starList[i].coursePrizeId == prizeId && _starList[i].index == index)
                {
                    _starList[i].isAccept = true;
                    InitMission(_haveStar, _totalStar, _starList);
                }
            }
        }
        /// <summary>
        /// Caches the star state and draws one mission entry per prize, by position. `MissonList`
        /// needs at least as many entries as `starList`. An empty or null list hides the mission
        /// panel.
        /// </summary>
        private void InitMission(int have,int total, List<StarPrizeData> starList)
        {
            _starList = starList;
            _haveStar = have;
            _totalStar = total;
            if (starList == null || starList.Count == 0)
            {
                MissionObj.gameObject.SetActive(false);
            }
            else
            {
                MissionObj.gameObject.SetActive(true);
                // The fill is rounded to one decimal through a string round trip. For example, 7
                // of 12 stars gives 0.583, which formats as "0.6" and sets the bar size to 0.6.
                float star = (float)have/(float) total;
                star = float.Parse(star.ToString("#0.0"));
                ScrollBar.size = star;
                for (int i = 0; i < starList.Count; i++)
                {
                    // Shows the reached marker when the player's stars meet the condition. For
                    // accepted prizes, the block below hides that marker again in favour of
                    // "imgOver".
                    if (starList[i].starCondition <= _haveStar)
                    {
                        MissonList[i].transform.parent.Find("Image").gameObject.SetActive(true);
                    }
                    else
                    {
                        MissonList[i].transform.parent.Find("Image").gameObject.SetActive(false);
                    }
                    if (starList[i].isAccept)
                    {
                        MissonList[i].transform.Find("Text").GetComponent<Text>().text = "";
                        MissonList[i].gameObject.SetActive(false);
                        MissonList[i].transform.parent.Find("imgOver").gameObject.SetActive(true);
                        MissonList[i].transform.parent.Find("Image").gameObject.SetActive(false);
                    }
                    else
                    {
                        MissonList[i].gameObject.SetActive(true);
                        MissonList[i].transform.parent.Find("imgOver").gameObject.SetActive(false);
                        // An unaccepted prize shows its star condition as text and the not-done
                        // sprite, whether or not the condition is already met.
                        MissonList[i].transform.Find("Text").GetComponent<Text>().text = starList[i].starCondition.ToString();
                        MissonList[i].GetComponent<Image>().sprite = NotDoneSprite;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing for accepted prizes. The prize at index 2 always opens the gift window,
        /// with `CanAccept` showing whether enough stars are held, and sends no next-course id.
        /// Other prizes open the window only once reached, with the next course id for
        /// `GetNextChapterGiftData`. When not yet reached, they show a two-second bubble with the
        /// prize count instead.
        /// </summary>
        public void MissionObjOnClick(int index)
        {
            var data = new ShowGiftData();
            if (!_starList[index].isAccept)
            {
                if (index == 2)
                {
                    data.StarPrizeData = _starList[index];
                    data.CurrentCourseID = _currentCourseID;
                    
                    if (_starList[index].starCondition <= _haveStar)
                    {
                        data.CanAccept = true;
                    }
                    else
                    {
                        data.CanAccept = false;
                    }
                    TSingleton<UIManager>.Singleton.ShowWindow<UIShowGiftPanel>("Prefabs/UI/Main/UIShowGiftPanel",data);
                }
                else
                {
                    if (_starList[index].starCondition <= _haveStar)
                    {
                        data.StarPrizeData = _starList[index];
                        data.CanAccept = true;
                        data.CurrentCourseID = _currentCourseID;
                        data.NextCourseID = _nextCourseID;
                        TSingleton<UIManager>.Singleton.ShowWindow<UIShowGiftPanel>("Prefabs/UI/Main/UIShowGiftPanel", data);
                    }
                    else
                    {
                        // The bubble appears only while the mission image is enabled. `AutoHide`
                        // closes it through `CloseMissionObj`, and the coroutine restores the
                        // image, the text and the bubble state after the same two seconds.
                        if (MissonList[index].GetComponent<Image>().enabled)
                        {
                            MissonList[index].transform.Find("ClickObj").gameObject.SetActive(true);
                            MissonList[index].transform.Find("ClickObj/Text (1)").GetComponent<Text>().text = "×" + _starList[index].prizeNum;
                            MissonList[index].transform.Find("ClickObj").gameObject.GetComponent<AutoHide>().Init(2, CloseMissionObj);
                            StartCoroutine(HideObj(HideMethod, index));
                        }
                    }
                }
               
            }
        }

        public void CloseMissionObj(GameObject obj)
        {
            obj.SetActive(false);
        }
        private void HideMethod(int index)
        {
            MissonList[index].GetComponent<Image>().enabled = true;
            MissonList[index].transform.Find("Text").gameObject.SetActive(true);
            MissonList[index].transform.Find("ClickObj").gameObject.SetActive(false);
        }
        /// <summary>
        /// Waits two seconds of scaled time before running the callback. The parameter hides the
        /// method of the same name, but both refer to the same target here.
        /// </summary>
        IEnumerator HideObj(Action<int> HideMethod, int index)
        {
            yield return new WaitForSeconds(2);
            HideMethod(index);
        }

        public void TipsOnClick()
        {
            // Starts the auto-hide timer only when opening, so taps while the tips are visible do
            // not restart it.
            if (!QuestionTipsObj.activeInHierarchy)
            {
                QuestionTipsObj.SetActive(true);
                QuestionTipsObj.GetComponent<AutoHide>().Init(2);
            }
        }

        public void CloseTips()
        {
            QuestionTipsObj.SetActive(false);
            QuestionTipsObj.GetComponent<AutoHide>().Stop();
        }

        /// <summary>
        /// Hides the course view and puts the mission panel back after the background before
        /// leaving. `ToBack` also reopens the main HUD.
        /// </summary>
        public void Exit()
        {
            CourseObj.SetActive(false);
            CourseBG.SetActive(false);
            MissionObj.transform.SetSiblingIndex(CourseBG.transform.GetSiblingIndex() + 1);
            ToBack();
        }

        /// <summary>
        /// 自由编程
        /// </summary>
        public void FreeStyleClick()
        {
            // Non-pad platforms open the train panel. On a pad, a saved work id of 0 opens the H5
            // editor for a new work; any other id shows a prompt that offers `FreeStyleNew` or
            // `FreeStyleOld`.
            if (!Platform.IsPad())
                TSingleton<UIManager>.Singleton.ShowWindow<UITrainPanel>("Prefabs/UI/Main/UITrainPanel");
            else
            {
                if (Global.FreeStyleWorkID == 0)
                {
                    var playerSetting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
                    // `m_params` holds the editor URL followed by alternating key and value
                    // strings. Closing the page calls `InitFreeStyleData`, which re-requests the
                    // saved work id.
                    var param = new WebUrlParam
                    {
                        m_params = new string[]
                        {
                        GameData.ConfigData.BianChengApiH5IdeUrl ,
                        "worksType",
                        "2",
                        "token",
                        playerSetting.playerData.UserToken
                        },
                        isProtrait = false,
                        isCombinParams = true,
                        isNeedNav = false,
                        CloseCallBack = InitFreeStyleData
                    };
                    OpenH5Page(param);
                }
                else
                {
                    // Moves the mission panel just before the prompt in sibling order, so the
                    // prompt draws over it.
                    ContinueObj.SetActive(true);
                    MissionObj.transform.SetSiblingIndex(ContinueObj.transform.GetSiblingIndex() - 1);
                }
            }
        }

        /// <summary>
        /// Opens the editor without a work id, then closes the continue prompt and moves the
        /// mission panel back after it.
        /// </summary>
        public void FreeStyleNew()
        {
            var playerSetting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            var param = new WebUrlParam
            {
                m_params = new string[]
                {
                    GameData.ConfigData.BianChengApiH5IdeUrl ,
                    "worksType",
                    "2",
                    "token",
                    playerSetting.playerData.UserToken
                },
                isProtrait = false,
                isCombinParams = true,
                isNeedNav = false,
                CloseCallBack = InitFreeStyleData
            };
            OpenH5Page(param);
            ContinueObj.SetActive(false);
            MissionObj.transform.SetSiblingIndex(ContinueObj.transform.GetSiblingIndex() + 1);
        }
        /// <summary>
        /// Same as `FreeStyleNew`, but adds the saved work id as a "workId" key and value pair, so
        /// the editor opens that work.
        /// </summary>
        public void FreeStyleOld()
        {
            var playerSetting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            var param = new WebUrlParam
            {
                m_params = new string[]
                {
                    GameData.ConfigData.BianChengApiH5IdeUrl,
                    "worksType",
                    "2",
                    "workId",
                    Global.FreeStyleWorkID.ToString(),
                    "token",
                    playerSetting.playerData.UserToken
                },
                isProtrait = false,
                isCombinParams = true,
                isNeedNav = false,
                CloseCallBack = InitFreeStyleData
            };
            OpenH5Page(param);
            ContinueObj.SetActive(false);
            MissionObj.transform.SetSiblingIndex(ContinueObj.transform.GetSiblingIndex() + 1);
        }
        public void CloseContinueObj()
        {
            ContinueObj.SetActive(false);
        }
        private void InitFreeStyleData()
        {
            TSingleton<CommonNetRequest>.Singleton.ReqFreeStyleWorkID();
        }
        /// <summary>
        /// 自由编程入口
        /// </summary>
        public void MyWorkBtn()
        {
            TSingleton<UIManager>.Singleton.ShowWindow<DIYClassinCreateWorksWindow>("Prefabs/UI/Main/DIYClass/DIYClassinCreateWorksWindow");
        }
        /// <summary>
        /// 新春活动
        /// </summary>
        public void SpecialBtn()
        {
            // The click reads the config lesson id directly, so config data must exist whenever
            // the button is visible. The response opens the video panel with that lesson's
            // sections, marked as a holiday video.
            TSingleton<CommonNetRequest>.Singleton.ReqGetSectionList(GameData.GetConfData.lessonId, (data)=> {
                SingleLessonCallBackData param = new SingleLessonCallBackData();
                param.LessonSectionDatas = data.sections;
                param.LessonName =  data.lessonName;
                param.LESSONVIDEOTYPE = LESSONVIDEOTYPE.HOLIDAY;
                TSingleton<UIManager>.Singleton.ShowWindow<UIVideoPanel>("Prefabs/UI/Main/UIVideoPanel", param);
            });
        }
        public void ShowSpecialBtnObj(string text)
        {
            // An empty or null name leaves the button hidden and its label unchanged.
            if(string.IsNullOrEmpty(text))
                return;

            _specialBtnObj.transform.Find("Text").GetComponent<Text>().text = text;
            _specialBtnObj.SetActive(true);
        }
        /// <summary>
        /// Every way back from this panel also shows the main HUD window.
        /// </summary>
        public override void ToBack()
        {
            base.ToBack();
            UIManager.ShowWindow("Prefabs/UI/Main/UIMainHudWindow");
        }
    }

    /// <summary>
    /// Carries the state of one prize from the mission click to the gift window. `NextCourseID`
    /// stays 0 for the prize at index 2, because that branch does not set it.
    /// </summary>
    public class ShowGiftData
    {
        public StarPrizeData StarPrizeData;
        public bool CanAccept;
        public int CurrentCourseID;
        public int NextCourseID;
    }
    public class UIShowGiftPanel : WWindow
    {
        public GameObject CoinAnim;
        public Image BG;
        public Text Context;
        public GameObject TitleObj;
        public GameObject CloseObj;
        public GameObject NoCoinBG;
        public GameObject ConfirmObj;
        public Text TipsText;
        public Image ShowImage;
        private StarPrizeData _prizeData;
        private ShowGiftData _showGiftData;
        protected override void Init()
        {
            base.Init();
        }

        /// <summary>
        /// Expects the window parameter to be a `ShowGiftData`. With any other parameter, the cast
        /// gives null and the next line throws.
        /// </summary>
        protected override void OnShow()
        {
            _showGiftData = m_Param_ as ShowGiftData;
            _prizeData = _showGiftData.StarPrizeData;
            ShowData();
        }

        private void ShowData()
        {
            // The confirm button and the tips text are mutually exclusive. Only reached prizes can
            // be confirmed.
            ConfirmObj.SetActive(_showGiftData.CanAccept);
            TipsText.gameObject.SetActive(!_showGiftData.CanAccept);
            TipsText.text = "奖励暂未达成, 先去上课吧~";
            // Only prizeType 1 with prizeId 1 uses the coin layout and shows the amount in text.
            // Every other prize downloads a resized image variant.
            if (_showGiftData.StarPrizeData.prizeType == 1 && _showGiftData.StarPrizeData.prizeId ==1)
            {
                ChangeVisibleMode(true);
                Context.text = string.Format("恭喜您获得{0}图灵币",_showGiftData.StarPrizeData.prizeNum);
            }
            else
            {
                ChangeVisibleMode(false);
                Context.text = "";
           
                // Builds the image URL by replacing each ".png" with "270x230.png". For example,
                // "a/gift.png" becomes "a/gift270x230.png". The sprite is assigned whenever the
                // download callback runs.
                StartCoroutine(SingletonMono<ResourceLoader>.Singleton.TextureWebRequest(_showGiftData.StarPrizeData.prizeImage.Replace(".png","270x230.png"), SpriteDownLoadCallBack));
            }
        }

        private void SpriteDownLoadCallBack(Sprite sprite)
        {
            ShowImage.sprite = sprite;
        }

        /// <summary>
        /// Switches between the coin layout and the image layout. The mask button is clickable only
        /// in coin mode, and the close button, background, title and image show only in image mode.
        /// </summary>
        private void ChangeVisibleMode(bool isCoin)
        {
            transform.gameObject.transform.Find("mask").GetComponent<Button>().enabled = isCoin;
            CloseObj.SetActive(!isCoin);
            CoinAnim.SetActive(isCoin);
            BG.enabled = !isCoin;
            TitleObj.SetActive(!isCoin);
            NoCoinBG.SetActive(!isCoin);
            ShowImage.gameObject.SetActive(!isCoin);
        }
        public void Exit()
        {
            ToBack();
        }

        /// <summary>
        /// The confirm button is shown only when `CanAccept` is true, and this check repeats that
        /// rule.
        /// </summary>
        public void ConfirmBtnOnClick()
        {
            if (_showGiftData.CanAccept)
            {
                GetReward();
            }
        }

        /// <summary>
        /// 获得下一个章节课程的礼物奖励
        /// </summary>
        public void GetNextChapterGiftData()
        {
            ConfirmObj.SetActive(false);
            var playerSetting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            var req = new GetLastCoursePrizeReq(_showGiftData.NextCourseID);
            req.callback = sender =>
            {
                if (!sender.recevieSuccess)
                    return;

                if (req.receiver.code != 99999)
                {
                    return;
                }

                if (req.receiver.data.prizeImage != null)
                {
                    StartCoroutine(SingletonMono<ResourceLoader>.Singleton.TextureWebRequest(
                        req.receiver.data.prizeImage.Replace(".png", "270x230.png"), SpriteDownLoadCallBack));
                    ConfirmObj.SetActive(false);
                    TipsText.gameObject.SetActive(true);
                    TipsText.text = "<color=#E87C47>完成下一章节全部作业可获得</color>.";
                } 

                UICodeEntrancePanel window = TSingleton<UIManager>.Singleton.GetWindow("Prefabs/UI/Main/UICodeEntrancePanel") as UICodeEntrancePanel;
                if (window != null)
                    window.Refresh();
            };
            NLoader.Send(req);
        }
        /// <summary>
        /// Claims the prize on the server. On success, a prize that needs an address opens the
        /// address window with the course, prize and index ids. Other prizes are marked accepted in
        /// the code entrance panel, which redraws its missions, and this window closes. The address
        /// path does not update the panel here.
        /// </summary>
        private void GetReward()
        {
            var playerSetting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            var req = new AcceptCoursePrizeReq(_showGiftData.CurrentCourseID,_showGiftData.StarPrizeData.coursePrizeId, 2, _showGiftData.StarPrizeData.index);
            req.callback = sender =>
            {
                if (!sender.recevieSuccess)
                    return;

                if (req.receiver.code != 99999)
                {
                    return;
                }

                Toast.Show("领取成功");
                if (_showGiftData.StarPrizeData.needAddress)
                {
                    var data = new UIAddAdddressPanelData();
                    data.courseId = _showGiftData.CurrentCourseID;
                    data.coursePrizeId = _showGiftData.StarPrizeData.coursePrizeId;
                    data.index = _showGiftData.StarPrizeData.index;
                    TSingleton<UIManager>.Singleton.ShowWindow<UIAddAdddressPanel>("Prefabs/UI/Main/UIAddAddressPanel", data);
                }
                else
                {
                    (TSingleton<UIManager>.Singleton.GetWindow("Prefabs/UI/Main/UICodeEntrancePanel") as UICodeEntrancePanel).UpdateStarListState(_showGiftData.StarPrizeData.coursePrizeId, _showGiftData.StarPrizeData.index);
                    Exit();
                }
            };
            NLoader.Send(req);
        }
    }

    public class Fader : MonoBehaviour
    {
        public UnityEngine.UI.Image fadeImage;
        public float fadeDamp = 0.3f;
        float fadeOutAlpha = 0.9f;
        float alpha;
        bool isFadeIn;
        float start;

        public delegate void FadeComplete();
        FadeComplete completeHandle;

        /// <summary>
        /// Starts a fade from 0.9 alpha toward transparent and activates the overlay. `OnGUI`
        /// advances the fade, and `complete` runs once alpha reaches 0.
        /// </summary>
        public void FadeIn(FadeComplete complete)
        {
            start = 0;
            isFadeIn = true;
            alpha = fadeOutAlpha;
            fadeImage.gameObject.SetActive(true);
            fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, alpha);
            completeHandle = complete;
        }
        /// <summary>
        /// Starts a fade from transparent toward 0.9 alpha. `OnGUI` finishes it once alpha reaches
        /// 0.9 and then runs `complete`.
        /// </summary>
        public void FadeOut(FadeComplete complete)
        {
            start = 0;
            isFadeIn = false;
            alpha = 0;
            fadeImage.gameObject.SetActive(true);
            fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, alpha);
            completeHandle = complete;
        }
        /// <summary>
        /// Fades out to 0.9 first. The out-fade's completion handler then starts the in-fade, which
        /// calls `complete` at the end.
        /// </summary>
        public void FadeOutIn(FadeComplete complete)
        {
            FadeOut(()=> {

                FadeIn(complete);
            });
        }
        /// <summary>
        /// Setting start to 1 makes `OnGUI` stop advancing the fade and stop checking for
        /// completion.
        /// </summary>
        public void HideNow()
        {
            start = 1;
            fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, 0);
        }
        /// <summary>
        /// Runs for each GUI event, so progress advances per event rather than per frame. `start`
        /// grows by 0.1 per second of delta time and drives a smoothstep lerp from the current
        /// alpha. For example, with a 0.016 s delta, start reaches 0.0016 and smoothstep gives
        /// about 0.0000077, so early steps barely move.
        /// </summary>
        void OnGUI()
        {
            fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, alpha);

            if (start >= 1) return;

            start += 0.1f * Time.deltaTime;

            if (isFadeIn)
            {
                // The lerp targets -0.1, one step beyond 0, so that alpha can actually reach the 0
                // threshold instead of only approaching it.
                alpha = Mathf.Lerp(alpha, -0.1f, Mathf.SmoothStep(0, 1, start));
            }
            else
            {
                // The lerp targets 1.0, 0.1 beyond the 0.9 limit, so that alpha can cross the
                // threshold checked below.
                alpha = Mathf.Lerp(alpha, fadeOutAlpha + 0.1f, Mathf.SmoothStep(0, 1, start));
            }
            // check if animation is done
            if ((isFadeIn && alpha <= 0) || (!isFadeIn && alpha >= fadeOutAlpha))
            {

                // Clamps the overshoot back to the exact end value before the overlay is
                // deactivated and the handler runs.
                alpha = isFadeIn ? 0 : fadeOutAlpha;

                fadeImage.gameObject.SetActive(false);

                if (completeHandle != null)
                {
                    completeHandle();
                }
            }

        }

    }
    /*********用来充当需要下载的Prefab的引用*****/
    public abstract class ReferencePrefab : WObject
    {
        [HideInInspector]
        public string m_PrefabPath;
        [HideInInspector]
        public string m_PrefabName;
    }

    public abstract class ReferenceMultiPrefab : WObject
    {
        [HideInInspector]
        public string[] m_PrefabPaths;
        [HideInInspector]
        public string[] m_PrefabNames;
    }
}
