/*
 * Keeps a durable queue of HTTP requests and sends them one at a time in the background. Add
 * appends an item with a unique queueTag in its URL, and SaveFailsafe writes each change,
 * encrypted, to Constants.BackgroundNetworkFile and raises OnQueueChanged. The constructor reloads
 * that file asynchronously and merges it with anything added meanwhile. Flush starts ProcessQueue,
 * which sends the first item by priority and date through the shared ManagerHelper.Network; a
 * success removes the item and moves on to the next, while an error stops processing until Flush
 * is called again. ManagerHelper.Serialization and Cryptography must be set before saving or
 * loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Velvetra.Device.Engine.Network
{
    public class BackgroundNetworkManager
    {
        readonly IO.IFileManager _fileManager;
        /// <summary>
        /// Seconds after a send during which ProcessQueue refuses to start another; once they pass,
        /// a still-open transmission no longer blocks a new send.
        /// </summary>
        private const int MaxQueueProcessSeconds = 120;
        private DateTime _lastProcessDate;


        public delegate void QueueChanged(object sender);
        QueueChanged _queueChanged;
        List<BackgroundQueueItem> _backgroundQueueItems = new List<BackgroundQueueItem>();

        public event QueueChanged OnQueueChanged
        {
            add
            {
                _queueChanged += value;
            }
            remove
            {
                if (_queueChanged != null)
                {
                    if (value != null)
                    {
                        _queueChanged -= value;
                    }
                }
            }
        }
        public int QueueLength { get { return BackgroundQueueItems.Count; } }
        public long QueueSize { get { return BackgroundQueueItems.Sum(o => o.Size); } }

        public bool HasHighPriorityItems { get { return BackgroundQueueItems.Any(o => o.BackgroundQueuePriority == BackgroundQueuePriority.High); } }

        public bool IsTransmitting { get; private set; }
        public bool IsProcessing { get; private set; }
        public List<BackgroundQueueItem> BackgroundQueueItems { get { return _backgroundQueueItems; } }

        public BackgroundNetworkManager(IO.IFileManager fileManager)
        {
            _fileManager = fileManager;
            IsProcessing = false;
            IsTransmitting = false;
            LoadFailsafe();
        }

        void LoadFailsafe()
        {
            _fileManager.OnLoadFileCompleted += OnLoadFileCompleted;
            _fileManager.LoadAsync(Constants.BackgroundNetworkFile);
        }

        void OnLoadFileCompleted(object sender, IO.LoadFileArgs e)
        {
            // The file manager's load event is shared, so results for other files are ignored, and
            // this handler stays subscribed until its own file arrives.
            if (e.FileName != Constants.BackgroundNetworkFile)
            {
                return;
            }
            _fileManager.OnLoadFileCompleted -= OnLoadFileCompleted;
            // No saved data: the in-memory queue stays as it is and no change event is raised.
            if (e.FileStream == null)
            {
                return;
            }
            string value = Encoding.UTF8.GetString(e.FileStream, 0, e.FileStream.Length);
            // Holds the items Add put in the list before loading finished, because the loaded list
            // replaces the field next.
            List<BackgroundQueueItem> added = _backgroundQueueItems;
            _backgroundQueueItems = ManagerHelper.Serialization.DeserializeObject<List<BackgroundQueueItem>>(ManagerHelper.Cryptography.DecryptString(value));
            // items added while the saved queue was loading are kept after it, and saved with it
            _backgroundQueueItems.AddRange(added.Where(o => _backgroundQueueItems.All(i => i.Tag != o.Tag)).ToList());
            // Merged items exist only in memory, so the list is written back; SaveFailsafe raises
            // the change event itself.
            if (added.Count > 0)
            {
                SaveFailsafe();
                return;
            }
            if (_queueChanged != null)
            {
                _queueChanged(this);
            }
        }

        void SaveFailsafe()
        {
            if (_queueChanged != null)
            {
                _queueChanged(this);
            }
            string serializedList = ManagerHelper.Serialization.SerializeObject(_backgroundQueueItems);
            _fileManager.SaveAsync(Constants.BackgroundNetworkFile, Encoding.UTF8.GetBytes(ManagerHelper.Cryptography.EncryptString(serializedList)));
        }


        public void Add(string url, string method, Dictionary<string, string> parameters, string displayName)
        {
            Add(url, method, parameters, displayName, BackgroundQueuePriority.Medium);
        }

        public void Add(string url, string method, Dictionary<string, string> parameters, string displayName, BackgroundQueuePriority backgroundQueuePriority)
        {
            // A null or empty url or method throws; null parameters are allowed and count as zero
            // in Size.
            if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(method))
            {
                throw new ArgumentException();
            }
            Guid newTag = Guid.NewGuid();
            if (url.Contains("?"))
            {
                url += "&queueTag=" + newTag;
            }
            else 
            {
                url += "?queueTag=" + newTag;
            }
            _backgroundQueueItems.Add(
                new BackgroundQueueItem
                {
                    Url = url,
                    Parameters = parameters,
                    DisplayName = displayName,
                    Method = method,
                    Date = DateTime.Now.ToUniversalTime(),
                    Tag=newTag,
                    BackgroundQueuePriority = backgroundQueuePriority
                }
            );
            SaveFailsafe();
        }

        public void Flush()
        {
            // Without a connection nothing is sent, and processing is marked stopped.
            if (!ManagerHelper.Network.HasConnection)
            {
                IsProcessing = false;
                return;
            }
            IsProcessing = true;
            ProcessQueue();
        }

        void ProcessQueue()
        {
            if (!IsProcessing)
            {
                return;
            }
            if (IsTransmitting)
            {
                // Only one request is in flight at a time; a new one goes out only after the
                // previous one ends or has been pending for MaxQueueProcessSeconds.
                if (DateTime.Now.Subtract(_lastProcessDate).TotalSeconds < MaxQueueProcessSeconds)
                {
                    return;
                }
            }
            // GetHashCode of an int is the int itself, so items with a larger numeric priority go
            // first, and within one priority the oldest Date goes first. An empty queue ends
            // processing.
            BackgroundQueueItem backgroundQueueItem = _backgroundQueueItems.OrderByDescending(o => ((int)o.BackgroundQueuePriority).GetHashCode()).ThenBy(o=>o.Date).FirstOrDefault();
            if (backgroundQueueItem == null)
            {
                IsProcessing = false;
                return;
            }
            SendQueueItem(backgroundQueueItem);
        }

        void SendQueueItem(BackgroundQueueItem backgroundQueueItem)
        {
            IsTransmitting = true;
            // Handlers are attached for each send and detached in EndTransmission;
            // ManagerHelper.Network is shared, so events for other requests also arrive here.
            ManagerHelper.Network.OnGetStringCompleted += Network_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError += Network_OnGetStringError;
            ManagerHelper.Network.GetStringAsync(backgroundQueueItem.Url, backgroundQueueItem.Method, backgroundQueueItem.Parameters);
            _lastProcessDate = DateTime.Now;
        }

        void Network_OnGetStringError(object sender, GetStringArgs e)
        {
            // Events for URLs not in the queue are ignored and leave the handlers attached.
            BackgroundQueueItem queueItem = _backgroundQueueItems.FirstOrDefault(o => o.Url == e.Url);
            if (queueItem == null)
            {
                return;
            }
            // Resetting Date to now puts the failed item behind others of the same priority on the
            // next pass.
            queueItem.Date = DateTime.Now.ToUniversalTime();
            SaveFailsafe();
            EndTransmission();
            // A failure halts the loop; nothing is sent again until Flush runs.
            IsProcessing = false;
        }

        void EndTransmission()
        {
            ManagerHelper.Network.OnGetStringCompleted -= Network_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError -= Network_OnGetStringError;
            IsTransmitting = false;
        }

        void Network_OnGetStringCompleted(object sender, GetStringArgs e)
        {
            BackgroundQueueItem queueItem = _backgroundQueueItems.FirstOrDefault(o => o.Url == e.Url);
            if (queueItem == null)
            {
                return;
            }
            // On success the item is removed and the queue saved, then the next item is sent while
            // IsProcessing still holds.
            _backgroundQueueItems.Remove(queueItem);
            SaveFailsafe();
            EndTransmission();
            ProcessQueue();
        }

        public void Pause()
        {
            // A request already in flight still finishes and its item is removed, but ProcessQueue
            // then stops without sending more.
            IsProcessing = false;
        }


    }
}
