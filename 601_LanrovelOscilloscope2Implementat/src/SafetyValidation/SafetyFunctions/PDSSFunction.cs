/*
 * Decides from three indexed parameters whether the PDSS safety function is used. Validation is
 * required only for a used function whose isEpcEqualToBin flag is false. Device support is checked
 * through a single address, and ten tests are built. The constructor assigns toolBase and the
 * storages before Initialize because every override reads them. Each test receives the shared
 * toolBase, the parameter storage and this function.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
	public class PDSSFunction : BaseSafetyFunction
	{
		public PDSSFunction(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
		{
			this.binParameterValueStorage = binParameterValueStorage;
			this.parameterValueStorage = parameterValueStorage;
			this.toolBase = toolBase;
			epcFile = SafetyFunctionEpcResources.PDSS;
			functionNameForDialog = "PDSS";
			functionNameForVariable = "PDSS";
			Initialize();
		}

		protected override void EvaluateFunctionVariables()
		{
			var used = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10460, 0));
			var n01Fct6a = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10461, 0));
			var n01Fct6b = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10462, 1));

			// All three values must be present; one null reading marks the function unused and
			// skips validation.
			if (used == null ||
				n01Fct6a == null ||
				n01Fct6b == null)
			{
				isUsed = false;
				mustBeValidated = false;
				return;
			}

			// Any one condition is enough. The first value must exceed zero, while the others must
			// equal exactly 1. For example, values 0, 1 and 0 still make the function used.
			isUsed = used.IsGreaterThan(0) || 
				     n01Fct6a.IsEqualTo(1) ||
				     n01Fct6b.IsEqualTo(1);

			mustBeValidated = isUsed && !isEpcEqualToBin;
		}

		protected override void EvaluateFunctionAvailability()
		{
			// Availability is checked at 10462/2, a different index of the parameter whose index 1
			// is read above.
			var address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10462, 2);
			isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(address);
		}

		protected override void InitializeTests()
		{
			// Each call replaces any previous list with a new one, and all ten tests share
			// parameterValueStorage with this function.
			safetyTests = new List<ISafetyTest> {
				new PDSSPositivePositiveDirection1Test(toolBase, parameterValueStorage, this),
				new PDSSPositiveNegativeDirection2Test(toolBase, parameterValueStorage, this),
				new PDSSNegativePositiveDirection1Test(toolBase, parameterValueStorage, this),
				new PDSSNegativePositiveDirection2Test(toolBase, parameterValueStorage, this),
				new PDSSNegativePositiveDirection3Test(toolBase, parameterValueStorage, this),
				new PDSSNegativePositiveDirection4Test(toolBase, parameterValueStorage, this),
				new PDSSNegativeNegativeDirection5Test(toolBase, parameterValueStorage, this),
				new PDSSNegativeNegativeDirection6Test(toolBase, parameterValueStorage, this),
				new PDSSNegativeNegativeDirection7Test(toolBase, parameterValueStorage, this),
				new PDSSNegativeNegativeDirection8Test(toolBase, parameterValueStorage, this),
			};
		}
	}
}
