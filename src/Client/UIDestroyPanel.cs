/*
 * Runs the account-deletion confirmation. On show it locks the confirm button and counts down from
 * 15 seconds, then unlocks it at zero. Confirming sends DelAccountReq. On success, OnDeleteAck
 * hides the settings window and clearData wipes saved player settings, cached map levels, global
 * state and the WeChat authorization. When the current scene is Begin, clearData then returns to
 * the Login scene through the loading window.
 */
using Client.Framework;
using Client.UI;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Client
{
    public class UIDestroyPanel : WWindow
    {
        [SerializeField]private Text coolDownText;
        [SerializeField]private UIButtonExtension coolDownBtn;
        private int time = 15;
        private PlayerSetting setting;
        private uint mtimerID;

        protected override void OnShow()
        {
            base.OnShow();
            coolDownBtn.enabled = false;
            time = 15;
            // Removing any earlier timer first stops a panel that is shown again from running two
            // countdowns on the same time field.
            TimeTaskManager.DelTimer(mtimerID);
            mtimerID = TimeTaskManager.AddTimer(0, 1000, () => {
                // Pre-decrement: the first tick takes time from 15 to 14 and shows "(14s)". The
                // label counts down to 1, and the fifteenth tick unlocks the button and stops the
                // timer.
                if ((--time) <= 0)
                {
                    coolDownBtn.enabled = true;
                    coolDownText.text = string.Format("继续注销");
                    TimeTaskManager.DelTimer(mtimerID);
                }
                else
                {
                    coolDownText.text = string.Format("继续注销({0}s)",time);
                }
            });
            // clearData uses this reference and skips the settings wipe when it is null.
            setting = DataManager.Singleton.GetData<PlayerSetting>();
        }

        protected override void OnHide()
        {
            base.OnHide();
            // Stopping the timer here keeps its callback from updating the label after the panel
            // is hidden.
            TimeTaskManager.DelTimer(mtimerID);
        }

        //注销账号
        public void OnDestroyClick()
        {
            string user_token = setting.playerData.UserToken;
            var req = new DelAccountReq();
            req.callback = new RequestCallback(OnDeleteAck);
            NLoader.Send(req);
        }

        private void OnDeleteAck(NHSender sender)
        {
            if (sender.recevieSuccess)
            {
                Toast.ShowWith("注销成功");
                UIManager.HideWindow("Prefabs/UI/Main/UISettingPanel");
                clearData();
            }
            else
            {
                Toast.ShowWith("注销失败");
            }
        }
        public void clearData()
        {
            if (setting != null)
            {
                setting.Clear();
                DataManager.Singleton.SaveData<PlayerSetting>();
            }
            if (GameData.mapData != null && GameData.mapData.cacheMapLevelList != null)
            {
                GameData.mapData.cacheMapLevelList.Clear();
            }
            Global.Clear();
            //清空和微信相关的授权信息
            WeiXinUtl.Singleton.WXCancelAuthorize();

            this.AddMessage<int>("gorgotmm_finished", 1);

            ToBack();
            //通知登录界面退出登录
            if (Scene.Singleton.SceneName.Equals(SceneType.Begin.ToString()))
            {
                // loadSuc is passed to the loading window as its parameter. When it runs, it loads
                // the loading bundle and only then hides the main HUD and switches to the Login
                // scene.
                System.Action loadSuc = () =>
                {
                    HashSet<BundleType> bundleTypes = new HashSet<BundleType>();
                    bundleTypes.Add(BundleType.loading);
                    ResourceLoader.Singleton.LoadDynamicBundles(bundleTypes, () =>
                    {
                        UIManager.HideWindow("Prefabs/UI/Main/UIMainHudWindow");
                        UnityEngine.SceneManagement.SceneManager.LoadScene(SceneType.Login.ToString());
                    });
                };
                UIManager.ShowWindow("Prefabs/UI/Common/UILoadingWindow", loadSuc);
            }
        }

    }
}
