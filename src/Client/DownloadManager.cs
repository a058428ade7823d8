/*
 * Downloads files that the server lists in GameData.playerInfoData: share images cached under the
 * temp path, and a guide.xml in persistent data whose version is stored per user in
 * PlayerPrefsSystem. DownloadGuide first starts any missing share-image downloads, then fetches
 * the guide when no version is stored or the server's version is newer. IsUseUpateGuide reports
 * whether the local guide file exists and matches the server version. Every transfer goes through
 * DownloadFile, which starts a WWWDownloadItem on the given MonoBehaviour.
 */
using System;
using UnityEngine;

namespace Client
{
    public class DownloadManager : SingletonMono<DownloadManager>
    {
        /// <summary>
        /// Type key passed to GetUpdateFileDataByType to find the guide's update entry.
        /// </summary>
        private const string guide = "guide";
        /// <summary>
        /// Holds only the most recent download; each DownloadFile call overwrites it.
        /// </summary>
        private DownloadItem m_downlodaItem;

        private DownloadManager()
        {

        }




        public void DownloadShareImage()
        {
            if (GameData.playerInfoData == null)
                return;
            if (GameData.playerInfoData.ShareImageDataList == null)
                return;
            for (int i = 0; i < GameData.playerInfoData.ShareImageDataList.Count; i++)
            {
                // The local file is named after the url's hash code, and an existing file is
                // skipped, so each image is fetched only while it is missing.
                string path = PathUtils.CombinePath(PathUtils.TempPath, GameData.playerInfoData.ShareImageDataList[i].url.GetHashCode().ToString());
                if (!FileUtils.FileExists(path))
                {
                    // A failed image download deletes the file, so a later call tries it again.
                    DownloadFile(GameData.playerInfoData.ShareImageDataList[i].url, path, this, delegate ()
                    {
                        FileUtils.FileDelete(path);
                        LogManager.Log(path + " 下载失败");
                    }
                    , delegate ()
                    {
                        LogManager.Log(path + " 下载成功");
                    }
                    , true
                    );

                }
            }
        }

        #region Guide
        /// <summary>
        /// 是否使用更新文件
        /// </summary>
        /// <returns></returns>
        public bool IsUseUpateGuide()
        {
            if (GameData.playerInfoData == null || GameData.playerInfoData.UpdateFileDataList == null)
                return false;
            if (GameData.playerInfoData.UpdateFileDataList.Count <= 0)
                return false;
            if (GameData.playerInfoData.GetUpdateFileDataByType(guide) == null)
                return false;
            if (FileUtils.FileExists(PathUtils.CombinePath(PathUtils.PersistentDataPath, "guide.xml")))
            {
                // The stored version sits under the user id joined with "Guide" and defaults to
                // -1. The local guide is used only when it equals the server's version, for
                // example 5 and 5.
                if (TSingleton<PlayerPrefsSystem>.Singleton.GetInt(StringUtils.LinkText(TSingleton<DataManager>.Singleton.playerData.UserId, "Guide"), -1) == GameData.playerInfoData.GetUpdateFileDataByType(guide).version)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public void DownloadGuide()
        {
            DownloadShareImage();
            if (GameData.playerInfoData == null || GameData.playerInfoData.UpdateFileDataList == null)
                return;
            if (GameData.playerInfoData.UpdateFileDataList.Count <= 0)
                return;
            if (GameData.playerInfoData.GetUpdateFileDataByType(guide) == null)
                return;
            // For example, a stored version of 3 against a server version of 5 downloads, while 5
            // against 5 does not; -1 means no guide was ever saved.
            int localVersion = TSingleton<PlayerPrefsSystem>.Singleton.GetInt(StringUtils.LinkText(TSingleton<DataManager>.Singleton.playerData.UserId, "Guide"), -1);
            if (localVersion.Equals(-1))
            {
                Download();
                return;
            }
            if (GameData.playerInfoData.GetUpdateFileDataByType(guide).version > localVersion)
            {
                Download();
            }
        }

        private void Download()
        {
            string path = PathUtils.CombinePath(PathUtils.PersistentDataPath, "guide.xml");
            // Deleting first means a failed download leaves no guide.xml, so IsUseUpateGuide
            // returns false rather than using an older file.
            FileUtils.FileDelete(path);
            DownloadFile(GameData.playerInfoData.GetUpdateFileDataByType(guide).path,
                path,
                this,
                delegate ()
                {
                    FileUtils.FileDelete(path);
                    LogManager.Log("guide 下载失败");
                }
                ,
                delegate ()
                {
                    LogManager.Log("guide 下载成功");
                    // The server version is saved only on success, and that makes the file count
                    // as current for IsUseUpateGuide.
                    TSingleton<PlayerPrefsSystem>.Singleton.SetInt(
                StringUtils.LinkText(
                TSingleton<DataManager>.Singleton.playerData.UserId, "Guide"), GameData.playerInfoData.GetUpdateFileDataByType(guide).version, true);

                }
                );

        }
        #endregion
        #region 
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="url">文件路径</param>
        /// <param name="path">文件保存全路径</param>
        /// <param name="behaviour">响应协程对象</param>
        public void DownloadFile(string url, string path, MonoBehaviour behaviour, Action failedDelegate, Action completedDelegate = null, bool isimage = false)
        {


            // The item runs on the given MonoBehaviour and calls the failure or completion
            // delegate when it ends.
            m_downlodaItem = new WWWDownloadItem(url, path);
            m_downlodaItem.StartDownload(behaviour, failedDelegate, completedDelegate, isimage);


        }
        #endregion
    }
}
