using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    /// <summary>
    /// 文字转图片
    /// Draws a rich text with the UI's font through a camera of its own into a PNG file in the
    /// temp folder, then hands the file's URL to the callback; the helper objects are destroyed
    /// afterwards.
    /// </summary>
    public class TextToTexture : MonoBehaviour
    {
        private const int PADDING = 4;

        private int m_FontSize;
        private string m_Text;
        private Action<string> m_OnFileReady;

        /// <param name="fontSize">字号</param>
        /// <param name="richText">富文本，如 "&lt;color=#F86F7DFF&gt;abc&lt;/color&gt;"</param>
        /// <param name="onFileReady">图片文件的地址 (file://)</param>
        public static void Create(int fontSize, string richText, Action<string> onFileReady)
        {
            GameObject go = new GameObject("TextToTexture");
            TextToTexture textToTexture = go.AddComponent<TextToTexture>();
            textToTexture.m_FontSize = fontSize;
            textToTexture.m_Text = richText;
            textToTexture.m_OnFileReady = onFileReady;
            textToTexture.StartCoroutine(textToTexture.Draw());
        }

        private IEnumerator Draw()
        {
            Camera camera = new GameObject("Camera").AddComponent<Camera>();
            camera.transform.SetParent(transform, false);
            camera.orthographic = true;
            camera.clearFlags = CameraClearFlags.SolidColor;
            camera.backgroundColor = new Color(0f, 0f, 0f, 0f);

            Canvas canvas = new GameObject("Canvas").AddComponent<Canvas>();
            canvas.transform.SetParent(transform, false);
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = camera;

            // The share window is open at this time, so a text of the UI gives the font.
            Text uiText = FindObjectOfType<Text>();
            Text text = new GameObject("Text").AddComponent<Text>();
            text.transform.SetParent(canvas.transform, false);
            if (uiText != null)
            {
                text.font = uiText.font;
            }
            text.fontSize = m_FontSize;
            text.supportRichText = true;
            text.alignment = TextAnchor.MiddleLeft;
            text.horizontalOverflow = HorizontalWrapMode.Overflow;
            text.verticalOverflow = VerticalWrapMode.Overflow;
            text.text = m_Text;

            int width = Mathf.CeilToInt(text.preferredWidth) + PADDING * 2;
            int height = Mathf.CeilToInt(text.preferredHeight) + PADDING * 2;
            text.rectTransform.sizeDelta = new Vector2(width, height);
            RenderTexture renderTexture = new RenderTexture(width, height, 24);
            camera.targetTexture = renderTexture;

            // The camera draws into the render texture during this frame.
            yield return new WaitForEndOfFrame();

            RenderTexture.active = renderTexture;
            Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
            texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            texture.Apply();
            RenderTexture.active = null;
            camera.targetTexture = null;

            string path = PathUtils.CombinePath(PathUtils.TempPath, StringUtils.LinkText("text_", m_Text.GetHashCode().ToString(), ".png"));
            try
            {
                FileUtils.WriteAllBytes(path, texture.EncodeToPNG());
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
            Destroy(texture);
            Destroy(renderTexture);
            Destroy(gameObject);

            if (m_OnFileReady != null)
            {
                m_OnFileReady(StringUtils.LinkText("file://", path));
            }
        }
    }
}
