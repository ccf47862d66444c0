/*
 * Decides whether the SLP2 variant is in use, whether it must be validated and whether the device
 * offers it, and supplies its three safety tests. Use comes from two parameters at indices 10448
 * and 10449, both at subindex 2. Availability comes from whether the device has parameter 10450 at
 * subindex 2. The constructor stores the collaborators, the epcFile resource and the names, then
 * calls Initialize().
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
   public class SLP2Function : BaseSafetyFunction
   {
      public SLP2Function(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
      {
         // The collaborators are assigned before Initialize() at the end, because the overrides
         // below dereference toolBase and parameterValueStorage.
         this.binParameterValueStorage = binParameterValueStorage;
         this.parameterValueStorage = parameterValueStorage;
         this.toolBase = toolBase;

         epcFile = SafetyFunctionEpcResources.SLP2;

         functionNameForDialog = "SLP2";
         functionNameForVariable = "SLP2";

         Initialize();
      }

      protected override void EvaluateFunctionVariables()
      {
         // Subindex 2 selects this variant; SLP3 and SLP4 read the same indices at subindex 3 and
         // 4.
         var toggleSwitchSLP2Numeric = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10448, 2));
         var toggleSwitchSLP2BoolendInverted = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10449, 2));

         // If either value is missing, the function counts as unused and unvalidated, and the
         // method returns before IsGreaterThan or IsEqualTo could run on null.
         if (toggleSwitchSLP2Numeric == null || toggleSwitchSLP2BoolendInverted == null)
         {
            isUsed = false;
            mustBeValidated = false;
            return;
         }

         // Either toggle enables use. For example, numeric 2 gives true whatever the inverted
         // value, numeric 0 with inverted 1 gives true, and 0 with 0 gives false.
         isUsed = toggleSwitchSLP2Numeric.IsGreaterThan(0) || toggleSwitchSLP2BoolendInverted.IsEqualTo(1);
         // Validation is needed only when the function is used and the inherited isEpcEqualToBin
         // is false, so use with isEpcEqualToBin true yields false.
         mustBeValidated = isUsed && !isEpcEqualToBin;
      }

      protected override void EvaluateFunctionAvailability()
      {
         var functionAvailabilityAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10450, 2);
         // Only the presence of parameter (10450, 2) on the device counts here, not its value.
         isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(functionAvailabilityAddress);
      }

      protected override void InitializeTests()
      {
         // Each test is given this instance along with the shared tool base and storage.
         safetyTests = new List<ISafetyTest>
         {
            new SLP2PositiveTest(toolBase, parameterValueStorage, this),
            new SLP2NegativePositiveDirection1Test(toolBase, parameterValueStorage, this),
            new SLP2NegativeNegativeDirection2Test(toolBase, parameterValueStorage, this),
         };
      }
   }
}
