/*
 * Caches a remote file under Application.persistentDataPath, naming it from the URL's Base64 with
 * a prefix and keeping the URL's extension. A request whose file already exists calls back false
 * at once. Otherwise the oldest prefixed files are pruned down to MAX_CACHE_NUM and an async
 * WebClient download starts. The download goes to a ".tmp" name that is renamed on success or
 * deleted on error, and the callback receives true only for a finished download.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using UnityEngine;

public class DownloadManager
{
    public static string PREFIX = "vdad_";
    public static string TMP = ".tmp";

    public static int MAX_CACHE_NUM = 20;

    private string localFile;

    private System.Action<bool> onCompletedAction;
    private string url;
    /// <summary>
    /// 下载
    /// </summary>
    /// <param name="url"></param>
    /// <param name="onCompletedAction">如果要下载，就返回TRUE，否则返回FALSE</param>
    public void DownloadFile(string url, Action<bool> onCompletedAction)
    {
        // An empty or null url returns without ever invoking the callback.
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        this.url = url;

        localFile = GetLocalFile(url);

        this.onCompletedAction = onCompletedAction;

        // A cache hit returns here, so the event at the end is reported only when a download
        // starts.
        if (File.Exists(localFile))
        {
            NotifyCompleted(false);
            return;
        }
        else 
        {
            DeleteOldFiles();
            DoDownload();
        }
        PlatformUtils.ReportEvent(FloatVideoAd.CATE,FloatVideoAd.ACT_DOWNLOAD_VIDEO,"");
    }

    void DoDownload()
    {
        WebClient w = new WebClient();

        w.DownloadFileCompleted += OnDownloadCompleted;
        // Writing to a .tmp name keeps a partial download from passing the File.Exists check used
        // as the cache test.
        w.DownloadFileAsync(new Uri(url), localFile+TMP);
    }

    public void OnDownloadCompleted(object sender, AsyncCompletedEventArgs e)
    {
        (sender as WebClient)?.Dispose();
        // A null event argument is treated as success.
        if (e==null || e.Error == null)
        {
            File.Move(localFile + TMP, localFile);
            NotifyCompleted(true);
        }
        else
        {
            File.Delete(localFile + TMP);
            NotifyCompleted(false);
        }
    }

    public static string GetLocalFile(string url)
    {
        string extension = Path.GetExtension(url);
        byte[] s = System.Text.Encoding.UTF8.GetBytes(url);
        // Base64 can contain '/', which would act as a path separator, so it becomes '_'; '+' and
        // '=' stay as they are.
        string file = System.Convert.ToBase64String(s).Replace('/', '_');

        return Application.persistentDataPath + "/" + PREFIX + file + extension;
    }

    public static bool IsFileExit(string url)
    {
        string file = GetLocalFile(url);

        return File.Exists(file);
    }

    public void NotifyCompleted(bool isDownload)
    {
        if (onCompletedAction != null)
        {
            onCompletedAction(isDownload);
        }
    }

    public void DeleteOldFiles()
    {
        DirectoryInfo folder = new DirectoryInfo(Application.persistentDataPath);
        FileInfo[] files=folder.GetFiles(PREFIX+"*");

        // Pruning runs before the new file is added, and .tmp files also match the prefix.
        // Example: 23 matching files with a limit of 20 deletes the 3 with the oldest
        // LastWriteTime.
        if (files.Length > MAX_CACHE_NUM)
        {
           var q= files.OrderBy((FileInfo f) => f.LastWriteTime);

            var enu = q.GetEnumerator();

            for(int i=0;i< q.Count()- MAX_CACHE_NUM;i++)
            {
                if(enu.MoveNext())
                    enu.Current.Delete();
            }
        }
    }
}
