/*
 * Persistent loader that forwards bundle-set loads to RBundle, passing itself along. It also
 * offers two web-request coroutines that deliver a response string or a sprite through callbacks.
 * Only the static-bundle load sets StartResourceLoadEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Client;
using Client.Resource;
using UnityEngine.Networking;

namespace Client
{
    public class ResourceLoader : SingletonMono<ResourceLoader>
    {
        private bool startResourceLoadEnd = false;
        public bool StartResourceLoadEnd
        {
            get { return startResourceLoadEnd; }
            set { startResourceLoadEnd = value; }
        }

        public void LoadDynamicBundlesBySection(HashSet<BundleType> sets, int section, System.Action complete)
        {
            RBundle.Singleton.LoadDynamicBundlesBySection(this, sets, section, complete);
        }
        public void LoadDynamicBundles(HashSet<BundleType> sets, System.Action complete)
        {
            RBundle.Singleton.LoadDynamicBundles(this, sets, complete);
        }
        public void LoadStaticBundles(HashSet<BundleType> sets, System.Action complete)
        {
            // On completion, marks the static load done before calling the optional callback; a
            // null callback is skipped.
            RBundle.Singleton.LoadStaticBundles(this, sets, () =>
            {
                startResourceLoadEnd = true;
                if (complete != null)
                {
                    complete();
                }
            });
        }
        public void LoadStaticLevelBundles(HashSet<BundleType> sets, System.Action complete)
        {
            // Makes the same RBundle call as LoadStaticBundles but leaves StartResourceLoadEnd
            // unchanged.
            RBundle.Singleton.LoadStaticBundles(this, sets, () =>
            {
                if (complete != null)
                {
                    complete();
                }
            });
        }

        public IEnumerator PostWebRequest(string url, WWWForm form, Action<string> callBack)
        {
            // The callback fires only on success; network or HTTP errors end the coroutine without
            // calling it. The using block disposes the request when the coroutine finishes.
            using (UnityWebRequest www = UnityWebRequest.Post(url, form))
            {
                yield return www.SendWebRequest();
                if (!www.isNetworkError && !www.isHttpError)
                {
                    callBack(www.downloadHandler.text);
                }
            }
        }

        public IEnumerator TextureWebRequest(string url, Action<Sprite> callBack)
        {
            UnityWebRequest wr = new UnityWebRequest(url);
            // Passing true keeps the downloaded texture readable from script.
            DownloadHandlerTexture texDl = new DownloadHandlerTexture(true);
            wr.downloadHandler = texDl;
            yield return wr.SendWebRequest();
            if (!wr.isHttpError && !wr.isNetworkError)
            {
                Texture2D t = texDl.texture;
                // Pivot at the bottom-left and 1 pixel per unit, so a 256x256 image becomes a
                // sprite 256 units wide.
                Sprite s = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.zero,1.0f);
                callBack(s);
            }
        }
    }
}
