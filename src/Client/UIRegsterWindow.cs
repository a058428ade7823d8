/*
 * Runs a two-step phone registration window. Step one takes a phone number and a texted code, asks
 * the server to send the code and then to check it. Step two takes a password twice and asks the
 * server to create the account. The type field records the current step and OnNextClick branches
 * on it, while Step keeps that field and the two step panels in agreement. A successful code
 * request starts a once-a-second CoodDown that hides the send button until the countdown ends.
 * Show resets everything back to step one with an empty code.
 */
using Client.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class UIRegsterWindow : UI.WWindow
    {
        private enum REGSTER_TYPE
        {
            Step1,
            Step2,
        }

        /// <summary>
        /// Seconds left before another code may be requested; reset to Global.cooldownTime whenever
        /// a countdown starts or ends.
        /// </summary>
        private int coolDownLastTime = Global.cooldownTime;

        public GameObject objStep1;
        public GameObject objStep2;

        public InputField mobileNumber;
        public InputField codeNumber;
        public InputField passWord;
        public InputField passWordComfire;

        public GameObject sendBtn;
        public GameObject coolDownObj;
        public Text coolDownTime;

        REGSTER_TYPE type = REGSTER_TYPE.Step1;

        public override void Show()
        {
            Clear();
            base.Show();
        }

        void Clear()
        {
            coolDownLastTime = Global.cooldownTime;
            sendBtn.SetActive(true);
            coolDownObj.SetActive(false);
            codeNumber.text = "";
            // Going through Step rather than setting type directly keeps the enum and the visible
            // panel in agreement.
            Step(REGSTER_TYPE.Step1);
        }

        public void OnNextClick()
        {
            if (type == REGSTER_TYPE.Step1)
            {
                if (!ToolsFunctions.IsPhoneNumberValid(mobileNumber.text))
                {
                    Toast.ShowWith(TEXT_TYPE.TEXT_INFO_INPUT_NOTE_RIGHT_PHONENUMBER);
                    return;
                }
                if (string.IsNullOrEmpty(codeNumber.text))
                {
                    Toast.ShowWith(TEXT_TYPE.TEXT_INFO_POP_SERVER_ERROR_20021);
                    return;
                }

                // The step only advances inside the callback, so a rejected code leaves the user
                // on step one with their input intact.
                NLoader.Send(new RegisterCheckVerifyCodeReq(mobileNumber.text, codeNumber.text)
                {
                    callback = (sender) =>
                    {
                        if (!sender.recevieSuccess)
                        {
                            return;
                        }

                        // CancelInvoke stops every pending Invoke on this component, including the
                        // code countdown, once the code is accepted.
                        CancelInvoke();
                        Step(REGSTER_TYPE.Step2);
                    }
                });
            }
            else
            {
                // Matching entries is the only password check made here before the create request
                // is sent.
                if (passWord.text != passWordComfire.text)
                {
                    Toast.ShowWith(TEXT_TYPE.TEXT_INFO_POP_NOTE_TWOPASSWORD_NOT_SAME);
                    return;
                }
                NLoader.Send(new RegisterCreateReq(mobileNumber.text, mobileNumber.text, passWord.text, codeNumber.text)
                {
                    callback = (sender) =>
                    {
                        if (!sender.recevieSuccess)
                        {
                            return;
                        }

                        Hide();
                        Toast.ShowWith(TEXT_TYPE.TEXT_INFO_POP_REGISTE_SUCCESS);
                        // Other listeners learn of the finished registration through the
                        // "register_finished" message, which carries the server's response code.
                        this.AddMessage<int>("register_finished", sender.receiver.code);

                    }
                });
            }
        }

        public void OnSendCodeClick()
        {
            if (!ToolsFunctions.IsPhoneNumberValid(mobileNumber.text))
            {
                Toast.ShowWith(TEXT_TYPE.TEXT_INFO_INPUT_NOTE_RIGHT_PHONENUMBER);
                return;
            }

            NLoader.Send(new RegisterVerifyCodeReq(mobileNumber.text, "1")
            {
                callback = (sender) =>
                {
                    if (!sender.recevieSuccess)
                    {
                        return;
                    }

                    sendBtn.SetActive(false);
                    coolDownObj.SetActive(true);
                    coolDownLastTime = Global.cooldownTime;
                    coolDownTime.text = TextConfig.GetString(TEXT_TYPE.TEXT_INFO_LAST_TIME, coolDownLastTime);
                    // CoodDown is invoked by its name as a string, so renaming the method silently
                    // stops the countdown.
                    InvokeRepeating("CoodDown", 1f, 1f);
                    Toast.ShowWith(TEXT_TYPE.TEXT_INFO_INPUT_NOTE_REGISTER_PHONENUMBER, mobileNumber.text);
                }
            });
        }


        void Step(REGSTER_TYPE type)
        {
            this.type = type;
            objStep1.SetActive(type == REGSTER_TYPE.Step1);
            objStep2.SetActive(type == REGSTER_TYPE.Step2);
        }

        /// <summary>
        /// Called once a second while a countdown runs. With a cooldown of 60, the label starts at
        /// 60 and each call shows one less, 59 down to 1. On the 60th call the counter resets, the
        /// send button returns and all pending invokes on this component are cancelled.
        /// </summary>
        public void CoodDown()
        {
            coolDownLastTime--;
            if (coolDownLastTime <= 0)
            {
                coolDownLastTime = Global.cooldownTime;
                sendBtn.SetActive(true);
                coolDownObj.SetActive(false);
                CancelInvoke();
            }
            else
            {
                coolDownTime.text = TextConfig.GetString(TEXT_TYPE.TEXT_INFO_LAST_TIME, coolDownLastTime);
            }
        }

    }
}
