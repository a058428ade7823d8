/*
 * Plays, tracks and cleans up game audio. Each sound gets its own child GameObject with an
 * AudioSource under this manager, and sounds are registered by clip name in m_AudioList so later
 * calls can stop, pause or change the volume of them by name. All Play overloads end in
 * Play(AudioClip, ...), coming from a config id, an AUDIO_TYPE, an AudioData record or a resource
 * path loaded through RAudio. A one-shot sound leaves a cleanup action in delayList, and Tick must
 * be called regularly to run that action once the source stops. Effect and background sounds share
 * one list but take their volume from AudioVolume or MusicVolume respectively.
 */
using Client.Resource;
using System;
using System.Collections.Generic;
using UnityEngine;
using Client.Messaging.Bus;
using BestHTTP;

namespace Client
{
    /// <summary>
    /// 声音管理器
    /// </summary>
    public class AudioManager : SingletonMono<AudioManager>
    {
        /// <summary>
        /// One registered sound: its object, its source, the callback given when it was registered,
        /// and whether it counts as an effect. Being a struct, an entry read from m_AudioList is a
        /// copy, but audioObj and audioSource still refer to the live objects, so changing the
        /// volume through a copy reaches the real source.
        /// </summary>
        private struct AudioInfo
        {
            public GameObject audioObj;
            public AudioSource audioSource;
            public Action callBack;
            public bool isEffect;
            public AudioInfo(GameObject audioObj, AudioSource source, Action callback, bool isEffect)
            {
                this.audioObj = audioObj;
                this.audioSource = source;
                this.callBack = callback;
                this.isEffect = isEffect;
            }
        }

        /// <summary>
        /// Pending end-of-playback action for one source. It is a class, so the instance returned
        /// by delayList.Find can have its delayAction and isPause changed in place.
        /// </summary>
        private class delayInfo
        {
            public AudioSource audioSource;
            public Action delayAction;
            /// <summary>
            /// Set by Pause and PauseAll. A paused AudioSource reports isPlaying as false, and
            /// without this flag Tick would treat it as finished and destroy it.
            /// </summary>
            public bool isPause;
            public delayInfo(AudioSource source, Action action)
            {
                this.audioSource = source;
                this.delayAction = action;
                isPause = false;
            }
        }

        /// <summary>
        /// Compared with AudioData.type in Play(AudioData). Only the Effect value is tested there,
        /// so any other type value is played as background sound.
        /// </summary>
        private enum AudioType
        {
            Effect = 1,
            Background = 2,
        };

        //any played sound
        private Dictionary<string, AudioInfo> m_AudioList = new Dictionary<string, AudioInfo>();

        /// <summary>
        /// Pending cleanups polled by Tick. There is at most one per source, because Play replaces
        /// the action of an existing entry instead of adding another.
        /// </summary>
        private List<delayInfo> delayList = new List<delayInfo>();

        private AudioManager()
        {
        }

        /// <summary>
        /// Returns a new name on every read, built from a fresh GUID-based number, so sibling audio
        /// objects never share a name.
        /// </summary>
        public string AudioObjName
        {
            get
            {
                return StringUtils.LinkText("audio", ToolsFunctions.GetGuidUI64().ToString());
            }
        }

        /// <summary>
        /// Copies the saved MusicOn and AudioOn settings into the volume fields before any sound
        /// plays; with no saved setting both stay at 1. The AudioListener added to the manager's
        /// own object is what lets the played sources be heard.
        /// </summary>
        protected override void Init()
        {
            GameSetting setting = TSingleton<DataManager>.Singleton.GetData<GameSetting>();
            if (setting != null)
            {
                //设置静音
                MusicVolume = setting.MusicOn;
                AudioVolume = setting.AudioOn;
            }

            cachedGameObject.AddComponent<AudioListener>();
            base.Init();
        }

