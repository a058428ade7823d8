/*
 * Models one download request: its source URL, the local file path it is written to and a success
 * flag, plus a nested holder that pairs a message with a callback taking it. Init fills the
 * fields, clears succ and returns the instance for chaining, while Reset empties them. Subclasses
 * supply InvokeAction and OnEqualsUrl, and EqualsUrl lets a caller spot a second request for the
 * same URL and local path.
 */
using System;
using System.IO;
using UnityEngine;

namespace Client.Framework
{
    ///<summary>
    ///下载消息的父类
    ///</summary>
    public abstract class NDownloadMessage
    {
        ///<summary>
        ///下载完成穿送消息
        ///</summary>
        public class ActionMessage<T> where T : NDownloadMessage
        {
            ///<summary>
            ///action
            ///</summary>
            public Action<T> action;
            ///<summary>
            ///消息
            ///</summary>
            public T message;
            public ActionMessage()
            {
                // Starts with no callback and no message, so Invoke on a new holder does nothing.
                Reset();
            }
            ///<summary>
            ///重置
            ///</summary>
            public void Reset()
            {
                this.action = null;
                this.message = null;
            }
            ///<summary>
            ///完成的回调
            ///</summary>
            public void Invoke()
            {
                if (action != null)
                {
                    // The message is passed as stored, so the callback may receive null if none
                    // was set.
                    this.action(this.message);
                }
            }
        }
        ///<summary>
        ///uri
        ///</summary>
        public string url;
        ///<summary>
        ///本地地址
        ///</summary>
        public string localUrl;
        ///<summary>
        ///是否下载成功
        ///</summary>
        public bool succ;
        public NDownloadMessage()
        {
            Reset();
        }
        ///<summary>
        ///初始化
        ///</summary>
        ///<param name="url">uri</param>
        ///<param name="localUrl">本地缓存位置</param>
        public NDownloadMessage Init(string url, string localUrl)
        {
            this.url = url;
            string s = PathUtils.GetFileNameFormURL(url, true);
            // Both the directory and the derived file name are trimmed before joining, unlike the
            // suffix overload below.
            this.localUrl = System.IO.Path.Combine(localUrl.Trim(), s.Trim());
            this.succ = false;
            return this;
        }

        public NDownloadMessage Init(string url, string localUrl, string nameSuffix)
        {
            this.url = url;
            string s = PathUtils.GetFileNameFormURL(url, false);
            // The suffix is appended directly to the derived name, with no trimming; with suffix
            // ".tmp" the file is the derived name followed by ".tmp".
            this.localUrl = System.IO.Path.Combine(localUrl, s + nameSuffix);
            this.succ = false;
            return this;
        }

        ///<summary>
        ///重置
        ///</summary>
        public virtual void Reset()
        {
            this.url = string.Empty;
            this.localUrl = string.Empty;
            this.succ = false;
        }

        ///<summary>
        ///调用action
        ///</summary>
        public abstract void InvokeAction();

        ///<summary>
        ///下载中发现同样的任务调用这个方法
        ///</summary>
        public abstract void OnEqualsUrl(NDownloadMessage obj);

        ///<summary>
        ///判断的是否一个文件，需要子类比较特殊情况
        ///</summary>
        ///<param name="obj">子类</param>
        ///<returns>判定结果</returns>
        public bool EqualsUrl(NDownloadMessage obj)
        {
            if (obj == null)
            {
                return false;
            }

            // A message whose url or localUrl is empty, such as one just Reset, never counts as a
            // duplicate.
            if (string.IsNullOrEmpty(obj.url) || string.IsNullOrEmpty(obj.localUrl))
            {
                return false;
            }

            // Both strings must match exactly, case-sensitive.
            return obj.url.Equals(url) && obj.localUrl.Equals(localUrl);
        }
    }
}
