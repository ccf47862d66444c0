/*
 * Defines one device parameter as read from XML: its index and subindex, data type, ordering,
 * result handling, and its boolean and value expressions. The expressions are stored as CDATA
 * elements through wrapper properties, while the serializer ignores the plain string properties.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Dynamic.Config
{
    [Serializable]
    public class ParameterSetting : IParameterSetting
    {
        #region IParameterSetting Members

        [XmlIgnore]
        public string BooleanExpression { get; set; }

        [XmlAttribute("DataType")]
        public SoltanoDataType DataType { get; set; }

        [XmlAttribute("Index")]
        public ushort Index { get; set; }

        [XmlAttribute("OrderNumber")]
        public int OrderNumber { get; set; }

        [XmlAttribute("ResultBehaviour")]
        public ParameterResultBehaviour ResultBehaviour { get; set; }

        [XmlElement("BooleanExpression")]
        public XmlCDataSection SerializedBooleanExpression
        {
            get => new XmlDocument().CreateCDataSection(this.BooleanExpression);
            set => this.BooleanExpression = value.Value;
        }

        [XmlElement("ValueExpression")]
        public XmlCDataSection SerializedValueExpression
        {
            get => new XmlDocument().CreateCDataSection(this.ValueExpression);
            set => this.ValueExpression = value.Value;
        }

        [XmlAttribute("SubIndex")]
        public byte SubIndex { get; set; }

        [XmlIgnore]
        public string ValueExpression { get; set; }

        [XmlAttribute("VariableName")]
        public string VariableName { get; set; }

        /// <summary>
        /// This property has no XML attribute, so the serializer writes and reads it as a child
        /// element named ByteLength; it supplies the byte length of the driver parameter built from
        /// this setting.
        /// </summary>
        public int ByteLength { get; set; }

        #endregion
    }
}
