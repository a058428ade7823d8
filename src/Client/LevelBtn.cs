/*
 * Drives one level button on a section map. LevelPanel.Refresh calls ShowBtn on every button, and
 * ShowBtn picks the button's sprite, star fill and click handler from the level's MapListData and
 * from whether it is the level to unlock. If it is that level and the unlock still has to be
 * shown, the shared unlock object plays its animation over the button, and then OnBtnClick is
 * called on its own. Clicks on played or unlocked levels go to OnBtnClick, which opens either the
 * start panel or the star-lack panel. Clicks on locked levels go to OnBtnTipsClick, and the static
 * LevelPanel.tipShowing flag lets only one tip run across all buttons.
 */
using Client.Framework;
using Client.Resource;
using Client.UI;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class LevelBtn : WObject
    {
        public Text mapNumber;
        public Image bgImg;

        public Image star;
        private int level;

        private int mapNo;
        private int starCount;


        private MapListData levelData;
        private GameObject m_unLockGo;

        private System.Action<int> m_OnShowAnim;

        bool isShow;

        /// <summary>
        /// Editor menu command that fills the label from the number inside the object's name. For a
        /// name like "Btn (7)", splitting on '(' and ')' gives "Btn ", "7" and "", so the label
        /// becomes "7".
        /// </summary>
        [ContextMenu("Explode now!")]
        public void ExplodeNow()
        {
            string[] s1 = gameObject.name.Split('(', ')');

            mapNumber.text = s1[1];

            // A button above its parent's origin puts the star 70.3 units above itself, and one
            // below puts it underneath. ShowBtn uses the same rule.
            if (this.transform.localPosition.y > 0)
            {
                star.transform.localPosition = new Vector3(0, 70.3f, 0);
            }
            else 
            {
                star.transform.localPosition = new Vector3(0f, -70.3f, 0);
            }
        }

        /// <summary>
        /// 中心位置
        /// </summary>
        /// <returns></returns>
        public Vector3 CenterPosition()
        {
            return this.transform.position;
        }

        public Vector3 GetLoaclPosition()
        {
            return this.transform.localPosition;
        }

        /// <summary>
        /// index is the 1-based level number. unLock marks the first level with no stars, and
        /// needUnlock, which is read only in that case, says the unlock animation still has to
        /// play. unLockGo is the one animation object that all buttons share.
        /// </summary>
        public void ShowBtn(int index, MapListData data, bool unLock, bool needUnlock, System.Action<int> OnShowAnim, GameObject unLockGo = null)
        {
            starCount = data.Star;
            level = index;
            levelData = data;
            mapNo = data.Mapno;
            m_unLockGo = unLockGo;
            m_OnShowAnim = OnShowAnim;

            // D2 pads to two digits, so level 3 reads "03".
            mapNumber.text = level.ToString("D2");
            mapNumber.color = new Color(134f / 255f, 75f / 255f, 31f / 255f);

            // Three stars fill the image completely, and 2 stars give 2 / 3.0 = 0.667.
            star.fillAmount = starCount / 3.0f;
            if (this.transform.localPosition.y > 0)
            {
                star.transform.localPosition = new Vector3(0, 70.3f, 0);
            }
            else
            {
                star.transform.localPosition = new Vector3(0, -70.3f, 0);
            }

            isShow = false;
            if (unLock)
            {
                if (needUnlock)
                {
                    // Stores the unlock for the selected section before the animation starts,
                    // using Mapno - 1 as the index (map 5 gives 4).
                    GameData.mapData.SetUnLock(TSingleton<DataManager>.Singleton.playerData.selectedSection, levelData.Mapno - 1, 1);
                    ToolsFunctions.SetActive(unLockGo, true);
                    ToolsFunctions.SetActive(bgImg.gameObject, false);
                    // The background stays hidden while the unlock object shows. PlayAnim runs 0.8
                    // seconds later and puts the background back when its animation ends.
                    Invoke("PlayAnim", 0.8f);
                }
                else
                {
                    // A level with a nonzero Openstars uses the special sprite nudged 1 unit left,
                    // and the others use the plain unlocked sprite.
                    if (levelData.Openstars != 0)
                    {
                        bgImg.sprite = TSingleton<RTexture>.Singleton.LoadSprite(PathUtils.CombinePath("Prefabs/Textures/", "UI_map_Special"));
                        bgImg.transform.localPosition = new Vector3(-1f, 0);
                    }
                    else
                    {
                        bgImg.sprite = TSingleton<RTexture>.Singleton.LoadSprite(PathUtils.CombinePath("Prefabs/Textures/", "UI_map_unlock"));
                        bgImg.transform.localPosition = Vector3.zero;
                    }
                    // Level 1 passes 0, and Math.Max keeps the index from going negative for level
                    // 0.
                    m_OnShowAnim(Math.Max(0, level - 1));
                }

                UIButtonExtension btn = this.GetComponent<UIButtonExtension>();
                if (btn != null)
                {
                    // Clearing first keeps repeated ShowBtn calls from stacking several handlers
                    // on one button.
                    btn.onClick.RemoveAllListeners();
                    btn.onClick.AddListener(OnBtnClick);
                }
            }
            else
            {
                // A locked level with no stars shows either the special sprite or the lock sprite.
                if (starCount <= 0)
                {
                    if (levelData.Openstars != 0)
                    {
                        bgImg.sprite = TSingleton<RTexture>.Singleton.LoadSprite(PathUtils.CombinePath("Prefabs/Textures/", "UI_map_Special"));
                        bgImg.transform.localPosition = new Vector3(-1f, 0);
                    }
                    else 
                    {
                        bgImg.sprite = TSingleton<RTexture>.Singleton.LoadSprite(PathUtils.CombinePath("Prefabs/Textures/", "UI_map_lock"));
                        bgImg.transform.localPosition = Vector3.zero;
                    }
                    
                }
                else if (starCount > 0)
                {
                    bgImg.sprite = TSingleton<RTexture>.Singleton.LoadSprite(PathUtils.CombinePath("Prefabs/Textures/", "UI_map_foot"));
                    bgImg.transform.localPosition = Vector3.zero;
                    // For a played level, the show callback runs only when every level of the
                    // section is unlocked.
                    if (GameData.mapData.AllLevelUnLock(TSingleton<DataManager>.Singleton.playerData.selectedSection))
                    {
                        m_OnShowAnim(Math.Max(0, level - 1));
                    }
                }

                // Played levels open on click, and levels with no stars get the lock tip instead.
                if (starCount > 0)
                {
                    UIButtonExtension btn = this.GetComponent<UIButtonExtension>();
                    if (btn != null)
                    {
                        btn.onClick.RemoveAllListeners();
                        btn.onClick.AddListener(OnBtnClick);
                    }
                }
                else
                {
                    UIButtonExtension btn = this.GetComponent<UIButtonExtension>();
                    if (btn != null)
                    {
                        btn.onClick.RemoveAllListeners();
                        btn.onClick.AddListener(OnBtnTipsClick);
                    }
                }
            }
            // Resizes the image to whichever sprite was chosen above.
            bgImg.SetNativeSize();
        }

        /// <summary>
        /// Runs through Invoke from ShowBtn. It plays the unlock sound, clears whatever the shared
        /// object was playing, and plays "kaisuo" once on track 0.
        /// </summary>
        void PlayAnim()
        {
            SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.UNLOCK);
            var unLockImg = m_unLockGo.GetComponent<SkeletonGraphic>();
            unLockImg.AnimationState.ClearTracks();
            unLockImg.AnimationState.SetAnimation(0, "kaisuo", false);
            // The unlock object is shared by the buttons, so the handler detaches itself and each
            // animation's end runs only its own.
            Spine.AnimationState.TrackEntryDelegate onComplete = null;
            onComplete = delegate (Spine.TrackEntry trackEntry)
            {
                unLockImg.AnimationState.Complete -= onComplete;
                ToolsFunctions.SetActive(m_unLockGo, false);
                ToolsFunctions.SetActive(bgImg.gameObject, true);

                if (levelData.Openstars != 0)
                {
                    bgImg.sprite = TSingleton<RTexture>.Singleton.LoadSprite(PathUtils.CombinePath("Prefabs/Textures/", "UI_map_Special"));
                    bgImg.transform.localPosition = new Vector3(-1f, 0);
                }
                else
                {
                    bgImg.sprite = TSingleton<RTexture>.Singleton.LoadSprite(PathUtils.CombinePath("Prefabs/Textures/", "UI_map_unlock"));
                    bgImg.transform.localPosition = Vector3.zero;
                }
                bgImg.SetNativeSize();
                m_OnShowAnim(Math.Max(0, level - 1));

                // Opens the level 0.2 seconds after the animation ends, through the same
                // OnBtnClick that a tap would call.
                Invoke("OnBtnClick", 0.2f);


            };
            unLockImg.AnimationState.Complete += onComplete;
        }

        /// <summary>
        /// Handler for levels without stars. The static flag blocks further tips from any button
        /// until CanTouch clears it 1.5 seconds later, so quick taps show only one toast.
        /// </summary>
        public void OnBtnTipsClick()
        {
            if (LevelPanel.tipShowing)
            {
                return;
            }
            LevelPanel.tipShowing = true;
            Invoke("CanTouch", 1.5f);
            Toast.ShowWith(TEXT_TYPE.TEXT_INFO_LOCK_TIPS);
            // Only levels with an Openstars of 0 play the "huangdong" animation; other levels show
            // just the toast.
            if (levelData.Openstars == 0)
            {
                ToolsFunctions.SetActive(bgImg.gameObject, false);
                // The shared object is moved over this button, because LevelPanel last placed it
                // over the level to unlock.
                m_unLockGo.transform.position = CenterPosition();
                ToolsFunctions.SetActive(m_unLockGo, true);
                var unLockImg = m_unLockGo.GetComponent<SkeletonGraphic>();
                unLockImg.AnimationState.ClearTracks();
                unLockImg.AnimationState.SetAnimation(0, "huangdong", false);
                Spine.AnimationState.TrackEntryDelegate onComplete = null;
                onComplete = delegate (Spine.TrackEntry trackEntry)
                {
                    unLockImg.AnimationState.Complete -= onComplete;
                    ToolsFunctions.SetActive(m_unLockGo, false);
                    ToolsFunctions.SetActive(bgImg.gameObject, true);
                };
                unLockImg.AnimationState.Complete += onComplete;
            }
        }

        void CanTouch()
        {
            LevelPanel.tipShowing = false;
        }

        /// <summary>
        /// Only levels from 1 to mapNo open. For example, level 0, or level 6 when mapNo is 5,
        /// returns at once.
        /// </summary>
        public void OnBtnClick()
        {
            if (level <= 0 || level > mapNo)
            {
                return;
            }

            // Records a click event tagged with the section and the level.
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_ADVENTURE_LEVEL_CLICK, StringUtils.LinkText(TSingleton<DataManager>.Singleton.playerData.selectedSection.ToString(), "_", level.ToString()));
            // A level that needs help to unlock opens the star-lack panel with its level data
            // instead of the start panel.
            if (GameData.mapData.IsNeedHelpUnLockLevel(TSingleton<DataManager>.Singleton.playerData.selectedSection, level))
            {
                UIManager.ShowWindow("Prefabs/UI/Main/UIStarLackOfTipsPanel", GameData.mapData.GetLevelData(TSingleton<DataManager>.Singleton.playerData.selectedSection, level));
                return;
            }

            // The start panel reads this selected level back when it is shown without a parameter.
            TSingleton<DataManager>.Singleton.playerData.selectedLevel = level;
            UIManager.ShowWindow("Prefabs/UI/Main/UILevelsStartPanel");
        }
    }
}
