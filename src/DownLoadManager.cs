/*
 * Downloads a file over HTTP in 64 KB streamed fragments, appending each batch to a temp file and
 * handing the whole file's bytes to a callback once streaming ends. With resume on, two side files
 * next to the temp file keep the expected MD5 plus total length and the bytes written so far. A
 * later call reads them back to send a Range request and to offset progress. Requests in flight
 * are kept by URL so they can be aborted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BestHTTP;
using LitJson;
using UnityEngine;

public class DownLoadManager
{
    /// <summary>
    /// Created on first read of Singleton and kept for the life of the process.
    /// </summary>
    static  private DownLoadManager _instance = null;
    /// <summary>
    /// One request per URL: a second download of a URL already listed still starts, but the listed
    /// request is not replaced.
    /// </summary>
    Dictionary<string, HTTPRequest> mDownLoading = new Dictionary<string, HTTPRequest>();
    
    public DownLoadManager(){}
    public static DownLoadManager Singleton
    {
        get
        {
            if(_instance == null)
            {
                _instance = new DownLoadManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Resume state. preBeginValue is fixed at start for progress offsets, preValue advances as
    /// fragments are written, and tottleValue is the full file length.
    /// </summary>
    private class PreDownLoadInfo {
        public PreDownLoadInfo() {
            Clear();
        }

        public int preValue { get; set; }
        public int preBeginValue { get; set; }
        public int tottleValue { get; set; }

        public void Clear() {
            preValue = 0;
            preBeginValue = 0;
            tottleValue = 0;
        }
    }

    /// <summary>
    /// http下载
    /// </summary>
    /// <param name="url"></param>
    /// <param name="onComplete">完成回调</param>
    /// <param name="onFiled"></param>
    /// <param name="onDownloadProgress"></param>
    /// <param name="bResume">是否断点续传</param>
    /// <returns></returns>
    public HTTPRequest HttpDownLoad(string url, Action<string, byte[]> onComplete, Action<string> onFiled, Action<long, long> onDownloadProgress, string fileMD5, bool bResume = false) {
        //读取暂存文件
        string tmpFilePath = PathUtils.CombinePath(PathUtils.TempPath, PathUtils.GetFileNameFormURL(url, true));
        if (!bResume) {
            FileUtils.FileDelete(tmpFilePath);
        }
        string downloadedLenFilePath = StringUtils.LinkText(tmpFilePath, "DownloadedLen");
        string tottleLenFilePath = StringUtils.LinkText(tmpFilePath, "TottleLen");

        PreDownLoadInfo downLoadInfo = new PreDownLoadInfo();

        // Becomes true only if PreparePreDownLoad accepts the saved state, so resume requests with
        // no usable data behave like fresh downloads.
        bool hasPre = bResume;
        //断点续传
        if (bResume) {
            hasPre = PreparePreDownLoad(tmpFilePath, downloadedLenFilePath, tottleLenFilePath, fileMD5, out downLoadInfo);
        }

        DownloaderManagerLog.LogDownloadStarted(url);

        // Runs on failure, on each streamed fragment batch, and on completion, so the file is
        // built up over several calls.
        HTTPRequest httpReq = new HTTPRequest(new System.Uri(url), (req, resp) => {
            if (resp == null || !resp.IsSuccess) {
                DownloaderManagerLog.LogDownloadFail(url);
                if (onFiled != null) {
                    onFiled(url);
                }
            } else {
                List<byte[]> buffs = resp.GetStreamedFragments();
                using (FileStream tmpFileStream = new FileStream(tmpFilePath, FileMode.Append)) {
                    if (bResume) {
                        // The total-length file holds the MD5 on its first line and the server's
                        // content-length on its second. It is only written when missing, so a
                        // resumed download keeps the full size saved by the first attempt rather
                        // than a partial range length.
                        if (!System.IO.File.Exists(tottleLenFilePath)) {
                            using (FileStream fs = new FileStream(tottleLenFilePath, FileMode.CreateNew)) {
                                string httpTotalLen = resp.GetFirstHeaderValue("content-length");
                                string sTottle = StringUtils.LinkText(fileMD5, "\n", httpTotalLen);

                                fs.Position = 0;
                                byte[] sTottleBuff = System.Text.Encoding.UTF8.GetBytes(sTottle);
                                fs.Write(sTottleBuff, 0, sTottleBuff.Length);
                                fs.Close();
                                downLoadInfo.tottleValue = StringUtils.StringToInt(httpTotalLen);
                            }
                        }
                        tmpFileStream.Position = downLoadInfo.preValue;
                    }
                    if (buffs != null) {
                        foreach (byte[] buff in buffs) {
                            tmpFileStream.Write(buff, 0, buff.Length);
                        }
                        tmpFileStream.Flush();
                    }
                    if (bResume) {
                        using (FileStream fs = new FileStream(downloadedLenFilePath, FileMode.OpenOrCreate)) {
                            fs.Position = 0;
                            byte[] sDownloadLenBuff = System.Text.Encoding.UTF8.GetBytes(tmpFileStream.Length.ToString());
                            fs.Write(sDownloadLenBuff, 0, sDownloadLenBuff.Length);
                            // Truncates to the new digit count so no stale trailing characters
                            // from an earlier value remain.
                            fs.SetLength(sDownloadLenBuff.Length);
                            fs.Close();
                            downLoadInfo.preValue = (int)tmpFileStream.Length;
                        }
                    }
                }

                // Reads the finished temp file into memory, then deletes it and both side files so
                // the next download of this URL starts clean.
                if (resp.IsStreamingFinished) {
                    byte[] buffer = null;
                    using (FileStream fs = new FileStream(tmpFilePath, FileMode.Open)) {
                        buffer = new byte[fs.Length];
                        fs.Read(buffer, 0, buffer.Length);
                        fs.Dispose();
                        fs.Close();
                    }

                    FileUtils.FileDelete(tmpFilePath);
                    FileUtils.FileDelete(downloadedLenFilePath);
                    FileUtils.FileDelete(tottleLenFilePath);
                    if (buffer != null) {
                        if (onComplete != null) {
                            DownloaderManagerLog.LogDownloadComplete(url);
                            onComplete(url, buffer);
                        }
                    } else {
                        DownloaderManagerLog.LogDownloadFail(url);
                        if (onFiled != null) {
                            onFiled(url);
                        }
                    }
                }
            }
            // Entries stay listed while fragments arrive and are dropped only on failure or after
            // the final fragment.
            if ((resp == null || !resp.IsSuccess || resp.IsStreamingFinished) && mDownLoading.ContainsKey(url)) {
                mDownLoading.Remove(url);
            }
        
        });
        httpReq.UseStreaming = true;
        httpReq.StreamFragmentSize = 1024 * 64;

        // For a resumed download, progress adds the bytes already on disk and reports against the
        // stored total. For example, with 100000 saved, 5000 newly received and a stored total of
        // 500000, it reports 105000 of 500000. Nothing is reported if either saved value is zero.
        httpReq.OnProgress = (originalRequest, downloaded, downloadLength) => {
            if (onDownloadProgress != null) {
                if (hasPre) {
                    if (downLoadInfo.preBeginValue > 0 && downLoadInfo.tottleValue > 0) {
                        onDownloadProgress(downLoadInfo.preBeginValue + downloaded, downLoadInfo.tottleValue);
                    }
                } else {
                    onDownloadProgress(downloaded, downloadLength);
                }
            }
        };
        if (hasPre) {
            // Asks the server to start at the byte offset already stored, matching what was
            // appended to the temp file.
            httpReq.SetRangeHeader(downLoadInfo.preValue);
        }
        httpReq.Send();

        if (!mDownLoading.ContainsKey(url)) {
            mDownLoading.Add(url, httpReq);
        }
        return httpReq;
    }

    /// <summary>
    /// Returns true only when the temp file exists, the saved MD5 matches fileMD5 ignoring case,
    /// and both saved lengths are above zero. In every other case it deletes all three files and
    /// returns cleared info.
    /// </summary>
    bool PreparePreDownLoad(string tmpFilePath, string downLoadedPath, string tottlePath, string fileMD5, out PreDownLoadInfo preInfo) {
        preInfo = new PreDownLoadInfo();
        // 断点续传
        if (File.Exists(tmpFilePath)) {
            bool valid = true;
            try {
                // OpenOrCreate makes an empty file if none exists. ReadLine then yields null and
                // ToUpper throws, and the catch below turns that into a rejection.
                using (FileStream fs = new FileStream(tottlePath, FileMode.OpenOrCreate)) {
                    fs.Position = 0;
                    StreamReader sr = new StreamReader(fs);
                    if (sr.ReadLine().ToUpper() != fileMD5.ToUpper()) {
                        valid = false;
                    } else {
                        string param1 = sr.ReadLine();
                        preInfo.tottleValue = string.IsNullOrEmpty(param1) ? 0 : StringUtils.StringToInt(param1);
                    }
                }

                if (valid) {
                    using (FileStream fs = new FileStream(downLoadedPath, FileMode.OpenOrCreate)) {
                        fs.Position = 0;
                        StreamReader sr = new StreamReader(fs);
                        string param2 = sr.ReadToEnd();
                        preInfo.preValue = preInfo.preBeginValue = string.IsNullOrEmpty(param2) ? 0 : StringUtils.StringToInt(param2);
                    }
                }
            } catch (System.Exception) {
                valid = false;
            }

            if (valid && preInfo.preValue > 0 && preInfo.tottleValue > 0) {
                return true;
            }
        }
        FileUtils.FileDelete(downLoadedPath);
        FileUtils.FileDelete(tottlePath);
        FileUtils.FileDelete(tmpFilePath);

        preInfo.Clear();

        return false;
    }

    /// <summary>
    /// Only forgets the tracked requests. It does not abort them.
    /// </summary>
    public void Clear() {
        mDownLoading.Clear();
    }

    /// <summary>
    /// Returns false when the URL is not tracked. Otherwise it aborts the request and removes it
    /// from the list.
    /// </summary>
    public bool AbortDownLoad(string url) {
        HTTPRequest request;
        if (!mDownLoading.TryGetValue(url, out request)) {
            return false;
        } else {
            request.Abort();
            return mDownLoading.Remove(url);
        }
    }
}
