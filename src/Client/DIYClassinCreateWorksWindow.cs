/*
 * Hosts two tabbed panels under one window. Each toggle creates its panel under mRoot on its first
 * change event, then shows or hides that panel to match the toggle's state. OnShow waits one frame
 * before switching the first toggle on, so its change event builds and shows the classroom works
 * panel. Hide switches that toggle off first, so the panel hides with the window. Closing by
 * button or by Escape goes back and swaps the background music to the main track.
 */
using Client.UI;
using SuperScrollView;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Client
{
    public class DIYClassinCreateWorksWindow : WWindow
    {
        Toggle toggle_ClassinWork;
        Toggle toggle_CreateWork;
        UIButtonExtension returnBtn;
        Transform mRoot;
        public DIYClassinWorksPanel m_ClassinWorksPanel;
        public DIYCreateWorksPanel m_CreateWorksManagePanel;
        protected override void Init()
        {
            base.Init();

            toggle_ClassinWork = transform.Find("parents/toggle/ClassinWork").GetComponent<Toggle>();
            toggle_CreateWork = transform.Find("parents/toggle/CreateWork").GetComponent<Toggle>();
            returnBtn = transform.Find("parents/closeButton").GetComponent<UIButtonExtension>();
            mRoot = transform.Find("mRoot").GetComponent<Transform>();
            toggle_ClassinWork.onValueChanged.AddListener(OnSeleteClick1);
            toggle_CreateWork.onValueChanged.AddListener(OnSeleteClick2);
            returnBtn.onClick.RemoveAllListeners();
            returnBtn.onClick.AddListener(OnCloseClick);
        }

        protected override void OnShow()
        {
            StartCoroutine(InitRankUI());
        }
        IEnumerator InitRankUI()
        {
            // Yielding a plain value in a Unity coroutine resumes on the next frame. Setting isOn
            // raises onValueChanged only when the value actually changes, so if the toggle is
            // already on, no panel is created or shown here.
            yield return 1;
            toggle_ClassinWork.isOn = true;
        }
        public override void Hide()
        {
            toggle_ClassinWork.isOn = false;
            base.Hide();
        }

        public void OnSeleteClick1(bool iselet)
        {
            // The panel is created on any change, including a switch to off, so the object exists
            // before Show or Hide is called on it. Later events reuse it.
            if (m_ClassinWorksPanel == null)
            {
                m_ClassinWorksPanel = Create<DIYClassinWorksPanel>("Prefabs/UI/Main/DIYClass/DIYClassinWorksPanel", mRoot);
            }
            if (iselet)
                m_ClassinWorksPanel.Show();
            else
                m_ClassinWorksPanel.Hide();
        }
        public void OnSeleteClick2(bool iselet)
        {
            if (m_CreateWorksManagePanel == null)
            {
                m_CreateWorksManagePanel = Create<DIYCreateWorksPanel>("Prefabs/UI/Main/DIYClass/DIYCreateWorksPanel", mRoot);
            }
            if (iselet)
                m_CreateWorksManagePanel.Show();
            else
                m_CreateWorksManagePanel.Hide();
        }


        public void OnCloseClick()
        {
            ToBack();
            // Stopping every track first leaves the main background track as the only one this
            // method starts.
            SingletonMono<AudioManager>.Singleton.StopAllBgm();
            SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.GAME_START_MAIN_BG);
        }
        public override bool OnEscPress()
        {
            OnCloseClick();
            return false;
        }
    }
}
