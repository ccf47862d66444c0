/*
 * Sets up the shared base safety function for SS2 and overrides three of its steps. Availability
 * is whether the device adapter has the parameter at the address built from 10395 and 1; use is
 * whether the stored value at that same address is greater than 0. Validation is needed only when
 * the function is used and isEpcEqualToBin is false. Initialize runs last in the constructor,
 * after the storages, tool base, resource and names are set.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
    /// <summary>
    /// Safety function SS2, judged available and in use from the parameter its tests are offered on.
    /// </summary>
    public class SS2Function : BaseSafetyFunction
    {
        public SS2Function(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
        {
            this.binParameterValueStorage = binParameterValueStorage;
            this.parameterValueStorage = parameterValueStorage;
            this.toolBase = toolBase;

            this.epcFile = SafetyFunctionEpcResources.SS2;
            this.functionNameForDialog = "SS2";
            this.functionNameForVariable = "SS2";

            Initialize();
        }

        protected override void EvaluateFunctionVariables()
        {
            // The same address is built in EvaluateFunctionAvailability; both must stay equal so
            // availability and use refer to one parameter.
            var used = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10395, 1));
            // No stored value counts as not used and nothing to validate.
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
            var address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10395, 1);
            isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(address);
        }

        protected override void InitializeTests()
        {
            // Two tests, a positive and a negative one, each given this function.
            this.safetyTests = new List<ISafetyTest>()
            {
                new SS2PositiveTest(toolBase, this.parameterValueStorage, this),
                new SS2NegativeTest(toolBase, this.parameterValueStorage, this),
            };
        }
    }
}
