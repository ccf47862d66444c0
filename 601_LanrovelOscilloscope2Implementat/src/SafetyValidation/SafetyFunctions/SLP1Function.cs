/*
 * Describes the SLP1 safety function for the base class. The constructor records the tool, both
 * storages, the EPC resource and the names before calling Initialize(). Usage is read from two
 * stored values at (10448, 1) and (10449, 1), availability from whether the device has the
 * parameter at (10450, 1), and three tests are attached.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections.Generic;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
    public class SLP1Function : BaseSafetyFunction
    {
        #region Ctor

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="toolBase"></param>
        /// <param name="parameterValueStorage"></param>
        /// <param name="binParameterValueStorage"></param>
        public SLP1Function(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
        {
            // Dependencies are assigned before Initialize() is called, so anything it reaches
            // through these fields finds them set rather than null.
            this.binParameterValueStorage = binParameterValueStorage;
            this.parameterValueStorage = parameterValueStorage;
            this.toolBase = toolBase;
            // Function specific settings
            epcFile = SafetyFunctionEpcResources.SLP1;
            functionNameForDialog = "SLP1";
            functionNameForVariable = "SLP1";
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
            INumber csvMonitoringParameter1StpVelTrackingWindowRt1 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10448, 1));
            INumber csvMonitoringParameter1StpVelTrackingWindowRt2 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10449, 1));
            // If either value is missing, both flags become false and the method returns before
            // any comparison is made on null.
            if (csvMonitoringParameter1StpVelTrackingWindowRt1 == null || csvMonitoringParameter1StpVelTrackingWindowRt2 == null)
            {
                isUsed = false;
                mustBeValidated = false;
                return;
            }
            // The two values are tested differently: the first counts when it is above 0, the
            // second only when it is exactly 1. For example, first 0 and second 1 gives true,
            // while first 0 and second 2 gives false.
            isUsed = csvMonitoringParameter1StpVelTrackingWindowRt1.IsGreaterThan((int)0) || csvMonitoringParameter1StpVelTrackingWindowRt2.IsEqualTo((int)1);
            // A used function with isEpcEqualToBin true still gives false, so only a used function
            // whose isEpcEqualToBin is false must be validated.
            mustBeValidated = isUsed == true && isEpcEqualToBin == false ? true : false;
        }

        /// <summary>
        /// Reads and evaluates the functions availability
        /// </summary>
        protected override void EvaluateFunctionAvailability()
        {
            IIndexAddress parameter = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10450, 1);
            // The flag reflects only whether the device adapter knows this address, not the value
            // stored there.
            isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(parameter);
        }

        /// <summary>
        /// Adds the required tests to the lists
        /// </summary>
        protected override void InitializeTests() {
            // Each of the three tests receives this function instance together with the shared
            // tool and value storage.
            safetyTests = new List<ISafetyTest>{
                new SLP1PositiveTest(toolBase, parameterValueStorage, this),
                new SLP1NegativePositiveDirection1Test(toolBase, parameterValueStorage, this),
                new SLP1NegativeNegativeDirection2Test(toolBase, parameterValueStorage, this),
            };
        }

        #endregion
    }
}
