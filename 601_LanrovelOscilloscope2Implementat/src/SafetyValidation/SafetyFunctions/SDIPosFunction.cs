/*
 * Works out whether the SDIpos safety function is in use, whether it needs validating and whether
 * the device provides it, and lists its four tests. The fields are assigned first and Initialize()
 * is called afterwards. The evaluation overrides then read numeric parameters through the tool
 * base and set the inherited isUsed, mustBeValidated and isFunctionAvailable flags.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
    public class SDIPosFunction : BaseSafetyFunction
    {
        public SDIPosFunction(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
        {
            this.binParameterValueStorage = binParameterValueStorage;
            this.parameterValueStorage = parameterValueStorage;
            this.toolBase = toolBase;

            this.epcFile = SafetyFunctionEpcResources.SDIpos;

            this.functionNameForDialog = "SDIpos";
            this.functionNameForVariable = "SDIpos"; 

            // This must stay after the assignments above, because the overrides use toolBase and
            // parameterValueStorage.
            Initialize();
        }

        protected override void EvaluateFunctionVariables()
        {
            INumber safetyFunction = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10424, 1)); //Safety function
            INumber censoringIn1 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10425, 1)); //Safety function
            INumber censoringIn2 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10426, 1)); //Safety function
            INumber safeDirectionRef = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10436, 1)); //Safety function
            INumber safeSpeedRef1 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10436, 2)); //Safety function
            INumber safeSpeedRef2 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10436, 3)); //Safety function
            INumber safeSpeedRef3 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10436, 4)); //Safety function

            // A single missing value among the seven forces both flags to false, whatever the
            // others hold.
            if (safetyFunction == null || censoringIn1 == null || censoringIn2 == null || safeDirectionRef == null || safeSpeedRef1 == null || safeSpeedRef2 == null || safeSpeedRef3 == null)
            {
                isUsed = false;
                mustBeValidated = false;
                return;
            }

            // Unlike SDIneg, each comparison here is against 1: 10424 and 10425 are read at
            // sub-index 1, and 10426 sub-index 1 and all four 10436 sub-indexes must equal 1. For
            // example, 10424 sub-index 1 at 0 with 10436 sub-index 1 at 1 still marks it used.
            isUsed = safetyFunction.IsGreaterThan(0) || censoringIn1.IsEqualTo(1) || censoringIn2.IsEqualTo(1) || safeDirectionRef.IsEqualTo(1) || safeSpeedRef1.IsEqualTo(1) || safeSpeedRef2.IsEqualTo(1) || safeSpeedRef3.IsEqualTo(1);

            // Validation is needed only when the function is used and isEpcEqualToBin is false.
            mustBeValidated = isUsed && !isEpcEqualToBin;
        }

        protected override void EvaluateFunctionAvailability()
        {
            // The address is the same as in SDIneg, so both functions are available or unavailable
            // together.
            IIndexAddress functionAvailabilityParameter = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10426, 3); //Safety function
            isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(functionAvailabilityParameter);
        }

        protected override void InitializeTests()
        {
            // Each of the four tests is handed this instance, the tool base and the value storage.
            safetyTests = new List<ISafetyTest>()
            {
                new SDIPosPositiveDeceleratingTest(toolBase, parameterValueStorage, this),
                new SDIPosPositiveFromStandStillTest(toolBase, parameterValueStorage, this),
                new SDIPosNegativeDeceleratingTest(toolBase, parameterValueStorage, this),
                new SDIPosNegativeFromStandStillTest(toolBase, parameterValueStorage, this),
            };
        }
    }

}
