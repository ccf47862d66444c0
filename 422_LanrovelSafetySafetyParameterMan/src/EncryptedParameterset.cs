/*
 * Holds encrypted parameter values for one safety option description. Values are added through
 * Assign, keyed by their own parameter. Enumeration yields only the entries that are encrypted
 * values.
 */
using Lanrovel.Safety.Model;

using System.Collections;

using System.Collections.Generic;



namespace Lanrovel.Safety.SafetyParameterManager

{

    internal class EncryptedParameterset : ParametersetBase, IEnumerable

    {

        public EncryptedParameterset(ISafetyOptionDescription description)

            : base(description)

        {

        }



        internal void Assign(EncryptedParameterValue value)

        {

            Assign(value.Parameter, value);

        }



        /// <summary>
        /// `new` hides the base enumerator. It copies the matching values into a fresh list, so the
        /// set can change during a loop without disturbing it. Entries of any other value type are
        /// silently skipped.
        /// </summary>
        public new IEnumerator<EncryptedParameterValue> GetEnumerator()

        {

            List<EncryptedParameterValue> encryptedParameters = new List<EncryptedParameterValue>();



            foreach (var parameter in this.ParameterValues)

            {

                if (parameter is EncryptedParameterValue p)

                {

                    encryptedParameters.Add(p);

                }

            }



            return encryptedParameters.GetEnumerator();

        }



        /// <summary>
        /// Non-generic callers, such as a plain foreach over IEnumerable, also go through the
        /// filtered enumerator above.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()

        {

            return GetEnumerator();

        }

    }

}
