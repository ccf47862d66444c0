/*
 * Wraps an ImageFile as one entry in a controller file synchronisation list, pointing back to the
 * provider that created it and holding the device and application GUIDs it was created for. Most
 * values are fixed. The file goes to the "$visu$" runtime path under the image's short file name,
 * is sent before connecting, and is read as a dynamic stream. The ImageFile itself is exposed as
 * Tag so the provider can load its content later.
 */
using System;

using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass.SyncDownload
{
    /// <summary>
    /// Class which represents a image file to transmit to a controller.
    /// </summary>
    internal sealed class SyncImage : ISyncOnlineFile
    {
        private ISyncOnlineFileProvider _provider = null;

        private ImageFile _imageFile;

        private Guid _gdDevice = Guid.Empty;
        private Guid _gdApplication = Guid.Empty;

        internal SyncImage(ISyncOnlineFileProvider provider, Guid gdDevice, Guid gdApplication, ImageFile imageFile)
        {
            _provider = provider;
            _gdDevice = gdDevice;
            _gdApplication = gdApplication;
            _imageFile = imageFile;
        }

        #region ISyncOnlineFile Members

        public ISyncOnlineFileProvider Provider
        {
            get { return _provider; }
        }

        public string Name
        {
            get { return _imageFile.FileName; }
        }

        public string RtsFileName
        {
            get { return string.Empty; }
        }

        public string Description
        {
            get { return Strings.DownloadImage_SyncFileDescription; }
        }

        public string RtsFilePath
        {
            get { return "$visu$"; }
        }

        public string HostFilePath
        {
            get { return string.Empty; }
        }

        public Guid DeviceObject
        {
            get { return _gdDevice; }
        }

        public Guid Application
        {
            get { return _gdApplication; }
        }

        public bool IsDynamicStream
        {
            // A dynamic stream has no host file, which is why HostFilePath is empty. The providers
            // in this code return null from GetFileStream and deliver content through GetStream.
            get { return true; }
        }

        public SyncOnlineFileTiming Timing
        {
            get { return SyncOnlineFileTiming.BeforeConnect; }
        }

        /// <summary>
        /// SyncImageProvider.GetStream casts this back to ImageFile to read the bytes and, if the
        /// file is missing, to name the referencing alarm class in its error message.
        /// </summary>
        public object Tag
        {
            get { return _imageFile; }
        }

        #endregion
    }
}
