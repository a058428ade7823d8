/*
 * Downloads one URL with Unity's WWW in a coroutine run on the given MonoBehaviour, and writes the
 * bytes to the local path kept by the base DownloadItem. StartDownload only starts the coroutine
 * and returns at once. The outcome arrives later through one of the two delegates, either of which
 * may be null.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Client
{
    /// <summary>
    /// 使用WWW下载文件
    /// </summary>
    public class WWWDownloadItem : DownloadItem
    {
        public WWWDownloadItem(string url, string localPath) : base(url, localPath)
        {
        }

        public override void StartDownload(MonoBehaviour behaviour, Action failedDelegate, Action completedDelegate, bool isImage)
        {
            // The coroutine belongs to the given behaviour, so deactivating or destroying its
            // object stops the download with neither delegate called.
            behaviour.StartCoroutine(Download(failedDelegate, completedDelegate, isImage));
        }

        /// <summary>
        /// The file is written only when the whole download succeeded (and, for an image, the bytes
        /// decode as one).
        /// </summary>
        private IEnumerator Download(Action failedDelegate, Action completedDelegate, bool isImage)
        {
            WWW www = new WWW(m_Url);
            yield return www;

            string error = www.error;
            // An empty reply counts as a failure even when there is no error text.
            bool succ = string.IsNullOrEmpty(error) && www.bytes != null && www.bytes.Length > 0;
            if (succ && isImage)
            {
                // LoadImage replaces this size with the image's own. The texture only checks that
                // the bytes decode, and it is destroyed straight after.
                Texture2D texture = new Texture2D(2, 2);
                succ = texture.LoadImage(www.bytes);
                UnityEngine.Object.Destroy(texture);
            }
            if (succ)
            {
                try
                {
                    FileUtils.WriteAllBytes(m_LocalPath, www.bytes);
                }
                catch (Exception e)
                {
                    LogManager.LogException(e);
                    // A failed write is logged with an empty error text, since the request itself
                    // succeeded.
                    succ = false;
                }
            }
            // Released before either delegate runs, whether the download succeeded or failed.
            www.Dispose();

            if (succ)
            {
                if (completedDelegate != null)
                {
                    completedDelegate();
                }
            }
            else
            {
                LogManager.LogError(StringUtils.LinkText("download failed: ", m_Url, " ", error));
                if (failedDelegate != null)
                {
                    failedDelegate();
                }
            }
        }
    }
}
