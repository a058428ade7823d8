/*
 * Builds a share picture by pasting the player's head image and rendered text onto a background
 * picture chosen by share type. It then saves the result as a JPG in the temp path, closes the
 * window and starts the share. Every step runs in an async callback: Show loads the background, a
 * Combine method loads the head photo if there is one, TextToTexture renders text to a file, and
 * that file is loaded into tempImage and pasted at a fixed offset. The invite type repeats the
 * text stage a second time, for a greeting line, before saving. tempImage is a scratch image
 * reused for each rendered text.
 */
using System;
using System.IO;
using Chinar;
using Client.Resource;
using Client.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class UIShareWindow : WWindow
    {
        [SerializeField]
        private Image tempImage;
        [SerializeField]
        private CircleImage headCircleImage;
        [SerializeField]
        private Image headIconImage;
        [SerializeField]
        private Image headIconBGImage;
        [SerializeField]
        private Image mainBgImage;
        [SerializeField]
        private Text m_name;
        [SerializeField]
        private Text m_text;
        /// <summary>
        /// Set in Show. Its shareType selects the background and both composition paths, and is
        /// part of the saved file name.
        /// </summary>
        private ShareDesParam m_ShareDesParam;
        /// <summary>
        /// Life layout: head image at (21, 28) and invite code at (276, 57), then save and share.
        /// </summary>
        private void CombineLifeImage()
        {
            PlayerSetting playerSetting = DataManager.Singleton.GetData<PlayerSetting>();
            if (playerSetting == null)
            {
                return;
            }
            // Final stage. Combine returns a new texture, which becomes mainBgImage's sprite and
            // is also what is written to disk.
            Action actionCombineAddText = () => {
                tempImage.SetNativeSize();
                Texture2D newTexture2D = TextureUtils.Combine(mainBgImage.sprite.texture, tempImage.sprite.texture, 276, 57);
                mainBgImage.sprite = Sprite.Create(newTexture2D, new Rect(0, 0, newTexture2D.width, newTexture2D.height), new Vector2(0, 0));
                string FileName = StringUtils.LinkText(new string[]
				{
					playerSetting.playerData.HeadPhoto,
					playerSetting.playerData.UserName,
					m_ShareDesParam.shareType.ToString()
				});
                // The file name is the hash of head photo URL, user name and share type joined
                // together, so within one run the same player and type always write to the same
                // file.
                var filePath1 = PathUtils.CombinePath(PathUtils.TempPath, FileName.GetHashCode().ToString());
                FileUtils.WriteAllBytes(filePath1, newTexture2D.EncodeToJPG());
                ToBack();
                UITools.ShareByType(m_ShareDesParam.shareType, "", "", "");
            };
            // TextToTexture hands back a file path. Loading that path into tempImage then runs the
            // paste stage.
            Action<string> activeAddText = (filePath) => {
                LogManager.Log(filePath);
                RTexture.Singleton.LoadFromUrl(filePath, tempImage, this, null, actionCombineAddText);
            };

            // With a head photo, the downloaded image is shown through the circle image. Without
            // one, the square headIconImage keeps its current sprite and is composed the same way.
            if(!string.IsNullOrEmpty(playerSetting.playerData.HeadPhoto))
            {
                RTexture.Singleton.LoadFromUrl(playerSetting.playerData.HeadPhoto, headIconImage, this, null, () => {
                    ToolsFunctions.SetActive(headIconImage.gameObject, false);
                    ToolsFunctions.SetActive(headCircleImage.gameObject, true);
                    headCircleImage.sprite = headIconImage.sprite;
                    TextureScale.Bilinear(headIconImage.sprite.texture, 128, 128);
                    TextureUtils.Combine(headIconImage.sprite.texture, headIconBGImage.sprite.texture, 0, 0);
                    TextureUtils.Combine(mainBgImage.sprite.texture, headCircleImage.sprite.texture, 21, 28);
                    TextToTexture.Create(26, string.Format("<color=#F86F7DFF>{0}</color>", playerSetting.playerData.InviteCode), activeAddText);
                });
            }
            else
            {
                ToolsFunctions.SetActive(headIconImage.gameObject, true);
                ToolsFunctions.SetActive(headCircleImage.gameObject, false);
                TextureScale.Bilinear(headIconImage.sprite.texture, 128, 130);
                TextureUtils.Combine(headIconImage.sprite.texture, headIconBGImage.sprite.texture, 0, 0);
                TextureUtils.Combine(mainBgImage.sprite.texture, headIconImage.sprite.texture, 21, 28);
                TextToTexture.Create(26, string.Format("<color=#F86F7DFF>{0}</color>", playerSetting.playerData.InviteCode), activeAddText);
            }
        }
        /// <summary>
        /// Invite layout: invite code at (276, 57), then a greeting with the user name at (104,
        /// 246), then save and share. The actions are declared last stage first because each one
        /// captures the next.
        /// </summary>
        private void CombineInviteImage()
        {
            PlayerSetting playerSetting = DataManager.Singleton.GetData<PlayerSetting>();
            if (playerSetting == null)
            {
                return;
            }
            Action actionCombineAddName = () => {
                tempImage.SetNativeSize();
                Texture2D newTexture2D = TextureUtils.Combine(mainBgImage.sprite.texture, tempImage.sprite.texture, 104, 246);
                mainBgImage.sprite = Sprite.Create(newTexture2D, new Rect(0, 0, newTexture2D.width, newTexture2D.height), new Vector2(0, 0));
                    string FileName = StringUtils.LinkText(new string[]
				{
					playerSetting.playerData.HeadPhoto,
					playerSetting.playerData.UserName,
					m_ShareDesParam.shareType.ToString()
				});
                var filePath1 = PathUtils.CombinePath(PathUtils.TempPath, FileName.GetHashCode().ToString());
                FileUtils.WriteAllBytes(filePath1, newTexture2D.EncodeToJPG());
                ToBack();
                UITools.ShareByType(m_ShareDesParam.shareType, "", "", "");
            };
            Action<string> activeAddName = (filePath) => {
                LogManager.Log(filePath);
                RTexture.Singleton.LoadFromUrl(filePath, tempImage, this, null, actionCombineAddName);
            };

            // Middle stage: pastes the invite code, then renders the greeting text. Its callback
            // leads to actionCombineAddName, which saves and shares.
            Action actionCombineAddText = () => {
                tempImage.SetNativeSize();
                Texture2D newTexture2D = TextureUtils.Combine(mainBgImage.sprite.texture, tempImage.sprite.texture, 276, 57);
                mainBgImage.sprite = Sprite.Create(newTexture2D, new Rect(0, 0, newTexture2D.width, newTexture2D.height), new Vector2(0, 0));
                TextToTexture.Create(30, string.Format("<color=#40B3E1FF>我是<color=#FF8D39FF>{0}</color>,我在星火学堂学编程,\n快来和我一起边学边玩吧～</color>", playerSetting.playerData.UserName), activeAddName);
            };
            Action<string> activeAddText = (filePath) => {
                LogManager.Log(filePath);
                RTexture.Singleton.LoadFromUrl(filePath, tempImage, this, null, actionCombineAddText);
            };

            if (!string.IsNullOrEmpty(playerSetting.playerData.HeadPhoto))
            {
                RTexture.Singleton.LoadFromUrl(playerSetting.playerData.HeadPhoto, headIconImage, this, null, () => {
                    ToolsFunctions.SetActive(headIconImage.gameObject, false);
                    ToolsFunctions.SetActive(headCircleImage.gameObject, true);
                    TextureScale.Bilinear(headIconImage.sprite.texture, 128, 130);
                    TextureUtils.Combine(headIconImage.sprite.texture, headIconBGImage.sprite.texture, 0, 0);
                    TextureUtils.Combine(mainBgImage.sprite.texture, headIconImage.sprite.texture, 21, 28);
                    TextToTexture.Create(26, string.Format("<color=#F86F7DFF>{0}</color>", playerSetting.playerData.InviteCode), activeAddText);
                });
            }
            else
            {
                ToolsFunctions.SetActive(headIconImage.gameObject, true);
                ToolsFunctions.SetActive(headCircleImage.gameObject, false);
                TextureScale.Bilinear(headIconImage.sprite.texture, 128, 130);
                TextureUtils.Combine(headIconImage.sprite.texture, headIconBGImage.sprite.texture, 0, 0);
                TextureUtils.Combine(mainBgImage.sprite.texture, headIconImage.sprite.texture, 21, 28);
                TextToTexture.Create(26, string.Format("<color=#F86F7DFF>{0}</color>", playerSetting.playerData.InviteCode), activeAddText);
            }
        }
        
        /// <summary>
        /// The parameter must be a ShareDesParam, or the window shows with nothing built. LEVEL and
        /// unknown types also build nothing.
        /// </summary>
        public override void Show(object param)
        {
            base.Show(param);
            m_ShareDesParam = param as ShareDesParam;
            if(m_ShareDesParam == null)
            {
                return;
            }
            switch (m_ShareDesParam.shareType)
            {
                case SHARETYPE.INVITE:
                    var inviteData = GameData.playerInfoData.GetShareImageDataByType("invite");
                    // SetNativeSize runs before composing so the image matches the downloaded
                    // texture's pixel size. The failure callback is empty, so a failed download
                    // stops the chain.
                    RTexture.Singleton.LoadFromUrl(inviteData.url, mainBgImage, this, () => { }, () => {
                        mainBgImage.SetNativeSize();
                        CombineInviteImage();
                    }); 
                    break;
                case SHARETYPE.LIFE:
                    var lifeData = GameData.playerInfoData.GetShareImageDataByType("life");
                    RTexture.Singleton.LoadFromUrl(lifeData.url, mainBgImage, this, () => { }, () => {
                        mainBgImage.SetNativeSize();
                        CombineLifeImage();
                    });
                    break;
                case SHARETYPE.LEVEL:
                    break;
                default:
                    break;
            }

        }

    }
}
