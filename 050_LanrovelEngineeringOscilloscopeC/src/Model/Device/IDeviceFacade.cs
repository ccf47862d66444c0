using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device
{
    /// <summary>
    /// Bit flags: a status can combine several values, so test bits with a mask rather than
    /// equality. Ready is zero, so it matches only when no other bit is set.
    /// </summary>
    [System.Flags]
    public enum OscilloscopeStates
    {
        /// The device is ready to record.
        Ready = 0x0,
        /// A recording has just been finished.
        RecordingFinished = 0x1,
        /// A recording is in progress.
        Recording = 0x2,
        /// The recording has been triggered
        Triggered = 0x4,
        /// The recording has been canceled, i.e. an [stop recording] command has been executed.
        Canceled = 0x8,
        /// The device is reading the memory in order to determine the size of the recorded data.
        ReadingMemory = 0x10,
        /// The recorded data is valid and may be uploaded.
        DataValid = 0x20,
        /// <summary>
        /// The value 0x40 is not defined here, so a translated device value may still carry that
        /// bit.
        /// </summary>
        Error = 0x80,

        // The names the i500 (290), i700 (294), 8400 (602) and i750 (603) tools give these states,
        // each read from its own status bits.
        Idle = Ready, Free = Ready, IdleState = Ready, StatusUndefined = Ready, UnknownAvailability = Ready,
        RecordingState = Recording, RecordRunning = Recording, AwaitingTrigger = Recording, ReadyToTrigger = Recording,
        DataAvailable = RecordingFinished, AvailableState = RecordingFinished, RecordBusy = RecordingFinished,
        DataPresent = RecordingFinished, DataStored = RecordingFinished, StoppedState = RecordingFinished,
        OscTriggered = Triggered, Trigger = Triggered,
        Stopped = Canceled, PausedState = Canceled,
        ErrorIndicator = Error, ErrorState = Error, FinishedState = Error, DeviceNotAvailable = Error,
        NoStatus = Error, IndeterminableState = Error, Offline = Error,

        // Status bits of those tools that none of the states above stands for.
        Enabled = 0x100,
        CommandRequestsNotAllowed = 0x200,
        PreparedState = 0x400,
        SetRecord = 0x800
    }

    /// <summary>
    /// The device-side contract the presenters use to configure, start, stop and read back
    /// recordings and to resolve signal sources.
    /// </summary>
    public interface IDeviceFacade
    {
        /// <summary>
        /// Deprecated (use device adapter), returns device object all PLC tool needs to communicate with hardware 
        /// </summary>
        object ContextObject { get; }

        /// <summary>
        /// Returns device adapter 
        /// </summary>
        IDeviceAdapter DeviceAdapter { get; }

        /// <summary>
        /// Releases what the facade holds, so call it when the facade is no longer in use.
        /// </summary>
        void Cleanup();
        /// <summary>
        /// The channel count of the device.
        /// </summary>
        int ChannelCount { get; }

        /// <summary>
        /// The maximum sample rate provided by the device.
        /// </summary>
        ulong MaximumSampleRate { get; }

        /// <summary>
        /// The minimum sample rate provided by the device.
        /// </summary>
        ulong MinimumSampleRate { get; }

        /// <summary>
        /// The default sample rates of the device.
        /// </summary>
        ReadOnlyCollection<ulong> DefaultSampleRates { get; }

        /// <summary>
        /// A hint for setting the device specific sample rate limitations.
        /// </summary>
        string SampleRateHintText { get; }

        /// <summary>
        /// Calculate all the allowed values for like the timebase, timebase max
        /// depending on internal and external effects for example the HW restrictions
        /// fpr the device
        /// </summary>
        /// <returns>the allowed time base values</returns>
        IEnumerable<ulong> CalculateAllowedTimeBaseValues(IOscillogram onlineOscillogram);

        /// <summary>
        /// The names of the signal source collections.
        /// </summary>
        IEnumerable<string> SignalSourceCollectionNames { get; }

        /// <summary>
        /// Gets the signal source collection with the current name.
        /// </summary>
        /// <param name="name">The current name of the signal source collection.
        /// Hint: Use SignalSourceCollectionNames to get the current names.</param>
        /// <returns>The signal source collection</returns>
        ISignalSourceCollection GetSignalSourceCollection(string name);

        /// <summary>
        /// The extra flag says whether a dialog may be shown while the collection is resolved.
        /// </summary>
        ISignalSourceCollection GetSignalSourceCollection(string name, bool popUpAllowed);

        /// <summary>
        /// Gets all signal source collections. 
        /// </summary>
        ReadOnlyCollection<ISignalSourceCollection> GetAllSignalSourceCollections();

        /// <summary>
        /// The flag says whether virtual signal sources, such as math channels, are included in the
        /// result.
        /// </summary>
        ReadOnlyCollection<ISignalSourceCollection> GetAllSignalSourceCollections(bool includeVirtualSignalSources);

        /// <summary>
        /// Force reload (for example: Expensive in PLC tool, but has to be done because types of PLC variables could be changed).
        /// </summary>
        /// <param name="name">The current name of the signal source collection.</param>
        void RemoveSignalSourceFromCache(string name);

        /// <summary>
        /// Is it allowed to load an external signal source file (influenced by license).
        /// </summary>
        bool IsExternalSignalSourceFileLoadSupported { get; }

        /// <summary>
        /// Writes the oscillogram settings to the device.
        /// </summary>
        /// <param name="oscillogram">The oscillogram.</param>
        void WriteOscillogramSettings(IOnlineOscillogram oscillogram);
        /// <summary>
        /// Starts the recording of the device.
        /// </summary>
        void StartRecording();

        /// <summary>
        /// Stops the recording of the device.
        /// </summary>
        void StopRecording();

        /// <summary>
        /// Reads the oscilloscope status.
        /// </summary>
        OscilloscopeStates ReadOscilloscopeStatus();

        /// <summary>
        /// Translates the oscilloscope state value (which has been read from the device
        /// as raw number) to the enum representation that can be used in the presenters.
        /// </summary>
        /// <param name="value">The value.</param>
        OscilloscopeStates TranslateDeviceValue(INumber value);

        /// <summary>
        /// Determines whether the device is recording.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if the device is recording; otherwise, <c>false</c>.
        /// </returns>
        bool CheckIfDeviceIsRecording();

        /// <summary>
        /// Determines whether the device is recording using the value of the previously read
        /// oscilloscope status.
        /// </summary>
        /// <param name="state">The oscilloscope state that has been read before.</param>
        /// <returns>
        /// 	<c>true</c> if the device is recording; otherwise, <c>false</c>.
        /// </returns>
        bool CheckIfDeviceIsRecording(OscilloscopeStates state);

        /// <summary>
        /// Determines whether recording configuration is allowed.
        /// </summary>
        /// <returns>
        ///    <c>true</c> if recording configuration is allowed; otherwise, <c>false</c>.
        /// </returns>
        bool CheckIfRecordingConfigurationIsAllowed();

        /// <summary>
        /// Uploads the oscillogram data.
        /// </summary>
        /// <param name="oscillogram">The oscillogram.</param>
        void UploadOscillogramData(IOnlineOscillogram oscillogram);

        /// <summary>
        /// Reads the device's recording configuration into the given online oscillogram.
        /// </summary>
        void UploadConfiguration(IOnlineOscillogram oscillogram);

        /// <summary>
        /// Uploads the oscillogram settings.
        /// </summary>
        /// <param name="oscillogram">The oscillogram.</param>
        void UploadOscillogramSettings(IOnlineOscillogram oscillogram);

        /// <summary>
        /// Check whether an oscillogram from device is available
        /// </summary>
        /// <returns>True if an oscillogram is available, false otherwise</returns>
        bool CheckIfOscillogramIsAvailable();

        /// <summary>
        /// Validates the sample rate.
        /// </summary>
        bool ValidateSampleRate(ulong sampleRate);

        /// <summary>
        /// Creates the trigger set.
        /// </summary>
        ReadOnlyCollection<ITrigger> CreateTriggerSet(ITrigger activeTrigger);

        /// <summary>
        /// Returns the allowed trigger edge enums for the device facade
        /// </summary>
        IEnumerable<TriggerEdge> AllowedTriggerEdges { get; }

        /// <summary>
        /// Get the trigger condition label used in oscilloscope dialog
        /// </summary>
        string TriggerConditionLabel { get; }

        /// <summary>
        /// Names offered for system event triggers, matched against
        /// ISystemEventTrigger.SystemEvent.
        /// </summary>
        ReadOnlyCollection<string> SystemEventNames { get; }

        /// <summary>
        /// File name under which the last oscilloscope settings are kept.
        /// </summary>
        string OscilloscopeLastSettingsFileName { get; }

        /// <summary>
        /// Group name under which oscillograms of this device are listed.
        /// </summary>
        string OscillogramGroupName { get; }

        /// <summary>
        /// Device-side gate for safety validation, separate from
        /// ISafetyValidation.IsSafetyValidationSupported.
        /// </summary>
        bool IsSafetyValidationSupportedByDevice { get; }
    }
}
