/*
 * Decides use, validation need and availability for the SLS2 variant, and builds its four tests.
 * It mirrors SLS1 with the toggles at (10432, 2), (10433, 2) and (10431, 3). The shared parameters
 * (10370, 3), (10368, 1) and (10409, 2) are compared against 4 instead of 3. An OMSFunction built
 * during evaluation feeds one use condition. Availability is the device's having parameter (10434,
 * 2).
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
   public class SLS2Function : BaseSafetyFunction
   {
      public SLS2Function(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
      {
         // These fields are set before Initialize(), since the evaluation overrides read toolBase
         // and the storages.
         this.binParameterValueStorage = binParameterValueStorage;
         this.parameterValueStorage = parameterValueStorage;
         this.toolBase = toolBase;

         epcFile = SafetyFunctionEpcResources.SLS2;

         functionNameForDialog = "SLS2";
         functionNameForVariable = "SLS2";

         Initialize();
      }

      protected override void EvaluateFunctionVariables()
      {
         var toggleSwitchSLS2Numeric = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10432, 2));
         var toggleSwitchSLS2BoolendInverted = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10433, 2));
         // The "not" toggle sits at subindex 3, not 2, following the 1, 3, 5 step of index 10431.
         var toggleSwitchSLS2BoolendNot = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10431, 3));

         var switchOffSignalPathEvaluationExpectedValue = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10370, 3));
         var switchOffSignalPathDelayModel = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10368, 1));

         var STOBsrEvaluationSafetyFuction = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10409, 2));

         // One missing value among the six marks the function unused and unvalidated, and the
         // method returns early.
         if (toggleSwitchSLS2Numeric == null || toggleSwitchSLS2BoolendInverted == null || toggleSwitchSLS2BoolendNot == null || switchOffSignalPathEvaluationExpectedValue == null || switchOffSignalPathDelayModel == null || STOBsrEvaluationSafetyFuction == null)
         {
            isUsed = false;
            mustBeValidated = false;
            return;
         }

         // A new OMSFunction is created on every evaluation that passes the null check, using the
         // same collaborators.
         var omsFunction = new OMSFunction(toolBase, parameterValueStorage, binParameterValueStorage);

         // Any one of the five terms enables use. For example, with all toggles 0 and (10409, 2) =
         // 4, the result equals omsFunction.MustBeValidated. With (10409, 2) = 3, that last term
         // is false here even if OMSFunction needs validation.
         isUsed = toggleSwitchSLS2Numeric.IsGreaterThan(0) || toggleSwitchSLS2BoolendInverted.IsEqualTo(1) || toggleSwitchSLS2BoolendNot.IsGreaterThan(0) || (switchOffSignalPathEvaluationExpectedValue.IsEqualTo(4) && switchOffSignalPathDelayModel.IsGreaterThan(0)) || (STOBsrEvaluationSafetyFuction.IsEqualTo(4) && omsFunction.MustBeValidated);
         // This is true only for a used function whose inherited isEpcEqualToBin is false.
         mustBeValidated = isUsed && !isEpcEqualToBin;
      }

      protected override void EvaluateFunctionAvailability()
      {
         var functionAvailabilityAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10434, 2);
         // Only the existence of parameter (10434, 2) on the device matters.
         isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(functionAvailabilityAddress);
      }

      protected override void InitializeTests()
      {
         // Four tests are created, each receiving this function instance.
         safetyTests = new System.Collections.Generic.List<ISafetyTest>
         {
            new Sls2PositiveDeceleratingTest(toolBase, parameterValueStorage, this),
            new Sls2PositiveFromStandstillTest(toolBase, parameterValueStorage, this),
            new Sls2NegativeDeceleratingTest(toolBase, parameterValueStorage, this),
            new Sls2NegativeFromStandstillTest(toolBase, parameterValueStorage, this)
         };
      }
   }
}
