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
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;
using Lanrovel.Engineering.DataLogger.Contracts.Strategies;
using Lanrovel.Datalogger.Implementation.Strategies.TriggerSource;

namespace Lanrovel.Datalogger.Implementation.Strategies
{
    /// <summary>
    /// This class implements the IDataLoggerConfigurationStrategy functionality for Datalogger configuration data.
    /// </summary>
    public class DataloggerConfigurationStrategy : ConfigurationStrategy, IDataLoggerConfigurationStrategy
    {
        #region Private Constants

        /// <summary>
        /// Product Series Identification.
        /// </summary>
        private const string ProductSeries = "E84";

        /// <summary>
        /// Root File Type Name.
        /// </summary>
        private const string FileTypeName = "Trend";

        /// <summary>
        /// LTR Schema Version Attribute
        /// </summary>
        private const string VERSION = "Version";

        /// <summary>
        /// LTR Schema Element
        /// </summary>
        private const string SCHEMA = "LtrSchema";

        /// <summary>
        /// LTR Schema AssembledType
        /// </summary>
        private const string AssembledType = "AssembledType";

        /// <summary>
        /// LTR Schema Device AssembledID
        /// </summary>
        private const string AssembledId = "Id";

        /// <summary>
        /// LTR Schema Version One
        /// </summary>
        private const string LtrVersion1 = "1";

        /// <summary>
        /// LTR Schema Version Two, DeviceIdentity and ModuleIdentity Element
        /// </summary>
        private const string LtrVersion2 = "2";

        /// <summary>
        /// LTR Schema Version Three
        /// </summary>
        private const string LtrVersion3 = "3";

        /// <summary>
        /// Slot Element.
        /// </summary>
        private const string SLOT = "Slot";

        /// <summary>
        /// Time Base Attribute.
        /// </summary>
        private const string TIMEBASE = "TimeBase";

        /// <summary>
        /// Sample Rate Attribute.
        /// </summary>
        private const string SAMPLERATE = "SampleRate";

        /// <summary>
        /// Y Position Attribute.
        /// </summary>
        private const string POSITIONY = "PositionY";

        /// <summary>
        /// X Position Attribute.
        /// </summary>
        private const string POSITIONX = "PositionX";

        /// <summary>
        /// Scale Type Time Attribute.
        /// </summary>
        private const string SCALETYPETIME = "ScaleTypeTime";

        /// <summary>
        /// Channels Element.
        /// </summary>
        private const string CHANNELS = "Channels";

        /// <summary>
        /// Channel Element.
        /// </summary>
        private const string CHANNEL = "Channel";

        /// <summary>
        /// Variable Reference Attribute.
        /// </summary>
        private const string VariableReference = "VariableReference";

        /// <summary>
        /// Variable Name Attribute.
        /// </summary>
        private const string VARIABLENAME = "VariableName";

        /// <summary>
        /// Curve Invert Attribute.
        /// </summary>
        private const string INVERT = "Invert";

        /// <summary>
        /// Curve Internal Factor Attribute.
        /// </summary>
        private const string DIVISIONYINTERN = "DivisionYIntern";

        /// <summary>
        /// Curve Internal Offset Attribute.
        /// </summary>
        private const string OFFSETYINTERN = "OffsetYIntern";

        /// <summary>
        /// Curve Color Attribute.
        /// </summary>
        private const string COLOR = "Color";

        /// <summary>
        /// Curve Visiable Attribute.
        /// </summary>
        private const string VISIBLE = "Visible";

        /// <summary>
        /// Variables Element.
        /// </summary>
        private const string VARIABLES = "Variables";

        /// <summary>
        /// Variable Element.
        /// </summary>
        private const string VARIABLE = "Variable";

        /// <summary>
        /// Limit High Attribute.
        /// </summary>
        private const string USERLIMITHIGH = "UserLimitHigh";

        /// <summary>
        /// Limit Low Attribute.
        /// </summary>
        private const string USERLIMITLOW = "UserLimitLow";

        /// <summary>
        /// DataType maximum Attribute.
        /// </summary>
        private const string LIMITHIGH = "LimitHigh";

        /// <summary>
        /// DataType minimum Attribute.
        /// </summary>
        private const string LIMITLOW = "LimitLow";

        /// <summary>
        /// Unit Name Attribute.
        /// </summary>
        private const string USERUNITNAME = "UserUnitName";

        /// <summary>
        /// After Comma Attribute.
        /// </summary>
        private const string AfterComma = "AfterComma";

        /// <summary>
        /// Address Format Attribute.
        /// </summary>
        private const string ADDRESSFORMAT = "AddressFormat";

        /// <summary>
        /// Is Bit Meaning Flag.
        /// </summary>
        private const string ISBITMEANING = "IsBitMeaning";

        /// <summary>
        /// Bit Number Attribute.
        /// </summary>
        private const string BITNUMBER = "BitNumber";

        /// <summary>
        /// Variable Address One. eg. 24313
        /// </summary>
        private const string ADDRESS1 = "Address1";

        /// <summary>
        /// Variable Address Two. eg. 0
        /// </summary>
        private const string ADDRESS2 = "Address2";

        /// <summary>
        /// Sample Context Attribute.
        /// </summary>
        private const string USERSAMPLECONTEXT = "UserSampleContext";

        /// <summary>
        /// Hardware Index Attribute.
        /// </summary>
        private const string HARDWAREINDEX = "HardwareIndex";

        /// <summary>
        /// DataType Attribute.
        /// </summary>
        private const string DATATYPE = "Datatype";

        /// <summary>
        /// Triggers Element.
        /// </summary>
        private const string TRIGGERS = "Triggers";

        /// <summary>
        /// Global Trigger Condition.
        /// </summary>
        private const string GLOBALTRIGGERCONDITION = "GlobalTriggerCondition";

        /// <summary>
        /// Trigger Element.
        /// </summary>
        private const string TRIGGER = "Trigger";

        /// <summary>
        /// Record ID Attribute.
        /// </summary>
        private const string MEASUREMENTID = "RecordID";

        /// <summary>
        /// Trigger Channel Number Attribute.
        /// </summary>
        private const string TRIGGERCHANNELNUMBER = "TriggerChannelNumber";

        /// <summary>
        /// Trigger Source Attribute.
        /// </summary>
        private const string TRIGGERSOURCE = "TriggerSource";

        /// <summary>
        /// Trigger Source Channel.
        /// </summary>
        private const string TRIGGERSOURCECHANNEL = "Channel";

        /// <summary>
        /// Trigger Source Variable.
        /// </summary>
        private const string TRIGGERSOURCEVARIABLE = "Variable";

        /// <summary>
        /// Trigger Source Force.
        /// </summary>
        private const string TRIGGERSOURCEFORCE = "Force";

        /// <summary>
        /// Trigger Source System.
        /// </summary>
        private const string TRIGGERSOURCESYSTEM = "System";

        /// <summary>
        /// Trigger Value Factor Attribute.
        /// </summary>
        private const string TRIGGERVALUEINTERN = "TriggerValueIntern";

        /// <summary>
        /// Trigger Edge Attribute.
        /// </summary>
        private const string TRIGGEREDGE = "TriggerEdge";

        /// <summary>
        /// Trigger Delay Attribute.
        /// </summary>
        private const string TRIGGERDELAY = "TriggerDelay";

        /// <summary>
        /// Event Type Attribute.
        /// </summary>
        private const string EVENTTYPE = "EventType";

        /// <summary>
        /// Rulers Element
        /// </summary>
        private const string RULERS = "Rulers";

        /// <summary>
        /// Ruler Element
        /// </summary>
        private const string RULER = "Ruler";

        /// <summary>
        /// Position Attribute
        /// </summary>
        private const string POSITION = "Position";

        /// <summary>
        /// Position X Min
        /// </summary>
        private const string PositionXMin = "PositionXMin";

        /// <summary>
        /// Position X Max
        /// </summary>
        private const string PositionXMax = "PositionXMax";

        /// <summary>
        /// Position Y Min
        /// </summary>
        private const string PositionYMin = "PositionYMin";

        /// <summary>
        /// Position Y Max
        /// </summary>
        private const string PositionYMax = "PositionYMax";

        /// <summary>
        /// Zoom Element
        /// </summary>
        private const string ZOOM = "Zoom";

        /// <summary>
        /// Index Attribute
        /// </summary>
        private const string INDEX = "Index";

        /// <summary>
        /// Comment Element
        /// </summary>
        private const string COMMENT = "Comment";

        /// <summary>
        /// Minimum Attribute
        /// </summary>
        private const string MINIMUM = "Min";

        /// <summary>
        /// Maximum Attribute
        /// </summary>
        private const string MAXIMUM = "Max";

        /// <summary>
        /// Trigger Delay Attribute.
        /// </summary>
        private const string TRIGGERPOSITIONPOINT = "TriggerPositionPoint";

        /// <summary>
        /// Record Element.
        /// </summary>
        private const string RECORD = "Record";

        /// <summary>
        /// Device Prefix Attribute.
        /// </summary>
        private const string DEVICEPREFIX = "DevicePrefix";

        /// <summary>
        /// Device Name Attribute.
        /// </summary>
        private const string DEVICENAME = "DeviceName";

        /// <summary>
        /// Curve Data Element.
        /// </summary>
        private const string CURVEDATA = "CurveData";

        /// <summary>
        /// Curve Y Axis Data Attribute.
        /// </summary>
        private const string CURVEYDATA = "CurveYData";

        /// <summary>
        /// Curve X Axis Data Attribute.
        /// </summary>
        private const string CURVEXVALUES = "XValues";

        /// <summary>
        /// Curve Flags Data Attribute.
        /// </summary>
        private const string CURVEQUALITY = "Quality";

        /// <summary>
        /// TimeBase in Microseconds
        /// </summary>
        private const double recordTimeBASEMicroseconds = 0;

        /// <summary>
        /// SampleRate in Microseconds
        /// </summary>
        private const double recordSampleRateMicroseconds = 0;

        /// <summary>
        /// XScaleActualRangeMax Attribute.
        /// </summary>
        private const string XSCALEACTUALRANGEMAX = "XScaleActualRangeMax";

        /// <summary>
        /// XScaleActualRangeMin Attribute.
        /// </summary>
        private const string XSCALEACTUALRANGEMIN = "XScaleActualRangeMin";

