/*
 * Describes the device types read from XML. DeviceSettings holds the list, and each DeviceSetting
 * carries block sizes, expressions, parameter definitions and advanced setting nodes. The
 * serializer skips the expression strings and carries them instead through CDATA wrapper
 * properties, so their text is kept as raw character data. Advanced settings are turned into
 * objects only when first requested, and then cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Lanrovel.Common.Tools.Configuration;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Dynamic.Config
{
    [XmlRoot("DeviceSettings")]
    [Serializable]
    public class DeviceSettings
    {
        [XmlArray("Devices")]
        [XmlArrayItem("Device")]
        public List<DeviceSetting> Devices { get; set; }
    }

    [Serializable]
    public class DeviceSetting : IDeviceSetting
    {
        /// <summary>
        /// Holds the objects built from AdvancedSettings; they are created once, on the first read
        /// of AdvancedSettingsObjects.
        /// </summary>
        private readonly Lazy<object[]> advancedSettings;

        public DeviceSetting()
        {
            // The factory runs on first access, not here, so by then the deserializer has already
            // set AdvancedSettings; if the list is still null at that moment, an empty array is
            // cached for the life of the instance.
            this.advancedSettings =
                new Lazy<object[]>(() => this.AdvancedSettings?.Select(n => (object)n.Invoke()).ToArray() ?? Array.Empty<object>());
        }

        [XmlArray("AdvancedSettings")]
        [XmlArrayItem("Setting")]
        public List<GenericNode> AdvancedSettings { get; set; }

        [XmlIgnore]
        public object[] AdvancedSettingsObjects => this.advancedSettings.Value;

        [XmlAttribute("BlockSizeDataType")]
        public SoltanoDataType BlockSizeDataType { get; set; }

        [XmlIgnore]
        public string BooleanExpression { get; set; }

        [XmlAttribute("DeviceType")]
        public string DeviceType { get; set; }

        [XmlAttribute("MaxReadBlockSize")]
        public int MaxReadBlockSize { get; set; }

        [XmlIgnore]
        public string MaxReadBlockSizeExpression { get; set; }

        [XmlAttribute("MaxWriteBlockSize")]
        public int MaxWriteBlockSize { get; set; }

        [XmlIgnore]
        public string MaxWriteBlockSizeExpression { get; set; }

        [XmlArray("Parameters")]
        [XmlArrayItem("Parameter")]
        public List<ParameterSetting> ParameterList { get; set; }

        #region IDeviceSetting Members

        public IEnumerable<IParameterSetting> Parameters => this.ParameterList;

        [XmlElement("BooleanExpression")]
        public XmlCDataSection SerializedBooleanExpression
        {
            // Each getter wraps the plain string in a new CDATA node for writing, and each setter
            // copies the node's text back into the ignored string property when reading.
            get => new XmlDocument().CreateCDataSection(this.BooleanExpression);
            set => this.BooleanExpression = value.Value;
        }

        [XmlElement("MaxReadBlockSizeExpression")]
        public XmlCDataSection SerializedMaxReadBlockSizeExpression
        {
            get => new XmlDocument().CreateCDataSection(this.MaxReadBlockSizeExpression);
            set => this.MaxReadBlockSizeExpression = value.Value;
        }

        [XmlElement("MaxWriteBlockSizeExpression")]
        public XmlCDataSection SerializedMaxWriteBlockSizeExpression
        {
            get => new XmlDocument().CreateCDataSection(this.MaxWriteBlockSizeExpression);
            set => this.MaxWriteBlockSizeExpression = value.Value;
        }

        #endregion
    }
}
