/*
 * Downloads device packages over HTTPS or file URLs and installs them into the device repository.
 * For each item, Download tries its download infos in turn until one installs. Its own infos are
 * turned into a device.zip request, and each file is fetched by DownloadFile into a temp file. The
 * archive is extracted to a unique temp folder, and the device.xml inside is imported through
 * InstallDevice. The WebClient event handlers and the certificate callback write the error,
 * progress and completion fields, and Download and DownloadFile read them. Only one download may
 * run at a time, and each item's result ends up in its DownloadState.
 */
namespace PELTELOR.ElreVia.DeviceRepository
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Net;
    using System.Net.Security;
    using System.Security.Cryptography.X509Certificates;

    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Utilities;

    public class DevicesDownloadManager
    {
        /// <summary>
        /// Created on first access and shared by every caller, so all callers see the same flags
        /// below.
        /// </summary>
        private static DevicesDownloadManager s_instance;
        /// <summary>
        /// Set for the whole of Download; a call made while it is set only shows an error and
        /// returns.
        /// </summary>
        private bool _bDownloadInProgress;
        /// <summary>
        /// Latest percentage from the WebClient progress event. Progress is reported to the
        /// callback as the difference from _nLastDownloadProgressPercentageReported.
        /// </summary>
        private int _currentDownloadProgressPercentage;
        private int _nLastDownloadProgressPercentageReported;
        /// <summary>
        /// Set by the certificate callback, the completion handler and failed downloads. It is
        /// reset before each URL is tried, so the last URL tried decides the item's error state.
        /// </summary>
        private bool _bDownloadError;
        /// <summary>
        /// Set only together with the error flag, when the error message contains "404"; it turns a
        /// DownloadError result into FileNotFound.
        /// </summary>
        private bool _bErrorFileNotFound;
        /// <summary>
        /// Volatile because the completion handler sets it while DownloadFile polls it in a loop.
        /// </summary>
        private volatile bool _bDownloadCompleted;
        private const string USER_AGENT_HEADER = "user-agent";
        private const string USER_AGENT = "ELREVIA";

        public static DevicesDownloadManager Instance
        {
            get
            {
                if (null == s_instance)
                {
                    s_instance = new DevicesDownloadManager();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// Every path ends in the finally block, which removes the certificate callback, calls
        /// cb.Finish and clears the busy flag, so a failed run can still be followed by a new one.
        /// </summary>
        public void Download(IRepositorySource source, DeviceDownloadItem[] items, Core.IProgressCallback cb)
        {
            if (_bDownloadInProgress)
            {
                APEnvironment.MessageService.Error(Strings.DownloadInProgress, "DownloadInProgress");
                return;
            }

            try
            {
                _bDownloadInProgress = true;

                // ServicePointManager is static, so this callback applies to every request in the
                // process; it is removed in the finally block so it is only active while this
                // method runs.
                ServicePointManager.ServerCertificateValidationCallback += OnValidateRemoteCertificate;
                ServicePointManager.MaxServicePointIdleTime = 0; // Always open a new connection immediately.

                using (WebClient client = new WebClient())
                {
                    client.DownloadProgressChanged += OnWebClientDownloadProgressChanged;
                    client.DownloadFileCompleted += OnWebClientDownloadFileCompleted;
                    client.Headers.Add(USER_AGENT_HEADER, USER_AGENT);

                    // Prepare DownloadItems
                    for (int i = 0; i < items.Length; ++i)
                    {
                        // All items are marked Pending first, so items not yet reached show a
                        // defined state while earlier ones download.
                        items[i].DownloadState = DevicesDownloadState.Pending;
                    }

                    for (int i = 0; i < items.Length; ++i)
                    {
                        // After an abort, each remaining item is marked Canceled without any
                        // request being made.
                        if (cb.Aborting)
                        {
                            items[i].DownloadState = DevicesDownloadState.Canceled;
                            continue;
                        }

                        try
                        {
                            // Each item is its own callback task, named by its index, with 100
                            // units to match the percentage deltas reported below.
                            cb.NextTask(i.ToString(), 100, string.Empty);

                            items[i].DownloadState = DevicesDownloadState.Downloading;

                            if (items[i].DownloadInfo.Length > 0)
                            {
                                foreach (IDevicesDownloadInfo info in items[i].DownloadInfo)
                                {
                                    if (cb.Aborting)
                                    {
                                        break;
                                    }

                                    // An info without a URL counts as a failure and the next info
                                    // is tried; the flags are reset again before any later URL.
                                    if (info.DownloadUrl == null)
                                    {
                                        _bDownloadError = true;
                                        continue;
                                    }

                                    _bDownloadError = false;
                                    _bErrorFileNotFound = false;
                                    _currentDownloadProgressPercentage = 0;
                                    _nLastDownloadProgressPercentageReported = 0;

                                    LList<IDevicesDownloadInfo> requestsToDownload = new LList<IDevicesDownloadInfo>();

                                    // Create concrete archive requests (at the moment only device.zip) for our own download infos. Other download urls can be added directly to the list of requests.
                                    var protectedRequest = info as DevicesDownloadInfo;
                                    if (protectedRequest != null)
                                    {
                                        // The URL gets exactly one trailing slash so that the
                                        // relative "device.zip" is appended rather than replacing
                                        // the last segment. For example, ".../T/I/V" and
                                        // ".../T/I/V/" both become ".../T/I/V/device.zip".
                                        Uri archiveDownloadUri = new Uri(protectedRequest.DownloadUrl.AbsoluteUri.TrimEnd('\\', '/') + "/");
                                        archiveDownloadUri = new Uri(archiveDownloadUri, "device.zip");
                                        requestsToDownload.Add(new DevicesDownloadInfo(archiveDownloadUri));
                                    }
                                    else
                                    {
                                        requestsToDownload.Add(info);
                                    }

                                    // Download all requested files and try to install
                                    foreach (IDevicesDownloadInfo request in requestsToDownload)
                                    {
                                        // GetTempFileName creates an empty file that the download
                                        // overwrites; the finally block deletes it whether or not
                                        // the install worked.
                                        string stTempZipFile = Path.GetTempFileName();
                                        try
                                        {
                                            // Returns true only when the completion handler has
                                            // marked the item DownloadFinished.
                                            if (this.DownloadFile(client, request.DownloadUrl, stTempZipFile, ref items[i], i.ToString(), cb, true))
                                            {
                                                items[i].DownloadState = DevicesDownloadState.Installing;

                                                // Extract downloaded files
                                                string stExtractionPath = System.IO.Path.GetTempPath();
                                                try
                                                {
                                                    string stDeviceFilePath = string.Empty;
                                                    // A fresh GUID folder under the temp path keeps each
                                                    // extraction apart from leftovers of earlier runs.
                                                    stExtractionPath = System.IO.Path.Combine(stExtractionPath, Guid.NewGuid().ToString());
                                                    FileSystemHelper.CreateDirectoryIfNotExisting(stExtractionPath);
                                                    System.IO.Compression.ZipFile.ExtractToDirectory(stTempZipFile, stExtractionPath);

                                                    // Find device xml data
                                                    foreach (string file in System.IO.Directory.EnumerateFiles(stExtractionPath, "*.xml"))
                                                    {
                                                        // Only XML files directly in the extraction folder
                                                        // are searched, and the name is compared without
                                                        // regard to case. If no device.xml is found, the
                                                        // item stays Installing.
                                                        if (string.Compare(LongPath.GetFileName(file), "device.xml", StringComparison.OrdinalIgnoreCase) == 0)
                                                        {
                                                            stDeviceFilePath = file;
                                                        }
                                                    }

                                                    // Perform the device installation
                                                    if (!string.IsNullOrEmpty(stDeviceFilePath))
                                                    {
                                                        // InstallDevice returns false both when the import
                                                        // yields null and when it throws.
                                                        if (this.InstallDevice(stDeviceFilePath, source))
                                                        {
                                                            items[i].DownloadState = DevicesDownloadState.InstallationFinished;
                                                        }
                                                        else
                                                        {
                                                            items[i].DownloadState = DevicesDownloadState.InstallationError;
                                                        }
                                                    }
                                                }
                                                finally
                                                {
                                                    if (stExtractionPath != null)
                                                    {
                                                        // retry delete operation a couple of times in case aborting the operations took longer than expected
                                                        const int numRetries = 10;
                                                        // Up to 10 attempts 250 ms apart, so cleanup waits
                                                        // at most about 2.5 seconds. IO and access errors
                                                        // are ignored so that a folder that is still locked
                                                        // does not fail an install that worked.
                                                        const int retryDelay = 250;
                                                        for (int iRetries = 0; iRetries < numRetries; iRetries++)
                                                        {
                                                            if (System.IO.Directory.Exists(stExtractionPath))
                                                            {
                                                                try
                                                                {
                                                                    System.IO.Directory.Delete(stExtractionPath, true);
                                                                }
                                                                catch (IOException)
                                                                {
                                                                }
                                                                catch (UnauthorizedAccessException)
                                                                {
                                                                }
                                                            }
                                                            if (!System.IO.Directory.Exists(stExtractionPath))
                                                            {
                                                                break;
                                                            }
                                                            System.Threading.Thread.Sleep(retryDelay);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // A failed or canceled transfer marks the error; the
                                                // outcome below decides between Canceled,
                                                // FileNotFound and DownloadError.
                                                this._bDownloadError = true;
                                            }
                                        }
                                        finally
                                        {
                                            if (stTempZipFile != null)
                                            {
                                                if (AuthFile.Exists(stTempZipFile))
                                                {
                                                    AuthFile.Delete(stTempZipFile);
                                                }
                                            }
                                        }
                                    }

                                    // I case of success stop trying additional urls
                                    if (items[i].DownloadState == DevicesDownloadState.InstallationFinished)
                                    {
                                        break;
                                    }
                                }
                            }

                            // Final state: an abort overrides everything with Canceled, and the
                            // error flag gives FileNotFound or DownloadError. Otherwise the state
                            // set above stays, such as InstallationFinished, InstallationError or
                            // Installing.
                            if (cb.Aborting)
                            {
                                items[i].DownloadState = DevicesDownloadState.Canceled;
                            }
                            else
                            {
                                if (_bDownloadError)
                                {
                                    if (_bErrorFileNotFound)
                                    {
                                        items[i].DownloadState = DevicesDownloadState.FileNotFound;
                                    }
                                    else
                                    {
                                        items[i].DownloadState = DevicesDownloadState.DownloadError;
                                    }

                                    // Reports what remains of the item's 100 units. For example,
                                    // if 40 was reported last, 60 is sent, so the task reaches
                                    // completion.
                                    _currentDownloadProgressPercentage = 100;   // finished
                                    int n = _currentDownloadProgressPercentage;
                                    cb.TaskProgress(i.ToString(), n - _nLastDownloadProgressPercentageReported);
                                    _nLastDownloadProgressPercentageReported = n;
                                }
                            }
                        }
                        catch
                        {
                            // An exception inside one item fails only that item; its progress is
                            // completed and the loop continues with the next item.
                            items[i].DownloadState = DevicesDownloadState.DownloadError;
                            _currentDownloadProgressPercentage = 100;   // finished
                            int n = _currentDownloadProgressPercentage;
                            cb.TaskProgress(i.ToString(), n - _nLastDownloadProgressPercentageReported);
                            _nLastDownloadProgressPercentageReported = n;
                            continue;
                        }
                    }
                }
            }
            catch
            {
                // An exception outside the per-item handling marks every item DownloadError,
                // including items that had already finished.
                for (int i = 0; i < items.Length; ++i)
                {
                    items[i].DownloadState = DevicesDownloadState.DownloadError;
                }
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback -= OnValidateRemoteCertificate;
                cb.Finish();
                _bDownloadInProgress = false;
            }
        }

        /// <summary>
        /// Starts an asynchronous transfer and blocks until the completion handler sets
        /// _bDownloadCompleted, reporting progress and watching for an abort while it waits.
        /// Returns true only on DownloadFinished.
        /// </summary>
        private bool DownloadFile(WebClient client, Uri downloadUrl, string stPath, ref DeviceDownloadItem item, string stItem, Core.IProgressCallback cb, bool bReportDownloadProgress)
        {
            try
            {
                // Currently supported URL schemes for downloading
                if (downloadUrl.Scheme.ToLowerInvariant() != "https" && downloadUrl.Scheme.ToLowerInvariant() != "file")
                {
                    throw new Exception("Unsupported request: " + downloadUrl.ToString());
                }

                _bDownloadError = false;
                _bErrorFileNotFound = false;
                _currentDownloadProgressPercentage = 0;
                _nLastDownloadProgressPercentageReported = 0;

                item.DownloadState = DevicesDownloadState.Downloading;
                _bDownloadCompleted = false;
                // The item is passed as the user state so the completion handler can set its
                // DownloadState.
                client.DownloadFileAsync(downloadUrl, stPath, item);

                // The loop ends when the completion handler has run. An abort sets Canceled and
                // cancels the transfer, and the loop still waits for its completion.
                while (!_bDownloadCompleted)
                {
                    if (bReportDownloadProgress)
                    {
                        // Sends only the change since the last report. For example, if 30 was
                        // reported last and 55 is current, 25 is sent.
                        int n = _currentDownloadProgressPercentage;
                        cb.TaskProgress(stItem, n - _nLastDownloadProgressPercentageReported);
                        _nLastDownloadProgressPercentageReported = n;
                    }

                    if (cb.Aborting)
                    {
                        item.DownloadState = DevicesDownloadState.Canceled;
                        // CancelAsync is called on every pass while aborting; the loop still waits
                        // for the completion event that the cancellation raises.
                        client.CancelAsync();
                    }

                    // WebClient raises its events through the synchronization context it captured
                    // at the start. If this runs on a UI thread, DoEvents lets those handlers run
                    // so the loop can end.
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }
            }
            catch
            {
                _bDownloadError = true;
            }

            if (bReportDownloadProgress)
            {
                // A final delta after the loop, for example the jump to 100 set by a successful
                // completion.
                int n = _currentDownloadProgressPercentage;
                cb.TaskProgress(stItem, n - _nLastDownloadProgressPercentageReported);
                _nLastDownloadProgressPercentageReported = n;
            }

            // An error leaves the item Downloading and an abort leaves it Canceled, so only
            // DownloadFinished counts as success.
            if (item.DownloadState == DevicesDownloadState.DownloadFinished)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A certificate is accepted only with no policy errors. Setting the flag fails the
        /// download once the completion event has arrived.
        /// </summary>
        private bool OnValidateRemoteCertificate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
        {
            if (error == SslPolicyErrors.None)
            {
                return true;
            }

            _bDownloadError = true;
            return false;
        }

        private void OnWebClientDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Only stored here; DownloadFile reads it and reports the difference.
            _currentDownloadProgressPercentage = e.ProgressPercentage;
        }

        private void OnWebClientDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // The user state is the DeviceDownloadItem that DownloadFile passed to
            // DownloadFileAsync.
            DeviceDownloadItem item = e.UserState as DeviceDownloadItem;

            if (e.Error != null)
            {
                this._bDownloadError = true;
                // FileNotFound is decided only by the error message text containing "404". On
                // error the item stays Downloading, and the error flag marks the failure.
                if (e.Error.Message.Contains("404"))
                {
                    this._bErrorFileNotFound = true;
                }
                // Completion is signalled on the error path too, or the polling loop in
                // DownloadFile would never end.
                _bDownloadCompleted = true;
                return;
            }

            // Success is recorded on the item itself, which DownloadFile then checks.
            item.DownloadState = DevicesDownloadState.DownloadFinished;
            _currentDownloadProgressPercentage = 100;
            _bDownloadCompleted = true;
        }

        private bool InstallDevice(string stFilePath, IRepositorySource source)
        {
            try
            {
                // A non-null import result counts as installed; any exception is swallowed and
                // gives false.
                if (APEnvironment.DeviceRepository.ImportDeviceNoSaveDeviceCache(stFilePath, source) != null)
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }
    }
}
