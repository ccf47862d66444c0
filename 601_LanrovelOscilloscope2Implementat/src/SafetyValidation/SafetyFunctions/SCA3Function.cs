/*
 * Computes usage, validation need and device availability for the SCA3 safety function from index
 * 3 of two parameters. It then registers one positive test. The constructor assigns toolBase and
 * both storages before Initialize, because every override relies on them.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyTests;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyFunctions
{
	public class SCA3Function : BaseSafetyFunction
	{
		public SCA3Function(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
		{
			this.binParameterValueStorage = binParameterValueStorage;
			this.parameterValueStorage = parameterValueStorage;
			this.toolBase = toolBase;
			epcFile = SafetyFunctionEpcResources.SCA3;
			functionNameForDialog = "SCA3";
			functionNameForVariable = "SCA3";
			Initialize();
		}

		protected override void EvaluateFunctionVariables()
		{
			var hltCtrl1 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10456, 3));
			var tltCtrl1 = parameterValueStorage.GetNumericValue(toolBase.ModelFactory.CreateAddress<IIndexAddress>(10457, 3));
			// If either read returns null, the function is marked unused and unvalidated.
			if (hltCtrl1 == null ||
				tltCtrl1 == null)
			{
				isUsed = false;
				mustBeValidated = false;
				return;
			}

			// Either value being nonzero marks the function used. For example, 0 and 7 yields
			// true, and 0 and 0 yields false.
			isUsed = !hltCtrl1.IsEqualTo(0) || !tltCtrl1.IsEqualTo(0);
			// With isEpcEqualToBin true, a used function still needs no validation.
			mustBeValidated = isUsed && !isEpcEqualToBin;
		}

		protected override void EvaluateFunctionAvailability()
		{
			var address = toolBase.ModelFactory.CreateAddress<IIndexAddress>(10456, 3);
			// Device availability hinges on address 10456/3, the same one read for the first
			// value.
			isFunctionAvailable = toolBase.DeviceFacade.DeviceAdapter.HasParameter(address);
		}

		protected override void InitializeTests()
		{
			safetyTests = new List<ISafetyTest> {
				new SCA3PositiveTest(toolBase, parameterValueStorage, this)
			};
		}
	}
}
