/*
 * Drives the classroom works tab through a chain of three server requests. Loading courses selects
 * the first course, which requests its lessons; that selects the first lesson, which requests the
 * lesson's homework. Courses and lessons appear in two LoopListView2 lists whose cells call back
 * into OnCourseClick and OnLessonClick. The homework response is flattened into one list of
 * WorkListData cells for a three-column grid, padded so each section starts on a new row. Each
 * callback ignores failed responses and any code other than 99999.
 */
using Client.Framework;
using Client.UI;
using SuperScrollView;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Client
{
    public class DIYClassinWorksPanel : WObject
    {
        public LoopStaggeredGridView sectionListView;
        public LoopListView2 courseListView;
        public LoopListView2 lessonListView;
        public GameObject emptyView;
        public GameObject levelView;
        public GameObject unitView;
        public GameObject contenView;
        PlayerSetting _playerSetting;
        int mCurrentCourseId;
        int mCurrentLessonId;
        /// <summary>
        /// These lists back the three views. Each is cleared and refilled in place by its response,
        /// so the view callbacks always index into the current contents.
        /// </summary>
        List<CourseStruct> _courseList = new List<CourseStruct>();
        List<LessonStruct> _lessonList = new List<LessonStruct>();
        /// <summary>
        /// OnCourseClick sets this before sending the lesson request. The homework callback reads
        /// its stage and isBuy when a lesson has no sections.
        /// </summary>
        CourseStruct mCurrenCourseStructData;
        List<WorkListData> _WorkListDataList = new List<WorkListData>();
        protected override void Init()
        {
            base.Init();
            _playerSetting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            emptyView = transform.Find("parents/EmptyPrefab").gameObject;
            levelView = transform.Find("parents/LevelScrollView").gameObject;
            unitView = transform.Find("parents/BottomPanel/UnitScrollView").gameObject;
            contenView = transform.Find("parents/BottomPanel/ContentScrollView").gameObject;
            courseListView = transform.Find("parents/LevelScrollView").GetComponent<LoopListView2>();
            lessonListView = transform.Find("parents/BottomPanel/UnitScrollView").GetComponent<LoopListView2>();
            sectionListView = transform.Find("parents/BottomPanel/ContentScrollView").GetComponent<LoopStaggeredGridView>();
        }

        void ReqCourseList()
        {
            var req = new GetCourseListReq(2);
            req.callback = delegate (NHSender sender)
            {
                if (!sender.recevieSuccess) return;
                if (req.receiver.code != 99999) return;
                // A null data block shows the empty view and hides the level, unit and content
                // views. The chain stops here and no lesson is requested.
                if (req.receiver.data == null)
                {
                    emptyView.SetActive(true);
                    levelView.SetActive(false);
                    contenView.SetActive(false);
                    unitView.SetActive(false);
                    return;
                }
                // The list is refilled before the item count is set, so the list view's callbacks
                // read the new courses when it redraws.
                _courseList.Clear();
                _courseList.AddRange(req.receiver.data.courseList);
                courseListView.SetListItemCount(_courseList.Count);
                courseListView.RefreshAllShownItem();
                // Selects the first course automatically when the list has one.
                if (_courseList.Count > 0)
                {
                    OnCourseClick(0);
                }
            };
            NLoader.Send(req);
        }
        void ReqLessonList(int courseId)
        {
            var req = new GetLessonListReq(courseId.ToString(), 2, 1, 1);
            req.callback = delegate (NHSender sender)
            {
                if (!sender.recevieSuccess) return;
                if (req.receiver.code != 99999) return;
                // A null data block leaves the previous lessons and works on screen.
                if (req.receiver.data == null)
                {
                    return;
                }
                _lessonList.Clear();
                _lessonList.AddRange(req.receiver.data.lessons);
                lessonListView.SetListItemCount(_lessonList.Count);
                lessonListView.RefreshAllShownItem();
                // Auto-selects the first lesson, which chains into the homework request; an empty
                // list selects nothing.
                if (_lessonList.Count > 0)
                {
                    OnLessonClick(0);
                }
            };
            NLoader.Send(req);
        }
        void ReqHomeworkList(int lessonId)
        {
            var req = new GetHomeworkListReq(lessonId);
            req.callback = delegate (NHSender sender)
            {
                if (!sender.recevieSuccess) return;
                if (req.receiver.code != 99999) return;
                if (req.receiver.data == null)
                {
                    return;
                }
                // The flat list is rebuilt from scratch on every response, so it holds only the
                // current lesson's cells.
                _WorkListDataList.Clear();
                HomeworkWorkData data = req.receiver.data;
                List<SectionListListData> sectionList = data.sectionList;
                // With no sections, the lesson gets a single placeholder cell carrying the lesson
                // id and start time: workId -3 when the course is bought (isBuy 1), and -4
                // otherwise. Both stage branches build the same entry.
                if (sectionList == null)
                {
                    if (mCurrenCourseStructData.stage.Equals("L1"))
                    {
                        if (mCurrenCourseStructData.isBuy == 1)
                        {
                            WorkListData workListData = new WorkListData();
                            workListData.workId = -3;
                            workListData.workStatus = -1;
                            workListData.sectionId = data.lessonId;
                            workListData.updateTime = data.startTime;
                            _WorkListDataList.Add(workListData);
                        }
                        else
                        {
                            WorkListData workListData = new WorkListData();
                            workListData.workId = -4;
                            workListData.workStatus = -1;
                            workListData.sectionId = data.lessonId;
                            workListData.updateTime = data.startTime;
                            _WorkListDataList.Add(workListData);
                        }
                    }
                    else
                    {
                        if (mCurrenCourseStructData.isBuy == 1)
                        {
                            WorkListData workListData = new WorkListData();
                            workListData.workId = -3;
                            workListData.workStatus = -1;
                            workListData.sectionId = data.lessonId;
                            workListData.updateTime = data.startTime;
                            _WorkListDataList.Add(workListData);
                        }
                        else
                        {
                            WorkListData workListData = new WorkListData();
                            workListData.workId = -4;
                            workListData.workStatus = -1;
                            workListData.sectionId = data.lessonId;
                            workListData.updateTime = data.startTime;
                            _WorkListDataList.Add(workListData);
                        }
                    }
                }
                else
                {
                    for (int j = sectionList.Count, i = 0; i < j; i++)
                    {
                        // A section without works becomes one -2 cell named after the section,
                        // followed by two -1 fillers, so it fills exactly one row of three.
                        if (sectionList[i].workList == null)
                        {
                            WorkListData workListData = new WorkListData();
                            workListData.sectionName = sectionList[i].sectionName;
                            workListData.workId = -2;
                            workListData.workStatus = -1;
                            workListData.isStart = data.isStart;
                            _WorkListDataList.Add(workListData);
                            for (int k = 0; k < 2; k++)
                            {
                                WorkListData emptyData = new WorkListData();
                                emptyData.workId = -1;
                                _WorkListDataList.Add(emptyData);
                            }
                        }
                        else
                        {
                            var _workList = sectionList[i].workList;
                            int wkCount = _workList.Count;
                            for (int k = 0; k < wkCount; k++)
                            {
                                var workListData = _workList[k];
                                // Only a section's first work carries the section name, so the
                                // name shows once per section. Every work gets the lesson's
                                // isStart and its section's id, and these response records are
                                // changed in place.
                                if (k == 0)
                                {
                                    workListData.sectionName = sectionList[i].sectionName;
                                }
                                workListData.isStart = data.isStart;
                                workListData.sectionId = sectionList[i].sectionId;
                                _WorkListDataList.Add(workListData);
                            }
                            // Fillers pad each section to a multiple of three so the next section
                            // starts on a new row. For example, 4 works give 4 % 3 = 1, then 3 - 1
                            // = 2 fillers, for 6 cells; 3 or 6 works need none.
                            int tempLen = 0;
                            if (wkCount % 3 != 0)
                            {
                                tempLen = 3 - (wkCount % 3);
                            }
                            for (int k = 0; k < tempLen; k++)
                            {
                                WorkListData workListData = new WorkListData();
                                workListData.workId = -1;
                                _WorkListDataList.Add(workListData);
                            }
                        }

                    }
                }
                // The column count must stay 3 to match the padding of three cells per section
                // built above.
                GridViewLayoutParam gvParams = new GridViewLayoutParam();
                gvParams.mPadding1 = 5;
                gvParams.mPadding2 = 5;
                gvParams.mItemWidthOrHeight = 276;
                gvParams.mColumnOrRowCount = 3;
                // The grid gets its item callback only on the first response. Later responses just
                // reset the count and redraw the visible cells.
                if (!sectionListView.IsInited)
                {
                    sectionListView.InitListView(_WorkListDataList.Count, gvParams, OnGetGridViewItemByIndex);
                }
                else
                {
                    sectionListView.SetListItemCount(_WorkListDataList.Count);
                    sectionListView.RefreshAllShownItem();
                }

            };
            NLoader.Send(req);
        }

        public override void Show()
        {
            base.Show();

            // The first Show creates both lists with zero items. Later Shows redraw them at once
            // from the cached data while the new course request is in flight.
            if (!courseListView.mListViewInited)
            {
                courseListView.InitListView(0, OnGetCourseItemByIndex);
            }
            else
            {
                courseListView.SetListItemCount(_courseList.Count);
                courseListView.RefreshAllShownItem();
            }
            if (!lessonListView.mListViewInited)
            {
                lessonListView.InitListView(0, OnGetLessonItemByIndex);
            }
            else
            {
                lessonListView.SetListItemCount(_lessonList.Count);
                lessonListView.RefreshAllShownItem();
            }
            // Each Show fetches the courses again, which restarts the whole course, lesson and
            // homework chain from the first course.
            ReqCourseList();
        }
        public override void Hide()
        {
            base.Hide();
        }
        #region 课程列表回调
        public void OnCourseClick(int index)
        {
            // index must lie within _courseList, or the indexer throws. Clearing every flag first
            // keeps exactly one course selected.
            for (int i = 0; i < _courseList.Count; i++)
            {
                _courseList[i].isSelect = false;
            }
            _courseList[index].isSelect = true;
            // Only cells the list view has already created are restyled here. Cells created later
            // take their look from isSelect when they are bound.
            foreach (var item in courseListView.ItemList)
            {
                var script = item.GetComponent<DIYCourseTitleItem>();
                if (script == null) continue;
                if (script.TreeItemIndex != index)
                {
                    script.SetSelect(false);
                }
                else
                {
                    script.SetSelect(true);
                }
            }
            // Stored before the lesson request so that the homework callback sees the course its
            // lesson belongs to.
            mCurrenCourseStructData = _courseList[index];
            ReqLessonList(_courseList[index].courseId);
        }
        public void OnLessonClick(int index)
        {
            // Uses the same single-selection steps as OnCourseClick, then requests the chosen
            // lesson's homework.
            for (int i = 0; i < _lessonList.Count; i++)
            {
                _lessonList[i].isSelect = false;
            }
            _lessonList[index].isSelect = true;
            foreach (var item in lessonListView.ItemList)
            {
                var script = item.GetComponent<DIYLessonTitleItem>();
                if (script == null) continue;
                if (script.TreeItemIndex != index)
                {
                    script.SetSelect(false);
                }
                else
                {
                    script.SetSelect(true);
                }
            }
            ReqHomeworkList(_lessonList[index].lessonId);
        }
        LoopListViewItem2 OnGetCourseItemByIndex(LoopListView2 listView, int index)
        {
            if (index < 0)
                return null;
            LoopListViewItem2 item = listView.NewListViewItem("ItemPrefab0");
            if (_courseList == null || _courseList.Count <= 0)
            {
                return null;
            }
            // Each cell gets this panel as its parent plus the whole list and its index, so clicks
            // report back through OnCourseClick.
            var itemScript = Create<DIYCourseTitleItem>(item.gameObject);
            itemScript.SetItemData(this, _courseList, index);
            return item;
        }
        LoopListViewItem2 OnGetLessonItemByIndex(LoopListView2 listView, int index)
        {
            if (index < 0)
                return null;
            LoopListViewItem2 item = listView.NewListViewItem("ItemPrefab0");

            if (_lessonList == null || _lessonList.Count <= 0)
            {
                return null;
            }
            var itemScript = Create<DIYLessonTitleItem>(item.gameObject);
            itemScript.SetItemData(this, _lessonList, index);
            return item;
        }
        LoopStaggeredGridViewItem OnGetGridViewItemByIndex(LoopStaggeredGridView listView, int index)
        {
            if (index < 0)
                return null;
            if (_WorkListDataList == null || _WorkListDataList.Count == 0)
            {
                return null;
            }
            WorkListData itemData = _WorkListDataList[index];
            if (itemData == null)
            {
                return null;
            }
            LoopStaggeredGridViewItem item;
            // The marker workId picks the prefab. -1 is a blank filler returned without a script;
            // -3, -2 and -4 use their own placeholder prefabs; any other id is a real work in
            // ItemPrefab0. Every non-filler cell gets a DIYClassinItem bound to its record.
            if (itemData.workId == -1)
            {
                item = listView.NewListViewItem("ItemPrefab1");
                return item;
            }
            else if (itemData.workId == -3)
            {
                item = listView.NewListViewItem("ItemPrefab2");
            }
            else if (itemData.workId == -2)
            {
                item = listView.NewListViewItem("ItemPrefab3");
            }
            else if (itemData.workId == -4)
            {
                item = listView.NewListViewItem("ItemPrefab4");
            }
            else
            {
                item = listView.NewListViewItem("ItemPrefab0");
            }
            var itemScript = Create<DIYClassinItem>(item.gameObject);
            itemScript.SetItemData(itemData, index);
            return item;
        }
        #endregion
    }
}
