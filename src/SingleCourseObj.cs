/*
 * Fills one course entry of a list with its stage and name, and switches between a selected and an
 * unselected stage label. Clicks are reported to the owner with the course id and the entry's
 * position.
 */
using UnityEngine;
using Client.Framework;
using System;
using UnityEngine.UI;
using XLua;

[LuaCallCSharp]
public class SingleCourseObj : MonoBehaviour
{
    public Text Name;
    public Image Pic;

    private CourseStruct _courseStruct;
    private Action<int, int> _callBack;
    private int _index;

    private Text _lightStage;
    private Text _lightName;
    private Text _darkStage;
    private Text _darkName;
    /// <summary>
    /// Init must run before the other methods, because they use the Text references found here. A
    /// missing child path throws at GetComponent.
    /// </summary>
    public void Init(CourseStruct obj, Action<int, int> callBack, int num)
    {
        _lightStage = transform.Find("txtL").GetComponent<Text>();
        _lightName = transform.Find("txtL/txtName").GetComponent<Text>();

        _darkStage = transform.Find("txtLUnselect").GetComponent<Text>();
        _darkName = transform.Find("txtLUnselect/txtName").GetComponent<Text>();

        _courseStruct = obj;
        _callBack = callBack;
        Name.text = _courseStruct.courseName;
        _index = num;
        SetText();
    }

    void SetText()
    {
        _lightStage.text = _courseStruct.stage;
        _darkStage.text = _courseStruct.stage;
        _lightName.text = _courseStruct.courseName;
        _darkName.text = _courseStruct.courseName;
    }

    /// <summary>
    /// The name texts sit under the stage objects, so toggling a stage object also shows or hides
    /// its name.
    /// </summary>
    public void ChangeToDark()
    {
        _lightStage.gameObject.SetActive(false);
        _darkStage.gameObject.SetActive(true);
    }

    public void ChangeToLight()
    {
        _lightStage.gameObject.SetActive(true);
        _darkStage.gameObject.SetActive(false);
    }
    public void OnClickBtn()
    {
        _callBack(_courseStruct.courseId, _index);
    }
}
