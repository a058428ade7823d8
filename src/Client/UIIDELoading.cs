/*
 * Downloads and installs a local copy of the H5 IDE. OnShow fills in the version description from
 * an IDEServerData parameter. StartDownload deletes the old build folder, and a coroutine then
 * downloads the zip with UnityWebRequest, writes it to ArchivePath/build.zip and starts an async
 * UPK unpack. The unpack progress callback only sets _progress and _isNeedRefresh. Update turns
 * those into the progress bar and, on completion, stores the version, points the IDE URL at the
 * local build/index.html and opens the H5 page.
 */
using Client.Framework;
using Client.UI;
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using YZL.Compress.Info;
using YZL.Compress.UPK;

namespace Client
{
    public class UIIDELoading : WWindow
    {
        public Text StateText;
        public Slider Slider;
        public Text SliderText;
        public Text Desc;
        public GameObject CancleObj;
        public GameObject LayoutObj;
        public GameObject Bottom;
        public GameObject LoadBottom;

        /// <summary>
        /// Countdown in seconds that throttles how often Update refreshes the download bar.
        /// </summary>
        private float _time = 0.5f;
        private bool _isDownLoad;
        
        private IDEServerData _ideServerData;
        private string _url;
        private string _currDownFile;

        private UnityWebRequest webRequest;
        private bool _isNeedRefresh;
        /// <summary>
        /// Unpack progress from 0 to 1; -1 means no unpack is reporting, so Update skips it.
        /// </summary>
        private double _progress;
        protected override void Init()
        {
            base.Init();
        }

        protected override void OnShow()
        {
            // A parameter of any other type leaves the window untouched, and StartDownload would
            // then read a null _ideServerData.
            _ideServerData = m_Param_ as IDEServerData;
            if(_ideServerData == null)
            {
                return;
            }
            Desc.text = _ideServerData.VersionDesc;
            LoadBottom.gameObject.SetActive(false);
            Bottom.gameObject.SetActive(true);
        }