        /// <summary>
        /// YScaleActualRangeMax Attribute.
        /// </summary>
        private const string YSCALEACTUALRANGEMAX = "YScaleActualRangeMax";

        /// <summary>
        /// YScaleActualRangeMin Attribute.
        /// </summary>
        private const string YSCALEACTUALRANGEMIN = "YScaleActualRangeMin";

        /// <summary>
        /// Device Identity Element
        /// </summary>
        private const string DEVICEIDENTITY = "DeviceIdentity";

        /// <summary>
        /// Module Identity Element
        /// </summary>
        private const string MODULEIDENTITY = "ModuleIdentity";

        /// <summary>
        /// HardwareType Attribute.
        /// </summary>
        private const string HARDWARETYPE = "HardwareType";

        /// <summary>
        /// FirmwareVersion Attribute.
        /// </summary>
        private const string FIRMWAREVERSION = "FirmwareVersion";

        /// <summary>
        /// Is Code Variable.
        /// </summary>
        private const string ISCODEVARIABLE = "IsCodeVariable";

        /// <summary>
        /// DataLogger File Version.
        /// </summary>
        private const string DataLoggerFileVersion = "0.5";

        /// <summary>
        /// LTR file schema version
        /// </summary>
        private const string LTR_SCHEMA_VERSION = "3";

        #endregion Private Constants

        #region Interface Functions

        /// <summary>
        /// Creates the Data Set Configuration File as a Xml string using the specified data set.
        /// </summary>
        /// <param name="onlineDataSet">A data set.</param>
        /// <param name="deviceName">Connected device name.</param>
        /// <param name="devicePrefix">Device Prefix (eg: GDC1x).</param>
        /// <param name="deviceConnectionStatus">Device connection status.</param>
        /// <param name="saveCurveData">Indicates whether curve values to be saved or not</param>
        /// <param name="deviceIdentity">The device product identity.</param>
        /// <returns>A string containing data logger configuration details.</returns>
        public string CreateDataSetConfiguration(IDataSet onlineDataSet, string deviceName, string devicePrefix, bool deviceConnectionStatus, bool saveCurveData, IDeviceIdentity deviceIdentity)
        {
            // deviceConnectionStatus is not part of the written file.
            return WriteXMLString(onlineDataSet, deviceName, devicePrefix, saveCurveData, deviceIdentity);
        }

        /// <summary>
        /// Get Variables from given configuration file.
        /// </summary>
        /// <param name="configurationFilePath">Configuration file path.</param>
        /// <param name="dataSet">Data Set.</param>
        /// <returns>List of variables.</returns>
        public ReadOnlyCollection<XmlVariable> GetXmlVariableFromConfiguration(string configurationFilePath, IDataSet dataSet)
        {
            // All readers load the file afresh, so each call sees the current contents on disk.
            XmlElement rootElementGdo = null;
            List<XmlVariable> listOfVariable = new List<XmlVariable>();
            Hashtable hashVariable = new Hashtable();

            ////Extract Values from File.
            if (!GetXmlRootElement(configurationFilePath, ref rootElementGdo))
            {
                // A file whose root is not Trend is reported as the wrong file before any section
                // is read.
                throw new StrategyException(Strings.FileWrong);
            }

            if (rootElementGdo != null)
            {
                // Create Device Identity
                DeviceIdentity deviceIdentity = null;
                // Newer files name the device through DeviceIdentity with module children. Files
                // without it but with an AssembledType element build the identity from the id
                // alone. Otherwise deviceIdentity stays null for every variable.
                if (rootElementGdo[DEVICEIDENTITY] != null)
                {
                    deviceIdentity = new DeviceIdentity(rootElementGdo[DEVICEIDENTITY].Attributes[HARDWARETYPE].Value, rootElementGdo[DEVICEIDENTITY].Attributes[FIRMWAREVERSION].Value);
                    if (rootElementGdo[DEVICEIDENTITY].HasChildNodes)
                    {
                        foreach (XmlElement moduleIdentity in rootElementGdo[DEVICEIDENTITY].ChildNodes)
                        {
                            ModuleIdentity module = new ModuleIdentity();
                            module.HardwareType = moduleIdentity.Attributes[HARDWARETYPE].Value;
                            deviceIdentity.AddModuleIdentity(module);
                        }
                    }
                }
                else if (rootElementGdo[AssembledType] != null)
                {
                    deviceIdentity = new DeviceIdentity(rootElementGdo[AssembledType].Attributes[AssembledId].Value);
                }

                // The Record element and its DeviceName attribute are required. A file without
                // them fails here with a null reference.
                string deviceName = rootElementGdo[RECORD].Attributes[DEVICENAME].Value;
                ////Comment section
                XmlElement comment = rootElementGdo[COMMENT];
                if (comment != null)
                {
                    dataSet.Comment = Convert.ToString(comment.InnerText, StandardCulture);
                }

                // Only the attribute's presence counts, not its value. The writer emits
                // ScaleTypeTime only when it is true.
                if (rootElementGdo[SLOT].HasAttribute(SCALETYPETIME))
                {
                    dataSet.IsScaleTypeTime = true;
                }
                else
                {
                    dataSet.IsScaleTypeTime = false;
                }

                int count = 0;

                // Variables section.
                foreach (XmlElement variableXMLNode in rootElementGdo[VARIABLES].ChildNodes)
                {
                    XmlVariable xmlVariable = new XmlVariable();


                    xmlVariable.DisplayName = Convert.ToString(variableXMLNode.InnerText, StandardCulture);

                    xmlVariable.DeviceName = deviceName;
                    // Limits are parsed through Utility.ParseToDouble, matching the en-US text the
                    // writer produces.
                    xmlVariable.UserMaxValue = Utility.ParseToDouble(variableXMLNode.Attributes[USERLIMITHIGH].Value);
                    xmlVariable.UserMinValue = Utility.ParseToDouble(variableXMLNode.Attributes[USERLIMITLOW].Value);
                    xmlVariable.UserUnit = Convert.ToString(variableXMLNode.Attributes[USERUNITNAME].Value, StandardCulture);

                    // AfterComma is the number of decimal places and must be an integer.
                    xmlVariable.DefaultAfterComma = Convert.ToInt32(variableXMLNode.Attributes[AfterComma].Value, StandardCulture);
                    string type = Convert.ToString(variableXMLNode.Attributes[DATATYPE].Value, StandardCulture);

                    // The type name is resolved case-insensitively and throws if it cannot be
                    // found. The writer stores it with Convert.ToString of the Type, which yields
                    // its full name, for example "System.Int32".
                    xmlVariable.SystemMappedDataType = Type.GetType(type, true, true);

                    xmlVariable.AddressFormat = Convert.ToInt32(variableXMLNode.Attributes[ADDRESSFORMAT].Value, StandardCulture);

                    xmlVariable.Code = Convert.ToInt32(variableXMLNode.Attributes[ADDRESS1].Value, StandardCulture);
                    // Address2 is read as unsigned, so a negative value in the file fails to load.
                    xmlVariable.SubCode = Convert.ToUInt32(variableXMLNode.Attributes[ADDRESS2].Value, StandardCulture);

                    xmlVariable.DataTypeMinValue = Utility.ParseToDouble(variableXMLNode.Attributes[LIMITLOW].Value);
                    xmlVariable.DataTypeMaxValue = Utility.ParseToDouble(variableXMLNode.Attributes[LIMITHIGH].Value);

                    // The bit meaning is read only when both attributes exist. Otherwise the
                    // defaults of XmlVariable remain.
                    if (variableXMLNode.Attributes[ISBITMEANING] != null & variableXMLNode.Attributes[BITNUMBER] != null)
                    {
                        xmlVariable.IsBitMeaning = Convert.ToBoolean(variableXMLNode.Attributes[ISBITMEANING].Value, StandardCulture);
                        xmlVariable.BitNumber = Convert.ToInt32(variableXMLNode.Attributes[BITNUMBER].Value, StandardCulture);
                    }

                    // Files written before this attribute existed are taken to hold code
                    // variables.
                    if (variableXMLNode.Attributes[ISCODEVARIABLE] != null)
                    {
                        xmlVariable.IsCodeVariable = Convert.ToBoolean(variableXMLNode.Attributes[ISCODEVARIABLE].Value, StandardCulture);
                    }
                    else
                    {
                        // Default value for versions below 2.0
                        xmlVariable.IsCodeVariable = true;
                    }


                    // Creates xmlVariable device identity.
                    xmlVariable.DeviceIdentity = deviceIdentity;

                    // Add each xml variable to hashtable (use unique combination of code,subCode and count as key)
                    hashVariable.Add("C" + xmlVariable.Code.ToString() + "S" + xmlVariable.SubCode.ToString() + "_" + count.ToString(CultureInfo.InvariantCulture), xmlVariable);

                    count++;
                    listOfVariable.Add(xmlVariable);
                }

                // To Check if the variable is deleted in the variable browser
                if (hashVariable.Count > 0)
                {
                    // Each saved variable was written for exactly one channel. A file whose
                    // channel and variable counts differ cannot be paired by position, so it is
                    // rejected as invalid.
                    int channelCount = rootElementGdo[CHANNELS].ChildNodes.Count;

                    if (hashVariable.Count != channelCount)
                    {
                        throw new StrategyException(Strings.InvalidFile);
                    }
                }

                count = 0;

                // Channel section.
                foreach (XmlElement channelXmlNode in rootElementGdo[CHANNELS].ChildNodes)
                {
                    string reference = Convert.ToString((channelXmlNode.Attributes[VariableReference].Value), StandardCulture);
                    // The lookup pairs the n-th channel with the n-th variable by position. This
                    // works only because the writer emits both the Channels and the Variables
                    // sections by iterating the same dataSet.Channels.ToList() order.
                    XmlVariable xmlVariableToUpdate = (XmlVariable)hashVariable[reference + "_" + count.ToString(CultureInfo.InvariantCulture)];

                    if (xmlVariableToUpdate != null)
                    {
                        // The channel number is the element text and must fit in Int16.
                        xmlVariableToUpdate.ChannelNumber = Convert.ToInt16(channelXmlNode.InnerText, StandardCulture);
                        xmlVariableToUpdate.CurveInverse = Convert.ToBoolean(channelXmlNode.Attributes[INVERT].Value, StandardCulture);

                        xmlVariableToUpdate.Visible = Convert.ToBoolean(channelXmlNode.Attributes[VISIBLE].Value, StandardCulture);
                        // The color is stored as a signed 32-bit ARGB integer, which round-trips
                        // through ToArgb and FromArgb. For example, opaque red is -65536.
                        xmlVariableToUpdate.CurveColor = Color.FromArgb(Convert.ToInt32(channelXmlNode.Attributes[COLOR].Value, StandardCulture));
                        xmlVariableToUpdate.DivYInternValue = Utility.ParseToDouble(channelXmlNode.Attributes[DIVISIONYINTERN].Value);
                        xmlVariableToUpdate.OffsetYInternValue = Utility.ParseToDouble(channelXmlNode.Attributes[OFFSETYINTERN].Value);
                        xmlVariableToUpdate.YScalePosition = Utility.ParseToDouble(channelXmlNode.Attributes[POSITIONY].Value);

                        // Both range attributes must be present for either to be used. Otherwise
                        // the range is cleared to null, the same condition under which the writer
                        // omits them.
                        if (channelXmlNode.HasAttribute(YSCALEACTUALRANGEMAX) && channelXmlNode.HasAttribute(YSCALEACTUALRANGEMIN))
                        {
                            xmlVariableToUpdate.ActualRangeMax = Utility.ParseToDouble(channelXmlNode.Attributes[YSCALEACTUALRANGEMAX].Value);
                            xmlVariableToUpdate.ActualRangeMin = Utility.ParseToDouble(channelXmlNode.Attributes[YSCALEACTUALRANGEMIN].Value);
                        }
                        else
                        {
                            xmlVariableToUpdate.ActualRangeMax = null;
                            xmlVariableToUpdate.ActualRangeMin = null;
                        }

                        // Curve data is attached only to variables matched to a channel, after
                        // ChannelNumber has been set, because the lookup goes by that number.
                        CreateRawCurvePointCollection(rootElementGdo, ref xmlVariableToUpdate);
                    }
                    else
                    {
                        // If the channel's reference does not match the variable at the same
                        // position, the variable holding that position suffix is found and marked
                        // as discarded instead of being filled with channel data.
                        ICollection key = hashVariable.Keys;
                        string refkey = string.Empty;
                        foreach (object k in key)
                        {
                            if (Convert.ToString(k, StandardCulture).EndsWith("_" + count.ToString(StandardCulture), StringComparison.Ordinal))
                            {
                                refkey = Convert.ToString(k, StandardCulture);
                                break;
                            }
                        }

                        ((XmlVariable)hashVariable[refkey]).IsDiscardedChannel = true;
                    }

                    count++;
                }
                // The list keeps the Variables section order, discarded entries included, and
                // callers check IsDiscardedChannel.
                return listOfVariable.AsReadOnly();
            }

            // This point is reached only if the root element is null, which GetXmlRootElement
            // already turns into an exception.
            return null;
        }

