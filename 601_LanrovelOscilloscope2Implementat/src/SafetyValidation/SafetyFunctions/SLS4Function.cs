/*
 * Decides whether the SLS4 safety function is in use and must be validated, using six numeric
 * parameters from the safety parameter storage, and reports it available when the device adapter
 * has one parameter address. The constructor stores the tool base and both storages, sets the EPC
 * resource and the two names, and only then calls Initialize. The overrides below read toolBase
 * and the storages, so these must be set before anything invokes them. EvaluateFunctionVariables
 * may build an OMSFunction from the same inputs and fold its MustBeValidated into the use
 * decision.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
    public class SLS4Function : BaseSafetyFunction
    {
        public SLS4Function(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
        {
            this.binParameterValueStorage = binParameterValueStorage;
            this.parameterValueStorage = parameterValueStorage;
            this.toolBase = toolBase;

            this.epcFile = SafetyFunctionEpcResources.SLS4;
            this.functionNameForDialog = "SLS4";
            this.functionNameForVariable = "SLS4";

            Initialize();
        }

        protected override void EvaluateFunctionVariables()
        {
            var motionSelectionAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10432, 4);
            var selectionValue = parameterValueStorage.GetNumericValue(motionSelectionAddress);

            var liftingWeightSelectionAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10433, 4);
            var liftingWeightSelectionValue = parameterValueStorage.GetNumericValue(liftingWeightSelectionAddress);

            var loadSelectionAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10431, 7);
            var loadSelectionValue = parameterValueStorage.GetNumericValue(loadSelectionAddress);

            var loadTypeAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10370, 3);
            var loadTypeAddressValue = parameterValueStorage.GetNumericValue(loadTypeAddress);

            var modeOfOperationAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10368, 1);
            var modeOfOperationValue = parameterValueStorage.GetNumericValue(modeOfOperationAddress);

            var transportDirectionAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10409, 2);
            var transportDirectionAddressValue = parameterValueStorage.GetNumericValue(transportDirectionAddress);

            // Any one missing value marks the function unused and not to be validated. The early
            // return also skips building the OMS function.
            if (selectionValue == null ||
                liftingWeightSelectionValue == null ||
                loadSelectionValue == null ||
                loadTypeAddressValue == null ||
                modeOfOperationValue == null ||
                transportDirectionAddressValue == null)
            {
                isUsed = false;
                mustBeValidated = false;
                return;
            }

            // The OMS function is built only after the null check, with the same tool base and
            // storages. Its MustBeValidated is read only by the last term below.
            var omsFunction = new OMSFunction(toolBase, parameterValueStorage, binParameterValueStorage);

            // The terms short-circuit, so the first true one decides. For example, selection 0,
            // lifting weight 0, load 0, load type 6 and mode 2 gives true through the fourth term.
            // Load type 6 with mode 0 falls through to the transport term, which is false unless
            // transport direction equals 6.
            isUsed = selectionValue.IsGreaterThan(0)
                || liftingWeightSelectionValue.IsEqualTo(1)
                || loadSelectionValue.IsGreaterThan(0)
                || (loadTypeAddressValue.IsEqualTo(6) && modeOfOperationValue.IsGreaterThan(0))
                || (transportDirectionAddressValue.IsEqualTo(6) ? omsFunction.MustBeValidated : false);

            // Validation is needed only when the function is used and isEpcEqualToBin is false.
            mustBeValidated = this.isUsed && !isEpcEqualToBin;
        }

        protected override void EvaluateFunctionAvailability()
        {
            var selectionAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10434, 4);
            // Availability depends on whether the parameter exists, not on its value, and this
            // address differs from those read above.
            isFunctionAvailable = this.toolBase.DeviceFacade.DeviceAdapter.HasParameter(selectionAddress);
        }

        protected override void InitializeTests()
        {
            // Replaces the test list with four SLS4 tests, each sharing this function's parameter
            // storage and owner.
            this.safetyTests = new List<ISafetyTest>()
            {
                new Sls4PositiveDeceleratingTest(toolBase, this.parameterValueStorage, this),
                new Sls4PositiveFromStandstillTest(toolBase, this.parameterValueStorage, this),
                new Sls4NegativeDeceleratingTest(toolBase, this.parameterValueStorage, this),
                new Sls4NegativeFromStandstillTest(toolBase, this.parameterValueStorage, this),
            };
        }
    }
}