        #region Play
        /// <summary>
        /// unity动态加载再播放， 立即播放
        /// </summary>
        /// <param name="path"></param>
        /// <param name="loop"></param>
        /// <param name="stopSameName"></param>
        /// <param name="callBack"></param>
        public AudioSource Play(AudioClip clip, bool loop = false, bool stopSameName = true, Action callBack = null, bool isEffect = true, float delay = 0)
        {
            try
            {
                // A null clip returns null and leaves the list and delayList untouched.
                if (clip == null)
                {
                    return null;
                }

                GameObject audioObj = null;
                AudioSource source = null;
                bool flag = m_AudioList.ContainsKey(clip.name);

                //需要停掉相同的之前的声音
                if (stopSameName & flag)
                {
                    // Restart case: the registered object and source are reused and the AudioInfo
                    // is not replaced. Its stored callBack and isEffect therefore stay those of
                    // the call that registered it, while the new callBack only reaches the cleanup
                    // action below.
                    audioObj = m_AudioList[clip.name].audioObj;
                    source = m_AudioList[clip.name].audioSource;
                    //相当于重新播放
                    source.Stop();
                }
                else
                {
                    // When stopSameName is false and the name is already registered, a second
                    // object is created but not added to m_AudioList, so by-name calls (Stop,
                    // Pause, SetVolume, IsPlay and the volume setters) never reach it. For
                    // example, two calls for clip "hit" with stopSameName false give two playing
                    // sources, and only the first is registered.
                    audioObj = new GameObject(AudioObjName);
                    source = audioObj.AddComponent<AudioSource>();
                    audioObj.transform.parent = cachedTransform;
                    if (!flag)
                    {
                        m_AudioList.Add(clip.name, new AudioInfo(audioObj, source, callBack, isEffect));
                    }
                }

                source.clip = clip;

                // The volume follows this call's isEffect, not the flag stored in a reused
                // AudioInfo.
                if (isEffect)
                {
                    source.volume = AudioVolume;
                }
                else
                {
                    source.volume = MusicVolume;
                }

                // A positive delay starts playback that many seconds later; zero or negative plays
                // at once.
                if (delay > 0)
                {
                    source.PlayDelayed(delay);
                }
                else
                {
                    source.Play();
                }
                source.loop = loop;

                // Looping sounds get no cleanup action and stay alive until one of the Stop calls
                // ends them.
                if (!loop)
                {
                    // Cleanup for one-shot sounds: it drops the entry if it is still this source's,
                    // destroys the object, then runs the callback.
                    Action action = () =>
                     {
                         if (source != null && source.clip != null)
                         {
                             AudioInfo current;
                             // The identity check keeps the cleanup of an unregistered duplicate
                             // from removing the registered source that has the same clip name.
                             if (m_AudioList.TryGetValue(source.clip.name, out current) && current.audioSource == source)
                                 m_AudioList.Remove(source.clip.name);
                             GameObject.Destroy(audioObj);
                             if (callBack != null)
                             {
                                 callBack();
                             }
                         }
                     };

                    // If the source is already not playing, the cleanup runs at once, so the
                    // object and its callback are not left waiting for Tick.
                    if (!source.isPlaying)
                    {
                        action();
                    }
                    else
                    {
                        // A reused source may still have a cleanup queued from its earlier play.
                        // Replacing that action keeps one cleanup per source, and it carries the
                        // latest callback.
                        delayInfo info = delayList.Find((item) => { return item.audioSource == source; });
                        if (info == null)
                        {
                            delayList.Add(new delayInfo(source, action));
                        }
                        else
                        {
                            info.delayAction = action;
                        }
                    }
                }

                // While the game's time scale is zero or less, the new sound is paused at once
                // through Pause, which also flags its pending cleanup so Tick waits. Pause acts on
                // the entry registered under the clip name, which for an unregistered duplicate is
                // the earlier source.
                if(ToolsFunctions.GetTimeScale()<=0)
                {
                    if(clip!=null)
                        Pause(clip.name, true);
                }

                return source;
            }
            catch (Exception e)
            {
                // Any exception is logged and the method returns null.
                LogManager.LogException(e);
            }

            return null;
        }

        /// <summary>
        /// Plays the path without stopping an earlier sound of the same name and without a
        /// callback.
        /// </summary>
        public AudioSource Play(string path, bool loop, bool isEffect = true)
        {
            return Play(path, loop, false, null, isEffect);
        }

        public AudioSource Play(AUDIO_TYPE type, Action callBack = null)
        {
            // The config lookup for the type goes through Play(AudioData), which returns null if
            // no record is found.
            AudioData data = TSingleton<AudioConfig>.Singleton.GetData(type);
            return Play(data, callBack);
        }

        public AudioSource Play(int audioId, Action callBack = null)
        {
            AudioData data = TSingleton<AudioConfig>.Singleton.GetData(audioId);
            return Play(data, callBack);
        }

        public AudioSource Play(AudioData audioData, Action callBack = null)
        {
            if (audioData == null)
                return null;
            // isEffect is true only when audioData.type is 1 (AudioType.Effect); every other type
            // plays at MusicVolume.
            return Play(audioData.path, audioData.loop, audioData.stopSame, callBack, audioData.type == (int)AudioType.Effect, audioData.delay);
        }

