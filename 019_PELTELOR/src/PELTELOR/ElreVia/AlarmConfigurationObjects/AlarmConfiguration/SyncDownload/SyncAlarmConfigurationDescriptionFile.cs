/*
 * Presents the alarm configuration description file as one entry of the online file sync. The
 * entry takes its name from the wrapped description file, targets the runtime path "$alarms$", is
 * marked as a dynamic stream and is transferred before login. Tag returns the wrapped
 * AlarmConfigurationDescriptionFile, so the handler of this entry can reach the configuration to
 * produce the content.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmConfiguration.SyncDownload
{
    using System;
    using PELTELOR.ElreVia.Core.Online;

    internal sealed class SyncAlarmConfigurationDescriptionFile : ISyncOnlineFile
    {
        private ISyncOnlineFileProvider _provider;
        /// <summary>
        /// The Guid.Empty initializers are always overwritten by the constructor.
        /// </summary>
        private Guid _gdDevice = Guid.Empty;
        private Guid _gdApplication = Guid.Empty;
        private AlarmConfigurationDescriptionFile _alarmConfigurationDescriptionFile;

        internal SyncAlarmConfigurationDescriptionFile(
            ISyncOnlineFileProvider provider,
            Guid gdDevice,
            Guid gdApplication,
            AlarmConfigurationDescriptionFile alarmConfigurationDescriptionFile)
        {
            this._provider = provider;
            this._gdDevice = gdDevice;
            this._gdApplication = gdApplication;
            this._alarmConfigurationDescriptionFile = alarmConfigurationDescriptionFile;
        }

        public ISyncOnlineFileProvider Provider {
            get { return this._provider; }
        }

        public string Name {
            get { return this._alarmConfigurationDescriptionFile.FileName; }
        }

        /// <summary>
        /// No separate runtime file name is given; only the name from the wrapped file is reported.
        /// </summary>
        public string RtsFileName {
            get { return string.Empty; }
        }

        public string Description {
            get { return Strings.DownloadAlarmConfigurationDescription_SyncFileDescription; }
        }

        public string RtsFilePath {
            get { return "$alarms$"; }
        }

        /// <summary>
        /// Empty because there is no host-side file; the content is produced as a dynamic stream.
        /// </summary>
        public string HostFilePath {
            get { return string.Empty; }
        }

        public Guid DeviceObject {
            get { return this._gdDevice; }
        }

        public Guid Application {
            get { return this._gdApplication; }
        }

        public bool IsDynamicStream {
            get { return true; }
        }

        public SyncOnlineFileTiming Timing {
            get { return SyncOnlineFileTiming.BeforeLogin; }
        }

        public object Tag {
            get { return this._alarmConfigurationDescriptionFile; }
        }
    }
}
