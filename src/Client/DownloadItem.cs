using System;
using UnityEngine;

namespace Client
{
    /// <summary>
    /// 下载项
    /// One file to fetch from url into localPath; the subclass does the transfer on a coroutine of
    /// the MonoBehaviour it is given.
    /// </summary>
    public abstract class DownloadItem
    {
        protected string m_Url;
        protected string m_LocalPath;

        protected DownloadItem(string url, string localPath)
        {
            m_Url = url;
            m_LocalPath = localPath;
        }

        /// <summary>
        /// 开始下载
        /// </summary>
        /// <param name="behaviour">运行协程的对象</param>
        /// <param name="failedDelegate">失败回调</param>
        /// <param name="completedDelegate">完成回调，文件已写入</param>
        /// <param name="isImage">内容须为图片，否则算失败</param>
        public abstract void StartDownload(MonoBehaviour behaviour, Action failedDelegate, Action completedDelegate, bool isImage);
    }
}
