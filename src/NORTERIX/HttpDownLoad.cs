/*
 * Downloads files over HTTP on a background thread, resuming each one from the number of bytes
 * already on disk, and saves single images fetched with WWW as JPG files. Both DownLoad overloads
 * first ask the server for the full size with a HEAD request. If the local file is shorter, they
 * request only the remaining byte range and append it in 1 KB chunks while updating progress. The
 * shared isStop flag, set by Close, ends the copy loop at the next chunk. The worker thread writes
 * progress and isDone, and callers read them. The completion callback runs on the worker thread,
 * not on Unity's main thread.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using UnityEngine;

namespace NORTERIX
{   
    public class HttpDownLoad
    {
        /// <summary>
        /// Fraction of the current file's total length written so far. Only the worker thread sets
        /// it, so callers poll it rather than being notified.
        /// </summary>
        public float progress
        {
            get;
            private set;
        }

        /// <summary>
        /// Checked once per chunk by the download loops. Close sets it and each DownLoad call
        /// resets it.
        /// </summary>
        bool isStop = false;
        /// <summary>
        /// Holds the most recently started worker; a second DownLoad call replaces this reference
        /// without stopping the earlier thread.
        /// </summary>
        Thread thread;
        /// <summary>
        /// Becomes false once a download finds missing bytes, and true again only when the
        /// completion test passes.
        /// </summary>
        public bool isDone = true;

        /// <summary>
        /// Sums the Content-Length of a HEAD request for every URL in the dictionary; for example,
        /// files of 1000 and 500 bytes give 1500. Each request blocks the caller, and a server
        /// error surfaces from GetResponse as a WebException.
        /// </summary>
        public long GetDownloadTotalLength(Dictionary<string, string> resourceDic)
        {
            long result = 0;
            // Only the values, which are the URLs, are used here.
            List<string> keylist = new List<string>(resourceDic.Keys);
            for (int j = 0; j < keylist.Count; j++)
            {
                HttpWebRequest webRequest = WebRequest.Create(resourceDic[keylist[j]]) as HttpWebRequest;
                webRequest.Method = "HEAD";
                HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse;
                result += webResponse.ContentLength;
                webResponse.Close();
            }
            return result;
        }

        /**
         * 资源文件的保存路径
         * **/
        public void DownLoad(Dictionary<string, string> resourceDic, string savePath, System.Action callBack,System.Action<long> loading)
        {
            // Reset so that an earlier Close does not stop this new run at once.
            isStop = false;
            thread = new Thread(() =>
            {
                if (!Directory.Exists(savePath))
                {
                    Directory.CreateDirectory(savePath);
                }
                List<string> keylist = new List<string>(resourceDic.Keys);
                int j = 0;
                // j is declared outside the loop so the completion test after it can compare j
                // with the key count.
                for (; j < keylist.Count; j++)
                {
                    long result = 0;
                    long lenth = 0;
                    // Each key is the file name under savePath, and its value is the URL to fetch.
                    string fileToCreate = savePath + "/" + keylist[j];
                    // OpenOrCreate keeps existing bytes, so the current length is how much an
                    // earlier attempt already wrote.
                    FileStream fileStream = new FileStream(fileToCreate, FileMode.OpenOrCreate, FileAccess.Write);
                    result = fileStream.Length;
                    HttpWebRequest webRequest = WebRequest.Create(resourceDic[keylist[j]]) as HttpWebRequest;
                    webRequest.Method = "HEAD";
                    HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse;
                    lenth = webResponse.ContentLength;
                    webResponse.Close();
                    // Resume case: with 400 of 1000 bytes on disk, seek to 400 and request bytes
                    // from 400 onward. A file already at full length makes no body request.
                    if (result < lenth)
                    {
                        isDone = false;
                        fileStream.Seek(result, SeekOrigin.Begin);
                        HttpWebRequest fileRequest = WebRequest.Create(resourceDic[keylist[j]]) as HttpWebRequest;
                        // The Range header asks for bytes from result to the end, matching the
                        // seek position so the appended data lines up.
                        fileRequest.AddRange((int)result);
                        Stream s = fileRequest.GetResponse().GetResponseStream();
                        byte[] nbuffer = new byte[1024];
                        int nSize = s.Read(nbuffer, 0, nbuffer.Length);
                        // Each pass writes a chunk of up to 1024 bytes, advances the count and
                        // passes the chunk size to loading. Summing those sizes against
                        // GetDownloadTotalLength gives overall progress.
                        while (nSize > 0)
                        {
                            // Stopping leaves the partial file in place, so the next call resumes
                            // from where it stopped.
                            if(isStop)
                                break;
                            fileStream.Write(nbuffer, 0, nSize);
                            result += nSize;
                            progress = (float)result / lenth;
                              loading(nSize);
                            nSize = s.Read(nbuffer, 0, nbuffer.Length);
                        }
                        s.Close();
                        s.Dispose();
                    }
                    else
                    {
                        // Nothing is left to fetch for this file, so it counts as complete.
                        progress = 1.0f;
                    }
                    fileStream.Close();
                    fileStream.Dispose();
                    // A file left short, by Close or an early end, ends the run unfinished.
                    if (result < lenth)
                        break;
                }
                // progress here reflects only the last file processed.
                if (progress == 1 && j == keylist.Count)
                {
                    Debug.Log("________________下载完成————————————————————");
                    isDone = true;
                    if (callBack != null)
                        callBack();
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Applies the same resume logic to one URL saved as savePath/ModelAssetbundleName, with no
        /// per-chunk callback; callers poll progress instead.
        /// </summary>
        public void DownLoad(string url, string savePath, System.Action callBack,string ModelAssetbundleName)
        {
            isStop = false;
            thread = new Thread(() =>
            {
                if (!Directory.Exists(savePath))
                {
                    Directory.CreateDirectory(savePath);
                }
                string fileToCreate = savePath + "/" + ModelAssetbundleName;
                FileStream fileStream = new FileStream(fileToCreate, FileMode.OpenOrCreate, FileAccess.Write);
                long result = fileStream.Length;
                // GetLength makes the HEAD request that returns the server-side size.
                long lenth = GetLength(url);
                if (result < lenth)
                {
                    isDone = false;
                    fileStream.Seek(result, SeekOrigin.Begin);

                    HttpWebRequest fileRequest = WebRequest.Create(url) as HttpWebRequest;
                    fileRequest.AddRange((int)result);
                    Stream s = fileRequest.GetResponse().GetResponseStream();
                    byte[] nbuffer = new byte[1024];
                    int nSize = s.Read(nbuffer, 0, nbuffer.Length);
                    while (nSize > 0)
                    {
                        if (isStop)
                            break;
                        fileStream.Write(nbuffer, 0, nSize);
                        result += nSize;
                        progress = (float)result / lenth;
                        nSize = s.Read(nbuffer, 0, nbuffer.Length);
                        Debug.Log(nSize);

                    }
                    s.Close();
                    s.Dispose();
                }
                else
                {
                    progress = 1.0f;
                }
                fileStream.Close();
                fileStream.Dispose();
                // A stopped transfer leaves progress below 1, so the callback does not run and
                // isDone stays false.
                if (progress == 1.0f)
                {
                    Debug.Log("________________下载完成————————————————————");
                    isDone = true;
                    if (callBack != null)
                        callBack();
                }

                Debug.Log(progress);
                Debug.Log(1111);
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Makes a blocking HEAD request and returns Content-Length, which HttpWebResponse reports
        /// as -1 when the header is absent.
        /// </summary>
        private long GetLength(string url)
        {
            Debug.Log(url);
            HttpWebRequest webRequest = WebRequest.Create(url) as HttpWebRequest;
            webRequest.Method = "HEAD";
            HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse;
            long length = webResponse.ContentLength;
            webResponse.Close();
            return length;
        }


        //用于关闭线程
        public void Close()
        {
            // Takes effect only inside the chunk loop, so it does not interrupt a thread still
            // waiting on the HEAD request or the first read.
            isStop = true;
        }


        /// <summary>
        /// Coroutine, run through StartCoroutine, that fetches an image with WWW, re-encodes its
        /// texture as JPG and writes it through SaveAssets. The callback receives the save result
        /// and the text "100%"; after a request error it is not called.
        /// </summary>
        public IEnumerator DownloadSingle(string url,string path,string name,System.Action<bool, string> callback)
        {
            // Escapes characters, such as spaces, that are not allowed in a URI.
            url = System.Uri.EscapeUriString(url);
            string content = string.Empty;
            bool ret = false;

            WWW www = new WWW(url);
            yield return www;
            Debug.Log("www error :" + www.error);
            if (www.isDone && www.error == null)
            {
                content = "100%";
                // The downloaded bytes are decoded into a texture and re-encoded, so the saved
                // file is JPG whatever format the server sent.
                byte[] bytes = www.texture.EncodeToJPG();
                ret = SaveAssets(path, name, bytes);
                if (callback != null)
                {
                    callback(ret, content);
                }
            }
            www.Dispose();
        }

        /// <summary>
        /// Writes bytes to path//name only if no file of that name exists. An existing file is kept
        /// and still reports true, and any failure while creating or writing returns false.
        /// </summary>
        private bool SaveAssets(string path, string name, byte[] bytes)
        {
            FileInfo loadFile = new FileInfo(path + "//" + name);
            if (!loadFile.Exists)
            {
                try
                {
                    Stream sw;
                    sw = loadFile.Create();
                    sw.Write(bytes, 0, bytes.Length);
                    sw.Close();
                    sw.Dispose();
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }
        

    }
}
