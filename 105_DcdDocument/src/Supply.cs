namespace DcdDocument
{
    /// <summary>
    /// An instance of this class represents
    /// a DriveSolution&gt;Supply element
    /// in a drive commissioning data file.
    /// </summary>
    public class Supply : Element
    {
        /// <summary>
        /// The name of the
        /// DriveSolution&gt;Supply element.
        /// </summary>
        public const string ConstSupply = "Supply";

        /// <summary>
        /// The name of the Voltage attribute in the
        /// DriveSolution&gt;Supply element.
        /// </summary>
        public const string ConstVoltage = "Voltage";

        #region == construction ============================================

        /// <summary>
        /// Creates a new object of this class with the
        /// specified parent.
        /// </summary>
        /// <param name="parentElement">The parent of this element.</param>
        internal Supply(Element parentElement)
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
                return _elementName ?? ConstSupply;
            }
        }

        /// <summary>
        /// Retrieves the valid drive commissioning data file value
        /// of the Voltage attribute, or null if it is missing or
        /// not a valid unsigned integer number.
        /// </summary>
        public uint? VoltageValue
        {
            get
            {
                uint value;
                if (string.IsNullOrEmpty(Voltage) || !uint.TryParse(Voltage, out value))
                {
                    return null;
                }
                return value;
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