        /// <summary>
        /// Loads only the timing and trigger specifications from given file.
        /// </summary>
        /// <param name="configurationFilePath">Configuration file path.</param>
        /// <param name="dataSet">Data set.</param>
        /// <param name="variable">Trigger edge variable.</param>
        /// <returns>Returns whether trigger is variable trigger or not.</returns>
        public ErrorInfo LoadTimingTriggerSpecifications(string configurationFilePath, IDataSet dataSet, IVariable variable)
        {
            XmlElement rootElementGdo = null;
            ErrorInfo returnValue = ErrorInfo.NoError;

            if (!GetXmlRootElement(configurationFilePath, ref rootElementGdo))
            {
                throw new StrategyException(Strings.FileWrong);
            }

            if (rootElementGdo != null)
            {
                // Timing is loaded first because a negative trigger delay below is scaled by the
                // time base just read.
                LoadTimingSpecification(dataSet, rootElementGdo);

                ////Triggers section.
                ITriggerSpecifications triggerSpecs = dataSet.TriggerSpecifications;
                XmlElement triggerRootXmlNode = rootElementGdo[TRIGGERS];
                ITriggerSource triggerSource = null;

                foreach (XmlElement triggerXmlElement in triggerRootXmlNode)
                {
                    string temptriggerSource = triggerXmlElement.Attributes[TRIGGERSOURCE].Value;

                    // A variable trigger needs the caller to supply the resolved variable. Without
                    // it, the trigger falls back to forced and an invalid-trigger error is
                    // returned, while loading continues.
                    if (temptriggerSource == TRIGGERSOURCEVARIABLE)
                    {
                        if (variable != null)
                        {
                            triggerSource = new TriggerVariable(variable);
                            // Both value and edge are required for a variable trigger. The edge
                            // maps through GetEdge, where unknown numbers become Falling.
                            triggerSource.TriggerValueIntern = Utility.ParseToDouble(triggerXmlElement.Attributes[TRIGGERVALUEINTERN].Value);
                            triggerSource.TriggerEdge = GetEdge(Convert.ToInt32(triggerXmlElement.Attributes[TRIGGEREDGE].Value, StandardCulture));
                        }
                        else
                        {
                            triggerSource = new TriggerForced();
                            returnValue.ErrorCode = (int)ErrorCodes.InvalidTriggerVariable;
                            returnValue.ErrorMessage = Strings.InvalidTriggerSource;
                        }
                    }
                    else if (temptriggerSource == TRIGGERSOURCECHANNEL)
                    {
                        // The channel trigger refers to a channel by number in the already loaded
                        // data set, so channels must be set up before this call. An unknown number
                        // also falls back to forced.
                        IChannel channel = dataSet.Channels.GetChannel(Convert.ToInt16(triggerXmlElement.Attributes[TRIGGERCHANNELNUMBER].Value, StandardCulture));

                        if (channel == null)
                        {
                            triggerSource = new TriggerForced();
                            returnValue.ErrorCode = (int)ErrorCodes.InvalidTriggerVariable;
                            returnValue.ErrorMessage = Strings.InvalidTriggerSource;
                        }
                        else
                        {
                            triggerSource = new TriggerChannel(channel);
                            triggerSource.TriggerEdge = GetEdge(Convert.ToInt32(triggerXmlElement.Attributes[TRIGGEREDGE].Value, StandardCulture));
                            triggerSource.TriggerValueIntern = Utility.ParseToDouble(triggerXmlElement.Attributes[TRIGGERVALUEINTERN].Value);
                        }
                    }
                    else if (temptriggerSource == TRIGGERSOURCEFORCE || triggerXmlElement == null)
                    {
                        triggerSource = new TriggerForced();
                    }

                    // The element text is the trigger index, which is the key the writer took from
                    // TriggerSources. It must fit in a byte.
                    byte triggerIndex = Convert.ToByte(triggerXmlElement.InnerText, StandardCulture);

                    triggerSpecs.UpdateTriggerSource(triggerIndex, triggerSource);
                    // The delay is stored on the shared trigger specification, not per trigger, so
                    // when a file holds several triggers the last one read sets it.
                    triggerSpecs.TriggerDelay = Convert.ToInt32(triggerXmlElement.Attributes[TRIGGERDELAY].Value, StandardCulture);

                    if (triggerSpecs.TriggerDelay < 0)
                    {
                        // Only a negative delay produces a trigger point. The delay is scaled by
                        // the time base, divided by 100, rounded to a whole number by
                        // Convert.ToInt64 (to even on .5) and multiplied by 10. For example, a
                        // delay of -20 with a time base of 1000 gives 20 * 1000 / 100 = 200, which
                        // becomes 2000. A delay of -25 with a time base of 1010 gives 252.5, which
                        // rounds to 252 and becomes 2520.
                        triggerSpecs.TriggerDelayPoint = Convert.ToInt64(Math.Abs(triggerSpecs.TriggerDelay) * dataSet.TimingSpecifications.TimeBaseMicroseconds / 100) * 10;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Validates the configuration file format version and device identity.
        /// </summary>
        /// <param name="configurationFilePath">Configuration file path.</param>
        /// <param name="deviceIdentity">The current device product identity.</param>
        /// <param name="deviceProductType">The current device product type.</param>
        /// <returns>Contains the error states.</returns>
        public ErrorInfo ValidateConfiguration(string configurationFilePath, IDeviceIdentity deviceIdentity, string deviceProductType)
        {
            // NoError is returned when the file passes every check. Errors are returned rather
            // than thrown, except for file-level failures.
            ErrorInfo errorInfo = ErrorInfo.NoError;
            string schemaVersion = string.Empty;
            XmlElement rootElementGdo = null;

            ////Extract Values from File.
            if (!GetXmlRootElement(configurationFilePath, ref rootElementGdo))
            {
                throw new StrategyException(Strings.FileWrong);
            }

            if (rootElementGdo != null)
            {
                // When there is no LtrSchema element, the file is treated like a version 1 file.
                // Only devices whose product type starts with the product series are accepted, and
                // the message names the device recorded in the file.
                if (!RetrieveXmlElementSchemaVersion(rootElementGdo, ref schemaVersion))
                {
                    // Ordinal comparison makes the prefix check exact and case-sensitive.
                    if (!deviceProductType.StartsWith(ProductSeries, StringComparison.Ordinal))
                    {
                        string deviceName = rootElementGdo[RECORD].Attributes[DEVICENAME].Value;
                        errorInfo.ErrorCode = (int)ErrorCodes.DeviceNotSupported;
                        errorInfo.ErrorMessage = string.Format(Lanrovel.Engineering.CultureSettings.RegionalSettings, Strings.WarningFileFormatVersion, deviceName);

                        return errorInfo;
                    }
                }
                else if (schemaVersion.Equals(LtrVersion2) || schemaVersion.Equals(LtrVersion3))
                {
                    // remarks: old GDO files will not have ModuleIdentity and DeviceIdentity Element or LtrSchema Element.
                    // Hence check while loading gdo files.
                    if (!CheckDeviceIdentity(rootElementGdo, deviceIdentity))
                    {
                        errorInfo.ErrorCode = (int)ErrorCodes.DeviceNotMatched;
                        errorInfo.ErrorMessage = Strings.WarningModuleConfig;
                        return errorInfo;
                    }
                }
                else if (schemaVersion.Equals(LtrVersion1))
                {
                    if (!deviceProductType.StartsWith(ProductSeries, StringComparison.Ordinal))
                    {
                        string deviceName = rootElementGdo[RECORD].Attributes[DEVICENAME].Value;
                        errorInfo.ErrorCode = (int)ErrorCodes.DeviceNotSupported;
                        errorInfo.ErrorMessage = string.Format(Lanrovel.Engineering.CultureSettings.RegionalSettings, Strings.WarningFileFormatVersion, deviceName);

                        return errorInfo;
                    }
                }
                else
                {
                    errorInfo.ErrorCode = (int)ErrorCodes.FileOpenFailed;
                    errorInfo.ErrorMessage = Strings.WarningFileOpenFailed;
                    return errorInfo;
                }
            }

            return errorInfo;
        }

        /// <summary>
        /// Loads the data set configuration from the given file with timing & trigger specification.
        /// </summary>
        /// <param name="configurationFilePath">A file which contains the data set configuration data.</param>
        /// <param name="dataSet">A data set.</param>
        public void LoadConfiguration(string configurationFilePath, IDataSet dataSet)
        {
            // Only rulers, cursor channel, autoscaling and zoom are applied here. Channels and
            // curves must already be loaded for the ruler midpoint fallback to find data.
            XmlElement rootElementGdo = null;

            ////Extract Values from File.
            if (!GetXmlRootElement(configurationFilePath, ref rootElementGdo))
            {
                throw new StrategyException(Strings.FileWrong);
            }

            if (rootElementGdo != null)
            {
                ////Ruler section
                XmlElement rulerXMLNode = rootElementGdo[RULERS];
                // The Channel check runs on the Rulers attributes, but the value is read from a
                // Channel child element. The writer emits neither, so the cursor channel is
                // changed only for files that carry both.
                int channelNumber;
                if (rootElementGdo[RULERS].HasAttribute(CHANNEL))
                {
                    channelNumber = Convert.ToInt32(rulerXMLNode[CHANNEL].InnerText, StandardCulture);
                    dataSet.CursorChannel = dataSet.Channels.GetChannel(channelNumber);
                }

                XmlElement autoscaling = rootElementGdo["Autoscaling"];
                if (autoscaling != null && autoscaling.HasAttribute("Enabled"))
                {
                    // Any value other than a case-insensitive "TRUE" disables autoscaling. Files
                    // without the element keep the current setting.
                    dataSet.IsAutoScalingEnabled = autoscaling.GetAttribute("Enabled").ToUpperInvariant() == "TRUE";
                }

                // Only Ruler elements are counted. An empty Rulers element leaves both ruler
                // positions unchanged.
                XmlNodeList rulers = rulerXMLNode.GetElementsByTagName(RULER);
                if (rulers != null && rulers.Count > 0)
                {
                    List<double> values = new List<double>();
                    foreach (XmlNode item in rulers)
                    {
                        values.Add(Convert.ToDouble(item.Attributes[POSITION].Value, StandardCulture));
                    }

                    int index = 0;

                    // Rulers are taken in document order. The first sets the ruler time and the
                    // second the line time, so a file with any rulers must hold at least two.
                    dataSet.DataSetProperties.RulerTimeValue = values[index++];

                    dataSet.DataSetProperties.LineTimeValue = values[index];

                    // A ruler at zero is moved to the middle of the first available channel's curve.
                    if (dataSet.DataSetProperties.RulerTimeValue == 0 || dataSet.DataSetProperties.LineTimeValue == 0)
                    {
                        IChannel channelForCursor = null;
                        // Channel numbers are probed from 1 to Count, and the first one that
                        // exists is used.
                        for (int i = 1; i <= dataSet.Channels.Count; i++)
                        {
                            if (dataSet.Channels.GetChannel(i) != null)
                            {
                                channelForCursor = dataSet.Channels.GetChannel(i);
                                break;
                            }
                        }

                        if (channelForCursor != null && channelForCursor.CurvePointCollection.Count > 0)
                        {
                            double middlePoint = 0;
                            // The span from the first to the last X value, for example 500 - 100 =
                            // 400.
                            middlePoint = (double)channelForCursor.CurvePointCollection[channelForCursor.CurvePointCollection.Count - 1].ValueX - (double)channelForCursor.CurvePointCollection[0].ValueX;
                            middlePoint = (double)channelForCursor.CurvePointCollection[0].ValueX + (middlePoint / 2);

                            if (dataSet.DataSetProperties.RulerTimeValue == 0)
                            {
                                dataSet.DataSetProperties.RulerTimeValue = middlePoint;
                            }

                            if (dataSet.DataSetProperties.LineTimeValue == 0)
                            {
                                dataSet.DataSetProperties.LineTimeValue = middlePoint;
                            }
                        }
                    }
                }

                XmlElement zoomXMLNode = rootElementGdo[ZOOM];

                // The Zoom element is optional. When it is present, both PositionX and PositionY
                // children with Min and Max are required.
                if (zoomXMLNode != null)
                {
                    XmlElement positionXNode = zoomXMLNode[POSITIONX];
                    dataSet.DataSetProperties.ZoomXMin = Utility.ParseToDouble(positionXNode.Attributes[MINIMUM].Value);
                    dataSet.DataSetProperties.ZoomXMax = Utility.ParseToDouble(positionXNode.Attributes[MAXIMUM].Value);

                    ////Zoom Y axis
                    XmlElement positionYNode = zoomXMLNode[POSITIONY];
                    dataSet.DataSetProperties.ZoomYMin = Utility.ParseToDouble(positionYNode.Attributes[MINIMUM].Value);
                    dataSet.DataSetProperties.ZoomYMax = Utility.ParseToDouble(positionYNode.Attributes[MAXIMUM].Value);
                }
            }
        }

        /// <summary>
        /// Checks the trigger source type of loaded Data Logger configuration.
        /// </summary>
        /// <param name="configurationFilePath">Configuration file path.</param>
        /// <returns>Returns the trigger source type of loaded configuration.</returns>
        public TriggerSourceInfo CheckTriggerSourceType(string configurationFilePath)
        {
            XmlElement rootElementGdo = null;
            int code = 0;
            uint subCode = 0;
            bool isBitMeaning = false;
            bool isCodeVariable = true;
            int bitNumber = -1;


            if (!GetXmlRootElement(configurationFilePath, ref rootElementGdo))
            {
                throw new StrategyException(Strings.FileWrong);
            }

            if (rootElementGdo != null)
            {
                XmlElement triggerRootXmlNode = rootElementGdo[TRIGGERS];

                // The first variable trigger wins. Its address and bit details are returned so the
                // caller can resolve the variable before calling LoadTimingTriggerSpecifications.
                foreach (XmlElement triggerXmlElement in triggerRootXmlNode)
                {
                    if (triggerXmlElement.Attributes[TRIGGERSOURCE].Value == TRIGGERSOURCEVARIABLE)
                    {
                        XmlElement variableXmlNode = triggerXmlElement[TRIGGERSOURCEVARIABLE];
                        code = Convert.ToInt32(variableXmlNode.Attributes[ADDRESS1].Value, StandardCulture);
                        subCode = Convert.ToUInt32(variableXmlNode.Attributes[ADDRESS2].Value, StandardCulture);
                        // IsBitMeaning and BitNumber are required on the trigger's Variable
                        // element here, unlike in the Variables section.
                        isBitMeaning = Convert.ToBoolean(variableXmlNode.Attributes[ISBITMEANING].Value, StandardCulture);
                        bitNumber = Convert.ToInt32(variableXmlNode.Attributes[BITNUMBER].Value, StandardCulture);

                        // A missing IsCodeVariable keeps the default of true, matching files
                        // written before the attribute existed.
                        if (variableXmlNode.Attributes[ISCODEVARIABLE] != null)
                        {
                            isCodeVariable = Convert.ToBoolean(variableXmlNode.Attributes[ISCODEVARIABLE].Value, StandardCulture);
                        }

                        return new TriggerSourceInfo() { Code = code, SubCode = subCode, IsBitMeaning = isBitMeaning, BitNumber = bitNumber, IsVariableTrigger = true, IsCodeVariable = isCodeVariable };
                    }
                }
            }

            ////When trigger source is channel or force trigger source.
            return new TriggerSourceInfo() { IsVariableTrigger = false };
        }

        #endregion Interface Functions

        #region Private Functions

        /// <summary>
        /// Gets the xml element schema version.
        /// </summary>
        /// <param name="rootElement">The root element gdo.</param>
        /// <param name="schemaVersion">Out parameter. The ltr schema version.</param>
        /// <returns> Returns true if the ltr version element exists.</returns>
        private static bool RetrieveXmlElementSchemaVersion(XmlElement rootElement, ref string schemaVersion)
        {
            XmlElement schemaVersionElement = rootElement[SCHEMA];

            if (schemaVersionElement != null && schemaVersionElement.HasAttribute(VERSION))
            {
                // The version is returned as the raw attribute string, so comparisons with "1",
                // "2" or "3" are exact.
                schemaVersion = schemaVersionElement.Attributes[VERSION].Value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Create Raw Curve point collection based on variable channel number.
        /// </summary>
        /// <param name="rootElement">Root Element.</param>
        /// <param name="variableToUpdate">Variable to be updated.</param>
        private static void CreateRawCurvePointCollection(XmlElement rootElement, ref XmlVariable variableToUpdate)
        {
            // Record and its CurveData child are required for every matched variable, even when
            // the file holds no curve values.
            XmlElement curveDataXmlElement = rootElement[RECORD][CURVEDATA];

            int channelNumber = variableToUpdate.ChannelNumber;
            foreach (XmlElement dataElement in curveDataXmlElement)
            {
                // Curve entries are matched to the variable by the channel number stored as
                // element text. When no entry matches, for example because the file was saved
                // without curve data, the variable gets no curve values.
                if (dataElement.InnerText == Convert.ToString(channelNumber, StandardCulture))
                {
                    string yDataString = dataElement.Attributes[CURVEYDATA].Value;
                    string xDataString = dataElement.Attributes[CURVEXVALUES].Value;
                    string flagDataString = null;

                    if (dataElement.Attributes[CURVEQUALITY] != null)
                    {
                        flagDataString = dataElement.Attributes[CURVEQUALITY].Value;
                    }

                    byte[] yArray = null;
                    byte[] xArray = null;
                    byte[] flagArray = null;

                    try
                    {
                        // All three strings are decoded before anything is assigned, so a
                        // malformed Base64 value leaves the variable untouched and surfaces as an
                        // invalid-file error.
                        yArray = Convert.FromBase64String(yDataString);
                        xArray = Convert.FromBase64String(xDataString);
                        if (flagDataString != null)
                        {
                            flagArray = Convert.FromBase64String(flagDataString);
                        }
                    }
                    catch
                    {
                        throw new StrategyException(Strings.InvalidFile);
                    }

                    // The Y bytes are handed over raw. Their element width follows the variable's
                    // data type, which is the same one the writer used when packing them.
                    variableToUpdate.UpdateCurveYValues(yArray);
                    variableToUpdate.UpdateCurveXValues(xArray);

                    // Older files may carry no Quality attribute. In that case only the X and Y
                    // values are loaded and the quality values of the variable stay as they were.
                    if (flagArray == null)
                    {
                        break;
                    }

                    variableToUpdate.UpdateCurveQualityValues(flagArray);
                    return;
                }
            }
        }

        /// <summary>
        /// Load Timing Specification.
        /// </summary>
        /// <param name="dataSet">Data Set.</param>
        /// <param name="xmlElementGDO">Xml Element GDO.</param>
        private static void LoadTimingSpecification(IDataSet dataSet, XmlNode xmlElementGDO)
        {
            // The Slot element with SampleRate and TimeBase is required. The Record values are
            // read separately as the timing of the recorded data.
            dataSet.TimingSpecifications.SampleRateMicroseconds = Utility.ParseToDouble(xmlElementGDO[SLOT].Attributes[SAMPLERATE].Value);
            dataSet.TimingSpecifications.TimeBaseMicroseconds = Utility.ParseToDouble(xmlElementGDO[SLOT].Attributes[TIMEBASE].Value);

            XmlElement xmlElementRecord = xmlElementGDO[RECORD];

            if (xmlElementRecord != null)
            {
                dataSet.TimingSpecifications.CurrentRecordData.SampleRateMicroseconds = Utility.ParseToDouble(xmlElementRecord.GetAttribute(SAMPLERATE));
                dataSet.TimingSpecifications.CurrentRecordData.TimeBaseMicroseconds = Utility.ParseToDouble(xmlElementRecord.GetAttribute(TIMEBASE));
            }

            dataSet.XScalePosition = Utility.ParseToDouble(xmlElementGDO[SLOT].GetAttribute(POSITIONX));

            // Both range attributes must be present. Otherwise -1 is stored for both as the "no
            // range" value.
            if (xmlElementGDO[SLOT].HasAttribute(XSCALEACTUALRANGEMAX) && xmlElementGDO[SLOT].HasAttribute(XSCALEACTUALRANGEMIN))
            {
                dataSet.DataSetProperties.XScaleActualRangeMax = Utility.ParseToDouble(xmlElementGDO[SLOT].GetAttribute(XSCALEACTUALRANGEMAX));
                dataSet.DataSetProperties.XScaleActualRangeMin = Utility.ParseToDouble(xmlElementGDO[SLOT].GetAttribute(XSCALEACTUALRANGEMIN));
            }
            else
            {
                dataSet.DataSetProperties.XScaleActualRangeMax = -1;
                dataSet.DataSetProperties.XScaleActualRangeMin = -1;
            }
        }

        /// <summary>
        /// Get Xml Root Element Object.
        /// </summary>
        /// <param name="fileName">File Name.</param>
        /// <param name="rootElementGdo">Out Parameter. Root Element.</param>
        /// <returns>returns True if file exist else false.</returns>
        private static bool GetXmlRootElement(string fileName, ref XmlElement rootElementGdo)
        {
            XmlDocument xmlGdoFile = new XmlDocument();
            // Setting the resolver to null keeps loading from fetching external DTDs or entities
            // referenced by the file.
            xmlGdoFile.XmlResolver = null;

            // A missing file is an error and not a false return, so callers can tell "not found"
            // apart from "wrong format".
            if (!File.Exists(fileName))
            {
                throw new StrategyException(Strings.FileNotFound);
            }

            try
            {
                xmlGdoFile.Load(fileName);
                // The root must be named Trend. Any other well-formed XML loads without error but
                // returns false, which callers turn into a wrong-file error.
                rootElementGdo = xmlGdoFile[FileTypeName];
            }
            catch
            {
                // Parse and I/O failures are rethrown as a strategy exception naming the file, and
                // the inner exception is dropped.
                throw new StrategyException(string.Format(Lanrovel.Engineering.CultureSettings.RegionalSettings, Strings.CouldNotLoadXml, fileName));
            }

            if (rootElementGdo != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates the Configuration File as a Xml string using the specified data set.
        /// </summary>
        /// <param name="dataSet">A data set.</param>
        /// <param name="deviceName">Connected device name.</param>
        /// <param name="devicePrefix">Device Prefix.</param>
        /// <param name="writeCurveValues">Write Curve Values.</param>
        /// <param name="deviceIdentity">The device product identiy.</param>
        /// <returns>A string containing data logger configuration details.</returns>
        private static string WriteXMLString(IDataSet dataSet, string deviceName, string devicePrefix, bool writeCurveValues, IDeviceIdentity deviceIdentity)
        {
            // The invariant culture on the StringWriter and en-US on each value keep the output
            // independent of the machine locale.
            StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture);
            XmlTextWriter xmlTextWriter = new XmlTextWriter(stringWriter)
            {
                Indentation = 4,
                Formatting = Formatting.Indented
            };

            xmlTextWriter.WriteStartDocument();

            ////DataLogger XML Schema Start Section
            WriteXmlStartSection(xmlTextWriter);

            ////Write schema element
            xmlTextWriter.WriteStartElement(SCHEMA);
            // New files are always written as schema version 3, which ValidateConfiguration checks
            // through the device identity.
            xmlTextWriter.WriteAttributeString(VERSION, LTR_SCHEMA_VERSION);
            xmlTextWriter.WriteEndElement();

            ////Write device identity
            WriteXmlDeviceIdentitySection(xmlTextWriter, deviceIdentity);

            // Autoscaling section
            xmlTextWriter.WriteStartElement("Autoscaling");
            xmlTextWriter.WriteAttributeString("Enabled", dataSet.IsAutoScalingEnabled ? "True" : "False");
            xmlTextWriter.WriteEndElement();

            ////Slot Section.
            xmlTextWriter.WriteStartElement(SLOT);
            WriteXmlSlotSection(xmlTextWriter, dataSet);
            xmlTextWriter.WriteEndElement();

            ////Channels Section.
            xmlTextWriter.WriteStartElement(CHANNELS);
            WriteXmlChannelSection(xmlTextWriter, dataSet);
            xmlTextWriter.WriteEndElement();

            ////Variables Section.
            xmlTextWriter.WriteStartElement(VARIABLES);
            WriteXmlVariableSection(xmlTextWriter, dataSet);
            xmlTextWriter.WriteEndElement();

            ////Trigger Section.
            xmlTextWriter.WriteStartElement(TRIGGERS);
            WriteXmlTriggersSection(xmlTextWriter, dataSet);
            xmlTextWriter.WriteEndElement();

            ////Rulers Section.
            xmlTextWriter.WriteStartElement(RULERS);
            WriteXmlRulersSection(xmlTextWriter, dataSet);
            xmlTextWriter.WriteEndElement();

            ////Zoom Section.
            xmlTextWriter.WriteStartElement(ZOOM);
            WriteXmlZoomSection(xmlTextWriter, dataSet);
            xmlTextWriter.WriteEndElement();

            ////Record Section.
            WriteXmlDeviceSection(xmlTextWriter, dataSet, deviceName, devicePrefix, writeCurveValues);

            ////Comment Section
            WriteXmlCommentSection(xmlTextWriter, dataSet);

            ////DataLogger Xml Schema End Section.
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndDocument();
            xmlTextWriter.Flush();
            // Closing flushes the writer before the accumulated text is taken from the
            // StringWriter.
            xmlTextWriter.Close();

            return stringWriter.ToString();
        }

        /// <summary>
        /// Write xml datalogger root element
        /// </summary>
        /// <param name="xmlTextWriter">XML stream writer</param>
        private static void WriteXmlStartSection(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement(FileTypeName);
            // The root Version is the data logger file version, separate from the LtrSchema
            // version written next.
            xmlTextWriter.WriteAttributeString(VERSION, DataLoggerFileVersion);
        }

        /// <summary>
        /// To Write Xml Slot Section.
        /// </summary>
        /// <param name="xmlTextWriter">XML Text Writer.</param>
        /// <param name="dataSet">Data Set.</param>
        private static void WriteXmlSlotSection(XmlTextWriter xmlTextWriter, IDataSet dataSet)
        {
            // The Slot timing is the configured setting. The Record element stores the timing of
            // the recording itself.
            xmlTextWriter.WriteAttributeString(TIMEBASE, dataSet.TimingSpecifications.TimeBaseMicroseconds.ToString(StandardCulture));
            xmlTextWriter.WriteAttributeString(SAMPLERATE, dataSet.TimingSpecifications.SampleRateMicroseconds.ToString(StandardCulture));
            xmlTextWriter.WriteAttributeString(POSITIONX, dataSet.XScalePosition.ToString(StandardCulture));

            if (dataSet.IsScaleTypeTime)
            {
                // The attribute is written only when true, because the reader treats its mere
                // presence as true.
                xmlTextWriter.WriteAttributeString(SCALETYPETIME, Convert.ToString(dataSet.IsScaleTypeTime, StandardCulture));
            }

            xmlTextWriter.WriteAttributeString(XSCALEACTUALRANGEMAX, dataSet.DataSetProperties.XScaleActualRangeMax.ToString(StandardCulture));
            xmlTextWriter.WriteAttributeString(XSCALEACTUALRANGEMIN, dataSet.DataSetProperties.XScaleActualRangeMin.ToString(StandardCulture));
        }

        /// <summary>
        /// Writes the channel section.
        /// </summary>
        /// <param name="xmlTextWriter">Xml Text Writer.</param>
        /// <param name="dataSet">Data Set.</param>
        private static void WriteXmlChannelSection(XmlTextWriter xmlTextWriter, IDataSet dataSet)
        {
            // ToList gives a snapshot, so the order written here must match the Variables loop
            // below.
            foreach (IChannel channel in dataSet.Channels.ToList())
            {
                WriteXmlChannel(xmlTextWriter, channel);
            }
        }

        /// <summary>
        /// To Write Xml Channel.
        /// </summary>
        /// <param name="xmlTextWriter">XML Text Writer.</param>
        /// <param name="channel">Channel.</param>
        private static void WriteXmlChannel(XmlTextWriter xmlTextWriter, IChannel channel)
        {
            xmlTextWriter.WriteStartElement(CHANNEL);
            WriteXmlChannelAdditionalInformation(xmlTextWriter, channel);
            xmlTextWriter.WriteAttributeString(VARIABLENAME, channel.Variable.DisplayName);
            xmlTextWriter.WriteAttributeString(INVERT, Convert.ToString(channel.CurveInverse, StandardCulture));
            xmlTextWriter.WriteAttributeString(DIVISIONYINTERN, channel.DivYInternValue.ToString(StandardCulture));

            xmlTextWriter.WriteAttributeString(POSITIONY, channel.YScalePosition.ToString(StandardCulture));
            xmlTextWriter.WriteAttributeString(OFFSETYINTERN, channel.OffsetYInternValue.ToString(StandardCulture));

            // The X position per channel is always written as 0. The reader ignores it and takes
            // the X position from Slot.
            xmlTextWriter.WriteAttributeString(POSITIONX, "0");
            xmlTextWriter.WriteAttributeString(COLOR, Convert.ToString(channel.CurveColor.ToArgb(), StandardCulture));
            xmlTextWriter.WriteAttributeString(VISIBLE, Convert.ToString(channel.Visible, StandardCulture));

            ////Actual Range
            if (channel.ActualRangeMax.HasValue && channel.ActualRangeMin.HasValue)
            {
                xmlTextWriter.WriteAttributeString(YSCALEACTUALRANGEMAX, Convert.ToString(channel.ActualRangeMax, StandardCulture));
                xmlTextWriter.WriteAttributeString(YSCALEACTUALRANGEMIN, Convert.ToString(channel.ActualRangeMin, StandardCulture));
            }

            // The channel number is the element text and is parsed back as Int16 on load.
            xmlTextWriter.WriteString(Convert.ToString(channel.ChannelNumber, StandardCulture));
            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// To Write Xml Channel Common Attributes.
        /// </summary>
        /// <param name="xmlTextWriter">XML Text Writer.</param>
        /// <param name="channel">Channel.</param>
        private static void WriteXmlChannelAdditionalInformation(XmlTextWriter xmlTextWriter, IChannel channel)
        {
            IVariable xmlVariable = channel.Variable;
            // The reference has the form "C" + Address1 + "S" + Address2, for example "C24313S0".
            // It must match the key prefix the reader builds from each variable's Address1 and
            // Address2.
            xmlTextWriter.WriteAttributeString(VariableReference, "C" + Convert.ToString(xmlVariable.VariableAddress.Address1, StandardCulture) + "S" + Convert.ToString(xmlVariable.VariableAddress.Address2, StandardCulture));
        }

        /// <summary>
        /// To Write Xml Variable Section.
        /// </summary>
        /// <param name="xmlTextWriter">XML Text Writer.</param>
        /// <param name="dataSet">Data Set.</param>
        private static void WriteXmlVariableSection(XmlTextWriter xmlTextWriter, IDataSet dataSet)
        {
            foreach (IChannel channel in dataSet.Channels.ToList())
            {
                WriteXmlVariable(xmlTextWriter, channel.Variable);
            }
        }

        /// <summary>
        /// To Write Xml Variable.
        /// </summary>
        /// <param name="xmlTextWriter">XML Text Writer.</param>
        /// <param name="variable">Variable.</param>
        private static void WriteXmlVariable(XmlWriter xmlTextWriter, IVariable variable)
        {
            xmlTextWriter.WriteStartElement(VARIABLE);
            xmlTextWriter.WriteAttributeString(USERLIMITHIGH, variable.UserMaxValue.ToString(StandardCulture));
            xmlTextWriter.WriteAttributeString(USERLIMITLOW, variable.UserMinValue.ToString(StandardCulture));
            xmlTextWriter.WriteAttributeString(USERUNITNAME, variable.UserUnit);
            // The address format is taken from the address Index. The reader stores it as
            // AddressFormat.
            xmlTextWriter.WriteAttributeString(ADDRESSFORMAT, Convert.ToString(variable.VariableAddress.Index, StandardCulture));

            ////Get Variables Address.
            xmlTextWriter.WriteAttributeString(ADDRESS1, Convert.ToString(variable.VariableAddress.Address1, StandardCulture));
            xmlTextWriter.WriteAttributeString(ADDRESS2, Convert.ToString(variable.VariableAddress.Address2, StandardCulture));

            ////IsBitMeaning Attribute for Bool types.
            xmlTextWriter.WriteAttributeString(ISBITMEANING, variable.IsBitMeaning.ToString(StandardCulture));
            xmlTextWriter.WriteAttributeString(BITNUMBER, variable.BitNumber.ToString(StandardCulture));

            // The stored name must resolve again through Type.GetType on load, otherwise reading
            // throws.
            xmlTextWriter.WriteAttributeString(DATATYPE, Convert.ToString(variable.SystemMappedDataType, StandardCulture));

            xmlTextWriter.WriteAttributeString(LIMITHIGH, variable.DataTypeMaxValue.ToString(StandardCulture));
            xmlTextWriter.WriteAttributeString(LIMITLOW, variable.DataTypeMinValue.ToString(StandardCulture));
            xmlTextWriter.WriteAttributeString(AfterComma, variable.DefaultAfterComma.ToString(StandardCulture));

            // If it is not a code variable then it is an index variable flag = false
            xmlTextWriter.WriteAttributeString(ISCODEVARIABLE, variable.IsCodeVariable.ToString(StandardCulture));

            ////Get Variables Name.
            xmlTextWriter.WriteCData(variable.DisplayName);

            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// To Write Xml Trigger.
        /// </summary>
        /// <param name="xmlTextWriter">XML Text Writer.</param>
        /// <param name="dataSet">Data Set.</param>
        private static void WriteXmlTriggersSection(XmlTextWriter xmlTextWriter, IDataSet dataSet)
        {
            ITriggerSource triggerSource = null;
            // write trigger
            foreach (var triggerSources in dataSet.TriggerSpecifications.TriggerSources)
            {
                triggerSource = triggerSources.Value;
                xmlTextWriter.WriteStartElement(TRIGGER);

                // Channel is tested before forced and forced before variable. A source that is
                // none of these writes only the element text, without a TriggerSource attribute.
                if (triggerSource.TriggerType == TriggerType.Channel)
                {
                    xmlTextWriter.WriteAttributeString(TRIGGERSOURCE, TRIGGERSOURCECHANNEL);
                    xmlTextWriter.WriteAttributeString(TRIGGERCHANNELNUMBER, Convert.ToString(triggerSource.ChannelNumber, StandardCulture));
                    xmlTextWriter.WriteAttributeString(TRIGGERVALUEINTERN, Convert.ToString(triggerSource.TriggerValueIntern, StandardCulture));
                    xmlTextWriter.WriteAttributeString(TRIGGEREDGE, Convert.ToString(GetInt(triggerSource.TriggerEdge), StandardCulture));
                    // Every trigger carries the same shared delay, so reading any of them restores
                    // it.
                    xmlTextWriter.WriteAttributeString(TRIGGERDELAY, Convert.ToString(dataSet.TriggerSpecifications.TriggerDelay, StandardCulture));
                }
                else if (triggerSource is TriggerForced)
                {
                    xmlTextWriter.WriteAttributeString(TRIGGERSOURCE, TRIGGERSOURCEFORCE);
                    xmlTextWriter.WriteAttributeString(TRIGGERDELAY, Convert.ToString(dataSet.TriggerSpecifications.TriggerDelay, StandardCulture));
                }
                else if (triggerSource.TriggerType == TriggerType.Variable)
                {
                    xmlTextWriter.WriteAttributeString(TRIGGERSOURCE, TRIGGERSOURCEVARIABLE);
                    xmlTextWriter.WriteAttributeString(TRIGGERVALUEINTERN, Convert.ToString(triggerSource.TriggerValueIntern, StandardCulture));
                    xmlTextWriter.WriteAttributeString(TRIGGEREDGE, Convert.ToString(GetInt(triggerSource.TriggerEdge), StandardCulture));
                    xmlTextWriter.WriteAttributeString(TRIGGERDELAY, Convert.ToString(dataSet.TriggerSpecifications.TriggerDelay, StandardCulture));
                    xmlTextWriter.WriteStartElement(TRIGGERSOURCEVARIABLE);

                    ////Get Variables Address.
                    xmlTextWriter.WriteAttributeString(ADDRESS1, Convert.ToString(triggerSource.Variable.VariableAddress.Address1, StandardCulture));
                    xmlTextWriter.WriteAttributeString(ADDRESS2, Convert.ToString(triggerSource.Variable.VariableAddress.Address2, StandardCulture));
                    xmlTextWriter.WriteAttributeString(ISBITMEANING, Convert.ToString(triggerSource.Variable.IsBitMeaning, StandardCulture));
                    xmlTextWriter.WriteAttributeString(BITNUMBER, Convert.ToString(triggerSource.Variable.BitNumber, StandardCulture));

                    // If it is not a code variable then it is an index variable flag = false
                    xmlTextWriter.WriteAttributeString(ISCODEVARIABLE, Convert.ToString(triggerSource.Variable.IsCodeVariable, StandardCulture));

                    xmlTextWriter.WriteEndElement();
                }

                // The dictionary key is written as the trigger index, which the reader parses back
                // as a byte.
                xmlTextWriter.WriteString(Convert.ToString(triggerSources.Key, StandardCulture));
                xmlTextWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes the XML rulers section.
        /// </summary>
        /// <param name="xmlTextWriter">Xml Text Writer.</param>
        /// <param name="dataSet">Data Set.</param>
        private static void WriteXmlRulersSection(XmlTextWriter xmlTextWriter, IDataSet dataSet)
        {
            xmlTextWriter.WriteStartElement(RULER);
            // Exactly two rulers are always written, ruler time first and line time second, which
            // is the order the reader relies on.
            xmlTextWriter.WriteAttributeString(INDEX, "1");
            xmlTextWriter.WriteAttributeString(POSITION, dataSet.DataSetProperties.RulerTimeValue.ToString(StandardCulture));
            xmlTextWriter.WriteEndElement();

            xmlTextWriter.WriteStartElement(RULER);
            xmlTextWriter.WriteAttributeString(INDEX, "2");
            xmlTextWriter.WriteAttributeString(POSITION, dataSet.DataSetProperties.LineTimeValue.ToString(StandardCulture));
            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes the XML zoom section.
        /// </summary>
        /// <param name="xmlTextWriter">Xml Text Writer.</param>
        /// <param name="dataSet">Data Set.</param>
        private static void WriteXmlZoomSection(XmlTextWriter xmlTextWriter, IDataSet dataSet)
        {
            xmlTextWriter.WriteStartElement(POSITIONX);
            xmlTextWriter.WriteAttributeString(MINIMUM, dataSet.DataSetProperties.ZoomXMin.ToString(StandardCulture));
            xmlTextWriter.WriteAttributeString(MAXIMUM, dataSet.DataSetProperties.ZoomXMax.ToString(StandardCulture));
            xmlTextWriter.WriteEndElement();

            xmlTextWriter.WriteStartElement(POSITIONY);
            xmlTextWriter.WriteAttributeString(MINIMUM, dataSet.DataSetProperties.ZoomYMin.ToString(StandardCulture));
            xmlTextWriter.WriteAttributeString(MAXIMUM, dataSet.DataSetProperties.ZoomYMax.ToString(StandardCulture));
            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Creates the Record Section
        /// </summary>
        /// <param name="xmlTextWriter">Xml Text Writer.</param>
        /// <param name="dataSet">Data set.</param>
        /// <param name="deviceName">Device name</param>
        /// <param name="devicePrefix">Device prefix (eg: GDC1x)</param>
        /// <param name="writeCurveValues">Should write curve values</param>
        private static void WriteXmlDeviceSection(XmlTextWriter xmlTextWriter, IDataSet dataSet, string deviceName, string devicePrefix, bool writeCurveValues)
        {
            xmlTextWriter.WriteStartElement(RECORD);
            xmlTextWriter.WriteAttributeString(SAMPLERATE, Convert.ToString(dataSet.TimingSpecifications.CurrentRecordData.SampleRateMicroseconds, StandardCulture));
            // The trigger position point is saved for the recording but is not read back by this
            // class.
            xmlTextWriter.WriteAttributeString(TRIGGERPOSITIONPOINT, Convert.ToString(dataSet.TriggerSpecifications.TriggerDelayPoint, StandardCulture));
            xmlTextWriter.WriteAttributeString(TIMEBASE, Convert.ToString(dataSet.TimingSpecifications.CurrentRecordData.TimeBaseMicroseconds, StandardCulture));
            xmlTextWriter.WriteAttributeString(DEVICEPREFIX, devicePrefix);
            xmlTextWriter.WriteAttributeString(DEVICENAME, deviceName);

            ////Curve Data Section.
            xmlTextWriter.WriteStartElement(CURVEDATA);

            if (writeCurveValues)
            {
                // Every channel is written in Channels order regardless of visibility, matching
                // the order used for the Channels and Variables sections.
                foreach (IChannel channel in dataSet.Channels.ToList())
                {
                    //// Invisible channels will also be stored
                    GetXmlCurveValues(xmlTextWriter, channel, dataSet);
                }
            }

            xmlTextWriter.WriteEndElement();

            ////End Record Section.
            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// To Get Xml Curve Values.
        /// </summary>
        /// <param name="xmlTextWriter">XML Text Writer.</param>
        /// <param name="channel">Channel.</param>
        /// <param name="dataSet">Data Set.</param>
        /// <returns> Returns true if Curve data is not null else it returns false.</returns>
        private static bool GetXmlCurveValues(XmlTextWriter xmlTextWriter, IChannel channel, IDataSet dataSet)
        {
            byte[] yDataByteArray = null;
            byte[] xDataByteArray = null;
            byte[] flagDataByteArray = null;

            yDataByteArray = GetOriginalCurveYValuesByteArray(channel);
            // The data set is passed so the X packing follows its IsScaleTypeTime flag.
            xDataByteArray = GetOriginalCurveXValuesByteArray(channel, dataSet);
            flagDataByteArray = GetCurveQuality(channel);

            // A channel without X or Y values writes no CurveData entry at all. The reader then
            // finds no match for it.
            if (yDataByteArray == null || yDataByteArray.Length == 0 || xDataByteArray == null || xDataByteArray.Length == 0)
            {
                return false;
            }

            xmlTextWriter.WriteStartElement(CHANNEL);

            xmlTextWriter.WriteStartAttribute(CURVEYDATA, string.Empty);
            xmlTextWriter.WriteBase64(yDataByteArray, 0, yDataByteArray.Length);
            xmlTextWriter.WriteEndAttribute();

            xmlTextWriter.WriteStartAttribute(CURVEXVALUES, string.Empty);
            xmlTextWriter.WriteBase64(xDataByteArray, 0, xDataByteArray.Length);
            xmlTextWriter.WriteEndAttribute();

            // The Quality attribute is always written alongside the curve values. Files that lack
            // it can only come from writers that did not emit it, and the reader tolerates that.
            xmlTextWriter.WriteStartAttribute(CURVEQUALITY, string.Empty);
            xmlTextWriter.WriteBase64(flagDataByteArray, 0, flagDataByteArray.Length);
            xmlTextWriter.WriteEndAttribute();

            ////Curve Data Channel Number.
            xmlTextWriter.WriteString(Convert.ToString(channel.ChannelNumber, StandardCulture));

            xmlTextWriter.WriteEndElement();

            return true;
        }

        /// <summary>
        /// To get the Curve Quality Byte array
        /// </summary>
        /// <param name="channel">Channel</param>
        /// <returns>Returns Quality values in Byte array</returns>
        private static byte[] GetCurveQuality(IChannel channel)
        {
            // One byte is stored per curve point, so the quality array has the same count as the X
            // values.
            var nBytes = new byte[channel.CurvePointCollection.Count];
            for (int i = 0; i < channel.CurvePointCollection.Count; i++)
            {
                // Each point's validity is stored as one byte per point: 1 when ValueOk is true
                // and 0 otherwise.
                nBytes[i] = (byte)(channel.CurvePointCollection[i].ValueOk != false ? 1 : 0);
            }

            return nBytes;
        }

        /// <summary>
        /// To Get Original Curve X Values Byte Array
        /// </summary>
        /// <param name="channel">Channel.</param>
        /// <param name="dataSet">Data set.</param>
        /// <returns>Returns array of curve X axis values.</returns>
        private static byte[] GetOriginalCurveXValuesByteArray(IChannel channel, IDataSet dataSet)
        {
            object[] originalCurveXValues = GetCurveXValues(channel);

            if (originalCurveXValues == null || originalCurveXValues.Length == 0)
            {
                return null;
            }

            int i = 0;
            byte[] byteArray = null;

            ////Size of Int64 is 8. Backward compatibility: In device X axis values are stored as Int64.
            const int X_VALUE_BYTE_SIZE = 8;
            byteArray = new byte[X_VALUE_BYTE_SIZE * originalCurveXValues.Length];

            foreach (object cocoCurveYValue in originalCurveXValues)
            {
                ////In device X axis values are stored as Int64 and so converting object to Int64 and then copying to byte array.
                if (dataSet.IsScaleTypeTime)
                {
                    // The time scale stores the X values as double bits. The variable name says Y,
                    // but the values here are X values.
                    Array.Copy(BitConverter.GetBytes(Convert.ToDouble(cocoCurveYValue, StandardCulture)), 0, byteArray, i, X_VALUE_BYTE_SIZE);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes(Convert.ToInt64(cocoCurveYValue, StandardCulture)), 0, byteArray, i, X_VALUE_BYTE_SIZE);
                }

                // Each X value advances 8 bytes, for example the fourth value starts at byte 24.
                i = i + X_VALUE_BYTE_SIZE;
            }

            return byteArray;
        }

        /// <summary>
        /// To Get Curve X Values.
        /// </summary>
        /// <param name="channel">Channels.</param>
        /// <returns> Returns and array containing X axis coordinate values.</returns>
        public static object[] GetCurveXValues(IChannel channel)
        {
            // The raw ValueX objects are returned. The caller decides whether they are packed as
            // Int64 or as double.
            object[] xValues = new object[channel.CurvePointCollection.Count];

            for (int i = 0; i < channel.CurvePointCollection.Count; i++)
            {
                xValues[i] = channel.CurvePointCollection[i].ValueX;
            }

            return xValues;
        }

        /// <summary>
        /// To Get Original Curve Y Values Byte Array
        /// </summary>
        /// <param name="channel">Channel.</param>
        /// <returns>Returns array of curve y axis values: coordinates on y axis.</returns>
        private static byte[] GetOriginalCurveYValuesByteArray(IChannel channel)
        {
            ReadOnlyCollection<object> cocoCurveYValues = channel.GetOriginalCurveYValues;

            if (cocoCurveYValues == null || cocoCurveYValues.Count == 0)
            {
                return null;
            }

            int i = 0;
            byte[] byteArray = null;

            // The per-element width comes from the marshalled size of the variable's data type;
            // a Boolean, marshalled in four bytes, takes one byte, as the reader expects.
            // The buffer therefore holds Count elements of that width, for example 100 Int32
            // samples occupy 400 bytes.
            int byteSize = channel.Variable.SystemMappedDataType == typeof(bool) ? sizeof(bool) : Marshal.SizeOf(channel.Variable.SystemMappedDataType);
            byteArray = new byte[byteSize * cocoCurveYValues.Count];

            foreach (object cocoCurveYValue in cocoCurveYValues)
            {
                // An sbyte value switches the whole collection to a one-byte-per-sample copy and
                // returns at once. The first element decides the layout for all samples.
                if (cocoCurveYValue.GetType() == typeof(sbyte))
                {
                    return ConvertUnsignedByteToByteArray(cocoCurveYValues);
                }

                // Byte samples are copied one byte each, and the index advances by one rather than
                // by byteSize.
                if (cocoCurveYValue.GetType() == typeof(byte))
                {
                    byteArray[i] = Convert.ToByte(cocoCurveYValue, StandardCulture);
                    i++;
                }
                else
                {
                    TypeCode typeCode = TypeCode.Byte;

                    // The data type is mapped to a type code so that each value is converted to
                    // that exact width before its bytes are copied.
                    switch (Type.GetTypeCode(channel.Variable.SystemMappedDataType))
                    {
                        case TypeCode.Boolean:
                            typeCode = TypeCode.Boolean;
                            break;
                        case TypeCode.Int16:
                            typeCode = TypeCode.Int16;
                            break;
                        case TypeCode.Int32:
                            typeCode = TypeCode.Int32;
                            break;
                        case TypeCode.Int64:
                            typeCode = TypeCode.Int64;
                            break;
                        case TypeCode.UInt16:
                            typeCode = TypeCode.UInt16;
                            break;
                        case TypeCode.UInt32:
                            typeCode = TypeCode.UInt32;
                            break;
                        case TypeCode.UInt64:
                            typeCode = TypeCode.UInt64;
                            break;
                        case TypeCode.Double:
                            typeCode = TypeCode.Double;
                            break;
                        case TypeCode.Single:
                            typeCode = TypeCode.Single;
                            break;
                    }

                    switch (typeCode)
                    {
                        case TypeCode.Double:
                            Array.Copy(BitConverter.GetBytes(Convert.ToDouble(cocoCurveYValue, StandardCulture)), 0, byteArray, i, byteSize);
                            break;
                        case TypeCode.Single:
                            Array.Copy(BitConverter.GetBytes(Convert.ToSingle(cocoCurveYValue, StandardCulture)), 0, byteArray, i, byteSize);
                            break;
                        case TypeCode.Boolean:
                            Array.Copy(BitConverter.GetBytes(Convert.ToBoolean(cocoCurveYValue, StandardCulture)), 0, byteArray, i, byteSize);
                            break;
                        case TypeCode.Int16:
                            Array.Copy(BitConverter.GetBytes(Convert.ToInt16(cocoCurveYValue, StandardCulture)), 0, byteArray, i, byteSize);
                            break;
                        case TypeCode.Int32:
                            Array.Copy(BitConverter.GetBytes(Convert.ToInt32(cocoCurveYValue, StandardCulture)), 0, byteArray, i, byteSize);
                            break;
                        case TypeCode.Int64:
                            Array.Copy(BitConverter.GetBytes(Convert.ToInt64(cocoCurveYValue, StandardCulture)), 0, byteArray, i, byteSize);
                            break;
                        case TypeCode.UInt16:
                            Array.Copy(BitConverter.GetBytes(Convert.ToUInt16(cocoCurveYValue, StandardCulture)), 0, byteArray, i, byteSize);
                            break;
                        case TypeCode.UInt32:
                            Array.Copy(BitConverter.GetBytes(Convert.ToUInt32(cocoCurveYValue, StandardCulture)), 0, byteArray, i, byteSize);
                            break;
                        case TypeCode.UInt64:
                            Array.Copy(BitConverter.GetBytes(Convert.ToUInt64(cocoCurveYValue, StandardCulture)), 0, byteArray, i, byteSize);
                            break;
                    }

                    // The write position advances by the type width, for example by 2 per Int16
                    // sample.
                    i = i + byteSize;
                }
            }

            return byteArray;
        }

        /// <summary>
        /// To Convert Unsigned Byte To Byte Array.
        /// </summary>
        /// <param name="theSByteArray">SByte Array.</param>
        /// <returns> Returns byte array.</returns>
        private static byte[] ConvertUnsignedByteToByteArray(ReadOnlyCollection<object> theSByteArray)
        {
            int size = theSByteArray.Count;
            byte[] byteArray = new byte[size];
            byte unsignedByte;

            for (int i = 0; i < size; i++)
            {
                // The cast goes through sbyte to byte, keeping the bit pattern. For example, -1 is
                // stored as 255 and 127 stays 127.
                unsignedByte = (byte)(sbyte)theSByteArray[i];
                byteArray[i] = unsignedByte;
            }

            return byteArray;
        }

        /// <summary>
        /// Writes the XML comment section.
        /// </summary>
        /// <param name="xmlTextWriter">Xml Text Writer.</param>
        /// <param name="dataSet">Data Set	.</param>
        private static void WriteXmlCommentSection(XmlTextWriter xmlTextWriter, IDataSet dataSet)
        {
            // A null comment is written as an empty element rather than being omitted.
            string comment = dataSet.Comment;

            if (string.IsNullOrEmpty(comment))
            {
                comment = string.Empty;
            }

            xmlTextWriter.WriteStartElement(COMMENT);

            xmlTextWriter.WriteString(comment);

            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Gets the standard culture info.
        /// </summary>
        private static CultureInfo StandardCulture
        {
            get
            {
                // en-US is used for every number, boolean and date written or read. A saved file
                // is therefore independent of the user's regional settings, for example a decimal
                // point rather than a comma.
                return CultureInfo.GetCultureInfo("en-US");
            }
        }

        /// <summary>
        /// Return a value corresponding to a <c>TriggerEdge</c>.
        /// </summary>
        /// <param name="triggerEdge">The <c>TriggerEdge</c> .</param>
        /// <returns>An <c>int</c> representing trigger edge.</returns>
        private static int GetInt(TriggerEdge triggerEdge)
        {
            int edge = 0;

            // These integers form the stored file format and must stay in step with GetEdge:
            // Falling is 0, Rising is 1 and RisingOrFalling is 2.
            switch (triggerEdge)
            {
                case TriggerEdge.Falling:
                    edge = 0;
                    break;
                case TriggerEdge.Rising:
                    edge = 1;
                    break;
                case TriggerEdge.RisingOrFalling:
                    edge = 2;
                    break;
            }

            return edge;
        }

        /// <summary>
        /// get edge from int
        /// </summary>
        /// <param name="triggerEdge">given trigger edge</param>
        /// <returns>GDC1 edeg</returns>
        private static TriggerEdge GetEdge(int triggerEdge)
        {
            TriggerEdge edge = TriggerEdge.Falling;

            // Any value outside 0 to 2 reads back as Falling.
            switch (triggerEdge)
            {
                case 0:
                    edge = TriggerEdge.Falling;
                    break;
                case 1:
                    edge = TriggerEdge.Rising;
                    break;
                case 2:
                    edge = TriggerEdge.RisingOrFalling;
                    break;
            }

            return edge;
        }

        /// <summary>
        /// Writes the device identity section in LTR file.
        /// </summary>
        /// <param name="xmlTextWriter">Xml Text Writer.</param>
        /// <param name="deviceIdentity">The device product indentity.</param>
        private static void WriteXmlDeviceIdentitySection(XmlTextWriter xmlTextWriter, IDeviceIdentity deviceIdentity)
        {
            // HardwareType and FirmwareVersion are written as given. Each module becomes a child
            // element carrying only its hardware type, which is all that CheckDeviceIdentity
            // compares.
            xmlTextWriter.WriteStartElement(DEVICEIDENTITY);
            xmlTextWriter.WriteAttributeString(HARDWARETYPE, deviceIdentity.HardwareType);
            xmlTextWriter.WriteAttributeString(FIRMWAREVERSION, deviceIdentity.FirmwareVersion);

            foreach (IModuleIdentity module in deviceIdentity.ModuleIdentities)
            {
                xmlTextWriter.WriteStartElement(MODULEIDENTITY);
                xmlTextWriter.WriteAttributeString(HARDWARETYPE, module.HardwareType);
                xmlTextWriter.WriteEndElement();
            }

            xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Checks whether the device identity is supported or not.
        /// Without a device identity element, only a matching assembled type id is accepted.
        /// </summary>
        /// <param name="rootElement">The gdo root element</param>
        /// <param name="deviceIdentity">The current device product identity.</param>
        /// <returns>True if current device identity is supported</returns>
        private static bool CheckDeviceIdentity(XmlElement rootElement, IDeviceIdentity deviceIdentity)
        {
            // A file without DeviceIdentity falls back to the assembled type id. It is accepted
            // only when that id equals the device's PdbId, and it is rejected when neither element
            // is present.
            if (rootElement[DEVICEIDENTITY] == null)
            {
                if (rootElement[AssembledType] != null)
                {
                    if (rootElement[AssembledType].HasAttribute(AssembledId) && rootElement[AssembledType].Attributes[AssembledId].Value.Equals(deviceIdentity.PdbId))
                    {
                        return true;
                    }
                }

                return false;
            }

            // Check whether the files device identy  hardware type matches the connected device hardware type
            if (!string.IsNullOrEmpty(deviceIdentity.HardwareType))
            {
                if (!rootElement[DEVICEIDENTITY].HasAttribute(HARDWARETYPE) || !rootElement[DEVICEIDENTITY].Attributes[HARDWARETYPE].Value.Equals(deviceIdentity.HardwareType))
                {
                    return false;
                }
            }

            // Check whether the files device identy firmware version matches the connected device firmware version
            if (!string.IsNullOrEmpty(deviceIdentity.FirmwareVersion))
            {
                if (!rootElement[DEVICEIDENTITY].HasAttribute(FIRMWAREVERSION) || !rootElement[DEVICEIDENTITY].Attributes[FIRMWAREVERSION].Value.Equals(deviceIdentity.FirmwareVersion))
                {
                    return false;
                }
            }

            // The module check runs only when the connected device reports modules. Then every
            // module listed in the file must be present on the device, while extra modules on the
            // device are allowed. A file listing no modules is rejected.
            if (deviceIdentity.ModuleIdentities != null && deviceIdentity.ModuleIdentities.Count > 0)
            {
                if (!rootElement[DEVICEIDENTITY].HasChildNodes)
                {
                    return false;
                }

                foreach (XmlElement element in rootElement[DEVICEIDENTITY].ChildNodes)
                {
                    if (!(element.HasAttribute(HARDWARETYPE) && deviceIdentity.ContainsModule(element.Attributes[HARDWARETYPE].Value)))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        #endregion Private Functions
    }
}
