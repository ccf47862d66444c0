/*
 * Describes the SLI-NOP safety function for the base class. The constructor stores the tool, both
 * storages, the EPC resource and the names, then calls Initialize(). Usage comes from two stored
 * values at (10440, 0) and (10441, 0), and availability from whether the device has the parameter
 * at (10442, 1). Two tests are attached, one negative and one positive.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
    public class SliNopFunction : BaseSafetyFunction
    {
        #region Ctor

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="toolBase"></param>
        /// <param name="parameterValueStorage"></param>
        /// <param name="binParameterValueStorage"></param>
        public SliNopFunction(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
        {
            // Fields are assigned before Initialize() is called, so anything it reaches through
            // them finds them set.
            this.binParameterValueStorage = binParameterValueStorage;
            this.parameterValueStorage = parameterValueStorage;
            this.toolBase = toolBase;
            // Function specific settings
            epcFile = SafetyFunctionEpcResources.SLI_NOP;
            functionNameForDialog = "SLI-NOP";
            functionNameForVariable = "SLI_NOP";
            // Inizialize
            Initialize();
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Reads and evaluates the required variables
        /// </summary>
        protected override void EvaluateFunctionVariables()
        {
            INumber csvMonitoringParameters1StiNoiseRedLimitVal1 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10440, 0));
            INumber csvMonitoringParameters1StiNoiseRedLimitVal2 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10441, 0));
            // If either value is missing, the function becomes unused and not to be validated, and
            // the return avoids comparing a null INumber.
            if (csvMonitoringParameters1StiNoiseRedLimitVal1 == null || csvMonitoringParameters1StiNoiseRedLimitVal2 == null)
            {
                isUsed = false;
                mustBeValidated = false;
                return;
            }
            // The first value counts when it is above 0, the second only when it is exactly 1. For
            // example, 0 and 1 gives true, while 0 and 3 gives false.
            isUsed = csvMonitoringParameters1StiNoiseRedLimitVal1.IsGreaterThan((int)0) || csvMonitoringParameters1StiNoiseRedLimitVal2.IsEqualTo((int)1);
            // Only a used function with isEpcEqualToBin false must be validated; if either
            // condition fails, the result is false.
            mustBeValidated = isUsed == true && isEpcEqualToBin == false ? true : false;
        }

        /// <summary>
        /// Reads and evaluates the functions availability
        /// </summary>
        protected override void EvaluateFunctionAvailability()
        {
            // The SLI-SOP function also uses address 10442, but it checks it with second argument
            // 3 instead of 1.
            IIndexAddress parameter = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10442, 1);
            isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(parameter);
        }

        /// <summary>
        /// Adds the required tests to the lists
        /// </summary>
        protected override void InitializeTests() {
            // Both tests receive this function instance along with the shared tool and value
            // storage.
            safetyTests = new List<ISafetyTest>{
                new SliNopNegativeStandardOperationTest(toolBase, parameterValueStorage, this),
                new SliNopPositiveStandardOperationTest(toolBase, parameterValueStorage, this),
            };
        }

        #endregion
    }
}
