/*
 * Decides whether the SLS1 variant is used, whether it must be validated and whether the device
 * has it, and supplies four tests. Use is read from three toggle parameters and from three
 * parameters that every SLS variant reads at the same addresses. One use condition also asks a
 * freshly built OMSFunction whether that function must be validated. Availability is whether the
 * device has parameter (10434, 1). The constructor stores the collaborators and names, then calls
 * Initialize().
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
   public class SLS1Function : BaseSafetyFunction
   {
      public SLS1Function(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
      {
         // The collaborators are assigned before Initialize(), because the overrides below use
         // toolBase and both storages.
         this.binParameterValueStorage = binParameterValueStorage;
         this.parameterValueStorage = parameterValueStorage;
         this.toolBase = toolBase;

         epcFile = SafetyFunctionEpcResources.SLS1;

         functionNameForDialog = "SLS1";
         functionNameForVariable = "SLS1";

         Initialize();
      }

      protected override void EvaluateFunctionVariables()
      {
         // (10432) and (10433) use subindex 1, 2 and 3 across SLS1 to SLS3, but (10431) steps by
         // two: 1, 3, 5.
         var toggleSwitchSLS1Numeric = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10432, 1));
         var toggleSwitchSLS1BoolendInverted = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10433, 1));
         var toggleSwitchSLS1BoolendNot = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10431, 1));

         // (10370, 3), (10368, 1) and (10409, 2) are identical in all SLS variants; only the
         // compared value changes, with 3 here and 4 and 5 in SLS2 and SLS3.
         var switchOffSignalPathEvaluationExpectedValue = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10370, 3));
         var switchOffSignalPathDelayModel = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10368, 1));

         var STOBsrEvaluationSafetyFuction = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10409, 2));

         // All six reads must succeed; one null disables use and validation before any comparison
         // runs.
         if (toggleSwitchSLS1Numeric == null || toggleSwitchSLS1BoolendInverted == null || toggleSwitchSLS1BoolendNot == null || switchOffSignalPathEvaluationExpectedValue == null || switchOffSignalPathDelayModel == null || STOBsrEvaluationSafetyFuction == null)
         {
            isUsed = false;
            mustBeValidated = false;
            return;
         }

         // Built only after the null check, from the same storages, so a new OMSFunction is
         // constructed on every evaluation that gets this far, even when its result is not read.
         var omsFunction = new OMSFunction(toolBase, parameterValueStorage, binParameterValueStorage);

         // This is a five-way OR. For example, with all toggles at 0, (10370, 3) = 3 and (10368,
         // 1) = 2 gives true, while the same with a delay of 0 falls through to the last term.
         // Because || and && short-circuit, omsFunction.MustBeValidated is read only when all
         // earlier terms are false and (10409, 2) equals 3.
         isUsed = toggleSwitchSLS1Numeric.IsGreaterThan(0) || toggleSwitchSLS1BoolendInverted.IsEqualTo(1) || toggleSwitchSLS1BoolendNot.IsGreaterThan(0) || (switchOffSignalPathEvaluationExpectedValue.IsEqualTo(3) && switchOffSignalPathDelayModel.IsGreaterThan(0)) || (STOBsrEvaluationSafetyFuction.IsEqualTo(3) && omsFunction.MustBeValidated);
         // Validation follows use unless the inherited isEpcEqualToBin is true.
         mustBeValidated = isUsed && !isEpcEqualToBin;
      }

      protected override void EvaluateFunctionAvailability()
      {
         var functionAvailabilityAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10434, 1);
         // Availability depends on the presence of (10434, 1), not on its value.
         isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(functionAvailabilityAddress);
      }

      protected override void InitializeTests()
      {
         // There are four tests, decelerating and from-standstill in positive and negative form,
         // and each is bound to this instance.
         safetyTests = new List<ISafetyTest>
         {
            new Sls1PositiveDeceleratingTest(toolBase, parameterValueStorage, this),
            new Sls1PositiveFromStandstillTest(toolBase, parameterValueStorage, this),
            new Sls1NegativeDeceleratingTest(toolBase, parameterValueStorage, this),
            new Sls1NegativeFromStandstillTest(toolBase, parameterValueStorage, this)
         };
      }
   }
}
