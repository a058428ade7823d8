/*
 * Plays a story cutscene as a chain of Spine prefabs: StartStoryAnim looks up the entry for the
 * current section and level, stores the finish callback, and opens the window, whose Show starts
 * the first step. Each step plays its audio, instantiates its prefab, and after its duration loads
 * the entry named by next, until none is found. While it runs the map camera control is disabled
 * and the camera is resized and limited to the SpineAnimation layer; FinishAni restores this and
 * then runs the stored callback once.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Video;
using Client;
using Client.Game;
using Client.Resource;
using Spine.Unity;
using Client.UI;

namespace Client
{
    public class UIStoryAnimWindow : WWindow
    {
        public GameObject skipBtn;
        private GameObject spineView;
        private int m_CullingMask;
        /// <summary>
        /// Static so StartStoryAnim can store it before the window exists; only one callback is
        /// held, so a second start before finishing replaces the first.
        /// </summary>
        private static Action m_Finish;
        
        private Camera m_MainCamera;
        
        /// <summary>
        /// Camera size and position saved by InitCamera and put back by ResetCamera.
        /// </summary>
        private float m_OldSize;
        private Vector3 m_OldPosition;
        
        public static void StartStoryAnim(StoryAnimType type, Action finish)
        {
            var data = StoryAnimConfig.Singleton.GetDataBySectionAndLevel(MapMgr.Singleton.section,MapMgr.Singleton.level, (int)type);
            if (data == null)
            {
                // With no entry for this section, level and type, the callback runs at once and no
                // window opens.
                if (finish != null)
                {
                    finish();
                }
                return;
            }
            m_Finish = finish;
            UIManager.ShowWindow("Prefabs/UI/Game/UIStoryAnimWindow",data);
        }

        public override void Show()
        {
            base.Show();
            var _data = (StoryAnimData)m_Param_;
            ShowAnimation(_data);
        }

        private void ShowAnimation(StoryAnimData data)
        {
            // Skip is shown by default; for types 1 and 2 it appears only once the section's first
            // or last level, respectively, has at least one star.
            var flag = true;
            if (data.type == 1)
            {
                flag = GameData.mapData.GetFirstLevelStar(MapMgr.Singleton.section) > 0;
            }
            
            if (data.type == 2)
            {
                flag = GameData.mapData.GetLastLevelStar(MapMgr.Singleton.section) > 0;
            }
            skipBtn.SetActive(flag);
            if(MapMgr.Singleton.mapCameraControl!=null)
            {
                MapMgr.Singleton.mapCameraControl.enabled=false;
                // m_MainCamera is set only here; when mapCameraControl is null it keeps whatever
                // value it already had.
                m_MainCamera = MapMgr.Singleton.mapCameraControl.GetComponent<Camera>();
            }
            InitCamera(m_MainCamera);
            FitCamera(m_MainCamera);
            AudioManager.Singleton.StopAllBgm(false);
            LoadSpineView(data);
        }
        private void LoadSpineView(StoryAnimData data)
        {
            // The previous step's prefab is destroyed before the next is created, so only one is
            // live at a time.
            if(spineView!=null)
            {
                GameObject.DestroyImmediate(spineView);
            }
            AudioManager.Singleton.Play(data.audio, false, false);
            spineView = RPrefab.Singleton.Instantiate(data.path, null);
            // The next entry is resolved now and handed to the coroutine; a null result ends the
            // chain after this step's duration.
            var next = StoryAnimConfig.Singleton.GetData(data.next);
            StartCoroutine(DelayLoadNextSpineView(data.duration, next));
        }
        private IEnumerator DelayLoadNextSpineView(float duration, StoryAnimData next)
        {
            yield return new WaitForSeconds(duration);
            if (next == null)
            {
                FinishAni();
            }
            else
            {
                LoadSpineView(next);
            }
            
        }


        /// <summary>
        /// 锁定相机，回复时应该同时回复锁定的参数。
        /// </summary>
        private void InitCamera(Camera cam)
        {     
            // Saved before anything is changed, so ResetCamera can restore size, position and
            // mask.
            m_OldSize = cam.orthographicSize;
            m_OldPosition = cam.transform.position;
            m_CullingMask = cam.cullingMask;
            // Only the SpineAnimation layer is drawn while the cutscene plays.
            cam.cullingMask = 1 << Layer.SpineAnimation;
        }
        private void ResetCamera(Camera cam)
        {
            cam.cullingMask = m_CullingMask;
            cam.orthographicSize = m_OldSize;
            cam.transform.position = m_OldPosition;
        }

        /// <summary>
        /// 通过相机的大小缩放图片，以实现图片适配
        /// </summary>
        public static void FitCamera(Camera cam)
        {
            if(cam==null)
            {
                return;
            }
            // Screens wider than 16:9 shrink orthographicSize so the 16:9 width fills the screen;
            // at 2560x1080, size is 5.4 * 16 / 9 * 1080 / 2560 = 4.05.
            if (Screen.width * 1f / Screen.height > 16 * 1f / 9)
            {
                cam.orthographicSize = 5.4f * 16 / 9 * Screen.height * 1F / Screen.width;
                cam.transform.position = new Vector3(cam.transform.position.x, 5.4f - cam.orthographicSize, cam.transform.position.z);
            }
            else
            {
                cam.orthographicSize = 5.4f;
            }

            // Lowers the camera by half the size reduction, e.g. (5.4 - 4.05) / 2 = 0.675 for the
            // wide screen above, and forces X to 0; at 5.4 the offset is 0.
            cam.transform.position = new Vector3(0, (5.4f - cam.orthographicSize) / 2, cam.transform.position.z);//居中绘制背景图;
        }

        public void FinishAni()
        {
            // Stops all audio, removes the last prefab, restores the camera and map control, then
            // closes the window before calling back.
            AudioManager.Singleton.StopAll(false);
            if (spineView != null)
            {
                GameObject.DestroyImmediate(spineView);
            }
            ResetCamera(m_MainCamera);
            if (MapMgr.Singleton.mapCameraControl != null)
            {
                MapMgr.Singleton.mapCameraControl.enabled = true;
            }
            ToBack();
            if (m_Finish != null)
            {
                // Cleared before the call so the callback runs once, even if it starts another
                // story that stores a new m_Finish.
                var finish = m_Finish;
                m_Finish = null;
                finish();
            }
        }
    }
}
