using System;
namespace DcdDocument
{
    /// <summary>
    /// An instance of this class represents the Settings&gt;MotorMonitoring element in a drive commissioning
    /// data file.
    /// </summary>
    public class MotorMonitoring : Element
    {
        /// <summary>
        /// Represents the response of an inverter regarding an overload
        /// in the motor.
        /// </summary>
        public enum Response
        {
            /// <summary>
            /// States that an inverter raises no response to a motor overload condition.
            /// </summary>
            NoResponse = 0,
            /// <summary>
            /// States that an inverter raises an error to a motor overload condition.
            /// </summary>
            Fault = 1,
            /// <summary>
            /// The names the drive commissioning data import uses: FaultA is the error response,
            /// Abort states that an inverter aborts (stops) on a motor overload condition.
            /// </summary>
            FaultA = Fault,
            Abort = 2
        }

        /// <summary>
        /// Represents the name of the 'Settings&gt;MotorMonitoring' xml element in drive commissioning data file(*.dcd).
        /// </summary>
        public const string ConstMotorMonitoring = "MotorMonitoring";

        /// <summary>
        /// Represent the name of the OverloadResponse xml attribute
        /// in drive commissioning data file(*.dcd).
        /// </summary>
        public const string ConstOverloadResponse = "OverloadResponse";

        /// <summary>
        /// The parent is needed by CreateChild&lt;T&gt; and by Activator cloning.
        /// </summary>
        internal MotorMonitoring(Element parentElement)
            : base(parentElement)
        {
        }

        /// <summary>
        /// Gets the xml element name of 'MotorMonitoring" xml element <see cref="ConstMotorMonitoring"/>.
        /// </summary>
        /// <value>The name of the xml element of instance.</value>
        public override string ElementName
        {
            get
            {
                return _elementName ?? ConstMotorMonitoring;
            }
        }

        /// <summary>
        /// Retrieves or sets the value of the OverloadResponse attribute of the
        /// 'MotorMonitoring' xml element. <see cref="ConstMotorMonitoring"/>.
        /// </summary>
        public string OverloadResponse
        {
            get
            {
                return GetAttributeValue(ConstOverloadResponse);
            }
            set
            {
                AddAttribute(ConstOverloadResponse, value);
            }
        }

        /// <summary>
        /// Retrieves or sets the value of the OverloadResponse attribute of the
        /// 'MotorMonitoring' xml element. <see cref="ConstMotorMonitoring"/>.
        /// </summary>
        public Response? OverloadResponseValue
        {
            get
            {
                string value = OverloadResponse;
                Response result;
                // Enum.TryParse also accepts numbers, so "1" gives Fault and an undefined number
                // such as "7" is returned cast as Response.
                return string.IsNullOrEmpty(value) || !Enum.TryParse(value, out result) ? null : (Response?)result;
            }
            set
            {
                // Null removes the value by storing null; otherwise the member name is written,
                // such as "Fault".
                OverloadResponse = value == null ? null : Enum.GetName(typeof(Response), value ?? Response.NoResponse);
            }
        }
    }
}
