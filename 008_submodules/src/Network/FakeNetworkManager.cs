/*
 * Answers string requests from local text files instead of over HTTP. GetStringAsync and
 * GetCachedStringAsync both take the last URL segment, append ".txt" and ask ManagerHelper.File to
 * load that file. A handler subscribed for each request turns the loaded bytes into text and
 * raises OnGetStringCompleted with _url, which holds only the most recently requested URL. Only
 * DownloadFileAsync uses the network: a WWW coroutine run on the supplied MonoBehaviour fetches
 * the bytes and saves them through the same file manager. HasConnection always reports true.
 */
using System.IO;
using Velvetra.Device.Engine.IO;
using UnityEngine;
using System.Collections.Generic;
using Velvetra.Device.Engine.Network;
using System;
using System.Collections;
using System.IO.Compression;
using JsonFx.Json;

namespace Velvetra.Device.Engine.Unity.Network
{
    public partial class FakeNetworkManager : INetworkManager
    {
        #region Atributos

        private const string PATH = "fakeJSON.txt";
        /// <summary>
        /// The host object that runs download coroutines.
        /// </summary>
        private MonoBehaviour _scene;
        private string _fileName;
        private WWW _downloader;
        private string _url;

        public int TotalFilesForDownload { get; set; }

        public event GetStringCompleted OnGetStringCompleted;

        #endregion

        #region Construtor

        public FakeNetworkManager(MonoBehaviour scene)
        {
            Debug.Log("Instancia da fakeNetwork");
            _scene = scene;
        }

        #endregion

        #region Propriedades

        public bool HasConnection
        {
            get { return true; }
        }

        #endregion

        #region Metodos

        public void GetStringAsync(string url, string method, Dictionary<string, string> parameters)
        {
            Debug.Log("Get String do Fake");
            ManagerHelper.File.OnLoadFileCompleted += _fileManager_OnLoadFileCompleted;
            _url = url;

            Debug.Log("URL: " + url + ":" + url.Substring(url.LastIndexOf("/") + 1) + ".txt");
            string path = url.Substring(url.LastIndexOf("/") + 1) + ".txt";
            ManagerHelper.File.LoadAsync(path);
        }

        private void _fileManager_OnLoadFileCompleted(object sender, LoadFileArgs e)
        {
            Debug.Log("File: " + e.FileName + ":" + (e.FileStream == null));
            // The handler unsubscribes before anything else, so it runs once for each
            // subscription.
            ManagerHelper.File.OnLoadFileCompleted -= _fileManager_OnLoadFileCompleted;
            // A null FileStream makes this constructor throw, after the handler has already
            // unsubscribed.
            var memoryStream = new MemoryStream(e.FileStream);

            StreamReader reader = new StreamReader(memoryStream);
            string json = reader.ReadToEnd();
            Debug.Log(json);
            reader.Close();
            // The null check avoids invoking an event that has no subscribers.
            if (OnGetStringCompleted != null)
            {
                OnGetStringCompleted(this, new GetStringArgs { Url = _url, Value = json });
            }
        }

        //Method download file
        public void DownloadFileAsync(string url, string file)
        {
            _fileName = file;
            Debug.Log("Download File: " + url);
            _downloader = new WWW(url);
            // The coroutine runs only while _scene is active.
            _scene.StartCoroutine(DownloadFile(_downloader, _fileName));
        }

        //Method Download file CoRoutine
        private IEnumerator DownloadFile(WWW downloader, string fileName)
        {
            // Yielding the WWW suspends the coroutine until the download finishes.
            yield return downloader;
            if (downloader.error != null)
            {
                // Unity logs an exception thrown here and ends the coroutine, so nothing is saved.
                throw new System.Exception("WWW download had an error:" + downloader.error);
            }
            ManagerHelper.File.SaveAsync(fileName, downloader.bytes);
        }

        private void file_OnLoadFileCompleted(object sender, LoadFileArgs e)
        {
        }

        private void fake_downloadFileAsyc(object sender, LoadFileArgs e)
        {
        }

        // Nao faz nada ==
        public void PauseDownload()
        {
        }

        // Nao faz nada ==
        public void ResumeDownload()
        {
        }

        //Nao faz nada 
        public void RemoveEventsHandlers()
        {
        }

        //Get String com cache
        public void GetCachedStringAsync(string url, string method, Dictionary<string, string> parameters)
        {
            // Follows exactly the same path as GetStringAsync, reading the local file with no
            // separate cache.
            Debug.Log("Get cached string");
            ManagerHelper.File.OnLoadFileCompleted += _fileManager_OnLoadFileCompleted;
            _url = url;
            string path = url.Substring(url.LastIndexOf("/") + 1) + ".txt";
            ManagerHelper.File.LoadAsync(path);
        }

        #endregion
    }
}
