/*
 * Holds the settings of one oscillogram recording as plain auto-properties, with no validation or
 * change notification. These cover the sample rate, the time base and its limits, the trigger, the
 * value counts and the upload state.
 */
using System;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// An oscillogram setup defines the configuration of a single oscillogram recording.
    /// </summary>
    internal sealed class OscillogramSetup : IOscillogramSettings
    {
        #region IOscillogramSettings implementation

        public ulong SampleRate
        {
            get;
            set;
        }

        public ulong TimeBase
        {
            get;
            set;
        }

        public ITrigger Trigger
        {
            get;
            set;
        }

        public ulong TimeBaseMax
        {
            get;
            set;
        }

        /// <summary>
        /// Stores the array reference itself, so later changes to the caller's array show here too.
        /// </summary>
        public ulong[] TimeBaseValues
        {
            get;
            set;
        }

        public uint ValueCount
        {
            get;
            set;
        }

        public uint ValueCountMax
        {
            get; 
            set;
        }

        /// <summary>
        /// Stays at default(DateTime), that is DateTime.MinValue, until set; IsUploaded likewise
        /// starts false.
        /// </summary>
        public DateTime UploadTime
        {
            get;
            set;
        }

        public bool IsUploaded
        {
            get;
            set;
        }

        #endregion
    }
}