        /// <summary>
        /// unity动态加载再播放， 立即播放
        /// </summary>
        /// <param name="path"></param>
        /// <param name="loop"></param>
        /// <param name="stopSameName"></param>
        /// <param name="callBack"></param>
        public AudioSource Play(string path, bool loop = false, bool stopSameName = true, Action callBack = null, bool isEffect = true, float delay = 0)
        {
            try
            {
                // Loads the clip through RAudio. A missing clip returns null, and an exception
                // from loading is logged and also returns null.
                AudioClip clip = TSingleton<RAudio>.Singleton.Load(path);
                if (clip != null)
                {
                    return Play(clip, loop, stopSameName, callBack, isEffect, delay);
                }
                return null;
                
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
            return null;
        }

        #endregion

        #region setting
        /// <summary>
        /// Volume given to non-effect sounds when they start. SetBackgroundVolume also pushes it to
        /// the registered ones.
        /// </summary>
        public float MusicVolume = 1;

        /// <summary>
        /// Volume given to effect sounds when they start. SetEffectVolume also pushes it to the
        /// registered ones.
        /// </summary>
        public float AudioVolume = 1;


        public void SetVolume(AudioClip clip, float volume)
        {
            if (clip == null)
                return;
            SetVolume(clip.name, volume);
        }

        /// <summary>
        /// Changes only the registered source and leaves MusicVolume and AudioVolume alone. A later
        /// SetBackgroundVolume or SetEffectVolume, or a restart through Play, sets it back to the
        /// category volume.
        /// </summary>
        public void SetVolume(string name, float volume)
        {
            AudioInfo value;
            if (!m_AudioList.TryGetValue(name, out value))
                return;
            value.audioSource.volume = volume;
        }

        /// <summary>
        /// 设置背景音乐
        /// </summary>
        /// <param name="volume"></param>
        public void SetBackgroundVolume(float volume)
        {
            try
            {
                MusicVolume = volume;

                // Only registered sources are updated; an unregistered duplicate keeps the volume
                // it started with.
                foreach (var item in m_AudioList)
                {
                    if (!item.Value.isEffect)
                    {
                        item.Value.audioSource.volume = volume;
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }

        /// <summary>
        /// 设置特效
        /// </summary>
        /// <param name="volume"></param>
        public void SetEffectVolume(float volume)
        {
            try
            {
                AudioVolume = volume;
                // As with background volume, only registered effect sources change; the new value
                // also applies to effects started later.
                foreach (var item in m_AudioList)
                {
                    if (item.Value.isEffect)
                    {
                        item.Value.audioSource.volume = volume;
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
        #endregion

        #region API
        /// <summary>
        /// Unknown names return false, and so does a paused source, since Unity reports it as not
        /// playing.
        /// </summary>
        public bool IsPlay(string name)
        {
            if (!m_AudioList.ContainsKey(name))
                return false;
            return m_AudioList[name].audioSource.isPlaying;
        }

        public void Stop(string name, bool callAction = false)
        {
            try
            {
                AudioInfo info;
                if (!m_AudioList.TryGetValue(name, out info))
                    return;

                info.audioSource.Stop();

                // Removing the pending cleanup means Tick will not fire the callback later; the
                // callback runs here only when callAction is true.
                delayList.RemoveAll((item) => { return item.audioSource == info.audioSource; });

                if (callAction && info.callBack != null)
                {
                    info.callBack();
                }

                // The key removed is the clip name of the registered source, which is the name it
                // was stored under.
                m_AudioList.Remove(info.audioSource.clip.name);
                GameObject.Destroy(info.audioObj);

            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }

        // 停止一个声音
        public void Stop(AudioSource audioSource)
        {
            if (audioSource == null)
                return;
            AudioInfo info;
            // A source that is unregistered, or is not the one registered for its clip name, is
            // stopped and destroyed directly. No callback runs and m_AudioList is untouched.
            if (!m_AudioList.TryGetValue(audioSource.clip.name, out info) || info.audioSource != audioSource)
            {
                audioSource.Stop();
                delayList.RemoveAll((item) => { return item.audioSource == audioSource; });
                GameObject.Destroy(audioSource.gameObject);
                return;
            }
            // The registered source goes through the by-name Stop without its callback.
            Stop(audioSource.clip.name, false);
        }

        /// <summary>
        /// 停止所有的声音以及协程
        /// </summary>
        public void StopAndBreak()
        {
            // Stops every registered sound without callbacks, then ends all coroutines running on
            // this component.
            StopAll(false);
            this.StopAllCoroutines();
        }

        /// <summary>
        /// 仅中止协程
        /// </summary>
        public void BreakCoroutines()
        {
            this.StopAllCoroutines();
        }

        public void StopAllBgm(bool callAction = false)
        {
            try
            {
                // Entries cannot be removed from a Dictionary while it is being enumerated. The
                // method therefore builds a new one: effects are copied over, and background
                // sounds are stopped, lose their pending cleanup, optionally call back, and are
                // destroyed.
                Dictionary<string, AudioInfo> newList = new Dictionary<string, AudioInfo>();
                foreach (var item in m_AudioList)
                {
                    if (!item.Value.isEffect)
                    {
                        // A stopped background sound loses its pending end action; effects keep theirs.
                        delayList.RemoveAll((d) => { return d.audioSource == item.Value.audioSource; });
                        item.Value.audioSource.Stop();
                        if (callAction && item.Value.callBack != null)
                        {
                            item.Value.callBack();
                        }
                        GameObject.Destroy(item.Value.audioObj);
                    }
                    else
                    {
                        newList.Add(item.Key, item.Value);
                    }
                }
                m_AudioList.Clear();
                m_AudioList = newList;
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }

        //停止所有特效
        public void StopAllEffect(bool callAction = false)
        {
            try
            {
                Dictionary<string, AudioInfo> newList = new Dictionary<string, AudioInfo>();
                // Mirror of StopAllBgm: effect sounds are stopped and destroyed, and only
                // background entries are copied into the new dictionary.
                foreach (var item in m_AudioList)
                {
                    if (item.Value.isEffect)
                    {
                        delayList.RemoveAll((d) => { return d.audioSource == item.Value.audioSource; });
                        item.Value.audioSource.Stop();
                        if (callAction && item.Value.callBack != null)
                        {
                            item.Value.callBack();
                        }
                        GameObject.Destroy(item.Value.audioObj);
                    }
                    else
                    {
                        newList.Add(item.Key, item.Value);
                    }
                }
                m_AudioList.Clear();
                m_AudioList = newList;
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }


        public void StopAll(bool callAction = false)
        {
            try
            {
                // Pending cleanups are cleared first, so no callback fires later for a destroyed
                // source. Callbacks run here only when callAction is true.
                delayList.Clear();

                foreach (var item in m_AudioList)
                {
                    item.Value.audioSource.Stop();
                    if (callAction && item.Value.callBack != null)
                    {
                        item.Value.callBack();
                    }
                    GameObject.Destroy(item.Value.audioObj);
                }
                m_AudioList.Clear();
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }

        public void PauseAll(bool pause)
        {
            foreach (var item in m_AudioList)
            {
                if (pause)
                {
                    item.Value.audioSource.Pause();
                }
                else
                {
                    item.Value.audioSource.UnPause();
                }
                // Flags the matching pending cleanup too, so Tick neither destroys a paused sound
                // nor waits on a resumed one.
                var delayOne = delayList.Find((d) => { return d.audioSource == item.Value.audioSource; });
                if (delayOne != null)
                {
                    delayOne.isPause = pause;
                }
            }
        }

        public void Pause(string clipName, bool bPause)
        {
            try
            {
                // Null, empty or unregistered names are ignored.
                if (string.IsNullOrEmpty(clipName) || !m_AudioList.ContainsKey(clipName))
                    return;
                var info = m_AudioList[clipName];
                if (bPause)
                {
                    info.audioSource.Pause();
                }
                else
                {
                    info.audioSource.UnPause();
                }

                // As in PauseAll, the pending cleanup's isPause follows the source so Tick treats
                // pause and end differently.
                var delayListOne = delayList.Find((item) => { return item.audioSource == info.audioSource; });

                if (delayListOne != null)
                {
                    delayListOne.isPause = bPause;
                }
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
        #endregion


        /// <summary>
        /// Walks delayList from the end so that RemoveAt does not shift the indices still to be
        /// visited.
        /// </summary>
        public void Tick(long deltaTimeInMillisecond)
        {
            if (delayList.Count <= 0)
                return;
            for (int i = delayList.Count - 1; i >= 0; i--)
            {
                var delayone = delayList[i];
                // An entry whose source has been destroyed (Unity compares destroyed objects equal
                // to null) is dropped without running its action.
                if (delayone == null || delayone.audioSource == null)
                {
                    delayList.RemoveAt(i);
                }
                else
                {
                    //最后是暂停的，暂停播报；同时是异步播放，audioSource播放也会有时间，此时再判断会播多次
                    if (!delayone.isPause && !delayone.audioSource.isPlaying)
                    {
                        // The action runs once, when the source is neither paused nor playing, and
                        // the entry is then removed. For example, a two-second one-shot is skipped
                        // by every Tick while it plays; the first Tick after it ends runs its
                        // cleanup and callback.
                        if (delayone.delayAction != null)
                        {
                            delayone.delayAction();

                        }
                        delayList.RemoveAt(i);
                    }
                }
            }

        }
    }
}
