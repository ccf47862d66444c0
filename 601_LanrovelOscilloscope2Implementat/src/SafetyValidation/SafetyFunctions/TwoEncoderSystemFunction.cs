/*
 * Sets up the shared base safety function for the two encoder system and overrides three of its
 * steps. Availability is whether the device adapter has the parameter at the address built from
 * 0x287A and 1; a stored value greater than 0 at that address means the function is used.
 * Validation is needed only when it is used and isEpcEqualToBin is false. Initialize runs last,
 * once all fields it may read are set.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
    /// <summary>
    /// Safety function 2 encoder system, judged available and in use from the parameter its tests are offered on.
    /// </summary>
    public class TwoEncoderSystemFunction : BaseSafetyFunction
    {
        public TwoEncoderSystemFunction(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
        {
            this.binParameterValueStorage = binParameterValueStorage;
            this.parameterValueStorage = parameterValueStorage;
            this.toolBase = toolBase;

            this.epcFile = SafetyFunctionEpcResources._2_Encoder_System;
            // The dialog name uses spaces, the variable name underscores.
            this.functionNameForDialog = "2 encoder system";
            this.functionNameForVariable = "2_encoder_system";

            Initialize();
        }

        protected override void EvaluateFunctionVariables()
        {
            // Kept equal to the address in EvaluateFunctionAvailability, so availability and use
            // describe one parameter.
            var used = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x287A, 1));
            // No stored value: treated as unused, nothing to validate.
            if (used == null)
            {
                isUsed = false;
                mustBeValidated = false;
                return;
            }

            isUsed = used.IsGreaterThan(0);
            mustBeValidated = isUsed && !isEpcEqualToBin;
        }

        protected override void EvaluateFunctionAvailability()
        {
            var address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(0x287A, 1);
            isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(address);
        }

        protected override void InitializeTests()
        {
            // Only a negative test is offered, unlike the positive-and-negative pairs of other
            // functions.
            this.safetyTests = new List<ISafetyTest>()
            {
                new TwoEncoderSystemNegativeTest(toolBase, this.parameterValueStorage, this),
            };
        }
    }
}
