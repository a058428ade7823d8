/*
 * On Awake, queues every PlayList animation name in order on track 1 of the attached
 * SkeletonGraphic, looping only the last one so the sequence settles on it.
 */
using UnityEngine;
using System.Collections.Generic;
using XLua;
using Spine;

[LuaCallCSharp]
public class CommonPlaySkeltonAnim : MonoBehaviour
{
    public List<string> PlayList;

    private Spine.Unity.SkeletonGraphic _skeleton;
    // Use this for initialization
    void Awake()
    {
        _skeleton = GetComponent<Spine.Unity.SkeletonGraphic>();

        for (int i = 0; i < PlayList.Count; i++)
        {
            // Each entry follows the previous one with delay 0. With ["in","idle"], "in" plays
            // once and then "idle" loops.
            if (i != PlayList.Count - 1)
            {
                _skeleton.AnimationState.AddAnimation(1, PlayList[i], false, 0f);
            }
            else
            {
                _skeleton.AnimationState.AddAnimation(1, PlayList[i], true, 0f);
            }
        }

    }

    void OnComplete(Spine.TrackEntry trackEntry)
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
