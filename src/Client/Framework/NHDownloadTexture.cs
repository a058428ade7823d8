/*
 * Fetches an image with an HTTP GET and delivers it through the NDownloadTextureMessage held by
 * the base download class. When there is no network, Download fails at once with succ set to
 * false. Otherwise it makes sure a texture exists, attaches it to the request's Tag and sends the
 * request. Response decodes the image on success, applies it to the targets, caches it and saves
 * the file. It then sets succ, invokes the callbacks and lastly lets the base class mark this
 * downloader free.
 */
using BestHTTP;
using UnityEngine;
using Client.Resource;

namespace Client.Framework
{
    public class NHDownloadTexture : NHDownload
    {
        /// <summary>
        /// Casts the base message and is null if the stored message is not a texture message.
        /// </summary>
        public NDownloadTextureMessage textureMessage { get { return message as NDownloadTextureMessage; } }

        public override void Download(NDownloadMessage message)
        {
            if (!HasNetwork())
            {
                // With no network the base Download is not called, so the message is not stored on
                // this downloader, and the callbacks run at once with succ false.
                message.succ = false;
                message.InvokeAction();
                return;
            }
            base.Download(message);

            if (textureMessage.texture == null)
            {
                textureMessage.texture = new Texture2D(0, 0);
            }

            HTTPRequest req = Get(message.url);
            req.UseAlternateSSL = true;
            // The texture travels in the request's Tag so that ImageDownloaded loads the bytes
            // into that same object.
            req.Tag = textureMessage.texture;
            if (NUrl.logMessage)
            {
                LogManager.Log("NHDownloadTexture " + message.url);
            }
            req.Send();
        }

        protected override void Response(HTTPRequest originalRequest, HTTPResponse response)
        {
            if (originalRequest.State == HTTPRequestStates.Finished)
            {
                if (response.IsSuccess)
                {
                    ImageDownloaded(originalRequest, response);
                    textureMessage.succ = true;
                }
                else
                {
                    textureMessage.succ = false;
                    string error = string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
                        response.StatusCode, response.Message, response.DataAsText);
                    if (NUrl.logMessage)
                    {
                        LogManager.LogWarning(error);
                    }

                    if (mErrorShowMessageBox)
                    {
                        Toast.ShowWith(TEXT_TYPE.REQUEST_FINISHED_ERROR);
                    }
                }
            }
            else
            {
                textureMessage.succ = false;
            }
            // Callbacks run in every outcome and before base.Response sets the state to FREE, so
            // during a callback this downloader still counts as busy.
            textureMessage.InvokeAction();
            base.Response(originalRequest, response);
        }

        void ImageDownloaded(HTTPRequest req, HTTPResponse resp)
        {
            Texture2D tex = req.Tag as Texture2D;
            // LoadImage resizes the texture to the decoded image, replacing the 0x0 placeholder.
            tex.LoadImage(resp.Data);//读取图片

            // The texture is cached under the local path only when at least one target on this
            // message received it.
            if (textureMessage.SetTexture())
            {
                ResourceManager.Set(textureMessage.localUrl, tex);
            }

            //download fir local file
            if (!string.IsNullOrEmpty(textureMessage.localUrl))
            {
                // The raw response bytes are written to disk as received, not a re-encoded copy of
                // the texture.
                FileUtils.WriteAllBytes(textureMessage.localUrl, resp.Data);
                if (NUrl.logMessage)
                {
                    LogManager.Log("NHDownloadTexture Save succ. path=" + textureMessage.localUrl);
                }
            }
        }
    }
}
