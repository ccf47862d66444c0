/*
 * Reads legacy oscilloscope recordings stored as XML with a .LOS_XML extension and builds an
 * archived oscillogram from them through the tool base's model factory. Reading first rewrites
 * decimal commas in selected attributes and checks that the file's target platform matches the
 * tool. It then fills the oscillogram in a fixed order: time settings, channels with their signal
 * sources, the trigger, each channel's recorded samples, zoom, cursors, comment and recording
 * time. Channel variables are matched against the device's live variable collections by name or
 * address. When no match exists, a substitute source is rebuilt from the file's data type and kept
 * in the oscillogram's archived signal source collection. Curve samples are base64 byte arrays,
 * decoded into the channel's number type and stretched toward the longest quality array in the
 * record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Oscilloscope2.Common;
using Math = Lanrovel.Oscilloscope2.Common.Math;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// Keeps no per-read state in fields: everything a read needs is passed between the private
    /// methods as parameters, so each Read call builds a fresh oscillogram.
    /// </summary>
    internal sealed class OscillogramLegacyFileReader : IOscillogramFileReader
    {
        #region Fields

        #region Constants

        /// <summary>
        /// XML element and attribute names. Several constants hold the same text, such as Channel,
        /// Variable and Version, and are interchangeable at runtime.
        /// </summary>
        private const string CURVEPOINTSCOUNT = "CurvePointsCount";

        private const string CURVES = "Curves";

        private const string CURVEDATA = "CurveData";

        private const string SCALETYPETIME = "ScaleTypeTime";

        private const string CHANNELS = "Channels";

        private const string ChannelTimeBase = "chTimeBase";

        private const string RULERS = "Rulers";

        private const string RULER = "Ruler";

        private const string POSITION = "Position";

        private const string PositionXMin = "PositionXMin";

        private const string PositionXMax = "PositionXMax";

        private const string PositionYMin = "PositionYMin";

        private const string PositionYMax = "PositionYMax";

        private const string ZOOM = "Zoom";

        private const string CurveValues = "CurveValues";

        private const string CURVEYDATA = "CurveYData";

        private const string CurveQualityFlags = "CurveQualityFlags";

        private const string TRIGGERS = "Triggers";

        private const string GLOBALTRIGGERCONDITION = "GlobalTriggerCondition";

        private const string TRIGGER = "Trigger";

        private const string MEASUREMENTID = "RecordID";

        private const string TRIGGERCHANNELNUMBER = "TriggerChannelNumber";

        private const string TRIGGERSOURCE = "TriggerSource";

        private const string TRIGGERSOURCECHANNEL = "Channel";

        private const string TRIGGERSOURCEVARIABLE = "Variable";

        private const string TRIGGERSOURCEFORCE = "Force";

        private const string TRIGGERSOURCESYSTEM = "System";

        private const string TRIGGERVALUEINTERN = "TriggerValueIntern";

        private const string TRIGGEREDGE = "TriggerEdge";

        private const string TRIGGERDELAY = "TriggerDelay";

        private const string EVENTTYPE = "EventType";

        private const string VARIABLES = "Variables";

        private const string VARIABLE = "Variable";

        private const string DATATYPE = "Datatype";

        private const string USERLIMITHIGH = "UserLimitHigh";

        private const string USERLIMITLOW = "UserLimitLow";

        private const string LIMITHIGH = "LimitHigh";

        private const string LIMITLOW = "LimitLow";

        private const string USERUNITNAME = "UserUnitName";

        private const string AfterComma = "AfterComma";

        private const string ADDRESSFORMAT = "AddressFormat";

        private const string ISBITMEANING = "IsBitMeaning";

        private const string BITNUMBER = "BitNumber";

        private const string ADDRESS = "Address";

        private const string ADDRESS1 = "Address1";

        private const string ADDRESS2 = "Address2";

        private const string USERSAMPLECONTEXT = "UserSampleContext";

        private const string HARDWAREINDEX = "HardwareIndex";

        private const string CHANNEL = "Channel";

        private const string VARIABLENAME = "VariableName";

        private const string VARIABLEADDRESS = "VariableAddress";

        private const string VariableReference = "VariableReference";

        private const string INVERT = "Invert";

        private const string DIVISIONYINTERN = "DivisionYIntern";

        private const string OFFSETYINTERN = "OffsetYIntern";

        private const string POSITIONY = "PositionY";

        private const string POSITIONX = "PositionX";

        private const string COLOR = "Color";

        private const string VISIBLE = "Visible";

        private const string Schema = "LtrSchema";

        private const string SchemaVersion = "Version";

        private const string AssembledType = "AssembledType";

        private const string AssembledId = "Id";

        private const string SLOT = "Slot";

        private const string TIMEBASE = "TimeBase";

        private const string SAMPLERATE = "SampleRate";

        private const string ID = "ID";

        private const string SlotName = "SlotName";

        private const string DEVICENAME = "DeviceName";

        private const string VARIABLEOFFSET = "VariableOffset";

        private const string Version = "Version";

        private const string INDEX = "Index";

        private const string DeviceData = "DeviceData";

        private const string PROGID = "ProgID";

        private const string TRIGGERPOSITIONPOINT = "TriggerPositionPoint";

        private const string YValues = "YValues";

        private const string DEVICEPREFIX = "DevicePrefix";

        private const string XValues = "XValues";

        private const string RECORD = "Record";

        private const string QUALITY = "Quality";

        private const string GDO = "GDO";

        private const string VERSION = "Version";

        private const string COMMENT = "Comment";

        private const string MINIMUM = "Min";

        private const string MAXIMUM = "Max";

        private const string RECORDINGDATETIME = "RecordingDateTime";

        #endregion Constants

        #endregion Fields

        /// <summary>
        /// Only stores the tool base and does not check it for null. Every later step reaches the
        /// model factory, device facade, number sets and display settings through it.
        /// </summary>
        internal OscillogramLegacyFileReader(IToolBase toolBase)
        {
            ToolBase = toolBase;
        }

        #region Properties

        #region DataMembers

        /// <summary>
        /// Set only by the constructor; supplies the factory, device facade, target platform name
        /// and number helpers used by every loading step.
        /// </summary>
        public IToolBase ToolBase { get; private set; }

        #endregion DataMembers

        #endregion Properties

        #region Methods

        #region IOscillogramFileReader-Methods

        /// <summary>
        /// Decides by file name only: the path must be non-empty and, after trimming, end in
        /// .LOS_XML in any letter case. So report.los_xml passes and report.xml fails; the file
        /// content is not opened.
        /// </summary>
        public bool CanRead(string filePath)
        {
            return !string.IsNullOrEmpty((filePath)) && filePath.Trim().EndsWith(".LOS_XML", StringComparison.OrdinalIgnoreCase);
        }

        public IArchivedOscillogram Read(string filePath)
        {
            // The name is checked first, so a wrong extension reports Wrong file type even when
            // the file is also missing.
            if (!CanRead(filePath))
            {
                throw new IOException("Wrong file type.");
            }

            if (!File.Exists(filePath))
            {
                throw new IOException("File not found.");
            }

            // Opened read-only and closed in finally, so the file is released even when parsing or
            // the platform check throws.
            var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            try
            {
                var oscillogram = Read(fileStream);
                if (oscillogram != null)
                {
                    // FileName is set only on this path; reading straight from a stream leaves it
                    // as the factory created it.
                    oscillogram.FileName = filePath;
                }

                return oscillogram;
            }
            finally
            {
                fileStream.Close();
            }
        }
        #endregion IOscillogramFileReader-Methods

        /// <summary>
        /// Builds the oscillogram from an XML stream that XmlDocument.Load reads completely; the
        /// stream is not closed here. The steps must run in this order: the channel trigger looks
        /// up channels that LoadChannels added, and LoadCurvePoints writes the trigger index onto
        /// the trigger that LoadTriggerDefinition assigned.
        /// </summary>
        public IArchivedOscillogram Read(Stream stream)
        {
            //load document
            var xmlDocumentGdo = new XmlDocument();
            xmlDocumentGdo.Load(stream);
            // Runs before any value is read, so decimal commas in the repaired attributes are
            // already invariant when later steps parse them with the invariant culture. For
            // example, DivisionYIntern 51,51 becomes 51.51.
            RepairDoubleValues(xmlDocumentGdo);
            
            //<GDO>   
            var xmlElementGdo = xmlDocumentGdo.SelectSingleNode(GDO);

            //check if archived oscillogram is created with the current target
            CheckTargetPlatform(xmlElementGdo);

            // The oscillogram starts with an empty name and an empty channel list; LoadChannels
            // fills the list.
            var oscillogram = ToolBase.ModelFactory.CreateOscillogram<IArchivedOscillogram>(string.Empty, new ChannelList(new List<IChannel>()));

            //load settings
            LoadSettings(oscillogram, xmlElementGdo);

            //load channels
            LoadChannels(oscillogram, xmlElementGdo);

            //load trigger
            LoadTriggerDefinition(oscillogram, xmlElementGdo);

            //load x and y datalist of each channel
            foreach (IChannel channel in oscillogram.Channels)
            {
                // Each channel is filled on its own; a channel without a signal source returns
                // early inside LoadCurvePoints and gets no samples.
                LoadCurvePoints(oscillogram, xmlElementGdo, channel);
            }

            //load zoom
            LoadZoomState(oscillogram, xmlElementGdo);

            //load cursor
            LoadCursor(oscillogram, xmlElementGdo);

            //load comment
            LoadComment(oscillogram, xmlElementGdo);

            //load recorded time
            LoadRecordingDateTime(oscillogram, xmlElementGdo);

            // Reached only when every step above completed without throwing.
            oscillogram.IsUploaded = true;
            return oscillogram;
        }

        #region Private-Methods

        /// <summary>
        /// Compares the GDO root's TargetPlatform attribute with the tool's platform name and
        /// throws when they differ. Two cases skip the comparison: a D9400 tool reading a file
        /// without the attribute, and a D8400 tool reading a file marked 8400TL. A missing
        /// attribute in any other case throws with an empty file target.
        /// </summary>
        private void CheckTargetPlatform(XmlNode gdo)
        {
            // A null here means the document's top element is not GDO, because
            // SelectSingleNode(GDO) on the document found nothing.
            if (gdo ==null)
            {
                throw new OscillogramDocumentLoadException("Document is not defined.");
            }
            // Legacy compatibility: 
            // In earlier versions of the Oscilloscope the 'TargetPlatform' attribute of the GDO element was not available.
            // For backward compatibility: the TargetPlatform attribute can be omitted for this platform.
            if (ToolBase.TargetPlatformName == "D9400" && gdo.Attributes != null && gdo.Attributes["TargetPlatform"] == null)
            {
                return; // In this case forget about mismatch test, because we know this module can just handle D9300/D9400 documents.
            }
            // For D8400 the TargetPlatform value needs to be treated differently
            if (ToolBase.TargetPlatformName == "D8400" && gdo.Attributes != null
                                                       && gdo.Attributes["TargetPlatform"] != null
                                                       && gdo.Attributes["TargetPlatform"].Value == "8400TL")
            {
                return; // In this case forget about mismatch test, because we know this module can just handle D8400 documents.
            }
            if (gdo.Attributes == null || gdo.Attributes["TargetPlatform"] == null)
            {
                throw new OscillogramDocumentHasWrongTargetException("Target is not defined.", string.Empty);
            }
            string fileTargetVersion = gdo.Attributes["TargetPlatform"].Value;
            // Plain ordinal comparison, so a file marked d9400 does not match a D9400 tool.
            if (fileTargetVersion != ToolBase.TargetPlatformName)
            {
                throw new OscillogramDocumentHasWrongTargetException("Document target " + fileTargetVersion + " is not equal to tool target " + ToolBase.TargetPlatformName + ".", fileTargetVersion);
            }
        }

        /// <summary>
        /// Reads the sample rate, time base and horizontal position. Rates and time bases are
        /// multiplied by 1000 before conversion to UInt64, so SampleRate 4000 becomes 4000000 and
        /// TimeBase 0,5 becomes 500. Convert.ToUInt64 rounds any remaining fraction to the nearest
        /// integer, with ties going to even, and throws on negative values.
        /// </summary>
        private static void LoadSettings(IArchivedOscillogram oscillogram,XmlNode xmlElementGdo)
        {
            if (xmlElementGdo ==null)
            {
                throw new OscillogramDocumentLoadException("File structure invalid.");
            }

            //Legacy: <Record>
            XmlElement recordElement = xmlElementGdo[RECORD];
            if (recordElement!=null)
            {
                // GetAttribute returns an empty string for a missing attribute, and ParseToDouble
                // turns that into 0.
                oscillogram.SampleRate = Convert.ToUInt64(ParseToDouble(recordElement.GetAttribute(SAMPLERATE))*1000);
                oscillogram.TimeBase = Convert.ToUInt64(ParseToDouble(recordElement.GetAttribute(TIMEBASE))*1000);
            }

            //<Slot>
            XmlElement xmlElementSlot = xmlElementGdo[SLOT];
            // A missing Slot aborts the whole read, unlike most other sections, which are
            // optional.
            if (xmlElementSlot == null)
            {
                throw new OscillogramDocumentLoadException("File structure invalid.");
            }

            //TimeBase
            oscillogram.SampleRate = Convert.ToUInt64(ParseToDouble(xmlElementSlot.Attributes[SAMPLERATE].Value) * 1000);
            // Slot attributes are read through Attributes[...].Value, so a missing SampleRate or
            // TimeBase throws NullReferenceException instead of giving 0. RepairDoubleValues does
            // not touch these attributes; ParseToDouble handles their decimal commas here itself.
            oscillogram.TimeBase = Convert.ToUInt64(ParseToDouble(xmlElementSlot.Attributes[TIMEBASE].Value) * 1000);
            // The displayed time base starts out equal to the recorded one.
            oscillogram.ViewTimeBase = oscillogram.TimeBase;
            //PositionX
            oscillogram.Position = ParseToDouble(xmlElementSlot.GetAttribute(POSITIONX));
        }

        /// <summary>
        /// Chooses the trigger from the first child of Triggers whose condition resolves to 1.
        /// Children are cast to XmlElement, so a comment or text node inside Triggers throws
        /// InvalidCastException. A missing Triggers element returns without touching
        /// oscillogram.Trigger; every other path ends with some trigger assigned, falling back to a
        /// forced trigger.
        /// </summary>
        private void LoadTriggerDefinition(IArchivedOscillogram oscillogram,XmlNode xmlElementGdo)
        {
            //<Triggers>
            XmlElement xmlElementTriggers = xmlElementGdo[TRIGGERS];
            if (xmlElementTriggers == null)
            {
                return;
            }

            // -1 marks a condition that could not be read; only the value 1 selects a real
            // trigger.
            int triggerType = -1;

            foreach (XmlElement xmlElementGlobalTriggerCondition in xmlElementTriggers)
            {
                //<GlobalTriggerCondition>
                string gtc = xmlElementGlobalTriggerCondition.InnerText;

                //Check global trigger condition               
                try
                {
                    // An empty text keeps the current value, and non-numeric text resets it to -1,
                    // which leads to the fallback below. Only FormatException is caught here, so a
                    // number too large for Int32 ends the whole read.
                    if (!string.IsNullOrEmpty(gtc))
                    {
                        triggerType =Convert.ToInt32(gtc, CultureInfo.InvariantCulture);
                    }
                }
                catch (FormatException)
                {
                    triggerType = -1;
                }

                // <GlobalTriggerCondition>
                // <TriggerCondition1 logic="Trigger" condition="Program">1</TriggerCondition1>
                // <TriggerCondition1 logic="Trigger" condition="Program">@InnerText</TriggerCondition1>
                // </GlobalTriggerCondition>
                try
                {
                    // Fallback for conditions written as nested markup: the text after the last
                    // '>' of the inner XML is parsed, so inner XML <Cond/>1 yields 1. Inner XML
                    // that ends with a closing tag leaves an empty tail, and the value stays -1.
                    // Any error here is caught and also gives -1.
                    if (triggerType == -1)
                    {
                        var innerXml = xmlElementGlobalTriggerCondition.InnerXml;
                        if (!string.IsNullOrEmpty(innerXml))
                        {
                            var subIndex = innerXml.LastIndexOf(">", StringComparison.Ordinal);
                            if (subIndex >= 0)
                            {
                                innerXml = innerXml.Substring(subIndex + 1);
                            }

                            if (!string.IsNullOrEmpty(innerXml))
                            {
                                triggerType = Convert.ToInt32(innerXml, CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    triggerType = -1;
                }

                // Every path through this block either throws or leaves the loop with break, so
                // only the first element resolving to 1 is used.
                if(triggerType == 1)
                {
                    //Trigger
                    string triggerSource = xmlElementGlobalTriggerCondition.Attributes[TRIGGERSOURCE].Value;

                    //<Channel>TriggerChannel</Channel>
                    // ChannelTrigger or EventTrigger or PLC Trigger. 
                    if (triggerSource == TRIGGERSOURCECHANNEL)
                    {
                        //Channel
                        LoadChannelTrigger(oscillogram, xmlElementGlobalTriggerCondition);
                    }
                    else if (triggerSource == TRIGGERSOURCESYSTEM)
                    { 
                        //Event
                        LoadEventTrigger(oscillogram, xmlElementGlobalTriggerCondition);
                    }
                    else if (triggerSource == TRIGGERSOURCEVARIABLE)
                    {
                        //Variable
                        LoadVariableTrigger(oscillogram, xmlElementGdo, xmlElementGlobalTriggerCondition);
                    }
                    else
                    {
                        //Unknown trigger type - create forced trigger
                        oscillogram.Trigger = ToolBase.ModelFactory.CreateTrigger<IForcedTrigger>();
                    }

                    //No trigger loaded - create forced trigger
                    if (oscillogram.Trigger == null)
                    {
                        // Applies when the chosen loader assigned nothing and Trigger is still
                        // null, for example for an event name the device does not list.
                        oscillogram.Trigger = ToolBase.ModelFactory.CreateTrigger<IForcedTrigger>();
                    }

                    //Delay
                    oscillogram.Trigger.Delay = Convert.ToInt32(xmlElementGlobalTriggerCondition.Attributes[TRIGGERDELAY].Value, CultureInfo.InvariantCulture);

                    //Value
                    var valueTrigger = oscillogram.Trigger as ITriggerWithValue;
                    // Triggers that do not implement ITriggerWithValue stop here with only their
                    // delay set.
                    if (valueTrigger == null)
                    {
                        break;
                    }

                    // The edge assignment that follows replaces the edge LoadChannelTrigger chose.
                    // Here only the exact text LowHigh gives Rising, so a channel trigger stored
                    // with edge 1 ends up Falling.
                    Tools.InitializeTriggerSetPointValue(ToolBase, oscillogram.Trigger as ITriggerWithValue);

                    //TriggerEdge
                    valueTrigger.TriggerEdge = xmlElementGlobalTriggerCondition.Attributes[TRIGGEREDGE].Value == "LowHigh" ? TriggerEdge.Rising : TriggerEdge.Falling;

                    //<Record TriggerPositionPoint=></Record>
                    XmlElement recordElement = xmlElementGdo[RECORD];
                    if (recordElement == null)
                    {
                        break;
                    }

                    // Read with Attributes[...].Value, so a Record without TriggerPositionPoint
                    // throws. LoadCurvePoints later sets the same index again from the same
                    // attribute, guarded by HasAttribute.
                    valueTrigger.TriggerIndex = Convert.ToInt32(recordElement.Attributes["TriggerPositionPoint"].Value, CultureInfo.InvariantCulture);
                    break;
                }
            }

            // Also reached when Triggers has no children or when a condition resolved to a number
            // other than 1.
            if (triggerType!=1)
            {
                oscillogram.Trigger = ToolBase.ModelFactory.CreateTrigger<IForcedTrigger>();
            }
        }

        /// <summary>
        /// Builds a signal source trigger from the Variable child of the trigger element, resolving
        /// it through ReadSignalSource like a channel variable. A fresh empty list is passed as the
        /// archive, so a source rebuilt here is neither added to the oscillogram's archived sources
        /// nor shared with channels. If the child is missing or nothing resolves, Trigger is left
        /// as it was.
        /// </summary>
        private void LoadVariableTrigger(IArchivedOscillogram oscillogram,XmlNode xmlElementGdo, XmlElement xmlElementTriggerSource)
        {
            XmlElement xmlElementVariable = xmlElementTriggerSource[TRIGGERSOURCEVARIABLE];

            if (xmlElementVariable != null)
            {
                // The trimmed inner text of the Variable child serves as the name for symbolic
                // lookup.
                var result = ReadSignalSource(xmlElementGdo, xmlElementVariable, xmlElementVariable.InnerText.Trim(), new List<ISignalSource>());
                if (result != null)
                {
                    var trigger = ToolBase.ModelFactory.CreateTrigger<ISignalSourceTrigger>();
                    trigger.SignalSource = result;

                    trigger.Delay = Convert.ToInt32(xmlElementTriggerSource.GetAttribute(TRIGGERDELAY), CultureInfo.InvariantCulture);
                    // TriggerValueIntern must be present and in invariant form. The number is
                    // created in the resolved source's own number set, so the set point takes that
                    // source's type.
                    double value = Convert.ToDouble(xmlElementTriggerSource.Attributes[TRIGGERVALUEINTERN].Value, CultureInfo.InvariantCulture);
                    trigger.TriggerValue = result.NumberSet.CreateNumber(value);
                    oscillogram.Trigger = trigger;
                }
            }
        }

        /// <summary>
        /// Creates a system event trigger named by the EventType attribute, but assigns it only
        /// when the device lists that name among its system events. Otherwise Trigger stays
        /// unchanged, and the caller substitutes a forced trigger if Trigger is null. A missing
        /// EventType attribute leaves Trigger unchanged in the same way.
        /// </summary>
        private void LoadEventTrigger(IArchivedOscillogram oscillogram, XmlElement xmlElementTriggerSource)
        {
            if (xmlElementTriggerSource.HasAttribute(EVENTTYPE))
            {
                var trigger = ToolBase.ModelFactory.CreateTrigger<ISystemEventTrigger>();
                
                trigger.SystemEvent = xmlElementTriggerSource.GetAttribute(EVENTTYPE);
                // GetAttribute returns an empty string when TriggerDelay is absent, and
                // Convert.ToInt32 of an empty string throws FormatException.
                trigger.Delay = Convert.ToInt32(xmlElementTriggerSource.GetAttribute(TRIGGERDELAY), CultureInfo.InvariantCulture);

                if (ToolBase.DeviceFacade.SystemEventNames.Contains(trigger.SystemEvent))
                {
                    oscillogram.Trigger = trigger;
                }
           }
        }

        /// <summary>
        /// Triggers on one of the oscillogram's channels, so LoadChannels must already have run.
        /// The channel is looked up by the TriggerChannelNumber attribute. For boolean channels the
        /// stored value is ignored and the set point follows the edge: Rising gives 1 and Falling
        /// gives 0.
        /// </summary>
        private void LoadChannelTrigger(IArchivedOscillogram oscillogram, XmlElement xmlElementTriggerSource)
        {
            //Channel
            IChannel triggerChannel = oscillogram.Channels[Convert.ToUInt32(xmlElementTriggerSource.Attributes[TRIGGERCHANNELNUMBER].Value, CultureInfo.InvariantCulture)];

            // A lookup that yields no channel, or a channel without a signal source, falls back to
            // a forced trigger.
            if (triggerChannel == null || triggerChannel.SignalSource == null)
            {
                oscillogram.Trigger = ToolBase.ModelFactory.CreateTrigger<IForcedTrigger>();
                return;
            }

            var trigger = ToolBase.ModelFactory.CreateTrigger<IChannelTrigger>();
            trigger.TriggerChannel = triggerChannel;

            //TriggerEdge
            string triggerEdgeConfigValue = xmlElementTriggerSource.Attributes[TRIGGEREDGE].Value;
            // Both the text LowHigh and the numeric form 1 mean a rising edge; every other value,
            // including an empty one, means falling.
            if (triggerEdgeConfigValue == "LowHigh" || triggerEdgeConfigValue == "1")
            {
                trigger.TriggerEdge = TriggerEdge.Rising;
            }
            else
            {
                trigger.TriggerEdge = TriggerEdge.Falling;
            }

            //TriggerValue 
            double triggerValueConfigValue = Convert.ToDouble(xmlElementTriggerSource.Attributes[TRIGGERVALUEINTERN].Value, CultureInfo.InvariantCulture);
            // TriggerValueIntern is parsed before this check, so it must be a valid invariant
            // number even when the boolean branch ignores it.
            if (triggerChannel.SignalSource.NumberSet.IsBool)
            {
                trigger.TriggerValue = trigger.TriggerEdge == TriggerEdge.Rising ? triggerChannel.SignalSource.NumberSet.CreateNumber(1) : triggerChannel.SignalSource.NumberSet.CreateNumber(0);
            }
            else
            {
                trigger.TriggerValue = triggerChannel.SignalSource.NumberSet.CreateNumber(triggerValueConfigValue);
            }
            oscillogram.Trigger = trigger;
        }

        /// <summary>
        /// Creates one channel for each child of Channels that resolves to a signal source. It then
        /// registers the rebuilt sources and task contexts as the oscillogram's signal source
        /// collection and pads the channel list up to the device's channel count. A missing
        /// Channels or Variables element returns early, before the collection and padding steps.
        /// Children of Channels are cast to XmlElement, so non-element children throw.
        /// </summary>
        private void LoadChannels(IArchivedOscillogram oscillogram, XmlNode xmlElementGdo)
        {
            if (oscillogram == null)
            {
                return;
            }
            if (xmlElementGdo==null)
            {
                return;
            }
            //<Channels>xxx</Channels>
            XmlElement xmlElementChannels = xmlElementGdo[CHANNELS];
            if (xmlElementChannels == null)
            {
                return;
            }
            //<Variables>xxx</Variables>
            XmlElement xmlElementVariables = xmlElementGdo[VARIABLES];
            if (xmlElementVariables == null)
            {
                return;
            }

            // Collects sources rebuilt by ReconstructSignalSource. The list is shared by all
            // channels, so a later channel with the same address finds the source rebuilt for an
            // earlier one.
            var archivedSignalSources = new List<ISignalSource>();
            // Task contexts are read once from all variables, before any channel refers to one by
            // index.
            var taskContexts = ReadTasks(xmlElementVariables);

            //foreach channel...
            // <Channels>
            //<Channel Index="1" InvertYIntern="false" DivisionYIntern="51,51" OffsetYIntern="51" Color="-16777216" Visible="true" PositionY="153" UserLimitHigh="2147483647" UserLimitLow="0" LimitHigh="2147483647" LimitLow="0" UserUnitName="INTERN" AfterComma="0"  ><Variable AddressFormat="VARIABLE" IsBitMeaning="0" BitNumber="0">VAR.APP.UNSIGNED_LREAL.1</Variable></Channel>
            //</Channels>            
            foreach (var node in xmlElementChannels.ChildNodes)
            {
                ISignalSource signalSource = null;
                // Stays -1 for device parameters, so they get no task context.
                int taskContextIndex = -1;
	            var xmlElementChannel = (XmlElement)node;
                
                // A VariableAddress attribute marks a device parameter addressed by index; any
                // other channel refers to an entry of Variables by name.
                if (xmlElementChannel.HasAttribute(VARIABLEADDRESS))
                {
                    signalSource = ReadParameterSignalSource(xmlElementChannel);
                }
                else
                {
                    signalSource = ReadVariableSignalSource(xmlElementGdo, xmlElementChannel, xmlElementVariables, archivedSignalSources, out taskContextIndex);
                }
                // Channels whose source can be neither resolved nor rebuilt are dropped here; the
                // padding loop below can fill in their numbers with empty channels.
                if (signalSource != null)
                {
                    // The channel number comes from the element's text, not from its Index
                    // attribute; text that is not an unsigned integer throws.
                    uint channelNumber = Convert.ToUInt32(xmlElementChannel.InnerText, CultureInfo.InvariantCulture);
                    var channel = ToolBase.ModelFactory.CreateChannel<IChannel>(channelNumber, signalSource);
                    var plcChannel = channel as IPlcChannel;
                    if (plcChannel != null)
                    {
                        // Matches on the numeric UserSampleContext index; an index missing from
                        // the task list gives a null TaskContext.
                        if (taskContextIndex >= 0)
                        {
                            plcChannel.TaskContext = taskContexts.FirstOrDefault(x => x.Index == taskContextIndex);
                        }
                    }
                    // Invert, Visible and Color are read with Attributes[...].Value and must be
                    // present. The booleans accept true or false in any letter case.
                    channel.IsInverted = Convert.ToBoolean(xmlElementChannel.Attributes[INVERT].Value, CultureInfo.InvariantCulture);
                    channel.IsVisible = Convert.ToBoolean(xmlElementChannel.Attributes[VISIBLE].Value, CultureInfo.InvariantCulture);

                    AdjustChannelScaling(signalSource, xmlElementChannel, channel);
                    channel.Color = Convert.ToInt32(xmlElementChannel.Attributes[COLOR].Value, CultureInfo.InvariantCulture);
                    oscillogram.Channels.Add(channel);
                }
            }
            // Built even when nothing was rebuilt; the collection then holds no archived sources,
            // only the task contexts.
            oscillogram.SignalSources=ToolBase.ModelFactory.CreateSignalSourceCollection<IPlcSignalSourceCollection>("ArchivedSignalSources",archivedSignalSources,taskContexts);


            uint channelNo = 0;
            // Pads with empty channels numbered from 1 upward, skipping numbers already in use,
            // until the count reaches ChannelCount. Example: with ChannelCount 4 and loaded
            // channels 2 and 4, channel 1 is added (count 3), 2 is skipped, and 3 is added (count
            // 4), so the loop stops. If the file already has ChannelCount or more channels,
            // nothing is added.
            while (oscillogram.Channels.Count() < ToolBase.DeviceFacade.ChannelCount)
            {
                channelNo++;
                if (oscillogram.Channels[(UInt32) channelNo] == null )
                {
                    oscillogram.Channels.Add(ToolBase.ModelFactory.CreateChannel<IChannel>(channelNo));
                }
            }

            foreach(var channel in oscillogram.Channels)
            {
                // Every channel, padded ones included, keeps the stored scaling instead of scaling
                // automatically.
                channel.IsAutoScaled = false;
            }
        }

        /// <summary>
        /// Sets a channel's vertical division, offset and position from the stored DivisionYIntern,
        /// OffsetYIntern and PositionY. The division is snapped to the last entry of
        /// DivYSelectionValues whose value, rounded to 10 decimals, is at most the stored one. For
        /// example, with entries 1, 2, 5, 10 and a stored 7, the candidates are 1, 2 and 5, and 5
        /// is chosen. If no entry qualifies, Div keeps its previous value.
        /// </summary>
        private void AdjustChannelScaling(ISignalSource signalSource, XmlElement elementChannel, IChannel channel)
        {
            if (signalSource == null)
            {
                return;
            }
            var scalableSignalSource = signalSource as IScalableSignalSource;

            // setup channel y-scaling
            string divYIntern = elementChannel.Attributes[DIVISIONYINTERN].Value;
            INumber div = ToolBase.CreateNumber(ParseToDouble(divYIntern));

            // A boolean channel stored with division 1 is widened to 2.
            if (signalSource.NumberSet.IsBool && div.IsEqualTo(1))
            {
                div = div.NumberSet.CreateNumber(2);
            }
            else if (scalableSignalSource != null && divYIntern.Contains("."))
            {
                // After RepairDoubleValues a whole number has no decimal point. So only fractional
                // stored divisions go through the source's Scale and Math.Round; whole numbers are
                // compared as stored.
                div = Math.Round(scalableSignalSource.Scale(div));
            }

            var divYvalues = ToolBase.DivYSelectionValues;
            INumber selectedNumber=null;
            // Later matches overwrite earlier ones, so the entry kept is the last qualifying one
            // in list order, not necessarily the largest value.
            foreach (var entry in divYvalues.Where(d => Math.Round(d, 10).IsLessOrEqualThan(div)))
            {
                selectedNumber = entry;
            }

            if (selectedNumber != null)
            {
                channel.Div = selectedNumber;
            }
            
            // setup channel offset
            channel.Offset = ToolBase.CreateNumber(ParseToDouble(elementChannel.Attributes[OFFSETYINTERN].Value));

            // setup channel position
            channel.Position = ToolBase.CreateNumber(ParseToDouble(elementChannel.Attributes[POSITIONY].Value));;
        }

        /// <summary>
        /// Finds the Variables entry named by the channel's VariableName attribute and resolves it
        /// through ReadSignalSource. Only entries with no Address attribute and with inner text
        /// equal to the name are considered, and the first match wins. The entry's
        /// UserSampleContext attribute, if it parses as an integer, is returned as the task context
        /// index; otherwise the index is -1.
        /// </summary>
        private ISignalSource ReadVariableSignalSource(XmlNode xmlElementGdo, XmlElement elementChannel, XmlElement xmlElementVariables,
            List<ISignalSource> archivedSignalSources, out int taskContextIndex)
        {
            // Attributes[VARIABLENAME].Value throws when the attribute is absent; an empty value
            // returns null, which drops the channel.
            string variableName = Convert.ToString(elementChannel.Attributes[VARIABLENAME].Value,
                CultureInfo.InvariantCulture);
            taskContextIndex = -1;
            if (string.IsNullOrEmpty(variableName))
            {
                return null; 
            }
            var xmlElementVariable = xmlElementVariables.ChildNodes.Cast<XmlElement>().Where(v => !v.HasAttribute(ADDRESS) && (v.InnerText == variableName)).FirstOrDefault();
            if (xmlElementVariable == null)
            {
                return null;
            }
            // TryParse writes 0 on failure, so the index is reset to -1 explicitly. A missing
            // attribute skips the parse and keeps the -1 set above.
            if (xmlElementVariable.HasAttribute(USERSAMPLECONTEXT) &&
                !int.TryParse(xmlElementVariable.GetAttribute(USERSAMPLECONTEXT), NumberStyles.Integer,
                    CultureInfo.InvariantCulture, out taskContextIndex))
            {
                taskContextIndex = -1;
            }
            return ReadSignalSource(xmlElementGdo, xmlElementVariable, variableName, archivedSignalSources);
        }

        /// <summary>
        /// Resolves a device parameter from the DeviceParameters collection by the channel's
        /// VariableAddress, read as an unsigned integer and cast to int. An empty value returns
        /// null; a non-numeric value throws.
        /// </summary>
        private ISignalSource ReadParameterSignalSource(XmlElement elementChannel)
        {
            string variableAddress = Convert.ToString(elementChannel.Attributes[VARIABLEADDRESS].Value,
                CultureInfo.InvariantCulture);
            if (string.IsNullOrEmpty(variableAddress))
            {
                return null;
            }
            return ToolBase.DeviceFacade.GetSignalSourceCollection("DeviceParameters")[ToolBase.ModelFactory.CreateAddress<IIndexAddress>((int)uint.Parse(variableAddress, CultureInfo.InvariantCulture))];
        }

        /// <summary>
        /// Collects the distinct task context indices found in the UserSampleContext attributes of
        /// Variables. The list always starts with index 0 named Resources.None. Positive indices
        /// are named TASK followed by the index; any other index keeps the name Resources.None.
        /// Example: contexts 2, 0, 2, 5 give entries 0 (None), 2 (TASK2) and 5 (TASK5); unparsable
        /// values are skipped.
        /// </summary>
        private static List<ITask> ReadTasks(XmlNode xmlElementVariables)
        {
            if (xmlElementVariables == null)
            {
                throw new ArgumentNullException("xmlElementVariables");
            }
            List<ITask> taskContextList = new List<ITask> { new Task(Resources.None, 0)};
            
            // Each child is cast to XmlElement, so a comment node inside Variables throws
            // InvalidCastException.
            foreach (XmlElement childNode in xmlElementVariables.ChildNodes)
            {
                int index;
                if (childNode.HasAttribute(USERSAMPLECONTEXT) && int.TryParse(childNode.Attributes[USERSAMPLECONTEXT].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
                {
                    var taskName = Resources.None;
                    if (index > 0)
                    {
                        taskName = "TASK" + index.ToString();
                    }
                    // A linear search keeps each index only once; index 0 is already in the list
                    // from the start.
                    if (taskContextList.FirstOrDefault(x => x.Index == index) == null)
                    {
                        taskContextList.Add(new Task(taskName, index));
                    }
                }
            }
            return taskContextList;
        }

        /// <summary>
        /// Turns one Variables entry into a signal source. Address1, Address2 and HardwareIndex
        /// give an IEC variable address; DataOffset and Datatype give a typed address; an entry
        /// with neither returns null. The address is resolved against the device's collections,
        /// name first or address first depending on IsSymbolicResolvingPreferred. When nothing
        /// matches, a source is rebuilt from the entry's data type. The value returned is the
        /// Clone() of the resolved or rebuilt source.
        /// </summary>
        private ISignalSource ReadSignalSource(XmlNode xmlElementGdo, XmlElement variableNode, string variableName, List<ISignalSource> archivedSignalSources)
        {
            ISignalSource result=null;
            IAddress address = null;
            if (variableNode.HasAttribute(ADDRESS1) && variableNode.HasAttribute(ADDRESS2) && variableNode.HasAttribute(HARDWAREINDEX))
            {
                // IEC Variable 
                int hardwareIndex = int.Parse(variableNode.Attributes[HARDWAREINDEX].Value, CultureInfo.InvariantCulture);
                int markerAddress = int.Parse(variableNode.Attributes[ADDRESS1].Value, CultureInfo.InvariantCulture);
                int variableOffset = int.Parse(variableNode.Attributes[ADDRESS2].Value, CultureInfo.InvariantCulture);
                address = ToolBase.ModelFactory.CreateAddress<IIec1131VariableAddress>(hardwareIndex, markerAddress, variableOffset);
                // Both resolvers search ApplicationVariables and InternalVariables and then fall
                // back to the archived list by address.
                result = ToolBase.IsSymbolicResolvingPreferred ? ResolveByName(variableName, address, archivedSignalSources) : ResolveByAddress(variableName, address, archivedSignalSources);
            }
            else if (variableNode.HasAttribute("DataOffset") && variableNode.HasAttribute(DATATYPE))// Motion Task Variable 
            {
                int offset = int.Parse(variableNode.Attributes["DataOffset"].Value, CultureInfo.InvariantCulture);
                var symbolType = variableNode.Attributes[DATATYPE].Value;
                address = ToolBase.ModelFactory.CreateAddress<ITypedVariableAddress>(offset, symbolType);
                // Same lookup as above, but with MotorControlVariables as the second collection.
                result = ToolBase.IsSymbolicResolvingPreferred ? ResolveByName2(variableName, address, archivedSignalSources) : ResolveByAddress2(variableName, address, archivedSignalSources);
            }
            if (address == null)
            {
                return null;
            }
            
            var variable = result as IIec1131VariableSignalSource;
            var recordNode = xmlElementGdo[RECORD];
            uint projectId;
            // A resolved IEC variable is dropped when Record has a ProgID that parses and differs
            // from the variable's ProjectId, so it is rebuilt from the file instead. A Record
            // without a ProgID attribute makes Attributes[PROGID].Value throw.
            if (variable != null && recordNode != null && uint.TryParse(recordNode.Attributes[PROGID].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out projectId) && variable.ProjectId != projectId)
            {
                result = null;
            }
            
            // ReconstructSignalSource returns true when it could not build a source, and this
            // method then returns null. When it returns false, result holds the new source.
            if (result == null && ReconstructSignalSource(variableNode, variableName, archivedSignalSources, recordNode, address, out result))
            {
                return null;
            }   
            
            // User limits and unit are written onto the resolved or rebuilt instance before Clone
            // is called. For a source from a device collection, that is the instance the
            // collection returned.
            ReadUserScalable(variableNode, result as IUserScalable, result);

            if (result != null)
            {
                result = result.Clone();
            }
            return result;
        }

        /// <summary>
        /// Creates an IIec1131VariableSignalSource for a variable the device does not know. It
        /// takes the entry's Datatype, the Record's ProgID and UserUnitName, and appends the result
        /// to archivedSignalSources so later lookups by address find it. It returns true with a
        /// null result when Record is missing or no number set exists for the type; false means the
        /// source was created.
        /// </summary>
        private bool ReconstructSignalSource(XmlNode variableNode, string variableName, ICollection<ISignalSource> archivedSignalSources,
            XmlNode recordNode, IAddress address, out ISignalSource result)
        {
            if (recordNode == null)
            {
                result = null;
                return true;
            }
            string idVariable = recordNode.Attributes?[PROGID]?.Value;
            uint project = 0;
            if (!string.IsNullOrEmpty(idVariable))
            {
                // A missing or unparsable ProgID leaves the project at 0.
                uint.TryParse(idVariable, NumberStyles.Integer, CultureInfo.InvariantCulture, out project);
            }
            string dataType = variableNode.Attributes?[DATATYPE]?.Value;
            if (dataType == "WORD")
            {
                dataType = "UINT"; //some old logged (1333 & older) files use WORD instead of UINT as dataType
            }
            // If no number set is found for the type name, reconstruction stops and the variable
            // yields no source.
            var numberSet = ToolBase.GetNumberSet(dataType);
            if (numberSet == null)
            {
                result = null;
                return true;
            }
            string unit = variableNode.Attributes?[USERUNITNAME]?.Value;
            // The unit INTERN, in any letter case, is treated as no unit.
            if (unit == null || unit.ToUpperInvariant() == "INTERN")
            {
                unit = string.Empty;
            }
            // The rebuilt source is created as an IEC variable even when the address is a typed
            // DataOffset address.
            result = ToolBase.ModelFactory.CreateSignalSource<IIec1131VariableSignalSource>(variableName, numberSet, address, project, unit);
            archivedSignalSources.Add(result);
            return false;
        }

        /// <summary>
        /// Copies scaling from a Variables entry onto a user-scalable source. The original limits
        /// come from the number set's range, the user limits from UserLimitLow and UserLimitHigh as
        /// invariant doubles, and the unit from UserUnitName, with INTERN turned into an empty
        /// string. At the end, the current limits and unit become the defaults. An absent attribute
        /// leaves the source's current value in place, and that value then also becomes the
        /// default.
        /// </summary>
        private void ReadUserScalable(XmlElement variableNode, IUserScalable scalable, ISignalSource result)
        {
            if (scalable==null)
            {
                return;
            }
            if (result == null)
            {
                return;
            }
            if (variableNode == null)
            {
                return;
            }
            scalable.OriginalLowerLimit = result.NumberSet.MinValue;
            scalable.OriginalUpperLimit = result.NumberSet.MaxValue;
          
            //UserLimitLow
            if (variableNode.HasAttribute(USERLIMITLOW))
            {
                // RepairDoubleValues has already rewritten these attributes in invariant form, so
                // a file value 10,5 arrives here as 10.5.
                scalable.LowerLimit = ToolBase.CreateNumber("DOUBLE", variableNode.Attributes[USERLIMITLOW].Value, CultureInfo.InvariantCulture);
            }
            
            //UserLimitHigh
            if (variableNode.HasAttribute(USERLIMITHIGH))
            {
                scalable.UpperLimit = ToolBase.CreateNumber("DOUBLE", variableNode.Attributes[USERLIMITHIGH].Value, CultureInfo.InvariantCulture);
            }
            
            //UserUnitName
            if (variableNode.HasAttribute(USERUNITNAME))
            {
                scalable.Unit = variableNode.Attributes[USERUNITNAME].Value;
            }

            if (scalable.Unit == null ||scalable.Unit.ToUpperInvariant() == "INTERN")
            {
                scalable.Unit = string.Empty;
            }
            
            scalable.DefaultLowerLimit = scalable.LowerLimit;
            scalable.DefaultUpperLimit = scalable.UpperLimit;
            scalable.DefaultUnit = scalable.Unit;
        }

        /// <summary>
        /// Name-first lookup for IEC variables: the name is tried in ApplicationVariables and then
        /// InternalVariables. Only when both miss is the address tried in the same two collections,
        /// and last in the archived sources. Archived sources are never matched by name.
        /// </summary>
        private ISignalSource ResolveByName(string variableName,IAddress address, List<ISignalSource> archivedSignalSources)
        {
            ISignalSourceCollection applicationSignalSources = ToolBase.DeviceFacade.GetSignalSourceCollection("ApplicationVariables");
            ISignalSourceCollection internalVariables = ToolBase.DeviceFacade.GetSignalSourceCollection("InternalVariables");
             
            //exact matching by address or name!
            ISignalSource signalSource = applicationSignalSources[variableName] ?? internalVariables[variableName];


            if (signalSource == null)
            {
                signalSource = applicationSignalSources[address] ?? internalVariables[address] ?? archivedSignalSources.Find(x => (x.Address.IsEqual(address)));
            }

            return signalSource;
        }

        /// <summary>
        /// Address-first counterpart: the address in both collections, then the name in both, then
        /// the archived sources by address. When a name and an address point to different
        /// variables, it picks a different source than ResolveByName.
        /// </summary>
        private ISignalSource ResolveByAddress(string variableName, IAddress address, List<ISignalSource> archivedSignalSources)
        {
            ISignalSourceCollection applicationSignalSources = ToolBase.DeviceFacade.GetSignalSourceCollection("ApplicationVariables");
            ISignalSourceCollection internalVariables = ToolBase.DeviceFacade.GetSignalSourceCollection("InternalVariables");
             
            //exact matching by address or name!
            ISignalSource signalSource = applicationSignalSources[address] ?? internalVariables[address] ?? applicationSignalSources[variableName] ?? internalVariables[variableName];


            if (signalSource == null)
            {
                signalSource = archivedSignalSources.Find(x => (x.Address.IsEqual(address)));
            }
        
    	    return signalSource;
        }        
        /// <summary>
        /// Same order as ResolveByName, with MotorControlVariables as the second collection; used
        /// for typed DataOffset addresses.
        /// </summary>
        private ISignalSource ResolveByName2(string variableName,IAddress address, List<ISignalSource> archivedSignalSources)
        {
            ISignalSourceCollection applicationSignalSources = ToolBase.DeviceFacade.GetSignalSourceCollection("ApplicationVariables");
            ISignalSourceCollection internalVariables = ToolBase.DeviceFacade.GetSignalSourceCollection("MotorControlVariables");
             
            //exact matching by address or name!
            ISignalSource signalSource = applicationSignalSources[variableName] ?? internalVariables[variableName];


            if (signalSource == null)
            {
                signalSource = applicationSignalSources[address] ?? internalVariables[address] ?? archivedSignalSources.Find(x => (x.Address.IsEqual(address)));
            }

            return signalSource;
        }

        /// <summary>
        /// Same order as ResolveByAddress, with MotorControlVariables as the second collection.
        /// </summary>
        private ISignalSource ResolveByAddress2(string variableName, IAddress address, List<ISignalSource> archivedSignalSources)
        {
            ISignalSourceCollection applicationSignalSources = ToolBase.DeviceFacade.GetSignalSourceCollection("ApplicationVariables");
            ISignalSourceCollection internalVariables = ToolBase.DeviceFacade.GetSignalSourceCollection("MotorControlVariables");
             
            //exact matching by address or name!
            ISignalSource signalSource = applicationSignalSources[address] ?? internalVariables[address] ?? applicationSignalSources[variableName] ?? internalVariables[variableName];


            if (signalSource == null)
            {
                signalSource = archivedSignalSources.Find(x => (x.Address.IsEqual(address)));
            }

            return signalSource;
        }
        
        /// <summary>
        /// Uses an absolute path from the document root, so the node passed in only supplies the
        /// document; a missing Comment gives an empty string.
        /// </summary>
        private static void LoadComment(IArchivedOscillogram oscillogram, XmlNode xmlElement)
        {
            XmlNode xmlElementComment = xmlElement.SelectSingleNode("/GDO/Comment");
            oscillogram.Comments = xmlElementComment == null ? string.Empty : xmlElementComment.InnerText;
        }

        /// <summary>
        /// Parses RecordingDateTime with the invariant culture. Any parse error sets the current
        /// local time instead, and a missing element leaves UploadTime unchanged.
        /// </summary>
        private static void LoadRecordingDateTime(IArchivedOscillogram oscillogram, XmlNode xmlElement)
        {
            XmlNode xmlElementRecordingTime = xmlElement.SelectSingleNode("/GDO/RecordingDateTime");
            if (xmlElementRecordingTime == null)
            {
                return;
            }

            try
            {
                oscillogram.UploadTime = DateTime.Parse(xmlElementRecordingTime.InnerText, CultureInfo.InvariantCulture);
            }
            catch
            {
                oscillogram.UploadTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Fills one channel's recorded values from Record/CurveData. The scan count is the length
        /// of the longest Quality array among all curve entries, one quality byte per sample. For
        /// the entry matching this channel, each value decoded from CurveYData is added
        /// numberOfScans / count times, using integer division. Example: 1000 scans and 250 values
        /// give 4 copies each, 1000 entries in total; 300 values give 3 copies each, 900 entries.
        /// </summary>
        private void LoadCurvePoints(IArchivedOscillogram oscillogram,XmlNode xmlElement, IChannel channel)
        {
            if (channel == null)
            {
                return;
            }
            if (channel.SignalSource == null)
            {
                return;
            }
            if (xmlElement == null)
            {
                return;
            }
            if (xmlElement.OwnerDocument == null)
            {
                return;
            }
            // Record is taken from the document root rather than from the node passed in, so it is
            // always the Record of the GDO element.
            if (xmlElement.OwnerDocument[GDO]==null)
            {
                return;
            }
            // <Record>
            var recordNode = xmlElement.OwnerDocument[GDO][RECORD];
            if(recordNode==null)
            {
                return;
            }
            // Rebuilt with the same values on every channel call, with version ?; the
            // identification is set only when both attributes are present.
            if (recordNode.HasAttribute(DEVICENAME) && recordNode.HasAttribute(DEVICEPREFIX))
            {
                var deviceName = recordNode.GetAttribute(DEVICENAME);
                var devicePrefix = recordNode.GetAttribute(DEVICEPREFIX);
                oscillogram.DeviceIdentificationData = new DeviceIdentificationData(deviceName,
                    ToolBase.TargetPlatformName, "?", devicePrefix);
            }

            // <Record TriggerPositionPoint="1" NumberOfScans="1" SampleRate="4000" TimeBase="1000">
            //   <YValues Type="DINT">
            //     <Curves ChannelNo="1">IlFRXQAAAADoAwAAkgABAEwAAADk/v///wAAACYAAQCSAAEASwAAAN//////gf///44AAQCXAAEALwAAAAAAAAA=</Curves>
            //     <Curves ChannelNo="2">2AsAAEIMAABmDAAAjAwAALEMAADWDAAA+wwAAAANAAAFDQAACg0AAA4NAAASDQAAFw0AABsNAAAfDQAAIg0AACYNAAApDQAALA0AAC8NAAA=</Curves>
            //   </YValues>
            // </Record>
            if (recordNode.HasAttribute(TRIGGERPOSITIONPOINT))
            {
                // Overwrites the index set in LoadTriggerDefinition with the same Record
                // attribute, for any trigger type; oscillogram.Trigger must not be null at this
                // point.
                oscillogram.Trigger.TriggerIndex = Convert.ToInt32(recordNode.GetAttribute(TRIGGERPOSITIONPOINT), CultureInfo.InvariantCulture);
            }

            // <YValues Type="DINT">
            //   <Curves ChannelNo="1">IlFRXQAAAADoAwAAkgABAEwAAADk/v///wAAACYAAQCSAAEASwAAAN//////gf///44AAQCXAAEALwAAAAAAAAA=</Curves>
            //   <Curves ChannelNo="2">2AsAAEIMAABmDAAAjAwAALEMAADWDAAA+wwAAAANAAAFDQAACg0AAA4NAAASDQAAFw0AABsNAAAfDQAAIg0AACYNAAApDQAALA0AAC8NAAA=</Curves>
            // </YValues>
            var dataNode = recordNode[CURVEDATA];
            if(dataNode==null)
            {
                return;
            }
             
            var numberOfScans = 0;
	        // Every child of CurveData must be an element with a base64 Quality attribute. The
	        // longest decoded array sets numberOfScans, whichever channel it belongs to.
	        foreach (var node in dataNode)
            {
                var yData = (XmlElement)node;
                var qualityData = Convert.FromBase64String(yData.Attributes[QUALITY].Value);
                if (qualityData.Length > numberOfScans)
                {
                    numberOfScans = qualityData.Length;
                }
            }
            
            // Without any quality bytes there is no length to stretch to, so the channel keeps its
            // current values.
            if (numberOfScans == 0)
            {
                return;
            }
            
            // <Curves ChannelNo="1">IlFRXQAAAADoAwAAkgABAEwAAADk/v///wAAACYAAQCSAAEASwAAAN//////gf///44AAQCXAAEALwAAAAAAAAA=</Curves>
            foreach (XmlElement yData in dataNode)
            {
                // An entry is matched by comparing its inner text with the channel number in
                // invariant form, so text 1 matches channel 1 but 01 does not. If several entries
                // match, the last one wins, because RecordedValues is replaced each time.
                if (yData.InnerText != Convert.ToString(channel.Number, CultureInfo.InvariantCulture))
                {
                    continue;
                }
                var recordedValues = new List<IRecordedValue>();
                
                //<Curves ChannelNo="1">@InnerText</Curves>
                var values = Convert.FromBase64String(yData.Attributes["CurveYData"].Value);

                // Clone Number Values
                var curveData=channel.SignalSource.NumberSet.IsBool ? ConvertArray(values, typeof(bool)) : ConvertArray(values, channel.SignalSource.NumberSet.CreateNumber(NumberSymbol.Zero).Value.GetType());

                //<Curves ChannelNo="1">@QualityData</Curves>
                var qualityData = Convert.FromBase64String(yData.Attributes[QUALITY].Value);                 
                // When nothing decodes, extrapolation is 0 and the channel gets an empty list.
                // Quality is read at the same index as the value, so the entry's Quality array
                // must be at least as long as its curve.
                var extrapolation = curveData.Count == 0 ? 0 : numberOfScans / curveData.Count - 1;
                for (var index = 0; index < curveData.Count; index++)
                {
                    recordedValues.Add(new RecordedValue { Value = curveData[index], Quality = qualityData[index] });
                    for (var step = 0; step < extrapolation; step++)
                    {
                        recordedValues.Add(new RecordedValue { Value = curveData[index], Quality = qualityData[index] });
                    }
                }
                // Stored read-only, replacing any values the channel had.
                channel.RecordedValues = recordedValues.AsReadOnly();
            }
        }

        /// <summary>
        /// Restores the zoom window from Zoom/PositionX and Zoom/PositionY, each with Min and Max
        /// attributes. Zooming stays active only if the four values are not all equal to what the
        /// oscillogram held before and neither range has zero width. A missing Zoom element, a
        /// missing child or attribute, or an unparsable number turns zooming off. Values assigned
        /// before such a failure stay set.
        /// </summary>
        private static void LoadZoomState(IArchivedOscillogram oscillogram, XmlNode xmlRoot)
        {
            XmlNode xmlElementZoom = xmlRoot.SelectSingleNode("/GDO/Zoom");
            var result = false;
            if (xmlElementZoom != null)
            {
                result = true;
                try
                {
                    oscillogram.IsZoomingActive = true;
                    var oldZoomXMin = oscillogram.ZoomXMin;
                    var oldZoomXMax = oscillogram.ZoomXMax;
                    var oldZoomYMin = oscillogram.ZoomYMin;
                    var oldZoomYMax = oscillogram.ZoomYMax;
                    //<PositionX>
                    var curveZoomStateNode = xmlElementZoom[POSITIONX];
                    oscillogram.ZoomXMin = Convert.ToDouble(curveZoomStateNode.Attributes[MINIMUM].InnerText, CultureInfo.InvariantCulture);
                    oscillogram.ZoomXMax = Convert.ToDouble(curveZoomStateNode.Attributes[MAXIMUM].InnerText, CultureInfo.InvariantCulture);
                    //<PositionY>
                    curveZoomStateNode = xmlElementZoom[POSITIONY];
                    oscillogram.ZoomYMin = Convert.ToDouble(curveZoomStateNode.Attributes[MINIMUM].InnerText, CultureInfo.InvariantCulture);
                    oscillogram.ZoomYMax = Convert.ToDouble(curveZoomStateNode.Attributes[MAXIMUM].InnerText, CultureInfo.InvariantCulture);

                    // A file that repeats the oscillogram's current window exactly counts as no
                    // zoom. A zero-width range, such as X from 0 to 0, also disables zooming even
                    // when the other range is valid.
                    if (
                        (oscillogram.ZoomXMin == oldZoomXMin) &&
                        (oscillogram.ZoomXMax == oldZoomXMax) &&
                        (oscillogram.ZoomYMin == oldZoomYMin) &&
                        (oscillogram.ZoomYMax == oldZoomYMax)
                        )
                    {
                        oscillogram.IsZoomingActive = false;
                    }

                    else if (oscillogram.ZoomXMin == oscillogram.ZoomXMax)
                    {
                        oscillogram.IsZoomingActive = false;
                    }

                    else if (oscillogram.ZoomYMin == oscillogram.ZoomYMax)
                    {
                        oscillogram.IsZoomingActive = false;
                    }
                }
                catch (Exception)
                {
                    result = false;
                }
            }


            if (result)
            { return; }

            oscillogram.IsZoomingActive = false;
        }

        /// <summary>
        /// Restores the cursor channel and the two cursor positions from Rulers. A Channel child
        /// whose text is an unsigned integer selects the cursor channel by number. Each child with
        /// an Index of 1 or 2 and a Position attribute sets cursor 1 or 2, and negative positions
        /// are clamped to 0. Missing or empty Rulers, or any exception, hides the cursors and calls
        /// InitializeCursorPositions.
        /// </summary>
        private static void LoadCursor(IArchivedOscillogram oscillogram, XmlNode xmlRoot)
        {
            XmlNode rulersNode = xmlRoot.SelectSingleNode("/GDO/Rulers");
            var result = false;
            if (rulersNode != null && rulersNode.HasChildNodes)
            {
                result = true;
                //<Rulers  >
                try
                {
                    // <Channel Index="">
                    if (rulersNode[CHANNEL] != null)
                    {
                        uint channelNo;
                        if(uint.TryParse(rulersNode[CHANNEL].InnerText, NumberStyles.Integer, CultureInfo.InvariantCulture, out channelNo))
                        {
                            oscillogram.CursorChannel = oscillogram.Channels[channelNo];
                        }
                    }
                    oscillogram.IsCursorVisible = true;

                    // All children are visited, the Channel element included, and each is cast to
                    // XmlElement; children without an Index attribute are skipped.
                    foreach (XmlElement rulerNode in rulersNode.ChildNodes)
                    {
                        //  <Ruler INDEX="1.000000000000000E+000" POSITION="9.000000000000000E+001">1</Ruler>
                        if (!rulerNode.HasAttribute(INDEX))
                        {
                            continue;
                        }
                        // Index and Position must be plain integers in invariant form; text such
                        // as 1.0 throws, which hides the cursors.
                        int rulerNo = Convert.ToInt32(rulerNode.GetAttribute(INDEX), CultureInfo.InvariantCulture);
                        if (rulerNo == 1 && rulerNode.HasAttribute(POSITION))
                        {
                            oscillogram.Cursor1Index = Convert.ToInt32(rulerNode.Attributes[POSITION].InnerText, CultureInfo.InvariantCulture);
                        }
                        else if (rulerNo == 2 && rulerNode.HasAttribute(POSITION))
                        {
                            oscillogram.Cursor2Index = Convert.ToInt32(rulerNode.Attributes[POSITION].InnerText, CultureInfo.InvariantCulture);
                        }
                    }

                    if (oscillogram.Cursor1Index < 0)
                    {
                        oscillogram.Cursor1Index = 0;
                    }

                    if (oscillogram.Cursor2Index < 0)
                    {
                        oscillogram.Cursor2Index = 0;
                    }
                }
                catch (Exception)
                {
                    result = false;
                }
            }

            if (result)
            { return; }
            oscillogram.IsCursorVisible = false;

            // Reached only when rulers are absent or reading failed; a successful read keeps the
            // stored positions without reinitializing them.
            oscillogram.InitializeCursorPositions();
        }

        /// <summary>
        /// Decodes a byte array into numbers of the given CLR type, reading little-endian with
        /// BinaryReader and wrapping each value with ToolBase.CreateNumber. The count is the byte
        /// length divided by the type size, so leftover bytes are ignored: 10 bytes of Int32 give 2
        /// values. Booleans take one byte each, and any nonzero byte is true. A type not handled by
        /// the branches, such as float, yields an empty list.
        /// </summary>
        private List<INumber> ConvertArray(byte[] srcByteArray, Type numberType)
        {
            var tmpArrayList = new ArrayList();
            int typeSize = numberType == typeof(bool) ? 1 : Marshal.SizeOf(numberType);
            Int32 objCount = srcByteArray.Length / typeSize;

            var stream = new MemoryStream(srcByteArray);
            try
            {
                using (var binaryReader = new BinaryReader(stream))
                {
                    // From here the reader owns the stream and disposes it when the using block
                    // ends. Clearing the local keeps the finally block from disposing it a second
                    // time, while the stream is still disposed if the BinaryReader constructor
                    // throws.
                    stream = null; 
                    if (numberType == typeof(bool)) for (int i = 0; i < objCount; i++) tmpArrayList.Add(Convert.ToBoolean(binaryReader.ReadByte()));
                    else if (numberType == typeof(byte)) for (int i = 0; i < objCount; i++) tmpArrayList.Add(binaryReader.ReadByte());
                    else if (numberType == typeof(UInt16)) for (int i = 0; i < objCount; i++) tmpArrayList.Add(binaryReader.ReadUInt16());
                    else if (numberType == typeof(UInt32)) for (int i = 0; i < objCount; i++) tmpArrayList.Add(binaryReader.ReadUInt32());
                    else if (numberType == typeof(sbyte)) for (int i = 0; i < objCount; i++) tmpArrayList.Add(binaryReader.ReadSByte());
                    else if (numberType == typeof(Int16)) for (int i = 0; i < objCount; i++) tmpArrayList.Add(binaryReader.ReadInt16());
                    else if (numberType == typeof(Int32)) for (int i = 0; i < objCount; i++) tmpArrayList.Add(binaryReader.ReadInt32());
                    else if (numberType == typeof(UInt64)) for (int i = 0; i < objCount; i++) tmpArrayList.Add(binaryReader.ReadUInt64());
                    else if (numberType == typeof(Int64)) for (int i = 0; i < objCount; i++) tmpArrayList.Add(binaryReader.ReadInt64());
                    else if (numberType == typeof(double)) for (int i = 0; i < objCount; i++) tmpArrayList.Add(binaryReader.ReadDouble());
                }
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
            
            return tmpArrayList.Cast<object>().Select(n => ToolBase.CreateNumber(n)).ToList();
        }

        /// <summary>
        /// Turns every comma into a period and parses the result as an invariant double, so 51,51
        /// gives 51.51 and an empty string gives 0. A null argument throws NullReferenceException
        /// from ToString.
        /// </summary>
        private static double ParseToDouble(object val)
        {
            double rval = 0;
            string sval = val.ToString();
            if (sval.Contains(","))
            {
                sval = sval.Replace(",", ".");
            }
            if (!string.IsNullOrEmpty(sval))
            {
                rval = Convert.ToDouble(sval, CultureInfo.InvariantCulture);
            }
            return rval;
        }

        /// <summary>
        /// Rewrites decimal values in selected attributes of Variables/Variable, Channels/Channel,
        /// Triggers/Trigger and the children of Zoom into invariant form. This lets later
        /// invariant-culture parsing accept files written with decimal commas. Any exception
        /// silently ends the pass and leaves the remaining attributes as they were.
        /// </summary>
        private static void RepairDoubleValues(XmlDocument xmlDocument)
        {
            if (xmlDocument == null)
            {
                return;
            }
            try
            {
                XmlNodeList nodes = xmlDocument.SelectNodes("/GDO/Variables/Variable");
                if (nodes != null)
                {
                    foreach (var elementVariable in nodes.Cast<XmlElement>())
                    {
                        RepairDoubleValue(elementVariable, USERLIMITLOW);
                        RepairDoubleValue(elementVariable, USERLIMITHIGH);
                        RepairDoubleValue(elementVariable, LIMITHIGH);
                        RepairDoubleValue(elementVariable, LIMITLOW);
                    }
                }


                nodes = xmlDocument.SelectNodes("/GDO/Channels/Channel");
                if (nodes != null)
                {
                    foreach (var elementChannel in nodes.Cast<XmlElement>())
                    {
                        RepairDoubleValue(elementChannel, DIVISIONYINTERN);
                        RepairDoubleValue(elementChannel, OFFSETYINTERN);
                        // PositionX is repaired on each channel here, while the oscillogram's own
                        // PositionX is read from Slot through ParseToDouble.
                        RepairDoubleValue(elementChannel, POSITIONX);
                        RepairDoubleValue(elementChannel, POSITIONY);
                    }
                }

                nodes = xmlDocument.SelectNodes("/GDO/Triggers/Trigger");
                if (nodes != null)
                {
                    foreach (XmlElement elementChannel in nodes)
                    {
                        RepairDoubleValue(elementChannel, TRIGGERVALUEINTERN);
                    }
                }

                nodes = xmlDocument.SelectNodes("/GDO/Zoom/*");

                if (nodes != null)
                {
                    foreach (XmlElement elementChannel in nodes)
                    {
                        RepairDoubleValue(elementChannel, MINIMUM);
                        RepairDoubleValue(elementChannel, MAXIMUM);
                    }
                }
            }
            catch
            {
            }
        }

        private static void RepairDoubleValue(XmlElement node, string attribute)
        {
            if (node.HasAttribute(attribute))
            {
                // Example: 0,25 is written back as 0.25, while 51 and 51.0 both become 51. This is
                // why AdjustChannelScaling can test for a period to detect fractional divisions.
                node.SetAttribute(attribute, ParseToDouble(node.GetAttribute(attribute)).ToString(CultureInfo.InvariantCulture));
            }
        }

        #endregion Private-Methods
        #endregion Methods

        /// <summary>
        /// Immutable task context pairing a name with a UserSampleContext index; ToString returns
        /// the name.
        /// </summary>
        class Task : ITask
        {
            private readonly string _name;
            private readonly int _index;

            internal Task(string name, int index)
            {
                _name = name;
                _index = index;
            }

            public string Name
            {
                get { return _name; }
            }

            public int Index
            {
                get { return _index; }
            }

            public override string ToString()
            {
                return _name;
            }
        }

        /// <summary>
        /// Immutable holder for the device name, platform name, version text and device prefix that
        /// LoadCurvePoints reads from Record.
        /// </summary>
        class DeviceIdentificationData : IDeviceIdentificationData
        {
            public DeviceIdentificationData(string name, string type, string version, string addressPath)
            {
                Name = name;
                Type = type;
                Version = version;
                AddressPath = addressPath;
            }

            public string Type { get; private set; }
            public string Version { get; private set; }
            public string Name { get; private set; }
            public string AddressPath { get; private set; }
        }
    }
}
