/*
 * Shows a one-button prompt about the player's bought course, in either a live-class form or a
 * reminder form chosen by the parameter. Show wires the button to the handler for that form.
 * ToBack removes both handlers before closing, then calls DoNext on the PromptManager. Confirming
 * the reminder tells the server it was received, stores a per-user flag for today, refreshes
 * course info and closes.
 */
using Client;
using Client.Framework;
using Client.UI;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Client
{
    public class UICoursePromptPanel : WWindow
    {
        CoursePromptType coursePromptType = CoursePromptType.PREPARE;
        [SerializeField] private UIButtonExtension okBtn;
        [SerializeField] private Text desText;

        protected override void Init()
        {
            base.Init();
        }
        public override void Show(object param)
        {
            // With no bought-course response, Show returns before base.Show, so the window is not
            // shown and the text and button stay as they were.
            if (GameData.playerInfoData.buyCourseRsp == null)
            {
                return;
            }
            // param must be a boxed CoursePromptType, or this cast throws.
            coursePromptType = (CoursePromptType)param;

            base.Show(param);
            switch (coursePromptType)
            {
                case CoursePromptType.LIVE:
                    {
                        desText.text = string.Format(TextConfig.GetString(TEXT_TYPE.TEXT_INFO_COURSE_TITLE_LIVEING), GameData.playerInfoData.buyCourseRsp.data.Stage);
                        ToolsFunctions.SetBtnText(okBtn.gameObject, "开始上课");
                        AddUIClickListener(okBtn, OnJionClick);
                        break;
                    }
                case CoursePromptType.PREPARE:
                    {
                        AddUIClickListener(okBtn, OnOKClick);
                        desText.text = GameData.playerInfoData.buyCourseRsp.remindMsg;
                        ToolsFunctions.SetBtnText(okBtn.gameObject, "知道啦");
                        break;
                    }
            }
        }
        public override void ToBack()
        {
            // Show adds only one handler, chosen by the prompt type, so both are removed to cover
            // either case.
            RemoveUIClickListener(okBtn, OnOKClick);
            RemoveUIClickListener(okBtn, OnJionClick);
            base.ToBack();
            TSingleton<PromptManager>.Singleton.DoNext();
        }
        public void OnOKClick()
        {
            ReciveRemindReq reciveRemindReq = new ReciveRemindReq(GameData.playerInfoData.buyCourseRsp.data.CourseId);
            reciveRemindReq.callback = delegate (NHSender sender)
            {
                // When the request fails, nothing is stored and the window stays open.
                if (!reciveRemindReq.recevieSuccess) return;
                DateTime dateTime = DateTime.Now;
                string s = dateTime.ToString("yyyy-MM-dd");
                // The key joins the user id with the local date as yyyy-MM-dd, so the stored 1
                // marks only today's reminder for this user. A new day produces a new key.
                TSingleton<PlayerPrefsSystem>.Singleton.SetInt(StringUtils.LinkText(TSingleton<DataManager>.Singleton.playerData.UserId,
                    s), 1);

                TSingleton<CommonNetRequest>.Singleton.REQCourseInfo();
                ToBack();
            };
            NLoader.Send(reciveRemindReq);
        }
        public void OnJionClick()
        {
            // payStatus 0 and 2 each show their own toast. A value of 1, or any other value, does
            // nothing here.
            switch (GameData.playerInfoData.buyCourseRsp.payStatus)
            {
                case 0: 
                    {
                        Toast.Show(TextConfig.GetString(TEXT_TYPE.TEXT_INFO_COURSE_PAY_FAIL));
                        break;
                    }
                case 1:
                    {
                        break;
                    }
                case 2:
                    {
                        Toast.Show(TextConfig.GetString(TEXT_TYPE.TEXT_INFO_COURSE_PAY_EIXT));
                        break;
                    }
            }
        }
        private void EnterLive()
        {
            TSingleton<Scene>
              .Singleton.EnterScene( SceneType.Live, () => {
                  ResolutionUtils.ScreenCanDarken = false;
                  UIManager.ShowWindow("Prefabs/UI/Live/UILiveWindow");
              });
        }
    }
}
