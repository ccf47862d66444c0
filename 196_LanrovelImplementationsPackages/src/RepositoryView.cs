/*
 * Locates, loads and repairs the package dictionary view. LoadView reads the XML file found by
 * PackageDictionaryViewFile. When reading fails, it asks the user whether to fetch the file again,
 * downloads it on a worker thread, copies it into the global installation folder and reads that
 * copy. The download result reaches the caller from the DownloadCompleted handler through the
 * downloadedViewFile field. SetPackageDictionary fills a view with package manifests and lets each
 * package's strategy adjust its nodes.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageDictionaries.DictionaryView;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Implementations.Packages.Properties;
using Lanrovel.SystemManagement.Utilities;

namespace Lanrovel.Implementations.Packages
{
    [Component]
    internal class RepositoryView : IRepositoryView
    {
        /// <summary>
        /// Services are resolved once, when the component is constructed, and kept for its
        /// lifetime.
        /// </summary>
        private readonly IModuleRepository moduleRepository = Engineering.SystemManager.GetService<IModuleRepository>();
        private readonly IPackageRepository packageRepository = Engineering.SystemManager.GetService<IPackageRepository>();
        private readonly ICustomization customization = Engineering.SystemManager.GetService<ICustomization>();
        private readonly IDownloadManager downloadManager = Engineering.SystemManager.GetService<IDownloadManager>();
        /// <summary>
        /// Written by the DownloadCompleted handler and returned by DownloadPackageDictionary; it
        /// is never cleared, so it keeps the last successfully downloaded file.
        /// </summary>
        private FileInfo downloadedViewFile;

        public FileInfo PackageDictionaryViewFile
        {
            get
            {
                // The global installation folder takes precedence, and the copy next to this
                // assembly is only a fallback. The returned FileInfo may still point to a missing
                // file, which LoadView turns into null.
                var viewFile = moduleRepository.GlobalInstallationFolder.AddFileName("PackageDictionaryView.xml");

                if (!viewFile.Exists)
                {
                    var path = Path.GetDirectoryName(Assembly.GetAssembly(typeof(RepositoryView)).Location);
                    if (path != null)
                    {
                        viewFile = new FileInfo(Path.Combine(path, "PackageDictionaryView.xml"));
                    }
                }

                return viewFile;
            }
        }

        public PackageDictionaryView CreateView()
        {
            return new PackageDictionaryView(Resources.Packages, CultureSettings.Language);
        }

        public PackageDictionaryView LoadView()
        {
            return LoadView(PackageDictionaryViewFile);
        }
        public PackageDictionaryView LoadView(FileInfo dictionaryViewFile)
        {
            // A missing file yields null without any prompt; only unreadable content starts the
            // download recovery.
            if (dictionaryViewFile == null || !dictionaryViewFile.Exists)
            {
                return null;
            }

            PackageDictionaryView packageDictionaryView;

            try
            {
                packageDictionaryView = PackageDictionaryViewReader.Read(dictionaryViewFile, Resources.Packages, CultureSettings.Language);
            }
            catch (System.Xml.XmlException)
            {
                // Malformed XML starts the interactive recovery, which may itself return null.
                packageDictionaryView = GetPackageDictionaryView();
            }
            catch (Exception e)
            {
                // A FileNotFoundException, for example when the file disappears between the Exists
                // check and the read, returns null; every other failure goes to the recovery path.
                if (e is FileNotFoundException)
                {
                    return null;
                }
                packageDictionaryView = GetPackageDictionaryView();
            }

            return packageDictionaryView;
        }

        public void SetPackageDictionary(PackageDictionaryView view, IReadOnlyCollection<PackageManifest> packages)
        {
            // A null view is skipped, but the packages are still enumerated, so a null packages
            // collection throws at the foreach.
            view?.Update(packages);
            foreach (var p in packages)
            {
                var strategy = PackageStrategyManager.GetStrategy(p);
                // Packages without a strategy keep the nodes produced by Update.
                if (strategy != null && view != null)
                {
                    // Each strategy receives a read-only wrapper around the package's node path in
                    // the view.
                    strategy.UpdateViewNodes(p, new ReadOnlyCollection<ViewNode>(view.GetViewNodesPath(p)));
                }
            }
        }

        /// <summary>
        /// Declining the prompt exits the application, a missing connection shows an error, and a
        /// failed download returns null. Otherwise the downloaded file replaces the view in the
        /// global installation folder and is read from there.
        /// </summary>
        private PackageDictionaryView GetPackageDictionaryView()
        {
            if (System.Windows.Forms.MessageBox.Show(Resources.MissingFilesMessageBoxMessage, Resources.MissingFilesMessageBoxTitle, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) != System.Windows.Forms.DialogResult.Yes)
            {
                System.Windows.Forms.Application.Exit();
                return null;
            }

            var filePathUpdated = DownloadPackageDictionary(out var isDownloadManagerConnected);
            if (!isDownloadManagerConnected)
            {
                System.Windows.Forms.MessageBox.Show(customization.ReplaceProductNames(Resources.ConnectionFailed), Resources.LanrovelUpdateTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return null;
            }

            if (filePathUpdated == null)
            {
                return null;
            }

            var viewPath = moduleRepository.GlobalInstallationFolder.AddFileName(packageRepository.DictionaryViewFileName);
			// The read-only flag is cleared first, because File.Copy cannot overwrite a read-only
			// target.
			if (File.Exists(viewPath.FullName))
            {
				if ((viewPath.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					viewPath.Attributes = viewPath.Attributes & ~FileAttributes.ReadOnly;
				}
				File.Copy(filePathUpdated.FullName, viewPath.FullName, true);
            }
            else
            {
                // An empty file is created and closed at once, and the download is copied over it
                // only if the creation left a file in place.
                using (var fs = viewPath.Create())
                {
                }
				if(File.Exists(viewPath.FullName)) {
					File.Copy(filePathUpdated.FullName, viewPath.FullName, true);
				}
            }

            // An XML error while reading the copied file is not caught here and reaches the caller
            // of LoadView.
            return PackageDictionaryViewReader.Read(viewPath, Resources.Packages, CultureSettings.Language);
        }

        private FileInfo DownloadPackageDictionary(out bool isDownloadManagerConnected)
        {
            isDownloadManagerConnected = true;

            if (!downloadManager.Connected)
            {
                isDownloadManagerConnected = false;
                return null;
            }

            try
            {
                // The download runs on a separate thread, and Join blocks the caller until that
                // thread finishes. The catch covers only starting and joining, because exceptions
                // inside DownloadPackageDictionaryView arise on the other thread.
                var thread = new Thread(DownloadPackageDictionaryView);
                thread.Start();
                thread.Join();
            }
            catch
            {
                return null;
            }

            return downloadedViewFile;
        }

        private void DownloadPackageDictionaryView()
        {
            // The handler stays attached only for the duration of the DownloadFileAsync call and
            // is removed in finally even when the call throws.
            downloadManager.DownloadCompleted += downloadManager_DownloadViewCompleted;

            try
            {
                downloadManager.DownloadFileAsync(packageRepository.DictionaryViewFileName);
            }
            finally
            {
                downloadManager.DownloadCompleted -= downloadManager_DownloadViewCompleted;
            }
        }

        private void downloadManager_DownloadViewCompleted(object sender, DownloadEventArgs e)
        {
            // Only an error-free download whose file exists is kept; otherwise the field keeps its
            // earlier value.
            if (e.Error == null && e.DownloadedFile.Exists)
            {
                downloadedViewFile = e.DownloadedFile;
            }
        }
    }
}
