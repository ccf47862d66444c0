namespace DcdDocument
{
    /// <summary>
    /// An instance of this class represents
    /// a Motor&gt;OperatingPoint element
    /// in a drive commissioning data file.
    /// </summary>
    public class OperatingPoint : Element
    {
        /// <summary>
        /// The name of the
        /// Motor&gt;OperatingPoint element.
        /// </summary>
        public const string ConstOperatingPoint = "OperatingPoint";

        /// <summary>
        /// The name of the Voltage attribute in the
        /// Motor&gt;OperatingPoint element.
        /// </summary>
        public const string ConstVoltage = "Voltage";

        /// <summary>
        /// The name of the Frequency attribute in the
        /// Motor&gt;OperatingPoint element.
        /// </summary>
        public const string ConstFrequency = "Frequency";

        /// <summary>
        /// The name of the CircuitConfiguration attribute in the
        /// Motor&gt;OperatingPoint element.
        /// </summary>
        public const string ConstCircuitConfiguration = "CircuitConfiguration";

        /// <summary>
        /// The name of the C86Code attribute in the
        /// Motor&gt;OperatingPoint element.
        /// </summary>
        public const string ConstC86Code = "C86Code";

        /// <summary>
        /// The possible circuit values of an OperatingPoint.
        /// </summary>
        public enum CircuitValue
        {
            /// <summary>
            /// Star circuit.
            /// </summary>
            Y,
            /// <summary>
            /// Delta circuit.
            /// </summary>
            D,
            /// <summary>
            /// Circuit type is undefined.
            /// </summary>
            Undefined,
            /// <summary>
            /// The names the drive commissioning data import uses for the star and delta circuit.
            /// </summary>
            star = Y,
            delta = D
        };

        #region == construction ============================================

        /// <summary>
        /// Creates a new object of this class with the
        /// specified parent.
        /// </summary>
        /// <param name="parentElement">The parent of this element.</param>
        internal OperatingPoint(Element parentElement)
            : base(parentElement)
        { /* this instance has been initialized */ }

        #endregion

        #region == public methods ==========================================

        #endregion

        #region == public properties =======================================

        /// <summary>
        /// Retrieves/Sets the xml element name of this element.
        /// <para>
        /// If the element name is null the return value will be
        /// the <see cref="Element.ConstElement">
        /// standard element name</see>
        /// of a
        /// <see cref="Element"/>.
        /// </para>
        /// </summary>
        public override string ElementName
        {
            get
            {
                return _elementName ?? ConstOperatingPoint;
            }
        }

        /// <summary>
        /// Retrieves the valid drive commissioning data file value
        /// of the C86Code attribute.
        /// <para>
        /// This value has to be a valid integer number; if the drive commissioning data file contains an invalid value
        /// (or the attribute does not exist) the return value will be null.
        /// </para>
        /// </summary>
        public int? C86CodeValue
        {
            get
            {
                // Missing or empty gives null.
                if (string.IsNullOrEmpty(C86Code))
                {
                    return null;
                }
                try
                {
                    int value;
                    // TryParse uses the current culture and does not throw, so a value such as
                    // "12.5" simply gives null.
                    if (int.TryParse(C86Code, out value))
                    {
                        return value;
                    }
                    return null;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Retrieves or sets the value of the C86Code attribute of the
        /// &lt;<see cref="ElementName"/>&gt; element.
        /// </summary>
        public string C86Code
        {
            get
            {
                return GetAttributeValue(ConstC86Code);
            }
            set
            {
                AddAttribute(ConstC86Code, value);
            }
        }

        /// <summary>
        /// Returns the circuit value of this OperatingPoint instance as
        /// defined in the dcd file structure.
        /// </summary>
        public CircuitValue Circuit
        {
            get
            {
                // Missing or empty counts as Undefined.
                if (string.IsNullOrEmpty(CircuitConfiguration))
                {
                    return CircuitValue.Undefined;
                }
                try
                {
                    // Case-sensitive: lower-case "y" or "d" gives Undefined.
                    switch (CircuitConfiguration)
                    {
                        case "Y":
                            return CircuitValue.Y;
                        case "D":
                            return CircuitValue.D;
                        default:
                            return CircuitValue.Undefined;
                    }
                }
                catch
                {
                    return CircuitValue.Undefined;
                }
            }
        }

        /// <summary>
        /// Retrieves or sets the value of the CircuitConfiguration attribute of
        /// &lt;<see cref="ElementName"/>&gt; element.
        /// </summary>
        public string CircuitConfiguration
        {
            get
            {
                return GetAttributeValue(ConstCircuitConfiguration);
            }
            set
            {
                AddAttribute(ConstCircuitConfiguration, value);
            }
        }

        /// <summary>
        /// Retrieves the valid drive commissioning data file value
        /// of the Frequency attribute.
        /// <para>
        /// This value has to be a valid unsigned integer number;
        /// if the drive commissioning data file contains an invalid value
        /// (or the attribute does not exist) the return value will be null.
        /// </para>
        /// </summary>
        public uint? FrequencyValue
        {
            get
            {
                if (string.IsNullOrEmpty(Frequency))
                {
                    return null;
                }
                try
                {
                    uint value;
                    // A negative or decimal value such as "-50" or "50.5" is rejected and gives
                    // null.
                    if (uint.TryParse(Frequency, out value))
                    {
                        return value;
                    }
                    return null;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Retrieves or sets the value of the Frequency attribute of the
        /// &lt;<see cref="ElementName"/>&gt; element.
        /// </summary>
        public string Frequency
        {
            get
            {
                return GetAttributeValue(ConstFrequency);
            }
            set
            {
                AddAttribute(ConstFrequency, value);
            }
        }

        /// <summary>
        /// Retrieves the valid drive commissioning data file value
        /// of the Voltage attribute.
        /// <para>
        /// This value has to be a valid unsigned integer number;
        /// if the drive commissioning data file contains an invalid value
        /// (or the attribute does not exist) the return value will be null.
        /// </para>
        /// </summary>
        public uint? VoltageValue
        {
            get
            {
                if (string.IsNullOrEmpty(Voltage))
                {
                    return null;
                }
                try
                {
                    uint value;
                    // Values above 4294967295 fail to parse and give null.
                    if (uint.TryParse(Voltage, out value))
                    {
                        return value;
                    }
                    return null;
                }
                catch { return null; }
            }
        }

        /// <summary>
        /// Retrieves or sets the value of the Voltage attribute of the
        /// &lt;<see cref="ElementName"/>&gt; element.
        /// </summary>
        public string Voltage
        {
            get
            {
                return GetAttributeValue(ConstVoltage);
            }
            set
            {
                AddAttribute(ConstVoltage, value);
            }
        }

        #endregion
    }
}
