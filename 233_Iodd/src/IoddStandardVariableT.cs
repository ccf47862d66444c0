using System;

namespace Iodd
{
    /// <summary>
    /// Represents the IODD's standard variable.
    /// Storage Index 8000 - AE7F are reserved for Standard Variables.
    /// </summary>
    public class IoddStandardVariableT : VariableT
    {
        /// <summary>
        /// Constant value that represents the XML root element
        /// e.g.&lt;mandatory>
        /// </summary>
        public const string ConstMandatory = "mandatory";

        /// <summary>
        /// Constructor to initialize an instance of IoddStandardVariableT
        /// and register at parent element. 
        /// </summary>
        /// <param name="parentElement"></param>
        public IoddStandardVariableT(ElementT parentElement) : base(parentElement)
        {
        }

        /// <summary>
        /// This attribute determines if the parameter shall be factory programmed by the I/O device vendor.
        /// </summary>
        public bool Mandatory
        {
            // A missing attribute reads as false; any text other than "true" or "false" in either
            // case makes bool.Parse throw FormatException.
            get
            {
                string mandatoryString = GetAttributeValue(ConstMandatory);
                return mandatoryString != null && bool.Parse(mandatoryString);
            }
            // Stores "true" or "false" as lower case schema booleans, which bool.Parse reads back.
            set
            {
                AddAttribute(ConstMandatory, value ? "true" : "false");
            }
        }
    }
}
