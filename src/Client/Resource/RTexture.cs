/*
 * Loads sprites from prefabs, textures by path, and images from URLs. Sprites come from the
 * SpriteRenderer of a prefab loaded through the shared RBundle lookup. URL loads run as coroutines
 * on a caller-supplied MonoBehaviour. The Image and head-image paths cache downloads as files in
 * the temp folder, named by the URL's hash code, and later calls read that file instead of
 * downloading. Head images are not put on the Image but are stored through
 * GameData.playerInfoData.SetHeadImage under the same hash.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Client.Resource
{
    public class RTexture : RResource<RTexture>
    {
        /// <summary>
        /// no use
        /// </summary>
        private RTexture()
        {

        }

        public Sprite LoadSprite(string path, string name)
        {
            // The prefab lives under Prefabs/Textures/ and must have a SpriteRenderer. Only a
            // missing prefab is logged, and that case returns null.
            GameObject prefab = Load(PathUtils.CombinePath(RPrefab.kPreFabTexturePath, path, name), typeof(GameObject)) as GameObject;
            if (prefab == null)
            {
                LogManager.LogWarning(StringUtils.LinkText("load texture error! can not find " , name , " in " , path));
                return null;
            }

            return prefab.GetComponent<SpriteRenderer>().sprite;

        }

        public Sprite LoadSprite(string fullPath)
        {
            // Same as above, but the full path is supplied and no prefix is added.
            GameObject prefab = Load(fullPath, typeof(GameObject)) as GameObject;
            if (prefab == null)
            {
                LogManager.LogWarning(StringUtils.LinkText("load texture error! can not find " , fullPath));
                return null;
            }

            return prefab.GetComponent<SpriteRenderer>().sprite;

        }

        public Texture LoadTexture2DFullName(string path, string name)
        {
            // Any Texture subtype matches, and the path is used as given with no folder prefix.
            Texture resource = Load(PathUtils.CombinePath(path, name), typeof(Texture)) as Texture;
            if (resource == null)
            {
                LogManager.LogWarning(StringUtils.LinkText("load texture error! can not find " , name , " in " , path));
                return null;
            }

            return resource;
        }

        public void LoadFromUrl(string url, Image image, MonoBehaviour coroutineBehaviour, System.Action failedDelegate, System.Action completedDelegate = null)
        {
            // Empty URLs and a missing behaviour return without calling either callback.
            if (string.IsNullOrEmpty(url) || coroutineBehaviour == null)
                return;

            coroutineBehaviour.StartCoroutine(LoadFromUrl(url, image, failedDelegate, completedDelegate));
        }

        IEnumerator LoadFromUrl(string url, Image image, System.Action failedDelegate, System.Action completedDelegate)
        {

            bool bDownload = true;
            WWW www = null;
            // The hash is computed once, so the cache check and the later write use the same file
            // name.
            int hash = url.GetHashCode();

            try
            {
                string path = PathUtils.CombinePath(PathUtils.TempPath, hash.ToString());
                if (File.Exists(path))
                {
                    bDownload = false;
                    www = new WWW(StringUtils.LinkText("file:///" , path));
                }
                else
                {
                    bDownload = true;
                    www = new WWW(url);
                }

            }
            catch (System.Exception e)
            {
                // Creating the request or checking the cache can throw; the error is logged and no
                // callback runs.
                LogManager.LogException(e);
                yield break;
            }

            yield return www;

            try
            {
                // On error, failedDelegate runs before the error is logged; with no error and the
                // request not done, nothing runs.
                if (!string.IsNullOrEmpty(www.error))
                {
                    if (failedDelegate != null)
                        failedDelegate();

                    LogManager.LogError(www.error);
                }
                else if (www.isDone)
                {
                    Texture2D texture = www.texture;
                    // Only fresh downloads are saved, PNG-encoded; cache hits are not rewritten.
                    if (bDownload)
                    {
                        byte[] bytes = texture.EncodeToPNG();
                        FileUtils.WriteAllBytes(PathUtils.CombinePath(PathUtils.TempPath, hash.ToString()), bytes);
                    }

                    // The sprite covers the whole texture, with its pivot at the bottom-left
                    // corner.
                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                            new UnityEngine.Vector2(0, 0));

                    // The sprite replaces whatever the Image showed, and completedDelegate runs
                    // only after that assignment.
                    image.sprite = sprite;

                    completedDelegate?.Invoke();
                }
            }
            catch (System.Exception e)
            {
                LogManager.LogException(e);
                yield break;
            }
            yield return null;
        }

        /// <summary>
        /// There is no file cache here. The download is re-encoded to PNG and decoded into a new
        /// RGB24 texture without mipmaps, and exceptions end it with no log or callback.
        /// </summary>
        IEnumerator LoadFromUrl(string url, RawImage image, int width, int height, System.Action failedDelegate, System.Action completedDelegate = null)
        {
            WWW www = new WWW(url);
            yield return www;

            try
            {
                if (!string.IsNullOrEmpty(www.error))
                {
                    if (failedDelegate != null)
                        failedDelegate();

                    LogManager.LogError(www.error);
                }
                else if (www.isDone)
                {
                    Texture2D texture = new Texture2D(0, 0, TextureFormat.RGB24, false, true);
                    texture.LoadImage(www.texture.EncodeToPNG());
                    image.texture = texture;
                    if (image.texture != null)
                    {
                        // The RawImage is resized to the caller's width and height, not the
                        // image's own size.
                        image.rectTransform.sizeDelta = new Vector2(width, height);
                        completedDelegate?.Invoke();
                    }
                }
            }
            catch (System.Exception e)
            {
                yield break;
            }
            yield return null;
        }

        /// <summary>
        /// Public entry for the RawImage loader; empty URLs and a missing behaviour are ignored
        /// silently.
        /// </summary>
        public void LoadFromUrl(string url, RawImage image, int width, int height, MonoBehaviour coroutineBehaviour, System.Action failedDelegate, System.Action completedDelegate = null)
        {
            if (string.IsNullOrEmpty(url) || coroutineBehaviour == null)
                return;

            coroutineBehaviour.StartCoroutine(LoadFromUrl(url, image, width, height, failedDelegate, completedDelegate));
        }


        public void LoadFromUrlOrByBytes(string url, Image image, MonoBehaviour coroutineBehaviour, System.Action failedDelegate, System.Action completedDelegate = null)
        {
            if (string.IsNullOrEmpty(url) || coroutineBehaviour == null)
                return;

            coroutineBehaviour.StartCoroutine(LoadFromUrlOrByBytes(url, coroutineBehaviour, image, failedDelegate, completedDelegate));
        }

        /// <summary>
        /// Waits a frame, then either decodes the cached file at once or starts a separate download
        /// coroutine that this one does not wait for.
        /// </summary>
        IEnumerator LoadFromUrlOrByBytes(string url, MonoBehaviour coroutineBehaviour, Image image, System.Action failedDelegate, System.Action completedDelegate)
        {
            int hash = url.GetHashCode();
            yield return 1;
            try
            {
                string path = PathUtils.CombinePath(PathUtils.TempPath, hash.ToString());
                if (File.Exists(path))
                {
                    LoadHeadFromBytes(url, path, image, failedDelegate, completedDelegate);
                    yield break;
                }

                // The download is started on the behaviour rather than yielded, so completion is
                // reported only through the callbacks.
                coroutineBehaviour.StartCoroutine(LoadHeadFromUrl(url, image, failedDelegate, completedDelegate));
            }
            catch (System.Exception e)
            {
                LogManager.LogException(e);
            }
        }

        void LoadHeadFromBytes(string url, string filePath, Image image, System.Action failedDelegate, System.Action completedDelegate)
        {
            try
            {
                // A read failure throws and is only logged, so failedDelegate does not run for it.
                byte[] bytes = File.ReadAllBytes(filePath);
                if (bytes == null)
                {
                    if (failedDelegate != null)
                        failedDelegate();
                }
                else
                {
                    Texture2D texture = new Texture2D(0, 0, TextureFormat.RGB24, false, true);
                    // LoadImage resizes the 0x0 placeholder to the decoded image's size.
                    texture.LoadImage(bytes);
                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                            new UnityEngine.Vector2(0, 0));

                    // The same URL hash that names the cache file is the key for the stored head
                    // image.
                    int hash = url.GetHashCode();
                    GameData.playerInfoData.SetHeadImage(hash, sprite);
                    completedDelegate?.Invoke();
                }
            }
            catch (System.Exception e)
            {
                LogManager.LogException(e);
            }
        }

        IEnumerator LoadHeadFromUrl(string url, Image image, System.Action failedDelegate, System.Action completedDelegate)
        {

            bool bDownload = true;
            WWW www = null;
            int hash = url.GetHashCode();

            try
            {
                www = new WWW(url);
            }
            catch (System.Exception e)
            {
                LogManager.LogException(e);
                yield break;
            }

            yield return www;

            try
            {
                if (!string.IsNullOrEmpty(www.error))
                {
                    if (failedDelegate != null)
                        failedDelegate();

                    LogManager.LogError(www.error);
                }
                else if (www.isDone)
                {
                    Texture2D texture = www.texture;
                    // bDownload stays true here, so each successful download rewrites the cache
                    // file, JPG-encoded rather than PNG as in the Image loader.
                    if (bDownload)
                    {
                        byte[] bytes = texture.EncodeToJPG();
                        FileUtils.WriteAllBytes(PathUtils.CombinePath(PathUtils.TempPath, hash.ToString()), bytes);
                    }

                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                            new UnityEngine.Vector2(0, 0));

                    GameData.playerInfoData.SetHeadImage(hash, sprite);
                    completedDelegate?.Invoke();
                }
            }
            catch (System.Exception e)
            {
                LogManager.LogException(e);
                yield break;
            }
            yield return null;
        }

        public static TextureFormat GetTextureFormat()
        {
            // Returns the same RGB24 format this class uses when building textures from bytes.
            return TextureFormat.RGB24;
        }
    }
}
