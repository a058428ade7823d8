using System;
using System.IO;
using BestHTTP;
using BestHTTP.Forms;
using Client.Framework;
using LitJson;
using UnityEngine;

namespace Client.NativePlugin
{
    /// <summary>
    /// Entry to the native plugins of the host platform. The PC build has no photo album of its
    /// own: the media library stands in for it.
    /// </summary>
    public static class NativePlugins
    {
        public static readonly MediaLibrary mediaLibrary = new MediaLibrary();
    }

    /// <summary>
    /// Stand-in for the device's photo library and the cloud upload behind it. A pick hands back
    /// the image file named in PickFile (set by a test or the start's "pick" command), or reports
    /// cancelled when none is named. An upload is posted to the game server's upload route
    /// (ServerInterFaceBaseURL + UploadApi) with the upload token and the file key.
    /// </summary>
    public class MediaLibrary
    {
        /// <summary>
        /// The upload route on the game server.
        /// </summary>
        public const string UploadApi = "/qiniu/upload";

        /// <summary>
        /// The image file the next pick hands back; null (or a missing file) cancels the pick.
        /// </summary>
        public static string PickFile { get; set; }

        public virtual void PickImageFromALBUM(Action<ePickImageFinishReason, Texture2D> callback)
        {
            if (string.IsNullOrEmpty(PickFile) || !File.Exists(PickFile))
            {
                callback(ePickImageFinishReason.CANCELLED, null);
                return;
            }
            Texture2D image = new Texture2D(2, 2);
            if (!image.LoadImage(File.ReadAllBytes(PickFile)))
            {
                callback(ePickImageFinishReason.FAILED, null);
                return;
            }
            callback(ePickImageFinishReason.SELECTED, image);
        }

        /// <summary>
        /// Uploads the image under the key; the callback gets true once the server has stored it.
        /// </summary>
        public virtual void PickUploadImage(byte[] imageData, string key, string upToken, Action<bool> callback)
        {
            HTTPUrlEncodedForm form = new HTTPUrlEncodedForm();
            form.AddField("token", upToken);
            form.AddField("key", key);
            form.AddField("file", Convert.ToBase64String(imageData));
            Uri uri = new Uri(TSingleton<GameConfig>.Singleton.ServerInterFaceBaseURL + UploadApi);
            new HTTPRequest(uri, HTTPMethods.Post, (request, response) =>
            {
                bool finished = false;
                if (request.State == HTTPRequestStates.Finished && response != null && response.IsSuccess)
                {
                    JsonData reply = JsonMapper.ToObject(response.DataAsText);
                    finished = reply.Keys.Contains("code") && (int)reply["code"] == MessageStatus.SUCCESS;
                }
                callback(finished);
            }).SetForm(form).Send();
        }
    }
}
