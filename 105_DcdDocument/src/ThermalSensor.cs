using System;
namespace DcdDocument
{
    /// <summary>
    /// An instance of this class represents
    /// a Motor&gt;ThermalSensor element
    /// in a drive commissioning data file.
    /// </summary>
    public class ThermalSensor : Element
    {
        /// <summary>
        /// The name of the
        /// Motor&gt;ThermalSensor element.
        /// </summary>
        public const string ConstThermalSensor = "ThermalSensor";

        /// <summary>
        /// The name of the Type attribute in the
        /// Motor&gt;ThermalSensor element.
        /// </summary>
        public const string ConstType = "Type";

        /// <summary>
        /// The possible types of a thermal sensor.
        /// </summary>
        public enum ThermalSensorValue
        {
            None,
            Ptc,
            Ntc,
            Pt1000,
            K163X,
            Ktty84,
            /// <summary>
            /// The Type attribute is missing or names no known sensor.
            /// </summary>
            Undefined
        }

        #region == construction ============================================

        /// <summary>
        /// Creates a new object of this class with the
        /// specified parent.
        /// </summary>
        /// <param name="parentElement">The parent of this element.</param>
        internal ThermalSensor(Element parentElement)
            : base(parentElement)
        {
            /* this instance has been initialized */
        }

        #endregion

        #region == public properties =======================================

        /// <summary>
        /// Retrieves the xml element name of this element.
        /// </summary>
        public override string ElementName
        {
            get
            {
                return _elementName ?? ConstThermalSensor;
            }
        }

        /// <summary>
        /// Retrieves the sensor type named by the Type attribute.
        /// </summary>
        public ThermalSensorValue TypeValue
        {
            get
            {
                ThermalSensorValue value;
                if (string.IsNullOrEmpty(Type) || !Enum.IsDefined(typeof(ThermalSensorValue), Type)
                    || !Enum.TryParse(Type, out value))
                {
                    return ThermalSensorValue.Undefined;
                }
                return value;
            }
        }

        /// <summary>
        /// Retrieves or sets the value of the Type attribute of the
        /// &lt;<see cref="ElementName"/>&gt; element.
        /// </summary>
        public string Type
        {
            get
            {
                return GetAttributeValue(ConstType);
            }
            set
            {
                AddAttribute(ConstType, value);
            }
        }

        #endregion
    }
}
