namespace Lanrovel.Engineering.Trend.Implementation.Strategies
{
    using Lanrovel.Engineering.DataLogger.Contracts.Model;
    using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
    using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;
    using Lanrovel.Engineering.DataLogger.Contracts.Strategies;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// DataLoggerConfiguration handling XML
    /// </summary>
    public class DataloggerConfigurationStrategy : ConfigurationStrategy, IDataLoggerConfigurationStrategy
    {
        #region constants
        /// <summary>
        /// ProductSeries 
        /// </summary>
        private const string ProductSeries = "E84";

        /// <summary>
        /// type name used in xml file that contains timing specification and the data set
        /// </summary>
        private const string FileTypeName = "Trend";

        /// <summary>
        /// version name used in xml file that contains the xml version
        /// </summary>
        private const string VERSION = "Version";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string SCHEMA = "LtrSchema";
        
        /// <summary>
        /// NON_INSCRIBED_ASSEMBLED_TYPE
        /// </summary>
        private const string AssembledType = "AssembledType";
        
        /// <summary>
        /// Id
        /// </summary>
        private const string AssembledId = "Id";

        /// <summary>
        /// ltr file with schema version1
        /// </summary>
        private const string LtrVersion1 = "1";

        /// <summary>
        /// ltr file with schema version2 for Vector Z6
        /// </summary>
        private const string LtrVersion2 = "2";

        /// <summary>
        /// ltr file with schema version3
        /// </summary>
        private const string LtrVersion3 = "3";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string SLOT = "Slot";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string TIMEBASE = "TimeBase";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string SAMPLERATE = "SampleRate";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string POSITIONY = "PositionY";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string POSITIONX = "PositionX";
        
        /// <summary>
        /// Scale is Time?
        /// </summary>
        private const string SCALETYPETIME = "ScaleTypeTime";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string CHANNELS = "Channels";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string CHANNEL = "Channel";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string VariableReference = "VariableReference";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string VARIABLENAME = "VariableName";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string INVERT = "Invert";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string DIVISIONYINTERN = "DivisionYIntern";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string OFFSETYINTERN = "OffsetYIntern";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string COLOR = "Color";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string VISIBLE = "Visible";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string VARIABLES = "Variables";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string VARIABLE = "Variable";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string USERLIMITHIGH = "UserLimitHigh";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string USERLIMITLOW = "UserLimitLow";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string LIMITHIGH = "LimitHigh";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string LIMITLOW = "LimitLow";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string USERUNITNAME = "UserUnitName";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string AfterComma = "AfterComma";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string ADDRESSFORMAT = "AddressFormat";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string ISBITMEANING = "IsBitMeaning";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string BITNUMBER = "BitNumber";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string ADDRESS1 = "Address1";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string ADDRESS2 = "Address2";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string USERSAMPLECONTEXT = "UserSampleContext";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string HARDWAREINDEX = "HardwareIndex";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string DATATYPE = "Datatype";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string TRIGGERS = "Triggers";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string GLOBALTRIGGERCONDITION = "GlobalTriggerCondition";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string TRIGGER = "Trigger";

        /// <summary>
        /// Record ID
        /// </summary>
        private const string MEASUREMENTID = "RecordID";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string TRIGGERCHANNELNUMBER = "TriggerChannelNumber";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string TRIGGERSOURCE = "TriggerSource";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string TRIGGERSOURCECHANNEL = "Channel";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string TRIGGERSOURCEVARIABLE = "Variable";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string TRIGGERSOURCEFORCE = "Force";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string TRIGGERSOURCESYSTEM = "System";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string TRIGGERVALUEINTERN = "TriggerValueIntern";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string TRIGGEREDGE = "TriggerEdge";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string TRIGGERDELAY = "TriggerDelay";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string EVENTTYPE = "EventType";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string RULERS = "Rulers";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string RULER = "Ruler";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string POSITION = "Position";

        /// <summary>
        /// PositionXMin, when using logs in visu
        /// </summary>
        private const string PositionXMin = "PositionXMin";

        /// <summary>
        /// PositionXMax, when using logs in visu
        /// </summary>
        private const string PositionXMax = "PositionXMax";

        /// <summary>
        /// PositionYMin, when using logs in visu
        /// </summary>
        private const string PositionYMin = "PositionYMin";

        /// <summary>
        /// PositionYMax, when using logs in visu
        /// </summary>
        private const string PositionYMax = "PositionYMax";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string ZOOM = "Zoom";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string INDEX = "Index";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string COMMENT = "Comment";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string MINIMUM = "Min";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string MAXIMUM = "Max";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string TRIGGERPOSITIONPOINT = "TriggerPositionPoint";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string RECORD = "Record";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string DEVICEPREFIX = "DevicePrefix";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string DEVICENAME = "DeviceName";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string CURVEDATA = "CurveData";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string CURVEYDATA = "CurveYData";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string CURVEXVALUES = "XValues";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string CURVEQUALITY = "Quality";

        /// <summary>
        /// storing Time Base attribute of record in micro seconds
        /// </summary>
        private const double recordTimeBASEMicroseconds = 0;

        /// <summary>
        /// storing Samplerate of record in micro seconds
        /// </summary>
        private const double recordSampleRateMicroseconds = 0;

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string XSCALEACTUALRANGEMAX = "XScaleActualRangeMax";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string XSCALEACTUALRANGEMIN = "XScaleActualRangeMin";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string YSCALEACTUALRANGEMAX = "YScaleActualRangeMax";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string YSCALEACTUALRANGEMIN = "YScaleActualRangeMin";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string DEVICEIDENTITY = "DeviceIdentity";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string MODULEIDENTITY = "ModuleIdentity";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string HARDWARETYPE = "HardwareType";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string FIRMWAREVERSION = "FirmwareVersion";

        /// <summary>
        /// type name used in xml file
        /// </summary>
        private const string ISCODEVARIABLE = "IsCodeVariable";

        /// <summary>
        /// File Version used at ltr-file creation
        /// </summary>
        private const string DataLoggerFileVersion = "0.5";

        /// <summary>
        /// latest data logger ltr schema version
        /// <remarks>
        /// Use version 2 for Vector20/4070i but
        /// it has been expanded for 934i, so now we use version 3 for all new types
        /// </remarks>
        /// </summary>
        private const string LTR_SCHEMA_VERSION = "3";
        #endregion

        #region IDataLoggerConfigurationStrategy Members

        /// <summary>
        /// Create configuration string in XML String format
        /// </summary>
        /// <param name="onlineDataSet">contain the data set that describes the data in the online dataset file</param>
        /// <param name="deviceName">deviceName</param>
        /// <param name="devicePrefix">devicePrefix</param>
        /// <param name="deviceConnectionStatus">deviceConnectionStatus</param>
        /// <param name="saveCurveData">Determines whether present curve data (in memory) should be saved or not</param>
        /// <param name="deviceIdentity">deviceIdentity</param>
        /// <returns>returns the string content to write in file</returns>
        public string CreateDataSetConfiguration(IDataSet onlineDataSet, string deviceName, string devicePrefix, bool deviceConnectionStatus, bool saveCurveData, IDeviceIdentity deviceIdentity)
        {
            // Returns the file content as XML text; nothing is written to disk here.
            return WriteXMLString(onlineDataSet, deviceName, devicePrefix, saveCurveData, deviceIdentity);
        }

