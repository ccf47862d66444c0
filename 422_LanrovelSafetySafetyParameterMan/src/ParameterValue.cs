/*
 * Holds a plain, unencrypted parameter value and checks it at construction. The check requires the
 * runtime type of the value to be exactly the CLR type mapped from the parameter's data type. A
 * ParameterValue therefore never holds a value of the wrong type. The same check is exposed as
 * IsValidValue so that other code can test a value before building one.
 */
using System;


using System.Globalization;




using Lanrovel.Safety.Model;



namespace Lanrovel.Safety.SafetyParameterManager

{
    internal partial class ParameterValue : ParameterValueBase

    {

        public ParameterValue(ISafetyParameter parameter, object value)

            : base(parameter)

        {

            if (value is null)

            {

                throw new ArgumentNullException(nameof(value));

            }



            // The check runs after the base constructor has stored Parameter, so this.Parameter is
            // already non-null here.
            if (!IsValidValue(this.Parameter, value))

            {

                throw new ArgumentException(

                    string.Format(

                        CultureInfo.InvariantCulture,

                        "Value '{0}' is not valid.",

                        value));

            }



            parameterValue = value;

        }



        public override object Value => parameterValue;



        /// <summary>
        /// The text comes from the stored object's own ToString. Numbers format in the current
        /// culture, while the error message above uses the invariant culture.
        /// </summary>
        public override string ToString() => this.Value.ToString();



        /// <summary>
        /// The match is exact, with no widening or conversion. For example, a boxed int 5 for an
        /// Integer16 parameter fails, because Int32 is not Int16. The method returns false in that
        /// case.
        /// </summary>
        internal static bool IsValidValue(ISafetyParameter parameter, object value)

        {

            Type valueType = GetValueType(parameter);

            if (valueType != value.GetType())

            {

                return false;

            }



            return true;

        }



        private static Type GetValueType(ISafetyParameter parameter)

        {

            switch (parameter.DataType)

            {

                case ParameterDataType.Bool:

                    return typeof(bool);



                case ParameterDataType.Byte:

                    return typeof(byte);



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



                // An unmapped data type makes IsValidValue throw instead of returning false.
                default:

                    throw new NotImplementedException("Conversion of data type not implemented.");

            }

        }

    }

}
