/*
 * Describes the SLI-SOP safety function for the base class, with a single negative test. The
 * constructor stores the tool, both storages, the EPC resource and the names, then calls
 * Initialize(). The address (10442, 3) serves both as one of the two usage values and as the
 * parameter whose presence decides availability. The other usage value is read at (10408, 0).
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
    public class SliSopFunction : BaseSafetyFunction
    {
        #region Ctor

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="toolBase"></param>
        /// <param name="parameterValueStorage"></param>
        /// <param name="binParameterValueStorage"></param>
        public SliSopFunction(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
        {
            // Fields are set before Initialize() is called, so anything it reaches through them
            // finds them assigned.
            this.binParameterValueStorage = binParameterValueStorage;
            this.parameterValueStorage = parameterValueStorage;
            this.toolBase = toolBase;
            // Function specific settings
            epcFile = SafetyFunctionEpcResources.SLI_NOP;
            functionNameForDialog = "SLI-SOP";
            functionNameForVariable = "SLI_SOP";
            // Inizialize
            Initialize();
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Adds the required tests to the lists
        /// </summary>
        protected override void InitializeTests() {
            // Only one test is attached; it receives this function instance with the shared tool
            // and value storage.
            safetyTests = new List<ISafetyTest>{
                new SliSopNegativeSpecialOperationTest(toolBase, parameterValueStorage, this),
            };
        }
        
        /// <summary>
        /// Evaluate all safety function variables from parameters received from device and set some global variables
        /// </summary>
        protected override void EvaluateFunctionVariables()
        {
            INumber csvMonitoringParameters1StiNoiseRedLimitVal4 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10442, 3));
            INumber csvMonitoringParameters1SsmOvertemperatureReaction = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10408, 0));
            // A missing value on either read makes the function unused and not to be validated,
            // returning before a comparison on null.
            if (csvMonitoringParameters1StiNoiseRedLimitVal4 == null || csvMonitoringParameters1SsmOvertemperatureReaction == null)
            {
                isUsed = false;
                mustBeValidated = false;
                return;
            }
            // Unlike the other functions here, both values must be above 0: 1 and 1 gives true,
            // while 1 and 0 gives false.
            isUsed = csvMonitoringParameters1StiNoiseRedLimitVal4.IsGreaterThan((int)0) && csvMonitoringParameters1SsmOvertemperatureReaction.IsGreaterThan((int)0);
            // Validation is needed only when the function is used and isEpcEqualToBin is false.
            mustBeValidated = isUsed == true && isEpcEqualToBin == false ? true : false;
        }
        
        /// <summary>
        /// Look for Safety function variable in device parameters and memorize its value in safety function availability variables
        /// </summary>
        protected override void EvaluateFunctionAvailability()
        {
            // This checks presence only, so a device with this parameter counts as available even
            // when its stored value is 0 and the function is unused.
            IIndexAddress parameter = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10442, 3);
            isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(parameter);
        }
        #endregion
    }
}
