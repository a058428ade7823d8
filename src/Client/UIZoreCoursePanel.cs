/*
 * A window whose background image, when clicked, sends a tracking log with action code xxbc011 and
 * then opens the NEW mini program through ShareManeger. Closing it goes back and then calls DoNext
 * on the PromptManager.
 */
using Client;
using Client.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Client
{
    public class UIZoreCoursePanel : WWindow
    {
        [SerializeField] private RawImage rawImage;
        [SerializeField] private Image bgImage;
        [SerializeField] private Text text;
        protected override void Init()
        {
            base.Init();
            AddUIClickListener(bgImage, OpenWXMini);
        }
        public void OpenWXMini()
        {
            SingletonMono<DotDataLogManger>.Singleton.SendNetLog(DotDataConfig.ActionCodeType.xxbc011, "0");
            ShareManeger.OpenMiniProgram(ShareManeger.MiniProgram.NEW);
        }
        public override void ToBack()
        {
            base.ToBack();
            TSingleton<PromptManager>.Singleton.DoNext();
        }
    }
}
