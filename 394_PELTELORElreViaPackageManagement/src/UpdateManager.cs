/*
 * Finds newer versions of installed packages on a package server and keeps the latest results in a
 * dictionary keyed by package Guid string. CheckAllInstalledPackages keeps the highest installed
 * version of each package, and for each one with a source URL CheckForUpdate reads the server's
 * version index, tests each newer version's manifest for profile compatibility, reads package.xml
 * for the free flag and release notes, and finds the installer file name. A scan runs
 * synchronously, through the delegate's BeginInvoke/EndInvoke pair, or hourly from a timer, and
 * each run replaces the stored dictionary rather than merging into it. Periodic scans need
 * StartTimer, which asks the installer service on a background task and starts the timer only when
 * that service reports no installer available.
 */
using PELTELOR.ElreVia.Utilities;
using ELREVIA.InstallerIntegration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.PackageManagement
{    
    public class UpdateManager
    { 
        /// <summary>
        /// Name of the description file read from each version folder; the free flag and release
        /// notes come from it.
        /// </summary>
        public const string PACKAGE_INFO_FILENAME = "package.xml";
        private const string FTP_SERVER_BASE_URL = "ftp://<user>:<password>@packages.example/";
        private const string HTTPS_BASE = "https://packages.example/ftp_download/";
        /// <summary>
        /// One hour in milliseconds: 1000 × 60 × 60 = 3,600,000.
        /// </summary>
        private const int TIMER_INTERVAL = 1000 * 60 * 60;
        private static UpdateManager s_instance;
        private Timer _timer;
        private BeginSearchForNewPackageUpdatesDelegate _beginSearchForNewPackageUpdatesDelegate;
        /// <summary>
        /// Latest scan result, package Guid string to update info; SetUpdateDictionary replaces the
        /// whole object each time.
        /// </summary>
        private IDictionary<string, IUpdateInfo> _updateDictionary;
        private bool _isInstallerAvailable;

        private UpdateManager()
        {
            _updateDictionary = new Dictionary<string, IUpdateInfo>();
            // Bound once here so BeginSearchForNewPackageUpdates and EndSearchForNewPackageUpdates
            // use the same delegate instance, which EndInvoke requires.
            _beginSearchForNewPackageUpdatesDelegate = InternalBeginSearchForNewPackageUpdates;
        }

        /// <summary>
        /// Creates the instance on the first call and returns that same object afterwards.
        /// </summary>
        public static UpdateManager Instance()
        {
            if (s_instance == null)
            {
                s_instance = new UpdateManager();
            }
            return s_instance;
        }

        public IDictionary<string, IUpdateInfo> GetUpdateDictionary()
        {
            return _updateDictionary;
        }
    
        /// <summary>
        /// Returns an UpdateInfo whose UpdateURL stays null unless a newer compatible version and
        /// its installer file are both found; callers test UpdateURL, not UpdateType, to detect
        /// success.
        /// </summary>
        private UpdateInfo CheckForUpdate(string originURL)
        {
            UpdateInfo updateInfo = new UpdateInfo();
            Version newPackageVersion = null; 
            try
            {

                // Only URLs on the known package server, in FTP or HTTPS form, are examined; any
                // other origin gives UpdateType None at once.
                if (!originURL.Contains(FTP_SERVER_BASE_URL) && ! originURL.Contains(HTTPS_BASE))
                {
                    updateInfo.UpdateType = UpdateType.None;
                    return updateInfo;
                }
                
             
                string norebasedUrl;
           
                var releaseUrl = Ftp2HttpsUrl(originURL);
                 // Example: ".../ftp_download/foo/1.2.0/foo.package" loses its last segment to
                 // give ".../foo/1.2.0", the next segment "1.2.0" becomes the current version, and
                 // the URL is cut back to ".../foo".
                 norebasedUrl =  releaseUrl.Substring(0, releaseUrl.LastIndexOf('/'));
                var lowerVersionString = norebasedUrl.Substring(norebasedUrl.LastIndexOf('/') + 1,
                    norebasedUrl.Length - norebasedUrl.LastIndexOf('/') - 1);
                // A segment that is not a version makes this throw, which the outer catch turns
                // into UpdateType None.
                var currentVersion = new Version(lowerVersionString);
                norebasedUrl = norebasedUrl.Substring(0, norebasedUrl.LastIndexOf('/'));
             
                // The index file beside the version folders lists available versions one per line;
                // lines that do not parse as a Version are skipped.
                var checkUpdateRequest =  WebRequest.Create(norebasedUrl + "/index");
                List<Version> availableVersions = new List<Version>();
                using(var response = checkUpdateRequest.GetResponse())
                using(var reader = new StreamReader(response.GetResponseStream()))
                {
                    while (!reader.EndOfStream)
                    {
                        try
                        {
                            var line = reader.ReadLine();
                            Version lineVersion = new Version();
                            if (Version.TryParse(line, out lineVersion))
                            {
                                availableVersions.Add(lineVersion);
                            }
                        }
                        catch(Exception)
                        {
                            // Ignore
                        }
                    }
                }

                // Ascending order means candidates are met lowest first, so release-note blocks
                // accumulate in increasing version order.
                availableVersions.Sort();
              
                StringBuilder sb = new StringBuilder();
                foreach (var version in availableVersions)
                {
                    try
                    {
                        if (version <= currentVersion)
                            continue; // We already now this version or it's lower.

                        var manifestString = norebasedUrl + "/" + version.ToString() + "/package.manifest";
                        // Each candidate manifest loads into its own fresh temp folder, which the
                        // finally block deletes even when loading fails or the loop continues.
                        var tmpFolder = LongPath.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());
                        LongPathDirectory.CreateDirectory(tmpFolder, true, false);
                        try
                        {
                            try
                            {
                                IPackage3 package = APEnvironment.PackageEngine.LoadPackageFromManifest(manifestString, tmpFolder) as IPackage3;

                                //Test if we are compatible with this update
                                IPackageInstallationContext context = APEnvironment.PackageEngine.CreateContext(package);
                                context.SelectComplete();
                                string[] possibleProfiles = new string[] { };
                                // A package needing a target profile passes only if the running
                                // profile is among those the context calculates; packages without
                                // that need pass this check regardless of profile.
                                if (context.RequiresTargetProfile())
                                {
                                     possibleProfiles = context.CalculatePossibleTargetProfiles(); 
                                }

                                if(!possibleProfiles.Contains(APEnvironment.ProfileName) &&
                                   context.RequiresTargetProfile()) 
                                {
                                    continue; 
                                }

                                // With ascending input this holds for each compatible candidate
                                // above the previous one, so newPackageVersion ends as the highest
                                // compatible version and notes of every compatible newer version
                                // are collected.
                                if (newPackageVersion == null || version > newPackageVersion)
                                {

                                    newPackageVersion = version;
              
                                    string newPackageInfo = norebasedUrl + "/" + newPackageVersion.ToString() + "/" + PACKAGE_INFO_FILENAME;
                                    try
                                    {
                                      
                                        XDocument xDocument = XDocument.Load(newPackageInfo);
                                        // Overwritten per candidate, so the kept UpdateType comes
                                        // from the highest compatible version; a failed
                                        // package.xml load sets None yet keeps that version as the
                                        // result.
                                        updateInfo.UpdateType = GetUpdateType(xDocument);
                                        string releaseNote = GetReleaseNote(xDocument, newPackageVersion.ToString());
                                        if (!string.IsNullOrEmpty(releaseNote))
                                        {
                                            sb.Append("Version ");
                                            sb.Append(newPackageVersion.ToString());
                                            sb.AppendLine(":");
                                            sb.AppendLine("--------------------");
                                            sb.AppendLine(releaseNote);
                                            sb.AppendLine();
                                        }
                                    }
                                    catch (System.Exception)
                                    {
                                        updateInfo.UpdateType = UpdateType.None;
                                    }
                                }
                            }
                            catch (System.Exception)
                            {
                                // Ingore
                            }
                        }
                        finally
                        {
                            DirectoryOperation.DeleteDirectorySync(tmpFolder, true);
                        }
                    }
                    catch
                    {
                        // Ignore
                    }
                }
                // No version above the installed one passed the compatibility check.
                if (newPackageVersion == null)
                {
                    updateInfo.UpdateType = UpdateType.None;
                    return updateInfo;
                }
              
                updateInfo.Version = newPackageVersion.ToString();
                // get installer URL
                string urlToInstaller = String.Empty;
                // The chosen version's own index is scanned for the first line containing
                // ".package", taken as the installer file name inside that version folder.
                using (var response2 = WebRequest.Create(norebasedUrl + "/" + newPackageVersion.ToString() + "/" + "index").GetResponse())
                using (var reader2 = new StreamReader(response2.GetResponseStream()))
                {
                    while (!reader2.EndOfStream)
                    {
                        var line = reader2.ReadLine();
                        if (line.Contains(".package"))
                        {
                            urlToInstaller = line;
                            break;
                        }
                    }
                }
                // Without an installer file name there is nothing to download, so UpdateURL stays
                // unset.
                if (string.IsNullOrEmpty(urlToInstaller))
                {
                    updateInfo.UpdateType = UpdateType.None;
                    return updateInfo;
                }
                updateInfo.UpdateURL = norebasedUrl + "/" + newPackageVersion.ToString() + "/" + urlToInstaller;
                updateInfo.Info = sb.ToString();
            }
            catch(Exception)
            {
                updateInfo.UpdateType = UpdateType.None;
            }
            return updateInfo;
        }

        /// <summary>
        /// Reads the free attribute of the first Package element: "true" in any case with
        /// surrounding spaces, e.g. " TRUE ", gives Free, any other value Commercial. No Package
        /// element gives None, and a missing attribute makes .Value throw on null, also giving
        /// None.
        /// </summary>
        private  UpdateType GetUpdateType(XDocument doc)
        {
            try
            {
                foreach (string updateType in
                    from upd in doc.Descendants("Package") select upd.Attribute("free").Value )
                {
                    if (updateType.Trim().ToLower() == "true")
                    {
                        return UpdateType.Free;
                    }
                    return UpdateType.Commercial;
                }
            }
            catch (System.Exception)
            {
                return UpdateType.None;
            }
            return UpdateType.None;
        }

        /// <summary>
        /// Chooses German when the effective culture is German and English otherwise, then returns
        /// the trimmed text of the first UpdateInfo element matching both attributes exactly. The
        /// match is by string, so a version passed as "1.2" misses an attribute "1.2.0"; no match,
        /// or an element lacking either attribute, gives an empty string.
        /// </summary>
        private string GetReleaseNote(XDocument doc, string version)
        {
            var lang = "en";
            if(PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.EffectiveCulture.TwoLetterISOLanguageName == "de")
            {
                lang = "de";
            }
            try
            {
                foreach (string releaseNote in
                    from upd in doc.Descendants("UpdateInfo").Where(upd => upd.Attribute("version").Value.Equals(version) && upd.Attribute("language").Value.Equals(lang)) 
                    select upd.Value )
                {
                    return releaseNote.Trim();
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Timer entry point, run on a thread-pool thread at each tick; it replaces the stored
        /// results.
        /// </summary>
        public void TimerCallback(Object source)
        {
            IDictionary<string, IUpdateInfo> localDictionary = CheckAllInstalledPackages();
            SetUpdateDictionary(localDictionary);
        }

        /// <summary>
        /// Keeps one entry per package Guid with the highest installed version, e.g. 1.0 and 1.1 of
        /// the same Guid leave 1.1, then checks each. If listing installed packages throws, an
        /// empty dictionary is returned and, stored by the callers, clears earlier results.
        /// </summary>
        private IDictionary<string, IUpdateInfo> CheckAllInstalledPackages()
        {
            IDictionary<string, IPackageInstallationInfo> installedPackageDict = new Dictionary<string, IPackageInstallationInfo>();
            try
            {
                IEnumerable<IPackageInstallationInfo> installedPackages = APEnvironment.PackageEngine.GetInstalledPackages();
                foreach (IPackageInstallationInfo installedPackage in installedPackages)
                {
                    Guid id = installedPackage.Id;
                    string packageId = id.ToString();
                    if (!installedPackageDict.ContainsKey(packageId))
                    {
                        installedPackageDict.Add(packageId, installedPackage);
                    }
                    else
                    {
                        if (installedPackageDict[packageId].Version < installedPackage.Version)
                            installedPackageDict[packageId] = installedPackage;
                    }
                }
            }
            catch (System.Exception)
            {
                return new Dictionary<string, IUpdateInfo>();
            }
            IDictionary<string, IUpdateInfo> localDictionary = new Dictionary<string, IUpdateInfo>();
            foreach (IPackageInstallationInfo packageInfo in installedPackageDict.Values)
            {
                // Only IPackageInstallationInfo2 exposes the URL needed to look for updates; other
                // packages are left out of the result.
                if (packageInfo is IPackageInstallationInfo2)
                {
                    IPackageInstallationInfo2 packageInfoTwo = (IPackageInstallationInfo2)packageInfo;
                    Guid id = packageInfoTwo.Id;
                    string packageId = id.ToString();
                    if (!String.IsNullOrEmpty(packageInfoTwo.URL))
                    {
                        if (!localDictionary.ContainsKey(packageId))
                        {
                            UpdateInfo updateInfo = this.CheckForUpdate(packageInfoTwo.URL);
                            // Only packages with a found installer URL enter the result; their
                            // UpdateType can still be None if package.xml failed to load.
                            if (!String.IsNullOrEmpty(updateInfo.UpdateURL))
                            {
                                updateInfo.Identifier = packageId;
                                localDictionary.Add(packageId, updateInfo);
                            }
                        }
                    }
                }
            }
            return localDictionary;
        }

        /// <summary>
        /// Swaps the FTP server base for the HTTPS download base, keeping the rest of the path;
        /// other URLs come back unchanged.
        /// </summary>
        private string Ftp2HttpsUrl(string source)
        {
            if(null != source && source.Contains(FTP_SERVER_BASE_URL))
            {
                return source.Replace(FTP_SERVER_BASE_URL, HTTPS_BASE);
            }
            return source;
        }

        /// <summary>
        /// Runs the scan on the caller's thread and also stores the result for GetUpdateDictionary.
        /// </summary>
        public IDictionary<string, IUpdateInfo> SearchForNewPackageUpdates()
        {
            IDictionary<string, IUpdateInfo> localDictionary = CheckAllInstalledPackages();
            SetUpdateDictionary(localDictionary);
            return localDictionary;
        }

        /// <summary>
        /// Runs the scan on a thread-pool thread; pass the returned IAsyncResult to
        /// EndSearchForNewPackageUpdates to get the dictionary.
        /// </summary>
        public IAsyncResult BeginSearchForNewPackageUpdates()
        {
            return _beginSearchForNewPackageUpdatesDelegate.BeginInvoke(null, null);
        }

        /// <summary>
        /// For a non-null result this blocks until the scan ends and rethrows any exception raised
        /// during it.
        /// </summary>
        public IDictionary<string, IUpdateInfo> EndSearchForNewPackageUpdates(IAsyncResult result)
        {
            if (result == null || _beginSearchForNewPackageUpdatesDelegate == null)
            {
                return null;
            }
            return _beginSearchForNewPackageUpdatesDelegate.EndInvoke(result);
        }

        private IDictionary<string, IUpdateInfo> InternalBeginSearchForNewPackageUpdates()
        {
            IDictionary<string, IUpdateInfo> localDictionary = CheckAllInstalledPackages();
            SetUpdateDictionary(localDictionary);
            return localDictionary;
        }

        /// <summary>
        /// Callers still holding the old reference from GetUpdateDictionary keep seeing the
        /// previous results.
        /// </summary>
        private void SetUpdateDictionary(IDictionary<string, IUpdateInfo> updateDictionary)
        {
            lock(_updateDictionary)
            {
                _updateDictionary = updateDictionary;
            }
        }

        private bool IsInstallerAvailable
        {
            get { return _isInstallerAvailable; }
            // Setting the flag also calls _StartTimer, so the task in StartTimer both records
            // availability and triggers the start.
            set
            {
                _isInstallerAvailable = value;
                _StartTimer();
            }
        }

        /// <summary>
        /// Due time 0 makes the first scan run immediately, then every TIMER_INTERVAL; the timer is
        /// created only when no installer is reported available.
        /// </summary>
        private void _StartTimer()
        {
            if (!IsInstallerAvailable)
            {
                TimerCallback timerCallback = new TimerCallback(TimerCallback);
                _timer = new Timer(timerCallback, null, 0, TIMER_INTERVAL);
            }
        }

        /// <summary>
        /// Returns at once if a timer exists; otherwise queries the installer service off the
        /// calling thread, treating a missing service as no installer available.
        /// </summary>
        public void StartTimer()
        {
            if (_timer != null)
                return;

            Task.Run(() =>
            {
                var result = APEnvironment.InstallerServiceOrNull?.IsInstallerAvailable ?? false;
                IsInstallerAvailable = result;
                return result;
            });
        }

        /// <summary>
        /// Disposing stops further ticks, and clearing the field lets a later StartTimer create a
        /// new timer.
        /// </summary>
        public void StopTimer()
        {
            if(_timer == null)
                return;

            _timer.Dispose();
            _timer = null;
        }

        private delegate IDictionary<string, IUpdateInfo> BeginSearchForNewPackageUpdatesDelegate();

    }
}
