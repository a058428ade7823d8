/*
 * Sets up one lesson entry in a lesson list: its name and number, which sections get star slots,
 * which stars are earned, and whether it is current, open or locked. Locking depends on purchase
 * and start time. A click packs the lesson's data for the callback given to Init.
 */
using UnityEngine;
using System.Collections.Generic;
using Client.Framework;
using Client.Resource;
using System;
using UnityEngine.UI;
using XLua;

[LuaCallCSharp]
public class SingleLessonObj : MonoBehaviour
{
    public Text Name;
    public Text Number;
    public GameObject StarObj;
    public List<GameObject> FinishStarList;
    public GameObject CurrentLessonObj;
    public Image LessonImage;
    public List<GameObject> StarBGList;

    private LessonStruct _lessonStruct;
    private Action<SingleLessonCallBackData> _callBack;

    private int _isBuy;
    private int _isStart;
    private string _startDate;
    private int _courseID;
    private bool _isAnnualCourse;


    public void Init(LessonStruct obj, Action<SingleLessonCallBackData> callBack, int currentID, int index, int isBuy, string stage, int courseID)
    {
        _courseID = courseID;
        _lessonStruct = obj;
        _callBack = callBack;
        // Any stage other than exactly "L1" marks the course as annual. A null stage throws here.
        _isAnnualCourse = stage.Equals("L1") ? false : true;
        Name.text = obj.lessonName;
        Number.text = index.ToString();
        _isBuy = isBuy;
        _isStart = obj.isStart;
        _startDate = obj.startTime;

        // All background slots are hidden first, so slots past the lesson's section count stay
        // hidden.
        for (int i = 0; i < StarBGList.Count; i++)
        {
            StarBGList[i].SetActive(false);
        }
        // Challenge sections never get a star slot; sections beyond the StarBGList entries get none.
        for (int i = 0; i < obj.sections.Count && i < StarBGList.Count; i++)
        {
            StarBGList[i].SetActive(true);
            if (obj.sections[i].isChallenge != 0)
            {
                StarBGList[i].SetActive(false);
            }
        }

        // starSectionNumList holds 1-based section numbers, for example "1,3" lights stars 0 and
        // 2; a blank entry throws, and numbers past the sections or the star slots are skipped.
        if (obj.starSectionNumList != null && obj.starSectionNumList != "")
        {
            string[] list = obj.starSectionNumList.Split(',');
            for (int i = 0; i < list.Length; i++)
            {
                int secNum = Convert.ToInt32(list[i]) - 1;
                if (secNum < 0 || secNum >= obj.sections.Count || secNum >= FinishStarList.Count)
                {
                    continue;
                }
                if (obj.sections[secNum].isChallenge == 0)
                {
                    FinishStarList[secNum].SetActive(true);
                }
            }
        }

        // The current lesson shows its marker and is never locked, whatever its purchase state or
        // start time.
        if (currentID == obj.lessonId)
        {
            CurrentLessonObj.SetActive(true);
        }
        else
        {
            // Bought lessons stay locked until their start time. A startTime of tomorrow makes Now
            // earlier than date, so Compare returns a negative value and the lesson is locked.
            if (isBuy == 1)
            {
                // Convert.ToDateTime parses with the current culture and throws on text it cannot
                // read. A null startTime gives DateTime.MinValue, which leaves the lesson open.
                DateTime date = Convert.ToDateTime(obj.startTime);
                if (DateTime.Compare(DateTime.Now, date) < 0)
                {
                    LockLesson(obj);
                }
            }
            else
            {
                LockLesson(obj);
            }
        }
    }

    /// <summary>
    /// Hides the current marker and the star row. The lock picture replaces the lesson image only
    /// when no stars were earned.
    /// </summary>
    void LockLesson(LessonStruct obj)
    {
        CurrentLessonObj.SetActive(false);
        StarObj.SetActive(false);
        if (obj.starSectionNumList == null || obj.starSectionNumList == "")
        {
            LessonImage.sprite = RPrefab.Singleton.Load("Prefabs/Textures/CodeEntrance/CodeEntrance_LockLesson").GetComponent<SpriteRenderer>().sprite;
        }
    }

    /// <summary>
    /// LessonSectionDatas and IsNeedPlayAudio stay at their defaults here, and the video type is
    /// always NORMAL.
    /// </summary>
    public void OnClickBtn()
    {
        SingleLessonCallBackData t_SingleLessonCallBackData = new SingleLessonCallBackData();
        t_SingleLessonCallBackData.Sections = _lessonStruct.sections;
        t_SingleLessonCallBackData.IsBuy = _isBuy;
        t_SingleLessonCallBackData.IsAnnualCourse = _isAnnualCourse;
        t_SingleLessonCallBackData.IsStart = _isStart;
        t_SingleLessonCallBackData.StartDate = _startDate;
        t_SingleLessonCallBackData.StarNum = _lessonStruct.starSectionNumList;
        t_SingleLessonCallBackData.LessonName = _lessonStruct.lessonName;
        t_SingleLessonCallBackData.LESSONVIDEOTYPE = LESSONVIDEOTYPE.NORMAL;
        t_SingleLessonCallBackData.CourseID = _courseID;
        // A null callback from Init makes this throw.
        _callBack(t_SingleLessonCallBackData);
    }
}

/// <summary>
/// Carries one lesson's sections, purchase and start state, earned-star list and course id from a
/// clicked entry to the listener.
/// </summary>
[LuaCallCSharp]
public class SingleLessonCallBackData
{
    public List<LessonSection> Sections;
    public int IsBuy;
    public bool IsAnnualCourse;
    public int IsStart;
    public string StartDate;
    public string StarNum;
    public string LessonName;
    public List<LessonSectionData> LessonSectionDatas;
    public LESSONVIDEOTYPE LESSONVIDEOTYPE;
    public int CourseID;
    public bool IsNeedPlayAudio;
}
