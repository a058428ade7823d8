/*
 * One banner page. SetItemData loads the banner image from its URL into the RawImage, and a click
 * on the icon stops all background music and opens the banner URL as an in-app web page, passing
 * the user token with it.
 */
using UnityEngine;
using UnityEngine.UI;
using SuperScrollView;
using Client.Framework;

namespace Client
{
    public class WCBannerItem : Client.UI.WObject
    {
        UIButtonExtension uIButton;
        RawImage mRawImage;
        WCBannerListData m_bannerData;
        protected override void Init()
        {
            base.Init();

            uIButton = transform.Find("icon").GetComponent<UIButtonExtension>();
            UITools.AddListenerAndVoice(uIButton, () =>
            {
                PlayerSetting playerSetting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
                // The parameters are the banner URL, the literal "token" and the player's stored
                // user token, opened in landscape with audio played on exit.
                WebUrlParam param = new WebUrlParam()
                {
                    m_params = new string[]{
                          m_bannerData.url,
                          "token",
                          playerSetting.playerData.UserToken
                     },
                    isProtrait = false,
                    isExitNeedPlayAudio = true,
                };
                SingletonMono<AudioManager>.Singleton.StopAllBgm(false);
                OpenH5Page(param);
            });

            mRawImage = transform.Find("icon").GetComponent<RawImage>();
        }

        void OnItemClickCallBack()
        {
            SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.GAME_START_MAIN_BG);
        }

        public void SetItemData(WCBannerListData data)
        {
            // Skipped while the item is inactive. m_bannerData then keeps the previous banner, and
            // a click opens that banner's URL.
            if (!activeInHierarchy)
            {
                return;
            }
            m_bannerData = data;
            if (m_bannerData == null) { return; }

            // The image is requested at the RawImage's rect size, truncated to whole pixels.
            TSingleton<Resource.RTexture>.Singleton.LoadFromUrl(m_bannerData.image, mRawImage, (int)mRawImage.rectTransform.sizeDelta.x, (int)mRawImage.rectTransform.sizeDelta.y, this,()=> { });
        }
    }
}
