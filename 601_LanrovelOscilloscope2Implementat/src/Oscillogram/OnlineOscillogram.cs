/*
 * Keeps a snapshot of the record settings so they can be put back after they were changed.
 * BackupSetup copies the current settings into a private RecordSettings object and publishes that
 * same object as RecordSetup. RestoreSetup writes its sample rate, time base, a clone of its
 * trigger and its maximum value count back through the base class setters, so each raises
 * PropertyChanged. RestoreSetup does nothing until BackupSetup has run once.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// The oscillogram of the connected device; its settings can be backed up before an upload and restored after.
    /// </summary>
    internal class OnlineOscillogram : Oscillogram, IOnlineOscillogram
    {
        /// <summary>
        /// Null until the first BackupSetup; each later backup replaces it.
        /// </summary>
        private RecordSettings _backup;

        public OnlineOscillogram(IChannelCollection channels) : base(channels)
        {
        }

        public IOscillogramSettings RecordSetup { get; private set; }

        public bool IsChangedByUser { get; set; }

        public void BackupSetup()
        {
            _backup = new RecordSettings(this);
            RecordSetup = _backup;
        }

        public void RestoreSetup()
        {
            if (_backup == null)
            {
                return;
            }

            SampleRate = _backup.SampleRate;
            TimeBase = _backup.TimeBase;
            // Cloned again so the restored trigger is a new object, and changing it leaves the one
            // in the backup as it was for a later restore.
            Trigger = _backup.Trigger?.Clone();
            ValueCountMax = _backup.ValueCountMax;
        }

        /// <summary>
        /// A copy of the record settings of an oscillogram.
        /// </summary>
        private sealed class RecordSettings : IOscillogramSettings
        {
            /// <summary>
            /// Copies the values once; TimeBaseMax and ValueCount are get-only here, so they stay
            /// at what the source computed at backup time.
            /// </summary>
            public RecordSettings(IOscillogramSettings settings)
            {
                SampleRate = settings.SampleRate;
                TimeBase = settings.TimeBase;
                Trigger = settings.Trigger?.Clone();
                TimeBaseMax = settings.TimeBaseMax;
                ValueCount = settings.ValueCount;
                ValueCountMax = settings.ValueCountMax;
                IsUploaded = settings.IsUploaded;
                UploadTime = settings.UploadTime;
            }

            public ulong SampleRate { get; set; }
            public ulong TimeBase { get; set; }
            public ITrigger Trigger { get; set; }
            public ulong TimeBaseMax { get; }
            public uint ValueCount { get; }
            public uint ValueCountMax { get; set; }
            public bool IsUploaded { get; set; }
            public System.DateTime UploadTime { get; set; }
        }
    }
}
