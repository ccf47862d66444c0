/*
 * Decides whether the AIS after SOS safety function is in use and whether it must be validated,
 * and supplies its single positive test. It reads the stored value at address 10399/2: a missing
 * value means neither used nor validated, and a value of 0 means used only when a fresh SS2 or SOS
 * function instance itself must be validated. Validation is then needed only if the EPC-listed
 * parameters differ from the bin values. The base class's Initialize runs the steps in a fixed
 * order.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
    public class AISafterSOSFunction : BaseSafetyFunction
    {
        public AISafterSOSFunction(IToolBase toolBase,
               ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
        {
            this.binParameterValueStorage = binParameterValueStorage;
            this.parameterValueStorage = parameterValueStorage;
            this.toolBase = toolBase;
            // The EPC resource must be set before Initialize, because the base reads it to compute
            // isEpcEqualToBin, and EvaluateFunctionVariables depends on that flag.
            epcFile = SafetyFunctionEpcResources.AIS_after_SOS;

            functionNameForDialog = "AIS after SOS";
            functionNameForVariable = "AIS_after_SOS";

            // Initialize is the last call so that every field it relies on (storages, toolBase,
            // epcFile) is already assigned.
            Initialize();
        }

        protected override void EvaluateFunctionAvailability()
        {
            IIndexAddress address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10399, 2);
            isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(address);
        }

        protected override void EvaluateFunctionVariables()
        {
            INumber function = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(
                10399, 2));
            // With no stored value the function counts as unused, and the dependent SS2/SOS checks
            // are skipped.
            if (function == null)
            {
                isUsed = false;
                mustBeValidated = false;
                return;
            }

            // Each new instance runs its own Initialize, which re-reads its EPC list and parameter
            // values to produce MustBeValidated.
            SS2Function ss2Function = new SS2Function(toolBase, parameterValueStorage, binParameterValueStorage);
            SOSFunction sosFunction = new SOSFunction(toolBase, parameterValueStorage, binParameterValueStorage);
            isUsed = function.IsEqualTo(0)
                     && (ss2Function.MustBeValidated || sosFunction.MustBeValidated);
            // For example, value 0 with SOS needing validation but matching EPC and bin values
            // gives isUsed true and mustBeValidated false.
            mustBeValidated = isUsed
                              && !isEpcEqualToBin;
        }

        protected override void InitializeTests()
        {
            safetyTests = new List<ISafetyTest>()
            {
                new AISAfterSosPositiveTest(toolBase,parameterValueStorage,this),

            };
        }
    }
}
