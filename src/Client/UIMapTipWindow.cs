/*
 * Shows a chain of character tips for the current section and level. The static StartMapTip looks
 * up the first tip, keeps the finish callback and opens this window, which fades in and types out
 * each tip's text. A click either completes the typing or advances to the tip named by next. When
 * no tip follows, the window fades out, hides itself and runs the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Client.UI;

namespace Client
{
    public class UIMapTipWindow : WWindow
    {
        public Image playerImage;
        public Text textView;

        private Tweener m_DoTweener;
        private bool m_TextAnimFinished;
        private MapTipData m_CurData;

        /// <summary>
        /// Static because StartMapTip runs before the window is shown; it is cleared before being
        /// called.
        /// </summary>
        private static System.Action m_Finish;

        // 创建UIWindow
        public static void StartMapTip(System.Action finish)
        {
            MapTipData data = TSingleton<MaptipConfig>.Singleton.GetDataBySectionAndLevel(TSingleton<Game.MapMgr>.Singleton.section, TSingleton<Game.MapMgr>.Singleton.level);
            if (data == null)
            {
                // With no tip for this level, the callback runs at once and no window opens.
                if (finish != null)
                {
                    finish.Invoke();
                }
                return;
            }
            m_Finish = finish;
            UIManager.ShowWindow("Prefabs/UI/Game/UIMapTipWindow", data);
        }

        public override void Show()
        {
            base.Show();
            m_CurData = (MapTipData)m_Param_;
            ShowTip();
        }

        // 淡入显示提示
        public void ShowTip()
        {
            textView.text = "";

            // Both the window and the portrait start transparent; the portrait fades in later, in
            // ShowContent, after the 0.5 s window fade.
            playerImage.GetComponent<CanvasGroup>().alpha = 0f;
            CanvasGroup group = GetComponent<CanvasGroup>();
            group.alpha = 0f;
            group.DOFade(1, 0.5f)
                .OnComplete(() =>
                {
                    ShowContent();
                });
        }

        // 显示当前提示内容
        private void ShowContent()
        {
            m_TextAnimFinished = false;

            playerImage.sprite = TSingleton<Client.Resource.RTexture>.Singleton.LoadSprite(m_CurData.playerIcon);
            textView.text = "";
            CanvasGroup playerGroup = playerImage.GetComponent<CanvasGroup>();
            // DOComplete finishes any portrait fade still running before the alpha is reset, so
            // fades do not stack on fast clicks.
            playerGroup.DOComplete();
            playerGroup.alpha = 0f;
            playerGroup.DOFade(1, 0.2f);
            // Typing takes 0.1 s per character after a 0.2 s delay; for example, 40 characters
            // take 4 s.
            m_DoTweener = textView.DOText(m_CurData.text, m_CurData.text.Length * 0.1f)
                .SetDelay(0.2f)
                .OnComplete(() =>
                {
                    m_DoTweener = null;
                    m_TextAnimFinished = true;
                });
        }

        // 单击事件
        public override void OnPointerClick(UnityEngine.EventSystems.BaseEventData eventData)
        {
            // A click during typing completes the tween at once, which runs its OnComplete and
            // marks the text finished; the next click then advances.
            if (m_DoTweener != null && !m_DoTweener.IsComplete())
            {
                m_DoTweener.Complete();
                return;
            }
            if (m_TextAnimFinished)
            {
                if (m_CurData != null)
                {
                    // next selects the following tip, and GetData returning null ends the chain.
                    m_CurData = TSingleton<MaptipConfig>.Singleton.GetData(m_CurData.next);
                }
                if (m_CurData == null)
                {
                    CloseTip();
                }
                else
                {
                    ShowContent();
                }
            }
        }

        // 销毁
        public void CloseTip()
        {
            CancelInvoke();
            GetComponent<CanvasGroup>().DOFade(0, 0.5f)
                .OnComplete(() =>
                {
                    gameObject.SetActive(false);
                    ToBack();
                    // The static is cleared before invoking, so a callback that starts a new tip
                    // can store its own finish callback.
                    System.Action finish = m_Finish;
                    m_Finish = null;
                    if (finish != null)
                    {
                        finish();
                    }
                });
        }
    }
}
