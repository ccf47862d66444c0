/*
 * Determines from two parameters whether the SBC safety function is used and whether it must be
 * validated. It also checks whether the device provides the function, then supplies two tests. The
 * constructor sets the shared fields and resource names before calling Initialize, since the
 * overrides read toolBase and parameterValueStorage.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
	public class SBCFunction : BaseSafetyFunction
	{
		public SBCFunction(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
		{
			this.binParameterValueStorage = binParameterValueStorage;
			this.parameterValueStorage = parameterValueStorage;
			this.toolBase = toolBase;
			epcFile = SafetyFunctionEpcResources.SBC;
			functionNameForDialog = "SBC";
			functionNameForVariable = "SBC";
			Initialize();
		}

		protected override void EvaluateFunctionVariables()
		{
			var cfg1Fct7a = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10468, 0));
			var cfg1Fct7b = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10469, 0));

			// If either value cannot be read, both flags are cleared and the method returns early.
			if (cfg1Fct7a == null ||
				cfg1Fct7b == null)
			{
				isUsed = false;
				mustBeValidated = false;
				return;
			}

			// The first value counts when it is above zero, the second only when it is exactly 1.
			// For example, 0 and 2 gives unused, while 0 and 1 gives used.
			isUsed = cfg1Fct7a.IsGreaterThan(0) || cfg1Fct7b.IsEqualTo(1);
			mustBeValidated = isUsed && !isEpcEqualToBin;
		}

		protected override void EvaluateFunctionAvailability()
		{
			var address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10470, 1);
			// Availability is checked at 10470/1, separate from both addresses read for usage.
			isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(address);
		}

		protected override void InitializeTests()
		{
			// Both tests get the same toolBase, storage and this function instance.
			safetyTests = new List<ISafetyTest> {
				new SBCPositiveApply1Test(toolBase, parameterValueStorage, this),
				new SBCPositiveRelease2Test(toolBase, parameterValueStorage, this),
			};
		}
	}
}
