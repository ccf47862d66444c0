/*
 * Wraps an already-encrypted byte array as a parameter value; the bytes are stored and returned as
 * given, with no type check, decoding or copy.
 */
using System;

using Lanrovel.Safety.Model;



namespace Lanrovel.Safety.SafetyParameterManager

{

    internal partial class EncryptedParameterValue : ParameterValueBase

    {

        public EncryptedParameterValue(ISafetyParameter parameter, byte[] value)

            : base(parameter)

        {

            // A null array is rejected here, while an empty array is accepted.
            if (value is null)

            {

                throw new ArgumentNullException(nameof(value));

            }



            encryptedValue = value;

        }



        public override object Value => encryptedValue;



        internal byte[] EncryptedValue => encryptedValue;

    }

}
