/*
 * Logs in with an account number and password. CheckUserNamePassWord validates the two fields
 * locally, and OnNextClick sends the login request. The returned token is then used to fetch
 * student and game info before the window hides. Show clears both fields after the base show.
 */
using Client.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class UIUserAccountLoginWindow : UI.WWindow
    {
        public InputField accountName;
        public InputField password;

        UIButtonExtension BackBtn;

        protected override void Init()
        {
            base.Init();
            // Find returns null if the child path is missing, so the prefab must contain
            // Forgot/BackBtn or the GetComponent call throws here.
            BackBtn = transform.Find("Forgot/BackBtn").GetComponent<UIButtonExtension>();

            BackBtn.onClick.AddListener(() =>
            {
                ToBack();
            });
        }


        public override void Show(object param)
        {
            base.Show(param);
            Clear();
        }

        void Clear(){
            accountName.text = "";
            password.text = "";
        }

        bool CheckUserNamePassWord()
        {
            if (string.IsNullOrEmpty(accountName.text))
            {
                Toast.Show(TextConfig.GetString(TEXT_TYPE.TEXT_INFO_USER_NAME_EMPTY));
                return false;
            }
            if (string.IsNullOrEmpty(password.text))
            {
                Toast.Show(TextConfig.GetString(TEXT_TYPE.TEXT_INFO_PASS_WORD_EMPTY));
                return false;
            }
            // Account names must be 9 or 10 characters and passwords 6 to 18. For example, an
            // 8-character account name fails here even though it passed the empty check.
            if (accountName.text.Length < 9 || accountName.text.Length > 10)
            {
                Toast.Show(TextConfig.GetString(TEXT_TYPE.TEXT_INFO_USER_NAME_ERROR));
                return false;
            }
            if (password.text.Length < 6 || password.text.Length > 18)
            {
                Toast.Show(TextConfig.GetString(TEXT_TYPE.TEXT_INFO_PASS_WORD_ERROR));
                return false;
            }
            return true;
        }

        public void OnNextClick()
        {
            if (!CheckUserNamePassWord())
                return;
            var req = new StudentNoLoginReq(accountName.text, password.text);
            req.callback = (sender) =>
            {
                if (!sender.recevieSuccess)
                {
                    return;
                }

                var data = req.receiver.weixinLoginData;
                // The window hides only when the follow-up info request calls back, not when the
                // login itself succeeds.
                TSingleton<CommonNetRequest>.Singleton.REQStudentAndGameInfo(data.token, () =>
                {
                    CancelInvoke();
                    Hide();
                });

            };
            NLoader.Send(req);
        }
    }
}
