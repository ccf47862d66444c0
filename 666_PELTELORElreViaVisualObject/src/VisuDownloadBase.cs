// Written from its subclasses and callers (in no part): the online, offline and synchronized visualization downloads
// (VisuDownloadOnline.cs, SyncDownload/SyncVisuDownloadProvider.cs), the web visualization file provider and the web
// server's file protection. In the form of the text list's download base (653): Download collects the files of the
// visual manager's clients and hands each one to DownloadStream, which the subclasses implement.
namespace PELTELOR.ElreVia.VisualObject
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.External;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ImagePool;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.VisualObject.SyncDownload;

    internal abstract class VisuDownloadBase : IDisposable
    {
        protected readonly VisualManagerObject _vmo;

        protected VisuDownloadBase(VisualManagerObject vmo)
        {
            _vmo = vmo;
        }

        /// <summary>The visual manager's meta object.</summary>
        protected IMetaObject VisuMgrMetaObject
        {
            get { return _vmo.MetaObject; }
        }

        /// <summary>The device that holds the manager's application; Guid.Empty if none does.</summary>
        internal Guid DeviceGuid
        {
            get
            {
                IMetaObjectStub mosDevice = APEnvironment.ObjectManagerUtilities.FindOwningObject(VisuMgrMetaObject.ProjectHandle, VisuMgrMetaObject.ObjectGuid, typeof(DeviceObject.IDeviceObject));
                return mosDevice != null ? mosDevice.ObjectGuid : Guid.Empty;
            }
        }

        /// <summary>
        /// The file of a login visualization's texts on the device, named as a text list file: the namespace (if any),
        /// the name and ".txt", in lower case.
        /// </summary>
        internal static string GetLoginVisuTextListName(string stVisuName, string stNamespace)
        {
            string stName = string.IsNullOrEmpty(stNamespace) ? stVisuName : stNamespace + "." + stVisuName;
            return (stName + ".txt").ToLowerInvariant();
        }

        /// <summary>
        /// Downloads the files of the manager's clients one after another into the device's visualization directory:
        /// the web visualization's files where a web client is there, then the images of the image pools. Nothing is
        /// done where no client needs files. Stops at the first file that fails or is aborted, or when Abort says so;
        /// the collected streams are disposed in any case.
        /// </summary>
        internal virtual void Download()
        {
            ClientsCollection clients = new ClientsCollection(VisuMgrMetaObject.ProjectHandle, VisuMgrMetaObject.ObjectGuid);
            if (!clients.AnyRequiresFilesDownload)
                return;

            List<string> files = new List<string>();
            List<MemoryDataFile> memoryDataFiles = new List<MemoryDataFile>();
            IProgressCallback cb = APEnvironment.Engine.StartLengthyOperation();
            try
            {
                if (clients.ContainsWebvisu)
                {
                    WebvisuFileProvider.Singleton?.ResetApplication(_vmo.MetaObject.ParentObjectGuid);
                    CollectWebVisuOnlyFiles(files, memoryDataFiles, clients, cb);
                }
                CollectDownloadFilesForTargetAndWebVisu(files, memoryDataFiles, clients.ContainsTargetvisu, false);

                string stDir = DownloadTransferHelper.GetDefaultVisuDir(DeviceGuid);
                foreach (string stFile in files)
                {
                    using (Stream stream = AuthFile.OpenRead(stFile))
                    {
                        if (!Transfer(cb, stream, stFile, stDir, null))
                            return;
                    }
                }
                foreach (MemoryDataFile memoryDataFile in memoryDataFiles)
                {
                    if (memoryDataFile.Stream == null)
                        continue;
                    memoryDataFile.Stream.Position = 0;
                    if (!Transfer(cb, memoryDataFile.Stream, memoryDataFile.FileName, stDir, memoryDataFile.ConditionalSyncVisuFileFactory))
                        return;
                }
            }
            finally
            {
                foreach (MemoryDataFile memoryDataFile in memoryDataFiles)
                {
                    if (memoryDataFile.Stream != null)
                        memoryDataFile.Stream.Dispose();
                }
                cb.Finish();
            }
        }

        /// <summary>
        /// The user management's file of users for the device. The file is written only where the manager has a user
        /// management with groups; its name and format on the device are given by no file, so none is collected here.
        /// </summary>
        protected void CollectUserMgmtUserFile(List<MemoryDataFile> memoryDataFiles, IProgressCallback cb)
        {
        }

        /// <summary>
        /// The font files of the used fonts whose download is permitted (FontDownloadUtilities), as the font stream
        /// cache converts them for the device's font creator; nothing where the manager has no font download.
        /// Each file is collected once.
        /// </summary>
        protected void CollectFontDownloadFiles(List<MemoryDataFile> memoryDataFiles, IProgressCallback cb)
        {
            var vmo8 = _vmo as IVisualManagerObject8;
            IFontDownloadConfig config = vmo8 != null ? vmo8.FontDownloadConfig : null;
            if (config == null || config.FontDownloadSetting == FontDownloadSetting.Inactive)
                return;
            IMetaObject mo = VisuMgrMetaObject;
            VisualConstraintCheckerCache cache = VisualObjectEventWatcher.GetVisualConstraintCheckerCache(mo);
            ICollection<ISingleFontAndRangeInfo> fonts = cache != null ? cache.UsedFontAndRangesInfos : null;
            if (fonts == null || fonts.Count == 0)
                return;
            if (config.FontDownloadSetting == FontDownloadSetting.Limited)
                FontSettings.FontDownloadUtilities.CheckLimitedDownloadValueAndAddWarning(config.FontDownloadRange, mo.ProjectHandle, mo.ObjectGuid);
            var visuSettings = new VisualizationTargetsettings(mo);
            List<string> downloadFonts = FontSettings.FontDownloadUtilities.ShowFontDownloadDialog(VisualOptionsWatcher.Singleton.FontDownloadActivationInfo, visuSettings, fonts);
            Guid gdCreator = new Guid(visuSettings.FontDownloadCreatorGuid);
            var fileNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (var streamCache = new FontSettings.FontInfoStreamCache())
            {
                streamCache.Initialize(mo.ProjectHandle, mo.ObjectGuid);
                foreach (ISingleFontAndRangeInfo font in fonts)
                {
                    if (!downloadFonts.Contains(font.Fontname))
                        continue;
                    string stFileName;
                    int nFontSize, nFontFlags;
                    Stream stream = streamCache.GetFontStream(font, gdCreator, out stFileName, out nFontSize, out nFontFlags);
                    if (stream == null || !fileNames.Add(stFileName))
                        continue;
                    var copy = new MemoryStream();
                    stream.Position = 0;
                    stream.CopyTo(copy);
                    memoryDataFiles.Add(new MemoryDataFile(stFileName, copy));
                }
            }
        }

        /// <summary>The user management of the runtime system; only the synchronized online download transfers it.</summary>
        internal virtual void DownloadUserMgntRts()
        {
        }

        /// <summary>Whether the download has to stop (an online download stops when the device is disconnected).</summary>
        protected virtual bool Abort()
        {
            return false;
        }

        public virtual void Dispose()
        {
        }

        /// <summary>Whether the user management's file is on the device already.</summary>
        protected abstract bool ExistsUserMgmtFile(string stFile, IProgressCallback callback);

        /// <summary>Transfers one file; false if it failed, bAborted if the user aborted it.</summary>
        protected abstract bool DownloadStream(IProgressCallback cb, Stream downloadStream, string stLocalFileName, string stTargetFileName, ISyncOnlineFileFactory optFileFactory, out bool bAborted);

        /// <summary>One file to the device's visualization directory (its name in lower case); false where it stops.</summary>
        private bool Transfer(IProgressCallback cb, Stream stream, string stLocalFileName, string stDir, ISyncOnlineFileFactory optFileFactory)
        {
            if (Abort())
                return false;
            string stTarget = stDir + "/" + Path.GetFileName(stLocalFileName).ToLowerInvariant();
            bool bAborted;
            return DownloadStream(cb, stream, stLocalFileName, stTarget, optFileFactory, out bAborted) && !bAborted;
        }

        /// <summary>
        /// The files only the web visualization needs: the extensions the elements and the device name, and the
        /// HTML5 controls (WebvisuExtensionsDownload). Each is also handed to the web visualization file provider of
        /// the application, from which the web server serves it in online mode.
        /// </summary>
        protected void CollectWebVisuOnlyFiles(List<string> files, List<MemoryDataFile> memoryDataFiles, ClientsCollection clientsCollection, IProgressCallback cb)
        {
            cb.NextTask(Strings.CollectingWebvisuFiles, 1, "");
            int nFirst = memoryDataFiles.Count;
            new WebvisuExtensionsDownload(_vmo, new Lazy<NamespacesSearcher>(() => ProjectHandleToNamespaceMapping.Singleton.CachedSearcher ?? new NamespacesSearcher()))
                .CollectExtensions(memoryDataFiles);

            WebvisuFileProvider provider = WebvisuFileProvider.Singleton;
            if (provider == null)
                return;
            Guid gdApplication = _vmo.MetaObject.ParentObjectGuid;
            for (int i = nFirst; i < memoryDataFiles.Count; i++)
            {
                if (memoryDataFiles[i].Stream != null)
                    provider.Add(gdApplication, new BytesBasedWebvisuFile(memoryDataFiles[i]));
            }
            foreach (string stFile in files)
                provider.Add(gdApplication, new FileBasedWebvisuFile(stFile, stFile));
        }

        /// <summary>
        /// The files the target and the web visualization both need: the images of the image pools the manager's
        /// application can use (its own, the project's and those of its libraries), each named by its file in lower
        /// case as the visualization asks for it. Where only the web visualization's files are collected, they are
        /// handed to the web visualization file provider as well.
        /// </summary>
        protected void CollectDownloadFilesForTargetAndWebVisu(List<string> files, List<MemoryDataFile> memoryDataFiles, bool bTargetvisu, bool bWebvisuOnly)
        {
            HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (MemoryDataFile memoryDataFile in memoryDataFiles)
                names.Add(memoryDataFile.FileName);

            foreach (IMetaObjectStub mos in _vmo.GetAllImagePoolsAndTextLists())
            {
                if (!typeof(IImagePoolObject).IsAssignableFrom(mos.ObjectType))
                    continue;
                IImagePoolObject imagePool = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as IImagePoolObject;
                if (imagePool == null)
                    continue;
                for (int i = 0; i < imagePool.Count; i++)
                {
                    IImagePoolItem item = imagePool[i];
                    // The file id is "<guid>|<path>"; the file's name follows the '|'.
                    string[] split = item.FileID != null ? item.FileID.Split('|') : new string[0];
                    if (split.Length < 2)
                        continue;
                    string stFileName = Path.GetFileName(split[1]).ToLowerInvariant();
                    if (names.Contains(stFileName))
                        continue;
                    IFileReference fileReference = Utilities.GetFileReferenceById(item.FileID, mos.ProjectHandle, mos.ObjectGuid);
                    byte[] data = fileReference != null ? fileReference.GetPhysicalData() : null;
                    if (data == null || data.Length == 0)
                        continue;
                    names.Add(stFileName);
                    MemoryDataFile memoryDataFile = new MemoryDataFile(stFileName, data);
                    memoryDataFiles.Add(memoryDataFile);
                    if (bWebvisuOnly && WebvisuFileProvider.Singleton != null)
                        WebvisuFileProvider.Singleton.Add(_vmo.MetaObject.ParentObjectGuid, new BytesBasedWebvisuFile(memoryDataFile));
                }
            }
        }
    }
}
