/*
 * Reads a .LOS oscillogram file, an XML document with an Oscillogram root element, into an
 * IArchivedOscillogram built through ToolBase.ModelFactory. Read(string) checks the file name and
 * that the file exists, then passes a read-only stream to Read(Stream). Read(Stream) checks the
 * target platform and fills the model in a fixed order: settings, channels with their signal
 * sources, addresses, scaling, task contexts and recorded values, then trigger, comment, zoom,
 * cursors, upload time and device identification. Channels are loaded before the trigger, math
 * formulas and cursors, because those look channels up by "ChN" symbols.
 * ToolBase.IsManufacturerViewModeActive is shared state: loading a channel may switch it on, and
 * it is restored afterwards. Any exception inside Read(Stream) gives null instead of a partly
 * filled model.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using System;
using System.Globalization;
using Lanrovel.Oscilloscope2.Common;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// Holds no state apart from ToolBase. Each Read call builds a new oscillogram, and the helpers
    /// pass the model and the current XML node along as arguments instead of keeping them in
    /// fields.
    /// </summary>
    internal sealed class OscillogramFileReader : IOscillogramFileReader
    {
        /// <summary>
        /// Task context built from the file itself. LoadChannels creates one per distinct
        /// TaskContext Index it finds. ReadContextTask matches PLC channels to these objects by
        /// Index when their signal source has no IPlcSignalSourceCollection parent.
        /// </summary>
        private class Task : ITask
        {
            // constructor

            internal Task(string name, int index)
            {
                Name = name;
                Index = index;
            }

            // ITask members

            public string Name { get; }

            /// <summary>
            /// Returns the task name as read from the TaskContext Name attribute, which is an empty
            /// string when the attribute is missing.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }

            public int Index { get; }
        }

        /// <summary>
        /// Read-only holder for the DeviceIdentification values. LoadDeviceIdentification fills
        /// every argument and uses an empty string for any missing child element.
        /// </summary>
        private class DeviceIdentificationData : IDeviceIdentificationData
        {
            #region Implementation of IDeviceIdentificationData

            public DeviceIdentificationData(string name, string type, string version, string addressPath)
            {
                Name = name;
                Type = type;
                Version = version;
                AddressPath = addressPath;
            }

            public string Type { get; }
            public string Version { get; }
            public string Name { get; }
            public string AddressPath { get; }

            #endregion
        }

        /// <summary>
        /// The tool base supplies the model factory, the device facade, the number sets and the
        /// target platform name that every reading step below depends on.
        /// </summary>
        internal OscillogramFileReader(IToolBase toolBase)
        {
            ToolBase = toolBase;
        }

        /// <summary>
        /// Set only in the constructor; every factory, device and number-set access in this class
        /// goes through it.
        /// </summary>
        public IToolBase ToolBase { get; private set; }

        /// <summary>
        /// Decides by extension alone, without touching the file. The name is trimmed and
        /// upper-cased with the invariant culture, so "  Trace.los " passes, while null, an empty
        /// name or "trace.xml" return false.
        /// </summary>
        public bool CanRead(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return false;
            }

            return filePath.Trim().ToUpper(CultureInfo.InvariantCulture).EndsWith(".LOS", StringComparison.Ordinal);
        }

        public IArchivedOscillogram Read(string filePath)
        {
            if (CanRead(filePath) == false)
            {
                throw new IOException("Wrong file type.");
            }

            // Existence is checked separately, so a missing file is reported with this message
            // before any FileStream is opened.
            if (File.Exists(filePath) == false)
            {
                throw new IOException("File not found.");
            }

            // FileShare.Read lets other readers open the file at the same time, and the using
            // block closes the stream once parsing is done.
            using(var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var result = Read(stream);
                // Read(Stream) returns null on any load failure, so the file name is stored only
                // on an oscillogram that was built successfully.
                if (result != null)
                {
                    result.FileName = filePath;
                }
                return result;
            }
        }

        /// <summary>
        /// Creates an empty oscillogram first and lets each Load step fill it. On malformed data
        /// the steps throw OscillogramDocumentLoadException, XmlException or conversion exceptions,
        /// and the catch below turns every one of them into a null result.
        /// </summary>
        public IArchivedOscillogram Read(Stream stream)
        {
            // With XmlResolver set to null, the loader does not resolve external DTDs or entities
            // that the file refers to.
            var document = new XmlDocument { XmlResolver = null };
            var archivedOscillogram = ToolBase.ModelFactory.CreateOscillogram<IArchivedOscillogram>(string.Empty,
                new ChannelList(new List<IChannel>()));

            try
            {
                document.Load(stream);
                // Selects the Oscillogram element at the document root. If the root has another
                // name, this is null and CheckTargetPlatform rejects the document.
                var oscillogramNode = document.SelectSingleNode(@"Oscillogram");
                // Checked first, so a file for another target platform fails before any model
                // objects are created from its content.
                CheckTargetPlatform(oscillogramNode);
                LoadSettings(archivedOscillogram, oscillogramNode);
                LoadChannels(archivedOscillogram, oscillogramNode);
                // LoadTrigger and LoadCursor run after LoadChannels because they resolve "ChN"
                // channel references against oscillogram.Channels, which is empty until then.
                LoadTrigger(archivedOscillogram, oscillogramNode);
                LoadComment(archivedOscillogram, oscillogramNode);
                LoadZoomState(archivedOscillogram, oscillogramNode);
                LoadCursor(archivedOscillogram, oscillogramNode);
                LoadUploadDateTime(archivedOscillogram, oscillogramNode);
                LoadDeviceIdentification(archivedOscillogram, oscillogramNode);
                // set parent oscillogram in math signal sources to on demand loaded data of uploaded oscillograms
                foreach (var channel in archivedOscillogram.Channels)
                {
                    // CreateMathSignalSource gives each math source a separate channel object of
                    // its own. This loop points ParentChannel at the channel actually stored in
                    // the oscillogram. It also sets ParentOscillogram on every channel, including
                    // the empty ones added by the padding step in LoadChannels.
                    channel.ParentOscillogram = archivedOscillogram;
                    if (channel.SignalSource is IMathSignalSource mathSigSrc)
                    {
                        mathSigSrc.ParentChannel = channel;
                    }
                }

                // Set only after every step has succeeded; a failure jumps past this line to the
                // catch.
                archivedOscillogram.IsUploaded = true;
            }
            catch (Exception)
            {
                // Any exception makes the whole read return null and is not passed on. This covers
                // a wrong target platform, duplicate channel numbers and a bad number format
                // alike.
                archivedOscillogram = null;
            }

            return archivedOscillogram;
        }

        /// <summary>
        /// Reads Settings/TimeBase and Settings/SampleRate, and both are required. Their Value
        /// attributes are parsed as unsigned 64-bit integers with the invariant culture, so a
        /// missing attribute (an empty string) or a negative value throws.
        /// </summary>
        private static void LoadSettings(IArchivedOscillogram oscillogram, XmlNode xmlRoot)
        {
            if (xmlRoot == null)
            {
                throw new OscillogramDocumentLoadException(@"XML data error.");
            }

            var xmlSettings = xmlRoot[@"Settings"];
            if (xmlSettings == null)
            {
                throw new OscillogramDocumentLoadException(@"Settings definition not found.");
            }

            var xmlTimeBase = xmlSettings[@"TimeBase"];
            if (xmlTimeBase == null)
            {
                throw new OscillogramDocumentLoadException(@"Time base not found.");
            }

            oscillogram.TimeBase = Convert.ToUInt64(xmlTimeBase.GetAttribute(@"Value"), CultureInfo.InvariantCulture);
            // ViewTimeBase starts out equal to TimeBase. LoadZoomState overwrites it later only
            // when the Zoom element has a ViewTimeBase attribute.
            oscillogram.ViewTimeBase = oscillogram.TimeBase;

            var xmlSampleRate = xmlSettings[@"SampleRate"];
            if (xmlSampleRate == null)
            {
                throw new OscillogramDocumentLoadException(@"Sample rate not found.");
            }

            oscillogram.SampleRate = Convert.ToUInt64(xmlSampleRate.GetAttribute(@"Value"), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Builds all channels in three passes over the children of Channels. The first pass
        /// collects task contexts. The second sorts channel elements into math and non-math ones.
        /// The third creates non-math channels before math channels, so that formulas can resolve
        /// their operands.
        /// </summary>
        private void LoadChannels(IArchivedOscillogram oscillogram, XmlNode xmlRoot)
        {
            if (xmlRoot == null)
            {
                throw new OscillogramDocumentLoadException(@"XML data error.");
            }

            var xmlChannels = xmlRoot[@"Channels"];
            if (xmlChannels == null)
            {
                throw new OscillogramDocumentLoadException(@"Channels definitions not found.");
            }

            // Saved because CreateChannel switches manufacturer view mode on for InternalVariables
            // sources; the finally block restores the saved value whatever happens.
            var wasManufacturerModeActive = ToolBase.IsManufacturerViewModeActive;
            try
            { 
                // create tasks
                var tasks = new List<ITask>();
                // Every child is cast to XmlElement, so a child that is not an element, such as an
                // XML comment, throws InvalidCastException and the read returns null.
                foreach (XmlElement plcChannelNode in xmlChannels.ChildNodes)
                {
                    if (plcChannelNode.Name == @"PlcChannel")
                    {
                        // get and create task context
                        var xmlTaskContext = plcChannelNode[@"TaskContext"];
                        if (xmlTaskContext != null)
                        {
                            var taskName = xmlTaskContext.GetAttribute(@"Name");
                            var taskIndexValue = xmlTaskContext.GetAttribute(@"Index");
                            // A missing or empty Index counts as task 0, while a non-numeric Index
                            // throws.
                            if (string.IsNullOrEmpty(taskIndexValue))
                            {
                                taskIndexValue = @"0";
                            }

                            var taskIndex = Convert.ToInt32(taskIndexValue, CultureInfo.InvariantCulture);
                            // Only the first TaskContext for each index is kept. Two PLC channels
                            // with Index 1 but different names therefore produce one task, named
                            // after the first of them.
                            if (tasks.FirstOrDefault(t => t.Index == taskIndex) == null)
                            {
                                tasks.Add(new Task(taskName, taskIndex));
                            }
                        }
                    }
                }

                // create signal sources
                var signalSources = new List<ISignalSource>();

                // create channels, but first channels containing math signal sources will be created after the others - since channels and signal sources must be defined
                var xmlChannelsWithMathSignalSources = new Dictionary<uint, XmlElement>();
                // Only elements with a SignalSource child are keyed in these dictionaries. An
                // element without one gets no entry and so no channel is created for it here.
                var xmlChannelsWithoutMathSignalSources = new Dictionary<uint, XmlElement>();
                var xmlChannelByNumber = new Dictionary<uint, IChannel>();
                foreach (var xmlChannel in xmlChannels.ChildNodes)
                {
                    // Number is parsed for every child, even one without a SignalSource, so a
                    // missing Number throws. A repeated number makes Dictionary.Add throw, which
                    // aborts the whole read.
                    var number = Convert.ToUInt32(((XmlElement) xmlChannel).GetAttribute(@"Number"),
                        CultureInfo.InvariantCulture);

                    var xmlSignalSource = ((XmlElement) xmlChannel)[@"SignalSource"];
                    if (xmlSignalSource != null)
                    {
                        // Origin "Formulae" marks a math channel. Any other Origin value,
                        // including an empty one, is treated as a device signal source.
                        if (xmlSignalSource.GetAttribute(@"Origin") == @"Formulae")
                        {
                            xmlChannelsWithMathSignalSources.Add(number, (XmlElement) xmlChannel);
                        }
                        else
                        {
                            xmlChannelsWithoutMathSignalSources.Add(number, (XmlElement) xmlChannel);
                        }

                        // save for channels without signal sources
                        xmlChannelByNumber.Add(number, null);
                    }
                }

                // create channels

                // channels that do not contain math signal sources can be created first
                foreach (var xmlChannelWithoutMathSignalSource in xmlChannelsWithoutMathSignalSources)
                {
                    // Each created channel is added to the list and also recorded in
                    // xmlChannelByNumber under its number, so the rebuild step below can pick it
                    // up.
                    var channel = CreateChannel(oscillogram, xmlChannelWithoutMathSignalSource.Value,
                        xmlChannelWithoutMathSignalSource.Key, signalSources, tasks);
                    if (channel != null)
                    {
                        oscillogram.Channels.Add(channel);
                        xmlChannelByNumber[xmlChannelWithoutMathSignalSource.Key] = channel;
                    }
                }

                // channels that contain math signal sources can be created after all normal channels
                foreach (var xmlChannelWithMathSignalSource in xmlChannelsWithMathSignalSources)
                {
                    // Created only after all non-math channels exist, because
                    // CreateMathSignalSource resolves OperandA and OperandB through
                    // oscillogram.Channels.
                    var channel = CreateChannel(oscillogram, xmlChannelWithMathSignalSource.Value,
                        xmlChannelWithMathSignalSource.Key, signalSources, tasks);
                    if (channel != null)
                    {
                        oscillogram.Channels.Add(channel);
                        xmlChannelByNumber[xmlChannelWithMathSignalSource.Key] = channel;
                    }
                }

                // sort channels in the oscillogram after creation to avoid lucky numbers
                oscillogram.Channels.Clear();
                foreach (var ch in xmlChannelByNumber)
                {
                    if (ch.Value != null)
                    {
                        oscillogram.Channels.Add(ch.Value);
                    }
                }

                // create signal source collection
                if (signalSources.Count > 0)
                {
                    // Only ReadSignalSource adds to signalSources, and only for
                    // IIec1131VariableAddress sources. Without such channels, SignalSources stays
                    // as the factory created it. The file-built tasks are passed along with the
                    // sources.
                    oscillogram.SignalSources =
                        ToolBase.ModelFactory.CreateSignalSourceCollection<IPlcSignalSourceCollection>(
                            @"ArchivedSignalSources", signalSources, tasks);
                }

                // case: uploaded oscillogram has less but at least one more channel as the device facade
                var uploadedOscillogramChannelNumber = 0u;
                // Pads the oscillogram up to DeviceFacade.ChannelCount with empty channels for
                // unused numbers. Example with file channels 1 and 3 and a device count of 4: n=1
                // is found, n=2 is missing so channel 2 is added, n=3 is found, and n=4 is added.
                // The count then reaches 4 and the loop ends. A file with as many channels as the
                // device, or more, is left unchanged.
                while (oscillogram.Channels.Count() < ToolBase.DeviceFacade.ChannelCount)
                {
                    uploadedOscillogramChannelNumber++;
                    if (oscillogram.Channels[uploadedOscillogramChannelNumber] == null)
                    {
                        oscillogram.Channels.Add(ToolBase.ModelFactory.CreateChannel<IChannel>(uploadedOscillogramChannelNumber));
                    }
                }
            }
            finally
            {
                // In some modes the loaded oscillogram should contain only channels like in the original measurement.
                // Therefore, the following flag must be set and reset.
                ToolBase.IsManufacturerViewModeActive = wasManufacturerModeActive;
            }
        }

        /// <summary>
        /// Creates one channel from its XML element. The element name PlcChannel selects
        /// IPlcChannel. A SignalSource child selects a math source, a source resolved from the
        /// device or a source built from the file. After that, properties, task context and
        /// recorded values are read in that order. The method either returns a channel or throws.
        /// </summary>
        private IChannel CreateChannel(IArchivedOscillogram oscillogram, XmlElement xmlChannel, uint number,
            ICollection<ISignalSource> signalSourcesList,
            IEnumerable<ITask> tasks)
        {
            // create channel
            IChannel channel;
            var xmlSignalSource = xmlChannel[@"SignalSource"];
            // The element name alone decides the channel kind; any name other than PlcChannel
            // gives a plain IChannel.
            var isPlcChannel = xmlChannel.Name == @"PlcChannel";
            var expectedNumberSet = (INumberSet) null;
            if (xmlSignalSource != null)
            {
                ISignalSource signalSource = null;
                if (xmlSignalSource.GetAttribute(@"Origin") == @"Formulae")
                {
                    signalSource = CreateMathSignalSource(oscillogram, number, isPlcChannel, xmlSignalSource);
                }
                else
                {
                    var origin = xmlSignalSource.GetAttribute(@"Origin");
                    if (origin == @"InternalVariables")
                    {
                        // Turns manufacturer view mode on for the rest of the load; LoadChannels
                        // restores the earlier value in its finally block.
                        ToolBase.IsManufacturerViewModeActive = true;
                    }

                    // Non-math sources always need an address, even when the source could be
                    // resolved by name; the throw below aborts the read without one.
                    var address = CreateAddress(xmlSignalSource);
                    var xmlName = xmlSignalSource[@"Name"];
                    var name = string.Empty;
                    if (xmlName != null)
                    {
                        name = xmlName.InnerText;
                    }

                    if (address == null)
                    {
                        throw new OscillogramDocumentLoadException(@"Address definition not accepted or not found.");
                    }
                    
                    // Looks the source up in the connected device's collection for this origin
                    // first. A collection that prefers symbolic resolving is searched by name when
                    // a name exists. Otherwise the address is used, but only when the tool base
                    // itself does not prefer symbolic resolving. A match found here is cloned
                    // before use.
                    var signalSourceCol = ToolBase.DeviceFacade.GetSignalSourceCollection(origin, false);
                    if (signalSourceCol != null)
                    {
                        if (signalSourceCol.IsSymbolicResolvingPreferred && !string.IsNullOrEmpty(name))
                        {
                            signalSource = signalSourceCol[name]?.Clone();
                        }
                        else if (!ToolBase.IsSymbolicResolvingPreferred)
                        {
                            signalSource = signalSourceCol[address]?.Clone();
                        }
                    }

                    // The RecordedValues number set is read here only to type a source built from
                    // the file. ReadRecordedValues reads it again and is the step that rejects a
                    // missing element or an unknown set.
                    if (xmlChannel[@"RecordedValues"] != null)
                    {
                        var numberSet = xmlChannel[@"RecordedValues"].GetAttribute(@"NumberSet");
                        expectedNumberSet = ToolBase.GetNumberSet(numberSet);
                    }

                    if (signalSource == null)
                    {
                        // Falls back to building the source from the XML when the device has no
                        // collection for the origin or no matching entry in it.
                        signalSource = ReadSignalSource(xmlSignalSource, address, expectedNumberSet, signalSourcesList);
                    }

                    // Applied to device sources and file-built sources alike, so the limits and
                    // units written in the file are set on whichever scalable source was chosen.
                    ReadSignalSourceScaling(xmlSignalSource, signalSource, address, expectedNumberSet);
                }

                // Both branches hand the same number and source to the factory; only the requested
                // interface differs.
                if (isPlcChannel == false)
                {
                    channel = ToolBase.ModelFactory.CreateChannel<IChannel>(number, signalSource);
                }
                else
                {
                    IChannel ch = ToolBase.ModelFactory.CreateChannel<IPlcChannel>(number, signalSource);
                    channel = ch;
                }

                channel.ParentOscillogram = oscillogram;
            }
            else
            {
                // A channel without a SignalSource element gets no source, but its properties and
                // recorded values are still read below.
                if (isPlcChannel == false)
                {
                    channel = ToolBase.ModelFactory.CreateChannel<IChannel>(number);
                    
                }
                else
                {
                    IChannel ch = ToolBase.ModelFactory.CreateChannel<IPlcChannel>(number);
                    channel = ch;
                }

                channel.ParentOscillogram = oscillogram;
            }
            
            // read channel properties, context task and recorded values
            ReadChannelProperties(xmlChannel, channel);
            if (isPlcChannel)
            {
                // The as cast yields null if the factory's object does not implement IPlcChannel,
                // and ReadContextTask then returns without doing anything.
                ReadContextTask(xmlChannel, tasks, channel as IPlcChannel);
            }

            // Recorded values are mandatory, so a channel without a RecordedValues element makes
            // the read fail.
            ReadRecordedValues(xmlChannel, channel);

            return channel;
        }

        /// <summary>
        /// Copies display properties from the element's attributes. Visible and Inverted must be
        /// "true" or "false" in any letter case, because Convert.ToBoolean throws on the empty
        /// string that a missing attribute gives. Offset and AutoScaling are optional.
        /// </summary>
        private void ReadChannelProperties(XmlElement xmlChannel, IChannel channel)
        {
            if (xmlChannel == null)
            {
                return;
            }

            if (channel == null)
            {
                return;
            }

            // read channel properties
            var color = xmlChannel.GetAttribute(@"Color");
            // Color is hexadecimal, with or without a 0x prefix: "0x00FF00" becomes "00FF00" and
            // then 65280.
            color = color.Replace("0x", "");
            channel.Color = Convert.ToInt32(color, 16);
            channel.IsVisible = Convert.ToBoolean(xmlChannel.GetAttribute(@"Visible"), CultureInfo.InvariantCulture);
            channel.IsInverted = Convert.ToBoolean(xmlChannel.GetAttribute(@"Inverted"), CultureInfo.InvariantCulture);
            // Numbers are created through the DOUBLE number set. "True" and "False" are rewritten
            // to 1 and 0 first, so a value written as a boolean still parses; for example,
            // Position "True" becomes 1.
            channel.Position = ToolBase.CreateNumber(nameof(Double).ToUpper(), xmlChannel.GetAttribute(@"Position")
                .Replace("True", "1").Replace("False", "0"), CultureInfo.InvariantCulture);
            var offset = xmlChannel.GetAttribute(@"Offset");
            // An empty or missing Offset becomes the number 0.0.
            channel.Offset = string.IsNullOrEmpty(offset)
                ? ToolBase.CreateNumber(0.0) ?? ToolBase.CreateNumber(0.0) // default value
                : ToolBase.CreateNumber(nameof(Double).ToUpper(), offset.Replace("True", "1").Replace("False", "0"),
                    CultureInfo.InvariantCulture);
            channel.Div = ToolBase.CreateNumber(nameof(Double).ToUpper(), xmlChannel.GetAttribute(@"Div")
                .Replace("True", "1").Replace("False", "0"), CultureInfo.InvariantCulture);
            var autoScaling = xmlChannel.GetAttribute(@"AutoScaling");
            // A missing AutoScaling attribute means the channel is not auto-scaled; a value that
            // is present must parse as a boolean.
            channel.IsAutoScaled = string.IsNullOrEmpty(autoScaling) == false &&
                                   Convert.ToBoolean(autoScaling, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Links a PLC channel to its task. Both contexts are reset to null first. They are then
        /// set from the tasks of the signal source's IPlcSignalSourceCollection when the source has
        /// such a parent, and otherwise from the tasks LoadChannels built from the file.
        /// </summary>
        private static void ReadContextTask(XmlElement xmlChannel, IEnumerable<ITask> tasks, IPlcChannel plcChannel)
        {
            if (xmlChannel == null)
            {
                return;
            }

            if (plcChannel == null)
            {
                return;
            }

            var xmlTaskContext = xmlChannel[@"TaskContext"];

            // init
            plcChannel.TaskContext = null;
            plcChannel.LoadedTaskContext = null;

            // check
            if (xmlTaskContext == null || plcChannel.SignalSource == null)
            {
                // Without a TaskContext element or a signal source, both contexts stay null.
                return;
            }

            // find for real task contexts
            var plcSignalSourceCollection = plcChannel.SignalSource.Parent as IPlcSignalSourceCollection;
            // As in the first pass in LoadChannels, a missing Index counts as task 0.
            var indexValue = xmlTaskContext.GetAttribute(@"Index");
            // An Index that is present but not numeric makes int.Parse throw, which aborts the
            // read.
            var index = string.IsNullOrEmpty(indexValue) ? 0 : int.Parse(indexValue, CultureInfo.InvariantCulture);
            if (plcSignalSourceCollection != null)
            {
                // TaskContext was reset just above, so the ?? fallback yields null when no task
                // has the index.
                plcChannel.TaskContext = plcSignalSourceCollection.Tasks
                                             .FirstOrDefault(x => x.Index == index)
                                         // if not found - keep default value
                                         ?? plcChannel.TaskContext;
                // set loaded task context in addition
                plcChannel.LoadedTaskContext = plcChannel.TaskContext;
            }
            // find for artificial task contexts
            else if (tasks != null)
            {
                // Matches against the Task objects built from the file; if none matches, both
                // contexts stay null.
                plcChannel.TaskContext = tasks.FirstOrDefault(t => t.Index == index);
                // set loaded task context in addition
                plcChannel.LoadedTaskContext = plcChannel.TaskContext;
            }
        }

        /// <summary>
        /// Parses the RecordedValues text as alternating value;quality pairs. Each value is created
        /// through the element's NumberSet, and each quality is parsed as Int32. Example:
        /// "1.5;192;2.25;192" splits into four parts and gives two recorded values.
        /// </summary>
        private void ReadRecordedValues(XmlElement xmlChannel, IChannel channel)
        {
            var xmlRecordedValues = xmlChannel[@"RecordedValues"];
            if (xmlRecordedValues == null)
            {
                throw new OscillogramDocumentLoadException(@"Recorded values not found.");
            }

            var numberSet = xmlRecordedValues.GetAttribute(@"NumberSet");
            var recordedValueNumberSet = ToolBase.GetNumberSet(numberSet);
            // An unknown NumberSet name is rejected here, before any value is parsed.
            if (recordedValueNumberSet == null)
            {
                throw new OscillogramDocumentLoadException(@"Number set unknown.");
            }

            var dataSplit = xmlRecordedValues.InnerText.Split(new char[]
            {
                ';'
            });
            var recordedValues = new List<IRecordedValue>();
            // An odd number of parts skips parsing and leaves the list empty. Empty text splits
            // into one empty part, so a channel with no samples gets an empty list rather than an
            // error.
            if (dataSplit.Length != 0 && dataSplit.Length % 2 == 0)
            {
                for (var indexValue = 0; indexValue < dataSplit.Length; indexValue = indexValue + 2)
                {
                    // The number set returns null for text it cannot parse, and that becomes a
                    // load error instead of a stored null sample.
                    var value = recordedValueNumberSet.CreateNumber(dataSplit[indexValue], CultureInfo.InvariantCulture);
                    if (value == null)
                    {
                        throw new OscillogramDocumentLoadException(@"Recorded value has wrong format.");
                    }

                    // Quality must be an integer; a non-numeric quality throws FormatException.
                    var quality = Convert.ToInt32(dataSplit[indexValue + 1], CultureInfo.InvariantCulture);
                    recordedValues.Add(new RecordedValue{Value = value, Quality = quality});
                }
            }

            // Stored as a read-only wrapper, so the channel's samples cannot be changed through
            // this list.
            channel.RecordedValues = recordedValues.AsReadOnly();
        }

        /// <summary>
        /// Builds the math source for a Formulae channel. A new channel object is created to own
        /// it, and the operands are resolved by their "ChN" symbols from channels that are already
        /// loaded. The operator, and for FFT only the window function, are mapped from attribute
        /// strings.
        /// </summary>
        private ISignalSource CreateMathSignalSource(IArchivedOscillogram oscillogram, uint number, bool isPlcChannel,
            XmlElement xmlSignalSource)
        {
            // prepare one channel and two related link channels
            IChannel channel;
            if (isPlcChannel == false)
            {
                channel = ToolBase.ModelFactory.CreateChannel<IChannel>(number);
            }
            else
            {
                IChannel ch = ToolBase.ModelFactory.CreateChannel<IPlcChannel>(number);
                channel = ch;
            }

            // The source is created for the channel built just above; Read later points
            // ParentChannel at the channel that the oscillogram keeps.
            var mathSignalSource = ToolBase.ModelFactory.CreateSignalSource<IMathSignalSource>(channel);
            channel.SignalSource = mathSignalSource;

            // read math signal source
            var xmlMath = xmlSignalSource[@"Formula"];
            if (xmlMath == null)
            {
                throw new OscillogramDocumentLoadException(@"Formula definition not found.");
            }

            // ResolveChannel gives null for an empty symbol or one that does not start with "Ch".
            // Otherwise it gives whatever the channel list holds under that number at this point.
            mathSignalSource.ChannelA = ResolveChannel(oscillogram, xmlMath.GetAttribute(@"OperandA"));
            mathSignalSource.ChannelB = ResolveChannel(oscillogram, xmlMath.GetAttribute(@"OperandB"));
            var operatorString = xmlMath.GetAttribute(@"Operator");
            // A formula with one operand uses OperandA twice: a null ChannelB is replaced by
            // ChannelA.
            if (mathSignalSource.ChannelB == null)
            {
                mathSignalSource.ChannelB = mathSignalSource.ChannelA;
            }

            // Operator names are matched case-sensitively. An unknown or missing operator throws
            // XmlException, which Read turns into a null result.
            if (operatorString == @"Add")
            {
                mathSignalSource.Operator = MathOperator.Add;
            }
            else if (operatorString == @"Sub")
            {
                mathSignalSource.Operator = MathOperator.Sub;
            }
            else if (operatorString == @"Mul")
            {
                mathSignalSource.Operator = MathOperator.Mul;
            }
            else if (operatorString == @"Div")
            {
                mathSignalSource.Operator = MathOperator.Div;
            }
            else if (operatorString == @"FFT")
            {
                mathSignalSource.Operator = MathOperator.Fft;
            }
            else
            {
                throw new XmlException(@"Operator in formula is unknown.");
            }

            if (mathSignalSource.Operator == MathOperator.Fft)
            {
                // Any WindowFunction value other than the eight listed names, including a missing
                // attribute, selects WindowFunction.None.
                var xmlWindowFunction = xmlMath.GetAttribute(@"WindowFunction");
                if (xmlWindowFunction == @"Bartlett")
                {
                    mathSignalSource.WindowFunction = WindowFunction.Bartlett;
                }
                else if (xmlWindowFunction == @"Blackman")
                {
                    mathSignalSource.WindowFunction = WindowFunction.Blackman;
                }
                else if (xmlWindowFunction == @"BlackmanHarris")
                {
                    mathSignalSource.WindowFunction = WindowFunction.BlackmanHarris;
                }
                else if (xmlWindowFunction == @"BlackmanNuttall")
                {
                    mathSignalSource.WindowFunction = WindowFunction.BlackmanNuttall;
                }
                else if (xmlWindowFunction == @"FlatTop")
                {
                    mathSignalSource.WindowFunction = WindowFunction.FlatTop;
                }
                else if (xmlWindowFunction == @"Hamming")
                {
                    mathSignalSource.WindowFunction = WindowFunction.Hamming;
                }
                else if (xmlWindowFunction == @"Hanning")
                {
                    mathSignalSource.WindowFunction = WindowFunction.Hanning;
                }
                else if (xmlWindowFunction == @"Triangular")
                {
                    mathSignalSource.WindowFunction = WindowFunction.Triangular;
                }
                else
                {
                    mathSignalSource.WindowFunction = WindowFunction.None;
                }
            }

            return mathSignalSource;
        }

        /// <summary>
        /// Reads the first address form present, checked in the order IndexBitAddress,
        /// IndexAddress, VariableAddress, PlcVariableAddress. Returns null if none exists, which
        /// CreateChannel rejects.
        /// </summary>
        private IAddress CreateAddress(XmlElement xmlSignalSource)
        {
            // read address
            IAddress newAddress = null;
            var xmlBitAddress = xmlSignalSource[@"IndexBitAddress"];
            if (xmlBitAddress != null)
            {
                // Index goes through ConvertToInt32, so it may be written in hex with 0x. SubIndex
                // and BitIndex must be decimal.
                var indexValue = ConvertToInt32(xmlBitAddress.GetAttribute(@"Index"));
                var subIndexValue = Convert.ToInt32(xmlBitAddress.GetAttribute(@"SubIndex"),
                    CultureInfo.InvariantCulture);
                var bitIndexValue = Convert.ToInt32(xmlBitAddress.GetAttribute(@"BitIndex"), CultureInfo.InvariantCulture);
                newAddress =
                    ToolBase.ModelFactory.CreateAddress<IIndexBitAddress>(indexValue, subIndexValue, bitIndexValue);
            }
            else
            {
                var xmlAddress = xmlSignalSource[@"IndexAddress"];
                if (xmlAddress != null)
                {
                    var indexValue = ConvertToInt32(xmlAddress.GetAttribute(@"Index"));
                    var subIndexValue = Convert.ToInt32(xmlAddress.GetAttribute(@"SubIndex"), CultureInfo.InvariantCulture);
                    newAddress = ToolBase.ModelFactory.CreateAddress<IIndexAddress>(indexValue, subIndexValue);
                }
                else
                {
                    var xmlVariableAddress = xmlSignalSource[@"VariableAddress"];
                    if (xmlVariableAddress != null)
                    {
                        var offset = Convert.ToInt32(xmlVariableAddress.GetAttribute(@"Offset"),
                            CultureInfo.InvariantCulture);
                        var dataType = xmlVariableAddress.GetAttribute(@"DataType");
                        // An empty DataType gives an untyped variable address; otherwise a typed
                        // one carrying the data type name is created.
                        newAddress = string.IsNullOrEmpty(dataType)
                            ? ToolBase.ModelFactory.CreateAddress<IVariableAddress>(offset)
                            : ToolBase.ModelFactory.CreateAddress<ITypedVariableAddress>(offset, dataType);
                    }
                    else
                    {
                        var xmlPlcVariableAddress = xmlSignalSource[@"PlcVariableAddress"];
                        if (xmlPlcVariableAddress != null)
                        {
                            var hwZoneValue = Convert.ToInt32(xmlPlcVariableAddress.GetAttribute(@"HwZone"),
                                CultureInfo.InvariantCulture);
                            var segmentValue = Convert.ToInt32(xmlPlcVariableAddress.GetAttribute(@"Segment"),
                                CultureInfo.InvariantCulture);
                            var offsetValue = Convert.ToInt32(xmlPlcVariableAddress.GetAttribute(@"Offset"),
                                CultureInfo.InvariantCulture);
                            var xmlAddressType = xmlPlcVariableAddress.GetAttribute(@"AddressType");
                            // AddressType is optional and defaults to 0, while HwZone, Segment and
                            // Offset are required.
                            var addressTypeValue = string.IsNullOrEmpty(xmlAddressType) == true
                                ? 0
                                : Convert.ToInt32(xmlAddressType, CultureInfo.InvariantCulture);
                            newAddress =
                                ToolBase.ModelFactory.CreateAddress<IIec1131VariableAddress>(hwZoneValue,
                                    segmentValue,
                                    offsetValue, addressTypeValue);
                        }
                    }
                }
            }

            return newAddress;
        }

        /// <summary>
        /// Returns the file's default unit unchanged when it is set. Only when it is empty does it
        /// search every signal source collection of the device for a scalable source at the same
        /// address, taking the DefaultUnit of the first one found. Any exception during the search
        /// returns the original value.
        /// </summary>
        private string RepairDefaultUnit(IAddress address, string defaultUnit)
        {
            var resultUnit = defaultUnit;
            try
            {
                if (!string.IsNullOrEmpty(defaultUnit)) //no repair needed
                {
                    return resultUnit;
                }
                
                var allSignalSourceCollections = ToolBase.DeviceFacade.GetAllSignalSourceCollections(false);
                foreach (var signalSrcCol in allSignalSourceCollections)
                {
                    if (signalSrcCol[address] is IScalableSignalSource scaleSignalSrc)
                    {
                        resultUnit = scaleSignalSrc.DefaultUnit;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                resultUnit = defaultUnit;
            }
            return resultUnit;
        }

        /// <summary>
        /// Builds a signal source from the file alone and picks its kind by address type and
        /// attributes. Returns null when no branch applies, for example a plain variable address
        /// without FunctionBlockInstanceName or Numerator. signalSourcesList is optional, and the
        /// trigger path calls this method without it.
        /// </summary>
        private ISignalSource ReadSignalSource(XmlElement xmlSignalSource, IAddress address, INumberSet numberSet,
            ICollection<ISignalSource> signalSourcesList = null)
        {
            if (xmlSignalSource == null)
            {
                return null;
            }

            if (address == null)
            {
                return null;
            }

            // create signal source specialized by option
            ISignalSource signalSource = null;
            // A missing Name element gives an empty name.
            var name = xmlSignalSource[@"Name"]?.InnerText ?? string.Empty;

            // attention: test bit addresses before index addresses, since bit addresses are specialized index addresses
            var bitAddress = address as IIndexBitAddress;
            if (bitAddress != null)
            {
                // special for bit addresses
                var memberName = xmlSignalSource[@"BitFieldMember"]?.GetAttribute(@"Text") ?? string.Empty;
                signalSource = ToolBase.ModelFactory.CreateSignalSource<IBitFieldMemberSignalSource>(name, numberSet,
                    bitAddress, memberName);
            }
            else if (address is IIndexAddress indexAddress)
            {
                var origin = xmlSignalSource.GetAttribute(@"Origin");
                // Index addresses are not built from the file. The device collection for the
                // Origin is asked again, so without a device match the result is null.
                signalSource = ToolBase.DeviceFacade.GetSignalSourceCollection(origin, false)?[address]?.Clone();
            }
            else if (address is IIec1131VariableAddress iec1131VarAddress)
            {
                // 705132 Inconsistent projectId in file and oscilloscope.
                var xmlProjectId = xmlSignalSource.GetAttribute(@"ProjectId");
                // A missing ProjectId counts as 0. It is parsed as UInt32, so a negative value
                // throws.
                if (string.IsNullOrEmpty(xmlProjectId))
                {
                    xmlProjectId = @"0";
                }

                var projectIdValue = Convert.ToUInt32(xmlProjectId, CultureInfo.InvariantCulture);

                signalSource =
                    ToolBase.ModelFactory.CreateSignalSource<IIec1131VariableSignalSource>(name, numberSet,
                        iec1131VarAddress, projectIdValue, string.Empty);

                // keep this signal source in list - as on demand read of the values, still, requires
                // the signal source instances that had been used for the recording
                if (signalSourcesList != null && signalSource != null)
                {
                    signalSourcesList.Add(signalSource);
                }
            }
            else if (string.IsNullOrEmpty(xmlSignalSource.GetAttribute(@"FunctionBlockInstanceName")) == false)
            {
                // FunctionBlockNumber, Numerator, Denominator and AfterCommaDigits must be
                // integers, and Factor must be a double. Any of them that is missing throws,
                // because Convert receives an empty string.
                var scaledFBVariableSignalSource =
                    ToolBase.ModelFactory.CreateSignalSource<IScaledFunctionBlockVariableSignalSource>(name, numberSet,
                        address);
                scaledFBVariableSignalSource.FunctionBlockInstanceName =
                    xmlSignalSource.GetAttribute(@"FunctionBlockInstanceName");
                scaledFBVariableSignalSource.FunctionBlockInstanceNumber = Convert.ToInt32(
                    xmlSignalSource.GetAttribute(@"FunctionBlockNumber"), CultureInfo.InvariantCulture);
                scaledFBVariableSignalSource.FunctionBlockVariableName =
                    xmlSignalSource.GetAttribute(@"FunctionBlockVariableName");
                scaledFBVariableSignalSource.Numerator = Convert.ToInt32(xmlSignalSource.GetAttribute(@"Numerator"),
                    CultureInfo.InvariantCulture);
                scaledFBVariableSignalSource.Denominator = Convert.ToInt32(xmlSignalSource.GetAttribute(@"Denominator"),
                    CultureInfo.InvariantCulture);
                scaledFBVariableSignalSource.Factor =
                    ToolBase.CreateNumber(Convert.ToDouble(xmlSignalSource.GetAttribute(@"Factor"),
                        CultureInfo.InvariantCulture));
                scaledFBVariableSignalSource.AfterComma = Convert.ToInt32(
                    xmlSignalSource.GetAttribute(@"AfterCommaDigits"), CultureInfo.InvariantCulture);
                signalSource = scaledFBVariableSignalSource;
            }
            else if (string.IsNullOrEmpty(xmlSignalSource.GetAttribute(@"Numerator")) == false)
            {
                // Chosen when Numerator is present but FunctionBlockInstanceName is not; the same
                // numeric attributes are then required.
                var scaledVariableSignalSource =
                    ToolBase.ModelFactory.CreateSignalSource<IScaledVariableSignalSource>(name, numberSet, address);
                scaledVariableSignalSource.Numerator =
                    Convert.ToInt32(xmlSignalSource.GetAttribute(@"Numerator"), CultureInfo.InvariantCulture);
                scaledVariableSignalSource.Denominator =
                    Convert.ToInt32(xmlSignalSource.GetAttribute(@"Denominator"), CultureInfo.InvariantCulture);
                scaledVariableSignalSource.Factor =
                    ToolBase.CreateNumber(Convert.ToDouble(xmlSignalSource.GetAttribute(@"Factor"),
                        CultureInfo.InvariantCulture));
                scaledVariableSignalSource.AfterComma = Convert.ToInt32(
                    xmlSignalSource.GetAttribute(@"AfterCommaDigits"), CultureInfo.InvariantCulture);
                signalSource = scaledVariableSignalSource;
            }

            return signalSource;
        }

        /// <summary>
        /// Applies the file's Scaling element to a source in up to three steps. A source that is
        /// not scalable is replaced by a new scalable one. All limits and units are then copied
        /// onto the scalable source. Finally, ConfigureScalingAfterUpload is set on sources that
        /// allow configuration. Without a Scaling element nothing changes.
        /// </summary>
        private void ReadSignalSourceScaling(XmlElement xmlSignalSource, ISignalSource signalSource, IAddress address,
            INumberSet numberSet)
        {
            if (xmlSignalSource == null)
            {
                return;
            }

            if (signalSource == null)
            {
                return;
            }

            // get or create scalable signal source and meta data from xml file
            var scalableSignalSource = signalSource as IScalableSignalSource;
            var xmlScaling = xmlSignalSource[@"Scaling"];
            var name = xmlSignalSource[@"Name"]?.InnerText ?? string.Empty;

            // 705511 create scalable signal source - in case of user scalable or update the user scalable signal source
            if (scalableSignalSource == null && xmlScaling != null)
            {
                // Limits are created through the DOUBLE number set, with True and False mapped to
                // 1 and 0 as in ReadChannelProperties.
                var defaultLowerLimit = ToolBase.CreateNumber(nameof(Double).ToUpper(),
                    xmlScaling.GetAttribute(@"DefaultLowerLimit").Replace("True", "1").Replace("False", "0"),
                    CultureInfo.InvariantCulture);
                var defaultUpperLimit = ToolBase.CreateNumber(nameof(Double).ToUpper(),
                    xmlScaling.GetAttribute(@"DefaultUpperLimit").Replace("True", "1").Replace("False", "0"),
                    CultureInfo.InvariantCulture);
                var defaultUnit = xmlScaling.GetAttribute(@"DefaultUnit");
                // 705518 No unit retrieved for static list parameters like Functionblock name and initialization
                defaultUnit = RepairDefaultUnit(address, defaultUnit);

                var unit = xmlScaling.GetAttribute(@"Unit");

                // make signal source scalable
                // use default units
                scalableSignalSource = ToolBase.ModelFactory.CreateSignalSource<IScalableSignalSource>(
                    name, numberSet, address, defaultLowerLimit, defaultUpperLimit, defaultUnit);
                // The new source is kept in both local variables, so the next block also fills its
                // limits, units and original limits.
                scalableSignalSource.Unit = unit;
                signalSource = scalableSignalSource;
            }

            // update user scaling limits - at this point, foreground or background signal source has a proper scaling and fits
            // for user scaling updates
            if (scalableSignalSource != null && xmlScaling != null)
            {
                var defaultLowerLimit = ToolBase.CreateNumber(nameof(Double).ToUpper(),
                    xmlScaling.GetAttribute(@"DefaultLowerLimit").Replace("True", "1").Replace("False", "0"),
                    CultureInfo.InvariantCulture);
                var defaultUpperLimit = ToolBase.CreateNumber(nameof(Double).ToUpper(),
                    xmlScaling.GetAttribute(@"DefaultUpperLimit").Replace("True", "1").Replace("False", "0"),
                    CultureInfo.InvariantCulture);
                var defaultUnit = xmlScaling.GetAttribute(@"DefaultUnit");

                // 705518 No unit retrieved for static list parameters like Functionblock name and initialization
                defaultUnit = RepairDefaultUnit(address, defaultUnit);
                var unit = xmlScaling.GetAttribute(@"Unit");
                // Original limits use the source's own number set, unlike the other limits, which
                // use DOUBLE. numberSet must be non-null here, or this call throws.
                var originalLowerLimit = numberSet.CreateNumber(xmlScaling.GetAttribute(@"OriginalLowerLimit"),
                    CultureInfo.InvariantCulture);
                var originalUpperLimit = numberSet.CreateNumber(xmlScaling.GetAttribute(@"OriginalUpperLimit"),
                    CultureInfo.InvariantCulture);
                var lowerLimit = ToolBase.CreateNumber(nameof(Double).ToUpper(),
                    xmlScaling.GetAttribute(@"LowerLimit").Replace("True", "1").Replace("False", "0"),
                    CultureInfo.InvariantCulture);
                var upperLimit = ToolBase.CreateNumber(nameof(Double).ToUpper(),
                    xmlScaling.GetAttribute(@"UpperLimit").Replace("True", "1").Replace("False", "0"),
                    CultureInfo.InvariantCulture);
                scalableSignalSource.DefaultLowerLimit = defaultLowerLimit;
                scalableSignalSource.DefaultUpperLimit = defaultUpperLimit;
                scalableSignalSource.DefaultUnit = defaultUnit;
                scalableSignalSource.Unit = unit;
                scalableSignalSource.LowerLimit = lowerLimit;
                scalableSignalSource.UpperLimit = upperLimit;
                scalableSignalSource.OriginalLowerLimit =
                    originalLowerLimit;
                scalableSignalSource.OriginalUpperLimit =
                    originalUpperLimit;
            }

            // update configuration after upload (auto decimals, unit and upper/lower limit) (only for IConfigurableScaling)
            if (xmlScaling != null && signalSource is IConfigurableScaling configurableScaling)
            {
                // ConfigureScalingAfterUpload is changed only when configuration is enabled; a
                // missing UpdateValuesAfterUpload attribute sets it to false.
                if (configurableScaling.IsConfigurationEnabled)
                {
                    var xmlUpdateValuesAfterUpload = xmlScaling.GetAttribute(@"UpdateValuesAfterUpload");
                    configurableScaling.ConfigureScalingAfterUpload = !string.IsNullOrEmpty(xmlUpdateValuesAfterUpload) &&
                                                                      Convert.ToBoolean(
                                                                          xmlUpdateValuesAfterUpload,
                                                                          CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Reads Settings/Trigger into one of four trigger kinds chosen by the Type attribute. An
        /// unknown Type, a channel or signal source trigger that returns null, or any exception
        /// while reading gives a forced trigger with the file's Delay and Index. A missing Trigger
        /// element gives a forced trigger with delay 0 and index 0.
        /// </summary>
        private void LoadTrigger(IArchivedOscillogram oscillogram, XmlNode xmlRoot)
        {
            if (xmlRoot == null)
            {
                throw new OscillogramDocumentLoadException(@"XML data error.");
            }

            var xmlSettings = xmlRoot[@"Settings"];
            if (xmlSettings == null)
            {
                throw new OscillogramDocumentLoadException(@"Settings definition not found.");
            }

            var xmlTrigger = xmlSettings[@"Trigger"];
            if (xmlTrigger == null)
            {
                oscillogram.Trigger = CreateForcedTrigger(0, 0);
                return;
            }

            var triggerType = xmlTrigger.GetAttribute(@"Type");
            try
            {
                switch (triggerType)
                {
                    case @"ForcedTrigger":
                        var delay = Convert.ToInt32(xmlTrigger.GetAttribute(@"Delay"), CultureInfo.InvariantCulture);
                        var index = Convert.ToInt32(xmlTrigger.GetAttribute(@"Index"), CultureInfo.InvariantCulture);
                        oscillogram.Trigger = CreateForcedTrigger(delay, index);
                        break;
                    case @"ChannelTrigger":
                        // The cast to ITrigger lets ?? combine an IChannelTrigger with the
                        // IForcedTrigger fallback.
                        oscillogram.Trigger = (ITrigger)ReadChannelTrigger(oscillogram, xmlTrigger) ??
                                              ReadDefaultTrigger(xmlTrigger);
                        break;
                    case @"SignalSourceTrigger":
                        oscillogram.Trigger = (ITrigger)ReadSignalSourceTrigger(xmlTrigger) ?? ReadDefaultTrigger(xmlTrigger);
                        break;
                    case @"SystemEventTrigger":
                        // A system event trigger has no null fallback, so its parse errors reach
                        // the catch below.
                        oscillogram.Trigger = ReadSystemEventTrigger(xmlTrigger);
                        break;
                    default:
                        oscillogram.Trigger = ReadDefaultTrigger(xmlTrigger);
                        break;
                }

                // 705462
                Tools.InitializeTriggerSetPointValue(ToolBase, oscillogram.Trigger as ITriggerWithValue, 3);

            }
            catch (Exception eX)
            {
                // Errors are reported quietly through the frame environment adapter and do not
                // fail the read; the trigger falls back to a forced one.
                ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter()
                    .ShowQuietError(@"Error while loading trigger.", eX);
                oscillogram.Trigger = ReadDefaultTrigger(xmlTrigger);
            }
        }

        /// <summary>
        /// Builds a trigger on a signal source described inside the trigger element. The number set
        /// defaults to DOUBLE and is narrowed by the address: a VariableAddress DataType sets it,
        /// and so does BOOL when the Value of a PLC or bit address parses as a boolean. Returns
        /// null when there is no SignalSource child, and LoadTrigger replaces that with a forced
        /// trigger.
        /// </summary>
        private ISignalSourceTrigger ReadSignalSourceTrigger(XmlElement xmlTrigger)
        {
            var trigger = ToolBase.ModelFactory.CreateTrigger<ISignalSourceTrigger>();
            // Delay is parsed before the SignalSource check, so a bad Delay throws even in cases
            // where the method would otherwise return null.
            trigger.Delay = Convert.ToInt32(xmlTrigger.GetAttribute(@"Delay"), CultureInfo.InvariantCulture);
            var xmlSignalSource = xmlTrigger[@"SignalSource"];
            if (xmlSignalSource == null)
            {
                return null;
            }

            var xmlAddress = xmlSignalSource[@"VariableAddress"];
            IAddress address = null;
            var numberSet = ToolBase.GetNumberSet(nameof(Double).ToUpper());
            if (xmlAddress != null)
            {
                var offset = Convert.ToInt32(xmlAddress.GetAttribute(@"Offset"), CultureInfo.InvariantCulture);
                var dataType = xmlAddress.GetAttribute(@"DataType");
                // If GetNumberSet returns null for the DataType, the DOUBLE set is kept.
                numberSet = ToolBase.GetNumberSet(dataType) ?? numberSet;

                address = string.IsNullOrEmpty(dataType)
                    ? ToolBase.ModelFactory.CreateAddress<IVariableAddress>(offset)
                    : ToolBase.ModelFactory.CreateAddress<ITypedVariableAddress>(offset, dataType);
            }
            else
            {
                xmlAddress = xmlSignalSource[@"PlcVariableAddress"];
                if (xmlAddress != null)
                {
                    var hwZone = Convert.ToInt32(xmlAddress.GetAttribute(@"HwZone"), CultureInfo.InvariantCulture);
                    var segment = Convert.ToInt32(xmlAddress.GetAttribute(@"Segment"), CultureInfo.InvariantCulture);
                    var offset = Convert.ToInt32(xmlAddress.GetAttribute(@"Offset"), CultureInfo.InvariantCulture);
                    // Unlike in CreateAddress, AddressType is required here.
                    var addressType = Convert.ToInt32(xmlAddress.GetAttribute(@"AddressType"), CultureInfo.InvariantCulture);

                    // Only a Value such as "true" or "False" switches to BOOL; numeric values keep
                    // the current set.
                    if (bool.TryParse(xmlTrigger.GetAttribute(@"Value"), out var value))
                    {
                        numberSet = ToolBase.GetNumberSet(@"BOOL") ?? numberSet;
                    }

                    address = ToolBase.ModelFactory.CreateAddress<IIec1131VariableAddress>(hwZone, segment, offset,
                        addressType);
                }
                else
                {
                    xmlAddress = xmlSignalSource[@"IndexAddress"];
                    if (xmlAddress != null)
                    {
                        // Here SubIndex may also be hex, since both values go through
                        // ConvertToInt32.
                        var index = ConvertToInt32(xmlAddress.GetAttribute(@"Index"));
                        var subIndex = ConvertToInt32(xmlAddress.GetAttribute(@"SubIndex"));
                        address = ToolBase.ModelFactory.CreateAddress<IIndexAddress>(index, subIndex);
                    }
                    else
                    {
                        xmlAddress = xmlSignalSource[@"IndexBitAddress"];
                        if (xmlAddress != null)
                        {
                            var index = ConvertToInt32(xmlAddress.GetAttribute(@"Index"));
                            var subIndex = ConvertToInt32(xmlAddress.GetAttribute(@"SubIndex"));
                            var bitIndex = ConvertToInt32(xmlAddress.GetAttribute(@"BitIndex"));
                            address = ToolBase.ModelFactory.CreateAddress<IIndexBitAddress>(index, subIndex, bitIndex);
                            if (bool.TryParse(xmlTrigger.GetAttribute(@"Value"), out var value))
                            {
                                numberSet = ToolBase.GetNumberSet(@"BOOL") ?? numberSet;
                            }
                        }
                    }
                }
            }

            // No signal source list is passed, so IEC 61131 trigger sources are not added to the
            // sources collected in LoadChannels.
            trigger.SignalSource = ReadSignalSource(xmlSignalSource, address, numberSet);
            ReadSignalSourceScaling(xmlSignalSource, trigger.SignalSource, address, numberSet);
            // For the D8400 target, a Value without a minus sign on a non-boolean source is read
            // as UDINT and passed through ConvertBinary into the source's number set. Negative or
            // boolean values are parsed directly.
            if (ToolBase.TargetPlatformName == @"D8400")
            {
                // MR_D8400-545 TriggerValue is too big in oscillograms
                // MR_D8400-593 Ausgabe vom Oszi als UDINT, obwohl signalquelle BOOL ist
                // due to a wrong signed data type value we need a workaround
                var value = xmlTrigger.GetAttribute(@"Value");
                if (value.Contains("-") || trigger.SignalSource.NumberSet.IsBool)
                {
                    trigger.TriggerValue =
                        trigger.SignalSource.NumberSet.CreateNumber(xmlTrigger.GetAttribute(@"Value"),
                            CultureInfo.InvariantCulture);
                }
                else
                {
                    var uDint = ToolBase.CreateNumber(@"UDINT", value, CultureInfo.InvariantCulture);
                    trigger.TriggerValue = trigger.SignalSource.NumberSet.ConvertBinary(uDint);
                }
            }
            else
            {
                // Other targets parse Value directly; if there is no source or number set,
                // TriggerValue becomes null.
                trigger.TriggerValue = trigger.SignalSource?.NumberSet?.CreateNumber(xmlTrigger.GetAttribute(@"Value"),
                    CultureInfo.InvariantCulture);
            }

            // init setpoint string as well
            var valDbl = xmlTrigger.GetAttribute(@"Value");
            // TriggerSetPointValue also keeps the Value as a DOUBLE, independent of the source's
            // number set; an empty Value leaves it unset.
            if (string.IsNullOrEmpty(valDbl) == false)
            {
                trigger.TriggerSetPointValue = ToolBase.CreateNumber(nameof(Double).ToUpper(), valDbl,
                    CultureInfo.InvariantCulture);
            }

            // Index is required here, unlike in ReadSystemEventTrigger.
            trigger.TriggerIndex = Convert.ToInt32(xmlTrigger.GetAttribute(@"Index"), CultureInfo.InvariantCulture);
            var edge = xmlTrigger.GetAttribute(@"Edge");
            // Both "Raising" and "Rising" mean rising. The comparison names end in "Value" here,
            // whereas ReadChannelTrigger expects "GreaterThan", "Equal" and so on. An unknown edge
            // leaves the factory's default.
            switch (edge)
            {
                case @"Raising":
                case @"Rising":
                    trigger.TriggerEdge = TriggerEdge.Rising;
                    break;
                case @"Falling":
                    trigger.TriggerEdge = TriggerEdge.Falling;
                    break;
                case @"Changing":
                    trigger.TriggerEdge = TriggerEdge.Changing;
                    break;
                case @"GreaterThanValue":
                    trigger.TriggerEdge = TriggerEdge.GreaterThanValue;
                    break;
                case @"LessThanValue":
                    trigger.TriggerEdge = TriggerEdge.LessThanValue;
                    break;
                case @"EqualToValue":
                    trigger.TriggerEdge = TriggerEdge.EqualToValue;
                    break;
                case @"NotEqualToValue":
                    trigger.TriggerEdge = TriggerEdge.NotEqualToValue;
                    break;
                
            }

            return trigger;
        }

        /// <summary>
        /// converts a string into an Int32: if the string starts with "0x" it will be read as a hexadecimal value.
        /// </summary>
        /// <param name="value">the string representing the index</param>
        /// <returns>the converted value</returns>
        public static int ConvertToInt32(string value)
        {
            // The 0x check ignores case, so "0X1A00" and "0x1A00" both give 6656. Without the
            // prefix, the text is parsed as a decimal integer using the current culture, so "42"
            // gives 42; a null value throws on Trim.
            value = value.Trim();
            if (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                value = value.Substring(2);
                // HexNumber accepts up to eight hex digits and reads the bits as a signed value,
                // so "0xFFFFFFFF" gives -1.
                return int.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }

            return int.Parse(value, NumberStyles.Integer);
        }

        /// <summary>
        /// Builds a trigger on an already loaded channel named by the Channel attribute ("ChN").
        /// Returns null when the channel has no signal source. Also returns null, after a quiet
        /// error report, when the channel cannot be resolved or the value cannot be parsed.
        /// LoadTrigger then uses a forced trigger.
        /// </summary>
        private IChannelTrigger ReadChannelTrigger(IArchivedOscillogram oscillogram, XmlElement xmlTrigger)
        {
            try
            {
                var channelTrigger = ToolBase.ModelFactory.CreateTrigger<IChannelTrigger>();
                channelTrigger.Delay = Convert.ToInt32(xmlTrigger.GetAttribute(@"Delay"), CultureInfo.InvariantCulture);
                channelTrigger.TriggerChannel = ResolveChannel(oscillogram, xmlTrigger.GetAttribute(@"Channel"));
                // An unresolved channel makes this access throw, and the catch below turns that
                // into null.
                if (channelTrigger.TriggerChannel.SignalSource == null)
                {
                    return null;
                }

                if (ToolBase.TargetPlatformName == @"D8400")
                {
                    // MR_D8400-545 TriggerValue is too big in oscillograms
                    // MR_D8400-593 Ausgabe vom Oszi als UDINT, obwohl signalquelle BOOL ist
                    // due to a wrong signed data type value we need a workaround
                    var value = xmlTrigger.GetAttribute(@"Value");
                    if (value.Contains("-") || channelTrigger.TriggerChannel.SignalSource.NumberSet.IsBool)
                    {
                        channelTrigger.TriggerValue =
                            channelTrigger.TriggerChannel.SignalSource.NumberSet.CreateNumber(xmlTrigger.GetAttribute(@"Value"),
                                CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        var udint = ToolBase.CreateNumber(@"UDINT", value, CultureInfo.InvariantCulture);
                        channelTrigger.TriggerValue = channelTrigger.TriggerChannel.SignalSource.NumberSet.ConvertBinary(udint);
                    }
                }
                else
                {
                    channelTrigger.TriggerValue = channelTrigger.TriggerChannel.SignalSource.NumberSet.CreateNumber(xmlTrigger.GetAttribute(@"Value"), CultureInfo.InvariantCulture);
                }

                // A value the number set cannot parse comes back as null and is turned into an
                // exception here, so the catch reports it.
                if (channelTrigger.TriggerValue == null)
                {
                    throw new OscillogramDocumentLoadException();
                }

                channelTrigger.TriggerIndex = Convert.ToInt32(xmlTrigger.GetAttribute(@"Index"), CultureInfo.InvariantCulture);
                var edge = xmlTrigger.GetAttribute(@"Edge");
                // Edge strings that match none of these, including the "...Value" forms used by
                // signal source triggers, leave the edge at its default.
                if (edge == @"Rising" || edge == @"Raising")
                {
                    channelTrigger.TriggerEdge = TriggerEdge.Rising;
                }
                else if (edge == @"Falling")
                {
                    channelTrigger.TriggerEdge = TriggerEdge.Falling;
                }
                else if (edge == @"Changing")
                {
                    channelTrigger.TriggerEdge = TriggerEdge.Changing;
                }
                else if (edge == @"GreaterThan")
                {
                    channelTrigger.TriggerEdge = TriggerEdge.GreaterThanValue;
                }
                else if (edge == @"LessThan")
                {
                    channelTrigger.TriggerEdge = TriggerEdge.LessThanValue;
                }
                else if (edge == @"Equal")
                {
                    channelTrigger.TriggerEdge = TriggerEdge.EqualToValue;
                }
                else if (edge == @"NotEqual")
                {
                    channelTrigger.TriggerEdge = TriggerEdge.NotEqualToValue;
                }

                return channelTrigger;
            }
            catch(Exception eX)
            {
                ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter()
                    .ShowQuietError(@"Error while loading trigger.", eX);
                return null;
            }
        }

        /// <summary>
        /// Delay is required, Index defaults to 0 when missing, and SystemEvent is taken as raw
        /// text, empty if absent.
        /// </summary>
        private ISystemEventTrigger ReadSystemEventTrigger(XmlElement xmlTrigger)
        {
            var eventTrigger = ToolBase.ModelFactory.CreateTrigger<ISystemEventTrigger>();
            eventTrigger.Delay = Convert.ToInt32(xmlTrigger.GetAttribute(@"Delay"), CultureInfo.InvariantCulture);
            var triggerIndex = xmlTrigger.GetAttribute(@"Index");
            eventTrigger.TriggerIndex = !string.IsNullOrEmpty(triggerIndex)
                ? Convert.ToInt32(triggerIndex, CultureInfo.InvariantCulture)
                : 0;
            eventTrigger.SystemEvent = xmlTrigger.GetAttribute(@"SystemEvent");
            return eventTrigger;
        }

        /// <summary>
        /// Fallback that keeps the file's Delay and Index where they parse. Delay is parsed first,
        /// so if it fails Index is not read and both stay 0. If only Index fails, the parsed Delay
        /// is kept.
        /// </summary>
        private IForcedTrigger ReadDefaultTrigger(XmlElement xmlTrigger)
        {
            var delay = 0;
            var index = 0;
            try
            {
                delay = Convert.ToInt32(xmlTrigger.GetAttribute(@"Delay"), CultureInfo.InvariantCulture);
                index = Convert.ToInt32(xmlTrigger.GetAttribute(@"Index"), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter()
                    .ShowQuietError(@"Error while loading default trigger.");
            }

            return CreateForcedTrigger(delay, index);
        }

        /// <summary>
        /// Every forced trigger in this class is created here, so delay and index are the only
        /// values a forced trigger takes from the file.
        /// </summary>
        private IForcedTrigger CreateForcedTrigger(int delay, int triggerIndex)
        {
            var trigger = ToolBase.ModelFactory.CreateTrigger<IForcedTrigger>();
            trigger.Delay = delay;
            trigger.TriggerIndex = triggerIndex;
            return trigger;
        }

        /// <summary>
        /// Uses an absolute XPath, so xmlRoot only serves as the context node; a missing Comments
        /// element gives an empty string.
        /// </summary>
        private static void LoadComment(IArchivedOscillogram oscillogram, XmlNode xmlRoot)
        {
            var xmlNode = xmlRoot.SelectSingleNode(@"/Oscillogram/Comments");
            oscillogram.Comments = xmlNode?.InnerText ?? string.Empty;
        }

        /// <summary>
        /// Restores zoom from the Zoom element. XMin is required, and the presence of YMax decides
        /// whether a full zoom rectangle is read. A parse error or a missing element marks zooming
        /// inactive, though values assigned before an error stay set.
        /// </summary>
        private static void LoadZoomState(IArchivedOscillogram oscillogram, XmlNode xmlRoot)
        {
            var xmlNode = xmlRoot.SelectSingleNode(@"/Oscillogram/Zoom");
            var zoomSettingsOkay = false;
            if (xmlNode != null)
            {
                zoomSettingsOkay = true;
                try
                {
                    // A missing XMin attribute makes the indexer return null and the InnerText
                    // access throw, which counts as invalid zoom settings.
                    oscillogram.ZoomXMin = Convert.ToDouble(xmlNode.Attributes[@"XMin"].InnerText, CultureInfo.InvariantCulture);
                    if (xmlNode.Attributes[@"ViewTimeBase"] != null)
                    {
                        oscillogram.ViewTimeBase = Convert.ToUInt64(xmlNode.Attributes[@"ViewTimeBase"].InnerText,
                            CultureInfo.InvariantCulture);
                    }

                    oscillogram.IsZoomingActive = xmlNode.Attributes[@"YMax"] != null;
                    if (oscillogram.IsZoomingActive)
                    {
                        oscillogram.ZoomXMax = Convert.ToDouble(xmlNode.Attributes[@"XMax"].InnerText,
                            CultureInfo.InvariantCulture);
                        oscillogram.ZoomYMin = Convert.ToDouble(xmlNode.Attributes[@"YMin"].InnerText,
                            CultureInfo.InvariantCulture);
                        oscillogram.ZoomYMax = Convert.ToDouble(xmlNode.Attributes[@"YMax"].InnerText,
                            CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // Without YMax only the X start is known, so a width of 10 is used: XMin
                        // 2.5 gives XMax 12.5. IsZoomingActive is false in this case.
                        oscillogram.ZoomXMax = oscillogram.ZoomXMin + 10;
                    }
                }
                catch (Exception)
                {
                    zoomSettingsOkay = false;
                }
            }

            if (zoomSettingsOkay)
            {
                return;
            }

            oscillogram.IsZoomingActive = false;
        }

        /// <summary>
        /// Restores cursor state. The cursors are visible when a Cursors element exists and parses.
        /// Otherwise they are hidden and InitializeCursorPositions resets their positions.
        /// </summary>
        private static void LoadCursor(IArchivedOscillogram oscillogram, XmlNode xmlRoot)
        {
            var xmlNode = xmlRoot.SelectSingleNode(@"/Oscillogram/Cursors");
            var cursorSettingsOkay = false;
            if (xmlNode != null)
            {
                cursorSettingsOkay = true;
                try
                {
                    if (xmlNode.Attributes == null)
                    {
                        // Returning here leaves IsCursorVisible and the cursor positions as they
                        // were and skips the reset below.
                        return;
                    }

                    if (xmlNode.Attributes[@"Channel"] != null)
                    {
                        // The cursor channel is resolved against the channels already loaded; a
                        // symbol that cannot be parsed throws and hides the cursors.
                        oscillogram.CursorChannel = ResolveChannel(oscillogram, xmlNode.Attributes[@"Channel"].Value);
                    }

                    oscillogram.IsCursorVisible = true;
                    // Only cursor numbers 1 and 2 that have a Position are used, and other numbers
                    // are ignored. A child that is not an element fails the cast and hides the
                    // cursors.
                    foreach (XmlElement xmlCursor in xmlNode.ChildNodes)
                    {
                        if (xmlCursor.HasAttribute(@"Number"))
                        {
                            var number = Convert.ToInt32(xmlCursor.GetAttribute(@"Number"), CultureInfo.InvariantCulture);
                            if (number == 1 && xmlCursor.HasAttribute(@"Position"))
                            {
                                oscillogram.Cursor1Index = Convert.ToInt32(xmlCursor.Attributes[@"Position"].InnerText,
                                    CultureInfo.InvariantCulture);
                            }
                            else if (number == 2 && xmlCursor.HasAttribute(@"Position"))
                            {
                                oscillogram.Cursor2Index = Convert.ToInt32(xmlCursor.Attributes[@"Position"].InnerText,
                                    CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    cursorSettingsOkay = false;
                }
            }

            if (cursorSettingsOkay)
            {
                return;
            }

            oscillogram.IsCursorVisible = false;
            oscillogram.InitializeCursorPositions();
        }

        private static void LoadUploadDateTime(IArchivedOscillogram oscillogram, XmlNode xmlRoot)
        {
            // UploadDateTime is preferred; RecordingDateTime is used only when UploadDateTime is
            // missing.
            var node = xmlRoot.SelectSingleNode(@"/Oscillogram/UploadDateTime") ??
                       xmlRoot.SelectSingleNode(@"/Oscillogram/RecordingDateTime");
            if (node == null)
            {
                // new DateTime(0) is the zero-tick date; it is set both when the element is
                // missing and when parsing fails below.
                oscillogram.UploadTime = new DateTime(0);
                return;
            }

            try
            {
                // Parsed with the invariant culture, so the text must follow invariant date
                // formats regardless of the machine's settings.
                oscillogram.UploadTime = DateTime.Parse(node.InnerText, CultureInfo.InvariantCulture);
            }
            catch
            {
                oscillogram.UploadTime = new DateTime(0);
            }
        }

        /// <summary>
        /// Reset to null first, so a file without DeviceIdentification leaves no data from earlier.
        /// Each child element is optional and becomes an empty string when missing.
        /// </summary>
        private static void LoadDeviceIdentification(IArchivedOscillogram oscillogram, XmlNode xmlRoot)
        {
            oscillogram.DeviceIdentificationData = null;
            var node = xmlRoot.SelectSingleNode(@"/Oscillogram/DeviceIdentification");
            if (node == null)
            {
                return;
            }

            // Device Type
            node = xmlRoot.SelectSingleNode(@"/Oscillogram/DeviceIdentification/Type");
            var type = node == null ? string.Empty : node.InnerText;

            // Device Name
            node = xmlRoot.SelectSingleNode(@"/Oscillogram/DeviceIdentification/Name");
            var name = node == null ? string.Empty : node.InnerText;

            // Device Version
            node = xmlRoot.SelectSingleNode(@"/Oscillogram/DeviceIdentification/Version");
            var value = node == null ? string.Empty : node.InnerText;

            node = xmlRoot.SelectSingleNode(@"/Oscillogram/DeviceIdentification/AddressPath");
            var addressPath = node == null ? string.Empty : node.InnerText;

            // The constructor takes name before type, unlike the order in which they are read
            // above; value holds the Version text.
            oscillogram.DeviceIdentificationData = new DeviceIdentificationData(name, type, value, addressPath);
        }

        /// <summary>
        /// Turns a symbol like "Ch3" into the channel list entry for number 3. An empty symbol, a
        /// null oscillogram or a symbol not starting with "Ch" gives null, and a non-numeric rest
        /// such as "ChA" throws.
        /// </summary>
        private static IChannel ResolveChannel(IOscillogram oscillogram, string channelSymbol)
        {
            if (string.IsNullOrEmpty(channelSymbol))
            {
                return null;
            }

            if (oscillogram == null)
            {
                return null;
            }

            if (channelSymbol.Trim().StartsWith(@"Ch", StringComparison.Ordinal) == false)
            {
                return null;
            }

            // Replace removes every "Ch" in the symbol, not just the prefix, before the rest is
            // parsed as UInt32.
            channelSymbol = channelSymbol.Replace(@"Ch", "");
            var number = Convert.ToUInt32(channelSymbol, CultureInfo.InvariantCulture);
            return oscillogram.Channels[number];
        }

        /// <summary>
        /// Rejects a document whose root is missing or whose TargetPlatform attribute differs from
        /// ToolBase.TargetPlatformName, compared exactly and case-sensitively. The wrong-target
        /// exceptions carry the file's target, but Read(Stream) catches them and returns null.
        /// </summary>
        private void CheckTargetPlatform(XmlNode root)
        {
            if (root == null)
            {
                throw new OscillogramDocumentLoadException("Document is not defined.");
            }

            if (root.Attributes == null || root.Attributes[@"TargetPlatform"] == null)
            {
                throw new OscillogramDocumentHasWrongTargetException("Target is not defined.", string.Empty);
            }

            var xmlTarget = root.Attributes[@"TargetPlatform"].Value;
            if (xmlTarget != ToolBase.TargetPlatformName)
            {
                throw new OscillogramDocumentHasWrongTargetException(
                    @"Document target " + xmlTarget + " is not equal to tool target " + ToolBase.TargetPlatformName + ".",
                    xmlTarget);
            }
        }
    }
}
