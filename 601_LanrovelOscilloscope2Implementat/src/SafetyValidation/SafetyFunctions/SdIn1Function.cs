/*
 * Sets up the SD-In1 safety function. It decides whether the function is used from one parameter
 * (8472 sub-index 1), requires validation when it is used and isEpcEqualToBin is false, and
 * reports it available when the device has that same parameter. It supplies a single test.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
    public class SdIn1Function : BaseSafetyFunction
    {
        public SdIn1Function(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
        {
            this.binParameterValueStorage = binParameterValueStorage;
            this.parameterValueStorage = parameterValueStorage;
            this.toolBase = toolBase;

            this.epcFile = SafetyFunctionEpcResources.SD_In1;

            this.functionNameForDialog = "SD-In1";
            this.functionNameForVariable = "SD_In1";

            Initialize();
        }

        protected override void EvaluateFunctionVariables()
        {
            INumber functionUsed = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(8472, 1)); //Safety function

            if (functionUsed == null)
            {
                isUsed = false;
                mustBeValidated = false;
                return;
            }

            // Any value above 0 counts as used. For example, 3 gives true and 0 gives false.
            isUsed = functionUsed.IsGreaterThan(0);

            // Used with isEpcEqualToBin true gives false, so no validation is asked for.
            mustBeValidated = isUsed && !isEpcEqualToBin;
        }

        protected override void EvaluateFunctionAvailability()
        {
            // This is the same address that the usage check reads: the device can have the
            // parameter while it holds 0, leaving the function available but unused.
            IIndexAddress functionAvailabilityParameter = toolBase.ModelFactory.CreateAddress<IIndexAddress>(8472, 1); //Safety function

            isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(functionAvailabilityParameter);
        }

        protected override void InitializeTests()
        {
            // A one-entry list, and its test receives this instance.
            safetyTests = new List<ISafetyTest>()
            {
                new SdIn1PositiveTest(toolBase,parameterValueStorage, this),
            };
        }
    }
}
