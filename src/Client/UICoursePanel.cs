/*
 * Shows the add-course window, which grows out of the position copied from Global.hudBtnV3 into
 * place and loads the bound image URL from the player profile. Input is disabled for the whole
 * opening animation and only re-enabled when the scale tween completes. Its two buttons either
 * bind a course and close, or refresh course info and check the purchase limit before opening the
 * pay window. Closing reverses the tween back to that position, and the window is hidden only
 * after the tween finishes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Client.Framework;
using Client.Resource;
using Client.UI;

namespace Client
{
    /// <summary>
    /// 添加课程界面
    /// </summary>
    public class UICoursePanel : WWindow
    {
        [SerializeField]
        private RawImage rawImage;
        [SerializeField]
        private Image bgImage;
        [SerializeField]
        private Transform parent;

        Vector3 vector3Btn;

        const float TIMES = 0.3f;

        protected override void Init()
        {
            base.Init();

            // Hidden here; only the second callback passed to LoadFromUrl in Show turns it back
            // on.
            ToolsFunctions.SetActive(rawImage.gameObject, false);

            vector3Btn = Global.hudBtnV3;
        }

        public override void Show(object param)
        {
            WindowRoot.SetEventSystemEnabled(this, false);

            // Jumps to 0.2 scale at the start position over 0.01 s, so the 0.3 s move and grow
            // below (delayed by the same 0.01 s) start from there.
            parent.DOScale(0.2f, 0.01f).SetLoops(1).SetEase(Ease.InOutSine);
            parent.DOMove(vector3Btn, 0.01f).SetLoops(1).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                
            });
            base.Show(param);

            parent.DOMove(Vector3.zero, TIMES).SetDelay(0.01f).SetLoops(1).SetEase(Ease.InOutSine);
            parent.DOScale(1, TIMES).SetDelay(0.01f).SetLoops(1).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                WindowRoot.SetEventSystemEnabled(this, true);
            });

            // The second callback shows the image and resizes it to its texture's native size; the
            // first does nothing.
            RTexture.Singleton.LoadFromUrl(GameData.playerInfoData.userProfileRsp.bindImage, rawImage, (int)rawImage.uvRect.width, (int)rawImage.uvRect.height, this, () =>
            {
            }, () =>
            {
                ToolsFunctions.SetActive(rawImage.gameObject, true);
                rawImage.SetNativeSize();
            });
        }

        public override void ToBack()
        {
            PromptManager.Singleton.DoNext();

            // Reverses the opening: moves back and shrinks to 0.2 over TIMES, and base.ToBack runs
            // only in the scale tween's completion, so the window stays up while it animates.
            parent.DOMove(vector3Btn, TIMES).SetDelay(0).SetLoops(1).SetEase(Ease.InOutSine);
            parent.DOScale(0.2f, TIMES).SetDelay(0).SetLoops(1).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                base.ToBack();
            });
        }

        public void OnBindBtnClick()
        {
            CommonNetRequest.Singleton.REQBindCourse(() => {

                ToBack();
            });
        }

        public void OnBuyCourseClick()
        {
            // Course info is refreshed first so the check reads a fresh buyCourseRsp, returning
            // silently when it has no data. Example: BuyNum 2 with LimitNum 2 shows the too-many
            // toast, while BuyNum 1 hides this window and opens the pay window.
            CommonNetRequest.Singleton.REQCourseInfo(false, () => {
                if(GameData.playerInfoData.buyCourseRsp.data == null)
                {
                    return;
                }
                if(GameData.playerInfoData.buyCourseRsp.data.BuyNum >= GameData.playerInfoData.buyCourseRsp.data.LimitNum)
                {
                    Toast.Show(TextConfig.GetString(TEXT_TYPE.TEXT_INFO_COURSE_TOOMORE));
                }
                else
                {
                    Hide();
                    UIManager.ShowWindow("Prefabs/UI/Main/Course/UICoursePayPanel");
                }
            });
        }
    }
}
