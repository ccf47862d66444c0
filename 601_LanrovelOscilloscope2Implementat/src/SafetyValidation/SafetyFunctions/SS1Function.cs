/*
 * Decides whether the SS1 safety function is used and must be validated from two numeric
 * parameters, and reports it available when the device adapter has a separate selection address.
 * The constructor stores the tool base, both storages, the EPC resource and the names before
 * calling Initialize. The overrides read those fields, so this order must hold. InitializeTests
 * supplies one positive and one negative SS1 test owned by this function.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
    public class SS1Function : BaseSafetyFunction
    {
        public SS1Function(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
        {
            this.binParameterValueStorage = binParameterValueStorage;
            this.parameterValueStorage = parameterValueStorage;
            this.toolBase = toolBase;

            this.epcFile = SafetyFunctionEpcResources.SS1;
            this.functionNameForDialog = "SS1";
            this.functionNameForVariable = "SS1";

            Initialize();
        }
        protected override void EvaluateFunctionVariables()
        {
            var standstillDelayAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10389, 0);
            var ss1ActivationAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10390, 0);

            var standstillDelayValue = parameterValueStorage.GetNumericValue(standstillDelayAddress);
            var ss1ActivationValue = parameterValueStorage.GetNumericValue(ss1ActivationAddress);

            // If either value is missing, the function is treated as unused and not validated.
            if (standstillDelayValue == null ||
                ss1ActivationValue == null)
            {
                isUsed = false;
                mustBeValidated = false;
                return;
            }

            // Either term suffices. For example, a delay of 0 with activation 1 gives true, while
            // a delay of 0 with activation 0 or 2 gives false.
            isUsed = standstillDelayValue.IsGreaterThan(0)
                || ss1ActivationValue.IsEqualTo(1);

            // Validation is needed only when the function is used and isEpcEqualToBin is false.
            mustBeValidated = this.isUsed && !isEpcEqualToBin;
        }

        protected override void EvaluateFunctionAvailability()
        {
            // This address differs from the two read above; only its presence on the device is
            // checked.
            var selectionAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10391, 1);
            isFunctionAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter(selectionAddress);
        }

        protected override void InitializeTests()
        {
            // Replaces the test list with the two SS1 tests, each sharing this function's
            // parameter storage.
            this.safetyTests = new List<ISafetyTest>()
            {
                new SS1PositiveTest(toolBase, this.parameterValueStorage, this),
                new SS1NegativeTest(toolBase, this.parameterValueStorage, this),
            };
        }
    }
}
