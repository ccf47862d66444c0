/*
 * Decides whether the CAS safety function is used and must be validated, from the stored value at
 * address 8484/0. A value greater than 0 marks it used, and validation is needed only when the EPC
 * parameters differ from the bin values. Device availability is checked separately on the same
 * address.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
    public class CASFunction : BaseSafetyFunction
    {
        public CASFunction(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage,
            ISafetyBinParameterValueStorage binParameterValueStorage)
        {
            this.binParameterValueStorage = binParameterValueStorage;
            this.parameterValueStorage = parameterValueStorage;
            this.toolBase = toolBase;
            epcFile = SafetyFunctionEpcResources.CAS;
            functionNameForDialog = "CAS";
            functionNameForVariable = "CAS";
            Initialize();
        }

        protected override void EvaluateFunctionVariables()
        {
            INumber function = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(
                8484, 0));
            if (function == null)
            {
                isUsed = false;
                mustBeValidated = false;
                return;
            }
            // For example, 2 gives used and 0 gives unused; a negative value also counts as
            // unused.
            isUsed = function.IsGreaterThan(0);
            mustBeValidated = isUsed
                              && !isEpcEqualToBin;
        }

        protected override void EvaluateFunctionAvailability()
        {
            IIndexAddress address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(
                8484, 0);
            // Availability asks the device adapter whether the parameter exists, independent of
            // whether a stored value was found above.
            isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(address);
        }

        protected override void InitializeTests()
        {
            safetyTests = new List<ISafetyTest>()
            {
                new CasPositiveTest(toolBase,parameterValueStorage,this),
            };
        }
    }
}
