/*
 * Decides whether the SDIneg safety function is configured, whether it still needs validating and
 * whether the device offers it, and supplies its four tests. The constructor stores the tool base
 * and both parameter storages, sets the resource and names, then calls the inherited Initialize().
 * The overrides below read parameters through the tool base's address factory and set the
 * inherited flags isUsed, mustBeValidated and isFunctionAvailable.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
    public class SDINegFunction : BaseSafetyFunction
    {
        public SDINegFunction(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
        {
            this.binParameterValueStorage = binParameterValueStorage;
            this.parameterValueStorage = parameterValueStorage;
            this.toolBase = toolBase;

            this.epcFile = SafetyFunctionEpcResources.SDIneg;

            this.functionNameForDialog = "SDIneg";
            this.functionNameForVariable = "SDIneg";

            // Initialize() is called last, so every field that the overrides read is already
            // assigned when it runs.
            Initialize();
        }

        protected override void EvaluateFunctionVariables()
        {
            INumber safetyFunction = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10424, 2)); //Safety function
            INumber censoringIn1 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10425, 2)); //Safety function
            INumber censoringIn2 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10426, 1)); //Safety function
            INumber safeDirectionRef = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10436, 1)); //Safety function
            INumber safeSpeedRef1 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10436, 2)); //Safety function
            INumber safeSpeedRef2 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10436, 3)); //Safety function
            INumber safeSpeedRef3 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10436, 4)); //Safety function

            // If any one of the seven values is missing from storage, the function counts as
            // unused and is not flagged for validation, even when another value would have
            // matched.
            if (safetyFunction == null || censoringIn1 == null || censoringIn2 == null || safeDirectionRef == null || safeSpeedRef1 == null || safeSpeedRef2 == null || safeSpeedRef3 == null)
            {
                isUsed = false;
                mustBeValidated = false;
                return;
            }

            // Any single match is enough. For example, if every value is 0 except a 2 at 10436
            // sub-index 3, the function is used. SDIpos reads the same 10426 sub-index 1, but here
            // only a value of 2 counts there.
            isUsed = safetyFunction.IsGreaterThan(0) || censoringIn1.IsEqualTo(1) || censoringIn2.IsEqualTo(2) || safeDirectionRef.IsEqualTo(2) || safeSpeedRef1.IsEqualTo(2) || safeSpeedRef2.IsEqualTo(2) || safeSpeedRef3.IsEqualTo(2);

            // Used with isEpcEqualToBin true gives false. Used with it false gives true. Unused
            // always gives false.
            mustBeValidated = isUsed && !isEpcEqualToBin;
        }

        protected override void EvaluateFunctionAvailability()
        {
           // Only the presence of 10426 sub-index 3 on the device matters, not its value. SDIpos
           // checks the same address.
           IIndexAddress functionAvailabilityParameter = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10426, 3); //Safety function
           isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(functionAvailabilityParameter);
        }

        protected override void InitializeTests()
        {
            // Builds a new list of four tests, and each test receives this instance along with the
            // shared tool base and storage.
            safetyTests = new List<ISafetyTest>()
            {
                new SDINegPositiveDeceleratingTest(toolBase, parameterValueStorage, this),
                new SDINegPositiveFromStandstillTest(toolBase, parameterValueStorage, this),
                new SDINegNegativeDeceleratingTest(toolBase, parameterValueStorage, this),
                new SDINegNegativeFromStandstill(toolBase, parameterValueStorage, this)
            };
        }
    }
}
