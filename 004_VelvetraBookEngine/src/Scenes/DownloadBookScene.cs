/*
 * Gets a book's package list from the server, then downloads and unpacks its packages one at a
 * time before opening the book. The first Update sends the request; BookManager_OnGetBookCompleted
 * reads the package URL and count and, on success, CheckConfiguration uses the saved configuration
 * values for this volume to resume, restart or skip the download. Progress is saved after each
 * step in keys named by prefix plus volume number, so a later run can pick up from the saved
 * package. Control moves through network and file events: StartPackageDownload, then
 * Network_OnDownloadCompleted, then decompression where needed, then GoToNextStep, which starts
 * the next package or opens the book. Any failure shows an error message whose callback returns to
 * the shelf.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvetra.Book.Engine.Elements;
using Velvetra.Device.Engine.Configuration;
using Velvetra.Device.Engine.Services;
using Velvetra.Game.Engine.Shared;
using UnityEngine;
using Velvetra.Device.Engine.IO;
using Velvetra.Device.Engine;

namespace Velvetra.Book.Engine.Scenes
{
    public class DownloadBookScene : Scene
    {
        const int AndroidDeviceType = 2;
        const string DownloadedBookKeyPrefix = "DownloadedBook";
        const string DownloadingBookKeyPrefix = "DownloadingBook";
        const string VersionBookKeyPrefix = "VersionBook";
        /// <summary>
        /// Each prefix is joined with the volume number to form a configuration key; volume 4 gives
        /// "DownloadedBook4".
        /// </summary>
        const string CurrentPackageBookKeyPrefix = "CurrentPackageBook";

        DownloadProgressElement _element;
        VelvetraBookManager _bookManager;

        /// <summary>
        /// _currentPackage is -1 while Texts.zip is being fetched and then counts 0 to
        /// _numberOfPackages - 1 for the numbered packages.
        /// </summary>
        int _volume, _currentPackage, _numberOfPackages, _downloadedPackages;
        string _bookVersion, _packageUrl, _bookId, _velvetraId, _authToken;

        bool hasDownloadedBook, isCurrentVersion, isDownloadingBook;
        double _percentage;

        public DownloadBookScene(string bookId, string version, int volume, string authToken, string velvetraID)
        {
            _authToken = authToken;
            _bookId = bookId;
            _velvetraId = velvetraID;
            Title = "Donwloadbook";
            _bookVersion = version;
            _volume = volume;
            Background = "02-999-02-001";

            LoadingMessage.Show();
        }

        public override void Update(TimeSpan elapsed)
        {
            // The null check makes the book request go out only once, on the first Update.
            if (_bookManager == null)
            {
                _bookManager = new VelvetraBookManager();
                _bookManager.OnGetBookCompleted += BookManager_OnGetBookCompleted;
                _bookManager.OnGetBookError += BookManager_OnGetBookError;

                GetBookRequest request = new GetBookRequest
                {
                    BookID = _bookId,
                    AuthToken = _authToken,
                    VelvetraIDKey = _velvetraId
                };

                _bookManager.GetBookAsync(request);
            }

            base.Update(elapsed);
        }

        #region Events

        private void BookManager_OnGetBookError(object sender, GetBookArgs e)
        {
            // Both handlers are removed so a later result from the same manager is not handled
            // again.
            _bookManager.OnGetBookCompleted -= BookManager_OnGetBookCompleted;
            _bookManager.OnGetBookError -= BookManager_OnGetBookError;

            MessageBox.Show(GameConstants.DefaultErrorMessage, DownloadErrorMessageBox);
        }

        private void BookManager_OnGetBookCompleted(object sender, GetBookArgs e)
        {
            LoadingMessage.Hide();

            _bookManager.OnGetBookCompleted -= BookManager_OnGetBookCompleted;
            _bookManager.OnGetBookError -= BookManager_OnGetBookError;

            _packageUrl = e.PackageUrl;
            _numberOfPackages = e.NumberOfPackages;

            switch (e.BookReturnCode)
            {
                // Both device branches build the same dictionary of saved values and pass it to
                // CheckConfiguration.
                case 0://OK
                    List<ConfigurationModel> models = ManagerHelper.Configuration.GetAllValues();
                    Dictionary<string, string> values = new Dictionary<string, string>();

                    if (EvritroConstants.DeviceTypeCode == AndroidDeviceType)
                    {
                        foreach (var model in models) { values.Add(model.Key, model.Value); }
                        CheckConfiguration(values);
                    }
                    else
                    {
                        foreach (var model in models) { values.Add(model.Key, model.Value); }
                        CheckConfiguration(values);
                    }
                    break;
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                    // Codes 1 to 10 show the server's message; code 7 also deletes the stored auth
                    // file first. Any other code matches no case, so nothing further happens.
                    if (e.BookReturnCode == 7)
                        ManagerHelper.File.DeleteFile("auth.txt");

                    MessageBox.Show(e.Message, DownloadErrorMessageBox);
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Flags stay false when their key is absent, so a volume with no saved values counts as
        /// not downloaded and gets a full download.
        /// </summary>
        void CheckConfiguration(Dictionary<string, string> values)
        {
            if (values.Keys.Contains(string.Format("{0}{1}", DownloadedBookKeyPrefix, _volume)))
                hasDownloadedBook = values[string.Format("{0}{1}", DownloadedBookKeyPrefix, _volume)] == "1";
            if (values.Keys.Contains(string.Format("{0}{1}", DownloadingBookKeyPrefix, _volume)))
                isDownloadingBook = values[string.Format("{0}{1}", DownloadingBookKeyPrefix, _volume)] == "1";
            if (values.Keys.Contains(string.Format("{0}{1}", VersionBookKeyPrefix, _volume)))
                isCurrentVersion = values[string.Format("{0}{1}", VersionBookKeyPrefix, _volume)] == _bookVersion;

            _currentPackage = -1;

            // Resume from the saved package only if a download was under way for this same
            // version; otherwise start again from Texts.zip with -1.
            if (isDownloadingBook && isCurrentVersion)
            {
                _currentPackage = Convert.ToInt32(values[string.Format("{0}{1}", CurrentPackageBookKeyPrefix, _volume)]);
            }

            // Not yet downloaded or interrupted: download. Downloaded but a different version:
            // download again from the start. Downloaded and current: open the book.
            if (!hasDownloadedBook || isDownloadingBook)
            {
                DownloadBook();
            }
            else if (!isCurrentVersion)
            {
                ManagerHelper.Configuration.SaveToFile();
                DownloadBook();
            }
            else
            {
                ManagerHelper.Configuration.SaveToFile();
                Controller.Instance.ChangeScene(new PageContainerScene(_volume));
            }
        }

        /// <summary>
        /// Marks the volume as downloading and stores the version and start package before any
        /// transfer begins, so an interrupted run is detected as in progress by CheckConfiguration
        /// next time.
        /// </summary>
        void DownloadBook()
        {
            ManagerHelper.Configuration.AddValue(string.Format("{0}{1}", DownloadingBookKeyPrefix, _volume), "1");
            ManagerHelper.Configuration.AddValue(string.Format("{0}{1}", VersionBookKeyPrefix, _volume), _bookVersion);
            ManagerHelper.Configuration.AddValue(string.Format("{0}{1}", CurrentPackageBookKeyPrefix, _volume), _currentPackage.ToString());
            ManagerHelper.Configuration.SaveToFile();

            _element = new DownloadProgressElement();
            Elements.Add(_element);
            RegisterForUpdate(_element);

            ManagerHelper.File.OnDecompressFileCompleted += File_OnDecompressFileCompleted;
            ManagerHelper.Network.TotalFilesForDownload = _numberOfPackages;
            ManagerHelper.Network.OnDownloadCompleted += Network_OnDownloadCompleted;
            ManagerHelper.Network.OnDownloadError += Network_OnDownloadError;            

            // When resuming, the progress bar starts at the saved package rather than at zero.
            if (isCurrentVersion && isDownloadingBook)
            {
                _downloadedPackages = _currentPackage - 1;
                CalculateDownloadPercentage();
            }

            StartPackageDownload();
        }

        void File_OnDecompressFileCompleted(object sender, DecompressFileArgs e)
        {
            // A failed decompression is handled like a failed download: handlers are removed and
            // the error message is shown.
            if (!e.DecompressionOK)
            {
                Network_OnDownloadError(sender, e);
                return;
            }
            GoToNextStep();
        }

        void StartPackageDownload()
        {
            if (_currentPackage == -1) //siempre bajara texts.zip la primera vuelta
            {
                ManagerHelper.Network.DownloadFileAsync(string.Format("{0}/Texts.zip", _packageUrl), string.Format(@"{0}\Texts.zip", _volume));
            }
            else if (_currentPackage == -2)
            {
                return;
            }
            else
            {
                // Android fetches zipped packages to be decompressed; other devices fetch .unity3d
                // files, which are used as downloaded. Package numbers are padded to three digits,
                // so package 7 becomes 007.
                if (EvritroConstants.DeviceTypeCode == AndroidDeviceType)
                {
                    ManagerHelper.Network.DownloadFileAsync(string.Format("{0}/{1}.zip", _packageUrl, _currentPackage.ToString().PadLeft(3, '0')), string.Format(@"{0}\{1}.zip", _volume, _currentPackage.ToString().PadLeft(3, '0')));
                }
                else
                {
                    string url = string.Format("{0}/{1}.unity3d", _packageUrl, _currentPackage.ToString().PadLeft(3, '0'));
                    string filePath = string.Format(@"{0}\{1}.unity3d", _volume, _currentPackage.ToString().PadLeft(3, '0'));


                    ManagerHelper.Network.DownloadFileAsync(url, filePath);
                }
            }
        }

        void CalculateDownloadPercentage()
        {
            // Integer percentage of packages reached; with 10 packages and current package 3 this
            // gives 30.
            _percentage = (_currentPackage * 100) / _numberOfPackages;
            
            // A result of 0 is raised to 1 so the bar shows some progress at the start.
            if (_percentage == 0)
            {
                _percentage = 1;
            }

            _element.UpdateProgress(_percentage);
        }

        #region Events

        void Network_OnDownloadError(object sender, EventArgs e)
        {
            ManagerHelper.File.OnDecompressFileCompleted -= File_OnDecompressFileCompleted;
            ManagerHelper.Network.OnDownloadCompleted -= Network_OnDownloadCompleted;
            ManagerHelper.Network.OnDownloadError -= Network_OnDownloadError;

            MessageBox.Show(GameConstants.DefaultErrorMessage, DownloadErrorMessageBox);
        }

        void Network_OnDownloadCompleted(object sender, Velvetra.Device.Engine.Network.DownloadCompletedArgs e)
        {
            // Android packages and Texts.zip on every device are unpacked into Content\<volume>,
            // and File_OnDecompressFileCompleted continues the chain; non-Android numbered
            // packages go straight to the next step.
            if (_currentPackage >= 0 && EvritroConstants.DeviceTypeCode == AndroidDeviceType)
            {
                ManagerHelper.File.DecompressFile(string.Format("{0}.zip", _currentPackage.ToString().PadLeft(3, '0')), _volume.ToString(), string.Format("Content\\{0}", _volume.ToString()));
            }
            else if (_currentPackage == -1)
            {
                Debug.Log("dECOMPRESStexT!");
                ManagerHelper.File.DecompressFile("Texts.zip", _volume.ToString(), string.Format(@"Content\{0}", _volume.ToString()));
            }
            else
            {
                GoToNextStep();
            }
        }

        void GoToNextStep()
        {
            // With 3 packages the order is -1 (Texts.zip), 0, 1, 2; at 2 the test 2 < 2 fails and
            // the book is finished.
            if (_currentPackage < _numberOfPackages - 1)
            {
                _currentPackage = _currentPackage + 1;
                // The new package number is saved before its download starts, so a restart resumes
                // at this package.
                ManagerHelper.Configuration.AddValue(string.Format("{0}{1}", CurrentPackageBookKeyPrefix, _volume), _currentPackage.ToString());
                ManagerHelper.Configuration.SaveToFile();

                StartPackageDownload();
            }
            else
            {
                // Marks the volume as downloaded and no longer downloading, removes the event
                // handlers, and opens the book.
                ManagerHelper.Configuration.AddValue(string.Format("{0}{1}", CurrentPackageBookKeyPrefix, _volume), _currentPackage.ToString());
                ManagerHelper.Configuration.AddValue(string.Format("{0}{1}", DownloadedBookKeyPrefix, _volume), "1");
                ManagerHelper.Configuration.AddValue(string.Format("{0}{1}", DownloadingBookKeyPrefix, _volume), "0");
                ManagerHelper.Configuration.SaveToFile();
                ManagerHelper.File.OnDecompressFileCompleted -= File_OnDecompressFileCompleted;
                ManagerHelper.Network.OnDownloadCompleted -= Network_OnDownloadCompleted;
                ManagerHelper.Network.OnDownloadError -= Network_OnDownloadError;
                Controller.Instance.ChangeScene(new PageContainerScene(_volume));
                return;
            }

            // Runs only after a new package has been started, since the finishing branch returns.
            CalculateDownloadPercentage();
        }

        void DownloadErrorMessageBox(object sender, MessageBoxArgs e)
        { 
            Controller.Instance.ChangeScene(new Shelf());
        }

        #endregion
    }
}
