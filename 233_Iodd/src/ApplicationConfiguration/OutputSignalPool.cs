/*
 * Models one output signal pool of an application configuration: a Binary or Analog type, a list
 * of configuration settings, and at most one source, given either as a selection value or as a
 * source parameter. Read builds an instance from a SignalPool XML element, Write emits the same
 * element layout, and Validate reports the first problem as a message string or null. Ten typed
 * settings are kept in private fields, each stored as a GetClone result under a fixed role.
 * ReInitializeGenericData rebuilds ConfigurationSettingList from nine of them, and Write emits
 * only that list, so it must run after those properties change. The copy constructor copies
 * settings through GetClone and rebuilds the source parameter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Iodd.ApplicationConfiguration
{
    public class OutputSignalPool
    {
        /// <summary>
        /// Element and attribute names shared by Read and Write, so both sides of the XML round
        /// trip stay in step.
        /// </summary>
        public const string ConstSourceSignal = "SourceSignal";
        public const string ConstSelectionValue = "SelectionValue";
        public const string ConstSourceParameter = "SourceParameter";

        /// <summary>
        /// Backing fields for the typed settings; they stay null until assigned, and the setters
        /// store only GetClone results.
        /// </summary>
        private ConfigurationSettingAllowedValue inversion = null;
        private ConfigurationSettingAllowedValue inputType = null;
        private ConfigurationSettingLinearValue inputValidBits = null;
        private ConfigurationSettingLinearValue minInputValue = null;
        private ConfigurationSettingLinearValue maxInputValue = null;
        private ConfigurationSettingLinearValue minOutputValue = null;
        private ConfigurationSettingLinearValue maxOutputValue = null;
        private ConfigurationSettingAllowedValue outputType = null;
        private ConfigurationSettingLinearValue outputValidBits = null;
        private ConfigurationSettingAllowedValue activation = null;

        /// <summary>
        /// Fixed at construction; Read maps the Type attribute onto it and Write emits its name
        /// back.
        /// </summary>
        public SignalPoolType Type { get; }
        /// <summary>
        /// Stays null when the XML has no ConfigurationSetting children, and Write then emits none.
        /// </summary>
        public IList<ConfigurationSetting> ConfigurationSettingList { get; set; }
        /// <summary>
        /// Mutually exclusive with SourceParameter: Read throws and Validate reports a message when
        /// both are set.
        /// </summary>
        public int? SourceSignalSelectionValue { get; set; }
        public Parameter SourceParameter { get; set; }

        /// <summary>
        /// Leaves the settings list and both sources null.
        /// </summary>
        public OutputSignalPool(SignalPoolType type)
        {
            Type = type;
        }
        public OutputSignalPool(OutputSignalPool original)
        {
            // A null original yields a pool whose Type is the enum's default value and whose other
            // members are all null.
            if (original == null) { return; }

            Type = original.Type;

            // Assigning through the property setter runs GetClone again under that setter's own
            // fixed role.
            if (original.Inversion != null) { Inversion = original.Inversion.GetClone("Inversion") as ConfigurationSettingAllowedValue; }
            if (original.InputType != null) { InputType = original.InputType.GetClone("InputType") as ConfigurationSettingAllowedValue; }
            if (original.InputValidBits != null) { InputValidBits = original.InputValidBits.GetClone("InputValidBits") as ConfigurationSettingLinearValue; }
            if (original.MinInputValue != null) { MinInputValue = original.MinInputValue.GetClone("MinInputValue") as ConfigurationSettingLinearValue; }
            if (original.MaxInputValue != null) { MaxInputValue = original.MaxInputValue.GetClone("MaxInputValue") as ConfigurationSettingLinearValue; }
            if (original.OutputType != null) { OutputType = original.OutputType.GetClone("OutputType") as ConfigurationSettingAllowedValue; }
            if (original.OutputValidBits != null) { OutputValidBits = original.OutputValidBits.GetClone("OutputValidBits") as ConfigurationSettingLinearValue; }
            if (original.MinOutputValue != null) { MinOutputValue = original.MinOutputValue.GetClone("MinOutputValue") as ConfigurationSettingLinearValue; }
            if (original.MaxOutputValue != null) { MaxOutputValue = original.MaxOutputValue.GetClone("MaxOutputValue") as ConfigurationSettingLinearValue; }
            if (original.Activation != null) { Activation = original.Activation.GetClone("MaxOutputValue") as ConfigurationSettingAllowedValue; }

            // Entries are cloned one by one with their own Role; null entries are dropped, so the
            // copy's list can be shorter than the original's.
            if (original.ConfigurationSettingList != null)
            {
                ConfigurationSettingList = new List<ConfigurationSetting>();
                foreach (ConfigurationSetting f in original.ConfigurationSettingList)
                {
                    if (f != null)
                    {
                        ConfigurationSettingList.Add(f.GetClone(f.Role));
                    }
                }
            }
            if (original.SourceSignalSelectionValue != null) { SourceSignalSelectionValue = original.SourceSignalSelectionValue; }
            // Built anew from Index and SubIndex rather than sharing the original's object.
            if (original.SourceParameter != null) { SourceParameter = new Parameter(original.SourceParameter.Index, original.SourceParameter.SubIndex); }
        }

        public static OutputSignalPool Read(XmlElement xmlSignalPool)
        {
            if (xmlSignalPool == null)
            {
                throw new ArgumentNullException(nameof(xmlSignalPool));
            }

            SignalPoolType type;
            // GetAttribute returns an empty string for a missing attribute, and the comparison is
            // case-sensitive, so a missing Type and "binary" both throw.
            string sType = xmlSignalPool.GetAttribute("Type");
            if (sType.Equals("Binary")) { type = SignalPoolType.Binary; }
            else if (sType.Equals("Analog")) { type = SignalPoolType.Analog; }
            else { throw new Exception("Invalid value for attribute Type"); }

            OutputSignalPool outputSignalPool = new OutputSignalPool(type);

            // Only direct ConfigurationSetting children are selected; entries for which
            // ConfigurationSetting.Read returns null are skipped, and the list stays null when
            // there are no such children.
            XmlNodeList xmlConfigurationSettingList = xmlSignalPool.SelectNodes("ConfigurationSetting");
            if (xmlConfigurationSettingList != null && 0 < xmlConfigurationSettingList.Count)
            {
                outputSignalPool.ConfigurationSettingList = new List<ConfigurationSetting>();
                foreach (object xmlConfigurationSettingObject in xmlConfigurationSettingList)
                {
                    XmlElement xmlConfigurationSetting = xmlConfigurationSettingObject as XmlElement;
                    if (xmlConfigurationSetting != null)
                    {
                        ConfigurationSetting configurationSetting = ConfigurationSetting.Read(xmlConfigurationSetting);
                        if (configurationSetting != null)
                        {
                            outputSignalPool.ConfigurationSettingList.Add(configurationSetting);
                        }
                    }
                }
            }

            XmlElement xmlSourceSignal = xmlSignalPool.SelectSingleNode(ConstSourceSignal) as XmlElement;
            if (xmlSourceSignal != null)
            {
                // The attribute must be present and parse as a decimal integer with the invariant
                // culture; "3" gives 3, while "" or "x" throws.
                string sSelectionValue = xmlSourceSignal.GetAttribute(ConstSelectionValue);
                if (string.IsNullOrEmpty(sSelectionValue))
                {
                    throw new Exception(@"Invalid value for attribute SelectionValue");
                }
                int iSelectionValue = 0;
                if (!int.TryParse(sSelectionValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out iSelectionValue))
                {
                    throw new Exception(@"Invalid value for attribute SelectionValue");
                }
                outputSignalPool.SourceSignalSelectionValue = iSelectionValue;
            }

            XmlElement xmlSourceParameter = xmlSignalPool.SelectSingleNode(ConstSourceParameter) as XmlElement;
            if (xmlSourceParameter != null)
            {
                outputSignalPool.SourceParameter = Parameter.Read(xmlSourceParameter);
            }

            // Checked only after both sources are read, so a pool naming both fails as a whole
            // rather than keeping one of them.
            if ((outputSignalPool.SourceSignalSelectionValue != null) && (outputSignalPool.SourceParameter != null))
            {
                throw new Exception(@"SourceSignalSelectionValue as well as SourceParameter are defined");
            }

            return outputSignalPool;
        }

        /// <summary>
        /// Returns the first problem as a message or null, checking in order each setting's own
        /// Validate, duplicate SubIndexOffset values, both sources being set, and then the source
        /// parameter's ranges.
        /// </summary>
        public string Validate()
        {
            if (ConfigurationSettingList != null && 0 < ConfigurationSettingList.Count)
            {
                List<ConfigurationSetting> known = new List<ConfigurationSetting>();
                foreach (ConfigurationSetting cs in ConfigurationSettingList)
                {
                    string sValidate = cs.Validate();
                    if (sValidate != null)
                    {
                        return this.GetType().Name + @": " + sValidate;
                    }
                    // Pairwise comparison against earlier settings; two settings with
                    // SubIndexOffset 2 give "OutputSignalPool: Multiple configuration settings
                    // with SubIndexOffset=2".
                    foreach (ConfigurationSetting alreadyKnown in known)
                    {
                        if (cs.SubIndexOffset == alreadyKnown.SubIndexOffset)
                        {
                            return string.Format(@"{0}: Multiple configuration settings with SubIndexOffset={1}", this.GetType().Name, cs.SubIndexOffset);
                        }
                    }
                    known.Add(cs);
                }
            }

            if ((SourceSignalSelectionValue != null) && (SourceParameter != null))
            {
                return @"SourceSignalSelectionValue as well as SourceParameter are defined";
            }
            if (SourceParameter != null)
            {
                string sValidate = SourceParameter.Validate();
                if (sValidate != null)
                {
                    return this.GetType().Name + @": SourceParameter: " + sValidate;
                }
            }
            return null;
        }

        /// <summary>
        /// Appends a SignalPool element to parentElement before filling it; children follow the
        /// order settings, SourceSignal, SourceParameter, the names Read looks for. Typed settings
        /// reach the XML only if ReInitializeGenericData has copied them into
        /// ConfigurationSettingList.
        /// </summary>
        internal static void Write(OutputSignalPool outputSignalPool, XmlDocument cfgXmlDocument, XmlElement parentElement)
        {
            XmlElement xmlElement = cfgXmlDocument.CreateElement("SignalPool");
            parentElement.AppendChild(xmlElement);
            XmlAttribute xmlAttributeType = cfgXmlDocument.CreateAttribute("Type");
            // For Binary and Analog the enum name equals the string Read accepts, so the value
            // round-trips.
            xmlAttributeType.Value = outputSignalPool.Type.ToString();
            xmlElement.Attributes.Append(xmlAttributeType);

            if (outputSignalPool.ConfigurationSettingList != null)
            {
                foreach (ConfigurationSetting configurationSetting in outputSignalPool.ConfigurationSettingList)
                {
                    ConfigurationSetting.Write(configurationSetting, cfgXmlDocument, xmlElement);
                }
            }
            if (outputSignalPool.SourceSignalSelectionValue != null)
            {
                XmlElement xmlSourceSignal = cfgXmlDocument.CreateElement(ConstSourceSignal);
                xmlElement.AppendChild(xmlSourceSignal);
                XmlAttribute xmlSelectionValue = cfgXmlDocument.CreateAttribute(ConstSelectionValue);
                // Written with the invariant culture to match Read's parse, so 3 becomes "3".
                xmlSelectionValue.Value = ((int)outputSignalPool.SourceSignalSelectionValue).ToString(CultureInfo.InvariantCulture);
                xmlSourceSignal.Attributes.Append(xmlSelectionValue);
            }
            if (outputSignalPool.SourceParameter != null)
            {
                // Uses the same SourceParameter element name that Read selects; Parameter.Write
                // stores Index as four hex digits.
                Parameter.Write(ConstSourceParameter, outputSignalPool.SourceParameter, cfgXmlDocument, xmlElement);
            }
        }

        /// <summary>
        /// Each setter stores value.GetClone with the property's role, or null when value is null,
        /// rather than the passed object; the getter returns that stored instance.
        /// </summary>
        public ConfigurationSettingAllowedValue Inversion
        {
            get { return inversion; }
            set { inversion = value?.GetClone("Inversion") as ConfigurationSettingAllowedValue; }
        }
        public ConfigurationSettingAllowedValue InputType
        {
            get { return inputType; }
            set { inputType = value?.GetClone("InputType") as ConfigurationSettingAllowedValue; }
        }
        public ConfigurationSettingLinearValue InputValidBits
        {
            get { return inputValidBits; }
            set { inputValidBits = value?.GetClone("InputValidBits") as ConfigurationSettingLinearValue; }
        }
        public ConfigurationSettingLinearValue MinInputValue
        {
            get { return minInputValue; }
            set { minInputValue = value?.GetClone("MinInputValue") as ConfigurationSettingLinearValue; }
        }
        public ConfigurationSettingLinearValue MaxInputValue
        {
            get { return maxInputValue; }
            set { maxInputValue = value?.GetClone("MaxInputValue") as ConfigurationSettingLinearValue; }
        }
        public ConfigurationSettingLinearValue MinOutputValue
        {
            get { return minOutputValue; }
            set { minOutputValue = value?.GetClone("MinOutputValue") as ConfigurationSettingLinearValue; }
        }
        public ConfigurationSettingLinearValue MaxOutputValue
        {
            get { return maxOutputValue; }
            set { maxOutputValue = value?.GetClone("MaxOutputValue") as ConfigurationSettingLinearValue; }
        }
        public ConfigurationSettingAllowedValue OutputType
        {
            get { return outputType; }
            set { outputType = value?.GetClone("OutputType") as ConfigurationSettingAllowedValue; }
        }
        public ConfigurationSettingLinearValue OutputValidBits
        {
            get { return outputValidBits; }
            set { outputValidBits = value?.GetClone("OutputValidBits") as ConfigurationSettingLinearValue; }
        }
        public ConfigurationSettingAllowedValue Activation
        {
            get { return activation; }
            set { activation = (value?.GetClone("Activation") as ConfigurationSettingAllowedValue); }
        }

        /// <summary>
        /// Replaces ConfigurationSettingList, including any settings read from XML, with the
        /// non-null settings from nine typed properties in the order listed; call it after changing
        /// them so Write emits them.
        /// </summary>
        public void ReInitializeGenericData()
        {
            List<ConfigurationSetting> configurationSettingList = new List<ConfigurationSetting>();

            if (Inversion != null) { configurationSettingList.Add(Inversion); }
            if (InputType != null) { configurationSettingList.Add(InputType); }
            if (InputValidBits != null) { configurationSettingList.Add(InputValidBits); }
            if (MinInputValue != null) { configurationSettingList.Add(MinInputValue); }
            if (MaxInputValue != null) { configurationSettingList.Add(MaxInputValue); }
            if (MinOutputValue != null) { configurationSettingList.Add(MinOutputValue); }
            if (MaxOutputValue != null) { configurationSettingList.Add(MaxOutputValue); }
            if (OutputType != null) { configurationSettingList.Add(OutputType); }
            if (OutputValidBits != null) { configurationSettingList.Add(OutputValidBits); }

            ConfigurationSettingList = configurationSettingList;
        }

        public override string ToString()
        {
            // Gives for example "OutputSignalPool: Analog".
            return string.Format(@"{0}: {1}", GetType().Name, Type);
        }
    }
}
