/*
 * Keeps a notification-area icon that periodically asks the download manager whether its server
 * offers new packages, shows the result in the icon and tooltip, and can download and install
 * those packages automatically. InitializeTrayIcon builds the menu and icon, runs a first check
 * and starts a timer. Timer ticks, option changes and connection changes all lead to
 * CheckForUpdates. That check holds a lock and stops the timer while it downloads the hash. When
 * the manager then reports a package download state, it lists the installable packages, shows a
 * dialog once per server address and may hand the packages to DoInstall. Every download step is
 * synchronized through one shared AutoResetEvent, which the completion handlers set.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageDictionaries.Dictionary;
using Lanrovel.Engineering.PackageDictionaries.PackageGroups;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.PackageManager.LicenseUpload;
using Lanrovel.PackageManager.Utilities;
using Lanrovel.PackageManagerSysTray.Properties;

namespace Lanrovel.PackageManagerSysTray
{
    internal class TrayIconManager : IDisposable
    {
        #region fields
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread; CheckForUpdates stops it for the
        /// length of a check and starts it again in its finally block.
        /// </summary>
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Interval between checks in milliseconds; the default is 8 × 60 × 60 × 1000 = 28,800,000,
        /// and a WatchTime setting given in seconds replaces it.
        /// </summary>
        private int watchTime = 8 * 60 * 60 * 1000; // 8 hours
        /// <summary>
        /// Serializes CheckForUpdates so two checks never overlap.
        /// </summary>
        private readonly Object lockObject = new Object();
        /// <summary>
        /// One event shared by GetInstallablePackages, DoInstall and both completion handlers; each
        /// wait resets or consumes it, so these waits must run one after another.
        /// </summary>
        private readonly AutoResetEvent autoResetEvent = new AutoResetEvent(false);
        private NotifyIcon notify;
        /// <summary>
        /// Tooltips are formatted with this name; InitializeTrayIcon replaces the resource default
        /// with the customized company name when one is set.
        /// </summary>
        private string companyName = Resources.Lanrovel;
        private ContextMenuStrip contextmenu;
        /// <summary>
        /// Set once Dispose has run, so later calls return immediately.
        /// </summary>
        private bool isDisposing;
        private ToolStripMenuItem searchUpdateToolStripMenuItem;
        /// <summary>
        /// Server addresses for which the new-packages dialog has already been shown; an address is
        /// removed when the manager reports no packages, so the dialog can appear again later.
        /// </summary>
        private readonly List<string> messageShown = new List<string>();
        private ITracing tracing;
        /// <summary>
        /// Holds the dictionary stored by downloadManager_DownloadContentCompleted on success;
        /// DoInstall clears it before downloading, so a failed download leaves it null.
        /// </summary>
        private PackageDictionary serverContent;
        private IDownloadManager downloadManager;
        /// <summary>
        /// True while DoInstall runs; the tick and refresh handler skip the check during that time.
        /// </summary>
        private bool installing;
        #endregion
        #region methods
        /// <summary>
        /// Must run once before anything else touches the icon, menu or tracing, because those
        /// fields are created here; the first check runs before the timer interval is configured.
        /// </summary>
        public void InitializeTrayIcon(bool development)
        {
            this.tracing = SystemManager.GetTracing(this);
            var customization = SystemManager.GetService<ICustomization>();
            this.companyName = String.Format(CultureInfo.CurrentCulture, customization.CompanyName ?? Resources.Lanrovel);
            // Subscribing through the property also resolves and caches the field that
            // downloadManager_StateChanged reads directly.
            this.DownloadManager.StateChanged += this.downloadManager_StateChanged;
            this.DownloadManager.OptionsChanged += this.downloadManager_OptionsChanged;
            this.contextmenu = new ContextMenuStrip();
            // The title comes from the customization only when a company name is customized;
            // otherwise the resource title is used.
            var menuItem = new ToolStripMenuItem
            {
                Name = "packageManagerToolStripMenuItem",
                Image = Engineering.CommonResources.Icons.PackageManager.ToBitmap(),
                Text = customization.CompanyName == null
                           ? Resources.Title
                           : String.Format(CultureInfo.CurrentCulture, "{0}", customization.PackageManager.Title)
            };
            menuItem.Click += packageManagerToolStripMenuItem_Click;
            this.contextmenu.Items.Add(menuItem);
            // The check mark starts from the manager's setting and is refreshed each time the menu
            // opens.
            this.searchUpdateToolStripMenuItem = new ToolStripMenuItem
            {
                Name = "searchUpdateToolStripMenuItem",
                Text = Resources.SearchUpdates,
                Checked = this.DownloadManager.SearchForUpdates
            };
            this.searchUpdateToolStripMenuItem.Click += this.searchUpdateToolStripMenuItem_Click;
            this.contextmenu.Items.Add(this.searchUpdateToolStripMenuItem);
            ToolStripMenuItem exitItem = new ToolStripMenuItem
            {
                Name = "exitToolStripMenuItem",
                Size = new System.Drawing.Size(152, 22),
                Text = Resources.Exit
            };
            exitItem.Click += this.exitToolStripMenuItem_Click;
            this.contextmenu.Items.Add(exitItem);
            // The refresh entry exists only in development mode and runs the same handler as the
            // timer.
            if (development)
            {
                ToolStripMenuItem refreshItem = new ToolStripMenuItem
                {
                    Name = "refreshToolStripMenuItem",
                    Size = new System.Drawing.Size(152, 22),
                    Text = Resources.Refresh
                };
                refreshItem.Click += this.CheckForUpdates;
                this.contextmenu.Items.Add(refreshItem);
            }
            this.contextmenu.Opening += this.contextmenu_Opening;
            this.notify = new NotifyIcon
            {
                Icon = Engineering.CommonResources.Icons.PackageManager,
                Text = Resources.Title,
                ContextMenuStrip = this.contextmenu
            };
            this.notify.DoubleClick += notify_DoubleClick;
            this.notify.Visible = true;
            // Checking now means the icon shows a state right after startup instead of after the
            // first interval.
            this.CheckForUpdates();
            LicenseDataManager.SendLicenseData();

            NameValueCollection appSettings = ConfigurationManager.AppSettings;
            int watchValue;
            // WatchTime is read in seconds: WatchTime=3600 gives 3,600,000 ms, one hour. A missing
            // or non-integer value keeps the 8-hour default.
            if (appSettings.AllKeys.Contains("WatchTime") && Int32.TryParse(appSettings["WatchTime"], NumberStyles.Integer, CultureInfo.InvariantCulture, out watchValue))
            {
                this.watchTime = watchValue * 1000;
            }
            this.timer.Interval = this.watchTime;
            this.timer.Tick += this.CheckForUpdates;
            this.timer.Start();
            var watcher = new InternetConnectionWatcher(true);
            watcher.InternetConnectionStateChanged += this.watcher_InternetConnectionStateChanged;

        }

        /// <summary>
        /// A lost connection only changes the icon; a regained one runs a full check.
        /// </summary>
        private void watcher_InternetConnectionStateChanged(object sender, StateChangedEventArgs e)
        {
            if (!this.DownloadManager.Connected)
            {
                this.UpdateIcon(IconState.NoConnection);
                return;
            }
            this.CheckForUpdates();
        }

        /// <summary>
        /// Copies the manager's current setting into the menu, so it matches even when the option
        /// changed elsewhere.
        /// </summary>
        private void contextmenu_Opening(object sender, CancelEventArgs e)
        {
            this.searchUpdateToolStripMenuItem.Checked = this.DownloadManager.SearchForUpdates;
        }

        /// <summary>
        /// Reacts only to NoPackagesAvailable: it forgets the dialog for the current server, so the
        /// dialog appears again the next time that server has packages, then resets the icon by the
        /// search setting.
        /// </summary>
        private void downloadManager_StateChanged(object sender, DownloadManagerStateEventArgs e)
        {
            if (this.downloadManager.State == DownloadState.NoPackagesAvailable)
            {
                if (this.messageShown.Contains(this.DownloadManager.ServerAddress))
                {
                    this.messageShown.Remove(this.DownloadManager.ServerAddress);
                }
                this.UpdateIcon(this.DownloadManager.SearchForUpdates ? IconState.AllPackagesInstalled : IconState.NoAutomaticSearch);
            }
        }

        /// <summary>
        /// Any option change triggers a new check, which also brings the icon in line with a
        /// changed search setting.
        /// </summary>
        private void downloadManager_OptionsChanged(object sender, EventArgs e)
        {
            this.CheckForUpdates();
        }

        /// <summary>
        /// Icon and tooltip combinations that UpdateIcon can show.
        /// </summary>
        private enum IconState
        {
            AllPackagesInstalled,
            NewPackagesAvailable,
            NoConnection,
            NoAutomaticSearch
        }

        /// <summary>
        /// Sets the tooltip and icon for one state; showToolHint matters only for
        /// NewPackagesAvailable, where it selects the tools tooltip.
        /// </summary>
        private void UpdateIcon(IconState iconState, bool showToolHint = false)
        {
            switch (iconState)
            {
                case IconState.AllPackagesInstalled:
                    this.notify.Text = String.Format(CultureInfo.CurrentCulture, Resources.NoNewPackagesAvailableTooltip, this.companyName);
                    this.notify.Icon = Engineering.CommonResources.Icons.PackageManager;
                    break;
                case IconState.NewPackagesAvailable:
                    string tooltipMessage = showToolHint ? Resources.NewToolsAvailableTooltip : Resources.NewPackagesAvailableTooltip;
                    this.notify.Text = String.Format(CultureInfo.CurrentCulture, tooltipMessage, this.companyName);
                    this.notify.Icon = Engineering.CommonResources.Icons.PackageManagerNewPackages;
                    break;
                case IconState.NoConnection:
                    this.notify.Text = String.Format(CultureInfo.CurrentCulture, Resources.NoConnectionTooltip, this.companyName);
                    this.notify.Icon = Engineering.CommonResources.Icons.PackageManagerNoConnection;
                    break;
                // Disabled search reuses the no-connection icon, and its tooltip takes no company
                // name.
                case IconState.NoAutomaticSearch:
                    this.notify.Text = String.Format(CultureInfo.CurrentCulture, Resources.SearchUpdatesDisabled);
                    this.notify.Icon = Engineering.CommonResources.Icons.PackageManagerNoConnection;
                    break;
            }
        }

        /// <summary>
        /// Toggles the check mark first and then writes it to the manager, so both hold the same
        /// value.
        /// </summary>
        private void searchUpdateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.searchUpdateToolStripMenuItem.Checked = !this.searchUpdateToolStripMenuItem.Checked;
            this.DownloadManager.SearchForUpdates = this.searchUpdateToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Handler for timer ticks and the refresh entry; license data is sent on every call, even
        /// while an installation skips the check.
        /// </summary>
        private void CheckForUpdates(Object sender, EventArgs e)
        {
            // automatic install may run up to 8h (or more if packages are large) 
            // prevent all further checks until this is finished
            if (!this.installing)
            {
                this.CheckForUpdates();
            }
            LicenseDataManager.SendLicenseData();
        }

        /// <summary>
        /// Runs on the UI thread. Each exit path calls LeaveMethod exactly once: the early returns
        /// call it themselves because they skip the call after the lock.
        /// </summary>
        private void CheckForUpdates()
        {
            this.tracing.EnterMethod();
            lock (this.lockObject)
            {
                // With the timer stopped, no tick arrives while a check, modal dialog or
                // installation is still running.
                this.timer.Stop();
                bool updateAvailable = false;
                try
                {
                    // Nothing is downloaded without a connection or with search disabled; the
                    // finally block still sets the icon.
                    if (!this.DownloadManager.Connected || !this.DownloadManager.SearchForUpdates)
                    {
                        this.tracing.LeaveMethod();
                        return;
                    }
                    // A busy manager is left alone, and the next tick tries again.
                    if (this.DownloadManager.State == DownloadState.Busy)
                    {
                        this.tracing.LeaveMethod();
                        return;
                    }
                    // The state tests below run only after this hash download and read the state
                    // it leaves behind.
                    this.DownloadManager.DownloadHash();

                    // if packagemanager ist started directly it becomes only busy when the each download step (hash ... ) runs.
                    // Therefore we ignore updates if the package manager is running
                    // otherwise this will lead to a app server timeout (because the server will not respond until the update installed)
                    bool packageManagerIsRunning = Process.GetProcessesByName("PackageManager").Length > 0;

                    // Even when the state calls for a download, the icon changes only if at least
                    // one package is newer than the installed version and passes the current
                    // filter.
                    if (this.DownloadManager.State == DownloadState.DownloadPackage)
                    {
                        this.tracing.Debug("New package available");

                        List<PackageManifest> installablePackages = this.GetInstallablePackages().ToList();
                        this.tracing.Debug("{0} installable packages found", installablePackages.Count);
                        if (installablePackages.Any())
                        {
                            this.UpdateIcon(IconState.NewPackagesAvailable);
                            updateAvailable = true;

                            // The dialog appears at most once per server address until that server
                            // reports no packages again; it is modal, so the check waits here with
                            // the lock held.
                            if (!this.messageShown.Contains(this.DownloadManager.ServerAddress))
                            {
                                this.messageShown.Add(this.DownloadManager.ServerAddress);
                                this.ShowMessage(false);
                            }

                            // Automatic installation is skipped while any PackageManager process
                            // is running; otherwise it blocks until the installation finishes.
                            if (this.DownloadManager.ActualStateInstallAutomatically && !packageManagerIsRunning)
                            {
                                this.InstallNewPackages(installablePackages);
                            }
                        }

                        this.tracing.LeaveMethod();
                        return;
                    }
                    // Tool hints are consulted only when the state did not call for a package
                    // download and the customization asks for the tools state.
                    if (SystemManager.GetService<ICustomization>().PackageManager.ShowToolsState)
                    {
                        this.DownloadManager.DownloadToolHintFile();
                        if (this.DownloadManager.ToolState == ToolsState.LibrariesAvailable)
                        {
                            this.UpdateIcon(IconState.NewPackagesAvailable, true);
                            updateAvailable = true;
                            // Uses the same per-server record as the package dialog, so only one
                            // of the two dialogs appears per server until the record is cleared.
                            if (!this.messageShown.Contains(this.DownloadManager.ServerAddress))
                            {
                                this.messageShown.Add(this.DownloadManager.ServerAddress);
                                this.ShowMessage(true);
                            }
                        }
                    }
                }
                finally
                {
                    // Every path that did not flag an update, early returns included, sets the
                    // icon by the search setting: AllPackagesInstalled when search is on,
                    // NoAutomaticSearch when it is off.
                    if (!updateAvailable)
                    {
                        this.UpdateIcon(this.DownloadManager.SearchForUpdates ? IconState.AllPackagesInstalled : IconState.NoAutomaticSearch);
                    }
                    this.timer.Start();
                }
            }
            this.tracing.LeaveMethod();
        }

        private void ShowMessage(bool showToolHint)
        {
            // The dialog is modal, and the using block disposes the form once it is closed.
            using (var messageForm = new MessageForm(showToolHint))
            {
                messageForm.ShowDialog();
            }
        }

        /// <summary>
        /// Returns the server packages that are not installed, or are newer than the installed
        /// version, narrowed by the manager's current filter; an empty result resets the hash.
        /// </summary>
        private IEnumerable<PackageManifest> GetInstallablePackages()
        {
            List<PackageManifest> packages = new List<PackageManifest>();
            Engineering.IReadOnlyCollection<PackageManifest> installablePackages = null;
            PackageGroupInformation packageGroupInformation = null;
            // get serverContent
            Thread downloadServerContentThread = new Thread(() =>
            {
                this.autoResetEvent.Reset();
                // When the manager raises its completion event, this handler sets the event even
                // on failure, ending the wait with installablePackages still null; it also writes
                // serverContent.
                this.DownloadManager.DownloadContentCompleted += this.downloadManager_DownloadContentCompleted;
                // On success the callback computes the installable packages, captures the group
                // information for the filter step and releases the wait.
                this.DownloadManager.DownloadPackageDictionaryAsync((dictionary, packageGroups, success) =>
               {
                   if (success)
                   {
                       IModuleRepository moduleRepository = SystemManager.GetService<IModuleRepository>();
                       installablePackages = moduleRepository.GetInstallablePackages(dictionary);
                       packageGroupInformation = packageGroups;
                       this.autoResetEvent.Set();
                   }
               });
                WaitHandle.WaitAll(new WaitHandle[] { this.autoResetEvent });
                this.DownloadManager.DownloadContentCompleted -= this.downloadManager_DownloadContentCompleted;
            });
            // Start followed by Join makes the download synchronous, so the caller stays blocked
            // until the event is set.
            downloadServerContentThread.Start();
            downloadServerContentThread.Join();
            // A null or empty result resets the hash and returns an empty list, so CheckForUpdates
            // treats the check as having found nothing.
            if (installablePackages == null || installablePackages.Count == 0)
            {
                this.DownloadManager.ResetHash();
                return new List<PackageManifest>();
            }
            PackageDictionary installed = SystemManager.GetService<IModuleRepositoryAccess>().InstalledPackagesDictionary;
            foreach (PackageManifest installable in installablePackages)
            {
                // A package is kept when nothing is installed, the package is not installed, or
                // the installed version is older. Installed 1.2 with 1.3 offered is kept;
                // installed 1.3 with 1.3 offered is dropped.
                if (installed == null || !installed.Contains(installable) || installed.GetPackage(installable).Version < installable.Version)
                {
                    packages.Add(installable);
                }
            }
            if (packages.Count > 0)
            {
                IPackagesFilterProvider packagesFilterProvider = SystemManager.GetService<IPackagesFilterProvider>();
                // A null filter for the current id leaves the list unfiltered.
                ISelectablePackagesFilter selectablePackagesFilter = packagesFilterProvider.GetPackagesFilter(this.DownloadManager.CurrentPackagesFilterId);
                if (selectablePackagesFilter != null)
                {
                    packages = new List<PackageManifest>(packagesFilterProvider.FilterPackages(selectablePackagesFilter, packages, packageGroupInformation));
                }
            }
            return packages;
        }

        /// <summary>
        /// Runs DoInstall on its own thread but joins it, so the caller waits for the whole
        /// installation with the timer stopped.
        /// </summary>
        private void InstallNewPackages(IEnumerable<PackageManifest> packagesToInstall)
        {
            this.timer.Stop();
            Thread installThread = new Thread(() =>
            {
                this.DoInstall(packagesToInstall);
            });
            installThread.Start();
            installThread.Join();
            this.timer.Start();
        }

        /// <summary>
        /// Downloads the dictionary again, rechecks which of the given packages still need
        /// installing, then downloads and installs them one at a time. Registration is paired with
        /// unregistration in finally, and exceptions are only traced.
        /// </summary>
        private void DoInstall(IEnumerable<PackageManifest> installablePackages)
        {
            this.tracing.EnterMethod(installablePackages);
            PackageUtilities.RegisterInstallation();
            try
            {
                this.installing = true;
                // download content (again)
                this.serverContent = null;
                // serverContent was just cleared, so a failed download leaves it null and the test
                // below returns early; the handler sets the event in either case.
                this.autoResetEvent.Reset();
                this.DownloadManager.DownloadContentCompleted += this.downloadManager_DownloadContentCompleted;
                this.DownloadManager.DownloadPackageDictionaryAsync();
                WaitHandle.WaitAll(new WaitHandle[] { this.autoResetEvent });
                this.DownloadManager.DownloadContentCompleted -= this.downloadManager_DownloadContentCompleted;
                if ((this.serverContent == null) || (this.serverContent.PackageManifests.Count() == 0))
                {
                    this.DownloadManager.ResetHash();
                    this.tracing.LeaveMethod();
                    return;
                }

                // get installable packages
                PackageDictionary installed = SystemManager.GetService<IModuleRepositoryAccess>().InstalledPackagesDictionary;
                List<PackageManifest> packages = new List<PackageManifest>();
                // Repeats the installed-version test from GetInstallablePackages against the
                // installed dictionary as it is now.
                foreach (PackageManifest installable in installablePackages)
                {
                    if (installed == null || !installed.Contains(installable) || installed.GetPackage(installable).Version < installable.Version)
                    {
                        packages.Add(installable);
                    }
                }
                if (packages.Count == 0)
                {
                    this.DownloadManager.ResetHash();
                    this.tracing.LeaveMethod();
                    return;
                }

                // download packages
                this.DownloadManager.DownloadCompleted += this.downloadManager_DownloadCompleted;
                // Each download is awaited before the next starts;
                // downloadManager_DownloadCompleted installs the file and sets the event, and the
                // auto-reset event releases exactly one wait per package.
                foreach (PackageManifest package in packages)
                {
                    this.DownloadManager.DownloadPackage(this.serverContent, package, this.DownloadManager.TempFolder);
                    WaitHandle.WaitAll(new WaitHandle[] { this.autoResetEvent });
                }
                this.DownloadManager.DownloadCompleted -= this.downloadManager_DownloadCompleted;

                // all new packages installed?
                Engineering.IReadOnlyCollection<PackageManifest> newInstallablePackages = SystemManager.GetService<IModuleRepository>().GetInstallablePackages(this.serverContent);
                // The hash is reset only when the repository reports nothing more to install from
                // the downloaded dictionary.
                if (newInstallablePackages == null || newInstallablePackages.Count == 0)
                {
                    this.DownloadManager.ResetHash();
                }
            }
            catch (Exception ex)
            {
                this.tracing.Exception("Automtic installation of updates failed.", ex);
            }
            finally
            {
                PackageUtilities.UnregisterInstallation();
                this.installing = false;
            }
            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Installs the downloaded file only when the download had no error, then deletes it; the
        /// nested finally sets the event even if installing or deleting throws, so the loop in
        /// DoInstall is released in those cases too.
        /// </summary>
        private void downloadManager_DownloadCompleted(object sender, DownloadEventArgs e)
        {
            try
            {
                IModuleRepository moduleRepository = SystemManager.GetService<IModuleRepository>();
                if (e.Error == null)
                {
                    moduleRepository.InstallPackage(e.DownloadedFile, e.ServerAddress);
                }
            }
            finally
            {
                try
                {
                    if (e.DownloadedFile.Exists)
                    {
                        e.DownloadedFile.Delete();
                    }
                }
                finally
                {
                    this.autoResetEvent.Set();
                }
            }
        }

        /// <summary>
        /// Stores the dictionary only on success but always sets the event, so waiters are released
        /// on failure as well.
        /// </summary>
        private void downloadManager_DownloadContentCompleted(object sender, DownloadContentEventArgs e)
        {
            if (e.Success)
            {
                this.serverContent = e.Dictionary;
            }
            this.autoResetEvent.Set();
        }

        /// <summary>
        /// Starts PackageManager.exe from the running executable's folder; GetDirectoryName returns
        /// null for a root path, and then nothing starts.
        /// </summary>
        private static void StartPackageManager()
        {
            string packageManagerFolder = Path.GetDirectoryName(Application.ExecutablePath);
            if (packageManagerFolder == null)
            {
                return;
            }
            Process.Start(Path.Combine(packageManagerFolder, @"PackageManager.exe"));
        }

        private static void packageManagerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StartPackageManager();
        }

        private static void notify_DoubleClick(object sender, EventArgs e)
        {
            StartPackageManager();
        }

        /// <summary>
        /// Dispose removes the icon and stops the timer before the message loop ends.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Dispose();
            Application.Exit();
        }

        /// <summary>
        /// Resolved from SystemManager on first use and cached in the field afterwards.
        /// </summary>
        private IDownloadManager DownloadManager
        {
            get
            {
                return this.downloadManager ?? (this.downloadManager = SystemManager.GetService<IDownloadManager>());
            }
        }

        /// <summary>
        /// Repeated calls return at once because the flag is set after the first disposal.
        /// </summary>
        public void Dispose()
        {
            if (this.isDisposing)
            {
                return;
            }
            this.notify.Dispose();
            this.contextmenu.Dispose();
            this.timer.Dispose();
            this.autoResetEvent.Close();
            this.isDisposing = true;
        }
        #endregion
    }
}
