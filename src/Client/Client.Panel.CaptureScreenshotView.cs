/*
 * Builds a share card showing the player's name, invite code and optional avatar, captures the
 * on-screen background area into a JPEG under the persistent data path, and hands that file to the
 * share SDK when a platform button is pressed. Show fills the texts, registers the share result
 * handler, then starts the capture either at once or after the avatar finishes loading, so that
 * the avatar is in the picture. The file path is the shared state between the two halves:
 * OnShareClick sends whatever file the last capture wrote. A successful share reports to the
 * server and closes the window, while failure and cancel only log.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Client.Framework;
using Client.Resource;
using Client.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using cn.sharesdk.unity3d;

namespace Client
{
public class CaptureScreenshotView : WWindow
{
    [SerializeField] private Text m_name;
    [SerializeField] private Text m_text;
    [SerializeField] private Image rawImage;
    [SerializeField] private CircleImage cirlcleImage;
    public Image maskImage;
    public Image bgImage;

    public GameObject wxbtn;
    public GameObject wxfbtn;
    public GameObject qqbtn;
    public GameObject zonebtn;
    public GameObject shareTitle;

    public override void Show(object param)
    {
        base.Show(param);
        // On iOS delivery builds, buttons for share apps that are not installed are hidden, and
        // the title is hidden too when neither app is present; other builds keep every button.
        if (Global.IsDeliverIOS)
        {
            if(!ShareManeger.HasInstalled_WX())
            {
                ToolsFunctions.SetActive(wxbtn, false);
                ToolsFunctions.SetActive(wxfbtn, false);
            }
            if (!ShareManeger.HasInstalled_QQ())
            {
                ToolsFunctions.SetActive(qqbtn, false);
                ToolsFunctions.SetActive(zonebtn, false);
            }
            if (!ShareManeger.HasInstalled_WX() && !ShareManeger.HasInstalled_QQ())
            {
                ToolsFunctions.SetActive(shareTitle, false);
            }
        }

        DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_SHARE_LOAD);
        // The handler is set on the object named "ShareSDK" each time the window shows, replacing
        // any earlier handler, so share results come back to this window.
        GameObject.Find("ShareSDK").GetComponent<ShareSDK>().shareHandler = OnShareResultHandler;

        m_name.text = TextConfig.GetString(TEXT_TYPE.BRATEBEX_CODE);

        var play = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
        // Without player settings the method returns before any capture, so no new screenshot is
        // written for this showing.
        if (play == null)
        {
            return;
        }
        ToolsFunctions.SetUserName(play.playerData.UserName, m_name, 10);
        m_text.text = play.playerData.InviteCode;
        if (!string.IsNullOrEmpty(play.playerData.HeadPhoto))
        {
            // The capture starts only from the load callback, after the avatar sprite has been
            // copied into the circular image and the raw image hidden, so the circle is what gets
            // captured.
            TSingleton<RTexture>.Singleton.LoadFromUrl(play.playerData.HeadPhoto, rawImage, this, null, () =>
            {
                cirlcleImage.sprite = rawImage.sprite;
                ToolsFunctions.SetActive(rawImage.gameObject, false);
                StartCoroutine(CaptureScreen());
            });
        }
        else
        {
            StartCoroutine(CaptureScreen());
        }
    }

    private IEnumerator CaptureScreen()
    {
        var windowWidth = cachedTransform.rect.width;
        var windowHeight = cachedTransform.rect.height;
        var rect = bgImage.GetComponent<RectTransform>();
        float imageWidth = bgImage.mainTexture.width;
        float imageHeigh = bgImage.mainTexture.height;
        var canvas = GetComponentInParent<Canvas>();

        // The mask colour is forced to white for the capture, and the saved colour is put back
        // once the file is written.
        var c = maskImage.color;
        maskImage.color = Color.white;

        // ReadPixels copies from the rendered frame, so it has to wait until this frame has
        // finished rendering.
        yield return new WaitForEndOfFrame();

        // ratio converts canvas units to screen pixels. Example: a window height of 1334 on a
        // 2668-pixel screen gives 0.5, and a 600x900 background texture then gives hh = 1800 and
        // ww = 600 / 900 * 1800 = 1200.
        var ratio = windowHeight / Screen.height;

        int hh = Mathf.FloorToInt(imageHeigh / ratio);
        int ww = Mathf.FloorToInt(imageWidth / imageHeigh * hh);

        // The region is centred on the background's screen position: with a centre of (1000, 1400)
        // and the sizes above, startX = 400 and startY = 500.
        var pos = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, rect.position);
        var startX = Mathf.CeilToInt(pos.x - ww * 0.5f);
        var startY = Mathf.CeilToInt(pos.y - hh * 0.5f);

        var newTex = new Texture2D(ww, hh, TextureFormat.RGB24, false);

        //把一部分的指定像素点copy到纹理里
        newTex.ReadPixels(new Rect(startX, startY, ww, hh), 0, 0, false);
        newTex.Apply(); // 实施保存像素信息

        //把图片保存到本地路径
        var valuebyte = newTex.EncodeToJPG();

        // The same file is overwritten on every capture, and OnShareClick sends this exact path.
        System.IO.File.WriteAllBytes(Application.persistentDataPath + "/ScreenShot.jpg", valuebyte);

        maskImage.color = c;
    }

    private void OnShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            LogManager.Log("hpinfo share succ！");
            print(MiniJSON.jsonEncode(result));
            TSingleton<CommonNetRequest>.Singleton.REQShare();
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_SHARE_SUCCESS_CALLBACK);
            ToBack();
        }
        else if (state == ResponseState.Fail)
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_SHARE_FAIL_CALLBACK);
            LogManager.Log("hpinfo share fail！");
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
            LogManager.Log("hpinfo share cancel");
        }
    }

    public void OnShareClick(int index)
    {
        // index is the PlatformType value set on the button; values outside the four cases record
        // nothing but still reach the share call.
        switch ((PlatformType)index) {
            case PlatformType.WeChat:
                DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_SHARE_WECHAT_CLICK);
            break;
            case PlatformType.WeChatMoments:
                DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_SHARE_MOMENTS_CLICK);
            break;
            case PlatformType.QQ:
                DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_SHARE_QQ_CLICK);
            break;
            case PlatformType.QZone:
                DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_SHARE_QQZONE_CLICK);
            break;
        }
        ShareManeger.ShareImageByPlatform((PlatformType)index, TextConfig.GetString(TEXT_TYPE.BRATEBEX_CODE), "http://app.codeshare.example/codebox/", Application.persistentDataPath + "/ScreenShot.jpg");
    }
}
}