        public void StartDownload()
        {
            LoadBottom.gameObject.SetActive(true);
            Bottom.gameObject.SetActive(false);
            StateText.text = "正在下载";
            Slider.value = 0;
            SliderText.text = "0%";
            _isNeedRefresh = false;
            _progress = -1;
            _url = _ideServerData.Url;
            _currDownFile = PathUtils.ArchivePath;
            try
            {
                // Deletes the previous build before downloading; a failure, such as the folder not
                // existing, is logged and the download continues.
                Directory.Delete(_currDownFile + Path.DirectorySeparatorChar + "build", true);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            DownloadFile(_url, _currDownFile);
        }

        private void UpdateSlider(int num)
        {
            // Turns a percent into the slider range, for example 45 becomes 0.45 with the label
            // "45%".
            Slider.value = num / 100f;
            SliderText.text = num +"%";
        }

        private void Update()
        {
            if (_isDownLoad)
            {
                // While downloading, the bar is refreshed from downloadProgress every 0.5 s rather
                // than every frame.
                _time -= Time.deltaTime;
                if (_time <= 0)
                {
                    _time = 0.5f;
                    UpdateSlider((int)(GetProcess() * 100));
                }
            }

            // Unpack progress is applied every frame, for example 300 of 1200 bytes gives 0.25,
            // shown as 25%.
            if(_progress != -1)
            {
                UpdateSlider((int)(_progress * 100));
            }

            // ShowProgress only raises this flag; the finishing work runs here in Update.
            if (_isNeedRefresh)
            {
                _isNeedRefresh = false;
                UpdateSlider(100);
                StateText.text = "更新完成";
                _progress = -1;
                // The stored IDE version is keyed by the app version linked with "LocalIDE", so
                // each app version keeps its own IDE version.
                string appVersion = StringUtils.LinkText(Application.version, "LocalIDE");
                TSingleton<PlayerPrefsSystem>.Singleton.SetInt(appVersion, _ideServerData.Version, true);
                GameData.ConfigData.BianChengApiH5IdeUrl = CommonUtil.GetPersistentPath() + "/build/index.html";
                // The first web parameter is replaced with the local index path before the page is
                // opened.
                _ideServerData.WebUrlParam.m_params[0] = GameData.ConfigData.BianChengApiH5IdeUrl;
                Exit(true);
                ExecuteH5Page(_ideServerData.WebUrlParam);
               
            }
        }

        private void DownloadFile(string url,string path)
        {
            PathUtils.DirectoryCreate(path, true);
            _isDownLoad = true;
            // The zip is always saved as build.zip inside the archive folder, which is where
            // UnPack looks for it.
            StartCoroutine(GetRequest(url, path + "/build.zip"));
            
        }

        private float GetProcess()
        {
            if (webRequest != null)
                return webRequest.downloadProgress;
            return 0;
        }
        
        IEnumerator GetRequest(string uri, string path)
        {
            using (webRequest = UnityWebRequest.Get(new Uri(uri)))
            {
                yield return webRequest.SendWebRequest();

                // A network error resets the bar and brings back the bottom buttons, so the user
                // can try again.
                if (webRequest.isNetworkError)
                {
                    Slider.value = 0;
                    SliderText.text = "0%";
                    _isDownLoad = false;
                    Debug.LogError(webRequest.error);
                    LoadBottom.gameObject.SetActive(false);
                    Bottom.gameObject.SetActive(true);
                }
                else if (webRequest.isDone)
                {
                    byte[] results = webRequest.downloadHandler.data;
                    File.WriteAllBytes(path, results);
                    _isDownLoad = false;

                    // A reply under 2000 bytes is treated as a broken package: a toast is shown
                    // and the window exits without unpacking.
                    if (results.Length < 2000)
                    {
                        Toast.Show("最新IDE有错误");
                        Exit(true);
                    }
                    else
                    {
                        UpdateSlider(0);
                        StateText.text = "正在解压";
                        UnPack();
                    }
                    
                }
            }
        }

        //解压缩
        private void UnPack()
        {
            try
            {
                string ZipPath = PathUtils.ArchivePath + "/build.zip";
                // If the zip is missing, the method returns quietly and no progress ever arrives.
                if (!FileUtils.FileExists(ZipPath))
                {
                    return;
                }

                string Folder = PathUtils.ArchivePath + "/";
                UPKFolder.UnPackFolderAsync(ZipPath, Folder,ShowProgress);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }

        }

        private void ShowProgress(long all, long now)
        {
            // Progress is bytes done over the total; reaching 1 marks the unpack complete for
            // Update.
            _progress = (double)now / all;
            if (_progress >= 1)
            {
                Debug.LogError("Finish");
                _isNeedRefresh = true;
            }
        }

        //取消下载
        public void CancleClick()
        {
            // If LayoutObj is active the window exits at once; otherwise an unpack in progress
            // only shows a toast, and a running download asks for confirmation.
            if (LayoutObj.activeInHierarchy)
            {
                Exit(true);
                return;
            }
            if (!_isDownLoad)
            {
                Toast.Show("正在解压缩 请稍后");
                return;
            }
            CancleObj.SetActive(true);
        }
        
        public void HideCancleObj()
        {
            CancleObj.SetActive(false);
        }
        
        public void Exit(bool isForce = false)
        {
            // A forced exit skips the unpacking check used by a normal exit.
            if (isForce)
            {
                ToBack();
                return;
            }

            // Outside a download, with the layout hidden, an unpack is assumed to be running, so
            // exiting is refused.
            if (!_isDownLoad && !LayoutObj.activeInHierarchy)
            {
                Toast.Show("正在解压缩 请稍后");
                return;
            }
            CancleObj.SetActive(false);
            ToBack();
        }
    }
}