        /// <summary>
        /// GetXmlVariableFromConfiguration will return list of variables from the trigger specification list that is 
        /// selected by the user, in received in configurationFilePath
        /// </summary>
        /// <param name="configurationFilePath">
        /// contain the current recorded curve data
        /// </param>
        /// <param name="dataSet">Lanrovel.Engineering.DataLogger.Contracts.Model.DataModel.IDataSet</param>
        /// <returns>List of XML triggers variables</returns>
        public ReadOnlyCollection<XmlVariable> GetXmlVariableFromConfiguration(string configurationFilePath,
            IDataSet dataSet)
        {
            XmlElement rootElement = null;
            List<XmlVariable> lstTriggers = new List<XmlVariable>();

            // key -> "C" + Code + "S" + SubCode + "_" + index.
            // value-> address
            Hashtable hshTriggersloadedFromLtr = new Hashtable();
            if (!GetXmlRootElement(configurationFilePath, ref rootElement))
            {
                throw new StrategyException(Strings.FileWrong);
            }

            if (rootElement != null)
            {
                DeviceIdentity deviceIdentity = null;
                if (rootElement[DEVICEIDENTITY] != null)
                {
                    // A DeviceIdentity element must carry both HardwareType and FirmwareVersion.
                    // Each child adds a module that has only its hardware type.
                    deviceIdentity = new DeviceIdentity(rootElement[DEVICEIDENTITY].Attributes[HARDWARETYPE].Value, rootElement[DEVICEIDENTITY].Attributes[FIRMWAREVERSION].Value);

                    if (rootElement[DEVICEIDENTITY].HasChildNodes)
                    {
                        foreach (XmlElement xmlChildElement in rootElement[DEVICEIDENTITY].ChildNodes)
                        {
                            ModuleIdentity moduleIdentity = new ModuleIdentity();
                            moduleIdentity.HardwareType = xmlChildElement.Attributes[HARDWARETYPE].Value;
                            deviceIdentity.AddModuleIdentity(moduleIdentity);
                        }
                    }
                }
                else if (rootElement[AssembledType] != null)
                {
                    // A file with AssembledType instead of DeviceIdentity gets an identity built
                    // from its Id only.
                    deviceIdentity = new DeviceIdentity(rootElement[AssembledType].Attributes[AssembledId].Value);
                }
                // Record must exist with a DeviceName attribute, and every loaded variable gets
                // that name.
                string deviceNameFromConfig = rootElement[RECORD].Attributes[DEVICENAME].Value; ;
                XmlElement commentElement = rootElement[COMMENT];

                if (commentElement != null)
                {
                    dataSet.Comment = Convert.ToString(commentElement.InnerText, (IFormatProvider)StandardCulture);
                }

                //// setting Data set ScaleTypeTime property
                if (rootElement[SLOT].HasAttribute(SCALETYPETIME))
                {
                    dataSet.IsScaleTypeTime = true;
                }
                else
                {
                    dataSet.IsScaleTypeTime = false;
                }

                int index = 0;
                XmlVariable xmlVariable;
                // Every child of Variables is cast to XmlElement. XmlDocument.Load drops
                // insignificant whitespace by default, but an XML comment node here would make the
                // cast throw.
                foreach (XmlElement xmlElementVariable in rootElement[VARIABLES].ChildNodes)
                {
                    xmlVariable = new XmlVariable();
                    xmlVariable.DisplayName = Convert.ToString(xmlElementVariable.InnerText, (IFormatProvider)StandardCulture);
                    xmlVariable.DeviceName = deviceNameFromConfig;
                    xmlVariable.UserMaxValue = Utility.ParseToDouble(xmlElementVariable.Attributes[USERLIMITHIGH].Value);
                    xmlVariable.UserMinValue = Utility.ParseToDouble(xmlElementVariable.Attributes[USERLIMITLOW].Value);
                    xmlVariable.UserUnit = Convert.ToString(xmlElementVariable.Attributes[USERUNITNAME].Value, (IFormatProvider)StandardCulture);
                    xmlVariable.DefaultAfterComma = Convert.ToInt32(xmlElementVariable.Attributes[AfterComma].Value, (IFormatProvider)StandardCulture);
                    string xmlDataType = Convert.ToString(xmlElementVariable.Attributes[DATATYPE].Value, (IFormatProvider)StandardCulture);
                    // The type name is the Type.ToString() text written by the saver, for example
                    // "System.Int32". An unknown name throws here instead of leaving the type
                    // null.
                    xmlVariable.SystemMappedDataType = Type.GetType(xmlDataType, throwOnError: true, ignoreCase: true);
                    xmlVariable.AddressFormat = Convert.ToInt32(xmlElementVariable.Attributes[ADDRESSFORMAT].Value, (IFormatProvider)StandardCulture);
                    xmlVariable.Code = Convert.ToInt32(xmlElementVariable.Attributes[ADDRESS1].Value, (IFormatProvider)StandardCulture);
                    xmlVariable.SubCode = Convert.ToUInt32(xmlElementVariable.Attributes[ADDRESS2].Value, (IFormatProvider)StandardCulture);
                    xmlVariable.DataTypeMinValue = Utility.ParseToDouble(xmlElementVariable.Attributes[LIMITLOW].Value);
                    xmlVariable.DataTypeMaxValue = Utility.ParseToDouble(xmlElementVariable.Attributes[LIMITHIGH].Value);

                    // Both attributes must be present; otherwise IsBitMeaning and BitNumber keep
                    // their XmlVariable defaults.
                    if (xmlElementVariable.Attributes[ISBITMEANING] != null & xmlElementVariable.Attributes[BITNUMBER] != null)
                    {
                        xmlVariable.IsBitMeaning = Convert.ToBoolean(xmlElementVariable.Attributes[ISBITMEANING].Value, (IFormatProvider)StandardCulture);
                        xmlVariable.BitNumber = Convert.ToInt32(xmlElementVariable.Attributes[BITNUMBER].Value, (IFormatProvider)StandardCulture);
                    }

                    if (xmlElementVariable.Attributes[ISCODEVARIABLE] != null)
                    {
                        xmlVariable.IsCodeVariable = Convert.ToBoolean(xmlElementVariable.Attributes[ISCODEVARIABLE].Value, (IFormatProvider)StandardCulture);
                    }
                    else
                    {
                        // Variables in files without IsCodeVariable load as code variables.
                        xmlVariable.IsCodeVariable = true;
                    }
                    xmlVariable.DeviceIdentity = deviceIdentity;

                    // Each key is "C" + Code + "S" + SubCode + "_" + position. For example, Code 5
                    // and SubCode 3 at position 0 give "C5S3_0". The position suffix keeps the
                    // keys unique, so one address can appear on several channels without
                    // Hashtable.Add throwing on a duplicate key.
                    hshTriggersloadedFromLtr.Add("C" + xmlVariable.Code.ToString() + "S" + xmlVariable.SubCode.ToString() + "_" + index.ToString(CultureInfo.InvariantCulture), xmlVariable);
                    index++;

                    // The returned list holds every variable, including those flagged as discarded
                    // further down.
                    lstTriggers.Add(xmlVariable);
                }

                if (hshTriggersloadedFromLtr.Count > 0)
                {
                    int numberOfChannels = rootElement[CHANNELS].ChildNodes.Count;

                    // Pairing is by position, so both sections must hold the same number of
                    // entries, and a mismatch rejects the file as invalid. This check is skipped
                    // when the Variables section is empty.
                    if (hshTriggersloadedFromLtr.Count != numberOfChannels)
                    {
                        throw new StrategyException(Strings.InvalidFile);
                    }
                }

                index = 0;
                foreach (XmlElement element in rootElement[CHANNELS].ChildNodes)
                {
                    string variableReference = Convert.ToString(element.Attributes[VariableReference].Value, (IFormatProvider)StandardCulture);
                    // The file stores only the address, for example "C5S3"; the position of the
                    // Channel element is added here as a suffix. A match therefore needs the
                    // Variables and Channels sections to list the same addresses in the same
                    // order. The writer does this by walking dataSet.Channels.ToList() for both
                    // sections.
                    XmlVariable varTemp = (XmlVariable)hshTriggersloadedFromLtr[variableReference + "_" + index.ToString(CultureInfo.InvariantCulture)];

                    if (varTemp != null)
                    {
                        // This number is the Channel element's inner text, and the CurveData
                        // entries carry the same value as their text.
                        varTemp.ChannelNumber = Convert.ToInt16(element.InnerText, (IFormatProvider)StandardCulture);
                        varTemp.CurveInverse = Convert.ToBoolean(element.Attributes[INVERT].Value, (IFormatProvider)StandardCulture);
                        varTemp.Visible = Convert.ToBoolean(element.Attributes[VISIBLE].Value, (IFormatProvider)StandardCulture);
                        // Round-trips the 32-bit ARGB value written from Color.ToArgb, alpha
                        // included.
                        varTemp.CurveColor = Color.FromArgb(Convert.ToInt32(element.Attributes[COLOR].Value, (IFormatProvider)StandardCulture));
                        varTemp.DivYInternValue = Utility.ParseToDouble(element.Attributes[DIVISIONYINTERN].Value);
                        varTemp.OffsetYInternValue = Utility.ParseToDouble(element.Attributes[OFFSETYINTERN].Value);
                        varTemp.YScalePosition = Utility.ParseToDouble(element.Attributes[POSITIONY].Value);

                        // Both limits are needed. If either is missing, both stay null, matching
                        // the writer, which emits them only as a pair.
                        if (element.HasAttribute(YSCALEACTUALRANGEMAX) && element.HasAttribute(YSCALEACTUALRANGEMIN))
                        {
                            varTemp.ActualRangeMax = Utility.ParseToDouble(element.Attributes[YSCALEACTUALRANGEMAX].Value);
                            varTemp.ActualRangeMin = Utility.ParseToDouble(element.Attributes[YSCALEACTUALRANGEMIN].Value);
                        }
                        else
                        {
                            varTemp.ActualRangeMax = null;
                            varTemp.ActualRangeMin = null;
                        }

                        // This must run after ChannelNumber is set, because curve entries are
                        // matched to the channel by that number.
                        CreateRawCurvePointCollection(rootElement, ref varTemp);
                    }
                    else
                    {
                        /////In this case, only discarded variable will not be available, get the main variable and mark it as discarded.
                        ICollection hshKeys = hshTriggersloadedFromLtr.Keys;
                        // When the address at this position does not match, the variable is found
                        // by its "_" + position suffix. The suffix follows the only underscore in
                        // a key, so "_1" never matches a key ending in "_11".
                        string hshKey = string.Empty;
                        foreach (object key in hshKeys)
                        {
                            if (Convert.ToString(key, (IFormatProvider)StandardCulture).EndsWith("_" + index.ToString(CultureInfo.InvariantCulture), StringComparison.Ordinal))
                            {
                                hshKey = Convert.ToString(key, (IFormatProvider)StandardCulture);
                                break;
                            }
                        }
                        ((XmlVariable)hshTriggersloadedFromLtr[hshKey]).IsDiscardedChannel = true;
                    }
                    index++;
                }

                //// return list which contain un discarded and discarded xmlvariables
                return lstTriggers.AsReadOnly();
            }

            return null;
        }

