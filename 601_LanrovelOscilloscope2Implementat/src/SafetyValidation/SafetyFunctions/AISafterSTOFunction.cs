/*
 * Decides whether the AIS after STO safety function is in use and whether it must be validated,
 * and supplies one positive test for it. Its key is the stored value at address 10386/1. A missing
 * value turns the function off. A value of 0 makes it used only if a freshly built STO, SS1 or SSE
 * function reports that it must be validated. Validation is then required only when the EPC-listed
 * parameters differ between the stored and bin values. The constructor assigns the base fields and
 * then calls Initialize, which fixes the order of evaluation.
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
    public class AISafterSTOFunction : BaseSafetyFunction
    {
        public AISafterSTOFunction(IToolBase toolBase,
              ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
        {
            this.binParameterValueStorage = binParameterValueStorage;
            this.parameterValueStorage = parameterValueStorage;
            this.toolBase = toolBase;
            // Assigned before Initialize, since the base reads this EPC resource to set
            // isEpcEqualToBin before EvaluateFunctionVariables uses it.
            epcFile = SafetyFunctionEpcResources.AIS_after_STO;
            functionNameForDialog = "AIS after STO";
            functionNameForVariable = "AIS_after_STO";

            Initialize();
        }

        protected override void EvaluateFunctionAvailability()
        {
            IIndexAddress address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10386, 1);
            isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(address);
        }

        protected override void EvaluateFunctionVariables()
        {
            INumber function = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(
            10386, 1));
            // A missing value leaves the function unused and unvalidated, and no dependent
            // functions are constructed.
            if (function == null)
            {
                isUsed = false;
                mustBeValidated = false;
                return;
            }

            // Each of these constructors runs its own full Initialize, so all three evaluate their
            // parameters independently here.
            STOFunction stoFunction = new STOFunction(toolBase, parameterValueStorage, binParameterValueStorage);
            SS1Function ss1Function = new SS1Function(toolBase, parameterValueStorage, binParameterValueStorage);
            SSEFunction sseFunction = new SSEFunction(toolBase, parameterValueStorage, binParameterValueStorage);
            // Any one of the three dependents is enough, e.g. value 0 with only SSE needing
            // validation still makes this function used.
            isUsed = function.IsEqualTo(0)
                     && (stoFunction.MustBeValidated || ss1Function.MustBeValidated || sseFunction.MustBeValidated);
            mustBeValidated = isUsed
                              && !isEpcEqualToBin;
        }

        protected override void InitializeTests()
        {
            safetyTests = new List<ISafetyTest>()
            {
                new AISAfterStoPositiveTest(toolBase,parameterValueStorage,this),

            };
        }
    }
}
