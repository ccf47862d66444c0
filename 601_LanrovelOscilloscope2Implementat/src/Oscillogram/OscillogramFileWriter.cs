/*
 * Serializes an oscillogram as indented XML, either to a file path or to a caller-supplied stream.
 * The path overloads open the file and delegate to the stream overload. The stream overload
 * decides which settings and task contexts to use, then writes the root element's children in this
 * order: settings with the trigger, channels with their recorded samples, cursors, zoom, comments,
 * upload time, and device identification. Private static helpers each write one element and share
 * only the XmlWriter passed to them. The only instance state is the tool base, read for the target
 * platform name.
 */
namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Xml;

    using Engineering.Oscilloscope.Contracts;
    using Engineering.Oscilloscope.Contracts.Model;
    using Engineering.Oscilloscope.Contracts.Model.Oscillogram;

    /// <summary>
    /// Oscillogram File Writer.
    /// </summary>
    internal sealed class OscillogramFileWriter : IOscillogramFileWriter
    {
        #region Properties
        /// <summary>
        /// Gets the ToolBase.
        /// </summary>
        /// <value>The ToolBase.</value>
        public IToolBase ToolBase { get; private set; }
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="OscillogramFileWriter" /> class.
        /// </summary>
        /// <param name="toolBase">ToolBase.</param>
        internal OscillogramFileWriter(IToolBase toolBase)
        {
            // Stored without a check; it is read only when Write builds the root element, to
            // supply the TargetPlatform attribute.
            this.ToolBase = toolBase;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Writes the specified oscillogram to a file.
        /// </summary>
        /// <param name="oscillogram">Oscillogram.</param>
        /// <param name="filename">Filename.</param>
        public void Write(IOscillogram oscillogram, string filename)
        {
            // Passing false means an uploaded online oscillogram is saved with its record setup
            // and its loaded task contexts rather than the next settings.
            this.Write(oscillogram, filename, false);
        }

        /// <summary>
        /// Writes the specified oscillogram to a file.
        /// </summary>
        /// <param name="oscillogram">Oscillogram</param>
        /// <param name="filePath">File path</param>
        /// <param name="writeNextSettings">If true and the oscillogram is an online oscillogram the next settings are written</param>
        public void Write(IOscillogram oscillogram, string filePath, bool writeNextSettings)
        {
            // Create and open a file stream.
            FileStream fs = new FileStream(filePath, FileMode.Create);

            // FileMode.Create creates the file or truncates an existing one before anything is
            // written. A null oscillogram therefore still leaves an empty file behind.
            try
            {
                this.Write(oscillogram, fs, writeNextSettings);
            }
            finally
            {
                // Closing happens in finally, so the file handle is released even when
                // serialization throws partway. The file may then hold truncated XML.
                fs.Close();
            }
        }

        /// <summary>
        /// Writes the specified oscillogram to a stream.
        /// </summary>
        /// <param name="oscillogram">Oscillogram.</param>
        /// <param name="stream">Stream.</param>
        public void Write(IOscillogram oscillogram, Stream stream)
        {
            // Uses the same defaults as the path overload: next settings are not written.
            this.Write(oscillogram, stream, false);
        }

        /// <summary>
        /// Writes the specified oscillogram to a stream.
        /// </summary>
        /// <param name="oscillogram">Oscillogram.</param>
        /// <param name="stream">Stream.</param>
        /// <param name="writeNextSettings">If true and the oscillogram is an online oscillogram the next settings are written</param>
        public void Write(IOscillogram oscillogram, Stream stream, bool writeNextSettings)
        {
            // Returns quietly with nothing written to the stream. The stream is not touched.
            if (oscillogram == null)
            {
                return;
            }

            // Set default settings
            IOscillogramSettings oscillogramSettings = oscillogram;

            // If set to uploaded settings, set settings to OnlineOscillogram.RecordSetup
            var onlineOscillogram = oscillogram as IOnlineOscillogram;
            // Settings source, case by case: a plain oscillogram uses itself, and so does an
            // online one that is not uploaded. An uploaded online one uses itself only when
            // writeNextSettings is true. Otherwise it uses RecordSetup.
            if (onlineOscillogram != null && !writeNextSettings && onlineOscillogram.IsUploaded)
            {
                oscillogramSettings = onlineOscillogram.RecordSetup;
            }

            // Create writer
            var xws = new XmlWriterSettings();
            xws.Indent = true;
            // The writer is disposed at the end of the block, which flushes the XML. Under default
            // XmlWriterSettings the underlying stream stays open, so the caller still owns it.
            using (var writer = XmlWriter.Create(stream, xws))
            {
                // Document start
                writer.WriteStartDocument();

                // Write Oscillogram
                writer.WriteStartElement("Oscillogram");
                // Fixed format version string written on every file, whatever the content.
                writer.WriteAttributeString("Version", "4.9"); // Because of Scaled variable and structured FB (see ESUIWIN-10973 and ESUIWIN-11020)
                // Throws if the tool base was constructed as null, since the name is read here.
                writer.WriteAttributeString("TargetPlatform", ToolBase.TargetPlatformName);

                // attribute to decide how the weird uploadDateTime has to be processed
                // attribute must be set for client/server uploads only
                if (onlineOscillogram != null)
                {
                    // Written only for online oscillograms: "true" when not uploaded, "false" when
                    // uploaded. Non-online oscillograms carry no such attribute.
                    writer.WriteAttributeString("IsConfigurationOnly", onlineOscillogram.IsUploaded ? "false" : "true");
                }

                // Write xml content
                WriteSettings(writer, oscillogramSettings);
                // Channels take the writeNextSettings flag directly, so PLC task contexts follow
                // it even when the settings above were not switched.
                WriteChannels(oscillogram, writeNextSettings, writer);
                WriteCursor(oscillogram, writer);
                WriteZoom(oscillogram, writer);
                WriteComments(oscillogram, writer);
                if (onlineOscillogram != null && onlineOscillogram.IsUploaded)
                {
                    // Emitted only for uploaded online oscillograms. The time comes from the
                    // settings chosen above: RecordSetup unless writeNextSettings was true.
                    writer.WriteElementString("UploadDateTime", oscillogramSettings.UploadTime.ToString(CultureInfo.InvariantCulture));
                }

                // The last child of the root. It is skipped entirely when no identification data
                // exists.
                WriteDeviceIdentificationData(oscillogram, writer);

                // Write ending tags
                writer.WriteEndElement();

                // Document end
                writer.WriteEndDocument();
            }
        }
        #endregion

        #region Implementation
        /// <summary>
        /// Writes a Settings element holding TimeBase, SampleRate and a Trigger element. The
        /// Trigger element's attributes depend on which trigger interface the settings' trigger
        /// implements.
        /// </summary>
        private static void WriteSettings(XmlWriter writer, IOscillogramSettings settings)
        {
            // Write settings
            writer.WriteStartElement("Settings");

            // Timebase
            writer.WriteStartElement("TimeBase");
            // Invariant culture keeps decimal separators as '.' regardless of the machine's
            // locale. Every numeric attribute in this file relies on the same rule.
            writer.WriteAttributeString("Value", settings.TimeBase.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            // Update Rate
            writer.WriteStartElement("SampleRate");
            writer.WriteAttributeString("Value", settings.SampleRate.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            // Trigger
            writer.WriteStartElement("Trigger");
            IChannelTrigger channelTrigger = settings.Trigger as IChannelTrigger;
            ISignalSourceTrigger signalSourceTrigger = settings.Trigger as ISignalSourceTrigger;
            // A forced trigger is tested first, so it wins even if the object also implements a
            // channel or signal source trigger interface. It writes only Type, Delay and Index.
            if (settings.Trigger as IForcedTrigger != null)
            {
                writer.WriteAttributeString("Type", "ForcedTrigger");
                writer.WriteAttributeString("Delay", settings.Trigger.Delay.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("Index", settings.Trigger.TriggerIndex.ToString(CultureInfo.InvariantCulture));
            }
            else if ((channelTrigger != null) ^ (signalSourceTrigger != null))
            {
                string triggerType = channelTrigger != null ? "ChannelTrigger" : "SignalSourceTrigger";
                // Both trigger kinds are read through ITriggerWithValue for delay, value, set
                // point, index and edge.
                ITriggerWithValue triggerWithValue = (ITriggerWithValue)settings.Trigger;
                writer.WriteAttributeString("Type", triggerType);
                writer.WriteAttributeString("Delay", triggerWithValue.Delay.ToString(CultureInfo.InvariantCulture));
                if (channelTrigger != null)
                {
                    // Channels are referenced by "Ch" plus their number, e.g. channel 3 becomes
                    // "Ch3". The same form is used for formula operands and the cursor channel.
                    writer.WriteAttributeString("Channel", ("Ch" + channelTrigger.TriggerChannel.Number.ToString(CultureInfo.InvariantCulture)));
                }

                // Value and set point are each formatted with their own number set's serialization
                // format string.
                writer.WriteAttributeString(
                    "Value",
                    triggerWithValue.TriggerValue.ToString(triggerWithValue.TriggerValue.NumberSet.NumberSerializationFormatString, CultureInfo.InvariantCulture));
                writer.WriteAttributeString(
                    "SetPointValue",
                    triggerWithValue.TriggerSetPointValue.ToString(triggerWithValue.TriggerSetPointValue.NumberSet.NumberSerializationFormatString, CultureInfo.InvariantCulture));

                writer.WriteAttributeString("Index", triggerWithValue.TriggerIndex.ToString(CultureInfo.InvariantCulture));
                // An edge outside the seven listed cases writes no Edge attribute at all.
                switch (triggerWithValue.TriggerEdge)
                {
                    case TriggerEdge.Rising:
                        writer.WriteAttributeString("Edge", "Rising");
                        break;
                    case TriggerEdge.Falling:
                        writer.WriteAttributeString("Edge", "Falling");
                        break;
                    case TriggerEdge.Changing:
                        writer.WriteAttributeString("Edge", "Changing");
                        break;
                    case TriggerEdge.LessThanValue:
                        writer.WriteAttributeString("Edge", "LessThanValue");
                        break;
                    case TriggerEdge.GreaterThanValue:
                        writer.WriteAttributeString("Edge", "GreaterThanValue");
                        break;
                    case TriggerEdge.EqualToValue:
                        writer.WriteAttributeString("Edge", "EqualToValue");
                        break;
                    case TriggerEdge.NotEqualToValue:
                        writer.WriteAttributeString("Edge", "NotEqualToValue");
                        break;
                }

                // Written after every Trigger attribute, because the nested SignalSource element
                // starts child content. Any attribute added after this call would make XmlWriter
                // throw.
                if (signalSourceTrigger != null)
                {
                    // Passing true is the only path that writes the NumberSet attribute on a
                    // SignalSource.
                    WriteSignalSource(writer, signalSourceTrigger.SignalSource, true);
                }
            }
            else
            {
                // Reached both for system event triggers and for unrecognized trigger types. Only
                // the former get attributes.
                ISystemEventTrigger systemEventTrigger = settings.Trigger as ISystemEventTrigger;
                if (systemEventTrigger != null)
                {
                    writer.WriteAttributeString("Type", "SystemEventTrigger");
                    writer.WriteAttributeString("Delay", settings.Trigger.Delay.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("Index", settings.Trigger.TriggerIndex.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("SystemEvent", systemEventTrigger.SystemEvent);
                }
            }

            // Write Trigger ending tag
            writer.WriteEndElement();

            // Write Settings ending tag
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one element per channel that has a signal source. Channels without one are
        /// skipped, so the written Number values can have gaps.
        /// </summary>
        private static void WriteChannels(IOscillogram oscillogram, bool writeNextSettings, XmlWriter writer)
        {
            writer.WriteStartElement("Channels");

            foreach (IChannel channel in oscillogram.Channels)
            {
                if (channel.SignalSource == null)
                {
                    continue;
                }

                var plcChannel = channel as IPlcChannel;
                // The element name records the channel kind: "PlcChannel" for IPlcChannel,
                // otherwise "Channel".
                writer.WriteStartElement(plcChannel != null ? "PlcChannel" : "Channel");
                writer.WriteAttributeString("Number", channel.Number.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("Visible", channel.IsVisible ? "true" : "false");
                writer.WriteAttributeString("Inverted", channel.IsInverted ? "true" : "false");
                // Color is written as eight upper-case hex digits after "0x". For example, the
                // value 255 becomes "0x000000FF".
                writer.WriteAttributeString("Color", "0x" + channel.Color.ToString("X8", CultureInfo.InvariantCulture));
                writer.WriteAttributeString("Div", channel.Div.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("Offset", channel.Offset.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("Position", channel.Position.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("AutoScaling", channel.IsAutoScaled ? "true" : "false");

                // Write signal source
                WriteSignalSource(writer, channel.SignalSource, false);

                // Write task context xml element and attributes if task context is set.
                // Take next settings task context value when writeNextSettings is true whatever next settings are set
                Engineering.Oscilloscope.Contracts.Model.Oscillogram.ITask task = plcChannel != null
                                                                                      ? (writeNextSettings
                                                                                             ? plcChannel.TaskContext
                                                                                             : plcChannel.LoadedTaskContext)
                                                                                      : null;
                // Only PLC channels can have a task. writeNextSettings selects TaskContext,
                // otherwise LoadedTaskContext. A null task writes no TaskContext element.
                if (task != null)
                {
                    writer.WriteStartElement("TaskContext");
                    string taskName = task.Name;
                    // A task whose name equals Resources.None is written with the fixed text
                    // "None" instead of that resource text.
                    if (task.Name == Resources.None)
                    {
                        taskName = "None";
                    }

                    writer.WriteAttributeString("Name", taskName);
                    writer.WriteAttributeString("Index", task.Index.ToString(CultureInfo.InvariantCulture));
                    writer.WriteEndElement();
                }

                // Write NumberSet values
                writer.WriteStartElement("RecordedValues");
                // The number set is taken from the signal source, while each sample below is
                // formatted by its own value's number set.
                writer.WriteAttributeString("NumberSet", channel.SignalSource.NumberSet.ToString());

                var sb = new StringBuilder();
                // Samples are joined as value;quality pairs in recording order. Two samples give
                // "v1;q1;v2;q2;" before trimming.
                foreach (IRecordedValue recordedValue in channel.RecordedValues)
                {
                    sb.Append(recordedValue.Value.ToString(recordedValue.Value.NumberSet.NumberSerializationFormatString, CultureInfo.InvariantCulture));
                    sb.Append(";");
                    sb.Append(recordedValue.Quality.ToString(CultureInfo.InvariantCulture));
                    sb.Append(";");
                }

                string values = sb.ToString();

                // CData section: Ignore XML code within values
                if (values.Length > 0)
                {
                    // Drops only the final separator, so two samples end as "v1;q1;v2;q2". With no
                    // samples the string stays empty, and an empty CDATA section is written.
                    values = values.Substring(0, values.Length - 1); // Remove last semicolon
                }

                // The CDATA wrapper keeps the long semicolon list out of XML escaping.
                writer.WriteCData(values);

                // Ending tag RecordedValues
                writer.WriteEndElement();

                // Ending tag Channel
                writer.WriteEndElement();
            }

            // Ending tag Channels
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a SignalSource element: Origin, optional NumberSet and ProjectId attributes, then
        /// either a Formula element for math sources or scaling attributes plus Name,
        /// BitFieldMember, address and Scaling children.
        /// </summary>
        private static void WriteSignalSource(XmlWriter writer, ISignalSource signalSource, bool writeNumberSetType)
        {
            IMathSignalSource mathSignalSource = signalSource as IMathSignalSource;

            // Every attribute on this element must be written before the first child element
            // (Formula or Name). Otherwise XmlWriter throws.
            writer.WriteStartElement("SignalSource");

            // Write Origin attribute
            if (!string.IsNullOrEmpty(signalSource.Parent?.Name))
            {
                // A non-empty parent name takes priority as Origin. Math sources without one get
                // "Formulae", and other sources get no Origin.
                writer.WriteAttributeString("Origin", signalSource.Parent.Name);
            }
            else if (mathSignalSource != null)
            {
                writer.WriteAttributeString("Origin", "Formulae");
            }

            // Write NumberSet
            // Only write number set attribute for trigger signal source.
            if (writeNumberSetType && signalSource.NumberSet != null)
            {
                writer.WriteAttributeString("NumberSet", signalSource.NumberSet.ToString());
            }

            // ProjectId for Iec1131VariableSignalSource
            Iec1131VariableSignalSource iec1131VarSignalSrc = signalSource as Iec1131VariableSignalSource;
            // Tested against the concrete class, not an interface, so only that type carries
            // ProjectId.
            if (iec1131VarSignalSrc != null)
            {
                writer.WriteAttributeString("ProjectId", iec1131VarSignalSrc.ProjectId.ToString(CultureInfo.InvariantCulture));
            }

            // Math sources get only the Formula element. None of the Name, address or scaling
            // content in the else branch is written for them.
            if (mathSignalSource != null)
            {
                writer.WriteStartElement("Formula");
                writer.WriteAttributeString("Operator", GetString(mathSignalSource.Operator));
                if (mathSignalSource.ChannelA != null)
                {
                    writer.WriteAttributeString("OperandA", ("Ch" + mathSignalSource.ChannelA.Number.ToString(CultureInfo.InvariantCulture)));
                }

                // For FFT only operand A is written, and it is paired with WindowFunction. Other
                // operators get operand B when present and no window function.
                if (mathSignalSource.ChannelB != null && mathSignalSource.Operator != MathOperator.Fft)
                {
                    writer.WriteAttributeString("OperandB", ("Ch" + mathSignalSource.ChannelB.Number.ToString(CultureInfo.InvariantCulture)));
                }

                if (mathSignalSource.Operator == MathOperator.Fft)
                {
                    writer.WriteAttributeString("WindowFunction", GetString(mathSignalSource.WindowFunction));
                }

                writer.WriteEndElement();
            }
            else
            {
                // CIP or Scaled Variable signal source
                IScaledVariableSignalSource variableSignalSource =
                    signalSource as IScaledVariableSignalSource;
                // These attributes sit on SignalSource itself, so they have to precede the Name
                // element written below.
                if (variableSignalSource != null)
                {
                    writer.WriteAttributeString(
                        "Numerator",
                        variableSignalSource.Numerator.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString(
                        "Denominator",
                        variableSignalSource.Denominator.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString(
                        "Factor",
                        variableSignalSource.Factor.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString(
                        "AfterCommaDigits",
                        variableSignalSource.AfterComma.ToString(CultureInfo.InvariantCulture));

                    IScaledFunctionBlockVariableSignalSource fbVariableSource =
                        variableSignalSource as IScaledFunctionBlockVariableSignalSource;
                    // Function block details are written only for scaled function block sources,
                    // which also get ChannelType.
                    if (fbVariableSource != null)
                    {
                        writer.WriteAttributeString("FunctionBlockInstanceName", fbVariableSource.FunctionBlockInstanceName);
                        writer.WriteAttributeString("FunctionBlockVariableName", fbVariableSource.FunctionBlockVariableName);
                        writer.WriteAttributeString(
                            "FunctionBlockNumber",
                            fbVariableSource.FunctionBlockInstanceNumber.ToString(CultureInfo.InvariantCulture));
                        writer.WriteAttributeString("ChannelType", variableSignalSource.ChannelType.ToString(CultureInfo.InvariantCulture));
                    }
                }

                // Write Name element
                writer.WriteElementString("Name", signalSource.Name);

                // Write BitFieldMember element
                IBitFieldMemberSignalSource bitFieldSource = signalSource as IBitFieldMemberSignalSource;
                if (bitFieldSource != null)
                {
                    writer.WriteStartElement("BitFieldMember");
                    writer.WriteAttributeString("Text", bitFieldSource.BitText);
                    writer.WriteEndElement();
                }

                // Write address element
                IIndexBitAddress indexBitAddress = signalSource.Address as IIndexBitAddress;
                IScalableSignalSource scalableFbSignalSource;
                // Address kinds are tested in a fixed order: IIndexBitAddress, IIndexAddress,
                // IIec1131VariableAddress, IVariableAddress. Only the first match is written. An
                // address matching none produces no address element.
                if (indexBitAddress != null)
                {
                    writer.WriteStartElement("IndexBitAddress");
                    // Index is written in upper-case hex with "0x", e.g. 4096 becomes "0x1000".
                    // SubIndex and BitIndex stay decimal.
                    writer.WriteAttributeString("Index", ("0x" + indexBitAddress.Index.ToString("X", CultureInfo.InvariantCulture)));
                    writer.WriteAttributeString("SubIndex", indexBitAddress.SubIndex.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("BitIndex", indexBitAddress.BitIndex.ToString(CultureInfo.InvariantCulture));
                    writer.WriteEndElement();
                }
                else
                {
                    IIndexAddress indexAddress = signalSource.Address as IIndexAddress;
                    if (indexAddress != null)
                    {
                        writer.WriteStartElement("IndexAddress");
                        writer.WriteAttributeString("Index", ("0x" + indexAddress.Index.ToString("X", CultureInfo.InvariantCulture)));
                        writer.WriteAttributeString("SubIndex", indexAddress.SubIndex.ToString(CultureInfo.InvariantCulture));
                        writer.WriteEndElement();
                    }
                    else
                    {
                        IIec1131VariableAddress plcVariableAddress = signalSource.Address as IIec1131VariableAddress;
                        if (plcVariableAddress != null)
                        {
                            writer.WriteStartElement("PlcVariableAddress");
                            writer.WriteAttributeString("HwZone", plcVariableAddress.HWZone.ToString(CultureInfo.InvariantCulture));
                            writer.WriteAttributeString("Segment", plcVariableAddress.Segment.ToString(CultureInfo.InvariantCulture));
                            writer.WriteAttributeString("Offset", plcVariableAddress.Offset.ToString(CultureInfo.InvariantCulture));
                            writer.WriteAttributeString("AddressType", plcVariableAddress.AddressType.ToString(CultureInfo.InvariantCulture));
                            writer.WriteEndElement();
                        }
                        else
                        {
                            // Checked last, so an address matching both this and the PLC variable
                            // address is written as PlcVariableAddress.
                            IVariableAddress variableAddress = signalSource.Address as IVariableAddress;
                            if (variableAddress != null)
                            {
                                writer.WriteStartElement("VariableAddress");
                                writer.WriteAttributeString("Offset", variableAddress.Offset.ToString(CultureInfo.InvariantCulture));

                                ITypedVariableAddress variableAddressWithType = variableAddress as ITypedVariableAddress;
                                if (variableAddressWithType != null)
                                {
                                    // DataType is present only for typed variable addresses.
                                    // Otherwise only Offset is written.
                                    writer.WriteAttributeString("DataType", variableAddressWithType.DataType);
                                }

                                writer.WriteEndElement();
                            }
                        }
                    }
                }

                // Write scaling element
                scalableFbSignalSource = signalSource as IScalableSignalSource;
                // Scaling is independent of the address branch and can appear together with any
                // address element.
                if (scalableFbSignalSource != null)
                {
                    writer.WriteStartElement("Scaling");
                    // Each limit is formatted with its own number set's serialization format
                    // string, so limits of different number sets can be written side by side.
                    writer.WriteAttributeString(
                        "DefaultLowerLimit",
                        scalableFbSignalSource.DefaultLowerLimit.ToString(
                            scalableFbSignalSource.DefaultLowerLimit.NumberSet.NumberSerializationFormatString,
                            CultureInfo.InvariantCulture));
                    writer.WriteAttributeString(
                        "DefaultUpperLimit",
                        scalableFbSignalSource.DefaultUpperLimit.ToString(
                            scalableFbSignalSource.DefaultUpperLimit.NumberSet.NumberSerializationFormatString,
                            CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("DefaultUnit", scalableFbSignalSource.DefaultUnit);
                    writer.WriteAttributeString(
                        "OriginalLowerLimit", 
                        scalableFbSignalSource.OriginalLowerLimit.ToString(
                            scalableFbSignalSource.OriginalLowerLimit.NumberSet.NumberSerializationFormatString,
                            CultureInfo.InvariantCulture));
                    writer.WriteAttributeString(
                        "OriginalUpperLimit",
                        scalableFbSignalSource.OriginalUpperLimit.ToString(
                            scalableFbSignalSource.OriginalUpperLimit.NumberSet.NumberSerializationFormatString,
                            CultureInfo.InvariantCulture));
                    writer.WriteAttributeString(
                        "LowerLimit",
                        scalableFbSignalSource.LowerLimit.ToString(
                            scalableFbSignalSource.LowerLimit.NumberSet.NumberSerializationFormatString,
                            CultureInfo.InvariantCulture));
                    writer.WriteAttributeString(
                        "UpperLimit",
                        scalableFbSignalSource.UpperLimit.ToString(
                            scalableFbSignalSource.UpperLimit.NumberSet.NumberSerializationFormatString,
                            CultureInfo.InvariantCulture));
                    writer.WriteAttributeString(
                        "Unit",
                        scalableFbSignalSource.Unit);
                    var configurableScaling = signalSource as IConfigurableScaling;
                    // Written only when the source supports configurable scaling and it is
                    // enabled. The value is "True"/"False" with capitals, unlike the lower-case
                    // booleans used elsewhere in the file.
                    if (configurableScaling != null && configurableScaling.IsConfigurationEnabled)
                    {
                        writer.WriteAttributeString("UpdateValuesAfterUpload", configurableScaling.ConfigureScalingAfterUpload ? "True" : "False");
                    }

                    writer.WriteEndElement();
                }
            }

            // Closes SignalSource, whichever branch ran.
            writer.WriteEndElement();
        }

        private static void WriteComments(IOscillogram oscillogram, XmlWriter writer)
        {
            // Strips CDATA start and end markers from the user text, so the comment cannot open or
            // close a CDATA section inside the Comments element.
            string comments = oscillogram.Comments.Replace("<![CDATA[", string.Empty).Replace("]]>", string.Empty);
            writer.WriteStartElement("Comments");
            writer.WriteCData(comments);
            writer.WriteEndElement();
        }

        private static void WriteZoom(IOscillogram oscillogram, XmlWriter writer)
        {
            writer.WriteStartElement("Zoom");
            // Zoom values use the round-trip "R" format, so the text parses back to the same
            // value.
            writer.WriteAttributeString("XMin", oscillogram.ZoomXMin.ToString("R", CultureInfo.InvariantCulture));
            // XMin is always written. The other three bounds appear only while zooming is active;
            // ViewTimeBase is written in both cases.
            if (oscillogram.IsZoomingActive)
            {
                // zoom is valid
                writer.WriteAttributeString("XMax", oscillogram.ZoomXMax.ToString("R", CultureInfo.InvariantCulture));
                writer.WriteAttributeString("YMin", oscillogram.ZoomYMin.ToString("R", CultureInfo.InvariantCulture));
                writer.WriteAttributeString("YMax", oscillogram.ZoomYMax.ToString("R", CultureInfo.InvariantCulture));
            }

            writer.WriteAttributeString("ViewTimeBase", oscillogram.ViewTimeBase.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes nothing when the cursor is hidden. Otherwise it writes a Cursors element with two
        /// Cursor children.
        /// </summary>
        private static void WriteCursor(IOscillogram oscillogram, XmlWriter writer)
        {
            // Write cursor when visible only
            if (!oscillogram.IsCursorVisible)
            {
                return;
            }

            // Write Cursors
            writer.WriteStartElement("Cursors");
            // The channel reference is optional, while both cursor positions are always written.
            if (oscillogram.CursorChannel != null)
            {
                writer.WriteAttributeString("Channel", ("Ch" + oscillogram.CursorChannel.Number.ToString(CultureInfo.InvariantCulture)));
            }

            writer.WriteStartElement("Cursor");
            // Cursor numbers are fixed at "1" and "2", matching Cursor1Index and Cursor2Index.
            writer.WriteAttributeString("Number", "1");
            writer.WriteAttributeString("Position", oscillogram.Cursor1Index.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            writer.WriteStartElement("Cursor");
            writer.WriteAttributeString("Number", "2");
            writer.WriteAttributeString("Position", oscillogram.Cursor2Index.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();

            // Ending tag Cursors
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes Type, Name, Version and AddressPath as CDATA children of DeviceIdentification.
        /// </summary>
        private static void WriteDeviceIdentificationData(IOscillogram oscillogram, XmlWriter writer)
        {
            // A null data object omits the whole DeviceIdentification element rather than writing
            // an empty one.
            if (oscillogram.DeviceIdentificationData == null)
            {
                return;
            }

            writer.WriteStartElement("DeviceIdentification");

            // Type
            writer.WriteStartElement("Type");
            writer.WriteCData(oscillogram.DeviceIdentificationData.Type);
            writer.WriteEndElement();

            // Name
            writer.WriteStartElement("Name");
            writer.WriteCData(oscillogram.DeviceIdentificationData.Name);
            writer.WriteEndElement();

            // Version
            writer.WriteStartElement("Version");
            writer.WriteCData(oscillogram.DeviceIdentificationData.Version);
            writer.WriteEndElement();

            // Address
            writer.WriteStartElement("AddressPath");
            writer.WriteCData(oscillogram.DeviceIdentificationData.AddressPath);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Maps an operator to its file text. FFT is upper case, and an unlisted operator yields an
        /// empty Operator attribute.
        /// </summary>
        private static string GetString(MathOperator op)
        {
            switch (op)
            {
                case MathOperator.Add:
                    return "Add";
                case MathOperator.Sub:
                    return "Sub";
                case MathOperator.Mul:
                    return "Mul";
                case MathOperator.Div:
                    return "Div";
                case MathOperator.Fft:
                    return "FFT";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Maps a window function to its file text. Any value not listed, including one with no
        /// window, is written as "None".
        /// </summary>
        private static string GetString(WindowFunction windowFunction)
        {
            switch (windowFunction)
            {
                case WindowFunction.Bartlett:
                    return "Bartlett";
                case WindowFunction.Blackman:
                    return "Blackman";
                case WindowFunction.BlackmanHarris:
                    return "BlackmanHarris";
                case WindowFunction.BlackmanNuttall:
                    return "BlackmanNuttall";
                case WindowFunction.FlatTop:
                    return "FlatTop";
                case WindowFunction.Hamming:
                    return "Hamming";
                case WindowFunction.Hanning:
                    return "Hanning";
                case WindowFunction.Triangular:
                    return "Triangular";
                default:
                    return "None";
            }
        }
        #endregion
    }
}
