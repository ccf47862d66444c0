/*
 * Base storage for a parameter set: one value per parameter object in a dictionary, where
 * assigning again replaces the entry.
 */
using System.Collections.Generic;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.SafetyParameterManager
{
    abstract class ParametersetBase : ISafetyParameterset
    {
        private readonly Dictionary<ISafetyParameter, IParameterValue> parameterValues;

        protected ParametersetBase(ISafetyOptionDescription description)
        {
            this.Description = description;
            this.parameterValues = new Dictionary<ISafetyParameter, IParameterValue>();
        }

        public ISafetyOptionDescription Description { get; private set; }

        public IEnumerable<IParameterValue> ParameterValues
        {
            // A live view of the stored values, not a copy.
            get { return this.parameterValues.Values; }
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException when the parameter has no assigned
        /// value.
        /// </summary>
        internal IParameterValue GetValue(ISafetyParameter parameter)
        {
            return this.parameterValues[parameter];
        }

        protected void Assign(ISafetyParameter safetyParameter, IParameterValue parameterValue)
        {
            this.parameterValues[safetyParameter] = parameterValue;
        }
    }
}
