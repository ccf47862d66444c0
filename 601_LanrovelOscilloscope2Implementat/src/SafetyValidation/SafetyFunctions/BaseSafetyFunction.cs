/*
 * Shared base for safety functions that decide, from stored parameter values, whether a function
 * is used, available and in need of validation, and that hold its tests. A subclass sets the
 * storages, toolBase and EPC resource, then calls Initialize. Initialize compares each parameter
 * address listed in the EPC resource between the stored values and the bin values. It then runs
 * the subclass hooks for variables, availability and tests, in that order.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
    public abstract class BaseSafetyFunction : ISafetyFunction
    {
        protected IToolBase toolBase;
        protected string functionNameForDialog;
        protected string functionNameForVariable;

        protected bool isUsed;
        protected bool mustBeValidated;
        /// <summary>
        /// Stays true unless a subclass's EvaluateFunctionAvailability overwrites it.
        /// </summary>
        protected bool isFunctionAvailable = true;

        protected List<ISafetyTest> safetyTests;
        protected byte[] epcFile;

        protected ISafetyParameterValueStorage parameterValueStorage;
        protected ISafetyBinParameterValueStorage binParameterValueStorage;

        /// <summary>
        /// True only when every EPC-listed parameter has a stored value and a bin value and the two
        /// are equal; subclasses use it to skip validation.
        /// </summary>
        protected bool isEpcEqualToBin;
        private List<IAddress> _functionParametersFromEpcFile;

        protected abstract void EvaluateFunctionVariables();

        protected abstract void EvaluateFunctionAvailability();

        protected abstract void InitializeTests();

        public string FunctionNameForDialog
        {
            get { return functionNameForDialog; }
        }

        public string FunctionNameForVariable
        {
            get { return functionNameForVariable; }
        }

        public bool IsUsed
        {
            get { return isUsed; }
        }

        public bool MustBeValidated
        {
            get { return mustBeValidated; }
        }

        public bool IsFunctionAvailable
        {
            get { return isFunctionAvailable; }
        }

        public List<ISafetyTest> SafetyTests { get { return safetyTests; } }

        public List<IAddress> FunctionParametersFromEpcFile { get { return _functionParametersFromEpcFile; } }

        /// <summary>
        /// Explicit interface implementation, so the bin storage is reachable only through an
        /// ISafetyFunction reference.
        /// </summary>
        ISafetyBinParameterValueStorage ISafetyFunction.binParameterValueStorage
        {
            get { return binParameterValueStorage; }
        }

        /// <summary>
        /// Without an EPC resource the address list is empty, so the loop does nothing and the flag
        /// becomes true.
        /// </summary>
        private void ReadEpcAndSetValue()
        {
            if (epcFile is null == false)
            {
                _functionParametersFromEpcFile = toolBase.FrameSafetyValidationFactory.CreateSafetyValidation().GetAddressListFromEpcFile(epcFile, toolBase);
            }
            else
            {
                _functionParametersFromEpcFile = new List<IAddress>();
            }

            for (int i = 0; i < _functionParametersFromEpcFile.Count; i++)
            {
                IAddress parameter = _functionParametersFromEpcFile[i];
                INumber savedValue = parameterValueStorage.GetNumericValue(parameter);
                INumber binfileValue = binParameterValueStorage.GetNumericValue(parameter);

                // The first missing value on either side, or the first mismatch, sets the flag to
                // false and stops the scan.
                if (binfileValue is null || savedValue is null || binfileValue.IsEqualTo(savedValue) == false)
                {
                    isEpcEqualToBin = false;
                    return;
                }
            }

            isEpcEqualToBin = true;
        }

        /// <summary>
        /// ReadEpcAndSetValue must run first because subclasses read isEpcEqualToBin in
        /// EvaluateFunctionVariables. Tests come last, since they receive the fully evaluated
        /// function instance.
        /// </summary>
        protected void Initialize()
        {
            ReadEpcAndSetValue();
            EvaluateFunctionVariables();
            EvaluateFunctionAvailability();
            InitializeTests();

        }
    }
}
