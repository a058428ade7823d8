/*
 * Builds one Spine-animated menu entry from a prefab and drives its animation and tint from
 * outside calls. SetInitPrefab must run first: it instantiates the prefab, looks up the skeleton,
 * button, backgrounds and title, and hooks the animation's Complete event. After that,
 * SetAnimation is fed a scale value; crossing 0.9 toggles IsSelected, swaps the two backgrounds
 * and plays the click or rest animation. When a click animation finishes, OnAnimationComplete
 * moves it on to the looping work or rest animation. ChangeAnimationType keeps the tint in step
 * with the state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Client.Resource;

namespace Client
{
    public class MainSpineItem : UI.WObject
    {
        public enum AnimationType
        {
            Reset,
            Work,
            Click,
            ClockReset,
            ClockWork
        }

        public UIButtonExtension mObjBtn;
        GameObject mSpineNode;
        Spine.Unity.SkeletonGraphic mSpineAnimation;
        public Color mColor;

        public static Color GrayColor = Color.gray;
        GameObject mTitleBg;
        GameObject mBg1;
        GameObject mBg2;
        Image mTitle;

        /// <summary>
        /// Duration in seconds of each alpha tween started by LeanAlphaParticle.
        /// </summary>
        readonly float mTime = 0.2f;

        public int Index { get; set; }


        Action<MainSpineItem> onClicked;
        public bool IsSelected { get; set; }

        private AnimationType mAnimationType;
        /// <summary>
        /// Records the state before the null check, so OnAnimationComplete still sees the latest
        /// type even when no skeleton is loaded yet.
        /// </summary>
        private void ChangeAnimationType(AnimationType type)
        {
            mAnimationType = type;
            if (mSpineAnimation == null)
            {
                return;
            }

            switch (type)
            {
                case AnimationType.Click:
                        
                    // Click plays once on track 0 so that the Complete event fires; work and rest
                    // loop and replace whatever is on that track.
                    mSpineAnimation.AnimationState.SetAnimation(0, "click", false);
                    break;
                case AnimationType.Work:
                    mSpineAnimation.AnimationState.SetAnimation(0, "work", true);
                    break;
                case AnimationType.Reset:
                    mSpineAnimation.AnimationState.SetAnimation(0, "rest", true);
                    break;
                case AnimationType.ClockReset:
                    break;
                case AnimationType.ClockWork:
                    break;
                default:
                    break;
            }

            // Full white only when selected and GetIsOpen passes; otherwise the skeleton is grayed
            // and the title keeps its RGB but drops to half alpha.
            if (IsSelected && GetIsOpen(Index))
            {
                mSpineAnimation.color = Color.white;
                mTitle.color = Color.white;
            }
            else
            {
                mSpineAnimation.color = Color.gray;
                mTitle.color = new Color(mTitle.color.r, mTitle.color.g, mTitle.color.b, 0.5f);
            }

        }

        /// <summary>
        /// Only a finished click animation triggers a follow-up: work if the item is still
        /// selected, rest if it was deselected while the click played.
        /// </summary>
        void OnAnimationComplete(Spine.TrackEntry entry)
        {
            if (mAnimationType == AnimationType.Click)
            {
                if (IsSelected)
                {
                    ChangeAnimationType(AnimationType.Work);
                }
                else
                {
                    ChangeAnimationType(AnimationType.Reset);
                }
                
            }
        }

        void ChangeAnimationclockType()
        {
        }

        public void SetInitPrefab(string path, int index, Action<MainSpineItem> action)
        {
            Index = index;


            onClicked = action;
            // On a repeat call, the handler is detached from the old skeleton before its node is
            // destroyed, so the old state no longer calls back into this item.
            if (mSpineAnimation != null)
            {
                mSpineAnimation.AnimationState.Complete -= OnAnimationComplete;
            }

            if (mSpineNode != null)
            {
                RPrefab.Singleton.Destroy(mSpineNode);
            }
            // The prefab must contain children named "mask", "bg1", "bg2" and "title", and a
            // UIButtonExtension, or the lookups below fail.
            mSpineNode = RPrefab.Singleton.Instantiate(path, transform);
            mSpineNode.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            mSpineAnimation = mSpineNode.transform.Find("mask").GetComponentInChildren<Spine.Unity.SkeletonGraphic>();
            mSpineAnimation.AnimationState.Complete += OnAnimationComplete;

            mColor = mSpineAnimation.color;
            mObjBtn = mSpineNode.GetComponentInChildren<UIButtonExtension>();
            mBg1 = mSpineNode.transform.Find("bg1").gameObject;
            mBg2 = mSpineNode.transform.Find("bg2").gameObject;
            mTitle = mSpineNode.transform.Find("title").GetComponent<Image>();
            mBg1.SetActive(false);

            // The listener first plays the click animation, then reports this item to the caller's
            // callback, in that order.
            mObjBtn.onClick.AddListener(() =>
            {
                OnObjBtnClick();
                action?.Invoke(this);
            });

            if (GetIsOpen(index))
            {
                ChangeAnimationType(AnimationType.Reset);
            }
            else
            {
                ChangeAnimationType(AnimationType.ClockReset);
            }
        }



        bool GetIsOpen(int index)
        {
            return true;
        }


        void OnObjBtnClick()
        {
            if (!GetIsOpen(Index))
            return;
            ChangeAnimationType(AnimationType.Click);
        }

        /// <summary>
        /// Scale 0.9 is the selection threshold, and exactly 0.9 changes nothing. Example: at 0.95
        /// while unselected, the item becomes selected, bg1 shows and click plays, then work loops;
        /// later at 0.85 it deselects, bg2 shows and rest loops.
        /// </summary>
        public void SetAnimation(float scale)
        {
            mSpineNode.transform.localScale = new Vector3(scale, scale, 1);

            if (scale > 0.9f && !IsSelected)//中间
            {
                IsSelected = true;

                mBg1.SetActive(true);
                mBg2.SetActive(false);

                if (!GetIsOpen(Index))
                {
                    ChangeAnimationType(AnimationType.ClockWork);
                }
                else
                {
                    ChangeAnimationType(AnimationType.Click);
                }

            }
            else if(scale < 0.9f && IsSelected)
            {
                IsSelected = false;

                mBg1.SetActive(false);
                mBg2.SetActive(true);

                if (!GetIsOpen(Index))
                {
                    ChangeAnimationType(AnimationType.ClockReset);
                }
                else
                {
                    ChangeAnimationType(AnimationType.Reset);
                }
            }
        }


        /// <summary>
        /// Fades every child of mTitleBg from start to end alpha over mTime; active fades in,
        /// inactive fades out.
        /// </summary>
        void LeanAlphaParticle(bool active)
        {
            float start = active ? 0f : 0.5019608f;
            float end = active ? 0.5019608f : 0f;

            foreach (Transform childNode in mTitleBg.transform)
            {
                LeanTween.alpha(childNode.gameObject, end, mTime).setFrom(start).updateNow(); ;
            }
        }

        /// <summary>
        /// Zeroes the alpha of the _TintColor on each child renderer whose material has that
        /// property, leaving the other children untouched.
        /// </summary>
        void HideParticle()
        {
            foreach (Transform childNode in mTitleBg.transform)
            {
                if (childNode.GetComponent<Renderer>() != null
                    && childNode.GetComponent<Renderer>().material.HasProperty("_TintColor"))
                {
                    Color color = childNode.GetComponent<Renderer>().material.GetColor("_TintColor");
                    color.a = 0f;
                    childNode.GetComponent<Renderer>().material.SetColor("_TintColor", color);
                }
            }
        }
    }

}
