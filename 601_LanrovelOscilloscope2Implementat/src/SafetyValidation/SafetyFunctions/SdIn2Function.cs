/*
 * Handles the SD-In2 safety function in the same way as SD-In1, but reads parameter 8472 sub-index
 * 2. A missing value means unused. A value above 0 means used, and validation is then needed
 * unless isEpcEqualToBin is set. Availability is whether the device has that parameter. One test
 * is supplied.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
    public class SdIn2Function : BaseSafetyFunction
    {
        public SdIn2Function(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
        {
            this.binParameterValueStorage = binParameterValueStorage;
            this.parameterValueStorage = parameterValueStorage;
            this.toolBase = toolBase;

            this.epcFile = SafetyFunctionEpcResources.SD_In2;

            this.functionNameForDialog = "SD-In2"; 
            this.functionNameForVariable = "SD_In2"; 

            // Called after all fields are assigned, because the overrides rely on them.
            Initialize();
        }

        protected override void EvaluateFunctionVariables()
        {
            INumber functionUsed = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(8472, 2)); //Safety function

            // With no stored value, both flags are cleared and the method stops before comparing.
            if (functionUsed == null)
            {
                isUsed = false;
                mustBeValidated = false;
                return;
            }

            // Strictly greater than 0: a value of 1 is used, and 0 or a negative value is not.
            isUsed = functionUsed.IsGreaterThan(0);

            mustBeValidated = isUsed && !isEpcEqualToBin;
        }

        protected override void EvaluateFunctionAvailability()
        {
            // This checks presence only, so a device that has the parameter reports the function
            // available even when the value is 0.
            IIndexAddress functionAvailabilityParameter = toolBase.ModelFactory.CreateAddress<IIndexAddress>(8472, 2); //Safety function

            isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(functionAvailabilityParameter);
        }

        protected override void InitializeTests()
        {
            // Holds exactly one test, built with the shared tool base, the storage and this
            // instance.
            safetyTests = new List<ISafetyTest>()
            {
                new SdIn2PositiveTest(toolBase,parameterValueStorage,this)
            };
        }
    }
}
