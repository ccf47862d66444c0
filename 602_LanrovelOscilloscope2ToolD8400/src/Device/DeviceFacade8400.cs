/*
 * Connects the oscilloscope tool to one drive device. It reads the device's description XML to
 * build signal-source collections, channel defaults and limits. It writes recording settings into
 * device parameters addressed by code index and subindex, reads the status word, and uploads
 * recorded data and trigger setup back into an oscillogram. Collections built from the XML or
 * fetched from the adapter are cached per name, and the cache is emptied whenever the adapter
 * reports going online or offline. Recording runs through WriteOscillogramSettings (block-written,
 * then committed), StartRecording, status polling via ReadOscilloscopeStatus and
 * CheckIfDeviceIsRecording, and UploadOscillogramData, which reads the data file and the same
 * parameters back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Xml;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;
using Lanrovel.Oscilloscope2.Common;
using Lanrovel.Oscilloscope2.Tool.i700.Device;

namespace Lanrovel.Oscilloscope2.Tool.D8400.Device
{
    /// <summary>
    /// Implements the device facade plus function-block and default-settings access for one device
    /// object. Every device read and write goes through DeviceAdapter, which the constructor
    /// creates, and all model objects come from the tool's ModelFactory.
    /// </summary>
    internal class DeviceFacade8400 : IDeviceFacade, IFunctionBlockAccess, IDefaultSettingsAccess
    {
        private readonly IToolBase _toolBase;
        /// <summary>
        /// Number sets are resolved once by name in the constructor. They build the numbers written
        /// to device parameters, each matching the width that write uses.
        /// </summary>
        private readonly INumberSet _uint16NumberSet;
        private readonly INumberSet _int16NumberSet;
        private readonly INumberSet _int32NumberSet;
        private readonly INumberSet _uint32NumberSet;
        private readonly INumberSet _byteNumberSet;

        /// <summary>
        /// Collection names serve both as cache keys and as the names returned by
        /// SignalSourceCollectionNames. The two variable collections are built from the description
        /// XML; the formula collection is synthesized in code.
        /// </summary>
        private const string MotorControlVariablesCollectionName = "MotorControlVariables";
        private const string ApplicationVariablesCollectionName = "ApplicationVariables";
        private const string MathFormulasCollectionName = "Formulae";

        // Minimum information needed for scaling of records
        private struct Scaling
        {
            /// <summary>
            /// Key that Var elements refer to through their Scaling attribute.
            /// </summary>
            public string Id { get; set; }
            public int Numerator { get; set; }
            public int Denominator { get; set; }
            /// <summary>
            /// Offset and Factor are DOUBLE numbers. Factor is assigned only for FIX scalings and
            /// stays null otherwise.
            /// </summary>
            public INumber Offset { get; set; }
            public int AfterComma { get; set; }
            public string Info { get; set; }
            public INumber Factor { get; set; }
            public string Unit { get; set; }
            /// <summary>
            /// Index and subindex of the device parameter that holds the factor for CODE scalings;
            /// ScalingParameterAddress is built from the same pair.
            /// </summary>
            public int ScalingIndex { get; set; }
            public int ScalingSub { get; set; }
            public IAddress ScalingParameterAddress { get; set; }
        }

        /// <summary>
        /// Last value read from the checksum parameter (516,1). Null means the function-block ID
        /// lists must be read again on the next UsedFunctionBlockIds access.
        /// </summary>
        private INumber _functionBlocksChecksum;

        /// <summary>
        /// Device-side path of the recorded data file. LoadDefaultSettings replaces it when the
        /// description XML gives a non-blank FileName.
        /// </summary>
        private string _oscillogramDeviceFilename = "\\DEV0\\OszData.bin";
        /// <summary>
        /// The order here is the order in which GetAllSignalSourceCollections visits the
        /// collections, when this instance is the tool's current facade. LoadDefaultChannelSettings
        /// uses that same order to find a variable name, so an application variable is found before
        /// a motor-control variable of the same name.
        /// </summary>
        private readonly string[] _signalSourceCollectionNames = {ApplicationVariablesCollectionName, MotorControlVariablesCollectionName, MathFormulasCollectionName};

        /// <summary>
        /// Cached function-block IDs, rebuilt by UsedFunctionBlockIds whenever the checksum
        /// changes.
        /// </summary>
        private List<int> _usedFunctionBlockIds = new List<int>();
        /// <summary>
        /// Sample memory budget shared by all channels and divided up by CalcMemUsage.
        /// MaxSampleAllChannel in the description XML overrides it.
        /// </summary>
        private int _maximumSampleCount = 8192;
        /// <summary>
        /// Reported channel count; ChannelNumber in the description XML overrides it.
        /// </summary>
        private int _channelCount = 8;

        /// <summary>
        /// Held weakly so the facade does not keep the device object alive; it starts with a null
        /// target.
        /// </summary>
        private WeakReference _contextObject = new WeakReference(null);
        /// <summary>
        /// Per-name cache of non-formula collections. It is cleared on every Online or Offline
        /// connection change, so variables are reloaded after a reconnect.
        /// </summary>
        private readonly Dictionary<string, ISignalSourceCollection> _signalSourceCache = new Dictionary<string, ISignalSourceCollection>();

        /// <summary>
        /// Resolves the number sets, stores the device object weakly, then creates the adapter and
        /// subscribes to its connection changes. The subscription keeps this facade reachable from
        /// the adapter until Cleanup removes it.
        /// </summary>
        public DeviceFacade8400(IToolBase toolBase, object deviceObject)
        {
            _toolBase = toolBase;

            _uint16NumberSet = _toolBase.GetNumberSet("UINT16");
            _int16NumberSet = _toolBase.GetNumberSet("INT16");
            _uint32NumberSet = _toolBase.GetNumberSet("UINT32");
            _int32NumberSet = _toolBase.GetNumberSet("INT32");
            _byteNumberSet = _toolBase.GetNumberSet("BYTE");

            ContextObject = deviceObject;

            DeviceAdapter = toolBase.FrameAdapterFactory.CreateDeviceAdapter(_toolBase, deviceObject);
            DeviceAdapter.ConnectionStateChanged += DeviceAdapter_ConnectionStateChanged;
        }

        public object ContextObject
        {
            // Returns null once the device object has been garbage-collected.
            get { return _contextObject.IsAlive ? _contextObject.Target : null; }

            private set
            {
                _contextObject = new WeakReference(value);
            }
        }

        /// <summary>
        /// Created in the constructor and never replaced; every device read, write and file access
        /// uses it.
        /// </summary>
        public IDeviceAdapter DeviceAdapter { get; }

        /// <summary>
        /// Detaches the handler before cleaning up the adapter, so a state change raised during
        /// adapter cleanup no longer reaches this facade's cache.
        /// </summary>
        public void Cleanup()
        {
            DeviceAdapter.ConnectionStateChanged -= DeviceAdapter_ConnectionStateChanged;
            DeviceAdapter.Cleanup();
        }

        #region IDeviceFacade Members

        public int ChannelCount => _channelCount;

        /// <summary>
        /// Sample rates use the unit that ValidateSampleRate checks: only whole multiples of
        /// MinimumSampleRate between 1,000,000 and 100,000,000 pass.
        /// </summary>
        public ulong MaximumSampleRate => 100000000;

        public ulong MinimumSampleRate => 1000000;

        /// <summary>
        /// No preset rates are offered; each access returns a new empty list.
        /// </summary>
        public ReadOnlyCollection<ulong> DefaultSampleRates => new List<ulong>().AsReadOnly();

        public string SampleRateHintText => Resources.SampleRateHintText;

        public IEnumerable<string> SignalSourceCollectionNames => _signalSourceCollectionNames;

        /// <summary>
        /// Returns a collection by name. The formula collection is rebuilt on each call and never
        /// cached, and the two variable collections are parsed from the description XML on first
        /// use. Any other name is passed to the adapter. If the adapter returns null, that null is
        /// returned and nothing is cached, so the next call asks the adapter again.
        /// </summary>
        public ISignalSourceCollection GetSignalSourceCollection(string name, bool popUpAllowed)
        {
            if (name == MathFormulasCollectionName)
            {
                // Four math sources: one with the factory's default operator, then Plus, Minus and
                // Division.
                var formulaSources = new List<ISignalSource>();
                formulaSources.Add(_toolBase.ModelFactory.CreateSignalSource<IMathSignalSource>());
                var plusSignalSource = _toolBase.ModelFactory.CreateSignalSource<IMathSignalSource>();
                plusSignalSource.Operator = MathOperator.Plus;
                formulaSources.Add(plusSignalSource);
                var minusSignalSource = _toolBase.ModelFactory.CreateSignalSource<IMathSignalSource>();
                minusSignalSource.Operator = MathOperator.Minus;
                formulaSources.Add(minusSignalSource);
                var divisionSignalSource = _toolBase.ModelFactory.CreateSignalSource<IMathSignalSource>();
                divisionSignalSource.Operator = MathOperator.Division;
                formulaSources.Add(divisionSignalSource);
                return _toolBase.ModelFactory.CreateSignalSourceCollection<ISignalSourceCollection>(name, formulaSources);
            }
            // A cache hit covers any non-formula name, including collections that came from the
            // adapter.
            if (_signalSourceCache.Keys.Contains(name))
                return _signalSourceCache[name];
            if (name == ApplicationVariablesCollectionName)
            {
                // The category strings passed to LoadVariables must equal the List attribute of
                // the Var elements in the XML.
                ISignalSourceCollection appCollection =
                    _toolBase.ModelFactory.CreateSignalSourceCollection<ISignalSourceCollection>(name, LoadVariables("Application"));
                _signalSourceCache.Add(name, appCollection);
            }
            else if (name == MotorControlVariablesCollectionName)
            {
                ISignalSourceCollection motCollection =
                    _toolBase.ModelFactory.CreateSignalSourceCollection<ISignalSourceCollection>(name, LoadVariables("MotorControl"));
                _signalSourceCache.Add(name, motCollection);
            }
            else
            {
                // Names this facade does not build itself are resolved by the adapter.
                ISignalSourceCollection collection = DeviceAdapter.GetSignalSourceCollection(name);

                if (collection == null)
                    return null;

                _signalSourceCache.Add(name, collection);
            }
            return _signalSourceCache[name];
        }

        public ISignalSourceCollection GetSignalSourceCollection(string name)
        {
            return GetSignalSourceCollection(name, true);
        }

        public ReadOnlyCollection<ISignalSourceCollection> GetAllSignalSourceCollections()
        {
            return GetAllSignalSourceCollections(true);
        }

        /// <summary>
        /// Goes through the tool's current DeviceFacade rather than this instance directly, so that
        /// facade's names and caching apply. Collections with no entries are left out. When
        /// includeVirtualSignalSources is false, the formula collection is skipped by its Name.
        /// </summary>
        public ReadOnlyCollection<ISignalSourceCollection> GetAllSignalSourceCollections(bool includeVirtualSignalSources)
        {
            var signalSourceCollections = new List<ISignalSourceCollection>();

            foreach (string name in _toolBase.DeviceFacade.SignalSourceCollectionNames)
            {
                ISignalSourceCollection collection = _toolBase.DeviceFacade.GetSignalSourceCollection(name);
                if (!includeVirtualSignalSources && collection.Name == MathFormulasCollectionName)
                    continue;
                // Any() enumerates the collection, so a variable collection with no matching Var
                // elements in the XML is dropped from the result.
                if (collection.Any())
                    signalSourceCollections.Add(collection);
            }
            return signalSourceCollections.AsReadOnly();
        }

        /// <summary>
        /// Removing an absent name does nothing; the next GetSignalSourceCollection call rebuilds
        /// the entry.
        /// </summary>
        public void RemoveSignalSourceFromCache(string name)
        {
            if (_signalSourceCache.Keys.Contains(name))
                _signalSourceCache.Remove(name);
        }

        public bool IsExternalSignalSourceFileLoadSupported => false;

        /// <summary>
        /// Reads optional limits from the description XML. Each element is handled on its own: a
        /// missing element or an unparsable number keeps the current value (8 channels, the default
        /// file path, 8192 samples). A missing description file leaves everything unchanged.
        /// </summary>
        public void LoadDefaultSettings()
        {
            var document = DeviceAdapter.LoadDescriptionFile(@"*.Oscilloscope.XML");
            if (document == null)
                return;

            var node = document.SelectSingleNode(@"//OscilloscopeConfiguration/ChannelNumber");
            if (node != null)
            {
                int channelCount;
                if (int.TryParse(node.InnerText, out channelCount))
                {
                    _channelCount = channelCount;
                }
            }

            // A blank or whitespace FileName keeps the previous path.
            node = document.SelectSingleNode(@"//OscilloscopeConfiguration/FileName");
            string oszDataFilename = node?.InnerText;
            if (!string.IsNullOrWhiteSpace(oszDataFilename))
            {
                _oscillogramDeviceFilename = oszDataFilename;
            }

            node = document.SelectSingleNode(@"//OscilloscopeConfiguration/MaxSampleAllChannel");
            int maxSampleCount;
            // MaxSampleAllChannel changes the budget that CalcMemUsage divides among channels, and
            // with it the allowed time bases.
            if (node != null && int.TryParse(node.InnerText, out maxSampleCount))
                _maximumSampleCount = maxSampleCount;
        }

        /// <summary>
        /// Assigns default signal sources to the channels of the tool's online oscillogram. Each
        /// Channel element gives VariableName and Color as attributes and the channel number as its
        /// text, parsed with the invariant culture. For example, VariableName X, Color 255 and text
        /// 2 put a clone of X on channel 2 in color 255.
        /// </summary>
        public void LoadDefaultChannelSettings()
        {
            var document = DeviceAdapter.LoadDescriptionFile(@"*.Oscilloscope.XML");
            if (document == null)
                return;
            XmlNodeList channelNodes = document.SelectNodes(@"//DefaultChannels/Channel");
            if (channelNodes == null)
                return;
            // A failure in one element, such as a bad number, is reported quietly and the loop
            // moves on to the next element.
            foreach (XmlElement node in channelNodes)
            {
                try
                {
                    string varName = node.GetAttribute("VariableName");
                    int color = int.Parse(node.GetAttribute("Color"), CultureInfo.InvariantCulture);
                    uint displayNumber = uint.Parse(node.InnerText, CultureInfo.InvariantCulture);
                    ISignalSource signalSource = null;
                    // Searches the non-formula collections and clones the first match, so the
                    // channel never shares the cached instance. If no collection knows the name,
                    // signalSource ends up null and the channel's source is cleared below.
                    foreach (ISignalSourceCollection sigCollection in GetAllSignalSourceCollections(false))
                    {
                        signalSource = sigCollection[varName];
                        if (signalSource != null)
                        {
                            signalSource = signalSource.Clone();
                            break;
                        }
                    }

                    // Without an online oscillogram the whole method returns, so the remaining
                    // elements are skipped.
                    IOnlineOscillogram oscillogram = _toolBase.Oscillograms.Find<IOnlineOscillogram>();
                    if (oscillogram == null)
                        return;
                    IChannel channel = oscillogram.Channels[displayNumber];

                    channel.Color = color;
                    // Only scaled sources carry a unit; for other sources the channel keeps its
                    // current unit.
                    var siSource = signalSource as IScaled;
                    if (siSource != null)
                        channel.Unit = siSource.Unit;
                    channel.SignalSource = signalSource;
                }
                catch (Exception exception)
                {
                    _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.ErrorLoadDefaultSignalSources, exception);
                }
            }
        }

        /// <summary>
        /// Builds the signal sources for one category in two passes over the description XML. The
        /// first pass reads every Scaling element into a dictionary keyed by Id. The second reads
        /// every Var element whose List attribute equals category. A missing file or node list
        /// yields an empty list. The attribute lets the catch blocks here receive corrupted-state
        /// exceptions on the .NET Framework.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private List<ISignalSource> LoadVariables(string category)
        {
            var signalSources = new List<ISignalSource>();
            var scalings = new Dictionary<string, Scaling>();
            var document = DeviceAdapter.LoadDescriptionFile(@"*.Oscilloscope.XML");

            if (document == null)
                return signalSources;

            XmlNodeList scalingNodes = document.SelectNodes(@"//ScalingList/Scaling");
            if (scalingNodes == null)
                return signalSources;
            // A Scaling element with a bad number is reported and left out, so Var elements that
            // refer to it fail later at the dictionary lookup.
            foreach (XmlElement scalingNode in scalingNodes)
            {
                try
                {
                    var scaling = new Scaling
                    {
                        Id = scalingNode.GetAttribute(@"Id"),
                        Numerator = int.Parse(scalingNode.GetAttribute(@"Numerator"), CultureInfo.InvariantCulture),
                        Denominator = int.Parse(scalingNode.GetAttribute(@"Denominator"), CultureInfo.InvariantCulture),
                        Offset = _toolBase.CreateNumber(@"DOUBLE", scalingNode.GetAttribute(@"Offset"), CultureInfo.InvariantCulture),
                        AfterComma = int.Parse(scalingNode.GetAttribute(@"DecimalPlaces"), CultureInfo.InvariantCulture),
                        Info = scalingNode.GetAttribute(@"ScalingInfo").ToUpperInvariant(),
                        Unit = scalingNode.GetAttribute(@"Unit")
                    };

                    // FIX takes the factor straight from ScalingValue. CODE leaves Factor null and
                    // records the device parameter from which ConfigureScaling later reads the
                    // factor. Any other ScalingInfo sets neither. A later element with the same Id
                    // overwrites the earlier one.
                    if (scaling.Info == @"FIX")
                    {
                        scaling.Factor = _toolBase.CreateNumber(@"DOUBLE", scalingNode.GetAttribute(@"ScalingValue"), CultureInfo.InvariantCulture);
                        scaling.ScalingParameterAddress = null;
                    }
                    else if (scaling.Info == @"CODE")
                    {
                        int index = int.Parse(scalingNode.GetAttribute(@"ScalingIndex"), CultureInfo.InvariantCulture);
                        int sub = int.Parse(scalingNode.GetAttribute(@"ScalingSub"), CultureInfo.InvariantCulture);
                        scaling.ScalingIndex = index;
                        scaling.ScalingSub = sub;
                        scaling.ScalingParameterAddress = _toolBase.ModelFactory.CreateAddress<ICodeAddress>(index, sub);
                    }
                    scalings[scaling.Id] = scaling;
                }
                catch (Exception exception)
                {
                    _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.ErrorWhileLoadingSignalSourceDefinitions, exception);
                }
            }

            XmlNodeList varNodes = document.SelectNodes(@"//SymbolVarList/Var");
            if (varNodes == null)
                return signalSources;
            foreach (XmlElement varNode in varNodes)
            {
                try
                {
                    // Var elements of other categories are skipped; the comparison is exact and
                    // case-sensitive.
                    if (varNode.GetAttribute(@"List") != category) continue;
                    // A Var element without Name or Function children throws here; the catch
                    // reports the error and skips the variable.
                    string varName = varNode[@"Name"].InnerText;
                    string name = varName;
                    string functionName = varNode[@"Function"].InnerText;
                    // The display name is prefixed by the function-block instance: Function FB1
                    // with Name Speed gives FB1.Speed, while an empty Function keeps just Speed.
                    if (!string.IsNullOrEmpty(functionName))
                        name = functionName + @"." + name;
                    // The instance number stays 0 when the Function element has no ID attribute.
                    int id = 0;
                    if (!string.IsNullOrEmpty(varNode[@"Function"].GetAttribute(@"ID")))
                        id = int.Parse(varNode[@"Function"].GetAttribute(@"ID"), CultureInfo.InvariantCulture);

                    // Offset becomes the typed address of the variable. WriteOscillogramSettings
                    // sends it as the channel address, and uploads compare it with the addresses
                    // read back.
                    int offset = int.Parse(varNode.GetAttribute(@"Offset"), CultureInfo.InvariantCulture);
                    string numberType = varNode.GetAttribute(@"Type").ToUpperInvariant();
                    string scalingKey = varNode.GetAttribute(@"Scaling");
                    var channelType = byte.Parse(varNode.GetAttribute(@"ChannelType"), CultureInfo.InvariantCulture);
                    // An unknown Scaling key throws KeyNotFoundException, which the catch reports;
                    // the variable is dropped.
                    Scaling scaling = scalings[scalingKey];

                    // Type names the device number set. An unknown type skips the variable
                    // silently, without an error message.
                    INumberSet numberSet = _toolBase.GetNumberSet(numberType);
                    if (numberSet == null)
                        continue;

                    var oscAddress = _toolBase.ModelFactory.CreateAddress<ITypedVariableAddress>(offset, numberSet.ToString());
                    var signalSource = _toolBase.ModelFactory.CreateSignalSource<IScaledFunctionBlockVariableSignalSource>(name, numberSet, oscAddress);

                    signalSource.DefaultUnit = scaling.Unit;
                    signalSource.Unit = scaling.Unit;
                    signalSource.AfterComma = scaling.AfterComma;
                    signalSource.Numerator = scaling.Numerator;
                    signalSource.Denominator = scaling.Denominator;
                    signalSource.Factor = scaling.Factor;
                    signalSource.Offset = scaling.Offset;
                    signalSource.ChannelType = channelType;
                    signalSource.ScalingParameterAddress = scaling.ScalingParameterAddress;
                    // The delegate returns false when the source is not a function-block variable
                    // or has no scaling parameter. Otherwise it reads the factor from the device
                    // parameter captured in this variable's Scaling copy and resets scaling. A
                    // CommunicationException is shown as an error, but the delegate still returns
                    // true.
                    signalSource.ConfigureScaling = sigSource =>
                        {
                            var varSigSrc = sigSource as IScaledFunctionBlockVariableSignalSource;
                            if (varSigSrc == null)
                                return false;

                            if (varSigSrc.ScalingParameterAddress == null)
                                return false;
                            try
                            {
                                varSigSrc.Factor = DeviceAdapter.ReadParameterValue(scaling.ScalingParameterAddress);
                                varSigSrc.ResetScaling();
                            }
                            catch (CommunicationException e)
                            {
                                _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorWhileLoadingSignalSourceDefinitions, e);
                            }
                            return true;
                        };
                    // UpdateScalingValues runs with the delegate already assigned, and its result
                    // becomes IsConfigurationEnabled.
                    signalSource.IsConfigurationEnabled = signalSource.UpdateScalingValues();
                    signalSource.FunctionBlockInstanceName = functionName;
                    signalSource.FunctionBlockVariableName = varName;
                    signalSource.FunctionBlockInstanceNumber = id;
                    signalSource.ResetScaling();
                    signalSources.Add(signalSource);
                }
                catch (Exception exception)
                {
                    _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.ErrorWhileLoadingSignalSourceDefinitions, exception);
                }
            }
            return signalSources;
        }

        /// <summary>
        /// Writes the whole recording setup as one parameter block and commits it; a null
        /// oscillogram does nothing. The finally block turns block writing off even when a write
        /// throws.
        /// </summary>
        public void WriteOscillogramSettings(IOnlineOscillogram oscillogram)
        {
            if (oscillogram == null)
                return;
            // The writes go in this order: sample time, trigger delay, trigger parameters, credit,
            // each channel's data type, address and channel type, value count, then commit.
            // SampleRate is divided by 1000 for INF_nTime and the upload multiplies it back, so
            // 2,000,000 is written as 2000 and read back as 2,000,000.
            try
            {
                // write settings to oscilloscope
                // no reading or writing to device in this try-block before ResetBlockAccessFlags(),
                // otherwise device will destroy all values written after last commit
                DeviceAdapter.IsParameterBlockWritingActive = true;

                // INF_nTime
                DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(730, 1),
                                                  _uint32NumberSet.CreateNumber((float) (oscillogram.SampleRate/1000)));

                // Trigger delay
                DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(742, 1),
                                                  _int16NumberSet.CreateNumber(oscillogram.Trigger.Delay));


                // Special trigger configuration for channel triggering
                var channelTrigger = oscillogram.Trigger as IChannelTrigger;
                // The first matching branch below wins; a trigger that is none of these three
                // kinds is written as a forced trigger.
                var signalSourceTrigger = oscillogram.Trigger as ISignalSourceTrigger;
                var systemEventTrigger = oscillogram.Trigger as ISystemEventTrigger;

                // 0xFF stays when the edge or the system-event name matches no case, and it is
                // then written as INF_TRIG_bTriggerType.
                byte triggerType = 0xFF;

                // Edge triggers are cast to ITriggerWithValue. The edge maps to 1 for rising, 2
                // for falling and 3 for both, the same codes the upload methods decode.
                if (channelTrigger != null || signalSourceTrigger != null)
                {
                    var triggerValue = oscillogram.Trigger as ITriggerWithValue;
                    switch (triggerValue.TriggerEdge)
                    {
                        case TriggerEdge.RisingEdge:
                            triggerType = 1;
                            break;
                        case TriggerEdge.FallingEdge:
                            triggerType = 2;
                            break;
                        case TriggerEdge.BothEdges:
                            triggerType = 3;
                            break;
                    }

                    // The watched variable comes either from the signal-source trigger itself or
                    // from the trigger channel's source. If it is not a scaled variable,
                    // InvalidDataException aborts the method before the commit.
                    IScaledVariableSignalSource scaledVariableSignalSource = null;
                    if (signalSourceTrigger != null)
                    {
                        scaledVariableSignalSource = signalSourceTrigger.SignalSource as IScaledVariableSignalSource;
                    }
                    else
                    {
                        scaledVariableSignalSource = channelTrigger.TriggerChannel.SignalSource as IScaledVariableSignalSource;
                    }


                    if (scaledVariableSignalSource == null)
                        throw new InvalidDataException(@"Undefined signal source detected.");

                    // INF_bRecordMode
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(735, 1), _byteNumberSet.CreateNumber(3));

                    // INF_nTriggerDataType
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(736, 1),
                                                      _uint16NumberSet.CreateNumber(GetDataTypeValue(scaledVariableSignalSource.NumberSet.ToString())));

                    // INF_TRIG_nAddress
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(740, 1),
                                                      _uint32NumberSet.CreateNumber(scaledVariableSignalSource.Address.Value));

                    // INF_TRIG_bTriggerType
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(741, 1), _byteNumberSet.CreateNumber(triggerType));

                    // INF_DATA_DT_Threshold
                    INumber number = _int32NumberSet.CreateNumber(triggerValue.TriggerValue);
                    // The threshold is created as INT32 and then converted into the UINT32 set
                    // with ConvertBinary before writing. The upload converts the value read from
                    // (743,1) back into the source's number set with the same call.
                    INumber unsigned = _uint32NumberSet.ConvertBinary(number);
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(743, 1), unsigned);
                }
                else if (systemEventTrigger != null)
                {
                    // System events map by exact name to codes 4 to 8, matching SystemEventNames
                    // and the decoding in the upload methods. The data type and the threshold are
                    // zeroed.
                    switch (systemEventTrigger.SystemEvent)
                    {
                        case @"Message":
                            triggerType = 4;
                            break;
                        case @"Warning":
                            triggerType = 5;
                            break;
                        case @"TRIP":
                            triggerType = 6;
                            break;
                        case @"FQSP":
                            triggerType = 7;
                            break;
                        case @"FAIL":
                            triggerType = 8;
                            break;
                    }

                    // INF_nTriggerDataType
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(736, 1), _uint16NumberSet.CreateNumber(0));

                    // INF_TRIG_bTriggerType
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(741, 1), _byteNumberSet.CreateNumber(triggerType));

                    // INF_DATA_DT_Threshold
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(743, 1), _int32NumberSet.CreateNumber(0));
                }
                else
                {
                    // just force a trigger
                    // INF_nTriggerDataType
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(736, 1), _uint16NumberSet.CreateNumber(0));

                    // INF_bRecordMode
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(735, 1), _byteNumberSet.CreateNumber(0));

                    // INF_TRIG_bTriggerType
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(741, 1), _byteNumberSet.CreateNumber(0));

                    // INF_DATA_DT_Threshold
                    DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(743, 1), _int32NumberSet.CreateNumber(0));
                }

                // INF_nCredit
                DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(746, 1), _uint16NumberSet.CreateNumber(1));

                // write values for INF_nDataType, INF_nAddress and INF_bChannelType
                foreach (IChannel channel in oscillogram.Channels)
                {
                    // Only real scaled variables are set up for recording: their data type,
                    // address and channel type go to subindex channel.Number + 1, so channel
                    // number 2 uses subindex 3. Every other channel, including a virtual one, gets
                    // data type 0.
                    var scaled = channel.SignalSource as IScaledVariableSignalSource;
                    if (scaled != null && !(channel.SignalSource is IVirtualSignalSource))
                    {
                        // INF_nDataType
                        DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(736, (int) channel.Number + 1),
                                                          _uint16NumberSet.CreateNumber(GetDataTypeValue(channel.SignalSource.NumberSet.ToString())));

                        // INF_nAddress
                        DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(740, (int) channel.Number + 1),
                                                          _uint32NumberSet.CreateNumber(scaled.Address.Value));

                        // INF_bChannelType
                        DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(735, (int) channel.Number + 1),
                                                          _byteNumberSet.CreateNumber(scaled.ChannelType));
                    }
                    else
                    {
                        DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(736, (int) channel.Number + 1), _uint16NumberSet.CreateNumber(0));
                    }
                }

                // INF_nValueCount
                DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(731, 1), _uint32NumberSet.CreateNumber(oscillogram.ValueCount));

                // The commit is the last call inside the try; if any earlier write throws, the
                // block is never committed.
                DeviceAdapter.CommitWritingParameterValues();
            }
            finally
            {
                DeviceAdapter.IsParameterBlockWritingActive = false;
            }
        }

        /// <summary>
        /// Encodes a type name as the device data-type word: the byte width, plus 256 for signed
        /// types. For example, INT gives 2 + 256 = 258. Unknown names give 0, the same value
        /// written for channels without a source.
        /// </summary>
        private static ushort GetDataTypeValue(string dataTypeName)
        {
            switch (dataTypeName)
            {
                case "BOOL":
                case "BYTE":
                case "USINT":
                    return 1;
                case "UINT":
                    return 2;
                case "UDINT":
                case "DWORD":
                    return 4;
                case "SINT":
                    return 1 + 256;
                case "INT":
                    return 2 + 256;
                case "DINT":
                    return 4 + 256;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Decodes device data-type words when reading back. Each width decodes to one name only,
        /// so 1 always comes back as BOOL and 4 as UDINT, whichever name was written. Values
        /// without a case give an empty string.
        /// </summary>
        private static string GetDataTypeName(ushort dataTypeValue)
        {
            switch (dataTypeValue)
            {
                case 1:
                    return "BOOL";

                case 2:
                    return "UINT";
                case 4:
                    return "UDINT";
                case 257:
                    return "SINT";
                case 258:
                    return "INT";
                case 260:
                    return "DINT";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Writes 2 to parameter (732,1); StopRecording writes 3 to the same parameter.
        /// </summary>
        public void StartRecording()
        {
            DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(732, 1), _uint16NumberSet.CreateNumber(2));
        }

        public void StopRecording()
        {
            DeviceAdapter.WriteParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(732, 1), _uint16NumberSet.CreateNumber(3));
        }

        /// <summary>
        /// Reads the status word (747,1). On a CommunicationException the error is shown quietly
        /// and Offline is returned instead of throwing.
        /// </summary>
        public OscilloscopeStates ReadOscilloscopeStatus()
        {
            try
            {
                return TranslateDeviceValue(DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(747, 1)));
            }
            catch (CommunicationException exception)
            {
                _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.ErrorReadingOscilloscopeState, exception);
                return OscilloscopeStates.Offline;
            }
        }

        /// <summary>
        /// Maps status bits onto flags, starting from Idle: bit 1 Recording, bit 2 DataPresent,
        /// bits 3 and 4 Error, bit 5 SetRecord, bit 6 Trigger. Bit 0 and bits above 6 are ignored.
        /// For example, 70 (binary 1000110) has bits 1, 2 and 6 set and gives Recording,
        /// DataPresent and Trigger. A value outside the uint range makes Convert.ToUInt32 throw.
        /// </summary>
        public OscilloscopeStates TranslateDeviceValue(INumber number)
        {
            if (number == null)
                throw new ArgumentNullException(@"number");

            uint statusValue = Convert.ToUInt32(number.Value, CultureInfo.InvariantCulture);

            OscilloscopeStates translatedState = OscilloscopeStates.Idle;

            if (IsBitSet(statusValue, 1)) translatedState |= OscilloscopeStates.Recording;
            if (IsBitSet(statusValue, 2)) translatedState |= OscilloscopeStates.DataPresent;
            if (IsBitSet(statusValue, 3)) translatedState |= OscilloscopeStates.Error;
            if (IsBitSet(statusValue, 4)) translatedState |= OscilloscopeStates.Error;
            if (IsBitSet(statusValue, 5)) translatedState |= OscilloscopeStates.SetRecord;
            if (IsBitSet(statusValue, 6)) translatedState |= OscilloscopeStates.Trigger;

            return translatedState;
        }

        /// <summary>
        /// The status is read from the device first, so a communication failure counts as Offline
        /// and the result is false.
        /// </summary>
        public bool CheckIfDeviceIsRecording()
        {
            return CheckIfDeviceIsRecording(ReadOscilloscopeStatus());
        }

        /// <summary>
        /// Checks if recording is finished. If no state can be retrieved, it is assumed that the device
        /// is offline and has finished recording.
        /// </summary>
        /// <param name="state">previously read oscilloscope state</param>
        /// <returns>true if still recording, or false if has finished</returns>
        public bool CheckIfDeviceIsRecording(OscilloscopeStates state)
        {
            // A state of exactly Idle or exactly Offline means not recording. Any other
            // combination counts as recording until Trigger, Error or Stopped is set. For example,
            // Recording with DataPresent gives true, while Recording with Trigger gives false.
            switch (state)
            {
                case OscilloscopeStates.Idle:
                case OscilloscopeStates.Offline:

                    // these are not really cases for busy, so ignore and return false
                    break;
                default:
                    return (!state.HasFlag(OscilloscopeStates.Trigger) && !state.HasFlag(OscilloscopeStates.Error) &&
                            !state.HasFlag(OscilloscopeStates.Stopped));
            }

            return false;
        }

        public bool CheckIfRecordingConfigurationIsAllowed()
        {
            return true;
        }

        /// <summary>
        /// Bit numbers count from 0, so bitNumber 2 tests the mask 4.
        /// </summary>
        private static bool IsBitSet(uint statusValue, short bitNumber)
        {
            return ((statusValue & (1 << bitNumber)) != 0);
        }

        /// <summary>
        /// Uploads the recorded data file and the recording parameters into the oscillogram. The
        /// two argument checks throw straight to the caller. Inside the try the method checks the
        /// file, restores the sample rate and time base, re-matches channel sources, rebuilds the
        /// trigger, unwraps the trigger index and assigns recorded values. Any exception there is
        /// shown as an error, and whatever was set before it stays set. The attribute lets that
        /// catch receive corrupted-state exceptions on the .NET Framework.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public void UploadOscillogramData(IOnlineOscillogram oscillogram)
        {
            if (oscillogram == null)
                throw new ArgumentNullException(@"oscillogram");

            if (oscillogram.ValueCount == 0)
                throw new ArgumentException(@"Sample value count is configured as 0.");

            try
            {
                // Set wait cursor
                _toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Wait;

                OscillogramDocument document = GetOscillogramFromDevice();

                _toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Wait;


                // A missing, faulty, invalid or empty document is turned into a
                // CommunicationException, so it reaches the error display through the catch below.
                if (document == null || document.HasError || !document.IsOscillogramValid)
                {
                    throw new CommunicationException(@"Invalid oscillogram loaded from device.");
                }

                if (document.NumberOfMeasuredValues == 0)
                {
                    throw new CommunicationException(@"No values found in the oscillogram data file.");
                }


                oscillogram.UploadTime = DateTime.Now;

                // The device stores the sample rate divided by 1000, so a value of 2000 read back
                // gives 2,000,000.
                oscillogram.SampleRate = (uint) DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(730, 1)).Value*1000;

                uint afterTime = (uint) DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(731, 1)).Value;

                // afterTime is the value count written as INF_nValueCount. TimeBase =
                // round((afterTime − 1) / 10) × SampleRate, where Convert.ToUInt64 rounds halves
                // to even. For example, afterTime 1001 with SampleRate 2,000,000 gives 100 ×
                // 2,000,000 = 200,000,000. ViewTimeBase starts out equal to it.
                oscillogram.TimeBase = Convert.ToUInt64((afterTime-1)/10.0)*oscillogram.SampleRate;
                oscillogram.ViewTimeBase = oscillogram.TimeBase;

                // first try application variables
                ISignalSourceCollection applicationsCollection = GetSignalSourceCollection(ApplicationVariablesCollectionName);
                ISignalSourceCollection motorcontrolCollection = GetSignalSourceCollection(MotorControlVariablesCollectionName);

                // retrieve source for all channels
                foreach (IChannel channel in oscillogram.Channels)
                {
                    // Math sources are computed locally, so they keep their setting and read no
                    // device parameters.
                    if (channel.SignalSource is IMathSignalSource)
                        continue;
                    // Each channel's data type and address are read from subindex channel.Number +
                    // 1, where WriteOscillogramSettings put them.
                    ushort type = (ushort) DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(736, (int) channel.Number + 1)).ToInt32();
                    uint address = (uint) DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(740, (int) channel.Number + 1)).ToInt32();

                    var signalSourceAddress = _toolBase.ModelFactory.CreateAddress<ITypedVariableAddress>((int) address, GetDataTypeName(type));
                    // The source is replaced in three cases: the channel has none; it holds a
                    // virtual source while the device reports a non-zero type (&& binds tighter
                    // than ||); or the device address or type differs from the channel's source.
                    // The replacement is looked up by address in the application variables, then
                    // in the motor-control variables, and cloned. If neither collection has it,
                    // the channel's source becomes null.
                    if (channel.SignalSource == null ||
                        channel.SignalSource is IVirtualSignalSource && type != 0 ||
                        (!signalSourceAddress.IsEqual(channel.SignalSource.Address)
                         || GetDataTypeValue(channel.SignalSource.NumberSet.ToString()) != type))
                    {
                        ISignalSource signalSource = applicationsCollection[signalSourceAddress] ?? motorcontrolCollection[signalSourceAddress];
                        signalSource = signalSource?.Clone();
                        channel.SignalSource = signalSource;
                    }
                    // Sources that allow configured scaling and ask for it after upload refresh
                    // their scaling values from the device now.
                    var configurableScaling = channel.SignalSource as IConfigurableScaling;

                    if (configurableScaling != null && configurableScaling.IsConfigurationEnabled &&
                        configurableScaling.ConfigureScalingAfterUpload)
                        configurableScaling.UpdateScalingValues();
                }

                // setup trigger, first detect trigger mode
                var triggerMode = (byte) DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(741, 1)).ToInt32();

                // Trigger codes read from (741,1): 1 to 3 are edge triggers and 4 to 8 are system
                // events.
                ITrigger uploadTrigger;
                switch (triggerMode)
                {
                    case 1:
                    case 2:
                    case 3:
                        // rising, falling or both edges trigger
                        // first get trigger source
                        uint triggerAddress = Convert.ToUInt32(DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(740, 1)).ToInt32());
                        // The trigger variable is identified by the address and data type at
                        // subindex 1 and is looked up the same way as the channel sources.
                        var triggerDataType = (ushort) DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(736, 1)).ToInt32();
                        var triggerSignalSourceAddress = _toolBase.ModelFactory.CreateAddress<ITypedVariableAddress>((int) triggerAddress, GetDataTypeName(triggerDataType));

                        var triggerSource = applicationsCollection[triggerSignalSourceAddress] ?? motorcontrolCollection[triggerSignalSourceAddress];
                        triggerSource = triggerSource?.Clone();

                        // If a channel already shows the trigger variable (same address), a
                        // channel trigger is built on that channel. Otherwise a signal-source
                        // trigger is built, and its source may be null when no collection knows
                        // the address.
                        IChannel triggerChannel = null;
                        if (triggerSource != null)
                        {
                            foreach (IChannel channel in oscillogram.Channels)
                            {
                                if (channel.SignalSource != null && channel.SignalSource.Address.IsEqual(triggerSource.Address))
                                {
                                    triggerChannel = channel;
                                    break;
                                }
                            }
                        }
                        INumberSet triggerValueNumberSet = null;
                        ITriggerWithValue normalTrigger;
                        if (triggerChannel != null)
                        {
                            normalTrigger = _toolBase.ModelFactory.CreateTrigger<IChannelTrigger>();
                            ((IChannelTrigger) normalTrigger).TriggerChannel = triggerChannel;
                            triggerValueNumberSet = triggerChannel.SignalSource.NumberSet;
                        }
                        else
                        {
                            normalTrigger = _toolBase.ModelFactory.CreateTrigger<ISignalSourceTrigger>();
                            ((ISignalSourceTrigger) normalTrigger).SignalSource = triggerSource;
                            if (triggerSource != null)
                            {
                                triggerValueNumberSet = triggerSource.NumberSet;
                            }
                        }
                        normalTrigger.TriggerEdge =
                            triggerMode == 1 ? TriggerEdge.RisingEdge : triggerMode == 2 ? TriggerEdge.FallingEdge : TriggerEdge.BothEdges;
                        INumber triggerValue = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(743, 1));
                        // The raw threshold is converted into the trigger variable's number set;
                        // when no set is known, the raw value is kept.
                        if (triggerValueNumberSet != null)
                        {
                            triggerValue = triggerValueNumberSet.ConvertBinary(triggerValue);
                        }
                        normalTrigger.TriggerValue = triggerValue;
                        normalTrigger.Delay = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(742, 1)).ToInt32();
                        uploadTrigger = normalTrigger;
                        break;

                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                        // system event trigger
                        var sysTrigger = _toolBase.ModelFactory.CreateTrigger<ISystemEventTrigger>();
                        switch (triggerMode)
                        {
                            case 4:
                                sysTrigger.SystemEvent = @"Message";
                                break;
                            case 5:
                                sysTrigger.SystemEvent = @"Warning";
                                break;
                            case 6:
                                sysTrigger.SystemEvent = @"TRIP";
                                break;
                            case 7:
                                sysTrigger.SystemEvent = @"FQSP";
                                break;
                            case 8:
                                sysTrigger.SystemEvent = @"FAIL";
                                break;
                        }
                        sysTrigger.Delay = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(742, 1)).ToInt32();
                        uploadTrigger = sysTrigger;
                        break;
                    default:
                        // any other mode from the device is detected as forced to keep things simple
                        uploadTrigger = _toolBase.ModelFactory.CreateTrigger<IForcedTrigger>();
                        uploadTrigger.Delay = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(742, 1)).ToInt32();
                        break;
                }

                // handle trigger index correctly
                uint resultTriggerIndex = document.TriggerIndex + (document.StartIndex >= document.TriggerIndex ? document.NumberOfMeasuredValues : 0);
                resultTriggerIndex -= document.StartIndex;
                uploadTrigger.TriggerIndex = (int) resultTriggerIndex;

                // let a trigger look like set
                Tools.InitializeTriggerSetPointValue(_toolBase, uploadTrigger as ITriggerWithValue, 3);

                oscillogram.Trigger = uploadTrigger;

                // Recorded collections are assigned in channel order. The enumerator skips
                // channels with no source or a virtual source, so each collection lands on the
                // next channel that has a device source. The loop stops once the enumerator's
                // Current is null, and any collections left over are ignored.
                IEnumerator<IChannel> enumerator = oscillogram.Channels.GetEnumerator();
                enumerator.MoveNext();
                foreach (ReadOnlyCollection<IRecordedValue> collection in document.RecordedValues)
                {
                    while (enumerator.Current != null && (enumerator.Current.SignalSource == null ||
                                                          enumerator.Current.SignalSource is IVirtualSignalSource))
                    {
                        enumerator.MoveNext();
                    }
                    if (enumerator.Current == null)
                        break;

                    // BOOL channels whose data arrives as USINT are converted value by value:
                    // non-zero becomes true and zero becomes false. Any other mismatch between the
                    // channel's type and the first recorded value's type throws, which aborts the
                    // upload through the catch.
                    if (enumerator.Current.SignalSource.NumberSet.ToString() == @"BOOL" && collection[0].Value.NumberSet.ToString() == @"USINT")
                    {
                        // special conversion of BOOL channels
                        foreach (IRecordedValue value in collection)
                        {
                            value.Value = _toolBase.CreateNumber(!value.Value.IsEqualTo(0));
                        }
                    }
                    else if (enumerator.Current.SignalSource.NumberSet.ToString() != collection[0].Value.NumberSet.ToString())
                    {
                        throw new InvalidDataException(@"Data type of recorded values does not match configured channel's data type.");
                    }

                    enumerator.Current.RecordedValues = collection;
                    enumerator.MoveNext();
                }
                enumerator.Dispose();

                // The oscillogram is marked uploaded and its setup backed up. IsChangedByUser is
                // cleared only after that, so the fresh upload does not count as a user edit.
                // Identification data comes from the tool's current facade adapter.
                oscillogram.IsUploaded = true;
                oscillogram.BackupSetup();
                oscillogram.UploadTime = DateTime.Now;
                oscillogram.DeviceIdentificationData = _toolBase.DeviceFacade.DeviceAdapter.DeviceIdentificationData;
                oscillogram.IsChangedByUser = false;
                oscillogram.InitializeCursorPositions();
            }
            catch (Exception exception)
            {
                _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorUploadingOscillogram, exception);
            }
            finally
            {
                // Reset wait cursor
                _toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Default;
            }
        }

        /// <summary>
        /// Uploading the settings and uploading the data are the same operation here.
        /// </summary>
        public void UploadOscillogramSettings(IOnlineOscillogram oscillogram)
        {
            UploadOscillogramData(oscillogram);
        }

        /// <summary>
        /// Reads only the recording parameters back (sample rate, time base, channel sources and
        /// trigger), without transferring the data file. No trigger index or recorded values are
        /// set, and the upload flags are left as they are. The argument checks throw; errors inside
        /// the try are shown, and the cursor is reset in finally.
        /// </summary>
        public void UploadConfiguration(IOnlineOscillogram oscillogram)
        {
            if (oscillogram == null)
                throw new ArgumentNullException(@"oscillogram");

            if (oscillogram.ValueCount == 0)
                throw new ArgumentException(@"Sample value count is configured as 0.", @"oscillogram");

            try
            {
                // Set wait cursor
                _toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Wait;

                // Uses the same conversions as UploadOscillogramData: the rate times 1000, and the
                // time base derived from the value count.
                oscillogram.SampleRate = (uint)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(730, 1)).Value * 1000;
                uint afterTime = (uint)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(731, 1)).Value;
                oscillogram.TimeBase = Convert.ToUInt64((afterTime - 1) / 10.0) * oscillogram.SampleRate;
                oscillogram.ViewTimeBase = oscillogram.TimeBase;

                // first try application variables
                ISignalSourceCollection applicationsCollection = GetSignalSourceCollection(ApplicationVariablesCollectionName);
                ISignalSourceCollection motorcontrolCollection = GetSignalSourceCollection(MotorControlVariablesCollectionName);

                // retrieve source for all channels
                foreach (IChannel channel in oscillogram.Channels)
                {
                    // Channel sources are matched exactly as in UploadOscillogramData, including
                    // the lookup order and the cloning.
                    if (channel.SignalSource is IMathSignalSource)
                        continue;
                    ushort type = (ushort)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(736, (int)channel.Number + 1)).ToInt32();
                    uint address = (uint)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(740, (int)channel.Number + 1)).ToInt32();

                    var signalSourceAddress = _toolBase.ModelFactory.CreateAddress<ITypedVariableAddress>((int)address, GetDataTypeName(type));
                    if (channel.SignalSource == null ||
                        channel.SignalSource is IVirtualSignalSource && type != 0 ||
                        (!signalSourceAddress.IsEqual(channel.SignalSource.Address)
                         || GetDataTypeValue(channel.SignalSource.NumberSet.ToString()) != type))
                    {
                        ISignalSource signalSource = applicationsCollection[signalSourceAddress] ?? motorcontrolCollection[signalSourceAddress];
                        signalSource = signalSource?.Clone();
                        channel.SignalSource = signalSource;
                    }
                    var configurableScaling = channel.SignalSource as IConfigurableScaling;

                    if (configurableScaling != null && configurableScaling.IsConfigurationEnabled &&
                        configurableScaling.ConfigureScalingAfterUpload)
                        configurableScaling.UpdateScalingValues();
                }

                // setup trigger, first detect trigger mode
                var triggerMode = (byte)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(741, 1)).ToInt32();

                ITrigger uploadTrigger;
                // Trigger decoding mirrors UploadOscillogramData; the trigger index is not touched
                // because no data file is read.
                switch (triggerMode)
                {
                    case 1:
                    case 2:
                    case 3:
                        // rising, falling or both edges trigger
                        // first get trigger source
                        uint triggerAddress = Convert.ToUInt32(DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(740, 1)).ToInt32());
                        var triggerDataType = (ushort)DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(736, 1)).ToInt32();
                        var triggerSignalSourceAddress = _toolBase.ModelFactory.CreateAddress<ITypedVariableAddress>((int)triggerAddress, GetDataTypeName(triggerDataType));

                        var triggerSource = applicationsCollection[triggerSignalSourceAddress] ?? motorcontrolCollection[triggerSignalSourceAddress];
                        triggerSource = triggerSource?.Clone();

                        IChannel triggerChannel = null;
                        if (triggerSource != null)
                        {
                            foreach (IChannel channel in oscillogram.Channels)
                            {
                                if (channel.SignalSource != null && channel.SignalSource.Address.IsEqual(triggerSource.Address))
                                {
                                    triggerChannel = channel;
                                    break;
                                }
                            }
                        }
                        INumberSet triggerValueNumberSet = null;
                        ITriggerWithValue normalTrigger;
                        if (triggerChannel != null)
                        {
                            normalTrigger = _toolBase.ModelFactory.CreateTrigger<IChannelTrigger>();
                            ((IChannelTrigger)normalTrigger).TriggerChannel = triggerChannel;
                            triggerValueNumberSet = triggerChannel.SignalSource.NumberSet;
                        }
                        else
                        {
                            normalTrigger = _toolBase.ModelFactory.CreateTrigger<ISignalSourceTrigger>();
                            ((ISignalSourceTrigger)normalTrigger).SignalSource = triggerSource;
                            if (triggerSource != null)
                            {
                                triggerValueNumberSet = triggerSource.NumberSet;
                            }
                        }
                        normalTrigger.TriggerEdge =
                            triggerMode == 1 ? TriggerEdge.RisingEdge : triggerMode == 2 ? TriggerEdge.FallingEdge : TriggerEdge.BothEdges;
                        INumber triggerValue = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(743, 1));
                        if (triggerValueNumberSet != null)
                        {
                            triggerValue = triggerValueNumberSet.ConvertBinary(triggerValue);
                        }
                        normalTrigger.TriggerValue = triggerValue;
                        normalTrigger.Delay = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(742, 1)).ToInt32();
                        uploadTrigger = normalTrigger;
                        break;

                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                        // system event trigger
                        var sysTrigger = _toolBase.ModelFactory.CreateTrigger<ISystemEventTrigger>();
                        switch (triggerMode)
                        {
                            case 4:
                                sysTrigger.SystemEvent = @"Message";
                                break;
                            case 5:
                                sysTrigger.SystemEvent = @"Warning";
                                break;
                            case 6:
                                sysTrigger.SystemEvent = @"TRIP";
                                break;
                            case 7:
                                sysTrigger.SystemEvent = @"FQSP";
                                break;
                            case 8:
                                sysTrigger.SystemEvent = @"FAIL";
                                break;
                        }
                        sysTrigger.Delay = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(742, 1)).ToInt32();
                        uploadTrigger = sysTrigger;
                        break;
                    default:
                        // any other mode from the device is detected as forced to keep things simple
                        ITrigger forcedTrigger = _toolBase.ModelFactory.CreateTrigger<IForcedTrigger>();
                        forcedTrigger.Delay = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(742, 1)).ToInt32();
                        uploadTrigger = forcedTrigger;
                        break;
                }

                // let a trigger look like set
                Tools.InitializeTriggerSetPointValue(_toolBase, uploadTrigger as ITriggerWithValue, 3);

                oscillogram.Trigger = uploadTrigger;
            }
            catch (Exception exception)
            {
                _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorUploadingOscillogram, exception);
            }
            finally
            {
                // Reset wait cursor
                _toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Default;
            }
        }

        /// <summary>
        /// Reads the data file at the configured path. An empty file returns null. A
        /// FileTransferException is shown quietly and also returns null. Any other exception, such
        /// as one from building the document, passes to the caller.
        /// </summary>
        private OscillogramDocument GetOscillogramFromDevice()
        {
            try
            {
                byte[] data = DeviceAdapter.UploadFile(_oscillogramDeviceFilename);

                if (data.Length == 0)
                    return null;

                return new OscillogramDocument(_toolBase, data);
            }
            catch (FileTransferException e)
            {
                _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.ErrorUploadingOscillogram, e);
                return null;
            }
        }

        /// <summary>
        /// Checks the same path that LoadDefaultSettings may have replaced.
        /// </summary>
        public bool CheckIfOscillogramIsAvailable()
        {
            return DeviceAdapter.FileExists(_oscillogramDeviceFilename);
        }

        /// <summary>
        /// Both checks must pass. For example, 3,000,000 is accepted; 2,500,000 fails the multiple
        /// test, while 0 and 101,000,000 fail the range test.
        /// </summary>
        public bool ValidateSampleRate(ulong sampleRate)
        {
            if (sampleRate%MinimumSampleRate != 0)
                return false;
            if (sampleRate < MinimumSampleRate || sampleRate > MaximumSampleRate)
                return false;
            return true;
        }

        /// <summary>
        /// Returns one trigger of each kind in a fixed order: forced, channel, signal source,
        /// system event. The active trigger fills its own slot so its settings are kept, and a
        /// newly created system-event trigger starts on Message.
        /// </summary>
        public ReadOnlyCollection<ITrigger> CreateTriggerSet(ITrigger activeTrigger)
        {
            var triggers = new List<ITrigger>();

            triggers.Add(activeTrigger is IForcedTrigger ? activeTrigger : _toolBase.ModelFactory.CreateTrigger<IForcedTrigger>());
            triggers.Add(activeTrigger is IChannelTrigger ? activeTrigger : _toolBase.ModelFactory.CreateTrigger<IChannelTrigger>());
            triggers.Add(activeTrigger is ISignalSourceTrigger ? activeTrigger : _toolBase.ModelFactory.CreateTrigger<ISignalSourceTrigger>());
            if (activeTrigger is ISystemEventTrigger)
            {
                triggers.Add(activeTrigger);
            }
            else
            {
                var sysTrigger = _toolBase.ModelFactory.CreateTrigger<ISystemEventTrigger>();
                sysTrigger.SystemEvent = @"Message";
                triggers.Add(sysTrigger);
            }

            return triggers.AsReadOnly();
        }

        /// <summary>
        /// The edge list matches the codes 1 to 3 used when writing and uploading.
        /// </summary>
        public IEnumerable<TriggerEdge> AllowedTriggerEdges => new List<TriggerEdge> {TriggerEdge.RisingEdge, TriggerEdge.FallingEdge, TriggerEdge.BothEdges}.AsReadOnly();

        public string TriggerConditionLabel => string.Empty;

        /// <summary>
        /// The names must match the case labels in WriteOscillogramSettings and the upload methods
        /// exactly, including their case.
        /// </summary>
        public ReadOnlyCollection<string> SystemEventNames =>
            new List<string> {@"Message", @"Warning", @"TRIP", @"FQSP", @"FAIL"}.AsReadOnly();

        /// <summary>
        /// Reads the checksum (516,1) on every access and rereads the ID lists only when it differs
        /// from the stored value or none is stored. IDs come from subindices 1 to 50 of parameter
        /// 455 and 1 to 60 of parameter 458. Zeros are skipped and duplicates are kept.
        /// </summary>
        public ReadOnlyCollection<int> UsedFunctionBlockIds
        {
            get
            {
                try
                {
                    INumber checksum = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(516, 1));

                    if (_functionBlocksChecksum == null || !checksum.IsEqualTo(_functionBlocksChecksum))
                    {
                        _functionBlocksChecksum = checksum;
                        // A new list replaces the old one, so a read-only wrapper handed out
                        // earlier keeps showing the previous IDs.
                        _usedFunctionBlockIds = new List<int>();
                        for (int i = 1 /* [1 ... 50] */; i <= 50; i++)
                        {
                            INumber id = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(455, i));
                            if (!id.IsEqualTo(0))
                                _usedFunctionBlockIds.Add(id.ToInt32());
                        }

                        for (int i = 1 /* [1 ... 60] */; i <= 60; i++)
                        {
                            INumber id = DeviceAdapter.ReadParameterValue(_toolBase.ModelFactory.CreateAddress<ICodeAddress>(458, i));
                            if (!id.IsEqualTo(0))
                                _usedFunctionBlockIds.Add(id.ToInt32());
                        }
                    }
                }
                catch (CommunicationException e)
                {
                    // On a communication failure the list is emptied and the checksum forgotten,
                    // so the next access reads everything again; the empty list is still returned.
                    _usedFunctionBlockIds?.Clear();
                    _functionBlocksChecksum = null;
                    _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(@"Searching used function blocks failed.", e);
                }

                return _usedFunctionBlockIds?.AsReadOnly();
            }
        }

        public string OscilloscopeLastSettingsFileName => @"LastConfiguration";

        public string OscillogramGroupName => @"GDO_Files";

        public bool IsSafetyValidationSupportedByDevice => false;

        /// <summary>
        /// For a merged oscillogram, returns the distinct time bases of the oscillograms its
        /// channels come from, sorted ascending. Otherwise returns the fixed steps from 20,000,000
        /// up to the longest recordable time base, then that maximum itself when it is not already
        /// a step. A null oscillogram gives an empty list.
        /// </summary>
        public IEnumerable<ulong> CalculateAllowedTimeBaseValues(IOscillogram oscillogram)
        {
            var resultList = new List<ulong>();
            if (oscillogram == null)
                return resultList;
            // for calculating timebase values the oscillogram setup is needed. This setup means at this time:
            // 1. ValueCount - given by source code in oscilloscope project. may not be configurable
            // 2. SampleRate - given by source code in oscilloscope project. may not be configurable

            var mergedOscillogram = oscillogram as IMergedOscillogram;
            if (mergedOscillogram != null)
            {
                // in case of merged oscillograms, use timebase values of all containing oscillograms
                foreach (IChannel channel in mergedOscillogram.Channels)
                {
                    if (channel.SignalSource == null) continue;
                    ulong channelMerged = channel.ParentOscillogram.TimeBase;
                    var channelOnlineOscillogram = channel.ParentOscillogram as IOnlineOscillogram;
                    if (channelOnlineOscillogram != null)
                    {
                        // An online parent contributes the time base of its record setup rather
                        // than its current one.
                        channelMerged = channelOnlineOscillogram.RecordSetup.TimeBase;
                    }
                    if (!resultList.Contains(channelMerged))
                        resultList.Add(channelMerged);
                }
                return resultList.OrderBy(x => x).ToArray();
            }

            // For example, CalcMemUsage 910 with SampleRate 1,000,000 gives (910 − 1) × 100,000 =
            // 90,900,000, so the result is 20,000,000, 50,000,000 and 90,900,000.
            ulong minimumTimeBase = (CalcMemUsage(oscillogram) - 1) * (oscillogram.SampleRate/10);
            ulong[] theoValues = {20000000, 50000000, 100000000, 200000000, 500000000, 1000000000, 2000000000, 5000000000, 10000000000, 20000000000, 50000000000};

            ulong last = minimumTimeBase;
            foreach (ulong timeBase in theoValues)
            {
                if (timeBase >= 20000000 && timeBase <= minimumTimeBase)
                {
                    resultList.Add(timeBase);
                    last = timeBase;
                }
            }
            // A maximum that equals a step is not added twice; a maximum of exactly 50,000,000
            // ends the list at that step.
            if (!minimumTimeBase.Equals(last))
                resultList.Add(minimumTimeBase);
            return resultList.ToArray();
        }

        /// <summary>
        /// Estimates the samples per channel from the shared budget. Each 1-, 2- or 4-byte channel
        /// adds its width per sample, and each 1-byte channel also takes one value off the budget.
        /// For example, 8192 with one 1-byte, two 2-byte and one 4-byte channel gives (8192 − 1) /
        /// 9 = 910. Channels of other widths add nothing, and with no counted channel the whole
        /// budget is returned.
        /// </summary>
        private uint CalcMemUsage(IOscillogram oscillogram)
        {
            ushort valuesPerSample = 0;
            ushort numbCntr = 0;
            foreach (IChannel channel in oscillogram.Channels)
            {
                if (channel.SignalSource == null)
                    continue;
                switch (channel.SignalSource.NumberSet.ByteLength)
                {
                    case 1:
                        numbCntr++;
                        valuesPerSample++;
                        break;
                    case 2:
                        valuesPerSample += 2;
                        break;
                    case 4:
                        valuesPerSample += 4;
                        break;
                }
            }
            if (valuesPerSample > 0)
                return (uint)((_maximumSampleCount - numbCntr) / valuesPerSample);
            return (uint) _maximumSampleCount;
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Clears the cache on both Online and Offline so collections are reloaded after a
        /// reconnect; other states leave it intact.
        /// </summary>
        private void DeviceAdapter_ConnectionStateChanged(object sender, ConnectionStateEventArgs args)
        {
            if (args.ConnectionState == ConnectionState.Offline)
                _signalSourceCache.Clear();
            if (args.ConnectionState == ConnectionState.Online)
                _signalSourceCache.Clear();
        }

        #endregion
    }
}
