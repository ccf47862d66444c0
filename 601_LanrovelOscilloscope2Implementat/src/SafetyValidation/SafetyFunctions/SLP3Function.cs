/*
 * Decides whether the SLP3 variant is used, whether it needs validation and whether the device has
 * it, and lists its three tests. It follows the same steps as SLP2, but every address uses
 * subindex 3. Use is read from (10448, 3) and (10449, 3), and availability from whether parameter
 * (10450, 3) exists.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
   public class SLP3Function : BaseSafetyFunction
   {
      public SLP3Function(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
      {
         // These fields are set before Initialize() runs, since the overrides read toolBase and
         // parameterValueStorage.
         this.binParameterValueStorage = binParameterValueStorage;
         this.parameterValueStorage = parameterValueStorage;
         this.toolBase = toolBase;

         epcFile = SafetyFunctionEpcResources.SLP3;

         functionNameForDialog = "SLP3";
         functionNameForVariable = "SLP3";

         Initialize();
      }

      protected override void EvaluateFunctionVariables()
      {
         var toggleSwitchSLP3Numeric = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10448, 3));
         var toggleSwitchSLP3BoolendInverted = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10449, 3));

         // A null from either read leaves isUsed and mustBeValidated false and skips the
         // comparisons.
         if (toggleSwitchSLP3Numeric == null || toggleSwitchSLP3BoolendInverted == null)
         {
            isUsed = false;
            mustBeValidated = false;
            return;
         }

         // This is true when the numeric toggle is above 0 or the inverted toggle equals 1. For
         // example, numeric 0 and inverted 1 gives true.
         isUsed = toggleSwitchSLP3Numeric.IsGreaterThan(0) || toggleSwitchSLP3BoolendInverted.IsEqualTo(1);
         // A used function still skips validation when the inherited isEpcEqualToBin is true.
         mustBeValidated = isUsed && !isEpcEqualToBin;
      }

      protected override void EvaluateFunctionAvailability()
      {
         var functionAvailabilityAddress = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10450, 3);
         // Availability means the device adapter knows the parameter, whatever its value.
         isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(functionAvailabilityAddress);
      }

      protected override void InitializeTests()
      {
         // Three tests are built, each bound to this function instance.
         safetyTests = new List<ISafetyTest>
         {
            new SLP3PositiveTest(toolBase, parameterValueStorage, this),
            new SLP3NegativePositiveDirection1Test(toolBase, parameterValueStorage, this),
            new SLP3NegativeNegativeDirection2Test(toolBase, parameterValueStorage, this),
         };
      }
   }
}
