/*
 * Decides whether the SOS safety function is used and must be validated from two numeric
 * parameters, and checks availability through a third address on the device adapter. The
 * constructor sets the shared fields and names, then calls Initialize. The validation decision
 * also consults a freshly built SS2Function, so SOS can need validation even when it is not itself
 * used. InitializeTests supplies one positive and one negative test.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
    public class SOSFunction : BaseSafetyFunction
    {
        public SOSFunction(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
        {
            this.binParameterValueStorage = binParameterValueStorage;
            this.parameterValueStorage = parameterValueStorage;
            this.toolBase = toolBase;

            this.epcFile = SafetyFunctionEpcResources.SOS;
            this.functionNameForDialog = "SOS";
            this.functionNameForVariable = "SOS";

            Initialize();
        }
        protected override void EvaluateFunctionVariables()
        {
            var standstillDelayAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10397, 0);
            var sosActivationAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10398, 0);

            var standstillDelayValue = parameterValueStorage.GetNumericValue(standstillDelayAddress);
            var sosActivationValue = parameterValueStorage.GetNumericValue(sosActivationAddress);

            // If either value is missing, the function is unused and not validated. The early
            // return also skips building the SS2 function.
            if (standstillDelayValue == null ||
                sosActivationValue == null)
            {
                isUsed = false;
                mustBeValidated = false;
                return;
            }

            // Built with the same tool base and storages, so both functions read the same
            // parameter values.
            var ss2Function = new SS2Function(toolBase, parameterValueStorage, binParameterValueStorage);

            // Either condition is enough. For example, a delay of 0 with activation 1 gives true,
            // and a delay of 5 gives true whatever the activation.
            isUsed = standstillDelayValue.IsGreaterThan(0)
                || sosActivationValue.IsEqualTo(1);

            // The SS2 term applies even when isUsed is false. For example, a delay of 0 with
            // activation 0 still requires validation if SS2Function reports MustBeValidated.
            mustBeValidated = (this.isUsed && !isEpcEqualToBin)
                || ss2Function.MustBeValidated;
        }

        protected override void EvaluateFunctionAvailability()
        {
            var selectionAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10399, 1);
            // Availability rests on a different address from the two read above, and only on
            // whether it exists.
            isFunctionAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter(selectionAddress);
        }

        protected override void InitializeTests()
        {
            this.safetyTests = new List<ISafetyTest>()
            {
                new SOSPositiveTest(toolBase, this.parameterValueStorage, this),
                new SOSNegativeTest(toolBase, this.parameterValueStorage, this)
            };
        }
    }
}
