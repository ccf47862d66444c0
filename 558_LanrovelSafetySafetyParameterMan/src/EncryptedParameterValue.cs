using System;

namespace Lanrovel.Safety.SafetyParameterManager
{
    /// <summary>
    /// Represents an encrypted parameter value.
    /// </summary>
    /// <seealso cref="ParameterValueBase" />
    internal class EncryptedParameterValue : ParameterValueBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EncryptedParameterValue" /> class.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="value"/> is <see langword="null"/>
        /// </exception>
        public EncryptedParameterValue(Model.ISafetyParameter parameter, byte[] value)
                : base(parameter)
        {
            // Null is rejected here because the array is later returned as both Value and
            // EncryptedValue.
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            // The array is stored as given, not copied, so changes the caller makes to it
            // afterwards show through both properties.
            this.encryptedValue = value;
        }

        /// <summary>
        /// Gets the parameter value.
        /// </summary>
        public override object Value
        {
            // Value exposes the raw bytes; no decryption or type check against the parameter's
            // data type happens here.
            get { return this.encryptedValue; }
        }

        /// <summary>
        /// Gets the encrypted parameter value.
        /// </summary>
        internal byte[] EncryptedValue
        {
            get { return this.encryptedValue; }
        }

        /// <summary>
        /// The encrypted value.
        /// </summary>
        private readonly byte[] encryptedValue;
    }
}
