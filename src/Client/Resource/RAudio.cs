/*
 * Loads AudioClips through the shared RBundle lookup, either by a full path or under the Audio
 * folder. It also downloads clips from a URL in a coroutine run on a caller-supplied MonoBehaviour
 * and reports through success and failure callbacks.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace Client.Resource
{
    public class RAudio : RResource<RAudio>
    {
        public const string kAudioPath = "Audio";

        /// <summary>
        /// Counter appended to downloaded clip names so each clip gets a distinct suffix: 0 for the
        /// first, then 1, and so on.
        /// </summary>
        private int url_index = 0;

        private RAudio()
        {
        }

        public AudioClip Load(string path)
        {
            return Load(path, typeof(AudioClip)) as AudioClip;
        }

        public AudioClip LoadByDefaultPath(string path)
        {
            return Load(PathUtils.CombinePath(kAudioPath, path), typeof (AudioClip)) as AudioClip;
        }

        public void LoadFromUrl(string url, MonoBehaviour coroutineBehaviour, System.Action<AudioClip> completeDelegate, System.Action failedDelegate)
        {
            coroutineBehaviour.StartCoroutine(LoadFromUrl(url, completeDelegate, failedDelegate));
        }

        IEnumerator LoadFromUrl(string url, System.Action<AudioClip> completeDelegate, System.Action failedDelegate)
        {
            WWW www = new WWW(url);
            yield return www;

            try
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    // With no completeDelegate the clip is not decoded and neither callback runs.
                    if (completeDelegate != null)
                    {
                        AudioClip audio = www.GetAudioClip();

                        // A download without an error can still yield no clip, and that case is
                        // reported as a failure.
                        if (audio == null)
                        {
                            if (failedDelegate != null)
                                failedDelegate();
                        }
                        else
                        {
                            audio.name = StringUtils.LinkText("audio_url_name_" , (url_index++).ToString());
                            if (completeDelegate != null)
                                completeDelegate(audio);
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(www.error))
                {
                    if (failedDelegate != null)
                        failedDelegate();
                    yield break;
                }
            }
            catch (System.Exception e)
            {
                // Exceptions from decoding or from the callbacks end the coroutine with no
                // callback and no log.
                yield break;
            }

            yield return null;
        }
    }
}
