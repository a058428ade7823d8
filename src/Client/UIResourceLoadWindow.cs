/*
 * Shows a loading window whose bar advances on a simulated curve until ResourceLoader reports that
 * startup resources are loaded, then runs one stored callback and leaves. StartLoad stores the
 * callback in a static field before opening the window. Update moves the bar each frame, and
 * OnFinish fires the callback once and clears it.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

namespace Client
{
    public class UIResourceLoadWindow : UI.WWindow
    {
        /// <summary>
        /// Static, so only one pending finish callback exists; a second StartLoad before the first
        /// finishes replaces it.
        /// </summary>
        static System.Action m_LoadEndEvent_;
        public static void StartLoad(System.Action finish)
        {
            m_LoadEndEvent_ = finish;            
            UI.UIManager.ShowWindow("Prefabs/UI/Loading/UIResourceLoadWindow");
        }

        [SerializeField]
        private Slider m_Progress_;
        [SerializeField]
        private Text m_Pre_Text;

        public const float m_cMaxProcessSpeed = 1.0f;
        private float m_ProcessSpeed_ = 0.3f;
        private float m_Pre_Value = 0.0f;
        private bool m_CalledIsDone_ = false;

        protected override void Init()
        {
            m_CalledIsDone_ = false;
            m_Pre_Value = 0.0f;
            m_ProcessSpeed_ = 0.3f;
            base.Init();
            // Progress messages set the bar directly, but Update rewrites it from m_Pre_Value on
            // the next frame.
            this.Subcribe<float>("loading_start_progress", (messageKey, progress) =>
            {
                if (messageKey.Equals("loading_start_progress"))
                {
                    m_Progress_.value = progress;
                    m_Pre_Text.text = StringUtils.GetPerText((progress*100).ToString());
                }
            });
        }

        public override void Show()
        {
            m_Progress_.value = 0.0f;
            m_Pre_Text.text = StringUtils.GetPerText("0");
            
            // The window parameter, if any, must be a System.Action, since the explicit cast
            // throws for any other type. The action runs after base.Show.
            System.Action action = (System.Action)m_Param_;
            base.Show();
            if(null != action)
            {
                action();
            }
        }

        protected override void OnDestroy()
        {            
            this.Unsubscribe<float>("loading_start_progress");
            base.OnDestroy();
        }

        void OnFinish()
        {
            if (null != m_LoadEndEvent_)
            {
                m_LoadEndEvent_();
                m_LoadEndEvent_ = null;
            }

            ToBack();
        }

        void Update()
        {
            // Exact equality works because the value only becomes exactly 1.0 through the clamp
            // below, which applies only once loading has ended.
            if(m_Pre_Value == 1.0f)
            {
                OnFinish();
                return;
            }

            // Trace: at 0.3 per second the bar passes 0.45 after about 1.5 seconds. Speed then
            // drops 0.005 per frame to a floor of 0.02, and without the load-end flag the value is
            // held at 0.9. Once the flag is set, speed climbs 0.02 per frame up to 1.0 and the
            // value is clamped to 1.0, which ends the load on the next frame.
            m_Pre_Value += Time.deltaTime * m_ProcessSpeed_;

            if (SingletonMono<ResourceLoader>.Singleton.StartResourceLoadEnd)
            {
                m_ProcessSpeed_ += 0.02f;
                if (m_ProcessSpeed_ > m_cMaxProcessSpeed)
                {
                    m_ProcessSpeed_ = m_cMaxProcessSpeed;
                }

                if (m_Pre_Value > 1.0f)
                {
                    m_Pre_Value = 1.0f;
                }
            }
            else if (m_Pre_Value >= 0.9f)
            {
                m_Pre_Value = 0.9f;
            }
            else if (m_Pre_Value > 0.45f)
            {
                m_ProcessSpeed_ -= 0.005f;
                if(m_ProcessSpeed_ < 0.02f)
                {
                    m_ProcessSpeed_ = 0.02f;
                }
            }

            if (m_Progress_ != null && m_Pre_Text != null)
            {
                m_Progress_.value = m_Pre_Value;
                int val = (int)(m_Pre_Value * 100);
                m_Pre_Text.text = StringUtils.GetPerText(val.ToString());
            }     
        }  
    }
}
