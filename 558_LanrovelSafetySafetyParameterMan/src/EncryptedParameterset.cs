using System.Collections;
using System.Collections.Generic;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.SafetyParameterManager
{
    /// <summary>
    /// Represents an encrypted set of values for the parameters of a safety option.
    /// </summary>
    /// <seealso cref="ParametersetBase" />
    /// <seealso cref="IEnumerable{T}" />
    internal class EncryptedParameterset : ParametersetBase, IEnumerable<EncryptedParameterValue>
    {
        public EncryptedParameterset(ISafetyOptionDescription description)
            : base(description)
        {
        }

        /// <summary>
        /// Assigns the specified parameter value.
        /// </summary>
        /// <param name="value">The value.</param>
        internal void Assign(EncryptedParameterValue value)
        {
            // The parameter is taken from the value itself, so a value is always stored under the
            // parameter it was built for.
            Assign(value.Parameter, value);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        public IEnumerator<EncryptedParameterValue> GetEnumerator()
        {
            // The enumerator works on a snapshot list, so assigning values while iterating does
            // not affect the running enumeration.
            var result = new List<EncryptedParameterValue>();
            // Values of other types held by the base set are skipped, so the count here can be
            // lower than the number of assigned parameters.
            foreach (IParameterValue parameterValue in ParameterValues)
            {
                var parameterValueObject = parameterValue as EncryptedParameterValue;
                if (parameterValueObject != null)
                {
                    result.Add(parameterValueObject);
                }
            }
            return result.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator forwards to the typed one so both see the same filtered
            // list.
            return GetEnumerator();
        }
    }
}
