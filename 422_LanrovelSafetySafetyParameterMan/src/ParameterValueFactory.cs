/*
 * Public entry point that builds parameter values from three kinds of input. An object must
 * already have the exact matching type. A string is first checked and converted by Converter
 * according to the parameter's data type. A byte array is wrapped as an encrypted value without
 * any type check. Each overload rejects a null parameter before construction.
 */
using System;
using Lanrovel.Safety.Common;

using Lanrovel.Safety.Model;

using Lanrovel.Safety.Services;



namespace Lanrovel.Safety.SafetyParameterManager

{

    public class ParameterValueFactory : IParameterValueFactory

    {

        /// <summary>
        /// A null value is rejected by the ParameterValue constructor, and a value of the wrong
        /// type raises ArgumentException.
        /// </summary>
        public IParameterValue CreateParameterValue(ISafetyParameter parameter, object value)

        {

            if (parameter is null)

            {

                throw new ArgumentNullException(nameof(parameter));

            }



            return new ParameterValue(parameter, value);

        }



        public IParameterValue CreateParameterValue(ISafetyParameter parameter, string value)

        {

            if (parameter is null)

            {

                throw new ArgumentNullException(nameof(parameter));

            }



            if (value is null)

            {

                throw new ArgumentNullException(nameof(value));

            }



            // Convertibility is tested first, so a bad string gives this message and not an error
            // from the conversion itself.
            if (false == Converter.CanConvert(parameter.DataType, value))

            {

                throw new ArgumentException("Value cannot be converted into specified type.");

            }



            // The converted object still passes through the exact-type check in the ParameterValue
            // constructor.
            return new ParameterValue(parameter, Converter.ConvertToObject(parameter.DataType, value));

        }



        public IParameterValue CreateParameterValue(ISafetyParameter parameter, byte[] value)

        {

            if (parameter is null)

            {

                throw new ArgumentNullException(nameof(parameter));

            }



            // A null array is rejected by the EncryptedParameterValue constructor.
            return new EncryptedParameterValue(parameter, value);

        }

    }

}
