/*
 * Shows one course card with its name, its cover and a special-course badge, and opens web pages
 * from its two buttons. SetContent must run with a non-null course before either button is
 * clicked, since both handlers read the stored course. For a special course the player has not
 * paid for, the create button opens the pay introduction window instead of the course page.
 */
using Client.Framework;
using Client.UI;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Renderer = UnityEngine.Renderer;
using DG.Tweening;
namespace Client
{
    public class DIYCourseItem : WObject
    {
        Image courseBg;
        Image campImg;
        Image redBtnImg;
        Text courseNameText;
        Text createBtnText;
        UIButtonExtension previewBtn;

        UIButtonExtension createBtn;
        bool isPay;
        CourseListData courseInfoData;
        protected override void Init()
        {
            base.Init();
            courseBg = transform.Find("courseBg").GetComponent<Image>();
            campImg = transform.Find("campImg").GetComponent<Image>();
            redBtnImg = transform.Find("redBtnImg").GetComponent<Image>();
            courseNameText = transform.Find("courseNameText").GetComponent<Text>();
            createBtnText = transform.Find("createBtn/Text").GetComponent<Text>();
            previewBtn = transform.Find("previewBtn").GetComponent<UIButtonExtension>();
            createBtn = transform.Find("createBtn").GetComponent<UIButtonExtension>();
            previewBtn.onClick.AddListener(OnPreviewClick);
            createBtn.onClick.AddListener(OnCreateClick);
        }
        public void SetContent(CourseListData courseInfoData, bool isPay)
        {
            // A null course returns before anything is stored, leaving the card and the button
            // targets as they were.
            if (courseInfoData == null)
            {
                return;
            }
            this.isPay = isPay;
            this.courseInfoData = courseInfoData;

            courseNameText.text = courseInfoData.courseName;
            // Only an http or https address is loaded remotely. Anything else falls back to the
            // default cover sprite from the texture resources.
            if (UITools.IsURLHttpsOrHttp(courseInfoData.courseImage))
            {
                UITools.SetHeadImgByURL(courseInfoData.courseImage, courseBg, this, null, "ui_head_icon");
            }
            else
            {
                courseBg.sprite = TSingleton<Client.Resource.RTexture>
                    .Singleton
                    .LoadSprite(PathUtils.CombinePath("Prefabs/Textures/", "DefalutCover"));
            }
            // isSpecial 1 turns on both badge images and the red outline. Any other value hides
            // them and uses the green outline.
            bool isSpecial = courseInfoData.isSpecial == 1;
            campImg.gameObject.SetActive(isSpecial);
            redBtnImg.gameObject.SetActive(isSpecial);
            createBtnText.GetComponent<Outline>().effectColor = isSpecial ? UITools.redEffectColor : UITools.greenEffectColor;
            // The click sound matches what the click will do: the buy sound plays only when the
            // course is special and unpaid, the same condition OnCreateClick checks.
            createBtn.clickAuidoType = (isSpecial && !isPay ? AUDIO_TYPE.MAIN_DIY_BUY_BUTTON : AUDIO_TYPE.MAIN_DIY_BEGIN_BUTTON);
        }
        public void OnCreateClick()
        {
            if (courseInfoData.isSpecial == 1 && !isPay)
            {
                TSingleton<UIManager>.Singleton.ShowWindow<DIYPayIntroPanel>("Prefabs/UI/Main/DIYClass/DIYPayIntroPanel", false);
                return;
            }
            PlayerSetting playerSetting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            // The page gets the course create URL with the token as one name/value pair and opens
            // landscape. The preview below opens portrait.
            WebUrlParam webUrlParam = new WebUrlParam()
            {
                m_params = new string[] { courseInfoData.courseCreateUrl, "token", playerSetting.playerData.UserToken },
                isProtrait = false
            };
            TSingleton<UIManager>.Singleton.ShowWindow<WebUrlPanel>("Prefabs/UI/Main/WebUrlPanel", webUrlParam);
        }

        public void OnPreviewClick()
        {
            PlayerSetting playerSetting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            WebUrlParam webUrlParam = new WebUrlParam()
            {
                m_params = new string[] { courseInfoData.coursePreviewUrl, "token", playerSetting.playerData.UserToken },
                isProtrait = true
            };
            TSingleton<UIManager>.Singleton.ShowWindow<WebUrlPanel>("Prefabs/UI/Main/WebUrlPanel", webUrlParam);
        }
    }
}