        /// <summary>
        /// Load TimingSpecification of the selected file in specified variable of type ITimingSpecification
        /// </summary>
        /// <param name="configurationFilePath">
        /// contain the name of the configuration from which triggerSpecification and DataSet has to be loaded
        /// </param>
        /// <param name="dataSet"></param>
        /// <param name="variable">this variable will be non-null, in case of forcetrigger</param>
        /// <returns>returns appropriate ErrorInfo in case of Forced trigger, IErrorInfo.NoError in the of TimeTrigger or variable trigger on variable present</returns>
        public ErrorInfo LoadTimingTriggerSpecifications(string configurationFilePath, IDataSet dataSet, IVariable variable)
        {
            //// Load Trigger Specification and FirstCurveObject from selected LTR
            XmlElement rootElement = null;
            ErrorInfo errorInfo = ErrorInfo.NoError;
            if (!GetXmlRootElement(configurationFilePath, ref rootElement))
            {
                throw new StrategyException(Strings.FileWrong);
            }

            if (rootElement != null)
            {
                //// LoadTimingSpecification will always be executed because:
                //// 1. In case of existing trigger specification, The loaded timing should be assigned.
                //// 2  In case of deleted/forced trigger the time base from config loaded at startup should be assigned.
                LoadTimingSpecification(dataSet, rootElement);
                //// TriggerSpecification specification will be loaded only if non-null variable is passed
                ITriggerSpecifications triggerSpecification = dataSet.TriggerSpecifications;
                XmlElement triggerDeviceSpecification = rootElement[TRIGGERS];
                ITriggerSource triggerSource = null;
                // Every child of Triggers must carry a TriggerSource attribute, and the Triggers
                // element itself must exist.
                foreach (XmlElement element in triggerDeviceSpecification)
                {
                    string triggerSourceStr = element.Attributes[TRIGGERSOURCE].Value;
                    byte channelIndex;

                    // A variable trigger uses the variable passed in, not the address stored in
                    // the file; the file supplies only the trigger value and edge. The stored
                    // address is read by CheckTriggerSourceType instead.
                    if (triggerSourceStr == TRIGGERSOURCEVARIABLE)
                    {
                        if (variable != null)
                        {
                            triggerSource = new Implementation.Strategies.TriggerSource.TriggerVariable(variable);
                            triggerSource.TriggerValueIntern = Utility.ParseToDouble(element.Attributes[TRIGGERVALUEINTERN].Value);
                            triggerSource.TriggerEdge = GetEdge(Convert.ToInt32(element.Attributes[TRIGGEREDGE].Value, (IFormatProvider)StandardCulture));
                        }
                        else
                        {
                            //// RULE1:variable should never be null in case of trigger coming from ltr, so force trigger the system,
                            //// and add InvalidTriggerSource Error
                            triggerSource = new Strategies.TriggerSource.TriggerForced();
                            // Error code 16 reports an invalid trigger source, and a forced
                            // trigger is put in place of the missing one.
                            errorInfo.ErrorCode = 16;
                            errorInfo.ErrorMessage = Strings.InvalidTriggerSource;
                        }
                    }
                    else if (triggerSourceStr == "Channel")
                    {
                        // The channel is looked up among the channels already in the data set. If
                        // they are not populated before this call, the trigger falls back to a
                        // forced trigger.
                        IChannel channel = dataSet.Channels.GetChannel(Convert.ToInt16(element.Attributes[TRIGGERCHANNELNUMBER].Value, (IFormatProvider)StandardCulture));
                        if (channel == null)
                        {
                            //// RULE 2:channel will be null only if user has selected for Not a a number as a trigger variable
                            //// or may happend in case of some mal input in the ltr (user editing), here too we need to force the system. since no variable/channel exists
                            triggerSource = new Implementation.Strategies.TriggerSource.TriggerForced();
                            errorInfo.ErrorCode = 16;
                            errorInfo.ErrorMessage = Strings.InvalidTriggerSource;
                        }
                        else
                        {
                            triggerSource = new Implementation.Strategies.TriggerSource.TriggerChannel(channel);
                            triggerSource.TriggerEdge = GetEdge(Convert.ToInt32(element.Attributes[TRIGGEREDGE].Value, (IFormatProvider)StandardCulture));
                            triggerSource.TriggerValueIntern = Utility.ParseToDouble(element.Attributes[TRIGGERVALUEINTERN].Value);
                        }
                    }
                    else if (triggerSourceStr == TRIGGERSOURCEFORCE || element == null)
                    {
                        triggerSource = new Strategies.TriggerSource.TriggerForced();
                    }

                    // The inner text is the TriggerSources key written by the saver. A value above
                    // 255 makes Convert.ToByte throw OverflowException.
                    channelIndex = Convert.ToByte(element.InnerText, (IFormatProvider)StandardCulture);
                    triggerSpecification.UpdateTriggerSource(channelIndex, triggerSource);
                    // The writer copies the single global TriggerDelay into every Trigger element,
                    // so each element carries the same value and the last one read wins.
                    triggerSpecification.TriggerDelay = Convert.ToInt32(element.Attributes[TRIGGERDELAY].Value, (IFormatProvider)StandardCulture);

                    // A negative delay is turned into a point count using the time base loaded
                    // above, so the timing must be loaded before this loop. Example: delay -25 and
                    // time base 1000 give 25 * 1000 / 100 = 250, converted to Int64 and then
                    // multiplied by 10, giving 2500. Convert.ToInt64 rounds halves to even. A
                    // delay of zero or more leaves TriggerDelayPoint unchanged.
                    if (triggerSpecification.TriggerDelay < 0)
                    {
                        // Toggling between TimeBases might result in overflow issues
                        triggerSpecification.TriggerDelayPoint = Convert.ToInt64(Math.Abs(triggerSpecification.TriggerDelay) * dataSet.TimingSpecifications.TimeBaseMicroseconds / 100) * 10;
                    }
                }
            }

            return errorInfo;
        }

        /// <summary>
        /// ValidateConfiguration checks for hardware in file, and returns appropriate error.
        /// </summary>
        /// <param name="configurationFilePath">configuration string</param>
        /// <param name="deviceIdentity">Contains device identity information</param>
        /// <param name="deviceProductType">
        /// product type of the connected device
        /// </param>
        /// <returns>
        /// returns NO_ERROR if hardware found in ltr, otherwise an error code with message.
        /// </returns>
        public ErrorInfo ValidateConfiguration(string configurationFilePath, IDeviceIdentity deviceIdentity, string deviceProductType)
        {
            // The first failing rule returns at once; NoError comes back only when no rule rejects
            // the file.
            ErrorInfo errorInfo = ErrorInfo.NoError;
            string schemaVersion = string.Empty;
            bool isDeviceIdentityAvailableInFile = false;

            XmlElement rootElement = null;
            if (!GetXmlRootElement(configurationFilePath, ref rootElement))
            {
                throw new StrategyException(Strings.FileWrong);
            }

            if (rootElement != null)
            {
                // Files without an LtrSchema version, or with version 1, are accepted only for
                // devices whose product type starts with "E84" (ordinal, case-sensitive). Other
                // devices get code 17, with the device name taken from the file's Record element.
                if (!RetrieveXmlElementSchemaVersion(rootElement, ref schemaVersion))
                {
                    if (!deviceProductType.StartsWith(ProductSeries, StringComparison.Ordinal))
                    {
                        string fileDeviceName = rootElement[RECORD].Attributes[DEVICENAME].Value;
                        errorInfo.ErrorCode = 17;
                        errorInfo.ErrorMessage = string.Format(CultureInfo.CurrentCulture, Strings.WarningFileFormatVersion, fileDeviceName);
                        return errorInfo;
                    }
                }
                else if (schemaVersion.Equals(LtrVersion2) || schemaVersion.Equals(LtrVersion3))
                {
                    if (!CheckDeviceIdentity(rootElement, deviceIdentity))
                    {
                        errorInfo.ErrorCode = 15;
                        errorInfo.ErrorMessage = Strings.WarningModuleConfig;
                        return errorInfo;
                    }
                }
                else if (schemaVersion.Equals(LtrVersion1))
                {
                    if (!deviceProductType.StartsWith(ProductSeries, StringComparison.Ordinal))
                    {
                        string fileDeviceName = rootElement[RECORD].Attributes[DEVICENAME].Value;
                        errorInfo.ErrorCode = 17;
                        errorInfo.ErrorMessage = string.Format(CultureInfo.CurrentCulture, Strings.WarningFileFormatVersion, fileDeviceName);
                        return errorInfo;
                    }
                }
                else
                {
                    // Any other version string gives code 11. The comparison is exact, so "3.0" is
                    // not treated as version 3.
                    errorInfo.ErrorCode = 11;
                    errorInfo.ErrorMessage = Strings.WarningFileOpenFailed;
                    return errorInfo;
                }
            }

            return errorInfo;
        }

