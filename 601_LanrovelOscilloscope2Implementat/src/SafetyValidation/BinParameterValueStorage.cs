/*
 * Looks up raw parameter values in a hashtable keyed by the address's Value and turns them into
 * numbers through the tool base. A missing table, a missing key or a conversion that throws each
 * yields null, so callers see one "no value" result.
 */
using System;
using System.Collections;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation
{
    public class BinParameterValueStorage : ISafetyBinParameterValueStorage
    {
        private Hashtable parameterValues;

        private IToolBase toolBase;

        public BinParameterValueStorage(IToolBase toolBase, Hashtable parameterValues) 
        {
            this.parameterValues = parameterValues;
            this.toolBase = toolBase;
        }

        public INumber GetNumericValue(IAddress parameterAddress)
        {
            INumber number;
            if (this.parameterValues != null && this.parameterValues.ContainsKey(parameterAddress.Value)) {
                try {
                    // The stored object goes to CreateNumber as it is, and any exception it raises
                    // is swallowed so the lookup returns null instead.
                    number = toolBase.CreateNumber(this.parameterValues[parameterAddress.Value]);
                }
                catch (Exception) {
                    number = null;
                }
                return number;
            }
            return null;
        }
    }
}
