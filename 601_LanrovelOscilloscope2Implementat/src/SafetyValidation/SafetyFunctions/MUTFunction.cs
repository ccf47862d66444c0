/*
 * Decides whether the MUT safety function is in use and must be validated by reading five indexed
 * parameters from the value storage. It also decides whether the device offers the function by
 * probing for one parameter address. The constructor stores the shared tool base and storages,
 * sets the EPC resource and the display names, and then calls Initialize. The overrides read
 * toolBase and parameterValueStorage, so those fields must be set before that call. One positive
 * test is attached, and it receives this instance.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
	public class MUTFunction : BaseSafetyFunction
	{
		public MUTFunction(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
		{
			this.binParameterValueStorage = binParameterValueStorage;
			this.parameterValueStorage = parameterValueStorage;
			this.toolBase = toolBase;
			epcFile = SafetyFunctionEpcResources.MUT;
			functionNameForDialog = "MUT";
			functionNameForVariable = "MUT";
			// This call stays last so that any override it reaches finds the dependencies already
			// assigned.
			Initialize();
		}

		protected override void EvaluateFunctionVariables()
		{
			var safetyInputFct1 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(8506, 1));
			var safetyInputFct2 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(8506, 2));
			var safetyInputFct3 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(8506, 3));
			var safetyInputFct4 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(8506, 4));
			var safetyInputFct5 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(8506, 5));

			// A missing value at any of the five indices disables the function, rather than
			// judging it from a partial set.
			if (safetyInputFct1 == null ||
				safetyInputFct2 == null ||
				safetyInputFct3 == null ||
				safetyInputFct4 == null ||
				safetyInputFct5 == null)
			{
				isUsed = false;
				mustBeValidated = false;
				return;
			}

			// Index 1 must equal 3, while indices 2 to 5 must equal 1. For example, index 1 = 0
			// and index 3 = 1 gives true.
			isUsed = safetyInputFct1.IsEqualTo(3) ||
					 safetyInputFct2.IsEqualTo(1) ||
					 safetyInputFct3.IsEqualTo(1) ||
					 safetyInputFct4.IsEqualTo(1) ||
					 safetyInputFct5.IsEqualTo(1);

			// Validation is required only when the function is used and the isEpcEqualToBin flag
			// is false. For example, a used function with isEpcEqualToBin true gives false.
			mustBeValidated = isUsed && !isEpcEqualToBin;
		}

		protected override void EvaluateFunctionAvailability()
		{
			var address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(8507, 2);
			// Availability depends only on whether address 8507/2 is present in the device
			// adapter, regardless of the values read above.
			isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(address);
		}

		protected override void InitializeTests()
		{
			safetyTests = new List<ISafetyTest> {
				new MutPositiveTest(toolBase, parameterValueStorage, this),
			};
		}
	}
}
