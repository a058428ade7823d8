/*
 * Carries one file download request and the callbacks waiting on it. Each Init overload calls the
 * base Init, wraps the given callback in a pooled ActionMessage through AddAction, and resets the
 * progress and the streaming flag. When a second message asks for a URL that is already being
 * fetched, OnEqualsUrl moves that message's callbacks onto this one, so a single download answers
 * both. InvokeAction then runs every queued callback in order. Reset returns the wrappers to the
 * shared pool and empties the list.
 */
using System.Collections.Generic;
using UnityEngine.Events;

namespace Client.Framework
{
    /// <summary>
    /// 下载成功后会进行回掉
    /// </summary>
    public class NDownloadFileMessage : NDownloadMessage
    {
        /// <summary>
        /// One static pool supplies the callback wrappers for every file message, and the lambda
        /// passed to it resets a wrapper.
        /// </summary>
        private static readonly ObjectPool<ActionMessage<NDownloadFileMessage>> messageAction =
            new ObjectPool<ActionMessage<NDownloadFileMessage>>(null, (o => { o.Reset(); }));

        public float process;//处理文件的进度 
        public bool useStreaming;//使用流下载

        public List<ActionMessage<NDownloadFileMessage>> actions = new List<ActionMessage<NDownloadFileMessage>>();

        public NDownloadFileMessage Init(string url, string localUrl, System.Action<NDownloadFileMessage> action)
        {
            Init(url, localUrl);
            // The wrapper records this message, so the callback later receives the same instance
            // that it was queued on.
            AddAction(action, this);

            process = 0;
            useStreaming = false;//是否使用流
            return this;
        }

        public NDownloadFileMessage Init(string url, string localUrl, bool useStream, System.Action<NDownloadFileMessage> action)
        {
            Init(url, localUrl);
            AddAction(action, this);

            process = 0;
            useStreaming = useStream;//是否使用流
            return this;
        }

        public NDownloadFileMessage Init(string url, string localUrl,string nameSuffix, System.Action<NDownloadFileMessage> action)
        {
            Init(url, localUrl, nameSuffix);
            AddAction(action, this);

            process = 0;
            useStreaming = false;//是否使用流
            return this;
        }

        public void AddAction(System.Action<NDownloadFileMessage> action, NDownloadFileMessage message)
        {
            ActionMessage<NDownloadFileMessage> am = messageAction.Get();
            am.message = message;
            am.action = action;
            actions.Add(am);
        }

        public override void OnEqualsUrl(NDownloadMessage obj)
        {
            NDownloadFileMessage msg = obj as NDownloadFileMessage;
            if (msg == null)
            {
                return;
            }
            // The callbacks are moved rather than copied. Clearing the other list stops its Reset
            // from releasing wrappers that are now owned here, so each wrapper is released only
            // once.
            actions.AddRange(msg.actions);
            msg.actions.Clear();
        }

        public override void Reset()
        {
            base.Reset();
            process = 0;

            // Release comes before Clear. Clearing first would drop the wrappers without returning
            // them to the pool.
            for (int i = 0; i < actions.Count; ++i)
            {
                messageAction.Release(actions[i]);
            }
            actions.Clear();
        }

        /// <summary>
        /// 请求发送成功后回掉动作
        /// </summary>
        public override void InvokeAction()
        {
            // Callbacks merged in by OnEqualsUrl keep their own message, so each caller gets back
            // the instance it created.
            for (int i = 0; i < actions.Count; ++i)
            {
                actions[i].Invoke();
            }
        }
    }
}