        /// <summary>
        /// Load Configuration
        /// </summary>
        /// <param name="configurationFilePath">
        /// contain the name of the configuration from which triggerSpecification and DataSet has to be loaded
        /// </param>
        /// <param name="dataSet">seek the property "dataSet"</param>
        public void LoadConfiguration(string configurationFilePath, IDataSet dataSet)
        {
            XmlElement rootElement = null;
            if (!GetXmlRootElement(configurationFilePath, ref rootElement))
            {
                throw new StrategyException(Strings.FileWrong);
            }

            if (rootElement != null)
            {
                int channelNumber;

                //// Ruler
                XmlElement rulerElement = rootElement[RULERS];
                if (rootElement[RULERS].HasAttribute("Channel"))
                {
                    channelNumber = Convert.ToInt32(rulerElement["Channel"].InnerText, (IFormatProvider)StandardCulture);
                    dataSet.CursorChannel = dataSet.Channels.GetChannel(channelNumber);
                }

                //// Autoscaling
                XmlElement autoscalingElement = rootElement["Autoscaling"];
                if (autoscalingElement != null && autoscalingElement.HasAttribute("Enabled"))
                {
                    // The comparison ignores case, so "True", "true" and "TRUE" all enable
                    // autoscaling. A missing element or attribute leaves the current setting.
                    dataSet.IsAutoScalingEnabled = autoscalingElement.GetAttribute("Enabled").ToUpperInvariant() == "TRUE";
                }

                XmlNodeList rulerIndexes = rulerElement.GetElementsByTagName(RULER);
                if (rulerIndexes != null && rulerIndexes.Count > 0)
                {
                    ////// Changes done for harmonizing Ruler/line value on load of xml. If Ruler/line value is 0 set set.
                    // Get all available ruler positions from file
                    List<double> rulerPositions = new List<double>();
                    foreach (XmlNode rulerIndex in rulerIndexes)
                    {
                        // Parsed with the en-US culture, while the writer uses the invariant
                        // culture; both use "." as the decimal separator.
                        rulerPositions.Add(Convert.ToDouble(rulerIndex.Attributes[POSITION].Value, (IFormatProvider)StandardCulture));
                    }

                    int rulerCounter = 0;
                    // The first two Ruler elements in document order become the ruler and the
                    // line; their Index attributes are not read. At least two are required, or
                    // indexing the list throws. The writer always writes exactly two.
                    dataSet.DataSetProperties.RulerTimeValue = rulerPositions[rulerCounter++];
                    dataSet.DataSetProperties.LineTimeValue = rulerPositions[rulerCounter];

                    // If both ruler and line (or at least one) are set to zero in LTR, initialize them to the middle of the first channel's curve
                    if (dataSet.DataSetProperties.RulerTimeValue == 0 || dataSet.DataSetProperties.LineTimeValue == 0)
                    {
                        // Casting needed because of generic point collection holding *type* of value as instance
                        IChannel channel = null;

                        // Channels are probed by number from 1 to Count, and the first non-null
                        // one supplies the range. If none exists, or that channel has no points
                        // yet, zero values stay zero, so this only helps once curves are loaded.
                        for (int channelIndex = 1; channelIndex <= dataSet.Channels.Count; channelIndex++)
                        {
                            if (dataSet.Channels.GetChannel(channelIndex) != null)
                            {
                                channel = dataSet.Channels.GetChannel(channelIndex);
                                break;
                            }
                        }

                        if (channel != null && channel.CurvePointCollection.Count > 0)
                        {
                            // This takes the midpoint of the channel's X range. For example, first
                            // X 100 and last X 300 give 100 + (300 - 100) / 2 = 200. ValueX must
                            // be a boxed double, because unboxing a boxed long or int as double
                            // throws InvalidCastException.
                            double value = (double)channel.CurvePointCollection[channel.CurvePointCollection.Count - 1].ValueX - (double)channel.CurvePointCollection[0].ValueX;
                            value = (double)channel.CurvePointCollection[0].ValueX + value / 2;

                            if (dataSet.DataSetProperties.RulerTimeValue == 0)
                            {
                                dataSet.DataSetProperties.RulerTimeValue = value;
                            }

                            if (dataSet.DataSetProperties.LineTimeValue == 0)
                            {
                                dataSet.DataSetProperties.LineTimeValue = value;
                            }
                        }
                    }
                }

                //// Zoom Position
                XmlElement zoomElement = rootElement[ZOOM];
                // Zoom is optional, but when present it needs both PositionX and PositionY, each
                // with Min and Max attributes.
                if (zoomElement != null)
                {
                    XmlElement positionXElement = zoomElement[POSITIONX];
                    dataSet.DataSetProperties.ZoomXMin = Utility.ParseToDouble(positionXElement.Attributes[MINIMUM].Value);
                    dataSet.DataSetProperties.ZoomXMax = Utility.ParseToDouble(positionXElement.Attributes[MAXIMUM].Value);

                    XmlElement posYElement = zoomElement[POSITIONY];
                    dataSet.DataSetProperties.ZoomYMin = Utility.ParseToDouble(posYElement.Attributes[MINIMUM].Value);
                    dataSet.DataSetProperties.ZoomYMax = Utility.ParseToDouble(posYElement.Attributes[MAXIMUM].Value);
                }
            }
        }

        /// <summary>
        /// On IsAlive will be called before connecting to plc and verifying record.
        /// This method returns whether force type of IsAlive is active or not.
        /// </summary>
        /// <param name="configurationFilePath">Path of the configuration to be Loaded.</param>
        /// <returns>Returns TriggerSourceInfo</returns>
        public TriggerSourceInfo CheckTriggerSourceType(string configurationFilePath)
        {
            XmlElement rootElement = null;
            int code = 0, isVariableTrigger = 0;
            uint subCode = 0;
            bool isBitMeaning = false, isCodeVariable = true;
            int bitNumber = -1;
            if (!GetXmlRootElement(configurationFilePath, ref rootElement))
            {
                throw new StrategyException(Strings.FileWrong);
            }

            if (rootElement != null)
            {
                foreach (XmlElement element in rootElement[TRIGGERS])
                {
                    // Only the first Variable trigger is reported. Its nested Variable element
                    // must hold all five attributes, IsCodeVariable included, unlike the Variables
                    // section where that attribute is optional.
                    if (element.Attributes[TRIGGERSOURCE].Value == TRIGGERSOURCEVARIABLE)
                    {
                        XmlElement variableNode = element[TRIGGERSOURCEVARIABLE];
                        code = Convert.ToInt32(variableNode.Attributes[ADDRESS1].Value, (IFormatProvider)StandardCulture);
                        subCode = Convert.ToUInt32(variableNode.Attributes[ADDRESS2].Value, (IFormatProvider)StandardCulture);
                        isBitMeaning = Convert.ToBoolean(variableNode.Attributes[ISBITMEANING].Value, (IFormatProvider)StandardCulture);
                        bitNumber = Convert.ToInt32(variableNode.Attributes[BITNUMBER].Value, (IFormatProvider)StandardCulture);
                        isCodeVariable = Convert.ToBoolean(variableNode.Attributes[ISCODEVARIABLE].Value, (IFormatProvider)StandardCulture);
                        return new TriggerSourceInfo() { Code = code, SubCode = subCode, IsBitMeaning = isBitMeaning, BitNumber = bitNumber, IsVariableTrigger = true, IsCodeVariable = isCodeVariable };
                    }
                }
            }

            // Also returned when Triggers contains no Variable trigger.
            return new TriggerSourceInfo() { IsVariableTrigger = false };
        }

        #endregion IDataLoggerConfigurationStrategy Members

        #region Private

