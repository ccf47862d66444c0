namespace PELTELOR.ElreVia.TextList.SyncDownload
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// The download of the text lists of an application: Download collects one file per text list
    /// (TextListDownloadFilesCollector) and hands each one to DownloadStream, which the online,
    /// offline and synchronized variants below implement.
    /// </summary>
    internal abstract class TextListDownloadBase : IDisposable
    {
        /// <summary>
        /// The type guid of the text-list properties (TextListPropertiesObject) of a meta object.
        /// </summary>
        internal static readonly Guid TextListObjectProperty = TextListPropertiesObject.TypeGuid;

        private readonly IMetaObjectStub _mosApplication;

        protected TextListDownloadBase(IMetaObjectStub mosApp)
        {
            _mosApplication = mosApp;
        }

        /// <summary>
        /// The device that holds the application; Guid.Empty if none does.
        /// </summary>
        internal Guid DeviceGuid
        {
            get
            {
                IMetaObjectStub mosDevice = APEnvironment.CreateObjectMgrUtilities().FindOwningObject(_mosApplication.ProjectHandle, _mosApplication.ObjectGuid, typeof(IDeviceObject));
                return mosDevice != null ? mosDevice.ObjectGuid : Guid.Empty;
            }
        }

        /// <summary>
        /// Downloads the text list files of the application one after another. Stops at the first
        /// file that fails or is aborted; the collected streams are disposed in any case.
        /// </summary>
        internal virtual void Download()
        {
            List<MemoryDataFile> memoryDataFiles = new List<MemoryDataFile>();
            IProgressCallback cb = APEnvironment.Engine.StartLengthyOperation();
            try
            {
                new TextListDownloadFilesCollector(_mosApplication).CollectTextListDownloadFiles(new List<string>(), memoryDataFiles);
                foreach (MemoryDataFile memoryDataFile in memoryDataFiles)
                {
                    memoryDataFile.Stream.Position = 0;
                    bool bAborted;
                    if (!DownloadStream(cb, memoryDataFile.Stream, memoryDataFile.FileName, memoryDataFile.FileName, null, out bAborted) || bAborted)
                    {
                        break;
                    }
                }
            }
            finally
            {
                foreach (MemoryDataFile memoryDataFile in memoryDataFiles)
                {
                    memoryDataFile.Stream.Dispose();
                }
                cb.Finish();
            }
        }

        /// <summary>
        /// Transfers one text list file; false if it failed, bAborted if the user aborted it.
        /// </summary>
        protected abstract bool DownloadStream(IProgressCallback cb, Stream downloadStream, string stLocalFileName, string stTargetFileName, ISyncOnlineFileFactory optFileFactory, out bool bAborted);

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// A text list file made in memory: its file name and its content.
        /// </summary>
        internal sealed class MemoryDataFile
        {
            internal MemoryDataFile(string stFileName, Stream stream)
            {
                FileName = stFileName;
                Stream = stream;
            }

            internal string FileName { get; }

            internal Stream Stream { get; }
        }

        /// <summary>
        /// A download with no device connected: the files are written or handed on, not sent.
        /// </summary>
        internal abstract class TextListDownloadOfflineBase : TextListDownloadBase
        {
            internal TextListDownloadOfflineBase(IMetaObjectStub mosApp)
                : base(mosApp)
            {
            }
        }

        /// <summary>
        /// A download to the connected device of the application.
        /// </summary>
        internal abstract class TextListDownloadOnlineBase : TextListDownloadBase
        {
            internal TextListDownloadOnlineBase(IMetaObjectStub mosApp)
                : base(mosApp)
            {
            }

            /// <summary>
            /// Tells the visualization clients of the application on the device to reload their
            /// texts (the device's notify service, the application name as ASCII).
            /// </summary>
            internal static void SendInvalidateClients(IOnlineDevice3 onlineDevice, string stApplicationName)
            {
                var service = onlineDevice.CreateService(4L, 16);
                var appNameTagWriter = service.AddDataTag(1, ContentAlignment.Align40);
                appNameTagWriter.Write(stApplicationName, System.Text.Encoding.ASCII);
                appNameTagWriter.AlignWithFillByte(0);
                var reloadSettingsTagWriter = service.AddDataTag(2, ContentAlignment.Align40);
                reloadSettingsTagWriter.Write(3u);
                onlineDevice.ExecuteService(service);
            }
        }

        /// <summary>
        /// The synchronized file transfer of an online download: each file goes to the provider,
        /// which sends it with the application.
        /// </summary>
        internal sealed class TextListDownloadSyncOnline : TextListDownloadOnlineBase
        {
            private readonly ITextListDownloadProcessor _processor;

            internal TextListDownloadSyncOnline(IMetaObjectStub mosApp, ITextListDownloadProcessor processor)
                : base(mosApp)
            {
                _processor = processor;
            }

            protected override bool DownloadStream(IProgressCallback cb, Stream downloadStream, string stLocalFileName, string stTargetFileName, ISyncOnlineFileFactory optFileFactory, out bool bAborted)
            {
                return _processor.ProcessStream(cb, downloadStream, stLocalFileName, stTargetFileName, optFileFactory, out bAborted);
            }
        }

        /// <summary>
        /// The synchronized file transfer of an offline download (a boot application): each file
        /// goes to the provider.
        /// </summary>
        internal sealed class TextListDownloadSyncOffline : TextListDownloadOfflineBase
        {
            private readonly ITextListDownloadProcessor _processor;

            internal TextListDownloadSyncOffline(IMetaObjectStub mosApp, ITextListDownloadProcessor processor)
                : base(mosApp)
            {
                _processor = processor;
            }

            protected override bool DownloadStream(IProgressCallback cb, Stream downloadStream, string stLocalFileName, string stTargetFileName, ISyncOnlineFileFactory optFileFactory, out bool bAborted)
            {
                return _processor.ProcessStream(cb, downloadStream, stLocalFileName, stTargetFileName, optFileFactory, out bAborted);
            }
        }
    }
}
