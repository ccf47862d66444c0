using System;
using System.Globalization;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.SafetyParameterManager
{
    /// <summary>
    /// Represents a parameter value.
    /// </summary>
    /// <seealso cref="ParameterValueBase" />
    internal class ParameterValue : ParameterValueBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterValue" /> class.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="value"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The 'value' is not valid. Provide a value that fits to the data type of 'parameter'.
        /// </exception>
        public ParameterValue(Model.ISafetyParameter parameter, object value)
            : base(parameter)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            // Validation runs after the base constructor has set Parameter, which it needs to look
            // up the data type.
            if (!IsValidValue(this.Parameter, value))
            {
                // The message is formatted with the invariant culture so numbers read the same on
                // every machine.
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Value '{0}' is not valid.", value));
            }
            this.parameterValue = value;
        }

        /// <summary>
        /// Gets the parameter value.
        /// </summary>
        public override object Value
        {
            get { return this.parameterValue; }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        public override string ToString()
        {
            // Value is never null here because the constructor rejects null.
            return this.Value.ToString();
        }

        /// <summary>
        /// Determines whether the specified value is valid for the <see cref="P:Parameter.DataType" />.
        /// </summary>
        /// <param name="parameter">The parameter that contains information about the data type.</param>
        /// <param name="value">The value to validate.</param>
        internal static bool IsValidValue(Model.ISafetyParameter parameter, object value)
        {
            // The check compares exact runtime types with no conversion, so an Int32 of 5 is
            // rejected for an Unsigned8 parameter; a boxed Byte must be passed instead.
            if (GetValueType(parameter) != value.GetType())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the type of the underlying value based on the data type of the <paramref name="parameter"/>.
        /// </summary>
        /// <param name="parameter">The parameter to determine the <see cref="P:Parameter.DataType"/>.</param>
        private static Type GetValueType(ISafetyParameter parameter)
        {
            // Each data type maps to exactly one CLR type; keep this switch in step with
            // ValueDataLength in ParameterValueBase when adding a data type.
            switch (parameter.DataType)
            {
                case ParameterDataType.Boolean:
                    return typeof(Boolean);
                case ParameterDataType.Unsigned8:
                    return typeof(Byte);
                case ParameterDataType.Integer16:
                    return typeof(Int16);
                case ParameterDataType.Integer32:
                    return typeof(Int32);
                case ParameterDataType.Integer64:
                    return typeof(Int64);
                case ParameterDataType.Unsigned16:
                    return typeof(UInt16);
                case ParameterDataType.Unsigned32:
                    return typeof(UInt32);
                case ParameterDataType.Unsigned64:
                    return typeof(UInt64);
                default:
                    // An unmapped data type throws instead of returning false, so construction
                    // fails with NotImplementedException rather than ArgumentException.
                    throw new NotImplementedException("Conversion of data type not implemented.");
            }
        }

        /// <summary>
        /// The value of the parameter.
        /// </summary>
        private readonly object parameterValue;
    }
}
