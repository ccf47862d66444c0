/*
 * Decides whether the SLS3 variant is used, whether it needs validation and whether the device has
 * it, and supplies four tests. The toggles are read at (10432, 3), (10433, 3) and (10431, 5). The
 * shared parameters (10370, 3), (10368, 1) and (10409, 2) are compared against 5. One use
 * condition depends on a newly built OMSFunction's MustBeValidated. Availability is the presence
 * of parameter (10434, 3) on the device.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
   public class SLS3Function : BaseSafetyFunction
   {
      public SLS3Function(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
      {
         // The collaborators are stored before Initialize(), because the overrides dereference
         // them.
         this.binParameterValueStorage = binParameterValueStorage;
         this.parameterValueStorage = parameterValueStorage;
         this.toolBase = toolBase;

         epcFile = SafetyFunctionEpcResources.SLS3;

         functionNameForDialog = "SLS3";
         functionNameForVariable = "SLS3";

         Initialize();
      }

      protected override void EvaluateFunctionVariables()
      {
         var toggleSwitchSLS3Numeric = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10432, 3));
         var toggleSwitchSLS3BoolendInverted = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10433, 3));
         // Subindex 5 continues the odd-numbered step of index 10431 used by SLS1 and SLS2.
         var toggleSwitchSLS3BoolendNot = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10431, 5));

         var switchOffSignalPathEvaluationExpectedValue = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10370, 3));
         var switchOffSignalPathDelayModel = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10368, 1));

         var STOBsrEvaluationSafetyFuction = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10409, 2));

         // All six values are required; any null leaves both flags false without evaluating the
         // conditions.
         if (toggleSwitchSLS3Numeric == null || toggleSwitchSLS3BoolendInverted == null || toggleSwitchSLS3BoolendNot == null || switchOffSignalPathEvaluationExpectedValue == null || switchOffSignalPathDelayModel == null || STOBsrEvaluationSafetyFuction == null)
         {
            isUsed = false;
            mustBeValidated = false;
            return;
         }

         // OMSFunction is constructed once per evaluation after the null check, sharing this
         // function's tool base and storages.
         var omsFunction = new OMSFunction(toolBase, parameterValueStorage, binParameterValueStorage);

         // This is true if any toggle condition holds, or if (10370, 3) is 5 with a delay above 0,
         // or if (10409, 2) is 5 and OMSFunction must be validated. For example, (10370, 3) = 5
         // with (10368, 1) = 0 does not count by itself.
         isUsed = toggleSwitchSLS3Numeric.IsGreaterThan(0) || toggleSwitchSLS3BoolendInverted.IsEqualTo(1) || toggleSwitchSLS3BoolendNot.IsGreaterThan(0) || (switchOffSignalPathEvaluationExpectedValue.IsEqualTo(5) && switchOffSignalPathDelayModel.IsGreaterThan(0)) || (STOBsrEvaluationSafetyFuction.IsEqualTo(5) && omsFunction.MustBeValidated);
         // Validation is skipped for a used function when the inherited isEpcEqualToBin is true.
         mustBeValidated = isUsed && !isEpcEqualToBin;
      }

      protected override void EvaluateFunctionAvailability()
      {
         var functionAvailabilityAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10434, 3);
         // The device's having (10434, 3) decides availability, regardless of its value.
         isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(functionAvailabilityAddress);
      }

      protected override void InitializeTests()
      {
         // There are positive and negative variants of the decelerating and from-standstill tests,
         // and each is bound to this instance.
         safetyTests = new List<ISafetyTest>
         {
            new Sls3PositiveDeceleratingTest(toolBase, parameterValueStorage, this),
            new Sls3PositiveFromStandstillTest(toolBase, parameterValueStorage, this),
            new Sls3NegativeDeceleratingTest(toolBase, parameterValueStorage, this),
            new Sls3NegativeFromStandstillTest(toolBase, parameterValueStorage, this)
         };
      }
   }
}
