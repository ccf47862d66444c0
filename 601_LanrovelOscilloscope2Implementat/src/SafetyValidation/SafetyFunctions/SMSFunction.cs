/*
 * Decides whether the SMS safety function is used and must be validated from one numeric
 * parameter. It reports the function available when the device adapter has that same address. The
 * constructor fills the shared fields and names before calling Initialize, and InitializeTests
 * supplies one positive and one negative test.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
    public class SMSFunction : BaseSafetyFunction
    {
        public SMSFunction(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
        {
            this.binParameterValueStorage = binParameterValueStorage;
            this.parameterValueStorage = parameterValueStorage;
            this.toolBase = toolBase;

            this.epcFile = SafetyFunctionEpcResources.SMS;
            this.functionNameForDialog = "SMS";
            this.functionNameForVariable = "SMS";

            Initialize();
        }
        protected override void EvaluateFunctionVariables()
        {
            var safetyTypeAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10416, 1);
            var safetyTypeValue = parameterValueStorage.GetNumericValue(safetyTypeAddress);

            // A missing value marks the function unused and not to be validated.
            if (safetyTypeValue == null)
            {
                isUsed = false;
                mustBeValidated = false;
                return;
            }

            // Any value above 0 counts as used: 0 gives false, while 1 or 2 gives true. Validation
            // then also requires isEpcEqualToBin to be false.
            isUsed = safetyTypeValue.IsGreaterThan(0);
            mustBeValidated = this.isUsed && !isEpcEqualToBin;
        }

        protected override void EvaluateFunctionAvailability()
        {
            var selectionAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10416, 1);
            // Checks only that the address read above exists on the device, not its value.
            isFunctionAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter(selectionAddress);
        }

        protected override void InitializeTests()
        {
            this.safetyTests = new List<ISafetyTest>()
            {
                new SMSPositiveTest(toolBase, this.parameterValueStorage, this),
                new SMSNegativeTest(toolBase, this.parameterValueStorage, this)
            };
        }
    }
}