        /// <summary>
        /// get version of the ltr file
        /// </summary>
        /// <param name="rootElement">root xml element of ltr-file</param>
        /// <param name="schemaVersion">schema version</param>
        /// <returns>
        /// returns true, of version number is present, false otherwise
        /// </returns>
        private static bool RetrieveXmlElementSchemaVersion(XmlElement rootElement, ref string schemaVersion)
        {
            // Returns true only when an LtrSchema element with a Version attribute exists;
            // otherwise schemaVersion is left as passed in.
            XmlElement xmlSchema = rootElement[SCHEMA];
            if (xmlSchema != null && xmlSchema.HasAttribute(VERSION))
            {
                schemaVersion = xmlSchema.Attributes[VERSION].Value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// CreateRawCurvePointCollection will set the Raw CurvePointCollection for the channel
        /// <para>Get the curveX values, curveY values from xml, and creates RawCurvePointCollection for the channel
        /// </para>
        /// </summary>
        /// <param name="rootElement">xML root element</param>
        /// <param name="variableToUpdate">variable reference to the XML variable</param>
        private static void CreateRawCurvePointCollection(XmlElement rootElement, ref XmlVariable variableToUpdate)
        {
            // Record and its CurveData child must exist. The writer always writes CurveData,
            // leaving it empty when curves are not saved.
            XmlElement element = rootElement[RECORD][CURVEDATA];
            int channelNumber = variableToUpdate.ChannelNumber;

            // Entries are matched by inner text against the channel number formatted in en-US, for
            // example "3". Only the first match is used, and a channel without an entry keeps its
            // curve values untouched.
            foreach (XmlElement element1 in element)
            {
                if (element1.InnerText == Convert.ToString(channelNumber, (IFormatProvider)StandardCulture))
                {
                    string curveYValuesBase64 = element1.Attributes[CURVEYDATA].Value;
                    string curveXValuesBase64 = element1.Attributes[CURVEXVALUES].Value;
                    string curveQualityBase64 = null;
                    // Quality is optional, so files without it still load; the writer in this
                    // class always includes it.
                    if (element1.Attributes[CURVEQUALITY] != null)
                    {
                        curveQualityBase64 = element1.Attributes[CURVEQUALITY].Value;
                    }

                    byte[] curveYValues = null; ;
                    byte[] curveXValues = null;
                    byte[] curveQualityValues = null;

                    try
                    {
                        curveYValues = System.Convert.FromBase64String(curveYValuesBase64);
                        curveXValues = System.Convert.FromBase64String(curveXValuesBase64);

                        if (curveQualityBase64 != null)
                        {
                            curveQualityValues = System.Convert.FromBase64String(curveQualityBase64);
                        }
                    }
                    catch
                    {
                        // Any Base64 decoding failure is reported as an invalid file rather than a
                        // format error.
                        throw new StrategyException(Strings.InvalidFile);
                    }

                    variableToUpdate.UpdateCurveYValues(curveYValues);
                    variableToUpdate.UpdateCurveXValues(curveXValues);

                    if (curveQualityValues == null)
                    {
                        break;
                    }

                    variableToUpdate.UpdateCurveQualityValues(curveQualityValues);
                    break;
                }
            }
        }

        /// <summary>
        /// Set timingSpecification from xmlElement object
        /// <para>
        /// Load TimingSpecification of the selected file in specified variable of type ITimingSpecification
        /// </para>
        /// </summary>
        /// <param name="dataSet">IDataSet</param>
        /// <param name="xmlElementGDO">xmlElementGDO</param>
        private static void LoadTimingSpecification(IDataSet dataSet, XmlNode xmlElementGDO)
        {
            // Slot must carry SampleRate and TimeBase, which set the active timing.
            dataSet.TimingSpecifications.SampleRateMicroseconds = Utility.ParseToDouble(xmlElementGDO[SLOT].Attributes[SAMPLERATE].Value);
            dataSet.TimingSpecifications.TimeBaseMicroseconds = Utility.ParseToDouble(xmlElementGDO[SLOT].Attributes[TIMEBASE].Value);

            XmlElement recordElement = xmlElementGDO[RECORD];
            // Record is optional. It holds the timing the stored curves were recorded with, kept
            // apart from the active timing above.
            if (recordElement != null)
            {
                dataSet.TimingSpecifications.CurrentRecordData.SampleRateMicroseconds = Utility.ParseToDouble(recordElement.GetAttribute(SAMPLERATE));
                dataSet.TimingSpecifications.CurrentRecordData.TimeBaseMicroseconds = Utility.ParseToDouble(recordElement.GetAttribute(TIMEBASE));
            }

            dataSet.XScalePosition = Utility.ParseToDouble(xmlElementGDO[SLOT].GetAttribute(POSITIONX));
            if (xmlElementGDO[SLOT].HasAttribute(XSCALEACTUALRANGEMAX) && xmlElementGDO[SLOT].HasAttribute(XSCALEACTUALRANGEMIN))
            {
                dataSet.DataSetProperties.XScaleActualRangeMax = Utility.ParseToDouble(xmlElementGDO[SLOT].GetAttribute(XSCALEACTUALRANGEMAX));
                dataSet.DataSetProperties.XScaleActualRangeMin = Utility.ParseToDouble(xmlElementGDO[SLOT].GetAttribute(XSCALEACTUALRANGEMIN));
            }
            else
            {
                // When either range attribute is missing, -1 is stored for both.
                dataSet.DataSetProperties.XScaleActualRangeMax = -1;
                dataSet.DataSetProperties.XScaleActualRangeMin = -1;
            }

            return;
        }

        /// <summary>
        /// GetXmlRootElement
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <param name="rootElementGdo">reference to the root xml element</param>
        /// <returns>
        /// true xml root element is found, false otherwise
        /// </returns>
        /// <exception cref="StrategyException">Throws StrategyException if file not found</exception>
        private static bool GetXmlRootElement(string fileName, ref XmlElement rootElementGdo)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // A missing file throws FileNotFound before parsing. Any load or parse error is
            // rethrown as CouldNotLoadXml with the file name, and the original exception is
            // dropped.
            if (!File.Exists(fileName))
            {
                throw new StrategyException(Strings.FileNotFound);
            }

            try
            {
                xmlDocument.Load(fileName);
                // Indexing the document by name finds the root only when it is a Trend element.
                // Any other root gives null and a false result, which every caller turns into
                // FileWrong.
                rootElementGdo = xmlDocument[FileTypeName];
            }
            catch
            {
                throw new StrategyException(string.Format(CultureInfo.CurrentCulture, Strings.CouldNotLoadXml, fileName));
            }

            if (rootElementGdo != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>Get Configuration xml String depending in writeCurveValues, writes RawCurve data also alongwith configuration</summary>
        /// <param name="dataSet">
        /// contain the data set that describes the data in the online dataset file
        /// </param>
        /// <param name="deviceName">deviceName</param>
        /// <param name="devicePrefix">devicePrefix</param>
        /// <param name="writeCurveValues">
        /// Determines whether present curve data (in memory) should be saved or not
        /// </param>
        /// <param name="deviceIdentity">device identity</param>
        /// <returns>return the config content</returns>
        private static string WriteXMLString(IDataSet dataSet, string deviceName, string devicePrefix, bool writeCurveValues, IDeviceIdentity deviceIdentity)
        {
            // StringWriter reports UTF-16, so the XML declaration written by WriteStartDocument
            // names utf-16.
            StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture);
            XmlTextWriter xmlTextWriter = new XmlTextWriter(stringWriter)
            {
                Indentation = 4,
                Formatting = Formatting.Indented
            };

            // When loading, sections are found by element name, so their order here is free. What
            // must stay aligned is the order of entries inside Channels and Variables.
            xmlTextWriter.WriteStartDocument();
            WriteXmlStartSection(xmlTextWriter);

            xmlTextWriter.WriteStartElement(SCHEMA);
            // The schema version "3" is written to LtrSchema, separate from the "0.5" Version on
            // the root; ValidateConfiguration checks only the schema version.
            xmlTextWriter.WriteAttributeString(VERSION, LTR_SCHEMA_VERSION);
            xmlTextWriter.WriteEndElement();

            // deviceIdentity must not be null. Every saved file gets a DeviceIdentity element, so
            // version 3 files are checked by CheckDeviceIdentity.
            WriteXmlDeviceIdentitySection(xmlTextWriter, deviceIdentity);

            xmlTextWriter.WriteStartElement("Autoscaling");
            xmlTextWriter.WriteAttributeString("Enabled", dataSet.IsAutoScalingEnabled ? "True" : "False");
            xmlTextWriter.WriteEndElement();

            // Slot
            xmlTextWriter.WriteStartElement(SLOT);
            WriteXmlSlotSection(xmlTextWriter, dataSet);
            xmlTextWriter.WriteEndElement();

            // Channels
            xmlTextWriter.WriteStartElement(CHANNELS);
            WriteXmlChannelSection(xmlTextWriter, dataSet);
            xmlTextWriter.WriteEndElement();

            // Variables
            xmlTextWriter.WriteStartElement(VARIABLES);
            WriteXmlVariableSection(xmlTextWriter, dataSet);
            xmlTextWriter.WriteEndElement();

            // Triggers
            xmlTextWriter.WriteStartElement(TRIGGERS);
            WriteXmlTriggersSection(xmlTextWriter, dataSet);
            xmlTextWriter.WriteEndElement();

            // Rulers
            xmlTextWriter.WriteStartElement(RULERS);
            WriteXmlRulersSection(xmlTextWriter, dataSet);
            xmlTextWriter.WriteEndElement();

            // Zoom
            xmlTextWriter.WriteStartElement(ZOOM);
            WriteXmlZoomSection(xmlTextWriter, dataSet);
            xmlTextWriter.WriteEndElement();

            // Record is written even without curve data, because the loaders read DeviceName and
            // the CurveData child from it.
            WriteXmlDeviceSection(xmlTextWriter, dataSet, deviceName, devicePrefix, writeCurveValues);

            // Comment
            WriteXmlCommentSection(xmlTextWriter, dataSet);

            // End all
            xmlTextWriter.WriteEndElement();

            // The Trend root opened in WriteXmlStartSection is closed by the WriteEndElement just
            // before this.
            xmlTextWriter.WriteEndDocument();
            xmlTextWriter.Flush();
            xmlTextWriter.Close();
            return stringWriter.ToString();
        }

        /// <summary>
        /// WriteXmlStartSection
        /// </summary>
        /// <param name="xmlTextWriter">XmlTextWriter object</param>
        private static void WriteXmlStartSection(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(FileTypeName);
            xmlTextWriter.WriteAttributeString(VERSION, DataLoggerFileVersion);
        }

        /// <summary>
        /// WriteXmlSlotSection
        /// </summary>
        /// <param name="xmlTextWriter">stream to use when writing</param>
        /// <param name="dataSet">data set to save in xml format</param>
        private static void WriteXmlSlotSection(XmlTextWriter xmlTextWriter, IDataSet dataSet)
        {
            xmlTextWriter.WriteAttributeString(TIMEBASE, dataSet.TimingSpecifications.TimeBaseMicroseconds.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteAttributeString(SAMPLERATE, dataSet.TimingSpecifications.SampleRateMicroseconds.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteAttributeString(POSITIONX, dataSet.XScalePosition.ToString(CultureInfo.InvariantCulture));

            // Written only when true, because the loader treats the attribute's presence as true.
            if (dataSet.IsScaleTypeTime)
            {
                xmlTextWriter.WriteAttributeString(SCALETYPETIME, Convert.ToString(dataSet.IsScaleTypeTime, (IFormatProvider)StandardCulture));
            }

            // Both range values are always written, so -1 on load appears only for files that lack
            // them.
            xmlTextWriter.WriteAttributeString(XSCALEACTUALRANGEMAX, dataSet.DataSetProperties.XScaleActualRangeMax.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteAttributeString(XSCALEACTUALRANGEMIN, dataSet.DataSetProperties.XScaleActualRangeMin.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// WriteXmlChannelSection
        /// </summary>
        /// <param name="xmlTextWriter">stream to use when writing</param>
        /// <param name="dataSet">data set to save in xml format</param>
        private static void WriteXmlChannelSection(XmlTextWriter xmlTextWriter, IDataSet dataSet)
        {
            ReadOnlyCollection<IChannel> channels = dataSet.Channels.ToList();
            foreach (IChannel channel in channels)
            {
                WriteXmlChannel(xmlTextWriter, channel);
            }
        }

        /// <summary>
        /// WriteXmlChannel
        /// </summary>
        /// <param name="xmlTextWriter">stream to use when writing</param>
        /// <param name="channel">channel to save in xml format</param>
        private static void WriteXmlChannel(XmlTextWriter xmlTextWriter, IChannel channel)
        {
            xmlTextWriter.WriteStartElement(CHANNEL);
            // VariableReference holds only the address; the loader adds the position suffix
            // itself.
            WriteXmlChannelAdditionalInformation(xmlTextWriter, channel);
            xmlTextWriter.WriteAttributeString(VARIABLENAME, channel.Variable.DisplayName);
            xmlTextWriter.WriteAttributeString(INVERT, Convert.ToString(channel.CurveInverse, (IFormatProvider)StandardCulture));
            xmlTextWriter.WriteAttributeString(DIVISIONYINTERN, channel.DivYInternValue.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteAttributeString(POSITIONY, channel.YScalePosition.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteAttributeString(OFFSETYINTERN, channel.OffsetYInternValue.ToString(CultureInfo.InvariantCulture));
            // PositionX is always "0", and neither it nor VariableName is read back by the loaders
            // in this class.
            xmlTextWriter.WriteAttributeString(POSITIONX, "0");
            xmlTextWriter.WriteAttributeString(COLOR, Convert.ToString(channel.CurveColor.ToArgb(), (IFormatProvider)StandardCulture));
            xmlTextWriter.WriteAttributeString(VISIBLE, Convert.ToString(channel.Visible, (IFormatProvider)StandardCulture));

            // Write raw curve point actual range Max and min
            if (channel.ActualRangeMax != null)
            {
                // The Y range is written only as a pair, because the loader needs both values to
                // restore either.
                if (channel.ActualRangeMin != null)
                {
                    xmlTextWriter.WriteAttributeString(YSCALEACTUALRANGEMAX, Convert.ToString(channel.ActualRangeMax, (IFormatProvider)StandardCulture));
                    xmlTextWriter.WriteAttributeString(YSCALEACTUALRANGEMIN, Convert.ToString(channel.ActualRangeMin, (IFormatProvider)StandardCulture));
                }
            }

            // The channel number as text is the key for the CurveData entries and for trigger
            // channel lookups.
            xmlTextWriter.WriteString(Convert.ToString(channel.ChannelNumber, (IFormatProvider)StandardCulture));
            xmlTextWriter.WriteEndElement();
        }

        /// <summary>WriteXmlChannelAdditionalInformation</summary>
        /// <param name="xmlTextWriter">stream to use when writing</param>
        /// <param name="channel">channel to save additional info</param>
        private static void WriteXmlChannelAdditionalInformation(XmlTextWriter xmlTextWriter, IChannel channel)
        {
            IVariable variable = channel.Variable;
            // For example, Address1 5 and Address2 3 give "C5S3". These must be the same values
            // written as Address1 and Address2 in the Variable element, which the loader parses
            // into Code and SubCode.
            xmlTextWriter.WriteAttributeString(VariableReference, "C" + Convert.ToString(variable.VariableAddress.Address1, (IFormatProvider)StandardCulture) + "S" + Convert.ToString(variable.VariableAddress.Address2, (IFormatProvider)StandardCulture));
        }

        /// <summary>WriteXmlVariableSection</summary>
        /// <param name="xmlTextWriter">mainly the stream of data to 
        /// append the content</param>
        /// <param name="dataSet">
        /// Lanrovel.Engineering.DataLogger.Contracts.Model.DataModel.IDataSet
        /// </param>
        private static void WriteXmlVariableSection(XmlTextWriter xmlTextWriter, IDataSet dataSet)
        {
            // This walks the same channel list, in the same order, as WriteXmlChannelSection. One
            // Variable per Channel keeps the loader's count check and positional pairing intact.
            ReadOnlyCollection<IChannel> channels = dataSet.Channels.ToList();

            // For every channel, write its variablevalue
            foreach (var channel in channels)
            {
                WriteXmlVariable(xmlTextWriter, channel.Variable);
            }
        }

        /// <summary>
        /// WriteXmlVariable
        /// </summary>
        /// <param name="xmlTextWriter">Lanrovel.Engineering.DataLogger.Contracts.Model.DataModel.IDataSet</param>
        /// <param name="variable">Lanrovel.Engineering.DataLogger.Contracts.Model.DataModel.IVariable </param>
        private static void WriteXmlVariable(XmlWriter xmlTextWriter, IVariable variable)
        {
            xmlTextWriter.WriteStartElement(VARIABLE);
            xmlTextWriter.WriteAttributeString(USERLIMITHIGH, variable.UserMaxValue.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteAttributeString(USERLIMITLOW, variable.UserMinValue.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteAttributeString(USERUNITNAME, variable.UserUnit);
            // VariableAddress.Index is stored under the AddressFormat attribute.
            xmlTextWriter.WriteAttributeString(ADDRESSFORMAT, Convert.ToString(variable.VariableAddress.Index, (IFormatProvider)StandardCulture));
            xmlTextWriter.WriteAttributeString(ADDRESS1, Convert.ToString(variable.VariableAddress.Address1, (IFormatProvider)StandardCulture));
            xmlTextWriter.WriteAttributeString(ADDRESS2, Convert.ToString(variable.VariableAddress.Address2, (IFormatProvider)StandardCulture));
            xmlTextWriter.WriteAttributeString(ISBITMEANING, variable.IsBitMeaning.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteAttributeString(BITNUMBER, variable.BitNumber.ToString(CultureInfo.InvariantCulture));
            // Type.ToString() gives the full name, for example "System.Int32", which the loader
            // resolves with Type.GetType.
            xmlTextWriter.WriteAttributeString(DATATYPE, Convert.ToString(variable.SystemMappedDataType, (IFormatProvider)StandardCulture));
            xmlTextWriter.WriteAttributeString(LIMITHIGH, variable.DataTypeMaxValue.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteAttributeString(LIMITLOW, variable.DataTypeMinValue.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteAttributeString(AfterComma, variable.DefaultAfterComma.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteAttributeString(ISCODEVARIABLE, variable.IsCodeVariable.ToString(CultureInfo.InvariantCulture));
            // The display name is written as CDATA and read back through InnerText. XmlTextWriter
            // throws ArgumentException if the text contains "]]>".
            xmlTextWriter.WriteCData(variable.DisplayName);
            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// WriteXmlTriggersSection
        /// </summary>
        /// <param name="xmlTextWriter">
        /// contain the xml content
        /// </param>
        /// <param name="dataSet">Lanrovel.Engineering.DataLogger.Contracts.Model.DataModel.IDataSet</param>
        private static void WriteXmlTriggersSection(XmlTextWriter xmlTextWriter, IDataSet dataSet)
        {
            ITriggerSource triggerSource = null;
            // One Trigger element is written per TriggerSources entry. Its key goes in as inner
            // text, and the loader uses it as the channel index.
            foreach (KeyValuePair<byte, ITriggerSource> entry in dataSet.TriggerSpecifications.TriggerSources)
            {
                triggerSource = entry.Value;

                xmlTextWriter.WriteStartElement(TRIGGER);

                // previous used types (C84, E94O) are not supported anymore
                if (triggerSource.TriggerType == TriggerType.Channel)
                {
                    xmlTextWriter.WriteAttributeString(TRIGGERSOURCE, "Channel");
                    xmlTextWriter.WriteAttributeString(TRIGGERCHANNELNUMBER, Convert.ToString(triggerSource.ChannelNumber, (IFormatProvider)StandardCulture));
                    xmlTextWriter.WriteAttributeString(TRIGGERVALUEINTERN, Convert.ToString(triggerSource.TriggerValueIntern, (IFormatProvider)StandardCulture));
                    // Edges are stored as 0, 1 or 2 through GetInt and read back through GetEdge,
                    // so both maps must change together.
                    xmlTextWriter.WriteAttributeString(TRIGGEREDGE, Convert.ToString(GetInt(triggerSource.TriggerEdge), (IFormatProvider)StandardCulture));
                    xmlTextWriter.WriteAttributeString(TRIGGERDELAY, Convert.ToString(dataSet.TriggerSpecifications.TriggerDelay, (IFormatProvider)StandardCulture));
                }
                else if (triggerSource is Implementation.Strategies.TriggerSource.TriggerForced)
                {
                    xmlTextWriter.WriteAttributeString(TRIGGERSOURCE, TRIGGERSOURCEFORCE);
                    xmlTextWriter.WriteAttributeString(TRIGGERDELAY, Convert.ToString(dataSet.TriggerSpecifications.TriggerDelay, (IFormatProvider)StandardCulture));
                }
                else if (triggerSource.TriggerType == TriggerType.Variable)
                {
                    xmlTextWriter.WriteAttributeString(TRIGGERSOURCE, "Variable");
                    xmlTextWriter.WriteAttributeString(TRIGGERVALUEINTERN, Convert.ToString(triggerSource.TriggerValueIntern, (IFormatProvider)StandardCulture));
                    xmlTextWriter.WriteAttributeString(TRIGGEREDGE, Convert.ToString(GetInt(triggerSource.TriggerEdge), (IFormatProvider)StandardCulture));
                    xmlTextWriter.WriteAttributeString(TRIGGERDELAY, Convert.ToString(dataSet.TriggerSpecifications.TriggerDelay, (IFormatProvider)StandardCulture));
                    // The nested Variable element holds the address that CheckTriggerSourceType
                    // reads. LoadTimingTriggerSpecifications ignores it and uses the variable it
                    // is given.
                    xmlTextWriter.WriteStartElement(TRIGGERSOURCEVARIABLE);
                    xmlTextWriter.WriteAttributeString(ADDRESS1, Convert.ToString(triggerSource.Variable.VariableAddress.Address1, (IFormatProvider)StandardCulture));
                    xmlTextWriter.WriteAttributeString(ADDRESS2, Convert.ToString(triggerSource.Variable.VariableAddress.Address2, (IFormatProvider)StandardCulture));
                    xmlTextWriter.WriteAttributeString(ISBITMEANING, Convert.ToString(triggerSource.Variable.IsBitMeaning, (IFormatProvider)StandardCulture));
                    xmlTextWriter.WriteAttributeString(BITNUMBER, Convert.ToString(triggerSource.Variable.BitNumber, (IFormatProvider)StandardCulture));
                    xmlTextWriter.WriteAttributeString(ISCODEVARIABLE, Convert.ToString(triggerSource.Variable.IsCodeVariable, (IFormatProvider)StandardCulture));
                    xmlTextWriter.WriteEndElement();
                }

                xmlTextWriter.WriteString(Convert.ToString(entry.Key, (IFormatProvider)StandardCulture));
                xmlTextWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// WriteXmlRulersSection
        /// </summary>
        /// <param name="xmlTextWriter">contain the xml content</param>
        /// <param name="dataSet">collection of data items we need</param>
        private static void WriteXmlRulersSection(XmlTextWriter xmlTextWriter, IDataSet dataSet)
        {
            // The ruler is written first and the line second, because the loader reads them by
            // position, not by Index.
            xmlTextWriter.WriteStartElement(RULER);
            xmlTextWriter.WriteAttributeString(INDEX, "1");
            xmlTextWriter.WriteAttributeString(POSITION, dataSet.DataSetProperties.RulerTimeValue.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteEndElement();

            xmlTextWriter.WriteStartElement(RULER);
            xmlTextWriter.WriteAttributeString(INDEX, "2");
            xmlTextWriter.WriteAttributeString(POSITION, dataSet.DataSetProperties.LineTimeValue.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// WriteXmlZoomSection
        /// </summary>
        /// <param name="xmlTextWriter">mainly the stream of data to 
        /// append the content</param>
        /// <param name="dataSet">
        /// Lanrovel.Engineering.DataLogger.Contracts.Model.DataModel.IDataSet
        /// </param>
        private static void WriteXmlZoomSection(XmlTextWriter xmlTextWriter, IDataSet dataSet)
        {
            xmlTextWriter.WriteStartElement(POSITIONX);
            xmlTextWriter.WriteAttributeString(MINIMUM, dataSet.DataSetProperties.ZoomXMin.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteAttributeString(MAXIMUM, dataSet.DataSetProperties.ZoomXMax.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteEndElement();

            xmlTextWriter.WriteStartElement(POSITIONY);
            xmlTextWriter.WriteAttributeString(MINIMUM, dataSet.DataSetProperties.ZoomYMin.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteAttributeString(MAXIMUM, dataSet.DataSetProperties.ZoomYMax.ToString(CultureInfo.InvariantCulture));
            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// WriteXmlDeviceSection
        /// </summary>
        /// <param name="xmlTextWriter">
        /// XmlTextWriter object
        /// </param>
        /// <param name="dataSet">
        /// Lanrovel.Engineering.DataLogger.Contracts.Model.DataModel.IDataSet
        /// </param>
        /// <param name="deviceName">device name</param>
        /// <param name="devicePrefix">device prefix</param>
        /// <param name="writeCurveValues">writeCurveValues</param>
        private static void WriteXmlDeviceSection(XmlTextWriter xmlTextWriter, IDataSet dataSet, string deviceName, string devicePrefix, bool writeCurveValues)
        {
            xmlTextWriter.WriteStartElement(RECORD);
            xmlTextWriter.WriteAttributeString(SAMPLERATE, Convert.ToString(dataSet.TimingSpecifications.CurrentRecordData.SampleRateMicroseconds, (IFormatProvider)StandardCulture));
            xmlTextWriter.WriteAttributeString(TRIGGERPOSITIONPOINT, Convert.ToString(dataSet.TriggerSpecifications.TriggerDelayPoint, (IFormatProvider)StandardCulture));
            xmlTextWriter.WriteAttributeString(TIMEBASE, Convert.ToString(dataSet.TimingSpecifications.CurrentRecordData.TimeBaseMicroseconds, (IFormatProvider)StandardCulture));
            xmlTextWriter.WriteAttributeString(DEVICEPREFIX, devicePrefix);
            xmlTextWriter.WriteAttributeString(DEVICENAME, deviceName);

            // CurveData is always written, even if empty, because CreateRawCurvePointCollection
            // reads it unconditionally.
            xmlTextWriter.WriteStartElement(CURVEDATA);

            if (writeCurveValues)
            {
                ReadOnlyCollection<IChannel> channels = dataSet.Channels.ToList();
                foreach (IChannel channel in channels)
                {
                    GetXmlCurveValues(xmlTextWriter, channel, dataSet);
                }
            }

            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// <para>GetXmlCurveValues will get collection of CurvePointCollection from the channel,</para>
        /// <para>converts them from raw format to the curve point format and appends to the curve data xmlTextWriter
        /// </para>
        /// </summary>
        /// <param name="xmlTextWriter">
        /// contain the xml content
        /// </param>
        /// <param name="channel">
        /// channel object
        /// </param>
        /// <param name="dataSet">
        /// Lanrovel.Engineering.DataLogger.Contracts.Model.DataModel.IDataSet
        /// </param>
        /// <returns>true or false</returns>
        private static bool GetXmlCurveValues(XmlTextWriter xmlTextWriter, IChannel channel, IDataSet dataSet)
        {
            byte[] curveYValues = GetOriginalCurveYValuesByteArray(channel);
            byte[] curveXValues = GetOriginalCurveXValuesByteArray(channel, dataSet);
            byte[] curveQuality = GetCurveQuality(channel);

            // A channel without Y or X values gets no CurveData entry, so on load its curve values
            // are not restored. The caller here ignores the bool result.
            if (curveYValues == null || curveYValues.Length == 0 || curveXValues == null || curveXValues.Length == 0)
            {
                return false;
            }

            xmlTextWriter.WriteStartElement("Channel");
            xmlTextWriter.WriteStartAttribute(CURVEYDATA, string.Empty);
            xmlTextWriter.WriteBase64(curveYValues, 0, curveYValues.Length);
            xmlTextWriter.WriteEndAttribute();

            xmlTextWriter.WriteStartAttribute(CURVEXVALUES, string.Empty);
            xmlTextWriter.WriteBase64(curveXValues, 0, curveXValues.Length);
            xmlTextWriter.WriteEndAttribute();

            // Quality is always written, with one byte per point.
            xmlTextWriter.WriteStartAttribute(CURVEQUALITY, string.Empty);
            xmlTextWriter.WriteBase64(curveQuality, 0, curveQuality.Length);
            xmlTextWriter.WriteEndAttribute();

            xmlTextWriter.WriteString(Convert.ToString(channel.ChannelNumber, (IFormatProvider)StandardCulture));
            xmlTextWriter.WriteEndElement();
            return true;
        }

        /// <summary>
        /// Get curve quality values of a channel as byte[]
        /// </summary>
        /// <param name="channel">channel to get the value from</param>
        /// <returns>quality array</returns>
        private static byte[] GetCurveQuality(IChannel channel)
        {
            var qualities = new byte[channel.CurvePointCollection.Count];
            for (int i = 0; i < channel.CurvePointCollection.Count; ++i)
            {
                // Each point is stored as 1 when valid and 0 otherwise; three points with the
                // middle one invalid give the bytes 1, 0, 1.
                qualities[i] = channel.CurvePointCollection[i].ValueOk ? (byte)1 : (byte)0;
            }

            return qualities;
        }

        /// <summary>
        /// GetOriginalCurveXValuesByteArray will get array of object from the channel. object indicate a 
        /// double value, and converts the value to byte array
        /// </summary>
        /// <param name="channel">
        /// channel object
        /// </param>
        /// <param name="dataSet">
        /// Lanrovel.Engineering.DataLogger.Contracts.Model.DataModel.IDataSet
        /// </param>
        /// <returns>
        /// returns byte[]
        /// </returns>
        private static byte[] GetOriginalCurveXValuesByteArray(IChannel channel, IDataSet dataSet)
        {
            object[] xValueCollection = GetCurveXValues(channel);
            if (xValueCollection == null || xValueCollection.Length == 0)
            {
                return null;
            }

            int index = 0;
            byte[] originalCurvePointRawArray = null;
            int valueLenghtInMemory = 8;  // fixed to 8 bytes, because X values are always written as double or long
            // Each point takes eight bytes, so 3 points give 24 bytes.
            originalCurvePointRawArray = new byte[valueLenghtInMemory * xValueCollection.Length];
            foreach (object obj in xValueCollection)
            {
                // The encoding follows IsScaleTypeTime, which is also saved in Slot. BitConverter
                // uses the machine's byte order, which is little-endian on x86 and x64.
                if (dataSet.IsScaleTypeTime)
                {
                    Array.Copy(BitConverter.GetBytes(Convert.ToDouble(obj, (IFormatProvider)StandardCulture)), 0, originalCurvePointRawArray, index, valueLenghtInMemory);
                }
                else
                {
                     // Convert.ToInt64 rounds a double X value to the nearest integer, with halves
                     // going to even.
                     Array.Copy(BitConverter.GetBytes(Convert.ToInt64(obj, (IFormatProvider)StandardCulture)), 0, originalCurvePointRawArray, index, valueLenghtInMemory);
                }

                index = index + valueLenghtInMemory;
            }

            return originalCurvePointRawArray;
        }

        /// <summary>
        /// GetCurveXValues
        /// </summary>
        /// <param name="channel">
        /// channel  oject
        /// </param>
        /// <returns>
        /// returns object[]
        /// </returns>
        public static object[] GetCurveXValues(IChannel channel)
        {
            // Values are returned boxed as stored in the points, one slot per point. An empty
            // collection gives an empty array, not null.
            object[] curveXValue = new object[channel.CurvePointCollection.Count];
            for (int index = 0; index < channel.CurvePointCollection.Count; index++)
            {
                curveXValue[index] = channel.CurvePointCollection[index].ValueX;
            }

            return curveXValue;
        }

        /// <summary>
        /// <para>GetOriginalCurveYValuesByteArray will get collection of original CurveRaw data from the channel,</para>
        /// <para>converts them from byte array receiving the values stored into channel
        /// </para>
        /// </summary>
        /// <param name="channel">
        /// contains the channel data array
        /// </param>
        /// <returns>
        /// return byte[] array
        /// </returns>
        private static byte[] GetOriginalCurveYValuesByteArray(IChannel channel)
        {
            ReadOnlyCollection<object> yValueCollection = channel.GetOriginalCurveYValues;
            if (yValueCollection == null || yValueCollection.Count == 0)
            {
                return null;
            }

            int index = 0;
            byte[] originalCurvePointRawArray = null;
            // The Marshal size of the mapped type sets the bytes per value, except bool, which
            // takes one byte; for example, Int32 gives 4, so 100 points need 400 bytes.
            var valueLenghtInMemory = channel.Variable.SystemMappedDataType == typeof(bool) ? 1 : Marshal.SizeOf(channel.Variable.SystemMappedDataType);
            originalCurvePointRawArray = new byte[valueLenghtInMemory * yValueCollection.Count];
            foreach (object obj in yValueCollection)
            {
                // The type is tested on each element, but the sbyte branch converts the whole
                // collection and returns at once, so all elements must share one type.
                if (obj.GetType() == typeof(sbyte))
                {
                    return ConvertUnsignedByteToByteArray(yValueCollection);
                }
                else if (obj.GetType() == typeof(byte))
                {
                    // Byte and bool values take one byte each.
                    originalCurvePointRawArray[index] = Convert.ToByte(obj, (IFormatProvider)StandardCulture);
                    ++index;
                }
                else if (obj.GetType() == typeof(bool))
                {
                    originalCurvePointRawArray[index] = BitConverter.GetBytes(Convert.ToBoolean(obj))[0];
                    ++index;
                }
                else
                {
                    TypeCode channelTypeCode = TypeCode.Byte;
                    // The conversion follows the variable's mapped type, not the boxed value's
                    // type. For example, a boxed Int32 under a UInt16 variable is converted to
                    // UInt16, and out-of-range values throw OverflowException.
                    switch (Type.GetTypeCode(channel.Variable.SystemMappedDataType))
                    {
                        case TypeCode.Int16:
                            channelTypeCode = TypeCode.Int16;
                            break;
                        case TypeCode.Int32:
                            channelTypeCode = TypeCode.Int32;
                            break;
                        case TypeCode.Int64:
                            channelTypeCode = TypeCode.Int64;
                            break;
                        case TypeCode.UInt16:
                            channelTypeCode = TypeCode.UInt16;
                            break;
                        case TypeCode.UInt32:
                            channelTypeCode = TypeCode.UInt32;
                            break;
                        case TypeCode.UInt64:
                            channelTypeCode = TypeCode.UInt64;
                            break;
                        case TypeCode.Double:
                            channelTypeCode = TypeCode.Double;
                            break;
                        case TypeCode.Single:
                            channelTypeCode = TypeCode.Single;
                            break;
                    }

                    // Each copy takes exactly the Marshal size, which must equal the BitConverter
                    // length of the converted type (for example, 2 bytes for Int16), or Array.Copy
                    // throws.
                    switch (channelTypeCode)
                    {
                        case TypeCode.Double:
                            Array.Copy(BitConverter.GetBytes(Convert.ToDouble(obj, (IFormatProvider)StandardCulture)), 0, originalCurvePointRawArray, index, valueLenghtInMemory);
                            break;
                        case TypeCode.Single:
                            Array.Copy(BitConverter.GetBytes(Convert.ToSingle(obj, (IFormatProvider)StandardCulture)), 0, originalCurvePointRawArray, index, valueLenghtInMemory);
                            break;
                        case TypeCode.Int16:
                            Array.Copy(BitConverter.GetBytes(Convert.ToInt16(obj, (IFormatProvider)StandardCulture)), 0, originalCurvePointRawArray, index, valueLenghtInMemory);
                            break;
                        case TypeCode.Int32:
                            Array.Copy(BitConverter.GetBytes(Convert.ToInt32(obj, (IFormatProvider)StandardCulture)), 0, originalCurvePointRawArray, index, valueLenghtInMemory);
                            break;
                        case TypeCode.Int64:
                            Array.Copy(BitConverter.GetBytes(Convert.ToInt64(obj, (IFormatProvider)StandardCulture)), 0, originalCurvePointRawArray, index, valueLenghtInMemory);
                            break;
                        case TypeCode.UInt16:
                            Array.Copy(BitConverter.GetBytes(Convert.ToUInt16(obj, (IFormatProvider)StandardCulture)), 0, originalCurvePointRawArray, index, valueLenghtInMemory);
                            break;
                        case TypeCode.UInt32:
                            Array.Copy(BitConverter.GetBytes(Convert.ToUInt32(obj, (IFormatProvider)StandardCulture)), 0, originalCurvePointRawArray, index, valueLenghtInMemory);
                            break;
                        case TypeCode.UInt64:
                            Array.Copy(BitConverter.GetBytes(Convert.ToUInt64(obj, (IFormatProvider)StandardCulture)), 0, originalCurvePointRawArray, index, valueLenghtInMemory);
                            break;
                    }

                    index = index + valueLenghtInMemory;
                }
            }

            return originalCurvePointRawArray;
        }

        /// <summary>
        /// ConvertUnsignedByteToByteArray will convert sbyte data to byte array
        /// </summary>
        /// <param name="theSByteArray">contains its data</param>
        /// <returns>return the converted byte aarray</returns>
        private static byte[] ConvertUnsignedByteToByteArray(ReadOnlyCollection<object> theSByteArray)
        {
            int arrayLength = theSByteArray.Count;
            byte tempValue;
            byte[] tempByteArray = new byte[arrayLength];
            for (int i = 0; i < arrayLength; i++)
            {
                // This reinterprets the two's-complement bits: -1 becomes 255, -128 becomes 128,
                // and 5 stays 5. Each element must be a boxed sbyte, or unboxing throws
                // InvalidCastException.
                tempValue = (byte)((sbyte)theSByteArray[i]);
                tempByteArray[i] = tempValue;
            }

            return tempByteArray;
        }

        /// <summary>Write the Comment element with the user comment as text</summary>
        /// <param name="xmlTextWriter">
        /// XmlTextWriter object
        /// </param>
        /// <param name="dataSet">
        /// Lanrovel.Engineering.DataLogger.Contracts.Model.DataModel.IDataSet
        /// </param>
        private static void WriteXmlCommentSection(XmlTextWriter xmlTextWriter, IDataSet dataSet)
        {
            string userComment = dataSet.Comment;

            if (String.IsNullOrEmpty(userComment))
            {
                userComment = ""; //// to remove the <Comment /> for cases where user comment is null
            }

            xmlTextWriter.WriteStartElement(COMMENT);
            xmlTextWriter.WriteString(userComment);
            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Get en-US culture info for writing files
        /// </summary>
        /// <returns>en-US Culture</returns>
        private static CultureInfo StandardCulture
        {
            get
            {
                // en-US and the invariant culture used elsewhere in this class both use "." as the
                // decimal separator, so files read the same whatever the system culture is.
                // GetCultureInfo returns a cached, read-only instance.
                return CultureInfo.GetCultureInfo("en-US");
            }
        }

        /// <summary>
        /// Returns Int value of triggerEdge enum
        /// </summary>
        /// <param name="triggerEdge">TriggerEdge</param>
        /// <returns>Returns Int</returns>
        private static int GetInt(TriggerEdge triggerEdge)
        {
            // An edge outside the three listed cases is stored as 0, which reads back as Positive.
            int returnValue = 0;

            switch (triggerEdge)
            {
                case TriggerEdge.Positive:
                    {
                        returnValue = 0;
                        break;
                    }

                case TriggerEdge.Negative:
                    {
                        returnValue = 1;
                        break;
                    }

                case TriggerEdge.Both:
                    {
                        returnValue = 2;
                        break;
                    }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns Edge from int value
        /// </summary>
        /// <param name="triggerEdge">integer value</param>
        /// <returns>Returns TriggerEdge</returns>
        private static TriggerEdge GetEdge(int triggerEdge)
        {
            // Any number other than 0, 1 or 2 falls back to Positive.
            TriggerEdge returnValue = TriggerEdge.Positive;
            switch (triggerEdge)
            {
                case 0:
                    {
                        returnValue = TriggerEdge.Positive;
                        break;
                    }

                case 1:
                    {
                        returnValue = TriggerEdge.Negative;
                        break;
                    }

                case 2:
                    {
                        returnValue = TriggerEdge.Both;
                        break;
                    }
            }

            return returnValue;
        }

        /// <summary>
        /// Write XML Section for Device Identity
        /// </summary>
        /// <param name="xmlTextWriter">XML Text Writer</param>
        /// <param name="deviceIdentity">Device Identity</param>
        private static void WriteXmlDeviceIdentitySection(XmlTextWriter xmlTextWriter, IDeviceIdentity deviceIdentity)
        {
            xmlTextWriter.WriteStartElement(DEVICEIDENTITY);
            xmlTextWriter.WriteAttributeString(HARDWARETYPE, deviceIdentity.HardwareType);
            xmlTextWriter.WriteAttributeString(FIRMWAREVERSION, deviceIdentity.FirmwareVersion);

            // One ModuleIdentity child is written per module, and CheckDeviceIdentity requires
            // each of them to be present on the connected device.
            foreach (IModuleIdentity moduleIdentity in deviceIdentity.ModuleIdentities)
            {
                xmlTextWriter.WriteStartElement(MODULEIDENTITY);
                xmlTextWriter.WriteAttributeString(HARDWARETYPE, moduleIdentity.HardwareType);
                xmlTextWriter.WriteEndElement();
            }

            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Check for equality of both Identities
        /// </summary>
        /// <param name="rootElement">xmlFile</param>
        /// <param name="deviceIdentity">Device Identity to be checked</param>
        /// <returns>returns true on match</returns>
        private static bool CheckDeviceIdentity(XmlElement rootElement, IDeviceIdentity deviceIdentity)
        {
            // Files without DeviceIdentity match only when their AssembledType Id equals the
            // device's PdbId.
            if (rootElement[DEVICEIDENTITY] == null)
            {
                if (rootElement[AssembledType] != null && rootElement[AssembledType].HasAttribute(AssembledId) && rootElement[AssembledType].Attributes[AssembledId].Value.Equals(deviceIdentity.PdbId))
                {
                    return true;
                }

                return false;
            }

            // An empty hardware type or firmware version on the connected device skips that
            // comparison. Comparisons are ordinal and case-sensitive.
            if (!string.IsNullOrEmpty(deviceIdentity.HardwareType))
            {
                if (!rootElement[DEVICEIDENTITY].HasAttribute(HARDWARETYPE) || !rootElement[DEVICEIDENTITY].Attributes[HARDWARETYPE].Value.Equals(deviceIdentity.HardwareType))
                {
                    return false;
                }
            }

            if (!string.IsNullOrEmpty(deviceIdentity.FirmwareVersion))
            {
                if (!rootElement[DEVICEIDENTITY].HasAttribute(FIRMWAREVERSION) || !rootElement[DEVICEIDENTITY].Attributes[FIRMWAREVERSION].Value.Equals(deviceIdentity.FirmwareVersion))
                {
                    return false;
                }
            }

            // The module check runs one way: every module in the file must be on the device, but
            // extra device modules are allowed. A device without modules skips the check, whatever
            // the file lists.
            if (deviceIdentity.ModuleIdentities != null && deviceIdentity.ModuleIdentities.Count > 0)
            {
                if (!rootElement[DEVICEIDENTITY].HasChildNodes)
                {
                    return false;
                }

                foreach (XmlElement childElement in rootElement[DEVICEIDENTITY].ChildNodes)
                {
                    if (!childElement.HasAttribute(HARDWARETYPE) || !deviceIdentity.ContainsModule(childElement.Attributes[HARDWARETYPE].Value))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        #endregion
    }
}
