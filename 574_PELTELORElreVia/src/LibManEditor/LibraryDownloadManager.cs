/*
 * Downloads and installs a batch of library items one after another through a single WebClient,
 * reports each item's progress to an IProgressCallback and records each item's outcome in its
 * DownloadState. For each item its download infos are tried in order until one installs. An info
 * of unknown type is first resolved through "index" files, plus a per-version index when the
 * version is "*", to find the library file name and type. DownloadFile starts an asynchronous
 * download and polls fields that the WebClient handlers and the certificate callback write: the
 * progress percentage, the error flag and the completion flag. Downloaded files go into repository
 * 0 of the managed library manager, and temporary files are deleted in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Net;
using System.ComponentModel;
using PELTELOR.ElreVia.Utilities;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
	[TypeGuid("{67DD8058-46FF-456E-A9EE-F80FDDA06C82}")]
    public class LibraryDownloadManager : ILibraryDownloadManager
	{
        private const string USER_AGENT_HEADER = "user-agent";
        private const string USER_AGENT = "ELREVIA";
        /// <summary>
        /// Extensions without the leading dot, for Path.ChangeExtension when naming the temp file;
        /// the index parsing and type mapping compare against the dotted forms instead.
        /// </summary>
        private const string COMPILED_LIBRARY_FILE_EXT = "compiled-library";
        private const string COMPILED_LIBRARY_GE33_FILE_EXT = "compiled-library-ge33";
        private const string SOURCE_LIBRARY_FILE_EXT = "library";
        private const string COMPILED_LIBRARY_V3_FILE_EXT = "compiled-library-v3";


        /// <summary>
        /// Set for the length of Download so that a call arriving while one runs is rejected; such
        /// a call can come through the message pumping in DownloadFile's wait loop.
        /// </summary>
        private bool _bDownloadInProgress;
        
        /// <summary>
        /// The callback gets increments, not absolute values: the increment is current minus last
        /// reported. Example: last 40, current 65, so TaskProgress gets 25 and last becomes 65.
        /// Since NextTask sets a total of 100, the increments of one attempt add up to its
        /// percentage.
        /// </summary>
        private int _currentDownloadProgressPercentage;
        private int _nLastDownloadProgressPercentageReported;
        /// <summary>
        /// Reset before each download info and in DownloadFile, and set by the handlers and by the
        /// certificate callback. Its value after the last tried info decides whether the item ends
        /// as Error.
        /// </summary>
        private bool _bDownloadError;
        /// <summary>
        /// Volatile because the completion handler writes it and DownloadFile's wait loop reads it
        /// repeatedly.
        /// </summary>
        private volatile bool _bDownloadCompleted;

        /// <summary>
        /// Items are handled in array order, and each gets its own progress task named by its
        /// index. items and cb are used without null checks.
        /// </summary>
        public void Download(ILibraryDownloadItem[] items, IProgressCallback cb)
        {
            // Returns before the try, so cb.Finish is not called for a rejected call.
            if (_bDownloadInProgress)
            {
                APEnvironment.MessageService.Error(Strings.DownloadInProgress, "DownloadInProgress");
                return;
            }
            try
            {
                _bDownloadInProgress = true;

                // Both settings are process-wide. The certificate callback is removed again in the
                // finally block, and while hooked it can set _bDownloadError.
                ServicePointManager.ServerCertificateValidationCallback += OnValidateRemoteCertificate;
                ServicePointManager.MaxServicePointIdleTime = 0;

                // One client serves every request of the batch, including index files, so its
                // handlers are the only writers of the shared progress, error and completion
                // fields.
                using (WebClient client = new WebClient())
                {
                    client.DownloadProgressChanged += OnWebClientDownloadProgressChanged;
                    client.DownloadFileCompleted += OnWebClientDownloadFileCompleted;
                    client.Headers.Add(USER_AGENT_HEADER, USER_AGENT);

                    //set all downloaditems to state ELibraryDownloadState.Pending
                    for (int i = 0; i < items.Length; ++i)
                        items[i].DownloadState = ELibraryDownloadState.Pending;

                    for (int m = 0; m < items.Length; ++m)
                    {
                        // Once an abort is requested, this item and every later one is marked
                        // Cancelled; the loop keeps running only to mark them.
                        if (cb.Aborting)
                        {
                            items[m].DownloadState = ELibraryDownloadState.Cancelled;
                            continue;
                        }

                        string tempFilePath = null;

                        try
                        {
                            // Each item's task has a total of 100, so the reported increments are
                            // percentage points.
                            cb.NextTask(m.ToString(), 100, string.Empty);
                            items[m].DownloadState = ELibraryDownloadState.Downloading;

                            // With no download infos nothing is tried. The item's final state then
                            // depends only on the abort check and on _bDownloadError as left by
                            // earlier work.
                            if(items[m].DownloadInfo.Length > 0)
                            {
                                // let's check the existing download urls but start downloading from most compatible to least compatible libraries
                                foreach (ILibraryDownloadInfo downloadinfo in items[m].DownloadInfo)
                                {
                                    if (cb.Aborting)
                                        break;

                                    // A null info or URL counts as a failure, but the remaining
                                    // infos are still tried.
                                    if (downloadinfo == null || downloadinfo.DownloadUrl == null)
                                    {
                                        _bDownloadError = true;
                                        continue;
                                    }


                                    // Cleared per attempt so that only the outcome of the last
                                    // tried info reaches the error check after the loop.
                                    _bDownloadError = false;
                                    _currentDownloadProgressPercentage = 0;
                                    _nLastDownloadProgressPercentageReported = 0;

                                    //Info page?
                                    ILibraryDownloadInfo libraryDownloadInfo = null;
                                    string libraryFileName = null;

                                    // The URL is treated as a base directory. Example with version
                                    // "*": fetch <base>/index, take its newest version, say 1.2.0,
                                    // then fetch <base>/1.2.0/index to get the file name.
                                    if (downloadinfo.LibraryType == LibraryType.Unknow)
                                    {
                                        Version libVer = null;
                                        // Unknown type means a webexport structure ("infofile" -> "version dir" -> "libraryfile"
                                        // Download library information
                                        Uri uriIndex = new Uri(String.Format("{0}/{1}", downloadinfo.DownloadUrl.OriginalString, "index"));
                                        string stTempIndexFilePath = Path.GetTempFileName();
                                        try
                                        {
                                            // A throwaway item receives the state changes of the
                                            // index downloads so the real item is untouched, and
                                            // false keeps their progress out of the callback.
                                            ILibraryDownloadItem tmpItem = APEnvironment.CreateLibraryDownloadItem();
                                            tmpItem.DownloadState = ELibraryDownloadState.Downloading;
                                            if (DownloadFile(client, uriIndex, stTempIndexFilePath, ref tmpItem, m.ToString(), cb, false))
                                            {
                                                // find request version number
                                                if(items[m].Version == "*")
                                                {
                                                    // use newest version
                                                    libVer = ReadNewestVersionFromFile(stTempIndexFilePath);
                                                    if(libVer != null)
                                                    {
                                                        Uri uriVer = new Uri(String.Format("{0}/{1}/{2}", downloadinfo.DownloadUrl.OriginalString, libVer.ToString(), "index"));
                                                        string stVerFilePath = Path.GetTempFileName();
                                                        try
                                                        {
                                                            tmpItem.DownloadState = ELibraryDownloadState.Downloading;
                                                            if(DownloadFile(client, uriVer, stVerFilePath, ref tmpItem, m.ToString(), cb, false))
                                                            {
                                                                // download new info
                                                                libraryFileName = ReadLibraryFileNameFromFile(stVerFilePath);
                                                            }
                                                        }
                                                        finally
                                                        {
                                                            if (LongPathFile.Exists(stVerFilePath))
                                                                LongPathFile.Delete(stVerFilePath);
                                                        }
                                                    }
                                                }
                                                else
                                                    libraryFileName = ReadLibraryFileNameFromFile(stTempIndexFilePath);
                                            }
                                        }
                                        finally
                                        {
                                            if (LongPathFile.Exists(stTempIndexFilePath))
                                                LongPathFile.Delete(stTempIndexFilePath);
                                        }

                                        // Example: base <base>/lib, version 1.2.0 and file
                                        // Foo.compiled-library-v3 give
                                        // <base>/lib/1.2.0/Foo.compiled-library-v3.
                                        if(libraryFileName != null)
                                        {
                                            // create download url
                                            Uri downloadUrl = new Uri(downloadinfo.DownloadUrl.AbsoluteUri.TrimEnd('\\', '/') + '/');

                                            if (libVer != null)
                                                downloadUrl = new Uri(downloadUrl, libVer.ToString() + '/');
                                            // in new info page new file not only name returned.
                                            downloadUrl = new Uri(downloadUrl, libraryFileName);

                                            // The comparison is exact and case-sensitive. An
                                            // unrecognized extension stays Unknow and later gets
                                            // the compiled-library extension.
                                            string stExt = Path.GetExtension(libraryFileName);
                                            LibraryType libType = LibraryType.Unknow;
                                            if (stExt == ".library")
                                                libType = LibraryType.Source;
                                            else if (stExt == ".compiled-library")
                                                libType = LibraryType.Compiled;
                                            else if (stExt == ".compiled-library-ge33")
                                                libType = LibraryType.CompiledGE33;
                                            else if (stExt == ".compiled-library-v3")
                                                libType = LibraryType.CompiledV3;
                                            // The bare name becomes the temp file's base name, and
                                            // the type-specific extension is added back below.
                                            libraryFileName = Path.GetFileNameWithoutExtension(libraryFileName);

                                            libraryDownloadInfo = new LibraryDownloadInfo(downloadUrl, libType);
                                        }
                                        else
                                        {
                                            // library not found
                                            _bDownloadError = true;
                                            // No usable file name means this info fails, and the
                                            // next one is tried.
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        // A known type is used as given, and the item's Title
                                        // names the temp file.
                                        libraryDownloadInfo = downloadinfo;
                                        libraryFileName = items[m].Title;
                                    }

                                    if (libraryDownloadInfo != null)
                                    {
                                        // ChangeExtension replaces whatever follows the last dot,
                                        // so a Title of Foo.Bar with a Source type gives
                                        // Foo.library in the temp directory.
                                        tempFilePath = Path.Combine(Path.GetTempPath(), libraryFileName);
                                        if (libraryDownloadInfo.LibraryType == LibraryType.Source)
                                            tempFilePath = Path.ChangeExtension(tempFilePath, SOURCE_LIBRARY_FILE_EXT);
                                        else if (libraryDownloadInfo.LibraryType == LibraryType.Compiled)
                                            tempFilePath = Path.ChangeExtension(tempFilePath, COMPILED_LIBRARY_FILE_EXT);
                                        else if (libraryDownloadInfo.LibraryType == LibraryType.CompiledGE33)
                                            tempFilePath = Path.ChangeExtension(tempFilePath, COMPILED_LIBRARY_GE33_FILE_EXT);
                                        else if (libraryDownloadInfo.LibraryType == LibraryType.CompiledV3)
                                            tempFilePath = Path.ChangeExtension(tempFilePath, COMPILED_LIBRARY_V3_FILE_EXT);
                                        else
                                            tempFilePath = Path.ChangeExtension(tempFilePath, COMPILED_LIBRARY_FILE_EXT); //backwards compatibility for web export, new search service should also include filetype

                                        // Removes a leftover file from an earlier run at the same
                                        // path before downloading into it.
                                        if (LongPathFile.Exists(tempFilePath))
                                            LongPathFile.Delete(tempFilePath);


                                        // items[m] is passed by reference, so DownloadFile and the
                                        // completion handler update the real item's state, and its
                                        // progress is reported.
                                        if (DownloadFile(client, libraryDownloadInfo.DownloadUrl, tempFilePath, ref items[m], m.ToString(), cb, true))
                                        {
                                            items[m].DownloadState = ELibraryDownloadState.Extracting;
                                            IManagedLibrary newLib = null;
                                            IManagedLibraryRepository repository = null;
                                            // The state stays Extracting while the installer runs.
                                            if (InstallLibrary(tempFilePath, out newLib, out repository))
                                            {
                                                items[m].Library = newLib;

                                                //set repository
                                                LibraryDownloadItem downloadItem = items[m] as LibraryDownloadItem;
                                                if (downloadItem != null)
                                                    downloadItem.Repository = repository;

                                                
                                                items[m].DownloadState = ELibraryDownloadState.Installed;
                                                // The first successful install ends the search, so
                                                // later infos for this item are never tried.
                                                break;
                                            }
                                            else
                                            {
                                                // An install failure leaves the loop running, and
                                                // the next info's download resets the state to
                                                // Downloading.
                                                items[m].DownloadState = ELibraryDownloadState.InstallFailed;
                                            }
                                        }
                                        else
                                        {
                                            _bDownloadError = true;
                                        }
                                    }
                                    if (items[m].DownloadState == ELibraryDownloadState.Installed)
                                        break;
                                }
                            }

                            // An abort requested by this point marks the item Cancelled whatever
                            // state it reached, including Installed.
                            if (cb.Aborting)
                            {
                                items[m].DownloadState = ELibraryDownloadState.Cancelled;
                                continue;
                            }

                            // Fills the item's progress to 100 by reporting the remainder.
                            // Example: last reported 30, so an increment of 70 is sent.
                            if (_bDownloadError)
                            {
                                items[m].DownloadState = ELibraryDownloadState.Error;
                                _currentDownloadProgressPercentage = 100;
                                int nNewProgressPercentageToReprort = _currentDownloadProgressPercentage;
                                cb.TaskProgress(m.ToString(), nNewProgressPercentageToReprort - _nLastDownloadProgressPercentageReported);
                                _nLastDownloadProgressPercentageReported = nNewProgressPercentageToReprort;
                            }
                        }
                        catch
                        {
                            // Any exception inside one item marks only that item Error and
                            // completes its progress; the loop goes on with the next item.
                            items[m].DownloadState = ELibraryDownloadState.Error;
                            _currentDownloadProgressPercentage = 100;
                            int nNewProgressPercentageToReprort = _currentDownloadProgressPercentage;
                            cb.TaskProgress(m.ToString(), nNewProgressPercentageToReprort - _nLastDownloadProgressPercentageReported);
                            _nLastDownloadProgressPercentageReported = nNewProgressPercentageToReprort;
                        }
                        finally
                        {
                            // tempFilePath holds only the last attempt's file, which is deleted
                            // after installing or on failure.
                            if (tempFilePath != null && LongPathFile.Exists(tempFilePath))
                                LongPathFile.Delete(tempFilePath);
                        }
                    }
                }
            }
            catch
            {
                // An exception outside the per-item handling marks every item Error, including any
                // already installed.
                for (int n = 0; n < items.Length; ++n)
                    items[n].DownloadState = ELibraryDownloadState.Error;
            }
            finally
            {
                // After the guard passes, cb.Finish is reached on every path, and the flag is
                // cleared last.
                ServicePointManager.ServerCertificateValidationCallback -= OnValidateRemoteCertificate;
                cb.Finish();
                _bDownloadInProgress = false;
            }
        }
        /// <summary>
        /// Starts an asynchronous download, then loops with DoEvents and 100 ms sleeps until the
        /// completion handler sets _bDownloadCompleted. On a thread with a WinForms synchronization
        /// context, WebClient raises its events through the message queue, so DoEvents lets them
        /// run during the wait. Returns true only when the completion handler marked the item
        /// Downloaded.
        /// </summary>
        private bool DownloadFile(WebClient client, System.Uri downloadUrl, string stPath, ref ILibraryDownloadItem item, string stItem, IProgressCallback cb, bool bReportDownloadProgress)
        {
            try
            {
                //allow only file or https, else if http the FileWebRequest will handle it as GET, possibly leading to wrongly downloaded content
                if (!downloadUrl.IsFile && downloadUrl.Scheme.ToLower() != Uri.UriSchemeHttps)
                    throw new System.Exception("Unsupported request: " + downloadUrl.ToString());

                _bDownloadError = false;
                _currentDownloadProgressPercentage = 0;
                _nLastDownloadProgressPercentageReported = 0;
                item.DownloadState = ELibraryDownloadState.Downloading;
                _bDownloadCompleted = false;
                // The item is the user state, so the completion handler knows which item to mark
                // Downloaded; for index files this is the throwaway item.
                client.DownloadFileAsync(downloadUrl, stPath, item);
                while (!_bDownloadCompleted)
                {
                    if (bReportDownloadProgress)
                    {
                        int nNewProgressPercentageToReprort = _currentDownloadProgressPercentage;
                        cb.TaskProgress(stItem, nNewProgressPercentageToReprort - _nLastDownloadProgressPercentageReported);
                        _nLastDownloadProgressPercentageReported = nNewProgressPercentageToReprort;
                    }

                    // Cancelling marks the item Cancelled and asks the client to stop. The loop
                    // still waits for the completion event before returning.
                    if (cb.Aborting)
                    {
                        item.DownloadState = ELibraryDownloadState.Cancelled;
                        client.CancelAsync();
                    }
                    Application.DoEvents();
                    Thread.Sleep(100);
                }
            }
            catch
            {
                _bDownloadError = true;
            }
            // Sends the last increment; after a successful download the handler has set the
            // percentage to 100, so the task reaches full.
            if (bReportDownloadProgress)
            {
                int nNewProgressPercentageToReprort = _currentDownloadProgressPercentage;
                cb.TaskProgress(stItem, nNewProgressPercentageToReprort - _nLastDownloadProgressPercentageReported);
                _nLastDownloadProgressPercentageReported = nNewProgressPercentageToReprort;
            }

            // Success is judged only by the state the completion handler sets; a cancelled or
            // failed download leaves a different state.
            if (item.DownloadState == ELibraryDownloadState.Downloaded )
                return true;
            return false;
        }
        
        /// <summary>
        /// Keeps the highest line that Version.TryParse accepts, comparing numerically: 1.10.0
        /// beats 1.9.2, unlike a string comparison. A single number such as 1 does not parse and is
        /// skipped. Returns null when the file is missing, has no parsable line or cannot be read.
        /// </summary>
        private Version ReadNewestVersionFromFile(string stPath)
        {
            Version vMax = null;
            if (stPath != null && LongPathFile.Exists(stPath))
            {
                try
                {
                    string[] lines = LongPathFile.ReadAllLines(stPath);
                    if (lines != null)
                    {
                        LList<string> lstLines = new LList<string>();
                        lstLines.AddRange(lines);

                        lstLines.RemoveAll(x => string.IsNullOrWhiteSpace(x));

                        foreach (string stLine in lstLines)
                        {
                            Version vTmp;
                            if (Version.TryParse(stLine, out vTmp))
                            {
                                if (vMax == null)
                                {
                                    vMax = vTmp;
                                    continue;
                                }

                                if (vMax < vTmp)
                                    vMax = vTmp;
                                continue;
                            }
                        }
                    }
                }
                catch
                { }
            }
            return vMax;
        }
        /// <summary>
        /// Sorts each non-blank line by its exact, case-sensitive extension; later lines of the
        /// same kind overwrite earlier ones and other extensions are ignored. The preference is v3,
        /// then ge33, then compiled, then source. Example: lines A.library and A.compiled-library
        /// return A.compiled-library. If a line makes GetExtension throw, names collected before it
        /// are still used.
        /// </summary>
        private string ReadLibraryFileNameFromFile(string stPath)
        {
            string libraryFileName = null;
            string compiledLibraryFileName = null;
            string compiledLibraryGE33FileName = null;
            string compiledLibraryVer3FileName = null;
            if (stPath != null && LongPathFile.Exists(stPath))
            {
                try
                {
                    string[] lines = LongPathFile.ReadAllLines(stPath);
                    if (lines != null)
                    {
                        LList<string> lstLines = new LList<string>();
                        lstLines.AddRange(lines);

                        lstLines.RemoveAll(x => string.IsNullOrWhiteSpace(x));

                        foreach (string stLine in lstLines)
                        {
                            string stExt = Path.GetExtension(stLine);
                            if (stExt == ".library")
                            {
                                libraryFileName = stLine;
                                continue;
                            }
                            if (stExt == ".compiled-library")
                            {
                                compiledLibraryFileName = stLine;
                                continue;
                            }
                            if (stExt == ".compiled-library-ge33")
                            {
                                compiledLibraryGE33FileName = stLine;
                                continue;
                            }
                            if (stExt == ".compiled-library-v3")
                            {
                                compiledLibraryVer3FileName = stLine;
                                continue;
                            }

                        }
                    }
                }
                catch
                { }
            }

            //return preferred version
            if (compiledLibraryVer3FileName != null)
                return compiledLibraryVer3FileName;
            if(compiledLibraryGE33FileName != null)
                return compiledLibraryGE33FileName;
            if (compiledLibraryFileName != null)
                return compiledLibraryFileName;
            if (libraryFileName != null)
                return libraryFileName;
            return null;
        }

        //accepts only remote certificates without policy errors
        private bool OnValidateRemoteCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate cert, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors error)
        {
            // While hooked, this callback judges every certificate the process checks, not only
            // this client's. Any policy error rejects the connection and also marks the current
            // attempt as failed.
            if (error == System.Net.Security.SslPolicyErrors.None)
                return true;

            _bDownloadError = true;
            return false;
        }
        private void OnWebClientDownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            // Only stores the value; the wait loop in DownloadFile reads it and turns it into
            // increments.
            _currentDownloadProgressPercentage = e.ProgressPercentage;
        }
        private void OnWebClientDownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // On error the item's state is left alone, so DownloadFile returns false. The
            // completion flag is written last, so the wait loop sees the state already updated.
            ILibraryDownloadItem downloadItem = e.UserState as ILibraryDownloadItem;
            if (e.Error != null)
                _bDownloadError = true;
            else
            {
                downloadItem.DownloadState = ELibraryDownloadState.Downloaded;
                _currentDownloadProgressPercentage = 100;
            }
            _bDownloadCompleted = true;
        }
		private bool InstallLibrary(string stFilePath, out IManagedLibrary library, out IManagedLibraryRepository repository)
        {
			library = null;
            repository = null;
            try
            {
                // Always installs into the repository at index 0. An exception or a null library
                // both yield false, and the out values may then still be set.
                repository = APEnvironment.ManagedLibraryMgr.GetRepository(0);
                library = APEnvironment.ManagedLibraryMgr.InstallLibrary(repository, stFilePath, true);
                return library != null;
            }
            catch
            {
			    return false;
			}
        }

	}
}
