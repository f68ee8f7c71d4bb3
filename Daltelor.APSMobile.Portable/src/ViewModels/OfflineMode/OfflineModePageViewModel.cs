/*
 * Drives a page that checks the server for newer offline data, downloads it as a queue of file
 * parts, checks each part, and installs the result as a local database for the current server.
 * CheckForUpdatesAsync compares the server's latest info with the version recorded in secure
 * storage under "varOfflineServers", and UpdatePanel shows the outcome. DownloadLatestOfflineData
 * builds DownloadQueue and starts DownloadFromQueue. From then on, the shared WebClient's progress
 * and completion handlers move through the queue one file at a time. When every part succeeds,
 * OnAllFilesDownloadedSuccess joins and unzips the parts, checks the database hash, records the
 * new version in secure storage and reports each status change back to the server.
 */
using Daltelor.APSMobile.Portable.Enumerations;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Views.OfflineMode;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels.OfflineMode
{
    /// <summary>
    /// View model behind the offline mode page; LoadData must be called for the page to show any
    /// status.
    /// </summary>
    public class OfflineModePageViewModel : PageViewModelBase
    {
        #region Variables
        /// <summary>
        /// Visibility flags for the page's panels; UpdatePanel keeps exactly one of them true for
        /// each status it handles.
        /// </summary>
        private bool _isCheckingUpdate = false;
        private bool _isUpdateAvailable = false;
        private bool _isDownloading = false;
        private bool _isAllSet = false;
        private bool _isNotFound = false;

        /// <summary>
        /// Overall download progress as a fraction from 0 to 1 across all queued files, not per
        /// file.
        /// </summary>
        private double _downloadProgress = 0;

        private string _lastOfflineDataDate = string.Empty;

        /// <summary>
        /// Version info returned by the server as the newest available; compared by creation date
        /// against _currentOfflineData.
        /// </summary>
        private OfflineDataInfoOutputModel _latestOfflineData;
        /// <summary>
        /// Version info of the data already installed for the current server, read from secure
        /// storage; null when none is found.
        /// </summary>
        private OfflineDataInfoOutputModel _currentOfflineData;
        /// <summary>
        /// Server-side download record returned when the download starts; its Status is updated and
        /// posted back on cancel, failure and success.
        /// </summary>
        private OfflineDataDownloadOutputModel _downloadInfo;

        /// <summary>
        /// Set while the unknown-size alert is showing, so progress events arriving in the meantime
        /// are ignored.
        /// </summary>
        private bool _isDownloadCancelled = false;
        #endregion

        #region Commands
        public ICommand CheckForUpdateCommand { get; private set; }
        public ICommand DownloadOfflineDataCommand { get; private set; }
        public ICommand CancelDownloadCommand { get; private set; }
        public ICommand DeleteLocalDataCommand { get; private set; }
        #endregion

        #region Properties
        public bool IsCheckingUpdate { get { return _isCheckingUpdate; } set { SetProperty(ref _isCheckingUpdate, value); } }
        public bool IsUpdateAvailable { get { return _isUpdateAvailable; } set { SetProperty(ref _isUpdateAvailable, value); } }
        public bool IsDownloading { get { return _isDownloading; } set { SetProperty(ref _isDownloading, value); } }
        public bool IsAllSet { get { return _isAllSet; } set { SetProperty(ref _isAllSet, value); } }
        public bool IsNotFound { get { return _isNotFound; } set { SetProperty(ref _isNotFound, value); } }
        /// <summary>
        /// Also raises a change for DownloadPercentage, because that value is computed from this
        /// one and has no setter of its own.
        /// </summary>
        public double DownloadProgress { get { return _downloadProgress; } set { SetProperty(ref _downloadProgress, value); OnPropertyChanged(nameof(DownloadPercentage)); } }
        /// <summary>
        /// Scales the 0 to 1 fraction for display, e.g. 0.375 becomes 37.5.
        /// </summary>
        public double DownloadPercentage { get { return DownloadProgress * 100; } }
        public string LastUpdatedDate { get { return _lastOfflineDataDate; } set { SetProperty(ref _lastOfflineDataDate, value); } }
        public OfflineDataInfoOutputModel LatestOfflineData { get { return _latestOfflineData; } set { SetProperty(ref _latestOfflineData, value); } }
        public OfflineDataInfoOutputModel CurrentOfflineData { get { return _currentOfflineData; } set { SetProperty(ref _currentOfflineData, value); } }
        public OfflineDataDownloadOutputModel DownloadInfo { get { return _downloadInfo; } set { SetProperty(ref _downloadInfo, value); } }

        /// <summary>
        /// A single client is reused for every file in the queue; its event handlers are attached
        /// once in the constructor.
        /// </summary>
        public WebClient DownloadClient { get; set; } = new WebClient();
        /// <summary>
        /// One entry per file part of the latest offline data; entries keep their status so a later
        /// download can skip parts that already succeeded.
        /// </summary>
        public List<DownloadTask> DownloadQueue { get; set; } = new List<DownloadTask>();

        /// <summary>
        /// The queue entry currently being fetched, or null when none is marked Downloading; the
        /// completion handler relies on it to know which file just finished.
        /// </summary>
        public DownloadTask Downloading
        {
            get
            {
                if (DownloadQueue != null)
                {
                    var downloading = DownloadQueue.Where(x => x.Status == OfflineDataDownloadStatus.Downloading);
                    if (downloading != null)
                        return downloading.FirstOrDefault();
                    else
                        return null;
                }
                else
                    return null;
            }
        }
        /// <summary>
        /// Entries that passed the hash check; their count feeds the progress fraction.
        /// </summary>
        public List<DownloadTask> SuccessDownloads
        {
            get
            {
                if (DownloadQueue != null)
                {
                    return DownloadQueue.Where(x => x.Status == OfflineDataDownloadStatus.Success).ToList();
                }
                else
                    return null;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Class constructor
        /// </summary>
        public OfflineModePageViewModel()
        {
            // The handlers are attached here, before any download starts, so no progress or
            // completion event is missed.
            DownloadClient.DownloadProgressChanged += DownloadClient_DownloadProgressChanged;
            DownloadClient.DownloadFileCompleted += DownloadClient_DownloadFileCompleted;

            InitCommands();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Entry point when the page appears; the date load and the update check are started
        /// without being awaited, so this returns before either finishes.
        /// </summary>
        public void LoadData()
        {
            // Called before either request below is started.
            OfflineDataHelper.InitiateSSLTrust();
            LoadLastUpdatedDate();
            CheckForUpdatesAsync();
        }

        private async Task LoadLastUpdatedDate()
        {
            LastUpdatedDate = await OfflineDataHelper.GetLastUpdatedDateString();
        }

        /// <summary>
        /// Sets the panel to Checking and then to LatestAvailable, AllSet or NotFound; any
        /// exception ends in NotFound.
        /// </summary>
        private async Task CheckForUpdatesAsync()
        {
            try
            {
                UpdatePanel(OfflineModePageStatus.Checking);

                // The stored value is a JSON list of OfflineServerInfo entries, one per server
                // with installed offline data.
                var rawOfflineServersInfo = await SecureStorage.GetAsync("varOfflineServers");
                try
                {
                    var offlineServers = JsonConvert.DeserializeObject<List<OfflineServerInfo>>(rawOfflineServersInfo);
                    // If no entry matches the current server's CustID, the next line throws a
                    // NullReferenceException, which the empty catch absorbs and CurrentOfflineData
                    // keeps its previous value.
                    var offlineServerInfo = offlineServers.Where(x => x.ServerInfo.CustID == AppHelper.CurrentApp.CurrentServer.Info.CustID).FirstOrDefault();
                    CurrentOfflineData = offlineServerInfo.VersionInfo;
                }
                catch (Exception) { } // Sometimes the offline server information is still not available, but not a problem, just skip.

                // A null result (no data published) falls through to NotFound below.
                LatestOfflineData = await ApiHelper.GetAsync<OfflineDataInfoOutputModel>("api/v1.0/OfflineMode/GetLatestInfo");
                if (LatestOfflineData != null)
                {
                    if (CurrentOfflineData != null)
                    {
                        // Only a strictly newer creation date counts as an update; an equal date
                        // shows AllSet.
                        if (LatestOfflineData.dtCreatedDate > CurrentOfflineData.dtCreatedDate)
                        {
                            UpdatePanel(OfflineModePageStatus.LatestAvailable);
                        }
                        else
                        {
                            UpdatePanel(OfflineModePageStatus.AllSet);
                        }
                    }
                    else
                    {
                        // With nothing installed, any published data is offered for download.
                        UpdatePanel(OfflineModePageStatus.LatestAvailable);
                    }
                    return;
                }
                UpdatePanel(OfflineModePageStatus.NotFound);
            }
            catch (Exception) { UpdatePanel(OfflineModePageStatus.NotFound); }
        }

        /// <summary>
        /// Starts or resumes a download of LatestOfflineData; the per-file work continues in the
        /// WebClient event handlers after this method returns.
        /// </summary>
        private async Task DownloadLatestOfflineData()
        {
            IToastMessageService toastMessageService = DependencyService.Get<IToastMessageService>();

            try
            {
                UpdatePanel(OfflineModePageStatus.Downloading);
                if (LatestOfflineData != null)
                {
                    // The server is told the download is starting before any file is fetched; its
                    // reply becomes DownloadInfo.
                    var runningStatus = new OfflineDataDownloadOutputModel
                    {
                        intODID = LatestOfflineData.intODID,
                        Status = OfflineDataDownloadStatus.Downloading
                    };
                    var downloadInfo = await ApiHelper.PostAsync<OfflineDataDownloadOutputModel>("api/v1.0/OfflineMode/UpdateDownloadStatus", runningStatus);

                    if (downloadInfo != null)
                    {
                        // The queue is rebuilt only for a different data ID or an empty queue; for
                        // the same ID the old queue is kept, so parts already marked Success are
                        // not fetched again.
                        if (DownloadInfo == null || DownloadInfo.intODID != downloadInfo.intODID || DownloadQueue == null || DownloadQueue.Count <= 0)
                        {
                            var localDataPath = OfflineDataHelper.GetOfflineDataFolderPath();
                            // Each file's stored path has its leading "wwwroot\" removed and
                            // backslashes turned into slashes, then it is appended to the current
                            // server URL to form the download address.
                            var list = LatestOfflineData.Files.Select(r => new DownloadTask
                            {
                                Filename = r.varFileNm,
                                DownloadUrl = AppHelper.CurrentApp.CurrentServer.Info.Url + r.varFilePath.Replace("wwwroot\\", "").Replace("\\", "/"),
                                MD5 = r.varMD5,
                                Status = OfflineDataDownloadStatus.Initial
                            });
                            DownloadQueue = list.ToList();
                        }
                        DownloadInfo = downloadInfo;
                        // Returns as soon as the first file starts downloading.
                        DownloadFromQueue();
                    }
                }
                else
                {
                    // Reached when no latest info was loaded, for example after a failed check.
                    toastMessageService.LongAlert("No new updates available.");
                    UpdatePanel(OfflineModePageStatus.NotFound);
                }
            }
            catch (Exception ex)
            {
                // Restores the download panel so the user can retry.
                ErrorHelper.LogAndAlert("Failed to get the Offline Data.", ex);
                UpdatePanel(OfflineModePageStatus.LatestAvailable);
                if (DownloadInfo != null)
                    DownloadInfo.Status = OfflineDataDownloadStatus.Failed;
            }
        }

        /// <summary>
        /// Starts the next pending file, but only when no entry is already Downloading, so at most
        /// one transfer runs at a time on the shared client.
        /// </summary>
        private void DownloadFromQueue()
        {
            if (!DownloadQueue.IsNullOrEmpty())
            {
                // An entry left as Downloading, such as one stuck after an interrupted transfer,
                // blocks any new start here.
                var stillRunning = DownloadQueue.Where(x => x.Status == OfflineDataDownloadStatus.Downloading);
                if (stillRunning.IsNullOrEmpty())
                {
                    // Picks the first entry that is not Success, so Initial, Failed and Cancelled
                    // parts are all retried in queue order.
                    var currentTask = DownloadQueue.Where(x => x.Status != OfflineDataDownloadStatus.Success).FirstOrDefault();
                    if (currentTask != null)
                    {
                        var localDataPath = OfflineDataHelper.GetOfflineDataFolderPath();
                        var savePath = GetPathInFolder(localDataPath, currentTask.Filename);

                        // GetPathInFolder rejects file names that would resolve outside the data
                        // folder, so savePath always lies within it.
                        if (!Directory.Exists(localDataPath))
                            Directory.CreateDirectory(localDataPath);

                        // A leftover partial file from an earlier attempt is removed so the hash
                        // check runs on fresh content.
                        if (File.Exists(savePath))
                            File.Delete(savePath);

                        using (DownloadClient)
                        {
                            // Marked before the transfer starts so the Downloading property finds
                            // this entry when the completion event fires.
                            currentTask.Status = OfflineDataDownloadStatus.Downloading;
                            DownloadClient.DownloadFileAsync(new Uri(currentTask.DownloadUrl), savePath);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates overall progress, or aborts when the response gives no file size.
        /// </summary>
        private async void DownloadClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (!_isDownloadCancelled)
            {
                // WebClient reports a negative total when the size is not known; this is treated
                // as a missing file and the transfer is cancelled.
                if (e.TotalBytesToReceive < 0)
                {
                    // Set before cancelling so progress events that arrive while the alert is open
                    // are ignored; cancelling then leads to DownloadFileCompleted with Cancelled
                    // set.
                    _isDownloadCancelled = true;
                    DownloadClient.CancelAsync();
                    await Application.Current.MainPage.DisplayAlert("Download Failed", "File not found. The offline data file might be corrupted or deleted. Please contact your supervisor, or Galrelio.", "Ok");
                    _isDownloadCancelled = false;
                }
                else
                {
                    // Completed files plus the current file's fraction, over the total, e.g. 1
                    // done of 4 with the current file at 50% gives (0.5 + 1) / 4 = 0.375.
                    DownloadProgress = ((e.ProgressPercentage / 100.0) + SuccessDownloads.Count) / DownloadQueue.Count;
                }
            }
        }

        /// <summary>
        /// Handles the end of one file: a cancel and any failure both mark the file and
        /// DownloadInfo, show the download panel again and post the status to the server. A success
        /// starts the next file or the final assembly.
        /// </summary>
        private async void DownloadClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                // Reached both from the cancel command and from the unknown-size abort in the
                // progress handler.
                if (e.Cancelled)
                {
                    Downloading.Status = OfflineDataDownloadStatus.Cancelled;
                    DownloadInfo.Status = OfflineDataDownloadStatus.Cancelled;

                    UpdatePanel(OfflineModePageStatus.LatestAvailable);
                    await ApiHelper.PostAsync<OfflineDataByVersionModel>("api/v1.0/OfflineMode/UpdateDownloadStatus", DownloadInfo);
                }
                else
                {
                    if (e.Error != null)
                    {
                        // Thrown so that the catch below does the same failure reporting as a hash
                        // mismatch.
                        throw new Exception("Failed while downloading offline data.", e.Error);
                    }
                    else
                    {
                        var md5 = Downloading.MD5;
                        // Hashes the saved copy of the file that just finished, which the
                        // Downloading entry still points to because its status is not yet changed.
                        var localMd5 = FileHelper.GetMd5FromFile(GetPathInFolder(OfflineDataHelper.GetOfflineDataFolderPath(), Downloading.Filename));

                        // Compared case-insensitively, since the two hash strings may differ only
                        // in letter case.
                        if (localMd5.ToLower() == Downloading.MD5.ToLower())
                            Downloading.Status = OfflineDataDownloadStatus.Success;
                        else
                            throw new Exception("Downloaded offline data file did not match.");

                        // Computed after the status change so the file just checked counts, e.g. 2
                        // of 4 gives 0.5.
                        DownloadProgress = (double)SuccessDownloads.Count / (double)DownloadQueue.Count;

                        // Any entry that is not Success keeps the chain going through
                        // DownloadFromQueue; otherwise all parts are ready for assembly.
                        if (!DownloadQueue.Where(x => x.Status != OfflineDataDownloadStatus.Success).IsNullOrEmpty())
                        {
                            DownloadFromQueue();
                        }
                        else
                        {
                            OnAllFilesDownloadedSuccess();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error reporting has its own try, so a failure here is logged and the user
                // alert in finally is still shown.
                try
                {
                    Downloading.Status = OfflineDataDownloadStatus.Failed;
                    DownloadInfo.Status = OfflineDataDownloadStatus.Failed;

                    UpdatePanel(OfflineModePageStatus.LatestAvailable);
                    await ApiHelper.PostAsync<OfflineDataByVersionModel>("api/v1.0/OfflineMode/UpdateDownloadStatus", DownloadInfo);
                }
                catch (Exception) { ErrorHelper.LogAndAlert("Failed while handling download error.", ex); }
                finally
                {
                    await ThisPage.DisplayAlert("Download Failed", "Failed to download the offline Data. Please try again later.", "OK");
                }
            }
        }

        /// <summary>
        /// Assembles the downloaded parts into the offline database, checks it, and records it as
        /// the installed version; on any failure the previous CurrentOfflineData is put back.
        /// </summary>
        private async void OnAllFilesDownloadedSuccess()
        {
            // Kept so the catch block can restore the installed version if assembly fails.
            var lastOfflineData = CurrentOfflineData;
            try
            {
                var offlineFolder = OfflineDataHelper.GetOfflineDataFolderPath();
                // Parts are ordered by the number before the first underscore in their name,
                // compared as integers so "10_x" sorts after "2_x"; a name without a numeric
                // prefix makes int.Parse throw.
                var listFiles = DownloadQueue.Select(r => GetPathInFolder(offlineFolder, r.Filename)).OrderBy(x => int.Parse(Path.GetFileNameWithoutExtension(x).Substring(0, Path.GetFileNameWithoutExtension(x).IndexOf("_"))));
                var fileName = Path.GetFileNameWithoutExtension(listFiles.FirstOrDefault());
                // Drops the first two characters of the first part's name, e.g. "1_abc" gives
                // "abc", which names the joined zip.
                var vIndex = fileName.Substring(2, fileName.Length - 2);
                var zipPath = Path.Combine(offlineFolder, vIndex) + ".zip";
                // The database is named from the customer ID and version, e.g.
                // "{CustID}_{varVersion}.db".
                var offlineDbName = string.Format("{0}_{1}.db", AppHelper.CurrentApp.CurrentServer.Info.CustID, LatestOfflineData.varVersion);
                var savePath = Path.Combine(offlineFolder, offlineDbName);

                if (File.Exists(zipPath))
                    File.Delete(zipPath);

                // Parts are joined in the order above into one zip, and the part files are then
                // removed.
                FileHelper.JoinFiles(listFiles, zipPath);
                foreach (var file in listFiles)
                {
                    File.Delete(file);
                }

                // Only the first file the unzip step returns is used as the database.
                var unzippedDbFile = OfflineDataHelper.UnzipOfflineDataDb(zipPath, offlineFolder).FirstOrDefault();

                if (File.Exists(savePath))
                    File.Delete(savePath);

                // The zip is no longer needed once unpacked; the hash check below runs on the
                // unpacked file.
                File.Delete(zipPath);

                // A mismatched database is deleted before throwing, so no unverified file is left
                // under the final name.
                if (FileHelper.GetMd5FromFile(unzippedDbFile).ToLower() != LatestOfflineData.varDBMD5.ToLower())
                {
                    File.Delete(unzippedDbFile);
                    throw new Exception("Unpacked Offline Data did not match. Please contact Galrelio Sdn. Bhd.");
                }

                // The existing file at savePath was deleted above, so the move does not collide
                // with it.
                File.Move(unzippedDbFile, savePath);

                CurrentOfflineData = LatestOfflineData;
                DownloadInfo.Status = OfflineDataDownloadStatus.Success;

                // If the stored list cannot be deserialized, the empty list created below is kept
                // and only the new entry is saved.
                var rawOfflineServersInfo = await SecureStorage.GetAsync("varOfflineServers");
                List<OfflineServerInfo> offlineServers = new List<OfflineServerInfo>();
                try
                {
                    offlineServers = JsonConvert.DeserializeObject<List<OfflineServerInfo>>(rawOfflineServersInfo);
                }
                catch (Exception) { }
                var existingServerInfo = AppHelper.CurrentApp.CurrentServer.Info;

                // Every stored entry for the same customer has its database removed and is
                // dropped, leaving one entry per customer.
                if (offlineServers.Count > 0)
                {
                    var existingServerInfos = offlineServers.Where(x => x.ServerInfo.CustID == existingServerInfo.CustID).ToList();
                    if (!existingServerInfos.IsNullOrEmpty())
                    {
                        foreach (var existing in existingServerInfos)
                        {
                            OfflineDataHelper.RemoveOfflineDataDb(existing.ServerInfo);
                            offlineServers.Remove(existing);
                        }
                    }
                }
                // The entry's Url holds the data version rather than an address; the delete
                // command finds the entry by matching Url against CurrentOfflineData.varVersion.
                offlineServers.Add(new OfflineServerInfo
                {
                    VersionInfo = LatestOfflineData,
                    ServerInfo = new MCore.Helpers.Models.ServerInfo
                    {
                        Url = LatestOfflineData.varVersion,
                        Name = existingServerInfo.Name,
                        CompanyName = existingServerInfo.CompanyName,
                        ImageURL = existingServerInfo.ImageURL,
                        CustID = existingServerInfo.CustID,
                        IsConnected = false,
                        IsOfflineServer = true
                    },
                    DownloadedDate = DateTime.Now
                });
                
                // Writing the list back is what lets CheckForUpdatesAsync find this version as
                // installed next time.
                await SecureStorage.SetAsync("varOfflineServers", JsonConvert.SerializeObject(offlineServers));

                var lastUpdatedDate = await OfflineDataHelper.GetLastUpdatedDateString();
                LastUpdatedDate = lastUpdatedDate;
                await ApiHelper.PostAsync<OfflineDataByVersionModel>("api/v1.0/OfflineMode/UpdateDownloadStatus", DownloadInfo);
                // Cleared so the next download builds a fresh queue.
                DownloadQueue.Clear();

                UpdatePanel(OfflineModePageStatus.AllSet);
            }
            catch (Exception ex)
            {
                // Ends in the LatestAvailable panel so the user can retry the whole download.
                ErrorHelper.Log(ex);

                await ThisPage.DisplayAlert("Error", "Failed while finalizing download:\n\n" + ex.Message, "OK");

                try
                {
                    CurrentOfflineData = lastOfflineData;
                    DownloadInfo.Status = OfflineDataDownloadStatus.Failed;

                    UpdatePanel(OfflineModePageStatus.LatestAvailable);
                    await ApiHelper.PostAsync<OfflineDataByVersionModel>("api/v1.0/OfflineMode/UpdateDownloadStatus", DownloadInfo);
                }
                catch (Exception e) { ErrorHelper.LogAndAlert("Failed while finalizing download fail.", e); }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Combines the folder and file name, making sure the result stays inside the folder.
        /// </summary>
        private static string GetPathInFolder(string folder, string fileName)
        {
            // An empty folder is treated as the current directory; GetFullPath resolves any ".."
            // parts, e.g. folder "/data/off" with file "../x" resolves to "/data/x".
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            var fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            // A trailing separator is added so that a sibling such as "/data/offline2" does not
            // pass as inside "/data/off".
            var prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
            // In the example above, "/data/x" does not start with "/data/off/", so the name is
            // rejected.
            if (!fullPath.StartsWith(prefix, StringComparison.Ordinal))
                throw new InvalidOperationException("Invalid offline data file name.");
            // The result is built from the folder as given, not the full path, so a relative
            // folder gives a relative path.
            return Path.Combine(folder, fileName);
        }

        /// <summary>
        /// Initialize Commands.
        /// </summary>
        private void InitCommands()
        {
            // All four commands share the base class CanExecute check.
            CheckForUpdateCommand = new Command(OnCheckForUpdateCommand, CanExecute);
            DownloadOfflineDataCommand = new Command(OnDownloadOfflineDataCommand, CanExecute);
            CancelDownloadCommand = new Command(OnCancelDownloadCommand, CanExecute);
            DeleteLocalDataCommand = new Command(OnDeleteLocalDataCommand, CanExecute);
        }

        /// <summary>
        /// Updates the visibility of the panel regarding the status of the page.
        /// </summary>
        /// <param name="status"></param>
        private void UpdatePanel(OfflineModePageStatus status)
        {
            try
            {
                // A status not listed here leaves every flag unchanged.
                switch (status)
                {
                    case OfflineModePageStatus.Checking:
                        IsCheckingUpdate = true;
                        IsUpdateAvailable = false;
                        IsDownloading = false;
                        IsAllSet = false;
                        IsNotFound = false;
                        break;
                    case OfflineModePageStatus.LatestAvailable:
                        IsCheckingUpdate = false;
                        IsUpdateAvailable = true;
                        IsDownloading = false;
                        IsAllSet = false;
                        IsNotFound = false;
                        break;
                    case OfflineModePageStatus.Downloading:
                        IsCheckingUpdate = false;
                        IsUpdateAvailable = false;
                        IsDownloading = true;
                        IsAllSet = false;
                        IsNotFound = false;
                        break;
                    case OfflineModePageStatus.AllSet:
                        IsCheckingUpdate = false;
                        IsUpdateAvailable = false;
                        IsDownloading = false;
                        IsAllSet = true;
                        IsNotFound = false;
                        break;
                    case OfflineModePageStatus.NotFound:
                        IsCheckingUpdate = false;
                        IsUpdateAvailable = false;
                        IsDownloading = false;
                        IsAllSet = false;
                        IsNotFound = true;
                        break;
                }
            }
            catch (Exception ex) { ErrorHelper.LogAndAlert(ex); }
        }

        /// <summary>
        /// Command for checking if there is a available new offline data.
        /// </summary>
        private async void OnCheckForUpdateCommand()
        {
            try
            {
                // The busy flag is set first and CheckForUpdateCommand is refreshed so its bound
                // control queries CanExecute again.
                IsPageBusy = true;

                CommandHelper.RefreshCommandCanExecute(CheckForUpdateCommand);

                await CheckForUpdatesAsync();
            }
            catch (Exception ex) { ErrorHelper.LogAndAlert(ex); }
            finally
            {
                IsPageBusy = false;

                CommandHelper.RefreshCommandCanExecute(CheckForUpdateCommand);
            }
        }

        /// <summary>
        /// Command for downloading the new offline data.
        /// </summary>
        private void OnDownloadOfflineDataCommand()
        {
            try
            {
                IsPageBusy = true;

                CommandHelper.RefreshCommandCanExecute(CheckForUpdateCommand);

                // Not awaited: the method runs until its first await and then returns, so the
                // finally block clears IsPageBusy while the download continues; its own errors are
                // handled inside it.
                DownloadLatestOfflineData();
            }
            catch (Exception ex) { ErrorHelper.LogAndAlert(ex); }
            finally
            {
                IsPageBusy = false;

                CommandHelper.RefreshCommandCanExecute(CheckForUpdateCommand);
            }
        }

        /// <summary>
        /// Command for cancelling the downloading of the new offline data.
        /// </summary>
        private void OnCancelDownloadCommand()
        {
            try
            {
                IsPageBusy = true;

                CommandHelper.RefreshCommandCanExecute(CheckForUpdateCommand);

                // The result of the cancel arrives in DownloadClient_DownloadFileCompleted, which
                // marks the file Cancelled and reports the status.
                DownloadClient.CancelAsync();
            }
            catch (Exception ex) { ErrorHelper.LogAndAlert(ex); }
            finally
            {
                IsPageBusy = false;

                CommandHelper.RefreshCommandCanExecute(CheckForUpdateCommand);
            }
        }

        /// <summary>
        /// Command for deleting the local data.
        /// </summary>
        private async void OnDeleteLocalDataCommand()
        {
            try
            {
                IsPageBusy = true;

                CommandHelper.RefreshCommandCanExecute(CheckForUpdateCommand);

                var confirmDelete = await ThisPage.DisplayAlert("Delete local data", "Are you sure you want to delete the downloaded offline data of current server?", "Yes", "No");
                if (confirmDelete)
                {
                    var currentServerOfflineDataInfo = await SecureStorage.GetAsync("varOfflineServers");
                    var offlineServers = JsonConvert.DeserializeObject<List<OfflineServerInfo>>(currentServerOfflineDataInfo);
                    // Entries created after a download store the version in Url, so the installed
                    // entry is found by version.
                    var offlineServerInfo = offlineServers.Where(x => x.ServerInfo.Url == CurrentOfflineData.varVersion).FirstOrDefault();

                    OfflineDataHelper.RemoveOfflineDataDb(offlineServerInfo.ServerInfo);
                    offlineServers.Remove(offlineServerInfo);

                    await SecureStorage.SetAsync("varOfflineServers", JsonConvert.SerializeObject(offlineServers));

                    // Cleared before re-checking so the page offers the latest data as a fresh
                    // download.
                    CurrentOfflineData = null;
                    // The entry is no longer in storage, so the check finds no installed version
                    // for this server and shows LatestAvailable when the server has data.
                    await CheckForUpdatesAsync();
                }
            }
            catch (Exception ex) { ErrorHelper.LogAndAlert(ex); }
            finally
            {
                IsPageBusy = false;

                CommandHelper.RefreshCommandCanExecute(CheckForUpdateCommand);
            }
        }

        #endregion

        /// <summary>
        /// One file part of the offline data with its download address, expected hash and status;
        /// the status starts at Initial and ends at Success, Failed or Cancelled.
        /// </summary>
        public class DownloadTask
        {
            public string Filename { get; set; }
            public string DownloadUrl { get; set; }
            public string MD5 { get; set; }
            public OfflineDataDownloadStatus Status { get; set; }
        }
    }
}
