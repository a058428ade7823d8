/*
 * Describes one texture download, the places the result should go (a RawImage, a Renderer's
 * material, a Material or a Texture field) and the callbacks to run. Each Init overload sets the
 * base URLs, records one target and queues the callback as a pooled ActionMessage. If the same URL
 * is already in flight, OnEqualsUrl hands this message's callbacks to the running message. After
 * the image loads, SetTexture applies the texture to the running message's targets and then to
 * each merged message's targets, and InvokeAction runs all the callbacks. Reset clears the
 * targets, allocates a fresh empty texture and returns the wrappers to the pool.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
using Client.Resource;

namespace Client.Framework
{
    /// <summary>
    /// 下载成功后会模仿Http应答后的调用顺序进行回调，如果要用下载（因为请求发起之后其它调用过来用下载的当做一个请求）请务必注意！
    /// </summary>
    public class NDownloadTextureMessage : NDownloadMessage
    {
        private static readonly ObjectPool<ActionMessage<NDownloadTextureMessage>> messageAction =
            new ObjectPool<ActionMessage<NDownloadTextureMessage>>(null, (o => { o.Reset(); }));

        public Texture targetTexture;//模型
        public RawImage targetRawImage;//ui显示UI
        public Texture2D texture;
        public Renderer renderer;//模型
        public Material material;

        public override void Reset()
        {
            base.Reset();
            renderer = null;
            targetTexture = null;
            targetRawImage = null;
            material = null;
            // A new empty Texture2D, in the format from RTexture.GetTextureFormat, is allocated on
            // each Reset. The downloader therefore finds a non-null texture and loads the image
            // into it instead of creating its own.
            texture = new Texture2D(0, 0, RTexture.GetTextureFormat(),false);
            for (int i = 0; i < actions.Count; ++i)
            {
                messageAction.Release(actions[i]);
            }
            actions.Clear();
        }

        /// <summary>
        /// Holds the wrapper for this message's own callback and, after OnEqualsUrl, the wrappers
        /// of other messages for the same URL. Each wrapper's message field tells which caller it
        /// belongs to.
        /// </summary>
        public List<ActionMessage<NDownloadTextureMessage>> actions = new List<ActionMessage<NDownloadTextureMessage>>();

        public NDownloadTextureMessage Init(string url, string localUrl, System.Action<NDownloadTextureMessage> action)
        {
            Init(url, localUrl);
            AddAction(action, this);
            return this;
        }

        public NDownloadTextureMessage Init(RawImage rawImage, string url, string localUrl, System.Action<NDownloadTextureMessage> action)
        {
            Init(url, localUrl);
            this.targetRawImage = rawImage;
            AddAction(action, this);
            return this;
        }

        public NDownloadTextureMessage Init(Texture texture, string url, string localUrl, System.Action<NDownloadTextureMessage> action)
        {
            Init(url, localUrl);
            this.targetTexture = texture;
            AddAction(action, this);
            return this;
        }

        public NDownloadTextureMessage Init(Renderer render, string url, string localUrl, System.Action<NDownloadTextureMessage> action)
        {
            Init(url, localUrl);
            this.renderer = render;
            AddAction(action, this);
            return this;
        }

        public NDownloadTextureMessage Init(Material pMaterial, string url, string localUrl, System.Action<NDownloadTextureMessage> action)
        {
            Init(url, localUrl);
            this.material = pMaterial;
            AddAction(action, this);
            return this;
        }

        public void AddAction(System.Action<NDownloadTextureMessage> action, NDownloadTextureMessage message)
        {
            ActionMessage<NDownloadTextureMessage> am = messageAction.Get();
            am.message = message;
            am.action = action;
            actions.Add(am);
        }

        public override void OnEqualsUrl(NDownloadMessage obj)
        {
            NDownloadTextureMessage msg = obj as NDownloadTextureMessage;
            if (msg == null)
            {
                return;
            }
            // The other message's list is cleared so that its Reset does not release wrappers this
            // message now owns.
            actions.AddRange(msg.actions);
            msg.actions.Clear();
        }

        /// <summary>
        /// Returns true if at least one target on this message was set. Whether the merged
        /// messages' targets were set does not affect the return value.
        /// </summary>
        public bool SetTexture()
        {
            bool seted = false;
            if (targetTexture != null)
            {
                targetTexture = texture;
                seted = true;
            }
            if (targetRawImage != null)
            {
                targetRawImage.texture = texture;
                seted = true;
            }
            if (renderer != null)
            {
                renderer.material.mainTexture = texture;
                seted = true;
            }
            if (material != null)
            {
                material.mainTexture = texture;
                seted = true;
            }

            for (int i = 0; i < actions.Count; ++i)
            {
                // Skipping wrappers whose message is this one also keeps SetTexture from calling
                // itself over and over on the same instance.
                if (actions[i].message != this)//本身已经在外面设置了
                {
                    // Every merged message gets the same texture object, so all their targets
                    // share one instance. The nested SetTexture call sees only its own list, which
                    // OnEqualsUrl emptied, so it sets its targets and goes no deeper.
                    actions[i].message.texture = texture;
                    actions[i].message.SetTexture();
                    ResourceManager.Get<Texture2D>(actions[i].message.localUrl);
                }
            }
            return seted;
        }
        /// <summary>
        /// 请求发送成功后回掉动作
        /// </summary>
        public override void InvokeAction()
        {
            // Callbacks run in queue order: this message's own callback from Init comes first,
            // then the ones merged in later.
            for (int i = 0; i < actions.Count; ++i)
            {
                actions[i].Invoke();
            }
        }
    }
}
