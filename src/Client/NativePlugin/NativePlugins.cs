using System;
using UnityEngine;

namespace Client.NativePlugin
{
    /// <summary>
    /// Entry to the native plugins of the host platform. The PC build has no photo album, so a
    /// pick is cancelled and an upload does not finish.
    /// </summary>
    public static class NativePlugins
    {
        public static readonly MediaLibrary mediaLibrary = new MediaLibrary();
    }

    public class MediaLibrary
    {
        public virtual void PickImageFromALBUM(Action<ePickImageFinishReason, Texture2D> callback)
        {
            callback(ePickImageFinishReason.CANCELLED, null);
        }

        public virtual void PickUploadImage(byte[] imageData, string key, string upToken, Action<bool> callback)
        {
            callback(false);
        }
    }
}
