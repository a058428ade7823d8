/*
 * Lets the player edit their own profile: display name, a parent mobile number, sex via two
 * toggles, and a head photo picked from the device album. Show clears the inputs and fills labels,
 * toggles and the avatar from the stored PlayerSetting and the cached profile response. On
 * confirm, OnSureClick validates input and collects changed fields into instance fields; with a
 * newly picked photo it first fetches an upload token, uploads the JPEG and only then sends the
 * modify request with the resulting URL, otherwise it sends the modify request at once. A
 * successful reply writes the values back into local player data, saves them, broadcasts update
 * messages and closes.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.UI;

using System;
using Client.Framework;
using Client.Messaging;
using DG.Tweening;
using Client.NativePlugin;

namespace Client
{
    public class UIInfoEditorPanel : WWindow
    {

        [SerializeField]
        private ToggleGroup toggleGroup;

        [SerializeField]
        private Toggle toggle1;

        [SerializeField]
        private Toggle toggle2;

        [SerializeField]
        private InputField nameInput;

        [SerializeField]
        private InputField mobileInput;

        [SerializeField]
        private Text mobileText;

        [SerializeField]
        private Text desc;

        [SerializeField]
        private Image rawImage;

        [SerializeField]
        private Text placeholderText;

        GameObject mManHideGo;
        GameObject mManShowGo;

        GameObject mWomenHideGo;
        GameObject mWomenShowGo;
        /// <summary>
        /// JPEG bytes of the picked photo; null means no new photo, and that decides in OnSureClick
        /// whether an upload runs first.
        /// </summary>
        byte[] m_imageData;
        /// <summary>
        /// Set only while a toggle in the group is on; otherwise it keeps its previous value, 0 at
        /// first, and that value is what gets sent.
        /// </summary>
        private int sex;
        protected override void Init()
        {
            base.Init();
            // Each change is passed through CheckStringLength with the field's characterLimit and
            // the result is written back into the field.
            nameInput.onValueChanged.AddListener((string inputValue) => {
                nameInput.text = ToolsFunctions.CheckStringLength(inputValue, nameInput.characterLimit);
            });
            mobileInput.onValueChanged.AddListener((string inputValue) => {
                mobileInput.text = ToolsFunctions.CheckStringLength(inputValue, mobileInput.characterLimit);
            });
            // Each toggle needs child objects named 'hide' and 'show'; Find returns null for a
            // missing child, and reading gameObject from that null throws during Init.
            mManHideGo = toggle1.transform.Find("hide").gameObject;
            mManShowGo = toggle1.transform.Find("show").gameObject;
            mWomenHideGo = toggle2.transform.Find("hide").gameObject;
            mWomenShowGo = toggle2.transform.Find("show").gameObject;
            toggle1.onValueChanged.AddListener(OnChangeToggle1);
            toggle2.onValueChanged.AddListener(OnChangeToggle2);
        }

        public override void Show(object param)
        {
            // Clearing the pending photo first means a photo picked during an earlier opening is
            // not uploaded on the next confirm.
            this.m_imageData = null;
            base.Show(param);
            nameInput.text = "";
            mobileInput.text = "";
            InitPlayerUI();
        }

        /// <summary>
        /// Keeps exactly one of the toggle's 'show' and 'hide' children visible for its state;
        /// OnChangeToggle2 does the same for the second toggle.
        /// </summary>
        public void OnChangeToggle1(bool isselet)
        {
            if (isselet)
            {
                this.mManShowGo.SetActive(true);
                this.mManHideGo.SetActive(false);

            }
            else {
                this.mManShowGo.SetActive(false);
                this.mManHideGo.SetActive(true);
            }
        }

        public void OnChangeToggle2(bool isselet)
        {
            if (isselet)
            {
                this.mWomenShowGo.SetActive(true);
                this.mWomenHideGo.SetActive(false);
            }
            else
            {
                this.mWomenShowGo.SetActive(false);
                this.mWomenHideGo.SetActive(true);
            }
        }

        public void InitPlayerUI()
        {
            // The placeholder starts as a default text and is replaced below by the stored user
            // name when one exists.
            placeholderText.text = TextConfig.GetString(TEXT_TYPE.BRATEBEX_CODE);
            PlayerSetting data = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            // Without a PlayerSetting nothing else is filled, so the toggles and avatar keep their
            // previous state.
            if (data == null)
            {
                return;
            }
            if (GameData.playerInfoData != null && GameData.playerInfoData.userProfileRsp != null)
            {
                // isPurchase 0 shows the service-number hint; any other value shows the contact
                // text with the MasterWeixin value formatted in.
                if (GameData.playerInfoData.userProfileRsp.isPurchase == 0)
                {
                    desc.text = TextConfig.GetString(TEXT_TYPE.TEXT_INFO_SERVICE_NUMBER);
                }
                else
                {
                    desc.text = string.Format(TextConfig.GetString(TEXT_TYPE.TEXT_INFO_CONNECT_MASTER), data.playerData.MasterWeixin);
                }
                this.mobileText.enabled = true;
                mobileText.text = string.IsNullOrEmpty(data.playerData.ParentMobile) ? "" : data.playerData.ParentMobile;

            }
            if (!string.IsNullOrEmpty(data.playerData.UserName))
            {
                placeholderText.text = data.playerData.UserName;
            }
            // Sex 1 turns on the first toggle, 2 the second and 0 clears both; a missing profile
            // gives -1, which, like any other value, matches no case and leaves the toggles as
            // they were.
            switch (GameData.playerInfoData?.userProfileRsp?.sex ?? -1)
            {
                case 0:
                    this.toggle1.isOn = false;
                    this.toggle2.isOn = false;
                    break;
                case 1:
                    this.toggle1.isOn = true;
                    this.toggle2.isOn = false;
                    break;
                case 2:
                    this.toggle1.isOn = false;
                    this.toggle2.isOn = true;
                    break;

            }
            // m_url remembers the last photo URL loaded here, so the avatar is hidden and reloaded
            // only when the stored HeadPhoto differs from it.
            if (!this.m_url.Equals(data.playerData.HeadPhoto))
            {
                ToolsFunctions.SetActive(rawImage.gameObject, false);
                UITools.SetHeadImgByURL(data.playerData.HeadPhoto, this.rawImage, this, null);
                this.m_url = data.playerData.HeadPhoto;
            }

        }
        public void OnSureClick()
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_INFO_EDIT_MODIFY_CLICK);
            // Tourist accounts get a toast and submit nothing.
            if (Global.IsTourist)
            {
                Toast.Show(TextConfig.GetString(TEXT_TYPE.TEXT_INFO_TOURIST));
                return;
            }
            // The number is validated only when the profile's isBuyBind is non-zero and something
            // was typed; an empty field always passes.
            if (GameData.playerInfoData != null && GameData.playerInfoData.userProfileRsp != null
                && !GameData.playerInfoData.userProfileRsp.isBuyBind.Equals(0) && !string.IsNullOrEmpty(mobileInput.text)
                && !ToolsFunctions.IsPhoneNumberValid(mobileInput.text))
            {
                Toast.Show(TextConfig.GetString(TEXT_TYPE.TEXT_INFO_INPUT_NOTE_RIGHT_PHONENUMBER));
                return;
            }
            // The active toggle named 'Toggle1' means sex 1 and any other active toggle means 2.
            foreach (var item in toggleGroup.ActiveToggles())
            {
                if (item.isOn)
                {
                    if (item.name.Equals("Toggle1"))
                    {
                      
                        this.sex = 1;
                    }
                    else {
                        this.sex = 2;
                    }
                }
            }
            // Name and mobile are copied into the request fields only when non-empty and different
            // from the stored player data; otherwise those fields keep what they held before,
            // empty at first.
            if (!string.IsNullOrEmpty(nameInput.text) && !TSingleton<DataManager>.Singleton.playerData.UserName.Equals(nameInput.text))
            {
                this.userName = nameInput.text;
            }
            if (!string.IsNullOrEmpty(mobileInput.text) && !TSingleton<DataManager>.Singleton.playerData.ParentMobile.Equals(mobileInput.text))
            {
                this.m_mobile = mobileInput.text;
            }
            // With a new photo the modify request waits until the upload inside the token request
            // finishes; without one, url keeps whatever an earlier upload set, empty at first.
            if (this.m_imageData != null)
            {
                this.REQGetQiniuUpToken(this.m_imageData);
            }
            else
            {
                this.REQModify(userName, sex, url, m_mobile);
            }
        }
        private string userName = "";
        private string url = "";
        private string m_url = "";
        private string m_mobile = "";
        private string m_local_filename;

        public void OnSwithPhotoClick()
        {
            NativePlugins.mediaLibrary.PickImageFromALBUM((Client.NativePlugin.ePickImageFinishReason reson, Texture2D image) =>
            {
                // A non-zero finish reason returns without changing the preview or the pending
                // bytes.
                if (reson != 0)
                {
                    return;
                }
                 // The preview shows the full-size picked texture, while the bytes kept for upload
                 // come from a half-scale copy encoded as JPEG.
                 Sprite met = Sprite.Create(image, new Rect(0.0f, 0.0f, image.width, image.height), new Vector2(0.5f, 0.5f));
                this.rawImage.sprite = met;
                image = this.PsTexture(image, 0.5f, new Color());
                this.m_imageData = image.EncodeToJPG();
            });           
        }

        /// <summary>
        /// 图片处理 大小翻倍与 增减亮度
        /// </summary>
        /// <param name="source"></param>
        /// <param name="scale"></param>
        /// <param name="filterColor"></param>
        /// <returns></returns>
        private Texture2D PsTexture(Texture2D source, float scale = 1, Color filterColor = new Color())
        {
            // The target size is the source size times scale, truncated to int; for example, a
            // 1000x750 source at 0.5 gives 500x375.
            Texture2D temp = new Texture2D((int)(source.width * scale), (int)(source.height * scale), source.format, false);
            // Every source pixel is sampled and written to its scaled position, so below scale 1
            // several source pixels land on the same target pixel and the last one written wins;
            // filterColor is added to each sampled colour.
            for (int i = 0; i < source.height; i++)
            {
                for (int j = 0; j < source.width; j++)
                {
                    Color color = source.GetPixelBilinear((float)j / source.width, (float)i / source.height);
                    color += filterColor;
                    temp.SetPixel((int)(j * scale), (int)(i * scale), color);
                }
            }
            // Apply commits the SetPixel writes before the texture is returned for encoding.
            temp.Apply();
            return temp;
        }
        private void REQModify(string useName, int sexP, string photoUrl, string parentMobile)
        {
            // Sex is sent as a string, with an empty string in the fourth argument.
            ModifyInfoReq req = new ModifyInfoReq(useName, photoUrl, sexP.ToString(), "", parentMobile);
            req.callback = delegate (NHSender sender)
            {
                // On failure only code -1 opens the name-error dialog: confirming resends this
                // same request object, so this callback runs again, and the other button closes
                // the window. Other failure codes only record the event and leave the window open.
                if (!req.recevieSuccess)
                {
                    DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_INFO_EDIT_MODIFY_FAIL_CALLBACK);
                    if (sender.receiver.code == -1)
                    {
                        DialogBoxNew.ShowWith(DIALOG_TYPE.CHANGE_NAME_ERROR, delegate (DIALOG_BOTTON_TYPE buttonType, object[] param)
                        {
                            if (buttonType == DIALOG_BOTTON_TYPE.CONFIRM)
                            {
                                NLoader.Send(req);
                            }
                            else
                            {
                                ToBack();
                            }
                        }, new object[0]);
                    }
                }
                else
                {
                    // Local data is updated from the input fields rather than from the request
                    // arguments, and only where a field is non-empty.
                    PlayerData playerData = TSingleton<DataManager>.Singleton.playerData;
                    playerData.Sex = sexP;
                    if (!string.IsNullOrEmpty(nameInput.text))
                    {
                        playerData.UserName = nameInput.text;

                    }
                    if (!string.IsNullOrEmpty(mobileInput.text))
                    {
                        playerData.ParentMobile  = mobileInput.text;
                    }
                    if (!string.IsNullOrEmpty(photoUrl))
                    {
                        LogManager.Log("新头像地址 :" + photoUrl);
                        playerData.HeadPhoto = photoUrl;
                        // The editor's current sprite is stored under the URL string's hash code
                        // unless that key already has an entry.
                        int key = photoUrl.GetHashCode();
                        if (!GameData.playerInfoData.IsHaveSave(key))
                        {
                            GameData.playerInfoData.SetHeadImage(key, rawImage.sprite);
                        }
                        // update_userIcon is what UIPlayerInfoPanel listens for to reload its
                        // avatar.
                        AddMessage("update_userIcon", photoUrl);
                    }
                    GameData.playerInfoData.userProfileRsp.sex = sexP;
                    TSingleton<DataManager>.Singleton.SaveData<PlayerSetting>(false);
                    DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_INFO_EDIT_MODIFY_SUCCESS_CALLBACK);
                    Toast.Show("修改成功");
                    // update_userName is sent with the sex value as its int payload.
                    AddMessage("update_userName", sexP);
                    ToBack();
                }
            };
            NLoader.Send(req);
        }

        private void REQGetQiniuUpToken(byte[] imgData)
        {
            GetQiniuUpTokenReq req = new GetQiniuUpTokenReq();
            req.callback = delegate (NHSender sender)
            {
                if (!req.recevieSuccess)
                {
                }
                else
                {
                    System.Random rand1 = new System.Random();
                    DateTime currentDate = DateTime.UtcNow;
                    // The object key joins the floored epoch seconds, the user id and a random
                    // number, as '<seconds>_<id>_<random>.jpg', so repeated uploads by one user
                    // are unlikely to share a name.
                    string key = $"{ConvertToAppleTimeStamp(currentDate)}_{TSingleton<DataManager>.Singleton.playerData.UserId}_{rand1.Next()}.jpg";
                    NativePlugins.mediaLibrary.PickUploadImage(imgData, key, req.receiver.upToken, (bool isfinish) =>
                    {

                        // The modify request is sent only after a finished upload, with url set to
                        // the returned domain, '/' and the key; an unfinished upload sends
                        // nothing.
                        if (isfinish)
                        {
                            url = req.receiver.domain + "/" + key;
                            REQModify(userName, sex, url, m_mobile);
                        }
                    });
                }
            };
            NLoader.Send(req);
        }
        /// <summary>
        /// Returns the whole seconds from the fixed epoch built below to the given time, rounded
        /// down.
        /// </summary>
        double ConvertToAppleTimeStamp(DateTime date)
        {
            DateTime appleEpoch = new DateTime(2001, 1, 1);
            TimeSpan timeSpan = date - appleEpoch;
            return System.Math.Floor(timeSpan.TotalSeconds);
        }
        /// <summary>
        /// The inputs are cleared on hide and destroy as well as on show, so typed text does not
        /// carry over to the next opening.
        /// </summary>
        public override void Hide()
        {
            nameInput.text = "";
            mobileInput.text = "";
            base.Hide();
        }
        protected override void OnDestroy()
        {
            nameInput.text = "";
            mobileInput.text = "";
            base.OnDestroy();
        }

    }
}
