/*
 * Lays out the level buttons of one section and gives them their level data. Init scales the panel
 * to the screen height and widens its parent to match. Show creates the unlock animation object
 * once and then calls Refresh with the list passed to the window. Refresh works out which level is
 * next to unlock and calls ShowBtn on each button, passing that object and the OnShowAnim
 * callback.
 */
using Client.Framework;
using Client.Resource;
using Client.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.TextCore;
using UnityEngine.UI;

namespace Client
{
    public class LevelPanel : WPanel
    {
        public static bool tipShowing;
        public int mapIndex;

        [SerializeField]
        private LevelBtn[] levelBtns;

        public Action<int> OnShowAnim;

        private GameObject UnLockAnimGo;

        private RectTransform m_rectParent;
        private float m_rectWidth;
        private float ReferenceResolutionx = 1334;
        private float ReferenceResolutiony = 750;
        protected override void Init()
        {
            m_rectParent = gameObject.transform.parent.GetComponent<RectTransform>();
            m_rectWidth = m_rectParent.rect.width;
            Vector2 resolution = new Vector2(Screen.width,Screen.height);
            // Log2 ratios of the screen to the 1334x750 reference; Lerp with t = 1 returns logHeight,
            // so only the height ratio counts.
            float logWidth = Mathf.Log(resolution.x / ReferenceResolutionx, 2);
            float logHeight = Mathf.Log(resolution.y / ReferenceResolutiony, 2);
            float lerpValue = Mathf.Lerp(logWidth, logHeight, 1);

            // Dividing by the canvas scale factor cancels the canvas's own scaling. For example, a
            // 1500-pixel-high screen gives 2, and with a scale factor of 2 the panel keeps a scale
            // of 1.
            float scale = Mathf.Pow(2, lerpValue)/WindowRoot.s_Current.canvas.scaleFactor;
            cachedTransform.localScale = new Vector3(scale, scale, 0);

            // The parent's width grows by the same factor so that it spans the scaled panel.
            m_rectParent.sizeDelta = new Vector2(m_rectParent.rect.width * scale, 0);


            base.Init();
        }

        public override void Show()
        {
            // The animation object is created once and reused by every Refresh.
            if (UnLockAnimGo == null)
            {
                UnLockAnimGo = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/UI/Main/Level/", "UnLockAnim", this.transform);
                ToolsFunctions.SetActive(UnLockAnimGo, false);
            }
            base.Show();
            Refresh(m_Param_ as List<MapListData>);
        }


        public void Refresh(List<MapListData> mapData)
        {
            levelBtns = null;
            levelBtns = this.transform.GetComponentsInChildren<LevelBtn>();


            // This is the index of the first level with no stars, or -1 if every level has a star,
            // in which case no button gets unLock set.
            int unLockIndex = GetUnlockIndex(mapData);
            int unlockIndex = 0;
            // The first refresh ever uses the cached index minus one for all its buttons, so the
            // unlock animation can play once; later refreshes use the cached index as is.
            if(Global.IsLevelFristLoad)
            {
                unlockIndex = GameData.mapData.GetCacheUnlockIndex(TSingleton<DataManager>.Singleton.playerData.selectedSection);
            }
            else
            {
                Global.IsLevelFristLoad = true;
                unlockIndex = GameData.mapData.GetCacheUnlockIndex(TSingleton<DataManager>.Singleton.playerData.selectedSection) - 1;
            }
            for (int i = 0; i < mapData.Count && i < levelBtns.Length; i++)
            {
                MapListData data = mapData[i];

                if (UnLockAnimGo == null)
                {
                    return;
                }
                // The shared object is placed on the button to unlock before ShowBtn, so the
                // animation plays over it. needUnlock is true when the cached index matches, and
                // ShowBtn reads it only for this button.
                if (unLockIndex == i)
                {
                    UnLockAnimGo.transform.position = GetButtonPos(i);
                    levelBtns[i].ShowBtn(i + 1, data, true, unlockIndex == unLockIndex, OnShowAnim, UnLockAnimGo);
                }
                else
                {
                    levelBtns[i].ShowBtn(i + 1, data, false, unlockIndex == unLockIndex, OnShowAnim, UnLockAnimGo);
                }
            }
        }

        /// <summary>
        /// An out-of-range index gives Vector3.zero instead of throwing. levelBtns is filled by
        /// Refresh.
        /// </summary>
        public Vector3 GetButtonPos(int index) 
        {
            if (index < 0 || index >= levelBtns.Length)
            {
                return Vector3.zero;
            }
            return levelBtns[index].CenterPosition();
        }

        public Vector3 GetButtonLoaclPos(int index)
        {
            if (index < 0 || index >= levelBtns.Length)
            {
                return Vector3.zero;
            }
            return levelBtns[index].GetLoaclPosition();
        }

        private int GetUnlockIndex(List<MapListData> mapData)
        {
            return mapData.FindIndex(item => item.Star <= 0);
        }

    }
}
