/*
 * Holds plain parameter values for one safety option description, together with a checksum
 * property. It can be filled at construction from a sequence of values or later through Assign.
 */
using System.Collections.Generic;

using Lanrovel.Safety.Model;



namespace Lanrovel.Safety.SafetyParameterManager

{

    internal class SafetyParameterset : ParametersetBase

    {

        public SafetyParameterset(ISafetyOptionDescription description)

            : base(description)

        {

        }



        /// <summary>
        /// Values are assigned in sequence order, each keyed by its own parameter. A null sequence
        /// fails when the foreach starts.
        /// </summary>
        public SafetyParameterset(

            ISafetyOptionDescription description,

            IEnumerable<ParameterValue> values)

            : base(description)

        {

            foreach (var value in values)

            {

                Assign(value.Parameter, value);

            }

        }



        /// <summary>
        /// The value is set and read only from outside this class and is never computed here.
        /// </summary>
        internal Checksum Checksum { get; set; }



        internal virtual void Assign(ParameterValue value)

        {

            Assign(value.Parameter, value);

        }

    }

}
