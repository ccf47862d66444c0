/*
 * Drives the i500 oscilloscope through the parameters at index 9752 and reads recorded samples
 * from index 9753, translating between those device values and the tool's oscillogram, channel and
 * trigger model. Recording is started and stopped through subindex 1. WriteOscillogramSettings
 * stores an oscillogram's settings on the device, and UploadConfiguration reads them back into an
 * oscillogram; UploadOscillogramData does the same and also fetches and decodes the sample buffer.
 * Channel sources are kept on the device as packed index/subindex/bit-width descriptors and are
 * resolved back through the signal source collections, which are cached by name except the formula
 * collection. The remaining members give the sample rate limits, the trigger choices and the time
 * bases offered to the user.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;
using Lanrovel.Oscilloscope2.Common;
using Lanrovel.Oscilloscope2.Tool.i500.Model;
using Lanrovel.Oscilloscope2.Tool.i500.Presenter;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace Lanrovel.Oscilloscope2.Tool.i500.Device
{
    /// <summary>
    /// Implementation of device specific actions for inverter i500.
	/// <term>DeviceFacadeI500</term>
    /// </summary>
    internal class DeviceFacadeI500 : IDeviceFacade
    {
        #region Global Fields

        /// <summary>
        /// Central access to factories, number sets, the oscilloscope control and the active device
        /// facade. Several methods reach the device through toolBase.DeviceFacade rather than
        /// through this instance.
        /// </summary>
        private readonly IToolBase toolBase;
        /// <summary>
        /// Held weakly so the facade does not keep the device object alive; ContextObject returns
        /// null once the target has been collected.
        /// </summary>
        private WeakReference contextObject = new WeakReference(null);
        /// <summary>
        /// Collections returned by the device adapter, keyed by collection name. Entries stay until
        /// RemoveSignalSourceFromCache removes them, so later lookups skip the adapter.
        /// </summary>
        private readonly Dictionary<string, ISignalSourceCollection> signalSourceCache = new Dictionary<string, ISignalSourceCollection>();

        /// <summary>
        /// SignalSourceCollectionNames returns one of these two arrays, depending on the
        /// manufacturer view mode. Only the parameter collection differs; the formula collection is
        /// in both.
        /// </summary>
        private readonly string[] signalSourceCollectionNames1 = { ParametersCollectionName, MathFormulasCollectionName };
        private readonly string[] signalSourceCollectionNames2 = { AllParametersCollectionName, MathFormulasCollectionName }; // for OEM view mode

        /// <summary>
        /// Both parameter collection names are also used directly as lookup keys, so a bit channel
        /// or trigger can be resolved in either list.
        /// </summary>
        private const string ParametersCollectionName = "DeviceParameters";
        private const string AllParametersCollectionName = "AllDeviceParameters";
        private const string MathFormulasCollectionName = "Formulae";

        /// <summary>
        /// Ascending candidate time bases, in the unit of IOscillogram.TimeBase, which
        /// UploadConfiguration derives as (samples - 1) * SampleRate / 10.
        /// CalculateAllowedTimeBaseValues rounds each candidate down to the sample grid and then
        /// filters it.
        /// </summary>
        private readonly ulong[] presetValues = { 125000,   200000,   500000,
                                                   1000000,  2000000,  5000000,
                                                   10000000, 20000000, 50000000,
                                                   100000000,200000000,500000000,
                                                   1000000000,2000000000,5000000000,
                                                   10000000000,20000000000,50000000000 };

        /// <summary>
        /// The number sets are looked up once in the constructor and then used to build every value
        /// written to the index 9752 parameters.
        /// </summary>
        private readonly INumberSet uint16NumberSet;
        private readonly INumberSet uint32NumberSet;
        private readonly INumberSet int32NumberSet;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of class <see cref="DeviceFacadeI500" />.
        /// </summary>
        public DeviceFacadeI500(IToolBase toolBase, object deviceObject)
        {
            this.toolBase = toolBase;

            // Number sets are fetched by type name. UINT16 is used for the start/stop flag and the
            // sample rate code, UINT32 for counts and flags, and INT32 for packed descriptors and
            // trigger values.
            this.uint16NumberSet = this.toolBase.GetNumberSet("UINT16");
            this.uint32NumberSet = this.toolBase.GetNumberSet("UINT32");
            this.int32NumberSet = this.toolBase.GetNumberSet("INT32");
            // Only a weak reference is stored here; the adapter created on the next line is given
            // the object itself.
            this.ContextObject = deviceObject;
            this.DeviceAdapter = toolBase.FrameAdapterFactory.CreateDeviceAdapter(this.toolBase, deviceObject);
        }

        #endregion

        #region Public Methods

        public object ContextObject
        {
            get
            {
                // A collected target makes the property return null instead of a stale reference.
                if (!this.contextObject.IsAlive)
                {
                    return null;
                }

                return this.contextObject.Target;
            }
            private set
            {
                this.contextObject = new WeakReference(value);
            }
        }

        public IDeviceAdapter DeviceAdapter { get; }

        public void Cleanup()
        {
            // Cleanup of the device connection belongs to the adapter; the facade holds no other
            // resources that need releasing.
            this.DeviceAdapter.Cleanup();
        }

        #endregion

        #region IDeviceFacade Member

        /// <summary>
        /// Counts signal source candidates.
        /// </summary>
        /// <value>
        /// <para>8 - for every signal source candidate one channel.</para>
        /// </value>
        public int ChannelCount
        {
            // Eight matches the two 32-bit bit-selection words at subindexes 38 and 39.
            // WriteOscillogramSettings fills them with one byte per channel, for channel numbers 1
            // to 8.
            get { return 8; }
        }

        public ulong MaximumSampleRate
        {
            // ValidateSampleRate accepts only multiples of MinimumSampleRate up to this value. The
            // device keeps the rate as the code SampleRate / 125000 - 1, so 100000000 is code 799.
            get { return 100000000; }
        }

        public ulong MinimumSampleRate
        {
            // This is also the step of the sample rate code: code 0 is 125000, code 1 is 250000,
            // and so on.
            get { return 125000; }
        }

        public ReadOnlyCollection<ulong> DefaultSampleRates
        {
            // These are the rates for codes 0 to 6, each a multiple of 125000. A new collection is
            // built on every read.
            get { return new ReadOnlyCollection<ulong>(new ulong[] { 125000L, 250000L, 375000L, 500000L, 625000L, 750000L, 875000L }); }
        }

        public string SampleRateHintText
        {
            get { return Resources.SampleRateHintText; }
        }

        public IEnumerable<string> SignalSourceCollectionNames
        {
            // In manufacturer view mode the full parameter list replaces the normal one.
            get { return toolBase.IsManufacturerViewModeActive ? signalSourceCollectionNames2 : signalSourceCollectionNames1; }
        }

        public ISignalSourceCollection GetSignalSourceCollection(string name, bool popUpAllowed)
        {
            // The formula collection is built anew on every call and never enters the cache. It
            // holds four math sources: the first keeps the operator the factory gives it, and the
            // others are set to Or, Xor and Subtraction.
            if (name == MathFormulasCollectionName)
            {
                var mathFormulaSignalSources = new List<ISignalSource>();

                IMathSignalSource signalSource = toolBase.ModelFactory.CreateSignalSource<IMathSignalSource>();
                mathFormulaSignalSources.Add(signalSource);

                signalSource = toolBase.ModelFactory.CreateSignalSource<IMathSignalSource>();
                signalSource.Operator = MathOperator.Or;
                mathFormulaSignalSources.Add(signalSource);

                signalSource = toolBase.ModelFactory.CreateSignalSource<IMathSignalSource>();
                signalSource.Operator = MathOperator.Xor;
                mathFormulaSignalSources.Add(signalSource);

                signalSource = toolBase.ModelFactory.CreateSignalSource<IMathSignalSource>();
                signalSource.Operator = MathOperator.Subtraction;
                mathFormulaSignalSources.Add(signalSource);

                return toolBase.ModelFactory.CreateSignalSourceCollection<ISignalSourceCollection>(name, mathFormulaSignalSources);
            }

            // signal source collections of device data object 
            ISignalSourceCollection result = signalSourceCache.Keys.Contains(name)
                ? signalSourceCache[name]
                : DeviceAdapter.GetSignalSourceCollection(name);

            // Only non-null results are cached. A name the adapter cannot resolve is therefore
            // asked for again on the next call.
            if (!signalSourceCache.Keys.Contains(name) && result != null)
            {
                signalSourceCache.Add(name, result);
            }

            return result;
        }

        public ISignalSourceCollection GetSignalSourceCollection(string name)
        {
            return this.GetSignalSourceCollection(name, true);
        }

        public ReadOnlyCollection<ISignalSourceCollection> GetAllSignalSourceCollections()
        {
            // By default the formula collection is included, as long as it has entries.
            return GetAllSignalSourceCollections(true);
        }

        public ReadOnlyCollection<ISignalSourceCollection> GetAllSignalSourceCollections(bool includeVirtualSignalSources)
        {
            var allSignalSourceCollections = new List<ISignalSourceCollection>();

            // The names and collections come from the tool's current device facade, not
            // necessarily from this instance.
            foreach (var signalSourceCollectionName in toolBase.DeviceFacade.SignalSourceCollectionNames)
            {
                // Each collection is loaded on its own. A failure is reported as a quiet error and
                // the loop continues with the next name, so one broken definition does not hide
                // the others.
                try
                {
                    var signalSourceCollection = toolBase.DeviceFacade.GetSignalSourceCollection(signalSourceCollectionName);

                    // Excluding virtual sources only drops the formula collection. Parameter
                    // collections are still added whenever they are non-empty.
                    if (!includeVirtualSignalSources && signalSourceCollection.Name == MathFormulasCollectionName)
                    {
                        continue;
                    }

                    if (signalSourceCollection.Any())
                    {
                        allSignalSourceCollections.Add(signalSourceCollection);
                    }
                }
                catch (Exception ex)
                {
                    toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.ErrorWhileLoadingSignalSourceDefinitions, ex);
                }
            }

            return allSignalSourceCollections.AsReadOnly();
        }

        public void RemoveSignalSourceFromCache(string name)
        {
            // After removal, the next GetSignalSourceCollection call for this name asks the device
            // adapter again.
            if (signalSourceCache.Keys.Contains(name))
            {
                signalSourceCache.Remove(name);
            }
        }

        public bool IsExternalSignalSourceFileLoadSupported
        {
            get { return false; }
        }

        private ISignalSource GetWholeParameterSignalSource(IIndexBitAddress iBitAddress)
        {
            // The bit is dropped and the whole parameter is looked up by index and subindex, first
            // in DeviceParameters and then in AllDeviceParameters. This is used wherever the
            // device stores or sends the full parameter while a channel or trigger shows only one
            // bit.
            var collection = this.GetSignalSourceCollection(ParametersCollectionName);
            var allEntriesCollection = this.GetSignalSourceCollection(AllParametersCollectionName);

            var adress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(iBitAddress.Index, iBitAddress.SubIndex);
            return collection[adress] ?? allEntriesCollection[adress]; // Parameter in normal and OEM Mode via full value
        }

        private INumber GetBitValue(INumber value, int bitIndex)
        {
            // The bit is shifted down and masked. For example, value 0x0A with bitIndex 1 gives
            // (10 >> 1) & 1 = 1, which is returned as a BOOL number.
            long bitValue = (value.ToInt64() >> bitIndex) & 0x01;
            return toolBase.CreateNumber("BOOL", bitValue.ToString());
        }

        private uint SumUpChannelsDataSize(IOscillogram oscillogram)
        {
            // The result is the size in bytes of one sample frame, meaning one value for each real
            // channel. This is the stride UploadOscillogramData uses when stepping through the
            // buffer.
            uint channelsDataSize = 0u;

            foreach (var channel in oscillogram.Channels)
            {
                if (channel?.SignalSource != null
                    && !(channel.SignalSource is IVirtualSignalSource))
                {
                    // A bit channel counts the width of its whole parameter, because the buffer
                    // carries the full value. For example, a 4-byte channel plus a bit of a 2-byte
                    // parameter gives 6.
                    if ((channel.SignalSource.Address is IIndexBitAddress iBitAddress))
                    {
                        var wholeParameterSignalSource = GetWholeParameterSignalSource(iBitAddress);
                        channelsDataSize += wholeParameterSignalSource.NumberSet.ByteLength;
                    }
                    else
                    {
                        channelsDataSize += channel.SignalSource.NumberSet.ByteLength;
                    }
                }
            }

            return channelsDataSize;
        }

        public void StartRecording()
        {
            // Subindex 1 is the start/stop flag. ReadOscilloscopeStatus reads the same parameter
            // and treats bit 0 as recording.
            DeviceAdapter.WriteParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 1), uint16NumberSet.CreateNumber(1));
        }

        public void StopRecording()
        {
            // Writing 0 clears the flag that StartRecording sets.
            DeviceAdapter.WriteParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 1), uint16NumberSet.CreateNumber(0));
        }

        public OscilloscopeStates ReadOscilloscopeStatus()
        {
            try
            {
                // Only CommunicationException is turned into IndeterminableState; any other
                // exception from the read reaches the caller.
                var number = DeviceAdapter.ReadParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 1));
                return TranslateDeviceValue(number);
            }
            catch (CommunicationException ex)
            {
                toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.ErrorReadingOscilloscopeState, ex);
                return OscilloscopeStates.IndeterminableState;
            }
        }

        public OscilloscopeStates TranslateDeviceValue(INumber number)
        {
            if (number == null)
            {
                throw new ArgumentNullException("number");
            }

            // The status number is converted with the invariant culture and then decoded bit by
            // bit.
            uint statusValue = Convert.ToUInt32(number.Value, CultureInfo.InvariantCulture);
            OscilloscopeStates oscilloscopeState = 0;

            // start/stop mode
            oscilloscopeState |= IsBitSet(statusValue, 0) ? OscilloscopeStates.RecordingState : OscilloscopeStates.UnknownAvailability;

            // Bit 2 adds AvailableState. For example, status 5 gives RecordingState |
            // AvailableState, and status 4 gives UnknownAvailability | AvailableState.
            if (IsBitSet(statusValue, 2))
            {
                oscilloscopeState |= OscilloscopeStates.AvailableState;
            }
            return oscilloscopeState;
        }

        public bool CheckIfDeviceIsRecording()
        {
            return CheckIfDeviceIsRecording(ReadOscilloscopeStatus());
        }

        public bool CheckIfDeviceIsRecording(OscilloscopeStates state)
        {
            // The result is true whenever RecordingState is among the flags, whatever other flags
            // are set.
            return state.HasFlag(OscilloscopeStates.RecordingState);
        }

        public bool CheckIfRecordingConfigurationIsAllowed()
        {
            return true;
        }

        private static bool IsBitSet(uint statusValue, short bitNumber)
        {
            // The bit number selects a single mask bit. For example, bitNumber 16 tests 0x10000,
            // which is the auto scaling flag of channel 1.
            return ((statusValue & (1 << bitNumber)) != 0);
        }

        /// <summary>
        /// Reads the settings that WriteOscillogramSettings stores back into the oscillogram:
        /// sample rate, time base, the channel sources and the trigger with its delay. Sample data
        /// is not read, and the bit-selection words are not used for channels.
        /// </summary>
        public void UploadConfiguration(IOnlineOscillogram oscillogram)
        {
            if (oscillogram == null)
            {
                throw new ArgumentNullException("oscillogram");
            }

            // Both argument checks run before the try block, so these exceptions reach the caller
            // instead of being shown as an error dialog.
            if (oscillogram.ValueCount == 0)
            {
                throw new ArgumentException("Sample value count is configured as 0.", "oscillogram");
            }

            try
            {
                // The cursor stays on wait during the device reads; the finally block restores it
                // on every path.
                toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.WaitCursor;

                // Subindexes 5, 6 and 7 hold the counts written by WriteOscillogramSettings.
                // Subindex 5 stores samples + negativeTriggerIndex - postTriggerValues, so
                // combining them again gives the sample count.
                uint sampleValueCount = (uint)toolBase.DeviceFacade.DeviceAdapter.ReadParameterRawValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 5)).Value;
                uint postTriggerValues = (uint)toolBase.DeviceFacade.DeviceAdapter.ReadParameterRawValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 6)).Value;
                uint negativeTriggerIndex = (uint)toolBase.DeviceFacade.DeviceAdapter.ReadParameterRawValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 7)).Value;

                // Example: 1200 + 0 - 199 = 1001 samples.
                uint negativeTriggerIndexValue = sampleValueCount + postTriggerValues - negativeTriggerIndex;

                // The stored code is turned back into a rate as (code + 1) * 125000. For example,
                // code 1 gives 250000.
                oscillogram.SampleRate = (Convert.ToUInt64(this.DeviceAdapter.ReadParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 8)).Value) + 1) * 125000;
                // Example: 1001 samples at 250000 give (1001 - 1) * 250000 / 10 = 25000000. With
                // no samples the time base is 0 and the method stops below.
                oscillogram.TimeBase = negativeTriggerIndexValue > 0 ? ((negativeTriggerIndexValue - 1) * oscillogram.SampleRate / 10) : 0;
                oscillogram.ViewTimeBase = oscillogram.TimeBase;

                // we don't have anything else to configure
                if (oscillogram.SampleRate == 0 || oscillogram.TimeBase == 0)
                {
                    // Returning here leaves the channels and the trigger as they were; the finally
                    // block still resets the cursor.
                    return;
                }

                // These are read in the same layout WriteOscillogramSettings writes them: subindex
                // 2 is the bit mask or -1, subindex 3 the condition code and subindex 4 the set
                // point.
                INumber triggerAddress = this.DeviceAdapter.ReadParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752 /* TRIG_INDEX_ADDRESS */, 2));  // INT32
                INumber triggerCondition = this.DeviceAdapter.ReadParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752 /* TRIG_MODE */, 3));     // UINT32 
                INumber triggerSetpoint = this.DeviceAdapter.ReadParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752 /* TRIG_SETPOINT */, 4));      // INT32

                // Both collections are used as a lookup chain for channel and trigger sources, the
                // normal list first.
                var signalParameters = this.GetSignalSourceCollection(ParametersCollectionName);
                var allParameters = this.GetSignalSourceCollection(AllParametersCollectionName);

                foreach (var channel in oscillogram.Channels)
                {
                    // Math sources are left alone because nothing for them is stored on the
                    // device.
                    if (!(channel.SignalSource is IMathSignalSource))
                    {
                        // Convert channel index to symbolic index
                        uint objIdx = (uint)this.DeviceAdapter.ReadParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, ((int)channel.Number * 2) + 9)).ToInt32();
                        // The descriptor PackSignalSource would produce for the current source is
                        // rebuilt from the source's own number-set width. The source is kept when
                        // it equals the device value, or when it is virtual and the device holds
                        // 0, which WriteOscillogramSettings writes for virtual sources.
                        if (channel.SignalSource?.Address is IIndexAddress oldIndexAddress)
                        {
                            uint oldObjIdx = (((uint)oldIndexAddress.Index & 0xffff) << 16) | (((uint)oldIndexAddress.SubIndex & 0xff) << 8) | ((uint)channel.SignalSource.NumberSet.ByteLength * 8) & 0xff;
                            if (((channel.SignalSource is IVirtualSignalSource) && objIdx == 0u) || (oldObjIdx == objIdx))
                            {
                                continue;
                            }
                        }

                        // The descriptor is unpacked: for example, 0x12340210 gives index 0x1234
                        // and subindex 2. The low byte, the bit width, is not used for the lookup.
                        int index = (int)((objIdx & 0xffff0000) >> 16);
                        int subIndex = (int)((objIdx & 0xff00) >> 8);

                        var address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(index, subIndex);
                        // When neither collection has the address, the channel is left without a
                        // signal source.
                        var newSignalSource = signalParameters[address] ?? allParameters[address];

                        // The channel gets a clone rather than the collection's own entry.
                        newSignalSource = newSignalSource?.Clone();
                        channel.SignalSource = newSignalSource;
                    }
                }

                // configure the trigger
                ITrigger trigger;
                // These three values are exactly what WriteOscillogramSettings writes for a forced
                // trigger.
                if (triggerAddress.IsEqualTo(0) && triggerCondition.IsEqualTo(20) && triggerSetpoint.IsEqualTo(0))
                {
                    trigger = toolBase.ModelFactory.CreateTrigger<IForcedTrigger>();
                }
                else
                {
                    // pack index and subindex into an int
                    int packedIndex = this.DeviceAdapter.ReadParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 9)).ToInt32();
                    // Subindex 9 uses the same descriptor layout as the channel entries: index in
                    // the high 16 bits, subindex in bits 8 to 15.
                    int index = (packedIndex >> 16) & 0xffff;
                    int subIndex = (packedIndex >> 8) & 0xff;

                    // -1 marks a trigger on the whole parameter. Any other mask selects a bit
                    // address; for example, mask 8 gives BitPos 4, so the position is 3.
                    bool hasBit = triggerAddress.ToInt32() != -1;
                    // Converts the 1-based BitPos result to a 0-based bit index, as in
                    // UploadOscillogramData.
                    int pos = this.BitPos((uint)triggerAddress.ToInt32()) - 1;

                    IIndexAddress indexAddress = hasBit ? toolBase.ModelFactory.CreateAddress<IIndexBitAddress>(index, subIndex, pos) : toolBase.ModelFactory.CreateAddress<IIndexAddress>(index, subIndex);                            // convert index, bit position to address
                    // get clone of signal source at trigger address
                    var signalSource = (signalParameters[indexAddress]?.Clone()) ?? (allParameters[indexAddress]?.Clone());

                    // When the trigger source is found in neither collection, a forced trigger is
                    // used instead.
                    if (signalSource != null)
                    {
                        // create signal source trigger based on signal source at trigger address
                        var signalSourceTrigger = toolBase.ModelFactory.CreateTrigger<ISignalSourceTrigger>();
                        signalSourceTrigger.SignalSource = signalSource;
                        var signalSourceNumberSet = signalSource.NumberSet;
                        // The raw set point is converted into the source's number set when the
                        // source has one; otherwise the raw number is kept.
                        if (signalSourceNumberSet != null)
                        {
                            triggerSetpoint = signalSourceNumberSet.ConvertBinary(triggerSetpoint);
                        }
                        signalSourceTrigger.TriggerValue = triggerSetpoint;
                        // master trigger condition
                        signalSourceTrigger.TriggerEdge = this.TranslateTriggerConditionCode(triggerCondition);

                        trigger = signalSourceTrigger;
                    }
                    else
                    {
                        trigger = toolBase.ModelFactory.CreateTrigger<IForcedTrigger>();
                    }
                }

                // delay of trigger position is measured in percent [-100,+100] % of oscillogram duration
                uint triggerRelation = sampleValueCount + postTriggerValues - negativeTriggerIndex;

                // The delay is a percentage of the sample count, and the division truncates. For
                // example, negativeTriggerIndex 199 over 1001 samples gives (int)(200 * 100 /
                // 1001.0) = 19. postTriggerValues 199 gives -19. If neither count is set, the
                // delay is 0.
                if (negativeTriggerIndex > 0)
                {
                    trigger.Delay = (int)((double)((negativeTriggerIndex + 1) * 100) / triggerRelation);
                }
                else if (postTriggerValues > 0)
                {
                    trigger.Delay = -(int)((double)((postTriggerValues + 1) * 100) / triggerRelation);
                }
                else
                {
                    trigger.Delay = 0;
                }

                // The cast yields null when the trigger does not implement ITriggerWithValue.
                Tools.InitializeTriggerSetPointValue(this.toolBase, trigger as ITriggerWithValue, 3);
                oscillogram.Trigger = trigger;
            }
            catch (Exception exInner)
            {
                // Any failure in the reads or lookups is shown as an error and swallowed. Values
                // already assigned to the oscillogram stay as they are.
                this.toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorUploadingOscillogram, exInner);
            }
            finally
            {
                toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Default;
            }
        }

        /// <summary>
        /// Writes the settings that UploadConfiguration reads back (index 9752): the sample rate
        /// code (8), the sample counts (5, 6, 7) that give the time base and the trigger delay, per
        /// channel its packed source (2 * number + 9) and the bit it takes of it (38, 39), the
        /// auto scaling flags (32), and the trigger: its source (9), bit mask (2), condition (3)
        /// and set point (4); address 0, condition 20 and set point 0 are the forced trigger.
        /// </summary>
        public void WriteOscillogramSettings(IOnlineOscillogram oscillogram)
        {
            if (oscillogram == null)
            {
                throw new ArgumentNullException("oscillogram");
            }

            // This inverts the time base formula of the upload methods. For example, TimeBase
            // 25000000 at 250000 gives 25000000 * 10 / 250000 + 1 = 1001 samples.
            var samples = (uint)(oscillogram.TimeBase * 10 / oscillogram.SampleRate) + 1;
            var delay = oscillogram.Trigger?.Delay ?? 0;
            // A positive delay becomes the negative trigger index and a negative delay becomes
            // post-trigger values; the other count stays 0. For example, delay 20 with 1001
            // samples gives 20 * 1001 / 100 - 1 = 199.
            uint negativeTriggerIndex = delay > 0 ? (uint)System.Math.Max(0, (delay * samples / 100) - 1) : 0u;
            uint postTriggerValues = delay < 0 ? (uint)System.Math.Max(0, (-delay * samples / 100) - 1) : 0u;

            // The sample rate is stored as a code: 250000 becomes 250000 / 125000 - 1 = 1.
            WriteScopeValue(8, uint16NumberSet.CreateNumber((oscillogram.SampleRate / 125000) - 1));
            // The sample count is adjusted here so that reading back subindexes 5 + 6 - 7 gives
            // the sample count again. For delay 20 this writes 1001 + 199 = 1200; for delay -20 it
            // writes 1001 - 199 = 802.
            WriteScopeValue(5, uint32NumberSet.CreateNumber(samples + negativeTriggerIndex - postTriggerValues));
            WriteScopeValue(6, uint32NumberSet.CreateNumber(postTriggerValues));
            WriteScopeValue(7, uint32NumberSet.CreateNumber(negativeTriggerIndex));

            var forceTriggerAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 38);
            var forceTriggerAddress2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 39);
            // The bit-selection words are written only if the device has both parameters. Without
            // them, a bit channel is stored as its whole parameter only.
            bool hasBitSelection = DeviceAdapter.HasParameter(forceTriggerAddress) && DeviceAdapter.HasParameter(forceTriggerAddress2);
            int forceTriggerRef = 0;
            int forceTriggerRef2 = 0;
            uint autoScalingStatus = 0;

            foreach (var channel in oscillogram.Channels)
            {
                // A missing or virtual source is packed as 0, which the upload methods treat as a
                // match for virtual sources.
                var source = channel?.SignalSource != null && !(channel.SignalSource is IVirtualSignalSource) ? channel.SignalSource : null;
                WriteScopeValue(((int)channel.Number * 2) + 9, int32NumberSet.CreateNumber(unchecked((int)PackSignalSource(source))));

                // Bit 7 of the channel's byte flags the bit selection, bits 0-4 give the bit.
                if (source?.Address is IIndexBitAddress bitAddress && channel.Number > 0)
                {
                    // Channels 1 to 4 use the bytes of the first word and channels 5 to 8 the
                    // bytes of the second. For example, channel 6 with bit 3 sets 0x83 << 8 =
                    // 0x8300 in the second word.
                    int no = (int)channel.Number - 1;
                    int bits = (1 << 7) | (bitAddress.BitIndex & 0x1f);
                    if (no <= 3)
                    {
                        forceTriggerRef |= bits << (8 * no);
                    }
                    else
                    {
                        forceTriggerRef2 |= bits << (8 * (no - 4));
                    }
                }

                // Auto scaling sets bit Number + 15, so channel 1 sets bit 16. Channel number 0
                // never sets a flag.
                if (channel.SignalSource != null && channel.Number > 0 && channel.IsAutoScaled)
                {
                    autoScalingStatus |= 1u << (int)(channel.Number + 15);
                }
            }

            if (hasBitSelection)
            {
                // Both words are always written together, so channels without a bit selection get
                // a zero byte.
                DeviceAdapter.WriteParameterValue(forceTriggerAddress, int32NumberSet.CreateNumber(forceTriggerRef));
                DeviceAdapter.WriteParameterValue(forceTriggerAddress2, int32NumberSet.CreateNumber(forceTriggerRef2));
            }

            WriteScopeValue(32, uint32NumberSet.CreateNumber(autoScalingStatus));

            if (oscillogram.Trigger is ISignalSourceTrigger trigger && trigger.SignalSource != null)
            {
                var bitAddress = trigger.SignalSource.Address as IIndexBitAddress;
                WriteScopeValue(9, int32NumberSet.CreateNumber(unchecked((int)PackSignalSource(trigger.SignalSource))));
                // A bit source is stored as a one-bit mask, for example bit 3 as 8. A whole
                // parameter is stored as -1, which the upload methods read as "no bit".
                WriteScopeValue(2, int32NumberSet.CreateNumber(bitAddress != null ? 1 << bitAddress.BitIndex : -1));
                WriteScopeValue(3, uint32NumberSet.CreateNumber(TranslateTriggerEdge(trigger.TriggerEdge)));
                // The trigger value is converted to INT32 before writing, and converted back into
                // the source's number set on upload.
                WriteScopeValue(4, int32NumberSet.ConvertBinary(trigger.TriggerValue));
            }
            else
            {
                // For a forced trigger, only the three values the upload methods test are written.
                // Subindex 9 keeps whatever it held before.
                WriteScopeValue(2, int32NumberSet.CreateNumber(0));
                WriteScopeValue(3, uint32NumberSet.CreateNumber(20));
                WriteScopeValue(4, int32NumberSet.CreateNumber(0));
            }
        }

        private void WriteScopeValue(int subIndex, INumber value)
        {
            // Every scope setting lives under index 9752; only the subindex changes.
            DeviceAdapter.WriteParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, subIndex), value);
        }

        /// <summary>
        /// The descriptor the device keeps per source: index, subindex and bit width of the whole
        /// parameter; 0 for none.
        /// </summary>
        private uint PackSignalSource(ISignalSource source)
        {
            // Sources without an index address pack to 0. Example: index 0x1234, subindex 2 and a
            // 2-byte number set give 0x12340210. Bit addresses use the width of the whole
            // parameter, since that is what the device records.
            if (!(source?.Address is IIndexAddress address))
            {
                return 0u;
            }

            var numberSet = address is IIndexBitAddress bitAddress ? GetWholeParameterSignalSource(bitAddress).NumberSet : source.NumberSet;
            return (((uint)address.Index & 0xffff) << 16) | (((uint)address.SubIndex & 0xff) << 8) | (((uint)numberSet.ByteLength * 8) & 0xff);
        }

        /// <summary>
        /// The condition code of an edge, one of those TranslateTriggerConditionCode reads; the
        /// direction of a level crossing is the device's (subindex 35).
        /// </summary>
        private static uint TranslateTriggerEdge(TriggerEdge edge)
        {
            // Rising, Falling and any other edge fall to the default code 0x16.
            // TranslateTriggerConditionCode tells these apart again by comparing the set point
            // with subindex 35.
            switch (edge)
            {
                case TriggerEdge.Bool:
                    return 0x10;
                case TriggerEdge.NotBool:
                    return 0x11;
                case TriggerEdge.Risen:
                    return 0x14;
                case TriggerEdge.Fall:
                    return 0x15;
                case TriggerEdge.Any:
                    return 0x17;
                default:
                    return 0x16;
            }
        }

        public void UploadOscillogramSettings(IOnlineOscillogram oscillogram)
        {
            // Settings are not read on their own here; the full data upload below also reads every
            // setting.
            this.UploadOscillogramData(oscillogram);
        }

        /// <summary>
        /// Reads settings, channel sources and trigger like UploadConfiguration, then fetches the
        /// sample buffer, checks its checksum when the device has one, decodes the values per
        /// channel and marks the oscillogram as uploaded and unchanged. Any failure after the
        /// argument checks is shown as an error and stops the upload.
        /// </summary>
        public void UploadOscillogramData(IOnlineOscillogram oscillogram)
        {
            if (oscillogram == null)
            {
                throw new ArgumentNullException("oscillogram");
            }

            if (oscillogram.ValueCount == 0)
            {
                throw new ArgumentException("Sample value count is configured as 0.", "oscillogram");
            }

            try
            {
                this.toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.WaitCursor;

                // UploadTime is set before the reads and set again once decoding has finished.
                oscillogram.UploadTime = DateTime.Now;

                uint sampleValueCount = (uint)toolBase.DeviceFacade.DeviceAdapter.ReadParameterRawValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 5)).Value;
                uint postTriggerValues = (uint)toolBase.DeviceFacade.DeviceAdapter.ReadParameterRawValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 6)).Value;
                uint negativeTriggerIndex = (uint)toolBase.DeviceFacade.DeviceAdapter.ReadParameterRawValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 7)).Value;

                uint negativeTriggerIndexValue = sampleValueCount + postTriggerValues - negativeTriggerIndex;

                oscillogram.SampleRate = (Convert.ToUInt64(this.DeviceAdapter.ReadParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 8)).Value) + 1) * 125000;
                oscillogram.TimeBase = negativeTriggerIndexValue > 0 ? ((negativeTriggerIndexValue - 1) * oscillogram.SampleRate / 10) : 0;
                oscillogram.ViewTimeBase = oscillogram.TimeBase;

                // We don't have anything else to upload or configure if either the sample rate or the trigger time base is 0
                if (oscillogram.SampleRate == 0 || oscillogram.TimeBase == 0)
                {
                    return;
                }

                INumber triggerAddress = this.DeviceAdapter.ReadParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 2));  // INT32
                INumber triggerCondition = this.DeviceAdapter.ReadParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 3));     // UINT32
                INumber triggerSetpoint = this.DeviceAdapter.ReadParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 4));      // INT32

                var signalParameters = this.GetSignalSourceCollection(ParametersCollectionName);
                var allParameters = this.GetSignalSourceCollection(AllParametersCollectionName);

                // These are the bit-selection words written by WriteOscillogramSettings. They are
                // used below to bring back the bit of each bit channel.
                var createForceTriggerAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 38);
                var createForceTriggerAddress2 = toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 39);

                // Get signal source of channels in oscillogram header from parameters collection
                foreach (var channel in oscillogram.Channels)
                {
                    if (!(channel.SignalSource is IMathSignalSource))
                    {
                        uint objIdx = (uint)this.DeviceAdapter.ReadParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, ((int)channel.Number * 2) + 9)).ToInt32();

                        // For a bit channel, the comparison descriptor uses the width of the whole
                        // parameter, the same way PackSignalSource builds it. If it matches, the
                        // channel keeps its source.
                        if (channel.SignalSource?.Address is IIndexBitAddress iBitAddress)
                        {
                            var wholeParameterSignalSource = this.GetWholeParameterSignalSource(iBitAddress);
                            uint oldObjIdx = ((((uint)iBitAddress.Index & 0xffff) << 16) | (((uint)iBitAddress.SubIndex & 0xff) << 8)
                                            | ((uint)wholeParameterSignalSource.NumberSet.ByteLength * 8) & 0xff);
                            if (((channel.SignalSource is IVirtualSignalSource) && objIdx == 0u) || (oldObjIdx == objIdx))
                            {
                                continue;
                            }
                        }

                        // A source that passes this check too is kept; otherwise the channel's
                        // source is looked up again from the device descriptor.
                        if (channel.SignalSource?.Address is IIndexAddress oldIndexAddress)
                        {
                            uint oldObjIdx = (((uint)oldIndexAddress.Index & 0xffff) << 16) | (((uint)oldIndexAddress.SubIndex & 0xff) << 8)
                                            | ((uint)channel.SignalSource.NumberSet.ByteLength * 8) & 0xff;
                            if (((channel.SignalSource is IVirtualSignalSource) && objIdx == 0u) || (oldObjIdx == objIdx))
                            {
                                continue;
                            }
                        }

                        int index = (int)((objIdx & 0xffff0000) >> 16);
                        int subIndex = (int)((objIdx & 0xff00) >> 8);
                        // Without bit-selection words, or without the flag bit, the channel
                        // resolves to the whole parameter.
                        bool hasForcedTriggerRef = false;
                        int bit = 0;

                        if (this.DeviceAdapter.HasParameter(createForceTriggerAddress) && this.DeviceAdapter.HasParameter(createForceTriggerAddress2))
                        {
                            // Both words are read again for every channel in the loop.
                            int forceTriggerRef = this.DeviceAdapter.ReadParameterValue(createForceTriggerAddress).ToInt32();
                            int forceTriggerRef2 = this.DeviceAdapter.ReadParameterValue(createForceTriggerAddress2).ToInt32();
                            int no = (int)channel.Number - 1;
                            if (no <= 3)
                            {
                                // The flag is bit 7 of the channel's byte. For example, channel 2
                                // (no 1) gives 7 * 2 + 1 = 15 = 8 * 1 + 7.
                                int bitPointer = (7 * (no + 1)) + no;
                                if ((forceTriggerRef & (1 << bitPointer)) != 0)
                                {
                                    hasForcedTriggerRef = true;
                                    // Bits 0 to 4 of the channel's byte hold the bit index, so
                                    // values 0 to 31 are possible.
                                    for (int j = 0; j <= 4; j++)
                                    {
                                        if ((forceTriggerRef & (1 << ((8 * no) + j))) != 0)
                                        {
                                            bit |= 1 << j;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // This is bit 7 of byte no - 4 of the second word. For example,
                                // channel 6 (no 5) gives 7 * 2 + 1 = 15; the loop then reads bits
                                // 8 to 12, so 0x8300 gives bit 3.
                                int bitPointer = (7 * (no - 3)) + no - 4;
                                if ((forceTriggerRef2 & (1 << bitPointer)) != 0)
                                {
                                    hasForcedTriggerRef = true;
                                    for (int j = 0; j <= 4; j++)
                                    {
                                        if ((forceTriggerRef2 & (1 << ((8 * (no - 4)) + j))) != 0)
                                        {
                                            bit |= 1 << j;
                                        }
                                    }
                                }
                            }
                        }
                        ISignalSource newSignalSource = null;
                        // With a bit selection, the lookup uses a bit address. A source found in
                        // neither collection leaves the channel empty.
                        if (hasForcedTriggerRef)
                        {
                            var address = toolBase.ModelFactory.CreateAddress<IIndexBitAddress>(index, subIndex, bit);
                            newSignalSource = signalParameters[address] ?? allParameters[address];
                        }
                        else
                        {
                            var address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(index, subIndex);
                            newSignalSource = signalParameters[address] ?? allParameters[address];
                        }

                        newSignalSource = newSignalSource?.Clone();
                        channel.SignalSource = newSignalSource;
                    }
                }

                // Configure the trigger
                ITrigger trigger;
                // This is the same forced-trigger pattern UploadConfiguration tests for.
                if (triggerAddress.IsEqualTo(0) && triggerCondition.IsEqualTo(20) && triggerSetpoint.IsEqualTo(0))
                {
                    trigger = toolBase.ModelFactory.CreateTrigger<IForcedTrigger>();
                }
                else
                {
                    // pack index and subindex into an int
                    int packedIndex = this.DeviceAdapter.ReadParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 9)).ToInt32();
                    int index = (packedIndex >> 16) & 0xffff;
                    int subIndex = (packedIndex >> 8) & 0xff;

                    bool hasBit = triggerAddress.ToInt32() != -1;
                    // Same mask decoding as in UploadConfiguration: a mask of 8 becomes bit
                    // position 3.
                    int pos = this.BitPos((uint)triggerAddress.ToInt32()) - 1;

                    IIndexAddress indexAddress = hasBit ? toolBase.ModelFactory.CreateAddress<IIndexBitAddress>(index, subIndex, pos) : toolBase.ModelFactory.CreateAddress<IIndexAddress>(index, subIndex);  // convert index, bit position to address

                    var signalSource = (signalParameters[indexAddress]?.Clone()) ?? (allParameters[indexAddress]?.Clone());

                    if (signalSource != null)
                    {
                        // Create signal source trigger based on signal source at trigger address
                        var signalSourceTrigger = this.toolBase.ModelFactory.CreateTrigger<ISignalSourceTrigger>();

                        signalSourceTrigger.SignalSource = signalSource;
                        var signalSourceNumberSet = signalSource.NumberSet;
                        if (signalSourceNumberSet != null)
                        {
                            triggerSetpoint = signalSourceNumberSet.ConvertBinary(triggerSetpoint);
                        }
                        signalSourceTrigger.TriggerValue = triggerSetpoint;
                        signalSourceTrigger.TriggerEdge = this.TranslateTriggerConditionCode(triggerCondition);
                        trigger = signalSourceTrigger;
                    }
                    else
                    {
                        // when trigger fails
                        trigger = toolBase.ModelFactory.CreateTrigger<IForcedTrigger>();
                    }
                }

                // Delay of trigger position is measured in percent [-100,+100] % of oscillogram duration
                uint triggerRelation = sampleValueCount + postTriggerValues - negativeTriggerIndex;

                if (negativeTriggerIndex > 0)
                {
                    trigger.Delay = (int)((double)((negativeTriggerIndex + 1) * 100) / triggerRelation);
                }
                else if (postTriggerValues > 0)
                {
                    trigger.Delay = -(int)((double)((postTriggerValues + 1) * 100) / triggerRelation);
                }
                else
                {
                    trigger.Delay = 0;
                }

                // TriggerIndex is the raw post-trigger count, set in addition to the percentage
                // delay.
                trigger.TriggerIndex = (int)postTriggerValues;

                Tools.InitializeTriggerSetPointValue(this.toolBase, trigger as ITriggerWithValue, 3);
                oscillogram.Trigger = trigger;

                // data
                int bytesLength = DeviceAdapter.ReadParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 29)).ToInt32();

                // A negative length is treated as an empty buffer, so no blocks are read.
                if (bytesLength < 0)
                {
                    bytesLength = 0;
                }

                // Only whole 128-byte blocks are read; a remainder below 128 bytes stays zero in
                // the buffer.
                int bufferReadLoopCount = bytesLength / 128;
                var oscilloscopeBuffer = new byte[bytesLength];

                // Subindex 28 is the length of valid data, which bounds the checksum and the ring
                // buffer. Subindex 27 is the position where decoding starts.
                int bufferDataLength = DeviceAdapter.ReadParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 28)).ToInt32();
                int bufferPos = DeviceAdapter.ReadParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 27)).ToInt32();

                // OSC_SCOPE_MEMORY, Index=9753 (2619h), Subindex: 1, Type: DATA , Length : 128 BYTE
                for (int loopCounter = 0; loopCounter < bufferReadLoopCount; loopCounter++)
                {
                    // Block n is read from subindex n + 1 of index 9753. Any block shorter than
                    // 128 bytes aborts the upload.
                    byte[] bytes = (byte[])DeviceAdapter.ReadParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9753, loopCounter + 1)).Value;

                    if (bytes.Length < 128)
                    {
                        throw new DeviceConfigurationException("Oscilloscope buffer read failed. Unexpected byte array length.");
                    }

                    Buffer.BlockCopy(bytes, 0, oscilloscopeBuffer, loopCounter * 128, 128);

                    // The loop stops after the first block that reaches past the valid data. For
                    // example, with a data length of 300, blocks 0, 1 and 2 are read, because 384
                    // > 300 only after block 2.
                    if (((loopCounter + 1) * 128) > bufferDataLength)
                    {
                        break;
                    }
                }

                var oscilloscopeChecksumAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 81);
                // The checksum is checked only when the device has the parameter; otherwise the
                // buffer is used without a check.
                if (this.DeviceAdapter.HasParameter(oscilloscopeChecksumAddress))
                {
                    oscillogram.CheckSum = Convert.ToUInt32(this.DeviceAdapter.ReadParameterValue(oscilloscopeChecksumAddress).Value);
                    var hash32Algorithm = new FNV1aHash32Algorithm();
                    // The hash covers only the first bufferDataLength bytes, and its four result
                    // bytes are read as a uint for the comparison. A mismatch throws, which the
                    // outer catch reports.
                    uint crcCalculation = BitConverter.ToUInt32(hash32Algorithm.ComputeHash(oscilloscopeBuffer, 0, bufferDataLength), 0);

                    if (oscillogram.CheckSum != crcCalculation)
                    {
                        throw new DeviceConfigurationException(string.Format("Oscilloscope buffer read failed. Checksum error: 0x{0:X} != 0x{1:X}", crcCalculation, oscillogram.CheckSum));
                    }
                }

                // Decode the oscilloscope buffer
                var channelsToUpload = new List<IChannel>();
                // Both dictionaries are keyed by channel number, so two channels with the same
                // number make Add throw, and the upload fails.
                var recordedValuesDictionary = new Dictionary<uint, List<IRecordedValue>>();
                var channelIndexAddressDictionary = new Dictionary<uint, ISignalSource>();

                // we try to take only channels with a valid signal source
                foreach (var channel in oscillogram.Channels)
                {
                    if (channel?.SignalSource != null
                        && !(channel.SignalSource is IVirtualSignalSource))
                    {
                        // Bit channels are paired with their whole parameter source, because the
                        // buffer holds the full value they are cut from.
                        if ((channel.SignalSource.Address as IIndexBitAddress) is IIndexBitAddress iBitAddress)
                        {
                            channelIndexAddressDictionary.Add(channel.Number, this.GetWholeParameterSignalSource(iBitAddress));
                        }
                        channelsToUpload.Add(channel);
                        recordedValuesDictionary.Add(channel.Number, new List<IRecordedValue>());
                    }
                }

                // The buffer is a ring of bufferDataLength bytes. A data length of 0 makes this
                // modulo throw, which is reported by the outer catch.
                int oscilloscopeBufferPosition = bufferPos % bufferDataLength;

                // Samples are interleaved: each sample holds one value per channel, in channel
                // order. For example, a 4-byte and a 2-byte channel take 6 bytes per sample, and
                // the position wraps at bufferDataLength.
                for (int sampleValue = 0; sampleValue < triggerRelation; sampleValue++)
                {
                    foreach (var channel in channelsToUpload)
                    {
                        if (channel.SignalSource.Address is IIndexBitAddress iBitAddress)
                        {
                            var signalSource = channelIndexAddressDictionary[channel.Number];
                            // The full parameter value is read at the current position, and only
                            // the requested bit is kept as a BOOL value.
                            INumber bitToken = signalSource.NumberSet.CreateNumber(ref oscilloscopeBuffer, oscilloscopeBufferPosition);
                            INumber bitValue = this.GetBitValue(bitToken, iBitAddress.BitIndex);
                            recordedValuesDictionary[channel.Number].Add(new RecordedValue(bitValue, 1));
                            // The position always advances by the width of the whole parameter,
                            // not by one bit.
                            oscilloscopeBufferPosition = (oscilloscopeBufferPosition + (int)signalSource.NumberSet.ByteLength) % bufferDataLength;
                        }
                        else
                        {
                            recordedValuesDictionary[channel.Number].Add(new RecordedValue(channel.SignalSource.NumberSet.CreateNumber(ref oscilloscopeBuffer, oscilloscopeBufferPosition), 1));
                            oscilloscopeBufferPosition = (oscilloscopeBufferPosition + (int)channel.SignalSource.NumberSet.ByteLength) % bufferDataLength;
                        }
                    }
                }

                foreach (var channel in channelsToUpload)
                {
                    // Each decoded list becomes the channel's recorded values; channels that were
                    // skipped keep theirs.
                    channel.RecordedValues = new ReadOnlyCollection<IRecordedValue>(recordedValuesDictionary[channel.Number]);
                }

                // The auto scaling flags are decoded with the same layout WriteOscillogramSettings
                // uses: bit Number + 15.
                uint autoScalingStatus = (uint)this.DeviceAdapter.ReadParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 32)).Value;

                foreach (var channel in oscillogram.Channels)
                {
                    if (channel?.SignalSource != null && channel.Number > 0)
                    {
                        // For example, channel 3 reads bit 18.
                        short shift = Convert.ToInt16(channel.Number + 15);
                        channel.IsAutoScaled = IsBitSet(autoScalingStatus, shift);
                    }
                }

                oscillogram.DeviceIdentificationData = toolBase.DeviceFacade.DeviceAdapter.DeviceIdentificationData;

                // From here on the oscillogram counts as freshly uploaded: the setup is backed up,
                // the user-change flag is cleared and the cursors start at their initial
                // positions.
                oscillogram.IsUploaded = true;

                // Write back setup to reset 'changed' flag.
                oscillogram.BackupSetup();
                oscillogram.UploadTime = DateTime.Now;
                oscillogram.IsChangedByUser = false;
                oscillogram.InitializeCursorPositions();
            }
            catch (Exception exOuter)
            {
                this.toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorUploadingOscillogram, exOuter);
            }
            finally
            {
                this.toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Default;
            }
        }

        /// <summary>
        /// Determines bit size from the given object ("No trigger", "All bits", single bit)
        /// </summary>
        private int BitPos(uint mask)
        {
            // Returns the 1-based position of the highest set bit, or 0 for an empty mask. For
            // example, 8 shifts four times before reaching 0 and gives 4. A mask of -1 taken as
            // uint gives 32.
            int result = 0;
            while (mask != 0)
            {
                mask >>= 1;
                result++;
            }
            return result;
        }

        private TriggerEdge TranslateTriggerConditionCode(INumber conditionCode)
        {
            // one of the terminals 
            if (conditionCode.IsEqualTo(0x12) || conditionCode.IsEqualTo(0x10) || conditionCode.IsEqualTo(0x08) || conditionCode.IsEqualTo(0x00) || conditionCode.IsEqualTo(0x0A) || conditionCode.IsEqualTo(0x04) || conditionCode.IsEqualTo(0x0C))
            {
                return TriggerEdge.Bool;
            }

            // Trailing edge of the selected polarity
            if (conditionCode.IsEqualTo(0x13) || conditionCode.IsEqualTo(0x11) || conditionCode.IsEqualTo(0x09) || conditionCode.IsEqualTo(0x01) || conditionCode.IsEqualTo(0x0B) || conditionCode.IsEqualTo(0x05) || conditionCode.IsEqualTo(0x0D))
            {
                return TriggerEdge.NotBool;
            }

            // in range
            if (conditionCode.IsEqualTo(0x14) || conditionCode.IsEqualTo(0x02) || conditionCode.IsEqualTo(0x06) || conditionCode.IsEqualTo(0x0E))
            {
                return TriggerEdge.Risen;
            }

            // out of range
            if (conditionCode.IsEqualTo(0x15) || conditionCode.IsEqualTo(0x03) || conditionCode.IsEqualTo(0x07) || conditionCode.IsEqualTo(0x0F))
            {
                return TriggerEdge.Fall;
            }

            // Codes that fit none of the groups above are resolved against subindex 4, the set
            // point, and subindex 35, which the device must have.
            var trigCurrentVal = this.DeviceAdapter.ReadParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 4));
            if (this.DeviceAdapter.HasParameter(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 35)))
            {
                var trigLevelValue = this.DeviceAdapter.ReadParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 35));
                if (conditionCode.IsEqualTo(0x16) || conditionCode.IsEqualTo(0x18) || conditionCode.IsEqualTo(0x1A))
                {
                    // A set point below the level gives Rising and one above it gives Falling.
                    // When they are equal, the code falls through and ends as Bool.
                    if ((int)trigCurrentVal.Value < (int)trigLevelValue.Value)
                    {
                        return TriggerEdge.Rising;
                    }
                    else if ((int)trigCurrentVal.Value > (int)trigLevelValue.Value)
                    {
                        return TriggerEdge.Falling;
                    }
                }

                if (conditionCode.IsEqualTo(0x17) || conditionCode.IsEqualTo(0x19) || conditionCode.IsEqualTo(0x1B))
                {
                    return TriggerEdge.Any;
                }
            }

            // Unknown codes, and any code when subindex 35 is missing, map to Bool.
            return TriggerEdge.Bool;
        }

        public bool CheckIfOscillogramIsAvailable()
        {
            OscilloscopeStates oscilloscopeState = this.ReadOscilloscopeStatus();
            // An oscillogram counts as available whenever the recording flag is absent.
            return !oscilloscopeState.HasFlag(OscilloscopeStates.RecordingState);
        }

        public bool ValidateSampleRate(ulong sampleRate)
        {
            // The rate must be a multiple of 125000 within [125000, 100000000]. For example,
            // 250000 passes, while 300000 fails the modulo test.
            if ((sampleRate % this.MinimumSampleRate) != 0)
            {
                return false;
            }

            if (sampleRate >= this.MinimumSampleRate && sampleRate <= this.MaximumSampleRate)
            {
                return true;
            }
            return false;
        }

        public ReadOnlyCollection<ITrigger> CreateTriggerSet(ITrigger activeTrigger)
        {
            // The set always holds one forced and one signal source trigger. The active trigger
            // fills its own slot, so its settings are kept.
            var triggers = new List<ITrigger>
            {
                activeTrigger is IForcedTrigger ? activeTrigger : toolBase.ModelFactory.CreateTrigger<IForcedTrigger>(),

                activeTrigger is ISignalSourceTrigger ? activeTrigger : toolBase.ModelFactory.CreateTrigger<ISignalSourceTrigger>()
            };

            return triggers.AsReadOnly();
        }

        public IEnumerable<TriggerEdge> AllowedTriggerEdges
        {
            get
            {
                // The level-crossing edges are offered only when the device has the bit-selection
                // word and the selected oscillogram triggers on a bit-field member.
                // TranslateTriggerEdge maps Rising and Falling to 0x16 and Any to 0x17.
                if (this.DeviceAdapter.HasParameter(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 38)))
                {
                    if (toolBase.Oscillograms.SelectedOscillogram.Trigger is ISignalSourceTrigger signalSourceTrigger)
                    {
                        if (signalSourceTrigger.SignalSource is IBitFieldMemberSignalSource)
                        {
                            return new List<TriggerEdge> { TriggerEdge.Bool, TriggerEdge.Risen, TriggerEdge.NotBool, TriggerEdge.Fall, TriggerEdge.Falling, TriggerEdge.Rising, TriggerEdge.Any }.AsReadOnly();
                        }
                    }
                }
                return new List<TriggerEdge> { TriggerEdge.Bool, TriggerEdge.Risen, TriggerEdge.NotBool, TriggerEdge.Fall }.AsReadOnly();
            }

        }

        public string TriggerConditionLabel
        {
            get { return Resources.TriggerConditionLabel; }
        }

        public ReadOnlyCollection<string> SystemEventNames
        {
            // No system events are offered; a new empty list is returned on each read.
            get { return new List<string>().AsReadOnly(); }
        }

        public string OscilloscopeLastSettingsFileName
        {
            get { return "LastConfiguration"; }
        }

        public string OscillogramGroupName
        {
            get { return "GDO_Files"; }
        }

        public bool IsSafetyValidationSupportedByDevice
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the time bases a user may choose. A merged oscillogram gets the distinct time
        /// bases of its channels' source oscillograms, in ascending order. Any other oscillogram
        /// gets the presets that fit the sample grid and the device buffer, followed by the largest
        /// time base the buffer can hold. A null oscillogram gives an empty list.
        /// </summary>
        public IEnumerable<ulong> CalculateAllowedTimeBaseValues(IOscillogram oscillogram)
        {
            var backupTimeBaseValues = new List<ulong>();

            if (oscillogram == null)
            {
                return backupTimeBaseValues;
            }

            // Only channels that have a signal source add their time base.
            if (oscillogram is IMergedOscillogram mergedOscillogram)
            {
                // Get all time-bases from channels
                foreach (var channel in mergedOscillogram.Channels)
                {
                    if (channel.SignalSource != null)
                    {
                        var channelTimeBase = channel.ParentOscillogram.TimeBase;
                        if (channel.ParentOscillogram is IOnlineOscillogram parentOscillogram)
                        {
                            // For an online oscillogram, the record setup's time base is used
                            // instead of its current time base.
                            channelTimeBase = parentOscillogram.RecordSetup.TimeBase;
                        }

                        if (!backupTimeBaseValues.Contains(channelTimeBase))
                        {
                            backupTimeBaseValues.Add(channelTimeBase);
                        }
                    }
                }

                return backupTimeBaseValues.OrderBy(x => x).ToArray();
            }

            // The default buffer length comes from the concrete ModelFactory. It is replaced by
            // device subindex 29 when the device is online and reports a positive length.
            uint deviceBufferLength = ((ModelFactory)this.toolBase.ModelFactory).MaximumValuesCount;

            if (this.toolBase?.DeviceFacade?.DeviceAdapter?.ConnectionState == ConnectionState.Online)
            {
                int value = DeviceAdapter.ReadParameterValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(9752, 29)).ToInt32();
                if (value > 0)
                {
                    deviceBufferLength = (uint)value;
                }
            }

            // This is the size of one sample frame across the channels, with bit channels counted
            // at full parameter width.
            uint channelsDataSize = this.SumUpChannelsDataSize(oscillogram);

            ////Note: Subtracting one sample from the the complete buffer, otherwise integer multiplication is out of range
            ulong complete = (uint)((channelsDataSize > 0) ? (int)(deviceBufferLength / channelsDataSize) - 1 : 0) * oscillogram.SampleRate / 10;
            // complete is the time base that fills the buffer, one sample short. For example,
            // buffer 16000 with 4-byte frames at 250000 gives (4000 - 1) * 250000 / 10 = 99975000.
            // With no channel data, complete is 0.
            foreach (ulong presetValue in this.presetValues)
            {
                // With a sample rate of 0 no preset is added, and complete is 0 as well.
                if (oscillogram.SampleRate != 0)
                {
                    // The preset is rounded down to a whole number of sample intervals. For
                    // example, 1000000 at rate 3000000 gives 10000000 % 3000000 = 1000000, so the
                    // value becomes 900000.
                    ulong modulo = ((presetValue * 10) % oscillogram.SampleRate);
                    ulong ceiling = (presetValue * 10) - modulo;
                    ulong value = ceiling / 10;

                    // A preset is kept if it spans at least ten sample intervals, is at least
                    // 2000000, and is below complete. For example, 5000000 at 250000 spans 200
                    // intervals and is kept when complete is 99975000.
                    if ((((value * 10) / oscillogram.SampleRate) >= 10)
                        && value >= 2000000L && value < complete)
                    {
                        backupTimeBaseValues.Add(value);
                    }
                }
            }

            // Every preset that is kept lies below complete, so the list stays ascending with
            // complete last. With no channel data the result is just [0].
            backupTimeBaseValues.Add(complete);

            return backupTimeBaseValues.ToArray();
        }
        #endregion
    }
}
